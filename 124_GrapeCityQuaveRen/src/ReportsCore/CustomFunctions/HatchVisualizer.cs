/*
 * Fills a cell area with a hatch pattern. RenderHatch takes exactly three arguments, a pattern
 * name and two colours, and resolves each with a fallback. It then sizes the rectangle through
 * GetImageSize and fills it once with a hatch brush that is disposed afterwards.
 */
using System;
using System.Drawing;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Tools;

namespace GrapeCity.QuaveRen.ReportsCore.CustomFunctions
{
    internal static class HatchVisualizer
    {
        /// <summary>
        /// Case-insensitive match against HatchStyleEx names; an unknown or null name falls back to
        /// Cross.
        /// </summary>
        private static HatchStyleEx HatchStyleFromString(string name)
        {
            try
            {
                return (HatchStyleEx)Enum.Parse(typeof(HatchStyleEx), name, true);
            }
            catch (ArgumentException) { }
            return HatchStyleEx.Cross;
        }

        /// <summary>
        /// Null, empty or unrecognised colour strings give the default.
        /// </summary>
        private static Color ColorFromStringWithDefault(object color, Color defaultColor)
        {
            if (color == null) return defaultColor;
            string colorStr = color.ToString();
            if (string.IsNullOrEmpty(colorStr)) return defaultColor;

            try
            {
                return colorStr.ToColor();
            }
            catch (ArgumentException)
            {
                return defaultColor;
            }
        }

        internal static void RenderHatch(RectangleF area, IDrawingCanvas canvas, params object[] args)
        {
            // Any argument count other than three draws nothing.
            if (args == null || args.Length != 3)
                return;
            SizeF size = GetImageSize(area.Width, area.Height);
            if (size.IsEmpty)
                return;
            HatchStyleEx htype = HatchStyleFromString(args[0]?.ToString());
            // The first colour falls back to white and the second to black.
            Color col1 = ColorFromStringWithDefault(args[1], Color.White);
            Color col2 = ColorFromStringWithDefault(args[2], Color.Black);
            //+1 Scales to 'widen' small area to avoid gradient collapsing (e.g resulting in two colores) due to rounding.
            RectangleF rect = new RectangleF(area.Left, area.Top, size.Width + 1, size.Height + 1);

            using (var hatch = canvas.CreateHatchBrush(htype, col1, col2))
            {
                canvas.FillRectangle(hatch, rect);
            }
        }

        /// <summary>
        /// Same scaling as the gradient visualizer: the area size divided by 20 is taken as points
        /// and returned in twips.
        /// </summary>
        private static SizeF GetImageSize(float imageWidth, float imageHeight)
        {
            var height = new Length(imageHeight/20f, Length.Unit.Point);
            var width = new Length(imageWidth/20f, Length.Unit.Point);
            return new SizeF(width.ToTwips(), height.ToTwips());
        }
    }
}
