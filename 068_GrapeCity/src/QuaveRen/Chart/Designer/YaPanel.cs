/*
 * A container control that paints a title bar with a gradient background, a border frame and, when
 * Expandable is on, an arrow image; a left click on the title then collapses the panel to its
 * title bar or restores it. updateLabelHeight works out the title height from the text, title
 * font, arrow image size and TitleHeight. That height is used for painting, hit testing, the
 * collapsed height and DisplayRectangle, which puts child controls below the title and inside the
 * border. Height and UpdateDisplayedState share panelHeight, the remembered expanded height, and
 * each state change raises PanelStateChanged.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Chart.Designer
{
	/// <summary>
	/// Summary description for YaPanel.
	/// </summary>
	[Designer("GrapeCity.QuaveRen.Design.ArDesigner.Designers.YaPanelDesigner, GrapeCity.QuaveRen.Design.Win, Version=14.2.20743.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff")]

	internal class YaPanel : ContainerControl
	{
		/// <summary>
		/// Gap in pixels between the arrow image and the top and right edges of the title bar.
		/// </summary>
		const int EXPAND_IMAGE_BORDER = 4;
		/// <summary>
		/// occurs when panel state has changed
		/// </summary>
		[System.ComponentModel.Category("State")]
		[System.ComponentModel.Description("Raised when panel state has changed.")]
		public event GrapeCity.QuaveRen.VisualStudio.Internal.fom PanelStateChanged;

		/// <summary>
		/// Raised after UpdateDisplayedState has applied the new height; a panel with no
		/// subscribers skips the call.
		/// </summary>
		protected virtual void OnPanelStateChanged(GrapeCity.QuaveRen.VisualStudio.Internal.fon e)
		{
			if (PanelStateChanged != null)
				PanelStateChanged(this, e);
		}

		private int borderWidth = 1;
		private int titleHeight = 0;
		/// <summary>
		/// The gradient ends and the border colour start from the fod defaults captured when the
		/// panel is created.
		/// </summary>
		private System.Drawing.Color startColor = GrapeCity.QuaveRen.VisualStudio.Internal.fod.CurrentStartColor;
        private System.Drawing.Color endColor = GrapeCity.QuaveRen.VisualStudio.Internal.fod.CurrentEndColor;
        private System.Drawing.Drawing2D.LinearGradientMode gradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
        private System.Drawing.Color borderColor = GrapeCity.QuaveRen.VisualStudio.Internal.fod.BorderColor;
		private BorderStyle borderStyle;
		private System.Drawing.Color titleColor = Color.Black;
		private System.Drawing.Font titleFont = new Font(FontFamily.GenericSansSerif, 8);
		private bool isExpandable = false;
		private PanelState state = PanelState.Expanded;
		/// <summary>
		/// Expanded height remembered while collapsed; UpdateDisplayedState restores it on expand
		/// and the Height setter updates it in either state.
		/// </summary>
		private int panelHeight;
		/// <summary>
		/// Title bar height computed by updateLabelHeight; it is zero while Text is empty.
		/// titleHeight is only a lower bound for it.
		/// </summary>
		private int panelTitleHeight;

		public YaPanel() : base()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// UserPaint, AllPaintingInWmPaint and DoubleBuffer let OnPaint draw everything
			// off-screen. ResizeRedraw repaints the border and title on each resize, and
			// SupportsTransparentBackColor allows the Transparent BackColor case that OnPaint
			// handles.
			SetStyle(ControlStyles.ContainerControl, true);
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.UserPaint, true);
			SetStyle(ControlStyles.DoubleBuffer, true);
			SetStyle(ControlStyles.ResizeRedraw, true);
			SetStyle(ControlStyles.SupportsTransparentBackColor, true);
			
			// The panel only hosts controls, so it is kept out of the tab order.
			TabStop = false;
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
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
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Holds the two arrow images, loaded from resources with red as the transparent colour.
		/// drawCaption picks image 0 or 1 by casting PanelState, so their order must match the enum
		/// values.
		/// </summary>
		private System.Windows.Forms.ImageList imageListArrows;
		#endregion

		[System.ComponentModel.Description("Specifies whether panel is expandable or not.")]
		[System.ComponentModel.Category("Appearance")]
		[System.ComponentModel.Browsable(true)]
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

		[System.ComponentModel.Browsable(false)]
		public PanelState PanelState
		{
			get
			{
				return state;
			}
			set
			{
				if(state != value)
				{
					state = value;
					// Setting the same state again does nothing, so no resize and no event.
					UpdateDisplayedState();
				}
			}
		}
		
        [Category("Title"), Browsable(true), System.ComponentModel.Description("The text contained in the title bar.")]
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
                    // The measured title height only changes when the text switches between empty
                    // and non-empty. For example, "" to "A" calls updateLabelHeight, while "A" to
                    // "B" keeps the current height and just repaints.
                    if ((base.Text == string.Empty) != (value == string.Empty))
                    {
                        base.Text = value;
                        updateLabelHeight();
                    }
                    else
                    {
                        base.Text = value;
                    }

                    Invalidate();
                }
            }
        }

        [Category("Title"), System.ComponentModel.Description("The color used at the start of the color gradient displayed as the background of the title bar.")]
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

        [Category("Title"), System.ComponentModel.Description("The color used at the end of the color gradient displayed as the background of the title bar.")]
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

        [Category("Title"), System.ComponentModel.Description("The direction of the color gradient displayed as the background of the title bar.")]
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

		[Category("Title"), System.ComponentModel.Description("The height of the border around the panel in pixels."), DefaultValue(0)]
		public int TitleHeight
		{
			get
			{
				return titleHeight;
			}

			set
			{
				// Used as a minimum in updateLabelHeight, so a value smaller than the measured
				// text height has no visible effect.
				if(titleHeight != value)
				{
					titleHeight = value;
					updateLabelHeight();
					Invalidate();
				}
			}
		}

        [Category("Title"), System.ComponentModel.Description("The color to draw title text."), DefaultValue(4294967295L)]
		public Color TitleColor
		{
			get
			{
				return titleColor;
			}
			set
			{
				if(titleColor != value)
				{
					titleColor = value;
					Invalidate();
				}
			}
		}

		[Category("Title"), System.ComponentModel.Description("The font to draw title text.")]
		public Font TitleFont
		{
			get
			{
				return titleFont;
			}
			set
			{
				if(titleFont != value)
				{
					titleFont = value;
					updateLabelHeight();
					Invalidate();
				}
			}
		}
	
        [Category("Appearance"), System.ComponentModel.Description("The color of the border around the panel.")]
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

        [Category("Appearance"), System.ComponentModel.Description("The width of the border around the panel in pixels.")]
        public int BorderWidth
        {
            get
            {
                return borderWidth;
            }

            set
            {
                // Negative widths are silently ignored. PerformLayout is needed because
                // DisplayRectangle insets child controls by the border width.
                if (borderWidth != value && value >= 0)
                {
                    borderWidth = value;
                    PerformLayout();
                    Invalidate();
               }
            }
        }

        [Category("Appearance"), System.ComponentModel.Description("Gets or sets panel's height.")]
        public new int Height
        {
            get
            {
                return base.Height;
            }

            set
            {
                // While collapsed, only the remembered height is updated and the control keeps its
                // title-only height until it is expanded.
                this.panelHeight = Math.Max(0, value);
                if(state == PanelState.Expanded)
                    base.Height = value;
            }
        }

		public BorderStyle BorderStyle
		{
			get
			{
				return borderStyle;
			}

			set
			{
				if (borderStyle != value)
				{
					borderStyle	= value;
					PerformLayout();
					Invalidate();
				}
			}
		}
		/// <summary>
		/// Measures the text with a screen Graphics and adds 8 pixels of padding, raised to fit the
		/// arrow image plus 8 and to titleHeight. For example, text 13 high, image 16 and
		/// titleHeight 30 give max(21, 24, 30) = 30. PerformLayout only runs when the result
		/// changes.
		/// </summary>
		private void updateLabelHeight()
		{
			int oldHeight = panelTitleHeight;
			if (Text == string.Empty)
				panelTitleHeight = 0;
			else
			{
				using (Graphics gr = Graphics.FromHwnd(IntPtr.Zero))
				{
					SizeF sz = gr.MeasureString(Text, TitleFont);
					Size szi = sz.ToSize();
					panelTitleHeight = szi.Height + 8;
					if (imageListArrows != null)
						panelTitleHeight = Math.Max(panelTitleHeight, imageListArrows.ImageSize.Height + 8);

					// respect size property
					panelTitleHeight = Math.Max(panelTitleHeight, titleHeight);
				}
			}

			if (oldHeight != panelTitleHeight)
				PerformLayout();
		}

		private void UpdateDisplayedState()
		{
			switch(state)
			{
				case PanelState.Expanded:
					base.Height = panelHeight;
					break;
				// The current height is saved before shrinking so that Expanded can restore it.
				// With a 24-pixel title and a 1-pixel border the panel becomes 24 + 2 = 26 high;
				// with BorderStyle None it becomes 24.
				case PanelState.Collapsed:
					{
						panelHeight = base.Height;
						base.Height = panelTitleHeight + (BorderStyle == BorderStyle.None ? 0 : BorderWidth*2);
					}break;
			}

			Invalidate();

			OnPanelStateChanged(new GrapeCity.QuaveRen.VisualStudio.Internal.fon(this));
		}		

		protected override void OnMouseMove(System.Windows.Forms.MouseEventArgs e)
		{
			bool needHandCursor = isOverTitle(e.X, e.Y) && isExpandable;
			// The XOR is true only when the current cursor disagrees with the needed one, so the
			// cursor is not reassigned on every move.
			if (Cursor == Cursors.Hand ^ needHandCursor)
			{
				Cursor = needHandCursor ? Cursors.Hand : Cursors.Default;
			}

			base.OnMouseMove(e);
		}

        protected override void OnMouseUp(System.Windows.Forms.MouseEventArgs e)
        {
            base.OnMouseUp(e);

            // if title and panel is expandable - toggle state
            if (e.Button == System.Windows.Forms.MouseButtons.Left && isExpandable && isOverTitle(e.X, e.Y))
            {
                // The field is flipped directly and UpdateDisplayedState is then called, which has
                // the same effect as the PanelState setter because the value always differs here.
                state = (state == PanelState.Collapsed) ? PanelState.Expanded : PanelState.Collapsed;
                UpdateDisplayedState();
            }
        }

		private bool isOverTitle(int x, int y)
		{
			Rectangle titleRc = new Rectangle(Point.Empty, this.Size);
			if (BorderStyle != BorderStyle.None)
				titleRc.Inflate(-BorderWidth, -BorderWidth);
			// A panel without text has a zero-height title, so it can never be toggled by
			// clicking.
			titleRc.Height = Text == string.Empty ? 0 : panelTitleHeight;
			return titleRc.Contains(x, y);
		}

        protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
		{
			bool isTransparent	= (BackColor == Color.Transparent);

			if(isTransparent)
				InvokePaintBackground(this, e);
			else
				using(Brush brush = new SolidBrush(BackColor))
					e.Graphics.FillRectangle(brush, e.Graphics.ClipBounds);

			// The clip excludes the client area below the title, so only the border frame and the
			// title bar are painted, not the area behind child controls.
			Region paintRegion	= new Region(new Rectangle(Point.Empty, this.Size));
        
            Rectangle innerRc	= new Rectangle(0, panelTitleHeight, ClientSize.Width,
												ClientSize.Height - panelTitleHeight);
			if(BorderStyle != BorderStyle.None)
				innerRc.Inflate(-borderWidth, -borderWidth);

			paintRegion.Exclude(innerRc);

			e.Graphics.Clip		= paintRegion;						  

			Rectangle rc = new Rectangle(Point.Empty, this.Size);
			if(BorderStyle != BorderStyle.None)
			{
				using(Brush brush = new SolidBrush(borderColor))
				{
					// The whole rectangle is filled with the border colour, but the excluded inner
					// area leaves only a frame BorderWidth wide. rc is then shrunk to the area
					// inside the border.
					e.Graphics.FillRectangle(brush, rc);
					rc.Inflate(-BorderWidth, -BorderWidth);
				}
			}

			// here rc is new panel rect
			if (Text != string.Empty)
				drawCaption(e.Graphics, rc);
		}

		private void drawCaption(Graphics g, Rectangle rect)
		{
			// The caption occupies the top panelTitleHeight pixels of the area inside the border,
			// and nothing is drawn when that area is empty.
			rect.Height = panelTitleHeight;
			if (Text == string.Empty)
				return;

			if (rect.Height < 1)
				return;

			if (rect.Width < 1)
				return;

			// draw caption background here
			Brush br = null;
			if(Enabled)
			{
				br = new LinearGradientBrush(rect, startColor, endColor, gradientMode);
				g.FillRectangle(br, rect);
			}
			else
			{
				// When the panel is disabled, each gradient end is passed through a fob with
				// Saturation set to 0, and its CurrentColor is used instead of the original
				// colour.
				var fs = new GrapeCity.QuaveRen.VisualStudio.Internal.fob();
				fs.CurrentColor = startColor;
				fs.Saturation = 0;
				var fe = new GrapeCity.QuaveRen.VisualStudio.Internal.fob();
				fe.CurrentColor = endColor;
				fe.Saturation = 0;

				br = new LinearGradientBrush(rect, fs.CurrentColor, fe.CurrentColor, gradientMode);
				g.FillRectangle(br, rect);
			}
			if (br != null)
				br.Dispose();

			// print title text
			if (TitleFont != null && TitleColor != Color.Transparent)
			{
				// The title is kept on one line, centred vertically and cut with an ellipsis when
				// it is wider than the bar.
				StringFormat sf		= new StringFormat(StringFormatFlags.NoWrap);
				sf.Alignment		= StringAlignment.Near;
				sf.LineAlignment	= StringAlignment.Center;
				sf.Trimming			= StringTrimming.EllipsisCharacter;
				if (Enabled)
				{
					using (Brush sbr = new SolidBrush(TitleColor))
						g.DrawString(Text, TitleFont, sbr, rect, sf);
				}
				else
					ControlPaint.DrawStringDisabled(g, Text, TitleFont, ForeColor, rect, sf);
			}

			if (isExpandable)
			{
				GraphicsUnit units = GraphicsUnit.Display;
				// The arrow is placed right-aligned with a 4-pixel gap. For example, a rect ending
				// at x 200 with a 16-pixel image gives x = 200 - 16 - 4 = 180 and y = top + 4.
				int x = rect.Right - imageListArrows.ImageSize.Width - EXPAND_IMAGE_BORDER;
				int y = rect.Top + EXPAND_IMAGE_BORDER;

				// The image index is the state value, so Expanded shows image 0 and Collapsed
				// shows image 1.
				RectangleF srcBound = imageListArrows.Images[(int)state].GetBounds(ref units);
				Rectangle src = new Rectangle(new Point((int)srcBound.Left, (int)srcBound.Top), srcBound.Size.ToSize());
				Rectangle dest = new Rectangle(new Point(x, y), imageListArrows.ImageSize);

				g.DrawImage(imageListArrows.Images[(int)state], dest, src, units);
			}

		}


		/// <summary>
		/// Docked and anchored children are laid out inside this area below the title, inset by the
		/// border (when BorderStyle is not None) and DockPadding, with width and height kept at
		/// zero or more. For example, client 200x150, title 24, border 1 and no padding give (1,
		/// 25, 198, 124).
		/// </summary>
		public override Rectangle DisplayRectangle
		{
			get
			{
				Size size	= ClientSize;
				int offset	= 0, Y = panelTitleHeight;
				if(BorderStyle != BorderStyle.None)
					offset	= borderWidth;
					
				Y		+= DockPadding.Top;
				int left	= DockPadding.Left;
				return new Rectangle(left + offset, Y + offset, Math.Max(size.Width - offset*2 - left - DockPadding.Right, 0), 
															Math.Max(size.Height - offset*2 - Y - DockPadding.Bottom, 0));
			}
		}
	}
    /// <summary>
    /// The numeric values are also indices into imageListArrows, so reordering them changes which
    /// arrow is drawn.
    /// </summary>
    public enum PanelState
    {
        Expanded = 0,
        Collapsed = 1
    }
}
