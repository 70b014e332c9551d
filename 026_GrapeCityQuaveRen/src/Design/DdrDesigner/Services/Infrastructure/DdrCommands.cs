/*
 * Collects the command identifiers used by the designer's menus and toolbars. A CommandID pairs a
 * group Guid with a number, and CommandID equality compares both, so a number only needs to be
 * unique within its group. The integer constants at the top are compile-time values reused to
 * build the Data Explorer commands. The CommandIDs are static readonly because CommandID is a
 * class. Static initializers run in textual order, so each Guid field declared here sits above the
 * first field that reads it.
 */
using System.ComponentModel.Design;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure
{
	using System;

	/// <summary>
	/// Commands defined in the menus.
	/// </summary>
	static internal class DdrCommands
	{
		/// <summary>The selected script editor menu id</summary>
		internal const int SelectedScriptEditordMenuId = 10;
		/// <summary>Add Data Item</summary>
		internal const int AddID = 0x0000;
		/// <summary>Data Explorer - Add Datasource</summary>
		internal const int AddDataSourceID = 0x0001;
		/// <summary>Data Explorer - Add Datatset</summary>
		internal const int AddDataSetID = 0x0002;
		/// <summary>Data Explorer - Add Parameter</summary>
		internal const int AddParameterID = 0x0003;
		/// <summary>Data Explorer - Add Embedded Image</summary>
		internal const int AddEmbeddedImageID = 0x0004;
		/// <summary>Data Explorer - Edit</summary>
		internal const int EditID = 0x0005;
		/// <summary>Data Explorer - Remove</summary>
		internal const int RemoveID = 0x0006;
		/// <summary>Data Explorer - Shared Datasource</summary>
		internal const int ShareDataSourceID = 0x0007;
		/// <summary>Data Explorer - Edit Shared Datasource</summary>
		internal const int EditSharedDataSourceID = 0x0008;
		/// <summary>Context menu for each child node in the Data Explorer Tree</summary>
		internal const int DataExplorerMenuCommandID = 0x0009;
		/// <summary>Add Embedded StyleSheet</summary>
		internal const int AddEmbeddedStyleSheetID = 0x000A;
		/// <summary>Data Explorer - Add Shared Datatset</summary>
		internal const int AddSharedDataSetID = 0x000B;

		#region Menu and Toolbar Command Ids
        internal static readonly CommandID Empty = new CommandID(System.Guid.Empty, 0);

		/// <summary>
		/// Each number paired with ReportsUICommandsGroup in this class appears once, so no two of
		/// these fields compare equal. The banded list header and footer take 0x15C and 0x15D.
		/// </summary>
		internal static readonly CommandID BandedListHeader = new CommandID(CommandConstants.ReportsUICommandsGroup, 0x15C);
		internal static readonly CommandID BandedListFooter = new CommandID(CommandConstants.ReportsUICommandsGroup, 0x15D);
		/// <summary>
		/// The toggles are separate commands from BandedListHeader and BandedListFooter. 0xF021
		/// differs from 0x15C, so a lookup by one CommandID never matches the other.
		/// </summary>
		internal static readonly CommandID ToggleBandedListHeader = new CommandID(CommandConstants.ReportsUICommandsGroup, 0xF021);
		internal static readonly CommandID ToggleBandedListFooter = new CommandID(CommandConstants.ReportsUICommandsGroup, 0xF022);
		/// <summary>
		/// InsertBandedListGroup is 0x15E and DeleteBandedListGroup is 0x160; no field in this
		/// class uses 0x15F.
		/// </summary>
		internal static readonly CommandID InsertBandedListGroup = new CommandID(CommandConstants.ReportsUICommandsGroup, 0x15E);
		internal static readonly CommandID DeleteBandedListGroup = new CommandID(CommandConstants.ReportsUICommandsGroup, 0x160);
		/// <summary>
		/// UpdateBandedList sits in the 0xF0xx range, beside UpdateMatrix 0xF013 and UpdateTable
		/// 0xF016.
		/// </summary>
		internal static readonly CommandID UpdateBandedList = new CommandID(CommandConstants.ReportsUICommandsGroup, 0xF023);

		/// <summary>
		/// Numbers do not follow declaration order here: SelectFixedPage is 0x172 and
		/// DeleteFixedPage is 0x171. Read values from the fields, not from their position.
		/// </summary>
		internal static readonly CommandID InsertFixedPage = new CommandID(CommandConstants.ReportsUICommandsGroup, 0x16F);
		internal static readonly CommandID SelectFixedPage = new CommandID(CommandConstants.ReportsUICommandsGroup, 0x172);
		internal static readonly CommandID DeleteFixedPage = new CommandID(CommandConstants.ReportsUICommandsGroup, 0x171);
		/// <summary>
		/// DragDropFixedPage 0x174 is adjacent to FixedLayoutProperties 0x175, which is declared
		/// further down.
		/// </summary>
		internal static readonly CommandID DragDropFixedPage = new CommandID(CommandConstants.ReportsUICommandsGroup, 0x174);

		/// <summary>
		/// AddColumnGroup 0x12B and AddRowGroup 0x12C are followed by InsertColumsGroup 0x12D,
		/// which is declared among the cell commands.
		/// </summary>
		internal static readonly CommandID AddColumnGroup = new CommandID(CommandConstants.ReportsUICommandsGroup, 0x12B);
		/// <summary>
		/// The two dynamic group deletes use 0xF014 and 0xF015, next to UpdateMatrix at 0xF013.
		/// </summary>
		internal static readonly CommandID DeleteDynamicColumnGroup = new CommandID(CommandConstants.ReportsUICommandsGroup, 0xF014);
		internal static readonly CommandID UpdateMatrix = new CommandID(CommandConstants.ReportsUICommandsGroup,0xF013);
		internal static readonly CommandID AddRowGroup = new CommandID(CommandConstants.ReportsUICommandsGroup,0x12C);
		internal static readonly CommandID DeleteDynamicRowGroup = new CommandID(CommandConstants.ReportsUICommandsGroup,0xF015);
		/// <summary>
		/// EditMailMergeFields 0xF024 and EditCustomPaletteColors 0xF025 are the highest 0xF0xx
		/// numbers in this class.
		/// </summary>
		internal static readonly CommandID EditMailMergeFields = new CommandID(CommandConstants.ReportsUICommandsGroup,0xF024);
		/// <summary>
		/// C# hex literals ignore letter case, so 0xf011 and 0xf012 equal 0xF011 and 0xF012, the
		/// lowest 0xF0xx numbers here.
		/// </summary>
		internal static readonly CommandID ToggleTableGroupHeader = new CommandID(CommandConstants.ReportsUICommandsGroup, 0xf011);
		internal static readonly CommandID ToggleTableGroupFooter = new CommandID(CommandConstants.ReportsUICommandsGroup, 0xf012);
		/// <summary>
		/// InsertGroup 0x122, EditGroup 0x123 and DeleteGroups 0x124 are consecutive, though
		/// EditGroup is declared later.
		/// </summary>
		internal static readonly CommandID InsertGroup = new CommandID(CommandConstants.ReportsUICommandsGroup, 0x122);
		internal static readonly CommandID DeleteGroups = new CommandID(CommandConstants.ReportsUICommandsGroup, 0x124);
		/// <summary>
		/// InsertRowAbove 0x116 is the only number in the 0x11x range.
		/// </summary>
		internal static readonly CommandID InsertRowAbove = new CommandID(CommandConstants.ReportsUICommandsGroup, 0x116);
		internal static readonly CommandID UpdateTable = new CommandID(CommandConstants.ReportsUICommandsGroup,0xF016);
		/// <summary>
		/// Edit is 0xF020. It never equals DataExplorerEdit, whose number is EditID 5, whatever the
		/// two group Guids are.
		/// </summary>
		internal static readonly CommandID Edit = new CommandID(CommandConstants.ReportsUICommandsGroup,0xF020);
		internal static readonly CommandID EditGroup = new CommandID(CommandConstants.ReportsUICommandsGroup, 0x123);
		internal static readonly CommandID EditCustomPaletteColors = new CommandID(CommandConstants.ReportsUICommandsGroup, 0xF025);

		/// <summary>
		/// EditFilters 0xF017, ReportClasses 0xF018 and ReportReferences 0xF019 form a run that
		/// Parameters 0xF01A continues below.
		/// </summary>
		internal static readonly CommandID EditFilters = new CommandID(CommandConstants.ReportsUICommandsGroup,0xF017);
		internal static readonly CommandID ReportClasses = new CommandID(CommandConstants.ReportsUICommandsGroup, 0xF018);
		/// <summary>
		/// ReportImages 0x101 and ReportParams 0x100 are declared in reverse numeric order.
		/// ReportProperties 0x102, PageHeader 0x103 and PageFooter 0x104 complete the 0x100–0x104
		/// run.
		/// </summary>
		internal static readonly CommandID ReportImages = new CommandID(CommandConstants.ReportsUICommandsGroup, 0x101);
		internal static readonly CommandID ReportParams = new CommandID(CommandConstants.ReportsUICommandsGroup, 0x100);
		internal static readonly CommandID ReportReferences = new CommandID(CommandConstants.ReportsUICommandsGroup, 0xF019);

		/// <summary>
		/// ReportThemes 0x210 is one above StyleSheetEditor 0x20F.
		/// </summary>
		internal static readonly CommandID ReportThemes	= new CommandID(CommandConstants.ReportsUICommandsGroup, 0x210);
		internal static readonly CommandID ReportProperties = new CommandID(CommandConstants.ReportsUICommandsGroup, 0x102);
		internal static readonly CommandID StyleSheetEditor = new CommandID(CommandConstants.ReportsUICommandsGroup, 0x20F);
		internal static readonly CommandID FixedLayoutProperties = new CommandID(CommandConstants.ReportsUICommandsGroup, 0x175);
		/// <summary>
		/// SetMasterReport 0x16B and GenerateExcelTemplate 0x16C are consecutive; ConvertToMaster
		/// uses 0x192, away from them.
		/// </summary>
		internal static readonly CommandID SetMasterReport = new CommandID(CommandConstants.ReportsUICommandsGroup, 0x16B);
		internal static readonly CommandID GenerateExcelTemplate = new CommandID(CommandConstants.ReportsUICommandsGroup, 0x16C);
		/// <summary>
		/// The three view commands take consecutive numbers 0x806, 0x807 and 0x808.
		/// </summary>
		internal static readonly CommandID ViewLayout = new CommandID(CommandConstants.ReportsUICommandsGroup, 0x806);
		internal static readonly CommandID ViewCode = new CommandID(CommandConstants.ReportsUICommandsGroup, 0x807);
		internal static readonly CommandID ViewPreview = new CommandID(CommandConstants.ReportsUICommandsGroup, 0x808);
		internal static readonly CommandID Parameters = new CommandID(CommandConstants.ReportsUICommandsGroup, 0xF01A);

		/// <summary>
		/// The cell and column commands run from 0x129 down to 0x125 in declaration order:
		/// SplitCells, MergeCells and DeleteColumns first, then InsertColumnRight and
		/// InsertColumnLeft below.
		/// </summary>
		internal static readonly CommandID SplitCells = new CommandID(CommandConstants.ReportsUICommandsGroup, 0x129);
		internal static readonly CommandID MergeCells = new CommandID(CommandConstants.ReportsUICommandsGroup, 0x128);
		internal static readonly CommandID DeleteColumns = new CommandID(CommandConstants.ReportsUICommandsGroup, 0x127);
		internal static readonly CommandID PageHeader = new CommandID(CommandConstants.ReportsUICommandsGroup, 0x103);
		internal static readonly CommandID PageFooter = new CommandID(CommandConstants.ReportsUICommandsGroup, 0x104);
		internal static readonly CommandID InsertColumnRight = new CommandID(CommandConstants.ReportsUICommandsGroup, 0x126);
		internal static readonly CommandID InsertColumnLeft = new CommandID(CommandConstants.ReportsUICommandsGroup, 0x125);
		/// <summary>
		/// AddRow 0x130 and AddColumn 0x131 are distinct from AddRowGroup 0x12C and AddColumnGroup
		/// 0x12B.
		/// </summary>
		internal static readonly CommandID AddRow = new CommandID(CommandConstants.ReportsUICommandsGroup, 0x130);
		internal static readonly CommandID AddColumn = new CommandID(CommandConstants.ReportsUICommandsGroup, 0x131);
		internal static readonly CommandID InsertColumsGroup = new CommandID(CommandConstants.ReportsUICommandsGroup, 0x12D);
		internal static readonly CommandID ConvertToMaster = new CommandID(CommandConstants.ReportsUICommandsGroup, 0x192);
		internal static readonly CommandID HeadingLevel = new CommandID(CommandConstants.ReportsUICommandsGroup, 0x400);
		/// <summary>
		/// 0x0203 is the same value as 0x203. It starts the 0x203–0x209 run that the view toggles
		/// and mouse modes continue.
		/// </summary>
		internal static readonly CommandID GridMode = new CommandID(CommandConstants.ReportsUICommandsGroup, 0x0203);

		internal static readonly CommandID ToggleViewGrid = new CommandID(CommandConstants.ReportsUICommandsGroup, 0x0204);
		internal static readonly CommandID ToggleDimensionLines = new CommandID(CommandConstants.ReportsUICommandsGroup, 0x0205);
		internal static readonly CommandID ToggleSnapToGrid = new CommandID(CommandConstants.ReportsUICommandsGroup, 0x0206);
		internal static readonly CommandID ToggleSnapToLines = new CommandID(CommandConstants.ReportsUICommandsGroup, 0x0207);
		/// <summary>
		/// Select and pan are two separate commands, 0x208 and 0x209.
		/// </summary>
		internal static readonly CommandID MouseModeSelect = new CommandID(CommandConstants.ReportsUICommandsGroup, 0x0208);
		internal static readonly CommandID MouseModePan = new CommandID(CommandConstants.ReportsUICommandsGroup, 0x0209);
		/// <summary>
		/// Unlike the fields above, this uses VSStandardMenuGroup, so it equals only a CommandID
		/// built from that group and 0x18D.
		/// </summary>
		internal static readonly CommandID Properties = new CommandID(CommandConstants.VSStandardMenuGroup, 0x18D);  // from VS std group from std toolbar list

		// Report Script Editor
		internal static readonly Guid ScriptEditorCommandGroup = new Guid("DA3E4D12-54DF-444A-99AB-42563F3F2910");

		/// <summary>
		/// ScriptEditorCommandGroup must stay declared above this line. If it moved below, this
		/// initializer would read the field before assignment and get its default value. The
		/// number, SelectedScriptEditordMenuId, is 10, the same as AddEmbeddedStyleSheetID 0x000A.
		/// The two shown group Guids differ, so this never equals
		/// DataExplorerAddEmbeddedStyleSheet.
		/// </summary>
		internal static readonly CommandID SelectedScriptEditorMenu = new CommandID(ScriptEditorCommandGroup, SelectedScriptEditordMenuId);
		/// <summary>
		/// The layer commands use 0x901, 0x902 and 0x904–0x906; 0x903 is not used in this class.
		/// </summary>
		internal static readonly CommandID AddLayer = new CommandID(CommandConstants.ReportsUICommandsGroup, 0x901);
		internal static readonly CommandID DeleteLayer = new CommandID(CommandConstants.ReportsUICommandsGroup, 0x902);
		internal static readonly CommandID LayerSendToBack = new CommandID(CommandConstants.ReportsUICommandsGroup, 0x904);
		internal static readonly CommandID LayerBringToFront = new CommandID(CommandConstants.ReportsUICommandsGroup, 0x905);
		internal static readonly CommandID LayerSetActive = new CommandID(CommandConstants.ReportsUICommandsGroup, 0x906);

		// Data Explorer
		internal static readonly Guid DataExplorerCommandGroup = new Guid("7C661CF5-211A-4521-984D-14164E9A4F57");

		/// <summary>
		/// Same ordering rule as above: DataExplorerCommandGroup is declared just before its first
		/// use. Each Data Explorer command takes its number from a constant at the top, so an ID
		/// such as RemoveID 6 identifies DataExplorerRemove within this group.
		/// </summary>
		internal static readonly CommandID DataExplorerAdd = new CommandID(DataExplorerCommandGroup, AddID);
		internal static readonly CommandID DataExplorerAddDataSource = new CommandID(DataExplorerCommandGroup, AddDataSourceID);
		internal static readonly CommandID DataExplorerAddDataSet = new CommandID(DataExplorerCommandGroup, AddDataSetID);
		/// <summary>
		/// Declared fourth but built from AddSharedDataSetID 0x000B, the highest constant.
		/// Declaration order does not affect the numbers.
		/// </summary>
		internal static readonly CommandID DataExplorerAddSharedDataSet = new CommandID(DataExplorerCommandGroup, AddSharedDataSetID);
		internal static readonly CommandID DataExplorerAddParameter = new CommandID(DataExplorerCommandGroup, AddParameterID);
		internal static readonly CommandID DataExplorerAddEmbeddedImage = new CommandID(DataExplorerCommandGroup, AddEmbeddedImageID);
		internal static readonly CommandID DataExplorerEdit = new CommandID(DataExplorerCommandGroup, EditID);
		internal static readonly CommandID DataExplorerRemove = new CommandID(DataExplorerCommandGroup, RemoveID);
		internal static readonly CommandID DataExplorerShareDataSource = new CommandID(DataExplorerCommandGroup, ShareDataSourceID);
		internal static readonly CommandID DataExplorerEditSharedDataSource = new CommandID(DataExplorerCommandGroup, EditSharedDataSourceID);
		/// <summary>
		/// DataExplorerMenuCommandID 9 is in the same group as the item commands. The constants 0
		/// to 0x0B are each used once, so no two Data Explorer commands compare equal.
		/// </summary>
		internal static readonly CommandID DataExplorerMenuCommand = new CommandID(DataExplorerCommandGroup, DataExplorerMenuCommandID);
		internal static readonly CommandID DataExplorerAddEmbeddedStyleSheet = new CommandID(DataExplorerCommandGroup, AddEmbeddedStyleSheetID);

		// Zoom
		internal static readonly CommandID ZoomIn = new CommandID(CommandConstants.ReportsUICommandsGroup, 0x180);
		/// <summary>
		/// ZoomOut 0x181 follows ZoomIn 0x180.
		/// </summary>
		internal static readonly CommandID ZoomOut = new CommandID(CommandConstants.ReportsUICommandsGroup, 0x181);
		internal static readonly CommandID ZoomReset = new CommandID(CommandConstants.ReportsUICommandsGroup, 0x184);
		/// <summary>
		/// ZoomValue is declared last, but 0x182 lies between ZoomOut and ZoomReset 0x184; 0x183 is
		/// unused here.
		/// </summary>
		internal static readonly CommandID ZoomValue = new CommandID(CommandConstants.ReportsUICommandsGroup, 0x182);

		// Standard VS commands
		internal static readonly CommandID Bold = new CommandID(CommandConstants.VSStandardMenuGroup, 0x34);
		/// <summary>
		/// The VSStandardMenuGroup fields start here with Bold 0x34, Italic 0x46 and Underline
		/// 0x4d. Each number in that group appears once in this class.
		/// </summary>
		internal static readonly CommandID Italic = new CommandID(CommandConstants.VSStandardMenuGroup, 0x46);
		internal static readonly CommandID Underline = new CommandID(CommandConstants.VSStandardMenuGroup, 0x4d);
		/// <summary>
		/// Horizontal alignment numbers do not follow left-centre-right order: JustifyLeft is 0x49,
		/// JustifyCenter 0x47 and JustifyRight 0x4a.
		/// </summary>
		internal static readonly CommandID JustifyLeft = new CommandID(CommandConstants.VSStandardMenuGroup, 0x49);
		internal static readonly CommandID JustifyRight = new CommandID(CommandConstants.VSStandardMenuGroup, 0x4a);
		internal static readonly CommandID JustifyCenter = new CommandID(CommandConstants.VSStandardMenuGroup, 0x47);
		/// <summary>
		/// Vertical alignment uses 0x809–0x80B. JustifyMiddle 0x80A is the middle value, though it
		/// is declared last.
		/// </summary>
		internal static readonly CommandID JustifyTop = new CommandID(CommandConstants.VSStandardMenuGroup, 0x809);
		internal static readonly CommandID JustifyBottom = new CommandID(CommandConstants.VSStandardMenuGroup, 0x80B);
		internal static readonly CommandID JustifyMiddle = new CommandID(CommandConstants.VSStandardMenuGroup, 0x80A);
		/// <summary>
		/// StyleName is 0x51; FontName 0x12 and FontSize 0x13 are consecutive.
		/// </summary>
		internal static readonly CommandID StyleName = new CommandID(CommandConstants.VSStandardMenuGroup, 0x51);
		internal static readonly CommandID FontName = new CommandID(CommandConstants.VSStandardMenuGroup, 0x12);
		internal static readonly CommandID FontSize = new CommandID(CommandConstants.VSStandardMenuGroup, 0x13);
		/// <summary>
		/// About 0x10F and WindowHelp 0x40E share VSStandardMenuGroup with the formatting commands.
		/// </summary>
		internal static readonly CommandID About = new CommandID(CommandConstants.VSStandardMenuGroup, 0x10F);
		internal static readonly CommandID WindowHelp = new CommandID(CommandConstants.VSStandardMenuGroup, 0x40E);
		/// <summary>
		/// ForeColor 0x45 is numerically next to Italic 0x46, and BackColor 0x33 is next to Bold
		/// 0x34.
		/// </summary>
		internal static readonly CommandID ForeColor = new CommandID(CommandConstants.VSStandardMenuGroup, 0x45);  // fore
		internal static readonly CommandID BackColor = new CommandID(CommandConstants.VSStandardMenuGroup, 0x33);  // back

		#endregion Menu and Toolbar Command Ids
	}
}
