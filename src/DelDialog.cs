/*
 * Asks for confirmation before deleting a food item, showing its sell_coin value. Init fills the
 * description, icon and coin text from a FoodCfg and stores two optional callbacks. The delete
 * button confirms at once for levels up to 30 and otherwise stacks a ConfirmDialog for a second
 * answer. Both outcomes pop this panel before running the stored callback.
 */
using System;
using UnityEngine.UI;
using UnityEngine;

public class DelDialog : BasePanel {
	private Text lblDesc, lblCoin;
	private Image imgIcon;
	private Button btnDel, btnCancel;

	FoodCfg foodCfg;
	Action OnConfirmAction, OnCancelAction;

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
		lblDesc = transform.GetChild<Text>(StringDecoder.bhzt("22JsRGVzYw=="));
		lblCoin = transform.GetChild<Text>(StringDecoder.bhzt("22JsR29sZA=="));
		imgIcon = transform.GetChild<Image>(StringDecoder.bhzt("3m1nSWNvbg=="));
		btnDel = transform.GetChild<Button>(StringDecoder.bhzt("1XRuRGVsZWV0ZQ=="));
		btnCancel = transform.GetChild<Button>(StringDecoder.bhzt("1XRuQ2FuY2Vs"));
	}

	private void AddEvent() {
		Utils.AddClickEvent(btnDel.gameObject, OnDelClick);
		Utils.AddClickEvent(btnCancel.gameObject, CancelAction);
	}

	private void RemoveEvent() {
	}

	/// <summary>
	/// Init must run after OnEnter, since InitUI binds the labels it writes, and before any delete
	/// click, which reads foodCfg.level.
	/// </summary>
	public void Init(FoodCfg foodCfg, Action OnConfirmAction, Action OnCancelAction) {
		this.foodCfg = foodCfg;
		lblDesc.text = StringDecoder.bhzu("iIKo5b2T5YmN5Zue5pS2") + MainManager.DataMgr.GetName(foodCfg.name) + StringDecoder.bhzu("ho635b6X");
		imgIcon.sprite = MainManager.ResourcesMgr.IconAtlas.GetSprite(foodCfg.sprite_name);
		lblCoin.text = Utils.GetShowNum(foodCfg.sell_coin, 3) + StringDecoder.bhzu("h5Oc6ZKx");
		this.OnConfirmAction = OnConfirmAction;
		this.OnCancelAction = OnCancelAction;
	}

	private void OnDelClick(GameObject sender) {
		// Level 30 confirms directly. Level 31 and above goes through ConfirmDialog, with this
		// panel's ConfirmAction and CancelAction as its callbacks.
		if(foodCfg.level > 30) {
			(MainManager.UIMgr.PushPanel(UIPanelType.ConfirmDialog) as ConfirmDialog).Init(ConfirmAction, CancelAction, MainManager.DataMgr.GetName(foodCfg.name) + StringDecoder.bhzv("Qbi66auY562J57qn54Ok5Liy77yM56Gu6K6k5Zue5pS277yf"), StringDecoder.bhzv("Q7ip6aao5o+Q56S6"), StringDecoder.bhzv("QqGu6K6k"), StringDecoder.bhzv("QI+W5raI"));
		} else {
			ConfirmAction(null);
		}
	}

	/// <summary>
	/// When reached from ConfirmDialog, this pops once and ConfirmDialog's click handler pops again
	/// afterwards, so the chain issues two PopPanel calls.
	/// </summary>
	private void ConfirmAction(GameObject sender) {
		BackButtonClick(null);
		OnConfirmAction?.Invoke();
	}

	private void CancelAction(GameObject sender) {
		BackButtonClick(null);
		OnCancelAction?.Invoke();
	}
}
