/*
 * Draws a small square arrow button of scroll-bar size and reports it to accessibility clients as
 * a push button with a "Press" action. Each paint builds a fresh symbol render node from the
 * current button state and draws it into the client rectangle. The Highlighted and Active flags
 * are drawn with it, and changing either one repaints at once. While the mouse is captured and
 * moves outside the button, the Pushed bit is set.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using GrapeCity.Framework.Components;
using GrapeCity.Framework.Drawing;
using GrapeCity.Framework.Patterns;
using GrapeCity.Framework.Resources;
using GrapeCity.Framework.Save;
using GrapeCity.Framework.Scale;
using GrapeCity.Framework.Support;
using GrapeCity.Framework.Views.Controls;

namespace GrapeCity.Framework.InputMan.Net.v44._
{
    internal class ScrollArrowButton : ButtonBase2
    {
        private bool highlighted;
        private bool active;

        protected override System.Windows.Forms.AccessibleObject CreateAccessibilityInstance()
        {
            return new ScrollArrowButtonAccessibleObject(this);
        }

        public ScrollArrowButton()
        {
            // Active starts true, so a new button paints in its active look until a caller clears
            // it.
            this.active = true;
            this.bv = SymbolDirection.Down;
            this.c(ControlStyles.Selectable, false);
        }

        public override ButtonLook VisualStyle
        {
            get
            {
                return ButtonLook.b;
            }
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override bool Checked
        {
            get
            {
                return base.Checked;
            }
            set
            {
                base.Checked = value;
            }
        }

        protected override System.Drawing.Size DefaultSize
        {
            get
            {
                // Both sides use the system vertical scroll bar width, so with a 17-pixel width
                // the default is 17 by 17.
                return new Size(System.Windows.Forms.SystemInformation.VerticalScrollBarWidth, System.Windows.Forms.SystemInformation.VerticalScrollBarWidth);
            }
        }

        protected override void PaintControl(PaintContextEventArgs a)
        {
            // A new node is built on every paint, so the drawing follows state changes without
            // caching.
            SymbolRenderNode os = new SymbolRenderNode(w.a(this), gw(aq), bv);

            var rect = this.ClientRectangle;
            os.Margin = bi;
            os.DrawSymbol(a.Context.e, rect, Highlighted, Active);
        }

        protected override void OnMouseMove(System.Windows.Forms.MouseEventArgs a)
        {
            base.OnMouseMove(a);
            // Dragging outside the bounds during capture ORs in the Pushed bit; the check skips
            // this when the bit is already set.
            if (IsMouseCaptured && !ClientRectangle.Contains(a.X, a.Y) && (aq & ButtonState.Pushed) != ButtonState.Pushed)
                aq |= ButtonState.Pushed;
        }

        public bool Highlighted
        {
            get
            {
                return highlighted;
            }
            set
            {
                // The equality guard means setting the same value does not repaint; Refresh
                // repaints right away.
                if (this.highlighted != value)
                {
                  highlighted=value;
                  Refresh();
                }
            }
        }

        public bool Active
        {
            get
            {
                return active;
            }
            set
            {
                // As with Highlighted, only a real change triggers a repaint.
                if (this.active != value)
                {
                  active=value;
                  Refresh();
                }
            }
        }

        internal class ScrollArrowButtonAccessibleObject : ButtonBase.ButtonBaseAccessibleObject
        {
            public ScrollArrowButtonAccessibleObject(ScrollArrowButton owner) : base(owner)
            {
            }

            public override System.Windows.Forms.AccessibleRole Role
            {
                get
                {
                    return System.Windows.Forms.AccessibleRole.PushButton;
                }
            }

            public override string DefaultAction
            {
                // The action name is a fixed literal and is not localized.
                get { return "Press"; }
            }
        }
    }
}
