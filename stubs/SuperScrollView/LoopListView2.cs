// Stands in for SuperScrollView (LoopListView2, LoopListViewItem2, FPSDisplay): items from the prefabs under the list, snapping.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace SuperScrollView
{
    public class LoopListViewItem2 : MonoBehaviour
    {
        public bool IsInitHandlerCalled { get; set; }
    }

    public class LoopListView2 : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public Action<LoopListView2, LoopListViewItem2> mOnSnapNearestChanged;

        private readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        private readonly List<LoopListViewItem2> shown = new List<LoopListViewItem2>();
        private bool initialized;
        private int snapTarget;
        private Vector2 dragDistance;

        public int ItemTotalCount { get; private set; }
        public int ShownItemCount => shown.Count;
        public int CurSnapNearestItemIndex { get; private set; } = -1;

        public LoopListViewItem2 GetShownItemByIndex(int index) => index >= 0 && index < shown.Count ? shown[index] : null;

        // The item prefabs are the objects under the list view that carry a LoopListViewItem2; they stay hidden.
        public void InitListView(int itemTotalCount, Func<LoopListView2, int, LoopListViewItem2> onGetItemByIndex)
        {
            if (initialized)
            {
                Debug.LogError("LoopListView2.InitListView method can be called only once.");
                return;
            }
            initialized = true;
            CollectPrefabs(transform);
            ItemTotalCount = itemTotalCount;
            // Every item is requested here, once per index, and kept; the library asks only for
            // the items in view and recycles them as the list scrolls.
            for (int i = 0; i < itemTotalCount; i++)
            {
                LoopListViewItem2 item = onGetItemByIndex(this, i);
                if (item == null) break;
                shown.Add(item);
            }
            snapTarget = 0;
        }

        private void CollectPrefabs(Transform parent)
        {
            for (int i = 0; i < parent.childCount; i++)
            {
                Transform child = parent.GetChild(i);
                if (child.GetComponent<LoopListViewItem2>() != null)
                {
                    prefabs[child.name] = child.gameObject;
                    child.gameObject.SetActive(false);
                }
                else CollectPrefabs(child);
            }
        }

        public LoopListViewItem2 NewListViewItem(string itemPrefabName)
        {
            if (!prefabs.TryGetValue(itemPrefabName, out GameObject prefab)) return null;
            ScrollRect scrollRect = GetComponent<ScrollRect>();
            Transform content = scrollRect != null && scrollRect.content != null ? scrollRect.content : transform;
            GameObject go = Instantiate(prefab, content);
            go.SetActive(true);
            return go.GetComponent<LoopListViewItem2>();
        }

        /// <summary>
        /// This only records the index for the next Update: offset is ignored and no panel moves,
        /// unlike the library, which scrolls the content to bring the item into place.
        /// </summary>
        public void MovePanelToItemIndex(int itemIndex, float offset)
            => snapTarget = Math.Clamp(itemIndex, 0, Math.Max(0, shown.Count - 1));

        public void FinishSnapImmediately()
        {
            if (shown.Count == 0 || snapTarget == CurSnapNearestItemIndex) return;
            CurSnapNearestItemIndex = snapTarget;
            mOnSnapNearestChanged?.Invoke(this, shown[snapTarget]);
        }

        // Snapping runs on the frames after a move or a drag.
        void Update() => FinishSnapImmediately();

        public void OnBeginDrag(PointerEventData eventData) => dragDistance = Vector2.zero;

        public void OnDrag(PointerEventData eventData) => dragDistance += eventData.delta;

        // A drag of 50 units or more towards the start of the list moves one item on; the other way, one back.
        public void OnEndDrag(PointerEventData eventData)
        {
            float along = Math.Abs(dragDistance.x) >= Math.Abs(dragDistance.y) ? -dragDistance.x : dragDistance.y;
            if (Math.Abs(along) >= 50f)
                MovePanelToItemIndex(Math.Max(CurSnapNearestItemIndex, 0) + Math.Sign(along), 0);
        }
    }

    public class FPSDisplay : MonoBehaviour
    {
    }
}
