/*
 * Draws small button glyphs: plain, double, underlined and overlined arrow heads, dots, zoom boxes
 * and double chevrons. It also picks a theme-dependent symbol color and rounds floating-point
 * values. The arrow and dot methods share one signature: direction -1 only measures and returns
 * the glyph size, while any other direction draws at (x, y) and returns an empty Size. The arrows
 * are built from DrawArrowHead triangles and DrawArrowLine bars, stepping the origin along the
 * axis between parts. With drawDisabled, a white copy is painted one pixel down and right before
 * the colored copy. XPDoubleArrow and the zoom glyphs draw through a System.Drawing.Graphics
 * created on the wrapper's device context.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Security.Permissions;
using System.Windows.Forms;
using GrapeCity.Framework.Spread.InputMan.CellType;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi;
using GrapeCity.Framework.Spread.InputMan.CellType.Views;
using GrapeCity.Win;
using GrapeCity.Framework.Spread.InputMan.CellType.Platform;
using Graphics = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.Graphics;
using SolidBrush = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.SolidBrush;
namespace GrapeCity.Win.Views.Drawing; using SolidPen = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.SolidPen; internal class SymbolHelper { 
 /// <summary>
 /// With direction -1 this returns width (baseSize&gt;&gt;1)+1 and height baseSize. For baseSize 9
 /// that is 5 x 9, which matches a left- or right-pointing head of depth 4, since such a head fills
 /// depth+1 columns and 2*depth+1 rows.
 /// </summary>
 public static Size SingleArrow(Graphics graphics, int x, int y, int baseSize, int direction, Color color, bool drawDisabled) 
 { 
 
 if (direction == -1) 
 { 
 return new Size((baseSize >> 1) + 1, baseSize); 
 } 
 
 // The white copy is drawn first, offset by (1,1), so the colored head painted next covers it and
 // only its lower-right edge stays visible.
 if (drawDisabled) 
 { 
 DrawArrowHead(graphics, x + 1, y + 1, baseSize >> 1, direction, Color.White); 
 } 
 DrawArrowHead(graphics, x, y, baseSize >> 1, direction, color); 


 return new Size(); 
 } 
 
 /// <summary>
 /// Draws two heads of depth (baseSize&gt;&gt;1)-1 one after another along the axis. Example with
 /// baseSize 9: depth is 3, each head is 4 by 7 pixels and the second starts 4 pixels on, so the
 /// measured size is 8 x 7.
 /// </summary>
 public static Size DoubleArrow(Graphics graphics, int x, int y, int baseSize, int direction, Color color, bool drawDisabled)
 {
 if (direction == -1)
 {
 return new Size(((baseSize >> 1) + 1 - 1) * 2, baseSize - 2);
 }
 int i = (baseSize >> 1) - 1;
 // Odd directions step the second head along Y and even directions step it along X. The same
 // parity picks horizontal bars in DrawArrowLine in the underline and overline methods.
 bool RR = ((direction % 2) != 0);
 if (drawDisabled)
 {
 DrawArrowHead(graphics, x + 1, y + 1, i, direction, Color.White);
 }

 DrawArrowHead(graphics, x, y, i, direction, color);

 // Advancing by depth+1 puts the second head directly against the first, because a head spans
 // depth+1 pixels along this axis.
 if (RR)
 {
 y = y + i + 1;
 }
 else
 {
 x = x + i + 1;
 }
 if (drawDisabled)
 {
 DrawArrowHead(graphics, x + 1, y + 1, i, direction, Color.White);
 }
 DrawArrowHead(graphics, x, y, i, direction, color);
 return Size.Empty;
 }
 /// <summary>
 /// Combines one head of depth baseSize&gt;&gt;1 with a single bar of length 2*depth+1, as long as
 /// the head is wide across the axis. The measured width is (baseSize&gt;&gt;1)+2, so baseSize 9
 /// reports 6 x 9.
 /// </summary>
 public static Size ArrowUnderline(Graphics graphics, int x, int y, int baseSize, int direction, Color color, bool drawDisabled)
 {
 if (direction == -1)
 {
 return new Size(((baseSize >> 1) + 1) + 1, baseSize);
 }
 int size = baseSize >> 1;
 bool flag = ((direction % 2) != 0);
 // Directions above 1 draw the bar first and the head after it. Directions 0 and 1 draw the head
 // first, so the bar lands on the other side. The overline methods use the reverse test.
 if (direction > 1)
 {
 if (drawDisabled)
 {
 DrawArrowLine(graphics, x + 1, y + 1, size, 0, flag, Color.White);
 }
 DrawArrowLine(graphics, x, y, size, 0, flag, color);
 // When the bar comes first, the head starts 2 pixels on, which leaves one blank pixel between
 // them.
 if (flag)
 {
 y = y + 2;
 }
 else
 {
 x = x + 2;
 }
 if (drawDisabled)
 {
 DrawArrowHead(graphics, x + 1, y + 1, size, direction, Color.White);
 }
 DrawArrowHead(graphics, x, y, size, direction, color);
 }
 else
 {
 if (drawDisabled)
 {
 DrawArrowHead(graphics, x + 1, y + 1, size, direction, Color.White);
 }
 DrawArrowHead(graphics, x, y, size, direction, color);
 // When the head comes first, stepping size+2 skips the size+1 pixels the head covers plus one
 // blank pixel. With size 4 the bar sits at offset 6.
 if (flag)
 {
 y = (y + size) + 2;
 }
 else
 {
 x = (x + size) + 2;
 }
 if (drawDisabled)
 {
 DrawArrowLine(graphics, x + 1, y + 1, size, 0, flag, Color.White);
 }
 DrawArrowLine(graphics, x, y, size, 0, flag, color);
 }
 return Size.Empty;
 }
 /// <summary>
 /// Same layout as ArrowUnderline but with DrawArrowLine style 1: two one-pixel bars two pixels
 /// apart. The bar block is therefore 3 pixels deep, and the measured width is
 /// (baseSize&gt;&gt;1)+5.
 /// </summary>
 public static Size ArrowDoubleUnderline(Graphics graphics, int x, int y, int baseSize, int direction, Color color, bool drawDisabled)
 {
 if (direction == -1)
 {
 return new Size(((baseSize >> 1) + 1) + 4, baseSize);
 }
 int i = baseSize >> 1;
 Boolean RR = ((direction % 2) != 0);
 if (direction > 1)
 {
 if (drawDisabled)
 {
 DrawArrowLine(graphics, x + 1, y + 1, i, 1, RR, Color.White);
 }
 DrawArrowLine(graphics, x, y, i, 1, RR, color);
 // Bars at offsets 0 and 2, followed by one blank pixel, put the head at offset 4.
 if (RR)
 {
 y = y + 4;
 }
 else
 {
 x = x + 4;
 }
 if (drawDisabled)
 {
 DrawArrowHead(graphics, x + 1, y + 1, i, direction, Color.White);
 }
 DrawArrowHead(graphics, x, y, i, direction, color);
 }
 else
 {
 if (drawDisabled)
 {
 DrawArrowHead(graphics, x + 1, y + 1, i, direction, Color.White);
 }
 DrawArrowHead(graphics, x, y, i, direction, color);
 // After the head, the first bar starts at i+2, and style 1 draws the second bar two pixels
 // further on.
 if (RR)
 {
 y = y + i + 2;
 }
 else
 {
 x = x + i + 2;
 }
 if (drawDisabled)
 {
 DrawArrowLine(graphics, x + 1, y + 1, i, 1, RR, Color.White);
 }
 DrawArrowLine(graphics, x, y, i, 1, RR, color);
 }
 return new Size();
 }
 public static Size ArrowThickUnderline(Graphics graphics, int x, int y, int baseSize, int direction, Color color, bool drawDisabled)
 {
 if (direction == -1)
 {
 return new Size((baseSize >> 1) + 1 + 3, baseSize);
 }
 int num = baseSize >> 1;
 bool flag = (direction % 2) != 0;
 if (direction > 1)
 {
 if (drawDisabled)
 {
 DrawArrowLine(graphics, x + 1, y + 1, num, 2, flag, Color.White);
 }
 DrawArrowLine(graphics, x, y, num, 2, flag, color);
 if (flag)
 {
 y += 3;
 }
 else
 {
 x += 3;
 }
 if (drawDisabled)
 {
 DrawArrowHead(graphics, x + 1, y + 1, num, direction, Color.White);
 }
 DrawArrowHead(graphics, x, y, num, direction, color);
 }
 else
 {
 if (drawDisabled)
 {
 DrawArrowHead(graphics, x + 1, y + 1, num, direction, Color.White);
 }
 DrawArrowHead(graphics, x, y, num, direction, color);
 if (flag)
 {
 y += num + 2;
 }
 else
 {
 x += num + 2;
 }
 if (drawDisabled)
 {
 DrawArrowLine(graphics, x + 1, y + 1, num, 2, flag, Color.White);
 }
 DrawArrowLine(graphics, x, y, num, 2, flag, color);
 }
 return new Size();
 }
 /// <summary>
 /// Mirror of ArrowUnderline. The branch test is direction &lt; 2, so directions 0 and 1 get the
 /// bar before the head and larger directions get it after. The measured width is
 /// (baseSize&gt;&gt;1)+3.
 /// </summary>
 public static Size ArrowOverline(Graphics graphics, int x, int y, int baseSize, int direction, Color color, bool drawDisabled)
 {
 if (direction == -1)
 {
 return new Size((baseSize >> 1) + 1 + 2, baseSize);
 }
 int num = baseSize >> 1;
 bool flag = (direction % 2) != 0;
 if (direction < 2)
 {
 if (drawDisabled)
 {
 DrawArrowLine(graphics, x + 1, y + 1, num, 0, flag, Color.White);
 }
 DrawArrowLine(graphics, x, y, num, 0, flag, color);
 if (flag)
 {
 y += 2;
 }
 else
 {
 x += 2;
 }
 if (drawDisabled)
 {
 DrawArrowHead(graphics, x + 1, y + 1, num, direction, Color.White);
 }
 DrawArrowHead(graphics, x, y, num, direction, color);
 }
 else
 {
 if (drawDisabled)
 {
 DrawArrowHead(graphics, x + 1, y + 1, num, direction, Color.White);
 }
 DrawArrowHead(graphics, x, y, num, direction, color);
 if (flag)
 {
 y = (y + num) + 2;
 }
 else
 {
 x = (x + num) + 2;
 }
 if (drawDisabled)
 {
 DrawArrowLine(graphics, x + 1, y + 1, num, 0, flag, Color.White);
 }
 DrawArrowLine(graphics, x, y, num, 0, flag, color);
 }
 return new Size();
 }
 /// <summary>
 /// Overline counterpart of ArrowDoubleUnderline with the same offsets; only the choice of which
 /// directions put the bar first is swapped.
 /// </summary>
 public static Size ArrowDoubleOverline(Graphics graphics, int x, int y, int baseSize, int direction, Color color, bool drawDisabled)
 {
 if (direction == -1)
 {
 return new Size(((baseSize >> 1) + 1) + 4, baseSize);
 }
 int i = baseSize >> 1;
 bool RR = ((direction % 2) != 0);
 if (direction < 2)
 {
 if (drawDisabled)
 {
 DrawArrowLine(graphics, x + 1, y + 1, i, 1, RR, Color.White);
 }
 DrawArrowLine(graphics, x, y, i, 1, RR, color);
 if (RR)
 {
 y = y + 4;
 }
 else
 {
 x = x + 4;
 }
 if (drawDisabled)
 {
 DrawArrowHead(graphics, x + 1, y + 1, i, direction, Color.White);
 }
 DrawArrowHead(graphics, x, y, i, direction, color);
 }
 else
 {
 if (drawDisabled)
 {
 DrawArrowHead(graphics, x + 1, y + 1, i, direction, Color.White);
 }
 DrawArrowHead(graphics, x, y, i, direction, color);
 if (RR)
 {
 y = y + i + 2;
 }
 else
 {
 x = x + i + 2;
 }
 if (drawDisabled)
 {
 DrawArrowLine(graphics, x + 1, y + 1, i, 1, RR, Color.White);
 }
 DrawArrowLine(graphics, x, y, i, 1, RR, color);
 }
 return new Size();
 }
 /// <summary>
 /// Overline counterpart of ArrowThickUnderline: same style-2 bar and offsets, with the bar placed
 /// first for directions 0 and 1.
 /// </summary>
 public static Size ArrowThickOverline(Graphics graphics, int x, int y, int baseSize, int direction, Color color, bool drawDisabled)
 {
 if (direction == -1)
 {
 return new Size(((baseSize >> 1) + 1) + 3, baseSize);
 }
 int i = baseSize >> 1;
 Boolean RR = ((direction % 2) != 0);
 if (direction < 2)
 {
 if (drawDisabled)
 {
 DrawArrowLine(graphics, x + 1, y + 1, i, 2, RR, Color.White);
 }
 DrawArrowLine(graphics, x, y, i, 2, RR, color);
 if (RR)
 {
 y = y + 3;
 }
 else
 {
 x = x + 3;
 }
 if (drawDisabled)
 {
 DrawArrowHead(graphics, x + 1, y + 1, i, direction, Color.White);
 }
 DrawArrowHead(graphics, x, y, i, direction, color);
 }
 else
 {
 if (drawDisabled)
 {
 DrawArrowHead(graphics, x + 1, y + 1, i, direction, Color.White);
 }
 DrawArrowHead(graphics, x, y, i, direction, color);
 if (RR)
 {
 y = y + i + 2;
 }
 else
 {
 x = x + i + 2;
 }
 if (drawDisabled)
 {
 DrawArrowLine(graphics, x + 1, y + 1, i, 2, RR, Color.White);
 }
 DrawArrowLine(graphics, x, y, i, 2, RR, color);
 }
 return new Size();
 }
 /// <summary>
 /// The dot diameter comes from baseSize as ((baseSize&gt;&gt;1)-1)*2-1, so baseSize 9 gives 5 and
 /// measures 5 x 5. It is drawn with GDI Ellipse, using a pen and brush of the same color so the
 /// outline and fill match.
 /// </summary>
 public static Size SymbolDot(Graphics graphics, int x, int y, int baseSize, int direction, Color color, bool drawDisabled)
 {
 int i = ((baseSize >> 1) - 1) * 2;
 i--;
 if (direction == -1)
 {
 return new Size(i, i);
 }
 IntPtr intPtr = IntPtr.Zero;
 IntPtr intPtr2 = IntPtr.Zero;
 if (drawDisabled)
 {
 SolidPen solidPen = new SolidPen(Color.White);
 SolidBrush solidBrush = new SolidBrush(Color.White);
 // SelectObject returns the object that was selected before. Both are put back before the pen and
 // brush are disposed, so the device context is not left holding handles to deleted objects.
 intPtr = graphics.DeviceContext.SelectObject(solidPen.Handle);
 intPtr2 = graphics.DeviceContext.SelectObject(solidBrush.Handle);
 UnsafeNativeMethods.Ellipse(graphics.DeviceContext.Handle, x + 1, y + 1, x + i + 2 + 1, y + i + 2 + 1);
 graphics.DeviceContext.SelectObject(intPtr);
 graphics.DeviceContext.SelectObject(intPtr2);
 solidPen.Dispose();
 solidBrush.Dispose();
 }
 SolidBrush solidBrush2 = new SolidBrush(color);
 SolidPen solidPen2 = new SolidPen(color);
 intPtr = graphics.DeviceContext.SelectObject(solidPen2.Handle);
 intPtr2 = graphics.DeviceContext.SelectObject(solidBrush2.Handle);
 UnsafeNativeMethods.Ellipse(graphics.DeviceContext.Handle, x + 1, y + 1, x + i + 2 + 1, y + i + 2 + 1);
 graphics.DeviceContext.SelectObject(intPtr);
 graphics.DeviceContext.SelectObject(intPtr2);
 solidPen2.Dispose();
 solidBrush2.Dispose();
 return new Size();
 }
 /// <summary>
 /// Fills a solid triangle one 1-pixel strip at a time. Strip j is 2j+1 long and there are depth+1
 /// strips, so the head is depth+1 deep and 2*depth+1 across. Negative depth draws nothing, and
 /// depth 0 draws a single pixel.
 /// </summary>
 private static void DrawArrowHead(Graphics graphics, int x, int y, int depth, int direction, Color color)
 {
 if (depth < 0)
 {
 return;
 }
 SolidBrush brush = new SolidBrush(color);
 // direction is shifted left by 8 to compare with the ButtonSymbols values. A direction that
 // matches none of the four cases draws nothing, but the brush is still disposed.
 switch ((ButtonSymbols)(direction << 8))
 {
 // Columns grow taller to the right from a tip at x, centred on row y+depth, giving a head that
 // points left.
 case ButtonSymbols.Arrow:
 for (int j = 0; j <= depth; j++)
 {
 graphics.FillRectangle(brush, new Rectangle(new Point(x + j, y + depth - j), new Size(1, (j + j) + 1)));
 }
 break;

 // Rows widen downward from a tip at column x+depth, giving a head that points up.
 case ButtonSymbols.Up:
 for (int k = 0; k <= depth; k++)
 {
 graphics.FillRectangle(brush, new Rectangle(new Point(x + depth - k, y + k), new Size((k + k) + 1, 1)));
 }
 break;

 // Columns grow taller to the left from a tip at column x+depth, giving a head that points right.
 case ButtonSymbols.Right:
 for (int i = 0; i <= depth; i++)
 {
 graphics.FillRectangle(brush, new Rectangle(new Point(x + depth - i, y + depth - i), new Size(1, (i + i) + 1)));
 }
 break;

 // Rows narrow downward from 2*depth+1 wide at y to a tip at y+depth, giving a head that points
 // down. For example, depth 2 gives widths 5, 3 and 1.
 case ButtonSymbols.Down:
 for (int l = 0; l <= depth; l++)
 {
 graphics.FillRectangle(brush, new Rectangle(new Point(x + l, y + l), new Size((depth + depth) - (l + l) + 1, 1)));
 }
 break;
 }
 brush.Dispose();
 }
 /// <summary>
 /// Draws the bar of an underline or overline, with length 2*paraLen+1 so it spans the head's
 /// width. paraD selects the style: 0 is one line, 1 is two lines two pixels apart, and 2 is two
 /// adjacent lines. Other values, or paraLen of 0 or less, draw nothing. paraTopBottom true draws
 /// horizontal lines stacked in Y; false draws vertical lines stacked in X.
 /// </summary>
 private static void DrawArrowLine(Graphics paraGraphics, int paraX, int paraY, int paraLen, int paraD, Boolean paraTopBottom, Color paraColor)
 {
 if (paraLen <= 0)
 {
 return;
 }
 int i = (paraLen * 2) + 1;
 SolidPen solidPen = new SolidPen(paraColor);
 switch (paraD)
 {
 case 0:
 if (paraTopBottom)
 {
 paraGraphics.DrawLine(solidPen, new Point(paraX, paraY), new Point(paraX + i, paraY));
 }
 else
 {
 paraGraphics.DrawLine(solidPen, new Point(paraX, paraY), new Point(paraX, paraY + i));
 }
 break;

 case 1:
 if (paraTopBottom)
 {
 paraGraphics.DrawLine(solidPen, new Point(paraX, paraY), new Point(paraX + i, paraY));
 paraGraphics.DrawLine(solidPen, new Point(paraX, paraY + 2), new Point(paraX + i, paraY + 2));
 }
 else
 {
 paraGraphics.DrawLine(solidPen, new Point(paraX, paraY), new Point(paraX, paraY + i));
 paraGraphics.DrawLine(solidPen, new Point(paraX + 2, paraY), new Point(paraX + 2, paraY + i));
 }
 break;

 case 2:
 if (paraTopBottom)
 {
 paraGraphics.DrawLine(solidPen, new Point(paraX, paraY), new Point(paraX + i, paraY));
 paraGraphics.DrawLine(solidPen, new Point(paraX, paraY + 1), new Point(paraX + i, paraY + 1));
 }
 else
 {
 paraGraphics.DrawLine(solidPen, new Point(paraX, paraY), new Point(paraX, paraY + i));
 paraGraphics.DrawLine(solidPen, new Point(paraX + 1, paraY), new Point(paraX + 1, paraY + i));
 }
 break;
 }
 solidPen.Dispose();
 }
 /// <summary>
 /// Returns a fixed symbol color chosen from the current visual style file name, its color scheme
 /// name and the button state. It returns Color.Empty when the style file matches neither name
 /// tested below.
 /// </summary>
 public static Color GetThemeColor(ButtonSymbols buttonSymbols, ButtonState state)
 {
 Color empty = Color.Empty;
 string text = new string('$', 4096);
 string text2 = new string(' ', 255);
 // GetCurrentThemeName fills the first buffer with the style file path and the second with the
 // color scheme name; the size buffer is not requested.
 UnsafeNativeMethods.GetCurrentThemeName(text, 4096, text2, 255, string.Empty, 0);
 int num = 0;
 // The path ends at the first NUL character. If none is found, num stays 0, the substring is
 // empty, neither name test matches and Color.Empty is returned.
 for (int i = 0; i < text.Length; i++)
 {
 if (text[i] == '\0')
 {
 num = i;
 break;
 }
 }
 // Both capitalisations are tested because EndsWith with a plain string is case-sensitive.
 if (text.Substring(0, num).EndsWith("Luna.msstyles") || text.Substring(0, num).EndsWith("luna.msstyles"))
 {
 // The inactive state takes priority over the color scheme. The scheme name is checked with
 // StartsWith because the buffer holds more characters than the name itself.
 if ((state & ButtonState.Inactive) != 0)
 {
 empty = Color.FromArgb(201, 201, 194);
 }
 else if (text2.StartsWith("HomeStead"))
 {
 empty = Color.FromArgb(255, 255, 255);
 }
 else if (text2.StartsWith("Metallic"))
 {
 empty = Color.FromArgb(63, 61, 61);
 }
 else
 {
 empty = Color.FromArgb(77, 97, 133);
 }
 return empty;
 }
 if (text.Substring(0, num).EndsWith("Aero.msstyles") || text.Substring(0, num).EndsWith("aero.msstyles"))
 {
 // Values of OSInfo.Current.Name below 289 use this first palette; all other values use the second
 // one below.
 if ((int)OSInfo.Current.Name < 289)
 {
 if ((state & ButtonState.Inactive) != 0)
 {
 empty = Color.FromArgb(151, 151, 151);
 }
 else if (state == ButtonState.Normal)
 {
 empty = Color.FromArgb(102, 102, 102);
 }
 else
 {
 empty = Color.FromArgb(23, 75, 103);
 }
 }
 else if ((state & ButtonState.Inactive) != 0)
 {
 empty = Color.FromArgb(96, 96, 96);
 }
 else if (state == ButtonState.Normal)
 {
 empty = Color.FromArgb(96, 96, 96);
 }
 else if (state == ButtonState.Pushed)
 {
 // Pushed is compared with ==, so a state that combines Pushed with other flags falls through to
 // the last color.
 empty = Color.FromArgb(255, 255, 255);
 }
 else
 {
 empty = Color.FromArgb(0, 0, 0);
 }
 }
 return empty;
 }
 /// <summary>
 /// Empty rectangles draw nothing. For a pushed, active button in a non-flat style, the layout
 /// moves one pixel right and down before the chevrons are drawn; flat or inactive buttons keep the
 /// original rectangle.
 /// </summary>
 public static void XPDoubleArrow(Graphics graphics, FlatStyle style, Rectangle rectangle, ButtonState state, ButtonSymbols buttonSymbols, Color arrowColor)
 {
 if (rectangle.Width <= 0 || rectangle.Height <= 0)
 {
 return;
 }
 bool inactive = (state & ButtonState.Inactive) != 0;
 bool pushed = (state & ButtonState.Pushed) == ButtonState.Pushed;
 Rectangle rctLayout = rectangle;
 if (style != FlatStyle.Flat && !inactive && pushed)
 {
 rctLayout.Offset(1, 1);
 }
 DrawStaticDoubleArrow(graphics, style, rctLayout, state, buttonSymbols, arrowColor);
 }
 /// <summary>
 /// Draws two overlapping square outlines in a box centred in rectangle, 2*ScaleX(4)+1 pixels
 /// across, using SystemColors.GrayText when disabled. When ScaleX(4) and ScaleY(4) return 4, the
 /// box is 9 x 9 and starts 5 pixels left of and above the centre.
 /// </summary>
 public static void DrawZoomIn(Graphics graphics, Rectangle rectangle, Color foreColor, ButtonState state, bool enabled)
 {
 if (rectangle.Width <= 0 || rectangle.Height <= 0)
 {
 return;
 }
 Color clr = foreColor;
 if (!enabled)
 {
 clr = SystemColors.GrayText;
 }
 Point location = rectangle.Location;
 location.Offset(rectangle.Width / 2, rectangle.Height / 2);
 location.Offset(-(DpiHelper.ScaleX(4) + 1), -(DpiHelper.ScaleY(4) + 1));
 Rectangle rect = new Rectangle(location, new Size((DpiHelper.ScaleX(4) * 2) + 1, (DpiHelper.ScaleY(4) * 2) + 1));
 Rectangle rectangle2 = rectangle;
 rectangle2.Intersect(rect);
 // The device context's clip region is saved here and written back at the end, so the SetClip
 // below does not carry over to later drawing.
 IntPtr clippingRegion = graphics.DeviceContext.ClippingRegion;
 graphics.SetClip(rectangle2, CombineMode.Intersect);
 int num = DpiHelper.ScaleY(5);
 int num2 = DpiHelper.ScaleY(7);
 int num3 = 1;
 // The small square of ScaleY(5) sits at the box's top-left, and the large square of ScaleY(7)
 // sits at its bottom-right.
 Rectangle rect2 = new Rectangle(rect.X, rect.Y, num, num);
 Rectangle rect3 = new Rectangle(rect.X + rect.Width - num2, rect.Y + rect.Width - num2, num2, num2);
 System.Drawing.Graphics graphics2 = System.Drawing.Graphics.FromHdc(graphics.DeviceContext.Handle);
 System.Drawing.Pen pen = new System.Drawing.Pen(clr, num3);
 // DrawRectangle covers width+1 pixels, so passing size-1 makes the outline exactly num2 pixels.
 // The large square is drawn first and then excluded from the clip, which hides the small square's
 // overlapping corner behind it.
 graphics2.DrawRectangle(pen, rect3.X, rect3.Y, num2 - num3, num2 - num3);
 graphics2.ExcludeClip(rect3);
 graphics2.DrawRectangle(pen, rect2.X, rect2.Y, num - num3, num - num3);
 pen.Dispose();
 graphics2.Dispose();


 graphics.DeviceContext.ClippingRegion = clippingRegion;
 }
 /// <summary>
 /// Uses the same box and clipping as DrawZoomIn with the squares swapped. The small bottom-right
 /// square is drawn first and excluded, so the large top-left square appears behind it.
 /// </summary>
 public static void DrawZoomOut(Graphics graphics, Rectangle rectangle, Color foreColor, ButtonState state, bool enabled)
 {
 if (rectangle.Width <= 0 || rectangle.Height <= 0)
 {
 return;
 }
 Color clr = foreColor;
 if (!enabled)
 {
 clr = SystemColors.GrayText;
 }
 Point location = rectangle.Location;
 location.Offset(rectangle.Width / 2, rectangle.Height / 2);
 location.Offset(-(DpiHelper.ScaleX(4) + 1), -(DpiHelper.ScaleY(4) + 1));
 Rectangle rect = new Rectangle(location, new Size((DpiHelper.ScaleX(4) * 2) + 1, (DpiHelper.ScaleY(4) * 2) + 1));
 Rectangle rectangle2 = rectangle;
 rectangle2.Intersect(rect);
 IntPtr clippingRegion = graphics.DeviceContext.ClippingRegion;
 graphics.SetClip(rectangle2, CombineMode.Intersect);
 int num = DpiHelper.ScaleY(5);
 int num2 = DpiHelper.ScaleY(7);
 int num3 = 1;
 Rectangle rect2 = new Rectangle(rect.X + rect.Width - num, rect.Y + rect.Width - num, num, num);
 Rectangle rect3 = new Rectangle(rect.X, rect.Y, num2, num2);
 System.Drawing.Graphics graphics2 = System.Drawing.Graphics.FromHdc(graphics.DeviceContext.Handle);
 System.Drawing.Pen pen = new System.Drawing.Pen(clr, num3);
 graphics2.DrawRectangle(pen, rect2.X, rect2.Y, num - num3, num - num3);
 graphics2.ExcludeClip(rect2);
 graphics2.DrawRectangle(pen, rect3.X, rect3.Y, num2 - num3, num2 - num3);
 pen.Dispose();
 graphics2.Dispose();

 graphics.DeviceContext.ClippingRegion = clippingRegion;
 }
 /// <summary>
 /// Builds two 13-point stair-step chevrons in a 7 by 8 grid, the second four rows below the first,
 /// both pointing up. It then mirrors and transposes them for the requested symbol, centres and
 /// scales them, and strokes them. A null graphics throws ArgumentNullException.
 /// </summary>
 private static void DrawStaticDoubleArrow(Graphics graphics, FlatStyle style, Rectangle rectangle, ButtonState state, ButtonSymbols buttonSymbols, Color arrowColor)
 {
 if (graphics == null)
 {
 throw new ArgumentNullException("graphics");
 }
 bool flag;
 bool flag2;
 // Only the bits of ButtonSymbols.Down are tested. flag keeps the chevrons stacked vertically, and
 // flag2 keeps them pointing up. Right is mirrored then transposed and points right; Up is
 // unchanged; Down is mirrored and points down; anything else is only transposed and points left.
 if ((buttonSymbols & ButtonSymbols.Down) == ButtonSymbols.Right)
 {
 flag = false;
 flag2 = false;
 }
 else if ((buttonSymbols & ButtonSymbols.Down) == ButtonSymbols.Up)
 {
 flag = true;
 flag2 = true;
 }
 else if ((buttonSymbols & ButtonSymbols.Down) == ButtonSymbols.Down)
 {
 flag = true;
 flag2 = false;
 }
 else
 {
 flag = false;
 flag2 = true;
 }
 float num = 1f;
 Point[] array = new Point[13];
 Point[] array2 = new Point[13];
 // Points 0 to 6 climb from (0,3) to the apex (3,0) in one-pixel steps, and points 6 to 12 step
 // back down to (6,3).
 array[0].X = 0;
 array[0].Y = 3;
 array[1].X = 1;
 array[1].Y = 3;
 array[2].X = 1;
 array[2].Y = 2;
 array[3].X = 2;
 array[3].Y = 2;
 array[4].X = 2;
 array[4].Y = 1;
 array[5].X = 3;
 array[5].Y = 1;
 array[6].X = 3;
 array[6].Y = 0;
 array[7].X = 3;
 array[7].Y = 1;
 array[8].X = 4;
 array[8].Y = 1;
 array[9].X = 4;
 array[9].Y = 2;
 array[10].X = 5;
 array[10].Y = 2;
 array[11].X = 5;
 array[11].Y = 3;
 array[12].X = 6;
 array[12].Y = 3;
 array2[0].X = 0;
 array2[0].Y = 7;
 array2[1].X = 1;
 array2[1].Y = 7;
 array2[2].X = 1;
 array2[2].Y = 6;
 array2[3].X = 2;
 array2[3].Y = 6;
 array2[4].X = 2;
 array2[4].Y = 5;
 array2[5].X = 3;
 array2[5].Y = 5;
 array2[6].X = 3;
 array2[6].Y = 4;
 array2[7].X = 3;
 array2[7].Y = 5;
 array2[8].X = 4;
 array2[8].Y = 5;
 array2[9].X = 4;
 array2[9].Y = 6;
 array2[10].X = 5;
 array2[10].Y = 6;
 array2[11].X = 5;
 array2[11].Y = 7;
 array2[12].X = 6;
 array2[12].Y = 7;
 if (!flag2)
 {
 // Mirroring y as 7-y moves the apex from row 0 to row 7, so the chevrons point down.
 for (int i = 0; i < 13; i++)
 {
 array[i].Y = 7 - array[i].Y;
 array2[i].Y = 7 - array2[i].Y;
 }
 }
 if (!flag)
 {
 // Swapping X and Y places the chevrons side by side. Their apex moves to column 0, pointing left,
 // or to column 7, pointing right, if they were already mirrored.
 for (int i = 0; i < 13; i++)
 {
 int x = array[i].X;
 array[i].X = array[i].Y;
 array[i].Y = x;
 x = array2[i].X;
 array2[i].X = array2[i].Y;
 array2[i].Y = x;
 }
 }
 // Centres the unscaled 7 x 8 grid (vertical) or 8 x 7 grid (horizontal). Example: a vertical
 // layout in a 16 x 20 rectangle at (0,0) without DPI scaling gets origin (4, 6).
 int num2 = rectangle.Left + (rectangle.Width - DpiHelper.ScaleX(flag ? 7 : 8)) / 2;
 int num3 = rectangle.Top + (rectangle.Height - DpiHelper.ScaleY(flag ? 8 : 7)) / 2;
 for (int i = 0; i < 13; i++)
 {
 array[i].X = num2 + DpiHelper.ScaleX(array[i].X);
 array[i].Y = num3 + DpiHelper.ScaleY(array[i].Y);
 array2[i].X = num2 + DpiHelper.ScaleX(array2[i].X);
 array2[i].Y = num3 + DpiHelper.ScaleY(array2[i].Y);
 }
 // The lines are drawn through a System.Drawing.Graphics on the wrapper's device context, which is
 // disposed together with its pen at the end.
 System.Drawing.Graphics graphics2 = System.Drawing.Graphics.FromHdc(graphics.DeviceContext.Handle);
 System.Drawing.Pen pen = new System.Drawing.Pen(arrowColor, num);
 // With DPI scaling, the pen width is scaled and each chevron is drawn as a two-segment polyline
 // through points 0, 6 and 12. Without scaling, every consecutive pair of the 13 points is joined,
 // giving the one-pixel staircase.
 if (DpiHelper.IsScalingRequired)
 {
 pen.Width = (float)DpiHelper.ScaleX(pen.Width);
 graphics2.DrawLines(pen, new System.Drawing.Point[]
 {
 new System.Drawing.Point(array[0].X, array[0].Y),
 new System.Drawing.Point(array[6].X, array[6].Y),
 new System.Drawing.Point(array[12].X, array[12].Y)
 });
 graphics2.DrawLines(pen, new System.Drawing.Point[]
 {
 new System.Drawing.Point(array2[0].X, array2[0].Y),
 new System.Drawing.Point(array2[6].X, array2[6].Y),
 new System.Drawing.Point(array2[12].X, array2[12].Y)
 });
 }
 else
 {
 for (int i = 1; i < 13; i++)
 {
 graphics2.DrawLine(pen, new System.Drawing.Point(array[i - 1].X, array[i - 1].Y), new System.Drawing.Point(array[i].X, array[i].Y));
 graphics2.DrawLine(pen, new System.Drawing.Point(array2[i - 1].X, array2[i - 1].Y), new System.Drawing.Point(array2[i].X, array2[i].Y));
 }
 }
 graphics2.Dispose();
 pen.Dispose();
 }
 /// <summary>
 /// Rounds halves away from zero by adding or subtracting 0.5 and then truncating toward zero. For
 /// example, 2.5 gives 3, -2.5 gives -3 and -0.4 gives 0. Zero takes the second branch, and -0.5
 /// truncates back to 0.
 /// </summary>
 public static int Round(float paraNum)
 {
 if (paraNum > 0f)
 {
 return (int)(paraNum + 0.5f);
 }
 return (int)(paraNum - 0.5f);
 }
 /// <summary>
 /// Double overload of the same rule: add or subtract 0.5, then truncate toward zero.
 /// </summary>
 public static int Round(double paraNum)
 {
 if (paraNum > 0.0)
 {
 return (int)(paraNum + 0.5);
 }
 return (int)(paraNum - 0.5);
 }
}
