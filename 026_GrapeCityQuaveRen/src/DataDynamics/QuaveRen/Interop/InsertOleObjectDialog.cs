/*
 * Wraps the OLE Insert Object dialog as a WinForms CommonDialog. RunDialog fills an
 * OLEUIINSERTOBJECT structure from Options and Caption and shows the native dialog. When the user
 * confirms, it reads back the chosen flags, the class ID and, where one is registered, the ProgID.
 * HookProc centres the dialog within the screen bounds when it opens. Reset sets the defaults, and
 * the constructor calls it.
 */
namespace DataDynamics.QuaveRen.Interop {
	using System;
	using System.Drawing;
	using System.Runtime.InteropServices;
	using System.Windows.Forms;

	internal class InsertOleObjectDialog : CommonDialog
	{
		#region Private Fields

		private string _fileName;
		private Guid _classId;
		private string _progId;
		private string _caption;
		/// <summary>
		/// A combination of IOF_* bits, passed to the dialog and overwritten with the flags it
		/// returns.
		/// </summary>
		private int _options;

		#endregion

		#region Ctor

		public InsertOleObjectDialog()
		{
			Reset();
		}

		#endregion

		#region Properties

		public string FileName
		{
			get { return _fileName; }
		}

		public Guid ClassID
		{
			get { return _classId; }
		}

		public string ProgID
		{
			get { return _progId; }
		}

		public string Caption
		{
			get { return _caption; }
			set
			{
				_caption = value;
			}
		}

		public int Options
		{
			get { return _options; }
			set { _options = value; }
		}

		/// <summary>
		/// True only when every bit in option is set.
		/// </summary>
		bool GetOption(int option)
		{
			return ((_options & option) == option);
		}
		#endregion

		public override void Reset()
		{
			// Defaults to creating a new object, with linking and display-as-icon disabled.
			_options = (NativeMethods.IOF_SELECTCREATENEW | NativeMethods.IOF_DISABLELINK | NativeMethods.IOF_DISABLEDISPLAYASICON);
			_fileName = string.Empty;
			_classId = Guid.Empty;
			_progId = string.Empty;
		}

		protected override bool RunDialog(IntPtr hWndParent)
		{
			var callback = new NativeMethods.WndProc(this.HookProc);

			NativeMethods.OLEUIINSERTOBJECT io = new NativeMethods.OLEUIINSERTOBJECT();
			io.cbStruct = Marshal.SizeOf(typeof(NativeMethods.OLEUIINSERTOBJECT));
			io.dwFlags = Options;
			io.lpfnHook = callback;
			io.hWndOwner = hWndParent;
			io.lpszCaption = Caption;
			io.iid = NativeMethods.IID_IOleObject;
			io.oleRender = NativeMethods.OLERENDER.OLERENDER_DRAW;
			// A buffer of MAX_PATH null characters gives the dialog room to write the chosen file
			// path; cchFile must match its length.
			io.lpszFile = new string('\0', NativeMethods.MAX_PATH);
			io.cchFile = NativeMethods.MAX_PATH;
			io.cClsidExclude = 0;
			io.lpClsidExclude = IntPtr.Zero;
			io.hInstance = IntPtr.Zero;
			io.hMetaPic = IntPtr.Zero;
			io.hResource = IntPtr.Zero;
			io.lCustData = hWndParent;
			io.lpFormatEtc = IntPtr.Zero;
			io.clsid = Guid.Empty;
			io.lpszTemplate = null;
			io.lpIOleClientSite = null;
			io.lpIStorage = null;
			try
			{
				// A pointer-sized block is allocated for the object pointer and is freed in
				// finally, whatever the dialog returns.
				io.ppvObj = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(IntPtr)));
				// Any result other than OLEUI_OK, including a cancel, returns false and leaves the
				// fields unchanged.
				if (SafeNativeMethods.OleUIInsertObject(ref io) != NativeMethods.OLEUI_OK)
					return false;
			}
			finally
			{
				Marshal.FreeHGlobal(io.ppvObj);
			}

			_options = io.dwFlags;
			// For create-from-file, the class is taken from the file through GetClassFile;
			// otherwise it is the class the user picked from the list.
			if (GetOption(NativeMethods.IOF_SELECTCREATEFROMFILE))
			{
				_fileName = io.lpszFile;
				Guid clsid;
				SafeNativeMethods.GetClassFile(_fileName, out clsid);
				_classId = clsid;
			}
			else
			{
				_classId = io.clsid;
			}
			if (_classId != Guid.Empty)
			{
				string progId;
				// The ProgID is stored only when the lookup returns zero; otherwise it keeps its
				// earlier value, which is empty after Reset.
				if (SafeNativeMethods.ProgIDFromCLSID(ref _classId, out progId) == 0)
				{
					_progId = progId;
				}
			}
			return true;
		}

		/// <summary>
		/// Sets the caption, then runs the dialog directly rather than through ShowDialog.
		/// </summary>
		public bool Show(string title, IntPtr hWndParent)
		{
			_caption = title;
			return RunDialog(hWndParent);
		}

		protected override IntPtr HookProc(IntPtr hWnd, int msg, IntPtr wparam, IntPtr lparam)
		{
			// Centres the dialog on WM_INITDIALOG and returns zero; all other messages go to the
			// base hook.
			if (msg == NativeMethods.WM_INITDIALOG)
			{
				MoveToParentCenter(SafeNativeMethods.GetParent(hWnd), hWnd);
				return IntPtr.Zero;
			}
			return base.HookProc(hWnd, msg, wparam, lparam);
		}

		private void MoveToParentCenter(IntPtr hWndParent, IntPtr hWnd)
		{
			NativeMethods.RECT rect = new NativeMethods.RECT();
			UnsafeNativeMethods.GetWindowRect(new HandleRef(null, hWnd), ref rect);
			var bounds = Screen.GetBounds(new Point(rect.left, rect.top));
			NativeMethods.RECT rect2 = new NativeMethods.RECT();

			// With no parent, the dialog is centred on the screen that contains its top-left
			// corner.
			if (hWndParent == IntPtr.Zero)
			{
				rect2.left = bounds.Left;
				rect2.right = bounds.Right;
				rect2.top = bounds.Top;
				rect2.bottom = bounds.Bottom;
			}
			else
			{
				UnsafeNativeMethods.GetWindowRect(new HandleRef(null, hWndParent), ref rect2);
			}
			// Example: parent left 100 and right 900 with dialog width 400 gives (1000-400)/2=300;
			// on a 0–1024 screen, 300+400=700 fits, so it is not clamped.
			int num = ((rect2.left + rect2.right) - rect.Size.Width)/2;
			if (num < bounds.Left)
			{
				num = bounds.Left;
			}
			else if ((num + rect.Size.Width) > bounds.Right)
			{
				num = bounds.Right - rect.Size.Width;
			}
			int y = ((rect2.top + rect2.bottom) - rect.Size.Height)/2;
			if (y < bounds.Top)
			{
				y = bounds.Top;
			}
			else if ((y + rect.Size.Height) > bounds.Bottom)
			{
				y = bounds.Bottom - rect.Size.Height;
			}
			// Only the position changes; size, Z order and activation are left as they are.
			int flags = NativeMethods.SWP_NOSIZE | NativeMethods.SWP_NOZORDER | NativeMethods.SWP_NOACTIVATE;
			SafeNativeMethods.SetWindowPos(new HandleRef(null, hWnd), NativeMethods.NullHandleRef, num, y, 0, 0, flags);
		}		
	}
}
