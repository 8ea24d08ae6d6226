using UnityEngine;

/// <summary>
/// Base of the panels on MainManager.UIMgr's stack. The stack calls OnEnter when a panel is pushed,
/// OnPause when another is pushed over it, OnResume when that one is popped, and OnExit when the
/// panel itself is popped. onInit runs once per instance, when its view is created.
/// </summary>
public abstract class BasePanel : MonoBehaviour
{
    protected CanvasGroup canvasGroup;

    void Awake()
    {
        onInit();
    }

    /// <summary>
    /// Binds the view's close child, if it has one, to BackButtonClick.
    /// </summary>
    protected virtual void onInit()
    {
        Transform close = transform.Find("btnClose");
        if (close != null)
        {
            Utils.AddClickEvent(close.gameObject, BackButtonClick, ESoundEffectType.Close_Click);
        }
    }

    public virtual void OnEnter(params object[] args)
    {
    }

    public virtual void OnExit()
    {
    }

    public virtual void OnPause()
    {
    }

    public virtual void OnResume()
    {
    }

    public virtual void BackButtonClick(GameObject sender)
    {
        MainManager.UIMgr.PopPanel();
    }
}
