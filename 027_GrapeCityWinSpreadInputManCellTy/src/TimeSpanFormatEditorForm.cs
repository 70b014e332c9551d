/*
 * Format editor dialog for time span cells. It keeps the base form's layout but hides the base
 * custom format selector and shows a time span selector in its place. A preview control, by
 * default a new GcTimeSpan, goes to the preview area. Typing in the custom format switches the
 * sample list to its custom entry unless the inherited _lockEvent is set, and Result is read from
 * the time span selector.
 */
using System.Threading;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.Win.Spread.InputMan.CellType;

namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
    internal class TimeSpanFormatEditorForm : FormatEditorForm
    {
        private IContainer components;
        private TimeSpanCustomFormatSelection timeSpanCustomFormatSelectUserControl1;
        public TimeSpanFormatEditorForm() :
            this(new GcTimeSpan(null, null))
        {}
        public TimeSpanFormatEditorForm(Control preview)
        {
            this.InitializeComponent();
            this.customFormatSelectUserControl1.Visible = false;
            this.formatPreviewUserControl1.PreviewControl = preview;
            if (this.GetCustomFormatSelectUserControl != null)
            {
                this.GetCustomFormatSelectUserControl.FormatTextChanged += (e, g) =>
                {
                    if (!this._lockEvent)
                    {
                        this.sampleGroupBoxUserControl1.SelectCustom();
                        }
                };
            }}
        internal override BaseFormatUserControl GetCustomFormatSelectUserControl
        {
            get { return this.timeSpanCustomFormatSelectUserControl1; }
        }
        protected override SampleGroupBoxUserControl CreateFormatSampleUserControl
        {
            get
            {
                return new TimeSpanFormatSampleUserControl();}
        }
        public override List<string> Result
        {
            get{ return this.timeSpanCustomFormatSelectUserControl1.Result;}
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {this.components.Dispose();}
            base.Dispose(disposing);
        }
        /// <summary>
        /// Each SetChildIndex call moves a control to index 0, the front of the z-order, so the
        /// time span selector, moved last, ends on top. Its default Format is built from the
        /// current culture's list separator and therefore differs by culture.
        /// </summary>
        private void InitializeComponent()
        {
            this.timeSpanCustomFormatSelectUserControl1 = new TimeSpanCustomFormatSelection();
            this.SuspendLayout();
            // 
            // sampleGroupBoxUserControl1
            // 
            this.sampleGroupBoxUserControl1.Location = new System.Drawing.Point(12, 12);
            this.sampleGroupBoxUserControl1.Size = new System.Drawing.Size(372, 194);
            // 
            // formatPreviewUserControl1
            // 
            this.formatPreviewUserControl1.Location = new System.Drawing.Point(12, 377);
            this.formatPreviewUserControl1.Size = new System.Drawing.Size(372, 58);
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(218, 441);
            this.button1.TabIndex = 3;
            // 
            // button2
            // 
            this.button2.Location = new System.Drawing.Point(304, 441);
            this.button2.TabIndex = 4;
            // 
            // customFormatSelectUserControl1
            // 
            this.customFormatSelectUserControl1.Location = new System.Drawing.Point(40, 268);
            this.customFormatSelectUserControl1.Size = new System.Drawing.Size(321, 62);
            // 
            // timeSpanCustomFormatSelectUserControl1
            // 
            this.timeSpanCustomFormatSelectUserControl1.DefaultPrefix = null;
            char listSeparator = Thread.CurrentThread.CurrentCulture.TextInfo.ListSeparator[0];
            this.timeSpanCustomFormatSelectUserControl1.Format = listSeparator.ToString() + "0" + listSeparator.ToString() + "." + listSeparator.ToString() + listSeparator.ToString() + listSeparator.ToString() + listSeparator.ToString();
            this.timeSpanCustomFormatSelectUserControl1.FormatName = null;
            this.timeSpanCustomFormatSelectUserControl1.FormatSettingName = null;
            this.timeSpanCustomFormatSelectUserControl1.Location = new System.Drawing.Point(12, 212);
            this.timeSpanCustomFormatSelectUserControl1.Name = "timeSpanCustomFormatSelectUserControl1";
            this.timeSpanCustomFormatSelectUserControl1.Prefix = null;
            this.timeSpanCustomFormatSelectUserControl1.Size = new System.Drawing.Size(372, 163);
            this.timeSpanCustomFormatSelectUserControl1.TabIndex = 1;
            // 
            // TimeSpanFormatEditorForm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.ClientSize = new System.Drawing.Size(396, 473);
            this.Controls.Add(this.timeSpanCustomFormatSelectUserControl1);
            this.Name = "TimeSpanFormatEditorForm";
            this.Text = "TimeSpanFormatEditorForm";
            this.Controls.SetChildIndex(this.customFormatSelectUserControl1, 0);
            this.Controls.SetChildIndex(this.sampleGroupBoxUserControl1, 0);
            this.Controls.SetChildIndex(this.formatPreviewUserControl1, 0);
            this.Controls.SetChildIndex(this.button1, 0);
            this.Controls.SetChildIndex(this.button2, 0);
            this.Controls.SetChildIndex(this.timeSpanCustomFormatSelectUserControl1, 0);
            this.ResumeLayout(false);
        }
    }
}
