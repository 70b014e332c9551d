/*
 * Draws rectangular tabs and tab pages with a two-pixel bevel made from four shades of the back
 * color. DrawBorder lays out two nested three-sided outlines in an unrotated frame where x runs
 * along the strip and y across it. For a selected tab, it shortens their side edges by one pixel
 * depending on the tab's position. It then places the points with RotatePoints and hands them to
 * DrawStripBorderCore with pens ordered per alignment. CreateTabRegion builds the plain rectangle
 * the tab occupies, and the rectangle conversions are left to the base class.
 */
namespace GrapeCity.Win.Containers.Drawing
{
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Windows.Forms;
    using GrapeCity.Win.Common;
    using GrapeCity.Win.Common.Drawing;

    /// <summary>
    /// TabControlで使用するSquareTabRendererの描画を表現するクラスです。
    /// </summary>
    /// <seealso cref="GrapeCity.Win.Containers.TabRenderer" />
    /// <seealso cref="TabRenderer" />
    public class SquareTabRenderer : TabRenderer
    {
        #region private フィールド

        #endregion
        #region public フィールド

        /// <summary>
        /// 選択中のタブの表示領域変更値　<seealso cref="M:GrapeCity.Win.Containers.TabRenderer.GetClientRectangleWithDisplayRectangle"></seealso>、<seealso cref="M:GrapeCity.Win.Containers.TabRenderer.GetDisplayRectangleWithClientRectangle"></seealso>のselectedIncreaseTabMarginsの初期値。
        /// 選択中のタブを装飾のみの場合は拡張しないように変更します。
        /// </summary>
        public static Margins SelectedTabIncreaseMargins = new Margins(2, 2, 2, 2);

        #endregion public フィールド
        #region private メソッド

        #endregion private メソッド
        #region public メソッド

        /// <summary>
        /// SquareTabRendererのインスタンスを初期化します。
        /// </summary>
        /// <param name="element">要素</param>
        /// <param name="gradientElement">グラデーション要素</param>
        /// <param name="patternElement">パターン要素</param>
        public SquareTabRenderer(TabElement element, GradientElement gradientElement, PatternElement patternElement)
            : base(element, gradientElement, patternElement)
        {
        }

        /// <summary>
        /// 指定した条件を使用して、タブの境界線を描画します。
        /// </summary>
        /// <param name="graphics">指定した System.Windows.Forms.TabControl を描画するために使用される System.Drawing.Graphics。</param>
        /// <param name="rectangle">タブの境界を特定する System.Drawing.Rectangle。</param>
        /// <param name="alignment">タブ内のテキストの方向を決定するために使用される列挙値の 1 つ。</param>
        /// <param name="backColor">タブに使用するための System.Drawing.Color</param>
        /// <param name="foreColor">タブに使用するための System.Drawing.Color</param>
        /// <param name="isRightToLeft">タブの右から左への方向ですべての要素が配置されているかどうかを示す値。</param>
        public override void DrawBorder(Graphics graphics, Rectangle rectangle, TabAlignment alignment, Color backColor, Color foreColor, bool isRightToLeft)
        {
            // Both the Selected and the DecorateSelected state count as selected for the edge
            // shortening below.
            bool isSelected = false;

            if (this.Element.State == ElementState.Selected ||
                this.Element.State == ElementState.DecorateSelected)
            {
                isSelected = true;
            }

            // First sets isPrev, Last sets isNext, Both sets both, and any other position leaves
            // both false.
            bool isPrev = false;
            bool isNext = false;

            switch (this.Element.Position)
            {
                case ElementPosition.First:
                    isPrev = true;
                    break;
                case ElementPosition.Last:
                    isNext = true;
                    break;
                case ElementPosition.Both:
                    isPrev = true;
                    isNext = true;
                    break;
                default:
                    break;
            }

            // Four shades of the back color are each mapped to the nearest displayable color. Dark
            // and Light with 1 give the strongest tones, and with 0 the milder ones. The pens are
            // owned by this call and disposed at its end.
            var blackPen = new Pen(graphics.GetNearestColor(ControlPaint.Dark(backColor, 1F)));
            var darkPen = new Pen(graphics.GetNearestColor(ControlPaint.Dark(backColor, 0F)));
            var lightPen = new Pen(graphics.GetNearestColor(ControlPaint.Light(backColor, 0F)));
            var blackLightPen = new Pen(graphics.GetNearestColor(ControlPaint.Light(backColor, 1F)));

            // For Left and Right, width and height are swapped so that the one layout below fits
            // every alignment.
            int width, height;
            if (alignment == TabAlignment.Top || alignment == TabAlignment.Bottom)
            {
                width = rectangle.Width;
                height = rectangle.Height;
            }
            else
            {
                width = rectangle.Height;
                height = rectangle.Width;
            }

            // Points 0 to 3 are the outer outline and points 4 to 7 the inner one, one pixel in.
            // For a selected tab of height 20 in a middle position, both side edges end at y = 18
            // instead of 19. At First only the right side is shortened, at Last only the left, and
            // at Both neither.
            Point[] points = new Point[8];
            points[0] = new Point(0, isSelected && !isPrev ? height - 2 : height - 1);
            points[1] = new Point(0, 0);
            points[2] = new Point(width - 1, 0);
            points[3] = new Point(width - 1, isSelected && !isNext ? height - 2 : height - 1);
            points[4] = new Point(1, isSelected && !isPrev ? height - 2 : height - 1);
            points[5] = new Point(1, 1);
            points[6] = new Point(width - 2, 1);
            points[7] = new Point(width - 2, isSelected && !isNext ? height - 2 : height - 1);

            // RotatePoints takes the array by reference; the pens below are applied to the array
            // it leaves in points.
            RotatePoints(ref points, rectangle, alignment);

            // Six pens go with the eight points, and only their order changes per alignment, which
            // moves the dark and light shades to different edges. An alignment outside these four
            // cases draws nothing.
            switch (alignment)
            {
                case TabAlignment.Top:
                    DrawStripBorderCore(graphics, points, blackLightPen, blackLightPen, blackPen, lightPen, lightPen, darkPen);
                    break;
                case TabAlignment.Bottom:
                    DrawStripBorderCore(graphics, points, blackPen, blackPen, blackLightPen, darkPen, darkPen, lightPen);
                    break;
                case TabAlignment.Left:
                    DrawStripBorderCore(graphics, points, blackPen, blackLightPen, blackLightPen, darkPen, lightPen, lightPen);
                    break;
                case TabAlignment.Right:
                    DrawStripBorderCore(graphics, points, blackLightPen, blackPen, blackPen, lightPen, darkPen, darkPen);
                    break;
            }

            // All four pens are disposed after the switch, whichever case ran.
            blackPen.Dispose();
            darkPen.Dispose();
            lightPen.Dispose();
            blackLightPen.Dispose();
        }

        /// <summary>
        /// 指定した条件を使用してタブ ページの境界線を描画します。
        /// </summary>
        /// <param name="graphics">指定した System.Windows.Forms.TabControl を使用して描画するための System.Drawing.Graphics</param>
        /// <param name="panelBorder">タブページの <see cref="T:System.Drawing.Rectangle" /> は、タブのページ内の境界を指定します</param>
        /// <param name="backColor">タブに使用するための System.Drawing.Color</param>
        /// <param name="borderColor">タブに使用するための System.Drawing.Color</param>
        /// <param name="alignment">タブ内のテキストの方向を決定するために使用される列挙値の 1 つ</param>
        public override void DrawPanelBorder(Graphics graphics, Rectangle panelBorder, Color backColor, Color borderColor, TabAlignment alignment)
        {
            // A page with zero or negative width or height draws nothing and creates no pens.
            if (panelBorder.Height <= 0 || panelBorder.Width <= 0)
            {
                return;
            }

            var blackPen = new Pen(graphics.GetNearestColor(ControlPaint.Dark(backColor, 1F)));
            var darkPen = new Pen(graphics.GetNearestColor(ControlPaint.Dark(backColor, 0F)));
            var lightPen = new Pen(graphics.GetNearestColor(ControlPaint.Light(backColor, 0F)));
            var blackLightPen = new Pen(graphics.GetNearestColor(ControlPaint.Light(backColor, 1F)));

            // The page is filled before the two rings of lines are drawn over its edges. Because
            // Right and Bottom are one past the last pixel, a 100 by 50 page at (0,0) gets its
            // outer ring on x 0 and 99 and y 0 and 49, and its inner ring on x 1 and 98 and y 1
            // and 48.
            var backBrush = new SolidBrush(graphics.GetNearestColor(backColor));
            FillRectangle(graphics, backBrush, panelBorder);
            DrawLine(graphics, lightPen, panelBorder.Left + 1, panelBorder.Top + 1, panelBorder.Right - 2, panelBorder.Top + 1);
            DrawLine(graphics, lightPen, panelBorder.Left + 1, panelBorder.Top + 1, panelBorder.Left + 1, panelBorder.Bottom - 2);
            DrawLine(graphics, darkPen, panelBorder.Left + 1, panelBorder.Bottom - 2, panelBorder.Right - 2, panelBorder.Bottom - 2);
            DrawLine(graphics, darkPen, panelBorder.Right - 2, panelBorder.Top + 1, panelBorder.Right - 2, panelBorder.Bottom - 2);
            DrawLine(graphics, blackLightPen, panelBorder.Left, panelBorder.Top, panelBorder.Right - 1, panelBorder.Top);
            DrawLine(graphics, blackLightPen, panelBorder.Left, panelBorder.Top, panelBorder.Left, panelBorder.Bottom - 1);
            // The dark lines of each ring are drawn after the light ones. At the bottom-left and
            // top-right corners, where light and dark lines share an end point, the dark stroke is
            // therefore painted last.
            DrawLine(graphics, blackPen, panelBorder.Left, panelBorder.Bottom - 1, panelBorder.Right - 1, panelBorder.Bottom - 1);
            DrawLine(graphics, blackPen, panelBorder.Right - 1, panelBorder.Top, panelBorder.Right - 1, panelBorder.Bottom - 1);

            // The brush and all four pens are released only after every line has been drawn.
            backBrush.Dispose();
            blackPen.Dispose();
            darkPen.Dispose();
            lightPen.Dispose();
            blackLightPen.Dispose();
        }

        /// <summary>
        /// タブ領域の領域を作成します。
        /// </summary>
        /// <param name="displayRectangle">タブコントロールの表示領域を指定した <see cref="T:System.Drawing.Rectangle" />.</param>
        /// <param name="alignment">タブ内のテキストの方向を決定するために使用される列挙値の 1 つ</param>
        /// <returns>作成した <see cref="T:System.Drawing.Region" /> はタブを表しています。</returns>
        public override Region CreateTabRegion(Rectangle displayRectangle, TabAlignment alignment)
        {
            GraphicsPath tabRegionPath = new GraphicsPath();

            int width, height;
            if (alignment == TabAlignment.Top || alignment == TabAlignment.Bottom)
            {
                width = displayRectangle.Width;
                height = displayRectangle.Height;
            }
            else
            {
                width = displayRectangle.Height;
                height = displayRectangle.Width;
            }

            // The region ignores selection and position and always covers the full rectangle; for
            // a 60 by 20 tab its corners are (0,19), (0,0), (59,0) and (59,19). AddPolygon closes
            // the figure, and the path is disposed once CreateRegion has built the Region handed
            // to the caller.
            Point[] points = new Point[4];
            points[0] = new Point(0, height - 1);
            points[1] = new Point(0, 0);
            points[2] = new Point(width - 1, 0);
            points[3] = new Point(width - 1, height - 1);

            RotatePoints(ref points, displayRectangle, alignment);

            tabRegionPath.AddPolygon(points);

            var region = CreateRegion(tabRegionPath);
            tabRegionPath.Dispose();

            return region;
        }

        #endregion public メソッド
    }
}
