/*
 * Paints an explorer-bar header background. When the current visual style file name ends with the
 * Luna style name, it draws a horizontal two-colour gradient; otherwise it fills with the system
 * control colour.
 */
using System;
using System.Text;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using GrapeCity.Win.Drawing;
using GrapeCity.Win.Native;
using GrapeCity.Win.Windows;
using XPThemes = GrapeCity.Win.Views.XPThemes;

namespace GrapeCity.Win.Drawing {
	internal sealed class ExplorerBarHelper {

		public static void DrawHeaderBackground( 
			XPThemes themes, Graphics32 g, Rectangle location ) { 
			if( location.IsEmpty ) return;
			if( location.Width <= 0 || location.Height <= 0 ) return;
			if( g == null ) return;
			// Without a theme object or an open explorer-bar theme handle, the plain fill is used.
			if( themes == null || themes.ExplorerBarTheme == IntPtr.Zero ) { 
				g.FillRectangle( SystemColors.Control, location );
				return;
			}
			StringBuilder themeNameBuf = new StringBuilder( 4096 );
			StringBuilder themeColorBuf = new StringBuilder( 255 );
			GrapeCity.Win.Native.Win32.GetCurrentThemeName( themeNameBuf, 4096, themeColorBuf, 255, string.Empty, 0 );
			int theNameLegth = 0;
			// Trims the returned name at its first zero character.
			for( int index = 0; index < themeNameBuf.Length; index++ ) { 
				if( themeNameBuf[index] == 0 ) {
					theNameLegth = index;
					break;
				}
			}
			string themeName = themeNameBuf.ToString().Substring( 0, theNameLegth );
			if( themeName.EndsWith( "Luna.msstyles" ) || themeName.EndsWith( "luna.msstyles" ) ) { 
				Color clr1 = Color.FromArgb( 255, 255, 255 );
				Color clr2 = Color.FromArgb( 198, 211, 247 );
				// The colour scheme name picks the gradient colours; other schemes keep the
				// defaults set above.
				if( themeColorBuf.ToString().StartsWith( "HomeStead" ) ) { 
					clr1 = Color.FromArgb( 255, 253, 237 );
					clr2 = Color.FromArgb( 207, 213, 168 );
				}else if( themeColorBuf.ToString().StartsWith( "Metallic" ) ) { 
					clr1 = Color.FromArgb( 255, 255, 255 );
					clr2 = Color.FromArgb( 214, 215, 224 );
				} 
				// The brush rectangle starts one pixel left of the filled area.
				Rectangle rect=location;
				rect.X --;
				rect.Width ++;
				LinearGradientBrush br = new LinearGradientBrush(
					rect, clr1, clr2, LinearGradientMode.Horizontal );
				Graphics gs = g.Graphics;
				gs.FillRectangle( br, location );
				// The wrapper is told to drop the Graphics it handed out before that Graphics is
				// disposed.
				g.ClearCreatedGraphics();
				gs.Dispose();
			} else { 
				g.FillRectangle( SystemColors.Control, location );
			}
		}
	}
}
