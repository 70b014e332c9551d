/*
 * Edits the margins, gutter and mirror-margin option of a section report's page settings in a
 * small dialog sheet. The constructor copies the report's values into a MiniPagePreview, which
 * then serves as the working copy; the spin boxes show those values, converted when the design
 * units are metric. Each change handler writes the converted value back into the preview and marks
 * the sheet dirty. Apply builds a new PageSettings from the preview plus the report's other
 * settings, and does so only when something changed. When the sheet becomes visible, its paper
 * size is taken from the printer settings sheet of the enclosing dialog.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.SectionReportModel;
using CheckBox = System.Windows.Forms.CheckBox;
using Label = System.Windows.Forms.Label;

namespace GrapeCity.QuaveRen.Design.ArDesigner.Dialogs
{
    internal class PageSettingsSheet : UserControl
    {
        private Label lblTopMargin;
        private Label lblBottomMargin;
        private Label lblLeftMargin;
        private Label lblRightMargin;
        private NumericUpDown spinTopMargin;
        private NumericUpDown spinBottomMargin;
        private NumericUpDown spinLeftMargin;
        private NumericUpDown spinRightMargin;
        private Label lblGutter;
        private NumericUpDown spinGutter;
        private CheckBox checkMirror;
        private GroupBox m_gbPreview;

        private MiniPagePreview m_pagePreview;

        private Container components;

        public PageSettingsSheet(SectionReport report)
        {
            // The report is kept for Apply, which reads the settings this sheet does not edit and
            // writes the result back.
            this.report = report;
            InitializeComponent();
            LocalizeComponent();
            // The preview is built only after InitializeComponent, because the group box that
            // hosts it must already exist.
            this.m_pagePreview = new MiniPagePreview();
            this.m_pagePreview.TabStop = false;
            this.m_gbPreview.Controls.AddRange(new Control[] { this.m_pagePreview });
            // These defaults are placeholders; the report's own values replace them a few lines
            // below.
            this.m_pagePreview.Gutter = 0.0f;
            this.m_pagePreview.Landscape = false;
            this.m_pagePreview.Location = new System.Drawing.Point(8, 16);
            this.m_pagePreview.MirrorMargins = false;
            this.m_pagePreview.Name = "m_pagePreview";
            // The paper size comes from the report for now and is replaced from the printer sheet
            // each time this sheet becomes visible.
            this.m_pagePreview.PageHeight = this.report.PageSettings.PaperHeight;
            this.m_pagePreview.PageWidth = this.report.PageSettings.PaperWidth;
            this.m_pagePreview.Size = new Size(144, 138);
            this.m_pagePreview.TabIndex = 12;
            this.m_pagePreview.Margins.Top = this.report.PageSettings.Margins.Top;
            this.m_pagePreview.Margins.Bottom = this.report.PageSettings.Margins.Bottom;
            this.m_pagePreview.Margins.Left = this.report.PageSettings.Margins.Left;
            this.m_pagePreview.Margins.Right = this.report.PageSettings.Margins.Right;
            // If reading or assigning the gutter throws, the error is swallowed and the preview
            // keeps the zero gutter set above.
            try
            {
                this.m_pagePreview.Gutter = this.report.PageSettings.Gutter;
            }
            catch (Exception)
            {
            }
            this.m_pagePreview.MirrorMargins = this.report.PageSettings.MirrorMargins;

            // localize unit to default
            bool useMetric = (DataDynamics.Globalization.Globals.DesignUnits == MeasurementUnits.Metric);

            // Preview values are multiplied by CmToInch for display in metric mode, and the change
            // handlers divide by it again, so the two steps are inverse. Assigning Value raises
            // ValueChanged, which writes the same value back into the preview. An out-of-range
            // Value throws, because NumericUpDown checks the Minimum and Maximum applied from
            // resources.
            float mVal = this.m_pagePreview.Margins.Top;
            if (useMetric)
                mVal *= DataDynamics.Globalization.Globals.CmToInch;
            this.spinTopMargin.Value = (decimal)mVal;

            mVal = this.m_pagePreview.Margins.Bottom;
            if (useMetric)
                mVal *= DataDynamics.Globalization.Globals.CmToInch;
            this.spinBottomMargin.Value = (decimal)mVal;

            mVal = this.m_pagePreview.Margins.Left;
            if (useMetric)
                mVal *= DataDynamics.Globalization.Globals.CmToInch;
            this.spinLeftMargin.Value = (decimal)mVal;

            mVal = this.m_pagePreview.Margins.Right;
            if (useMetric)
                mVal *= DataDynamics.Globalization.Globals.CmToInch;
            this.spinRightMargin.Value = (decimal)mVal;


            mVal = this.m_pagePreview.Gutter;
            if (useMetric)
                mVal *= DataDynamics.Globalization.Globals.CmToInch;
            this.spinGutter.Value = (decimal)mVal;

            this.checkMirror.Checked = this.m_pagePreview.MirrorMargins;
            // The Value assignments above fired the change handlers, which set the flag, so it is
            // cleared here. An untouched sheet then reports no changes.
            this.m_bDirty = false;
        }

        /// <summary>
        /// This runs after InitializeComponent, so these resource strings replace any texts applied
        /// there.
        /// </summary>
        private void LocalizeComponent()
        {
            this.lblTopMargin.Text = Resources.PageSettingsSheet_lblTopMarginText;
            this.lblBottomMargin.Text = Resources.PageSettingsSheet_lblBottomMarginText;
            this.lblLeftMargin.Text = Resources.PageSettingsSheet_lblLeftMarginText;
            this.lblRightMargin.Text = Resources.PageSettingsSheet_lblRightMarginText;

            this.lblGutter.Text = Resources.PageSettingsSheet_lblGutterText;
            this.checkMirror.Text = Resources.PageSettingsSheet_checkMirrorText;
            this.m_gbPreview.Text= Resources.PageSettingsSheet_m_gbPreviewText;

        }

        /// <summary>
        /// Gives access to the working copy of the edited values that the preview holds.
        /// </summary>
        internal MiniPagePreview PagePreview
        {
            get
            {
                return this.m_pagePreview;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// This grid arranges the labels in column 0 and the editors in column 1. Rows 0 to 4 hold
        /// the top, bottom, left and right margins and the gutter; row 5 holds the mirror check box
        /// across both columns.
        /// </summary>
        private TableLayoutPanel tableLayoutPanel1;

        /// <summary>
        /// Each spin box's Leave event is wired to the same handler as ValueChanged. A value that
        /// was typed in is then pushed to the preview when focus moves away. The BeginInit/EndInit
        /// pairs and the suspended layout make the spin boxes and the grid apply their settings
        /// together.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PageSettingsSheet));
            this.lblTopMargin = new System.Windows.Forms.Label();
            this.lblBottomMargin = new System.Windows.Forms.Label();
            this.lblLeftMargin = new System.Windows.Forms.Label();
            this.lblRightMargin = new System.Windows.Forms.Label();
            this.spinTopMargin = new System.Windows.Forms.NumericUpDown();
            this.spinBottomMargin = new System.Windows.Forms.NumericUpDown();
            this.spinLeftMargin = new System.Windows.Forms.NumericUpDown();
            this.spinRightMargin = new System.Windows.Forms.NumericUpDown();
            this.lblGutter = new System.Windows.Forms.Label();
            this.spinGutter = new System.Windows.Forms.NumericUpDown();
            this.checkMirror = new System.Windows.Forms.CheckBox();
            this.m_gbPreview = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel1 = new TableLayoutPanel();
            ((System.ComponentModel.ISupportInitialize)(this.spinTopMargin)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinBottomMargin)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinLeftMargin)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinRightMargin)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinGutter)).BeginInit();
            tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblTopMargin
            // 
            resources.ApplyResources(this.lblTopMargin, "lblTopMargin");
            this.lblTopMargin.Name = "lblTopMargin";
            // 
            // lblBottomMargin
            // 
            resources.ApplyResources(this.lblBottomMargin, "lblBottomMargin");
            this.lblBottomMargin.Name = "lblBottomMargin";
            // 
            // lblLeftMargin
            // 
            resources.ApplyResources(this.lblLeftMargin, "lblLeftMargin");
            this.lblLeftMargin.Name = "lblLeftMargin";
            // 
            // lblRightMargin
            // 
            resources.ApplyResources(this.lblRightMargin, "lblRightMargin");
            this.lblRightMargin.Name = "lblRightMargin";
            // 
            // spinTopMargin
            // 
            this.spinTopMargin.DecimalPlaces = 2;
            resources.ApplyResources(this.spinTopMargin, "spinTopMargin");
            this.spinTopMargin.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            this.spinTopMargin.Name = "spinTopMargin";
            this.spinTopMargin.ValueChanged += new System.EventHandler(this.spinTopMargin_ValueChanged);
            this.spinTopMargin.Leave += new System.EventHandler(this.spinTopMargin_ValueChanged);
            // 
            // spinBottomMargin
            // 
            this.spinBottomMargin.DecimalPlaces = 2;
            resources.ApplyResources(this.spinBottomMargin, "spinBottomMargin");
            this.spinBottomMargin.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            this.spinBottomMargin.Name = "spinBottomMargin";
            this.spinBottomMargin.ValueChanged += new System.EventHandler(this.spinBottomMargin_ValueChanged);
            this.spinBottomMargin.Leave += new System.EventHandler(this.spinBottomMargin_ValueChanged);
            // 
            // spinLeftMargin
            // 
            this.spinLeftMargin.DecimalPlaces = 2;
            resources.ApplyResources(this.spinLeftMargin, "spinLeftMargin");
            this.spinLeftMargin.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            this.spinLeftMargin.Name = "spinLeftMargin";
            this.spinLeftMargin.ValueChanged += new System.EventHandler(this.spinLeftMargin_ValueChanged);
            this.spinLeftMargin.Leave += new System.EventHandler(this.spinLeftMargin_ValueChanged);
            // 
            // spinRightMargin
            // 
            this.spinRightMargin.DecimalPlaces = 2;
            resources.ApplyResources(this.spinRightMargin, "spinRightMargin");
            this.spinRightMargin.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            this.spinRightMargin.Name = "spinRightMargin";
            this.spinRightMargin.ValueChanged += new System.EventHandler(this.spinRightMargin_ValueChanged);
            this.spinRightMargin.Leave += new System.EventHandler(this.spinRightMargin_ValueChanged);
            // 
            // lblGutter
            // 
            resources.ApplyResources(this.lblGutter, "lblGutter");
            this.lblGutter.Name = "lblGutter";
            // 
            // spinGutter
            // 
            this.spinGutter.DecimalPlaces = 2;
            resources.ApplyResources(this.spinGutter, "spinGutter");
            this.spinGutter.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            this.spinGutter.Name = "spinGutter";
            this.spinGutter.ValueChanged += new System.EventHandler(this.spinGutter_ValueChanged);
            this.spinGutter.Leave += new System.EventHandler(this.spinGutter_ValueChanged);
            // 
            // checkMirror
            // 
            resources.ApplyResources(this.checkMirror, "checkMirror");
            this.tableLayoutPanel1.SetColumnSpan(this.checkMirror, 2);
            this.checkMirror.Name = "checkMirror";
            this.checkMirror.CheckedChanged += new System.EventHandler(this.checkMirror_CheckedChanged);
            // 
            // m_gbPreview
            // 
            resources.ApplyResources(this.m_gbPreview, "m_gbPreview");
            this.m_gbPreview.Name = "m_gbPreview";
            this.m_gbPreview.TabStop = false;
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(tableLayoutPanel1, "tableLayoutPanel1");
            tableLayoutPanel1.Controls.Add(this.lblTopMargin, 0, 0);
            tableLayoutPanel1.Controls.Add(this.spinTopMargin, 1, 0);
            tableLayoutPanel1.Controls.Add(this.checkMirror, 0, 5);
            tableLayoutPanel1.Controls.Add(this.lblBottomMargin, 0, 1);
            tableLayoutPanel1.Controls.Add(this.spinGutter, 1, 4);
            tableLayoutPanel1.Controls.Add(this.spinBottomMargin, 1, 1);
            tableLayoutPanel1.Controls.Add(this.lblGutter, 0, 4);
            tableLayoutPanel1.Controls.Add(this.lblLeftMargin, 0, 2);
            tableLayoutPanel1.Controls.Add(this.spinRightMargin, 1, 3);
            tableLayoutPanel1.Controls.Add(this.spinLeftMargin, 1, 2);
            tableLayoutPanel1.Controls.Add(this.lblRightMargin, 0, 3);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // PageSettingsSheet
            // 
            this.Controls.Add(tableLayoutPanel1);
            this.Controls.Add(this.m_gbPreview);
            this.Name = "PageSettingsSheet";
            resources.ApplyResources(this, "$this");
            this.VisibleChanged += new System.EventHandler(this.PageSettingsSheet_VisibleChanged);
            ((System.ComponentModel.ISupportInitialize)(this.spinTopMargin)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinBottomMargin)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinLeftMargin)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinRightMargin)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinGutter)).EndInit();
            tableLayoutPanel1.ResumeLayout(false);
            tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// Converts the displayed value back to the preview's unit by dividing by CmToInch in
        /// metric mode. In other modes it copies the value unchanged, so a 0.5 entered there is
        /// stored as 0.5. If the preview rejects the value, the message is shown and the dirty flag
        /// stays as it was.
        /// </summary>
        private void spinTopMargin_ValueChanged(object sender, EventArgs eArgs)
        {
            try
            {
                if (DataDynamics.Globalization.Globals.DesignUnits == MeasurementUnits.Metric)
                    this.m_pagePreview.Margins.Top = (float)((float)this.spinTopMargin.Value) / DataDynamics.Globalization.Globals.CmToInch;
                else
                    this.m_pagePreview.Margins.Top = (float)this.spinTopMargin.Value;
                // Invalidate makes the thumbnail repaint with the new margin.
                this.m_pagePreview.Invalidate();
                this.m_bDirty = true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.Message, this.Text);
            }
        }

        /// <summary>
        /// Same conversion and error handling as the top margin, applied to the bottom margin.
        /// </summary>
        private void spinBottomMargin_ValueChanged(object sender, EventArgs eArgs)
        {
            try
            {
                if (DataDynamics.Globalization.Globals.DesignUnits == MeasurementUnits.Metric)
                    this.m_pagePreview.Margins.Bottom = (float)((float)this.spinBottomMargin.Value) / DataDynamics.Globalization.Globals.CmToInch;
                else
                    this.m_pagePreview.Margins.Bottom = (float)this.spinBottomMargin.Value;
                this.m_pagePreview.Invalidate();
                this.m_bDirty = true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.Message, this.Text);
            }
        }

        /// <summary>
        /// Same conversion and error handling as the top margin, applied to the left margin.
        /// </summary>
        private void spinLeftMargin_ValueChanged(object sender, EventArgs eArgs)
        {
            try
            {
                if (DataDynamics.Globalization.Globals.DesignUnits == MeasurementUnits.Metric)
                    this.m_pagePreview.Margins.Left = (float)((float)this.spinLeftMargin.Value) / DataDynamics.Globalization.Globals.CmToInch;
                else
                    this.m_pagePreview.Margins.Left = (float)this.spinLeftMargin.Value;

                this.m_pagePreview.Invalidate();
                this.m_bDirty = true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.Message, this.Text);
            }
        }


        /// <summary>
        /// Same conversion and error handling as the top margin, applied to the right margin.
        /// </summary>
        private void spinRightMargin_ValueChanged(object sender, EventArgs eArgs)
        {
            try
            {
                if (DataDynamics.Globalization.Globals.DesignUnits == MeasurementUnits.Metric)
                    this.m_pagePreview.Margins.Right = (float)((float)this.spinRightMargin.Value) / DataDynamics.Globalization.Globals.CmToInch;
                else
                    this.m_pagePreview.Margins.Right = (float)this.spinRightMargin.Value;
                this.m_pagePreview.Invalidate();
                this.m_bDirty = true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.Message, this.Text);
            }
        }

        /// <summary>
        /// Unlike the margin handlers, a failed gutter assignment shows no message. The spin box is
        /// reset to the preview's current gutter instead.
        /// </summary>
        private void spinGutter_ValueChanged(object sender, EventArgs eArgs)
        {
            try
            {
                if (DataDynamics.Globalization.Globals.DesignUnits == MeasurementUnits.Metric)
                    this.m_pagePreview.Gutter = (float)((float)this.spinGutter.Value) / DataDynamics.Globalization.Globals.CmToInch;
                else
                    this.m_pagePreview.Gutter = (float)this.spinGutter.Value;
            }
            catch (Exception)
            {
                // Setting Value here raises ValueChanged again; that call assigns a gutter the
                // preview already holds.
                if (DataDynamics.Globalization.Globals.DesignUnits == MeasurementUnits.Metric)
                    this.spinGutter.Value = (decimal)(this.m_pagePreview.Gutter * DataDynamics.Globalization.Globals.CmToInch);
                else
                    this.spinGutter.Value = (decimal)this.m_pagePreview.Gutter;
            }

            // This line sits outside the try, so the sheet is marked dirty even when the new
            // gutter was rejected and reverted.
            this.m_bDirty = true;
        }

        /// <summary>
        /// The preview stores the mirror option directly, since the option has no unit to convert.
        /// </summary>
        private void checkMirror_CheckedChanged(object sender, EventArgs e)
        {
            this.m_pagePreview.MirrorMargins = this.checkMirror.Checked;
            this.m_bDirty = true;
        }

        /// <summary>
        /// Returns false and leaves the report untouched when nothing was edited. When the flag is
        /// set it returns true, even if the PageSettings property is not found. A fresh
        /// PageSettings object is assigned rather than the existing one being modified.
        /// </summary>
        public bool Apply(DesignTimeHelper2 dth)
        {
            if (!this.m_bDirty)
                return false;
            PropertyDescriptor prop = TypeDescriptor.GetProperties(typeof(SectionReport))["PageSettings"];
            if (prop != null)
            {
                PageSettings ps = new PageSettings();
                // Margins takes its arguments in the order left, top, right, bottom, which differs
                // from the order used elsewhere in this class.
                ps.Margins = new Margins(this.m_pagePreview.Margins.Left, this.m_pagePreview.Margins.Top, this.m_pagePreview.Margins.Right, this.m_pagePreview.Margins.Bottom);
                ps.MirrorMargins = this.m_pagePreview.MirrorMargins;
                ps.Gutter = this.m_pagePreview.Gutter;
                // Settings this sheet does not edit, including the paper size, are copied
                // unchanged from the report. The preview's paper size is not written back.
                ps.Collate = this.report.PageSettings.Collate;
                ps.Duplex = this.report.PageSettings.Duplex;
                ps.DefaultPaperSource = this.report.PageSettings.DefaultPaperSource;
                ps.DefaultPaperSize = this.report.PageSettings.DefaultPaperSize;

                ps.Orientation = this.report.PageSettings.Orientation;
                ps.PaperWidth = this.report.PageSettings.PaperWidth;
                ps.PaperHeight = this.report.PageSettings.PaperHeight;
                ps.PaperKind = this.report.PageSettings.PaperKind;
                ps.PaperName = this.report.PageSettings.PaperName;
                ps.PaperSource = this.report.PageSettings.PaperSource;
                ps.PaperSourceName = this.report.PageSettings.PaperSourceName;

                // The value is set through the property descriptor rather than by a direct
                // assignment, so it passes through the component model.
                prop.SetValue(this.report, ps);
            }

            return true;
        }

        /// <summary>
        /// Assumes the sheet sits two levels below a ReportSettingsDlg; any other parent makes this
        /// cast throw.
        /// </summary>
        private void PageSettingsSheet_VisibleChanged(object sender, EventArgs e)
        {
            if (this.Visible)
            {
                this.m_pagePreview.PageWidth = ((ReportSettingsDlg)(object)this.Parent.Parent).PrinterSettingsSheet.PagePreview.PageWidth;
                this.m_pagePreview.PageHeight = ((ReportSettingsDlg)(object)this.Parent.Parent).PrinterSettingsSheet.PagePreview.PageHeight;
            }
        }

        #region properties
        private SectionReport report;
        /// <summary>
        /// Set by every change handler, cleared at the end of the constructor and checked by Apply.
        /// </summary>
        private bool m_bDirty;

        /// <summary>
        /// The internal setter lets code in the same assembly clear or force the flag from outside
        /// the sheet.
        /// </summary>
        public bool Dirty
        {
            get
            {
                return this.m_bDirty;
            }
            internal set
            {
                this.m_bDirty = value;
            }
        }

        #endregion

    }


}
