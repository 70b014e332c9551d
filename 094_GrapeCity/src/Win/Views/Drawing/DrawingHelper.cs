/*
 * Stateless drawing helpers that turn border, line, gradient and alignment settings into pixel
 * widths, gradient elements, renderer line style and dash pairs, and mirrored alignments. They
 * also build and test DrawItemState flag sets and pick a fore color for recommended values. Every
 * method is a pure mapping of its arguments except Draw3DBorder, which paints a two-pixel bevel
 * onto the Graphics it is given.
 */
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders;
using GrapeCity.Win.Spread.InputMan.CellType;
using System;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Themes;
using LineStyle = GrapeCity.Win.Spread.InputMan.CellType.LineStyle;
using GradientElement = GrapeCity.Win.Spread.InputMan.CellType.Drawing.GradientElement;

using AttachAlignment = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.AttachAlignment;
namespace GrapeCity.Win.Views.Drawing
{
    internal class DrawingHelper
    {
        /// <summary>
        /// Moves the color away from its own brightness: bright colors are darkened, and dark ones
        /// are lightened heavily.
        /// </summary>
        public static Color GetRenderedRecommendedValueForeColor(Color foreColor)
        {
            if (foreColor.GetBrightness() > 0.5f)
            {
                // Brightness above 0.5 is darkened only partially, using ControlPaint's 0.25
                // factor.
                return ControlPaint.Dark(foreColor, 0.25f);
            }
            else
            {
                // Applying LightLight twice pushes a dark color far toward white, so a dark fore
                // color becomes a pale one.
                return ControlPaint.LightLight(ControlPaint.LightLight(foreColor));
            }
        }

        /// <summary>
        /// Each true argument ORs in one flag, and all false yields None; for example, isFocused
        /// and isSelected give Focus | Selected.
        /// </summary>
        public static DrawItemState CreateDrawItemState(bool isChecked, bool isDefault, bool isDisabled, bool isFocused,
             bool isGrayed, bool isHotLight, bool isInactive, bool isNoFocusRect, bool isSelected)
        {
            DrawItemState state = DrawItemState.None;
            if (isChecked) state |= DrawItemState.Checked;
            if (isDefault) state |= DrawItemState.Default;
            if (isDisabled) state |= DrawItemState.Disabled;
            if (isFocused) state |= DrawItemState.Focus;
            if (isGrayed) state |= DrawItemState.Grayed;
            if (isHotLight) state |= DrawItemState.HotLight;
            if (isInactive) state |= DrawItemState.Inactive;
            if (isNoFocusRect) state |= DrawItemState.NoFocusRect;
            if (isSelected) state |= DrawItemState.Selected;

            return state;
        }

        public static bool CheckDrawItemState(DrawItemState itemState, DrawItemState checkState)
        {
            // True only when every bit of checkState is set in itemState, so a combined checkState
            // needs all its flags; checking None returns true for any itemState, because x & 0
            // equals 0.
            return (itemState & checkState) == checkState;
        }

        /// <summary>
        /// Fixed3D takes two pixels and FixedSingle one; None and any unlisted value take none.
        /// </summary>
        public static int GetBorderWidth(BorderStyle borderStyle)
        {
            switch (borderStyle)
            {
                case BorderStyle.Fixed3D:
                    return 2;
                case BorderStyle.FixedSingle:
                    return 1;
                case BorderStyle.None:
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Every dash and dot variant and Hair count as one pixel, like Single; the bevel styles
        /// and Thick take two, and Double takes three.
        /// </summary>
        public static int GetLineWidth(LineStyle style)
        {
            switch (style)
            {
                case LineStyle.None:
                    return 0;
                case LineStyle.Dotted:
                case LineStyle.Dashed:
                case LineStyle.DashDotDot:
                case LineStyle.DashDot:
                case LineStyle.Hair:
                case LineStyle.Single:
                    return 1;
                case LineStyle.Thick:
                case LineStyle.Inset:
                case LineStyle.Raised:
                    return 2;
                case LineStyle.Double:
                    return 3;
            }

            // Reached for LineStyle.None's sibling values that are not listed, which then get no
            // width.
            return 0;
        }

        /// <summary>
        /// Picks the nested GradientElement for a style and direction. Styles whose element types
        /// expose fewer directions collapse the others onto one; NotSet always maps to the
        /// element's Forward or Center default.
        /// </summary>
        public static GradientElement GetGradientElement(GradientStyle style, GradientDirection direction)
        {
            switch (style)
            {
                // Radial styles (Circular, Elliptical, Rectangular) have only Center and Side, so
                // every direction except Side gives Center.
                case GradientStyle.Circular:
                    switch (direction)
                    {
                        case GradientDirection.NotSet:
                        case GradientDirection.Backward:
                        case GradientDirection.Forward:
                        case GradientDirection.Center:
                            return GradientElement.Circular.Center;
                        case GradientDirection.Side:
                            return GradientElement.Circular.Side;
                    }
                    // A direction value outside the listed ones breaks out here and ends in the
                    // null return.
                    break;
                // Corner styles have only Forward and Backward; Center and Side collapse to
                // Forward, so (CornerDown, Side) gives CornerDown.Forward.
                case GradientStyle.CornerDown:
                    switch (direction)
                    {
                        case GradientDirection.Backward:
                            return GradientElement.CornerDown.Backward;
                        case GradientDirection.NotSet:
                        case GradientDirection.Forward:
                        case GradientDirection.Center:
                        case GradientDirection.Side:
                            return GradientElement.CornerDown.Forward;
                    }
                    break;
                case GradientStyle.CornerUp:
                    switch (direction)
                    {
                        case GradientDirection.Backward:
                            return GradientElement.CornerUp.Backward;
                        case GradientDirection.NotSet:
                        case GradientDirection.Forward:
                        case GradientDirection.Center:
                        case GradientDirection.Side:
                            return GradientElement.CornerUp.Forward;
                    }
                    break;
                // Linear and diagonal styles keep all four directions, with NotSet treated as
                // Forward.
                case GradientStyle.DiagonalDown:
                    switch (direction)
                    {
                        case GradientDirection.Backward:
                            return GradientElement.DiagonalDown.Backward;
                        case GradientDirection.Center:
                            return GradientElement.DiagonalDown.Center;
                        case GradientDirection.Side:
                            return GradientElement.DiagonalDown.Side;
                        case GradientDirection.NotSet:
                        case GradientDirection.Forward:
                            return GradientElement.DiagonalDown.Forward;
                    }
                    break;
                case GradientStyle.DiagonalUp:
                    switch (direction)
                    {
                        case GradientDirection.Backward:
                            return GradientElement.DiagonalUp.Backward;
                        case GradientDirection.Center:
                            return GradientElement.DiagonalUp.Center;
                        case GradientDirection.Side:
                            return GradientElement.DiagonalUp.Side;
                        case GradientDirection.NotSet:
                        case GradientDirection.Forward:
                            return GradientElement.DiagonalUp.Forward;
                    }
                    break;
                case GradientStyle.Elliptical:
                    switch (direction)
                    {
                        case GradientDirection.NotSet:
                        case GradientDirection.Backward:
                        case GradientDirection.Forward:
                        case GradientDirection.Center:
                            return GradientElement.Elliptical.Center;

                        case GradientDirection.Side:
                            return GradientElement.Elliptical.Side;
                    }
                    break;
                case GradientStyle.Horizontal:
                    switch (direction)
                    {
                        case GradientDirection.Backward:
                            return GradientElement.Horizontal.Backward;
                        case GradientDirection.Center:
                            return GradientElement.Horizontal.Center;
                        case GradientDirection.Side:
                            return GradientElement.Horizontal.Side;
                        case GradientDirection.NotSet:
                        case GradientDirection.Forward:
                            return GradientElement.Horizontal.Forward;
                    }
                    break;
                case GradientStyle.Rectangular:
                    switch (direction)
                    {
                        case GradientDirection.NotSet:
                        case GradientDirection.Backward:
                        case GradientDirection.Forward:
                        case GradientDirection.Center:
                            return GradientElement.Rectangular.Center;

                        case GradientDirection.Side:
                            return GradientElement.Rectangular.Side;
                    }
                    break;
                case GradientStyle.Vertical:
                    switch (direction)
                    {
                        case GradientDirection.Backward:
                            return GradientElement.Vertical.Backward;
                        case GradientDirection.Center:
                            return GradientElement.Vertical.Center;
                        case GradientDirection.Side:
                            return GradientElement.Vertical.Side;
                        case GradientDirection.NotSet:
                        case GradientDirection.Forward:
                            return GradientElement.Vertical.Forward;
                    }
                    break;
            }

            // Returned for an unlisted style or direction, so callers must be prepared for null.
            return null;
        }

        /// <summary>
        /// Translates the cell-type LineStyle into the renderer's separate style and dash values,
        /// so that line shape and dash pattern travel as two outputs.
        /// </summary>
        public static void GetLineInfo(LineStyle lineStyle, out GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.LineStyle innerLineStyle, out GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.LineDash innerLineDash)
        {
            // These defaults leave LineStyle.None and any unlisted value as no line with a solid
            // dash, matching the zero width from GetLineWidth.
            innerLineStyle = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.LineStyle.None;
            innerLineDash = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.LineDash.Solid;
            switch (lineStyle)
            {
                // The five patterned styles all draw as a Single line and differ only in their
                // dash.
                case Spread.InputMan.CellType.LineStyle.Dotted:
                    innerLineStyle = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.LineStyle.Single;
                    innerLineDash = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.LineDash.Dotted;
                    break;
                case Spread.InputMan.CellType.LineStyle.Dashed:
                    innerLineStyle = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.LineStyle.Single;
                    innerLineDash = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.LineDash.Dashed;
                    break;
                case Spread.InputMan.CellType.LineStyle.DashDotDot:
                    innerLineStyle = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.LineStyle.Single;
                    innerLineDash = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.LineDash.DashDotDot;
                    break;
                case Spread.InputMan.CellType.LineStyle.DashDot:
                    innerLineStyle = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.LineStyle.Single;
                    innerLineDash = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.LineDash.DashDot;
                    break;
                case Spread.InputMan.CellType.LineStyle.Hair:
                    innerLineStyle = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.LineStyle.Single;
                    innerLineDash = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.LineDash.Hair;
                    break;
                case Spread.InputMan.CellType.LineStyle.Single:
                    innerLineStyle = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.LineStyle.Single;
                    innerLineDash = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.LineDash.Solid;
                    break;
                // Double, Thick, Inset and Raised keep a solid dash and carry their shape in the
                // renderer's style value.
                case Spread.InputMan.CellType.LineStyle.Double:
                    innerLineStyle = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.LineStyle.Double;
                    innerLineDash = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.LineDash.Solid;
                    break;
                case Spread.InputMan.CellType.LineStyle.Thick:
                    innerLineStyle = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.LineStyle.Thick;
                    innerLineDash = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.LineDash.Solid;
                    break;
                case Spread.InputMan.CellType.LineStyle.Inset:
                    innerLineStyle = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.LineStyle.Inset;
                    innerLineDash = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.LineDash.Solid;
                    break;
                case Spread.InputMan.CellType.LineStyle.Raised:
                    innerLineStyle = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.LineStyle.Raised;
                    innerLineDash = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.LineDash.Solid;
                    break;
            }
        }

        /// <summary>
        /// Keeps the vertical row but moves every alignment into the left column; for example,
        /// TopRight and TopCenter both give TopLeft.
        /// </summary>
        public static ContentAlignment MirrorContentAlignment(ContentAlignment align)
        {
            switch (align)
            {
                case ContentAlignment.TopLeft:
                case ContentAlignment.TopCenter:
                case ContentAlignment.TopRight:
                    return ContentAlignment.TopLeft;
                case ContentAlignment.MiddleLeft:
                case ContentAlignment.MiddleCenter:
                case ContentAlignment.MiddleRight:
                    return ContentAlignment.MiddleLeft;
                case ContentAlignment.BottomLeft:
                case ContentAlignment.BottomCenter:
                case ContentAlignment.BottomRight:
                    return ContentAlignment.BottomLeft;
                default:
                    // Values outside the nine defined alignments fall back to MiddleLeft.
                    return ContentAlignment.MiddleLeft;
            }
        }
        /// <summary>
        /// Swaps the primary side for its opposite while keeping the secondary position: LeftTop
        /// gives RightTop, and TopLeft gives BottomLeft. Applying it twice returns the starting
        /// value for each of the sixteen listed cases.
        /// </summary>
        public static AttachAlignment MirrorAttachAlignment(AttachAlignment align)
        {
            switch (align)
            {
                case AttachAlignment.Left:
                    return AttachAlignment.Right;
                case AttachAlignment.LeftTop:
                    return AttachAlignment.RightTop;
                case AttachAlignment.LeftMiddle:
                    return AttachAlignment.RightMiddle;
                case AttachAlignment.LeftBottom:
                    return AttachAlignment.RightBottom;
                case AttachAlignment.Top:
                    return AttachAlignment.Bottom;
                case AttachAlignment.TopLeft:
                    return AttachAlignment.BottomLeft;
                case AttachAlignment.TopCenter:
                    return AttachAlignment.BottomCenter;
                case AttachAlignment.TopRight:
                    return AttachAlignment.BottomRight;
                case AttachAlignment.Right:
                    return AttachAlignment.Left;
                case AttachAlignment.RightTop:
                    return AttachAlignment.LeftTop;
                case AttachAlignment.RightMiddle:
                    return AttachAlignment.LeftMiddle;
                case AttachAlignment.RightBottom:
                    return AttachAlignment.LeftBottom;
                case AttachAlignment.Bottom:
                    return AttachAlignment.Top;
                case AttachAlignment.BottomLeft:
                    return AttachAlignment.TopLeft;
                case AttachAlignment.BottomCenter:
                    return AttachAlignment.TopCenter;
                case AttachAlignment.BottomRight:
                    return AttachAlignment.TopRight;
                default:
                    // Unlisted values map to LeftMiddle, so mirroring them twice gives RightMiddle
                    // rather than the input.
                    return AttachAlignment.LeftMiddle;
            }
        }

        /// <summary>
        /// Draws two nested rings of lines. The outer ring uses lightLight on top and left and
        /// darkDark on right and bottom; the inner ring, one pixel in, uses light and dark.
        /// </summary>
        public static void Draw3DBorder(Graphics graphics, Rectangle rectangle, Color backColor, bool pushed)
        {
            Color light = ControlPaint.Light(backColor);
            Color lightLight = ControlPaint.LightLight(backColor);
            Color dark = ControlPaint.Dark(backColor);
            Color darkDark = ControlPaint.DarkDark(backColor);
            // Pressed state swaps the tones, so top and left turn dark and bottom and right turn
            // light, making the bevel look sunken.
            if (pushed)
            {
                light = ControlPaint.Dark(backColor);
                lightLight = ControlPaint.DarkDark(backColor);
                dark = ControlPaint.Light(backColor);
                darkDark = ControlPaint.LightLight(backColor);
            }
            Point p1 = Point.Empty;
            Point p2 = Point.Empty;
            // Lines run to rectangle.Right and rectangle.Bottom, which lie one past the last pixel
            // of the rectangle; for a 10x10 rectangle at the origin, the top line spans x=0..10.
            p1 = new Point(rectangle.Left, rectangle.Top);
            p2 = new Point(rectangle.Right, rectangle.Top);
            graphics.DrawLine(new Pen(lightLight), p1, p2);
            p1 = new Point(rectangle.Left + 1, rectangle.Top + 1);
            p2 = new Point(rectangle.Right - 1, rectangle.Top + 1);
            graphics.DrawLine(new Pen(light), p1, p2);
            p1 = new Point(rectangle.Left, rectangle.Top);
            p2 = new Point(rectangle.Left, rectangle.Bottom - 1);
            graphics.DrawLine(new Pen(lightLight), p1, p2);
            p1 = new Point(rectangle.Left + 1, rectangle.Top + 1);
            p2 = new Point(rectangle.Left + 1, rectangle.Bottom - 1);
            graphics.DrawLine(new Pen(light), p1, p2);
            // The outer right edge starts at Top+1, so the top line keeps the top-right corner
            // pixel.
            p1 = new Point(rectangle.Right, rectangle.Top + 1);
            p2 = new Point(rectangle.Right, rectangle.Bottom);
            graphics.DrawLine(new Pen(darkDark), p1, p2);
            // The inner right edge starts at Top+2 so it does not cover the inner top line's end
            // at Top+1.
            p1 = new Point(rectangle.Right - 1, rectangle.Top + 2);
            p2 = new Point(rectangle.Right - 1, rectangle.Bottom - 1);
            graphics.DrawLine(new Pen(dark), p1, p2);
            // The outer bottom line and the outer right edge both reach (Right, Bottom) in
            // darkDark, so the bottom-right corner is dark in either state.
            p1 = new Point(rectangle.Left, rectangle.Bottom);
            p2 = new Point(rectangle.Right, rectangle.Bottom);
            graphics.DrawLine(new Pen(darkDark), p1, p2);
            // The inner bottom line shares its row with the ends of the inner left and right edges
            // and, being drawn last, colors their end pixels dark.
            p1 = new Point(rectangle.Left + 1, rectangle.Bottom - 1);
            p2 = new Point(rectangle.Right - 1, rectangle.Bottom - 1);
            graphics.DrawLine(new Pen(dark), p1, p2);
        }
    }
}
