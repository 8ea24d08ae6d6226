/*
 * Runs the bonus screen as a stacked panel. OnEnter shows the canvas group, looks up the
 * BonusModule, binds child widgets by path and wires the buttons and NotificationEvent. It then
 * requests bonus data, whose callback fills the reward labels and progress bar, asks the module to
 * check notifications and may push the share tips dialog. Notification names are laid out as a
 * horizontal strip that DOTween scrolls left. OnExit hides the panel and unsubscribes.
 */
using System.Collections.Generic;
using DG.Tweening;
using Redpack;
using UnityEngine;
using UnityEngine.UI;

public class BonusPanel : BasePanel
{
	private Button btnDesc;

	private Button btnUser;

	private Button btnShare;

	private Transform news;

	private Text lblYesterday;

	private Text lblToday;

	private Text lblUserCount;

	private Text lblStatus;

	private Slider progressSlider;

	private BonusDataResult bonusData;

	private BonusModule bonusModule;

	public override void BackButtonClick(GameObject sender)
	{
		MainManager.UIMgr.PopPanel();
	}

	public override void OnEnter(params object[] args)
	{
		if (canvasGroup == null)
		{
			canvasGroup = base.transform.GetOrAddComponent<CanvasGroup>();
		}
		canvasGroup.alpha = 1f;
		canvasGroup.blocksRaycasts = true;
		// InitData must come before AddEvent, which subscribes to bonusModule's event and would
		// throw on a null module. AddEvent runs before CheckNotification so ShowNotification is
		// attached before the module is asked to check.
		InitData();
		InitUI();
		AddEvent();
		Display();
		(Redpack.PanelRegistry.GetInstance().GetPanel(StringDecoder.bhzh("O29udXNNb2R1bGU=")) as BonusModule).CheckNotification();
		CheckShare();
	}

	public override void OnExit()
	{
		canvasGroup.alpha = 0f;
		canvasGroup.blocksRaycasts = false;
		RemoveEvent();
	}

	/// <summary>
	/// Only raycasts are blocked, so the bonus screen stays visible beneath a panel pushed over it.
	/// </summary>
	public override void OnPause()
	{
		canvasGroup.blocksRaycasts = false;
	}

	public override void OnResume()
	{
		canvasGroup.alpha = 1f;
		canvasGroup.blocksRaycasts = true;
	}

	private void InitData()
	{
		bonusModule = (Redpack.PanelRegistry.GetInstance().GetPanel(StringDecoder.bhzh("O29udXNNb2R1bGU=")) as BonusModule);
	}

	private void InitUI()
	{
		news = base.transform.GetChild<Transform>(StringDecoder.bhzj("12V3cy9jb250ZW50"));
		// The strip starts hidden and is shown again only when ShowNotification gets at least one
		// item.
		news.gameObject.SetActive(false);
		btnDesc = base.transform.GetChild<Button>(StringDecoder.bhzj("23RuRGVzYw=="));
		btnUser = base.transform.GetChild<Button>(StringDecoder.bhzj("6mNyb2xsIFZpZXcvVmlld3BvcnQvQ29udGVudC9pdGVtMS9idG5Vc2Vy"));
		lblUserCount = base.transform.GetChild<Text>(StringDecoder.bhzj("6mNyb2xsIFZpZXcvVmlld3BvcnQvQ29udGVudC9pdGVtMS9idG5Vc2VyL1RleHQ="));
		lblToday = base.transform.GetChild<Text>(StringDecoder.bhzj("6mNyb2xsIFZpZXcvVmlld3BvcnQvQ29udGVudC9pdGVtMS9sYmxUb2RheQ=="));
		lblYesterday = base.transform.GetChild<Text>(StringDecoder.bhzj("6mNyb2xsIFZpZXcvVmlld3BvcnQvQ29udGVudC9pdGVtMS9sYmxZZXN0ZXJkYXk="));
		btnShare = base.transform.GetChild<Button>(StringDecoder.bhzj("6mNyb2xsIFZpZXcvVmlld3BvcnQvQ29udGVudC9pdGVtMy9idG5TaGFyZQ=="));
		progressSlider = base.transform.GetChild<Slider>(StringDecoder.bhzj("6mNyb2xsIFZpZXcvVmlld3BvcnQvQ29udGVudC9pdGVtMy9TbGlkZXI="));
		lblStatus = base.transform.GetChild<Text>(StringDecoder.bhzj("6mNyb2xsIFZpZXcvVmlld3BvcnQvQ29udGVudC9pdGVtMy9sYmxTdGF0dXM="));
	}

	private void AddEvent()
	{
		Utils.AddClickEvent(btnDesc.gameObject, OnDescClick);
		Utils.AddClickEvent(btnUser.gameObject, OnUserClick);
		Utils.AddClickEvent(btnShare.gameObject, delegate
		{
			MainManager.EventMgr.Dispatch(MyEventType.WX_SHARE_TEXTURE, null);
		});
		bonusModule.NotificationEvent += ShowNotification;
	}

	private void RemoveEvent()
	{
		bonusModule.NotificationEvent -= ShowNotification;
	}

	private void Display()
	{
		bonusModule?.Bonus(delegate(object result)
		{
			bonusData = result as BonusDataResult;
			DrawBonus(bonusData);
		});
	}

	private void ShowNotification(List<NotificationResult> notifications)
	{
		// Children past the new count are hidden and kept for reuse: with 2 notifications and 5
		// children, children 2 to 4 are hidden and 0 and 1 are refilled.
		int count = ((notifications == null) ? 0 : notifications.Count);
		int childCount = ((news == null) ? 0 : news.transform.childCount);
		for (int i = count; i < childCount; i++)
		{
			news.transform.GetChild(i).gameObject.SetActive(false);
		}
		if (count > 0)
		{
			news.gameObject.SetActive(true);
		}
		if (notifications == null || news == null)
		{
			return;
		}
		GameObject itemObject = null;
		int index = 0;
		float offsetX = 0f;
		float width = 0f;
		float spacing = 670f;
		foreach (NotificationResult item in notifications)
		{
			if (index < childCount)
			{
				itemObject = news.transform.GetChild(index).gameObject;
			}
			else
			{
				// Extra labels are cloned from child 0, so the strip needs at least one child as a
				// template.
				itemObject = UnityEngine.Object.Instantiate(news.transform.GetChild(0).gameObject, news.transform.position, news.transform.rotation, news.transform);
			}
			itemObject.transform.localScale = Vector3.one;
			itemObject.gameObject.SetActive(true);
			Text label = itemObject.GetComponent<Text>();
			TextGenerator generator = label.cachedTextGeneratorForLayout;
			TextGenerationSettings settings = label.GetGenerationSettings(Vector2.zero);
			// Each label is sized to its text's preferred width and placed after the previous one
			// with a 670 gap: widths 100 and 200 give positions 0 and 770 and a final offsetX of
			// 1640.
			width = generator.GetPreferredWidth(item.name, settings) / label.pixelsPerUnit;
			label.text = item.name;
			label.rectTransform.sizeDelta = new Vector2(width, 26f);
			label.rectTransform.localPosition = new Vector3(offsetX, 0f, 0f);
			offsetX += spacing + width;
			index++;
		}
		RectTransform rect = news.GetComponent<RectTransform>();
		rect.sizeDelta = new Vector2(offsetX, 26f);
		rect.localPosition = new Vector3(700f, 0f, 0f);
		// DOKill stops any running scroll so repeated calls do not stack tweens. The strip
		// restarts at 0 and moves to -offsetX at 100 units per second, so 1640 takes 16.4 seconds.
		news.transform.DOKill();
		news.transform.localPosition = Vector3.zero;
		news.transform.DOLocalMoveX(-offsetX, offsetX / 100f);
	}

	private void OnDescClick(GameObject sender)
	{
		MainManager.UIMgr.PushPanel(UIPanelType.BonusDescPanel);
	}

	private void OnUserClick(GameObject sender)
	{
		// bonusData is set only by the async Bonus callback; a click before it arrives opens the
		// list empty.
		MainManager.UIMgr.PushPanel(UIPanelType.BonusUserPanel, bonusData?.bonus_crab);
	}

	private void DrawBonus(BonusDataResult data)
	{
		lblToday.text = data.day_reward.ToString(StringDecoder.bhzk("ljI="));
		lblYesterday.text = data.y_reward.ToString(StringDecoder.bhzk("ljI="));
		// A null bonus_crab concatenates as an empty string between the two fixed texts.
		lblUserCount.text = StringDecoder.bhzk("NYWxPGNvbG9yPXJlZD4=") + data.bonus_crab?.Count + StringDecoder.bhzk("7C9jb2xvcj7kuKo=");
		progressSlider.value = data.personal;
		Debug.Log(StringDecoder.bhzk("NYWxPGNvbG9yPXJlZD4rKysrKysr") + data.personal);
		// personal drives both the slider and this text scaled by 100, so 0.5 shows 50.
		lblStatus.text = StringDecoder.bhzk("Nbey5a6M5oiQ") + data.personal * 100f + StringDecoder.bhzk("9Q==");
	}

	private void CheckShare()
	{
		TLocalStorage localStorage = MainManager.DataMgr.GetLocalStorage();
		// The flag is cleared right after the push, so later entries skip the dialog while the
		// stored flag stays false.
		if (localStorage.isBonusFirstShowToday)
		{
			MainManager.UIMgr.PushPanel(UIPanelType.ShareTipsDialog);
			localStorage.isBonusFirstShowToday = false;
		}
	}
}
