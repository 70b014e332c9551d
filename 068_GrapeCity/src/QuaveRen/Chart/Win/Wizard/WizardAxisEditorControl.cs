/*
 * Edits one chart axis for the wizard. Checkbox, text box and format combo changes are written
 * straight to the bound axis, so the preview chart updates as the user works. SetData stores the
 * axis and the wizard form, then displayData loads the axis state into the controls. A guard flag
 * stops most handlers from writing back while that load runs. The tickmark, gridline and labels
 * handlers also adjust related tick, gridline and wall settings so the chart stays consistent with
 * what the boxes show.
 */
using System;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Chart.Win.Designer.Controls;
using GrapeCity.QuaveRen.Chart.Win.Designer.Toolbars;
using GrapeCity.QuaveRen.Chart.Win.Globalization;
using GrapeCity.QuaveRen.Chart.Win.Support;

namespace GrapeCity.QuaveRen.Chart.Win.Wizard
{
	using System.ComponentModel;
	using Graphics;

	internal class WizardAxisEditorControl : UserControl
	{
		public WizardAxisEditorControl()
		{
			InitializeComponent();

			LocalizeComponent();

			fcbLabelFormat.Items.Clear();
			// The list starts with an empty entry, followed by two formats read from resources.
			fcbLabelFormat.Items.AddRange(new[] { string.Empty, ResourceLookup.LookupValue(18582), ResourceLookup.LookupValue(18586) });
		}

		private void LocalizeComponent()
		{
			panelTitle.Text = strings.bbor;
			checkBoxLabels.Text = strings.bbon;
			checkBoxVisible.Text = strings.bbop;
			checkBoxTickmarks.Text = strings.bboo;
			checkBoxGridlines.Text = strings.bbom;
			checkBoxAxisInside.Text = strings.bbol;
			labelFormat.Text = strings.bbon;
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

		private System.Windows.Forms.CheckBox checkBoxVisible;
		private System.Windows.Forms.Label labelFormat;
		private FlatTextBox textBoxTitle;
		private System.Windows.Forms.CheckBox checkBoxTickmarks;
		private System.Windows.Forms.CheckBox checkBoxGridlines;
		private System.Windows.Forms.CheckBox checkBoxAxisInside;
		private YaPanel panelTitle;
		private ToolBarFont toolBarFontTitle;
		private System.Windows.Forms.ErrorProvider errorProvider1;
		private FlatComboBox fcbLabelFormat;
		private System.Windows.Forms.CheckBox checkBoxLabels;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		#region Code to support Designer

		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
        {
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WizardAxisEditorControl));
			this.textBoxTitle = new FlatTextBox();
			this.checkBoxVisible = new System.Windows.Forms.CheckBox();
			this.checkBoxTickmarks = new System.Windows.Forms.CheckBox();
			this.checkBoxGridlines = new System.Windows.Forms.CheckBox();
			this.checkBoxAxisInside = new System.Windows.Forms.CheckBox();
			this.labelFormat = new System.Windows.Forms.Label();
			this.panelTitle = new YaPanel();
			this.toolBarFontTitle = new ToolBarFont();
			this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
			this.fcbLabelFormat = new FlatComboBox();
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
			this.panelTitle.PanelState = GrapeCity.QuaveRen.Chart.Win.Designer.Controls.PanelState.Normal;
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

		private AxisBase axis;
		private WizardForm wizardForm;
		/// <summary>
		/// This flag is true while displayData fills the controls. The visible and title handlers
		/// do not check it, so loading writes those two values back to the axis unchanged.
		/// </summary>
		private bool isSelectionChanging;

		/// <summary>
		/// This must be called before the user edits anything, because every handler dereferences
		/// axis and the gridline code uses wizardForm.
		/// </summary>
		public void SetData(AxisBase axis, WizardForm wizardForm)
		{
			this.axis = axis;
			this.wizardForm = wizardForm;
			displayData();
		}

		private void displayData()
		{
			isSelectionChanging = true;

			// Loading also switches smart labels on, so each call changes the axis.
			axis.SmartLabels = true;
			toolBarFontTitle.InitFrom(axis.TitleFont);
			checkBoxVisible.Checked = axis.Visible;
			fcbLabelFormat.Text = axis.LabelFormat;
			textBoxTitle.Text = axis.Title;
			checkBoxLabels.Checked = axis.LabelsVisible;
			// A tick with zero length reads as unchecked even when Visible is true, which matches
			// how the tickmark handler hides ticks.
			checkBoxTickmarks.Checked = axis.MajorTick.Visible && axis.MajorTick.Length != 0;
			// The box is checked when either the major or the minor gridline has a positive weight
			// and a style other than None.
			checkBoxGridlines.Checked =
				axis.MajorTick.GridLine.Weight > 0 &&
				axis.MajorTick.GridLine.Style != LineStyle.None ||
				axis.MinorTick.GridLine.Weight > 0 &&
				axis.MinorTick.GridLine.Style != LineStyle.None;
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
			if(isSelectionChanging) return;

			// Hiding sets the length to 0 rather than clearing Visible.
			bool show = (sender as CheckBox).Checked;
			Tick tick = axis.MajorTick;
			if(show)
			{
				tick.Visible = true;
			}
			else
			{
				tick.Length = 0;
			}

			if(!show)
			{
				// The guard is off here, so this raises the gridlines handler, which clears both
				// the major and the minor gridlines.
				checkBoxGridlines.Checked = false;
			}
			checkBoxGridlines.Enabled = show;
			displayGridlines(tick, show && checkBoxGridlines.Checked);

			// tick is always MajorTick here, so the style is always Solid; the length is restored
			// to 5.
			if(show)
			{
				tick.Length = 5;
				tick.Line.Style = (tick == axis.MajorTick) ?
					LineStyle.Solid : LineStyle.Dot;
				tick.Line.Color = System.Drawing.Color.Black;
				tick.Line.Weight = 1;
			}
			else
			{
				axis.MinorTick.Visible = false;
			}
		}

		private void checkBoxGridlines_CheckedChanged(object sender, System.EventArgs e)
		{
			if(isSelectionChanging) return;

			bool show = (sender as CheckBox).Checked;
			// The major gridline is drawn only when both boxes are checked.
			displayGridlines(axis.MajorTick, show && checkBoxTickmarks.Checked);
			if(!show)
			{
				displayGridlines(axis.MinorTick, false);
			}
		}

		private void displayGridlines(Tick tick, bool display)
		{
			// Showing a gridline also makes the XY wall of the preview's first chart area visible.
			// Hiding sets a None style, a weight of 0 and a transparent color, which the check in
			// displayData reads as unchecked.
			if(display)
			{
				//a line from axis to chartarea opposite border
				PlaneItem plane = wizardForm.PreviewControl.ChartAreas[0].WallXY;
				plane.Visible = true;
				tick.GridLine.Style = LineStyle.Dash;
				tick.GridLine.Weight = 1;
				tick.GridLine.Color = System.Drawing.Color.Black;
			}
			else
			{
				tick.GridLine.Style = LineStyle.None;
				tick.GridLine.Weight = 0;
				tick.GridLine.Color = System.Drawing.Color.Transparent;
			}
		}

		private void checkBoxAxisInside_CheckedChanged(object sender, System.EventArgs e)
		{
			if(isSelectionChanging) return;
			axis.LabelsInside = checkBoxAxisInside.Checked;
		}

		/// <summary>
		/// Applies the selected label format to the axis
		/// </summary>
		void fcbLabelFormat_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if(isSelectionChanging) return;

			// Any exception from reading the selection or setting the format is shown beside the
			// combo instead of propagating.
			try
			{
				axis.LabelFormat =  fcbLabelFormat.SelectedItem.ToString();
			}
			catch(Exception ex) 
			{
				errorProvider1.SetError(sender as Control, ex.Message);
			}
		}

		private void fcbLabelFormat_Validated(object sender, System.EventArgs e)
		{
			// Validated only runs after Validating succeeds, so this clears an earlier error.
			errorProvider1.SetError(sender as Control, string.Empty);
		}

		/// <summary>
		/// Applies the entered label format to the axis
		/// </summary>
		void fcbLabelFormat_Validating(object sender, CancelEventArgs e)
		{
			if(isSelectionChanging) return;

			try
			{
				axis.LabelFormat = fcbLabelFormat.Text;
			}
			catch(Exception ex)
			{
				errorProvider1.SetError(sender as Control, ex.Message);
			    // Cancelling keeps focus in the combo until the entered format is accepted.
			    e.Cancel = true;
			}
		}

		private void checkBoxLabels_CheckedChanged(object sender, System.EventArgs e)
		{
			if(isSelectionChanging) return;

			// The gap is forced to 1 whether labels are being turned on or off.
			axis.LabelsGap = 1;
			axis.LabelsVisible = checkBoxLabels.Checked;
			if(checkBoxLabels.Checked)
			{
				// When labels are turned on, major ticks are made visible and a step of 0 becomes
				// 1, so the labels have positions to use.
				if(!axis.MajorTick.Visible)
				{
					axis.MajorTick.Visible = true;
				}
				if(axis.MajorTick.Step == 0)
				{
					axis.MajorTick.Step = 1;
				}
			}
		}
	}
}
