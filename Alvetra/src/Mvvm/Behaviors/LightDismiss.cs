/*
 * Flag set of light-dismiss triggers; Tap combines both tap flags.
 */
using System;

namespace Alvetra.Mvvm.Behaviors {
    [Flags]
    public enum LightDismiss {
        Disabled = 0,
        TapOutside = 1,
        TapInside = 2,
        Tap = 3
    }
}
