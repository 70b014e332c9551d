using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Drawing.Effects;
using GrapeCity.Spreadsheet.Charts;

namespace GrapeCity.Spreadsheet.IO.OpenXml
{
    /// <summary>
    /// Set on the export context while a chart part is written (ExportContext.ChartContext): the
    /// chart's colour style and the automatic colour of the element being written, which the
    /// series, bands and (varied by category) points and labels set before their spPr is written
    /// (and the callers put back after their loops). The scheme-based colours of the fills and
    /// effects written after that are resolved with them, as the painting does; until a colour is
    /// set, fills and effects are written as they are.
    /// </summary>
    internal sealed class ChartExportContext
    {
        private readonly ColorStyle _colorStyle;

        /// <summary>The current automatic colour as a solid brush; null until one is set.</summary>
        internal Brush AutoBrush { get; private set; }

        internal ChartExportContext(ColorStyle colorStyle)
        {
            _colorStyle = colorStyle;
        }

        internal void SetAutoColor(SchemeColor color)
        {
            AutoBrush = new SolidColorBrush(color);
        }

        internal Brush ApplyAutoColor(Brush fill)
        {
            if (AutoBrush == null || _colorStyle == null || !fill.IsSchemeBased())
                return fill;
            return fill.ApplyColorStyle(_colorStyle, AutoBrush.GetColor());
        }

        /// <summary>A shadow or glow whose colour is scheme-based is written as a copy in the resolved colour.</summary>
        internal Effect ApplyAutoColor(Effect effect)
        {
            if (AutoBrush == null || _colorStyle == null || !(effect is IColorContainer container))
                return effect;
            var brush = new SolidColorBrush(container.Color);
            if (!brush.IsSchemeBased())
                return effect;
            var copy = effect.Clone();
            ((IColorContainer)copy).Color = brush.ApplyColorStyle(_colorStyle, AutoBrush.GetColor()).GetColor();
            return copy;
        }
    }
}
