/*
 * Holds constant keys for the designer's localized strings. Each key's value is its own name,
 * except two format templates. Callers pass a key, or a formatted template, to a resource lookup.
 * The sealed class with a private constructor cannot be instantiated or subclassed, so its members
 * are reached only as constants.
 */
using System;
using System.Resources;

namespace GrapeCity.QuaveRen.Chart.Globalization
{
    /// <summary>
    ///   String resource keys for the QuaveRen Chart Designer.
    /// </summary>
    internal sealed class UiRes
    {
        /// <summary>
        /// Window title keys, one for each kind of chart the wizard builds.
        /// </summary>
        public const string Wizard_Title_SharpGraph = "Wizard_Title_SharpGraph";
        public const string Wizard_Title_ArChart = "Wizard_Title_ArChart";

        /// <summary>
        /// Step description keys; the name keys below cover the same six steps in the same order,
        /// so a step's name and description pair by suffix.
        /// </summary>
        public const string WizardStep_Desc_ChartType = "WizardStep_Desc_ChartType";
        public const string WizardStep_Desc_Appearance = "WizardStep_Desc_Appearance";
        public const string WizardStep_Desc_DefineSeries = "WizardStep_Desc_DefineSeries";
        public const string WizardStep_Desc_Titles = "WizardStep_Desc_Titles";
        public const string WizardStep_Desc_Axes = "WizardStep_Desc_Axes";
        public const string WizardStep_Desc_Legends = "WizardStep_Desc_Legends";

        public const string WizardStep_Name_ChartType = "WizardStep_Name_ChartType";
        public const string WizardStep_Name_Appearance = "WizardStep_Name_Appearance";
        public const string WizardStep_Name_DefineSeries = "WizardStep_Name_DefineSeries";
        public const string WizardStep_Name_Titles = "WizardStep_Name_Titles";
        public const string WizardStep_Name_Axes = "WizardStep_Name_Axes";
        public const string WizardStep_Name_Legends = "WizardStep_Name_Legends";

        /// <summary>
        /// Names for sub-steps nested inside designer steps.
        /// </summary>
        public const string DesignerSubStep_Name_Axes = "DesignerSubStep_Name_Axes";
        public const string DesignerSubStep_Name_WallRanges = "DesignerSubStep_Name_WallRanges";
        public const string DesignerSubStep_Name_LegendItems = "DesignerSubStep_Name_LegendItems";

        /// <summary>
        /// Message keys; the data source message names a type the designer does not accept.
        /// </summary>
        public const string Message_SelectChartType = "Message_SelectChartType";
        public const string Message_DataSource_NotSupportedType = "Message_DataSource_NotSupportedType";

        public const string String_ValueX = "String_ValueX";
        public const string String_ValueXName = "String_ValueXName";
        public const string String_ValueY = "String_ValueY";
        public const string String_ColumnHeaderNN = "String_ColumnHeaderNN";
        public const string String_Sample = "String_Sample";

        public const string Control_GridLayout_Tooltip = "Control_GridLayout_Tooltip";
        public const string Control_GridLayout_Title = "Control_GridLayout_Title";

        /// <summary>
        /// Default title and error text for the properties pane, plus placeholder text for an empty
        /// list and a none choice in drop-downs.
        /// </summary>
        public const string Control_PropertiesPane_DefTitle = "Control_PropertiesPane_DefTitle";
        public const string Control_PropertiesPane_ErrText = "Control_PropertiesPane_ErrText";
        public const string ListBoxEx_NoItems = "ListBoxEx_NoItems";
        public const string DropDownList_NoneBtnText = "DropDownList_NoneBtnText";
        public const string DropDownList_NoneListItem = "DropDownList_NoneListItem";

        // PtyNameTemplate,EnumTemplate
        public const string LocalizedPropertyNameTemplate = "Property.Name.{0}";
        /// <summary>
        /// Unlike the other keys, these are `String.Format` patterns; formatting the enum one with
        /// "ColorPalette" and "None" gives "Enum_ColorPalette_None", and the property one with
        /// "Series" gives "Property.Name.Series".
        /// </summary>
        public const string LocalizedEnumNameTemplate = "Enum_{0}_{1}";

        /// <summary>
        /// Error keys; the copy and add-item failures each have a title key and a body key for a
        /// message box.
        /// </summary>
        public const string Error_CopyControl_Failed = "Error_CopyControl_Failed";
        public const string Error_CopyControl_MsgTitle = "Error_CopyControl_MsgTitle";
        public const string Error_AddCollectionItem_MsgTitle = "Error_AddCollectionItem_MsgTitle";
        public const string Error_AddCollectionItem_MsgBody = "Error_AddCollectionItem_MsgBody";
        public const string Error_InvalidValueFormat = "Error_InvalidValueFormat";

        /// <summary>
        /// Key for the file dialog filter string used when saving or opening chart files.
        /// </summary>
        public const string SharpGraph_FileFilter = "SharpGraph_FileFilter";

        private UiRes()
        {
        }
    }
}
