/*
 * A modal tip panel with one share button. Entering shows it and wires the button, and clicking
 * dispatches WX_SHARE_TEXTURE and pops the panel. Visibility and input are driven entirely through
 * one CanvasGroup.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShareTipsDialog : BasePanel
{
	public override void BackButtonClick(GameObject btnObj)
	{
		MainManager.UIMgr.PopPanel();
	}

	/// <summary>
	/// The CanvasGroup is fetched or added once and reused; OnExit, OnPause and OnResume rely on
	/// OnEnter having created it.
	/// </summary>
	public override void OnEnter(params object[] args)
	{
		if (this.canvasGroup == null)
		{
			this.canvasGroup = AppExtMethod.GetOrAddComponent<CanvasGroup>(base.transform);
		}
		this.canvasGroup.alpha = 1f;
		this.canvasGroup.blocksRaycasts = true;
		this.InitUI();
		this.AddEvent();
	}

	public override void OnExit()
	{
		this.canvasGroup.alpha = 0f;
		this.canvasGroup.blocksRaycasts = false;
		this.RemoveEvent();
	}

	/// <summary>
	/// Pausing leaves the panel visible but stops it taking clicks until OnResume.
	/// </summary>
	public override void OnPause()
	{
		this.canvasGroup.blocksRaycasts = false;
	}

	public override void OnResume()
	{
		this.canvasGroup.alpha = 1f;
		this.canvasGroup.blocksRaycasts = true;
	}

	private void InitUI()
	{
		this.btnShare = AppExtMethod.GetChild<Button>(base.transform, StringDecoder.bihb("+3RuU2hhcmU="));
	}

	private void AddEvent()
	{
		Utils.AddClickEvent(this.btnShare.gameObject, new EventTriggerListener.GameObjectVoidDelegate(this.OnShareClick), ESoundEffectType.Coin_Output);
	}

	private void RemoveEvent()
	{
	}

	private void OnShareClick(GameObject btnObj)
	{
		// The event is dispatched before the panel is popped, so listeners run while it is still
		// on the stack.
		MainManager.EventMgr.Dispatch(MyEventType.WX_SHARE_TEXTURE, null);
		MainManager.UIMgr.PopPanel();
	}

	private Button btnShare;
}
