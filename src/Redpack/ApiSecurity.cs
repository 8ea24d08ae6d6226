/*
 * Holds static strings that TextDecoder decodes when the class initializes, and two helpers that
 * use them: a keyed hash of text under hmacKey, and a check of an account against the two test
 * accounts.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Redpack
{
    public class ApiSecurity
    {
        public static string signingSalt = TextDecoder.bipk("ZFQzaXlWd0VCZU90SWJ2SQ==");
        public static string testAccountA = TextDecoder.bipk("c2JjZGVmZ2Q4ODg4ODg4OA==");
        public static string testAccountB = TextDecoder.bipk("c2JjZGVmZ2Q2NjY2NjY2Ng==");
        public static string appKeyA = TextDecoder.bipk("ZXauWYHtC2NqASBfQjO3GOAv");
        public static string appKeyB = TextDecoder.bipk("J2E1J5FmQRK1E3IbYKi0OUItSJVdSyz8");
        public static string appKeyC = TextDecoder.bipk("cTCuVej8IuBlEwU8HUf3EUV2AEJeNFVvOYUjJJIoBAA=");
        public static string hmacKey = TextDecoder.bipk("dEgKBetiYHIneHerWyejI476IQWUSoNOpegBWwLxt9g=");
        
        /// <summary>
        /// A keyed HMAC-MD5 with hmacKey, not a plain MD5; it returns a 32-character lowercase hex
        /// string.
        /// </summary>
        public static string HmacMd5Hex(string text){
            // Any exception makes the method return an empty string instead of a hash, for example
            // the ArgumentNullException from GetBytes when text is null.
            try{
                var keyBytes = Encoding.UTF8.GetBytes(hmacKey);
                HMAC hmac = new HMACMD5(keyBytes);
                byte[] bytData = Encoding.UTF8.GetBytes(text);
                byte[] retVal = hmac.ComputeHash(bytData);

                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < retVal.Length; i++){
                    // Each hash byte is formatted with the format string from TextDecoder.bipj and
                    // appended in order, and the joined result is then lowercased.
                    sb.Append(retVal[i].ToString(TextDecoder.bipj("xTI=")));
                }

                return sb.ToString().ToLower();
            } catch (Exception){
                return "";
            }
        }

        public static bool IsTestAccount(string account){
            // The comparison is ordinal and case-sensitive, and account must not be null, since
            // Equals is called on it.
            return account.Equals(testAccountA) || account.Equals(testAccountB);
        }
    }
}
