/*
 * Reports whether visual-style rendering is in effect by forwarding to
 * Application.RenderWithVisualStyles. It also holds two private checks: one built on uxtheme
 * calls, and one on a non-public static Application property read through reflection.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;


namespace GrapeCity.Win
{
	internal sealed class IMApplication
	{
		/// <summary>
		/// Looked up once by name with non-public static binding; it stays null if the property is
		/// absent, which ComCtlSupportsVisualStyles treats as false.
		/// </summary>
		private static readonly PropertyInfo comCtlSupportsVisualStylesPropertyEntry = typeof( Application ).GetProperty( "ComCtlSupportsVisualStyles", BindingFlags.Static | BindingFlags.NonPublic );
		public static bool RenderWithVisualStyles
		{
			get
			{
				return Application.RenderWithVisualStyles;
			}
		}

		[DllImport( "uxtheme.dll", CharSet = CharSet.Auto )]
		private static extern int GetThemeAppProperties();

		private static bool IsVisualStylesSupported
		{
			get
			{
				// The theme application properties are cast to VisualStyleState; only the
				// client-area and client-plus-nonclient values count as enabled.
				VisualStyleState visualStyleState = (VisualStyleState)GetThemeAppProperties();
				bool flag = visualStyleState == VisualStyleState.ClientAreaEnabled || visualStyleState == VisualStyleState.ClientAndNonClientAreasEnabled;
				if (flag)
				{
					// Opening the BUTTON theme class confirms that a theme can actually be loaded;
					// the handle is closed at once because only its presence matters.
					IntPtr hTheme = GrapeCity.Framework.Spread.InputMan.CellType.Platform.UnsafeNativeMethods.OpenThemeData( IntPtr.Zero, "BUTTON" );
					if (hTheme != IntPtr.Zero)
					{
						CloseThemeData( hTheme );
						return true;
					}
					return false;
				}
				return flag;
			}
		}

		private static bool ComCtlSupportsVisualStyles
		{
			get
			{
				return IMApplication.comCtlSupportsVisualStylesPropertyEntry != null && Convert.ToBoolean( IMApplication.comCtlSupportsVisualStylesPropertyEntry.GetValue( null, null ) );
			}
		}

		[DllImport( "uxtheme.dll", CharSet = CharSet.Auto )]
		private static extern int CloseThemeData(IntPtr hTheme);
	}
}
