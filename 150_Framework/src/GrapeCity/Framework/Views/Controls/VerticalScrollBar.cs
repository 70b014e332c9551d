/*
 * Vertical scroll bar that fixes ScrollBarBase to the vertical type.
 */
using System;

namespace GrapeCity.Framework.Views.Controls
{
    //垂直滚动条
    internal class VerticalScrollBar : ScrollBarBase
    {
        public VerticalScrollBar()
            : base(ScrollBarType.Vertical, null)
        { }

        public ScrollBarType Type
        {
            get { return this.br; }
            // The setter ignores its value, so Type always reads base field br.
            set { }
        }

    }


}
