/*
 * Measures a table caption by laying out its inline content, then sizing the flow to the width
 * left after its horizontal border, margin and padding are taken out.
 */
#region usings
using System.Drawing;
using GrapeCity.QuaveRen.FormattedText.SharpVectors.Dom.Css;

#endregion

namespace GrapeCity.QuaveRen.FormattedText.Layout.Boxes.Tables
{
    /// <summary>
    /// Defines a table caption box.
    /// </summary>
    internal class TableCaptionBox : TableCellBox 
    {
        public TableCaptionBox(CssXmlElement element, IContainer container, CreateBoxContext context)
            : base(element, container, context)
        {
        }

        protected override SizeF OnMeasure(SizeF maxSize)
        {
            // Content width excludes both sides' border, margin and padding; for example, 200
            // minus (1+1 border, 5+5 margin, 4+4 padding) gives 180.
            float width = maxSize.Width - (
                BoxInfo.BorderWidths[(int) BoxSide.Left] +
                BoxInfo.BorderWidths[(int) BoxSide.Right] +
                BoxInfo.MarginWidths[(int) BoxSide.Left] +
                BoxInfo.MarginWidths[(int) BoxSide.Right] +
                BoxInfo.PaddingWidths[(int) BoxSide.Left] +
                BoxInfo.PaddingWidths[(int) BoxSide.Right]);
            Flow.MaxSize = maxSize;
            LayoutManager.LayoutInline(this);
            return Flow.CalcSize(width, -1);
        }
    }
}
