using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Redpack
{
    /// <summary>
    /// 合成模块: keeps the server copy of the merge board and the leave time.
    /// </summary>
    public class MergeModule : ModuleBase
    {
        /// <summary>
        /// Sends the board (food id -> count, the layout login reads back) and the coin balance.
        /// </summary>
        public void SaveFood(Action<object> cb = null)
        {
            HttpData httpData = new HttpData();
            httpData.Add("layout", JsonConvert.SerializeObject(ArmoryDao.Instance.GetAll()));
            httpData.Add("currency", MainManager.DataMgr.GetLocalStorage().coin.ToString());
            NetManager.GetInstance().Post(App.Often_layout, httpData, cb, false);
        }

        /// <summary>
        /// Stamps the leave time that the offline earnings are counted from, and tells the server.
        /// </summary>
        public void SetOffLine()
        {
            FoodDao.Instance.SetOfflineTime();
            FoodDao.Instance.SetOffline(true);
            NetManager.GetInstance().Post(App.Often_setOffLine, new Dictionary<string, string>(), null, false);
        }
    }
}
