using System;
using System.Windows.Forms;
using GrapeCity.Framework.Spread.InputMan.CellType.Views;
using GrapeCity.Win.Views.MVC;
using GrapeCity.Framework.Spread.InputMan.CellType;

namespace GrapeCity.Win.Views.MVC
{
    /// <summary>
    /// Represents a controller in accordance with the MVC (Model-View-Controller) pattern.
    /// </summary>
    abstract class Controller : IController
    {
        /// <summary>
        /// Base controller. Each explicit IController method forwards to a protected virtual On*
        /// handler, and subclasses override only the events they need.
        /// </summary>
        IView _view;
        GrapeCity.Framework.Spread.InputMan.CellType.Views.IElement _owner;

        #region IController Members

        public IView View
        {
            get { return _view; }
            // Assigning the same view again has no effect.
            set
            {
                if( _view != value )
                {
                    _view = value;
                }
            }
        }

        public GrapeCity.Framework.Spread.InputMan.CellType.Views.IElement Owner
        {
            get { return _owner; }
            // OnOwnerChanged runs only when a different owner is assigned, never when the same one
            // is set again.
            set
            {
                if( _owner != value )
                {
                    _owner = value;
                    OnOwnerChanged();
                }
            }
        }

        #endregion

        #region Event perform method

        /// <summary>Handles the MouseClick event of an item.</summary>
        /// <param name="module">An object implementing the <see cref="INotifyObject"/> interface.</param>
        /// <param name="e">A <see cref="MouseEventArgs"/> that contains the event data.</param>
        protected virtual void OnMouseClick( INotifyObject module, MouseEventArgs e )
        {
        }

        /// <summary>Handles the MouseDoubleClick event of an item.</summary>
        /// <param name="module">An object implementing the <see cref="INotifyObject"/> interface.</param>
        /// <param name="e">A <see cref="MouseEventArgs"/> that contains the event data.</param>
        protected virtual void OnMouseDoubleClick( INotifyObject module, MouseEventArgs e )
        {
        }

        /// <summary>Handles the MouseDown event of an item.</summary>
        /// <param name="module">An object implementing the <see cref="INotifyObject"/> interface.</param>
        /// <param name="e">A <see cref="MouseEventArgs"/> that contains the event data.</param>
        protected virtual void OnMouseDown( INotifyObject module, MouseEventArgs e )
        {
        }

        /// <summary>Handles the MouseUp event of an item.</summary>
        /// <param name="module">An object implementing the <see cref="INotifyObject"/> interface.</param>
        /// <param name="e">A <see cref="MouseEventArgs"/> that contains the event data.</param>
        protected virtual void OnMouseUp( INotifyObject module, MouseEventArgs e )
        {
        }

        /// <summary>Handles the MouseMove event of an item.</summary>
        /// <param name="module">An object implementing the <see cref="INotifyObject"/> interface.</param>
        /// <param name="e">A <see cref="MouseEventArgs"/> that contains the event data.</param>
        protected virtual void OnMouseMove( INotifyObject module, MouseEventArgs e )
        {
        }

        /// <summary>Handles the MouseWheel event of an item.</summary>
        /// <param name="module">An object implementing the <see cref="INotifyObject"/> interface.</param>
        /// <param name="e">A <see cref="MouseEventArgs"/> that contains the event data.</param>
        protected virtual void OnMouseWheel( INotifyObject module, MouseEventArgs e )
        {
        }

        /// <summary>Handles the MouseEnter event of an item.</summary>
        /// <param name="module">An object implementing the <see cref="INotifyObject"/> interface.</param>
        /// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
        protected virtual void OnMouseEnter( INotifyObject module, EventArgs e )
        {
        }

        /// <summary>Handles the MouseHover event of an item.</summary>
        /// <param name="module">An object implementing the <see cref="INotifyObject"/> interface.</param>
        /// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
        protected virtual void OnMouseHover( INotifyObject module, EventArgs e )
        {
        }

        /// <summary>Handles the MouseLeave event of an item.</summary>
        /// <param name="module">An object implementing the <see cref="INotifyObject"/> interface.</param>
        /// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
        protected virtual void OnMouseLeave( INotifyObject module, EventArgs e )
        {
        }

        /// <summary>Handles the MouseCaptureChanged event of an item.</summary>
        /// <param name="module">An object implementing the <see cref="INotifyObject"/> interface.</param>
        /// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
        protected virtual void OnMouseCaptureChanged( INotifyObject module, EventArgs e )
        {
        }

        /// <summary>Handles the KeyDown event of an item.</summary>
        /// <param name="module">An object implementing the <see cref="INotifyObject"/> interface.</param>
        /// <param name="e">A <see cref="KeyEventArgs"/> that contains the event data.</param>
        protected virtual void OnKeyDown( INotifyObject module, KeyEventArgs e )
        {
        }

        /// <summary>Handles the KeyPress event of an item.</summary>
        /// <param name="module">An object implementing the <see cref="INotifyObject"/> interface.</param>
        /// <param name="e">A <see cref="KeyPressEventArgs"/> that contains the event data.</param>
        protected virtual void OnKeyPress( INotifyObject module, KeyPressEventArgs e )
        {
        }

        /// <summary>Handles the KeyUp event of an item.</summary>
        /// <param name="module">An object implementing the <see cref="INotifyObject"/> interface.</param>
        /// <param name="e">A <see cref="KeyEventArgs"/> that contains the event data.</param>
        protected virtual void OnKeyUp( INotifyObject module, KeyEventArgs e )
        {
        }

        /// <summary>Handles the GotFocus event of an item.</summary>
        /// <param name="module">An object implementing the <see cref="INotifyObject"/> interface.</param>
        /// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
        protected virtual void OnGotFocus( INotifyObject module, EventArgs e )
        {
        }

        /// <summary>Handles the LostFocus event of an item.</summary>
        /// <param name="module">An object implementing the <see cref="INotifyObject"/> interface.</param>
        /// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
        protected virtual void OnLostFocus( INotifyObject module, EventArgs e )
        {
        }

        /// <summary>Handles the NonclientHitTest message of an item.</summary>
        /// <param name="point">The position of the mouse cursor.</param>
        protected virtual bool NonclientHitTest( System.Drawing.Point point )
        {
            return false;
        }

        /// <summary>Handles the Gesture event of an item.</summary>
        /// <param name="module">An object implementing the <see cref="INotifyObject"/> interface.</param>
        /// <param name="arguments">A <see cref="GestureEventArgs"/> that contains the event data.</param>
        protected virtual void OnGestureNotify( INotifyObject module, GestureEventArgs arguments )
        {
        }

        /// <summary>Handles the GestureBegin event of an item.</summary>
        /// <param name="module">An object implementing the <see cref="INotifyObject"/> interface.</param>
        /// <param name="arguments">A <see cref="GestureEventArgs"/> that contains the event data.</param>
        protected virtual void OnGestureBegin( INotifyObject module, GestureEventArgs arguments )
        {
        }

        /// <summary>Handles the GestureEnd event of an item.</summary>
        /// <param name="module">An object implementing the <see cref="INotifyObject"/> interface.</param>
        /// <param name="arguments">A <see cref="GestureEventArgs"/> that contains the event data.</param>
        protected virtual void OnGestureEnd( INotifyObject module, GestureEventArgs arguments )
        {
        }

        /// <summary>Handles the PanBegin event of an item.</summary>
        /// <param name="module">An object implementing the <see cref="INotifyObject"/> interface.</param>
        /// <param name="arguments">A <see cref="GestureEventArgs"/> that contains the event data.</param>
        protected virtual void OnPanBegin( INotifyObject module, GestureEventArgs arguments )
        {
        }

        /// <summary>Handles the Pan event of an item.</summary>
        /// <param name="module">An object implementing the <see cref="INotifyObject"/> interface.</param>
        /// <param name="arguments">A <see cref="GestureEventArgs"/> that contains the event data.</param>
        protected virtual void OnPan( INotifyObject module, GestureEventArgs arguments )
        {
        }

        /// <summary>Handles the PanEnd event of an item.</summary>
        /// <param name="module">An object implementing the <see cref="INotifyObject"/> interface.</param>
        /// <param name="arguments">A <see cref="GestureEventArgs"/> that contains the event data.</param>
        protected virtual void OnPanEnd( INotifyObject module, GestureEventArgs arguments )
        {
        }

        /// <summary>Handles the PressAndTap event of an item.</summary>
        /// <param name="module">An object implementing the <see cref="INotifyObject"/> interface.</param>
        /// <param name="arguments">A <see cref="GestureEventArgs"/> that contains the event data.</param>
        protected virtual void OnPressAndTap( INotifyObject module, GestureEventArgs arguments )
        {
        }

        /// <summary>Handles the RotateBegin event of an item.</summary>
        /// <param name="module">An object implementing the <see cref="INotifyObject"/> interface.</param>
        /// <param name="arguments">A <see cref="GestureEventArgs"/> that contains the event data.</param>
        protected virtual void OnRotateBegin( INotifyObject module, GestureEventArgs arguments )
        {
        }

        /// <summary>Handles the Rotate event of an item.</summary>
        /// <param name="module">An object implementing the <see cref="INotifyObject"/> interface.</param>
        /// <param name="arguments">A <see cref="GestureEventArgs"/> that contains the event data.</param>
        protected virtual void OnRotate( INotifyObject module, GestureEventArgs arguments )
        {
        }

        /// <summary>Handles the RotateEnd event of an item.</summary>
        /// <param name="module">An object implementing the <see cref="INotifyObject"/> interface.</param>
        /// <param name="arguments">A <see cref="GestureEventArgs"/> that contains the event data.</param>
        protected virtual void OnRotateEnd( INotifyObject module, GestureEventArgs arguments )
        {
        }

        /// <summary>Handles the TwoFingerTap event of an item.</summary>
        /// <param name="module">An object implementing the <see cref="INotifyObject"/> interface.</param>
        /// <param name="arguments">A <see cref="GestureEventArgs"/> that contains the event data.</param>
        protected virtual void OnTwoFingerTap( INotifyObject module, GestureEventArgs arguments )
        {
        }

        /// <summary>Handles the ZoomBegin event of an item.</summary>
        /// <param name="module">An object implementing the <see cref="INotifyObject"/> interface.</param>
        /// <param name="arguments">A <see cref="GestureEventArgs"/> that contains the event data.</param>
        protected virtual void OnZoomBegin( INotifyObject module, GestureEventArgs arguments )
        {
        }

        /// <summary>Handles the Zoom event of an item.</summary>
        /// <param name="module">An object implementing the <see cref="INotifyObject"/> interface.</param>
        /// <param name="arguments">A <see cref="GestureEventArgs"/> that contains the event data.</param>
        protected virtual void OnZoom( INotifyObject module, GestureEventArgs arguments )
        {
        }

        /// <summary>Handles the ZoomEnd event of an item.</summary>
        /// <param name="module">An object implementing the <see cref="INotifyObject"/> interface.</param>
        /// <param name="arguments">A <see cref="GestureEventArgs"/> that contains the event data.</param>
        protected virtual void OnZoomEnd( INotifyObject module, GestureEventArgs arguments )
        {
        }

        #endregion

        #region IController Members

        void IController.MouseClick( INotifyObject module, MouseEventArgs arguments )
        {
            OnMouseClick( module, arguments );
        }
        void IController.MouseDoubleClick( INotifyObject module, MouseEventArgs arguments )
        {
            OnMouseDoubleClick( module, arguments );
        }
        void IController.MouseDown( INotifyObject module, MouseEventArgs arguments )
        {
            OnMouseDown( module, arguments );
        }
        void IController.MouseUp( INotifyObject module, MouseEventArgs arguments )
        {
            OnMouseUp( module, arguments );
        }
        void IController.MouseMove( INotifyObject module, MouseEventArgs arguments )
        {
            OnMouseMove( module, arguments );
        }
        void IController.MouseWheel( INotifyObject module, MouseEventArgs arguments )
        {
            OnMouseWheel( module, arguments );
        }
        /// <summary>
        /// MouseEnter is routed to OnMouseEnter.
        /// </summary>
        void IController.MouseEnter( INotifyObject module, EventArgs arguments )
        {
            OnMouseEnter( module, arguments );
        }
        void IController.MouseHover( INotifyObject module, EventArgs arguments )
        {
            OnMouseHover( module, arguments );
        }
        void IController.MouseLeave( INotifyObject module, EventArgs arguments )
        {
            OnMouseLeave( module, arguments );
        }
        void IController.MouseCaptureChanged( INotifyObject module, EventArgs arguments )
        {
            OnMouseCaptureChanged( module, arguments );
        }
        void IController.KeyDown( INotifyObject module, KeyEventArgs arguments )
        {
            OnKeyDown( module, arguments );
        }
        void IController.KeyPress( INotifyObject module, KeyPressEventArgs arguments )
        {
            OnKeyPress( module, arguments );
        }
        void IController.KeyUp( INotifyObject module, KeyEventArgs arguments )
        {
            OnKeyUp( module, arguments );
        }
        void IController.GotFocus( INotifyObject module, EventArgs arguments )
        {
            OnGotFocus( module, arguments );
        }
        void IController.LostFocus( INotifyObject module, EventArgs arguments )
        {
            OnLostFocus( module, arguments );
        }
        /// <summary>
        /// The base handler returns false, so no point counts as nonclient unless a subclass
        /// overrides it.
        /// </summary>
        bool IController.NonclientHitTest( System.Drawing.Point point )
        {
            return NonclientHitTest( point );
        }
        /// <summary>
        /// GestureNotify is routed to OnGestureNotify.
        /// </summary>
        void IController.GestureNotify( INotifyObject module, GestureEventArgs arguments )
        {
            OnGestureNotify( module, arguments );
        }
        void IController.GestureBegin( INotifyObject module, GestureEventArgs arguments )
        {
            OnGestureBegin( module, arguments );
        }
        void IController.GestureEnd( INotifyObject module, GestureEventArgs arguments )
        {
            OnGestureEnd( module, arguments );
        }
        void IController.PanBegin( INotifyObject module, GestureEventArgs arguments )
        {
            OnPanBegin( module, arguments );
        }
        void IController.Pan( INotifyObject module, GestureEventArgs arguments )
        {
            OnPan( module, arguments );
        }
        void IController.PanEnd( INotifyObject module, GestureEventArgs arguments )
        {
            OnPanEnd( module, arguments );
        }
        void IController.PressAndTap( INotifyObject module, GestureEventArgs arguments )
        {
            OnPressAndTap( module, arguments );
        }
        void IController.RotateBegin( INotifyObject module, GestureEventArgs arguments )
        {
            OnRotateBegin( module, arguments );
        }
        void IController.Rotate( INotifyObject module, GestureEventArgs arguments )
        {
            OnRotate( module, arguments );
        }
        void IController.RotateEnd( INotifyObject module, GestureEventArgs arguments )
        {
            OnRotateEnd( module, arguments );
        }
        void IController.TwoFingerTap( INotifyObject module, GestureEventArgs arguments )
        {
            OnTwoFingerTap( module, arguments );
        }
        void IController.ZoomBegin( INotifyObject module, GestureEventArgs arguments )
        {
            OnZoomBegin( module, arguments );
        }
        void IController.Zoom( INotifyObject module, GestureEventArgs arguments )
        {
            OnZoom( module, arguments );
        }
        void IController.ZoomEnd( INotifyObject module, GestureEventArgs arguments )
        {
            OnZoomEnd( module, arguments );
        }

        #endregion

        /// <summary>Handles the OwnerChanged event of an item.</summary>
        protected virtual void OnOwnerChanged()
        {
        }

    }
}
