/*
 * Describes one ad load: a slot sign, kind, placement and size, plus the callback AdManager runs
 * when the load is reported.
 */
using System;
using Newtonsoft.Json;
using OPS.Obfuscator.Attribute;
using UnityEngine;

namespace Redpack
{
    public class AdRequest
    {
        public string Sign;
        public AdKind Kind;
        public AdPosition Placement;
        public Vector2 Size;
        public int count ;
        public  string value;

        public Action<string> Callback;
        public Action<string, bool> ResultCallback;

        public AdRequest(string sig)
        {
            Sign = sig;
            count = 1;
        }

        /// <summary>
        /// index is 1-based, so index 1 reads slot 0 of that type; without a matching record Sign
        /// stays null and RegisterRequest ignores the request.
        /// </summary>
        public AdRequest(int type, int index = 1)
        {
            var adRecord  = AdManager.GetInstance().GetRecord(type, index - 1);
            if(adRecord !=null)
                Sign = adRecord.Sign;
            count = 1;

            // Type ids 0 to 4 follow AdTypeIds; 5 maps to Banner and any other id to Feed.
            switch (type)
            {
                case 0: 
                    Kind = AdKind.Feed;
                    break;
                case 1: 
                    Kind = AdKind.RewardVideo;
                    break;
                case 2:
                    Kind = AdKind.Interstitial;
                    break;
                case 3:
                    Kind = AdKind.FullScreenVideo;
                    break;
                case 4:
                    Kind = AdKind.Splash;
                    break;
                case 5:
                    Kind = AdKind.Banner;
                    break;
                default:
                    Kind = AdKind.Feed;
                    break;
            }
        }
    }
    
    [DoNotObfuscateClass]
    public class RewardVideoInfo
    {
        /// <summary>
        /// Matched against the keys of AdManager.requests; statue 1 is treated as success.
        /// </summary>
        public string id ;
        public int statue;
    }
}
