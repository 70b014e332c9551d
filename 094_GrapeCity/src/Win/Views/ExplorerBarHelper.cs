/*
 * Fills the header strip of an explorer-bar style panel. Without an opened explorer-bar theme
 * handle, or when the current visual style file is not a Luna one, it fills the area with the
 * system control colour. Otherwise it paints a horizontal gradient whose two end colours are
 * picked from the colour scheme name.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi;
using GrapeCity.Framework.Spread.InputMan.CellType.Platform;
using Graphics = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.Graphics;
using SolidBrush = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.SolidBrush;
using LinearGradientBrush = System.Drawing.Drawing2D.LinearGradientBrush;

namespace GrapeCity.Win.Views
{
	internal sealed class ExplorerBarHelper
	{
		public static void DrawHeaderBackground(XPThemes xpThemes, Graphics graphics, Rectangle rectangle)
		{
		    if ((rectangle.IsEmpty) || (rectangle.Width <= 0)
		        || (rectangle.Height <= 0)) return;
            if (graphics == null) return;

			if (xpThemes == null || xpThemes.ExplorerBarTheme == IntPtr.Zero)
			{
				using (var br = new SolidBrush(SystemColors.Control))
				{
					graphics.FillRectangle(br, rectangle);
				}
			}
			else
			{
				// The native call writes null-terminated names into these preallocated buffers.
				// The theme name is then cut at its first null character.
				string themeFileName = new String('$', 4096);
				string colorFileName = new String(' ', 255);
				UnsafeNativeMethods.GetCurrentThemeName(themeFileName, 4096, colorFileName, 255, string.Empty, 0);
				// If no null character is found, index stays 0 and the cut name is empty. The Luna
				// test then fails, and the plain control-colour fill is used.
				int index = 0;
				for (int i = 0; i < themeFileName.Length; i++)
				{
					if (themeFileName[i] == 0)
					{
						index = i;
						break;
					}
				}
                // 当前主题不为luna主题时，按灰色风格绘制头部
                if (themeFileName.Substring(0, index).EndsWith("Luna.msstyles")
					|| themeFileName.Substring(0, index).EndsWith("luna.msstyles"))
				{
					Color beginColor;
					Color endColor;
					if (colorFileName.StartsWith("HomeStead"))
					{
						beginColor = Color.FromArgb(255, 253, 237);
						endColor = Color.FromArgb(207, 213, 168);
					}
					else if (colorFileName.StartsWith("Metallic"))
					{
						beginColor = Color.FromArgb(255, 255, 255);
						endColor = Color.FromArgb(214, 215, 224);
				
					}
					else
					{
						beginColor = Color.FromArgb(255, 255, 255);
						endColor = Color.FromArgb(198, 211, 247);

					}
          
					// The gradient bounds start one pixel further left and are one pixel wider
					// than the area filled. The fill itself still uses the original rectangle.
					var rec = rectangle;
					rec.X--;
					rec.Width++;
					var backBrush = new LinearGradientBrush(rec, beginColor, endColor, LinearGradientMode.Horizontal);
				
					var g = Graphics.ToGdiplusGraphics(graphics);
					g.FillRectangle(backBrush, rectangle);
					g.Dispose();
				}
				else
				{
					using (var br = new SolidBrush(SystemColors.Control))
					{
						graphics.FillRectangle(br, rectangle);
					}
				}
			}
		}
	}
}
