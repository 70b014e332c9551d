/*
 * A Windows Forms control draws one step button of a wizard: a vertical gradient background, an
 * optional image, and up to two lines of text (a title and a subtitle), with an optional border.
 * Property setters store the value and call Invalidate, and all drawing happens in OnPaint.
 * OnPaint picks colours from the selected and hover state, then lays out from left to right:
 * drawImage moves a shared offset past the image, and drawText places the text after it. Mouse
 * move and leave events set the hover flag that OnPaint reads.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.ComponentModel;
using GrapeCity.QuaveRen.Chart.Win.Descriptors;

namespace GrapeCity.QuaveRen.Chart.Win.Designer.Controls
{
	/// <summary>
	/// Объект кнопки переключения состоняия мастера.
	/// </summary>
	[Serializable]
	internal class WizardStepButton: Control
	{
		public WizardStepButton()
		{
			InitializeComponent();

			Font = DefaultFontFactory.DefaultWinFormsFont;
			// These styles make the control paint itself, redraw on resize and use a double
			// buffer, so the whole background is repainted each time without flicker.
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.UserPaint, true);
			SetStyle(ControlStyles.ResizeRedraw, true);
			SetStyle(ControlStyles.DoubleBuffer, true);

			// Both slots get a StepTitle here, so drawText can read Text and Font from each slot.
			this.Title = new StepTitle();
			this.SubTitle = new StepTitle();
		}

		[DefaultValue("Black")]
		public Color BorderColor 
		{
			get { return this.borderColor; }

			set
			{
				if (this.borderColor != value)
				{
					this.borderColor = value;
					// In auto-colour mode OnPaint ignores this property, so no repaint is needed.
					if (this.isAutoColors)
						return;
					Invalidate();
				}
			}
		}

		[DefaultValue("White")]
		public Color BackColor2
		{
			get { return this.backColor2; }

			set
			{
				if (this.backColor2 != value)
				{
					this.backColor2 = value;
					// As with BorderColor, a repaint is skipped while OnPaint uses the ColorScheme
					// colours.
					if (this.isAutoColors)
						return;
					Invalidate();
				}
			}
		}

		[DefaultValue(true)]
		public bool IsAutoColors
		{
			get { return this.isAutoColors; }

			set
			{
				if (this.isAutoColors != value)
				{
					this.isAutoColors = value;
					Invalidate();
				}
			}
		}

		[DefaultValue(false)]
		public bool IsSelected
		{
			get { return this.isSelected; }

			set
			{
				if (this.isSelected != value)
				{
					this.isSelected = value;
					Invalidate();
				}
			}
		}

		[DefaultValue(BordersSet.All)]
		public BordersSet BordersSet
		{
			get { return this.bordersSet; }

			set
			{
				if (this.bordersSet != value)
				{
					this.bordersSet = value;
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Изображение(иконка) сбоку от заголовка(ов) кнопки.
		/// </summary>
		public Image Image
		{
			get { return this.image; }

			set
			{
				if (this.image != value)
				{
					this.image = value;
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Заголовок кнопки-переключателя мастера.
		/// </summary>
		public StepTitle Title
		{
			get { return this.titles[0]; }

			set
			{
				this.titles[0] = value;
				// The new title is passed this control through ase.
				this.titles[0].ase(this);
			}
		}

		/// <summary>
		/// Подзаголовок кнопки-переключателя мастера (отображается под заголовком).
		/// </summary>
		public StepTitle SubTitle
		{
			get { return this.titles[1]; }

			set
			{
				this.titles[1] = value;
				this.titles[1].ase(this);
			}
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			if (!this.isHovering)
				this.isHovering = true;
			// The control repaints on every mouse move, not only when the hover state changes.
			Invalidate();
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);
			if (this.isHovering)
				this.isHovering = false;
			Invalidate();
		}

		protected override void OnPaint(PaintEventArgs pe)
		{
            Color startColor;
            if (this.IsSelected)
            {
                if (this.isHovering)
                {
                    startColor = ColorScheme.HotStartColor;
                }
                else
                {
                    startColor = ColorScheme.HotEndColor;
                }
            }
            else
            {
                if (this.isHovering)
                {
                    startColor = ColorScheme.HotEndColor;
                }
                else
                {
                    startColor = ColorScheme.NormalEndColor;
                }
            }
            Color startColor2 = startColor;
			// The gradient runs from endColor at the top to startColor2 at the bottom. A selected
			// button that is not hovered goes from HotStartColor down to HotEndColor, and hovering
			// reverses this. An unselected button goes from NormalStartColor to NormalEndColor, or
			// from HotStartColor to HotEndColor while hovered.
			Color endColor = this.IsSelected ? (isHovering ? ColorScheme.HotEndColor : ColorScheme.HotStartColor) :
				(isHovering ? ColorScheme.HotStartColor : ColorScheme.NormalStartColor);
			Color borderColor = ColorScheme.BorderColor;
			if (!this.isAutoColors)
			{
				// In manual mode BackColor2 fills the top and BackColor fills the bottom.
				startColor2 = this.BackColor;
				endColor = this.BackColor2;
				borderColor = this.BorderColor;
			}
			using (Brush brush = new LinearGradientBrush(ClientRectangle, endColor, startColor2, LinearGradientMode.Vertical))
				pe.Graphics.FillRectangle(brush, ClientRectangle);

			int leftOffset = 0;

			this.drawImage(pe, ref leftOffset);

			// The IMG_DX gap separates the image from the text. With no image the text starts at
			// 2; with a 16-pixel image, leftOffset becomes 16 + 4 - 2 = 18, then 20.
			leftOffset += IMG_DX;

			this.drawText(pe, leftOffset);

            if (this.BordersSet != BordersSet.None)
            {
                using (Pen brush = new Pen(borderColor))
                {
                    Rectangle rect = ClientRectangle;
                    // Shrinking by one pixel keeps the right and bottom edges inside the client
                    // area.
                    rect.Width -= 1;
                    rect.Height -= 1;
                    // Any BordersSet value other than All and None draws only the top edge.
                    if (this.BordersSet != BordersSet.All)
                        pe.Graphics.DrawLine(brush, rect.Location, new Point(rect.Right, rect.Top));
                    else
                        pe.Graphics.DrawRectangle(brush, rect);
                }
            }

			base.OnPaint(pe);
		}

		private void drawImage(PaintEventArgs pe, ref int leftOffset)
		{
			if (this.image == null)
				return;
			int sizeImage = this.image.Width;
			if (sizeImage > 0)
			{
				Rectangle client = Bounds;
				// The image is drawn only if the control is at least 4 pixels wider and 4 pixels
				// taller than the image; otherwise leftOffset is left unchanged.
				if (client.Width >= 4 + this.image.Width && this.image.Height > 0)
				{
					client = Bounds;
					if (client.Height >= 4 + this.image.Height)
					{
						int x = IMG_DX;
						// The image is centred vertically. For a 24-pixel control and a 16-pixel
						// image, y = 4.
						int y = (Bounds.Height - this.image.Height) / 2;

						Rectangle imageRectangle = new Rectangle(x, y, this.image.Width, this.image.Height);
						leftOffset += this.image.Width + IMG_DX * 2 - IMG_DX;
						ImageAttributes imageAttributes = null;
						pe.Graphics.DrawImage(this.image, imageRectangle, 0, 0, this.image.Width, this.image.Height, GraphicsUnit.Pixel, imageAttributes);
						return;
					}
				}
			}
		}

		private void drawText(PaintEventArgs pe, int leftOffset)
		{
			int bottomOffset = 0;
			int lastRow = -1;
			// The first pass measures the rows whose text is not empty. It stops at the first row
			// that would push the total past the control height plus 4, so lastRow marks the last
			// row that fits.
			for (int row = 0; row < this.titles.Length; row++)
			{
				if (this.titles[row].Text != string.Empty)
				{
					int rowHeight = 2 + (int)Math.Ceiling(this.titles[row].Font.GetHeight(pe.Graphics));
					if (bottomOffset + rowHeight > Bounds.Height + 4)
						break;
					bottomOffset += rowHeight;
					lastRow = row;
				}
			}

			StringFormat sf = new StringFormat();
			sf.Alignment = sf.LineAlignment = StringAlignment.Near;
			sf.Trimming = StringTrimming.EllipsisCharacter;
			if (this.RightToLeft == System.Windows.Forms.RightToLeft.Yes)
				sf.FormatFlags |= StringFormatFlags.DirectionRightToLeft;

			// This centres the text block vertically. For a 40-pixel control with two 15-pixel
			// rows, y = (40 - 30 + 2) / 2 = 6. The width leaves a 2-pixel right margin, and long
			// text is trimmed with an ellipsis.
			Rectangle stringRectangle  = new Rectangle(leftOffset, (Bounds.Height - bottomOffset + 2) / 2, Bounds.Width - leftOffset - 2, 0);
			for (int row = 0; row <= lastRow; row++)
			{
				StepTitle title = this.titles[row];
				if (title.Text != string.Empty)
				{
					// The row height is rounded down here, while the measuring pass rounded it up.
					stringRectangle.Height = 2 + (int)title.Font.GetHeight(pe.Graphics);
					using (Brush brush = new SolidBrush(title.Color))
						pe.Graphics.DrawString(title.Text, title.Font, brush, stringRectangle, sf);
					stringRectangle.Y += stringRectangle.Height;
				}
			}
		}

		private System.ComponentModel.Container components = null;
		private Image image = null;
		private bool isSelected = false;
		private bool isHovering = false;
		/// <summary>
		/// Slot 0 holds the title and slot 1 the subtitle, which drawText draws in that order.
		/// </summary>
		private StepTitle[] titles = new StepTitle[2];

		private BordersSet bordersSet = BordersSet.All;

		private bool isAutoColors = true;

		private Color borderColor = Color.Black;
		private Color backColor2 = Color.White;

		private const int IMG_DX = 2;
	}
}
