/*
 * Contracts for the debugger's services: bug reports, debug camera, panel, trigger, docked
 * console, options, pin entry, pinned UI, profiler and system information. Each interface only
 * declares members, so the behaviour lives in whichever classes implement them. Results come back
 * through the callback delegates declared here, which carry a bool flag, an error message or a
 * float progress value.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using SRDebugger.Internal;
using UnityEngine;

namespace SRDebugger.Services
{
    public delegate void BugReportCompleteCallback(bool didSucceed, string errorMessage);

    public delegate void BugReportProgressCallback(float progress);

    public delegate void ConsoleUpdatedEventHandler(IConsoleService console);

    public interface IBugReportService
    {
        /// <summary>
        /// progressCallback may be left out, in which case it is null; completeHandler receives a
        /// bool and an error message string.
        /// </summary>
        void SendBugReport(BugReport report, BugReportCompleteCallback completeHandler, BugReportProgressCallback progressCallback = null);
    }

    public interface IDebugCameraService
    {
        Camera Camera { get; }
    }

    public interface IDebugPanelService
    {
        bool IsLoaded { get; }

        bool IsVisible { get; set; }

        /// <summary>
        /// Nullable, so it can hold no tab as well as any DefaultTabs value.
        /// </summary>
        DefaultTabs? ActiveTab { get; }

        event Action<IDebugPanelService, bool> VisibilityChanged;

        void Unload();

        void OpenTab(DefaultTabs tab);
    }

    public interface IDebugTriggerService
    {
        bool IsEnabled { get; set; }

        PinAlignment Position { get; set; }
    }

    public interface IDockConsoleService
    {
        bool IsVisible { get; set; }

        bool IsExpanded { get; set; }

        ConsoleAlignment Alignment { get; set; }
    }

    public interface IOptionsService
    {
        event EventHandler OptionsUpdated;

        event EventHandler<PropertyChangedEventArgs> OptionsValueUpdated;

        ICollection<OptionDefinition> Options { get; }

        /// <summary>
        /// Marked obsolete, so each call compiles with a warning.
        /// </summary>
        [Obsolete("Use IOptionsService.AddContainer instead.")]
        void Scan(object obj);

        void AddContainer(object obj);

        void RemoveContainer(object obj);
    }

    public interface IPinEntryService
    {
        bool IsShowingKeypad { get; }

        /// <summary>
        /// allowCancel is true when the caller leaves it out; the callback receives a single bool.
        /// </summary>
        void ShowPinEntry(IList<int> requiredPin, string message, PinEntryCompleteCallback callback, bool allowCancel = true);

        [Obsolete("blockInput param is deprecated (and ignored), please use overload without it.")]
        void ShowPinEntry(IList<int> requiredPin, string message, PinEntryCompleteCallback callback, bool blockInput, bool allowCancel);
    }

    public interface IPinnedUIService
    {
        event Action<OptionDefinition, bool> OptionPinStateChanged;

        event Action<RectTransform> OptionsCanvasCreated;

        bool IsProfilerPinned { get; set; }

        /// <summary>
        /// position is -1 when the caller does not pass one.
        /// </summary>
        void Pin(OptionDefinition option, int position = -1);

        void Unpin(OptionDefinition option);

        void UnpinAll();

        bool HasPinned(OptionDefinition option);
    }

    public interface IProfilerService
    {
        float AverageFrameTime { get; }

        float LastFrameTime { get; }

        CircularBuffer<ProfilerFrame> FrameBuffer { get; }
    }

    public interface ISystemInformationService
    {
        IEnumerable<string> GetCategories();

        IList<InfoEntry> GetInfo(string category);

        /// <summary>
        /// category is the string Default when left out.
        /// </summary>
        void Add(InfoEntry entry, string category = "Default");

        /// <summary>
        /// Returns a two-level map from string keys to string-keyed objects; includePrivate is
        /// false by default.
        /// </summary>
        Dictionary<string, Dictionary<string, object>> CreateReport(bool includePrivate = false);
    }

    public delegate void PinEntryCompleteCallback(bool validPinEntered);

    /// <summary>
    /// Four double timings for one frame, the element type of the profiler service's
    /// CircularBuffer.
    /// </summary>
    public struct ProfilerFrame
    {
        public double FrameTime;
        public double OtherTime;
        public double RenderTime;
        public double UpdateTime;
    }
}
