using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// Created on first access to Instance. All senders and listeners share one handler table keyed by
/// notification id.
/// </summary>
public class MessageDispacher
{
    private MessageDispacher()
    {
        dispacher = this;
        msgDict = new Dictionary<int, List<DelMessageHandle>>();
    }
    private static MessageDispacher dispacher;
    public static MessageDispacher Instance
    {
        get
        {
            if (dispacher == null) dispacher = new MessageDispacher();
            return dispacher;
        }
    }

    /// <summary>
    /// 消息字典
    /// </summary>
    public Dictionary<int, List<DelMessageHandle>> msgDict;

    /// <summary>
    /// 注册消息
    /// </summary>
    /// <param name="notifyId"></param>
    /// <param name="handle"></param>
    public void AddNotification(int notifyId, DelMessageHandle handle)
    {
        List<DelMessageHandle> list = null;
        if (msgDict.TryGetValue(notifyId, out list))
        {
            // A handler already registered for an id is not added again, so it runs once per send.
            if (!list.Contains(handle))
            {
                msgDict[notifyId].Add(handle);
            }
        }
        else
        {
            list = new List<DelMessageHandle>();
            list.Add(handle);
            msgDict.Add(notifyId, list);
        }
    }

    /// <summary>
    /// 移除消息
    /// </summary>
    /// <param name="notifyId"></param>
    /// <param name="handle"></param>
    public void RemoveNotification(int notifyId, DelMessageHandle handle)
    {
        List<DelMessageHandle> list = null;
        if (msgDict.TryGetValue(notifyId, out list))
        {
            if (list.Contains(handle))
            {
                list.Remove(handle);
            }

            // This runs even if the handler was not found. It drops an empty list so the id leaves
            // msgDict.
            if (list.Count == 0)
            {
                msgDict.Remove(notifyId);
            }
        }
    }

    /// <summary>
    /// 发送消息
    /// </summary>
    /// <param name="notifyId"></param>
    /// <param name="notify"></param>
    public void sendNotification(int notifyId, Notification notify)
    {
        List<DelMessageHandle> list = null;
        if (msgDict.TryGetValue(notifyId, out list))
        {
            // Handlers run in registration order. Count is read on every pass, so a handler added
            // during a send also runs in that send; when the handler just called is no longer at its
            // index (it removed itself), the loop steps back so the next one is not skipped.
            for (int index = 0; index < list.Count; index++)
            {
                DelMessageHandle handle = list[index];
                handle(notify);
                if (index >= list.Count || list[index] != handle) index--;
            }
        }
    }
}
