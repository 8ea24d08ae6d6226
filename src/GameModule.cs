using System;
using Newtonsoft.Json;
using UnityEngine;

namespace Redpack
{
    /// <summary>
    /// Game rewards settled with the server: the kebab reward.
    /// </summary>
    public class GameModule : ModuleBase
    {
        /// <summary>
        /// Claims a kebab reward of gold; type 0 plain, 1 double, 2 super double. onOk gets the
        /// KebabAwardInformation on a reply with code 0, onFail runs otherwise. The caller credits
        /// the gold.
        /// </summary>
        public void KebabResultReq(int gold, int type, Action<object> onOk, Action onFail)
        {
            HttpData data = new HttpData();
            data.Add("gold", gold.ToString());
            data.Add("type", type.ToString());
            NetManager.GetInstance().Post(App.Often_setKebab, data, obj =>
            {
                if (obj == null || !NetManager.GetInstance().HandleResponse(obj.ToString()))
                {
                    onFail?.Invoke();
                    return;
                }
                onOk?.Invoke(JsonConvert.DeserializeObject<KebabAwardData>(obj.ToString()).result);
            }, false);
        }
    }
}
