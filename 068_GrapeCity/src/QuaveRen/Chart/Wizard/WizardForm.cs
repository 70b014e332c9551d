/*
 * Runs a six-step modal wizard that edits a chart on a private preview copy. Init copies the
 * caller's SharpGraph into the preview. It then adds a chart area, legend and series if any are
 * missing, and opens step 0. Previous, Next, the step title buttons and LeaveCurrentStep all go
 * through SwitchStep, which creates each step page by reflection on its first visit and gives it a
 * back-reference to this form. Finish copies the preview back onto the original control. Closing
 * without a Cancel result stores the auto-run checkbox in the current-user registry if its value
 * changed.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Drawing.Printing;
using System.Reflection;
using System.Windows.Forms;
using System.Text;
using QuaveRen = GrapeCity.QuaveRen;
using System.Resources;
using Microsoft.Win32;
using GrapeCity.QuaveRen.Chart.Designer;

namespace GrapeCity.QuaveRen.Chart.Wizard
{
	internal sealed class WizardForm : Form, ISGDesigner
	{
		/// <summary>
		/// Must equal the length of stepData, which the constructor fills with six entries;
		/// SwitchStep clamps to it and the loops index stepData by it.
		/// </summary>
		private const int NUM_STEPS = 6;
		private QuaveRen.VisualStudio.Internal.StepData[] stepData;
		/// <summary>
		/// Set to 0 in the constructor, matching the position of the chart type entry in stepData.
		/// </summary>
		private readonly int chartTypeStepNo;

		/// <summary>
		/// Name of the registry value under the settings key; it is written as 1 or 0.
		/// </summary>
		private const string CREGKEY_AUTORUNWIZARD = "AutoRunWizard";

		private System.Windows.Forms.Panel panelButtons;
		private System.Windows.Forms.Panel panelStepForm;
		private GrapeCity.QuaveRen.Chart.Designer.FlatButton buttonNext;
		private GrapeCity.QuaveRen.Chart.Designer.FlatButton buttonPrevStep;
		private GrapeCity.QuaveRen.Chart.Designer.FlatButton buttonFinish;
		private GrapeCity.QuaveRen.Chart.Designer.FlatButton buttonCancel;
		private System.Windows.Forms.Label labelStepDesc;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Button buttonValidate;
		private System.Windows.Forms.CheckBox checkBoxAutoRunWizard;
		private System.Windows.Forms.ToolTip toolTip;
		private System.Windows.Forms.Panel panelBackground;
		private GrapeCity.QuaveRen.VisualStudio.Internal.GradientPanel pnlStep;
		private System.Windows.Forms.Panel pnlStepTitle;
		private System.Windows.Forms.Panel panelSteps;
		private GrapeCity.QuaveRen.Chart.Designer.YaPanel panelStepPage;
		private GrapeCity.QuaveRen.Chart.Designer.WizardStepButton stepTitleLegends;
		private GrapeCity.QuaveRen.Chart.Designer.WizardStepButton stepTitleAxes;
		private GrapeCity.QuaveRen.Chart.Designer.WizardStepButton stepTitleTitles;
		private GrapeCity.QuaveRen.Chart.Designer.WizardStepButton stepTitleAppearance;
		private GrapeCity.QuaveRen.Chart.Designer.WizardStepButton stepTitleDefineSeries;
		private GrapeCity.QuaveRen.Chart.Designer.WizardStepButton stepTitleChartType;
		private System.Windows.Forms.PictureBox pbSidebar;
		private System.Windows.Forms.Panel panelPreviewHost;
		private GrapeCity.QuaveRen.VisualStudio.Internal.GradientPanel panelPreview;
		private System.Windows.Forms.Splitter splitter1;

		/// <summary>
		/// Working copy that the step pages edit; the original control changes only when Finish
		/// copies this back.
		/// </summary>
		private SharpGraph sharpGraphPreview;
		internal SharpGraph PreviewControl
		{
			get { return sharpGraphPreview; }
		}

		/// <summary>
		/// Value read from the registry at construction; Closing writes the registry only when the
		/// checkbox differs from it.
		/// </summary>
		private bool isAutoRunWizardInitialValue;

		private System.ComponentModel.Design.IDesignerHost designerHost = null;

		internal System.ComponentModel.Design.IDesignerHost DesignerHost
		{
			get
			{
				return designerHost;
			}
		}

		/// <summary>
		/// Returns Empty until the chart type page has been visited once, because the page is
		/// created lazily and Form stays null before then; it assumes that index holds a
		/// WizardChartTypePage.
		/// </summary>
		internal QuaveRen.VisualStudio.Internal.ChartTypeDescriptor CurrentChartTypeDesc
		{
			get
			{
				if (stepData[chartTypeStepNo].Form != null)
					return (stepData[chartTypeStepNo].Form as WizardChartTypePage).SelectedChartType;
				else
					return QuaveRen.VisualStudio.Internal.ChartTypeDescriptor.Empty;
			}
		}

		/// <summary>
		/// -1 means no step is shown yet, so the first SwitchStep skips deselection and the chart
		/// type check.
		/// </summary>
		private int currentStep = -1;
		/// <summary>
		/// Set by Init; SwitchStep reads its ParentHost, so Init must run before any navigation.
		/// </summary>
		private SharpGraph originalControl;


		/// <summary>
		/// Runs once, before any instance, so the strings type is injected before the constructor
		/// reads its properties.
		/// </summary>
		static WizardForm()
		{
			QuaveRen.VisualStudio.Internal.Globalization.InjectTo(typeof(QuaveRen.Chart.Globalization.strings));
		}

		public WizardForm()
		{
			InitializeComponent();

			//apply resourses
			checkBoxAutoRunWizard.Text = Globalization.strings.WizardForm_checkBoxAutoRunWizardText;
			toolTip.SetToolTip(checkBoxAutoRunWizard, Globalization.strings.WizardForm_checkBoxAutoRunWizardToolTip);

			buttonNext.Text = Globalization.strings.WizardForm_buttonNextText;		
			toolTip.SetToolTip(buttonNext, Globalization.strings.WizardForm_buttonNextToolTip);

			buttonPrevStep.Text = Globalization.strings.WizardForm_buttonPrevStepText;		
			toolTip.SetToolTip(buttonPrevStep, Globalization.strings.WizardForm_buttonPrevStepToolTip);

			buttonValidate.Text = Globalization.strings.WizardForm_buttonValidateText;
			buttonFinish.Text = Globalization.strings.WizardForm_buttonFinishText;
			buttonCancel.Text = Globalization.strings.WizardForm_buttonCancelText;

			labelStepDesc.Text = Globalization.strings.WizardForm_labelStepDescText;

			stepTitleLegends.Text = Globalization.strings.WizardForm_stepTitleLegendsText;		
			stepTitleAxes.Text = Globalization.strings.WizardForm_stepTitleAxesText;		
			stepTitleTitles.Text = Globalization.strings.WizardForm_stepTitleTitlesText;		
			stepTitleDefineSeries.Text = Globalization.strings.WizardForm_stepTitleDefineSeriesText;		
			stepTitleAppearance.Text = Globalization.strings.WizardForm_stepTitleAppearanceText;		
			stepTitleChartType.Text = Globalization.strings.WizardForm_stepTitleChartTypeText;

			//end resourses

			this.Text = Globalization.SR.GetString("Wizard_Title_ArChart");
			// Array order defines the step indices: 0 chart type, 1 appearance, 2 series, 3
			// titles, 4 axes, 5 legends. stepTitle_Click finds the index by matching the clicked
			// button against LabelControl.
			stepData = new QuaveRen.VisualStudio.Internal.StepData[] {
				new QuaveRen.VisualStudio.Internal.StepData( stepTitleChartType, typeof(WizardChartTypePage), true, Globalization.SR.GetString("WizardStep_Desc_ChartType")),
				new QuaveRen.VisualStudio.Internal.StepData( stepTitleAppearance, typeof(WizardAppearancePage), true, Globalization.SR.GetString("WizardStep_Desc_Appearance")),
				new QuaveRen.VisualStudio.Internal.StepData( stepTitleDefineSeries, typeof(WizardChartSeriesPage), true, Globalization.SR.GetString("WizardStep_Desc_DefineSeries")),
				new QuaveRen.VisualStudio.Internal.StepData( stepTitleTitles, typeof(WizardTitlesPage), true, Globalization.SR.GetString("WizardStep_Desc_Titles")),
				new QuaveRen.VisualStudio.Internal.StepData( stepTitleAxes, typeof(WizardAxesPage), true, Globalization.SR.GetString("WizardStep_Desc_Axes")),
				new QuaveRen.VisualStudio.Internal.StepData( stepTitleLegends, typeof(WizardLegendPage), true, Globalization.SR.GetString("WizardStep_Desc_Legends"))
			};

			stepTitleChartType.Title.Text = Globalization.SR.GetString("WizardStep_Name_ChartType");
			stepTitleAppearance.Title.Text = Globalization.SR.GetString("WizardStep_Name_Appearance");
			stepTitleDefineSeries.Title.Text = Globalization.SR.GetString("WizardStep_Name_DefineSeries");
			stepTitleTitles.Title.Text = Globalization.SR.GetString("WizardStep_Name_Titles");
			stepTitleAxes.Title.Text = Globalization.SR.GetString("WizardStep_Name_Axes");
			stepTitleLegends.Title.Text = Globalization.SR.GetString("WizardStep_Name_Legends");

			chartTypeStepNo = 0;

			// The preview is built in code rather than in InitializeComponent; Dock Fill makes the
			// given location and size only initial values.
			sharpGraphPreview = new SharpGraph();
			sharpGraphPreview.Location = new System.Drawing.Point(4, 4);
			sharpGraphPreview.Name = "sharpGraphPreview";
			sharpGraphPreview.RightToLeft = System.Windows.Forms.RightToLeft.No;
			sharpGraphPreview.Size = new System.Drawing.Size(292, 439);
			sharpGraphPreview.Dock = System.Windows.Forms.DockStyle.Fill;
			sharpGraphPreview.TabIndex = 0;
			sharpGraphPreview.SetDesignMode(true);
			panelPreview.Controls.Add(sharpGraphPreview);

			// With no settings key, or no value under it, the wizard counts as auto-start (true).
			checkBoxAutoRunWizard.Checked = isAutoRunWizardInitialValue = IsWizardAutoStart();
		}
		

		/// <summary>
		/// Order matters: the legend docks to ChartAreas[0] and the series binds to Legends[0], so
		/// the area must exist first. For an empty chart this adds one area, a right-aligned
		/// "defaultLegend", and a "Series 1" of type Column when the projection is Cartesian, or
		/// Bar otherwise. Parts that already exist are kept.
		/// </summary>
		private void validateControl(SharpGraph target)
		{
			if (target.ChartAreas.Count < 1)
			{
				// Create simplest chart area
				ChartArea chartArea1 = new ChartArea(true);
				int chartAreaId = target.ChartAreas.Add(chartArea1);
			}
			if (target.Legends.Count < 1)
			{
				// Create simplest legend
				Legend legend = new Legend();
				legend.Name = "defaultLegend";
				legend.Alignment = Alignment.Right;
				legend.DockArea = target.ChartAreas[0];
				target.Legends.Add(legend);
			}
			if (target.Series.Count < 1)
			{
				// Create simplest series
				target.ChartAreas[0].Axes[0].AxisType = AxisType.Categorical;
				Series series = new Series();
				series.Type = (target.ChartAreas[0].Projection.ProjectionType == ProjectionType.Cartesian) ? ChartType.Column : ChartType.Bar;
				series.Name = "Series 1";
				series.Legend = target.Legends[0];
				target.Series.Add(series);
			}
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
		/// Enter triggers buttonValidate, which only validates. The cancel button has
		/// CausesValidation false, so an invalid field cannot block cancelling.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WizardForm));
			this.panelButtons = new System.Windows.Forms.Panel();
			this.checkBoxAutoRunWizard = new System.Windows.Forms.CheckBox();
			this.buttonValidate = new System.Windows.Forms.Button();
			this.buttonNext = new GrapeCity.QuaveRen.Chart.Designer.FlatButton();
			this.buttonPrevStep = new GrapeCity.QuaveRen.Chart.Designer.FlatButton();
			this.buttonFinish = new GrapeCity.QuaveRen.Chart.Designer.FlatButton();
			this.buttonCancel = new GrapeCity.QuaveRen.Chart.Designer.FlatButton();
			this.labelStepDesc = new System.Windows.Forms.Label();
			this.panelStepForm = new System.Windows.Forms.Panel();
			this.panelBackground = new System.Windows.Forms.Panel();
			this.pnlStep = new GrapeCity.QuaveRen.VisualStudio.Internal.GradientPanel();
			this.splitter1 = new System.Windows.Forms.Splitter();
			this.panelPreviewHost = new System.Windows.Forms.Panel();
			this.panelPreview = new GrapeCity.QuaveRen.VisualStudio.Internal.GradientPanel();
			this.pnlStepTitle = new System.Windows.Forms.Panel();
			this.toolTip = new System.Windows.Forms.ToolTip(this.components);
			this.panelSteps = new System.Windows.Forms.Panel();
			this.panelStepPage = new GrapeCity.QuaveRen.Chart.Designer.YaPanel();
			this.stepTitleLegends = new GrapeCity.QuaveRen.Chart.Designer.WizardStepButton();
			this.stepTitleAxes = new GrapeCity.QuaveRen.Chart.Designer.WizardStepButton();
			this.stepTitleTitles = new GrapeCity.QuaveRen.Chart.Designer.WizardStepButton();
			this.stepTitleDefineSeries = new GrapeCity.QuaveRen.Chart.Designer.WizardStepButton();
			this.stepTitleAppearance = new GrapeCity.QuaveRen.Chart.Designer.WizardStepButton();
			this.stepTitleChartType = new GrapeCity.QuaveRen.Chart.Designer.WizardStepButton();
			this.pbSidebar = new System.Windows.Forms.PictureBox();
			this.panelButtons.SuspendLayout();
			this.panelBackground.SuspendLayout();
			this.pnlStep.SuspendLayout();
			this.panelPreviewHost.SuspendLayout();
			this.pnlStepTitle.SuspendLayout();
			this.panelSteps.SuspendLayout();
			this.panelStepPage.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pbSidebar)).BeginInit();
			this.SuspendLayout();
			// 
			// panelButtons
			// 
			this.panelButtons.BackColor = System.Drawing.Color.FromArgb( 172, 215, 182);
			this.panelButtons.Controls.Add( this.checkBoxAutoRunWizard);
			this.panelButtons.Controls.Add( this.buttonValidate);
			this.panelButtons.Controls.Add( this.buttonNext);
			this.panelButtons.Controls.Add( this.buttonPrevStep);
			this.panelButtons.Controls.Add( this.buttonFinish);
			this.panelButtons.Controls.Add( this.buttonCancel);
			resources.ApplyResources( this.panelButtons, "panelButtons");
			this.panelButtons.Name = "panelButtons";
			// 
			// checkBoxAutoRunWizard
			// 
			resources.ApplyResources( this.checkBoxAutoRunWizard, "checkBoxAutoRunWizard");
			this.checkBoxAutoRunWizard.Name = "checkBoxAutoRunWizard";
			this.toolTip.SetToolTip(this.checkBoxAutoRunWizard,  resources.GetString("checkBoxAutoRunWizard.ToolTip"));
			// 
			// buttonValidate
			// 
			resources.ApplyResources( this.buttonValidate, "buttonValidate");
			this.buttonValidate.Name = "buttonValidate";
			this.buttonValidate.TabStop = false;
			this.buttonValidate.Click += new System.EventHandler(this.buttonValidate_Click);
			// 
			// buttonNext
			// 
			resources.ApplyResources( this.buttonNext, "buttonNext");
			this.buttonNext.Name = "buttonNext";
			this.toolTip.SetToolTip(this.buttonNext,  resources.GetString("buttonNext.ToolTip"));
			this.buttonNext.Click += new System.EventHandler(this.buttonNext_Click);
			// 
			// buttonPrevStep
			// 
			resources.ApplyResources( this.buttonPrevStep, "buttonPrevStep");
			this.buttonPrevStep.Name = "buttonPrevStep";
			this.toolTip.SetToolTip(this.buttonPrevStep,  resources.GetString("buttonPrevStep.ToolTip"));
			this.buttonPrevStep.Click += new System.EventHandler(this.buttonPrevStep_Click);
			// 
			// buttonFinish
			// 
			resources.ApplyResources( this.buttonFinish, "buttonFinish");
			this.buttonFinish.Name = "buttonFinish";
			this.buttonFinish.Click += new System.EventHandler(this.buttonFinish_Click);
			// 
			// buttonCancel
			// 
			resources.ApplyResources( this.buttonCancel, "buttonCancel");
			this.buttonCancel.CausesValidation = false;
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
			// 
			// labelStepDesc
			// 
			resources.ApplyResources( this.labelStepDesc, "labelStepDesc");
			this.labelStepDesc.Name = "labelStepDesc";
			// 
			// panelStepForm
			// 
			this.panelStepForm.BackColor = System.Drawing.Color.FromArgb( 172, 215, 182);
			resources.ApplyResources( this.panelStepForm, "panelStepForm");
			this.panelStepForm.Name = "panelStepForm";
			// 
			// panelBackground
			// 
			this.panelBackground.BackColor = System.Drawing.Color.FromArgb( 172, 215, 182);
			this.panelBackground.Controls.Add( this.pnlStep);
			resources.ApplyResources( this.panelBackground, "panelBackground");
			this.panelBackground.Name = "panelBackground";
			// 
			// pnlStep
			// 
			this.pnlStep.BackColor = System.Drawing.Color.FromArgb( 212, 234, 217);
			this.pnlStep.BackColor2 = System.Drawing.Color.FromArgb( 212, 234, 217);
			this.pnlStep.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pnlStep.Controls.Add( this.splitter1);
			this.pnlStep.Controls.Add( this.panelPreviewHost);
			this.pnlStep.Controls.Add( this.panelStepForm);
			this.pnlStep.Controls.Add( this.pnlStepTitle);
			this.pnlStep.Curvature = 6;
			resources.ApplyResources( this.pnlStep, "pnlStep");
			this.pnlStep.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
			this.pnlStep.Name = "pnlStep";
			// 
			// splitter1
			// 
			resources.ApplyResources( this.splitter1, "splitter1");
			this.splitter1.Name = "splitter1";
			this.splitter1.TabStop = false;
			// 
			// panelPreviewHost
			// 
			this.panelPreviewHost.Controls.Add( this.panelPreview);
			resources.ApplyResources( this.panelPreviewHost, "panelPreviewHost");
			this.panelPreviewHost.Name = "panelPreviewHost";
			// 
			// panelPreview
			// 
			this.panelPreview.BackColor = System.Drawing.Color.White;
			this.panelPreview.BackColor2 = System.Drawing.Color.White;
			this.panelPreview.BorderColor = System.Drawing.Color.White;
			this.panelPreview.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panelPreview.Curvature = 6;
			resources.ApplyResources( this.panelPreview, "panelPreview");
			this.panelPreview.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
			this.panelPreview.Name = "panelPreview";
			// 
			// pnlStepTitle
			// 
			this.pnlStepTitle.Controls.Add( this.labelStepDesc);
			resources.ApplyResources( this.pnlStepTitle, "pnlStepTitle");
			this.pnlStepTitle.Name = "pnlStepTitle";
			// 
			// panelSteps
			// 
			this.panelSteps.BackColor = System.Drawing.SystemColors.Window;
			this.panelSteps.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panelSteps.Controls.Add( this.panelStepPage);
			this.panelSteps.Controls.Add( this.pbSidebar);
			resources.ApplyResources( this.panelSteps, "panelSteps");
			this.panelSteps.Name = "panelSteps";
			// 
			// panelStepPage
			// 
			resources.ApplyResources( this.panelStepPage, "panelStepPage");
			this.panelStepPage.BackColor = System.Drawing.Color.AliceBlue;
			this.panelStepPage.BorderColor = System.Drawing.Color.FromArgb( 0, 45, 150);
			this.panelStepPage.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panelStepPage.BorderWidth = 1;
			this.panelStepPage.Controls.Add( this.stepTitleLegends);
			this.panelStepPage.Controls.Add( this.stepTitleAxes);
			this.panelStepPage.Controls.Add( this.stepTitleTitles);
			this.panelStepPage.Controls.Add( this.stepTitleDefineSeries);
			this.panelStepPage.Controls.Add( this.stepTitleAppearance);
			this.panelStepPage.Controls.Add( this.stepTitleChartType);
			this.panelStepPage.EndColor = System.Drawing.Color.FromArgb( 125, 165, 224);
			this.panelStepPage.Expandable = false;
			this.panelStepPage.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
			this.panelStepPage.Name = "panelStepPage";
			this.panelStepPage.PanelState = GrapeCity.QuaveRen.Chart.Designer.PanelState.Expanded;
			this.panelStepPage.StartColor = System.Drawing.Color.FromArgb( 202, 225, 252);
			this.panelStepPage.TabStop = false;
			this.panelStepPage.TitleColor = System.Drawing.Color.White;
			this.panelStepPage.TitleFont = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.FontStyle.Bold);
			this.panelStepPage.TitleHeight = 23;
			// 
			// stepTitleLegends
			// 
			this.stepTitleLegends.BackColor = System.Drawing.Color.CornflowerBlue;
			this.stepTitleLegends.BackColor2 = System.Drawing.Color.White;
			this.stepTitleLegends.BorderColor = System.Drawing.Color.Black;
			this.stepTitleLegends.BordersSet = GrapeCity.QuaveRen.Chart.Designer.BordersSet.Top;
			this.stepTitleLegends.Cursor = System.Windows.Forms.Cursors.Hand;
			resources.ApplyResources( this.stepTitleLegends, "stepTitleLegends");
			this.stepTitleLegends.ForeColor = System.Drawing.Color.Black;
			this.stepTitleLegends.Image = ((System.Drawing.Image)(resources.GetObject("stepTitleLegends.Image")));
			this.stepTitleLegends.Name = "stepTitleLegends";
			this.stepTitleLegends.Click += new System.EventHandler(this.stepTitle_Click);
			// 
			// stepTitleAxes
			// 
			this.stepTitleAxes.BackColor = System.Drawing.Color.CornflowerBlue;
			this.stepTitleAxes.BackColor2 = System.Drawing.Color.White;
			this.stepTitleAxes.BorderColor = System.Drawing.Color.Black;
			this.stepTitleAxes.BordersSet = GrapeCity.QuaveRen.Chart.Designer.BordersSet.Top;
			this.stepTitleAxes.Cursor = System.Windows.Forms.Cursors.Hand;
			resources.ApplyResources( this.stepTitleAxes, "stepTitleAxes");
			this.stepTitleAxes.ForeColor = System.Drawing.Color.Black;
			this.stepTitleAxes.Image = ((System.Drawing.Image)(resources.GetObject("stepTitleAxes.Image")));
			this.stepTitleAxes.Name = "stepTitleAxes";
			this.stepTitleAxes.Click += new System.EventHandler(this.stepTitle_Click);
			// 
			// stepTitleTitles
			// 
			this.stepTitleTitles.BackColor = System.Drawing.Color.CornflowerBlue;
			this.stepTitleTitles.BackColor2 = System.Drawing.Color.White;
			this.stepTitleTitles.BorderColor = System.Drawing.Color.Black;
			this.stepTitleTitles.BordersSet = GrapeCity.QuaveRen.Chart.Designer.BordersSet.Top;
			this.stepTitleTitles.Cursor = System.Windows.Forms.Cursors.Hand;
			resources.ApplyResources( this.stepTitleTitles, "stepTitleTitles");
			this.stepTitleTitles.ForeColor = System.Drawing.Color.Black;
			this.stepTitleTitles.Image = ((System.Drawing.Image)(resources.GetObject("stepTitleTitles.Image")));
			this.stepTitleTitles.Name = "stepTitleTitles";
			this.stepTitleTitles.Click += new System.EventHandler(this.stepTitle_Click);
			// 
			// stepTitleDefineSeries
			// 
			this.stepTitleDefineSeries.BackColor = System.Drawing.Color.DarkBlue;
			this.stepTitleDefineSeries.BackColor2 = System.Drawing.Color.White;
			this.stepTitleDefineSeries.BorderColor = System.Drawing.Color.Black;
			this.stepTitleDefineSeries.BordersSet = GrapeCity.QuaveRen.Chart.Designer.BordersSet.Top;
			this.stepTitleDefineSeries.Cursor = System.Windows.Forms.Cursors.Hand;
			resources.ApplyResources( this.stepTitleDefineSeries, "stepTitleDefineSeries");
			this.stepTitleDefineSeries.ForeColor = System.Drawing.Color.Black;
			this.stepTitleDefineSeries.Image = ((System.Drawing.Image)(resources.GetObject("stepTitleDefineSeries.Image")));
			this.stepTitleDefineSeries.Name = "stepTitleDefineSeries";
			this.stepTitleDefineSeries.Click += new System.EventHandler(this.stepTitle_Click);
			// 
			// stepTitleAppearance
			// 
			this.stepTitleAppearance.BackColor = System.Drawing.Color.DarkBlue;
			this.stepTitleAppearance.BackColor2 = System.Drawing.Color.White;
			this.stepTitleAppearance.BorderColor = System.Drawing.Color.Black;
			this.stepTitleAppearance.BordersSet = GrapeCity.QuaveRen.Chart.Designer.BordersSet.Top;
			this.stepTitleAppearance.Cursor = System.Windows.Forms.Cursors.Hand;
			resources.ApplyResources( this.stepTitleAppearance, "stepTitleAppearance");
			this.stepTitleAppearance.ForeColor = System.Drawing.Color.Black;
			this.stepTitleAppearance.Image = ((System.Drawing.Image)(resources.GetObject("stepTitleAppearance.Image")));
			this.stepTitleAppearance.Name = "stepTitleAppearance";
			this.stepTitleAppearance.Click += new System.EventHandler(this.stepTitle_Click);
			// 
			// stepTitleChartType
			// 
			this.stepTitleChartType.BackColor = System.Drawing.Color.DarkBlue;
			this.stepTitleChartType.BackColor2 = System.Drawing.Color.White;
			this.stepTitleChartType.BorderColor = System.Drawing.Color.Black;
			this.stepTitleChartType.BordersSet = GrapeCity.QuaveRen.Chart.Designer.BordersSet.None;
			this.stepTitleChartType.Cursor = System.Windows.Forms.Cursors.Hand;
			resources.ApplyResources( this.stepTitleChartType, "stepTitleChartType");
			this.stepTitleChartType.ForeColor = System.Drawing.Color.Black;
			this.stepTitleChartType.Image = ((System.Drawing.Image)(resources.GetObject("stepTitleChartType.Image")));
			this.stepTitleChartType.Name = "stepTitleChartType";
			this.stepTitleChartType.Click += new System.EventHandler(this.stepTitle_Click);
			// 
			// pbSidebar
			// 
			this.pbSidebar.BackColor = System.Drawing.Color.FromArgb( 96, 137, 97);
			resources.ApplyResources( this.pbSidebar, "pbSidebar");
			this.pbSidebar.Name = "pbSidebar";
			this.pbSidebar.TabStop = false;
			// 
			// WizardForm
			// 
			this.AcceptButton = this.buttonValidate;
			resources.ApplyResources( this, "$this");
			this.BackColor = System.Drawing.Color.AliceBlue;
			this.CancelButton = this.buttonCancel;
			this.Controls.Add( this.panelBackground);
			this.Controls.Add( this.panelButtons);
			this.Controls.Add( this.panelSteps);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "WizardForm";
			this.ShowInTaskbar = false;
			this.Closing += new System.ComponentModel.CancelEventHandler(this.WizardForm_Closing);
			this.panelButtons.ResumeLayout(false);
			this.panelButtons.PerformLayout();
			this.panelBackground.ResumeLayout(false);
			this.pnlStep.ResumeLayout(false);
			this.panelPreviewHost.ResumeLayout(false);
			this.pnlStepTitle.ResumeLayout(false);
			this.panelSteps.ResumeLayout(false);
			this.panelStepPage.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.pbSidebar)).EndInit();
			this.ResumeLayout(false);

		}

		#region Steps

		/// <summary>
		/// Out-of-range requests are clamped: Previous on step 0 asks for -1, which becomes 0,
		/// equals currentStep, and returns without doing anything. A failed Validate of the focused
		/// control also stops navigation.
		/// </summary>
		private void SwitchStep(int stepNo)
		{
			SharpGraph previewControl = this.PreviewControl;

			// Refreshed on every call so the preview always reports the same host as the original
			// control.
			previewControl.ParentHost = originalControl.ParentHost;

			if (stepNo < 0)
				stepNo = 0;
			if (stepNo > NUM_STEPS - 1)
				stepNo = NUM_STEPS - 1;
			if (currentStep == stepNo)
				return;

			// Validation
			if (!Validate()) return;
			// Validate: ChartAreaName / Legend
			if (currentStep >= 0 && stepData[currentStep].Form is WizardChartTypePage)
			{
				// Leaving the chart type page is refused only when no chart type is selected and
				// the preview has no series.
				if (CurrentChartTypeDesc.IsEmpty() && PreviewControl.Series.Count == 0)
				{
					MessageBox.Show(this, Globalization.SR.GetString("Message_SelectChartType"), this.Text);
					return;
				}
			}

			if (currentStep >= 0)
				stepData[currentStep].LabelControl.IsSelected = false;
			currentStep = stepNo;
			stepData[currentStep].LabelControl.IsSelected = true;

			// A page is created once with its parameterless constructor and kept in stepData, so
			// its state survives later visits.
			if (stepData[currentStep].IsCreated == false && stepData[currentStep].FormType != null)
			{
				ConstructorInfo ctorTemplatePage = stepData[currentStep].FormType.GetConstructor(new Type[] { });
				stepData[currentStep].Form = ctorTemplatePage.Invoke(null) as Control;
				stepData[currentStep].Form.BackColor = panelStepForm.BackColor;
				QuaveRen.VisualStudio.Internal.IStepPage casted = stepData[currentStep].Form as QuaveRen.VisualStudio.Internal.IStepPage;
				if (casted != null)
				{
					casted.WizardForm = this;
				}
			}

			labelStepDesc.Text = stepData[currentStep].Description;
			QuaveRen.VisualStudio.Internal.CommonUtils.AttachControl(panelStepForm, stepData[currentStep].Form);
			// Steps with a preview share the width with the preview panel; the others fill the
			// whole area.
			panelStepForm.Dock = stepData[currentStep].IsPreviewAvailable ? DockStyle.Left : DockStyle.Fill;

			panelPreview.Visible = stepData[currentStep].IsPreviewAvailable;

			buttonNext.Enabled = (currentStep < NUM_STEPS - 1);
			buttonPrevStep.Enabled = (currentStep > 0);
		}

		/// <summary>
		/// Lets a page move the wizard forward; on the last step it does nothing.
		/// </summary>
		internal void LeaveCurrentStep()
		{
			if (currentStep < NUM_STEPS - 1)
				SwitchStep(currentStep + 1);
		}

		#endregion
		#region Controll Event Handlers

		private void buttonPrevStep_Click(object sender, EventArgs e)
		{
			SwitchStep(currentStep - 1);
		}

		private void buttonNext_Click(object sender, EventArgs e)
		{
			SwitchStep(currentStep + 1);
		}

		private void stepTitle_Click(object sender, EventArgs e)
		{
			for (int i = 0; i < NUM_STEPS; ++i)
				if (stepData[i].LabelControl == sender)
				{
					SwitchStep(i);
					return;
				}
		}

		/// <summary>
		/// A failed validation keeps the form open; otherwise the preview overwrites the original
		/// control and the dialog returns OK.
		/// </summary>
		private void buttonFinish_Click(object sender, EventArgs e)
		{
			if (!Validate())
				return;
			QuaveRen.VisualStudio.Internal.CommonUtils.CopyControl(sharpGraphPreview, originalControl);
			DialogResult = DialogResult.OK;
			this.Close();
		}

		private void buttonCancel_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
			this.Close();
		}

		private void buttonValidate_Click(object sender, EventArgs e)
		{
			Validate();
		}
		#endregion

		#region Settings

		/// <summary>
		/// A Cancel result skips saving. Registry errors are swallowed so closing cannot fail.
		/// </summary>
		private void WizardForm_Closing(object sender, CancelEventArgs args)
		{
			if (DialogResult == DialogResult.Cancel)
				return;

			try
			{
				if (checkBoxAutoRunWizard.Checked != isAutoRunWizardInitialValue)
				{
					using (RegistryKey skey = GetSettingsRegistryKey(true))
					{
						skey.SetValue(CREGKEY_AUTORUNWIZARD, checkBoxAutoRunWizard.Checked ? 1 : 0);
					}
				}
			}
			catch (System.Exception)	//one should not be here
			{

			}
		}

		/// <summary>
		/// Opens the settings subkey under the current user. When it is missing, it returns null
		/// for reads and creates it for writes. Callers dispose the key.
		/// </summary>
		private static RegistryKey GetSettingsRegistryKey(bool forWrite)
		{
			RegistryKey rk = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\GrapeCity\\QuaveRen\\v14\\Windows", forWrite);
			if (rk == null)
			{
				if (forWrite == false)
					return null;
				return Microsoft.Win32.Registry.CurrentUser.CreateSubKey("SOFTWARE\\GrapeCity\\QuaveRen\\v14\\Windows");
			}
			return rk;
		}

		#endregion

		/// <summary>
		/// Must be called before the form is shown. An explicit designerHost takes priority, and
		/// otherwise the first extra parameter is used if it is an IDesignerHost. Because
		/// currentStep is still -1, SwitchStep(0) skips the chart type check.
		/// </summary>
		public void Init(SharpGraph control,System.ComponentModel.Design.IDesignerHost designerHost, params object[] extraParameters)
		{
			//Init control
			originalControl = control ;
			if (designerHost != null)
			{
				this.designerHost = designerHost;
			}
			else
				if (extraParameters.Length > 0)
				{
					this.designerHost = extraParameters[0] as System.ComponentModel.Design.IDesignerHost;
				}
			QuaveRen.VisualStudio.Internal.CommonUtils.CopyControl(originalControl, sharpGraphPreview);
			validateControl(sharpGraphPreview);
			SwitchStep(0);
		}

		/// <summary>
		/// Always returns null, and the setter ignores its value.
		/// </summary>
		public QuaveRen.Chart.Item ActiveItem
		{
			get
			{
				return null;
			}
			set
			{
			}
		}

		/// <summary>
		/// Copies the original's DataSource onto the preview only when it differs. It then notifies
		/// each page already created except the one that raised the change, while pages not yet
		/// visited have a null Form and are skipped.
		/// </summary>
		internal void OnDataSourceChanged(object sourceControl)
		{
			if (PreviewControl.DataSource != originalControl.DataSource)
			{
				PreviewControl.DataSource = originalControl.DataSource;
				for (int index = 0; index < NUM_STEPS; ++index)
				{
					QuaveRen.VisualStudio.Internal.IStepPage p;
					if ((p = stepData[index].Form as QuaveRen.VisualStudio.Internal.IStepPage) != null)
					{
						if (p != sourceControl)
							p.OnDatasourceChanged();
					}
				}
			}
		}

		/// <summary>
		/// Stays true if the key is missing or any read error is caught. A stored 0 turns
		/// auto-start off, and any other integer keeps it on.
		/// </summary>
		private bool IsWizardAutoStart()
		{
			bool retVal = true;
			try
			{
				using (RegistryKey skey = GetSettingsRegistryKey(false))
				{
					if (skey != null)
					{
						retVal = (int)skey.GetValue(CREGKEY_AUTORUNWIZARD, 1) != 0;
					}
				}
			}
			catch (System.Exception)	//one should not be here
			{
			}
			return retVal;
		}

		/// <summary>
		/// Always null for this form.
		/// </summary>
		internal GrapeCity.QuaveRen.Chart.Designer.CollectionEditor SeriesCollectionEditor { get { return null; } }
	}
}
