/*
 * Defines the numeric command IDs the package uses for its toolbar, View menu, report explorer
 * toolbar, context menus and combo boxes. In Visual Studio a command is identified by a
 * command-set GUID together with one of these IDs, so each value has meaning only alongside its
 * command set. The class holds only constants and no state.
 */
using System;

namespace GrapeCity.QuaveRen.VisualStudio
{
	/// <summary>
	/// Summary description for PkgCmdID.
	/// </summary>
	internal class PkgCmdIDList
	{
		/// <summary>
		/// Menu group one ToolBar commands.
		/// </summary>
		public const uint cmdAlignToGrid = 0x0005;
		/// <summary>
		/// Values are hexadecimal and are not listed in numeric order: the alignment IDs run from
		/// 0x0001 to 0x0006, with align-to-grid at 0x0005.
		/// </summary>
		public const uint cmdAlignLeft = 0x0003;
		public const uint cmdAlignRight = 0x0004;
		public const uint cmdAlignTop = 0x0006;
		public const uint cmdAlignHorizontalCenters = 0x0002;
		public const uint cmdAlignBottom = 0x0001;
		/// <summary>
		/// Each combo has a companion Fill ID exactly one higher, for example style 0x0072 with
		/// fill 0x0073; the font, size and zoom combos follow the same pairing.
		/// </summary>
		public const uint cmdStyleCombo = 0x0072;
		public const uint cmdStyleComboFill = 0x0073;
		public const uint cmdFontCombo = 0x0074;
		public const uint cmdFontComboFill = 0x0075;
		public const uint cmdSizeCombo = 0x0076;
		public const uint cmdSizeComboFill = 0x0077;
		public const uint cmdZoomCombo = 0x0039;
		public const uint cmdZoomComboFill = 0x003A;
		public const uint cmdSizeToControlWidth = 0x0025;
		public const uint cmdSizeToControlHeight = 0x0024;
		public const uint cmdSizeToControl = 0x0023;
		public const uint cmdSizeToGrid = 0x0027;
		public const uint cmdHorizSpaceMakeEqual = 0x0018;
		public const uint cmdHorizSpaceIncrease = 0x0017;
		public const uint cmdHorizSpaceDecrease = 0x0016;
		public const uint cmdHorizSpaceConcatenate = 0x0015;
		public const uint cmdVertSpaceMakeEqual = 0x0031;
		public const uint cmdVertSpaceIncrease = 0x0030;
		public const uint cmdVertSpaceDecrease = 0x002F;
		public const uint cmdVertSpaceConcatenate = 0x002E;
		public const uint cmdBringToFront = 0x000B;
		public const uint cmdSendToBack = 0x0021;
		public const uint cmdBold = 0x0034;
		public const uint cmdItalic = 0x0019;
		public const uint cmdUnderline = 0x001a;
		public const uint cmdLeftJustify = 0x001B;
		public const uint cmdCenterJustify = 0x001C;
		public const uint cmdRightJustify = 0x001D;
		public const uint cmdFullJustify = 0x001E;
		public const uint cmdBullets = 0x001F;
		public const uint cmdOutdent = 0x0020;
		public const uint cmdIndent = 0x0071;
		public const uint cmdFontColor = 0x0022;
		public const uint cmdLineColor = 0x0023;
		/// <summary>
		/// These are hexadecimal, so 0x0079 (121) is followed by 0x0080 (128) rather than by
		/// 0x007A.
		/// </summary>
		public const uint cmdToggleViewExplorer = 0x0078;
		public const uint cmdToggleViewLayerList = 0x0079;
		public const uint cmdToggleViewGroupEditor = 0x0080;
		public const uint cmdToggleViewReportsLibrary = 0x0081;
		public const uint cmdViewGrid = 0x002B;
		public const uint cmdReorderGroups = 0x002C;
		public const uint cmdSameWidth = 0x0032;
		public const uint cmdSameHeight = 0x0033;
		public const uint cmdEditOle = 0x0038;

		/// <summary>
		/// Menu group one menu commands.
		/// </summary>
		public const uint cmdViewMenuExplorer = 0x0537;
		/// <summary>
		/// View menu IDs run consecutively from 0x0537 to 0x053A, one for each tool window that
		/// also has a toggle-view ID above.
		/// </summary>
		public const uint cmdViewMenuLayerList = 0x0538;
		public const uint cmdViewMenuGroupEditor = 0x0539;
		public const uint cmdViewMenuReportsLibrary = 0x053A;

		/// <summary>
		/// Converter commands.
		/// </summary>
		public const uint cmdRPXConverter = 0x0804;

		/// <summary>
		/// Report explorer toolbar.
		/// </summary>
		public const uint cmdReportSaveLayout = 0x0540;
		/// <summary>
		/// Report explorer IDs start at 0x0540, and 0x0546 is not used in this group, so connect
		/// and disconnect take 0x0547 and 0x0548.
		/// </summary>
		public const uint cmdReportSaveLayoutToServer = 0x0541;
		public const uint cmdReportLoadLayout = 0x0542;
		public const uint cmdReportLoadLayoutFromServer = 0x0543;
		public const uint cmdReportEditDataSource = 0x0544;
		public const uint cmdReportEditSettings = 0x0545;
		public const uint cmdReportConnectToServer = 0x0547;
		public const uint cmdReportDisconnectFromServer = 0x0548;

		/// <summary>
		/// Context menu report's header and footers header/footer.
		/// </summary>
		public const uint cmdInsertPageHF = 0x0600;
		/// <summary>
		/// Context-menu IDs run upward from 0x0600 through the header/footer, border and
		/// insert-field entries to 0x0604.
		/// </summary>
		public const uint cmdInsertGroupHF = 0x0601;
		public const uint cmdInsertReportHF = 0x0602;

		/// <summary>
		/// Context menu shape.
		/// </summary>
		public const uint cmdFormatBorder = 0x0603;

		/// <summary>
		/// Context menu text boxes insert field.
		/// </summary>
		public const uint cmdInsertField = 0x0604;

		/// <summary>
		/// Combo's command.
		/// </summary>
		public const uint cmdZoomOut = 0x0700;
		/// <summary>
		/// Combo-related IDs form their own block from 0x0700 to 0x0706, and the color dialog IDs
		/// below start at 0x0711.
		/// </summary>
		public const uint cmdZoomIn = 0x0701;
		public const uint cmdFontName = 0x0702;
		public const uint cmdFontSize = 0x0703;
		public const uint cmdForeColor = 0x0704;
		public const uint cmdBackColor = 0x0705;
		public const uint cmdClassName = 0x0706;

		/// <summary>
		/// Context menu shape color options.
		/// </summary>
		public const uint cmdForeColorDlg = 0x0711;
		public const uint cmdBackColorDlg = 0x0712;

		/// <summary>
		/// Constructor.
		/// </summary>
		public PkgCmdIDList()
		{
		}
	}
}
