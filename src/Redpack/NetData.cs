/*
 * Holds the code and msg that NetManager reads from JSON replies.
 */
using OPS.Obfuscator.Attribute;

namespace Redpack
{
    [DoNotObfuscateClass]
    public class NetData
    {
        public int code;
        public string msg;
    }
}
