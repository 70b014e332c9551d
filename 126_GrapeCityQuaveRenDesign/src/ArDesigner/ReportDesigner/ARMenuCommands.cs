/*
 * Declares fixed CommandID values that designer menu and toolbar handlers can use to register and
 * look up commands. Most fields come from ArCmd, which pairs a small integer with the single
 * command-set Guid held in Guids.guidARCmdSet. ViewCode instead uses the Guid of the framework's
 * standard Delete command, and StandardCommandsEx builds two more IDs on
 * Guids.guidVSStandardCommandSet97. All values are static readonly fields, created once when each
 * class is initialized.
 */
using System;
using System.ComponentModel.Design;
using System.Diagnostics.CodeAnalysis;

namespace GrapeCity.QuaveRen.Design.ArDesigner.ReportDesigner
{
	/// <summary>
	/// Удобный организатор команд меню	
	/// </summary>
	internal static class ARMenuCommands
	{
		/// <summary>
		/// This field must stay declared above ViewCode. Static field initializers run in textual
		/// order, so if it were moved below, ViewCode would be built while this field still held
		/// Guid.Empty.
		/// </summary>
		private static readonly Guid StandardCommandsGuid = StandardCommands.Delete.Guid;

		/// <summary>
		/// Every ArCmd number in this class is distinct. CommandID equality compares both the Guid
		/// and the number, so reusing a number would make two fields equal and let one command's
		/// handler catch the other's.
		/// </summary>
		public static readonly CommandID EditOle = ArCmd(56);
		/// <summary>
		/// ViewCode takes number 333 on the standard commands' Guid rather than the ArCmd Guid. Any
		/// lookup must pair it with that Guid.
		/// </summary>
		public static readonly CommandID ViewCode = new CommandID(StandardCommandsGuid, 333);

		public static readonly CommandID SelectedObjectMenu = ArCmd(5376);
		public static readonly CommandID SelectedSectionMenu = ArCmd(5888);
		public static readonly CommandID SelectedRtfMenu = ArCmd(6144);
		/// <summary>
		/// This value is one past SelectedRtfMenu (6144 and 6145). Any new ID placed near these two
		/// has to avoid both numbers.
		/// </summary>
		public static readonly CommandID SelectedScriptEditorMenu = ArCmd(6145);
		public static readonly CommandID QuaveRenMenu = ArCmd(4864);

		/// <summary>
		/// Each combo ID is followed by a Fill ID exactly one higher. For example, StyleCombo is
		/// 114 and StyleComboFill is 115, and the pattern runs up to SizeCombo 118 and
		/// SizeComboFill 119.
		/// </summary>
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

		public static readonly CommandID NoBorder = ArCmd(272);
		public static readonly CommandID TopBorder = ArCmd(273);
		public static readonly CommandID BottomBorder = ArCmd(274);
		public static readonly CommandID LeftBorder = ArCmd(275);
		public static readonly CommandID RightBorder = ArCmd(276);
		public static readonly CommandID BordersAll = ArCmd(277);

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

        /// <summary>
        /// InsertSection (5633) sits well outside the 1536–1541 run that follows it. The order of
        /// declaration does not follow numeric order.
        /// </summary>
        public static readonly CommandID InsertSection = ArCmd(5633);
        public static readonly CommandID InsertPageHF = ArCmd(1536);
        public static readonly CommandID InsertGroupHF = ArCmd(1537);
        public static readonly CommandID InsertReportHF = ArCmd(1538);
        public static readonly CommandID FormatBorder = ArCmd(1539);
        public static readonly CommandID InsertField = ArCmd(1540);
        public static readonly CommandID BorderColor = ArCmd(1541);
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
        public static readonly CommandID ForeColorDlg= ArCmd(1809);
        public static readonly CommandID BackColorDlg = ArCmd(1810);
        public static readonly CommandID ArrowKey = ArCmd(2048);
        public static readonly CommandID ChangeSelection = ArCmd(2049);
		public static readonly CommandID ToggleEditMode = ArCmd(2050);
		public static readonly CommandID ParentSelection = ArCmd(2051);
		public static readonly CommandID SmartDialogProperties = ArCmd(2053);

		/// <summary>
		/// Each call allocates a new CommandID. Because every field calls this once during type
		/// initialization, each field keeps a single instance. Code that compares these IDs should
		/// therefore rely on CommandID equality, not reference identity.
		/// </summary>
		private static CommandID ArCmd(int cmdId)
		{
			return new CommandID(Guids.guidARCmdSet, cmdId);
		}
    }

    [SuppressMessage("ReSharper", "InconsistentNaming")]
    internal static class StandardCommandsEx
    {
        /// <summary>
        /// These numbers are declared as const, unlike the CommandID fields. As constants, they can
        /// be used in switch labels or attribute arguments.
        /// </summary>
        internal const int cmdidMultiLevelUndoList = 0x12A;
        internal const int cmdidMultiLevelRedoList = 0x12B;

        /// <summary>
        /// This builds a CommandID from the constant above and the Guid in Guids. It equals any
        /// other CommandID built with the same Guid and the number 0x12A.
        /// </summary>
        public static readonly CommandID MultiLevelUndoList = new CommandID(Guids.guidVSStandardCommandSet97, cmdidMultiLevelUndoList);
        public static readonly CommandID MultiLevelRedoList = new CommandID(Guids.guidVSStandardCommandSet97, cmdidMultiLevelRedoList);
    }
}
