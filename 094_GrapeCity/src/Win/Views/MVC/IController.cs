/*
 * Controller in a model-view-controller split. It holds a View and an owning element, and receives
 * mouse, keyboard, focus and touch-gesture notifications. Each notification passes the
 * INotifyObject module it concerns along with the arguments.
 */
using System.Windows.Forms;
using GrapeCity.Framework.Spread.InputMan.CellType.Views;

namespace GrapeCity.Win.Views.MVC
{
    internal interface IController
    {
        /// <summary>
        /// Through IView, the controller reaches the Context for ScreenToView conversion and
        /// GetBorderOfModule for module bounds.
        /// </summary>
        IView View { get; set; }
        IElement Owner { get; set; }
        /// <summary>
        /// Every handler takes the affected module first, followed by the standard Windows Forms
        /// event arguments.
        /// </summary>
        void MouseClick(INotifyObject module, MouseEventArgs arguments);
        void MouseDoubleClick(INotifyObject module, MouseEventArgs arguments);
        void MouseDown(INotifyObject module, MouseEventArgs arguments);
        void MouseUp(INotifyObject module, MouseEventArgs arguments);
        void MouseMove(INotifyObject module, MouseEventArgs arguments);
        void MouseWheel(INotifyObject module, MouseEventArgs arguments);
        /// <summary>
        /// These take plain System.EventArgs, as Windows Forms does for enter, hover, leave and
        /// capture changes, so no pointer location is supplied.
        /// </summary>
        void MouseEnter(INotifyObject module, System.EventArgs arguments);
        void MouseHover(INotifyObject module, System.EventArgs arguments);
        void MouseLeave(INotifyObject module, System.EventArgs arguments);
        void MouseCaptureChanged(INotifyObject module, System.EventArgs arguments);
        void KeyDown(INotifyObject module, KeyEventArgs arguments);
        void KeyPress(INotifyObject module, KeyPressEventArgs arguments);
        void KeyUp(INotifyObject module, KeyEventArgs arguments);
        void GotFocus(INotifyObject module, System.EventArgs arguments);
        void LostFocus(INotifyObject module, System.EventArgs arguments);
        /// <summary>
        /// This is the only member that returns a value and takes no module; it answers whether a
        /// point counts as non-client area.
        /// </summary>
        bool NonclientHitTest(System.Drawing.Point point);
        /// <summary>
        /// Gesture handlers come as begin, update and end sets for pan, rotate and zoom, plus
        /// single-shot PressAndTap and TwoFingerTap, and general notify, begin and end.
        /// </summary>
        void GestureNotify(INotifyObject module, GestureEventArgs arguments);
        void GestureBegin(INotifyObject module, GestureEventArgs arguments);
        void GestureEnd(INotifyObject module, GestureEventArgs arguments);
        void PanBegin(INotifyObject module, GestureEventArgs arguments);
        void Pan(INotifyObject module, GestureEventArgs arguments);
        void PanEnd(INotifyObject module, GestureEventArgs arguments);
        void PressAndTap(INotifyObject module, GestureEventArgs arguments);
        void RotateBegin(INotifyObject module, GestureEventArgs arguments);
        void Rotate(INotifyObject module, GestureEventArgs arguments);
        void RotateEnd(INotifyObject module, GestureEventArgs arguments);
        void TwoFingerTap(INotifyObject module, GestureEventArgs arguments);
        void ZoomBegin(INotifyObject module, GestureEventArgs arguments);
        void Zoom(INotifyObject module, GestureEventArgs arguments);
        void ZoomEnd(INotifyObject module, GestureEventArgs arguments);
    }
}
