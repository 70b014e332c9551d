/*
 * Subclasses an existing window handle through NativeWindow and records the Control that owns it.
 * Attach validates the handle with IsWindow, drops any earlier handle and then assigns the new
 * one. WndProc releases the handle itself after WM_NCDESTROY, so the wrapper never outlives its
 * window.
 */
using System;
using System.Windows.Forms;

using GrapeCity.Framework.Spread.InputMan.CellType.Platform;
using Control = GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.Control;

namespace GrapeCity.Win.Views
{
    internal class NativeWindowHost : NativeWindow
    {
        public bool ParentNotify {
            get {
                return this._parentNotify;
            }
            set {
                this._parentNotify = value;
            }
        }

        public Control Owner 
        { 
            get 
            { 
                return this._owner;
            }
        }

        /// <summary>
        /// Defaults to true and is only stored by this class.
        /// </summary>
        private bool _parentNotify = true;
        private Control _owner = null;
 
        public NativeWindowHost()
        {
        }

        public NativeWindowHost( IntPtr handle, Control owner ) 
        {
            // Turns a failed Attach, that is a handle that is not a window, into an exception.
            if( false == this.Attach( handle , owner ) ) {
                throw new ArgumentException( "Attach handle failed." );
            }
        }

        public virtual void Dispose() {
            this.Detach();
        }

        public bool Attach( IntPtr handle , Control owner ) {
            if( false == UnsafeNativeMethods.IsWindow( handle ) ) {
                return false;
            }

            // Releases any previous subclassing first, so one instance wraps at most one window.
            this.Detach();
            this._owner = owner;
            this.AssignHandle( handle );
            
            return true;
        }


        public void Detach() {
            this.ReleaseHandle();
            this._owner = null;
        }

        protected override void WndProc( ref Message m )
        {
            if( m.Msg == 0x82 /*WM_NCDESTROY*/ ) {
                // The base handler runs first so the window's final message is processed before
                // the handle and owner are cleared.
                base.WndProc(ref m);
                this.Detach();
            } else {
                base.WndProc(ref m);
            }
        }
    }
}
