#pragma warning disable 0618 
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;

namespace Redpack
{
    /// <summary>
    /// Downloads files (the update APK) to disk with UnityWebRequest. Tasks are queued by AddTask and
    /// taken by the workers StartWorkers starts on the host of ModuleBootstrap. Progress is 0..1 over
    /// all tasks.
    /// </summary>
    public class DownloadManager
    {
        private class DownloadTask
        {
            public string url;
            public string savePath;
            public UnityWebRequest request;
            public bool done;
        }

        private List<DownloadTask> tasks = new List<DownloadTask>();
        private Queue<DownloadTask> waiting = new Queue<DownloadTask>();

        /// <summary>
        /// True once every task has been written to disk.
        /// </summary>
        public bool IsCompleted { get; private set; }

        /// <summary>
        /// md5 and size are not checked (callers pass "" and 0).
        /// </summary>
        public void AddTask(string url, string savePath, string md5, int size)
        {
            DownloadTask task = new DownloadTask { url = url, savePath = savePath };
            tasks.Add(task);
            waiting.Enqueue(task);
            IsCompleted = false;
        }

        public void StartWorkers(int count)
        {
            for (int i = 0; i < count; i++)
            {
                ModuleBootstrap.GetInstance().StartHostCoroutine(Work());
            }
        }

        /// <summary>
        /// Finished tasks count 1, the running ones their download progress.
        /// </summary>
        public float GetProgress()
        {
            if (tasks.Count == 0) { return 0; }
            float sum = 0;
            foreach (DownloadTask task in tasks)
            {
                if (task.done) { sum += 1; }
                else if (task.request != null) { sum += task.request.downloadProgress; }
            }
            return sum / tasks.Count;
        }

        private IEnumerator Work()
        {
            while (waiting.Count > 0)
            {
                DownloadTask task = waiting.Dequeue();
                using (UnityWebRequest request = UnityWebRequest.Get(task.url))
                {
                    task.request = request;
                    yield return request.SendWebRequest();
                    if (request.isNetworkError || request.isHttpError)
                    {
                        Debug.LogError("download failed: " + task.url + " " + request.error);
                        task.request = null;
                        yield break;
                    }
                    File.WriteAllBytes(task.savePath, request.downloadHandler.data);
                    task.done = true;
                    task.request = null;
                }
            }
            IsCompleted = tasks.TrueForAll(t => t.done);
        }
    }
}
