using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using QRCoder;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

/// <summary>
/// Game-wide helpers: time, number display, click binding, version compare and images.
/// </summary>
public static class Utils
{
    /// <summary>
    /// Unix time in seconds, the same value as GameConfig.GetUnixTimestampUtc.
    /// </summary>
    public static int GetCurrentTimestampS()
    {
        return Redpack.GameConfig.GetUnixTimestampUtc();
    }

    /// <summary>
    /// The amount rounded to at most `digits` decimals, without trailing zeros: 1234.5678 with 3
    /// gives "1234.568", 18000.0 gives "18000".
    /// </summary>
    public static string GetShowNum(double num, int digits)
    {
        string format = digits > 0 ? "0." + new string('#', digits) : "0";
        return num.ToString(format, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Makes a tap on go play the sound and call onClick(go). A second call for the same object
    /// replaces the handler, so re-binding on every enter does not stack calls.
    /// </summary>
    public static void AddClickEvent(GameObject go, EventTriggerListener.GameObjectVoidDelegate onClick, ESoundEffectType sound = ESoundEffectType.Normal_Click)
    {
        EventTriggerListener.Get(go).onClick = delegate (GameObject sender)
        {
            MainManager.AudioMgr.PlaySoundSource_2D(sound, 1f);
            onClick(sender);
        };
    }

    /// <summary>
    /// True when the dotted version `current` is higher than `stored`, part by part as numbers:
    /// "1.0.10" is higher than "1.0.9", and "1.1" higher than "1.0.5". Equal or lower gives false.
    /// </summary>
    public static bool ComparisonVersionNumber(string current, string stored)
    {
        string[] cur = current.Split('.');
        string[] old = stored.Split('.');
        int count = Math.Max(cur.Length, old.Length);
        for (int i = 0; i < count; i++)
        {
            int a = 0;
            int b = 0;
            if (i < cur.Length)
            {
                int.TryParse(cur[i], out a);
            }
            if (i < old.Length)
            {
                int.TryParse(old[i], out b);
            }
            if (a != b)
            {
                return a > b;
            }
        }
        return false;
    }

    /// <summary>
    /// The QR code of text drawn black on white into a width x height texture, or null when the
    /// text cannot be encoded.
    /// </summary>
    public static Texture2D EncodeTexture(string text, int width, int height)
    {
        try
        {
            QRCodeData data = new QRCodeGenerator().CreateQrCode(text, QRCodeGenerator.ECCLevel.M);
            List<BitArray> matrix = data.ModuleMatrix;
            int size = matrix.Count;
            Color[] pixels = new Color[width * height];
            for (int y = 0; y < height; y++)
            {
                // Texture rows start at the bottom, matrix rows at the top.
                BitArray row = matrix[(height - 1 - y) * size / height];
                for (int x = 0; x < width; x++)
                {
                    pixels[y * width + x] = row[x * size / width] ? Color.black : Color.white;
                }
            }
            Texture2D texture = new Texture2D(width, height);
            texture.SetPixels(pixels);
            texture.Apply();
            return texture;
        }
        catch (Exception e)
        {
            Debug.LogError("EncodeTexture: " + e.Message);
            return null;
        }
    }

    /// <summary>
    /// A copy of background with overlay pasted over it, its lower left corner at (x, y). The part
    /// of overlay outside background is cut off.
    /// </summary>
    public static Texture2D CombineTexture(Texture2D background, Texture2D overlay, int x, int y)
    {
        Texture2D result = new Texture2D(background.width, background.height);
        result.SetPixels(background.GetPixels());
        int startX = Math.Max(x, 0);
        int startY = Math.Max(y, 0);
        int endX = Math.Min(x + overlay.width, background.width);
        int endY = Math.Min(y + overlay.height, background.height);
        if (endX > startX && endY > startY)
        {
            Color[] part = overlay.GetPixels(startX - x, startY - y, endX - startX, endY - startY);
            result.SetPixels(startX, startY, endX - startX, endY - startY, part);
        }
        result.Apply();
        return result;
    }

    /// <summary>
    /// Downloads the image at url and shows it on image. A failed download leaves the image as it
    /// was.
    /// </summary>
    public static IEnumerator LoadIcon(Image image, string url)
    {
        Texture2D texture = null;
        yield return Download(url, t => texture = t);
        if (texture != null && image != null)
        {
            image.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
        }
    }

    /// <summary>
    /// Shows the image at url on image, from the local copy under persistentDataPath when one was
    /// saved before, else downloaded and saved for the next time.
    /// </summary>
    public static IEnumerator LoadAndDownloadIcon(RawImage image, string url)
    {
        string path = Path.Combine(Application.persistentDataPath, "icon", UrlFileName(url));
        Texture2D texture = null;
        if (File.Exists(path))
        {
            texture = new Texture2D(2, 2);
            texture.LoadImage(File.ReadAllBytes(path));
        }
        else
        {
            yield return Download(url, t => texture = t);
            if (texture != null)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.WriteAllBytes(path, texture.EncodeToPNG());
            }
        }
        if (texture != null && image != null)
        {
            image.texture = texture;
        }
    }

    private static IEnumerator Download(string url, Action<Texture2D> done)
    {
        UnityWebRequest request = UnityWebRequest.Get(url);
        try
        {
            DownloadHandlerTexture handler = new DownloadHandlerTexture(true);
            request.downloadHandler = handler;
            request.timeout = 10;
            yield return request.SendWebRequest();
            if (request.isNetworkError || request.isHttpError)
            {
                Debug.Log(request.error);
            }
            else
            {
                done(handler.texture);
            }
        }
        finally
        {
            request.Dispose();
        }
    }

    private static string UrlFileName(string url)
    {
        using (MD5 md5 = MD5.Create())
        {
            byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(url));
            StringBuilder name = new StringBuilder();
            foreach (byte b in hash)
            {
                name.Append(b.ToString("x2"));
            }
            return name.Append(".png").ToString();
        }
    }
}
