/*
 * Scroll bar fixed as horizontal: the constructor hands Horizontal to the base class, and Type
 * hides the base property so callers can read it but not change it.
 */
using ScrollBarType = GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.ScrollBarType;
namespace GrapeCity.Framework.Views.Controls
{
    /// <summary>
    /// 横向滚动条
    /// </summary>
    internal class HorizontalScrollBar : ScrollBar2
    {
        public HorizontalScrollBar()
            : base(ScrollBarType.Horizontal)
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
