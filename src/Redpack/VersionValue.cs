using System.Collections.Generic;

namespace Redpack
{
    /// <summary>
    /// The newest version as the server sends it (ModuleBootstrap.CurrentVersion).
    /// </summary>
    public class VersionValue
    {
        public string param1; //版本号
        public int param3; //1 = 强制更新
        public int param4; //1 = 审核模式
        public List<string> param6; //更新说明
        public string downinfo; //安装包地址
    }
}
