/*
 * Defines the report designer's command identifiers as static readonly CommandID fields. Static
 * initializers create them once, on the class's first use. Every field except ViewCode goes
 * through ArCmd, so these fields share one command-set GUID and differ only by their integer ID.
 * ViewCode instead pairs ID 333 with the GUID of the standard Delete command. Handlers and menu
 * lookups match a CommandID on both GUID and ID, so changing a number here changes which handler a
 * command reaches.
 */
using System;
using System.ComponentModel.Design;

namespace GrapeCity.QuaveRen.Design.ArDesigner.ReportDesigner
{
    internal static class ARMenuCommands
    {
        /// <summary>
        /// Wraps the ID with the shared guidARCmdSet GUID. Two fields given the same integer would
        /// therefore be equal CommandIDs and could not be told apart by a menu command service.
        /// </summary>
        private static CommandID ArCmd(int cmdId)
        {
            return new CommandID(Guids.guidARCmdSet, cmdId);
        }

        public static readonly CommandID EditOle = ArCmd(56);
        /// <summary>
        /// This must stay above ViewCode: static field initializers run in textual order, and
        /// moving it below would let ViewCode be built while this field still holds Guid.Empty.
        /// </summary>
        private static readonly Guid StandardCommandsGuid = StandardCommands.Delete.Guid;
        /// <summary>
        /// Uses the standard command set's GUID rather than ArCmd, so ID 333 is looked up in that
        /// set and cannot clash with the designer's own IDs.
        /// </summary>
        public static readonly CommandID ViewCode = new CommandID(StandardCommandsGuid, 333);

        /// <summary>
        /// From here to the end, each field goes through ArCmd. The IDs are not in numeric order
        /// (Indent's 113 sits between Outdent's 32 and FontColor's 34), so check the whole list for
        /// duplicates before choosing a new number.
        /// </summary>
        public static readonly CommandID SelectedObjectMenu = ArCmd(5376);
        public static readonly CommandID SelectedSectionMenu = ArCmd(5888);
        public static readonly CommandID SelectedRtfMenu = ArCmd(6144);
        public static readonly CommandID SelectedScriptEditorMenu = ArCmd(6145);
        public static readonly CommandID QuaveRenMenu = ArCmd(4864);
        public static readonly CommandID StyleCombo = ArCmd(114);
        public static readonly CommandID StyleComboFill = ArCmd(115);
        public static readonly CommandID FontCombo = ArCmd(116);
        public static readonly CommandID FontComboFill = ArCmd(117);
        public static readonly CommandID SizeCombo = ArCmd(118);
        public static readonly CommandID SizeComboFill = ArCmd(119);
        public static readonly CommandID Bold = ArCmd(52);
        public static readonly CommandID Italic = ArCmd(25);
        public static readonly CommandID Underline = ArCmd(26);
        public static readonly CommandID LeftJustify = ArCmd(27);
        public static readonly CommandID CenterJustify = ArCmd(28);
        public static readonly CommandID RightJustify = ArCmd(29);
        public static readonly CommandID FullJustify = ArCmd(30);
        /// <summary>
        /// These three IDs are grouped apart from the horizontal justify IDs 27 to 30, so a new ID
        /// near 2057 must also be checked against ArrowKey's 2048 to SmartDialogProperties' 2053
        /// further down.
        /// </summary>
        public static readonly CommandID TopJustify = ArCmd(2057);
        public static readonly CommandID MiddleJustify = ArCmd(2058);
        public static readonly CommandID BottomJustify = ArCmd(2059);
        public static readonly CommandID Bullets = ArCmd(31);
        public static readonly CommandID Outdent = ArCmd(32);
        public static readonly CommandID Indent = ArCmd(113);
        public static readonly CommandID FontColor = ArCmd(34);
        public static readonly CommandID LineColor = ArCmd(35);
        public static readonly CommandID LineStyle = ArCmd(36);
        public static readonly CommandID ToggleViewExplorer = ArCmd(37);
        public static readonly CommandID FullScreen = ArCmd(38);
        public static readonly CommandID ToggleViewGrid = ArCmd(43);
        public static readonly CommandID GridMode = ArCmd(46);
        public static readonly CommandID ToggleSnapToGrid = ArCmd(47);
        public static readonly CommandID ToggleSnapToLines = ArCmd(48);
        public static readonly CommandID ToggleDimensionLines = ArCmd(45);
        public static readonly CommandID ReorderGroups = ArCmd(44);
        public static readonly CommandID ViewMenuExplorer = ArCmd(1335);
        public static readonly CommandID ReportSaveLayout = ArCmd(1344);
        public static readonly CommandID ReportLoadLayout = ArCmd(1346);
        public static readonly CommandID ReportEditDataSource = ArCmd(1348);
        public static readonly CommandID ReportEditSettings = ArCmd(1349);
        public static readonly CommandID ReportWizard = ArCmd(1350);
        public static readonly CommandID InsertSection = ArCmd(5633);
        public static readonly CommandID InsertPageHF = ArCmd(1536);
        public static readonly CommandID InsertGroupHF = ArCmd(1537);
        public static readonly CommandID InsertReportHF = ArCmd(1538);
        public static readonly CommandID FormatBorder = ArCmd(1539);
        public static readonly CommandID InsertField = ArCmd(1540);
        public static readonly CommandID ZoomOut = ArCmd(1792);
        public static readonly CommandID ZoomIn = ArCmd(1793);
        public static readonly CommandID FontName = ArCmd(1794);
        public static readonly CommandID FontSize = ArCmd(1795);
        public static readonly CommandID ForeColor = ArCmd(1796);
        public static readonly CommandID BackColor = ArCmd(1797);
        public static readonly CommandID ClassName = ArCmd(1798);
        public static readonly CommandID ZoomActual = ArCmd(1799);
        public static readonly CommandID ZoomValue = ArCmd(1800);
        public static readonly CommandID MouseModeSelect = ArCmd(1801);
        public static readonly CommandID MouseModePan = ArCmd(1808);
        public static readonly CommandID ForeColorDlg = ArCmd(1809);
        public static readonly CommandID BackColorDlg = ArCmd(1810);
        public static readonly CommandID ArrowKey = ArCmd(2048);
        public static readonly CommandID ChangeSelection = ArCmd(2049);
        public static readonly CommandID ToggleEditMode = ArCmd(2050);
        public static readonly CommandID ParentSelection = ArCmd(2051);
        public static readonly CommandID SmartDialogProperties = ArCmd(2053);
    }
}
