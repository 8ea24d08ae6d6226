using System;
using UnityEngine;

namespace Redpack
{
    /// <summary>
    /// 游戏配置资源: the settings asset PlatformBridge loads at start-up.
    /// </summary>
    public class AppConfig : ScriptableObject
    {
        /// <summary>
        /// True starts the debugger; false turns the Unity logger off.
        /// </summary>
        public bool LogEnable;

        public Setting Current;

        [Serializable]
        public class Setting
        {
            public string adid; //广告id
            public string GameVersion; //版本
            public string Server; //服务器地址
            public string channel; //渠道
        }
    }
}
