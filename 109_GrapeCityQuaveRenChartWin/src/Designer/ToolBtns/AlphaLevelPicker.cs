/*
 * Lets the user pick an alpha level from 0 to 255 with a slider and previews it as a red square
 * drawn at that alpha over a checkerboard. The value is never stored separately: AlphaLevel reads
 * and writes the track bar directly. Dragging the slider only repaints the preview. Releasing the
 * mouse raises Picked and then closes the hosting ToolStripDropDown, if that is the direct parent.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Chart.Win.Designer.Controls;
using GrapeCity.QuaveRen.Chart.Win.Globalization;

namespace GrapeCity.QuaveRen.Chart.Win.Designer.ToolBtns
{
	/// <summary>
	/// An alpha slider child control for the ColorPicker drop down.
	/// </summary>
	internal class AlphaLevelPicker : System.Windows.Forms.UserControl
	{
		private TrackBar tbAlpha;
		private Label label1;
		private Label label2;
		private Label label3;
		private GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlickerFreePanel panelSample;
		private System.ComponentModel.Container components = null;
        public event EventHandler Picked;

        #region Public Properties
		/// <summary>
		/// The byte cast cannot overflow because the track bar's Maximum is 255. Setting this does
		/// not raise Picked.
		/// </summary>
		public byte AlphaLevel 
		{
			get { return (byte)tbAlpha.Value; }
			set { tbAlpha.Value = value; }
		}
		#endregion

		public AlphaLevelPicker()
		{
			InitializeComponent();
            // The font is replaced after the layout is built and before the label texts are set.
            Font = DefaultFontFactory.DefaultWinFormsFont;
            LocalizeComponent();
		}

	    private void LocalizeComponent()
	    {
	        label1.Text = strings.azl;
	        label2.Text = strings.azm;
	        label3.Text = strings.azn;
	    }

        #region Component Designer generated code
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }
        #endregion
		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AlphaLevelPicker));
            this.tbAlpha = new System.Windows.Forms.TrackBar();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.panelSample = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlickerFreePanel();
            this.label3 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.tbAlpha)).BeginInit();
            this.SuspendLayout();
            // 
            // tbAlpha
            // 
            resources.ApplyResources(this.tbAlpha, "tbAlpha");
            this.tbAlpha.LargeChange = 32;
            this.tbAlpha.Maximum = 255;
            this.tbAlpha.Name = "tbAlpha";
            this.tbAlpha.SmallChange = 16;
            this.tbAlpha.TickFrequency = 0;
            this.tbAlpha.TickStyle = System.Windows.Forms.TickStyle.TopLeft;
            this.tbAlpha.Scroll += new System.EventHandler(this.tbAlpha_Scroll);
            this.tbAlpha.MouseUp += new System.Windows.Forms.MouseEventHandler(this.tbAlpha_MouseUp);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // panelSample
            // 
            resources.ApplyResources(this.panelSample, "panelSample");
            this.panelSample.Name = "panelSample";
            this.panelSample.Paint += new System.Windows.Forms.PaintEventHandler(this.panelSample_Paint);
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // AlphaLevelPicker
            // 
            this.Controls.Add(this.panelSample);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.tbAlpha);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label3);
            this.Name = "AlphaLevelPicker";
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            ((System.ComponentModel.ISupportInitialize)(this.tbAlpha)).EndInit();
            this.ResumeLayout(false);

		}
		#endregion

		private void panelSample_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			Rectangle r = panelSample.Bounds;
			// Bounds is in the parent's coordinates, so moving it to the origin gives a rectangle
			// in the panel's own client space.
			r.Location = Point.Empty;
			using(Brush b = new HatchBrush(HatchStyle.LargeCheckerBoard,Color.White, Color.DarkGray))
			{
				g.FillRectangle(b,r);
			}

			using(Brush b = new SolidBrush(Color.FromArgb(AlphaLevel,Color.Red)))
			{
				// Shrinking by a quarter on each side leaves a centred half-size square. For
				// example, 40x20 becomes 20x10 at (10,5), so the checkerboard shows around the red
				// and the transparency can be seen.
				r.Inflate(-r.Width/4,-r.Height/4);
				g.FillRectangle(b,r);
			}
		}				
				
		#region EventHandling

		private void tbAlpha_Scroll(object sender, System.EventArgs e)
		{
			// Only the preview is updated while dragging; the value counts as picked on mouse up.
			panelSample.Invalidate();
		}
		#endregion

		private void tbAlpha_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if(this.Picked!=null)
			{
				// Picked is raised with null event arguments.
				this.Picked(this,null);
			}
            if(Parent is ToolStripDropDown p)
                p.Close();
		}
	}
}
