/*
 * Callback and interface for debugger UI controls: the pin callback gets a list of ints and a
 * cancel flag.
 */
using System.Collections.Generic;

namespace SRDebugger.UI.Controls
{
    public delegate void PinEntryControlCallback(IList<int> result, bool didCancel);
}

namespace SRDebugger.UI.Other
{
    public interface IEnableTab
    {
        bool IsEnabled { get; }
    }
}
