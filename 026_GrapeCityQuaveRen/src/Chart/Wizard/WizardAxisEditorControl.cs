/*
 * Edits one chart axis in a wizard: SetData stores the axis and wizard form, then displayData
 * copies axis settings into the check boxes, title box, font toolbar and label-format combo. Each
 * change handler writes back to the axis at once. While displayData fills the controls,
 * isSelectionChanging is raised so most handlers skip their write-back; the visible and title
 * handlers don't test it. Gridlines depend on tick marks, and label-format errors from the axis
 * appear through the error provider.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Reflection;
using GrapeCity.QuaveRen.Chart.Designer;
using GrapeCity.QuaveRen.Chart.Graphics;
using GrapeCity.QuaveRen.Chart.Globalization;

namespace GrapeCity.QuaveRen.Chart.Wizard
{
	[Obfuscation(Feature = "renaming", Exclude = true)]
	internal class WizardAxisEditorControl : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.CheckBox checkBoxVisible;
		private System.Windows.Forms.Label labelFormat;
		private GrapeCity.QuaveRen.Chart.Designer.FlatTextBox textBoxTitle;
		private System.Windows.Forms.CheckBox checkBoxTickmarks;
		private System.Windows.Forms.CheckBox checkBoxGridlines;
		private System.Windows.Forms.CheckBox checkBoxAxisInside;
        private YaPanel panelTitle;
		private ToolBarFont toolBarFontTitle;
		private System.Windows.Forms.ErrorProvider errorProvider1;
		private FlatComboBox fcbLabelFormat;
		private CheckBox checkBoxLabels;
		private System.ComponentModel.IContainer components;

		private AxisBase axis;
		private WizardForm wizardForm;

		/// <summary>
		/// True only while displayData loads controls; handlers that test it return early so
		/// loading doesn't rewrite the axis.
		/// </summary>
		private bool isSelectionChanging;

		public WizardAxisEditorControl()
		{
			InitializeComponent();
			LocalizeComponent();
			// Replaces the designer's items with three choices: empty, plain "{0}", and two
			// decimals "{0:#.00}".
			fcbLabelFormat.Items.Clear();
			fcbLabelFormat.Items.AddRange(new object[]{string.Empty, "{0}", "{0:#.00}"});
		}

		private void LocalizeComponent()
		{
			panelTitle.Text = strings.WizardAxisEditorControl_panelTitleText;
			checkBoxLabels.Text = strings.WizardAxisEditorControl_checkBoxLabelsText;
			checkBoxVisible.Text = strings.WizardAxisEditorControl_checkBoxVisibleText;
			checkBoxTickmarks.Text = strings.WizardAxisEditorControl_checkBoxTickmarksText;
			checkBoxGridlines.Text = strings.WizardAxisEditorControl_checkBoxGridlinesText;
			checkBoxAxisInside.Text = strings.WizardAxisEditorControl_checkBoxAxisInsideText;
			labelFormat.Text = strings.WizardAxisEditorControl_checkBoxLabelsText;
		}

		/// <summary>
		/// Call this before any control changes, since every handler reads axis and
		/// displayGridlines uses wizardForm.
		/// </summary>
		public void SetData(AxisBase axis, WizardForm wizardForm)
		{
			this.wizardForm = wizardForm;
			this.axis = axis;
			displayData();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
				if (components != null)
					components.Dispose();

			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WizardAxisEditorControl));
			this.textBoxTitle = new GrapeCity.QuaveRen.Chart.Designer.FlatTextBox();
			this.checkBoxVisible = new System.Windows.Forms.CheckBox();
			this.checkBoxTickmarks = new System.Windows.Forms.CheckBox();
			this.checkBoxGridlines = new System.Windows.Forms.CheckBox();
			this.checkBoxAxisInside = new System.Windows.Forms.CheckBox();
			this.labelFormat = new System.Windows.Forms.Label();
			this.panelTitle = new GrapeCity.QuaveRen.Chart.Designer.YaPanel();
			this.toolBarFontTitle = new GrapeCity.QuaveRen.Chart.Designer.ToolBarFont();
			this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
			this.fcbLabelFormat = new GrapeCity.QuaveRen.Chart.Designer.FlatComboBox();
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
			this.panelTitle.PanelState = GrapeCity.QuaveRen.Chart.Designer.PanelState.Expanded;
			this.panelTitle.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(89)))), ((int)(((byte)(135)))), ((int)(((byte)(214)))));
			this.panelTitle.TabStop = false;
			this.panelTitle.TitleColor = System.Drawing.Color.White;
			this.panelTitle.TitleFont = new System.Drawing.Font("Microsoft Sans Serif", 8F);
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
			this.fcbLabelFormat.Validating += new System.ComponentModel.CancelEventHandler(this.fcbLabelFormat_Validating);
			this.fcbLabelFormat.SelectedIndexChanged += new System.EventHandler(this.fcbLabelFormat_SelectedIndexChanged);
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
			this.Controls.Add(this.fcbLabelFormat);
			this.Controls.Add(this.panelTitle);
			this.Controls.Add(this.checkBoxTickmarks);
			this.Controls.Add(this.checkBoxVisible);
			this.Controls.Add(this.checkBoxGridlines);
			this.Controls.Add(this.checkBoxAxisInside);
			this.Controls.Add(this.labelFormat);
			this.Controls.Add(this.checkBoxLabels);
			this.Name = "WizardAxisEditorControl";
			resources.ApplyResources(this, "$this");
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

            // Loading writes to the axis too: smart labels are switched on.
            axis.SmartLabels = true;
            toolBarFontTitle.InitFrom(axis.TitleFont);
			checkBoxVisible.Checked = axis.Visible;
			fcbLabelFormat.Text = axis.LabelFormat;
			textBoxTitle.Text = axis.Title;
			checkBoxLabels.Checked = axis.LabelsVisible;
			// Ticks count as shown only if visible with nonzero length, because unchecking ticks
			// zeroes the length rather than hiding them.
			checkBoxTickmarks.Checked = axis.MajorTick.Visible && axis.MajorTick.Length != 0;
			// && binds tighter than ||, so this is checked if either the major or the minor
			// gridline has positive weight and a style other than None.
			checkBoxGridlines.Checked = axis.MajorTick.GridLine.Weight > 0 && axis.MajorTick.GridLine.Style != LineStyle.None || axis.MinorTick.GridLine.Weight > 0 && axis.MinorTick.GridLine.Style != LineStyle.None;
			checkBoxAxisInside.Checked = axis.LabelsInside;
			
			isSelectionChanging = false;
		}

		private void checkBoxVisible_CheckedChanged(object sender, System.EventArgs e)
		{
			axis.Visible = checkBoxVisible.Checked;
		}

		private void textBoxTitle_TextChanged(object sender, System.EventArgs e)
		{
			axis.Title = textBoxTitle.Text;
		}

		private void checkBoxTickmarks_CheckedChanged(object sender, System.EventArgs e)
		{
			if(isSelectionChanging)
				return;

			bool IsTickShown = (sender as CheckBox).Checked;
			Tick tick = axis.MajorTick;

			if(!IsTickShown)
				tick.Length = 0;
			else
				tick.Visible = true;

			// Setting this to false raises the gridlines handler, which also clears the minor
			// gridlines.
			if(!IsTickShown)
				checkBoxGridlines.Checked = false;
			checkBoxGridlines.Enabled = IsTickShown;
			
			displayGridlines(tick, IsTickShown && checkBoxGridlines.Checked);

			// Example: checking ticks gives length 5 and a solid black line of weight 1, since
			// tick is the major tick here.
			if(IsTickShown)
			{
				tick.Length = 5;
				tick.Line.Style = tick == axis.MajorTick ? LineStyle.Solid : LineStyle.Dot;
				tick.Line.Color = Color.Black;
				tick.Line.Weight = 1;
			}
			else
				axis.MinorTick.Visible = false;
		}

		private void checkBoxGridlines_CheckedChanged(object sender, System.EventArgs e)
		{
			if(isSelectionChanging)
				return;

			bool IsGridlinesShown = (sender as CheckBox).Checked;
			// Major gridlines need both boxes checked; this handler only ever turns minor
			// gridlines off.
			displayGridlines(axis.MajorTick, IsGridlinesShown && checkBoxTickmarks.Checked);
			if(!IsGridlinesShown)
				displayGridlines(axis.MinorTick, false);
		}

		/// <summary>
		/// Showing also makes the preview's first chart area XY wall visible; hiding sets None,
		/// weight 0 and transparent, the state displayData reads as unchecked.
		/// </summary>
		private void displayGridlines(Tick tick, bool display)
		{
			if(display)
			{
				wizardForm.PreviewControl.ChartAreas[0].WallXY.Visible = true;
				tick.GridLine.Style = GrapeCity.QuaveRen.Chart.Graphics.LineStyle.Dot;
				tick.GridLine.Weight = 1;
				tick.GridLine.Color = Color.Black;
			}
			else
			{
				tick.GridLine.Style = GrapeCity.QuaveRen.Chart.Graphics.LineStyle.None;
				tick.GridLine.Weight = 0;
				tick.GridLine.Color = Color.Transparent;
			}
		}

		private void checkBoxAxisInside_CheckedChanged(object sender, System.EventArgs e)
		{
			if(isSelectionChanging)
				return;

			axis.LabelsInside = checkBoxAxisInside.Checked;
		}

		private void fcbLabelFormat_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if(isSelectionChanging)
				return;
			try
			{
				// Exceptions from the axis setter are shown beside the combo instead of
				// propagating.
				axis.LabelFormat = fcbLabelFormat.SelectedItem.ToString();
			}
			catch(Exception ex)
			{
				errorProvider1.SetError(sender as Control, ex.Message);
			}
		}

		private void fcbLabelFormat_Validated(object sender, System.EventArgs e)
		{
			errorProvider1.SetError(sender as Control, string.Empty);
		}

		private void fcbLabelFormat_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if(isSelectionChanging)
				return;
			try
			{
				// Typed text is applied on leaving the combo; if the axis rejects it, cancelling
				// keeps focus there until the format is valid.
				axis.LabelFormat = fcbLabelFormat.Text;
			}
			catch(Exception ex)
			{
				errorProvider1.SetError(sender as Control, ex.Message);
				e.Cancel = true;
			}
		}

		private void checkBoxLabels_CheckedChanged(object sender, EventArgs e)
		{
			if(isSelectionChanging)
				return; 

			axis.LabelsGap = 1;
            axis.LabelsVisible = checkBoxLabels.Checked;

			// Visible labels need a visible major tick with a nonzero step, so a step of 0 becomes
			// 1.
			if(checkBoxLabels.Checked)
			{
				if(!axis.MajorTick.Visible)
					axis.MajorTick.Visible = true;

				if(axis.MajorTick.Step == 0)
					axis.MajorTick.Step = 1;
			}
		}	
	}
}
