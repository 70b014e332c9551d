/*
 * Holds theme handles for a set of control classes, all opened against the window handle of one
 * view container supplied at construction. Each property opens its handle on first read, but only
 * while XPTheme.IsActive is true, then caches it in its own field and returns the cached value on
 * later reads. A handle stays zero while themes are inactive, so callers must treat IntPtr.Zero as
 * no theme available.
 */
using System;
using System.Windows.Forms;
using GrapeCity.Win.Drawing;
using GrapeCity.Win.Views;

namespace GrapeCity.Win.Windows
{
	/// <summary>
	/// XPTheme を管理するクラスです。
	/// </summary>
	internal partial class XPThemes : IDisposable
	{
		/// <summary>
		/// Must be non-null, since every theme handle is opened against this container's window
		/// handle.
		/// </summary>
		private ViewContainer _container = null;
		/// <summary>
		/// Zero means the handle has not been opened or was not obtained; each getter takes zero as
		/// the signal to try opening again.
		/// </summary>
		private IntPtr _buttonTheme = IntPtr.Zero;
		private IntPtr _tipTheme = IntPtr.Zero;
		private IntPtr _spinTheme = IntPtr.Zero;
		private IntPtr _comboboxTheme = IntPtr.Zero;
		private IntPtr _progressTheme = IntPtr.Zero;
		private IntPtr _scrollbarTheme = IntPtr.Zero;
		private IntPtr _tabTheme = IntPtr.Zero;
		private IntPtr _headerTheme = IntPtr.Zero;
		private IntPtr _explorerbarTheme = IntPtr.Zero;
		private IntPtr _listViewTheme = IntPtr.Zero;
		private IntPtr _editTheme = IntPtr.Zero;
		private IntPtr _statusTheme = IntPtr.Zero;

		/// <summary>
		/// 指定したビューのビューコンテナを使用して、XPThemes クラスのインスタンスを初期化します。
		/// </summary>
		/// <param name="container">ウィンドウハンドルの代わりに使用するビューコンテナ。</param>
		public XPThemes(ViewContainer container)
		{
			// A null container is rejected here with ArgumentException rather than failing later
			// when Handle is read.
			if (container == null) throw new ArgumentException();
			this._container = container;
		}

		/// <summary>
		/// Button テーマのハンドルを取得します。
		/// </summary>
		public IntPtr ButtonTheme
		{
			get
			{
				// If themes are inactive on the first read, zero is returned and nothing is
				// cached, so a later read after themes become active still opens the handle.
				if (this._buttonTheme == IntPtr.Zero && XPTheme.IsActive == true)
					this._buttonTheme = Win32.OpenThemeData(Handle, "Button");
				return this._buttonTheme;
			}
		}

		/// <summary>
		/// ToolTip テーマのハンドルを取得します。
		/// </summary>
		public IntPtr ToolTipTheme
		{
			get
			{
				if (this._tipTheme == IntPtr.Zero && XPTheme.IsActive == true)
					this._tipTheme = Win32.OpenThemeData(Handle, "ToolTip");
				return this._tipTheme;
			}
		}

		/// <summary>
		/// Spin テーマのハンドルを取得します。
		/// </summary>
		public IntPtr SpinTheme
		{
			get
			{
				// If Win32.OpenThemeData yields zero, nothing is cached and the next read calls it
				// again.
				if (this._spinTheme == IntPtr.Zero && XPTheme.IsActive == true)
					this._spinTheme = Win32.OpenThemeData(Handle, "Spin");
				return this._spinTheme;
			}
		}

		/// <summary>
		/// ComboBox テーマのハンドルを取得します。
		/// </summary>
		public IntPtr ComboBoxTheme
		{
			get
			{
				if (this._comboboxTheme == IntPtr.Zero && XPTheme.IsActive == true)
					this._comboboxTheme = Win32.OpenThemeData(Handle, "ComboBox");
				return this._comboboxTheme;
			}
		}

		/// <summary>
		/// Progress テーマのハンドルを取得します。
		/// </summary>
		public IntPtr ProgressTheme
		{
			get
			{
				if (this._progressTheme == IntPtr.Zero && XPTheme.IsActive == true)
					this._progressTheme = Win32.OpenThemeData(Handle, "Progress");
				return this._progressTheme;
			}
		}

		/// <summary>
		/// ScrollBar テーマのハンドルを取得します。
		/// </summary>
		public IntPtr ScrollBarTheme
		{
			get
			{
				if (this._scrollbarTheme == IntPtr.Zero && XPTheme.IsActive == true)
					this._scrollbarTheme = Win32.OpenThemeData(Handle, "ScrollBar");
				return this._scrollbarTheme;
			}
		}

		/// <summary>
		/// Tab テーマのハンドルを取得します。
		/// </summary>
		public IntPtr TabTheme
		{
			get
			{
				// Once cached, the handle keeps being returned even if XPTheme.IsActive later
				// turns false, because the check runs only while the field is zero.
				if (this._tabTheme == IntPtr.Zero && XPTheme.IsActive == true)
					this._tabTheme = Win32.OpenThemeData(Handle, "Tab");
				return this._tabTheme;
			}
		}

		/// <summary>
		/// Header テーマのハンドルを取得します。
		/// </summary>
		public IntPtr HeaderTheme
		{
			get
			{
				if (this._headerTheme == IntPtr.Zero && XPTheme.IsActive == true)
					this._headerTheme = Win32.OpenThemeData(Handle, "Header");
				return this._headerTheme;
			}
		}

		/// <summary>
		/// ExplorerBar テーマのハンドルを取得します。
		/// </summary>
		public IntPtr ExplorerBarTheme
		{
			get
			{
				if (this._explorerbarTheme == IntPtr.Zero && XPTheme.IsActive == true)
					this._explorerbarTheme = Win32.OpenThemeData(Handle, "ExplorerBar");
				return this._explorerbarTheme;
			}
		}

		/// <summary>
		/// ListView テーマのハンドルを取得します。
		/// </summary>
		public IntPtr ListViewTheme
		{
			get
			{
				// Each theme has its own field, so opening one theme never opens any other.
				if (this._listViewTheme == IntPtr.Zero && XPTheme.IsActive == true)
					this._listViewTheme = Win32.OpenThemeData(Handle, "ListView");
				return this._listViewTheme;
			}
		}

		/// <summary>
		/// Edit テーマのハンドルを取得します。
		/// </summary>
		public IntPtr EditTheme
		{
			get
			{
				if (this._editTheme == IntPtr.Zero && XPTheme.IsActive == true)
					this._editTheme = Win32.OpenThemeData(Handle, "Edit");
				return this._editTheme;
			}
		}

		/// <summary>
		/// Status テーマのハンドルを取得します。
		/// </summary>
		public IntPtr StatusTheme
		{
			get
			{
				if (this._statusTheme == IntPtr.Zero && XPTheme.IsActive == true)
					this._statusTheme = Win32.OpenThemeData(Handle, "STATUS");
				return this._statusTheme;
			}
		}

		/// <summary>
		/// ウィンドウハンドルを取得します。
		/// </summary>
		public IntPtr Handle
		{
			get
			{
				// Read from the container on every access rather than stored, so a theme opened
				// after the container's handle changes uses the newer handle.
				return this._container == null ? IntPtr.Zero : this._container.Handle;
			}
		}
	}
}
