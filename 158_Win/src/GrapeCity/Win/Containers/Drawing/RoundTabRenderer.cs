/*
 * Draws a tab and its page panel with a two-pixel bevel in four shades derived from the back
 * color, and shapes the tab's two far corners by CornerSize pixels. DrawBorder builds an outer
 * outline and an inner outline in an upright local frame, maps them with RotatePoints and passes
 * them, with pens chosen per alignment, to DrawStripBorderCore. The tab's state and position
 * decide whether the side lines stop one pixel short of the base. CreateTabRegion builds the
 * matching closed outline as a region, and the two rectangle methods adjust by CornerSize around
 * the base calculation.
 */
using GrapeCity.Win.Common;
using GrapeCity.Win.Common.Drawing;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace GrapeCity.Win.Containers.Drawing
{
    /// <summary>
    /// 角が丸いスタイルのタブを描画します。
    /// </summary>
    public class RoundTabRenderer : TabRenderer
    {
        /// <summary>
        /// selectedTabが選択された時の増減サイズを設定します。
        /// </summary>        
        public static Margins SelectedTabIncreaseMargins = new Margins(2, 2, 2, 2);

        /// <summary>
        /// 角の丸いスタイルのTabPageRendererを初期化する。
        /// </summary>
        /// <param name="element">TabElement</param>
        /// <param name="gradientElement">GradientElement</param>
        /// <param name="patternElement">PatternElement</param>
        /// <param name="cornerSize">角の大きさのピクセルサイズ</param>
        public RoundTabRenderer(TabElement element, GradientElement gradientElement, PatternElement patternElement, int cornerSize) : base(element, gradientElement, patternElement) => this.cornerSize = cornerSize;

        /// <summary>
        /// Pixel size of each shaped corner, set by the constructor. DrawBorder draws square
        /// corners when it is below 2, CreateTabRegion only when it is below 1, so a value of 1
        /// gives a square border but a region built with arcs of size 1.
        /// </summary>
        private int cornerSize;

        /// <summary>
        /// 角の大きさのピクセルサイズを取得
        /// </summary>
        private int CornerSize => this.cornerSize;

        /// <summary>
        /// 角の丸いスタイルで、指定された座標、矩形、テキスト、クライアント矩形、表示半径、位置、および状態をサポートするタブを描画する
        /// </summary>
        /// <param name="graphics">グラフィックス</param>
        /// <param name="rectangle">タブの境界線を含む矩形領域</param>
        /// <param name="alignment">タブの位置</param>
        /// <param name="backColor">背景色</param>
        /// <param name="foreColor">前景色</param>
        /// <param name="isRightToLeft">右から左へのテキストの向きの有無を指定する値</param>
        public override void DrawBorder(Graphics graphics, Rectangle rectangle, TabAlignment alignment, Color backColor, Color foreColor, bool isRightToLeft)
        {
            // leftOpen is set for a Selected or Focused tab; together with topOpen and bottomOpen
            // it decides how far the side lines reach toward the base.
            bool leftOpen = false;
            if (this.Element.State == TabState.Selected || this.Element.State == TabState.Focused)
                leftOpen = true;

            // Position First sets topOpen, Last sets bottomOpen and Single sets both; any other
            // position leaves both false.
            bool topOpen = false;
            bool bottomOpen = false;
            switch (this.Element.Position)
            {
                case TabPosition.First:
                    topOpen = true;
                    break;
                case TabPosition.Last:
                    bottomOpen = true;
                    break;
                case TabPosition.Single:
                    topOpen = true;
                    bottomOpen = true;
                    break;
            }

            #region border color
            // These are four shades of backColor. ControlPaint.Dark and ControlPaint.Light with 1f
            // give the strongest shade and with 0f the milder one, so the pens run darkest, dark,
            // light, lightest. Each color is passed through GetNearestColor for the device.
            Pen darkestPen = new Pen(graphics.GetNearestColor(ControlPaint.Dark(backColor, 1f)));
            Pen darkPen = new Pen(graphics.GetNearestColor(ControlPaint.Dark(backColor, 0f)));
            Pen lightPen = new Pen(graphics.GetNearestColor(ControlPaint.Light(backColor, 0f)));
            Pen lightestPen = new Pen(graphics.GetNearestColor(ControlPaint.Light(backColor, 1f)));
            #endregion

            #region Draw Tab border
            int width;
            int height;

            // Width and height are swapped for Left and Right so the points below are laid out
            // upright, and RotatePoints maps them for the actual alignment.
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
            // With CornerSize below 2 the bevel is square: points 0–3 trace the outer three sides
            // and points 4–7 the inner three sides one pixel in. The left end stops at height - 2
            // when leftOpen is set and topOpen is not, and the right end does the same with
            // bottomOpen. Example: with height 20, a selected middle tab ends both sides at y 18,
            // while a selected First tab keeps the left end at 19 and stops the right end at 18.
            if (this.CornerSize < 2)
            {
                // Side
                borderPoints = new Point[8];
                borderPoints[0] = new Point(0, leftOpen && !topOpen ? height - 2 : height - 1);
                borderPoints[1] = new Point(0, 0);
                borderPoints[2] = new Point(width - 1, 0);
                borderPoints[3] = new Point(width - 1, leftOpen && !bottomOpen ? height - 2 : height - 1);
                // Light
                borderPoints[4] = new Point(1, leftOpen && !topOpen ? height - 2 : height - 1);
                borderPoints[5] = new Point(1, 1);
                borderPoints[6] = new Point(width - 2, 1);
                borderPoints[7] = new Point(width - 2, leftOpen && !bottomOpen ? height - 2 : height - 1);

                RotatePoints(ref borderPoints, rectangle, alignment);
                // DrawStripBorderCore gets the mapped points and six pens. The order of shades
                // changes with alignment because the mapping puts each part of the outline on a
                // different side of the rectangle.
                switch (alignment)
                {
                    case TabAlignment.Top:
                        DrawStripBorderCore(graphics, borderPoints, lightestPen, lightestPen, darkestPen, lightPen, lightPen, darkPen);
                        break;
                    case TabAlignment.Bottom:
                        DrawStripBorderCore(graphics, borderPoints, darkestPen, darkestPen, lightestPen, darkPen, darkPen, lightPen);
                        break;
                    case TabAlignment.Left:
                        DrawStripBorderCore(graphics, borderPoints, darkestPen, lightestPen, lightestPen, darkPen, lightPen, lightPen);
                        break;
                    case TabAlignment.Right:
                        DrawStripBorderCore(graphics, borderPoints, lightestPen, darkestPen, darkestPen, lightPen, darkPen, darkPen);
                        break;
                }
            }
            else
            {
                // Points 0–5 trace the outer outline with shaped corners and points 6–11 the inner
                // outline one pixel in, with the same base-end rule as the square case. Example:
                // width 60, height 20, CornerSize 4, selected middle tab: outer (0,18), (0,4),
                // (4,0), (55,0), (59,4), (59,18) and inner (1,18), (1,4), (4,1), (55,1), (58,4),
                // (58,18).
                borderPoints = new Point[12];
                // Side
                borderPoints[0] = new Point(0, leftOpen && !topOpen ? height - 2 : height - 1);
                borderPoints[1] = new Point(0, this.CornerSize);
                borderPoints[2] = new Point(this.CornerSize, 0);
                borderPoints[3] = new Point(width - (this.CornerSize + 1), 0);
                borderPoints[4] = new Point(width - 1, this.CornerSize);
                borderPoints[5] = new Point(width - 1, leftOpen && !bottomOpen ? height - 2 : height - 1);
                // Light
                borderPoints[6] = new Point(1, leftOpen && !topOpen ? height - 2 : height - 1);
                borderPoints[7] = new Point(1, this.CornerSize);
                borderPoints[8] = new Point(this.CornerSize, 1);
                borderPoints[9] = new Point(width - (this.CornerSize + 1), 1);
                borderPoints[10] = new Point(width - 2, this.CornerSize);
                borderPoints[11] = new Point(width - 2, leftOpen && !bottomOpen ? height - 2 : height - 1);

                RotatePoints(ref borderPoints, rectangle, alignment);
                // Ten pens and the alignment go to this DrawStripBorderCore overload; as in the
                // square case, the order of shades changes with alignment.
                switch (alignment)
                {
                    case TabAlignment.Top:
                        DrawStripBorderCore(graphics, borderPoints, lightestPen, lightestPen, lightestPen, darkestPen, darkestPen, lightPen, lightPen, lightPen, darkPen, darkPen, alignment);
                        break;
                    case TabAlignment.Bottom:
                        DrawStripBorderCore(graphics, borderPoints, darkestPen, darkestPen, darkestPen, lightestPen, lightestPen, darkPen, darkPen, darkPen, lightPen, lightPen, alignment);
                        break;
                    case TabAlignment.Left:
                        DrawStripBorderCore(graphics, borderPoints, darkestPen, darkPen, lightestPen, lightestPen, lightestPen, darkPen, darkestPen, lightPen, lightPen, lightPen, alignment);
                        break;
                    case TabAlignment.Right:
                        DrawStripBorderCore(graphics, borderPoints, lightestPen, lightestPen, darkestPen, darkestPen, darkestPen, lightPen, lightPen, darkPen, darkPen, darkPen, alignment);
                        break;
                }
            }
            #endregion

            // All four pens were created in this method, so all four are disposed here.
            darkestPen.Dispose();
            darkPen.Dispose();
            lightPen.Dispose();
            lightestPen.Dispose();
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
            // Nothing is drawn for an empty or negative-sized panel.
            if (panelBorder.Height <= 0 || panelBorder.Width <= 0)
                return;

            SolidBrush backBrush = new SolidBrush(graphics.GetNearestColor(backColor));

            // The whole panelBorder is filled first, so the bevel lines drawn afterward sit on top
            // of the back color.
            FillRectangle(graphics, backBrush, panelBorder);

            backBrush.Dispose();

            #region border color
            Pen darkestPen = new Pen(graphics.GetNearestColor(ControlPaint.Dark(backColor, 1f)));
            Pen darkPen = new Pen(graphics.GetNearestColor(ControlPaint.Dark(backColor, 0f)));
            Pen lightPen = new Pen(graphics.GetNearestColor(ControlPaint.Light(backColor, 0f)));
            Pen lightestPen = new Pen(graphics.GetNearestColor(ControlPaint.Light(backColor, 1f)));
            #endregion

            // This is the inner ring, one pixel in from the edge: light on the top and left, dark
            // on the bottom and right. The dark lines are drawn after the light ones, so the
            // shared corner pixels at the bottom left and top right take the dark shade.
            DrawLine(graphics, lightPen, panelBorder.Left + 1, panelBorder.Top + 1, panelBorder.Right - 2, panelBorder.Top + 1);
            DrawLine(graphics, lightPen, panelBorder.Left + 1, panelBorder.Top + 1, panelBorder.Left + 1, panelBorder.Bottom - 2);
            DrawLine(graphics, darkPen, panelBorder.Left + 1, panelBorder.Bottom - 2, panelBorder.Right - 2, panelBorder.Bottom - 2);
            DrawLine(graphics, darkPen, panelBorder.Right - 2, panelBorder.Top + 1, panelBorder.Right - 2, panelBorder.Bottom - 2);

            // This is the outer ring on the edge pixels: lightest on the top and left, darkest on
            // the bottom and right, with the same corner order. Example: panelBorder (0,0,100,50)
            // puts the outer ring on x 0 and 99 and y 0 and 49, and the inner ring on x 1 and 98
            // and y 1 and 48.
            DrawLine(graphics, lightestPen, panelBorder.Left, panelBorder.Top, panelBorder.Right - 1, panelBorder.Top);
            DrawLine(graphics, lightestPen, panelBorder.Left, panelBorder.Top, panelBorder.Left, panelBorder.Bottom - 1);
            DrawLine(graphics, darkestPen, panelBorder.Left, panelBorder.Bottom - 1, panelBorder.Right - 1, panelBorder.Bottom - 1);
            DrawLine(graphics, darkestPen, panelBorder.Right - 1, panelBorder.Top, panelBorder.Right - 1, panelBorder.Bottom - 1);

            darkestPen.Dispose();
            darkPen.Dispose();
            lightPen.Dispose();
            lightestPen.Dispose();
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
            // The shaped corners take CornerSize pixels at both ends of the tab axis, so the
            // rectangle is narrowed there before the base calculation: Left and Width for Top and
            // Bottom, Top and Height for Left and Right. Example: a Left tab with Top 0, Height
            // 300 and CornerSize 5 gives Top 5, Height 290. Nothing clamps a negative result.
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
            // This is the reverse of the method above: the base result comes first and is then
            // widened by CornerSize on both ends. For a Left or Right tab, Top 5, Height 290 with
            // CornerSize 5 returns to Top 0, Height 300.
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
            // covers the outer outline.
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
            // The square region is used only when CornerSize is below 1; AddPolygon closes it, so
            // the region includes the base edge.
            if (this.CornerSize < 1)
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
                // The six points match DrawBorder's outer outline, except that both sides always
                // reach height - 1, so the region ignores the state and position rules. The pieces
                // are added in outline order (side, arc, top, arc, side), with arc quadrants
                // chosen for each alignment for points 1–2 and 3–4.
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
                // CloseFigure joins point 5 back to point 0 along the base, which closes the area.
                gp.CloseFigure();
            }
            // gp is disposed after CreateRegion has built the region from it.
            Region retVal = CreateRegion(gp);
            gp.Dispose();
            return retVal;
        }
    }
}
