/*
 * Shows the configured new-user gold amount and, on exit, posts a claim request, crediting that
 * amount when HandleResponse accepts the reply. OnEnter and OnResume make the panel visible and
 * clickable through its CanvasGroup, while OnPause and OnExit hide it and stop raycasts. money is
 * filled in InitUI during OnEnter and read later by callBack, so OnEnter must run before OnExit.
 */
using Redpack;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class EnterRedpack : BasePanel
{
    public Text txt;
    public int money;
    public event Action closePage = () =>
    {
    };

    public override void BackButtonClick(GameObject sender)
    {
        MainManager.UIMgr.PopPanel();

    }

    public override void OnEnter(params object[] args)
    {
        if (this.canvasGroup == null)
        {
            // The group may be unassigned on first entry, so one is fetched or added before its
            // alpha is set.
            this.canvasGroup = transform.GetOrAddComponent<CanvasGroup>();

        }
        canvasGroup.alpha = 1;
        canvasGroup.blocksRaycasts = true;

        InitUI();
        AddEvent();
    }

    public override void OnExit()
    {
        canvasGroup.alpha = 0;
        canvasGroup.blocksRaycasts = false;

        //领取奖励数据
        NetManager.GetInstance().Post(GameConfig.NewUserReceiveApiPath, new Dictionary<string, string>(), callBack, false);
        
        MainManager.EventMgr.Dispatch(MyEventType.GUIDE_CLOSE_NEW_REDPACK);
        RemoveEvent();
    }

    /// <summary>
    /// 领取返回
    /// </summary>
    /// <param name="obj"></param>
    public void callBack(object obj)
    {

        var dataStr = obj.ToString();

        if (NetManager.GetInstance().HandleResponse(dataStr))
        {
            // money is read when the reply arrives, not when the request is posted.
            ModuleBootstrap.CurrentUser.GoldChange(money);
        }
    }
    public override void OnPause()
    {
        canvasGroup.alpha = 0;
        canvasGroup.blocksRaycasts = false;
    }

    public override void OnResume()
    {
        canvasGroup.alpha = 1;
        canvasGroup.blocksRaycasts = true;
    }

    private void InitUI()
    {
        money = ModuleBootstrap.Config.new_user_gold;
        txt.text ="" + money;
    }

    private void AddEvent()
    {
    }

    private void RemoveEvent()
    {
    }
}
