using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using OPS.Obfuscator.Attribute;
using UnityEngine;

namespace Redpack
{
    /// <summary>
    /// Lucky cards (scratch cards): the card list and the claim of a scratched card.
    /// </summary>
    public class FukaModule : ModuleBase
    {
        /// <summary>
        /// cb gets the FuKaInformation on a reply with code 0; nothing otherwise.
        /// </summary>
        public void RequestFuKaData(Action<object> cb)
        {
            NetManager.GetInstance().Post(GameConfig.GetDataApiPath, new HttpData(), obj =>
            {
                if (obj == null || !NetManager.GetInstance().HandleResponse(obj.ToString())) { return; }
                cb?.Invoke(JsonConvert.DeserializeObject<FuKaData>(obj.ToString()).result);
            }, false);
        }

        /// <summary>
        /// Claims the reward of a card; mode 1 is the doubled claim after a reward video. cb gets the
        /// FuKaAward, or null when the claim failed; cb may be null.
        /// </summary>
        public void RequestFuKaReward(int cardId, int mode, Action<object> cb)
        {
            HttpData data = new HttpData();
            data.Add("id", cardId.ToString());
            data.Add("mode", mode.ToString());
            NetManager.GetInstance().Post(GameConfig.ReceiveDataApiPath, data, obj =>
            {
                if (obj == null || !NetManager.GetInstance().HandleResponse(obj.ToString()))
                {
                    cb?.Invoke(null);
                    return;
                }
                FuKaAward award = JsonConvert.DeserializeObject<FuKaAwardData>(obj.ToString()).result;
                if (award.gold > 0)
                {
                    ModuleBootstrap.CurrentUser.GoldChange(award.gold);
                    // A doubled gold claim uses one of today's gold videos.
                    if (mode == 1) { ModuleBootstrap.CurrentUser.today_gold_double_count++; }
                }
                if (award.game_gold > 0) { CoinDao.Instance.Add(award.game_gold); }
                cb?.Invoke(award);
            }, false);
        }
    }

    [DoNotObfuscateClass]
    public class FuKaData : NetData
    {
        public FuKaInformation result;
    }

    [DoNotObfuscateClass]
    public class FuKaInformation
    {
        public List<FuKaItem> fuka;
        public int type;                // 2 = the card holds a red packet only
        public int gold_type;           // 0 = gold prize, else copper
        public int gold;
        public float game_gold;
        public int refresh_interval;    // hours between two card issues
        public int total_conut;         // cards issued each time
    }

    [DoNotObfuscateClass]
    public class FuKaItem
    {
        public int id;
        public float money;
        public string url;              // card image
    }

    [DoNotObfuscateClass]
    public class FuKaAwardData : NetData
    {
        public FuKaAward result;
    }

    [DoNotObfuscateClass]
    public class FuKaAward
    {
        public int gold;
        public float game_gold;
    }
}
