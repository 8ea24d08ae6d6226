/*
 * Sends three POST requests through NetManager and sends each JSON reply to a private handler,
 * which parses it and passes a result to the caller. RequestShare, BindInvitation and
 * RequestShareImages all store their callback in the one ResultCallback field. A new request
 * therefore replaces the callback an earlier request is still waiting on, and each handler calls
 * whichever callback is current when the reply arrives. The image-list handler also leaves
 * ShareCode and ShareImages filled for later reads, and the binding handler records success in
 * local storage.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Redpack
{
    /// <summary>
    /// 分享模块
    /// </summary>         
    public class ShareModule : ModuleBase
    {
        /// <summary>
        /// Shared by all three requests. If the callback is null, replies are still parsed but no
        /// one is notified.
        /// </summary>
        public System.Action<object> ResultCallback;
        public string ShareCode;//分享口令
        public void RequestShare(System.Action<object> ev)
        {
            ResultCallback = ev;
            NetManager.GetInstance().Post(TextDecoder.biwh("dWhhcmUvc2hhcmU="), new Dictionary<string, string>(),
             ShareCodeBack, false);
        }


        /// <summary>
        /// The caller is notified only when the reply deserializes and code is 0. A null result or
        /// a nonzero code ends the method silently. The indented re-serialization is used only for
        /// logging.
        /// </summary>
        private void ShareCodeBack(object text)
        {
            string json = text.ToString(); //请求到的JSON数据
            Debug.LogError(TextDecoder.biwi("QHNvbjo=") + json);
            ShareData data = JsonConvert.DeserializeObject<ShareData>(json); //JSON格式转换成ShareData类
            var dataJson = JsonConvert.SerializeObject(data, Formatting.Indented);
            Debug.LogError(TextDecoder.biwi("WWhhcmVEYXRhOg==") + dataJson);
            if (data != null && data.code == 0)
            {
                ResultCallback?.Invoke(data.result);
            }
        }
        /// <summary>
        /// Calling code.ToString() on a null code throws before anything is posted.
        /// </summary>
        public void BindInvitation(string code, Action<object> ev = null)
        {
            ResultCallback = ev;

            HttpData data = new HttpData();

            data.Add(TextDecoder.biwj("qmhhcmVfc3Ry"), code.ToString());
            NetManager.GetInstance().Post(TextDecoder.biwj("n3JpZW5kL2ludml0YXRpb25Vc2Vy"), data,
             InvitationUserBack, true);
        }
        /// <summary>
        /// Unlike the other handlers, this one reports both success and failure, passing the raw
        /// reply text. The caller must inspect it. Only code 0 sets the local binding flag.
        /// </summary>
        private void InvitationUserBack(object text)
        {
            string json = text.ToString(); //请求到的JSON数据
            Debug.LogError(TextDecoder.biwk("wGhhcmVTQyBqc29uOg==") + json);
            InvitationUserData data = JsonConvert.DeserializeObject<InvitationUserData>(json); //JSON格式转换成InvitationUserData类
            if (data != null && data.code == 0)
            {
                MainManager.DataMgr.GetLocalStorage().isBindingSuccessful = true;//邀请码绑定成功

                ResultCallback?.Invoke(text);
            }
            else
            {
                ResultCallback?.Invoke(text);
            }
        }

        public void RequestShareImages(System.Action<object> ev)
        {
            ResultCallback = ev;
            NetManager.GetInstance().Post(TextDecoder.biwl("0GhhcmUvaW5kZXg="), new Dictionary<string, string>(), ShareImgBack, false);
        }


        /// <summary>
        /// Any exception raised while reading the reply, such as a missing key, is caught and
        /// logged, and the caller is not notified.
        /// </summary>
        private void ShareImgBack(object text)
        {
            try
            {
                string json = text.ToString();
                Debug.LogError(TextDecoder.biwm("hHNvbjo=") + json);
                JObject jsond = JObject.Parse(json);
                int code = (int)jsond[TextDecoder.biwm("jW9kZQ==")];
                if (code == 0)
                {
                    var result_jsond = jsond[TextDecoder.biwm("nGVzdWx0")] as JObject;
                    // ShareCode is assigned before the list is read, so it can change even if
                    // parsing the list fails.
                    ShareCode = ((object)result_jsond[TextDecoder.biwm("i25jcnlwdF9jb2Rl")]).ToString();
                    var infoJson = result_jsond[TextDecoder.biwm("nWhhcmVfaW1nX2xpc3Q=")] as JArray;
                    // Clearing first means a reply with two entries leaves exactly two items. If
                    // the loop then throws partway through, the list is left partly filled.
                    ShareImages.Clear();
                    for (int i = 0; i < infoJson.Count; i++)
                    {
                        var imageInfo = new ShareImageInfo();
                        imageInfo.img = ((object)infoJson[i][TextDecoder.biwm("h21n")]).ToString();
                        imageInfo.content = ((object)infoJson[i][TextDecoder.biwm("jW9udGVudA==")]).ToString();
                        imageInfo.update_time = ((object)infoJson[i][TextDecoder.biwm("m3BkYXRlX3RpbWU=")]).ToString();
                        // The list is filled anew on each reply, and the caller receives that same
                        // list instance.
                        ShareImages.Add(imageInfo);

                    }
                    if (ShareImages != null)
                    {
                        ResultCallback?.Invoke(ShareImages);
                    }
                }
            }
            catch (Exception)
            {
                Debug.LogError(TextDecoder.biwm("Bq+35rGC5pWw5o2u6ZSZ6K+vLS0tLS0tc2hhcmUvaW5kZXg="));
            }
        }
        public List<ShareImageInfo> ShareImages = new List<ShareImageInfo>();


    }
}
