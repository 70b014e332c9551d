/*
 * A drop-down arrow button that draws itself with DropDownButtonRender, passing in the theme, its
 * current button state, arrow direction, padding and two layout flags. It cannot be selected for
 * focus. Its default size is a square the width of the system vertical scrollbar. It repaints as
 * soon as either style flag changes. While the mouse is captured and dragged outside, it keeps
 * showing as pushed.
 */
using System;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders;
using AccessibleObject = System.Windows.Forms.AccessibleObject;
using AccessibleRole = System.Windows.Forms.AccessibleRole;
using PaintEventArgs = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.PaintEventArgs;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls
{
    /// <summary>
    ///  实现下拉按钮。
    /// </summary>
	internal class DropDownButton : SymbolButton
    {
        /// <summary>
        /// Backing field for UseVistaVisualStyle; false until set.
        /// </summary>
        private bool _useVistaVisualStyle;

        protected override AccessibleObject CreateAccessibleInstance()
        {
            return new DropDownButtonAccessibleObject(this);
        }

        /// <summary>
        ///  创建一个新的下拉按钮。
        /// </summary>
        public DropDownButton()
        {
            SymbolDirection = SymbolDirection.Down;
            // Turning off Selectable keeps the button out of focus selection.
            SetStyle(ControlStyles.Selectable, false);
        }

        /// <summary>
        ///  获取按钮的符号，按钮将绘制该符号。
        /// </summary>
        public override Symbols Symbol
        {
            // The symbol is always Arrow; only its direction, Down from the constructor, varies.
            get { return Symbols.Arrow; }
        }

        /// <summary>
        /// Hidden from the designer and IntelliSense; only forwards to the base property.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override bool UseContentOffset
        {
            get { return base.UseContentOffset; }
            set { base.UseContentOffset = value; }
        }

        protected override Size DefaultSize
        {
            get
            {
                // With a 17-pixel scrollbar width, the default size is 17x17.
                return new Size(SystemInformation.VerticalScrollBarWidth, SystemInformation.VerticalScrollBarWidth);
            }
        }

        protected override void OnPaintControl(PaintEventArgs e)
        {
            // A fresh renderer is built on each paint, so theme and state changes show on the next
            // paint.
            DropDownButtonRender d = new DropDownButtonRender(UITheme.CreateTheme(this), ConvertToComponentState(ButtonState), SymbolDirection);
            Rectangle r = this.ClientRectangle;
            d.Padding = this.Padding;
            d.Draw(e.Context.GdiplusGraphics, r, UseVistaVisualStyle, RightAlignLayout);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            // Pushed is added only when the mouse is captured, the pointer is outside the client
            // area, and the button is not already pushed.
            if (Capture & !ClientRectangle.Contains(e.X, e.Y) && ((this.ButtonState & ButtonState.Pushed) != ButtonState.Pushed))
            {
                this.ButtonState = this.ButtonState | ButtonState.Pushed;
            }
        }

        /// <summary>
        ///  获取或设置一个值, 它指示按钮是否使用 Windows Vista 视觉样式.
        /// </summary>
        public bool UseVistaVisualStyle
        {
            get { return _useVistaVisualStyle; }
            set
            {
                // Refresh only on a real change, which avoids redundant repaints.
                if (_useVistaVisualStyle != value)
                {
                    _useVistaVisualStyle = value;
                    Refresh();
                }
            }
        }

        /// <summary>
        /// Defaults to true, so the layout is right-aligned unless cleared.
        /// </summary>
        private bool _rightAlignLayout = true;
        /// <summary>
        ///  获取或设置下拉按钮是否右对齐布局。
        /// </summary>
        public bool RightAlignLayout
        {
            get { return _rightAlignLayout; }
            set
            {
                if (_rightAlignLayout != value)
                {
                    _rightAlignLayout = value;
                    Refresh();
                }
            }
        }

        internal class DropDownButtonAccessibleObject : ButtonBaseAccessibleObject
        {
            public DropDownButtonAccessibleObject(DropDownButton owner)
                : base(owner)
            {
            }

            public override AccessibleRole Role
            {
                get
                {
                    return AccessibleRole.PushButton;
                }
            }

            public override string DefaultAction
            {
                // The default action is a fixed string.
                get { return "Press"; }
            }
        }
    }
}
