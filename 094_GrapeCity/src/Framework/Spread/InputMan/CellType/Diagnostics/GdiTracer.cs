/*
 * Debug-only hooks for GDI object construction, finalization and checking. Each method is marked
 * Conditional("DEBUG"), so calls to it are dropped from builds without that symbol, and the bodies
 * shown do nothing.
 */
using System.Diagnostics;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Diagnostics
{
    sealed class GdiTracer
    {
        [Conditional("DEBUG")]
        internal static void TraceConstructing(GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.GdiObject gdiObject)
        {
        }

        [Conditional("DEBUG")]
        internal static void TraceFinalizing(GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.GdiObject gdiObject)
        {
        }

        [Conditional("DEBUG")]
        public static void EnableAutoCheck()
        {
        }

        [Conditional("DEBUG")]
        public static void Check()
        {
        }
    }
}
