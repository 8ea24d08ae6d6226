namespace Redpack
{
    /// <summary>
    /// Module with no members of its own; all behaviour comes from BaseModule.
    /// </summary>
    public class PlayerModule : BaseModule
    {

    }
}
