/*
 * Builds a smart-panel page for a report's data-output settings. It holds three typed-value
 * editors bound to the report's DataElementName, DataTransform and DataSchema properties, plus a
 * label and two radio buttons choosing DataElementStyle. The constructor builds the controls, then
 * loads the current style into the buttons, and only then marks the page initialized. That way the
 * CheckedChanged events raised during setup are not written back. Once initialized, toggling
 * either button sets the shadow DataElementStyle property to ElementNormal or AttributeNormal.
 */
using System;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.Resources;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
    internal class ReportDataOutputPage : ReportPageBase
    {
        private TypedValueEditor _typedValueElementName;
        private TypedValueEditor _typedValueDataTransform;
        private TypedValueEditor _typedValueDataSchema;
        private ReportViewerWinForms.UI.Controls.LabelEx _labelRenderTextboxesAs;
        private ReportViewerWinForms.UI.Controls.RadioButtonEx _radiobuttonAttributes;
        private ReportViewerWinForms.UI.Controls.RadioButtonEx _radiobuttonElements;
        /// <summary>
        /// Set last in the constructor; the change handler does nothing while this is false.
        /// </summary>
        private readonly bool _isInitialized;

        /// <summary>
        /// Order matters: SetInitialValues needs the buttons created, and must run before the flag
        /// is set.
        /// </summary>
        public ReportDataOutputPage(ReportDesigner reportDesigner)
            : base(reportDesigner)
        {
            InitializeComponent();
            SetInitialValues();
            _isInitialized = true;
        }

        #region Initialization
        /// <summary>
        /// Existing controls are cleared first. The layout manager is kept in ComponentsToDispose
        /// so the page disposes it.
        /// </summary>
        private void InitializeComponent()
        {
            Controls.Clear();

            /* ElementName */
            _typedValueElementName = new TypedValueEditor(ServiceProvider,
                LayoutStyle.LabelAbove, CommonSmartPanel.ElementName, Report, "DataElementName");

            /* DataTransform */
            _typedValueDataTransform = new TypedValueEditor(ServiceProvider,
                LayoutStyle.LabelAbove, ReportSmartPanel.DataTransform, Report, "DataTransform");

            /* DataSchema */
            _typedValueDataSchema = new TypedValueEditor(ServiceProvider,
                LayoutStyle.LabelAbove, ReportSmartPanel.DataSchema, Report, "DataSchema");

            /* RenderTextboxesAs */
            _labelRenderTextboxesAs = new ReportViewerWinForms.UI.Controls.LabelEx(ServiceProvider, null);
            _radiobuttonAttributes = new ReportViewerWinForms.UI.Controls.RadioButtonEx(ServiceProvider);
            _radiobuttonElements = new ReportViewerWinForms.UI.Controls.RadioButtonEx(ServiceProvider);

            using (new SuspendLayoutTransaction(this))
            {
                _labelRenderTextboxesAs.Text = ReportSmartPanel.RenderTextboxesAs;
                _labelRenderTextboxesAs.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
                _labelRenderTextboxesAs.TabIndex = 0;

                _radiobuttonAttributes.Text = ReportSmartPanel.Attributes;
                _radiobuttonAttributes.Checked = true;
                _radiobuttonAttributes.CheckedChanged += OnUIControlChangedCallback;
                _radiobuttonAttributes.Indentions = 1;

                _radiobuttonElements.Text = ReportSmartPanel.Elements;
                _radiobuttonElements.CheckedChanged += OnUIControlChangedCallback;
                _radiobuttonElements.Indentions = 1;

                Controls.Add(_typedValueElementName);
                Controls.Add(_typedValueDataTransform);
                Controls.Add(_typedValueDataSchema);
                Controls.Add(_labelRenderTextboxesAs);
                Controls.Add(_radiobuttonAttributes);
                Controls.Add(_radiobuttonElements);

                //Create the layout manager
                ComponentsToDispose.Add(new StackLayoutManager(this, ServiceProvider));
            }
        }

        /// <summary>
        /// Each branch writes the style implied by its sender's state. For example, Elements
        /// checked gives ElementNormal, and Attributes unchecked also gives ElementNormal, so both
        /// events of one switch agree.
        /// </summary>
        void OnUIControlChangedCallback(object sender, EventArgs e)
        {
            if (!_isInitialized)
                return;
            
            if (sender == _radiobuttonElements)
            {
                if (_radiobuttonElements.Checked)
                    this.SetShadowProperty("DataElementStyle", GrapeCity.QuaveRen.PageReportModel.DataElementStyle.ElementNormal);
                else
                    this.SetShadowProperty("DataElementStyle", GrapeCity.QuaveRen.PageReportModel.DataElementStyle.AttributeNormal); 
            }
            if (sender == _radiobuttonAttributes)
            {
                if (_radiobuttonAttributes.Checked)
                    this.SetShadowProperty("DataElementStyle", GrapeCity.QuaveRen.PageReportModel.DataElementStyle.AttributeNormal);
                else
                    this.SetShadowProperty("DataElementStyle", GrapeCity.QuaveRen.PageReportModel.DataElementStyle.ElementNormal);
            }
        }

        /// <summary>
        /// Attributes starts checked from InitializeComponent, and a null value keeps that default.
        /// Elements is checked only for ElementNormal; any other style leaves it unchecked.
        /// </summary>
        void SetInitialValues()
        {
            object value = Properties["DataElementStyle"];
            if (value != null)
                _radiobuttonElements.Checked = ((GrapeCity.QuaveRen.PageReportModel.DataElementStyle)value) == GrapeCity.QuaveRen.PageReportModel.DataElementStyle.ElementNormal;
        }
        #endregion
         
        #region UserContext
        public override Guid UserContext
        {
            get
            {
                // Identifies this page's help topic.
                return SmartPanelHelpConstants.ReportPropertiesSPDataOutputContext;
            }
        }
        #endregion
    }
}
