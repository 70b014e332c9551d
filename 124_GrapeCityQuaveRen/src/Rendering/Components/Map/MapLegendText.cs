/*
 * Measures and draws one legend label in a style's font. Both passes use the same string format,
 * with near alignment, vertical centring and ellipsis trimming, so measuring and drawing agree.
 * Padding is a tenth of the font size in twips. Measure rounds the text size up before adding the
 * padding, and Render takes the same padding back off the bounds it receives.
 */
using System;
using System.Drawing;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.GraphicalRenderers;
using GrapeCity.QuaveRen.Rendering.Tools;

namespace GrapeCity.QuaveRen.Rendering.Components.Map
{
    internal sealed class MapLegendText : IMapLegendElement
    {
        public MapLegendText(string label, IStyle fontStyle)
        {
            Label = label;
            FontStyle = fontStyle;
        }

        public string Label { get; private set; }
        public IStyle FontStyle { get; private set; }

        /// <summary>
        /// A font size of 200 twips gives MapPadding(20), built from that single value.
        /// </summary>
        private static MapPadding GetPadding(IStyle style)
        {
            return new MapPadding(style.FontSize.ToTwips() / 10);
        }

        private static void ApplyStringFormat(StringFormatEx sf)
        {
            sf.Alignment = StringAlignmentEx.Near;
            sf.LineAlignment = StringLineAlignmentEx.Center;
            sf.Trimming = StringTrimmingEx.EllipsisCharacter;
        }

        public SizeF Measure(ITextMetricsProvider tm, IDrawingCanvas canvas, SizeF constaints)
        {
            var stringFormat = new StringFormatEx();
            ApplyStringFormat(stringFormat);
            // Constraints are ignored, so a long label can measure wider than offered;
            // MapLegendCell then clamps its size.
            var textSize = FontStyle.MeasureString(tm, Label, stringFormat);
            // Rounding up means 123.2 becomes 124, so the label is never measured short of its
            // text.
            var width = (int)Math.Ceiling(textSize.Width);
            var height = (int)Math.Ceiling(textSize.Height);
            var padding = GetPadding(FontStyle);            
            return new SizeF(width + padding.Width, height + padding.Height);
        }
        
        public void Render(IMapRenderDevice context, RectangleF bounds)
        {
            var canvas = context.Canvas;
            var padding = GetPadding(FontStyle);
            // The text rectangle is the bounds shifted by the padding's Left and Top and shrunk by
            // its Width and Height, the same padding Measure added.
            var rect = new RectangleF(bounds.X + padding.Left, bounds.Y + padding.Top, bounds.Width - padding.Width, bounds.Height - padding.Height);            
            // The brush is built from the style's colour and disposed after drawing.
            using (var tb = canvas.CreateSolidBrush(FontStyle.Color.ToColor()))
            {
                var stringFormat = new StringFormatEx();
                ApplyStringFormat(stringFormat);
                // If the rectangle is narrower than the measured text, the ellipsis trimming
                // shortens the label instead of letting it overflow.
                canvas.DrawString(Label, FontStyle.CreateFontInfo(), tb, rect, stringFormat);
            }
        }
    }
}
