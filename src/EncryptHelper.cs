using System;
using System.Text;

public static class EncryptHelper
{
    /// <summary>
    /// Base64 of the UTF-8 bytes of text.
    /// </summary>
    public static string Base64Encode(string text)
    {
        return Convert.ToBase64String(Encoding.UTF8.GetBytes(text));
    }
}
