/*
 * Measures a table cell's content by laying out its inline children in flow, then sizing them
 * within the width left after horizontal borders, margins and paddings.
 */
using GrapeCity.QuaveRen.FormattedText;
using GrapeCity.QuaveRen.FormattedText.Layout.Boxes;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    internal class TableBox2 : TableCellBox
    {
        public TableBox2(StyledElement element, ContainerBox container, RenderContext2 context) : 
			base
        (element, container, context)
        {
        }

        protected override System.Drawing.SizeF MeasureContent(System.Drawing.SizeF maxSize)
        {
            // Subtracts both sides' border, margin and padding; for example, 200 with 1+1, 2+2 and
            // 3+3 leaves 188.
            float maxWidth = maxSize.Width -
                                (
                                this.Edges.BorderWidths[(int)BoxSide.Left] +
                                this.Edges.BorderWidths[(int)BoxSide.Right] +
                                this.Edges.Margins[(int)BoxSide.Left] +
                                this.Edges.Margins[(int)BoxSide.Right] +
                                this.Edges.Paddings[(int)BoxSide.Left] +
                                this.Edges.Paddings[(int)BoxSide.Right]
                                );

            this.LayoutManager.MaxSize = maxSize;
            // Inline layout must run before CalcSize, which sizes the laid-out content.
            FlowLayout.LayoutInline(this);
            return this.LayoutManager.CalcSize(maxWidth, -1f);
        }
    }
}
