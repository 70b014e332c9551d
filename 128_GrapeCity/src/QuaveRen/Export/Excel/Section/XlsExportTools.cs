/*
 * Provides conversion and lookahead helpers for the Excel section export. Pen styles are mapped to
 * border or image line styles, page size to A4 or Letter, page orientation to print orientation,
 * and text rotation to the Excel angle range. The border helpers test whether a border draws
 * nothing and whether a border item follows in the canvas stream past a set of skippable items.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using GrapeCity.QuaveRen.Document.Section;
using DataDynamics.QuaveRen.Export.InternalC;
using GrapeCity.QuaveRen;
using GrapeCity.QuaveRen.Printing;

namespace GrapeCity.QuaveRen.Export.Excel.Section
{
    static class XlsExportTools
    {
        /// <summary>
        /// Canvas item types that may stand between the current position and a border without
        /// stopping the lookahead. They are matched by exact type, so subclasses are not skipped.
        /// </summary>
        static readonly HashSet<Type> BeforeBorderCanvasItems = new HashSet<Type>
        {
			typeof(SetCharacterSpacing),
			typeof(SetLineSpacing),
			typeof(SetPadding),
			typeof(VerticalText),
			typeof(TextAngle),
			typeof(ClipRect),
			typeof(TextRenderHintItem),
        };

        internal static bool IsBorderEmpty(Border border)
        {
            // Returns true only when all four sides are None, and null is checked only by this
            // debug assertion.
            Debug.Assert(border != null);

            if (border.TopStyle != BorderLineStyle.None)
                return false;
            if (border.BottomStyle != BorderLineStyle.None)
                return false;
            if (border.RightStyle != BorderLineStyle.None)
                return false;
            if (border.LeftStyle != BorderLineStyle.None)
                return false;

            return true;
        }

        internal static bool IsBorderDirectlyAhead(
            IPeekableCanvasItemEnumerator canvasItems, out Border outBorder)
        {
            outBorder = null;
            CanvasItem peekedItem;
            // The loop relies on each peek reaching further ahead. It ends at the first border
            // (true), at the end of the stream (null), or at any item not in the skippable set
            // (false, with outBorder left null).
            do
            {
                peekedItem = canvasItems.PeekNext();      

                var borderItem = peekedItem as BorderItem;
                if (borderItem != null)
                {
                    outBorder = borderItem.InternalBorder;
                    return true;
                }
            } while (peekedItem != null && BeforeBorderCanvasItems.Contains(peekedItem.GetType()));
            return false;
        }

        internal static BorderLineStyle PenStyleToBorderLineStyle(PenStyles penStyle)
        {
            // Solid and any style not listed map to Solid here, while ToImageLineStyle maps
            // unlisted styles to None.
            switch (penStyle)
            {
                case PenStyles.Dash: return BorderLineStyle.Dash;
                case PenStyles.DashDot: return BorderLineStyle.DashDot;
                case PenStyles.DashDotDot: return BorderLineStyle.DashDotDot;
                case PenStyles.Dot: return BorderLineStyle.Dot;
                case PenStyles.None: return BorderLineStyle.None;
                default: return BorderLineStyle.Solid;
            }
        }

        internal static PaperKind PaperKindFromPage(Page page)
        {
            // A4 is 210 by 297 mm, about 8.27 by 11.69 inches. Sizes within 0.1 inch of that, in
            // the page's orientation, count as A4, and all others, such as 8.5 by 11, fall back to
            // Letter.
            const float dblInchTolerance = 0.1f;

            if (page.Orientation == PageOrientation.Landscape)
            {
                if ((Math.Abs(page.Width - 11.69291) < dblInchTolerance) && (Math.Abs(page.Height - 8.26771) < dblInchTolerance))
                    return PaperKind.A4;
                return PaperKind.Letter;
            }
            else
            {
                if ((Math.Abs(page.Width - 8.26771) < dblInchTolerance) && (Math.Abs(page.Height - 11.69291) < dblInchTolerance))
                    return PaperKind.A4;
                return PaperKind.Letter;
            }
        }

        internal static GrapeCity.SpreadBuilder.Printing.PagePrintOrientation GetPagePrintOrientation(
            GrapeCity.QuaveRen.Document.Section.PageOrientation pageOrientation)
        {
            // Any value other than Landscape gives Portrait.
            if (pageOrientation == GrapeCity.QuaveRen.Document.Section.PageOrientation.Landscape)
                return GrapeCity.SpreadBuilder.Printing.PagePrintOrientation.Landscape;
            return GrapeCity.SpreadBuilder.Printing.PagePrintOrientation.Portrait;
        }

        internal static GrapeCity.SpreadBuilder.Imaging.ImageLineStyle ToImageLineStyle(PenStyles style)
        {
            switch (style)
            {
                case PenStyles.Dash: return GrapeCity.SpreadBuilder.Imaging.ImageLineStyle.Dashed;
                case PenStyles.DashDot: return GrapeCity.SpreadBuilder.Imaging.ImageLineStyle.DashDot;
                case PenStyles.DashDotDot: return GrapeCity.SpreadBuilder.Imaging.ImageLineStyle.DashDotDot;
                case PenStyles.Dot: return GrapeCity.SpreadBuilder.Imaging.ImageLineStyle.Dotted;
                case PenStyles.Solid: return GrapeCity.SpreadBuilder.Imaging.ImageLineStyle.Solid;
                case PenStyles.None:
                default:                 
                    return GrapeCity.SpreadBuilder.Imaging.ImageLineStyle.None;
            }
        }

        internal static short ConvertToExcelAngle(int degrees)
        {
            // Brings the angle into the range 0 to 359, so -30 becomes 330 and 725 becomes 5.
            for (; degrees < 0; degrees += 360) { ; }
            for (; degrees >= 360; degrees -= 360) { ; }

            // Excel uses 0 to 90 for upward turns and 91 to 180 for turns of 1 to 90 degrees
            // downward. So 45 stays 45, 90 to 180 clamp to 90, 181 to 269 give 180, and 270 to 359
            // give 450 minus the angle, which turns 330 into 120.
            if (degrees < 90)
            {
                return (short)degrees;
            }
            else if (degrees <= 180)
            {
                return 90;
            }
            else if (degrees < 270)
            {
                return 180;
            }
            else
            {
                return (short)(450 - degrees);
            }
        }
    }

}
