/*
 * Draws a flat tab whose two far corners are rounded by arcs of CornerSize pixels, fills and
 * outlines the page panel, and builds the tab's region and its rectangle adjustments. DrawBorder
 * and CreateTabRegion lay out the same outline in a local frame, where y = 0 is the rounded edge
 * and y = height - 1 the edge left open, and then hand the points to RotatePoints with the real
 * alignment. A CornerSize below 2 switches both methods to a square outline. The two rectangle
 * methods narrow or widen by CornerSize around the base calculation, in opposite order, so each
 * undoes the other's adjustment.
 */
using GrapeCity.Win.Common;
using GrapeCity.Win.Common.Drawing;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace GrapeCity.Win.Containers.Drawing
{
    /// <summary>
    /// 角が丸いスタイルのタブを描画します。
    /// </summary>
    public class FlatRoundTabRenderer : TabRenderer
    {
        /// <summary>
        /// 選択状態のタブに適用するマージンを設定します。
        /// </summary>        
        public static Margins SelectedTabIncreaseMargins = new Margins(0, 0, 0, 1);

        /// <summary>
        /// フラットスタイルのタブに使用する空きスペースのサイズを指定します。
        /// </summary>   
        public static int OriginalTabSpace = -1;

        /// <summary>
        /// 角の大きさのピクセルサイズ
        /// </summary>
        private int cornerSize;

        /// <summary>
        /// 角が丸いタブをレンダリングするためのクラスを初期化します。
        /// </summary>
        /// <param name="element">表示するタブの状態 </param>
        /// <param name="gradientElement">グラデーション要素</param>
        /// <param name="patternElement">パターン要素</param>
        /// <param name="cornerSize">角の大きさのピクセルサイズ</param>
        public FlatRoundTabRenderer(TabElement element, GradientElement gradientElement, PatternElement patternElement, int cornerSize) : base(element, gradientElement, patternElement) => this.cornerSize = cornerSize;

        /// <summary>
        /// 角の大きさのピクセルサイズを取得
        /// </summary>
        private int CornerSize => this.cornerSize;

        /// <summary>
        /// タブの境界線を指定の向きに従って描画します。
        /// </summary>        
        /// <param name="graphics">コントロールのグラフィックス</param>
        /// <param name="rectangle">境界線やテキストの計算に使用されるオブジェクト</param>
        /// <param name="alignment">タブの配置</param>
        /// <param name="backColor">タブの背景色 </param>
        /// <param name="foreColor">境界線の色</param>
        /// <param name="isRightToLeft">右から左へのテキストの向きの有無を指定する値 </param>
        public override void DrawBorder(Graphics graphics, Rectangle rectangle, TabAlignment alignment, Color backColor, Color foreColor, bool isRightToLeft)
        {
            #region Draw Tab Border
            // For Left and Right tabs the rectangle's width and height are swapped, so the points
            // below are always laid out as if the tab stood upright, with width along the strip;
            // RotatePoints then maps them onto rectangle for the actual alignment.
            int width;
            int height;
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
            // The shared system pen is the fallback when foreColor is Empty or Transparent; a new
            // Pen is created only for any other color.
            Pen borderPen = SystemPens.WindowFrame;
            if (foreColor != Color.Empty && foreColor != Color.Transparent)
                borderPen = new Pen(foreColor);
            Point[] borderPoints = null;

            // With CornerSize 0, 1 or negative the outline is three straight sides: up the left,
            // across the top and down the right. DrawLines joins 4 points with 3 segments, so the
            // base is left open.
            if (this.CornerSize < 2)
            {
                borderPoints = new Point[4];
                borderPoints[0] = new Point(0, height - 1);
                borderPoints[1] = new Point(0, 0);
                borderPoints[2] = new Point(width - 1, 0);
                borderPoints[3] = new Point(width - 1, height - 1);
                RotatePoints(ref borderPoints, rectangle, alignment);
                graphics.DrawLines(borderPen, borderPoints);
            }
            else
            {
                // Six points cut each top corner by CornerSize. Example: width 60, height 20,
                // CornerSize 4 gives (0,19), (0,4), (4,0), (55,0), (59,4), (59,19). The side lines
                // run 0–1 and 4–5, the arcs join 1–2 and 3–4, and the top line joins 2–3.
                borderPoints = new Point[6];
                borderPoints[0] = new Point(0, height - 1);
                borderPoints[1] = new Point(0, this.CornerSize);
                borderPoints[2] = new Point(this.CornerSize, 0);
                borderPoints[3] = new Point(width - (this.CornerSize + 1), 0);
                borderPoints[4] = new Point(width - 1, this.CornerSize);
                borderPoints[5] = new Point(width - 1, height - 1);
                RotatePoints(ref borderPoints, rectangle, alignment);
                DrawLine(graphics, borderPen, borderPoints[0], borderPoints[1]);
                DrawLine(graphics, borderPen, borderPoints[4], borderPoints[5]);
                // After mapping, the two corners face different directions for each alignment, so
                // each case picks its own pair of arc quadrants: the first call joins points 1 and
                // 2, the second joins points 3 and 4.
                switch (alignment)
                {
                    case TabAlignment.Top:
                        DrawArc180To270(graphics, borderPen, borderPoints[1], borderPoints[2]);
                        DrawArc270To360(graphics, borderPen, borderPoints[3], borderPoints[4]);
                        break;
                    case TabAlignment.Bottom:
                        DrawArc0To90(graphics, borderPen, borderPoints[1], borderPoints[2]);
                        DrawArc90To180(graphics, borderPen, borderPoints[3], borderPoints[4]);
                        break;
                    case TabAlignment.Left:
                        DrawArc90To180(graphics, borderPen, borderPoints[1], borderPoints[2]);
                        DrawArc180To270(graphics, borderPen, borderPoints[3], borderPoints[4]);
                        break;
                    case TabAlignment.Right:
                        DrawArc270To360(graphics, borderPen, borderPoints[1], borderPoints[2]);
                        DrawArc0To90(graphics, borderPen, borderPoints[3], borderPoints[4]);
                        break;
                }
                // The top edge is drawn last, between the ends of the two arcs; the base from
                // point 5 back to point 0 is never drawn here.
                DrawLine(graphics, borderPen, borderPoints[2], borderPoints[3]);
            }
            // This repeats the test used to choose the pen, so only a pen created in this call is
            // disposed and the shared system pen is left alone.
            if (foreColor != Color.Empty && foreColor != Color.Transparent)
                borderPen.Dispose();
            #endregion
        }

        /// <summary>
        /// 指定された座標、矩形、テキスト、位置を使用してタブページの境界を描画する
        /// </summary>
        /// <param name="graphics">グラフィックス</param>
        /// <param name="panelBorder">描画するページの境界線を含む長方形の領域</param>
        /// <param name="backColor">背景色</param>
        /// <param name="borderColor">境界線の色</param>
        /// <param name="alignment">タブページの位置</param>
        public override void DrawPanelBorder(Graphics graphics, Rectangle panelBorder, Color backColor, Color borderColor, TabAlignment alignment)
        {
            // Nothing is drawn for an empty or negative-sized panel; this also keeps the Width - 1
            // and Height - 1 below from going negative.
            if (panelBorder.Height <= 0 || panelBorder.Width <= 0)
                return;

            // GetNearestColor maps backColor to the nearest color the Graphics target can show.
            SolidBrush backBrush = new SolidBrush(graphics.GetNearestColor(backColor));
            Pen borderPen = SystemPens.WindowFrame;
            if (borderColor != Color.Empty && borderColor != Color.Transparent)
                borderPen = new Pen(borderColor);

            // Fill and outline both use Width - 1 and Height - 1 because DrawRectangle with a
            // 1-pixel pen covers one pixel past those sizes. Example: panel (0,0,100,50) is
            // outlined on x 0 and 99 and on y 0 and 49, the last pixels inside panelBorder.
            FillRectangle(graphics, backBrush, panelBorder.Left, panelBorder.Top, panelBorder.Width - 1, panelBorder.Height - 1);
            graphics.DrawRectangle(borderPen, panelBorder.Left, panelBorder.Top, panelBorder.Width - 1, panelBorder.Height - 1);

            backBrush.Dispose();
            if (borderColor != Color.Empty && borderColor != Color.Transparent)
                borderPen.Dispose();
        }

        /// <summary>
        /// displayRectangle（表示矩形領域）とタブスタイルから計算した矩形を返す
        /// </summary>
        /// <param name="displayRectangle">displayRectangle - displayRectangleを含む矩形領域</param>
        /// <param name="borderMargins">タブ境界線を含む余白</param>
        /// <param name="selectedIncreaseTabMargins">選択されたタブの増分余白</param>
        /// <param name="offset">Tabオフセット</param>
        /// <param name="alignment">タブの配置</param>
        /// <returns>表示矩形</returns>
        public override Rectangle GetClientRectangleWithDisplayRectangle(Rectangle displayRectangle, Margins borderMargins, Margins selectedIncreaseTabMargins, int offset, TabAlignment alignment)
        {
            // The rounded corners take CornerSize pixels at both ends of the tab axis, so the
            // display rectangle is narrowed there before the base calculation: Left and Width for
            // Top and Bottom, Top and Height for Left and Right. Example: Left 10, Width 200,
            // CornerSize 4 gives Left 14, Width 192. Nothing clamps the result, so a Width under 2
            // * CornerSize becomes negative.
            switch (alignment)
            {
                case TabAlignment.Top:
                case TabAlignment.Bottom:
                    displayRectangle = new Rectangle(displayRectangle.Left + this.CornerSize, displayRectangle.Top, displayRectangle.Width - this.CornerSize * 2, displayRectangle.Height);
                    break;
                case TabAlignment.Right:
                case TabAlignment.Left:
                    displayRectangle = new Rectangle(displayRectangle.Left, displayRectangle.Top + this.CornerSize, displayRectangle.Width, displayRectangle.Height - this.CornerSize * 2);
                    break;
            }
            return base.GetClientRectangleWithDisplayRectangle(displayRectangle, borderMargins, selectedIncreaseTabMargins, offset, alignment);
        }

        /// <summary>
        /// クライアント矩形とタブスタイルから計算した矩形を返す
        /// </summary>
        /// <param name="clientRectangle">clientRectangle - clientRectangleを含む矩形領域</param>
        /// <param name="borderMargins">タブ境界線を含む余白</param>
        /// <param name="selectedIncreaseTabMargins">選択されたタブの増分余白</param>
        /// <param name="offset">Tabオフセット</param>
        /// <param name="alignment">タブの配置</param>
        /// <returns>クライアント矩形</returns>
        public override Rectangle GetDisplayRectangleWithClientRectangle(Rectangle clientRectangle, Margins borderMargins, Margins selectedIncreaseTabMargins, int offset, TabAlignment alignment)
        {
            // This is the reverse order of GetClientRectangleWithDisplayRectangle: the base result
            // comes first and is then widened by CornerSize on both ends of the tab axis, undoing
            // that narrowing; Left 14, Width 192 with CornerSize 4 becomes Left 10, Width 200.
            Rectangle displayRectangle = base.GetDisplayRectangleWithClientRectangle(clientRectangle, borderMargins, selectedIncreaseTabMargins, offset, alignment);
            switch (alignment)
            {
                case TabAlignment.Top:
                case TabAlignment.Bottom:
                    displayRectangle = new Rectangle(displayRectangle.Left - this.CornerSize, displayRectangle.Top, displayRectangle.Width + this.CornerSize * 2, displayRectangle.Height);
                    break;
                case TabAlignment.Right:
                case TabAlignment.Left:
                    displayRectangle = new Rectangle(displayRectangle.Left, displayRectangle.Top - this.CornerSize, displayRectangle.Width, displayRectangle.Height + this.CornerSize * 2);
                    break;
            }
            return displayRectangle;
        }

        /// <summary>
        /// 指定された座標、矩形、テキスト、位置を使用し、タブの領域を作成します
        /// </summary>
        /// <param name="rectangle">タブの境界線を含む長方形</param>
        /// <param name="alignment">タブの位置</param>
        /// <returns>Region</returns>
        public override Region CreateTabRegion(Rectangle rectangle, TabAlignment alignment)
        {
            // The path uses the same upright local frame and mapping as DrawBorder, so the region
            // follows the drawn outline.
            GraphicsPath gp = new GraphicsPath();

            int width;
            int height;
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

            Point[] borderPoints = null;
            // Unlike DrawBorder's open outline, AddPolygon closes the shape, so the square region
            // includes the base edge.
            if (this.CornerSize < 2)
            {
                borderPoints = new Point[4];
                borderPoints[0] = new Point(0, height - 1);
                borderPoints[1] = new Point(0, 0);
                borderPoints[2] = new Point(width - 1, 0);
                borderPoints[3] = new Point(width - 1, height - 1);
                RotatePoints(ref borderPoints, rectangle, alignment);
                gp.AddPolygon(borderPoints);
            }
            else
            {
                // The rounded path is added piece by piece in outline order (side, arc, top, arc,
                // side), so each piece starts where the previous one ended. The arc quadrants for
                // points 1–2 and 3–4 are the same ones DrawBorder uses for each alignment.
                borderPoints = new Point[6];
                borderPoints[0] = new Point(0, height - 1);
                borderPoints[1] = new Point(0, this.CornerSize);
                borderPoints[2] = new Point(this.CornerSize, 0);
                borderPoints[3] = new Point(width - (this.CornerSize + 1), 0);
                borderPoints[4] = new Point(width - 1, this.CornerSize);
                borderPoints[5] = new Point(width - 1, height - 1);
                RotatePoints(ref borderPoints, rectangle, alignment);
                gp.AddLine(borderPoints[0], borderPoints[1]);
                switch (alignment)
                {
                    case TabAlignment.Top:
                        AddArc180To270(gp, borderPoints[1], borderPoints[2]);
                        break;
                    case TabAlignment.Bottom:
                        AddArc0To90(gp, borderPoints[1], borderPoints[2]);
                        break;
                    case TabAlignment.Left:
                        AddArc90To180(gp, borderPoints[1], borderPoints[2]);
                        break;
                    case TabAlignment.Right:
                        AddArc270To360(gp, borderPoints[1], borderPoints[2]);
                        break;
                }
                gp.AddLine(borderPoints[2], borderPoints[3]);
                switch (alignment)
                {
                    case TabAlignment.Top:
                        AddArc270To360(gp, borderPoints[3], borderPoints[4]);
                        break;
                    case TabAlignment.Bottom:
                        AddArc90To180(gp, borderPoints[3], borderPoints[4]);
                        break;
                    case TabAlignment.Left:
                        AddArc180To270(gp, borderPoints[3], borderPoints[4]);
                        break;
                    case TabAlignment.Right:
                        AddArc0To90(gp, borderPoints[3], borderPoints[4]);
                        break;
                }
                gp.AddLine(borderPoints[4], borderPoints[5]);
                // CloseFigure adds the base edge from point 5 back to point 0, which DrawBorder
                // leaves undrawn, so the region is a closed area.
                gp.CloseFigure();
            }
            // The path is disposed once CreateRegion has built the region from it.
            Region retVal = CreateRegion(gp);
            gp.Dispose();
            return retVal;
        }
    }
}
