/*
 * Combinable orientation flags, where All (15) sets each of the four bits.
 */
using System;

namespace Alvetra.Mvvm.Behaviors {
    [Flags]
    public enum WindowOrientations {
        None = 0,
        Landscape = 1,
        Filled = 2,
        Portrait = 4,
        Snapped = 8,
        All = 15
    }
}
