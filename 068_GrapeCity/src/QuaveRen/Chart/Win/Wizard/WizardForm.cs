/*
 * Edits a separate preview chart through six step pages and copies the result onto the original
 * chart only when Finish succeeds. Init must run first: it stores the original chart and designer
 * host, copies the original's settings into the preview, adds a missing area, legend or series,
 * and opens step 0. Navigation buttons, sidebar step buttons and the pages themselves all go
 * through SwitchStep, which validates, creates each page on first visit, and keeps the page,
 * caption, preview visibility and button states in step. Closing without Cancel stores the
 * auto-run checkbox in the current user's registry if its value changed.
 */
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.ComponentModel.Design;
using GrapeCity.QuaveRen.Chart.Win.Designer;
using GrapeCity.QuaveRen.Chart.Win.Designer.Controls;
using GrapeCity.QuaveRen.Chart.Win.Globalization;
using GrapeCity.QuaveRen.Chart.Win.Support;

namespace GrapeCity.QuaveRen.Chart.Win.Wizard
{
	internal sealed class WizardForm : Form, ISGDesigner
	{
		/// <summary>
		/// Must equal the number of entries in stepData, since SwitchStep clamps and enables
		/// buttons against it and stepTitle_Click scans that many entries.
		/// </summary>
		const int NUM_STEPS = 6;
		/// <summary>
		/// IsWizardAutoStart reads the same value name as a literal, so both must name the same
		/// value.
		/// </summary>
		const string CREGKEY_AUTORUNWIZARD = "AutoRunWizard";

		static WizardForm()
		{
			// Runs once, before the first WizardForm is built, so the strings lookups in the
			// constructor already use the assigned resource manager.
			SatelliteResourceManager.AssignResourceManager(typeof(strings));
		}

		/// <summary>
		/// Index in this array is the step number; each entry's page control stays null until
		/// SwitchStep first shows that step, then is reused.
		/// </summary>
		private WizardStepInfo[] stepData;
		private readonly int chartTypeStepNo;

		private SharpGraph sharpGraphPreview;
		/// <summary>
		/// Registry value as read at construction; the Closing handler writes only when the
		/// checkbox no longer matches it.
		/// </summary>
		private bool isAutoRunWizardInitialValue;
		/// <summary>
		/// Chart given to Init; SwitchStep reads its ParentHost and Finish copies the preview's
		/// settings onto it.
		/// </summary>
		private SharpGraph originalControl;

		internal SharpGraph PreviewControl
		{
			get { return sharpGraphPreview; }
		}

		internal IDesignerHost DesignerHost
		{
			get { return designerHost; }
		}

		/// <summary>
		/// Falls back to ChartTypeInfo.Default while the chart type page has not been created yet.
		/// </summary>
		internal ChartTypeInfo CurrentChartTypeDesc
		{
			get
			{
				if (stepData[chartTypeStepNo].Control != null)
					return (stepData[chartTypeStepNo].Control as WizardChartTypePage).SelectedChartType;
				return ChartTypeInfo.Default;
			}
		}
        
		public WizardForm()
		{
			InitializeComponent();
			checkBoxAutoRunWizard.Text = strings.WizardAutoRunWizard;
			this.toolTip.SetToolTip(checkBoxAutoRunWizard, strings.WizardAutoRunWizard_ToolTip);

			buttonNext.Text = strings.WizardNextButton;
			this.toolTip.SetToolTip(buttonNext, strings.WizardNextButton_ToolTip);

			buttonPrevStep.Text = strings.WizardPrevStepButton;
			this.toolTip.SetToolTip(buttonPrevStep, strings.WizardPrevStepButton_ToolTip);

			buttonValidate.Text = strings.WizardValidateButton;
			buttonFinish.Text = strings.WizardFinishButton;
			buttonCancel.Text = strings.WizardCancelButton;
			labelStepDesc.Text = strings.WizardStepDescription;

			stepTitleLegends.Text = strings.WizardStepTitleLegends;
			stepTitleAxes.Text = strings.WizardStepTitleAxes;
			stepTitleTitles.Text = strings.WizardStepTitleTitles;
			stepTitleDefineSeries.Text = strings.WizardStepTitleDefineSeries;
			stepTitleAppearance.Text = strings.WizardStepTitleAppearance;
			stepTitleChartType.Text = strings.WizardStepTitleChartType;

			this.Text = String.Format (strings.WizardFormText);

			// Array order fixes the step order; every entry is marked optional (true), which makes
			// SwitchStep dock the page left and show the preview beside it.
			stepData = new WizardStepInfo[NUM_STEPS]
				{
                    new WizardStepInfo (stepTitleChartType, typeof (WizardChartTypePage), true, strings.WizardStepDescription0),
                    new WizardStepInfo (stepTitleAppearance, typeof (WizardAppearancePage), true, strings.WizardStepDescription2),
                    new WizardStepInfo (stepTitleDefineSeries, typeof (WizardChartSeriesPage), true, strings.WizardStepDescription1),
                    new WizardStepInfo (stepTitleTitles, typeof (WizardTitlesPage), true, strings.WizardStepDescription3),
                    new WizardStepInfo (stepTitleAxes, typeof (WizardAxesPage), true, strings.WizardStepDescription4),
                    new WizardStepInfo (stepTitleLegends, typeof (WizardLegendPage), true, strings.WizardStepDescription5)
				};

			stepTitleChartType.Title.Text = strings.WizardStepCaptionChartType;
			stepTitleAppearance.Title.Text = strings.WizardStepCaptionAppearance;
			stepTitleDefineSeries.Title.Text = strings.WizardStepCaptionDefineSeries;
			stepTitleTitles.Title.Text = strings.WizardStepCaptionTitles;
			stepTitleAxes.Title.Text = strings.WizardStepCaptionAxes;
			stepTitleLegends.Title.Text = strings.WizardStepCaptionLegends;
			// Must match the position of the WizardChartTypePage entry above, here the first.
			this.chartTypeStepNo = 0;

			// The wizard works on this separate chart, so changes reach the original only through
			// CopyGraphSettings in Finish.
			sharpGraphPreview = new SharpGraph(null);
			sharpGraphPreview.Location = new System.Drawing.Point(4, 4);
			sharpGraphPreview.Name = "previewControl";
			sharpGraphPreview.RightToLeft = System.Windows.Forms.RightToLeft.No;
			sharpGraphPreview.Size = new System.Drawing.Size(292, 439);
			sharpGraphPreview.Dock = DockStyle.Fill;
			sharpGraphPreview.TabIndex = 0;

			sharpGraphPreview.SetDesignMode(true);
			this.panelPreview.Controls.Add(sharpGraphPreview);

			//initialize
            checkBoxAutoRunWizard.Checked = isAutoRunWizardInitialValue = this.IsWizardAutoStart();
		}

		/// <summary>
		/// -1 means no step is shown yet, so the first SwitchStep has no page to leave and skips
		/// the chart type check.
		/// </summary>
		private int currentStep = -1;

		/// <summary>
		/// Makes sure the preview has at least one area, one legend and one series, so the pages
		/// and preview always have something to act on; Init calls it after copying the original
		/// chart.
		/// </summary>
		void validateControl(SharpGraph target)
		{
			int areaCount = target.ChartAreas.Count;
			// Runs 1 - areaCount times: with 0 areas it adds one, with 1 or more it adds none, so
			// area 0 always exists for the legend and series below.
			for (int i = 0; i < 1 - areaCount; i++)
			{
				ChartArea area = new ChartArea(true);
				int index = target.ChartAreas.Add(area);
			}

			if (target.Legends.Count < 1)
			{
				Legend legend = new Legend ();
				legend.Name = "Default";
				legend.Alignment = Alignment.Right;
				legend.DockArea = target.ChartAreas[0];
				target.Legends.Add (legend);
			}

			if (target.Series.Count < 1)
			{
				target.ChartAreas[0].Axes[0].AxisType = AxisType.Categorical;
				Series series = new Series();
				// The default series follows the first area's projection: a flat area gets flat
				// bars, a 3D projection 3D bars.
				series.Type = target.ChartAreas[0].Projection.ProjectionType == GrapeCity.QuaveRen.Chart.Graphics.ProjectionType.Identical ? ChartType.Bar2D : ChartType.Bar3D;
				series.Name = "Series 1";
				series.Legend = target.Legends[0];
				target.Series.Add (series);
			}
		}

		#region Designer-generated

		private System.Windows.Forms.Panel panelButtons;
		private System.Windows.Forms.Panel panelStepForm;
		private GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatButton buttonNext;
		private GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatButton buttonPrevStep;
		private GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatButton buttonFinish;
		private GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatButton buttonCancel;
		private System.Windows.Forms.Label labelStepDesc;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Button buttonValidate;
		private System.Windows.Forms.CheckBox checkBoxAutoRunWizard;
		private System.Windows.Forms.ToolTip toolTip;
		private System.Windows.Forms.Panel panelBackground;
		private GrapeCity.QuaveRen.Chart.Win.Support.BorderedPanel pnlStep;
		private System.Windows.Forms.Panel pnlStepTitle;
		private System.Windows.Forms.Panel panelSteps;
		private GrapeCity.QuaveRen.Chart.Win.Designer.Controls.YaPanel panelStepPage;
		private GrapeCity.QuaveRen.Chart.Win.Designer.Controls.WizardStepButton stepTitleLegends;
		private GrapeCity.QuaveRen.Chart.Win.Designer.Controls.WizardStepButton stepTitleAxes;
		private GrapeCity.QuaveRen.Chart.Win.Designer.Controls.WizardStepButton stepTitleTitles;
		private GrapeCity.QuaveRen.Chart.Win.Designer.Controls.WizardStepButton stepTitleAppearance;
		private GrapeCity.QuaveRen.Chart.Win.Designer.Controls.WizardStepButton stepTitleDefineSeries;
		private GrapeCity.QuaveRen.Chart.Win.Designer.Controls.WizardStepButton stepTitleChartType;
		private System.Windows.Forms.PictureBox pbSidebar;
		private System.Windows.Forms.Panel panelPreviewHost;
		private GrapeCity.QuaveRen.Chart.Win.Support.BorderedPanel panelPreview;
		private System.Windows.Forms.Splitter splitter1;

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose (disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// AcceptButton is the Validate button, so pressing Enter validates the focused control and
		/// does not change step; the texts set here are then replaced by the constructor with
		/// localized strings.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WizardForm));
			this.panelButtons = new System.Windows.Forms.Panel();
			this.checkBoxAutoRunWizard = new System.Windows.Forms.CheckBox();
			this.buttonValidate = new System.Windows.Forms.Button();
			this.buttonNext = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatButton();
			this.buttonPrevStep = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatButton();
			this.buttonFinish = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatButton();
			this.buttonCancel = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatButton();
			this.labelStepDesc = new System.Windows.Forms.Label();
			this.panelStepForm = new System.Windows.Forms.Panel();
			this.panelBackground = new System.Windows.Forms.Panel();
			this.pnlStep = new GrapeCity.QuaveRen.Chart.Win.Support.BorderedPanel();
			this.splitter1 = new System.Windows.Forms.Splitter();
			this.panelPreviewHost = new System.Windows.Forms.Panel();
			this.panelPreview = new GrapeCity.QuaveRen.Chart.Win.Support.BorderedPanel();
			this.pnlStepTitle = new System.Windows.Forms.Panel();
			this.toolTip = new System.Windows.Forms.ToolTip(this.components);
			this.panelSteps = new System.Windows.Forms.Panel();
			this.panelStepPage = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.YaPanel();
			this.stepTitleLegends = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.WizardStepButton();
			this.stepTitleAxes = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.WizardStepButton();
			this.stepTitleTitles = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.WizardStepButton();
			this.stepTitleDefineSeries = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.WizardStepButton();
			this.stepTitleAppearance = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.WizardStepButton();
			this.stepTitleChartType = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.WizardStepButton();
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
			this.panelButtons.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(172)))), ((int)(((byte)(215)))), ((int)(((byte)(182)))));
			this.panelButtons.Controls.Add(this.checkBoxAutoRunWizard);
			this.panelButtons.Controls.Add(this.buttonValidate);
			this.panelButtons.Controls.Add(this.buttonNext);
			this.panelButtons.Controls.Add(this.buttonPrevStep);
			this.panelButtons.Controls.Add(this.buttonFinish);
			this.panelButtons.Controls.Add(this.buttonCancel);
			resources.ApplyResources(this.panelButtons, "panelButtons");
			this.panelButtons.Name = "panelButtons";
			// 
			// checkBoxAutoRunWizard
			// 
			resources.ApplyResources(this.checkBoxAutoRunWizard, "checkBoxAutoRunWizard");
			this.checkBoxAutoRunWizard.Name = "checkBoxAutoRunWizard";
			this.toolTip.SetToolTip(this.checkBoxAutoRunWizard, resources.GetString("checkBoxAutoRunWizard.ToolTip"));
			// 
			// buttonValidate
			// 
			resources.ApplyResources(this.buttonValidate, "buttonValidate");
			this.buttonValidate.Name = "buttonValidate";
			this.buttonValidate.TabStop = false;
			this.buttonValidate.Click += new System.EventHandler(this.buttonValidate_Click);
			// 
			// buttonNext
			// 
			resources.ApplyResources(this.buttonNext, "buttonNext");
			this.buttonNext.Name = "buttonNext";
			this.toolTip.SetToolTip(this.buttonNext, resources.GetString("buttonNext.ToolTip"));
			this.buttonNext.Click += new System.EventHandler(this.buttonNext_Click);
			// 
			// buttonPrevStep
			// 
			resources.ApplyResources(this.buttonPrevStep, "buttonPrevStep");
			this.buttonPrevStep.Name = "buttonPrevStep";
			this.toolTip.SetToolTip(this.buttonPrevStep, resources.GetString("buttonPrevStep.ToolTip"));
			this.buttonPrevStep.Click += new System.EventHandler(this.buttonPrevStep_Click);
			// 
			// buttonFinish
			// 
			resources.ApplyResources(this.buttonFinish, "buttonFinish");
			this.buttonFinish.Name = "buttonFinish";
			this.buttonFinish.Click += new System.EventHandler(this.buttonFinish_Click);
			// 
			// buttonCancel
			// 
			resources.ApplyResources(this.buttonCancel, "buttonCancel");
			this.buttonCancel.CausesValidation = false;
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
			// 
			// labelStepDesc
			// 
			resources.ApplyResources(this.labelStepDesc, "labelStepDesc");
			this.labelStepDesc.Name = "labelStepDesc";
			// 
			// panelStepForm
			// 
			this.panelStepForm.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(172)))), ((int)(((byte)(215)))), ((int)(((byte)(182)))));
			resources.ApplyResources(this.panelStepForm, "panelStepForm");
			this.panelStepForm.Name = "panelStepForm";
			// 
			// panelBackground
			// 
			this.panelBackground.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(172)))), ((int)(((byte)(215)))), ((int)(((byte)(182)))));
			this.panelBackground.Controls.Add(this.pnlStep);
			resources.ApplyResources(this.panelBackground, "panelBackground");
			this.panelBackground.Name = "panelBackground";
			// 
			// pnlStep
			// 
			this.pnlStep.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(212)))), ((int)(((byte)(234)))), ((int)(((byte)(217)))));
			this.pnlStep.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(212)))), ((int)(((byte)(234)))), ((int)(((byte)(217)))));
			this.pnlStep.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pnlStep.Controls.Add(this.splitter1);
			this.pnlStep.Controls.Add(this.panelPreviewHost);
			this.pnlStep.Controls.Add(this.panelStepForm);
			this.pnlStep.Controls.Add(this.pnlStepTitle);
			this.pnlStep.CornerRadius = 6;
			resources.ApplyResources(this.pnlStep, "pnlStep");
			this.pnlStep.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
			this.pnlStep.Name = "pnlStep";
			// 
			// splitter1
			// 
			resources.ApplyResources(this.splitter1, "splitter1");
			this.splitter1.Name = "splitter1";
			this.splitter1.TabStop = false;
			// 
			// panelPreviewHost
			// 
			this.panelPreviewHost.Controls.Add(this.panelPreview);
			resources.ApplyResources(this.panelPreviewHost, "panelPreviewHost");
			this.panelPreviewHost.Name = "panelPreviewHost";
			// 
			// panelPreview
			// 
			this.panelPreview.BackColor = System.Drawing.Color.White;
			this.panelPreview.BorderColor = System.Drawing.Color.White;
			this.panelPreview.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panelPreview.CornerRadius = 6;
			resources.ApplyResources(this.panelPreview, "panelPreview");
			this.panelPreview.EndColor = System.Drawing.Color.White;
			this.panelPreview.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
			this.panelPreview.Name = "panelPreview";
			// 
			// pnlStepTitle
			// 
			this.pnlStepTitle.Controls.Add(this.labelStepDesc);
			resources.ApplyResources(this.pnlStepTitle, "pnlStepTitle");
			this.pnlStepTitle.Name = "pnlStepTitle";
			// 
			// panelSteps
			// 
			this.panelSteps.BackColor = System.Drawing.SystemColors.Window;
			this.panelSteps.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panelSteps.Controls.Add(this.panelStepPage);
			this.panelSteps.Controls.Add(this.pbSidebar);
			resources.ApplyResources(this.panelSteps, "panelSteps");
			this.panelSteps.Name = "panelSteps";
			// 
			// panelStepPage
			// 
			resources.ApplyResources(this.panelStepPage, "panelStepPage");
			this.panelStepPage.BackColor = System.Drawing.Color.AliceBlue;
			this.panelStepPage.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(45)))), ((int)(((byte)(150)))));
			this.panelStepPage.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panelStepPage.BorderWidth = 1;
			this.panelStepPage.Controls.Add(this.stepTitleLegends);
			this.panelStepPage.Controls.Add(this.stepTitleAxes);
			this.panelStepPage.Controls.Add(this.stepTitleTitles);
			this.panelStepPage.Controls.Add(this.stepTitleDefineSeries);
			this.panelStepPage.Controls.Add(this.stepTitleAppearance);
			this.panelStepPage.Controls.Add(this.stepTitleChartType);
			this.panelStepPage.EndColor = System.Drawing.Color.FromArgb(((int)(((byte)(125)))), ((int)(((byte)(165)))), ((int)(((byte)(224)))));
			this.panelStepPage.Expandable = false;
			this.panelStepPage.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
			this.panelStepPage.Name = "panelStepPage";
			this.panelStepPage.PanelState = GrapeCity.QuaveRen.Chart.Win.Designer.Controls.PanelState.Expanded;
			this.panelStepPage.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(202)))), ((int)(((byte)(225)))), ((int)(((byte)(252)))));
			this.panelStepPage.TabStop = false;
			this.panelStepPage.TitleColor = System.Drawing.Color.White;
			this.panelStepPage.TitleFont = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Bold);
			this.panelStepPage.TitleHeight = 23;
			// 
			// stepTitleLegends
			// 
			this.stepTitleLegends.BackColor = System.Drawing.Color.CornflowerBlue;
			this.stepTitleLegends.BackColor2 = System.Drawing.Color.White;
			this.stepTitleLegends.BorderColor = System.Drawing.Color.Black;
			this.stepTitleLegends.BordersSet = GrapeCity.QuaveRen.Chart.Win.Designer.Controls.BordersSet.Top;
			this.stepTitleLegends.Cursor = System.Windows.Forms.Cursors.Hand;
			resources.ApplyResources(this.stepTitleLegends, "stepTitleLegends");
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
			this.stepTitleAxes.BordersSet = GrapeCity.QuaveRen.Chart.Win.Designer.Controls.BordersSet.Top;
			this.stepTitleAxes.Cursor = System.Windows.Forms.Cursors.Hand;
			resources.ApplyResources(this.stepTitleAxes, "stepTitleAxes");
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
			this.stepTitleTitles.BordersSet = GrapeCity.QuaveRen.Chart.Win.Designer.Controls.BordersSet.Top;
			this.stepTitleTitles.Cursor = System.Windows.Forms.Cursors.Hand;
			resources.ApplyResources(this.stepTitleTitles, "stepTitleTitles");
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
			this.stepTitleDefineSeries.BordersSet = GrapeCity.QuaveRen.Chart.Win.Designer.Controls.BordersSet.Top;
			this.stepTitleDefineSeries.Cursor = System.Windows.Forms.Cursors.Hand;
			resources.ApplyResources(this.stepTitleDefineSeries, "stepTitleDefineSeries");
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
			this.stepTitleAppearance.BordersSet = GrapeCity.QuaveRen.Chart.Win.Designer.Controls.BordersSet.Top;
			this.stepTitleAppearance.Cursor = System.Windows.Forms.Cursors.Hand;
			resources.ApplyResources(this.stepTitleAppearance, "stepTitleAppearance");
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
			this.stepTitleChartType.BordersSet = GrapeCity.QuaveRen.Chart.Win.Designer.Controls.BordersSet.None;
			this.stepTitleChartType.Cursor = System.Windows.Forms.Cursors.Hand;
			resources.ApplyResources(this.stepTitleChartType, "stepTitleChartType");
			this.stepTitleChartType.ForeColor = System.Drawing.Color.Black;
			this.stepTitleChartType.Image = ((System.Drawing.Image)(resources.GetObject("stepTitleChartType.Image")));
			this.stepTitleChartType.Name = "stepTitleChartType";
			this.stepTitleChartType.Click += new System.EventHandler(this.stepTitle_Click);
			// 
			// pbSidebar
			// 
			this.pbSidebar.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(96)))), ((int)(((byte)(137)))), ((int)(((byte)(97)))));
			resources.ApplyResources(this.pbSidebar, "pbSidebar");
			this.pbSidebar.Name = "pbSidebar";
			this.pbSidebar.TabStop = false;
			// 
			// WizardForm
			// 
			this.AcceptButton = this.buttonValidate;
			resources.ApplyResources(this, "$this");
			this.BackColor = System.Drawing.Color.AliceBlue;
			this.CancelButton = this.buttonCancel;
			this.Controls.Add(this.panelBackground);
			this.Controls.Add(this.panelButtons);
			this.Controls.Add(this.panelSteps);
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

		#endregion
		#endregion

		/// <summary>
		/// Central step change; requests outside 0 to NUM_STEPS - 1 are clamped, e.g. Next on the
		/// last step asks for 6, gets 5, equals currentStep and returns with nothing changed.
		/// </summary>
		private void SwitchStep(int stepNo)
		{
			SharpGraph preview = PreviewControl;
			object originalParentHost = originalControl.ParentHost;
			// Done on every call, even when the step does not change; it needs originalControl, so
			// Init must have run.
			preview.ParentHost = originalParentHost;

			if (stepNo < 0)
				stepNo = 0;
			else if (stepNo >= NUM_STEPS)
				stepNo = NUM_STEPS - 1;

			if (currentStep == stepNo)
				return;

			// Form.Validate checks the focused control; if it fails, the wizard stays on the
			// current step.
			if (!Validate())
				return;

			// Leaving the chart type page is blocked only when no chart type is selected and the
			// preview has no series.
			if(currentStep >= 0 && stepData[currentStep].Control is WizardChartTypePage)
			{
				if(this.CurrentChartTypeDesc.IsDefault() && this.PreviewControl.Series.Count == 0) 
				{
					MessageBox.Show(this, strings.WizardAddSeriesToContinue, this.Text);
					return;
				}
			}

			// leave current step
			if (currentStep >= 0)
				stepData[currentStep].StepButton.IsSelected = false;

			// do switch
			currentStep = stepNo;

			// enter new step
			stepData[currentStep].StepButton.IsSelected = true;

			// Each page type needs a public parameterless constructor; pages that implement
			// IWizardAware get a back reference to this form so they can reach the preview and
			// designer host.
			if (!stepData[currentStep].HasControl && stepData[currentStep].StepType != null)
			{
				// Don't use the designer for the step panel controls
				System.Reflection.ConstructorInfo ctor = stepData[currentStep].StepType.GetConstructor(new Type[0]);
				stepData[currentStep].Control = ctor.Invoke(null) as Control;
				stepData[currentStep].Control.BackColor = this.panelStepForm.BackColor;

				IWizardAware wpp = stepData[currentStep].Control as IWizardAware;
				if (wpp != null)
					wpp.WizardForm = this;
			}

			// enter new step
			labelStepDesc.Text = stepData[currentStep].Caption;
		
			UiHelpers.ReplaceContent(panelStepForm, stepData[currentStep].Control);
			// An optional page takes the left side and the preview fills the rest; a non-optional
			// page would fill the area with the preview hidden.
			panelStepForm.Dock = stepData[currentStep].IsOptional ? DockStyle.Left : DockStyle.Fill;

			panelPreview.Visible = stepData[currentStep].IsOptional;

			buttonNext.Enabled = currentStep < NUM_STEPS - 1;
			buttonPrevStep.Enabled = currentStep > 0;
		}

		/// <summary>
		/// Lets a page move the wizard forward; it does nothing on the last step.
		/// </summary>
		internal void LeaveCurrentStep()
		{
			if(currentStep < NUM_STEPS - 1)
				this.SwitchStep(currentStep + 1);
		}

		private void buttonPrevStep_Click (object sender, EventArgs e)
		{
			SwitchStep (currentStep - 1);
		}

		private void buttonNext_Click (object sender, EventArgs e)
		{
			SwitchStep (currentStep + 1);
		}

		/// <summary>
		/// Finds the clicked sidebar button by reference in stepData; a sender not found there is
		/// ignored.
		/// </summary>
		private void stepTitle_Click (object sender, EventArgs e)
		{
			int i;
			for (i = 0; i < NUM_STEPS; i++)
				if (stepData[i].StepButton == sender)
					break;
			if (i == NUM_STEPS) return;

			SwitchStep(i);
		}

		/// <summary>
		/// The original chart is changed only here, and only after validation succeeds.
		/// </summary>
		private void buttonFinish_Click (object sender, EventArgs e)
		{
			if (!Validate())
				return;

			SharpGraph previewControl = this.sharpGraphPreview, target = this.originalControl;
			UiHelpers.CopyGraphSettings(previewControl, target);
			DialogResult = DialogResult.OK;
			Close();
		}

		private void buttonCancel_Click (object sender, EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
			Close();
		}

		private void buttonValidate_Click(object sender, EventArgs e)
		{
			this.Validate();
		}

		/// <summary>
		/// Any close whose DialogResult is not Cancel, including the window close box, may save the
		/// checkbox; a write failure is swallowed so closing is never blocked.
		/// </summary>
		private void WizardForm_Closing (object sender, System.ComponentModel.CancelEventArgs args)
		{
			if (this.DialogResult == System.Windows.Forms.DialogResult.Cancel)
				return;

			if (this.checkBoxAutoRunWizard.Checked != this.isAutoRunWizardInitialValue)
			{
				try
				{
					using (Microsoft.Win32.RegistryKey wizKey = WizardForm.GetSettingsRegistryKey(true))
					{
						wizKey.SetValue(CREGKEY_AUTORUNWIZARD, this.checkBoxAutoRunWizard.Checked ? 1 : 0);
					}
				}
				catch (Exception)
				{
					// Can't write - just ignore!
				}
			}
		}

		/// <summary>
		/// Opens the settings key under HKEY_CURRENT_USER; for writing it creates the key if
		/// missing, for reading it may return null.
		/// </summary>
		private static Microsoft.Win32.RegistryKey GetSettingsRegistryKey(bool forWrite)
		{
			Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"Software\" + RegistryPaths.Company + @"\" + @"QuaveRen.Chart.Win", forWrite);
			if (forWrite && key == null)
				return Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"Software\" + RegistryPaths.Company + @"\" + @"QuaveRen.Chart.Win");
			return key;
		}

		/// <summary>
		/// Defaults to on: a missing key or value gives 1 and so true, a stored 0 gives false, any
		/// other integer true, and a non-integer value fails the cast and falls back to true.
		/// </summary>
		private bool IsWizardAutoStart()
		{
			bool autoRun = true; // default = on;
			try
			{
				using (Microsoft.Win32.RegistryKey wizKey = WizardForm.GetSettingsRegistryKey(false))
				{
					if (null != wizKey)
						autoRun = !(0 == (int)wizKey.GetValue("AutoRunWizard", 1));
				}
			}
			catch (Exception)
			{
				autoRun = true; // default = on;
			}
			return autoRun;
		}


		#region ISGDesigner Members

		/// <summary>
		/// Always null; the wizard offers no series collection editor.
		/// </summary>
		internal GrapeCity.QuaveRen.Chart.Win.Designer.CollectionEditor SeriesCollectionEditor
		{
			get { return null; }
		}

		#endregion

		#region IDesigner Members

		/// <summary>
		/// If designerHost is null, the first extra parameter is used when it is an IDesignerHost;
		/// copying settings and filling gaps must come before SwitchStep(0), which needs
		/// originalControl.
		/// </summary>
		public void Init(SharpGraph control, IDesignerHost designerHost, params object[] extraParameters)
		{
			this.originalControl = control;
			this.designerHost = designerHost==null? (extraParameters.Length==0? null : extraParameters[0] as IDesignerHost) : designerHost;

			UiHelpers.CopyGraphSettings(originalControl, this.sharpGraphPreview);
			this.validateControl (this.sharpGraphPreview);

			SwitchStep (0);
		}

		/// <summary>
		/// Reads as null and cannot be set; the setter always throws NotSupportedException.
		/// </summary>
		public Item ActiveItem
		{
			get
			{
				return null;
			}
			set
			{
				throw new NotSupportedException ();
			}
		}

		#endregion

		private System.ComponentModel.Design.IDesignerHost designerHost;

		/// <summary>
		/// Copies the original chart's data source to the preview only when they differ, then tells
		/// every created IWizardAware page except the caller; pages not yet created are skipped.
		/// </summary>
		internal void OnDataSourceChanged(object sourceControl)
		{
			if(this.PreviewControl.DataSource != this.originalControl.DataSource)
			{
				this.PreviewControl.DataSource = this.originalControl.DataSource;
				for(int i=0; i < NUM_STEPS; i++)
				{
					IWizardAware iterStepPg = stepData[i].Control as IWizardAware;
					if(iterStepPg == sourceControl || iterStepPg == null)
						continue;
					iterStepPg.OnDatasourceChanged();
				}
			}
		}
	}
}
