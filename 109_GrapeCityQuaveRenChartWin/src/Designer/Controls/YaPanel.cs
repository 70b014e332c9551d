using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using GrapeCity.QuaveRen.Chart.Win.Descriptors;

namespace GrapeCity.QuaveRen.Chart.Win.Designer.Controls
{
	/// <summary>
	/// Collapsible container that paints its own border, gradient title bar and arrow image; child
	/// controls are laid out inside DisplayRectangle, below the title and inside the border.
	/// </summary>
	[Designer(typeof(YaPanelDesigner))]
	internal class YaPanel : ContainerControl
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Raised when panel state has changed
		/// </summary>
		[Category("State"), Description("Raised when panel state has changed.")]
		public event PanelStateChangedHandler PanelStateChanged;
		#region Private Variables

		private const int EXPAND_IMAGE_BORDER = 4;	// Pixels around expand image when right-aligned

		/// <summary>
		/// Width of the border around the panel
		/// </summary>
		private int borderWidth = 1;

		/// <summary>
		/// Height of the title border in pixels.
		/// This simply holds whatever is set in the TitleHeight property - the actual
		/// height of the title may be larger depending on the font and fields present
		/// </summary>
		private int titleHeight;

		/// <summary>
		/// Color at start of title bar gradient
		/// </summary>
		private Color startColor = ColorScheme.CurrentStartColor;

		/// <summary>
		/// Color at end of title bar gradient
		/// </summary>
		private Color endColor = ColorScheme.CurrentEndColor;

		/// <summary>
		/// Color of the caption text
		/// </summary>
		private Color titleColor = Color.Black;

		/// <summary>
		/// Font to use to draw the caption text
		/// </summary>
		private Font titleFont = new Font(FontFamily.GenericSansSerif, 8f);

		/// <summary>
		/// Direction of the gradient fill on the titlebar
		/// </summary>
		private LinearGradientMode gradientMode = LinearGradientMode.Vertical;

		/// <summary>
		/// Style of border around the panel
		/// </summary>
		private BorderStyle borderStyle;

		/// <summary>
		/// Color of the border
		/// </summary>
		private Color borderColor = ColorScheme.BorderColor;

		/// <summary>
		/// Specifies whether panel is expandable or not.
		/// </summary>
		private bool isExpandable;

		/// <summary>
		/// The numeric value of the state doubles as the index into imageListArrows when the arrow
		/// is drawn, so the image order must match the enum order.
		/// </summary>
		private PanelState state = PanelState.Expanded;

		/// <summary>
		/// True height of title including labels/icons
		/// </summary>
		private int panelTitleHeight;

		/// <summary>
		/// Last panel height
		/// </summary>
		private int panelHeight;
		/// <summary>
		/// Also sets a floor on the title height: with text present the title is never shorter than
		/// the arrow image plus 8 pixels.
		/// </summary>
		private System.Windows.Forms.ImageList imageListArrows;
		#endregion

		public YaPanel()
		{
			InitializeComponent();

			Font = DefaultFontFactory.DefaultWinFormsFont;
			SetStyle(ControlStyles.ContainerControl, true);
			// Background painting is handled entirely in OnPaint, including the transparent case.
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

		/// <summary>
		/// Specifies whether panel is expandable or not.
		/// </summary>
		[Category("Appearance"), Browsable(true), Description("Specifies whether panel is expandable or not.")]
		public bool Expandable
		{
			get { return isExpandable; }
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
		/// Gets or sets the state of the panel
		/// </summary>
		[Browsable(false)]
		public PanelState PanelState
		{
			get => state;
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
		/// Text to display in the title bar
		/// </summary>
		[Category("Title"), Browsable(true), Description("The text contained in the title bar.")]
		public override string Text
		{
			get { return base.Text; }
			set
			{
				if (base.Text != value)
				{
					// True when the text stays empty or stays non-empty; only a switch between
					// empty and non-empty changes whether the title has any height, so only then
					// is the height recalculated.
					bool oldSize = (base.Text == string.Empty) == (value == string.Empty);
					base.Text = value;
					if (!oldSize) updateLabelHeight();
					Invalidate();
				}
			}

		}

		/// <summary>
		/// Color to use at the start of the border gradient
		/// </summary>
		[Category("Title"), Description("The color used at the start of the color gradient displayed as the background of the title bar.")]
		public Color StartColor
		{
			get { return startColor; }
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
		/// Color to use at the end of the border gradient
		/// </summary>
		[Category("Title"), Description("The color used at the end of the color gradient displayed as the background of the title bar.")]
		public Color EndColor
		{
			get { return endColor; }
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
		/// Mode to use for gradient fills
		/// </summary>
		[Category("Title"), Description("The direction of the color gradient displayed as the background of the title bar.")]
		public LinearGradientMode GradientMode
		{
			get { return gradientMode; }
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
		/// Gets or sets the height of the title bar in pixels
		/// </summary>
		/// <remarks>
		/// This is the minimum height of the title bar.  Setting it to 0 (default), will cause the control to
		/// use a height large enough to display all of the title bar contents (e.g. text, 
		/// expand button)
		/// </remarks>
		[Category("Title"), Description("The height of the border around the panel in pixels."), DefaultValue(0)]
		public int TitleHeight
		{
			get { return titleHeight; }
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
		/// Gets or sets the color of text in the caption area
		/// </summary>
		[Category("Title"), Description("The color to draw title text."), DefaultValue(4294967295u)]
		public Color TitleColor
		{
			get { return titleColor; }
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
		/// Gets or sets the font for text in the caption area
		/// </summary>
		[Category("Title"), Description("The font to draw title text.")]
		public Font TitleFont
		{
			get { return titleFont; }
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
		/// </summary>
		[Category("Appearance"), Description("The color of the border around the panel.")]
		public Color BorderColor
		{
			get { return borderColor; }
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
		/// Width of the border around the panel
		/// </summary>
		[Category("Appearance"), Description("The width of the border around the panel in pixels.")]
		public int BorderWidth
		{
			get { return borderWidth; }
			set
			{
				// Negative widths are ignored silently and the old width is kept.
				if (borderWidth != value && value >= 0)
				{
					borderWidth = value;
					PerformLayout();
					Invalidate();
				}
			}
		}

		[Category("Appearance"), Description("Gets or sets panel's height.")]
		public new int Height
		{
			get => base.Height;
			set
			{
				// The requested height is remembered even while collapsed, so expanding later
				// restores it instead of the title-only height.
				panelHeight = Math.Max(0, value);
				if (state == PanelState.Expanded)
					base.Height = value;
			}

		}

		/// <summary>
		/// Gets or sets border style
		/// </summary>
		public BorderStyle BorderStyle
		{
			get { return borderStyle; }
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

		/// <summary>
		/// Check if the title string will fit in the current area
		/// increase the title bar height to make sure it does
		/// </summary>
		private void updateLabelHeight()
		{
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
					SizeF stringSize = g.MeasureString(Text, TitleFont);
					Size strSize = stringSize.ToSize();
					// For example, text measuring 13 pixels high gives a title of 21 pixels,
					// unless the arrow image or TitleHeight asks for more.
					int height = strSize.Height + 8;

					// Check if the image fits
					if (imageListArrows != null)
						height = Math.Max(height, imageListArrows.ImageSize.Height + 8);

					// Make sure it is at least equal to the user's setting
					height = Math.Max(height, titleHeight);

					panelTitleHeight = height;
				}
			}

			// Layout is redone only when the title height actually changes, because
			// DisplayRectangle depends on it.
			if (oldHeight != panelTitleHeight)
			{
				PerformLayout();
			}
		}

		/// <summary>
		/// Update the panel to a different state
		/// </summary>
		private void UpdateDisplayedState()
		{
			switch (state)
			{
				case PanelState.Collapsed:
					// Saves the expanded height before shrinking so the Expanded branch can
					// restore it.
					panelHeight = base.Height;
					// Collapsed height is the title plus the top and bottom border; for example, a
					// 21-pixel title with a 1-pixel border gives 23.
					base.Height = panelTitleHeight + (BorderStyle == BorderStyle.None ? 0 : BorderWidth * 2);
					break;
				case PanelState.Expanded:
					base.Height = panelHeight;
					break;
			}
			Invalidate();

			// Raise the panel state changed event
			OnPanelStateChanged(new PanelStateChangedEventArgs(this));
		}

		protected virtual void OnPanelStateChanged(PanelStateChangedEventArgs e)
			=> PanelStateChanged?.Invoke(this, e);

		/// <summary>
		/// Called when the mouse cursor is moved within the control
		/// </summary>
		/// <param name="e">Mouse event details</param>
		protected override void OnMouseMove(MouseEventArgs e)
		{
			// Display an expand/collapse cursor when over the title portion of an expandable panel
			bool showHand = isOverTitle(e.X, e.Y) && isExpandable;
			// Assigns the cursor only when it has to change, instead of on every mouse move.
			if (Cursor == Cursors.Hand ^ showHand)
				Cursor = (showHand ? Cursors.Hand : Cursors.Default);

			base.OnMouseMove(e);
		}

		/// <summary>
		/// Called when a mouse button is released
		/// </summary>
		/// <param name="e">Event details</param>
		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);

			// Expand/collapse the panel if the mouse is released over the title
			if ((e.Button == MouseButtons.Left) && isExpandable && isOverTitle(e.X, e.Y))
			{
				// Sets the field directly and then updates, which has the same effect as going
				// through the PanelState setter but always toggles.
				state = ((state == PanelState.Collapsed) ? PanelState.Expanded : PanelState.Collapsed);
				UpdateDisplayedState();
			}
		}

		/// <summary>
		/// Check if a given cursor position is contained entirely within the
		/// title bar of the control.
		/// </summary>
		/// <param name="x">X Position</param>
		/// <param name="y">Y Position</param>
		/// <returns>True if the point is within the title bar</returns>
		private bool isOverTitle(int x, int y)
		{
			Rectangle subject = new Rectangle(Point.Empty, Size);
			if (BorderStyle != BorderStyle.None) subject.Inflate(-BorderWidth, -BorderWidth);
			// With empty text the title has no height, so clicks never toggle the panel.
			subject.Height = this.Text == string.Empty ? 0 : panelTitleHeight;

			return subject.Contains(x, y);
		}

		/// <summary>
		/// Draw the graphics for the panel
		/// </summary>
		/// <param name="e">Event details</param>
		protected override void OnPaint(PaintEventArgs e)
		{
			if (BackColor == Color.Transparent) InvokePaintBackground(this, e);
			else using (Brush backBrush = new SolidBrush(BackColor)) e.Graphics.FillRectangle(backBrush, e.Graphics.ClipBounds);

			// Calculate the content area of the control
			Region contentArea = new Region(new Rectangle(Point.Empty,Size));
			Rectangle rect = new Rectangle(0,
				panelTitleHeight,
				ClientSize.Width, ClientSize.Height - panelTitleHeight);
			// For example, a 100x80 control with a 21-pixel title and a 1-pixel border leaves a
			// 98x57 content rectangle at (1, 22).
			if (this.BorderStyle != BorderStyle.None) rect.Inflate(-borderWidth, -borderWidth);
			contentArea.Exclude(rect);
			e.Graphics.Clip = contentArea;

			Rectangle borderRectangle = new Rectangle(Point.Empty, Size);

			// Draw the border
			if (this.BorderStyle != BorderStyle.None)
			{
				using (Brush borderBrush = new SolidBrush(borderColor))
				{
					e.Graphics.FillRectangle(borderBrush, borderRectangle);
					borderRectangle.Inflate(-BorderWidth, -BorderWidth);
				}
			}

			// Draw the caption
			if (Text != string.Empty)
			{
				drawCaption(e.Graphics, borderRectangle);
			}
		}


		/// <summary>
		/// Draws the panel's caption on a given graphics object and within the specified bounds
		/// </summary>
		/// <param name="g">Graphics object to use to draw the bar</param>
		/// <param name="rect">Dimensions of the title bar</param>
		private void drawCaption(Graphics g, Rectangle rect)
		{
			// The caption height is the measured title height, not the height passed in.
			rect.Height = panelTitleHeight;

			if (this.Text == string.Empty) return;
			if (rect.Width < 1 || rect.Height < 1) return;

			// Draw the title bar gradient
			Brush background = null;

			if (Enabled)
			{
				background = new LinearGradientBrush(rect, startColor, endColor, this.gradientMode);
				g.FillRectangle(background, rect);
			}
			else
			{
				GradientStop startColorVal = new GradientStop();
				startColorVal.Color = startColor;
				startColorVal.Position = 0.0F;

				GradientStop endColorVal = new GradientStop();
				endColorVal.Color = endColor;
				// Both stops are at position 0, and only their colors go into the brush.
				endColorVal.Position = 0.0F;

				background = new LinearGradientBrush(rect, startColorVal.Color, endColorVal.Color, this.gradientMode);
				g.FillRectangle(background, rect);
			}

			if (background != null)
				background.Dispose();

			// Draw the caption text
			if (TitleFont != null && TitleColor != Color.Transparent)
			{
				StringFormat format = new StringFormat(StringFormatFlags.NoWrap);
				format.Alignment = StringAlignment.Near;
				format.LineAlignment = StringAlignment.Center;
				format.Trimming = StringTrimming.EllipsisCharacter;

				if (Enabled)
				{
					using (Brush textBrush = new SolidBrush(TitleColor))
					{
						g.DrawString(this.Text, TitleFont, textBrush, rect, format);
					}
				}
				else
				{
					ControlPaint.DrawStringDisabled(g, this.Text, this.TitleFont, this.ForeColor, rect, format);
				}
			}

			// Draw the expand/collapse button
			if (isExpandable)
			{
				GraphicsUnit unit = GraphicsUnit.Display;

				// The arrow sits in the top-right corner, EXPAND_IMAGE_BORDER pixels in from the
				// right edge and down from the top.
				int xExpand = rect.Right - imageListArrows.ImageSize.Width - EXPAND_IMAGE_BORDER;
				int yExpand = rect.Top + EXPAND_IMAGE_BORDER;

				// The state value indexes the image list: one image per state.
				RectangleF srcRect = imageListArrows.Images[(int)state].GetBounds(ref unit);

				Rectangle destRect = new Rectangle(new Point((int)srcRect.Left, (int)srcRect.Top), srcRect.Size.ToSize());
				Rectangle expandRect = new Rectangle(new Point(xExpand, yExpand), imageListArrows.ImageSize);

				g.DrawImage(imageListArrows.Images[(int)state], expandRect, destRect, unit);
			}
		}

		/// <summary>
		/// Client area for docking and child layout: the border and title at the top are removed,
		/// then DockPadding.
		/// </summary>
		public override System.Drawing.Rectangle DisplayRectangle
		{
			get
			{
				Size size = this.ClientSize;
				int clientWidthTrim;
				int clientHeightTrim;
				if (this.BorderStyle == BorderStyle.None)
				{
					clientWidthTrim = 0;
					clientHeightTrim = 0;
				}
				else
				{
					clientWidthTrim = this.BorderWidth;
					clientHeightTrim = this.BorderWidth;
				}

				// Add the height of the panel title
				clientHeightTrim += panelTitleHeight;
				clientHeightTrim += DockPadding.Top;

				int leftSpace = DockPadding.Left;

				return new Rectangle(
					leftSpace + clientWidthTrim,
					clientHeightTrim,
					Math.Max(size.Width - clientWidthTrim * 2 - leftSpace - DockPadding.Right, 0),
					Math.Max(size.Height - clientWidthTrim - clientHeightTrim - DockPadding.Bottom, 0)
				);
			}
		}
	}
}
