/*
 * Drop-down for choosing a shadow weight from 0 to MAX_WEIGHT. It hosts a DropDownListBox of those
 * numbers and draws each list entry through IOwnerDrawItem.DrawItem as a sample rectangle with a
 * shadow that many pixels thick. IOwnerDrawItem.Picked copies the selection into ShadowWeight, and
 * IButtonRenderer.Draw paints the button face from ShadowWeight. The sample setters only change
 * the colors and border width used by later drawing.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Chart.Win.Support;

namespace GrapeCity.QuaveRen.Chart.Win.Designer.ToolBtns
{
	internal class ChooseShadowWeightToolBtn : ToolStripDropDown, GrapeCity.QuaveRen.Chart.Win.Support.IOwnerDrawItem, GrapeCity.QuaveRen.Chart.Win.Support.IButtonRenderer
	{
        /// <summary>
        /// DropDown List Box
        /// </summary>
        private DropDownListBox control;
		
		/// <summary>
		/// Width and Height of sample rectangle
		/// </summary>
		public const int RECT_SIZE = 14;

		/// <summary>
		/// Max shadow weight
		/// </summary>
		public const int MAX_WEIGHT = 7;

		/// <summary>
		/// Current shadow weight
		/// </summary>
		public int ShadowWeight;

		/// <summary>
		/// Sample shadow weight
		/// </summary>
		private int sampleLineWeight = 1;

        /// <summary>
        /// Sample rectangle color
        /// </summary>
        private Color sampleRectColor = Color.Black;

        /// <summary>
        /// Sample shadow color
        /// </summary>
        private Color sampleShadowColor = Color.DarkGray;

        /// <summary>
        /// Sample back color
        /// </summary>
        private Color sampleBackColor = Color.White;

		public ChooseShadowWeightToolBtn()
		{
            control = new DropDownListBox(this);
            control.Visible = false;
			control.IntegralHeight = false;
 			control.DrawMode = DrawMode.OwnerDrawFixed;
			control.ItemHeight = 23;
			control.Items.Clear();
			// Each item's text equals its index, so index i stands for shadow weight i, giving
			// eight items from 0 to 7.
			for (int i = 0; i <= MAX_WEIGHT; i++)
				control.Items.Add(i.ToString());

			// Sized to show every item without scrolling: 8 items × 23 px + 4 = 188 px.
			control.Size = new Size(130, control.Items.Count*control.ItemHeight+4);

			Items.Add(new ToolStripControlHost(control) {AutoSize = false, Size = new Size(130, control.Items.Count*control.ItemHeight+4)});
		}

        /// <summary>
        /// Sample shadow weight
        /// </summary>
        public int SampleLineWeight
        {
            set { sampleLineWeight = value; }
        }

        /// <summary>
        /// Sample shadow color
        /// </summary>
        public Color SampleShadowColor
        {
            set { sampleShadowColor = value; }
        }

        /// <summary>
        /// Sample rectangle color
        /// </summary>
        public Color SampleRectColor
        {
            set { sampleRectColor = value; }
        }

        internal DropDownListBox Control
        {
            get { return control; }
        }

        void GrapeCity.QuaveRen.Chart.Win.Support.IButtonRenderer.Draw(System.Drawing.Graphics g, Rectangle bounds, bool selected, bool pressed, bool enabled)
        {
			int x		= bounds.X;
			int y		= bounds.Y;
			// Keeps the rightmost 12 px of the button free of the sample.
			int width	= bounds.Width-12;
			int height	= bounds.Height;
			bounds = new Rectangle(x, y, width, height);

			// A negative weight draws nothing at all, not even the hatch.
			if (ShadowWeight < 0)
				return;

            int s = ShadowWeight;
            // The rectangle loses the shadow weight in height so the shadow fits below it. For
            // example, 28x22 bounds with s = 3 give a 17x15 rectangle offset by 2 px.
            Rectangle r = new Rectangle(bounds.Left+2, bounds.Top+2, bounds.Width - 7-2*2, bounds.Height - s - 2*2);

            using (Pen p = new Pen(sampleRectColor, 1))
            {
                if (enabled) 
                    using (Brush br = new SolidBrush(sampleBackColor))
                        g.FillRectangle(br, r);
                g.DrawRectangle(p, r);
            }

            if (s > 0)
            {
                using (Pen p = new Pen(sampleShadowColor, s))
                {
                    // A pen of width s is centred on its line, so shifting the line by s/2 + 1
                    // places the shadow just outside the bottom and right edges, displaced by s
                    // along each edge.
                    g.DrawLine(p, r.Left + s, r.Bottom + s / 2 + 1, r.Right + s, r.Bottom + s / 2 + 1);
					g.DrawLine(p, r.Right + s / 2 + 1, r.Top + s, r.Right + s / 2 + 1, r.Bottom + s + ((s<=1) ? 0 : 1));
			    }
            }
            if (!selected)
                HatchPainter.FillHatchBackground(g, bounds);
		}

        void GrapeCity.QuaveRen.Chart.Win.Support.IOwnerDrawItem.DrawItem(System.Drawing.Graphics g, Rectangle bounds, int index, bool selected)
        {
			// in case not initialized
			if (index == -1) 
				return;

			if (control == null)
				return;
            
			// Selected entries are filled with the system highlight color.
			Color bk = (!selected) ? control.BackColor : SystemColors.Highlight;
			using (Brush br = new SolidBrush(bk))
				g.FillRectangle(br, bounds.Left, bounds.Top, bounds.Width, bounds.Height);

            if (index > 0)
            {
                // calculate offsets
                SizeF sf = g.MeasureString(MAX_WEIGHT + Chart.Win.Support.ResourceLookup.LookupValue(90904), SystemInformation.MenuFont);
                int SIZE_OFFSET = (int)sf.Width;
				int SHADOW_OFFSET = index;
                // The height shrinks by half the border width so thicker borders stay inside the
                // row; a border of 3 gives 14 - 1 = 13.
                Rectangle r = new Rectangle(bounds.Left+4, bounds.Top+2, bounds.Width - 7-SIZE_OFFSET-4, RECT_SIZE-sampleLineWeight/2);
                using (Pen pr = new Pen(sampleRectColor, sampleLineWeight))
                {
                    g.FillRectangle(new SolidBrush(sampleBackColor), r);
                    g.DrawRectangle(pr, r);
                }
                using (Pen p = new Pen(sampleShadowColor, SHADOW_OFFSET))
                {
                    // The (sampleLineWeight + 1)/2 terms push the shadow past the outer half of a
                    // thicker border.
                    g.DrawLine(p, r.Left + SHADOW_OFFSET, r.Bottom + SHADOW_OFFSET / 2 + (sampleLineWeight + 1)/2, r.Right + SHADOW_OFFSET+ (sampleLineWeight - 1)/2, r.Bottom + SHADOW_OFFSET / 2 + (sampleLineWeight + 1) / 2);
                    // A 1 px shadow's vertical stroke ends one pixel shorter.
                    g.DrawLine(p, r.Right + SHADOW_OFFSET / 2 + (1 + sampleLineWeight) / 2, r.Top + SHADOW_OFFSET, r.Right + SHADOW_OFFSET / 2 + (1 + sampleLineWeight) / 2, r.Bottom + SHADOW_OFFSET + (sampleLineWeight + 1)/2 + ((SHADOW_OFFSET>1) ? 0 : -1));
                }
                g.DrawString(SHADOW_OFFSET.ToString()+Chart.Win.Support.ResourceLookup.LookupValue(90911), SystemInformation.MenuFont, SystemBrushes.ControlText, new Point(bounds.Right - SIZE_OFFSET+4, bounds.Top + sampleLineWeight));
            }
            else
            {
                string s = string.Format(Chart.Win.Globalization.strings.bbas);
                g.DrawString(s, SystemInformation.MenuFont, SystemBrushes.ControlText, new Point(bounds.Left + 2, bounds.Top));
            }
        }

        void GrapeCity.QuaveRen.Chart.Win.Support.IOwnerDrawItem.Picked()
        {
            // No selection (-1) is mapped to weight 0.
            if (control != null)
                ShadowWeight = Math.Max(0, control.SelectedIndex);
        }
	}
}
