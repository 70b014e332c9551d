using System;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Themes;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls
{
    /// <summary>
    /// Corner piece between the two scrollbars. Selectable is turned off so clicking it never moves
    /// focus away from the cell editor.
    /// </summary>
    internal class ScrollBarGripper : Control, IAwareGestureStatus
    {
        public ScrollBarGripper()
        {
            SetStyle(ControlStyles.Selectable, false);
            BackColor = SystemColors.Control;
        }

        /// <summary>
        /// Retrieves the backcolor that is actually utilized while UI theme is Office2007-based.
        /// </summary>
        protected override Color GetRenderedBackColor()
        {
            // Only an Office2007-based theme supplies a corner colour; any other theme falls back
            // to the base colour.
            if (this.UITheme.CreateTheme(this) is Office2007Theme uiTheme)
            {
                return uiTheme.Skin.ScrollbarCornerBackground;
            }
            return base.GetRenderedBackColor();
        }

        #region Implementation of IAwareGestureStatus

        /// <summary>
        /// Always true, because press-and-hold scrolling on the arrow buttons is handled by the
        /// parent scrollbar, not by the gripper.
        /// </summary>
        bool IAwareGestureStatus.ShouldDisablePressAndHoldBehaviorAt(Point p)
        {
            // If the gripper became visible, since currently the feature "Scrolling through long pressing the arrow-buttons"
            //   is implemented based on its parent control (that is, ScrollBarEx). So here, always return 'true'.
            return true;
        }

        #endregion
    }

    internal class ValueChangingEventArgs : EventArgs
    {
        /// <summary>
        /// Handlers set this to true to stop the change to Value.
        /// </summary>
        public bool Cancel;
        public readonly int Value;
        public ValueChangingEventArgs(bool cancel, int value)
        {
            Cancel = cancel;
            Value = value;
        }
    }

    internal class HorizontalScrollBar : ScrollBar
    {
        public HorizontalScrollBar() : base(ScrollBarType.Horizontal)
        {
        }

        /// <summary>
        /// The setter ignores every value, so this bar always stays horizontal.
        /// </summary>
        public new ScrollBarType Type { get => base.Type; set { } }

    }

    internal class VerticalScrollBar : ScrollBar
    {
        public VerticalScrollBar() : base(ScrollBarType.Vertical)
        {
        }

        /// <summary>
        /// The setter ignores every value, so this bar always stays vertical.
        /// </summary>
        public new ScrollBarType Type { get => base.Type; set { } }

    }

}
