/*
 * Carries a notify id and a string-keyed value bag; Send passes the instance to the
 * MessageDispacher singleton, which calls each handler registered for that id.
 */
using System.Collections.Generic;
using UnityEngine;

public class Notification
{
    private int notifyId = 0;
    private Dictionary<string, object> contentDict;

    public Notification(int notifyId)
    {
        this.notifyId = notifyId;
        contentDict = new Dictionary<string, object>();
    }

    public void SetItem(string key, object value)
    {
        // Overwrites an existing key instead of letting Dictionary.Add throw on a duplicate.
        if (contentDict.ContainsKey(key))
            contentDict[key] = value;
        else
            contentDict.Add(key, value);
    }

    /// <summary>
    /// 获取当前notify的key值传过来的值
    /// </summary>
    /// <param name="key"></param>
    /// <returns></returns>
    public object GetItem(string key)
    {
        object value = null;
        if (contentDict.TryGetValue(key, out value))
        {
            return value;
        }

        // A missing key and a stored null both return null.
        return null;
    }

    /// <summary>
    /// 发送消息
    /// </summary>
    public void Send()
    {
        MessageDispacher.Instance.sendNotification(notifyId, this);
    }
}
