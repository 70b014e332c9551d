/*
 * Horizontal scroll bar that fixes ScrollBarBase to the horizontal type.
 */
using System;

namespace GrapeCity.Framework.Views.Controls
{
    //水平滚动条
    internal class HorizontalScrollBar : ScrollBarBase
    {
        public HorizontalScrollBar()
            : base(ScrollBarType.Horizontal, null)
        { }

        public ScrollBarType Type
        {
            get { return this.br; }
            // The setter discards assignments, so the type stays fixed.
            set { }
        }

    }


}
