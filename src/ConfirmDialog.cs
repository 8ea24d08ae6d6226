/*
 * Generic two-button confirmation dialog. A caller pushes the panel and then calls Init with the
 * two callbacks and the texts. Each button runs its callback with a null sender and then pops the
 * dialog through BackButtonClick.
 */
using UnityEngine.UI;
using UnityEngine;

public class ConfirmDialog : BasePanel {
	private Text lblTitle, lblDesc;
	private Text lblConfirm, lblCancel;
	private Button btnConfirm, btnCancel;
	/// <summary>
	/// These are set only by Init and called without a null check, so each must be non-null before
	/// either button is clicked.
	/// </summary>
	private EventTriggerListener.GameObjectVoidDelegate confirmAction, cancelAction;

	public override void BackButtonClick(GameObject sender) {
		MainManager.UIMgr.PopPanel();
	}

	public override void OnEnter(params object[] args) {
		if(canvasGroup==null) {
			canvasGroup = transform.GetOrAddComponent<CanvasGroup>();
		}
		canvasGroup.alpha = 1;
		canvasGroup.blocksRaycasts = true;
		InitUI();
		AddEvent();
	}

	public override void OnExit() {
		canvasGroup.alpha = 0;
		canvasGroup.blocksRaycasts = false;
		RemoveEvent();
	}

	public override void OnPause() {
		canvasGroup.alpha = 0;
		canvasGroup.blocksRaycasts = false;
	}
	public override void OnResume() {
		canvasGroup.alpha = 1;
		canvasGroup.blocksRaycasts = true;
	}

	private void InitUI() {
		lblDesc = transform.GetChild<Text>(StringDecoder.bhzs("z2JsRGVzYw=="));
		lblTitle = transform.GetChild<Text>(StringDecoder.bhzs("z2JsVGl0bGU="));
		btnConfirm = transform.GetChild<Button>(StringDecoder.bhzs("wXRuQ29uZmlybQ=="));
		btnCancel = transform.GetChild<Button>(StringDecoder.bhzs("wXRuQ2FuY2Vs"));
		lblConfirm = transform.GetChild<Text>(StringDecoder.bhzs("wXRuQ29uZmlybS9UZXh0"));
		lblCancel = transform.GetChild<Text>(StringDecoder.bhzs("wXRuQ2FuY2VsL1RleHQ="));
	}
	private void AddEvent() {
		Utils.AddClickEvent(btnConfirm.gameObject, OnConfirmClick);
		Utils.AddClickEvent(btnCancel.gameObject, OnCancelClick);
	}
	private void RemoveEvent() {
	}

	/// <summary>
	/// Init writes to labels bound in InitUI, so it has to run after OnEnter. The title and button
	/// texts fall back to the defaults when omitted.
	/// </summary>
	public void Init(EventTriggerListener.GameObjectVoidDelegate confirmAction,EventTriggerListener.GameObjectVoidDelegate cancelAction, string desc, string title="温馨提示", string confirm="确认", string cancel="取消") {
		lblTitle.text = title;
		lblDesc.text = desc;
		this.confirmAction = confirmAction;
		this.cancelAction = cancelAction;
		lblConfirm.text = confirm;
		lblCancel.text = cancel;
	}

	private void OnConfirmClick(GameObject sender) {
		// The callback runs before the pop, so a callback that pops panels itself, as DelDialog's
		// ConfirmAction does, is followed by a second pop here.
		confirmAction(null);
		BackButtonClick(null);
	}

	private void OnCancelClick(GameObject sender) {
		cancelAction(null);
		BackButtonClick(null);
	}


}
