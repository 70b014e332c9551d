using System;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls
{
    /// <summary>
    /// Editor for a report item.  This editor has a name editor, a tool tip editor, and a data set name editor.
    /// </summary>
    internal sealed class ReportItemNameTooltipDataSetNameEditor : ReportItemNameAndToolTipEditor
    {
        private TypedValueEditor _dataSetName;

        public ReportItemNameTooltipDataSetNameEditor(IServiceProvider serviceProvider, QuaveRen.PageReportModel.ReportItem reportItem)
            : base(serviceProvider, reportItem)
        {
        }

        /// <summary>
        /// Runs from the base constructor after the name and tool tip editors are added, so the
        /// dataset name editor comes last.
        /// </summary>
        protected override void InitializeComponent()
        {
            base.InitializeComponent();
            _dataSetName = new TypedValueEditor(
                ServiceProvider,
                LayoutStyle.LabelAbove,
                DataSetSmartPanel.DataSetNameLabelText, _component, "DataSetName");
            Controls.Add(_dataSetName);
        }
    }
}
