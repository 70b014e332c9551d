/*
 * Combinable flags; None is 0 and the others are single bits, so 1|4 gives 5.
 */
using System;

namespace GrapeCity.QuaveRen.Chart {
    [Flags]
    public enum UIOptions {
        None = 0,
        ContextCustomize = 1,
        UseCustomTooltips = 2,
        ForceHitTesting = 4
    }
}
