/*
 * Scroll bar fixed as vertical: the constructor hands Vertical to the base class, and Type hides
 * the base property so callers can read it but not change it.
 */
using ScrollBarType = GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.ScrollBarType;
namespace GrapeCity.Framework.Views.Controls
{
    /// <summary>
    /// 纵向滚动条
    /// </summary>
    internal class VerticalScrollBar : ScrollBar2
    {
        public VerticalScrollBar()
            : base(ScrollBarType.Vertical)
        {

        }

        /// <summary>
        /// 滚动条类型
        /// </summary>
        public new ScrollBarType Type
        {
            get
            {
                return base.Type;
            }
            // Any value assigned here is dropped.
            set
            {
            }
        }
    }
}
