using Newtonsoft.Json;
using UnityEngine;

namespace Redpack
{
    /// <summary>
    /// 登录模块: binds the WeChat account to the logged-in user.
    /// </summary>
    public class LoginModule : ModuleBase
    {
        /// <summary>
        /// Sends the auth code that native WeChat login returned (PlatformBridge.OnWxAuthCode) to
        /// the bind endpoint. The reply's user replaces ModuleBootstrap.CurrentUser, and an open
        /// login panel closes (its release leads to Home).
        /// </summary>
        public void WxLogin(string code)
        {
            HttpData httpData = new HttpData();
            httpData.Add("code", code);
            NetManager.GetInstance().Post(GameConfig.WxLogin, httpData, OnWxLogin);
        }

        /// <summary>
        /// A failed request (null) or a non-zero code leaves the current user as it was;
        /// HandleResponse shows the server's message.
        /// </summary>
        private void OnWxLogin(object obj)
        {
            if (obj == null)
            {
                return;
            }
            string json = obj.ToString();
            Debug.Log("json:" + json);
            if (NetManager.GetInstance().HandleResponse(json))
            {
                ModuleBootstrap.CurrentUser = JsonConvert.DeserializeObject<UserInfoData>(json).result;
                PanelBase loginPanel = RedPackUiManager.GetInstance().GetOpenPanel(PanelId.LoginForm);
                if (loginPanel != null)
                {
                    RedPackUiManager.GetInstance().ClosePanel(loginPanel);
                }
            }
        }
    }
}
