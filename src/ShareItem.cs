/*
 * A card that fills in share-image details and turns them into a JPG to share or save. Init must
 * run first: it finds the child widgets and sets localbg, a path template that string.Format fills
 * with mIndex. SetItemData fills in the name, text, avatar and code image, then loads the
 * background either from the local cache or by downloading it. Only LoadLocalImage and
 * downloadImage set isReady. SharePicture and SavePicture do nothing but show a message until it
 * is set. After that, they capture the on-screen card area, combine it with the background, and
 * write a JPG.
 */
using System;
using System.Collections;
using System.IO;
using Redpack;
using UnityEngine;
using UnityEngine.UI;

public class ShareItem : MonoBehaviour
{
	public ShareItem()
	{
	}

	public void Init()
	{
		this.mIcon = AppExtMethod.GetChild<RawImage>(base.transform, StringDecoder.bigq("DGJqL1dlYXBvbkltYWdl"));
		this.select = AppExtMethod.GetChild<Transform>(base.transform, StringDecoder.bigq("EWF3SW1hZ2UvU2VsZWN0"));
		this.rect = AppExtMethod.GetChild<RectTransform>(base.transform, StringDecoder.bigq("EWF3SW1hZ2UvY2FwdHVyZQ=="));
		this.iamge_bg = AppExtMethod.GetChild<RawImage>(base.transform, StringDecoder.bigq("EWF3SW1hZ2U="));
		this.iamge_icon = AppExtMethod.GetChild<RawImage>(base.transform, StringDecoder.bigq("EWF3SW1hZ2UvY2FwdHVyZS9pY29u"));
		this.iamge_code = AppExtMethod.GetChild<RawImage>(base.transform, StringDecoder.bigq("EWF3SW1hZ2UvY2FwdHVyZS91cmw="));
		this.text_name = AppExtMethod.GetChild<Text>(base.transform, StringDecoder.bigq("EWF3SW1hZ2UvY2FwdHVyZS9uYW1l"));
		this.text_cont = AppExtMethod.GetChild<Text>(base.transform, StringDecoder.bigq("EWF3SW1hZ2UvY2FwdHVyZS9jb250ZW50"));
		this.localbg = Application.persistentDataPath + StringDecoder.bigq("bHNoYXJlL2ZlbnhpYW5nezB9LmpwZw==");
	}

	public void SetItemData(string iconurl, int code_type, string code, string code_text)
	{
	}

	public void SetItemData(ShareImageInfo info, string encode, int idx)
	{
		// mIndex is 1-based and keys both the cache file and its stamp. For example, idx 0 gives
		// mIndex 1, and the saved outputs use mIndex - 1, which is 0 again.
		this.mIndex = idx + 1;
		// A reused card is not ready until its own background has loaded.
		this.isReady = false;
		this.shareInfo = info;
		this.mEncode = encode;
		// Texts, avatar and code are only overwritten when the new value is non-empty, so a reused
		// card keeps its earlier values otherwise.
		if (!string.IsNullOrEmpty(ModuleBootstrap.CurrentUser.nickname))
		{
			this.text_name.text = StringDecoder.bigr("JGk=") + ModuleBootstrap.CurrentUser.nickname;
		}
		if (!string.IsNullOrEmpty(info.content))
		{
			this.text_cont.text = info.content;
		}
		string avatar = ModuleBootstrap.CurrentUser.avatar;
		if (!string.IsNullOrEmpty(avatar))
		{
			base.StartCoroutine(Utils.LoadAndDownloadIcon(this.iamge_icon, avatar));
		}
		if (!string.IsNullOrEmpty(this.mEncode))
		{
			// If the encoded texture comes back null, the code image keeps its previous texture.
			Texture2D texture2D = Utils.EncodeTexture(this.mEncode, 256, 256);
			if (texture2D != null)
			{
				this.iamge_code.texture = texture2D;
			}
		}
		// The cache is used only when the update_time saved for this index equals
		// info.update_time; a changed or absent stamp forces a download.
		if (PlayerPrefs.GetString(StringDecoder.bign("72hhcmVfaWFtZ2V0aW1lXw==") + this.mIndex, StringDecoder.bigr("QTE=")).Equals(info.update_time))
		{
			string text = string.Format(this.localbg, this.mIndex);
			if (File.Exists(text))
			{
				base.StartCoroutine(this.LoadLocalImage(text, this.iamge_bg));
				return;
			}
			// If the cached file is gone, a bundled resource for this index is shown instead; this
			// branch leaves isReady false.
			Texture2D texture2D2 = Resources.Load(StringDecoder.bigr("OUlTcHJpdGVzL1NoYXJlL2ZlbnhpYW5n") + this.mIndex) as Texture2D;
			this.iamge_bg.texture = texture2D2;
			return;
		}
		else
		{
			base.StartCoroutine(this.downloadImage(info.img, this.iamge_bg));
		}
	}

	private IEnumerator LoadLocalImage(string path, RawImage image)
	{
		path = StringDecoder.bigm("+mlsZTovLw==") + path;
		WWW www = new WWW(path);
		yield return www;
		if (www.isDone)
		{
			// LoadImageIntoTexture resizes the texture to the image's own size, so the 95x95 here
			// is only an initial size.
			Texture2D texture2D = new Texture2D(95, 95);
			www.LoadImageIntoTexture(texture2D);
			yield return new WaitForEndOfFrame();
			image.texture = texture2D;
			this.isReady = true;
		}
	}

	private IEnumerator downloadImage(string url, RawImage image)
	{
		WWW www = new WWW(url);
		yield return www;
		// A failed download is neither shown nor cached, so the card stays not ready and the next
		// call downloads again.
		if (www.isDone && string.IsNullOrEmpty(www.error))
		{
			Texture2D texture2D = new Texture2D(539, 953);
			www.LoadImageIntoTexture(texture2D);
			yield return new WaitForEndOfFrame();
			image.texture = texture2D;
			// The downloaded bytes are written unchanged to the same templated path that
			// SetItemData checks. Saving the stamp afterwards means the next call with the same
			// update_time reads this file.
			string path = string.Format(this.localbg, this.mIndex);
			string dir = Path.GetDirectoryName(path);
			if (!Directory.Exists(dir))
			{
				Directory.CreateDirectory(dir);
			}
			FileStream fileStream = new FileStream(path, FileMode.Create, FileAccess.ReadWrite);
			fileStream.Write(www.bytes, 0, www.bytes.Length);
			fileStream.Close();
			fileStream.Dispose();
			PlayerPrefs.SetString(StringDecoder.bign("72hhcmVfaWFtZ2V0aW1lXw==") + this.mIndex, this.shareInfo.update_time);
			this.isReady = true;
		}
	}

	/// <summary>
	/// Only toggles the selection marker; it has no effect on readiness or data.
	/// </summary>
	public void SetSelect(bool show)
	{
		this.select.gameObject.SetActive(show);
	}

	public bool IsReady
	{
		get
		{
			return this.isReady;
		}
	}

	public void SharePicture(int type)
	{
		if (!this.isReady)
		{
			RedPackUiManager.GetInstance().ShowMessage(StringDecoder.bigs("c7+Y5rKh5YeG5aSH5aW977yM6K+35YaN6K+V5LiA5qyh"));
			return;
		}
		base.StartCoroutine(this.SaveAndShare(type));
	}

	/// <summary>
	/// Waiting for end of frame lets ReadPixels read the finished screen. The capture size scales
	/// the rect by Screen.width / 750. For example, at width 1080 the factor is 1.44, so a 350-wide
	/// rect becomes 504 px. That is within 20 of 505, so no rescale happens; at width 750 it stays
	/// 350 and is rescaled to 505x200.
	/// </summary>
	private IEnumerator SaveAndShare(int type)
	{
		yield return new WaitForEndOfFrame();
		float scaleFactory = (float)Screen.width / 750f;
		Vector2 captureSize = this.rect.sizeDelta * scaleFactory;
		Camera camera = GameObject.Find(StringDecoder.bigo("AmFudmFzL0NhbWVyYQ==")).GetComponent<global::UnityEngine.Camera>();
		// The rect's transform position, converted to screen pixels, becomes the lower-left corner
		// of the capture.
		Vector2 leftBottom = camera.WorldToScreenPoint(this.rect.transform.position);
		Rect captureRect = new Rect(leftBottom, captureSize);
		Texture2D captureTex = new Texture2D((int)captureSize.x, (int)captureSize.y, TextureFormat.ARGB32, true);
		captureTex.ReadPixels(captureRect, 0, 0);
		captureTex.Apply();
		if (Mathf.Abs(captureSize.x - 505f) > 20f)
		{
			captureTex = this.ScaleTexture(captureTex, 505, 200);
		}
		yield return new WaitForEndOfFrame();
		// The background and the capture are passed to Utils.CombineTexture with the rect's
		// offsetMin as integer offsets, and the result is encoded as JPG.
		byte[] bytes = Utils.CombineTexture(this.iamge_bg.texture as Texture2D, captureTex, (int)this.rect.offsetMin.x, (int)this.rect.offsetMin.y).EncodeToJPG();
		string path = Application.persistentDataPath + StringDecoder.bigo("blNoYXJlXw==") + (this.mIndex - 1) + StringDecoder.bigo("b2pwZw==");
		FileStream fileStream = new FileStream(path, FileMode.Create, FileAccess.ReadWrite);
		fileStream.Write(bytes, 0, bytes.Length);
		fileStream.Close();
		fileStream.Dispose();
		yield return new WaitForEndOfFrame();
		// The file is fully written and closed before its path goes to the platform share call.
		PlatformBridge.GetInstance().ShareWxPicture(type, path);
		yield break;
	}

	public void SavePicture()
	{
		if (!this.isReady)
		{
			RedPackUiManager.GetInstance().ShowMessage(StringDecoder.bigt("sL+Y5rKh5YeG5aSH5aW977yM6K+35YaN6K+V5LiA5qyh"));
			return;
		}
		base.StartCoroutine(this.SaveToLocal());
	}

	/// <summary>
	/// Same capture and combine as SaveAndShare, but the JPG goes to a fixed directory, created if
	/// missing. The platform is then asked to scan that directory and show a message, and an event
	/// is tracked.
	/// </summary>
	private IEnumerator SaveToLocal()
	{
		yield return new WaitForEndOfFrame();
		float scaleFactory = (float)Screen.width / 750f;
		Vector2 captureSize = this.rect.sizeDelta * scaleFactory;
		Camera camera = GameObject.Find(StringDecoder.bigo("AmFudmFzL0NhbWVyYQ==")).GetComponent<global::UnityEngine.Camera>();
		Vector2 leftBottom = camera.WorldToScreenPoint(this.rect.transform.position);
		Rect captureRect = new Rect(leftBottom, captureSize);
		Texture2D captureTex = new Texture2D((int)captureSize.x, (int)captureSize.y, TextureFormat.ARGB32, true);
		captureTex.ReadPixels(captureRect, 0, 0);
		captureTex.Apply();
		if (Mathf.Abs(captureSize.x - 505f) > 20f)
		{
			captureTex = this.ScaleTexture(captureTex, 505, 200);
		}
		yield return new WaitForEndOfFrame();
		byte[] bytes = Utils.CombineTexture(this.iamge_bg.texture as Texture2D, captureTex, (int)this.rect.offsetMin.x, (int)this.rect.offsetMin.y).EncodeToJPG();
		string path = StringDecoder.bigp("t3NkY2FyZC9EQ0lNL0ltYWdl");
		if (!Directory.Exists(path))
		{
			Directory.CreateDirectory(path);
		}
		FileStream fileStream = new FileStream(path + StringDecoder.bigp("tw==") + (this.mIndex - 1) + StringDecoder.bigp("tmpwZw=="), FileMode.Create, FileAccess.ReadWrite);
		fileStream.Write(bytes, 0, bytes.Length);
		fileStream.Close();
		fileStream.Dispose();
		yield return new WaitForEndOfFrame();
		PlatformBridge.GetInstance().ScanFile(path, StringDecoder.bigp("fZu+54mH5L+d5a2Y5oiQ5Yqf"));
		PlatformBridge.GetInstance().TrackEvent(StringDecoder.bigp("qw=="));
		yield break;
	}

	/// <summary>
	/// Bilinear resample: each target pixel (j, i) samples the source at (j/width, i/height). At
	/// width 505, u runs from 0 to 504/505, so the far edge is sampled just short of 1.
	/// </summary>
	private Texture2D ScaleTexture(Texture2D source, int targetWidth, int targetHeight)
	{
		Texture2D texture2D = new Texture2D(targetWidth, targetHeight, source.format, false);
		for (int i = 0; i < texture2D.height; i++)
		{
			for (int j = 0; j < texture2D.width; j++)
			{
				Color pixelBilinear = source.GetPixelBilinear((float)j / (float)texture2D.width, (float)i / (float)texture2D.height);
				texture2D.SetPixel(j, i, pixelBilinear);
			}
		}
		texture2D.Apply();
		return texture2D;
	}

	private int mItemDataIndex = -1;

	private RawImage mIcon;

	private Transform select;

	private RectTransform rect;

	private RawImage iamge_icon;

	private RawImage iamge_code;

	private RawImage iamge_bg;

	private Text text_name;

	private Text text_cont;

	private string localbg;

	private int mIndex;

	private string mEncode;

	private ShareImageInfo shareInfo;

	/// <summary>
	/// Set only by the two background loaders after a texture is applied, and reset on every
	/// SetItemData.
	/// </summary>
	private bool isReady;
}
