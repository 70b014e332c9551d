/*
 * Draws flat rectangular tabs as a single three-sided line, and the tab page as a filled rectangle
 * with a one-pixel frame. Tab points are built in an unrotated frame where x runs along the strip
 * and y across it, and are then placed by RotatePoints for the actual alignment. Line colors come
 * from the given fore or border color, or from the system window-frame pen when that color is
 * Empty or Transparent. The conversions between tab-page and control rectangles are left to the
 * base class.
 */
namespace GrapeCity.Win.Containers.Drawing
{
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Windows.Forms;
    using GrapeCity.Win.Common;
    using GrapeCity.Win.Common.Drawing;

    /// <summary>
    /// TabControlで使用するFlatSquareTabRendererの描画を表現するクラスです。
    /// </summary>
    /// <seealso cref="GrapeCity.Win.Containers.TabRenderer" />
    /// <seealso cref="TabRenderer" />
    public class FlatSquareTabRenderer : TabRenderer
    {
        #region private フィールド
        #endregion
        #region public フィールド

        /// <summary>
        /// 選択中のタブの表示領域変更値の初期値。
        /// 選択中のタブを装飾のみの場合は拡張しないように変更します。
        /// </summary>
        public static Margins SelectedTabIncreaseMargins = new Margins(0, 0, 0, 1);

        /// <summary>
        /// 元々のタブ間のスペースを保持します。
        /// </summary>
        public static int OriginalTabSpace = -1;

        #endregion public フィールド
        #region private メソッド
        #endregion private メソッド

        #region public メソッド

        /// <summary>
        /// FlatSquareTabRendererのインスタンスを初期化します。
        /// </summary>
        /// <param name="element">要素</param>
        /// <param name="gradientElement">グラデーション要素</param>
        /// <param name="patternElement">パターン要素</param>
        public FlatSquareTabRenderer(TabElement element, GradientElement gradientElement, PatternElement patternElement)
            : base(element, gradientElement, patternElement)
        {
        }

        /// <summary>
        /// 指定した条件を使用して、タブの境界線を描画します。
        /// </summary>
        /// <param name="graphics">指定した System.Windows.Forms.TabControl を描画するために使用される System.Drawing.Graphics</param>
        /// <param name="rectangle">タブの境界を特定する System.Drawing.Rectangle</param>
        /// <param name="alignment">タブ内のテキストの方向を決定するために使用される列挙値の 1 つ。</param>
        /// <param name="backColor">タブに使用するための System.Drawing.Color</param>
        /// <param name="foreColor">タブに使用するための System.Drawing.Color</param>
        /// <param name="isRightToLeft">タブの右から左への方向ですべての要素が配置されているかどうかを示す値</param>
        public override void DrawBorder(Graphics graphics, Rectangle rectangle, TabAlignment alignment, Color backColor, Color foreColor, bool isRightToLeft)
        {
            // A new pen is made only for a foreColor that is neither Empty nor Transparent. The
            // same test at the end disposes that pen and leaves the shared SystemPens.WindowFrame
            // pen undisposed.
            Pen pen = SystemPens.WindowFrame;

            if (foreColor != Color.Empty && foreColor != Color.Transparent)
            {
                pen = new Pen(foreColor);
            }

            // Width and height are swapped for Left and Right, so the point layout below always
            // has width along the strip and height across it.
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

            // The four points trace the left side, the top and the right side; for a 60 by 20 tab
            // they are (0,19), (0,0), (59,0) and (59,19). DrawLines leaves the edge from the last
            // point back to the first unstroked.
            Point[] points = new Point[4];
            points[0] = new Point(0, height - 1);
            points[1] = new Point(0, 0);
            points[2] = new Point(width - 1, 0);
            points[3] = new Point(width - 1, height - 1);

            RotatePoints(ref points, rectangle, alignment);

            graphics.DrawLines(pen, points);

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
            // A page with zero or negative width or height returns before any brush or pen is
            // created.
            if (panelBorder.Height <= 0 || panelBorder.Width <= 0)
            {
                return;
            }

            // The brush and the optional pen are both created before drawing and released after
            // it, in the same call.
            var brush = new SolidBrush(graphics.GetNearestColor(backColor));
            Pen pen = SystemPens.WindowFrame;

            if (borderColor != Color.Empty && borderColor != Color.Transparent)
            {
                pen = new Pen(borderColor);
            }

            // The fill and the frame both use Width - 1 and Height - 1, so a 100 by 50 page at
            // (0,0) is framed on x 0 and 99 and y 0 and 49, and the frame is drawn over the fill.
            FillRectangle(graphics, brush, panelBorder.Left, panelBorder.Top, panelBorder.Width - 1, panelBorder.Height - 1);
            graphics.DrawRectangle(pen, panelBorder.Left, panelBorder.Top, panelBorder.Width - 1, panelBorder.Height - 1);

            brush.Dispose();

            if (borderColor != Color.Empty && borderColor != Color.Transparent)
            {
                pen.Dispose();
            }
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

            Point[] points = new Point[4];
            points[0] = new Point(0, height - 1);
            points[1] = new Point(0, 0);
            points[2] = new Point(width - 1, 0);
            points[3] = new Point(width - 1, height - 1);

            // The points match DrawBorder. AddPolygon closes them into a filled shape, and the
            // path is disposed only after CreateRegion has built the Region returned to the
            // caller.
            RotatePoints(ref points, displayRectangle, alignment);

            tabRegionPath.AddPolygon(points);

            var region = CreateRegion(tabRegionPath);
            tabRegionPath.Dispose();

            return region;
        }

        #endregion public メソッド
    }
}
