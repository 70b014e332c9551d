/*
 * Draws flat, single-line tabs with both outer corners cut diagonally, and a plain one-pixel
 * tab-page frame. Each outline or region is laid out as points in an unrotated frame where x runs
 * along the strip and y across it, and is then placed by RotatePoints for the actual alignment.
 * The cut length from the constructor shapes DrawBorder and CreateTabRegion, which fall back to a
 * square when it is below 1. It also sets how much the two rectangle conversions widen or narrow a
 * rectangle. Line colors come from the fore or border color when one is given, and otherwise from
 * the system window-frame pen.
 */
namespace GrapeCity.Win.Containers.Drawing
{
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Windows.Forms;
    using GrapeCity.Win.Common;
    using GrapeCity.Win.Common.Drawing;

    /// <summary>
    /// TabControlで使用するFlatBothCutTabRendererの描画を表現するクラスです。
    /// </summary>
    /// <seealso cref="GrapeCity.Win.Containers.TabRenderer" />
    /// <seealso cref="TabRenderer" />
    public class FlatBothCutTabRenderer : TabRenderer
    {
        #region private フィールド

        /// <summary>
        /// 角側の長さ
        /// </summary>
        private int _cornerSize;
        #endregion
        #region public フィールド

        /// <summary>
        /// 選択中のタブの表示領域変更値　<seealso cref="M:GrapeCity.Win.Containers.TabRenderer.GetClientRectangleWithDisplayRectangle"/> と <seealso cref="M:GrapeCity.Win.Containers.TabRenderer.GetDisplayRectangleWithClientRectangle"/> の selectedIncreaseTabMarginsの初期値。
        /// 選択中のタブを装飾のみの場合は拡張しないように変更します。
        /// </summary>
        public static Margins SelectedTabIncreaseMargins = new Margins(0, 0, 0, 1);

        /// <summary>
        /// 元々のタブ間のスペースを保持します。
        /// </summary>
        public static int OriginalTabSpace = -1;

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
        #region public メソッド

        /// <summary>
        /// FlatBothCutTabRendererのインスタンスを初期化します。
        /// </summary>
        /// <param name="element">要素</param>
        /// <param name="gradientElement">グラデーション要素</param>
        /// <param name="patternElement">パターン要素</param>
        /// <param name="cornerSize">角側の長さ</param>
        public FlatBothCutTabRenderer(TabElement element, GradientElement gradientElement, PatternElement patternElement, int cornerSize)
            : base(element, gradientElement, patternElement)
        {
            // Fixed for the life of the renderer; every outline, region and rectangle conversion
            // from this instance uses it.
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
            // SystemPens.WindowFrame is the fallback. A new pen is made only when foreColor is
            // neither Empty nor Transparent, and the matching test at the end disposes only that
            // pen, because the shared system pen must not be disposed.
            Pen pen = SystemPens.WindowFrame;

            if (foreColor != Color.Empty && foreColor != Color.Transparent)
            {
                pen = new Pen(foreColor);
            }

            // Width and height are swapped for Left and Right, so the same layout always measures
            // width along the strip and height across it.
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
            // Selection and position do not change these points in this renderer; they are the
            // same as in CreateTabRegion. For width 60, height 20 and CornerSize 3, they are
            // (0,19), (0,3), (3,0), (56,0), (59,3) and (59,19). A CornerSize below 1 gives the
            // four square corners instead.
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

            // RotatePoints may replace the array through the ref parameter, so the drawing uses
            // the array as RotatePoints leaves it.
            RotatePoints(ref points, rectangle, alignment);

            // DrawLines draws an open polyline, so the edge from the last point back to the first
            // is never stroked. Only the two sides and the top, with any cuts, get a line.
            graphics.DrawLines(pen, points);

            // This is the same test that chose the pen above, so exactly the pen created in this
            // call is disposed.
            if (foreColor != Color.Empty && foreColor != Color.Transparent)
            {
                pen.Dispose();
            }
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
            // Zero or negative size returns before any brush or pen is made.
            if (panelBorder.Height <= 0 || panelBorder.Width <= 0)
            {
                return;
            }

            // The fill and the frame both use Width - 1 and Height - 1. A one-pixel DrawRectangle
            // covers both end coordinates, so for a page at (0,0) sized 100 by 50, the frame runs
            // on x 0 and 99 and y 0 and 49, inside the page rectangle.
            var brush = new SolidBrush(graphics.GetNearestColor(backColor));
            FillRectangle(graphics, brush, panelBorder.Left, panelBorder.Top, panelBorder.Width - 1, panelBorder.Height - 1);
            brush.Dispose();

            // The border color falls back to the window-frame system pen in the same way as
            // DrawBorder, and disposal is tied to the same test.
            Pen pen = SystemPens.WindowFrame;

            if (borderColor != Color.Empty && borderColor != Color.Transparent)
            {
                pen = new Pen(borderColor);
            }

            graphics.DrawRectangle(pen, panelBorder.Left, panelBorder.Top, panelBorder.Width - 1, panelBorder.Height - 1);

            if (borderColor != Color.Empty && borderColor != Color.Transparent)
            {
                pen.Dispose();
            }
        }

        /// <summary>
        /// タブページタブページ領域からタブコントロール領域を取得します。
        /// </summary>
        /// <param name="displayRectangle">タブページ領域</param>
        /// <param name="borderMargins">タブページの枠線領域</param>
        /// <param name="selectedIncreaseTabMargins">選択中のタブの場合の拡張領域</param>
        /// <param name="offset">モデル位置</param>
        /// <param name="alignment">タブの配置</param>
        /// <returns> <see cref="T:System.Drawing.Rectangle" />あり、計算されたタブページ領域</returns>
        /// <seealso cref="M:GrapeCity.Win.Containers.TabRenderer.GetClientRectangleWithDisplayRectangle(System.Drawing.Rectangle,GrapeCity.Win.Common.Margins,GrapeCity.Win.Common.Margins,System.Int32,System.Windows.Forms.TabAlignment)"></seealso>
        public override Rectangle GetClientRectangleWithDisplayRectangle(Rectangle displayRectangle, Margins borderMargins, Margins selectedIncreaseTabMargins, int offset, TabAlignment alignment)
        {
            // The rectangle is narrowed by the cut length at both ends along the strip before the
            // base calculation. For example, (10,0,100,20) with CornerSize 4 and Top alignment
            // reaches the base as (14,0,92,20). An unmatched alignment passes through unchanged.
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
        /// <returns>あり、計算されたタブページ領域</returns>
        /// <seealso cref="M:GrapeCity.Win.Containers.TabRenderer.GetDisplayRectangleWithClientRectangle(System.Drawing.Rectangle,GrapeCity.Win.Common.Margins,GrapeCity.Win.Common.Margins,System.Int32,System.Windows.Forms.TabAlignment)"></seealso>
        public override Rectangle GetDisplayRectangleWithClientRectangle(Rectangle clientRectangle, Margins borderMargins, Margins selectedIncreaseTabMargins, int offset, TabAlignment alignment)
        {
            // The base result is widened by the cut length at both ends along the strip. For the
            // same CornerSize and alignment, this undoes the narrowing that
            // GetClientRectangleWithDisplayRectangle applies before its base call.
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
            // The polygon uses the same points as DrawBorder, but AddPolygon closes it, so the
            // region is a filled shape that includes the edge the border leaves open.
            GraphicsPath tabRegionPath = new GraphicsPath();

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

            tabRegionPath.AddPolygon(points);

            // The path is disposed once CreateRegion returns, and the Region goes to the caller.
            var region = CreateRegion(tabRegionPath);
            tabRegionPath.Dispose();

            return region;
        }

        #endregion public メソッド
    }
}
