/*
 * Provides a transparency picker and a colour list for the chart designer. AlphaLevelPicker keeps
 * its alpha value only in a track bar. Scrolling repaints a sample, a red square at that alpha
 * over a checkerboard. Releasing the mouse raises Picked and closes the enclosing drop-down.
 * AlphaToolBtn is a drop-down that hosts one picker, passes AlphaLevel through to it, and paints
 * the same sample as its button image. ColorListBox is an owner-drawn list that shows each Color
 * item as a swatch beside its name.
 */
using GrapeCity.QuaveRen.Chart.Win.Designer.Controls;
using GrapeCity.QuaveRen.Chart.Win.Support;
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using GrapeCity.QuaveRen.Chart.Win.Globalization;

namespace GrapeCity.QuaveRen.Chart.Win.Designer.ToolBtns
{
	using Graphics = System.Drawing.Graphics;
    /// <summary>
    /// Alpha Level Picker
    /// </summary>
    internal class AlphaLevelPicker : UserControl
    {
        /// <summary>
        /// The single store of the alpha value; its Maximum of 255 means the byte cast in the
        /// AlphaLevel getter loses nothing.
        /// </summary>
        private TrackBar tbAlpha;
        private Label label1;
        private Label label2;
        private Label label3;
        private FlickerFreePanel panelSample;
        /// <summary>
        /// InitializeComponent never assigns this, so it stays null and Dispose skips it.
        /// </summary>
        private Container components = null;

        public event EventHandler Picked;

        public byte AlphaLevel
        {
            get { return (byte)this.tbAlpha.Value; }
            set { this.tbAlpha.Value = value; }
        }

        public AlphaLevelPicker()
        {
            InitializeComponent();

            // Runs after InitializeComponent so the label texts set here replace those applied
            // from resources; the reverse order would let the resources win.
            LocalizeComponent();
        }

        private void LocalizeComponent()
        {
            label1.Text = strings.bapo;
            label2.Text = strings.bapp;
            label3.Text = strings.bapq;
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        /// <summary>
        /// Designer support
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(AlphaLevelPicker));
            this.tbAlpha = new TrackBar();
            this.label1 = new Label();
            this.label2 = new Label();
            this.panelSample = new FlickerFreePanel();
            this.label3 = new Label();
            ((ISupportInitialize)(this.tbAlpha)).BeginInit();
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
            this.tbAlpha.TickStyle = TickStyle.TopLeft;
            this.tbAlpha.Scroll += new EventHandler(this.tbAlpha_Scroll);
            this.tbAlpha.MouseUp += new MouseEventHandler(this.tbAlpha_MouseUp);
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
            this.panelSample.Paint += new PaintEventHandler(this.panelSample_Paint);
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
            ((ISupportInitialize)(this.tbAlpha)).EndInit();
            this.ResumeLayout(false);
        }

        private void panelSample_Paint(object sender, PaintEventArgs e)
        {
            Graphics g = e.Graphics;

            // Bounds are in parent coordinates; resetting the location gives the panel's own area,
            // e.g. a panel at (10,40) sized 80x40 paints (0,0,80,40).
            Rectangle r = panelSample.Bounds;
            r.Location = Point.Empty;

            // draw the alpha pattern first
            using (Brush hb = new System.Drawing.Drawing2D.HatchBrush(System.Drawing.Drawing2D.HatchStyle.LargeCheckerBoard, Color.White, Color.DarkGray))
            {
                g.FillRectangle(hb, r);
            }

            // The red fill is blended with the checkerboard by AlphaLevel, so 0 shows only the
            // pattern and 255 solid red.
            using (Brush hb = new SolidBrush(Color.FromArgb(this.AlphaLevel, Color.Red)))
            {
                // draw the color we chose
                r.Inflate(-r.Width / 4, -r.Height / 4);
                g.FillRectangle(hb, r);
            }
        }

        private void tbAlpha_MouseUp(object sender, MouseEventArgs e)
        {
            // Fires with null event args on every mouse release over the track bar, even when the
            // value did not change.
            if (Picked != null) Picked(this, null);

            // close the drop down (if any)
            ToolStripDropDown tsdd = this.Parent as ToolStripDropDown;
            if (tsdd != null) tsdd.Close();
        }

        /// <summary>
        /// Any value change repaints the sample so it tracks AlphaLevel while dragging or using
        /// keys.
        /// </summary>
        private void tbAlpha_Scroll(object sender, EventArgs e)
        {
            // update sample
            this.panelSample.Invalidate();
        }
    }

    /// <summary>
    /// Alpha level tool button
    /// </summary>
    internal class AlphaToolBtn : ToolStripDropDown, IButtonRenderer
    {
        /// <summary>
        /// Owned for the drop-down's lifetime; AlphaLevel reads and writes its track bar directly.
        /// </summary>
        private AlphaLevelPicker control = new AlphaLevelPicker();

        public AlphaToolBtn() :
            base()
        {
            // Starts fully opaque.
            this.AlphaLevel = 255;
            ToolStripControlHost tsch = new ToolStripControlHost(this.control);
            // Hidden until the first Draw call; Draw finds it as Items[0], so it must stay the
            // first item.
            tsch.Visible = false;
            this.Items.Add(tsch);
        }

        public byte AlphaLevel
        {
            get { return control.AlphaLevel; }
            set { control.AlphaLevel = value; }
        }

        #region IButtonRenderer Members

        void IButtonRenderer.Draw(Graphics g, Rectangle bounds, bool menuMode,
                              bool rtl, bool textMenu)
        {
            // the control
            ToolStripItem tsi = this.Items[0];
            tsi.Visible = true;

            // the image is a rectangle painted with the color
            Rectangle ir =
                new Rectangle(bounds.X + 6, bounds.Y + 4, bounds.Width - 20, bounds.Height - 8);
            using (Brush hb = new System.Drawing.Drawing2D.HatchBrush(System.Drawing.Drawing2D.HatchStyle.LargeCheckerBoard, Color.White, Color.DarkGray))
            {
                g.FillRectangle(hb, ir);
                g.DrawRectangle(SystemPens.ControlText, ir);
            }
            using (Brush hb = new SolidBrush(Color.FromArgb(this.AlphaLevel, Color.Red)))
            {
                // Same quarter shrink as the picker sample, so (6,4,20,16) becomes (11,8,10,8).
                ir.Inflate(-ir.Width / 4, -ir.Height / 4);
                g.FillRectangle(hb, ir);
            }

            // the arrow
            if (!menuMode)
                HatchPainter.FillHatchBackground(g, bounds);
        }

        #endregion
    }

    /// <summary>
    /// Specialized listbox to show colors.
    /// </summary>
    internal class ColorListBox : ListBox
    {
        /// <summary>
        /// Gap in pixels around the swatch; NAME_OFFSET plus 4 places text 28 px from the item's
        /// left edge.
        /// </summary>
        const int RECT_MARGIN = 2;
        const int NAME_OFFSET = RECT_MARGIN + 22;

        // construction
        #region Construction
        /// <summary>
        /// Constructs an owner-drawn ColorListBox.
        /// </summary>
        public ColorListBox()
            : base()
        {
            // owner draw fixed
            this.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;

            // must set the height of the items (in pixels)
            this.adjustItemHeight();
        }
        #endregion

        // ownerdraw overrides
        #region Overrides

        // OnPaint.
        protected override void OnPaint(PaintEventArgs pe)
        {
            base.OnPaint(pe);
        }

        // OnDrawItem.
        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            // Index -1 arrives when there are no items, so nothing is drawn.
            if (e.Index == -1)
                return;

            // item selected?
            bool selected = (e.State & System.Windows.Forms.DrawItemState.Selected) > 0;

            // call our custom item drawing
            DrawListBoxItem(e.Graphics, e.Bounds, e.Index, selected);
        }

        // recalc item height
        protected override void OnFontChanged(EventArgs e)
        {
            // base class first
            base.OnFontChanged(e);

            // need to adjust item height to match font
            adjustItemHeight();
        }
        #endregion

        // Color ListBox Overrides
        #region Custom

        /// <summary>
        /// We need special access to the Items collection.
        /// </summary>
        new public System.Windows.Forms.ListBox.ObjectCollection Items
        {
            get { return base.Items; }
        }

        /// <summary>
        /// Array of colors to put in this ColorListBox.
        /// </summary>
        public object[] ColorArray
        {
            // The getter always returns null; the setter replaces all items with the array's
            // elements in order, and null simply clears the list.
            get { return null; }
            set
            {
                this.Items.Clear();

                if (value != null)
                {
                    for (int i = 0; i < value.Length; i++)
                    {
                        object col = value[i];
                        this.Items.Add(col);
                    }
                }
            }
        }

        /// <summary>
        /// Draw item, highlighed or not.
        /// </summary>
        protected void DrawListBoxItem(Graphics g, Rectangle bounds, int index, bool selected)
        {
            // Guards against stale indexes when items change between a paint request and drawing.
            if (index < 0 || index >= this.Items.Count)
                return;

            // highlight background?
            if (selected)
                g.FillRectangle(System.Drawing.SystemBrushes.Highlight, bounds.Left, bounds.Top,
                    bounds.Width, bounds.Height);
            else
                g.FillRectangle(System.Drawing.SystemBrushes.Window, bounds.Left, bounds.Top,
                    bounds.Width, bounds.Height);

            // color, name
            Color col = (Color)this.Items[index];

            // color sample
            using (Brush b = new SolidBrush(col))
            {
                // The 18-px fill starts 3 px in, inside the outline drawn 2 px in, leaving a 1-px
                // black border; with ItemHeight 17 the fill is 11 px tall.
                g.FillRectangle(b, bounds.Left + RECT_MARGIN + 1, bounds.Top + RECT_MARGIN + 1,
                    18, bounds.Height - RECT_MARGIN * 2 - 2);
            }

            g.DrawRectangle(System.Drawing.Pens.Black, new Rectangle(bounds.Left + RECT_MARGIN, bounds.Top + RECT_MARGIN,
                19, bounds.Height - RECT_MARGIN * 2 - 1));

            // name
            g.DrawString(col.Name, SystemInformation.MenuFont, SystemBrushes.ControlText,
                (PointF)new Point(bounds.Left + NAME_OFFSET + 4, bounds.Top));
        }
        #endregion

        #region Helpers

        /// <summary>
        /// Adjust item height based on font.
        /// </summary>
        private void adjustItemHeight()
        {
            // Font height plus both margins, e.g. 13 gives 17; OnFontChanged reapplies it.
            base.ItemHeight = Font.Height + RECT_MARGIN * 2;
        }

        #endregion
    }
}
