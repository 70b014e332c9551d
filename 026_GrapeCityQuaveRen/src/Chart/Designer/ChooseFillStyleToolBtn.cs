/*
 * Provides a drop-down for picking a backdrop fill style. The constructor fills an owner-drawn
 * DropDownListBox with one localized entry for each BackdropStyle value and hosts that list in
 * this ToolStripDropDown. The list calls back through IDropDownListHandler to paint each row and
 * to report a pick, and a pick stores the chosen style in fillStyle. The button face is painted
 * through IOwnerDrawButton from that stored style. The sample colors set beforehand drive the
 * swatch brushes.
 */
using System;
using GrapeCity.QuaveRen.Drawing;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using GrapeCity.QuaveRen.Chart;
using GrapeCity.QuaveRen.Chart.Graphics;

namespace GrapeCity.QuaveRen.Chart.Designer
{
    [System.Reflection.Obfuscation(Feature = "renaming", Exclude = true)]
	internal class ChooseFillStyleToolBtn : ToolStripDropDown,IOwnerDrawButton,IDropDownListHandler
	{
		DropDownListBox control;
		private BackdropStyle	fillStyle;
        private Color sampleColor1 = Color.DarkBlue;
        private Color sampleColor2 = Color.White;

		public ChooseFillStyleToolBtn()
		{
			control = new DropDownListBox(this);
			control.Visible = false;
			control.IntegralHeight = false;
			control.DrawMode = DrawMode.OwnerDrawFixed;
			// Row height is the menu font height plus 2, and both sizes below are derived from it
			// so every entry fits without scrolling. For example, 15-pixel rows and 4 entries give
			// 4*15+4 = 64 pixels.
			control.ItemHeight = SystemInformation.MenuFont.Height+2;

			control.Items.Clear();
            foreach (BackdropStyle item in (BackdropStyle[])Enum.GetValues(typeof(BackdropStyle)))
            {
                control.Items.Add(new UiUtil.LocalizableListItem(item, typeof(BackdropStyle)));
            }

			control.Size	=	new Size(70, control.Items.Count * control.ItemHeight + 4);
			Items.Add(
                new ToolStripControlHost(control) { AutoSize = false, Size = new Size(90, control.Items.Count * control.ItemHeight + 4) }
                );
		}

        public Color SampleColor1
        {
            set { sampleColor1 = value; }
        }

        public Color SampleColor2
        {
            set { sampleColor2 = value; }
        }

		/// <summary>
		/// Changes when assigned or when the user picks an entry. Assigning it does not move the
		/// list's selection.
		/// </summary>
		public BackdropStyle FillStyle
		{
			get { return fillStyle; }
			set
			{
				fillStyle = value;
			}
		}

		internal DropDownListBox Control
		{
			get { return control; }
		}

		#region IOwnerDrawButton Members

		void IOwnerDrawButton.Draw(System.Drawing.Graphics g, Rectangle bounds, Boolean enabled, Boolean pressed, Boolean hot)
		{
			// Leaves the right 12 pixels of the button face untouched. When enabled, the area is
			// inset by one pixel for the light frame and by one more pixel vertically for the
			// text. When disabled, greyed text is drawn in the area before those insets.
			bounds = new Rectangle(bounds.X,bounds.Y,bounds.Width-12,bounds.Height);

            StringFormat sf = new StringFormat();
            sf.Alignment = StringAlignment.Near;
            sf.LineAlignment = StringAlignment.Center;
			
			string s	= UiUtil.LocalizableListItem.GetLocalizedEnumName(FillStyle, typeof(BackdropStyle));
			if (enabled) 
			{
				bounds.Inflate(-1,-1);
				g.DrawRectangle(SystemPens.ControlLight, bounds);
				bounds.Inflate(0,-1);
				g.DrawString(s,Font,SystemBrushes.ControlText, bounds, sf);
			} 
			else 
			{
				ControlPaint.DrawStringDisabled(
					g, s, Font, SystemColors.GrayText, bounds, sf);
			}
		}

		#endregion

		#region IDropDownListHandler Members

		void IDropDownListHandler.DrawItem(System.Drawing.Graphics g, Rectangle bounds, int index, Boolean selected)
		{
			if (index >= 0) 
			{
				using (
					Brush brush = 
						new SolidBrush(selected ? SystemColors.Highlight : control.BackColor)) 
				{
					g.FillRectangle(brush, bounds.Left, bounds.Top, bounds.Width, bounds.Height);
				}
				UiUtil.LocalizableListItem item = 
					(UiUtil.LocalizableListItem)control.Items[index];
				BackdropStyle fs = (BackdropStyle)item.Item;
				Rectangle rect = bounds;
				// The swatch is one and a half row heights wide, then inset by 2 on every side. A
				// 15-pixel row gives a 22x15 box shrunk to 18x11, and the label starts 4 pixels
				// past that shrunk width.
				rect.Width = (rect.Height*3)/2;
				rect.Inflate(-2,-2);
				
				// Picture has no brush, so its icon is a red 10x7 rectangle partly covered by a
				// blue ellipse that is shifted 2 right and 3 down and enlarged to 12x9.
				if (fs == BackdropStyle.Picture) 
				{
					Rectangle rectPic = new Rectangle(rect.X+4,rect.Y+1,10,7);
					using (Brush b = new SolidBrush(Color.Red)) 
					{
						g.FillRectangle(b, rectPic);
					}
					g.DrawRectangle(Pens.Black, rectPic);
					rectPic.Offset(2,3);
					rectPic.Size = new Size(12,9);
					using (Brush b = new SolidBrush(Color.Blue)) 
					{
						g.FillEllipse(b, rectPic);
					}
					g.DrawRectangle(SystemPens.ControlText, rect);
				} 
				else 
				{
					using (Brush brush = createBrush(rect, fs)) 
					{
						// createBrush returns null for any style it has no case for, so those rows
						// show only their label.
						if (brush != null) 
						{
							g.FillRectangle(brush, rect);
							g.DrawRectangle(SystemPens.ControlText, rect);
						}
					}
				}
				g.DrawString(
					item.ToString(),
					SystemInformation.MenuFont,
					SystemBrushes.ControlText,
					new Point(bounds.Left+rect.Width + 4,bounds.Top));
			}
			
		}
		
		void IDropDownListHandler.Picked()
		{
			if(control!=null)
			{
				// Called by the list after a click or the Enter key. The style is read back from
				// the selected list item rather than from enum order.
				fillStyle = fillStyleFromIndex(control.SelectedIndex);
			}
		}

		#endregion
		
		private BackdropStyle fillStyleFromIndex(int index)
		{
			// With no list or a negative index, the result is Transparent.
			if((control==null)||(index<0)||(index > control.Items.Count))
				return BackdropStyle.Transparent;

			UiUtil.LocalizableListItem item = 
				(UiUtil.LocalizableListItem)control.Items[index];
			return (BackdropStyle)item.Item;
		}

		#region Private Methods

		/// <summary>
		/// Solid uses sampleColor1. Gradient runs left to right across the swatch from sampleColor1
		/// to sampleColor2. Pattern draws a small grid in sampleColor2 over sampleColor1. The
		/// caller disposes the returned brush.
		/// </summary>
		private Brush createBrush(Rectangle rect, BackdropStyle fs)
		{
			Brush brush = null;
			switch (fs)
			{
				case BackdropStyle.Solid:
					brush = new SolidBrush(sampleColor1);
					break;
				case BackdropStyle.Gradient:
					brush = new LinearGradientBrush(
						rect,
						sampleColor1,
						sampleColor2,
						LinearGradientMode.Horizontal);
					break;
				case BackdropStyle.Pattern:
					brush = new HatchBrush(
						HatchStyle.SmallGrid,
						sampleColor2,
						sampleColor1);
					break;
			}
			return brush;
		}

		#endregion
		}
	}
