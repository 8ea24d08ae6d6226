using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Scratch-off cover on a RawImage: dragging over it clears a round brush of the cover's mask
/// texture along the pointer's path. OnScratchStart is raised on the first drag, OnScratchOver once
/// when finishRate of the cover is cleared (the rest is then cleared too).
/// </summary>
public class UIEraserTexture : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    #region 数据

    public RawImage coverImage;
    /// <summary> Mask resolution; the cover's size is mapped onto it. </summary>
    public int maskWidth = 100;
    public int maskHeight = 60;
    /// <summary> Brush radius in mask pixels. </summary>
    public int brushRadius = 15;
    /// <summary> Share of the mask that must be cleared to finish. </summary>
    public float finishRate = 0.5f;

    public Action OnScratchOver;
    public Action OnScratchStart;

    /// <summary> True while the pointer is down and dragging over the cover. </summary>
    public bool IsMove { get; private set; }

    private Texture coverTexture;
    private Texture2D mask;
    private bool[] cleared;
    private int clearedCount;
    private bool scratching;
    private bool started;
    private Vector2 lastPos;

    #endregion

    #region 调用

    /// <summary>
    /// Covers the card fully again and allows scratching.
    /// </summary>
    public void StartScratch()
    {
        if (coverImage == null) { coverImage = GetComponent<RawImage>(); }
        if (mask == null)
        {
            coverTexture = coverImage.texture;
            mask = new Texture2D(maskWidth, maskHeight, TextureFormat.ARGB32, false);
            cleared = new bool[maskWidth * maskHeight];
        }
        Texture2D source = coverTexture as Texture2D;
        for (int y = 0; y < maskHeight; y++)
        {
            for (int x = 0; x < maskWidth; x++)
            {
                Color c = source != null ? source.GetPixelBilinear((x + 0.5f) / maskWidth, (y + 0.5f) / maskHeight) : new Color(1, 1, 1, 1);
                c.a = 1;
                mask.SetPixel(x, y, c);
                cleared[y * maskWidth + x] = false;
            }
        }
        mask.Apply();
        coverImage.texture = mask;
        clearedCount = 0;
        started = false;
        IsMove = false;
        scratching = true;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (!scratching) { return; }
        if (!started)
        {
            started = true;
            OnScratchStart?.Invoke();
        }
        IsMove = true;
        lastPos = ToMask(eventData.position);
        Erase(lastPos, lastPos);
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (!scratching) { return; }
        IsMove = true;
        Vector2 pos = ToMask(eventData.position);
        Erase(lastPos, pos);
        lastPos = pos;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        IsMove = false;
    }

    /// <summary>
    /// Screen point to mask pixel; the cover's pivot is its centre.
    /// </summary>
    private Vector2 ToMask(Vector2 screenPos)
    {
        RectTransform rt = coverImage.GetComponent<RectTransform>();
        Vector2 local = screenPos - (Vector2)rt.position;
        return new Vector2((local.x / rt.sizeDelta.x + 0.5f) * maskWidth, (local.y / rt.sizeDelta.y + 0.5f) * maskHeight);
    }

    /// <summary>
    /// Clears the brush at points along the segment from a to b, then checks the cleared share.
    /// </summary>
    private void Erase(Vector2 a, Vector2 b)
    {
        Vector2 d = b - a;
        float length = (float)Math.Sqrt(d.x * d.x + d.y * d.y);
        int steps = Math.Max(1, (int)Math.Ceiling(length / (brushRadius * 0.5f)));
        for (int i = 0; i <= steps; i++)
        {
            Vector2 p = a + d * ((float)i / steps);
            for (int y = (int)p.y - brushRadius; y <= (int)p.y + brushRadius; y++)
            {
                for (int x = (int)p.x - brushRadius; x <= (int)p.x + brushRadius; x++)
                {
                    if (x < 0 || y < 0 || x >= maskWidth || y >= maskHeight || cleared[y * maskWidth + x]) { continue; }
                    if ((x - p.x) * (x - p.x) + (y - p.y) * (y - p.y) > brushRadius * brushRadius) { continue; }
                    ClearPixel(x, y);
                }
            }
        }
        if ((float)clearedCount / cleared.Length >= finishRate)
        {
            for (int y = 0; y < maskHeight; y++)
            {
                for (int x = 0; x < maskWidth; x++)
                {
                    if (!cleared[y * maskWidth + x]) { ClearPixel(x, y); }
                }
            }
            scratching = false;
            IsMove = false;
            mask.Apply();
            OnScratchOver?.Invoke();
            return;
        }
        mask.Apply();
    }

    private void ClearPixel(int x, int y)
    {
        cleared[y * maskWidth + x] = true;
        clearedCount++;
        mask.SetPixel(x, y, new Color(0, 0, 0, 0));
    }

    #endregion
}
