/*
 * Shows five editors, each bound by property name to one of the data set's collation or
 * sensitivity settings: case, kana type, width, accent and the collation itself.
 */
using System;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSet.SmartPanel
{
    internal sealed class DataSetOptionsPage : DataSetBasePage
    {
        /// <summary>
        /// These strings must match the data set's property names exactly, since the editors
        /// resolve the properties by name.
        /// </summary>
        private const string CaseSensitivityPropertyName = "CaseSensitivity";
        private const string CollationPropertyName = "Collation";
        private const string KanatypeSensitivityPropertyName = "KanatypeSensitivity";
        private const string WidthSensitivityPropertyName = "WidthSensitivity";
        private const string AccentSensitivityPropertyName = "AccentSensitivity";

        #region .ctors
        public DataSetOptionsPage(IServiceProvider serviceProvider, IDataSet dataSet)
            : base(serviceProvider, dataSet, "Options_Panel")
        {
            InitializeComponents();
        }
        #endregion

        private void InitializeComponents()
        {
            TypedValueEditor caseSensitivityTypedEditorControl = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove,
                CommonResources.LabelCaseSensitivity, DataSet, CaseSensitivityPropertyName);
            TypedValueEditor kanatypeSensitivityTypedEditorControl = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove,
                CommonResources.LabelKanatypeSensitivity, DataSet, KanatypeSensitivityPropertyName);
            TypedValueEditor widthSensitivityTypedEditorControl = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove,
                CommonResources.LabelWidthSensitivity, DataSet, WidthSensitivityPropertyName);
            TypedValueEditor accentSensitivityTypedEditorControl = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove,
                CommonResources.LabelAccentSensitivity, DataSet, AccentSensitivityPropertyName);
            TypedValueEditor collationTypedEditorControl = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove,
                CommonResources.LabelCollation, DataSet, CollationPropertyName);
            // Controls receive the editors in this array's order, not their creation order, so
            // collation is placed second, right after case sensitivity.
            Controls.AddRange(new System.Windows.Forms.Control[]{
                caseSensitivityTypedEditorControl,
                collationTypedEditorControl,
                kanatypeSensitivityTypedEditorControl,
                widthSensitivityTypedEditorControl,
                accentSensitivityTypedEditorControl});
        }

        /// <summary>
        /// Help context identifier for this page.
        /// </summary>
        public override Guid UserContext
        {
            get
            {
                return SmartPanelHelpConstants.DatasetSPOptionsContext;
            }
        }
    }
}
