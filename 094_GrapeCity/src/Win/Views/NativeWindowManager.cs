/*
 * Tracks NativeWindowHost wrappers for native window handles, with at most one host per handle.
 * RegisterNativeWindow reuses an existing host for a handle when the owner matches and creates one
 * otherwise. UnregisterNativeWindow detaches a host and drops it from the list. DestroyWindows
 * destroys each host's window that still exists, and each host then detaches itself on
 * WM_NCDESTROY.
 */
using System;
using System.Collections;

using GrapeCity.Framework.Spread.InputMan.CellType.Platform;
using Control = GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.Control;

namespace GrapeCity.Win.Views
{
    internal class NativeWindowManager
    {
        private ArrayList _nativeWindowHosts = new ArrayList();

        public NativeWindowManager()
        {
        }

        /// <summary>
        /// Detaches every host but leaves them in the list.
        /// </summary>
        public virtual void Dispose() {
            foreach( NativeWindowHost host in this._nativeWindowHosts ) {
                host.Dispose();
            }
        }

        public NativeWindowHost RegisterNativeWindow( IntPtr handle , Control owner ) {
            if( false == UnsafeNativeMethods.IsWindow( handle ) ) {
                throw new ArgumentException( "Invaid handle." );
            }

            NativeWindowHost host = this.FindWindowHost( handle );
            if( host == null ) {
                host = new NativeWindowHost( handle , owner );
                this._nativeWindowHosts.Add( host );
            } else {
                // A handle already wrapped for a different owner is rejected rather than re-owned.
                if( owner != host.Owner ) {
                    throw new ArgumentException( "Invalie owner." );
                }
            }

            return host;
        }

        public void UnregisterNativeWindow( IntPtr handle ) {
            if( false == UnsafeNativeMethods.IsWindow( handle ) ) {
                throw new ArgumentException( "Invalid handle." );
            }

            NativeWindowHost host = this.FindWindowHost( handle );
            // An unknown but valid handle is ignored.
            if( null != host ) {
                host.Detach();
                this._nativeWindowHosts.Remove( host );
            }
        }

        public void DestroyWindows() {
            foreach( NativeWindowHost host in this._nativeWindowHosts ) {
                // Skips hosts whose handle no longer names a window, including those already
                // detached.
                if( UnsafeNativeMethods.IsWindow( host.Handle ) ) {
                    host.DestroyHandle();
                }
            }
        }

        /// <summary>
        /// Linear scan by handle; returns null when no host wraps it.
        /// </summary>
        public NativeWindowHost FindWindowHost( IntPtr handle ) {
            foreach( NativeWindowHost host in this._nativeWindowHosts ) {
                if( handle == host.Handle ) {
                    return host;
                }
            }
            return null;
        }
    }
}
