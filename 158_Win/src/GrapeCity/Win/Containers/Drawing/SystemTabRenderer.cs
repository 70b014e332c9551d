/*
 * Paints tab strip tabs and the tab panel in one of two ways: with the current visual-style theme,
 * or, when visual styles are off, with a hand-drawn three-dimensional outline in shades of the
 * back color. Shapes are worked out as if the tabs sat on top. For Left and Right alignment the
 * width and height are swapped, and outline points built in that frame are mapped onto the real
 * rectangle by RotatePoints. Themed parts are drawn into an offscreen bitmap, which is rotated or
 * flipped before being copied to the target. In classic mode CreateTabRegion builds the same outer
 * outline that DrawBorder paints, so the clip region and the painting agree.
 */
namespace GrapeCity.Win.Containers.Drawing
{
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using System.Windows.Forms;
	using System.Windows.Forms.VisualStyles;

	public class SystemTabRenderer : TabRenderer
	{
		public SystemTabRenderer(TabElement element, GrapeCity.Win.Common.Drawing.GradientElement gradientElement, GrapeCity.Win.Common.Drawing.PatternElement patternElement)
			: base(element, gradientElement, patternElement)
		{
		}

		#region public override DrawBorder

		/// <summary>
		/// Render Border of Tab
		/// </summary>
		public override void DrawBorder(Graphics graphics, Rectangle rectangle, TabAlignment alignment, Color backColor, Color foreColor, bool isRightToLeft)
		{
			// Maps the tab state to the two flags that choose the pen offsets and the themed part.
			// Pressed sets only isPressed, Hot sets both flags, and the three Hot* variants set
			// only isHot. Selected and SelectedPressed set neither, so they draw as Normal.
			bool isPressed = false; 
			bool isHot = false; 
			switch (this.Element.State)
			{
				case TabState.Pressed:
					isPressed = true;
					break;
				case TabState.Hot:
					isHot = true;
					isPressed = true;
					break;
				case TabState.HotNoSelect:
				case TabState.HotSelected:
				case TabState.HotSelectedPressed:
					isHot = true;
					break;
				case TabState.Selected:
					break;
				case TabState.SelectedPressed:
					break;
			}
			// Edge flags mark a tab at an end of the strip, and Alone sets both. With visual
			// styles they pick the edge theme parts. In classic mode a pressed tab keeps
			// full-height side lines on whichever side is a strip edge.
			bool leftEdge = false;
			bool rightEdge = false;
			switch (this.Element.Position)
			{
				case TabPosition.First:
					leftEdge = true;
					break; 
				case TabPosition.Last:
					rightEdge = true;
					break; 
				case TabPosition.Alone:
					leftEdge = true;
					rightEdge = true;
					break; 
				case TabPosition.Middle:
					break;
			}

			if (!VisualStyleHelper.RenderWithVisualStyles)
			{
				// Four shades of the back color, snapped by GetNearestColor to colors the device
				// can show. The 0 and 1 arguments pick the two ends of ControlPaint's dark and
				// light ranges.
				Pen shadow = new Pen(graphics.GetNearestColor(ControlPaint.Dark(backColor, 1)));
				Pen darkShadow = new Pen(graphics.GetNearestColor(ControlPaint.Dark(backColor, 0)));
				Pen light = new Pen(graphics.GetNearestColor(ControlPaint.Light(backColor, 0)));
				Pen highlight = new Pen(graphics.GetNearestColor(ControlPaint.Light(backColor, 1)));
				
				int width;
				int height; 
				// Builds the points in a top-aligned frame. For Left and Right the tab's long side
				// is its height, so the two values are swapped here and RotatePoints turns the
				// points back.
				if (alignment == TabAlignment.Top || alignment == TabAlignment.Bottom)
				{
					width = rectangle.Width;
					height = rectangle.Height; 
				}
				else
				{
					width = rectangle.Height;
					height = rectangle.Width; 
				}

				Point[] points = null; 

				// Points 0 to 5 trace the outer outline: up the left side, across a two-pixel
				// diagonal corner, along the top and down the right. Points 6 to 11 trace the same
				// path one pixel inside. A pressed tab stops one pixel short at the bottom on each
				// side that is not a strip edge. With height 20, a pressed Middle tab ends both
				// sides at y 18, while a pressed First tab ends its left side at 19 and its right
				// side at 18.
				points = new Point[12];

				points[0] = new Point(0, (isPressed && ! leftEdge) ? height - 2 : height - 1);
				points[1] = new Point(0,2);
				points[2] = new Point(2,0);

				points[3] = new Point(width-3,0);
				points[4] = new Point(width-1,2);
				points[5] = new Point(width-1,(isPressed && ! rightEdge) ? height - 2 : height - 1);

				points[6] = new Point(1, (isPressed && ! leftEdge) ? height - 2 : height - 1);
				points[7] = new Point(1,2);
				points[8] = new Point(2,1);
				points[9] = new Point(width-3,1);
				points[10] = new Point(width-2,2);
				points[11] = new Point(width-2,(isPressed && ! rightEdge) ? height - 2 : height - 1);

				RotatePoints(ref points, rectangle, alignment);

				// Each alignment gives a different mix of the four shades to DrawStripBorderCore's
				// ten pen arguments. For Top the first five are highlight, highlight, highlight,
				// shadow, shadow and the last five are light, light, light, darkShadow,
				// darkShadow.
				switch(alignment)
				{
					case TabAlignment.Top:
						DrawStripBorderCore(graphics, points, highlight, highlight, highlight,
							shadow, shadow, light, light, light, darkShadow, darkShadow);
						break;
					case TabAlignment.Bottom:
						DrawStripBorderCore(graphics, points, shadow, shadow, shadow,
							highlight, highlight, darkShadow, darkShadow, darkShadow, light, light);
						break;
					case TabAlignment.Left:
						DrawStripBorderCore(graphics, points, shadow, darkShadow, highlight,
							highlight, highlight, darkShadow, shadow, light, light, light);
						break;
					case TabAlignment.Right:
						DrawStripBorderCore(graphics, points, highlight, highlight, shadow,
							shadow, shadow, light, light, darkShadow, darkShadow, darkShadow);
						break;
				}
				shadow.Dispose();
				darkShadow.Dispose();
				light.Dispose();
				highlight.Dispose();
				return;
			}
			
			// Themed path: Alone and First both use the left-edge part, Last uses the right-edge
			// part and Middle the plain item. Within each, Pressed wins over Hot, which wins over
			// Normal.
			VisualStyleElement element = null; 

			if (leftEdge && rightEdge)
			{
				if (isPressed)
					element = VisualStyleElement.Tab.TabItemLeftEdge.Pressed;
				else if (isHot)
					element = VisualStyleElement.Tab.TabItemLeftEdge.Hot;
				else
					element = VisualStyleElement.Tab.TabItemLeftEdge.Normal;
			}
			else if (leftEdge)
			{
				if (isPressed)
					element = VisualStyleElement.Tab.TabItemLeftEdge.Pressed;
				else if (isHot)
					element = VisualStyleElement.Tab.TabItemLeftEdge.Hot;
				else
					element = VisualStyleElement.Tab.TabItemLeftEdge.Normal;
			}
			else if (rightEdge)
			{
				if (isPressed)
					element = VisualStyleElement.Tab.TabItemRightEdge.Pressed;
				else if (isHot)
					element = VisualStyleElement.Tab.TabItemRightEdge.Hot;
				else
					element = VisualStyleElement.Tab.TabItemRightEdge.Normal;
			}
			else
			{
				if (isPressed)
					element = VisualStyleElement.Tab.TabItem.Pressed;
				else if (isHot)
					element = VisualStyleElement.Tab.TabItem.Hot;
				else
					element = VisualStyleElement.Tab.TabItem.Normal;
			}

			VisualStyleRenderer visualStyleRenderer = new VisualStyleRenderer(element);

			// The offscreen bitmap covers only the visible clip, truncated to whole pixels. An
			// empty clip has nothing to paint, so the method returns before any bitmap is made.
			Rectangle clip = new Rectangle((int)graphics.VisibleClipBounds.X,(int)graphics.VisibleClipBounds.Y,
				(int)graphics.VisibleClipBounds.Width,(int)graphics.VisibleClipBounds.Height);
			if (clip.IsEmpty || clip.Width <=0 || clip.Height <= 0)
				return; 

			Bitmap bitmap = null; 
			Graphics g = null; 

			switch (alignment)
			{
				case TabAlignment.Top:
					bitmap = new Bitmap(clip.Width,clip.Height);
					g = Graphics.FromImage(bitmap);
					visualStyleRenderer.DrawBackground(g, new Rectangle(rectangle.Left-clip.Left,rectangle.Top-clip.Top,rectangle.Width,rectangle.Height));
					graphics.DrawImage(bitmap,clip,new Rectangle(0,0,clip.Width,clip.Height),GraphicsUnit.Pixel);
					g.Dispose();
					bitmap.Dispose();
					break; 
				// Bottom measures the tab's offset from the clip's bottom-right corner, then flips
				// both axes so the part lands upside down in place. Example: a clip from x 10 to
				// 110 and a tab from x 20 to 70 give x 40. After the flip, bitmap columns 40 to 89
				// become 10 to 59, which are screen x 20 to 69.
				case TabAlignment.Bottom:
					bitmap = new Bitmap(clip.Width,clip.Height);
					g = Graphics.FromImage(bitmap);
					visualStyleRenderer.DrawBackground(g, new Rectangle(clip.Right-rectangle.Right,clip.Bottom-rectangle.Bottom,rectangle.Width,rectangle.Height));
					bitmap.RotateFlip(RotateFlipType.RotateNoneFlipXY);
					graphics.DrawImage(bitmap,clip,new Rectangle(0,0,clip.Width,clip.Height),GraphicsUnit.Pixel);
					g.Dispose();
					bitmap.Dispose();
					break; 
				// Left and Right draw into a bitmap with the clip's width and height swapped, so
				// the part is laid out sideways. The bitmap is then rotated (270 degrees for Left,
				// 90 plus an X flip for Right) until its size matches the clip again before
				// copying.
				case TabAlignment.Left:
					bitmap = new Bitmap(clip.Height,clip.Width);
					g = Graphics.FromImage(bitmap);
					visualStyleRenderer.DrawBackground(g, new Rectangle(clip.Bottom-rectangle.Bottom,rectangle.Left-clip.Left,rectangle.Height,rectangle.Width));
					bitmap.RotateFlip(RotateFlipType.Rotate270FlipNone);
					graphics.DrawImage(bitmap,clip,new Rectangle(0,0,clip.Width,clip.Height),GraphicsUnit.Pixel);
					g.Dispose();
					bitmap.Dispose();
					break;
				case TabAlignment.Right:
					bitmap = new Bitmap(clip.Height,clip.Width);
					g = Graphics.FromImage(bitmap);
					visualStyleRenderer.DrawBackground(g, new Rectangle(rectangle.Top-clip.Top,clip.Right-rectangle.Right,rectangle.Height,rectangle.Width));
					bitmap.RotateFlip(RotateFlipType.Rotate90FlipX);
					graphics.DrawImage(bitmap,clip,new Rectangle(0,0,clip.Width,clip.Height),GraphicsUnit.Pixel);
					g.Dispose();
					bitmap.Dispose();
					break; 
			}
		}

		#endregion 

		#region public override DrawPanelBorder
		public override void DrawPanelBorder(Graphics graphics, Rectangle panelBorder, Color backColor, Color borderColor, TabAlignment alignment)
		{
			// A panel with no width or height is skipped, since a zero-sized Bitmap cannot be
			// created below.
			if (panelBorder.Width <= 0 || panelBorder.Height <= 0)
				return; 

			if (!VisualStyleHelper.RenderWithVisualStyles)
			{
				// Classic path: fills the panel, then draws two rings of lines. The inner ring,
				// inset one pixel, uses light on the top and left and darkShadow on the bottom and
				// right. The outer ring uses highlight and shadow on the panel's last pixels;
				// since Right and Bottom are exclusive, Right-1 and Bottom-1 are the outermost
				// pixels inside the panel.
				SolidBrush backBrush = new SolidBrush(graphics.GetNearestColor(backColor));
				this.FillRectangle(graphics, backBrush, panelBorder);
				backBrush.Dispose();

				Pen shadow       = new Pen(graphics.GetNearestColor(ControlPaint.Dark(backColor, 1)));
				Pen darkShadow   = new Pen(graphics.GetNearestColor(ControlPaint.Dark(backColor, 0)));
				Pen light        = new Pen(graphics.GetNearestColor(ControlPaint.Light(backColor, 0)));
				Pen highlight    = new Pen(graphics.GetNearestColor(ControlPaint.Light(backColor, 1)));

				this.DrawLine(graphics, light,
					panelBorder.Left+1, panelBorder.Top+1,
					panelBorder.Right-2, panelBorder.Top+1);

				this.DrawLine(graphics, light,
					panelBorder.Left+1, panelBorder.Top+1,
					panelBorder.Left+1, panelBorder.Bottom-2);

				this.DrawLine(graphics, darkShadow,
					panelBorder.Left+1, panelBorder.Bottom-2,
					panelBorder.Right-2, panelBorder.Bottom-2);

				this.DrawLine(graphics, darkShadow,
					panelBorder.Right-2, panelBorder.Top+1,
					panelBorder.Right-2, panelBorder.Bottom-2);

				this.DrawLine(graphics, highlight, 
					panelBorder.Left, panelBorder.Top,
					panelBorder.Right-1, panelBorder.Top);

				this.DrawLine(graphics, highlight,
					panelBorder.Left, panelBorder.Top,
					panelBorder.Left, panelBorder.Bottom-1);

				this.DrawLine(graphics, shadow, 
					panelBorder.Left, panelBorder.Bottom-1,
					panelBorder.Right-1, panelBorder.Bottom-1);

				this.DrawLine(graphics, shadow,
					panelBorder.Right-1, panelBorder.Top,
					panelBorder.Right-1, panelBorder.Bottom-1);

				shadow.Dispose();
				darkShadow.Dispose();
				light.Dispose();
				highlight.Dispose();
				return;
			}

			Bitmap bitmap = null; 
			Graphics g = null; 

			// Themed path: the pane part is drawn into a bitmap laid out as if the tabs were on
			// top, with the size swapped for Left and Right. The bitmap gets the same rotate or
			// flip that DrawBorder uses for that alignment and is then drawn scaled into
			// panelBorder.
			switch (alignment)
			{
				case TabAlignment.Top:
					bitmap = new Bitmap(panelBorder.Width,panelBorder.Height);
					g = Graphics.FromImage(bitmap);
					new VisualStyleRenderer(VisualStyleElement.Tab.Pane.Normal).DrawBackground(g, new Rectangle(0,0,panelBorder.Width,panelBorder.Height));
					graphics.DrawImage(bitmap,panelBorder);
					g.Dispose();
					bitmap.Dispose();
					break; 
				case TabAlignment.Bottom:
					bitmap = new Bitmap(panelBorder.Width,panelBorder.Height);
					g = Graphics.FromImage(bitmap);
					new VisualStyleRenderer(VisualStyleElement.Tab.Pane.Normal).DrawBackground(g, new Rectangle(0,0,panelBorder.Width,panelBorder.Height));
					bitmap.RotateFlip(RotateFlipType.RotateNoneFlipXY);
					graphics.DrawImage(bitmap,panelBorder);
					g.Dispose();
					bitmap.Dispose();
					break; 
				case TabAlignment.Left:
					bitmap = new Bitmap(panelBorder.Height,panelBorder.Width);
					g = Graphics.FromImage(bitmap);
					new VisualStyleRenderer(VisualStyleElement.Tab.Pane.Normal).DrawBackground(g, new Rectangle(0,0,panelBorder.Height,panelBorder.Width));
					bitmap.RotateFlip(RotateFlipType.Rotate270FlipNone);
					graphics.DrawImage(bitmap,panelBorder);
					g.Dispose();
					bitmap.Dispose();
					break; 
				case TabAlignment.Right:
					bitmap = new Bitmap(panelBorder.Height,panelBorder.Width);
					g = Graphics.FromImage(bitmap);
					new VisualStyleRenderer(VisualStyleElement.Tab.Pane.Normal).DrawBackground(g, new Rectangle(0,0,panelBorder.Height,panelBorder.Width));
					bitmap.RotateFlip(RotateFlipType.Rotate90FlipX);
					graphics.DrawImage(bitmap,panelBorder);
					g.Dispose();
					bitmap.Dispose();
					break; 
			}
		}
		#endregion 

		#region public override DrawFocusRectangle
		public override void DrawFocusRectangle(Graphics graphics, Rectangle rectangle, Color foreColor, Color backColor)
		{
			// The caller's back color is replaced by the system control color before the base
			// drawing runs.
			backColor=SystemColors.Control;
			base.DrawFocusRectangle (graphics, rectangle, foreColor, backColor);
		}
		#endregion

		#region public override CreateTabRegion

		/// <summary>
		/// Create TabRegion Rectangle without the 4 pixsels of rounded corners. 
		/// </summary>
		public override System.Drawing.Region CreateTabRegion(System.Drawing.Rectangle displayRectangle , 
			System.Windows.Forms.TabAlignment alignment)
		{
			// Classic mode only: a six-point polygon matching the outer outline DrawBorder paints,
			// with two-pixel diagonal cuts at the top corners, built in the top-aligned frame and
			// then rotated. With visual styles the base region is returned instead.
			if (!VisualStyleHelper.RenderWithVisualStyles)
			{
				GraphicsPath path = new GraphicsPath();
				int width;
				int height; 
				if (alignment == TabAlignment.Top || alignment == TabAlignment.Bottom)
				{
					width = displayRectangle.Width;
					height = displayRectangle.Height; 
				}
				else
				{
					width = displayRectangle.Height;
					height = displayRectangle.Width; 
				}
				Point[] points = null; 
				points = new Point[6];

				points[0] = new Point(0,height-1);
				points[1] = new Point(0,2);
				points[2] = new Point(2,0);

				points[3] = new Point(width-3,0);
				points[4] = new Point(width-1,2);
				points[5] = new Point(width-1,height-1);

				RotatePoints(ref points, displayRectangle, alignment);
				path.AddPolygon(points);
				Region region = CreateRegion(path);
				path.Dispose();
				return region; 
			}

			return base.CreateTabRegion(displayRectangle,alignment);
		}
		#endregion 
	}
}
