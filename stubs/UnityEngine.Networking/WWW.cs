// Stands in for UnityEngine.WWW and WWWForm: a legacy download on top of UnityWebRequest; url-encoded form fields.
using System.IO;
using System.Text;
using UnityEngine.Networking;

namespace UnityEngine
{
    public class WWWForm
    {
        private const string Forbidden = "@&;:<>=?\"'/\\!#%+$,{}|^[]`";
        private readonly MemoryStream fields = new MemoryStream();

        public void AddField(string fieldName, string value)
        {
            if (fields.Length > 0) fields.WriteByte((byte)'&');
            Encode(fieldName);
            fields.WriteByte((byte)'=');
            Encode(value);
        }

        // As Unity's WWWTranscoder: UTF-8 bytes, space as '+', reserved and non-printable bytes as upper-case %XX.
        private void Encode(string s)
        {
            foreach (byte b in Encoding.UTF8.GetBytes(s ?? ""))
            {
                if (b == ' ') fields.WriteByte((byte)'+');
                else if (b < 32 || b > 126 || Forbidden.IndexOf((char)b) >= 0)
                    fields.Write(Encoding.ASCII.GetBytes("%" + b.ToString("X2")));
                else fields.WriteByte(b);
            }
        }

        public byte[] data => fields.ToArray();
    }

    public class WWW : CustomYieldInstruction, System.IDisposable
    {
        private readonly UnityWebRequest request;

        public WWW(string url)
        {
            request = UnityWebRequest.Get(url);
            request.SendWebRequest();
        }

        public string url => request.url;
        public bool isDone => request.isDone;
        public override bool keepWaiting => !request.isDone;
        public string error => request.isDone ? request.error : null;
        public byte[] bytes => request.isDone ? request.downloadHandler.data ?? new byte[0] : new byte[0];

        public Texture2D texture
        {
            get
            {
                // Unlike Unity, whose texture is a small question-mark image when the data is not
                // an image, this stub keeps the blank 2x2 texture made here and logs an error.
                var tex = new Texture2D(2, 2);
                LoadImageIntoTexture(tex);
                return tex;
            }
        }

        public void LoadImageIntoTexture(Texture2D texture)
        {
            if (!texture.LoadImage(bytes)) Debug.LogError("WWW: the downloaded data is not a PNG or JPG image: " + url);
        }

        public void Dispose() => request.Dispose();
    }
}
