/*
 * Shows a modal dialog that edits a copy of a chart through six step pages, with a live preview
 * beside most of them. Init copies the caller's chart into a private preview chart, adds a default
 * chart area, legend and series where any are missing, then shows the first step. SwitchStep moves
 * between steps, building each page through reflection when its entry reports none and swapping it
 * into the step panel. Finish copies the preview back onto the original chart, while Cancel leaves
 * the original unchanged. Init has to run before the form is used, because SwitchStep reads the
 * original chart.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Chart.Win.Wizard.Data;
using GrapeCity.QuaveRen.Chart.Win.Globalization;
using GrapeCity.QuaveRen.Chart.Win.Descriptors;
using GrapeCity.QuaveRen.Chart.Win.Designer.Controls;
using GrapeCity.QuaveRen.Chart.Win.Designer;
using Microsoft.Win32;
using GrapeCity.QuaveRen.Chart.Graphics;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Chart.Win.Wizard
{
    /// <summary>
    /// Summary description for WizardForm.
    /// </summary>
    internal sealed class WizardForm : System.Windows.Forms.Form, ISGDesigner
    {
        static WizardForm()
        {
            // Registers the strings resources with the binder once for the type, before any
            // instance is constructed.
            ResourceBinder.AddResourceManager(typeof(strings));
        }

        internal SharpGraph PreviewControl { get { return sharpGraphPreview; } }
        internal IDesignerHost DesignerHost
        {
            get
            {
                return designerHost;
            }
        }

        /// <summary>
        /// Reads the selection from the chart-type page; that page exists only after SwitchStep has
        /// shown step 0 at least once, and before then the result is ChartDescriptor.Empty.
        /// </summary>
        internal ChartDescriptor CurrentChartTypeDesc
        {
            get
            {
                if (stepData[chartTypeStepNo].step != null)
                {
                    return ((WizardChartTypePage)stepData[chartTypeStepNo].step).SelectedChartType;
                }
                return ChartDescriptor.Empty;
            }
        }
        internal void SetCanvasFactory(Func<System.Drawing.Graphics, Canvas> canvasFactory)
        {
            // The factory is also kept so that Init can apply it to the original chart, which may
            // only arrive after this call.
            this._canvasFactory = canvasFactory;
            sharpGraphPreview.SetCanvasFactory(canvasFactory);
            // The original chart is null until Init runs, hence the conditional call.
            originalControl?.SetCanvasFactory(canvasFactory);
        }
        Func<System.Drawing.Graphics, Canvas> _canvasFactory;

        #region Constants
        const string CREGKEY_AUTORUNWIZARD = "AutoRunWizard";
        #endregion


        #region Private variable
        private System.Windows.Forms.Panel panelButtons;
        private System.Windows.Forms.Panel panelStepForm;
        private FlatButton buttonNext;
        private FlatButton buttonPrevStep;
        private FlatButton buttonFinish;
        private FlatButton buttonCancel;
        private System.Windows.Forms.Label labelStepDesc;
        private System.ComponentModel.IContainer components;
        #endregion

        #region Data structures
        /// <summary>
        /// Bound for every loop over stepData and for clamping in SwitchStep; it must equal the
        /// number of entries built in the constructor.
        /// </summary>
        const int NUM_STEPS = 6;
        StepDataBase[] stepData;
        readonly int chartTypeStepNo;
        SharpGraph sharpGraphPreview;
        /// <summary>
        /// Auto-run setting as read at construction; the closing handler compares against it so the
        /// registry is written only when the checkbox changed.
        /// </summary>
        bool isAutoRunWizardInitialValue;
        #endregion

        private SharpGraph originalControl;
        private System.Windows.Forms.Button buttonValidate;
        private System.Windows.Forms.CheckBox checkBoxAutoRunWizard;
        private ToolTip toolTip;
        private Panel panelBackground;
        private GradientPanel pnlStep;
        private Panel pnlStepTitle;
        private Panel panelSteps;
        private YaPanel panelStepPage;
        private WizardStepButton stepTitleLegends;
        private WizardStepButton stepTitleAxes;
        private WizardStepButton stepTitleTitles;
        private WizardStepButton stepTitleAppearance;
        private WizardStepButton stepTitleDefineSeries;
        private WizardStepButton stepTitleChartType;
        private PictureBox pbSidebar;
        private Panel panelPreviewHost;
        private GradientPanel panelPreview;
        private Splitter splitter1;
        private IDesignerHost designerHost;
        /// <summary>
        /// -1 means no step has been shown yet, so SwitchStep has nothing to deselect and skips the
        /// chart-type check on the first call.
        /// </summary>
        private int currentStep = -1;

        public WizardForm()
        {
            InitializeComponent();
            Font = DefaultFontFactory.DefaultWinFormsFont;
            labelStepDesc.Font = Font;

            checkBoxAutoRunWizard.Text = strings.AutoRunWizardText;
            toolTip.SetToolTip(checkBoxAutoRunWizard, strings.AutoRunWizardToolTip);

            buttonNext.Text = strings.NextButtonText;
            toolTip.SetToolTip(buttonNext, strings.NextButtonToolTip);
            buttonPrevStep.Text = strings.PrevButtonText;
            toolTip.SetToolTip(buttonPrevStep, strings.PrevButtonToolTip);

            buttonValidate.Text = strings.ValidateButtonText;
            buttonFinish.Text = strings.FinishButtonText;
            buttonCancel.Text = strings.CancelButtonText;

            labelStepDesc.Text = strings.StepDescriptionText;

            stepTitleLegends.Text = strings.LegendsStepText;
            stepTitleAxes.Text = strings.AxesStepText;
            stepTitleTitles.Text = strings.TitlesStepText;
            stepTitleDefineSeries.Text = strings.DefineSeriesStepText;
            stepTitleAppearance.Text = strings.AppearanceStepText;
            stepTitleChartType.Text = strings.ChartTypeStepText;

            Text = string.Format(strings.WizardCaption);

            // Array order fixes each step's index for Next, Previous and the step-title lookup;
            // the chart-type page must stay at index 0 to match chartTypeStepNo.
            stepData = new StepDataBase[NUM_STEPS]
            {
                new StepDataBase(stepTitleChartType, typeof(WizardChartTypePage), true, strings.ChartTypeStepDescription),
                new StepDataBase(stepTitleAppearance, typeof(WizardAppearancePage), true, strings.AppearanceStepDescription),
                new StepDataBase(stepTitleDefineSeries, typeof(WizardChartSeriesPage), true, strings.DefineSeriesStepDescription),
                new StepDataBase(stepTitleTitles, typeof(WizardTitlesPage), true, strings.TitlesStepDescription),
                new StepDataBase(stepTitleAxes, typeof(WizardAxesPage), true, strings.AxesStepDescription),
                new StepDataBase(stepTitleLegends, typeof(WizardLegendPage), true, strings.LegendsStepDescription),
            };

            stepTitleChartType.Title.Text = strings.ChartTypeStepTitle;
            stepTitleAppearance.Title.Text = strings.AppearanceStepTitle;
            stepTitleDefineSeries.Title.Text = strings.DefineSeriesStepTitle;
            stepTitleTitles.Title.Text = strings.TitlesStepTitle;
            stepTitleAxes.Title.Text = strings.AxesStepTitle;
            stepTitleLegends.Title.Text = strings.LegendsStepTitle;

            chartTypeStepNo = 0;

            // The preview chart is built here rather than in InitializeComponent and fills
            // panelPreview; Init later overwrites its content with a copy of the caller's chart.
            sharpGraphPreview = new SharpGraph(null);
            sharpGraphPreview.Location = new System.Drawing.Point(4, 4);
            sharpGraphPreview.Name = ResourceKeys.GetString(23318);
            sharpGraphPreview.RightToLeft = RightToLeft.No;
            sharpGraphPreview.Size = new System.Drawing.Size(292, 439);
            sharpGraphPreview.Dock = DockStyle.Fill;
            sharpGraphPreview.TabIndex = 0;
            sharpGraphPreview.SetDesignMode(true);

            panelPreview.Controls.Add(sharpGraphPreview);
            pbSidebar.SizeMode = PictureBoxSizeMode.StretchImage;
            // Both the checkbox and the saved initial value come from the same registry read.
            checkBoxAutoRunWizard.Checked = isAutoRunWizardInitialValue = IsWizardAutoStart();
        }

        /// <summary>
        /// Gives the chart the minimum that the wizard pages rely on: at least one chart area, one
        /// legend and one series. The loop runs only while the area count is below 1, so with 0
        /// areas it adds exactly one and with 2 it adds none. The legend is added before the series
        /// because the new series points at Legends[0]. A new series is a line on a Cartesian
        /// projection and a pie otherwise, and the first axis of area 0 is set categorical first.
        /// </summary>
        private void validateControl(SharpGraph target)
        {
            for (int x = target.ChartAreas.Count; x < 1; x++)
            {
                ChartArea chartArea = new ChartArea(true);
                int id = target.ChartAreas.Add(chartArea);
            }

            if (target.Legends.Count < 1)
            {
                Legend legend = new Legend()
                {
                    Name = ResourceKeys.GetString(23242),
                    Alignment = Alignment.Right,
                    DockArea = target.ChartAreas[0]
                };
                target.Legends.Add(legend);
            }

            if (target.Series.Count < 1)
            {
                target.ChartAreas[0].Axes[0].AxisType = AxisType.Categorical;
                Series series = new Series()
                {
                    Type = (target.ChartAreas[0].Projection.ProjectionType == ProjectionType.Cartesian)
                    ? ChartType.Line : ChartType.Pie,
                    Name = ResourceKeys.GetString(23262),
                    Legend = target.Legends[0],
                };
                target.Series.Add(series);
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }



        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WizardForm));
            this.panelButtons = new System.Windows.Forms.Panel();
            this.checkBoxAutoRunWizard = new System.Windows.Forms.CheckBox();
            this.buttonValidate = new System.Windows.Forms.Button();
            this.buttonNext = new FlatButton();
            this.buttonPrevStep = new FlatButton();
            this.buttonFinish = new FlatButton();
            this.buttonCancel = new FlatButton();
            this.labelStepDesc = new System.Windows.Forms.Label();
            this.panelStepForm = new System.Windows.Forms.Panel();
            this.panelBackground = new System.Windows.Forms.Panel();
            this.pnlStep = new GradientPanel();
            this.splitter1 = new System.Windows.Forms.Splitter();
            this.panelPreviewHost = new System.Windows.Forms.Panel();
            this.panelPreview = new GradientPanel();
            this.pnlStepTitle = new System.Windows.Forms.Panel();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.panelSteps = new System.Windows.Forms.Panel();
            this.panelStepPage = new YaPanel();
            this.stepTitleLegends = new WizardStepButton();
            this.stepTitleAxes = new WizardStepButton();
            this.stepTitleTitles = new WizardStepButton();
            this.stepTitleDefineSeries = new WizardStepButton();
            this.stepTitleAppearance = new WizardStepButton();
            this.stepTitleChartType = new WizardStepButton();
            this.pbSidebar = new PictureBox();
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
            this.panelButtons.BackColor = Color.FromArgb(172, 215, 182);
            this.panelButtons.Controls.Add(this.checkBoxAutoRunWizard);
            this.panelButtons.Controls.Add(this.buttonValidate);
            this.panelButtons.Controls.Add(this.buttonNext);
            this.panelButtons.Controls.Add(this.buttonPrevStep);
            this.panelButtons.Controls.Add(this.buttonFinish);
            this.panelButtons.Controls.Add(this.buttonCancel);
            resources.ApplyResources(this.panelButtons, ResourceKeys.GetString(23225));
            this.panelButtons.Name = ResourceKeys.GetString(23225);
            // 
            // checkBoxAutoRunWizard
            // 
            resources.ApplyResources(this.checkBoxAutoRunWizard, ResourceKeys.GetString(23178));
            this.checkBoxAutoRunWizard.Name = ResourceKeys.GetString(23178);
            this.toolTip.SetToolTip(this.checkBoxAutoRunWizard, resources.GetString(ResourceKeys.GetString(23196)));
            // 
            // buttonValidate
            // 
            resources.ApplyResources(this.buttonValidate, ResourceKeys.GetString(23166));
            this.buttonValidate.Name = ResourceKeys.GetString(23166);
            this.buttonValidate.TabStop = false;
            this.buttonValidate.Click += new System.EventHandler(this.buttonValidate_Click);
            // 
            // buttonNext
            // 
            resources.ApplyResources(this.buttonNext, ResourceKeys.GetString(23113));
            this.buttonNext.Name = ResourceKeys.GetString(23113);
            toolTip.SetToolTip(this.buttonNext, resources.GetString(ResourceKeys.GetString(23108)));
            this.buttonNext.Click += new System.EventHandler(this.buttonNext_Click);
            // 
            // buttonPrevStep
            // 
            resources.ApplyResources(this.buttonPrevStep, ResourceKeys.GetString(23081));
            this.buttonPrevStep.Name = ResourceKeys.GetString(23081);
            toolTip.SetToolTip(this.buttonPrevStep, resources.GetString(ResourceKeys.GetString(23102)));
            this.buttonPrevStep.Click += new System.EventHandler(this.buttonPrevStep_Click);
            // 
            // buttonFinish
            // 
            resources.ApplyResources(this.buttonFinish, ResourceKeys.GetString(23047));
            this.buttonFinish.Name = ResourceKeys.GetString(23047);
            this.buttonFinish.Click += new System.EventHandler(this.buttonFinish_Click);
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, ResourceKeys.GetString(23063));
            this.buttonCancel.CausesValidation = false;
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Name = ResourceKeys.GetString(23063);
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // labelStepDesc
            // 
            resources.ApplyResources(this.labelStepDesc, ResourceKeys.GetString(24032));
            this.labelStepDesc.Name = ResourceKeys.GetString(24032);
            // 
            // panelStepForm
            // 

            this.panelStepForm.BackColor = Color.FromArgb(172, 215, 182);

            resources.ApplyResources(this.panelStepForm, ResourceKeys.GetString(24050));
            this.panelStepForm.Name = ResourceKeys.GetString(24050);
            // 
            // panelBackground
            // 
            this.panelBackground.BackColor = Color.FromArgb(172, 215, 182);
            this.panelBackground.Controls.Add(this.pnlStep);
            resources.ApplyResources(this.panelBackground, ResourceKeys.GetString(24012));
            this.panelBackground.Name = ResourceKeys.GetString(24012);
            // 
            // pnlStep
            // 
            this.pnlStep.BackColor = Color.FromArgb(212, 234, 217);

            this.pnlStep.BorderColor = Color.FromArgb(212, 234, 217);
            this.pnlStep.BorderStyle = BorderStyle.FixedSingle;
            this.pnlStep.Controls.Add(splitter1);
            this.pnlStep.Controls.Add(panelPreviewHost);
            this.pnlStep.Controls.Add(this.panelStepForm);
            this.pnlStep.Controls.Add(this.pnlStepTitle);
            this.pnlStep.Corner = 6;
            resources.ApplyResources(this.pnlStep, ResourceKeys.GetString(24028));
            this.pnlStep.GradientMode = LinearGradientMode.Vertical;
            this.pnlStep.Name = ResourceKeys.GetString(24028);
            // 
            // splitter1
            // 
            resources.ApplyResources(this.splitter1, ResourceKeys.GetString(24020));
            this.splitter1.Name = ResourceKeys.GetString(24020);
            this.splitter1.TabStop = false;
            // 
            // panelPreviewHost
            // 
            this.panelPreviewHost.Controls.Add(this.panelPreview);
            resources.ApplyResources(this.panelPreviewHost, ResourceKeys.GetString(23970));
            this.panelPreviewHost.Name = ResourceKeys.GetString(23970);
            // 
            // panelPreview
            // 
            this.panelPreview.BackColor = Color.White;
            this.panelPreview.BorderColor = Color.White;
            this.panelPreview.BackColor2 = Color.White;
            this.panelPreview.BorderStyle = BorderStyle.FixedSingle;
            this.panelPreview.Corner = 6;
            resources.ApplyResources(this.panelPreview, ResourceKeys.GetString(23987));
            this.panelPreview.GradientMode = LinearGradientMode.Vertical;
            this.panelPreview.Name = ResourceKeys.GetString(23987);
            // pnlStepTitle
            // 
            this.pnlStepTitle.Controls.Add(this.labelStepDesc);
            resources.ApplyResources(this.pnlStepTitle, ResourceKeys.GetString(23948));
            this.pnlStepTitle.Name = ResourceKeys.GetString(23948);
            // 
            // panelSteps
            // 
            this.panelSteps.BackColor = System.Drawing.SystemColors.Window;
            this.panelSteps.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelSteps.Controls.Add(this.panelStepPage);
            this.panelSteps.Controls.Add(this.pbSidebar);
            resources.ApplyResources(this.panelSteps, ResourceKeys.GetString(23961));
            this.panelSteps.Name = ResourceKeys.GetString(23961);
            // 
            // panelStepPage
            // 
            resources.ApplyResources(this.panelStepPage, ResourceKeys.GetString(23956));
            this.panelStepPage.BackColor = System.Drawing.Color.AliceBlue;
            this.panelStepPage.BorderColor = System.Drawing.Color.FromArgb(0, 45, 150);
            this.panelStepPage.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelStepPage.BorderWidth = 1;
            this.panelStepPage.Controls.Add(this.stepTitleLegends);
            this.panelStepPage.Controls.Add(this.stepTitleAxes);
            this.panelStepPage.Controls.Add(this.stepTitleTitles);
            this.panelStepPage.Controls.Add(this.stepTitleDefineSeries);
            this.panelStepPage.Controls.Add(this.stepTitleAppearance);
            this.panelStepPage.Controls.Add(this.stepTitleChartType);
            this.panelStepPage.EndColor = System.Drawing.Color.FromArgb(125, 165, 224);
            this.panelStepPage.Expandable = false;
            this.panelStepPage.GradientMode = LinearGradientMode.Vertical;
            this.panelStepPage.Name = ResourceKeys.GetString(23956);
            this.panelStepPage.PanelState = Designer.Controls.PanelState.Expanded;
            this.panelStepPage.StartColor = System.Drawing.Color.FromArgb(202, 225, 252);
            this.panelStepPage.TabStop = false;
            this.panelStepPage.TitleColor = System.Drawing.Color.White;
            this.panelStepPage.TitleFont = DefaultFontFactory.GetDefaultWinFormsFont(11.0f, FontStyle.Bold);
            this.panelStepPage.TitleHeight = 23;
            // 
            // stepTitleLegends
            // 
            this.stepTitleLegends.BackColor = System.Drawing.Color.CornflowerBlue;
            this.stepTitleLegends.BackColor2 = System.Drawing.Color.White;
            this.stepTitleLegends.BorderColor = System.Drawing.Color.Black;
            this.stepTitleLegends.BordersSet = Designer.Controls.BordersSet.Top;
            this.stepTitleLegends.Cursor = Cursors.Hand;
            resources.ApplyResources(this.stepTitleLegends, ResourceKeys.GetString(23910));
            this.stepTitleLegends.ForeColor = System.Drawing.Color.Black;
            this.stepTitleLegends.Image = (System.Drawing.Image)resources.GetObject(ResourceKeys.GetString(23882));
            this.stepTitleLegends.Name = ResourceKeys.GetString(23910);
            this.stepTitleLegends.SubTitle = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.StepTitle("", System.Drawing.Color.Black, DefaultFontFactory.GetDefaultWinFormsFont(9.0f, FontStyle.Regular));
            this.stepTitleLegends.Title = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.StepTitle("", System.Drawing.Color.Black, DefaultFontFactory.GetDefaultWinFormsFont(9.0f, FontStyle.Regular));
            this.stepTitleLegends.Click += new System.EventHandler(this.stepTitle_Click);
            // 
            // stepTitleAxes
            // 
            this.stepTitleAxes.BackColor = System.Drawing.Color.CornflowerBlue;
            this.stepTitleAxes.BackColor2 = System.Drawing.Color.White;
            this.stepTitleAxes.BorderColor = System.Drawing.Color.Black;
            this.stepTitleAxes.BordersSet = Designer.Controls.BordersSet.Top;
            this.stepTitleAxes.Cursor = Cursors.Hand;
            resources.ApplyResources(this.stepTitleAxes, ResourceKeys.GetString(23901));
            this.stepTitleAxes.ForeColor = System.Drawing.Color.Black;
            this.stepTitleAxes.Image = (System.Drawing.Image)resources.GetObject(ResourceKeys.GetString(23855));
            this.stepTitleAxes.Name = ResourceKeys.GetString(23901);
            this.stepTitleAxes.SubTitle = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.StepTitle("", System.Drawing.Color.Black, DefaultFontFactory.GetDefaultWinFormsFont(9.0f, FontStyle.Regular));
            this.stepTitleAxes.Title = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.StepTitle("", System.Drawing.Color.Black, DefaultFontFactory.GetDefaultWinFormsFont(9.0f, FontStyle.Regular));
            this.stepTitleAxes.Click += new System.EventHandler(this.stepTitle_Click);
            // 
            // stepTitleTitles
            // 
            this.stepTitleTitles.BackColor = System.Drawing.Color.CornflowerBlue;
            this.stepTitleTitles.BackColor2 = System.Drawing.Color.White;
            this.stepTitleTitles.BorderColor = System.Drawing.Color.Black;
            this.stepTitleTitles.BordersSet = Designer.Controls.BordersSet.Top;
            this.stepTitleTitles.Cursor = Cursors.Hand;
            resources.ApplyResources(this.stepTitleTitles, ResourceKeys.GetString(23816));
            this.stepTitleTitles.ForeColor = System.Drawing.Color.Black;
            this.stepTitleTitles.Image = (System.Drawing.Image)resources.GetObject(ResourceKeys.GetString(23827));
            this.stepTitleTitles.Name = ResourceKeys.GetString(23816);
            this.stepTitleTitles.SubTitle = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.StepTitle("", System.Drawing.Color.Black, DefaultFontFactory.GetDefaultWinFormsFont(9.0f, FontStyle.Regular));
            this.stepTitleTitles.Title = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.StepTitle("", System.Drawing.Color.Black, DefaultFontFactory.GetDefaultWinFormsFont(9.0f, FontStyle.Regular));
            this.stepTitleTitles.Click += new System.EventHandler(this.stepTitle_Click);
            // 
            // stepTitleDefineSeries
            // 
            this.stepTitleDefineSeries.BackColor = System.Drawing.Color.DarkBlue;
            this.stepTitleDefineSeries.BackColor2 = System.Drawing.Color.White;
            this.stepTitleDefineSeries.BorderColor = System.Drawing.Color.Black;
            this.stepTitleDefineSeries.BordersSet = Designer.Controls.BordersSet.Top;
            this.stepTitleDefineSeries.Cursor = Cursors.Hand;
            resources.ApplyResources(this.stepTitleDefineSeries, ResourceKeys.GetString(23781));
            this.stepTitleDefineSeries.ForeColor = System.Drawing.Color.Black;
            this.stepTitleDefineSeries.Image = (System.Drawing.Image)resources.GetObject(ResourceKeys.GetString(23759));
            this.stepTitleDefineSeries.Name = ResourceKeys.GetString(23781);
            this.stepTitleDefineSeries.SubTitle = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.StepTitle("", System.Drawing.Color.Black, DefaultFontFactory.GetDefaultWinFormsFont(9.0f, FontStyle.Regular));
            this.stepTitleDefineSeries.Title = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.StepTitle("", System.Drawing.Color.Black, DefaultFontFactory.GetDefaultWinFormsFont(9.0f, FontStyle.Regular));
            this.stepTitleDefineSeries.Click += new System.EventHandler(this.stepTitle_Click);
            // 
            // stepTitleAppearance
            // 
            this.stepTitleAppearance.BackColor = System.Drawing.Color.DarkBlue;
            this.stepTitleAppearance.BackColor2 = System.Drawing.Color.White;
            this.stepTitleAppearance.BorderColor = System.Drawing.Color.Black;
            this.stepTitleAppearance.BordersSet = Designer.Controls.BordersSet.Top;
            this.stepTitleAppearance.Cursor = Cursors.Hand;
            resources.ApplyResources(this.stepTitleAppearance, ResourceKeys.GetString(23714));
            this.stepTitleAppearance.ForeColor = System.Drawing.Color.Black;
            this.stepTitleAppearance.Image = (System.Drawing.Image)resources.GetObject(ResourceKeys.GetString(23734));
            this.stepTitleAppearance.Name = ResourceKeys.GetString(23714);
            this.stepTitleAppearance.SubTitle = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.StepTitle("", System.Drawing.Color.Black, DefaultFontFactory.GetDefaultWinFormsFont(9.0f, FontStyle.Regular));
            this.stepTitleAppearance.Title = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.StepTitle("", System.Drawing.Color.Black, DefaultFontFactory.GetDefaultWinFormsFont(9.0f, FontStyle.Regular));
            this.stepTitleAppearance.Click += new System.EventHandler(this.stepTitle_Click);
            // 
            // stepTitleChartType
            // 
            this.stepTitleChartType.BackColor = System.Drawing.Color.DarkBlue;
            this.stepTitleChartType.BackColor2 = System.Drawing.Color.White;
            this.stepTitleChartType.BorderColor = System.Drawing.Color.Black;
            this.stepTitleChartType.BordersSet = Designer.Controls.BordersSet.None;
            this.stepTitleChartType.Cursor = Cursors.Hand;
            resources.ApplyResources(this.stepTitleChartType, ResourceKeys.GetString(23702));
            this.stepTitleChartType.ForeColor = System.Drawing.Color.Black;
            this.stepTitleChartType.Image = (System.Drawing.Image)resources.GetObject(ResourceKeys.GetString(23653));
            this.stepTitleChartType.Name = ResourceKeys.GetString(23702);
            this.stepTitleChartType.SubTitle = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.StepTitle("", System.Drawing.Color.Black, DefaultFontFactory.GetDefaultWinFormsFont(9.0f, FontStyle.Regular));
            this.stepTitleChartType.Title = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.StepTitle("", System.Drawing.Color.Black, DefaultFontFactory.GetDefaultWinFormsFont(9.0f, FontStyle.Regular));
            this.stepTitleChartType.Click += new System.EventHandler(this.stepTitle_Click);
            // 
            // pbSidebar
            // 
            this.pbSidebar.BackColor = Color.FromArgb(96, 137, 97);
            resources.ApplyResources(this.pbSidebar, ResourceKeys.GetString(23618));
            this.pbSidebar.Name = ResourceKeys.GetString(23618);
            this.pbSidebar.TabStop = false;
            // 
            // WizardForm
            // 
            this.AcceptButton = this.buttonValidate;
            resources.ApplyResources(this, ResourceKeys.GetString(23635));
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.AliceBlue;
            this.CancelButton = this.buttonCancel;
            this.Controls.Add(this.panelBackground);
            this.Controls.Add(this.panelButtons);
            this.Controls.Add(this.panelSteps);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = ResourceKeys.GetString(23610);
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

        private void SwitchStep(int stepNo)
        {
            SharpGraph sharpGraphPreview = this.PreviewControl;
            // The preview takes the original chart's ParentHost on every call, even when the step
            // does not change.
            object currentParentHost = originalControl.ParentHost;
            sharpGraphPreview.ParentHost = currentParentHost;
            // Out-of-range requests are clamped rather than rejected: -1 becomes 0 and 6 becomes
            // 5, so Previous on the first step and Next on the last do nothing further.
            if (stepNo < 0)
                stepNo = 0;
            else if (stepNo >= NUM_STEPS)
                stepNo = NUM_STEPS - 1;
            if (currentStep == stepNo)
                return;
            // Form.Validate validates the active control; if that fails, the current page stays
            // shown.
            if (!Validate())
                return;
            // Leaving the chart-type page needs either a selected chart type or an existing series
            // in the preview, otherwise a message is shown and the step stays. Because a backward
            // request from step 0 clamps to 0 and returns early, this applies only to moving
            // forward.
            if (currentStep >= 0 && stepData[currentStep].step is WizardChartTypePage)
            {
                if (CurrentChartTypeDesc.IsEmpty() && PreviewControl.Series.Count == 0)
                {
                    MessageBox.Show((System.Windows.Forms.IWin32Window)this, strings.NoDataForChartTypeMessage, Text);
                    return;
                }
            }
            if (currentStep >= 0)
                stepData[currentStep].stepButton.IsSelected = false;
            currentStep = stepNo;
            stepData[currentStep].stepButton.IsSelected = true;
            // Pages are built through their parameterless constructor, take the step panel's back
            // color, and receive a reference to this form when they implement IWizardPage.
            if (!stepData[currentStep].isStepCreated && stepData[currentStep].stepClass != null)
            {
                var ctor = stepData[currentStep].stepClass.GetConstructor(Type.EmptyTypes);
                stepData[currentStep].step = ctor.Invoke(null) as Control;
                stepData[currentStep].step.BackColor = panelStepForm.BackColor;

                if (stepData[currentStep].step is IWizardPage)
                {
                    ((IWizardPage)stepData[currentStep].step).WizardForm = this;
                }
            }
            labelStepDesc.Text = stepData[currentStep].desc;
            ChartUtilities.ReplaceChildControl(panelStepForm, stepData[currentStep].step);
            // Steps that show a preview dock the page to the left with the preview beside it;
            // otherwise the page fills the whole area.
            panelStepForm.Dock = stepData[currentStep].needShowPreview ? DockStyle.Left : DockStyle.Fill;
            panelPreview.Visible = stepData[currentStep].needShowPreview;
            buttonNext.Enabled = currentStep < NUM_STEPS - 1;
            buttonPrevStep.Enabled = currentStep > 0;
        }

        /// <summary>
        /// Advances one step unless already on the last one; SwitchStep's own checks still apply.
        /// </summary>
        internal void LeaveCurrentStep()
        {
            if (currentStep < NUM_STEPS - 1)
                SwitchStep(currentStep + 1);
        }

        private void buttonPrevStep_Click(object sender, System.EventArgs e)
        {
            SwitchStep(currentStep - 1);
        }

        private void buttonNext_Click(object sender, System.EventArgs e)
        {
            SwitchStep(currentStep + 1);
        }

        /// <summary>
        /// Finds the step whose title button raised the click by reference comparison; a sender
        /// matching no entry leaves i at NUM_STEPS and is ignored.
        /// </summary>
        private void stepTitle_Click(object sender, System.EventArgs e)
        {
            int i;
            for (i = 0; i < NUM_STEPS; i++)
                if (stepData[i].stepButton == sender)
                    break;
            if (i == NUM_STEPS)
                return;
            SwitchStep(i);
        }

        /// <summary>
        /// Edits live only on the preview copy until this point; a successful validation copies
        /// them back onto the caller's chart.
        /// </summary>
        private void buttonFinish_Click(object sender, System.EventArgs e)
        {
            if (!Validate())
                return;
            ChartUtilities.CopyGraph(PreviewControl, originalControl);
            DialogResult = DialogResult.OK;
            Close();
        }


        private void buttonCancel_Click(object sender, System.EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// This button is the form's AcceptButton, so pressing Enter runs validation instead of
        /// moving to another step or finishing.
        /// </summary>
        private void buttonValidate_Click(object sender, System.EventArgs e)
        {
            Validate();
        }

        /// <summary>
        /// A cancelled close keeps the stored auto-run setting. Otherwise the value is written as 1
        /// or 0, and only when it differs from the value read at construction.
        /// </summary>
        private void WizardForm_Closing(object sender, CancelEventArgs args)
        {
            if (this.DialogResult == DialogResult.Cancel)
                return;

            if (checkBoxAutoRunWizard.Checked != isAutoRunWizardInitialValue)
            {
                // Registry failures are swallowed so that they can never stop the dialog from
                // closing.
                try
                {
                    using (RegistryKey settings = GetSettingsRegistryKey(true))
                    {
                        settings.SetValue(ResourceKeys.GetString(24460), checkBoxAutoRunWizard.Checked == true ? 1 : 0);
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Opens a key under HKEY_CURRENT_USER whose path joins two resource strings around the
        /// product key. For writing it creates the key when absent; for reading it may return null.
        /// </summary>
        static RegistryKey GetSettingsRegistryKey(bool forWrite)
        {
            RegistryKey reg = Registry.CurrentUser.OpenSubKey(ResourceKeys.GetString(24431) + ProductInfo.QuaveRenKey + ResourceKeys.GetString(24447), forWrite);
            if (reg == null && forWrite)
                return Registry.CurrentUser.CreateSubKey(ResourceKeys.GetString(24431) + ProductInfo.QuaveRenKey + ResourceKeys.GetString(24447));
            return reg;
        }

        /// <summary>
        /// The designer host comes from the argument, or from the first extra parameter when the
        /// argument is null and such a parameter exists. The caller's chart is copied into the
        /// preview, filled with defaults, and step 0 is shown.
        /// </summary>
        public void Init(SharpGraph control, IDesignerHost designerHost, params object[] extraParameters)
        {
            originalControl = control;
            control.SetCanvasFactory(_canvasFactory);
            this.designerHost = designerHost;

            if (designerHost == null && extraParameters.Length > 0)
            {
                this.designerHost = extraParameters[0] as IDesignerHost;
            }

            ChartUtilities.CopyGraph(control, sharpGraphPreview);

            validateControl(sharpGraphPreview);
            SwitchStep(0);
        }

        /// <summary>
        /// Always null; assignments are ignored.
        /// </summary>
        public Item ActiveItem { get { return null; } set { } }

        /// <summary>
        /// Runs only when the preview's data source differs from the original's. The preview takes
        /// the original's data source, then each page already created is notified, except the one
        /// passed as the source of the change. Pages not yet built have a null step and are
        /// skipped.
        /// </summary>
        internal void OnDataSourceChanged(object sourceControl)
        {
            if (this.PreviewControl.DataSource != originalControl.DataSource)
            {
                this.PreviewControl.DataSource = originalControl.DataSource;
                for (int i = 0; i < NUM_STEPS; i++)
                {
                    var step = stepData[i].step as IWizardPage;
                    if (step != null && step != sourceControl)
                        step.OnDatasourceChanged();
                }
            }
        }

        private bool IsWizardAutoStart()
        {
            // Defaults to auto-start when the key or value is missing, and when any exception
            // occurs, such as a stored value that is not an int.
            bool result = true;
            try
            {
                using (RegistryKey settings = GetSettingsRegistryKey(false))
                {
                    if (settings != null)
                    {
                        // GetValue falls back to 1, so a missing value also means auto-start.
                        result = (int)settings.GetValue(ResourceKeys.GetString(24408), 1) != 0;
                    }
                }
            }
            catch (Exception)
            {
            }
            return result;
        }

        /// <summary>
        /// Always null; no series collection editor is supplied by this form.
        /// </summary>
        internal Designer.CollectionEditor SeriesCollectionEditor { get { return null; } }
    }
}
