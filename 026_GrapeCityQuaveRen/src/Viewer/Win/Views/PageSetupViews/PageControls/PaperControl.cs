/*
 * Lets the user pick a paper size and source from drop-down lists and edit the paper width and
 * height, bound to a PageSetupViewModel. BindToModel first loads both lists from the model, then
 * sets up two-way bindings for the selected names and both dimensions, and finally copies the unit
 * name into the two unit labels.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Viewer.Win.Controls;
using GrapeCity.QuaveRen.Viewer.Win.Views.PageSetupViews;


namespace GrapeCity.QuaveRen.Viewer.Win.Views.PageSetupViews.PageControls
{
    [System.Reflection.Obfuscation(Feature = "renaming", Exclude = true)]
    internal class PaperControl : UserControl
    {
        private IContainer components;
        private GroupBox gbPaper;
        private Label lblSource;
        private Label lblHeight;
        private Label lblWidth;
        private Label lblSize;
        private NumericUpDown nudHeight;
        private NumericUpDown nudWidth;
        private ComboBox cbSource;
        private ComboBox cbPaperSize;
        private Label lblWidthUnits;
        private Label lblHeightUnits;

        public PaperControl()
        {
            InitializeComponent();
        }

        public void BindToModel(GrapeCity.Viewer.Common.ViewModel.PageSetupViewModel model)
        {
            // Items are loaded before the bindings are set up, because both combo boxes use
            // DropDownList style and can only show an entry already in their list.
            Fill(cbPaperSize, model.PaperSizes);
            Fill(cbSource, model.PaperSourceNames);
            model.TwoWayBind(cbPaperSize, m => m.CurrentPaperSizeName, (m, v) => m.CurrentPaperSizeName = v, new ComboBoxValueAdapter<string>(cbPaperSize));
            model.TwoWayBind(cbSource, m => m.CurrentPaperSourceName, (m, v) => m.CurrentPaperSourceName = v, new ComboBoxValueAdapter<string>(cbSource));
            model.TwoWayBind(nudHeight, m => m.PaperHeight, (m, v) => m.PaperHeight = v, new NudValueAdapter(nudHeight));
            model.TwoWayBind(nudWidth, m => m.PaperWidth, (m, v) => m.PaperWidth = v, new NudValueAdapter(nudWidth));
            lblWidthUnits.Text = lblHeightUnits.Text = model.UnitsName;
        }

        /// <summary>
        /// Replaces the combo's items with the given strings, in order. BeginUpdate and EndUpdate
        /// hold off repainting while items are added. Duplicates become separate entries, and an
        /// empty sequence leaves the list empty.
        /// </summary>
        private static void Fill(ComboBox cb, IEnumerable<string> items)
        {
            cb.BeginUpdate();
            cb.Items.Clear();
            foreach (string item in items)
            {
                cb.Items.Add(item);
            }
            cb.EndUpdate();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Gives both dimension inputs two decimal places and fixed lower and upper bounds, and
        /// makes both combo boxes non-editable drop-down lists.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(PaperControl));
            gbPaper = new GroupBox();
            lblHeightUnits = new Label();
            lblWidthUnits = new Label();
            nudHeight = new NumericUpDown();
            nudWidth = new NumericUpDown();
            cbSource = new ComboBox();
            cbPaperSize = new ComboBox();
            lblSource = new Label();
            lblHeight = new Label();
            lblWidth = new Label();
            lblSize = new Label();
            gbPaper.SuspendLayout();
            ((ISupportInitialize)nudHeight).BeginInit();
            ((ISupportInitialize)nudWidth).BeginInit();
            SuspendLayout();
            // 
            // gbPaper
            // 
            gbPaper.Controls.Add(lblHeightUnits);
            gbPaper.Controls.Add(lblWidthUnits);
            gbPaper.Controls.Add(nudHeight);
            gbPaper.Controls.Add(nudWidth);
            gbPaper.Controls.Add(cbSource);
            gbPaper.Controls.Add(cbPaperSize);
            gbPaper.Controls.Add(lblSource);
            gbPaper.Controls.Add(lblHeight);
            gbPaper.Controls.Add(lblWidth);
            gbPaper.Controls.Add(lblSize);
            resources.ApplyResources(gbPaper, "gbPaper");
            gbPaper.Name = "gbPaper";
            gbPaper.TabStop = false;
            // 
            // lblHeightUnits
            // 
            resources.ApplyResources(lblHeightUnits, "lblHeightUnits");
            lblHeightUnits.Name = "lblHeightUnits";
            // 
            // lblWidthUnits
            // 
            resources.ApplyResources(lblWidthUnits, "lblWidthUnits");
            lblWidthUnits.Name = "lblWidthUnits";
            // 
            // nudHeight
            // 
            nudHeight.DecimalPlaces = 2;
            resources.ApplyResources(nudHeight, "nudHeight");
            nudHeight.Maximum = new decimal(new int[] { 100000, 0, 0, 0 });
            nudHeight.Minimum = new decimal(new int[] { 1, 0, 0, 131072 });
            nudHeight.Name = "nudHeight";
            nudHeight.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // nudWidth
            // 
            nudWidth.DecimalPlaces = 2;
            resources.ApplyResources(nudWidth, "nudWidth");
            nudWidth.Maximum = new decimal(new int[] { 100000, 0, 0, 0 });
            nudWidth.Minimum = new decimal(new int[] { 1, 0, 0, 131072 });
            nudWidth.Name = "nudWidth";
            nudWidth.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // cbSource
            // 
            cbSource.DropDownStyle = ComboBoxStyle.DropDownList;
            cbSource.FormattingEnabled = true;
            resources.ApplyResources(cbSource, "cbSource");
            cbSource.Name = "cbSource";
            // 
            // cbPaperSize
            // 
            cbPaperSize.DropDownStyle = ComboBoxStyle.DropDownList;
            cbPaperSize.FormattingEnabled = true;
            resources.ApplyResources(cbPaperSize, "cbPaperSize");
            cbPaperSize.Name = "cbPaperSize";
            // 
            // lblSource
            // 
            resources.ApplyResources(lblSource, "lblSource");
            lblSource.Name = "lblSource";
            // 
            // lblHeight
            // 
            resources.ApplyResources(lblHeight, "lblHeight");
            lblHeight.Name = "lblHeight";
            // 
            // lblWidth
            // 
            resources.ApplyResources(lblWidth, "lblWidth");
            lblWidth.Name = "lblWidth";
            // 
            // lblSize
            // 
            resources.ApplyResources(lblSize, "lblSize");
            lblSize.Name = "lblSize";
            // 
            // PaperControl
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(gbPaper);
            Name = "PaperControl";
            gbPaper.ResumeLayout(false);
            gbPaper.PerformLayout();
            ((ISupportInitialize)nudHeight).EndInit();
            ((ISupportInitialize)nudWidth).EndInit();
            ResumeLayout(false);
        }
    }
}
