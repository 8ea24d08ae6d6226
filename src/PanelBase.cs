/*
 * Panel lifecycle base: OnOpen activates the object and refreshes, OnLoadData marks the panel
 * loaded so Update starts calling OnUpdateData every frame, and Close hands the panel to
 * RedPackUiManager. SpawnItem keeps a pool of ListItem instances for each resource path, reusing
 * an inactive one before instantiating the prefab. OnRelease releases and deactivates every pooled
 * item so later SpawnItem calls can reuse them.
 */
using System;
using System.Collections.Generic;
using Redpack;
using UnityEngine;

/// <summary>
/// UI抽象类 
/// </summary>
public class PanelBase : MonoBehaviour
{
    /// <summary>
    /// Stays false until OnLoadData runs, so Update skips OnUpdateData until then.
    /// </summary>
    protected bool isLoaded;

    public Action CloseCallback;

    /// <summary>
    /// Pool keyed by resource path; items are never removed, only deactivated by OnRelease and
    /// reactivated by OnOpen.
    /// </summary>
    private Dictionary<String, List<ListItem>> spawnedItems = new Dictionary<string, List<ListItem>>();
    private List<ListItem> itemList = new List<ListItem>();

    /// <summary>
    /// 开启UI
    /// </summary>
    public virtual void OnOpen()
    {
        gameObject.SetActive(true);

        OnRefresh();
    }

    public virtual void OnRefresh()
    {
    }

    /// <summary>
    /// 加载数据界面
    /// </summary>
    public virtual void OnLoadData(params object[] args)
    {
        isLoaded = true;
    }


    /// <summary>
    /// 释放窗体
    /// </summary>
    public virtual void OnRelease()
    {
        foreach (var vg in spawnedItems)
        {
            for (int j = 0; j < vg.Value.Count; j++)
            {
                vg.Value[j].OnRelease();
                vg.Value[j].gameObject.SetActive(false);
            }
        }
    }

    public void Update()
    {
        if (isLoaded) { OnUpdateData(); }
    }

    public virtual void OnUpdateData()
    {
    }


    /// <summary>
    /// 关闭UI
    /// </summary>
    public virtual void Close()
    {
        RedPackUiManager.GetInstance().ClosePanel(this);
    }


    public GameObject SpawnItem(string path, Transform parent, params object[] args)
    {
        ListItem listItem = null;
        //需要加载原始布局
        GameObject prefab = Resources.Load<GameObject>(path);
        List<ListItem> widgetList = null;
        if (spawnedItems.TryGetValue(path, out widgetList))
        {
            // Scanning downward without breaking leaves the lowest-index inactive item selected;
            // with items 0 and 2 inactive, item 0 is reused.
            for (int i = widgetList.Count - 1; i >= 0; i--)
            {
                if (widgetList[i].gameObject.activeSelf == false)
                {
                    listItem = widgetList[i];
                }
            }
        }

        if (listItem == null)
        {
            // The prefab must carry a RectTransform and a ListItem component, since both are
            // fetched with GetComponent and used without checks.
            if (prefab != null)
            {
                GameObject go;
                go = GameObject.Instantiate(prefab);
                RectTransform rt = go.GetComponent<RectTransform>();
                rt.SetParent(parent);
                rt.SetAsLastSibling();

                // Resets local transform after parenting, so the item sits at the parent's origin.
                rt.localPosition = Vector3.zero;
                rt.localEulerAngles = Vector3.zero;
                rt.localScale = Vector3.one;
                listItem = go.GetComponent<ListItem>();

                if (spawnedItems.ContainsKey(path) == false) { spawnedItems.Add(path, new List<ListItem>()); }

                spawnedItems[path].Add(listItem);
            }
            else
            {
                // A missing prefab is logged with its path and the caller gets null.
                Debug.LogError(StringDecoder.bile("nLKh5pyJ5oyH5a6a55qEV2lkZ2V05a+56LGh77ya") + path);
                return null;
            }
        }
        else
        {
            // A pooled item goes under the parent asked for this time.
            listItem.transform.SetParent(parent);
        }

        // OnOpen reactivates a pooled item, then OnLoadData passes the caller's args through and
        // turns on its per-frame updates.
        listItem.OnOpen();
        listItem.OnLoadData(args);

        return listItem.gameObject;
    }
}
