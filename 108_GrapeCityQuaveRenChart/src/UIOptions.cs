/*
 * Flag set of UI behaviours in which each option takes its own bit, so options combine with OR.
 */
using System;

namespace GrapeCity.QuaveRen.Chart
{
    [Flags]
    public enum UIOptions
    {
        None = 0x0000,
        ContextCustomize = 0x0001,
        UseCustomTooltips = 0x0002,
        ForceHitTesting = 0x0004
    }
}
