namespace FarPoint.Win.Spread.DesignTime
{
    /// <summary>The designers' captions: their resource is not among the sources, so each reads as its key.</summary>
    internal static class Description
    {
        public static string FormulaTextBoxDesignerActionList_AttachTo => nameof(FormulaTextBoxDesignerActionList_AttachTo);
        public static string SerializationStatusDialog_Serializing => nameof(SerializationStatusDialog_Serializing);
        public static string SerializationStatusDialog_Gatheringinformation => nameof(SerializationStatusDialog_Gatheringinformation);
        public static string SerializationStatusDialog_Cancelled => nameof(SerializationStatusDialog_Cancelled);
        public static string OpenFileTitle => nameof(OpenFileTitle);
        public static string SaveFileTitle => nameof(SaveFileTitle);
        public static string SheetViewDesigner_EditChart => nameof(SheetViewDesigner_EditChart);
        public static string SpreadChartDesigner_QueryRenameContextMenuStrip => nameof(SpreadChartDesigner_QueryRenameContextMenuStrip);
        public static string SpreadChartDesigner_RenameContextMenuStrip => nameof(SpreadChartDesigner_RenameContextMenuStrip);
        public static string SheetViewDesigner_QueryRenameCharts => nameof(SheetViewDesigner_QueryRenameCharts);
        public static string SheetViewDesigner_QueryRenameChartsContextMenuStrips => nameof(SheetViewDesigner_QueryRenameChartsContextMenuStrips);
        public static string SheetViewDesigner_RenameCharts => nameof(SheetViewDesigner_RenameCharts);
        public static string SheetViewDesigner_Reset => nameof(SheetViewDesigner_Reset);
        public static string SheetViewDesigner_SheetSkinEditor => nameof(SheetViewDesigner_SheetSkinEditor);
        public static string SpreadDesigner_OpenFileFilter => nameof(SpreadDesigner_OpenFileFilter);
        public static string SpreadDesigner_QueryRenameSheets => nameof(SpreadDesigner_QueryRenameSheets);
        public static string SpreadDesigner_QueryRenameSheetsCharts => nameof(SpreadDesigner_QueryRenameSheetsCharts);
        public static string SpreadDesigner_QueryRenameSheetsChartsContextMenuStrips => nameof(SpreadDesigner_QueryRenameSheetsChartsContextMenuStrips);
        public static string SpreadDesigner_QueryReset => nameof(SpreadDesigner_QueryReset);
        public static string SpreadDesigner_RenameSheets => nameof(SpreadDesigner_RenameSheets);
        public static string SpreadDesigner_Reset => nameof(SpreadDesigner_Reset);
        public static string SpreadDesigner_SaveFileFilter => nameof(SpreadDesigner_SaveFileFilter);
        public static string SpreadDesigner_SpreadDesigner => nameof(SpreadDesigner_SpreadDesigner);
        public static string SpreadDesigner_SpreadSkinEditor => nameof(SpreadDesigner_SpreadSkinEditor);
        public static string SpreadDesigner_UnabletoSaveAutoLaunch => nameof(SpreadDesigner_UnabletoSaveAutoLaunch);
    }
}
