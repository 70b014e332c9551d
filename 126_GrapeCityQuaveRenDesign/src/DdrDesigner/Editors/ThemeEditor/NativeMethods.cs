/*
 * Reads the border color of the themed combo box drop-down button through the Windows visual
 * styles API. When that fails, it falls back to the system ActiveBorder color, and either result
 * is cached for the process. IsAppThemed allows the theme lookup only on suitable OS and comctl32
 * versions.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Editors.ThemeEditor
{
	internal static class NativeMethods
	{
		private struct DLLVERSIONINFO
		{
			public int cbSize;

			public int dwMajorVersion;

			public int dwMinorVersion;

			public int dwBuildNumber;

			public int dwPlatformID;
		}

		/// <summary>
		/// Stays Color.Empty until ActiveBorderColor first resolves it; after that the cached value
		/// is returned without any native calls.
		/// </summary>
		private static Color activeBorderColor;

		private static readonly int CP_DROPDOWNBUTTON;

		private static readonly int CBXS_NORMAL;

		private static readonly int TMT_BORDERCOLOR;

		public static Color ActiveBorderColor
		{
			get
			{
				if (activeBorderColor.IsEmpty)
				{
					if (IsAppThemed)
					{
						// A temporary combo box supplies the window handle that OpenThemeData
						// needs.
						ComboBox comboBox = new ComboBox();
						try
						{
							// GetThemeColor is declared with PreserveSig false, so a failing
							// result is raised as an exception. That exception is swallowed below,
							// leaving the color empty so the fallback applies.
							GetThemeColor(OpenThemeData(comboBox.Handle, "Combobox"), CP_DROPDOWNBUTTON, CBXS_NORMAL, TMT_BORDERCOLOR, out int color);
							activeBorderColor = ColorTranslator.FromWin32(color);
						}
						catch (Exception)
						{
						}
						finally
						{
							comboBox.Dispose();
						}
					}
					if (activeBorderColor.IsEmpty)
					{
						// Also reached on unthemed systems, so the property never returns an empty
						// color.
						activeBorderColor = Color.FromKnownColor(KnownColor.ActiveBorder);
					}
				}
				return activeBorderColor;
			}
		}

		private static bool IsAppThemed
		{
			get
			{
				try
				{
					OperatingSystem oSVersion = Environment.OSVersion;
					PlatformID platform = oSVersion.Platform;
					// Passes for Windows NT 5.1 and later 5.x releases, or for any OS whose major
					// version is above 5.
					if ((platform == PlatformID.Win32NT && oSVersion.Version.Major == 5 && oSVersion.Version.Minor >= 1) || oSVersion.Version.Major > 5)
					{
						DLLVERSIONINFO dLLVERSIONINFO = default(DLLVERSIONINFO);
						// cbSize must hold the struct size before DllGetVersion is called; a
						// return of 0 means success.
						dLLVERSIONINFO.cbSize = Marshal.SizeOf(typeof(DLLVERSIONINFO));
						if (DllGetVersion(ref dLLVERSIONINFO) == 0)
						{
							return dLLVERSIONINFO.dwMajorVersion >= 5;
						}
					}
				}
				catch (Exception)
				{
				}
				return false;
			}
		}

		static NativeMethods()
		{
			activeBorderColor = Color.Empty;
			CP_DROPDOWNBUTTON = 1;
			CBXS_NORMAL = 1;
			TMT_BORDERCOLOR = 3801;
		}

		[DllImport("Comctl32.dll", CharSet = CharSet.Unicode, ExactSpelling = true, EntryPoint = "DllGetVersion")]
		private static extern int DllGetVersion(ref DLLVERSIONINFO s);

		[DllImport("uxtheme.dll", CharSet = CharSet.Unicode, EntryPoint = "OpenThemeData")]
		private static extern IntPtr OpenThemeData(IntPtr hwnd, string classes);

		[DllImport("uxtheme.dll", CharSet = CharSet.Unicode, PreserveSig = false, ExactSpelling = true, EntryPoint = "CloseThemeData")]
		private static extern int CloseThemeData(IntPtr hwnd);

		[DllImport("uxTheme.dll", CharSet = CharSet.Unicode, PreserveSig = false, ExactSpelling = true, EntryPoint = "GetThemeColor")]
		private static extern void GetThemeColor(IntPtr hTheme, int partID, int stateID, int propID, out int color);
	}
}
