using System;
using System.IO;
using GrapeCity.SpreadBuilder.Cells;
using System.ComponentModel;

namespace GrapeCity.SpreadBuilder
{
  /// <summary>Different record ids for Biff.</summary>
    [EditorBrowsable( EditorBrowsableState.Never )]
    internal enum BiffRecordID : short
	{
		/// <summary>1904 datum.</summary>
		DateSystem1904 = 0x0022,
		/// <summary>Add-in record.</summary>
		AddIn = 0x0087,
		/// <summary>Menu addition.</summary>
		AddMenu = 0x00C2,
		/// <summary>Array record.</summary>
		Array = 0x0221,
		/// <summary>Autofilter record.</summary>
		AutoFilter = 0x009E,
		/// <summary>Autofilter information.</summary>
		AutoFilterInfo = 0x009D,
		/// <summary>Backup record.</summary>
		Backup = 0x0040,
		/// <summary>Blank record.</summary>
		Blank = 0x0201,
		/// <summary>Biff version 8.</summary>
		BofBiff8 = 0x0809,
		/// <summary>Biff version 4.</summary>
		BofBiff4 = 0x0409,
		/// <summary>Biff version 3.</summary>
		BofBiff3 = 0x0209,
		/// <summary>Biff version 2.</summary>
		BofBiff2 = 0x0009,
		/// <summary>Bool record.</summary>
		BookBool = 0x00DA,
		/// <summary>Bool err record.</summary>
		BoolErr = 0x0205,
		/// <summary>Bottom margin.</summary>
		BottomMargin = 0x0029,
		/// <summary>Bound sheet record.</summary>
		BoundSheet = 0x0085,
		/// <summary>Calc count record.</summary>
		CalcCount = 0x000C,
		/// <summary>Calc mode record.</summary>
		CalcMode = 0x000D,
		/// <summary>CF record.</summary>
		CF = 0x01B1,
		/// <summary>cond format record.</summary>
		CondFmt = 0x01B0,
		/// <summary>code name of page.</summary>
		CodeName = 0x0042,
		/// <summary>code page of page.</summary>
		CodePage = 0x0042,
		/// <summary>Col info record.</summary>
		ColInfo = 0x007D,
		/// <summary>Continue record.</summary>
		Continue = 0x003C,	 
		/// <summary>Coord list record.</summary>
		CoordList = 0x00A9,
		/// <summary>Country record.</summary>
		Country = 0x008C,
		/// <summary>Crn record.</summary>
		Crn = 0x005A,
		/// <summary>DB cell record.</summary>
		DBCell = 0x00D7,
		/// <summary>Dcon record.</summary>
		Dcon = 0x0050,
		/// <summary>Dcon bin record.</summary>
		DconBin = 0x01B5,
		/// <summary>Dcon name record.</summary>
		DconName = 0x0052,
		/// <summary>Dcon ref record.</summary>
		DconRef = 0x0051,
		/// <summary>Default row height record.</summary>
		DefaultRowHeight = 0x0225,
		/// <summary>Default column width record.</summary>
		DefColWidth = 0x0055,
		/// <summary>Del menu record.</summary>
		DelMenu = 0x00C3,
		/// <summary>Delta record.</summary>
		Delta = 0x0010,
		/// <summary>Dimensions record.</summary>
		Dimensions = 0x0200,
		/// <summary>Biff 2 Dimensions record.</summary>
		DimensionsBiff2 = 0x0000,
		/// <summary>Doc route record from old versions.</summary>
		DocRoute = 0x00B8,
		/// <summary>Dsf record.</summary>
		Dsf = 0x0161,
		/// <summary>Data validation record.</summary>
		DV = 0x01BE,
		/// <summary>Dval record.</summary>
		DVal = 0x01B2,
		/// <summary>Edg record.</summary>
		Edg = 0x0088,
		/// <summary>Eof record.</summary>
		Eof = 0x000A,
		/// <summary>External sheet count.</summary>
		ExternCount = 0x0016,
		/// <summary>Number of external strings.</summary>
		ExternName = 0x0023,
		/// <summary>External sheet record.</summary>
		ExternSheet = 0x0017,
		/// <summary>ExtSst record.</summary>
		ExtSst = 0x00FF,
		/// <summary>File password record.</summary>
		FilePass = 0x002F,
		/// <summary>Enhanced file sharing record.</summary>
		FileSharing = 0x005B,
		/// <summary>Recomended filesharing.</summary>
		FileSharing2 = 0x01A5,
		/// <summary>Filter mode record.</summary>
		FilterMode = 0x009B,
		/// <summary>Number of function group.</summary>
		FNGroupCount = 0x009C,
		/// <summary>Function group name.</summary>
		FNGroupName = 0x009A,
		/// <summary>Font record.</summary>
		Font = 0x0031,
		/// <summary>Footer record.</summary>
		Footer = 0x0015,
		/// <summary>Format record.</summary>
		Format = 0x041E,
		/// <summary>Formula record.</summary>
		Formula = 0x0006,
		/// <summary>Gcw record.</summary>
		Gcw = 0x00AB,		
		/// <summary>Grid set record.</summary>
		GridSet = 0x0082,
		/// <summary>Guts record.</summary>
		Guts = 0x0080,
		/// <summary>HCenter record.</summary>
		HCenter = 0x0083,
		/// <summary>Header record.</summary>
		Header = 0x0014,
		/// <summary>Hideobj record.</summary>
		HideObj = 0x008D,
		/// <summary>Hlink record.</summary>
		HLink = 0x01B8,		
		/// <summary>Horizontal page breaks</summary>
		HorizontalPageBreaks = 0x1B,
		/// <summary>IMData record.</summary>
		IMData = 0x007F,
		/// <summary>Index record.</summary>
		Index = 0x020B,
		/// <summary>End of interface header.</summary>
		InterfaceEnd = 0x00E2,
		/// <summary>Start of interface header.</summary>
		InterfaceHdr = 0x00E1,
		/// <summary>Iteration record.</summary>
		Iteration = 0x0011,
		/// <summary>Label record.</summary>
		Label = 0x0204,
		/// <summary>Label sst (string table) record.</summary>
		LabelSst = 0x00FD,
		/// <summary>Left margin record.</summary>
		LeftMargin = 0x0026,
		/// <summary>LHN graph record.</summary>
		LhnGraph = 0x0095,
		/// <summary>LHrecord</summary>
		LhRecord = 0x0094,
		/// <summary>LPR record - print size ( don't know what this does, but we'll provide it anyway).</summary>
		Lpr = 0x0098,
		/// <summary>
		/// The enum is short-backed, so every identifier must stay at or below 0x7FFF. The largest
		/// here is BofBiff8 at 0x0809. Members are not in numeric order; Enum.GetValues returns
		/// them sorted by value, not in declaration order.
		/// </summary>
		MergeAreas = 0x00E5,
		Mms = 0x00C1,		
		MsoDrawing = 0x00EC,
		/// <summary>
		/// MsoDrawingGroup is declared after MsoDrawing but its value is one lower, 0x00EB against
		/// 0x00EC.
		/// </summary>
		MsoDrawingGroup = 0x00EB,
		MsoDrawingSelection = 0x00ED,
		MulBlank = 0x00BE,
		MulRK = 0x00BD,
		/// <summary>Name record.</summary>
		Name = 0x0018,
		/// <summary>Note record.</summary>
		Note = 0x001C,
		/// <summary>Numer record.</summary>
		Number = 0x0203,
		/// <summary>Obj record.</summary>
		Obj = 0x005D,
		/// <summary>Obj protect record.</summary>
		ObjProtect = 0x0063,
		/// <summary>Object project record.</summary>
		ObProj = 0x00D3,
		/// <summary>OLE size record.</summary>
		OleSize = 0x00DE,
		Palette = 0x0092,
		/// <summary>Pane record.</summary>
		Pane = 0x0041,
		/// <summary>Param qry record.</summary>
		ParamQry = 0x00DC,
		/// <summary>Password record.</summary>
		PassWord = 0x0013,
		Pls = 0x004D,
		/// <summary>Precision record.</summary>
		Precision = 0x000E,
		/// <summary>Print gridlines record.</summary>
		PrintGridLines = 0x002B,
		/// <summary>Print headers record.</summary>
		PrintHeaders = 0x002A,
		/// <summary>Protect record.</summary>
		Protect = 0x0012,
		Prot4Rev = 0x01AF,
		Qsi = 0x01AD,
		RecipName = 0x00B9,
		/// <summary>Refmode record.</summary>
		RefMode = 0x000F,
		RefreshAll = 0x01B7,
		/// <summary>Right margin.</summary>
		RightMargin = 0x0027,
		/// <summary>RK record.</summary>
		RK = 0x007E,
		/// <summary>Row record.</summary>
		Row = 0x0208,
		/// <summary>Row record for biff 2 format.</summary>
		RowBiff2 = 0x0008,
		/// <summary>Rstring record.</summary>
		RString = 0x00D6,
		/// <summary>Save recalc record.</summary>
		SaveRecalc = 0x005F,
		/// <summary>Scenario record.</summary>
		Scenario = 0x00AF,
		/// <summary>Scenario manager record.</summary>
		ScenMan = 0x00AE,
		/// <summary>Scenario protect record.</summary>
		ScenProtect = 0x00DD,
		/// <summary>Scl record.</summary>
		Scl = 0x00A0,
		Selection = 0x001D,
		/// <summary>Setup record.</summary>
		Setup = 0x00A1,
		/// <summary>Shared formulas.</summary>
		ShrFmla = 0x00BC,
		Sort = 0x0090,
		Sound = 0x0096,
		/// <summary>String table (SST).</summary>
		Sst = 0x00FC,	
		StnadardWidth = 0x0099,
		String = 0x0207,
		/// <summary>
		/// This value is written with three hex digits. It equals 0x0293, or 659 in decimal.
		/// </summary>
		Style = 0x293,
		Sub = 0x0091,
		SupBook = 0x01AE,
		/// <summary>
		/// Several identifiers in this run, such as 0x0100, 0x0103 and 0x0122, do not fit in one
		/// byte. Narrowing them to a byte loses the high part; 0x0122 would become 0x22.
		/// </summary>
		SxDb = 0x00C6,
		SxDbEx = 0x0122,
		SxDI = 0x00C5,
		SxEX = 0x00F1,
		/// <summary>
		/// SxExt shares 0x00DC with ParamQry, so the two names compare equal. A switch cannot have
		/// a separate case for each, and converting 0x00DC to text may yield either name.
		/// </summary>
		SxExt = 0x00DC,
		SxFdbType = 0x01BB,
		SxFilt = 0x00F2,
		SxFormat = 0x00FB,
		SxFormula = 0x0103,
		SxFmla = 0x00F9,
		SxIdStm = 0x00D5,
		SxIvd = 0x00B4,
		SxLI = 0x00B5,
		SxName = 0x00F6,
		SxPair = 0x00F8,
		SxPI = 0x00B6,
		SxRule = 0x00F0,
		SxString = 0x00CD,
		SxSelect = 0x00F7,
		SxTbl = 0x00D0,
		SxTbpg = 0x00D2,
		SxTbRgiitm = 0x00D1,
		SxVD = 0x00B1,
		SxVdEx = 0x0100,
		SxVI = 0x00B2,
		SxView = 0x00B0,
		SxVS = 0x00E3,
		TabID = 0x013D,
		TabIDConf = 0x00EA,
		Table = 0x0236,
		Template = 0x0060,
		/// <summary>Top margin.</summary>
		TopMargin = 0x0028,
		Txo = 0x01B6,
		UdDesc = 0x00DF,
		/// <summary>Flag indicating if formula must not be recalculated.</summary>
		UnCalced = 0x005E,
		UserBView = 0x01A9,
		UsersViewBegin = 0x01AA,
		UsersViewEnd = 0x01AB,
		UseSelfs = 0x0160,
		/// <summary>VCenter record.</summary>
		VCenter = 0x0084,
		VerticalPageBreaks = 0x001A,
		/// <summary>Window 1 record.</summary>
		Window1 = 0x003D,
		/// <summary>Windows 2 record.</summary>
		Window2 = 0x023E,
		WindowProtect = 0x0019,
		/// <summary>Write access record.</summary>
		WriteAccess = 0x005C,
		WriteProt = 0x0086,
		WSBool = 0x0081,
		Xct = 0x0059,
		/// <summary>XF (extended format) record.</summary>
		XF = 0x00E0,
		XL5Modify = 0x0162
	}
}
