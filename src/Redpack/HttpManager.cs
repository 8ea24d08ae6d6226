/*
 * Runs HTTP GET and form POST requests on a host MonoBehaviour's coroutines and hands each
 * response to a callback. requestDics, keyed by full URL, holds one pending request per URL. A
 * call for a URL already pending is ignored, and the entry is removed when its reply or error
 * arrives. Posts also start a timer coroutine that shows messages while netState stays 0; a good
 * reply sets it back to 1 and stops the timer. POST bodies pass through CheckErrorCode, which
 * reads the server's code field and decides whether the callback runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using Newtonsoft.Json;

namespace Redpack
{
    /// <summary>
    /// Lazy singleton: the private constructor is reached only through Instance and also records
    /// itself in httpManager.
    /// </summary>
    public class HttpManager
    {
        private static HttpManager httpManager;
        protected MonoBehaviour monoBehaviour;
        /// <summary>
        /// One pending call: the URL it is keyed under and the callback to run when the request
        /// completes.
        /// </summary>
        private class HttpRequest
        {
            public string url;
            public WWWForm form;
            public Action<object> sharpFunc;

        }
        /// <summary>
        /// Post keys by endpoint URL, not parameters. A second post to the same endpoint with
        /// different data, made while the first is pending, is dropped along with its callback.
        /// </summary>
        Dictionary<string, HttpRequest> requestDics = new Dictionary<string, HttpRequest>();
        Dictionary<string, Texture2D> TextureDics = new Dictionary<string, Texture2D>();
        /// <summary>
        /// Handle of the current showNetState timer, stopped by the reply paths that reset
        /// netState.
        /// </summary>
        Coroutine netStateCoroutine;
        //网络状态,没有网络为0，1已连接
        int netState = 1;

        private HttpManager()
        {
            httpManager = this;
        }

        public static HttpManager Instance
        {
            get
            {
                if (httpManager == null)
                {
                    httpManager = new HttpManager();
                }
                return httpManager;
            }
        }


        //mono物体单例化
        public void Init(MonoBehaviour mono)
        {
            // Resetting netState to 1 lets the next Post start a fresh timer.
            monoBehaviour = mono;
            netState = 1;
        }

        /// <summary>
        /// Requests run only after Init has supplied a host; with none, this returns null and the
        /// coroutine is not started.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator coroutine)
        {
            if (monoBehaviour != null)
            {
                return monoBehaviour.StartCoroutine(coroutine);
            }
            return null;
        }

        /// <summary>
        /// Leaves netState and the timer alone when sending. The raw body text goes to the callback
        /// without CheckErrorCode.
        /// </summary>
        public void Get(string url, Action<object> func = null)
        {

            HttpRequest request = null;
            if (!requestDics.TryGetValue(url, out request))
            {
                request = new HttpRequest();
                request.url = url;
                request.sharpFunc = func;
                requestDics.Add(url, request);
                StartCoroutine(onGetRequest(url));
            }
        }

        /// <summary>
        /// Cached textures are returned synchronously through the callback. Otherwise a second call
        /// for a URL still in flight is dropped, so only the first caller's callback receives that
        /// texture.
        /// </summary>
        public void GetTexture(string url, Action<object> func = null)
        {
            HttpRequest request = null;
            if (TextureDics.ContainsKey(url))
            {
                func?.Invoke(TextureDics[url]);
                return;
            }
            if (!requestDics.TryGetValue(url, out request))
            {
                request = new HttpRequest();
                request.url = url;
                request.sharpFunc = func;
                requestDics.Add(url, request);
                StartCoroutine(onTextureRequest(url));
            }
        }

        /// <summary>
        /// Builds the full address from App.Url and the relative path, then signs data through
        /// SetParmData, which adds fields to the caller's dictionary.
        /// </summary>
        public void Post(string url, Dictionary<string, string> data, Action<object> func = null, bool isSpecialTranscoding = false)
        {
            url = App.Url + url;
            WWWForm form = App.SetParmData(data, isSpecialTranscoding);
            Post(url, form, func);
        }
        public void Post(string url, WWWForm form, Action<object> func = null)
        {
            // Only the change from 1 to 0 starts a timer, so overlapping posts share one timer
            // until a reply resets netState.
            if (netState == 1)
            {
                netState = 0;
                netStateCoroutine = StartCoroutine(showNetState(url));
            }
            HttpRequest request = null;
            if (!requestDics.TryGetValue(url, out request))
            {
                request = new HttpRequest();
                request.url = url;
                request.sharpFunc = func;
                requestDics.Add(url, request);
                StartCoroutine(onPostRequest(url, form));
            }
        }

        IEnumerator showNetState(string url)
        {
            // Messages appear at 15, 30 and 60 seconds after the post, each only if netState is
            // still 0 at that check.
            yield return new WaitForSeconds(15);
            if (netState == 0)
            {
                RedPackUiManager.GetInstance().ShowMessage("操作太频繁");
            }
            yield return new WaitForSeconds(15);
            if (netState == 0)
            {
                RedPackUiManager.GetInstance().ShowMessage("请稍后重试");
            }
            yield return new WaitForSeconds(30);
            if (netState == 0)
            {
                RedPackUiManager.GetInstance().ShowMessage("网络状况不佳");
            }
        }

        IEnumerator onGetRequest(string url)
        {
            using (UnityWebRequest www = UnityWebRequest.Get(url))
            {
                // Five-second timeout. On failure the entry is removed and the callback is not
                // called, so a GET caller gets no notice of errors.
                www.timeout = 5;
                yield return www.SendWebRequest();
                if (www.isNetworkError || www.isHttpError || www.responseCode != 200)
                {
                    requestDics.Remove(url);
                    Debug.Log("error url:" + url);
                    Debug.Log(www.error);
                }
                else
                {
                    if (www.responseCode == 200)
                    {
                        netState = 1;
                        if (monoBehaviour)
                        {
                            monoBehaviour.StopCoroutine(netStateCoroutine);
                        }
                        HttpRequest request = null;
                        if (requestDics.TryGetValue(url, out request))
                        {
                            requestDics.Remove(url);
                            if (request.sharpFunc != null)
                            {
                                request.sharpFunc(www.downloadHandler.text);
                            }
                        }
                    }
                }
            }
        }

        IEnumerator onTextureRequest(string url)
        {
            using (UnityWebRequest www = UnityWebRequest.Get(url))
            {
                DownloadHandlerTexture texDl = new DownloadHandlerTexture(true);
                www.timeout = 10;
                www.downloadHandler = texDl;
                yield return www.SendWebRequest();

                if (www.isNetworkError || www.isHttpError || www.responseCode != 200)
                {
                    requestDics.Remove(url);
                    Debug.Log(www.error);
                }
                else
                {
                    if (www.responseCode == 200)
                    {
                        netState = 1;
                        if (monoBehaviour)
                        {
                            monoBehaviour.StopCoroutine(netStateCoroutine);
                        }
                        Texture2D result = texDl.texture;
                        HttpRequest request = null;
                        if (requestDics.TryGetValue(url, out request))
                        {
                            requestDics.Remove(url);
                            if (request.sharpFunc != null)
                            {
                                request.sharpFunc(result);
                            }
                        }
                        // Cached after the callback, so the next GetTexture for this URL is
                        // answered from TextureDics.
                        TextureDics.Add(url, result);
                    }
                }
            }
        }
        IEnumerator onPostRequest(string url, WWWForm form)
        {
            using (UnityWebRequest www = UnityWebRequest.Post(url, form))
            {
                www.timeout = 5;
                
                yield return www.SendWebRequest();
                // On failure, or a reply other than 200, the callback receives null, so callbacks
                // must accept null.
                if (www.isNetworkError || www.isHttpError || www.responseCode != 200)
                {
                    HttpRequest request = null;
                    if (requestDics.TryGetValue(url, out request))
                    {
                        requestDics.Remove(url);
                        request.sharpFunc?.Invoke(null);//如果失败则发回null
                    }
                    Debug.Log("error url:" + url);
                    Debug.Log(www.error);
                    RedPackUiManager.GetInstance().ShowMessage("网络异常" + www.error);

                }
                else
                {
                    // netState is reset here, but the timer is stopped only inside CheckErrorCode
                    // when the code is 0.
                    if (www.responseCode == 200)
                    {
                        netState = 1;
                        HttpRequest request = null;
                        if (requestDics.TryGetValue(url, out request))
                        {
                            requestDics.Remove(url);
                            // A code other than 0 keeps the callback from running at all, unlike
                            // the transport failure branch, which passes null.
                            if (CheckErrorCode(www.downloadHandler.text))
                            {
                                request.sharpFunc?.Invoke(www.downloadHandler.text);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Expects a JSON body with code and msg fields. Newtonsoft throws on text that is not
        /// valid JSON; a body that yields null is logged and rejected.
        /// </summary>
        public bool CheckErrorCode(string json)
        {
            NetData itemData = JsonConvert.DeserializeObject<NetData>(json);
            if (itemData == null)
            {
                Debug.LogError("网络返回参数错误");
                return false;
            }
            else
            {
                if (itemData.code == 0)
                {
                    netState = 1;
                    if (monoBehaviour)
                    {
                        monoBehaviour.StopCoroutine(netStateCoroutine);
                    }
                    return true;
                }
                else if (itemData.code == 200)
                {
                    Debug.LogError($"-------------------网络返回参数错误:{itemData.code}   {itemData.msg}");
                    RedPackUiManager.GetInstance().ShowMessage("正在重新获取网络链接");
                    MainManager.Instance.Login();
                    return false;
                }
                else
                {
                    // Other codes show the server's msg to the user and reject the reply.
                    Debug.LogError("code:" + itemData.code + " msg:" + itemData.msg);
                    RedPackUiManager.GetInstance().ShowMessage(itemData.msg);
                    return false;
                }
            }
        }
    }
}
