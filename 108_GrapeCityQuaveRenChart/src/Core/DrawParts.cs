/*
 * Selects which parts of the chart a draw pass covers: the chart itself, its tooltips, or both
 * through All.
 */
using GrapeCity.QuaveRen.Chart.Core.Objects.Render;
using GrapeCity.QuaveRen.Chart.Core.Objects;
using GrapeCity.QuaveRen.Chart.Core.Compatibility;
using GrapeCity.QuaveRen.Chart.Core.Drawing;
using GrapeCity.QuaveRen.Chart.Core.Language;
using GrapeCity.QuaveRen.Chart.Core.Resources;
using GrapeCity.QuaveRen.Chart.Core.Errors;
using GrapeCity.QuaveRen.Chart.Core.Data;
using GrapeCity.QuaveRen.Chart.Core.Objects.Annotations;
using GrapeCity.QuaveRen.Chart.Core.Draw;
using GrapeCity.QuaveRen.Chart.Core.Axis;
using GrapeCity.QuaveRen.Chart.Core.Calculations;
using GrapeCity.QuaveRen.Chart.Utils;

namespace GrapeCity.QuaveRen.Chart.Core
{
    public enum DrawParts
    {
        Chart = 1,
        Tooltips = 0x04,
        /// <summary>
        /// 0x05 is the bitwise OR of Chart (0x01) and Tooltips (0x04), so masking All with either
        /// value gives that value back.
        /// </summary>
        All = 0x05
    }
}
