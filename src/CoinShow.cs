/*
 * Shows a coin amount passed as args[0] and closes itself when the get button is clicked.
 */
using UnityEngine.UI;
using UnityEngine;

public class CoinShow : BasePanel {
	private Text lblCoin;
	private Button btnGet;
	private double coin;

	public override void BackButtonClick(GameObject sender) {
		MainManager.UIMgr.PopPanel();
	}

	public override void OnEnter(params object[] args) {
		// args[0] must be a boxed double: a boxed int or float throws InvalidCastException on
		// unboxing, and an empty args array throws IndexOutOfRangeException.
		coin = (double)args[0];
		// The CanvasGroup is fetched on every entry rather than cached.
		canvasGroup = transform.GetOrAddComponent<CanvasGroup>();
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
		lblCoin = transform.GetChild<Text>(StringDecoder.bhzr("Y2JsQ29pbg=="));
		btnGet = transform.GetChild<Button>(StringDecoder.bhzr("bXRuR2V0"));
		lblCoin.text = Utils.GetShowNum(coin, 3);
	}

	private void AddEvent() {
		Utils.AddClickEvent(btnGet.gameObject, OnGetClick);
	}
	private void RemoveEvent() {
	}

	private void OnGetClick(GameObject sender) {
		BackButtonClick(null);
	}
}
