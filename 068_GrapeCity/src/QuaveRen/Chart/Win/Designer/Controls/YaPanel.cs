using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;

using GrapeCity.QuaveRen.Chart.Win.Support;
namespace GrapeCity.QuaveRen.Chart.Win.Designer.Controls
{
	using Graphics = System.Drawing.Graphics;
	/// <summary>
	/// Combines a panel that creates the look of a panel you usually see in the
	/// taskpane of Visual Studio .NET with an operating system aware border.
	/// </summary>
	[Designer(typeof(YaPanelDesigner))]
	internal class YaPanel : ContainerControl
	{
		#region Constants.
		/// <summary>
		/// Gap in pixels between the expand/collapse arrow and the right and top edges of the title
		/// bar.
		/// </summary>
		private const int EXPAND_IMAGE_BORDER = 4;
		#endregion

		#region Events.
		/// <summary>
		/// Gets raised when panel state has changed.
		/// </summary>
		[Category("State")]
		[Description("Raised when panel state has changed.")]
		public event ResultEventHandler PanelStateChanged;

		#endregion

		#region Attributes

		private int borderWidth = 1;
		private Color startColor = ChartPalette2.PanelStartColor;
		private Color endColor = ChartPalette2.PanelEndColor;
		private LinearGradientMode gradientMode = LinearGradientMode.Vertical;

		private Color borderColor = ChartPalette2.BorderColor;

		private Color titleColor = Color.Black;
		private Font titleFont = new Font(FontFamily.GenericSansSerif, 8);

		/// <summary>
		/// Minimum title bar height requested by callers; the height actually used is
		/// panelTitleHeight, which is never smaller than this once text is set.
		/// </summary>
		private int titleHeight;
		private BorderStyle borderStyle;
		private bool isExpandable;
		private PanelState state;
		/// <summary>
		/// Height to restore on expand; captured from base.Height when collapsing and updated by
		/// the Height setter while collapsed.
		/// </summary>
		private int panelHeight;

		/// <summary>
		/// Computed title bar height used for layout, painting and hit testing; zero whenever Text
		/// is empty.
		/// </summary>
		private int panelTitleHeight;

		#endregion

		private System.ComponentModel.IContainer components;

		public YaPanel()
		{
			InitializeComponent();

			SetStyle(ControlStyles.ContainerControl, true);
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.UserPaint, true);
			SetStyle(ControlStyles.DoubleBuffer, true);
			SetStyle(ControlStyles.ResizeRedraw, true);
			SetStyle(ControlStyles.SupportsTransparentBackColor, true);

			TabStop = false;
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(YaPanel));
			this.imageListArrows = new System.Windows.Forms.ImageList(this.components);
			this.SuspendLayout();
			// 
			// imageListArrows
			// 
			this.imageListArrows.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListArrows.ImageStream")));
			this.imageListArrows.TransparentColor = System.Drawing.Color.Red;
			this.imageListArrows.Images.SetKeyName(0, "");
			this.imageListArrows.Images.SetKeyName(1, "");
			this.ResumeLayout(false);

		}

		#region Public Properties

		/// <summary>
		/// Gets or sets a value indicating whether panel is expandable or not.
		/// </summary>
		[Category("Appearance")]
		[Browsable(true)]
		[Description("Specifies whether panel is expandable or not.")]
		public bool Expandable
		{
			get
			{
				return isExpandable;
			}
			set
			{
				if (isExpandable != value)
				{
					isExpandable = value;

					Invalidate();
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether panel is expanded or collapsed.
		/// </summary>
		[Browsable(false)]
		public PanelState PanelState
		{
			get
			{
				return state;
			}
			set
			{
				if (state != value)
				{
					state = value;
					UpdateDisplayedState();
				}
			}
		}

		/// <summary>
		/// Gets or sets title content.
		/// </summary>
		[Category("Title")]
		[Browsable(true)]
		[Description("The text contained in the title bar.")]
		public override string Text
		{
			get
			{
				return base.Text;
			}
			set
			{
				if (base.Text != value)
				{
					// Only a switch between empty and non-empty text changes the title height,
					// because an empty title takes no space at all.
					bool updateCaption = (base.Text == string.Empty) != (value == string.Empty);

					base.Text = value;

					if (updateCaption)
					{
						updateLabelHeight();
					}

					Invalidate();
				}
			}
		}

		/// <summary>
		/// Gets or sets the color used at the start of the color
		/// gradient displayed as the background of the title bar.
		/// </summary>
		[Category("Title")]
		[Description("The color used at the start of the color gradient displayed as the background of the title bar.")]
		public Color StartColor
		{
			get
			{
				return startColor;
			}
			set
			{
				if (startColor != value)
				{
					startColor = value;

					Invalidate();
				}
			}
		}

		/// <summary>
		/// Gets or sets the color used at the end of the color
		/// gradient displayed as the background of the title bar.
		/// </summary>
		[Category("Title")]
		[Description("The color used at the end of the color gradient displayed as the background of the title bar.")]
		public Color EndColor
		{
			get
			{
				return endColor;
			}
			set
			{
				if (endColor != value)
				{
					endColor = value;

					Invalidate();
				}
			}
		}

		/// <summary>
		/// Gets or sets the direction of the color
		/// gradient displayed as the background of the title bar.
		/// </summary>
		[Category("Title")]
		[Description("The direction of the color gradient displayed as the background of the title bar.")]
		public LinearGradientMode GradientMode
		{
			get
			{
				return gradientMode;
			}
			set
			{
				if (gradientMode != value)
				{
					gradientMode = value;

					Invalidate();
				}
			}
		}

		/// <summary>
		/// Gets or sets the height of the title bar in pixels.
		/// </summary>
		[Category("Title")]
		[Description("The height of the border around the panel in pixels.")]
		[DefaultValue(0)]
		public int TitleHeight
		{
			get
			{
				return titleHeight;
			}
			set
			{
				if (titleHeight != value)
				{
					titleHeight = value;
					updateLabelHeight();

					Invalidate();
				}
			}
		}

		/// <summary>
		/// Gets or sets the title color.
		/// </summary>
		[Category("Title")]
		[Description("The color to draw title text.")]
		[DefaultValue(0xffffffffL)]
		public Color TitleColor
		{
			get
			{
				return titleColor;
			}
			set
			{
				if (titleColor != value)
				{
					titleColor = value;

					Invalidate();
				}
			}
		}

		/// <summary>
		/// Gets or sets the title font.
		/// </summary>
		[Category("Title")]
		[Description("The font to draw title text.")]
		public Font TitleFont
		{
			get
			{
				return titleFont;
			}
			set
			{
				if (titleFont != value)
				{
					titleFont = value;
					updateLabelHeight();

					Invalidate();
				}
			}
		}

		/// <summary>
		/// Gets or sets the color of the border
		/// around the panel.
		/// </summary>
		[Category("Appearance")]
		[Description("The color of the border around the panel.")]
		public Color BorderColor
		{
			get
			{
				return borderColor;
			}
			set
			{
				if (borderColor != value)
				{
					borderColor = value;

					Invalidate();
				}
			}
		}

		/// <summary>
		/// Gets or sets the width of the border
		/// around the panel in pixels.
		/// </summary>
		[Category("Appearance")]
		[Description("The width of the border around the panel in pixels.")]
		public int BorderWidth
		{
			get
			{
				return borderWidth;
			}
			set
			{
				// Negative widths are silently ignored and keep the previous value.
				if (borderWidth != value && value >= 0)
				{
					borderWidth = value;

					PerformLayout();

					Invalidate();
				}
			}
		}

		/// <summary>
		/// Gets or sets panel's height.
		/// </summary>
		[Category("Appearance")]
		[Description("Gets or sets panel's height.")]
		public new int Height
		{
			get
			{
				return base.Height;
			}
			set
			{
				// While collapsed the new height is only remembered, so the panel keeps its
				// title-only height until expanded again.
				panelHeight = Math.Max(0, value);
				if (state == PanelState.Expanded)
                {
					base.Height = value;
				}
			}
		}

		public new BorderStyle BorderStyle
		{
			get
			{
				return borderStyle;
			}
			set
			{
				if (borderStyle != value)
				{
					borderStyle = value;
					PerformLayout();
					Invalidate();
				}
			}
		}
		#endregion//Public Properties

		#region Internal Methods.

		/// <summary>
		/// Updates label height (updates position of label caption).
		/// </summary>
		private void updateLabelHeight()
		{
			// Kept so that layout is redone only when the computed height actually changes.
			int oldHeight = panelTitleHeight;
			if (Text == string.Empty)
			{
				panelTitleHeight = 0;
			}
			else
			{
				// Measures against the screen device context, so this works before the control has
				// a handle.
				using (Graphics g = Graphics.FromHwnd(IntPtr.Zero))
				{
					// Measure title text height.
					Size textBounds = g.MeasureString(Text, TitleFont).ToSize();

					// +8 for top and bottom title text padding.
					int newHeight = textBounds.Height + 8;

					// Check if expand/collpaseImages is larger than title text.
					if (imageListArrows != null)
						newHeight = Math.Max(newHeight, imageListArrows.ImageSize.Height + 8);

					// Check if titleHeight is larger.
					newHeight = Math.Max(newHeight, titleHeight);

					// For example, 13 pixel text with 16 pixel arrow images and titleHeight 0
					// gives max(21, 24, 0) = 24.
					panelTitleHeight = newHeight;
				}
			}

			if (oldHeight != panelTitleHeight)
				PerformLayout();
		}

		#endregion//Internal Methods.

		#region Private Methods.

		private void UpdateDisplayedState()
		{
			switch (state)
			{
				case PanelState.Expanded:
					// Restores the height saved at collapse or set through Height while collapsed.
					base.Height = panelHeight;
					break;

				case PanelState.Collapsed:
					// Saves the current expanded height before shrinking so a later expand can
					// restore it.
					panelHeight = base.Height;
					// Collapsed height is the title bar plus the top and bottom border; for
					// example 24 plus 2 times 1 gives 26.
					base.Height = panelTitleHeight + (BorderStyle != BorderStyle.None ? BorderWidth * 2 : 0);
					break;
			}
			Invalidate();

			// Raised for both programmatic changes and title clicks, after the new height and
			// repaint request.
			OnPanelStateChanged(new PanelStateEventArgs(this));
		}

		/// <summary>
		/// Raises <see cref="PanelStateChanged"/> event.
		/// </summary>
		/// <param name="e">
		/// A <see cref="PanelStateEventArgs"/> that contains event data.
		/// </param>
		protected virtual void OnPanelStateChanged(PanelStateEventArgs e)
		{
			if (PanelStateChanged != null)
				PanelStateChanged(this, e);
		}

		#endregion//Private Methods.

		#region Overridden Methods.

		/// <summary>
		/// Raises <see cref="Control.MouseMove"/> event.
		/// </summary>
		/// <param name="e">
		/// A <see cref="MouseEventArgs"/> that contains event data.
		/// </param>
		protected override void OnMouseMove(MouseEventArgs e)
		{
			bool isTitle = isOverTitle(e.X, e.Y);
			bool validForExpand = isTitle && isExpandable;

			// The cursor is assigned only when it has to change between hand and default, not on
			// every mouse move.
			if ((this.Cursor == Cursors.Hand) ^ validForExpand)
				this.Cursor = validForExpand ? Cursors.Hand : Cursors.Default;

			base.OnMouseMove(e);
		}

		/// <summary>
		/// Raises <see cref="Control.MouseUp"/> event.
		/// </summary>
		/// <param name="e">
		/// A <see cref="MouseEventArgs"/> that contains event data.
		/// </param>
		protected override void OnMouseUp(MouseEventArgs e)
		{
			MouseEventArgs args = e;
			// Base handlers run before the state toggles, so MouseUp subscribers see the state
			// before the click.
			base.OnMouseUp(args);

			// Expand or collapse only for left clicks
			if (e.Button == MouseButtons.Left && isExpandable && isOverTitle(e.X, e.Y))
			{
				// Assigned to the field directly rather than through PanelState, so
				// UpdateDisplayedState runs once here.
				state = state == PanelState.Expanded ? PanelState.Collapsed : PanelState.Expanded;

				UpdateDisplayedState();
			}
		}

		/// <summary>
		/// Gets a value indicating whether the mouse pointer is over 
		/// the panel title area or not.
		/// </summary>
		/// <param name="x">X coordinates of mouse pointer.</param>
		/// <param name="y">Y coordinates of mouse pointer.</param>
		/// <returns>A value indicating, whether the mouse pointer is over 
		/// the panel title area or not.</returns>
		private bool isOverTitle(int x, int y)
		{
			Rectangle rect = new Rectangle(Point.Empty, Size);
			if (BorderStyle != BorderStyle.None)
				rect.Inflate(-BorderWidth, -BorderWidth);
			// With no text there is no title bar, so the hit area has zero height and clicks never
			// toggle.
			rect.Height = (Text == string.Empty ? 0 : panelTitleHeight);

			return rect.Contains(x, y);
		}

		/// <summary>
		/// Raises <see cref="Control.Paint"/> event.
		/// </summary>
		/// <param name="e">
		/// A <see cref="PaintEventArgs"/> that contains event data.
		/// </param>
		protected override void OnPaint(PaintEventArgs e)
		{
			if (BackColor == Color.Transparent)
			{
				// Lets the parent paint through when the back color is transparent, which the
				// SupportsTransparentBackColor style allows.
				InvokePaintBackground(this, e);
			}
			else
			{
				using (Brush brush = new SolidBrush(BackColor))
				{
					e.Graphics.FillRectangle(brush, e.Graphics.ClipBounds);
				}
			}
			// Exclude guts from clip region (don't belong to us, but to a
			// control inside of us).
			Region excludeRegion = new Region(new Rectangle(Point.Empty, Size));
			// The area below the title and inside the border belongs to child controls and is
			// clipped out so the border and caption fill do not paint over it.
			Rectangle guts = new Rectangle(0, panelTitleHeight, ClientSize.Width, ClientSize.Height - panelTitleHeight);
			if (BorderStyle != BorderStyle.None)
				guts.Inflate(-borderWidth, -borderWidth);

			excludeRegion.Exclude(guts);
			e.Graphics.Clip = excludeRegion;

			Rectangle rect = new Rectangle(Point.Empty, Size);

			if (BorderStyle != BorderStyle.None)
			{
				// Draw outer edges.
				using (Brush borderBrush = new SolidBrush(borderColor))
				{
					// The whole panel is filled with the border color; the inner area is then
					// either clipped out or covered by the caption, leaving only a frame visible.
					e.Graphics.FillRectangle(borderBrush, rect);
					// Shrinks the rectangle so the caption is drawn inside the border.
					rect.Inflate(-BorderWidth, -BorderWidth);
				}
			}

			// Draw caption.
			if (Text != string.Empty)
				drawCaption(e.Graphics, rect);
		}

		/// <summary>
		/// Gets display rectangle available for nested controls.
		/// </summary>
		public override Rectangle DisplayRectangle
		{
			get
			{
				Size size = ClientSize;

				// Border counts only when BorderStyle is not None, matching painting and hit
				// testing.
				int border = 0;
				if (BorderStyle != BorderStyle.None)
					border = borderWidth;

				int captionHeight = panelTitleHeight;
				int top = captionHeight + DockPadding.Top;
				int left = DockPadding.Left;
				// Width and height are clamped at zero so a collapsed or very small panel never
				// reports a negative size.
				return new Rectangle(left + border, top + border,
					 Math.Max(size.Width - border * 2 - left - DockPadding.Right, 0),
					 Math.Max(size.Height - border * 2 - top - DockPadding.Bottom, 0));
			}
		}

		#endregion//Overridden Methods.

		#region Drawing.

		/// <summary>
		/// Draws the caption.
		/// </summary>
		/// <param name="g">The Graphics instance to draw on.</param>
		/// <param name="rect">The Rectangle to draw the text in.</param>
		private void drawCaption(Graphics g, Rectangle rect)
		{
			// Draw title bar background.
			rect.Height = panelTitleHeight;

			if (Text == string.Empty)
			{
				return;
			}

			// Empty or degenerate rectangles are skipped because a LinearGradientBrush cannot be
			// built on a zero-sized rectangle.
			if (rect.Width < 1)
			{
				return;
			}

			if (rect.Height < 1)
			{
				return;
			}

			Brush brush = null;

			if (this.Enabled == true)
			{
				brush = new System.Drawing.Drawing2D.LinearGradientBrush(rect, startColor, endColor, gradientMode);
				// Fill the caption background with a gradient

				g.FillRectangle(brush, rect);
			}
			else
			{
				// Disabled panels draw the same gradient with saturation removed, giving a grey
				// version of the configured colors.
				HsbColor startColorBase = new HsbColor();
				startColorBase.Color = startColor;
				startColorBase.Saturation = 0.0f;

				HsbColor endColorBase = new HsbColor();
				endColorBase.Color = endColor;
				endColorBase.Saturation = 0.0f;

				brush = new System.Drawing.Drawing2D.LinearGradientBrush(rect, startColorBase.Color, endColorBase.Color, gradientMode);
				// Fill the caption background with a gradient

				g.FillRectangle(brush, rect);
			}


			if (brush != null)
				brush.Dispose();

			// Draw caption content.
			if (TitleFont != null && TitleColor != Color.Transparent)
			{
				// Draw caption text.
				using (StringFormat stringFormat = new StringFormat(StringFormatFlags.NoWrap))
				{
					stringFormat.Alignment = StringAlignment.Near;
					stringFormat.LineAlignment = StringAlignment.Center;
					// Long titles are cut to one line with an ellipsis instead of wrapping beyond
					// the title bar.
					stringFormat.Trimming = StringTrimming.EllipsisCharacter;

					if (this.Enabled == true)
					{
						using (Brush textBrush = new SolidBrush(TitleColor))
						{

							g.DrawString(Text, TitleFont, textBrush, rect, stringFormat);
						}
					}
					else
					{
						// Disabled text uses ForeColor as the base for the embossed look rather
						// than TitleColor.
						ControlPaint.DrawStringDisabled(g, Text, TitleFont, this.ForeColor, rect, stringFormat);

					}
				}
			}

			// Draw expand/collapse image.
			if (isExpandable)
			{
				GraphicsUnit gu = GraphicsUnit.Display;
				int imageX = rect.Right - imageListArrows.ImageSize.Width - EXPAND_IMAGE_BORDER;
				int imageY = rect.Top + EXPAND_IMAGE_BORDER;
				// The arrow image is chosen by the numeric value of the state, so image list order
				// must follow the PanelState values.
				RectangleF source = imageListArrows.Images[(int)state].GetBounds(ref gu);
				Rectangle sourceRectangle = new Rectangle(new Point((int)source.Left, (int)source.Top), source.Size.ToSize());
				Rectangle destRectangle = new Rectangle(new Point(imageX, imageY), imageListArrows.ImageSize);

				g.DrawImage(imageListArrows.Images[(int)state], destRectangle, sourceRectangle, gu);
			}
		} 
		#endregion//Drawing.
		private System.Windows.Forms.ImageList imageListArrows;
	}
}
