/*
 * Edits one chart axis inside the wizard. SetData stores the axis and the form, and displayData
 * copies the axis settings into the controls. Each change handler then writes to the axis at once.
 * Tick marks and gridlines are linked: turning tick marks off clears and disables gridlines, and
 * major gridlines show only while both boxes are checked.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Chart.Win.Designer.Controls;
using GrapeCity.QuaveRen.Chart.Win.Designer.Toolbars;
using GrapeCity.QuaveRen.Chart.Win.Globalization;
using GrapeCity.QuaveRen.Chart.Win.Styles;
using GrapeCity.QuaveRen.Chart.Win.Styles.Line;
using GrapeCity.QuaveRen.Chart.Win.Styles.Font;
using GrapeCity.QuaveRen.Chart.Graphics;

namespace GrapeCity.QuaveRen.Chart.Win.Wizard
{
	internal class WizardAxisEditorControl : UserControl
	{
		private System.Windows.Forms.CheckBox checkBoxVisible;
		private System.Windows.Forms.Label labelFormat;
		private FlatTextBox textBoxTitle;
		private System.Windows.Forms.CheckBox checkBoxTickmarks;
		private System.Windows.Forms.CheckBox checkBoxGridlines;
		private System.Windows.Forms.CheckBox checkBoxAxisInside;
		private YaPanel panelTitle;
		private ToolBarFont toolBarFontTitle;
		private ErrorProvider errorProvider1;
		private FlatComboBox fcbLabelFormat;
		private System.Windows.Forms.CheckBox checkBoxLabels;
		private System.ComponentModel.IContainer components;

		private AxisBase axis;
		private WizardForm wizardForm;
		/// <summary>
		/// This is true only while displayData fills the controls. Most handlers return early while
		/// it is set, so loading values skips side effects such as resetting the tick length.
		/// </summary>
		private bool isSelectionChanging;

		public WizardAxisEditorControl()
		{
			InitializeComponent();
			Font = DefaultFontFactory.DefaultWinFormsFont;
			LocalizeComponent();
			fcbLabelFormat.Items.Clear();
			// The empty first entry lets the user clear the label format.
			fcbLabelFormat.Items.AddRange(new[] { string.Empty, "0", "#,0" });
		}

		private void LocalizeComponent()
		{
			panelTitle.Text = strings.Axis_Titles;
			checkBoxLabels.Text = strings.Axis_Labels;
			checkBoxVisible.Text = strings.Axis_Visible;
			checkBoxTickmarks.Text = strings.Axis_Tickmarks;
			checkBoxGridlines.Text = strings.Axis_Gridlines;
			checkBoxAxisInside.Text = strings.Axis_AxisInside;
			labelFormat.Text = strings.Axis_Labels;
		}

		/// <summary>
		/// Call this before the user edits anything, because every handler uses axis and
		/// displayGridlines reads the wizardForm preview.
		/// </summary>
		public void SetData(AxisBase axis, WizardForm wizardForm)
		{
			this.wizardForm = wizardForm;
			this.axis = axis;
			displayData();
		}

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
		
		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
        this.components = new System.ComponentModel.Container();
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WizardAxisEditorControl));
        this.textBoxTitle = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatTextBox();
        this.checkBoxVisible = new System.Windows.Forms.CheckBox();
        this.checkBoxTickmarks = new System.Windows.Forms.CheckBox();
        this.checkBoxGridlines = new System.Windows.Forms.CheckBox();
        this.checkBoxAxisInside = new System.Windows.Forms.CheckBox();
        this.labelFormat = new System.Windows.Forms.Label();
        this.panelTitle = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.YaPanel();
        this.toolBarFontTitle = new GrapeCity.QuaveRen.Chart.Win.Designer.Toolbars.ToolBarFont();
        this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
        this.fcbLabelFormat = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatComboBox();
        this.checkBoxLabels = new System.Windows.Forms.CheckBox();
        this.panelTitle.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
        this.SuspendLayout();
        // 
        // textBoxTitle
        // 
        resources.ApplyResources(this.textBoxTitle, "textBoxTitle");
        this.textBoxTitle.Name = "textBoxTitle";
        this.textBoxTitle.TextChanged += new System.EventHandler(this.textBoxTitle_TextChanged);
        // 
        // checkBoxVisible
        // 
        resources.ApplyResources(this.checkBoxVisible, "checkBoxVisible");
        this.checkBoxVisible.Name = "checkBoxVisible";
        this.checkBoxVisible.CheckedChanged += new System.EventHandler(this.checkBoxVisible_CheckedChanged);
        // 
        // checkBoxTickmarks
        // 
        resources.ApplyResources(this.checkBoxTickmarks, "checkBoxTickmarks");
        this.checkBoxTickmarks.Name = "checkBoxTickmarks";
        this.checkBoxTickmarks.CheckedChanged += new System.EventHandler(this.checkBoxTickmarks_CheckedChanged);
        // 
        // checkBoxGridlines
        // 
        resources.ApplyResources(this.checkBoxGridlines, "checkBoxGridlines");
        this.checkBoxGridlines.Name = "checkBoxGridlines";
        this.checkBoxGridlines.CheckedChanged += new System.EventHandler(this.checkBoxGridlines_CheckedChanged);
        // 
        // checkBoxAxisInside
        // 
        resources.ApplyResources(this.checkBoxAxisInside, "checkBoxAxisInside");
        this.checkBoxAxisInside.Name = "checkBoxAxisInside";
        this.checkBoxAxisInside.CheckedChanged += new System.EventHandler(this.checkBoxAxisInside_CheckedChanged);
        // 
        // labelFormat
        // 
        resources.ApplyResources(this.labelFormat, "labelFormat");
        this.labelFormat.Name = "labelFormat";
        // 
        // panelTitle
        // 
        resources.ApplyResources(this.panelTitle, "panelTitle");
        this.panelTitle.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(89)))), ((int)(((byte)(135)))), ((int)(((byte)(214)))));
        this.panelTitle.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        this.panelTitle.BorderWidth = 1;
        this.panelTitle.Controls.Add(this.toolBarFontTitle);
        this.panelTitle.Controls.Add(this.textBoxTitle);
        this.panelTitle.EndColor = System.Drawing.Color.FromArgb(((int)(((byte)(3)))), ((int)(((byte)(56)))), ((int)(((byte)(147)))));
        this.panelTitle.Expandable = false;
        this.panelTitle.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
        this.panelTitle.Name = "panelTitle";
        this.panelTitle.PanelState = GrapeCity.QuaveRen.Chart.Win.Designer.Controls.PanelState.Expanded;
        this.panelTitle.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(89)))), ((int)(((byte)(135)))), ((int)(((byte)(214)))));
        this.panelTitle.TabStop = false;
        this.panelTitle.TitleColor = System.Drawing.Color.White;
        this.panelTitle.TitleFont = new System.Drawing.Font("Tahoma", 8F);
        // 
        // toolBarFontTitle
        // 
        resources.ApplyResources(this.toolBarFontTitle, "toolBarFontTitle");
        this.toolBarFontTitle.IsStyleAvailable = false;
        this.toolBarFontTitle.Name = "toolBarFontTitle";
        // 
        // errorProvider1
        // 
        this.errorProvider1.ContainerControl = this;
        resources.ApplyResources(this.errorProvider1, "errorProvider1");
        // 
        // fcbLabelFormat
        // 
        resources.ApplyResources(this.fcbLabelFormat, "fcbLabelFormat");
        this.fcbLabelFormat.Name = "fcbLabelFormat";
        this.fcbLabelFormat.SelectedIndexChanged += new System.EventHandler(this.fcbLabelFormat_SelectedIndexChanged);
        this.fcbLabelFormat.Validating += new System.ComponentModel.CancelEventHandler(this.fcbLabelFormat_Validating);
        this.fcbLabelFormat.Validated += new System.EventHandler(this.fcbLabelFormat_Validated);
        // 
        // checkBoxLabels
        // 
        resources.ApplyResources(this.checkBoxLabels, "checkBoxLabels");
        this.checkBoxLabels.Name = "checkBoxLabels";
        this.checkBoxLabels.CheckedChanged += new System.EventHandler(this.checkBoxLabels_CheckedChanged);
        // 
        // WizardAxisEditorControl
        // 
        resources.ApplyResources(this, "$this");
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
        this.Controls.Add(this.fcbLabelFormat);
        this.Controls.Add(this.panelTitle);
        this.Controls.Add(this.checkBoxTickmarks);
        this.Controls.Add(this.checkBoxVisible);
        this.Controls.Add(this.checkBoxGridlines);
        this.Controls.Add(this.checkBoxAxisInside);
        this.Controls.Add(this.labelFormat);
        this.Controls.Add(this.checkBoxLabels);
        this.Name = "WizardAxisEditorControl";
        this.panelTitle.ResumeLayout(false);
        this.panelTitle.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
        this.ResumeLayout(false);
        this.PerformLayout();

		}
		#endregion

		private void displayData()
		{
			isSelectionChanging = true;
			// Showing an axis turns its smart labels on, even if the user changes nothing.
			axis.SmartLabels = true;
			toolBarFontTitle.InitFrom(axis.TitleFont);
			checkBoxVisible.Checked = axis.Visible;
			fcbLabelFormat.Text = axis.LabelFormat;
			textBoxTitle.Text = axis.Title;
			checkBoxLabels.Checked = axis.LabelsVisible;
			// Unchecking sets Length to 0 instead of hiding the tick, so a visible tick of zero
			// length counts as unchecked.
			checkBoxTickmarks.Checked = axis.MajorTick.Visible && axis.MajorTick.Length != 0;
			// A gridline counts as shown only with positive weight and a style other than None,
			// which is the opposite of what displayGridlines(tick, false) sets.
			checkBoxGridlines.Checked = (axis.MajorTick.GridLine.Weight > 0 && axis.MajorTick.GridLine.Style != LineStyle.None) ||
			                            (axis.MinorTick.GridLine.Weight > 0 && axis.MinorTick.GridLine.Style != LineStyle.None);
			checkBoxAxisInside.Checked = axis.LabelsInside;
			isSelectionChanging = false;
		}

		private void checkBoxVisible_CheckedChanged(object sender, EventArgs e)
		{
			// This handler has no isSelectionChanging check, so displayData's assignment writes
			// the axis's own value straight back.
			axis.Visible = checkBoxVisible.Checked;
		}

		private void textBoxTitle_TextChanged(object sender, EventArgs e)
		{
			axis.Title = textBoxTitle.Text;
		}

		private void checkBoxTickmarks_CheckedChanged(object sender, EventArgs e)
		{
			if (isSelectionChanging)
				return;
			bool isVisible = (sender as CheckBox).Checked;
			var tick = axis.MajorTick;
			if (isVisible)
			{
				tick.Visible = true;
			}
			else
			{
				tick.Length = 0;
			}

			// Unchecking gridlines here raises its handler, which clears both major and minor
			// gridlines before the box is disabled.
			if (!isVisible)
				checkBoxGridlines.Checked = false;
			checkBoxGridlines.Enabled = isVisible;
			displayGridlines(tick, isVisible && checkBoxGridlines.Checked);
			if (!isVisible)
			{
				axis.MinorTick.Visible = false;
				return;
			}
			// This is reached only when checking. It restores a solid black tick line of weight 1
			// and length 5 after an earlier uncheck set Length to 0.
			tick.Length = 5;
			tick.Line.Style = LineStyle.Solid;
			tick.Line.Color = Color.Black;
			tick.Line.Weight = 1;
		}

		private void checkBoxGridlines_CheckedChanged(object sender, EventArgs e)
		{
			if (isSelectionChanging)
				return;

			bool isVisible = (sender as CheckBox).Checked;
			// Minor gridlines are cleared when the box is unchecked but are never switched on
			// here.
			displayGridlines(axis.MajorTick, isVisible && checkBoxTickmarks.Checked);
			if (isVisible)
			{
				return;
			}

			displayGridlines(axis.MinorTick, false);
		}

		private void displayGridlines(Tick tick, bool display)
		{
			if (display)
			{
				// Showing gridlines also makes the first chart area's XY wall visible in the
				// preview.
				PlaneItem plane = (wizardForm.PreviewControl).ChartAreas[0].WallXY;
				plane.Visible = true;
				tick.GridLine.Style = LineStyle.Dot;
				tick.GridLine.Weight = 1;
				tick.GridLine.Color = Color.Black;
			}
			else
			{
				tick.GridLine.Style = LineStyle.None;
				tick.GridLine.Weight = 0;
				tick.GridLine.Color = Color.Transparent;
			}
		}

		private void checkBoxAxisInside_CheckedChanged(object sender, EventArgs e)
		{
			if (isSelectionChanging)
				return;
			axis.LabelsInside = checkBoxAxisInside.Checked;
		}

		private void fcbLabelFormat_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (isSelectionChanging)
				return;

			try
			{
				// If the axis throws on this format, the exception message is shown on the combo's
				// error icon instead of propagating.
				axis.LabelFormat = fcbLabelFormat.SelectedItem.ToString();
			}
			catch (Exception exc)
			{
				errorProvider1.SetError(sender as Control, exc.Message);
			}
		}

		private void fcbLabelFormat_Validated(object sender, EventArgs e)
		{
			errorProvider1.SetError(sender as Control, string.Empty);
		}

		private void fcbLabelFormat_Validating(object sender, CancelEventArgs e)
		{
			if (isSelectionChanging)
				return;

			try
			{
				// Typed text is applied when focus leaves the combo. Setting Cancel keeps focus
				// there until the axis accepts the text, and Validated then clears the error.
				axis.LabelFormat = fcbLabelFormat.Text;
			}
			catch (Exception exc)
			{
				errorProvider1.SetError(sender as Control, exc.Message);
				e.Cancel = true;
			}
		}

		private void checkBoxLabels_CheckedChanged(object sender, EventArgs e)
		{
			if (isSelectionChanging)
				return;

			// Every toggle resets the label gap to 1. Checking the box also makes major ticks
			// visible and changes a step of 0 to 1.
			axis.LabelsGap = 1;
			axis.LabelsVisible = checkBoxLabels.Checked;
			if (checkBoxLabels.Checked)
			{
				if (!axis.MajorTick.Visible)
				{
					axis.MajorTick.Visible = true;
				}
				if (axis.MajorTick.Step == 0) axis.MajorTick.Step = 1;
			}
		}
	}
}
