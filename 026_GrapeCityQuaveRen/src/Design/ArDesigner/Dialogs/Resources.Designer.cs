namespace GrapeCity.QuaveRen.Design.ArDesigner.Dialogs {
#pragma warning disable IDE1006 // Naming Styles

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    internal class Resources {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources() {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((resourceMan == null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("GrapeCity.QuaveRen.Design.ArDesigner.Dialogs.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string cbUnits_Items {
            get {
                return ResourceManager.GetString("cbUnits.Items", resourceCulture);
            }
        }
        
        internal static string cbUnits_Items1 {
            get {
                return ResourceManager.GetString("cbUnits.Items1", resourceCulture);
            }
        }
        
        internal static string CsvConnectionStringEditorForm_buttonAddColumnText {
            get {
                return ResourceManager.GetString("CsvConnectionStringEditorForm_buttonAddColumnText", resourceCulture);
            }
        }
        
        internal static string CsvConnectionStringEditorForm_buttonCancelText {
            get {
                return ResourceManager.GetString("CsvConnectionStringEditorForm_buttonCancelText", resourceCulture);
            }
        }
        
        internal static string CsvConnectionStringEditorForm_buttonDeleteColumnText {
            get {
                return ResourceManager.GetString("CsvConnectionStringEditorForm_buttonDeleteColumnText", resourceCulture);
            }
        }
        
        internal static string CsvConnectionStringEditorForm_buttonGetFromPreviewText {
            get {
                return ResourceManager.GetString("CsvConnectionStringEditorForm_buttonGetFromPreviewText", resourceCulture);
            }
        }
        
        internal static string CsvConnectionStringEditorForm_buttonOkText {
            get {
                return ResourceManager.GetString("CsvConnectionStringEditorForm_buttonOkText", resourceCulture);
            }
        }
        
        internal static string CsvConnectionStringEditorForm_buttonOpenCsvFileText {
            get {
                return ResourceManager.GetString("CsvConnectionStringEditorForm_buttonOpenCsvFileText", resourceCulture);
            }
        }
        
        internal static string CsvConnectionStringEditorForm_checkBoxColumnsHaveHeadersText {
            get {
                return ResourceManager.GetString("CsvConnectionStringEditorForm_checkBoxColumnsHaveHeadersText", resourceCulture);
            }
        }
        
        internal static string CsvConnectionStringEditorForm_checkBoxJoinColumnSeparatorsText {
            get {
                return ResourceManager.GetString("CsvConnectionStringEditorForm_checkBoxJoinColumnSeparatorsText", resourceCulture);
            }
        }
        
        internal static string CsvConnectionStringEditorForm_checkBoxJoinRowSeparatorsText {
            get {
                return ResourceManager.GetString("CsvConnectionStringEditorForm_checkBoxJoinRowSeparatorsText", resourceCulture);
            }
        }
        
        internal static string CsvConnectionStringEditorForm_columnDataTypeHeaderText {
            get {
                return ResourceManager.GetString("CsvConnectionStringEditorForm_columnDataTypeHeaderText", resourceCulture);
            }
        }
        
        internal static string CsvConnectionStringEditorForm_columnNameHeaderText {
            get {
                return ResourceManager.GetString("CsvConnectionStringEditorForm_columnNameHeaderText", resourceCulture);
            }
        }
        
        internal static string CsvConnectionStringEditorForm_columnWidthHeaderText {
            get {
                return ResourceManager.GetString("CsvConnectionStringEditorForm_columnWidthHeaderText", resourceCulture);
            }
        }
        
        internal static string CsvConnectionStringEditorForm_labelColumnSeparatorText {
            get {
                return ResourceManager.GetString("CsvConnectionStringEditorForm_labelColumnSeparatorText", resourceCulture);
            }
        }
        
        internal static string CsvConnectionStringEditorForm_labelColumnsText {
            get {
                return ResourceManager.GetString("CsvConnectionStringEditorForm_labelColumnsText", resourceCulture);
            }
        }
        
        internal static string CsvConnectionStringEditorForm_labelDataTypeText {
            get {
                return ResourceManager.GetString("CsvConnectionStringEditorForm_labelDataTypeText", resourceCulture);
            }
        }
        
        internal static string CsvConnectionStringEditorForm_labelEncodingText {
            get {
                return ResourceManager.GetString("CsvConnectionStringEditorForm_labelEncodingText", resourceCulture);
            }
        }
        
        internal static string CsvConnectionStringEditorForm_labelFilePathText {
            get {
                return ResourceManager.GetString("CsvConnectionStringEditorForm_labelFilePathText", resourceCulture);
            }
        }
        
        internal static string CsvConnectionStringEditorForm_labelLocaleText {
            get {
                return ResourceManager.GetString("CsvConnectionStringEditorForm_labelLocaleText", resourceCulture);
            }
        }
        
        internal static string CsvConnectionStringEditorForm_labelPreviewText {
            get {
                return ResourceManager.GetString("CsvConnectionStringEditorForm_labelPreviewText", resourceCulture);
            }
        }
        
        internal static string CsvConnectionStringEditorForm_labelRowSeparatorText {
            get {
                return ResourceManager.GetString("CsvConnectionStringEditorForm_labelRowSeparatorText", resourceCulture);
            }
        }
        
        internal static string CsvConnectionStringEditorForm_labelSourceText {
            get {
                return ResourceManager.GetString("CsvConnectionStringEditorForm_labelSourceText", resourceCulture);
            }
        }
        
        internal static string CsvConnectionStringEditorForm_labelStartingRowText {
            get {
                return ResourceManager.GetString("CsvConnectionStringEditorForm_labelStartingRowText", resourceCulture);
            }
        }
        
        internal static string CsvConnectionStringEditorForm_labelTextQualifiersText {
            get {
                return ResourceManager.GetString("CsvConnectionStringEditorForm_labelTextQualifiersText", resourceCulture);
            }
        }
        
        internal static string CsvConnectionStringEditorForm_Text {
            get {
                return ResourceManager.GetString("CsvConnectionStringEditorForm_Text", resourceCulture);
            }
        }
        
        internal static string CsvDataSourceControl_btnBuildText {
            get {
                return ResourceManager.GetString("CsvDataSourceControl_btnBuildText", resourceCulture);
            }
        }
        
        internal static string CsvDataSourceControl_lblConnectionStringText {
            get {
                return ResourceManager.GetString("CsvDataSourceControl_lblConnectionStringText", resourceCulture);
            }
        }
        
        internal static string DatasourceDialog_bnCancelText {
            get {
                return ResourceManager.GetString("DatasourceDialog_bnCancelText", resourceCulture);
            }
        }

        internal static string DatasourceDialog_bnOkText {
            get {
                return ResourceManager.GetString("DatasourceDialog_bnOkText", resourceCulture);
            }
        }
        
        internal static string DatasourceDialog_btnOdbcBuildConnectionText {
            get {
                return ResourceManager.GetString("DatasourceDialog_btnOdbcBuildConnectionText", resourceCulture);
            }
        }
        
        internal static string DatasourceDialog_btnOleBuildConnectionText {
            get {
                return ResourceManager.GetString("DatasourceDialog_btnOleBuildConnectionText", resourceCulture);
            }
        }
        
        internal static string DatasourceDialog_btnSqlBuildConnectionText {
            get {
                return ResourceManager.GetString("DatasourceDialog_btnSqlBuildConnectionText", resourceCulture);
            }
        }
        
        internal static string DatasourceDialog_btnVQDText {
            get {
                return ResourceManager.GetString("DatasourceDialog_btnVQDText", resourceCulture);
            }
        }
        
        internal static string DatasourceDialog_odbcConnectionLabelText {
            get {
                return ResourceManager.GetString("DatasourceDialog_odbcConnectionLabelText", resourceCulture);
            }
        }
        
        internal static string DatasourceDialog_odbcQueryLabelText {
            get {
                return ResourceManager.GetString("DatasourceDialog_odbcQueryLabelText", resourceCulture);
            }
        }
        
        internal static string DatasourceDialog_odbcTimeoutLabelText {
            get {
                return ResourceManager.GetString("DatasourceDialog_odbcTimeoutLabelText", resourceCulture);
            }
        }
        
        internal static string DatasourceDialog_oleConnectionLabelText {
            get {
                return ResourceManager.GetString("DatasourceDialog_oleConnectionLabelText", resourceCulture);
            }
        }
        
        internal static string DatasourceDialog_oleQueryLabelText {
            get {
                return ResourceManager.GetString("DatasourceDialog_oleQueryLabelText", resourceCulture);
            }
        }
        
        internal static string DatasourceDialog_oleTimeoutLabelText {
            get {
                return ResourceManager.GetString("DatasourceDialog_oleTimeoutLabelText", resourceCulture);
            }
        }
        
        internal static string DatasourceDialog_sqlConnectionLabelText {
            get {
                return ResourceManager.GetString("DatasourceDialog_sqlConnectionLabelText", resourceCulture);
            }
        }
        
        internal static string DatasourceDialog_sqlQueryLabelText {
            get {
                return ResourceManager.GetString("DatasourceDialog_sqlQueryLabelText", resourceCulture);
            }
        }
        
        internal static string DatasourceDialog_sqlTimeoutLabelText {
            get {
                return ResourceManager.GetString("DatasourceDialog_sqlTimeoutLabelText", resourceCulture);
            }
        }
        
        internal static string DatasourceDialog_Text {
            get {
                return ResourceManager.GetString("DatasourceDialog_Text", resourceCulture);
            }
        }
        
        internal static string DatasourceDialog_unboundDescriptionText {
            get {
                return ResourceManager.GetString("DatasourceDialog_unboundDescriptionText", resourceCulture);
            }
        }
        
        internal static string DatasourceDialog_unboundPageText {
            get {
                return ResourceManager.GetString("DatasourceDialog_unboundPageText", resourceCulture);
            }
        }
        
        internal static string DatasourceDialog_xmlFileLabelText {
            get {
                return ResourceManager.GetString("DatasourceDialog_xmlFileLabelText", resourceCulture);
            }
        }
        
        internal static string DatasourceDialog_xmlRecordsetLabelText {
            get {
                return ResourceManager.GetString("DatasourceDialog_xmlRecordsetLabelText", resourceCulture);
            }
        }
        
        internal static string DDColorDropDown_textBox1Text {
            get {
                return ResourceManager.GetString("DDColorDropDown_textBox1Text", resourceCulture);
            }
        }
        
        internal static string DeletePrompt_bnNoText {
            get {
                return ResourceManager.GetString("DeletePrompt_bnNoText", resourceCulture);
            }
        }
        
        internal static string DeletePrompt_bnYesText {
            get {
                return ResourceManager.GetString("DeletePrompt_bnYesText", resourceCulture);
            }
        }
        
        internal static string DeletePrompt_cbDontDisplayText {
            get {
                return ResourceManager.GetString("DeletePrompt_cbDontDisplayText", resourceCulture);
            }
        }
        
        internal static string DeletePrompt_Text {
            get {
                return ResourceManager.GetString("DeletePrompt_Text", resourceCulture);
            }
        }
        
        internal static string ErrorDialog_bnOkText {
            get {
                return ResourceManager.GetString("ErrorDialog_bnOkText", resourceCulture);
            }
        }
        
        internal static string ErrorDialog_Text {
            get {
                return ResourceManager.GetString("ErrorDialog_Text", resourceCulture);
            }
        }
        
        internal static string FormatBorderDialog_btnCancelText {
            get {
                return ResourceManager.GetString("FormatBorderDialog_btnCancelText", resourceCulture);
            }
        }
        
        internal static string FormatBorderDialog_btnOkText {
            get {
                return ResourceManager.GetString("FormatBorderDialog_btnOkText", resourceCulture);
            }
        }
        
        internal static string FormatBorderDialog_chkShadowText {
            get {
                return ResourceManager.GetString("FormatBorderDialog_chkShadowText", resourceCulture);
            }
        }
        
        internal static string FormatBorderDialog_grpPresetsText {
            get {
                return ResourceManager.GetString("FormatBorderDialog_grpPresetsText", resourceCulture);
            }
        }
        
        internal static string FormatBorderDialog_grpPreviewText {
            get {
                return ResourceManager.GetString("FormatBorderDialog_grpPreviewText", resourceCulture);
            }
        }
        
        internal static string FormatBorderDialog_label1Text {
            get {
                return ResourceManager.GetString("FormatBorderDialog_label1Text", resourceCulture);
            }
        }
        
        internal static string FormatBorderDialog_lblPreviewTextText {
            get {
                return ResourceManager.GetString("FormatBorderDialog_lblPreviewTextText", resourceCulture);
            }
        }
        
        internal static string FormatBorderDialog_Text {
            get {
                return ResourceManager.GetString("FormatBorderDialog_Text", resourceCulture);
            }
        }
        
        internal static string GridSettingsSheet_cbDeletePromptText {
            get {
                return ResourceManager.GetString("GridSettingsSheet_cbDeletePromptText", resourceCulture);
            }
        }
        
        internal static string GridSettingsSheet_cbSnapGridText {
            get {
                return ResourceManager.GetString("GridSettingsSheet_cbSnapGridText", resourceCulture);
            }
        }
        
        internal static string GridSettingsSheet_cbSnapLinesText {
            get {
                return ResourceManager.GetString("GridSettingsSheet_cbSnapLinesText", resourceCulture);
            }
        }
        
        internal static string GridSettingsSheet_checkBox2Text {
            get {
                return ResourceManager.GetString("GridSettingsSheet_checkBox2Text", resourceCulture);
            }
        }
        
        internal static string GridSettingsSheet_checkBoxDimLinesText {
            get {
                return ResourceManager.GetString("GridSettingsSheet_checkBoxDimLinesText", resourceCulture);
            }
        }
        
        internal static string GridSettingsSheet_chkShowGridText {
            get {
                return ResourceManager.GetString("GridSettingsSheet_chkShowGridText", resourceCulture);
            }
        }
        
        internal static string GridSettingsSheet_gbxLayoutModeText {
            get {
                return ResourceManager.GetString("GridSettingsSheet_gbxLayoutModeText", resourceCulture);
            }
        }
        
        internal static string GridSettingsSheet_gridModeGroupBoxText {
            get {
                return ResourceManager.GetString("GridSettingsSheet_gridModeGroupBoxText", resourceCulture);
            }
        }
        
        internal static string GridSettingsSheet_label1Text {
            get {
                return ResourceManager.GetString("GridSettingsSheet_label1Text", resourceCulture);
            }
        }
        
        internal static string GridSettingsSheet_label2Text {
            get {
                return ResourceManager.GetString("GridSettingsSheet_label2Text", resourceCulture);
            }
        }
        
        internal static string GridSettingsSheet_label3Text {
            get {
                return ResourceManager.GetString("GridSettingsSheet_label3Text", resourceCulture);
            }
        }
        
        internal static string GridSettingsSheet_label4Text {
            get {
                return ResourceManager.GetString("GridSettingsSheet_label4Text", resourceCulture);
            }
        }
        
        internal static string GridSettingsSheet_radioButton1Text {
            get {
                return ResourceManager.GetString("GridSettingsSheet_radioButton1Text", resourceCulture);
            }
        }
        
        internal static string GridSettingsSheet_radioButton2Text {
            get {
                return ResourceManager.GetString("GridSettingsSheet_radioButton2Text", resourceCulture);
            }
        }
        
        internal static string GridSettingsSheet_snapLinesLabel1Text {
            get {
                return ResourceManager.GetString("GridSettingsSheet_snapLinesLabel1Text", resourceCulture);
            }
        }
        
        internal static string lblEvent_Text {
            get {
                return ResourceManager.GetString("lblEvent.Text", resourceCulture);
            }
        }
        
        internal static string lblObject_Text {
            get {
                return ResourceManager.GetString("lblObject.Text", resourceCulture);
            }
        }
        
        internal static string m_cbCollate_Items {
            get {
                return ResourceManager.GetString("m_cbCollate.Items", resourceCulture);
            }
        }
        
        internal static string m_cbCollate_Items1 {
            get {
                return ResourceManager.GetString("m_cbCollate.Items1", resourceCulture);
            }
        }
        
        internal static string m_cbCollate_Items2 {
            get {
                return ResourceManager.GetString("m_cbCollate.Items2", resourceCulture);
            }
        }
        
        internal static string m_cbDuplex_Items {
            get {
                return ResourceManager.GetString("m_cbDuplex.Items", resourceCulture);
            }
        }
        
        internal static string m_cbDuplex_Items1 {
            get {
                return ResourceManager.GetString("m_cbDuplex.Items1", resourceCulture);
            }
        }
        
        internal static string m_cbDuplex_Items2 {
            get {
                return ResourceManager.GetString("m_cbDuplex.Items2", resourceCulture);
            }
        }
        
        internal static string m_cbDuplex_Items3 {
            get {
                return ResourceManager.GetString("m_cbDuplex.Items3", resourceCulture);
            }
        }
        
        internal static string NewStyleDialog_btnCancelText {
            get {
                return ResourceManager.GetString("NewStyleDialog_btnCancelText", resourceCulture);
            }
        }
        
        internal static string NewStyleDialog_btnOKText {
            get {
                return ResourceManager.GetString("NewStyleDialog_btnOKText", resourceCulture);
            }
        }

        internal static string NewStyleDialog_label1Text {
            get {
                return ResourceManager.GetString("NewStyleDialog_label1Text", resourceCulture);
            }
        }
        
        internal static string NewStyleDialog_label2Text {
            get {
                return ResourceManager.GetString("NewStyleDialog_label2Text", resourceCulture);
            }
        }
        
        internal static string NewStyleDialog_Text {
            get {
                return ResourceManager.GetString("NewStyleDialog_Text", resourceCulture);
            }
        }
        
        internal static string OutputFormatDialog_btnApplyText {
            get {
                return ResourceManager.GetString("OutputFormatDialog_btnApplyText", resourceCulture);
            }
        }
        
        internal static string OutputFormatDialog_btnCancelText {
            get {
                return ResourceManager.GetString("OutputFormatDialog_btnCancelText", resourceCulture);
            }
        }
        
        internal static string OutputFormatDialog_btnOkText {
            get {
                return ResourceManager.GetString("OutputFormatDialog_btnOkText", resourceCulture);
            }
        }
        
        internal static string OutputFormatDialog_chkUseThousandsSepText {
            get {
                return ResourceManager.GetString("OutputFormatDialog_chkUseThousandsSepText", resourceCulture);
            }
        }
        
        internal static string OutputFormatDialog_grpSampleText {
            get {
                return ResourceManager.GetString("OutputFormatDialog_grpSampleText", resourceCulture);
            }
        }
        
        internal static string OutputFormatDialog_lblCategoryText {
            get {
                return ResourceManager.GetString("OutputFormatDialog_lblCategoryText", resourceCulture);
            }
        }
        
        internal static string OutputFormatDialog_lblDecimalPlacesText {
            get {
                return ResourceManager.GetString("OutputFormatDialog_lblDecimalPlacesText", resourceCulture);
            }
        }
        
        internal static string OutputFormatDialog_lblGeneralText {
            get {
                return ResourceManager.GetString("OutputFormatDialog_lblGeneralText", resourceCulture);
            }
        }
        
        internal static string OutputFormatDialog_lblNegativeNumbersText {
            get {
                return ResourceManager.GetString("OutputFormatDialog_lblNegativeNumbersText", resourceCulture);
            }
        }
        
        internal static string OutputFormatDialog_lblSymbolText {
            get {
                return ResourceManager.GetString("OutputFormatDialog_lblSymbolText", resourceCulture);
            }
        }
        
        internal static string OutputFormatDialog_Text {
            get {
                return ResourceManager.GetString("OutputFormatDialog_Text", resourceCulture);
            }
        }
        
        internal static string OutputFormatDialog_txtCustomFormatText {
            get {
                return ResourceManager.GetString("OutputFormatDialog_txtCustomFormatText", resourceCulture);
            }
        }
        
        internal static string PageSettingsSheet_checkMirrorText {
            get {
                return ResourceManager.GetString("PageSettingsSheet_checkMirrorText", resourceCulture);
            }
        }
        
        internal static string PageSettingsSheet_lblBottomMarginText {
            get {
                return ResourceManager.GetString("PageSettingsSheet_lblBottomMarginText", resourceCulture);
            }
        }
        
        internal static string PageSettingsSheet_lblGutterText {
            get {
                return ResourceManager.GetString("PageSettingsSheet_lblGutterText", resourceCulture);
            }
        }
        
        internal static string PageSettingsSheet_lblLeftMarginText {
            get {
                return ResourceManager.GetString("PageSettingsSheet_lblLeftMarginText", resourceCulture);
            }
        }
        
        internal static string PageSettingsSheet_lblRightMarginText {
            get {
                return ResourceManager.GetString("PageSettingsSheet_lblRightMarginText", resourceCulture);
            }
        }
        
        internal static string PageSettingsSheet_lblTopMarginText {
            get {
                return ResourceManager.GetString("PageSettingsSheet_lblTopMarginText", resourceCulture);
            }
        }
        
        internal static string PageSettingsSheet_m_gbPreviewText {
            get {
                return ResourceManager.GetString("PageSettingsSheet_m_gbPreviewText", resourceCulture);
            }
        }
        
        internal static string PrinterSettingsSheet_label1Text {
            get {
                return ResourceManager.GetString("PrinterSettingsSheet_label1Text", resourceCulture);
            }
        }
        
        internal static string PrinterSettingsSheet_label2Text {
            get {
                return ResourceManager.GetString("PrinterSettingsSheet_label2Text", resourceCulture);
            }
        }

        internal static string PrinterSettingsSheet_label3Text {
            get {
                return ResourceManager.GetString("PrinterSettingsSheet_label3Text", resourceCulture);
            }
        }
        
        internal static string PrinterSettingsSheet_label4Text {
            get {
                return ResourceManager.GetString("PrinterSettingsSheet_label4Text", resourceCulture);
            }
        }
        
        internal static string PrinterSettingsSheet_label5Text {
            get {
                return ResourceManager.GetString("PrinterSettingsSheet_label5Text", resourceCulture);
            }
        }
        
        internal static string PrinterSettingsSheet_label6Text {
            get {
                return ResourceManager.GetString("PrinterSettingsSheet_label6Text", resourceCulture);
            }
        }
        
        internal static string PrinterSettingsSheet_m_gbOrientationText {
            get {
                return ResourceManager.GetString("PrinterSettingsSheet_m_gbOrientationText", resourceCulture);
            }
        }
        
        internal static string PrinterSettingsSheet_m_gbPreviewText {
            get {
                return ResourceManager.GetString("PrinterSettingsSheet_m_gbPreviewText", resourceCulture);
            }
        }
        
        internal static string PrinterSettingsSheet_m_rbnDefaultText {
            get {
                return ResourceManager.GetString("PrinterSettingsSheet_m_rbnDefaultText", resourceCulture);
            }
        }
        
        internal static string PrinterSettingsSheet_m_rbnLandscapeText {
            get {
                return ResourceManager.GetString("PrinterSettingsSheet_m_rbnLandscapeText", resourceCulture);
            }
        }
        
        internal static string PrinterSettingsSheet_m_rbnPortraitText {
            get {
                return ResourceManager.GetString("PrinterSettingsSheet_m_rbnPortraitText", resourceCulture);
            }
        }
        
        internal static string ReOrderDialog_btnCancelText {
            get {
                return ResourceManager.GetString("ReOrderDialog_btnCancelText", resourceCulture);
            }
        }
        
        internal static string ReOrderDialog_btnOkText {
            get {
                return ResourceManager.GetString("ReOrderDialog_btnOkText", resourceCulture);
            }
        }
        
        internal static string ReOrderDialog_lblGroupsText {
            get {
                return ResourceManager.GetString("ReOrderDialog_lblGroupsText", resourceCulture);
            }
        }
        
        internal static string ReOrderDialog_sbPanelText {
            get {
                return ResourceManager.GetString("ReOrderDialog_sbPanelText", resourceCulture);
            }
        }
        
        internal static string ReOrderDialog_Text {
            get {
                return ResourceManager.GetString("ReOrderDialog_Text", resourceCulture);
            }
        }
        
        internal static string ReportSettingsDlg_btnCancelText {
            get {
                return ResourceManager.GetString("ReportSettingsDlg_btnCancelText", resourceCulture);
            }
        }
        
        internal static string ReportSettingsDlg_btnOkText {
            get {
                return ResourceManager.GetString("ReportSettingsDlg_btnOkText", resourceCulture);
            }
        }
        
        internal static string ReportSettingsDlg_Text {
            get {
                return ResourceManager.GetString("ReportSettingsDlg_Text", resourceCulture);
            }
        }
        
        internal static string RichEditInsertFieldDlg_btnCancelText {
            get {
                return ResourceManager.GetString("RichEditInsertFieldDlg_btnCancelText", resourceCulture);
            }
        }
        
        internal static string RichEditInsertFieldDlg_btnOKText {
            get {
                return ResourceManager.GetString("RichEditInsertFieldDlg_btnOKText", resourceCulture);
            }
        }
        
        internal static string RichEditInsertFieldDlg_label1Text {
            get {
                return ResourceManager.GetString("RichEditInsertFieldDlg_label1Text", resourceCulture);
            }
        }
        
        internal static string RichEditInsertFieldDlg_Text {
            get {
                return ResourceManager.GetString("RichEditInsertFieldDlg_Text", resourceCulture);
            }
        }
        
        internal static string StyleSettingsSheet_bExportText {
            get {
                return ResourceManager.GetString("StyleSettingsSheet_bExportText", resourceCulture);
            }
        }
        
        internal static string StyleSettingsSheet_bImportText {
            get {
                return ResourceManager.GetString("StyleSettingsSheet_bImportText", resourceCulture);
            }
        }
        
        internal static string StyleSettingsSheet_btnDeleteStyleText {
            get {
                return ResourceManager.GetString("StyleSettingsSheet_btnDeleteStyleText", resourceCulture);
            }
        }
        
        internal static string StyleSettingsSheet_btnNewStyleText {
            get {
                return ResourceManager.GetString("StyleSettingsSheet_btnNewStyleText", resourceCulture);
            }
        }
        
        internal static string StyleSettingsSheet_label10Text {
            get {
                return ResourceManager.GetString("StyleSettingsSheet_label10Text", resourceCulture);
            }
        }
        
        internal static string StyleSettingsSheet_label1Text {
            get {
                return ResourceManager.GetString("StyleSettingsSheet_label1Text", resourceCulture);
            }
        }
        
        internal static string StyleSettingsSheet_label2Text {
            get {
                return ResourceManager.GetString("StyleSettingsSheet_label2Text", resourceCulture);
            }
        }
        
        internal static string StyleSettingsSheet_label3Text {
            get {
                return ResourceManager.GetString("StyleSettingsSheet_label3Text", resourceCulture);
            }
        }
        
        internal static string StyleSettingsSheet_label4Text {
            get {
                return ResourceManager.GetString("StyleSettingsSheet_label4Text", resourceCulture);
            }
        }
        
        internal static string StyleSettingsSheet_label5Text {
            get {
                return ResourceManager.GetString("StyleSettingsSheet_label5Text", resourceCulture);
            }
        }
        
        internal static string StyleSettingsSheet_label6Text {
            get {
                return ResourceManager.GetString("StyleSettingsSheet_label6Text", resourceCulture);
            }
        }
        
        internal static string StyleSettingsSheet_label7Text {
            get {
                return ResourceManager.GetString("StyleSettingsSheet_label7Text", resourceCulture);
            }
        }
        
        internal static string StyleSettingsSheet_label8Text {
            get {
                return ResourceManager.GetString("StyleSettingsSheet_label8Text", resourceCulture);
            }
        }
        
        internal static string StyleSettingsSheet_label9Text {
            get {
                return ResourceManager.GetString("StyleSettingsSheet_label9Text", resourceCulture);
            }
        }
        
        internal static string StyleSettingsSheet_labelScriptText {
            get {
                return ResourceManager.GetString("StyleSettingsSheet_labelScriptText", resourceCulture);
            }
        }
    }
#pragma warning restore IDE1006 // Naming Styles
}
