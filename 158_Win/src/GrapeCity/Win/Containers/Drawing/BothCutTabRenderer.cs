/*
 * Draws tabs with both outer corners cut off diagonally, and a bevelled tab-page border, for a tab
 * control. Each tab shape is first laid out as points in an unrotated frame where x runs along the
 * strip and y across it, with width and height swapped for Left and Right alignment, and is then
 * passed to RotatePoints to place it for the actual alignment. The cut length given to the
 * constructor shapes the border, the tab region and both rectangle conversions. DrawBorder and
 * CreateTabRegion fall back to a square shape when the cut length is below 1. The two rectangle
 * conversions adjust by the same amount in opposite directions around the base class calculations.
 */
namespace GrapeCity.Win.Containers.Drawing
{
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Windows.Forms;
    using GrapeCity.Win.Common;
    using GrapeCity.Win.Common.Drawing;

    /// <summary>
    /// TabControlで使用するBothCutTabRendererの描画を表現するクラスです。
    /// </summary>
    /// <seealso cref="GrapeCity.Win.Containers.TabRenderer" />
    /// <seealso cref="TabRenderer" />
    public class BothCutTabRenderer : TabRenderer
    {
        #region private フィールド
        /// <summary>
        /// 角側の長さ
        /// </summary>
        private int _cornerSize;
        #endregion
        #region public フィールド

        /// <summary>
        /// 選択中のタブの表示領域変更値　<seealso cref="M:GrapeCity.Win.Containers.TabRenderer.GetClientRectangleWithDisplayRectangle"></seealso>、<seealso cref="M:GrapeCity.Win.Containers.TabRenderer.GetDisplayRectangleWithClientRectangle"></seealso> のselectedIncreaseTabMarginsの初期値。
        /// 選択中のタブを装飾のみの場合は拡張しないように変更します。
        /// </summary>
        public static Margins SelectedTabIncreaseMargins = new Margins(2, 2, 2, 2);

        #endregion public フィールド

        #region private プロパティ

        /// <summary>
        /// 角側の長さを取得します。
        /// </summary>
        private int CornerSize
        {
            get { return _cornerSize; }
        }
        #endregion
        #region private メソッド

        #endregion private メソッド
        #region public メソッド

        /// <summary>
        /// BothCutTabRendererのインスタンスを初期化します。
        /// </summary>
        /// <param name="element">要素</param>
        /// <param name="gradientElement">グラデーション要素</param>
        /// <param name="patternElement">パターン要素</param>
        /// <param name="cornerSize">角側の長さ</param>
        public BothCutTabRenderer(TabElement element, GradientElement gradientElement, PatternElement patternElement, int cornerSize)
            : base(element, gradientElement, patternElement)
        {
            // Set once here and never changed by this class, so every outline, region and
            // rectangle conversion from this instance uses the same cut length.
            _cornerSize = cornerSize;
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
            // A tab counts as selected in both the Selected and the DecorateSelected state; either
            // way, the side edges of its border may stop one pixel short, as decided below.
            bool isSelected = false;

            if (this.Element.State == ElementState.Selected ||
                this.Element.State == ElementState.DecorateSelected)
            {
                isSelected = true;
            }

            // isPrev and isNext come from the tab's Position. First sets isPrev, Last sets isNext,
            // Both sets both, and any other position leaves both false. A selected tab keeps a
            // full-length left edge only when isPrev is set, and a full-length right edge only
            // when isNext is set.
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

            // Four shades are derived from the back color and mapped to the nearest color the
            // Graphics can show. Dark with 1 and Light with 1 give the strongest dark and light
            // tones, while Dark and Light with 0 give milder ones. All four pens are created here
            // and disposed at the end of the method.
            var blackPen = new Pen(graphics.GetNearestColor(ControlPaint.Dark(backColor, 1F)));
            var darkPen = new Pen(graphics.GetNearestColor(ControlPaint.Dark(backColor, 0F)));
            var lightPen = new Pen(graphics.GetNearestColor(ControlPaint.Light(backColor, 0F)));
            var blackLightPen = new Pen(graphics.GetNearestColor(ControlPaint.Light(backColor, 1F)));

            // For Top and Bottom the tab's own width and height are used; for Left and Right they
            // are swapped. This way width always measures along the strip and height across it,
            // and one point layout serves every alignment.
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

            Point[] points = null;

            // A cut length below 1, including 0 and negative values, draws the square form. Points
            // 0 to 3 are the outer line over the left side, top and right side, and points 4 to 7
            // are an inner line one pixel inside it.
            if (this.CornerSize < 1)
            {
                points = new Point[8];
                // For a selected tab not at the First or Both position, the left edge ends at
                // height - 2 instead of height - 1; for a 20-pixel-high tab that is y = 18 rather
                // than 19. Points 3 and 7 apply the same test with isNext to the right edge.
                points[0] = new Point(0, isSelected && !isPrev ? height - 2 : height - 1);
                points[1] = new Point(0, 0);
                points[2] = new Point(width - 1, 0);
                points[3] = new Point(width - 1, isSelected && !isNext ? height - 2 : height - 1);
                points[4] = new Point(1, isSelected && !isPrev ? height - 2 : height - 1);
                points[5] = new Point(1, 1);
                points[6] = new Point(width - 2, 1);
                points[7] = new Point(width - 2, isSelected && !isNext ? height - 2 : height - 1);

                // RotatePoints takes the array by reference, and the drawing below uses whatever
                // array it leaves in points.
                RotatePoints(ref points, rectangle, alignment);

                // The eight points are drawn with six pens, and only the order of those pens
                // changes between alignments, which moves the darker and lighter shades to
                // different edges. An alignment outside these four cases draws nothing, but the
                // pens are still disposed.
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
            }
            else
            {
                // With a cut, each outline gains two diagonal corners. For width 60, height 20 and
                // CornerSize 3, the outer points are (0,19), (0,3), (3,0), (56,0), (59,3) and
                // (59,19). Points 6 to 11 repeat the shape one pixel inside, with inner diagonals
                // from (1,3) to (3,1) and from (56,1) to (58,3).
                points = new Point[12];
                points[0] = new Point(0, isSelected && !isPrev ? height - 2 : height - 1);
                points[1] = new Point(0, this.CornerSize);
                points[2] = new Point(this.CornerSize, 0);
                points[3] = new Point(width - (this.CornerSize + 1), 0);
                points[4] = new Point(width - 1, this.CornerSize);
                points[5] = new Point(width - 1, isSelected && !isNext ? height - 2 : height - 1);
                points[6] = new Point(1, isSelected && !isPrev ? height - 2 : height - 1);
                points[7] = new Point(1, this.CornerSize);
                points[8] = new Point(this.CornerSize, 1);
                points[9] = new Point(width - (this.CornerSize + 1), 1);
                points[10] = new Point(width - 2, this.CornerSize);
                points[11] = new Point(width - 2, isSelected && !isNext ? height - 2 : height - 1);

                RotatePoints(ref points, rectangle, alignment);

                // Ten pens go with the twelve points; as in the square case, only their order
                // differs per alignment.
                switch (alignment)
                {
                    case TabAlignment.Top:
                        DrawStripBorderCore(graphics, points, blackLightPen, blackLightPen, blackLightPen, blackPen, blackPen, lightPen, lightPen, lightPen, darkPen, darkPen);
                        break;
                    case TabAlignment.Bottom:
                        DrawStripBorderCore(graphics, points, blackPen, blackPen, blackPen, blackLightPen, blackLightPen, darkPen, darkPen, darkPen, lightPen, lightPen);
                        break;
                    case TabAlignment.Left:
                        DrawStripBorderCore(graphics, points, blackPen, darkPen, blackLightPen, blackLightPen, blackLightPen, darkPen, blackPen, lightPen, lightPen, lightPen);
                        break;
                    case TabAlignment.Right:
                        DrawStripBorderCore(graphics, points, blackLightPen, blackLightPen, blackPen, blackPen, blackPen, lightPen, lightPen, darkPen, darkPen, darkPen);
                        break;
                }
            }

            // The pens are released only after every drawing call, including those made inside
            // either alignment switch.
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
            // A page rectangle with zero or negative width or height paints nothing and creates no
            // brush or pens.
            if (panelBorder.Height <= 0 || panelBorder.Width <= 0)
            {
                return;
            }

            // The whole page rectangle is filled with the back color first, so the border lines
            // drawn next sit on top of the fill.
            var backBrush = new SolidBrush(graphics.GetNearestColor(backColor));
            FillRectangle(graphics, backBrush, panelBorder);
            backBrush.Dispose();

            var blackPen = new Pen(graphics.GetNearestColor(ControlPaint.Dark(backColor, 1F)));
            var darkPen = new Pen(graphics.GetNearestColor(ControlPaint.Dark(backColor, 0F)));
            var lightPen = new Pen(graphics.GetNearestColor(ControlPaint.Light(backColor, 0F)));
            var blackLightPen = new Pen(graphics.GetNearestColor(ControlPaint.Light(backColor, 1F)));

            // The border is two rings of lines. Rectangle.Right and Bottom are one past the last
            // pixel, so the outer ring sits on Right - 1 and Bottom - 1, and the inner ring on
            // Right - 2 and Bottom - 2. For a page at (0,0) sized 100 by 50, the outer ring covers
            // x 0 and 99 and y 0 and 49, and the inner ring covers x 1 and 98 and y 1 and 48.
            DrawLine(graphics, lightPen, panelBorder.Left + 1, panelBorder.Top + 1, panelBorder.Right - 2, panelBorder.Top + 1);
            DrawLine(graphics, lightPen, panelBorder.Left + 1, panelBorder.Top + 1, panelBorder.Left + 1, panelBorder.Bottom - 2);
            DrawLine(graphics, darkPen, panelBorder.Left + 1, panelBorder.Bottom - 2, panelBorder.Right - 2, panelBorder.Bottom - 2);
            DrawLine(graphics, darkPen, panelBorder.Right - 2, panelBorder.Top + 1, panelBorder.Right - 2, panelBorder.Bottom - 2);
            DrawLine(graphics, blackLightPen, panelBorder.Left, panelBorder.Top, panelBorder.Right - 1, panelBorder.Top);
            DrawLine(graphics, blackLightPen, panelBorder.Left, panelBorder.Top, panelBorder.Left, panelBorder.Bottom - 1);
            // The dark outer lines are drawn after the light outer ones. At the bottom-left and
            // top-right corners, where a light and a dark line share an end point, the dark stroke
            // is therefore painted last.
            DrawLine(graphics, blackPen, panelBorder.Left, panelBorder.Bottom - 1, panelBorder.Right - 1, panelBorder.Bottom - 1);
            DrawLine(graphics, blackPen, panelBorder.Right - 1, panelBorder.Top, panelBorder.Right - 1, panelBorder.Bottom - 1);

            blackPen.Dispose();
            darkPen.Dispose();
            lightPen.Dispose();
            blackLightPen.Dispose();
        }

        /// <summary>
        /// タブページタブページ領域からタブコントロール領域を取得します。
        /// </summary>
        /// <param name="displayRectangle">タブページ領域</param>
        /// <param name="borderMargins">タブページの枠線領域</param>
        /// <param name="selectedIncreaseTabMargins">選択中のタブの場合の拡張領域</param>
        /// <param name="offset">モデル位置</param>
        /// <param name="alignment">タブの配置</param>
        /// <returns>  <see cref="T:System.Drawing.Rectangle" />あり、計算されたタブページ領域</returns>
        /// <seealso cref="M:GrapeCity.Win.Containers.TabRenderer.GetClientRectangleWithDisplayRectangle(System.Drawing.Rectangle,GrapeCity.Win.Common.Margins,GrapeCity.Win.Common.Margins,System.Int32,System.Windows.Forms.TabAlignment)"></seealso>
        public override Rectangle GetClientRectangleWithDisplayRectangle(Rectangle displayRectangle, Margins borderMargins, Margins selectedIncreaseTabMargins, int offset, TabAlignment alignment)
        {
            // Before delegating to the base, the tab-page rectangle is narrowed by the cut length
            // at both ends along the strip: horizontally for Top and Bottom, vertically for Left
            // and Right. For (10,0,100,20) with CornerSize 4 and Top alignment, the base receives
            // (14,0,92,20). Any other alignment value passes through unchanged.
            switch (alignment)
            {
                case TabAlignment.Top:
                case TabAlignment.Bottom:
                    displayRectangle = new Rectangle(displayRectangle.Left + this.CornerSize, displayRectangle.Top, displayRectangle.Width - (this.CornerSize * 2), displayRectangle.Height);
                    break;
                case TabAlignment.Left:
                case TabAlignment.Right:
                    displayRectangle = new Rectangle(displayRectangle.Left, displayRectangle.Top + this.CornerSize, displayRectangle.Width, displayRectangle.Height - (this.CornerSize * 2));
                    break;
            }
            return base.GetClientRectangleWithDisplayRectangle(displayRectangle, borderMargins, selectedIncreaseTabMargins, offset, alignment);
        }

        /// <summary>
        /// タブコントロール領域からタブページ領域を取得します。
        /// </summary>
        /// <param name="clientRectangle">タブコントロール領域</param>
        /// <param name="borderMargins">タブページの枠線領域</param>
        /// <param name="selectedIncreaseTabMargins">選択中のタブの場合の拡張領域</param>
        /// <param name="offset">モデル位置</param>
        /// <param name="alignment">タブの配置</param>
        /// <returns> <see cref="T:System.Drawing.Rectangle" />あり、計算されたタブページ領域</returns>
        /// <seealso cref="M:GrapeCity.Win.Containers.TabRenderer.GetDisplayRectangleWithClientRectangle(System.Drawing.Rectangle,GrapeCity.Win.Common.Margins,GrapeCity.Win.Common.Margins,System.Int32,System.Windows.Forms.TabAlignment)"></seealso>
        public override Rectangle GetDisplayRectangleWithClientRectangle(Rectangle clientRectangle, Margins borderMargins, Margins selectedIncreaseTabMargins, int offset, TabAlignment alignment)
        {
            // This reverses GetClientRectangleWithDisplayRectangle. The base result is widened by
            // the cut length at both ends along the strip, so (14,0,92,20) with CornerSize 4 and
            // Bottom alignment becomes (10,0,100,20). The widening happens after the base call,
            // mirroring the narrowing that the other conversion does before it.
            var displayRectangle = base.GetDisplayRectangleWithClientRectangle(clientRectangle, borderMargins, selectedIncreaseTabMargins, offset, alignment);
            switch (alignment)
            {
                case TabAlignment.Top:
                case TabAlignment.Bottom:
                    displayRectangle = new Rectangle(displayRectangle.Left - this.CornerSize, displayRectangle.Top, displayRectangle.Width + (this.CornerSize * 2), displayRectangle.Height);
                    break;
                case TabAlignment.Left:
                case TabAlignment.Right:
                    displayRectangle = new Rectangle(displayRectangle.Left, displayRectangle.Top - this.CornerSize, displayRectangle.Width, displayRectangle.Height + (this.CornerSize * 2));
                    break;
            }
            return displayRectangle;
        }

        /// <summary>
        /// タブ領域の領域を作成します。
        /// </summary>
        /// <param name="rectangle">タブコントロールの表示領域を指定した <see cref="T:System.Drawing.Rectangle" /></param>
        /// <param name="alignment">タブ内のテキストの方向を決定するために使用される列挙値の 1 つ</param>
        /// <returns>作成した <see cref="T:System.Drawing.Region" /> はタブを表しています。</returns>
        public override Region CreateTabRegion(Rectangle rectangle, TabAlignment alignment)
        {
            // The region follows the outer border line of DrawBorder but ignores selection and
            // position, so its sides always reach height - 1.
            var tabRegionPath = new GraphicsPath();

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

            Point[] points = null;
            // Below 1 the polygon is the plain four-corner rectangle. Otherwise, six points add
            // the two diagonal cuts, with the same coordinates as in the DrawBorder example.
            if (this.CornerSize < 1)
            {
                points = new Point[4];
                points[0] = new Point(0, height - 1);
                points[1] = new Point(0, 0);
                points[2] = new Point(width - 1, 0);
                points[3] = new Point(width - 1, height - 1);
            }
            else
            {
                points = new Point[6];
                points[0] = new Point(0, height - 1);
                points[1] = new Point(0, this.CornerSize);
                points[2] = new Point(this.CornerSize, 0);
                points[3] = new Point(width - (this.CornerSize + 1), 0);
                points[4] = new Point(width - 1, this.CornerSize);
                points[5] = new Point(width - 1, height - 1);
            }

            RotatePoints(ref points, rectangle, alignment);

            // AddPolygon closes the figure from the last point back to the first, so the region is
            // a filled shape that includes the edge the outline points leave open.
            tabRegionPath.AddPolygon(points);

            // CreateRegion builds the Region while the path still exists, and the path is disposed
            // right after. The returned Region is handed to the caller.
            var region = CreateRegion(tabRegionPath);
            tabRegionPath.Dispose();

            return region;
        }

        #endregion public メソッド
    }
}
