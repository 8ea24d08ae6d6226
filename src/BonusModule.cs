using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Redpack
{
    /// <summary>
    /// 分红模块: the dividend figures and the dividend news ticker.
    /// </summary>
    public class BonusModule : ModuleBase
    {
        /// <summary>
        /// Raised with the news list each time CheckNotification gets a code 0 reply.
        /// </summary>
        public event Action<List<NotificationResult>> NotificationEvent;

        private Action<object> bonusCallback;

        public void CheckNotification()
        {
            NetManager.GetInstance().Post(App.Open_notice, new Dictionary<string, string>(), NotificationBack, false);
        }

        private void NotificationBack(object text)
        {
            if (text == null)
            {
                return;
            }
            NotificationData data = JsonConvert.DeserializeObject<NotificationData>(text.ToString());
            if (data != null && data.code == 0)
            {
                NotificationEvent?.Invoke(data.result);
            }
        }

        /// <summary>
        /// Fetches the dividend figures; cb gets the BonusDataResult on a code 0 reply.
        /// </summary>
        public void Bonus(Action<object> cb)
        {
            bonusCallback = cb;
            NetManager.GetInstance().Post(App.user_BonusCrab, new Dictionary<string, string>(), BonusBack, false);
        }

        private void BonusBack(object text)
        {
            if (text == null)
            {
                return;
            }
            BonusData data = JsonConvert.DeserializeObject<BonusData>(text.ToString());
            if (data != null && data.code == 0)
            {
                bonusCallback?.Invoke(data.result);
            }
        }
    }
}
