using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Viewer.Win.Theming;

namespace GrapeCity.QuaveRen.Design.Controls
{
	using TabAlignment = System.Windows.Forms.TabAlignment;

	/// <summary>
	/// Tab control that paints its tabs through a TabStyleProvider chosen by DisplayStyle (classic
	/// tabs, or rounded buttons); with TabStyle.None it keeps the system's drawing. ActiveIndex is the
	/// tab under the mouse pointer.
	/// </summary>
	internal class CustomTabControl : TabControl, IColorableControl
	{
		private TabStyle _displayStyle = TabStyle.Default;
		private TabStyleProvider _styleProvider;
		private Point _dragStart = Point.Empty;

		public CustomTabControl()
		{
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
			_styleProvider = TabStyleProvider.CreateProvider(this);
		}

		// A colourable child of the page designer's tab controller (FplTabController); its tabs take their
		// style provider's colours, so it gives the theme no elements of its own.
		public IEnumerable<ColorableElement> GetElements() => Enumerable.Empty<ColorableElement>();

		public IEnumerable<IColorableControl> GetChildControls() => Enumerable.Empty<IColorableControl>();

		public Action<IColorableControl> ReApplyColors { get; set; }

		[DefaultValue(TabStyle.Default)]
		public TabStyle DisplayStyle
		{
			get => _displayStyle;
			set
			{
				if (_displayStyle == value)
					return;
				_displayStyle = value;
				_styleProvider = TabStyleProvider.CreateProvider(this);
				SetStyle(ControlStyles.UserPaint, _styleProvider != null);
				Invalidate();
			}
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public TabStyleProvider DisplayStyleProvider => _styleProvider;

		/// <summary>Lets a left-button drag of a tab start dragging its page.</summary>
		[DefaultValue(true)]
		public bool AllowDragNDropStart { get; set; } = true;

		/// <summary>The index of the tab under the mouse pointer, or -1.</summary>
		[Browsable(false)]
		public int ActiveIndex
		{
			get
			{
				var point = PointToClient(MousePosition);
				for (var i = 0; i < TabCount; i++)
				{
					if (GetTabRect(i).Contains(point))
						return i;
				}
				return -1;
			}
		}

		/// <summary>True when the tab starts a row (the leftmost, or topmost for side tabs).</summary>
		public bool IsFirstTabInRow(int index)
		{
			if (index <= 0)
				return true;
			var current = GetTabRect(index);
			var previous = GetTabRect(index - 1);
			return Alignment == TabAlignment.Top || Alignment == TabAlignment.Bottom
				? current.Y != previous.Y
				: current.X != previous.X;
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			_dragStart = e.Button == MouseButtons.Left ? e.Location : Point.Empty;
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			if (!AllowDragNDropStart || e.Button != MouseButtons.Left || _dragStart == Point.Empty)
				return;
			var dragSize = SystemInformation.DragSize;
			var box = new Rectangle(_dragStart.X - dragSize.Width / 2, _dragStart.Y - dragSize.Height / 2, dragSize.Width, dragSize.Height);
			if (box.Contains(e.Location))
				return;
			_dragStart = Point.Empty;
			var index = ActiveIndex;
			if (index >= 0)
				DoDragDrop(TabPages[index], DragDropEffects.All);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			if (_styleProvider == null)
			{
				base.OnPaint(e);
				return;
			}
			e.Graphics.Clear(BackColor);
			if (TabCount == 0)
				return;
			e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
			using (var border = _styleProvider.GetTabPageBorder(SelectedIndex))
			using (var pen = new Pen(SystemColors.ControlDark))
			{
				if (border.PointCount > 0)
					e.Graphics.DrawPath(pen, border);
			}
			// The selected tab is painted last, so it overlaps its neighbours.
			for (var i = TabCount - 1; i >= 0; i--)
			{
				if (i != SelectedIndex)
					_styleProvider.PaintTabWithContent(i, e.Graphics);
			}
			if (SelectedIndex >= 0)
				_styleProvider.PaintTabWithContent(SelectedIndex, e.Graphics);
		}
	}

	/// <summary>
	/// How a CustomTabControl draws its tabs: the tab outline (AddTabBorder), its bounds, the fill,
	/// the image and text placement. Subclasses (TabStyleDefaultProvider, TabStyleButtonsProvider)
	/// give the shape and fill.
	/// </summary>
	internal abstract class TabStyleProvider
	{
		protected readonly CustomTabControl _TabControl;
		protected bool _FocusTrack;
		protected int _Radius = 1;
		protected int _Overlap;
		protected bool _ShowTabCloser;
		protected int _ImageTextSpace = 2;
		protected Color _SelectColor = SystemColors.ControlLightLight;
		protected Color _BorderColor = SystemColors.ControlDark;

		protected TabStyleProvider(CustomTabControl tabControl)
		{
			_TabControl = tabControl;
			TextAlign = ContentAlignment.MiddleCenter;
		}

		/// <summary>The provider for the control's DisplayStyle; null for TabStyle.None.</summary>
		internal static TabStyleProvider CreateProvider(CustomTabControl tabControl)
		{
			switch (tabControl.DisplayStyle)
			{
				case TabStyle.None:
					return null;
				case TabStyle.Buttons:
					return new TabStyleButtonsProvider(tabControl);
				default:
					return new TabStyleDefaultProvider(tabControl);
			}
		}

		/// <summary>Space around each tab's content; the control's item padding follows it.</summary>
		public Point Padding
		{
			get => _TabControl.Padding;
			set => _TabControl.Padding = value;
		}

		public ContentAlignment TextAlign { get; set; }

		public abstract void AddTabBorder(GraphicsPath path, Rectangle tabBounds);

		public virtual Rectangle GetTabRect(int index)
		{
			if (index < 0)
				return Rectangle.Empty;
			var bounds = _TabControl.GetTabRect(index);
			if (_Overlap > 0 && !_TabControl.IsFirstTabInRow(index))
			{
				if (_TabControl.Alignment == TabAlignment.Top || _TabControl.Alignment == TabAlignment.Bottom)
				{
					bounds.X -= _Overlap;
					bounds.Width += _Overlap;
				}
				else
				{
					bounds.Y -= _Overlap;
					bounds.Height += _Overlap;
				}
			}
			EnsureFirstTabIsInView(ref bounds, index);
			return bounds;
		}

		/// <summary>Keeps the first tab from starting outside the control.</summary>
		protected void EnsureFirstTabIsInView(ref Rectangle bounds, int index)
		{
			if (index != 0)
				return;
			if (bounds.X < 0)
			{
				bounds.Width += bounds.X;
				bounds.X = 0;
			}
			if (bounds.Y < 0)
			{
				bounds.Height += bounds.Y;
				bounds.Y = 0;
			}
		}

		/// <summary>The outline of a tab: its border path, closed.</summary>
		public GraphicsPath GetTabBorder(int index)
		{
			var path = new GraphicsPath();
			AddTabBorder(path, GetTabRect(index));
			path.CloseFigure();
			return path;
		}

		/// <summary>The border around the page of the given tab, joined to that tab.</summary>
		public virtual GraphicsPath GetTabPageBorder(int index)
		{
			var path = new GraphicsPath();
			var page = ExpandToOverlapTabPage(_TabControl.DisplayRectangle);
			page.Inflate(1, 1);
			path.AddRectangle(page);
			return path;
		}

		/// <summary>Grows the page rectangle so it meets the tabs.</summary>
		protected virtual Rectangle ExpandToOverlapTabPage(Rectangle rect)
		{
			switch (_TabControl.Alignment)
			{
				case TabAlignment.Top:
					rect.Y -= 1;
					rect.Height += 1;
					break;
				case TabAlignment.Bottom:
					rect.Height += 1;
					break;
				case TabAlignment.Left:
					rect.X -= 1;
					rect.Width += 1;
					break;
				case TabAlignment.Right:
					rect.Width += 1;
					break;
			}
			return rect;
		}

		/// <summary>Fills and outlines a tab; the selected tab takes the select colour.</summary>
		public virtual void PaintTab(int index, Graphics graphics)
		{
			using (var path = GetTabBorder(index))
			{
				var fill = index == _TabControl.SelectedIndex ? _SelectColor : _TabControl.BackColor;
				using (var brush = new SolidBrush(fill))
					graphics.FillPath(brush, path);
				if (_FocusTrack && index == _TabControl.SelectedIndex && _TabControl.Focused)
					graphics.DrawPath(SystemPens.Highlight, path);
				else
					using (var pen = new Pen(_BorderColor))
						graphics.DrawPath(pen, path);
			}
		}

		/// <summary>Paints a tab, then its image, its text and its closer.</summary>
		internal void PaintTabWithContent(int index, Graphics graphics)
		{
			PaintTab(index, graphics);
			var page = _TabControl.TabPages[index];
			var bounds = GetTabRect(index);
			var content = new Rectangle(bounds.X + Padding.X, bounds.Y, Math.Max(0, bounds.Width - 2 * Padding.X), bounds.Height);
			var image = GetTabImage(page);
			if (image != null)
			{
				var imageRect = GetAlignedImageBounds(new RectangleF(content.X, content.Y + (content.Height - image.Height) / 2f, image.Width, image.Height));
				graphics.DrawImage(image, imageRect.X, imageRect.Y, image.Width, image.Height);
				content.X += image.Width + _ImageTextSpace;
				content.Width = Math.Max(0, content.Width - image.Width - _ImageTextSpace);
			}
			using (var format = GetStringFormat())
			using (var brush = new SolidBrush(page.Enabled ? _TabControl.ForeColor : SystemColors.GrayText))
				graphics.DrawString(page.Text, _TabControl.Font, brush, GetAlignedTextBounds(content), format);
			if (_ShowTabCloser)
				DrawTabCloser(index, graphics);
		}

		private Image GetTabImage(TabPage page)
		{
			var images = _TabControl.ImageList;
			if (images == null)
				return null;
			if (page.ImageIndex >= 0 && page.ImageIndex < images.Images.Count)
				return images.Images[page.ImageIndex];
			return string.IsNullOrEmpty(page.ImageKey) ? null : images.Images[page.ImageKey];
		}

		protected virtual Rectangle GetAlignedTextBounds(Rectangle textRect)
		{
			return textRect;
		}

		protected virtual RectangleF GetAlignedImageBounds(RectangleF imageRect)
		{
			return imageRect;
		}

		/// <summary>Text laid out by TextAlign, on one line, trimmed with an ellipsis.</summary>
		protected virtual StringFormat GetStringFormat()
		{
			var format = new StringFormat { Trimming = StringTrimming.EllipsisCharacter, FormatFlags = StringFormatFlags.NoWrap };
			format.LineAlignment = StringAlignment.Center;
			switch (TextAlign)
			{
				case ContentAlignment.TopLeft:
				case ContentAlignment.MiddleLeft:
				case ContentAlignment.BottomLeft:
					format.Alignment = StringAlignment.Near;
					break;
				case ContentAlignment.TopRight:
				case ContentAlignment.MiddleRight:
				case ContentAlignment.BottomRight:
					format.Alignment = StringAlignment.Far;
					break;
				default:
					format.Alignment = StringAlignment.Center;
					break;
			}
			if (_TabControl.RightToLeft == RightToLeft.Yes)
				format.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
			return format;
		}

		/// <summary>Draws a small cross at the far end of the tab.</summary>
		protected virtual void DrawTabCloser(int index, Graphics graphics)
		{
			var bounds = GetTabRect(index);
			var closer = new Rectangle(bounds.Right - 12, bounds.Y + (bounds.Height - 6) / 2, 6, 6);
			graphics.DrawLine(SystemPens.ControlDarkDark, closer.Left, closer.Top, closer.Right, closer.Bottom);
			graphics.DrawLine(SystemPens.ControlDarkDark, closer.Left, closer.Bottom, closer.Right, closer.Top);
		}
	}
}
