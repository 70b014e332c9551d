/*
 * Maps the document model's section and drawing enums to the GrapeCity.Documents imaging and text
 * enums, with one ToRenriNo overload per source type. Each overload is a plain switch with a
 * fallback, so unlisted values never throw. Dash styles fall back to Solid, horizontal alignment
 * to Leading, vertical alignment to Near and wrapping to NoWrap. Only the vertical alignment
 * overload takes extra input: a flag that swaps the two ends for vertical text.
 */
using GrapeCity.Documents.Imaging;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Text;
using GrapeCity.QuaveRen.Document.Drawing.Drawing2D;
using GrapeCity.QuaveRen.Document.Section;

namespace GrapeCity.QuaveRen.Core.Document.Drawing.Gc.Gdi
{
    internal static class DrawingStyleExtensions
    {
        /// <summary>
        /// Only UnderlineDouble changes the pattern, to Dash. Every other border style, Underline
        /// included, draws Solid.
        /// </summary>
        public static GrapeCity.Documents.Drawing.DashStyle ToRenriNo(
            this GrapeCity.QuaveRen.Document.Section.InputBorderStyle inputBorderStyle)
        {
            switch (inputBorderStyle)
            {
                case InputBorderStyle.Underline:
                    return GrapeCity.Documents.Drawing.DashStyle.Solid;
                case InputBorderStyle.UnderlineDouble:
                    return GrapeCity.Documents.Drawing.DashStyle.Dash;
                default:
                    return GrapeCity.Documents.Drawing.DashStyle.Solid;
            }
        }

        /// <summary>
        /// None maps to Solid, not to an invisible line, so code that must hide a None pen has to
        /// test for it before converting. The five named patterns map one to one.
        /// </summary>
        public static GrapeCity.Documents.Drawing.DashStyle ToRenriNo(
            this GrapeCity.QuaveRen.Document.Section.PenStyles dashStyle)
        {
            switch (dashStyle)
            {
                case GrapeCity.QuaveRen.Document.Section.PenStyles.Solid:
                case PenStyles.None:
                    return GrapeCity.Documents.Drawing.DashStyle.Solid;
                case GrapeCity.QuaveRen.Document.Section.PenStyles.Dash:
                    return GrapeCity.Documents.Drawing.DashStyle.Dash;
                case GrapeCity.QuaveRen.Document.Section.PenStyles.Dot:
                    return GrapeCity.Documents.Drawing.DashStyle.Dot;
                case GrapeCity.QuaveRen.Document.Section.PenStyles.DashDot:
                    return GrapeCity.Documents.Drawing.DashStyle.DashDot;
                case GrapeCity.QuaveRen.Document.Section.PenStyles.DashDotDot:
                    return GrapeCity.Documents.Drawing.DashStyle.DashDotDot;
                default:
                    return GrapeCity.Documents.Drawing.DashStyle.Solid;
            }
        }

        /// <summary>
        /// Unknown is the only value that yields Custom. The five named patterns map directly, and
        /// any value outside the switch falls back to Solid.
        /// </summary>
        public static GrapeCity.Documents.Drawing.DashStyle ToRenriNo(
            this GrapeCity.QuaveRen.Document.Drawing.Drawing2D.DashStyle dashStyle)
        {
            switch (dashStyle)
            {
                case GrapeCity.QuaveRen.Document.Drawing.Drawing2D.DashStyle.Solid:
                    return GrapeCity.Documents.Drawing.DashStyle.Solid;
                case GrapeCity.QuaveRen.Document.Drawing.Drawing2D.DashStyle.DashDot:
                    return GrapeCity.Documents.Drawing.DashStyle.DashDot;
                case GrapeCity.QuaveRen.Document.Drawing.Drawing2D.DashStyle.Dash:
                    return GrapeCity.Documents.Drawing.DashStyle.Dash;
                case GrapeCity.QuaveRen.Document.Drawing.Drawing2D.DashStyle.DashDotDot:
                    return GrapeCity.Documents.Drawing.DashStyle.DashDotDot;
                case GrapeCity.QuaveRen.Document.Drawing.Drawing2D.DashStyle.Dot:
                    return GrapeCity.Documents.Drawing.DashStyle.Dot;
                case GrapeCity.QuaveRen.Document.Drawing.Drawing2D.DashStyle.Unknown:
                    return GrapeCity.Documents.Drawing.DashStyle.Custom;
                default:
                    return GrapeCity.Documents.Drawing.DashStyle.Solid;
            }
        }

        /// <summary>
        /// Right becomes Trailing and Justify becomes Distributed. Left and any unlisted value
        /// become Leading.
        /// </summary>
        public static GrapeCity.Documents.Text.TextAlignment ToRenriNo(
            this GrapeCity.QuaveRen.Document.Section.TextAlignment textAlignment)
        {
            switch (textAlignment)
            {
                case GrapeCity.QuaveRen.Document.Section.TextAlignment.Center:
                    return GrapeCity.Documents.Text.TextAlignment.Center;
                case GrapeCity.QuaveRen.Document.Section.TextAlignment.Right:
                    return GrapeCity.Documents.Text.TextAlignment.Trailing;
                case GrapeCity.QuaveRen.Document.Section.TextAlignment.Justify:
                    return GrapeCity.Documents.Text.TextAlignment.Distributed;
                default:
                    return GrapeCity.Documents.Text.TextAlignment.Leading;
            }
        }

        /// <summary>
        /// IsVertical swaps the ends: with true, Top gives Far and Bottom gives Near; with false,
        /// Top is Near and Bottom is Far. Middle is Center either way, and unlisted values become
        /// Near.
        /// </summary>
        public static GrapeCity.Documents.Text.ParagraphAlignment ToRenriNo(
            this GrapeCity.QuaveRen.Document.Section.VerticalTextAlignment textAlignment, bool IsVertical)
        {
            switch (textAlignment)
            {
                case VerticalTextAlignment.Middle:
                    return GrapeCity.Documents.Text.ParagraphAlignment.Center;
                case VerticalTextAlignment.Top:
                    return IsVertical ? GrapeCity.Documents.Text.ParagraphAlignment.Far : GrapeCity.Documents.Text.ParagraphAlignment.Near;
                case VerticalTextAlignment.Bottom:
                    return IsVertical ? GrapeCity.Documents.Text.ParagraphAlignment.Near : GrapeCity.Documents.Text.ParagraphAlignment.Far;
                default:
                    return GrapeCity.Documents.Text.ParagraphAlignment.Near;
            }
        }

        /// <summary>
        /// Wrap maps to CharWrap, while WordWrap keeps word breaks. NoWrap and any unlisted value
        /// turn wrapping off.
        /// </summary>
        public static GrapeCity.Documents.Text.WrapMode ToRenriNo(this GrapeCity.QuaveRen.Document.Section.WrapMode wrapMode)
        {
            switch (wrapMode)
            {
                case GrapeCity.QuaveRen.Document.Section.WrapMode.NoWrap:
                    return GrapeCity.Documents.Text.WrapMode.NoWrap;
                case GrapeCity.QuaveRen.Document.Section.WrapMode.Wrap:
                    return GrapeCity.Documents.Text.WrapMode.CharWrap;
                case GrapeCity.QuaveRen.Document.Section.WrapMode.WordWrap:
                    return GrapeCity.Documents.Text.WrapMode.WordWrap;
                default:
                    return GrapeCity.Documents.Text.WrapMode.NoWrap;
            }
        }
    }
}
