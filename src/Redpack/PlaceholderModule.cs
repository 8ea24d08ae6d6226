namespace Redpack
{
    /// <summary>
    /// Module with no members of its own; all behaviour comes from ModuleBase.
    /// </summary>
    public class PlaceholderModule : ModuleBase
    {

    }
}
