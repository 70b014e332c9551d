using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Drawing;
using System.IO;

using GrapeCity.QuaveRen.Viewer.Win.Behaviors;
using GrapeCity.QuaveRen.Viewer.Win.Properties;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;
using Point = System.Drawing.Point;

namespace GrapeCity.QuaveRen.Viewer.Win.Controls
{
	// The engine's own GrapeCity.QuaveRen.NativeMethods would be found first.
	using NativeMethods = GrapeCity.QuaveRen.Viewer.Win.Behaviors.NativeMethods;
	// The engine's own GrapeCity.QuaveRen.Resources would be found first.
	using Resources = GrapeCity.QuaveRen.Viewer.Win.Properties.Resources;
	/// <summary>
	/// Represents scrollable viewer with support of design-time behaviors.
	/// </summary>
	internal abstract class BehavioralView : ScrollableView, IBehaviorsHost
	{
		#region Fields

		/// <summary>
		/// Contains minimal reasonable page size.
		/// </summary>
		protected const int MinReasonablePageSize = 10;

		/// <summary>
		/// Contains reference to first event args used in sequence of gesture events.
		/// </summary>
		private GestureEventArgs _firstGestureEventArgs;

		/// <summary>
		/// Contains reference to event args of the previous gesture.
		/// </summary>
		private GestureEventArgs _previousGestureEventArgs;

		#endregion

		#region Constructors

		/// <summary>
		/// Creates a new instance of the <see cref="BehavioralView"/> class.
		/// </summary>
		protected BehavioralView()
		{
			// Behaviours are reached through this group, which has the view as its host. It is
			// assigned only here, so Behavior is never null after construction.
			this.Behavior = new BehaviorsGroup(this);
		}

		#endregion

		/// Clean up any resources being used.
		protected override void Dispose( bool disposing )
		{
			// The pan cursors belong to this view and are released with it, before the base
			// disposal.
			Hand1.Dispose();
			Hand2.Dispose();

			base.Dispose( disposing );
		}

		#region Nested Structs

		/// <summary>
		/// Contains test hit information of either a page or blank space.
		/// </summary>
		internal struct HitTestInfo
		{
			/// <summary>
			/// An empty instance of the <see cref="HitTestInfo"/> struct.
			/// </summary>
			public static readonly HitTestInfo Empty = new HitTestInfo( -1, Point.Empty );

			/// <summary>
			/// Returns if this instance is an empty instance.
			/// </summary>
			public bool IsEmpty { get { return this.PageIndex < 0; } }

			/// <summary>
			/// Initializes a new instance of the <see cref="HitTestInfo"/> struct with
			/// default values.
			/// </summary>
			/// <param name="pageIndex">Zero-based page index.</param>
			/// <param name="point">Point in the coordinates of the page.</param>
			public HitTestInfo( int pageIndex, Point point ) : this()
			{
				// The chained this() initialises the backing fields, which a struct constructor
				// must do before it sets auto-properties.
				this.PageIndex = pageIndex;
				this.Point = point;
			}

			/// <summary>
			/// Gets zero-based index of the hit page.
			/// </summary>
			/// <remarks>-1 means blank space position.</remarks>
			public int PageIndex { get; private set; }

			/// <summary>
			/// Gets a point position in the coordinates of the page.
			/// </summary>
			public Point Point { get; private set; }
		}

		#endregion

		#region Properties

		internal BehaviorsGroup Behavior { get; private set; }

		#endregion

		#region Methods

		/// <summary>
		/// Performs hit test by the given mouse coordinates x and y.
		/// </summary>
		/// <param name="x">Mouse position x.</param>
		/// <param name="y">Mouse position y.</param>
		/// <returns>An instance of the HitTestInfo.</returns>
		public abstract HitTestInfo HitTest( int x, int y );

		#endregion

		#region Protected Fields

		/// <summary>
		/// Contains the cursor used for the pan mode (closed).
		/// </summary>
		protected readonly Cursor Hand1 = new Cursor( new MemoryStream( Resources.Hand1 ) );

		/// <summary>
		/// Contains the cursor used for the pan mode (opened).
		/// </summary>
		protected readonly Cursor Hand2 = new Cursor( new MemoryStream( Resources.Hand2 ) );
		#endregion

		#region Abstract Properties

		/// <summary>
		/// Gets INTERNAL viewer page size in inches.
		/// </summary>
		internal abstract GrapeCity.Viewer.Common.Size PageSizeInInches { get; }

		internal abstract MouseMode MouseMode { get; }

		#endregion

		#region Protected Methods

		/// <summary>
		/// Gets a cursor for the specified mouse mode value.
		/// </summary>
		/// <param name="mode">The mouse mode value.</param>
		/// <returns>A cursor.</returns>
		protected Cursor GetModeCursor( MouseMode mode )
		{
			// Pan shows the closed hand. Every mode not listed falls back to the default cursor.
			switch( mode )
			{
				case MouseMode.Pan:
					return this.Hand1;

				case MouseMode.Snapshot:
					return Cursors.Cross;

				default:
					return Cursors.Default;
			}
		}

		protected override bool ProcessCmdKey( ref Message msg, Keys keyData )
		{
			var args = new BehaviorKeyboardEventArgs( keyData, msg );
			this.Behavior.ProcessCmdKey( args );
			// Base key processing runs only when no behaviour marked the key as handled. A handled
			// key returns true, so it counts as consumed.
			return args.Handled || base.ProcessCmdKey( ref msg, keyData );
		}

		/// <summary>
		/// Raises the <see cref="E:System.Windows.Forms.Control.MouseWheel"/> event.
		/// </summary>
		/// <param name="e">A <see cref="T:System.EventArgs"/> that contains the event data.</param>
		[System.Diagnostics.CodeAnalysis.SuppressMessage( "Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1" )]
		protected override void OnMouseWheel( MouseEventArgs e )
		{
			var args = new BehaviorMouseEventArgs( e, ModifierKeys );
			this.Behavior.OnMouseWheel( args );
			// A handled wheel skips base.OnMouseWheel entirely.
			if( args.Handled )
				return;

			base.OnMouseWheel( e );
		}

		/// <summary>
		/// Raises the <see cref="E:System.Windows.Forms.Control.MouseDown"/> event.
		/// </summary>
		/// <param name="e">A <see cref="T:System.Windows.Forms.MouseEventArgs"/> that contains the event data.</param>
		[System.Diagnostics.CodeAnalysis.SuppressMessage( "Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1" )]
		protected override void OnMouseDown( MouseEventArgs e )
		{
			var args = new BehaviorMouseEventArgs( e, ModifierKeys );
			// While a behaviour holds capture, a press is passed on as a mouse-up, so the next
			// click ends the captured interaction instead of starting a new one. base.OnMouseDown
			// runs in both cases.
			if( this.Behavior.IsCaptured( null ) )
			{
				this.Behavior.OnMouseUp( args );
			}
			else
			{
				this.Behavior.OnMouseDown( args );
			}

			base.OnMouseDown( e );

		}

		/// <summary>
		/// Raises the <see cref="E:System.Windows.Forms.Control.MouseMove"/> event.
		/// </summary>
		/// <param name="e">A <see cref="T:System.Windows.Forms.MouseEventArgs"/> that contains the event data.</param>
		[System.Diagnostics.CodeAnalysis.SuppressMessage( "Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1" )]
		protected override void OnMouseMove( MouseEventArgs e )
		{
			var args = new BehaviorMouseEventArgs( e, ModifierKeys );
			this.Behavior.OnMouseMove( args );

			// The cursor is reset only when no behaviour set one during this move, so a
			// behaviour's cursor is not overwritten.
			if( !args.CursorUpdated )
				this.ResetMouseCursor();

			base.OnMouseMove( e );
		}

		/// <summary>
		/// This is called after a mouse move that no behaviour gave a cursor. The base
		/// implementation does nothing.
		/// </summary>
		protected virtual void ResetMouseCursor()
		{
		}

		/// <summary>
		/// Raises the <see cref="E:System.Windows.Forms.Control.MouseUp"/> event.
		/// </summary>
		/// <param name="e">A <see cref="T:System.Windows.Forms.MouseEventArgs"/> that contains the event data.</param>
		[System.Diagnostics.CodeAnalysis.SuppressMessage( "Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1" )]
		protected override void OnMouseUp( MouseEventArgs e )
		{
			var args = new BehaviorMouseEventArgs( e, ModifierKeys );
			this.Behavior.OnMouseUp( args );
			base.OnMouseUp( e );
		}

		/// <summary>
		/// Raises the <see cref="E:System.Windows.Forms.Control.DoubleClick"/> event.
		/// </summary>
		/// <param name="e">An <see cref="T:System.EventArgs"/> that contains the event data.</param>
		[System.Diagnostics.CodeAnalysis.SuppressMessage( "Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1" )]
		protected override void OnDoubleClick( EventArgs e )
		{
			// Windows Forms raises DoubleClick with a MouseEventArgs. Any other EventArgs would
			// make this cast throw InvalidCastException.
			this.Behavior.OnDoubleClick( new BehaviorMouseEventArgs( (MouseEventArgs)e ) );
			base.OnDoubleClick( e );
		}
		#endregion

		#region Internal Methods

		/// <summary>
		/// Performs behavior capture.
		/// </summary>
		/// <param name="behavior">The behavior that should capture mouse and respond to other events.</param>
		/// <param name="captureMouse"><strong>true</strong> if mouse should be captured; <strong>false</strong> otherwise.</param>
		public void Capture( IBehavior behavior, bool captureMouse )
		{
			// Without captureMouse, the control capture is left unchanged.
			if( !captureMouse )
				return;
			base.Capture = true;
		}

		/// <summary>
		/// Releases behavior capture.
		/// </summary>
		/// <param name="behavior">The capturing behavior.</param>
		public void Release( IBehavior behavior )
		{
			// A null behaviour leaves the capture as it is.
			if( behavior == null )
				return;

			base.Capture = false;
		}

		/// <summary>
		/// Checks if behavior has captured mouse interaction.
		/// </summary>
		/// <param name="behavior"><see cref="IBehavior"/> object check for.</param>
		/// <returns><strong>True</strong> if <see cref="IBehavior"/> object has already captured mouse interaction; <strong>false</strong> otherwise.</returns>
		public bool IsCaptured( IBehavior behavior )
		{
			throw new NotSupportedException( "IsCaptured not supported" );
		}
		#endregion

		#region Message Handlers

		private bool HandleGestureMessage( Message m )
		{
			// cbSize must hold the structure size before GetGestureInfo is called, or the call
			// fails.
			var gestureInfo = new NativeMethods.GESTUREINFO { cbSize = (uint)Marshal.SizeOf( typeof( NativeMethods.GESTUREINFO ) ) };

			// Unpack message parameters into the GESTUREINFO struct.
			if( !NativeMethods.GetGestureInfo( m.LParam, ref gestureInfo ) )
				return false;

			// The identifier must be a key of _mapGestureId. The dictionary indexer throws
			// KeyNotFoundException for any other.
			var args = new GestureEventArgs(
				_mapGestureId[gestureInfo.dwID],
				_firstGestureEventArgs,
				_previousGestureEventArgs,
				PointToClient,
				gestureInfo );

			this.Behavior.OnGesture( args );

			// This is stored only after the behaviours have run. During OnGesture the args
			// therefore still refer to the gesture before this one and to the start of the current
			// sequence.
			_previousGestureEventArgs = args;
			// A begin gesture opens a sequence and an end gesture closes it. The begin args
			// themselves were built with the previous sequence start, which is null once a
			// sequence has ended.
			if( args.IsBegin )
			{
				_firstGestureEventArgs = args;
			}
			else if( args.IsEnd )
			{
				_firstGestureEventArgs = null;
			}
			return true;
		}

		protected override void WndProc( ref Message m )
		{
			// handle messages for Gesture-aware behaviors
			if( m.Msg == NativeMethods.WM_GESTURENOTIFY && this.IsHandleCreated )
			{
				// The application is over-writing the default settings for gesture single-finger panning in the WM_GESTURENOTIFY handler.
				NativeMethods.SetHWndTouchInfo( NativeMethods.GestureConfig, Handle );

				this.Behavior.OnGestureNotify( new EventArgs() );
			}
			else if( m.Msg == NativeMethods.WM_GESTURE && HandleGestureMessage( m ) )
			{
				// VERY IMPORTANT: Close the GestureInfo handle AFTER it has been processed
				NativeMethods.CloseGestureInfoHandle( m.LParam );
				// Returning here skips base.WndProc for a gesture handled above. If GetGestureInfo
				// fails, the message falls through to base.WndProc, and the gesture handle is left
				// to default processing.
				return;
			}

			// handle common messages
			base.WndProc( ref m );
		}
		#endregion
		#region Internal Methods

		/// <summary>
		/// Performs a mouse click event.
		/// </summary>
		/// <param name="buttons"><see cref="MouseButtons"/> values to be reported.</param>
		/// <param name="x">X-coordinate of the mouse click.</param>
		/// <param name="y">y-coordinate of the mouse click.</param>
		[System.Diagnostics.CodeAnalysis.SuppressMessage( "Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "Needed for tests." )]
		internal void MouseClickInternal( MouseButtons buttons, int x, int y )
		{
			// This simulates one click, with a click count of 1 and a wheel delta of 0. It goes
			// straight to the behaviours: there are no base mouse events, no capture check and no
			// modifier keys.
			var me = new MouseEventArgs( buttons, 1, x, y, 0 );
			var args = new BehaviorMouseEventArgs( me, Keys.None );
			Behavior.OnMouseDown( args );
			// Fresh args for the release keep a Handled or cursor flag set during the press from
			// carrying over.
			args = new BehaviorMouseEventArgs( me, Keys.None );
			Behavior.OnMouseUp( args );
		}

		#endregion

		#region Fields

		/// <summary>
		/// Contains truncated list of gesture identifiers to have IDE independent list of them.
		/// </summary>
		private static readonly Dictionary<uint, GestureType> _mapGestureId = new Dictionary<uint, GestureType>
		{
			{ NativeMethods.RENREVO_PAN, GestureType.Pan },
			{ NativeMethods.RENREVO_PRESSANDTAP, GestureType.PressAndTap },
			{ NativeMethods.RENREVO_ROTATE, GestureType.Rotate },
			{ NativeMethods.RENREVO_TWOFINGERTAP, GestureType.TwoFingerTap },
			{ NativeMethods.RENREVO_ZOOM, GestureType.Zoom },
			{ NativeMethods.RENREVO_BEGIN, GestureType.Begin },
			{ NativeMethods.RENREVO_END, GestureType.End }
		};
		#endregion
	}
}
