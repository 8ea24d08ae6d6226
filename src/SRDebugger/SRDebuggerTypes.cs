/*
 * Small debugger types: bool callbacks for success or visibility, console position and default tab
 * choices, a read-only list interface and the version string.
 */
namespace SRDebugger
{
    public delegate void ActionCompleteCallback(bool success);

    public enum ConsoleAlignment
    {
        Top,
        Bottom,
    }

    public enum DefaultTabs
    {
        SystemInformation,
        Options,
        Console,
        Profiler,
        BugReporter,
    }

    /// <summary>
    /// Declared inside SRDebugger, so an unqualified IReadOnlyList there names this interface, not
    /// the framework's.
    /// </summary>
    public interface IReadOnlyList<T> : System.Collections.Generic.IEnumerable<T>, System.Collections.IEnumerable
    {
        int Count { get; }

        T this[int index] { get; }
    }

    public delegate void PinnedUiCanvasCreated(UnityEngine.RectTransform canvasTransform);

    public static class VersionInfo
    {
        public const string Version = "1.8.1";
    }

    public delegate void VisibilityChangedDelegate(bool isVisible);
}
