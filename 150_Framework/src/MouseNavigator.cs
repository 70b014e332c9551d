/*
 * Shows a small shaped indicator window at a start point and turns later mouse movement into a
 * direction and distance, used for auto-scrolling style navigation. CreateParams loads the
 * indicator image from the resource source and positions the window so the image's detection area
 * is centred on _start. BuildRegion then creates the window and cuts its transparent pixels out of
 * the window region. While the window has capture, each mouse move recomputes _direction and
 * _distance and swaps the cursor, and the timer raises MouseNavigate from those shared fields. Any
 * key, any click or loss of capture ends navigation and destroys the window.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using System.Security.Cryptography;
using Microsoft.Win32;
using System.Reflection;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Drawing.Drawing2D;
using System.CodeDom.Compiler;
using System.Xml.Serialization;
using System.Runtime.Versioning;
using System.Windows.Forms.Design;
using System.Drawing.Design;
using System.Media;
using System.Reflection.Emit;
using System.Runtime.Serialization.Formatters.Binary;

/// <summary>
/// Owns the timer, the indicator bitmap and the resource source, and releases them in
/// Dispose(true).
/// </summary>
internal class MouseNavigator : NativeWindow, IDisposable
{
	private const int WM_PAINT = 0x000F;
	private const int WM_KEYDOWN = 0x0100;
	private const int WM_KEYUP = 0x0101;
	private const int WM_CHAR = 0x0102;
	private const int WM_SYSKEYDOWN = 0x0104;
	private const int WM_SYSKEYUP = 0x0105;
	private const int WM_MOUSEMOVE = 0x0200;
	private const int WM_LBUTTONDOWN = 0x0201;
	private const int WM_RBUTTONDOWN = 0x0204;
	private const int WM_MBUTTONDOWN = 0x0207;
	private const int WM_CAPTURECHANGED = 0x0215;
	private const int WM_USER = 0x0400;

	private System.Windows.Forms.Timer timer1 = null;
	/// <summary>
	/// Supplies cursors and the indicator image; the constructor substitutes
	/// ResourceNavigatorResources when none is given.
	/// </summary>
	private IMouseNavigatorResources _source = null;
	private Cursor _cur = null;
    private Bitmap _bmp = null;
    private Direction _direction = Direction.None;
	private int _distance = 0;
	/// <summary>
	/// Area inside the indicator image, in image pixels, where the mouse counts as not moving; its
	/// half width and half height are the dead zone in UpdateDirection.
	/// </summary>
	private Rectangle _detectArea = Rectangle.Empty;
	/// <summary>
	/// Reference point the mouse offset is measured from; CreateParams also uses it to place the
	/// window.
	/// </summary>
	private Point _start = new Point(0, 0);
	private IntPtr _hParent = IntPtr.Zero;
	private MouseNavigatorMode _mode = MouseNavigatorMode.Round;

	#region Define Event and Delegate
	public event MouseNavigateEventHandler MouseNavigate;
	[Serializable]
	internal delegate void MouseNavigateEventHandler(object sender, MouseNavigateEventArgs e);
	public event EventHandler NavigationStopped;
	#endregion

	#region Define EventArgs

	[Serializable]
	internal class MouseNavigateEventArgs : EventArgs
	{
		private Direction _direction;
		private int _distance;

		public Direction Direction
		{
			get { return _direction; }
		}

		public int Distance
		{
			get { return _distance; }
		}

		public MouseNavigateEventArgs( Direction direction, int distance )
		{
			_direction = direction;
			_distance = distance;
		}
	}

	#endregion

	#region Define Direction enum

	/// <summary>
	/// Diagonal values are bit combinations, so UpdateDirection can OR a horizontal and a vertical
	/// part together.
	/// </summary>
	[Flags,Serializable]
	internal enum Direction
	{
		None = 0,
		Left = 1,
		Right = 2,
		Up = 4,
		Down = 8,
		UpLeft = Up | Left,
		UpRight = Up | Right,
		DownLeft = Down | Left,
		DownRight = Down | Right,
	}

	#endregion

	#region Define MouseNavigatorMode enum

	[Serializable]
	internal enum MouseNavigatorMode
	{
		LeftRight,
		UpDown,
		Round,
		Cross,
	}

	#endregion

	#region Define Source class

	internal interface IMouseNavigatorResources
	{
		Cursor GetCursor( MouseNavigatorMode mode, Direction dir );
		object GetIndicatorImage( MouseNavigatorMode mode, out Rectangle detectArea );
	}

	internal class ResourceNavigatorResources : IMouseNavigatorResources, IDisposable
	{
		private Cursor _cur = null;
		private Icon _ico = null;

		#region IMouseNavigatorResources

		/// <summary>
		/// Picks an embedded cursor by direction, using the mode only when there is no direction.
		/// The cursor returned by the previous call is disposed here, so callers must not keep an
		/// older one.
		/// </summary>
		public Cursor GetCursor( MouseNavigatorMode mode, Direction dir )
		{
			string cursorname = null;
			switch (dir)
			{
				case Direction.None:
					switch (mode)
					{
						case MouseNavigatorMode.Round:
						case MouseNavigatorMode.Cross:
							cursorname = "GrapeCity.Framework.Resources.Round.cur";
							break;
						case MouseNavigatorMode.LeftRight:
							cursorname = "GrapeCity.Framework.Resources.LeftRight.cur";
							break;
						case MouseNavigatorMode.UpDown:
							cursorname = "GrapeCity.Framework.Resources.UpDown.cur";
							break;
					}
					break;
				case Direction.Left:
					cursorname = "GrapeCity.Framework.Resources.Left.cur";
					break;
				case Direction.Right:
					cursorname = "GrapeCity.Framework.Resources.Right.cur";
					break;
				case Direction.Up:
					cursorname = "GrapeCity.Framework.Resources.Up.cur";
					break;
				case Direction.Down:
					cursorname = "GrapeCity.Framework.Resources.Down.cur";
					break;
				case Direction.UpLeft:
					cursorname = "GrapeCity.Framework.Resources.UpLeft.cur";
					break;
				case Direction.UpRight:
					cursorname = "GrapeCity.Framework.Resources.UpRight.cur";
					break;
				case Direction.DownLeft:
					cursorname = "GrapeCity.Framework.Resources.DownLeft.cur";
					break;
				case Direction.DownRight:
					cursorname = "GrapeCity.Framework.Resources.DownRight.cur";
					break;
			}
			if (_cur != null)
				_cur.Dispose();
			System.Reflection.Assembly myAssembly = typeof ( ResourceNavigatorResources).Assembly;
			_cur = new Cursor( myAssembly.GetManifestResourceStream(cursorname) );

			return _cur;
		}

		/// <summary>
		/// Only the Round, Cross, LeftRight and UpDown modes load an icon. Cross shares the Round
		/// icon.
		/// </summary>
		public object GetIndicatorImage( MouseNavigatorMode mode, out Rectangle detectArea )
		{
			System.Reflection.Assembly myAssembly = typeof ( ResourceNavigatorResources).Assembly;
			if (_ico != null)
				_ico.Dispose();
			switch (mode)
			{
				case MouseNavigatorMode.Round:
				case MouseNavigatorMode.Cross:
					_ico = new Icon( myAssembly.GetManifestResourceStream("GrapeCity.Framework.Resources.Round.ico") );
					break;
				case MouseNavigatorMode.LeftRight:
					_ico = new Icon( myAssembly.GetManifestResourceStream("GrapeCity.Framework.Resources.LeftRight.ico") );
					break;
				case MouseNavigatorMode.UpDown:
					_ico = new Icon( myAssembly.GetManifestResourceStream("GrapeCity.Framework.Resources.UpDown.ico") );
					break;
			}

            // The detection area is a fixed 28×28 square at offset (2,2) in the icon. It is empty
            // when no icon was loaded.
            if (_ico == null)
                detectArea = Rectangle.Empty;
            else
                detectArea = new Rectangle(2, 2, 28, 28);
            return _ico;
		}

		#endregion

		public void Dispose()
		{
			if ( _cur != null )
				_cur.Dispose();
			if ( _ico != null )
				_ico.Dispose();
		}
	}

	#endregion

	#region Ctor
	public MouseNavigator() : this( null ) { }

	public MouseNavigator( IMouseNavigatorResources source )
	{
        this.timer1 = new System.Windows.Forms.Timer();
        this.timer1.Interval = 100;
        this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
        // A null source falls back to the embedded resources, so _source is never null after
        // construction.
        _source = (source == null)? new ResourceNavigatorResources() : source;
	}

	~MouseNavigator()
	{
		Dispose( false );
	}
	#endregion

	#region IDisposable
	public void Dispose()
	{
		System.GC.SuppressFinalize( this );
		Dispose( true );
	}

	/// <summary>
	/// Managed resources are released only on an explicit Dispose; the finalizer path passes false
	/// and touches nothing.
	/// </summary>
	protected virtual void Dispose( bool disposing )
	{
		if ( disposing )
		{
            if (_bmp != null)
                _bmp.Dispose();
			// A caller-supplied source is disposed too if it implements IDisposable.
			if ( _source is IDisposable )
				(_source as IDisposable).Dispose();
            if (timer1 != null)
            {
                timer1.Stop();
                timer1.Dispose();
            }
		}
	}
	#endregion

	#region Stop navigation
	/// <summary>
	/// Capture is released before the handle is destroyed, and listeners are notified last, after
	/// the window is gone.
	/// </summary>
	public void StopNavigation()
	{
		if ( this.Handle == IntPtr.Zero )
			return;

		if ( NativeMethods.GetCapture() == this.Handle )
			NativeMethods.ReleaseCapture();
		if ( this.Handle == IntPtr.Zero )
			return;

		timer1.Stop();
		DestroyHandle();

		OnNavigationStopped( EventArgs.Empty );
	}
	#endregion

	#region Create Window Handle
	/// <summary>
	/// Creating the handle first runs CreateParams, which reloads _bmp, so _bmp is valid by the
	/// time its size is read.
	/// </summary>
	protected void BuildRegion()
	{
        CreateHandle( this.CreateParams );
        Size bmpSize = _bmp.Size;
		// The region starts as the full bitmap rectangle, and each row's transparent runs are then
		// combined into it one at a time.
		IntPtr ptRgn = NativeMethods.CreateRectRgn( 0, 0, bmpSize.Width, bmpSize.Height );
		for (int y = 0; y < bmpSize.Height; y++)
		{
            int x = 0;
			while (true)
			{
                // Skips opaque pixels to find where a transparent run begins.
                for (; x < bmpSize.Width && _bmp.GetPixel(x, y).A != 0; x++)
					;
                int x2 = x + 1;
                // Extends the run while pixels stay transparent, so [x, x2) covers a
                // one-pixel-high strip.
                for (; x2 < bmpSize.Width && _bmp.GetPixel(x2, y).A == 0; x2++)
					;
                // A row with no transparent pixel left ends here without adding a strip.
                if (x >= bmpSize.Width)
					break;
				IntPtr hrgn = NativeMethods.CreateRectRgn(x, y, x2, y+1);
				NativeMethods.CombineRgn( ptRgn, ptRgn, hrgn, 3 );
				NativeMethods.DeleteObject( hrgn );
				
				x = x2;
			}
		}
        // The window takes ownership of the region handle, so it is not deleted here.
        NativeMethods.SetWindowRgn(this.Handle, ptRgn, true);

		// A freshly built window starts with no movement, so the timer raises nothing until the
		// mouse moves.
		_direction = Direction.None;
		_distance = 0;
    }

	protected void RecreateHandle()
	{
		base.DestroyHandle();
		BuildRegion();
    }
	#endregion

	#region Auto Navigate mouse
	/// <summary>
	/// Example with a 28×28 detect area (half 14), _start (100,100) and pos (130,90). That gives
	/// x=30 with Right, and y=10 with Up. y&lt;14 clears the vertical part. Round mode then yields
	/// Right with distance max(16,-4)=16.
	/// </summary>
	protected virtual void UpdateDirection( Point pos )
	{
		Direction xdir = Direction.Right;
		Direction ydir = Direction.Down;
		int x = pos.X - _start.X;
		int y = pos.Y - _start.Y;
		if ( x < 0 )
		{
			xdir = Direction.Left;
			x = -x;
		}
		if ( y < 0 )
		{
			ydir = Direction.Up;
			y = -y;
		}

		// Offsets inside half the detect area count as no movement on that axis.
		if (x < _detectArea.Width / 2)
			xdir = Direction.None;
		if (y < _detectArea.Height / 2)
			ydir = Direction.None;

		Direction dir = Direction.None;
		int distance = 0;
		// Round combines both axes and uses the larger overshoot. Cross keeps only the axis with
		// the larger overshoot. The other two modes use a single axis.
		switch ( _mode )
		{
			case MouseNavigatorMode.Round:
				distance = Math.Max( x-_detectArea.Width/2, y-_detectArea.Height/2 );
				dir = xdir | ydir;
				break;
			case MouseNavigatorMode.Cross:
				// On a tie the vertical axis wins.
				if ( x-_detectArea.Width/2 > y-_detectArea.Height/2 )
				{
					distance = x-_detectArea.Width/2;
					dir = xdir;
				}
				else
				{
					distance = y-_detectArea.Height/2;
					dir = ydir;
				}
				break;
			case MouseNavigatorMode.LeftRight:
				distance = x-_detectArea.Width/2;
				dir = xdir;
				break;
			case MouseNavigatorMode.UpDown:
				distance = y-_detectArea.Height/2;
				dir = ydir;
				break;
		}
		// Distance is clamped to zero when the offset is still inside the dead zone.
		if ( distance < 0 )
			distance = 0;

		_direction = dir;
		_distance = distance;
		// Refreshes the cursor on every move, even when the direction has not changed.
		Navigate( _mode, _direction );
	}

	protected virtual void OnNavigationStopped( EventArgs e )
	{
		if ( NavigationStopped != null )
			NavigationStopped( this, e );
	}

	protected virtual void OnMouseNavigate( MouseNavigateEventArgs e )
	{
		if ( MouseNavigate != null )
			MouseNavigate( this, e );
	}

	#endregion

	#region WndProc and so on
	/// <summary>
	/// Each read disposes the previous bitmap and reloads the image. Only Icon or Image results are
	/// accepted; anything else throws NotSupportedException.
	/// </summary>
	protected virtual CreateParams CreateParams
	{
		get
		{
            if (_bmp != null)
                _bmp.Dispose();
            object image = _source.GetIndicatorImage(_mode, out _detectArea);
			if ( image is Icon )
				_bmp = (image as Icon).ToBitmap();
			else if ( image is System.Drawing.Image )
                _bmp = new Bitmap(image as System.Drawing.Image);
			else
				throw new NotSupportedException();

			CreateParams cp = new CreateParams();
			cp.Style = unchecked((int)0x80000000);
			cp.Parent = _hParent;
			// Offsets the window by the centre of the detect area, so that centre lands on _start.
			// With area (2,2,28,28) the window sits 16 pixels left of and above _start.
			cp.X = _start.X - ( _detectArea.Left + _detectArea.Width / 2 );
			cp.Y = _start.Y - ( _detectArea.Top + _detectArea.Height / 2 );
			cp.Width = _bmp.Width;
			cp.Height = _bmp.Height;
			return cp;
		}
	}

	/// <summary>
	/// The message always reaches base.WndProc after handling, including after StopNavigation has
	/// destroyed the handle.
	/// </summary>
	protected override void WndProc(ref Message m)
	{
		switch (m.Msg)
		{
			case WM_KEYDOWN:
			case WM_KEYUP:
			case WM_CHAR:
			case WM_SYSKEYDOWN:
			case WM_SYSKEYUP:
				this.StopNavigation();
				break;
			case WM_LBUTTONDOWN:
			case WM_RBUTTONDOWN:
			case WM_MBUTTONDOWN:
			case WM_CAPTURECHANGED:
				this.StopNavigation();
				break;
			case WM_MOUSEMOVE:
				// Uses the current mouse position rather than the message's own coordinates.
				UpdateDirection( Control.MousePosition );
				break;
			case WM_USER:
				// A WM_USER message is what makes this window take mouse capture; mouse messages
				// go to it only while it holds capture.
				NativeMethods.SetCapture( this.Handle );
				break;
			case WM_PAINT:
				{
					// Draws the bitmap at the window origin; the region already clips away the
					// transparent pixels.
					Graphics g = System.Drawing.Graphics.FromHwnd( this.Handle );
                    g.DrawImageUnscaled(_bmp, Point.Empty);
					g.Dispose();
				}
				break;
		}
		base.WndProc (ref m);
	}
	#endregion

	#region private method
	/// <summary>
	/// Raises MouseNavigate on each 100 ms tick while a direction is set, carrying the latest
	/// distance.
	/// </summary>
	private void timer1_Tick(object sender, EventArgs e)
	{
		if ( _direction != Direction.None )
			OnMouseNavigate( new MouseNavigateEventArgs( _direction, _distance ) );
	}

	/// <summary>
	/// A null cursor from the source leaves the current cursor unchanged.
	/// </summary>
	private void Navigate( MouseNavigatorMode mode, Direction dir )
	{
		_cur = _source.GetCursor( mode, dir );
		if ( _cur != null )
			Cursor.Current = _cur;
	}
	#endregion
}
