/*
 * A user control for choosing an alpha level from 0 to 255 with a track bar, with a live preview
 * on a sample panel. The AlphaLevel property reads and writes the track bar value directly, so the
 * track bar's range is what keeps the byte cast valid. Dragging the track bar only repaints the
 * preview. Releasing the mouse raises Picked and, when the control sits in a ToolStripDropDown,
 * closes that drop-down, so one drag-and-release completes a pick.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Chart.Designer
{
    using Globalization;
    using System.Reflection;

    /// <summary>
    /// UI for choosing an alpha level for a color.
	/// </summary>
    [Obfuscation(Feature = "renaming", Exclude = true)]
    internal class AlphaLevelPicker : UserControl
	{
        #region Data
        
		private System.Windows.Forms.TrackBar tbAlpha;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private FlickerFreePanel panelSample;
        private System.ComponentModel.Container components;

        #endregion
        
        #region Events

        /// <summary>
        /// Raised with null event arguments, so handlers must read AlphaLevel to get the chosen
        /// value.
        /// </summary>
        public event EventHandler Picked;

        #endregion

        #region Code

        #region Dynamic Properties

        /// <summary>
        /// A byte value representing the current alpha level (0-255).
        /// </summary>
        public byte AlphaLevel
        {
            get
            {
                // The cast is lossless because InitializeComponent sets Maximum to 255 and the
                // track bar's Minimum defaults to 0.
                return (byte)tbAlpha.Value;
            }
            set
            {
                // Setting the value here does not raise Picked, and the preview repaints only from
                // the Scroll handler, which responds to user movement.
                tbAlpha.Value = value;
            }
        }

        #endregion

        #region Construction

        public AlphaLevelPicker()
        {
			InitializeComponent();

            // Runs after InitializeComponent because the labels exist only then; their
            // resource-applied text is replaced with localized strings.
            LocalizeComponent();
		}

        private void LocalizeComponent()
        {
            label1.Text = strings.AlphaLevelPicker_label1Text;
            label2.Text = strings.AlphaLevelPicker_label2Text;
            label3.Text = strings.AlphaLevelPicker_label3Text;
        }

        #endregion
        #region Design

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

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new ComponentResourceManager(typeof(GrapeCity.QuaveRen.Chart.Designer.AlphaLevelPicker));
            this.tbAlpha = new System.Windows.Forms.TrackBar();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.panelSample = new GrapeCity.QuaveRen.Chart.Designer.FlickerFreePanel();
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
            ((System.ComponentModel.ISupportInitialize)(this.tbAlpha)).EndInit();
            this.ResumeLayout(false);

		}
		#endregion

        #endregion

        #region handlers
        private void panelSample_Paint(object sender, PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            // Bounds are in the parent's coordinates; moving the location to the origin gives the
            // panel's own drawing area.
            Rectangle r = panelSample.Bounds;
            r.Location = Point.Empty;

            using ( HatchBrush checkers = new HatchBrush(HatchStyle.LargeCheckerBoard,Color.White,Color.DarkGray ))
                g.FillRectangle(checkers,r);

            using ( Brush brush = new SolidBrush(Color.FromArgb(this.AlphaLevel,Color.Red)) )
            {
                // Shrinks by a quarter of the width and height on each side, so an 80x40 area
                // becomes a centred 40x20 red swatch over the checkerboard.
                r.Inflate(-r.Width/4, -r.Height/4);
                g.FillRectangle(brush,r);
            }

        }

        private void tbAlpha_MouseUp(object sender, MouseEventArgs e)
        {
            if ( Picked != null )
                Picked( this, null );
            // Closes the hosting popup so the pick ends on mouse release.
            if ( Parent is ToolStripDropDown )
                (Parent as ToolStripDropDown).Close();
        }

        private void tbAlpha_Scroll(object sender, EventArgs e)
        {
            // Repaints only the preview while dragging; Picked waits for the mouse release.
            panelSample.Invalidate();
        }
		#endregion
		#endregion
	}


}
