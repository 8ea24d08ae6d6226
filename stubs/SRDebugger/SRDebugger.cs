// Stands in for SRDebugger: SRDebug.Init and the type names the vendored src/SRDebugger interfaces refer to.
public static class SRDebug
{
    public static void Init()
    {
        if (SRDebugger.Internal.Service.IsInitialized) return;
        SRDebugger.Internal.Service.IsInitialized = true;
        System.Console.WriteLine("[SRDebugger] initialised (no debug panel in this stand-in)");
    }
}

namespace SRDebugger
{
    public enum PinAlignment { }
    public class OptionDefinition { }
    public class InfoEntry { }
    public class CircularBuffer<T> { }
}

namespace SRDebugger.Services
{
    public class BugReport { }
    public interface IConsoleService { }
}

namespace SRDebugger.Internal
{
    public static class Service
    {
        public static bool IsInitialized;
    }
}
