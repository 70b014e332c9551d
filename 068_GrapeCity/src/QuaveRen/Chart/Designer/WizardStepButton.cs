/*
 * Paints a wizard step button: a vertical gradient background picked from the selected and hover
 * state, an optional image at the left, up to two title lines centered vertically, then borders.
 * The Title and SubTitle objects are given this button as parent, so changing their text, color or
 * font repaints it. drawImage moves a shared left offset past the image, and drawText lays the
 * titles out from that offset.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Drawing.Imaging;
using System.ComponentModel;

namespace GrapeCity.QuaveRen.Chart.Designer
{
	[Serializable]
	internal class WizardStepButton : Control
	{
		/// <summary>
		/// Pixel gap: the image starts IMG_DX from the left edge, and text starts at image width
		/// plus 2 * IMG_DX (for example 20 for a 16-pixel image), or at IMG_DX when no image is
		/// drawn.
		/// </summary>
		private const int IMG_DX = 2;

		private Container	components = null;

		private Image		image;

		private bool		isSelected = false;
		private bool		isHovering = false;
		/// <summary>
		/// Index 0 holds Title and index 1 holds SubTitle, and drawText stacks them in that order.
		/// </summary>
		private StepTitle[] titles = new StepTitle[2];

		private BordersSet bordersSet = BordersSet.All;
		private bool isAutoColors = true;
		private Color borderColor = Color.Black;
		private Color backColor2 = Color.White;

		#region Construction

		public WizardStepButton()
		{
			InitializeComponent();

			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.UserPaint, true);
			SetStyle(ControlStyles.ResizeRedraw, true);
			SetStyle(ControlStyles.DoubleBuffer, true);

			// Both slots are filled here because drawText reads the Text of every entry.
			this.Title	  = new StepTitle();
			this.SubTitle = new StepTitle();
		}

		#endregion

		#region Properties
		[DefaultValue("Black")]
		public Color BorderColor
		{
			get { return borderColor; }
			set
			{
				if (borderColor != value)
				{
					borderColor = value;
					// The border color is only used when automatic colors are off, so only then
					// does a change need a repaint.
					if (!isAutoColors) Invalidate();
				}
			}
		}

		[DefaultValue("White")]
		public Color BackColor2
		{
			get { return backColor2; }
			set
			{
				if (backColor2 != value)
				{
					backColor2 = value;
					if (!isAutoColors) Invalidate();
				}
			}
		}

		[DefaultValue(typeof(bool), "true")]
		public bool IsAutoColors
		{
			get { return isAutoColors; }
			set
			{
				if (isAutoColors != value)
				{
					isAutoColors = value;
					Invalidate();
				}
			}
		}

		[DefaultValue(typeof(bool), "false")]
		public bool IsSelected
		{
			get { return isSelected; }
			set
			{
				if (isSelected != value)
				{
					isSelected = value;
					Invalidate();
				}
			}
		}

		[DefaultValue(typeof(BordersSet), "All")]
		public BordersSet BordersSet
		{
			get { return bordersSet; }
			set
			{
				if (bordersSet != value)
				{
					bordersSet = value;
					Invalidate();
				}
			}
		}

		public Image Image
		{
			get { return image; }
			set
			{
				if (image != value)
				{
					image = value;
					Invalidate();
				}
			}
		}

		public StepTitle Title
		{
			get { return titles[0]; }
			set
			{
				titles[0] = value;
				titles[0].SetParent(this);
			}
		}

		public StepTitle SubTitle
		{
			get { return titles[1]; }
			set
			{
				titles[1] = value;
				titles[1].SetParent(this);
			}
		}

		#endregion

		#region Rendering
		#region Disposable & Initializing

		///<summary>Disposes the obkect</summary>
		///<param name="disposing">off/on disposing dll-resources</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null) components.Dispose();
			}

			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			components = new Container();
		}
		#endregion

		#region Actions
		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);

			// Only the first move after entering repaints; later moves find isHovering already
			// set.
			if (!isHovering)
			{
				isHovering = true;
				Invalidate();
			}
		}
		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);

			if (isHovering)
			{
				isHovering = false;
				Invalidate();
			}
		}

		protected override void OnPaint(PaintEventArgs pe)
		{

			Color start;
			// Selected buttons use the hot colors with start and end swapped by hover; the brush
			// below puts end at the top and start at the bottom.
			if (IsSelected)
				start = isHovering ? WizardColors.HotStartColor : WizardColors.HotEndColor;
			else if (isHovering)
				start = WizardColors.HotEndColor;
			else
				start = WizardColors.NormalEndColor;

			Color end = (IsSelected ? (isHovering ? WizardColors.HotEndColor : WizardColors.HotStartColor) :
						(isHovering ? WizardColors.HotStartColor : WizardColors.NormalStartColor));
			Color borders = WizardColors.BorderColor;
			if (!isAutoColors)
			{
				start = this.BackColor;
				end = this.BackColor2;
				borders = this.BorderColor;
			}
			// Draw the background
			using (Brush bkg = new LinearGradientBrush(ClientRectangle, end, start, LinearGradientMode.Vertical))
				pe.Graphics.FillRectangle(bkg, ClientRectangle);

			// Draw image & text
			int leftOffset = 0; // caret position
			drawImage(pe, ref leftOffset);
			leftOffset += IMG_DX;
			drawText(pe, leftOffset);

			if (this.BordersSet != BordersSet.None)
			{
				using (Pen p = new Pen(borders))
				{
					Rectangle bounds = ClientRectangle;
					// Shrinking by one keeps the right and bottom lines of DrawRectangle inside
					// the client area.
					--bounds.Width;
					--bounds.Height;
					// Any set other than None and All draws only the top line.
					if (this.BordersSet == BordersSet.All)
					{
						pe.Graphics.DrawRectangle(p, bounds);
					}
					else
					{
						//top border
						pe.Graphics.DrawLine(p, bounds.Location, new Point(bounds.Right, bounds.Top));
					}
				}
			}

			base.OnPaint(pe);
		}
		private void drawImage(PaintEventArgs pe, ref int leftOffset)
		{
			if (image != null)
			{
				// The image is drawn only if it has a size and fits with 4 pixels to spare both
				// ways; otherwise leftOffset stays 0.
				if (image.Width > 0 && Bounds.Width >= 4 + image.Width && image.Height > 0 && Bounds.Height >= 4 + image.Height)
				{
					// Centered vertically: a 40-pixel button with a 16-pixel image gives Y = 12.
					Rectangle destRect = new Rectangle(IMG_DX, (Bounds.Height - image.Height) / 2, image.Width, image.Height);
					leftOffset += image.Width + IMG_DX * 2 - IMG_DX;
					ImageAttributes imgAttributes = null;

					pe.Graphics.DrawImage(image,
						destRect,
						0, 0, image.Width, image.Height,
						GraphicsUnit.Pixel, imgAttributes);
				}
			}
		}

		private void drawText(PaintEventArgs pe, int leftOffset)
		{
			// compute number of lines to write
			int topOffset = 0;
			int lastTitle = -1;

			for (int i = 0; i < titles.Length; i++)
			{
				// Empty titles take no height and are skipped again when drawing.
				if (titles[i].Text == string.Empty) continue;

				// Each line takes its rounded-up font height plus 2; counting stops at the first
				// line that would pass Bounds.Height + 4, and lastTitle marks the last line that
				// fits.
				int height = (int)Math.Ceiling(titles[i].Font.GetHeight(pe.Graphics)) + 2;
				if (topOffset + height > Bounds.Height + 4)
					break;

				topOffset += height;
				lastTitle = i;
			}
			StringFormat sf = new StringFormat();
			sf.Alignment = StringAlignment.Near;
			sf.LineAlignment = StringAlignment.Near;
			sf.Trimming = StringTrimming.EllipsisCharacter;
			if (RightToLeft == RightToLeft.Yes) sf.FormatFlags |= StringFormatFlags.DirectionRightToLeft;

			// The block of lines is centered: height 40 and total 30 give Y = (40 - 30 + 2) / 2 =
			// 6; the width keeps a 2-pixel right margin.
			Rectangle rect = new Rectangle(leftOffset, (Bounds.Height - topOffset + 2) / 2, Bounds.Width - leftOffset - 2, 0);
			for (int i = 0; i <= lastTitle; i++)
			{
				StepTitle st = titles[i];

				if (st.Text == string.Empty) continue;
				// Here the font height is truncated rather than rounded up, so a drawn line can be
				// one pixel shorter than the height counted above.
				rect.Height = (int)st.Font.GetHeight(pe.Graphics) + 2;
				using (Brush text = new SolidBrush(st.Color))
					pe.Graphics.DrawString(st.Text, st.Font, text, rect, sf);
				rect.Y += rect.Height;
			}
		}

		#endregion
		#endregion
	}
}
