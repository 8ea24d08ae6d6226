/*
 * Shows the bonus users handed to OnEnter as its first argument in a grid. OnEnter copies that
 * argument into a List<BonusUser>. DrawUser then reuses the grid's existing children, hides unused
 * ones, loads extra row prefabs from Resources and hands each row its user through BonusUserItem.
 */
using System.Collections.Generic;
using Redpack;
using UnityEngine;
using UnityEngine.UI;

public class BonusUserPanel : BasePanel
{
	private GridLayoutGroup grid;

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
		InitData();
		InitUI();
		AddEvent();
		List<BonusUser> list = new List<BonusUser>();
		if (args != null && args.Length != 0)
		{
			// Any IEnumerable<object> is accepted, and elements that are not BonusUser are added
			// as null. A missing or non-enumerable argument leaves the list empty, which hides
			// every row.
			IEnumerable<object> users = args[0] as IEnumerable<object>;
			if (users != null)
			{
				foreach (object item in users)
				{
					list.Add(item as BonusUser);
				}
			}
		}
		DrawUser(list);
	}

	public override void OnExit()
	{
		canvasGroup.alpha = 0f;
		canvasGroup.blocksRaycasts = false;
		RemoveEvent();
	}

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
	}

	private void InitUI()
	{
		grid = base.transform.GetChild<GridLayoutGroup>(StringDecoder.bhzm("sGNyb2xsIFZpZXcvVmlld3BvcnQvQ29udGVudA=="));
	}

	private void AddEvent()
	{
	}

	private void RemoveEvent()
	{
	}

	public void DrawUser(List<BonusUser> users)
	{
		int count = ((users == null) ? 0 : users.Count);
		int childCount = ((grid == null) ? 0 : grid.transform.childCount);
		// With 3 users and 5 children, children 3 and 4 are hidden. With 7 users, children 0 to 4
		// are reused and 2 new rows are instantiated.
		for (int i = count; i < childCount; i++)
		{
			grid.transform.GetChild(i).gameObject.SetActive(false);
		}
		if (users == null || grid == null)
		{
			Debug.Log(StringDecoder.bhzn("jmF0YSA9PSBudWxsIHx8IGdyaWQgPT0gbnVsbA=="));
			return;
		}
		int index = 0;
		string path = StringDecoder.bhzn("v0lQYW5lbC9Cb251cy9Cb251c1VzZXJJdGVt");
		foreach (BonusUser item in users)
		{
			Transform itemTransform;
			if (index < childCount)
			{
				itemTransform = grid.transform.GetChild(index);
			}
			else
			{
				itemTransform = (UnityEngine.Object.Instantiate(Resources.Load(path), grid.transform.position, grid.transform.rotation, grid.transform) as GameObject).transform;
				itemTransform.localScale = Vector3.one;
			}
			itemTransform.gameObject.SetActive(true);
			// GetOrAddComponent attaches BonusUserItem on first use, so prefab rows need not carry
			// it.
			itemTransform.GetOrAddComponent<BonusUserItem>().SetItem(item);
			index++;
		}
	}
}
