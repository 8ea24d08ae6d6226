namespace Redpack
{
    /// <summary>
    /// 地图模块. Registered at start-up; nothing in this program calls a member of it, so all
    /// behaviour comes from ModuleBase.
    /// </summary>
    public class MapModule : ModuleBase
    {

    }
}
