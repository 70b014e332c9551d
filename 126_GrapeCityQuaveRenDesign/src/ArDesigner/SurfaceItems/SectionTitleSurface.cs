/*
 * Draws the title bar of a report section on the design surface: a background chosen by colour
 * theme and selection, an expand/collapse box, an optional data source icon and the section name.
 * Setting Bounds runs LayoutItems, which stores the sub-rectangles in zoomed pixel units. Render
 * undoes the zoom with a 1/zoom scale so those rectangles are drawn as stored, and the hit tests
 * multiply the incoming point by zoom to compare against the same units. The expanded and icon
 * flags only request a repaint or relayout from the view.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.SectionReportModel;
using GrapeCity.QuaveRen.Toolbar;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.ArDesigner.SurfaceItems
{
	internal sealed class SectionTitleSurface : SurfaceItemBase
	{
		public const int DefaultHeight = 20;
		private const int databaseIconSize = 16;

		private bool _expanded;
		private RectangleF _expandBounds;
		private RectangleF _dataSourceIconBounds;
		private RectangleF _textBounds;
		/// <summary>
		/// Loaded on first use and shared by every title surface.
		/// </summary>
		private static Icon __dataSourceIcon;
		private bool _displayDataSourceIcon;

		public SectionTitleSurface(DesignSurfaceView surfaceViewCtl, Section section) : base(surfaceViewCtl, section)
		{
			_expanded = true;
			BehaviorsList.Add(new SectionTitleBehavior(this));
		}

		public bool Expanded
		{
			get { return _expanded; }
			set
			{
				// Assigning the current value does nothing; a change asks the view to lay out
				// again and repaint this item.
				if (_expanded != value)
				{
					_expanded = value;
					DesignSurfaceView.InvalidateLayout();
					DesignSurfaceView.Invalidate(this);
				}
			}
		}

		public bool HitTestExpand(Point point)
		{
			float zoom = DesignSurfaceView.Zoom;
			// The stored bounds are in zoomed units, so the point is scaled up to match them.
			PointF scaledPoint = new PointF(point.X * zoom, point.Y * zoom);
			return _expandBounds.Contains(scaledPoint);
		}

		public bool HitTestDataSourceIcon(Point point)
		{
			if (!_displayDataSourceIcon) return false;
			float zoom = DesignSurfaceView.Zoom;
			PointF scaledPoint = new PointF(point.X * zoom, point.Y * zoom);
			return _dataSourceIconBounds.Contains(scaledPoint);
		}

		public bool DisplayDataSourceIcon
		{
			get { return _displayDataSourceIcon; }
			set
			{
				if (_displayDataSourceIcon != value)
				{
					_displayDataSourceIcon = value;
					DesignSurfaceView.Invalidate(this);
				}
			}
		}

		public override void Render(Graphics graphics)
		{
			SectionSurface sectionSurface = DesignSurfaceView.GetSectionSurface(this.Section);
			// The title is highlighted when its owning section surface, not the title itself, is
			// the primary selection.
			bool flag = DesignSurfaceView.SelectionService.IsPrimary(sectionSurface);
			Point location = Point.Empty;
			Rectangle backgroundBounds = new Rectangle(location, Bounds.Size);
			switch (DesignSurfaceView.ColorTheme)
			{
				case ColorTheme.Normal:
					if (flag)
					{
						using (Brush selBrush = new SolidBrush(Color.FromArgb(144, SystemColors.Highlight)))
						{
							graphics.FillRectangle(selBrush, backgroundBounds);
						}
					}
					else
					{
						graphics.FillRectangle(SystemBrushes.Control, backgroundBounds);
					}
					break;
				case ColorTheme.SystemTheme:
					Color captionColor = flag ? SystemColors.ActiveCaption : SystemColors.InactiveCaption;
					// Three LightLight passes give a much paler shade of the caption colour for
					// the top of the 90-degree gradient.
					Color captionColor2 = ControlPaint.LightLight(ControlPaint.LightLight(ControlPaint.LightLight(captionColor)));
					
					using (Brush activeCaptionBrush = new LinearGradientBrush(backgroundBounds, captionColor2, captionColor, 90f))
					{
						graphics.FillRectangle(activeCaptionBrush, backgroundBounds);
					}
					break;
			}

			var zoom = DesignSurfaceView.Zoom;
			
			RectangleF rect = backgroundBounds;
			// A height of 1/zoom becomes exactly one device pixel under the view's zoom, giving a
			// hairline separator at the top.
			rect.Height = 1 / zoom;

			graphics.FillRectangle(SystemBrushes.ControlDark, rect);

			// From here on drawing uses the zoomed-unit rectangles from LayoutItems.
			graphics.ScaleTransform(1 / zoom, 1 / zoom);

			using (Pen borderColorPen = new Pen(flag ? SystemColors.ControlLightLight : SystemColors.ControlDarkDark))
			{
				RectangleF expandRect = _expandBounds;
				graphics.DrawRectangle(borderColorPen, expandRect.X, expandRect.Y, expandRect.Width, expandRect.Height);
				// Shrinking by 2 on each side leaves a 6x6 area inside the 10x10 box, so the glyph
				// sits inside the border.
				expandRect.Inflate(-2, -2);
				float tY = expandRect.Y + expandRect.Height / 2;
				graphics.DrawLine(borderColorPen, expandRect.X, tY, expandRect.Right, tY);
				// A horizontal line alone draws a minus; adding the vertical line when collapsed
				// makes it a plus.
				if (!_expanded)
				{
					float tX = expandRect.X + expandRect.Width / 2;
					graphics.DrawLine(borderColorPen, tX, expandRect.Y, tX, expandRect.Bottom);
				}
			}
			
			if (_displayDataSourceIcon)
			{
				__dataSourceIcon ??= CommonResources.DataSource;
				graphics.DrawImage(__dataSourceIcon.ToBitmap(), _dataSourceIconBounds);
			}

			string text = Section.Name;
			StringFormat stringFormat = (StringFormat)StringFormat.GenericDefault.Clone();
			try
			{
				stringFormat.Alignment = StringAlignment.Near;
				stringFormat.LineAlignment = StringAlignment.Center;
				Font font = DesignSurfaceView.Font;
				graphics.DrawString(
					text,
					font,
					flag ? SystemBrushes.ControlLightLight : SystemBrushes.ControlText,
					_textBounds, 
					stringFormat);
			}
			finally
			{
				// The clone is disposed in finally so the format is released even if DrawString
				// throws.
				stringFormat?.Dispose();
			}
		}

		public override Rectangle Bounds
		{
			get 
			{
				return base.Bounds; 
			}
			set
			{
				base.Bounds = value;
				// Layout is relative to the item's own origin because Render draws from
				// Point.Empty.
				Rectangle bb = new Rectangle(Point.Empty, value.Size);
				LayoutItems(bb);
			}
		}

		private void LayoutItems(Rectangle bb)
		{
			float z = DesignSurfaceView.Zoom;
			float x = bb.X * z;
			float y = bb.Y * z;
			float w = bb.Width * z;
			float h = bb.Height * z;
			var rect = new RectangleF(x, y, w, h);
			// Centres a 10-pixel box vertically; with height 20 and zoom 1 this is (20-10)/2 = 5,
			// so the box sits at (5,5).
			float spacingBetweenIconAndText = (rect.Height - 10) / 2;
			float spacingBetweenExpandAndText = spacingBetweenIconAndText;
			_expandBounds = new RectangleF(rect.Location + new SizeF(spacingBetweenExpandAndText, spacingBetweenExpandAndText), new SizeF(10, 10));
			// Text starts after the box plus padding on both sides: 5 + 10 + 5 = 20 in the
			// example.
			rect.X += 10 + spacingBetweenExpandAndText * 2;
			rect.Width -= 10 + spacingBetweenExpandAndText * 2;
			if (_displayDataSourceIcon)
			{
				var iconRect = new RectangleF(rect.Location, new Size(databaseIconSize, databaseIconSize));
				// Centres the 16-pixel icon: (20-16)/2 = 2, so the icon sits at (20,2) and the
				// text then starts at x = 36.
				iconRect.Y += ((rect.Height - databaseIconSize) / 2);
				_dataSourceIconBounds = iconRect;
				rect.X += databaseIconSize;
				rect.Width -= databaseIconSize;
			}
			else
			{
				_dataSourceIconBounds = RectangleF.Empty;
			}
			_textBounds = rect;
		}
	}
}
