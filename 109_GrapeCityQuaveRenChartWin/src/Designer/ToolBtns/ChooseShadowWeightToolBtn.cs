/*
 * Drop-down picker for a shadow width from 0 to 7 pixels, hosted in a ToolStripDropDown through a
 * DropDownListBox that receives this picker. IDropDownPicker.DrawItem paints each row as a sample
 * rectangle with its shadow, and IDropDownPicker.Picked copies the chosen index into the public
 * ShadowWeight field. IButtonPainter.Draw paints the same kind of sample for the current
 * ShadowWeight on the toolbar button and hatches it when disabled. SampleRectColor and
 * SampleShadowColor affect both drawings, while SampleLineWeight affects only the list rows.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Chart;
using System.ComponentModel.Design;
using System.Drawing.Imaging;

using GrapeCity.QuaveRen.Chart.Win.Globalization;
using GrapeCity.QuaveRen.Chart.Win.Descriptors;

namespace GrapeCity.QuaveRen.Chart.Win.Designer.ToolBtns
{
	class ChooseShadowWeightToolBtn : ToolStripDropDown, IDropDownPicker, IButtonPainter
	{
		#region Data members
		
        private DropDownListBox control;        
        
        public const int RECT_SIZE = 14;
        public const int MAX_WEIGHT = 7;
		public int ShadowWeight;     

		private int sampleLineWeight = 1;
		private Color sampleRectColor=Color.Black;
		private Color sampleShadowColor=Color.DarkGray;
		private Color sampleBackColor=Color.White;
		#endregion
		
		
		#region Setters/Getters
		public int SampleLineWeight { set { sampleLineWeight = value; } }
		public Color SampleShadowColor { set { sampleShadowColor = value; } }
		public Color SampleRectColor { set { sampleRectColor = value; } }
		internal DropDownListBox Control { get { return control; } }
		#endregion
		
		
		#region Constructors
		public ChooseShadowWeightToolBtn()
		{
            control = new DropDownListBox(this);
            control.Visible = false;
            control.IntegralHeight = false;
		    control.DrawMode = DrawMode.OwnerDrawFixed;
			control.ItemHeight =  SystemInformation.MenuFont.Height + 2;
			int w = ScaleHelper.Scale(130);
            control.Items.Clear();
            // Adds eight items, "0" through "7", so each item's index equals its shadow width.
            for(int i =0; i<= MAX_WEIGHT;i++)
                control.Items.Add(i.ToString());

			// AutoSize is off so the fixed Size applies. The height is rows × ItemHeight + 4;
			// eight rows of 15 pixels give 124.
			Items.Add( new ToolStripControlHost  (control) { AutoSize=false, 
                Size = new Size(w, (control.Items.Count * control.ItemHeight+4))});
		}
		#endregion
		
		
		#region Conponent handler methods
        void IDropDownPicker.DrawItem(System.Drawing.Graphics g, Rectangle  bounds, int index, bool selected)
		{       
			if(index < 0)
				return;
			else
			{
				if(control==null) return;
				// Reserves a label column as wide as 7 plus the pixel suffix, matching every row.
				int textWidth =(int)g.MeasureString(7 + strings.DesignerPixel,SystemInformation.MenuFont).Width;
                Color c = selected ? SystemColors.Highlight : control.BackColor;
                using (Brush b = new SolidBrush(c))
                    g.FillRectangle(b, bounds.Left, bounds.Top, bounds.Width, bounds.Height);

				if(index>0)
				{
					// The sample leaves 7 + textWidth + 4 pixels on the right for the shadow and
					// label, and its height loses half the outline width.
					Rectangle r = new Rectangle(bounds.Left + 4, bounds.Top + 2,bounds.Width - 7 - textWidth - 4,RECT_SIZE - sampleLineWeight / 2);
					int shadow = index;
                    using (Pen pen = new Pen(sampleRectColor, sampleLineWeight))
                    {
                        g.FillRectangle(new SolidBrush(sampleBackColor), r);
                        g.DrawRectangle(pen, r);
                    }
					using( Pen pen = new Pen(sampleShadowColor,shadow))
					{                       
						// Each shadow stroke has width shadow and is shifted by shadow/2 plus half
						// the outline width, so it lies just outside the outline. With shadow 4
						// and outline 1, the bottom stroke sits at r.Bottom + 3.
						g.DrawLine(pen,r.Left+shadow, r.Bottom+ shadow/2+(sampleLineWeight+1)/2,
						           r.Right+shadow+(sampleLineWeight-1)/2,r.Bottom+ shadow/2+(sampleLineWeight+1)/2);
                        g.DrawLine(pen, r.Right + shadow / 2 + (1 + sampleLineWeight) / 2, r.Top + shadow, r.Right + shadow / 2 + (1 + sampleLineWeight) / 2, r.Bottom + shadow + (sampleLineWeight + 1) / 2 + (shadow > 1 ? 0 : -1));
					}
					g.DrawString(shadow + strings.DesignerPixel,
					             SystemInformation.MenuFont,
					             SystemBrushes.ControlText,
                                 new Point(bounds.Right - textWidth +4, bounds.Top+sampleLineWeight));
					return;
				}
                // Index 0, meaning no shadow, shows localized text instead of a sample.
                string s = string.Format(strings.WatermarkWatermark, new object[0]);
				g.DrawString(s, SystemInformation.MenuFont, SystemBrushes.ControlText, new Point(bounds.Left + 2, bounds.Top));
			}
		}
        void IDropDownPicker.Picked()
        {
            if (control != null)
                ShadowWeight = Math.Max(0, control.SelectedIndex);
		}

        void IButtonPainter.Draw(System.Drawing.Graphics g, Rectangle bounds, bool enabled, bool pressed, bool hot)
        {
            bounds = new Rectangle(bounds.X, bounds.Y, bounds.Width - 12, bounds.Height);
            int shadow = ShadowWeight;
            // Only a negative ShadowWeight skips drawing, and that also skips the disabled hatch.
            // Picked never stores a negative value.
            if (shadow < 0)
                return;
            {
                // The rectangle's height shrinks by the shadow width so the shadow stays inside
                // the button. The background fill is drawn only while hot.
                Rectangle r = new Rectangle(bounds.Left + 2, bounds.Top + 2, bounds.Width - 7 - 4, bounds.Height - shadow - 4);

                using (Pen pen = new Pen(sampleRectColor))
                {
                    if (hot)
                        using (Brush b = new SolidBrush(sampleBackColor))
                            g.FillRectangle(b, r);
                    g.DrawRectangle(pen, r);
                }

                if (shadow > 0)
                {
                    using (Pen pen = new Pen(sampleShadowColor, shadow))
                    {
                        g.DrawLine(pen, r.Left + shadow, r.Bottom + shadow / 2 + 1, r.Right + shadow, r.Bottom + shadow / 2 + 1);
                        // For shadows wider than 1, the right stroke reaches one extra pixel down.
                        g.DrawLine(pen, r.Right + shadow / 2 + 1, r.Top + shadow, r.Right + shadow / 2 + 1, r.Bottom + shadow + (shadow > 1 ? 1 : 0));
                    }
                }
            }
            if(!enabled)
                HatchPainter.FillHatch(g, bounds);
		}
		#endregion
	}
}
