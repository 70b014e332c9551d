/*
 * A Windows Forms control with seven buttons for choosing how a picture is placed: top, bottom,
 * left, right, centered, stretched or tiled. The constructor builds the controls from resources,
 * then swaps in localized texts and tooltips, and tags each button with its style. All buttons
 * share one click handler. It stores the tagged style in PictureAlign, raises Picked, and closes
 * the parent drop-down when there is one.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Chart.Win.Globalization;

namespace GrapeCity.QuaveRen.Chart.Win.Designer.ToolBtns
{
    internal class PicturePutPicker : UserControl
    {
        private Controls.FlatButton buttonLeft;
        private Controls.FlatButton buttonRight;
        private Panel panel1;
        private Controls.FlatButton buttonTop;
        private Controls.FlatButton buttonBottom;
        private Controls.FlatButton buttonStretched;
        private Controls.FlatButton buttonTiled;
        private Controls.FlatButton buttonCentered;
        private ToolTip toolTip1;
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Raised after PictureAlign has been updated, so handlers can read the new style from the
        /// sender; the event args passed are null.
        /// </summary>
        public event EventHandler Picked;

        /// <summary>
        /// Holds the most recently picked style; it stays Center until a button is clicked.
        /// </summary>
        public Graphics.PicturePutStyle PictureAlign = Graphics.PicturePutStyle.Center;

        public PicturePutPicker()
        {
            InitializeComponent();
            Font = DefaultFontFactory.DefaultWinFormsFont;
            // Runs after InitializeComponent so the localized strings replace the texts and
            // tooltips just applied from resources.
            LocalizeComponent();
            // Each Tag links a button to its style; button_Click casts Tag back to
            // PicturePutStyle, so any button wired to that handler needs such a tag.
            this.buttonBottom.Tag = Graphics.PicturePutStyle.Bottom;
            this.buttonTop.Tag = Graphics.PicturePutStyle.Top;
            this.buttonLeft.Tag = Graphics.PicturePutStyle.Left;
            this.buttonRight.Tag = Graphics.PicturePutStyle.Right;
            this.buttonCentered.Tag = Graphics.PicturePutStyle.Center;
            this.buttonStretched.Tag = Graphics.PicturePutStyle.Stretched;
            this.buttonTiled.Tag = Graphics.PicturePutStyle.Tiled;
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(GrapeCity.QuaveRen.Chart.Win.Designer.ToolBtns.PicturePutPicker));
            this.buttonTop = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatButton();
            this.buttonBottom = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatButton();
            this.buttonLeft = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatButton();
            this.buttonRight = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatButton();
            this.buttonStretched = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatButton();
            this.buttonTiled = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatButton();
            this.buttonCentered = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatButton();
            this.panel1 = new System.Windows.Forms.Panel();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonTop
            // 
            resources.ApplyResources(this.buttonTop, "buttonTop");
            this.buttonTop.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonTop.BackgroundImage")));
            this.buttonTop.Font = DefaultFontFactory.DefaultWinFormsFont;
            this.buttonTop.Name = "buttonTop";
            this.toolTip1.SetToolTip(this.buttonTop, resources.GetString("buttonTop.ToolTip"));
            this.buttonTop.Click += new System.EventHandler(this.button_Click);
            // 
            // buttonBottom
            // 
            resources.ApplyResources(this.buttonBottom, "buttonBottom");
            this.buttonBottom.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonBottom.BackgroundImage")));
            this.buttonBottom.Font = DefaultFontFactory.DefaultWinFormsFont;
            this.buttonBottom.Name = "buttonBottom";
            this.toolTip1.SetToolTip(this.buttonBottom, resources.GetString("buttonBottom.ToolTip"));
            this.buttonBottom.Click += new System.EventHandler(this.button_Click);
            // 
            // buttonLeft
            // 
            resources.ApplyResources(this.buttonLeft, "buttonLeft");
            this.buttonLeft.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonLeft.BackgroundImage")));
            this.buttonLeft.Font = DefaultFontFactory.DefaultWinFormsFont;
            this.buttonLeft.Name = "buttonLeft";
            this.toolTip1.SetToolTip(this.buttonLeft, resources.GetString("buttonLeft.ToolTip"));
            this.buttonLeft.Click += new System.EventHandler(this.button_Click);
            // 
            // buttonRight
            // 
            resources.ApplyResources(this.buttonRight, "buttonRight");
            this.buttonRight.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonRight.BackgroundImage")));
            this.buttonRight.Font = DefaultFontFactory.DefaultWinFormsFont;
            this.buttonRight.Name = "buttonRight";
            this.toolTip1.SetToolTip(this.buttonRight, resources.GetString("buttonRight.ToolTip"));
            this.buttonRight.Click += new System.EventHandler(this.button_Click);
            // 
            // buttonStretched
            // 
            resources.ApplyResources(this.buttonStretched, "buttonStretched");
            this.buttonStretched.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonStretched.BackgroundImage")));
            this.buttonStretched.Font = DefaultFontFactory.DefaultWinFormsFont;
            this.buttonStretched.Name = "buttonStretched";
            this.toolTip1.SetToolTip(this.buttonStretched, resources.GetString("buttonStretched.ToolTip"));
            this.buttonStretched.Click += new System.EventHandler(this.button_Click);
            // 
            // buttonTiled
            // 
            resources.ApplyResources(this.buttonTiled, "buttonTiled");
            this.buttonTiled.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonTiled.BackgroundImage")));
            this.buttonTiled.Font = DefaultFontFactory.DefaultWinFormsFont;
            this.buttonTiled.Name = "buttonTiled";
            this.toolTip1.SetToolTip(this.buttonTiled, resources.GetString("buttonTiled.ToolTip"));
            this.buttonTiled.Click += new System.EventHandler(this.button_Click);
            // 
            // buttonCentered
            // 
            resources.ApplyResources(this.buttonCentered, "buttonCentered");
            this.buttonCentered.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonCentered.BackgroundImage")));
            this.buttonCentered.Font = DefaultFontFactory.DefaultWinFormsFont;
            this.buttonCentered.Name = "buttonCentered";
            this.toolTip1.SetToolTip(this.buttonCentered, resources.GetString("buttonCentered.ToolTip"));
            this.buttonCentered.Click += new System.EventHandler(this.button_Click);
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("panel1.BackgroundImage")));
            this.panel1.Controls.Add(this.buttonCentered);
            this.panel1.Controls.Add(this.buttonRight);
            this.panel1.Controls.Add(this.buttonLeft);
            this.panel1.Controls.Add(this.buttonBottom);
            this.panel1.Controls.Add(this.buttonTop);
            this.panel1.Font = DefaultFontFactory.DefaultWinFormsFont;
            this.panel1.Name = "panel1";
            this.toolTip1.SetToolTip(this.panel1, resources.GetString("panel1.ToolTip"));
            // 
            // PicturePutPicker
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.buttonTiled);
            this.Controls.Add(this.buttonStretched);
            this.Name = "PicturePutPicker";
            this.toolTip1.SetToolTip(this, resources.GetString("$this.ToolTip"));
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        void LocalizeComponent()
        {
            this.buttonStretched.Text = strings.PicturePutPickerButtonStretched;
            this.buttonTiled.Text = strings.PicturePutPickerButtonTiled;
            this.toolTip1.SetToolTip(this.buttonTop, strings.PicturePutPickerButtonTopTooltip);
            this.toolTip1.SetToolTip(this.buttonBottom, strings.PicturePutPickerButtonBottomTooltip);
            this.toolTip1.SetToolTip(this.buttonLeft, strings.PicturePutPickerButtonLeftTooltip);
            this.toolTip1.SetToolTip(this.buttonRight, strings.PicturePutPickerButtonRightTooltip);
            this.toolTip1.SetToolTip(this.buttonCentered, strings.PicturePutPickerButtonCenteredTooltip);
        }

        void button_Click(object sender, EventArgs e)
        {
            var btn = sender as Button;

            // The style comes from the Tag set in the constructor.
            PictureAlign = (Graphics.PicturePutStyle)btn.Tag;

            if (null != Picked)
            {
                Picked(this, null);
            }

            // When the picker is hosted in a drop-down, one click both selects a style and
            // dismisses the drop-down.
            if (this.Parent is ToolStripDropDown)
            {
                ((ToolStripDropDown)this.Parent).Close();
            }
        }
    }
}
