// Stands in for the UnityEngine.Windows namespace (LoginPanel imports it, uses nothing): one harmless type.
namespace UnityEngine.Windows
{
    public static class CrashReporting
    {
    }
}
