/*
 * Plain slot record and type-id constants used by AdManager, plus helpers that percent-encode
 * strings and build a signed WWWForm for web requests.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Web;
using OPS.Obfuscator.Attribute;
using UnityEngine;
using UnityEngine.Networking;

namespace Redpack
{
    public class AdRecord
    {
        public string Sign; // 广告位
        public int RefreshTime; // 视频广告刷新时间间隔
        /// <summary>
        /// 0 means unused this session; otherwise it holds a Utils.GetCurrentTimestampS stamp that
        /// is compared against RefreshTime.
        /// </summary>
        public int LastUseTime;  // 缓存时间
    }
    
    
    /// <summary>
    /// Keys into the records of AdManager and the type argument of AdRequest(int, int).
    /// </summary>
    public class AdTypeIds
    {
        public const int Primary = 0;             // 横幅广告
        public const int Secondary = 1;             // 视频广告
        public const int Tertiary = 2;              // 插屏广告
        public const int Quaternary = 3;         // 原生广告（链接）
        public const int Quinary= 4;   // 原生广告-小皮
    }


    public class FormBuilder
    {
        /// <summary>
        /// 把字符串进行urlencode
        /// </summary>
        /// <returns></returns>
        public static string EncodeUrlChars(string args)
        {
            StringBuilder dealArgs = new StringBuilder();
            foreach (char item in args)
            {
                // A character whose UrlEncode form is longer than one char is replaced by that
                // form in upper case: '/' gives %2F, 'a' stays 'a', and a space, encoded as the
                // single char '+', stays a space.
                if (HttpUtility.UrlEncode(item.ToString()).Length > 1)
                {
                    dealArgs.Append(HttpUtility.UrlEncode(item.ToString()).ToUpper());
                }
                else
                {
                    dealArgs.Append(item);
                }
            }
            return dealArgs.ToString();
        }

        public static WWWForm BuildSignedForm(Dictionary<string, string> form, bool hash = false)
        {
            /*对参数做签名*/
            WWWForm formData = new WWWForm();
            // These fixed fields are added to the caller's dictionary itself, so it must not
            // already hold any of these keys, or Add throws.
            form.Add(GameConfig.EncryptKey, GameConfig.AppSecret);
            form.Add(GameConfig.EncryptIv, TextDecoder.bila("Amxka2V5"));
            form.Add(TextDecoder.bila("DHBpS2V5"), ApiSecurity.signingSalt);
            form.Add(TextDecoder.bila("GWltZXN0YW1w"), GameConfig.GetUnixTimestampUtc().ToString());
            form.Add(TextDecoder.bila("CWV2aWNlX3R5cGU="), TextDecoder.bila("XA=="));
            if (string.IsNullOrEmpty(GameConfig.id) == false)
            {
                form.Add(TextDecoder.bila("GW9rZW4="), GameConfig.id);
            }
            string str = "";
            List<string> keyList = new List<string>();

            foreach (var item in form.Keys)
            {

                // Keys rejected by ApiSecurity.IsTestAccount are left out of both the form and the
                // signature.
                if (!ApiSecurity.IsTestAccount(item))
                {
                    keyList.Add(item);
                    formData.AddField(item, form[item]);
                }
            }

            // The signature covers the values only, URL-encoded and joined in sorted key order.
            keyList.Sort();
            for (int index = 0; index < keyList.Count; index++)
            {

                str += EncodeUrlChars(form[keyList[index]]);
            }

            formData.AddField(TextDecoder.bila("DHBpU2lnbg=="), ApiSecurity.HmacMd5Hex(str));
            

            return formData;
        }
    }
}
