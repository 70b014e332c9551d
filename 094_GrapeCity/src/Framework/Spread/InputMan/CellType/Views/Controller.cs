/*
 * Turns element messages into calls on overridable input handlers. Process wraps a message, its
 * arguments and context in a DispatchingElementMessage and gives it to the message's default
 * translator, with this controller as the target. Each IInputable method then forwards to a
 * protected virtual On method whose base body is empty, so a subclass overrides only the events it
 * needs. Key events are dropped when their arguments are already marked Handled; mouse, focus and
 * gesture events are passed on with no such check.
 */
using System;
using System.Windows.Forms;

using GrapeCity.Framework.Spread.InputMan.CellType.Views.Windows;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Views {
	internal class Controller : Element, IElementMessageProcessor, IInputable {
		/// <summary>
		/// The controller passes itself as the target, so the translator can reach it through its
		/// IInputable members.
		/// </summary>
		void IElementMessageProcessor.Process(ElementMessage message, object arguments, ElementMessageContext context) {
			message.DefaultTranslator.Translate(new DispatchingElementMessage(message, arguments, context), this);
		}
		/// <summary>
		/// Not part of IInputable, so code in this assembly calls it directly rather than through
		/// the translator.
		/// </summary>
		internal void ContextMenuPopup(ContextMenuPopupEventArgs arguments, ElementMessageContext context) {
			this.OnContextMenuPopup(arguments, context);
		}
		#region IInputable 成员

        /// <summary>
        /// Explicit interface members keep these entry points off the class's own surface: only a
        /// caller holding an IInputable reference reaches them, and subclasses change behaviour
        /// through the On overrides instead.
        /// </summary>
        void IInputable.MouseClick(MouseEventArgs arguments, ElementMessageContext context) {
            this.OnMouseClick(arguments, context);
		}
        void IInputable.MouseDoubleClick(MouseEventArgs arguments, ElementMessageContext context) {
            this.OnMouseDoubleClick(arguments, context);
        }
        void IInputable.MouseDown(MouseEventArgs arguments, ElementMessageContext context) {
            this.OnMouseDown(arguments, context);
        }
        void IInputable.MouseUp(MouseEventArgs arguments, ElementMessageContext context) {
            this.OnMouseUp(arguments, context);
        }
        void IInputable.MouseMove(MouseEventArgs arguments, ElementMessageContext context) {
            this.OnMouseMove(arguments, context);
        }
        void IInputable.MouseWheel(MouseEventArgs arguments, ElementMessageContext context) {
            this.OnMouseWheel(arguments, context);
        }
        void IInputable.MouseEnter(EventArgs arguments, ElementMessageContext context) {
            this.OnMouseEnter(arguments, context);
        }
        void IInputable.MouseHover(EventArgs arguments, ElementMessageContext context) {
            this.OnMouseHover(arguments, context);
        }
        void IInputable.MouseLeave(EventArgs arguments, ElementMessageContext context) {
            this.OnMouseLeave(arguments, context);
        }
        void IInputable.MouseCaptureChanged(EventArgs arguments, ElementMessageContext context) {
            this.OnMouseCaptureChanged(arguments, context);
        }

        /// <summary>
        /// A key already marked Handled stops here, so an earlier handler that set Handled = true
        /// keeps OnKeyDown from running at all.
        /// </summary>
        void IInputable.KeyDown(System.Windows.Forms.KeyEventArgs arguments, ElementMessageContext context) {
            if (arguments.Handled) {
                return;
            }

            this.OnKeyDown(arguments, context);
                
        }
        /// <summary>
        /// Same rule as KeyDown: a KeyPress already marked Handled never reaches OnKeyPress.
        /// </summary>
        void IInputable.KeyPress(KeyPressEventArgs arguments, ElementMessageContext context) {
            if (arguments.Handled) {
                return;
            }
            this.OnKeyPress(arguments, context);
        }
        /// <summary>
        /// Checked separately from KeyDown, so a KeyUp still arrives when only its KeyDown was
        /// marked Handled.
        /// </summary>
        void IInputable.KeyUp(System.Windows.Forms.KeyEventArgs arguments, ElementMessageContext context) {
            if (arguments.Handled) {
                return;
            }
            this.OnKeyUp(arguments, context);
        }

        /// <summary>
        /// Focus changes carry no Handled flag and are always forwarded.
        /// </summary>
        void IInputable.GotFocus(EventArgs arguments, ElementMessageContext context) {
            this.OnGotFocus(arguments, context);
        }
        void IInputable.LostFocus(EventArgs arguments, ElementMessageContext context) {
            this.OnLostFocus(arguments, context);
        }

        /// <summary>
        /// Each gesture phase arrives as its own call, for example PanBegin, then Pan, then PanEnd;
        /// any state that must span a gesture has to be kept by the subclass.
        /// </summary>
        void IInputable.GestureNotify(GestureEventArgs arguments, ElementMessageContext context) {
            this.OnGestureNotify(arguments, context);
        }
        void IInputable.GestureBegin(GestureEventArgs arguments, ElementMessageContext context) {
            this.OnGestureBegin(arguments, context);
        }
        void IInputable.GestureEnd(GestureEventArgs arguments, ElementMessageContext context) {
            this.OnGestureEnd(arguments, context);
        }
        void IInputable.PanBegin(GestureEventArgs arguments, ElementMessageContext context) {
            this.OnPanBegin(arguments, context);
        }
        void IInputable.Pan(GestureEventArgs arguments, ElementMessageContext context) {
            this.OnPan(arguments, context);
        }
        void IInputable.PanEnd(GestureEventArgs arguments, ElementMessageContext context) {
            this.OnPanEnd(arguments, context);
        }
        void IInputable.PressAndTap(GestureEventArgs arguments, ElementMessageContext context) {
            this.OnPressAndTap(arguments, context);
        }
        void IInputable.RotateBegin(GestureEventArgs arguments, ElementMessageContext context) {
            this.OnRotateBegin(arguments, context);
        }
        void IInputable.Rotate(GestureEventArgs arguments, ElementMessageContext context) {
            this.OnRotate(arguments, context);
        }
        void IInputable.RotateEnd(GestureEventArgs arguments, ElementMessageContext context) {
            this.OnRotateEnd(arguments, context);
        }
        void IInputable.TwoFingerTap(GestureEventArgs arguments, ElementMessageContext context) {
            this.OnTwoFingerTap(arguments, context);
        }
        void IInputable.ZoomBegin(GestureEventArgs arguments, ElementMessageContext context) {
            this.OnZoomBegin(arguments, context);
        }
        void IInputable.Zoom(GestureEventArgs arguments, ElementMessageContext context) {
            this.OnZoom(arguments, context);
        }
        void IInputable.ZoomEnd(GestureEventArgs arguments, ElementMessageContext context) {
            this.OnZoomEnd(arguments, context);
        }

        #endregion

		/// <summary>
		/// Every default handler is empty, so a controller that overrides nothing ignores all
		/// input.
		/// </summary>
		protected virtual void OnContextMenuPopup(ContextMenuPopupEventArgs e, ElementMessageContext context) { }
		protected virtual void OnMouseClick(MouseEventArgs e, ElementMessageContext context) { }
        protected virtual void OnMouseDoubleClick(MouseEventArgs e, ElementMessageContext context) { }
        protected virtual void OnMouseDown(MouseEventArgs e, ElementMessageContext context) { }
        protected virtual void OnMouseUp(MouseEventArgs e, ElementMessageContext context) { }
        protected virtual void OnMouseMove(MouseEventArgs e, ElementMessageContext context) { }
        protected virtual void OnMouseWheel(MouseEventArgs e, ElementMessageContext context) { }
        protected virtual void OnMouseEnter(EventArgs e, ElementMessageContext context) { }
        protected virtual void OnMouseHover(EventArgs e, ElementMessageContext context) { }
        protected virtual void OnMouseLeave(EventArgs e, ElementMessageContext context) { }
        protected virtual void OnMouseCaptureChanged(EventArgs e, ElementMessageContext context) { }

        /// <summary>
        /// Runs only for keys not yet Handled. Setting e.Handled here marks the shared arguments
        /// object, so a later call through the matching IInputable method with that same object
        /// returns early.
        /// </summary>
        protected virtual void OnKeyDown(System.Windows.Forms.KeyEventArgs e, ElementMessageContext context) { }
        protected virtual void OnKeyPress(KeyPressEventArgs e, ElementMessageContext context) { }
        protected virtual void OnKeyUp(System.Windows.Forms.KeyEventArgs e, ElementMessageContext context) { }

        protected virtual void OnGotFocus(EventArgs e, ElementMessageContext context) { }
        protected virtual void OnLostFocus(EventArgs e, ElementMessageContext context) { }

        /// <summary>
        /// Gesture handlers have no Handled check in front of them; an override is called for every
        /// gesture event routed to this controller.
        /// </summary>
        protected virtual void OnGestureNotify(GestureEventArgs e, ElementMessageContext context) { }
        protected virtual void OnGestureBegin(GestureEventArgs e, ElementMessageContext context) { }
        protected virtual void OnGestureEnd(GestureEventArgs e, ElementMessageContext context) { }
        protected virtual void OnPanBegin(GestureEventArgs e, ElementMessageContext context) { }
        protected virtual void OnPan(GestureEventArgs e, ElementMessageContext context) { }
        protected virtual void OnPanEnd(GestureEventArgs e, ElementMessageContext context) { }
        protected virtual void OnPressAndTap(GestureEventArgs e, ElementMessageContext context) { }
        protected virtual void OnRotateBegin(GestureEventArgs e, ElementMessageContext context) { }
        protected virtual void OnRotate(GestureEventArgs e, ElementMessageContext context) { }
        protected virtual void OnRotateEnd(GestureEventArgs e, ElementMessageContext context) { }
        protected virtual void OnTwoFingerTap(GestureEventArgs e, ElementMessageContext context) { }
        protected virtual void OnZoomBegin(GestureEventArgs e, ElementMessageContext context) { }
        protected virtual void OnZoom(GestureEventArgs e, ElementMessageContext context) { }
        protected virtual void OnZoomEnd(GestureEventArgs e, ElementMessageContext context) { }
	}
}
