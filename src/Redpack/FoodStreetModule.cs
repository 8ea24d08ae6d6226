using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace Redpack
{
    public class FoodStreetModule : ModuleBase
    {
       
        public Action<object> onResult;
        public void RequestFoodStreet(Action<object> a)
        {
            onResult = a;

            NetManager.GetInstance().Post(cqg.bivh("k3JpZW5kL2RlbGljaW91c1N0cmVldA=="), new Dictionary<string, string>() { }, OnResponse, false);
        }

        void OnResponse(object a)
        {
            string bvalue = a.ToString();
            Debug.LogError(cqg.bivi("03Nvbjo=") + bvalue);
            var bdatas = JsonConvert.DeserializeObject<FoodStreetData>(bvalue);
            string jsonStr = JsonConvert.SerializeObject(bdatas, Formatting.Indented);
            Debug.LogError(cqg.bivi("329vZFN0cmVldERhdGE6") + jsonStr);
            if (bdatas != null&&bdatas.code==0)
            {
                onResult?.Invoke(bdatas.result);
            }
        }
    }
}
