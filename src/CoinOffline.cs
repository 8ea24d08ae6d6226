/*
 * Offers the offline coin reward and credits it. OnEnter and OnResume read the amount from
 * FoodDao, and InitUI shows it with only the video button visible. Watching a reward ad doubles
 * the amount, posts a video view record and closes the panel. BackButtonClick pops the panel,
 * toasts the amount, adds it to CoinDao and clears the offline flag, so whatever offlineCoin holds
 * at that moment is what gets credited.
 */
using Redpack;
using UnityEngine.UI;
using UnityEngine;

public class CoinOffline : BasePanel {
	private Text lblCoins;
	private Button btnVideo;
	private Button btnClose2;
	public FeedADView feedADView;
	public bool canDouble = false;
	private string screenAdString;
	private double offlineCoin = 0;
	private bool bExistAd = false;

	/// <summary>
	/// Credits offlineCoin as it stands, so the doubling in OnVideoClick must happen before this
	/// call: 1500 offline coins become 3000.
	/// </summary>
	public override void BackButtonClick(GameObject sender) {
		MainManager.UIMgr.PopPanel();
		MainManager.UIMgr.PushToast(UIPanelType.Toast, StringDecoder.bhzo("RYGt5Zac6I635b6XPGNvbG9yPSNGNDVFM0Q+") + Utils.GetShowNum(offlineCoin, 3) + StringDecoder.bhzo("ny9jb2xvcj7pk5zpkrE="));
		CoinDao.Instance.Add(offlineCoin);
		FoodDao.Instance.SetOffline(false);
	}

	public override void OnEnter(params object[] args) {
		if(canvasGroup==null) {
			canvasGroup = transform.GetOrAddComponent<CanvasGroup>();
		}
		canvasGroup.alpha = 1;
		canvasGroup.blocksRaycasts = true;
		this.gameObject.SetActive(true);
		InitData();
		InitUI();
		AddEvent();
	}

	public override void OnExit() {
		canvasGroup.alpha = 0;
		canvasGroup.blocksRaycasts = false;
		this.gameObject.SetActive(false);
		RemoveEvent();
	}

	/// <summary>
	/// Pausing deactivates the whole object. OnResume reactivates it and reloads offlineCoin.
	/// </summary>
	public override void OnPause() {
		canvasGroup.alpha = 0;
		canvasGroup.blocksRaycasts = false;
		this.gameObject.SetActive(false);
	}
	public override void OnResume() {
		InitData();
		canvasGroup.alpha = 1;
		canvasGroup.blocksRaycasts = true;
		this.gameObject.SetActive(true);
	}

	private void InitData() {
		offlineCoin = FoodDao.Instance.OfflineCoin();
	}

	private void InitUI() {
		lblCoins = transform.GetChild<Text>(StringDecoder.bhzo("z2JsQ29pbnM="));
		btnVideo = transform.GetChild<Button>(StringDecoder.bhzo("wXRuVmlkZW8="));
		btnClose2 = transform.GetChild<Button>(StringDecoder.bhzo("wXRuQ2xvc2Uy"));

		lblCoins.text = StringDecoder.bhzo("RYGt5Zac6I635b6XPGNvbG9yPSNGNDVFM0Q+") + Utils.GetShowNum(offlineCoin, 3) + StringDecoder.bhzo("ny9jb2xvcj7pk5zpkrE=");

		bExistAd = Redpack.AdManager.GetInstance().IsRewardAvailable();

		btnVideo.gameObject.SetActive(true);
		btnClose2.gameObject.SetActive(false);
	}

	private void AddEvent() {
		Utils.AddClickEvent(btnVideo.gameObject, OnVideoClick);
		Utils.AddClickEvent(btnClose2.gameObject, BackButtonClick);
	}

	/// <summary>
	/// The hidden video button is shown again by InitUI on the next OnEnter.
	/// </summary>
	private void RemoveEvent() {
		btnVideo.gameObject.SetActive(false);
	}

	public void OnButtonPressed() {
	}

	private void OnVideoClick(GameObject sender) {
		// Both branches double, post and close only when the callback reports true. They differ in
		// the ad call and the posted values.
		if(!Redpack.AdManager.GetInstance().IsRewardAvailable()) {
			Redpack.AdManager.GetInstance().ShowRewardAdWithTip((found) => {
				if(found) {
					Debug.Log(StringDecoder.bhzp("x7+A5Yqx6KeG6aKR5Yqg6L295a6M5oiQ77yB"));
					offlineCoin *= 2.0;
					HttpData httpData = new HttpData();
					httpData.Add(StringDecoder.bhzp("VXlwZQ=="), StringDecoder.bhzp("EDAz"));
					NetManager.GetInstance().Post(GameConfig.VideoViewApiPath, httpData, null, false);
					BackButtonClick(null);
				}
			});
		} else {
			Redpack.AdManager.GetInstance().ShowRewardAd((found) => {
				if(found) {
					Debug.Log(StringDecoder.bhzq("4L+A5Yqx6KeG6aKR5Yqg6L295a6M5oiQ77yB"));
					offlineCoin *= 2.0;
					HttpData httpData = new HttpData();
					httpData.Add(StringDecoder.bhzq("cnlwZQ=="), StringDecoder.bhzq("NzAz"));
					NetManager.GetInstance().Post(GameConfig.VideoViewApiPath, httpData, null, false);
					BackButtonClick(null);
				}
			});
		}
	}
}
