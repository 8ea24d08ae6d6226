/*
 * Posts an empty-form request through NetManager and passes the parsed result back to a callback
 * supplied by the caller. RequestFoodStreet stores that callback in onResult, so a later request
 * replaces it and only the latest caller is answered.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace Redpack
{
    public class FoodStreetModule : ModuleBase
    {
       
        public Action<object> onResult;
        public void RequestFoodStreet(Action<object> callback)
        {
            onResult = callback;

            NetManager.GetInstance().Post(cqg.bivh("k3JpZW5kL2RlbGljaW91c1N0cmVldA=="), new Dictionary<string, string>() { }, OnResponse, false);
        }

        void OnResponse(object reply)
        {
            string json = reply.ToString();
            Debug.LogError(cqg.bivi("03Nvbjo=") + json);
            var data = JsonConvert.DeserializeObject<FoodStreetData>(json);
            string jsonStr = JsonConvert.SerializeObject(data, Formatting.Indented);
            Debug.LogError(cqg.bivi("329vZFN0cmVldERhdGE6") + jsonStr);
            // A failed parse or a nonzero code invokes nothing, so the caller gets no callback at
            // all.
            if (data != null&&data.code==0)
            {
                onResult?.Invoke(data.result);
            }
        }
    }
}
