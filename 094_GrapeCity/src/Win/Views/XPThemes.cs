/*
 * Holds lazily opened visual style theme handles for a set of control classes, all opened against
 * one container control's window. Each property opens its theme on the first read while visual
 * styles are active and returns the cached handle afterwards. If styles are off or opening fails,
 * the property returns IntPtr.Zero and tries again on the next read. Dispose or the finalizer
 * closes every open handle.
 */
using System;
using System.Windows.Forms;
using GrapeCity.Framework.Spread.InputMan.CellType.Platform;

namespace GrapeCity.Win.Views
{
	internal class XPThemes : IDisposable
	{
		/// <summary>
		/// Each handle is IntPtr.Zero until it is opened and again after it is closed. A non-zero
		/// value means this object must close it.
		/// </summary>
		IntPtr _buttonTheme = IntPtr.Zero;
		IntPtr _tipTheme = IntPtr.Zero;
		IntPtr _spinTheme = IntPtr.Zero;
		IntPtr _comboboxTheme = IntPtr.Zero;
		IntPtr _progressTheme = IntPtr.Zero;
		IntPtr _scrollbarTheme = IntPtr.Zero;
		IntPtr _tabTheme = IntPtr.Zero;
		IntPtr _headerTheme = IntPtr.Zero;
		IntPtr _explorerbarTheme = IntPtr.Zero;
		IntPtr _listViewTheme = IntPtr.Zero;
		IntPtr _editTheme = IntPtr.Zero;
		IntPtr _statusTheme = IntPtr.Zero;

		/// <summary>
		/// Window whose handle every theme is opened against; it is set once in the constructor.
		/// </summary>
		Control _container;

		public XPThemes(Control container)
		{
			if (container == null)
				throw new ArgumentNullException("container");

			this._container = container;
		}

		/// <summary>
		/// Explicit disposal closes the handles and then stops the finalizer from running, since
		/// the finalizer would do the same work.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		~XPThemes()
		{
			Dispose(false);
		}

		/// <summary>
		/// Only unmanaged theme handles are released, so the same steps run from Dispose and from
		/// the finalizer. Each handle is zeroed after closing, so repeated disposal closes nothing
		/// twice, and a later property read reopens that theme.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (_buttonTheme != IntPtr.Zero)
			{
				UnsafeNativeMethods.CloseThemeData(_buttonTheme);
				_buttonTheme = IntPtr.Zero;
			}

			if (_spinTheme != IntPtr.Zero)
			{
				UnsafeNativeMethods.CloseThemeData(_spinTheme);
				_spinTheme = IntPtr.Zero;
			}

			if (_comboboxTheme != IntPtr.Zero)
			{
				UnsafeNativeMethods.CloseThemeData(_comboboxTheme);
				_comboboxTheme = IntPtr.Zero;
			}

			if (_progressTheme != IntPtr.Zero)
			{
				UnsafeNativeMethods.CloseThemeData(_progressTheme);
				_progressTheme = IntPtr.Zero;
			}

			if (_scrollbarTheme != IntPtr.Zero)
			{
				UnsafeNativeMethods.CloseThemeData(_scrollbarTheme);
				_scrollbarTheme = IntPtr.Zero;
			}

			if (_tabTheme != IntPtr.Zero)
			{
				UnsafeNativeMethods.CloseThemeData(_tabTheme);
				_tabTheme = IntPtr.Zero;
			}

			if (_headerTheme != IntPtr.Zero)
			{
				UnsafeNativeMethods.CloseThemeData(_headerTheme);
				_headerTheme = IntPtr.Zero;
			}

			if (_explorerbarTheme != IntPtr.Zero)
			{
				UnsafeNativeMethods.CloseThemeData(_explorerbarTheme);
				_explorerbarTheme = IntPtr.Zero;
			}

			if (_listViewTheme != IntPtr.Zero)
			{
				UnsafeNativeMethods.CloseThemeData(_listViewTheme);
				_listViewTheme = IntPtr.Zero;
			}

			if (_editTheme != IntPtr.Zero)
			{
				UnsafeNativeMethods.CloseThemeData(_editTheme);
				_editTheme = IntPtr.Zero;
			}

			if (_tipTheme != IntPtr.Zero)
			{
				UnsafeNativeMethods.CloseThemeData(_tipTheme);
				_tipTheme = IntPtr.Zero;
			}

			if (_statusTheme != IntPtr.Zero)
			{
				UnsafeNativeMethods.CloseThemeData(_statusTheme);
				_statusTheme = IntPtr.Zero;
			}
		}

		public IntPtr ButtonTheme
		{
			get
			{
				// Once a handle is open, IsActive is not checked again, so the handle stays cached
				// even if visual styles are turned off later.
				if (_buttonTheme == IntPtr.Zero && XPTheme.IsActive)
				{
					// Reading Handle makes Windows Forms create the container's window if it does
					// not exist yet.
					_buttonTheme = UnsafeNativeMethods.OpenThemeData(this.Handle, "Button");
				}
				return _buttonTheme;
			}
		}

		public IntPtr ToolTipTheme
		{
			get
			{
				if (_tipTheme == IntPtr.Zero && XPTheme.IsActive)
				{
					_tipTheme = UnsafeNativeMethods.OpenThemeData(this.Handle, "ToolTip");
				}
				return _tipTheme;
			}
		}

		public IntPtr SpinTheme
		{
			get
			{
				if (_spinTheme == IntPtr.Zero && XPTheme.IsActive)
				{
					_spinTheme = UnsafeNativeMethods.OpenThemeData(this.Handle, "Spin");
				}
				return _spinTheme;
			}
		}

		public IntPtr ComboBoxTheme
		{
			get
			{
				if (_comboboxTheme == IntPtr.Zero && XPTheme.IsActive)
				{
					_comboboxTheme = UnsafeNativeMethods.OpenThemeData(Handle, "ComboBox");
				}
				return _comboboxTheme;
			}
		}

		public IntPtr ProgressTheme
		{
			get
			{
				if (_progressTheme == IntPtr.Zero && XPTheme.IsActive)
				{
					_progressTheme = UnsafeNativeMethods.OpenThemeData(Handle, "Progress");
				}
				return _progressTheme;
			}
		}

		public IntPtr ScrollBarTheme
		{
			get
			{
				if (_scrollbarTheme == IntPtr.Zero && XPTheme.IsActive)
				{
					_scrollbarTheme = UnsafeNativeMethods.OpenThemeData(Handle, "ScrollBar");
				}
				return _scrollbarTheme;
			}
		}

		public IntPtr TabTheme
		{
			get
			{
				if (_tabTheme == IntPtr.Zero && XPTheme.IsActive)
				{
					_tabTheme = UnsafeNativeMethods.OpenThemeData(Handle, "Tab");
				}
				return _tabTheme;
			}
		}

		public IntPtr HeaderTheme
		{
			get
			{
				if (_headerTheme == IntPtr.Zero && XPTheme.IsActive)
				{
					_headerTheme = UnsafeNativeMethods.OpenThemeData(Handle, "Header");
				}
				return _headerTheme;
			}
		}

		public IntPtr ExplorerBarTheme
		{
			get
			{
				if (_explorerbarTheme == IntPtr.Zero && XPTheme.IsActive)
				{
					_explorerbarTheme = UnsafeNativeMethods.OpenThemeData(Handle, "ExplorerBar");
				}
				return _explorerbarTheme;
			}
		}

		public IntPtr ListViewTheme
		{
			get
			{
				if (_listViewTheme == IntPtr.Zero && XPTheme.IsActive)
				{
					_listViewTheme = UnsafeNativeMethods.OpenThemeData(Handle, "ListView");
				}
				return _listViewTheme;
			}
		}

		public IntPtr EditTheme
		{
			get
			{
				if (_editTheme == IntPtr.Zero && XPTheme.IsActive)
				{
					_editTheme = UnsafeNativeMethods.OpenThemeData(Handle, "Edit");
				}
				return _editTheme;
			}
		}

		public IntPtr StatusTheme
		{
			get
			{
				if (_statusTheme == IntPtr.Zero && XPTheme.IsActive)
				{
					_statusTheme = UnsafeNativeMethods.OpenThemeData(Handle, "STATUS");
				}
				return _statusTheme;
			}
		}

		/// <summary>
		/// Window handle of the container, used by every theme property when it opens its theme.
		/// </summary>
		public IntPtr Handle
		{
			get
			{
				if (_container != null)
				{
					return _container.Handle;
				}

				return IntPtr.Zero;
			}
		}
	}
}
