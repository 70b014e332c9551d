/*
 * Groups of uint command IDs for the package's menus and toolbars, with no logic; an ID only
 * identifies a command together with a command set GUID such as GuidList.guidARVsPackageCmdSet.
 */
namespace GrapeCity.QuaveRen.VisualStudio
{
	internal class PkgCmdIDList
	{
		//Align Command Ids:
		public const uint cmdAlignToGrid = 0x005;
		/// <summary>
		/// Values don't follow declaration order (Bottom is 0x001, Left 0x003, ToGrid 0x005), so
		/// treat each as a fixed constant rather than an offset from a neighbour.
		/// </summary>
		public const uint cmdAlignLeft = 0x003;
		public const uint cmdAlignRight = 0x004;
		public const uint cmdAlignTop = 0x006;
		public const uint cmdAlignHorizontalCenters = 0x002;
		public const uint cmdAlignBottom = 0x001;

		//Style Command Ids:
		public const uint cmdStyleCombo = 0x072;
		/// <summary>
		/// Each combo ID has a Fill ID exactly one higher: style 0x72/0x73, font 0x74/0x75, size
		/// 0x76/0x77, zoom 0x39/0x3A.
		/// </summary>
		public const uint cmdStyleComboFill = 0x073;
		public const uint cmdFontCombo = 0x074;
		public const uint cmdFontComboFill = 0x075;
		public const uint cmdSizeCombo = 0x076;
		public const uint cmdSizeComboFill = 0x077;
		public const uint cmdZoomCombo = 0x039;
		public const uint cmdZoomComboFill = 0x03A;

		//Size Command Ids:
		public const uint cmdSizeToControlWidth = 0x0025;
		public const uint cmdSizeToControlHeight = 0x0024;
		public const uint cmdSizeToControl = 0x0023;
		/// <summary>
		/// 0x00027 is the same value as 0x27; the extra leading zero changes nothing.
		/// </summary>
		public const uint cmdSizeToGrid = 0x00027;

		// Horizontal Spacing Command Ids:
		public const uint cmdHorizSpaceMakeEqual = 0x0018;
		public const uint cmdHorizSpaceIncrease = 0x0017;
		public const uint cmdHorizSpaceDecrease = 0x0016;
		public const uint cmdHorizSpaceConcatenate = 0x0015;

		// Vertical Spacing Command Ids:
		public const uint cmdVertSpaceMakeEqual = 0x0031;
		public const uint cmdVertSpaceIncrease = 0x0030;
		public const uint cmdVertSpaceDecrease = 0x002F;
		public const uint cmdVertSpaceConcatenate = 0x002E;

		// Order Commands.  Ids:
		public const uint cmdBringToFront = 0x0B;
		public const uint cmdSendToBack = 0x21;

		// Styling Command Ids:
		public const uint cmdBold = 0x34;
		/// <summary>
		/// Bold (0x34) and Indent (0x71) lie outside the 0x19–0x23 range that the other styling IDs
		/// use.
		/// </summary>
		public const uint cmdItalic = 0x19;
		public const uint cmdUnderline = 0x1A;
		public const uint cmdLeftJustify = 0x1B;
		public const uint cmdCenterJustify = 0x1C;
		public const uint cmdRightJustify = 0x1D;
		public const uint cmdFullJustify = 0x1E;
		public const uint cmdBullets = 0x1F;
		public const uint cmdOutdent = 0x20;
		public const uint cmdIndent = 0x71;
		public const uint cmdFontColor = 0x22;
		public const uint cmdLineColor = 0x23;


		// View Commands. Ids:
		public const uint cmdToggleViewExplorer = 0x78;
		public const uint cmdToggleViewLayerList = 0x79;
		/// <summary>
		/// These are hex, so GroupEditor does not directly follow LayerList: 0x79 is 121 and 0x80
		/// is 128, and 0x7A–0x7F aren't assigned in this class.
		/// </summary>
		public const uint cmdToggleViewGroupEditor = 0x80;
		public const uint cmdToggleViewReportsLibrary = 0x81;



		public const uint cmdViewGrid = 0x2B;
		public const uint cmdReorderGroups = 0x2C;
		public const uint cmdSameWidth = 0x32;
		public const uint cmdSameHeight = 0x33;

		public const uint cmdEditOle = 0x38;


		// Launch Designer toolbar command
		public const uint cmdViewMenuExplorer = 0x0537;
		/// <summary>
		/// The four menu-launch IDs run consecutively from 0x0537 to 0x053A, one per tool window
		/// named in the toggle group above.
		/// </summary>
		public const uint cmdViewMenuLayerList = 0x0538;
		public const uint cmdViewMenuGroupEditor = 0x0539;
		public const uint cmdViewMenuReportsLibrary = 0x053A;
		//Launch Converter Dialog
		public const uint cmdRPXConverter = 0x0804;

		/// <summary>
		/// Save and load layout, edit data source and edit settings take 0x0540, 0x0542, 0x0544 and
		/// 0x0545; 0x0541 and 0x0543 aren't assigned here.
		/// </summary>
		public const uint cmdReportSaveLayout = 0x0540;
		public const uint cmdReportLoadLayout = 0x0542;
		public const uint cmdReportEditDataSource = 0x0544;
		public const uint cmdReportEditSettings = 0x0545;

		public const uint cmdInsertPageHF = 0x0600; // Page Header/Footer
		public const uint cmdInsertGroupHF = 0x0601; // Group Header/Footer
		public const uint cmdInsertReportHF = 0x0602; // Report Header/Footer
		public const uint cmdFormatBorder = 0x0603; // Format Borders
		public const uint cmdInsertField = 0x0604; // Field
		/// <summary>
		/// The 0x06xx block holds insert and format commands and the 0x07xx block zoom, font and
		/// colour commands, with the two dialog IDs at 0x0711 and 0x0712.
		/// </summary>
		public const uint cmdZoomOut = 0x0700;
		public const uint cmdZoomIn = 0x0701;
		public const uint cmdFontName = 0x0702;
		public const uint cmdFontSize = 0x0703;
		public const uint cmdForeColor = 0x0704;
		public const uint cmdBackColor = 0x0705;
		public const uint cmdClassName = 0x0706;
		public const uint cmdForeColorDlg = 0x0711;
		public const uint cmdBackColorDlg = 0x0712;
	}
}
