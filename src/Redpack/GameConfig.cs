/*
 * Holds process-wide static settings. Version, server, ad id and channel are filled at runtime
 * from the config asset, the other fields are fixed strings decoded when the class first
 * initialises, and two helpers return the current Unix time in whole seconds. Nothing guards these
 * fields, so the last writer wins.
 */
using UnityEngine;
using System;

namespace Redpack
{
    public class GameConfig
    {
        /// <summary>
        /// These four stay null until PlatformBridge's LoadConfig copies them from the config
        /// asset.
        /// </summary>
        public static string GameVersion;//version

        public static string Server;//Server

        public static string AdId;//adid

        public static string channel;//channel

        public static string id;
        /// <summary>
        /// Converts the local time to UTC, subtracts the ticks of 1970-01-01 and divides by
        /// 10,000,000 ticks per second with integer division. For example, 1.5 s after the epoch is
        /// 15,000,000 ticks, which gives 1.
        /// </summary>
        public static int GetUnixTimestamp()
        {
            DateTime CurrentDateTime = DateTime.Now;
            //转换成标准时间(即格林威治标准时间,也叫0时区时间)
            CurrentDateTime = CurrentDateTime.ToUniversalTime();

            //UTC时间1970-1-1 00:00:00 开始到现在秒数
            return (int)((CurrentDateTime.Ticks - new DateTime(1970, 1, 1).Ticks) / 10000000);
        }
        /// <summary>
        /// Gives the same seconds by way of UtcNow, skipping the local-to-UTC step. The double from
        /// TotalSeconds is truncated toward zero by the int cast.
        /// </summary>
        public static int GetUnixTimestampUtc()
        {
            TimeSpan ts = new TimeSpan(DateTime.UtcNow.Ticks - new DateTime(1970, 1, 1, 0, 0, 0).Ticks);
            return (int)ts.TotalSeconds;
        }

        /// <summary>
        /// Decoded during static initialisation on first use of GameConfig. Plain text does not
        /// appear here.
        /// </summary>
        public static string AppSecret = StringDecoder.bipe("lXenPKAZOgDKhNEHUoV7cc==");
        public static string EncryptKey = StringDecoder.bipe("jGLiPRPwL5Z0JTf3NGe9ZI==");
        public static string EncryptIv = StringDecoder.bipe("jGJjZGVmZ2Q2NjY2NjY2Ng==");

        public static string ChannelSecret = StringDecoder.bipe("mnraUCIaR4AfGGRfJsP0TFAr");

        public static string UmengAppKey = StringDecoder.bipe("2GK0J8YkABF7B2MqTWv8PFBpTHTxKyk8");
        public static string UmengPushSecret = StringDecoder.bipe("jjGsLkc2UuAbElY8VDp8PAZ9VWTmQFJdVQGaNCVhAVY=");

        /// <summary>
        /// SignWithdrawApiPath, SignWithdrawRequestPath and RoutineWithdrawSignPath are built from
        /// the same input string.
        /// </summary>
        public static string LoginApiPath = StringDecoder.bipe("jm9tbW9uL2xvZ2lu");//登陆
        public static string WxLogin = StringDecoder.bipe("jm9tbW9uL2JpbmR3ZWl4aW4=");//绑定微信登陆
        public static string VersionApiPath = StringDecoder.bipe("gnBlbi9nZXRWZXJzaW9u");//检查更新
        public static string VideoViewApiPath = StringDecoder.bipe("mHNlci92aWV3VmlkZW8=");//观看视频
        public static string ListApiPath = StringDecoder.bipe("nmlnbi9saXN0");//红包列表
        public static string ReceiveApiPath = StringDecoder.bipe("nmlnbi9yZWNlaXZl");//领取红包
        public static string VideoGoldApiPath = StringDecoder.bipe("nmlnbi92aWRlb0dvbGQ=");
        public static string RandomGoldApiPath = StringDecoder.bipe("hW9uZ2Jhb3l1L3JhbmRvbUdvbGQ=");//随机金币
        public static string DoubleApiPath = StringDecoder.bipe("hW9uZ2Jhb3l1L2RvdWJsZQ==");//双倍红包
        public static string ReceiveHongbaoApiPath = StringDecoder.bipe("jmhhaWhvbmdiYW8vcmVjZWl2ZQ==");//领取海洋红包
        public static string DoubleHongbaoApiPath = StringDecoder.bipe("jmhhaWhvbmdiYW8vZG91Ymxl");//双倍红包
        public static string NewUserReceiveApiPath = StringDecoder.bipe("mHNlci9uZXdVc2VyUmVjZWl2ZQ==");//新手用户拆红包
        public static string GetDataApiPath = StringDecoder.bipe("i3VrYS9nZXREYXRh");
        public static string ReceiveDataApiPath = StringDecoder.bipe("i3VrYS9yZWNlaXZl");
        public static string EveryDayWithdrawApiPath = StringDecoder.bipe("mml0aGRyYXcvZXZlcnlEYXk=");//每日申请提现列表
        public static string SignWithdrawApiPath = StringDecoder.bipe("mml0aGRyYXcvc2lnbldpdGhkcmF3");//签到后提现
        public static string GetDrawDataApiPath = StringDecoder.bipe("vXJpemVkcmF3L2dldERhdGE=");//获取抽奖信息
        public static string DrawReceiveApiPath = StringDecoder.bipe("vXJpemVkcmF3L3JlY2VpdmU=");//抽取一次
        public static string GetPrizeApiPath = StringDecoder.bipe("vXJpemVkcmF3L2dldFByaXpl");//获取抽奖详细信息
        public static string OpenBoxApiPath = StringDecoder.bipe("vXJpemVkcmF3L29wZW5Cb3g=");
        public static string WithdrawApiPath = StringDecoder.bipe("mml0aGRyYXcvd2l0aGRyYXc=");//提现
        public static string OpenNewUserBonusApiPath = StringDecoder.bipe("mHNlci9vcGVuTmV3VXNlckJvdW5z");//拆红包奖励
        public static string SignWithdrawRequestPath = StringDecoder.bipe("mml0aGRyYXcvc2lnbldpdGhkcmF3");
        public static string RoutineWithdrawApiPath = StringDecoder.bipe("mml0aGRyYXcvcm91dGluZVdpdGhkcmF3");
        public static string RoutineWithdrawSignPath = StringDecoder.bipe("mml0aGRyYXcvc2lnbldpdGhkcmF3");
        public static string WithdrawListApiPath = StringDecoder.bipe("mml0aGRyYXcvbGlzdA==");//提现
        public static string GetFiveBonusApiPath = StringDecoder.bipe("mml0aGRyYXcvZ2V0Rml2ZUJvdW5z");//    提现获取五元奖励信息

        public static string GetGoldListApiPath = StringDecoder.bipe("mHNlci9nZXRHb2xkTGlzdA==");//    兑换游戏币信息列表

        public static string ExchangeBonusApiPath = StringDecoder.bipe("mHNlci9leGNoYW5nZUJvdW5z");//    领取游戏兑换余额
        public static string GetGoldApiPath = StringDecoder.bipe("mHNlci9nZXRHb2xk");

        public static string UserInfoApiPath = StringDecoder.bipe("jm9tbW9uL3VzZXJJbmZv");// 账户信息

        public static string ReadAdApiPath = StringDecoder.bipe("n2VhZF9hZC9yZWFk");//阅读资讯奖励金币
        public static string ReadAdListApiPath = StringDecoder.bipe("n2VhZF9hZC9yZWFkTGlzdA==");//阅读资讯列表
    }

}
