using System.Drawing;
using GrapeCity.SpreadBuilder;
using GrapeCity.QuaveRen;


namespace GrapeCity.QuaveRen.Export.Excel.Internal
{
    /// <summary>
    /// Border Item
    /// </summary>
    internal class BorderOverlayElement : LayoutItem
    {
        /// <summary>
        /// Overlay item that carries a control's border onto the cells it covers. originalBounds is
        /// not kept; only the border is stored for RenderStyle.
        /// </summary>
        public BorderOverlayElement(RectangleF bounds, RenderContext styleContext, RectangleF originalBounds, Border originalBorder) : base(bounds, styleContext)
        {
            this.border = originalBorder;
        }

        /// <summary>
        /// Intentionally empty: this item writes no cell content, so it can overlap other items
        /// without overwriting their values.
        /// </summary>
        public override void Render(DDSheet sheet, int xlStartRow, int xlStartCol, int xlEndRow, int xlEndCol, bool useCellMerging)
        {
        }

        /// <summary>
        /// Set the border style
        /// </summary>
        public override void RenderStyle(ExcelCell cell)
        {
            // A cell with no border gets its own Border object, which the side-by-side
            // copies below then fill in.
            if (cell.Border == null)
                cell.Border = new Border();

            // Set the borders which are declared in the control
            var border = cell.Border;
            // Only sides with a visible style replace the cell's style and colour; a None side
            // keeps whatever another item already set.
            if (this.Border.TopStyle != BorderLineStyle.None)
            {
                border.TopStyle = this.Border.TopStyle;
                border.TopColor = this.Border.TopColor;
            }
            if (this.Border.LeftStyle != BorderLineStyle.None)
            {
                border.LeftStyle = this.Border.LeftStyle;
                border.LeftColor = this.Border.LeftColor;
            }
            if (this.Border.RightStyle != BorderLineStyle.None)
            {
                border.RightStyle = this.Border.RightStyle;
                border.RightColor = this.Border.RightColor;
            }
            if (this.Border.BottomStyle != BorderLineStyle.None)
            {
                border.BottomStyle = this.Border.BottomStyle;
                border.BottomColor = this.Border.BottomColor;
            }
        }
        /// <summary>
        /// IsTextRecord
        /// </summary>
        public override bool IsTextRecord
        {
            get
            {
                return false;
            }
        }
        /// <summary>
        /// IsBackColor
        /// </summary>
        public override bool IsBackColor
        {
            get
            {
                return false;
            }
        }
        /// <summary>
        /// IsOverlapPermitted
        /// </summary>
        public override bool IsOverlapPermitted
        {
            get { return true; }
        }
    }
}
