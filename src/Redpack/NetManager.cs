/*
 * Runs HTTP text, texture and form-post requests as coroutines on a MonoBehaviour host and hands
 * each result to callbacks. Requests in flight are kept in pending by key, so repeating a pending
 * key starts no second download, and the coroutine that finishes removes the entry and invokes its
 * callback. Textures are also cached by URL. A Post can start a timeout watch that logs at 15, 30
 * and 60 seconds. A successful fetch of any kind ends that watch through the shared allowWatch
 * flag and watchCoroutine. HandleResponse judges a reply by its code.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Networking;

namespace Redpack
{
    public class NetManager
    {
        /// <summary>
        /// One in-flight request per key (the URL, for a Post the URL and its data): its URL, its
        /// form and the callback that will receive the result (for a texture, every callback given
        /// while the URL loads).
        /// </summary>
        private class RequestEntry
        {
            public string url;
            public WWWForm form;
            public Action<object> callback;
        }
        
        //***********
        //单例模式
        //***********
        private static NetManager instance;
        //***********
        //获取一个api 的单例
        //***********
        public static NetManager GetInstance(){
            if (instance == null){
                instance = new NetManager();
            }
            return instance;
        }

        private NetManager(){
            instance = this;
        }
        
        //**************************
        //是否允许发送协程
        //**************************
        private int allowWatch = 1;
        //**************************
        //HTTP协程
        //**************************
        private Coroutine watchCoroutine;
        //**************************
        //初始化函数，把 HTTP请求回调延时方案使用到的脚本类传过来
        //**************************
        public void Init(MonoBehaviour behaviour){
            // Init also sets allowWatch back to 1, so the next Post starts a fresh watch.
            host = behaviour;
            allowWatch = 1;
        }
        //**************************
        //TTP请求回调延时方案使用到的脚本类
        //**************************
        protected MonoBehaviour host;
        //**************************
        //发送协程
        //**************************
        public Coroutine StartHostCoroutine(IEnumerator routine){
            if (host != null){
                return host.StartCoroutine(routine);
            }
            return null;
        }
        //**************************
        //map 存储类
        //**************************
        private Dictionary<string, RequestEntry> pending = new Dictionary<string, RequestEntry>();
        //**************************
        //用于请求文本
        //**************************
        public void RequestText(string url, Action<object> callback = null){
            RequestEntry entry = null;
            // A text request for a URL that is already pending is ignored along with its callback,
            // so only the first caller's callback receives the result.
            if (pending.TryGetValue(url, out entry) == false){
                entry = new RequestEntry();
                entry.url = url;
                entry.callback = callback;
                pending.Add(url, entry);
                this.StartHostCoroutine(FetchText(url));
            }
        }
        //**************************
        //用于请求图片 texture2D
        //**************************
        private Dictionary<string, Texture2D> textureCache = new Dictionary<string, Texture2D>();
        public void RequestTexture(string url, Action<object> callback = null){
            RequestEntry entry = null;
            // A cached texture goes straight to the callback, with no request and no pending
            // entry.
            if (textureCache.ContainsKey(url)){
                callback?.Invoke(textureCache[url]);
                return;
            }
            if (pending.TryGetValue(url, out entry) == false){
                entry = new RequestEntry();
                entry.url = url;
                entry.callback = callback;
                pending.Add(url, entry);
                this.StartHostCoroutine(FetchTexture(url));
            }
            else{
                // A URL already loading gets the callback too, so images shared by several items all arrive.
                entry.callback += callback;
            }
        }
        //**************************
        //用于请求数据 Post连接，待使用WWWForm
        //**************************
        public void Post(string url, Dictionary<string, string> data, Action<object> callback = null, bool flag = false){
            // The key in pending is the full URL with the caller's data, so two Posts to the same
            // path share one slot only when they carry the same data.
            url = GameConfig.Server + url;
            // A null data is replaced with a new HttpData, so serialization and form building
            // still receive an object.
            if (data == null){
                data = new HttpData();
            }
            string key = url + JsonConvert.SerializeObject(data);
            WWWForm form = FormBuilder.BuildSignedForm(data, flag);
            this.PostForm(key, url, form, callback);
        }
        
        private void PostForm(string key, string url, WWWForm form, Action<object> callback = null){
            // Only one watch runs at a time. It starts with the first Post while allowWatch is 1,
            // and later Posts rely on it until a success resets the flag.
            if (allowWatch == 1){
                allowWatch = 0;
                watchCoroutine = this.StartHostCoroutine(WatchTimeout(url));
            }
            RequestEntry entry = null;
            // A Post whose key is already pending is ignored along with its callback.
            if (pending.TryGetValue(key, out entry) == false){
                entry = new RequestEntry();
                entry.url = url;
                entry.callback = callback;
                pending.Add(key, entry);
                this.StartHostCoroutine(PostRequest(key, url, form));
            }
        }
        //**************************
        //检测请求延时，在15秒、30秒、60秒后仍无返回时输出提示
        //**************************
        private IEnumerator WatchTimeout(string url){
            // The waits add up, so the three logs fall 15, 30 and 60 seconds after the watch
            // began. Each log fires only if no successful reply has reset allowWatch in the
            // meantime.
            yield return new WaitForSeconds(15);
            if (allowWatch == 0){
                Debug.LogError(TextDecoder.bipf("SpON5L2c5aSq6aKR57mBOg==") + url);
            }

            yield return new WaitForSeconds(15);
            if (allowWatch == 0){
                Debug.LogError(TextDecoder.bipf("RK+356iN5ZCO6YeN6K+VOg==") + url);
            }

            yield return new WaitForSeconds(30);
            if (allowWatch == 0){
                Debug.LogError(TextDecoder.bipf("S72R57uc54q25Ya15LiN5L2zOg==") + url);
            }
        }
        //**************************
        //协程请求文本
        //**************************
        private IEnumerator FetchText(string url){
            // The URL serves both as the request address and as the pending key that RequestText
            // stored.
            UnityWebRequest request = UnityWebRequest.Get(url);
            try{
                // The timeout is in seconds, so a text request gives up after 5.
                request.timeout = 5;
                yield return request.SendWebRequest();
                // On failure, or a reply other than 200, the text callback receives null. The entry
                // is found by the key it was stored under, not by request.url.
                if (request.isNetworkError || request.isHttpError || request.responseCode != 200){
                    RequestEntry failed = null;
                    if (this.pending.TryGetValue(url, out failed)){
                        this.pending.Remove(url);
                        failed.callback?.Invoke(null);
                    }
                    Debug.Log(TextDecoder.bipg("ZnJyb3IgdXJsOg==") + url);
                    Debug.Log(request.error);
                }
                else{
                    if (request.responseCode == 200){
                        // Resetting the flag silences the watch's remaining logs even when the
                        // host is gone and the coroutine cannot be stopped.
                        this.allowWatch = 1;
                        // The host check uses Unity's object test, which is false for a destroyed
                        // MonoBehaviour as well as for null.
                        if (this.host){
                            this.host.StopCoroutine(this.watchCoroutine);
                        }
                        RequestEntry entry = null;
                        if (this.pending.TryGetValue(url, out entry)){
                            this.pending.Remove(url);
                            entry.callback?.Invoke(request.downloadHandler.text);
                        }
                    }
                }
            } finally{
                // The finally block disposes the request whether the coroutine completes normally
                // or an exception escapes it.
                if (request != null){
                    request.Dispose();
                }
            }

            yield break;
        }
        //**************************
        //协程请求图片
        //**************************
        private IEnumerator FetchTexture(string url){
            UnityWebRequest request = UnityWebRequest.Get(url);
            try{
                // Passing true keeps the texture readable, so its pixels stay accessible from
                // scripts.
                DownloadHandlerTexture handler = new DownloadHandlerTexture(true);
                request.timeout = 10;
                request.downloadHandler = handler;
                yield return request.SendWebRequest();
                if (request.isNetworkError || request.isHttpError || request.responseCode != 200){
                    // On failure the entry is dropped and nothing is cached, so a later
                    // RequestTexture for this URL starts a new download.
                    this.pending.Remove(url);
                    Debug.Log(request.error);
                }
                else{
                    if (request.responseCode == 200){
                        this.allowWatch = 1;
                        if (this.host){
                            this.host.StopCoroutine(this.watchCoroutine);
                        }
                        Texture2D texture = handler.texture;
                        RequestEntry entry = null;
                        if (this.pending.TryGetValue(url, out entry)){
                            this.pending.Remove(url);
                            // The entry's callback is the combined delegate of every caller that
                            // asked while the URL loaded, so each of them receives the same
                            // Texture2D.
                            entry.callback?.Invoke(texture);
                        }

                        // The texture is cached only after the callbacks run, and later requests
                        // for the URL are answered from textureCache.
                        this.textureCache.Add(url, texture);
                    }
                }
            } finally{
                if (request != null){
                    request.Dispose();
                }
            }

            yield break;
        }
        //**************************
        //协程请求数据
        //**************************
        private IEnumerator PostRequest(string key, string url, WWWForm form){
            UnityWebRequest request = UnityWebRequest.Post(url, form);
            try{
                request.timeout = 5;
                yield return request.SendWebRequest();
                // Post callers receive null on failure, or on a reply other than 200, and must
                // handle it.
                if (request.isNetworkError || request.isHttpError || request.responseCode != 200){
                    RequestEntry failed = null;
                    if (this.pending.TryGetValue(key, out failed)){
                        this.pending.Remove(key);
                        failed.callback?.Invoke(null);
                    }

                    Debug.LogError(TextDecoder.biph("NnJyb3IgdXJsOg==") + url + TextDecoder.biph("fw==") + request.error);
                }
                else{
                    if (request.responseCode == 200){
                        this.allowWatch = 1;
                        RequestEntry entry = null;
                        if (this.host){
                            this.host.StopCoroutine(this.watchCoroutine);
                        }
                        if (this.pending.TryGetValue(key, out entry)){
                            this.pending.Remove(key);
                            // The raw text goes to the callback first. The reply is then parsed as
                            // NetData, and a code of 200 shows a message and calls
                            // MainManager.Instance.Login, as HandleResponse does.
                            entry.callback?.Invoke(request.downloadHandler.text);
                            var data = JsonConvert.DeserializeObject<NetData>(request.downloadHandler.text);
                            if (data.code == 200){
                                Debug.LogError(TextDecoder.biph("fi0tLS0tLS0tLS0tLS0tLS0tLee9kee7nOi/lOWbnuWPguaVsOmUmeivrzo=") + data.code + TextDecoder.biph("cyAg") + data.msg);
                                RedPackUiManager.GetInstance().ShowMessage(TextDecoder.biph("ta2j5Zyo6YeN5paw6I635Y+W572R57uc6ZO+5o6l"));

                                MainManager.Instance.Login();
                            }
                        }
                    }
                }
            } finally{
                if (request != null){
                    request.Dispose();
                }
            }

            yield break;
        }
        //**************************
        //检测接口返回结果
        //**************************
        public bool HandleResponse(string text){
            // Returns true only for code 0, which also resets allowWatch and stops the watch. A
            // reply that parses to null, such as the JSON literal null, returns false.
            var data = JsonConvert.DeserializeObject<NetData>(text);
            if (data == null){
                Debug.LogError(TextDecoder.bipi("Gr2R57uc6L+U5Zue5Y+C5pWw6ZSZ6K+v"));
                return false;
            }

            if (data.code == 0){
                this.allowWatch = 1;
                if(host){
                    host.StopCoroutine(watchCoroutine);
                }
                return true;
            }
            else if (data.code == 200){
                Debug.LogError(TextDecoder.bipi("0C0tLS0tLS0tLS0tLS0tLS0tLee9kee7nOi/lOWbnuWPguaVsOmUmeivrzo=") + data.code + TextDecoder.bipi("3SAg") + data.msg);
                RedPackUiManager.GetInstance().ShowMessage(TextDecoder.bipi("G62j5Zyo6YeN5paw6I635Y+W572R57uc6ZO+5o6l"));

                MainManager.Instance.Login();
                return false;
            }
            else if (data.code == 404 || data.code == 3010 || data.code == 3100 || data.code == 3200 || data.code == 4033 || data.code == 4022){
                Debug.LogError(TextDecoder.bipi("nm9kZTo=") + data.code + TextDecoder.bipi("3W1zZzo=") + data.msg);
                return false;
            }
            else{
                Debug.LogError(TextDecoder.bipi("nm9kZTo=") + data.code + TextDecoder.bipi("3W1zZzo=") + data.msg);
                RedPackUiManager.GetInstance().ShowMessage(data.msg);

                return false;
            }
        }
    }
}
