using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using OPS.Obfuscator.Attribute;
using UnityEngine;

namespace Redpack
{
    /// <summary>
    /// Lucky wheel: the wheel's state, one draw, and the progress boxes. Callbacks run only on a
    /// reply with code 0; other codes are handled (toast, re-login) by NetManager.HandleResponse.
    /// </summary>
    public class LuckDrawModule : ModuleBase
    {
        /// <summary>
        /// The state last received; the wheel panel reads this same object, so an opened box is
        /// marked here.
        /// </summary>
        public LuckDrawResultData drawData;

        public void RequestLuckDrawConfig(Action<object> cb)
        {
            NetManager.GetInstance().Post(GameConfig.GetDrawDataApiPath, new HttpData(), obj => OnDrawData(obj, cb), false);
        }

        /// <summary>
        /// The state after a draw: chances left and the next prize.
        /// </summary>
        public void RequestNextLuckDraw(Action<object> cb)
        {
            NetManager.GetInstance().Post(GameConfig.GetPrizeApiPath, new HttpData(), obj => OnDrawData(obj, cb), false);
        }

        private void OnDrawData(object obj, Action<object> cb)
        {
            if (obj == null || !NetManager.GetInstance().HandleResponse(obj.ToString())) { return; }
            drawData = JsonConvert.DeserializeObject<LuckDrawData>(obj.ToString()).result;
            cb?.Invoke(drawData);
        }

        /// <summary>
        /// Claims the current prize; mode 1 is the doubled claim after a reward video.
        /// </summary>
        public void StartLuckDraw(int mode, Action<object> cb)
        {
            HttpData data = new HttpData();
            data.Add("mode", mode.ToString());
            NetManager.GetInstance().Post(GameConfig.DrawReceiveApiPath, data, obj =>
            {
                if (obj == null || !NetManager.GetInstance().HandleResponse(obj.ToString())) { return; }
                NextLuckDrawResult result = JsonConvert.DeserializeObject<NextLuckDrawData>(obj.ToString()).result;
                if (result.gold > 0)
                {
                    ModuleBootstrap.CurrentUser.GoldChange(result.gold);
                    // A doubled gold prize uses one of today's gold videos.
                    if (mode == 1) { ModuleBootstrap.CurrentUser.today_gold_double_count++; }
                }
                if (result.game_gold > 0) { CoinDao.Instance.Add(result.game_gold); }
                cb?.Invoke(result);
            }, false);
        }

        /// <summary>
        /// Opens the progress box whose draw threshold is count; cb gets the gold it held.
        /// </summary>
        public void DrawPrizeBox(int mode, int count, Action<object> cb)
        {
            HttpData data = new HttpData();
            data.Add("mode", mode.ToString());
            data.Add("count", count.ToString());
            NetManager.GetInstance().Post(GameConfig.OpenBoxApiPath, data, obj =>
            {
                if (obj == null || !NetManager.GetInstance().HandleResponse(obj.ToString())) { return; }
                int gold = JsonConvert.DeserializeObject<PrizeBoxData>(obj.ToString()).result;
                ModuleBootstrap.CurrentUser.GoldChange(gold);
                if (drawData != null)
                {
                    foreach (PrizeDrawBox box in drawData.prize_draw_box)
                    {
                        if (box.count == count) { box.is_receive = 1; }
                    }
                }
                cb?.Invoke(gold);
            }, false);
        }
    }

    [DoNotObfuscateClass]
    public class LuckDrawData : NetData
    {
        public LuckDrawResultData result;
    }

    [DoNotObfuscateClass]
    public class LuckDrawResultData
    {
        public int be_left;         // draws left today
        public int prizeType;       // 0 gold, 1 see gold_type, 2 red packet, 3 watch an ad
        public int gold_type;
        public int gold;
        public float game_gold;
        public List<PrizeDrawBox> prize_draw_box;
    }

    [DoNotObfuscateClass]
    public class PrizeDrawBox
    {
        public int count;           // draws needed to unlock the box
        public int is_receive;      // 1 = opened
    }

    [DoNotObfuscateClass]
    public class NextLuckDrawData : NetData
    {
        public NextLuckDrawResult result;
    }

    [DoNotObfuscateClass]
    public class NextLuckDrawResult
    {
        public int gold;
        public int game_gold;
    }

    [DoNotObfuscateClass]
    public class PrizeBoxData : NetData
    {
        public int result;
    }
}
