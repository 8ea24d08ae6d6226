namespace Redpack
{
	//功能对应的UI界面：
	//1.以UI_开头，对应MyUiType配表填入对应的值。
	//2.一定要按照层级大小顺序定义UIType的值（UI_MainPanel=0必须是第一位）。
	public enum UIType
	{
		/// <summary>
		/// Values are implicit, so each member's number is its position in this list. Inserting,
		/// removing or reordering a member shifts every later value, and the MyUiType table and the
		/// trailing number comments must be changed to match. UI_MainPanel stays first so the
		/// bottom page keeps 0; any member placed above it would take 0 instead.
		/// </summary>
		UI_MainPanel,				                    //0：底层主页面   
		UI_Login,				                        //1：登录
		UI_LoginShouYe,				                    //2：登录
		UI_XieYiShouYe,				                    //3：隐私
		UI_Notice,						                //4：公告
		UI_Sign,						                //5：签到
        UI_SignAwardGold,						        //6：签到成功
		UI_SignAwardMoney,						        //7：签到成功
		UI_SignAwardDoubleGold,						    //8：签到成功立即领取
		UI_RedPacketRain,				                //9：红包雨
		UI_RPTimeTip,						            //10：倒计时
		UI_RPRainReward,						        //11：红包雨奖励
		UI_RPRainDoubleReward,						    //12：双倍领取奖励
        UI_DailyCash,						            //13：每日提现
		UI_LuckDraw,					                //14：幸运领取
		UI_LuckDrawFail,						        //15：幸运未中奖
		UI_LuckDrawAward,						        //16：幸运中奖
		UI_LuckDrawCopper,						        //17：金币奖励
		UI_LuckDrawDoubleAward,						    //18：幸运领取翻倍
		UI_LuckDrawDoubleCopper,						//19：金币奖励翻倍
		UI_OpenPacket,						            //20：每日会员超开
		UI_OpenPacketFail,						        //21：每日会员超开
		UI_OpenPacketAwardGold,						    //22：每日会员超开
		UI_OpenPacketAwardDouble,						//23：每日会员超开翻倍
		UI_FuKa,						                //24：幸运福卡
		UI_FuKaAward,						            //25：幸运福卡
		UI_FukaAwardCopper,						        //26：金币 
		UI_FuKaAwardGift,						        //27：福卡奖励
		UI_FukaDoubleAward,						        //28：福卡奖励翻倍
		UI_FukaDoubleCopper,						    //29：金币
        UI_FuKaRule,						            //30：福卡规则
		UI_FuKaScratch,						            //31：福卡刮奖
		UI_FuKaTimeTip,						            //32：福卡倒计时
        UI_FuKaSendTime,						        //33：福卡倒计时
		UI_CashOut,						                //34：提现
		UI_CashOutRecord,						        //35：提现记录
		UI_CashOutSuccess_Daily,						//36：提现成功
		UI_CashOutSuccess_Normal,						//37：提现成功
		UI_CashOutNoLogin,						        //38：未登录
		UI_CashOutFail_Normal,						    //39：提现失败资料不全
		UI_CashOutFail_Fast,						    //40：提现失败快速翻倍
		UI_CashOutFail_repeat,						    //41：重复提现
		UI_CashOutNewMan,						        //42：新人提现
		UI_EnterGuide,						            //43：主页新手引导
		UI_EnterRedpack,						        //44：主页领红包
		UI_AwardRadPack,					            //45：提现奖励红包
		UI_AwardGiftbox,					            //46：提现奖励礼盒
		UI_AwardGoldBox,						        //47：提现奖励金币
		UI_DoubleAward,						            //48：双倍
		UI_Message,						                //49：信息通用
		UI_GoldOrderAward,						        //50：获得订单
		UI_GoldOrderDoubleAward,						//51：订单双倍
        UI_GoldOrderAwardAd,						    //52：领取订单返回
		UI_TakeAwayOrderAward,						    //53：获得订单
		UI_TakeAwayOrderDoubleAward,					//54：订单双倍
		UI_VersionUp,						            //55：版本更新
		UI_OpenGoldRedPack,						        //56：开启金币红包
		UI_OpenGoldRedPackFail,							//57：开启金币红包
		UI_OpenGoldRedPackAward,						//58：开启金币红包
		UI_OpenGoldRedPackVideo,						//59：开启金币红包
		UI_IntersAd,						            //60：插屏广告
		UI_RewardAdWait,						        //61：广告加载
		UI_Quit,					                    //62：退出
		UI_UserAgreement,					            //63：用户协议
		UI_UserPrivacy,							        //64：个人隐私
        /// <summary>
        /// UI_Setting is 65, the last and highest layer. A screen added after it gets 66 and leaves
        /// every earlier value unchanged.
        /// </summary>
        UI_Setting,                                     //65：设置
	}
}
