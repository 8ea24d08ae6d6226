/*
 * Routes messages by type to registered callbacks. RegistMsg appends a handler to its type's list
 * and ignores a handler that is already there. UnRegistMsg removes a handler. Dispatch calls every
 * handler of the type in registration order, passing the type and the optional argument.
 */
using System.Collections.Generic;
using UnityEngine;

using System;

public class EventManager : BaseManager
{
    Dictionary<MyEventType, List<Action<MyEventType, System.Object>>> _msgDic = new Dictionary<MyEventType, List<Action<MyEventType, System.Object>>>();

    public EventManager(MainManager mgr) : base(mgr)
    {
       
    }

    public override void OnInit()
    {
        
    }

    public override void Update()
    {
      
    }

    public override void OnDestroy()
    {

    }

    /// <summary>
    /// Dispatching a type that has no list does nothing. Handlers must not register or unregister
    /// for the same type while it is being dispatched, because changing the list during the foreach
    /// throws.
    /// </summary>
    public void Dispatch(MyEventType msg_type, System.Object arg = null)
    {
        if (_msgDic.ContainsKey(msg_type))
        {
            foreach (Action<MyEventType, System.Object> action in _msgDic[msg_type])
            {
                action(msg_type, arg);
            }
        }
    }

    public void RegistMsg(MyEventType msg_type, Action<MyEventType, System.Object> action)
    {
        if (!_msgDic.ContainsKey(msg_type))
        {
            _msgDic.Add(msg_type, new List<Action<MyEventType, System.Object>>());
        }

        List<Action<MyEventType, System.Object>> handlers = _msgDic[msg_type];
        if (handlers.Contains(action))
        {
            return;
        }
        handlers.Add(action);
    }

    public void UnRegistMsg(MyEventType msg_type, Action<MyEventType, System.Object> action)
    {
        if (!_msgDic.ContainsKey(msg_type))
        {
            return;
        }
        _msgDic[msg_type].Remove(action);
    }
}
