/// <summary>
/// Holds only compile-time string constants that describe the product for assembly attributes, help
/// lookup and installation paths; there are no methods or state, so nothing runs and no call order
/// applies. The two help registry keys differ only by the Wow6432Node segment, which is where
/// 64-bit Windows keeps the 32-bit registry view. The docs, help and installation folder strings
/// carry their own leading or trailing backslashes, so appending them to another path needs no
/// extra separator. Because these are const fields, their values are copied into each referencing
/// site at compile time, so a change takes effect only after those callers are rebuilt.
/// </summary>
internal static class GCVersionUtil {
	#region Assembly information

	public const string AssemblyProductPrefix = "Spread";
	public const string ForWindowsForms = "for Windows Forms";

	#region Main version number

	public const string MAIN_PRODUCT_VERSION = "19.1";
	public const string MAIN_VERSION = "19";

	#endregion

	#region HTML help

	public const string WINDOW_HELP_REGISTRYKEY = @"Software\Microsoft\Windows\HTML Help";
	public const string WINDOW_HELP_REGISTRYKEY_WIN64 = @"Software\Wow6432Node\Microsoft\Windows\HTML Help";
	public const string SPREAD_DOCS_FOLDER = "Docs\\Windows Forms\\";
	public const string SPREAD_DOCS_HELP_FOLDER = @"\SpreadWin19\Help\";

	#endregion

	// Product

	public const string AssemblyProduct_Name = "Spread for Windows Forms";

	// Installation folder

	public const string SPREAD_INSTALLATION_FOLDER = @"\MESCIUS\Spread.NET 19";

	// SpreadDesigner

	public const string SpreadDesigner_AssemblyProduct_Name = "Spread for Windows Forms 19";
	public const string SpreadDesigner_AssemblyCopyright = "Copyright © 2004-2026 SOLDENIX inc.";
	public const string START_YEAR_RELEASE = "2002";

	// InputMan

	public const string InputMan_AssemblyProduct_Name = "Spread for Windows Forms 19";

	// this is for the designers
	public const string AssemblyCopyright = "Copyright © 2004-2026 SOLDENIX inc.";
	public const string Ribbon_AssemblyCopyright = "Copyright © 2003-2026 SOLDENIX inc.";
	public const string FarPoint_PluginCalendar_AssemblyCopyright = "Copyright © 2002-2026 SOLDENIX inc.";
	public const string FarPoint_CalcEngine_AssemblyCopyright = "Copyright © 2003-2026 SOLDENIX inc.";
	public const string FarPoint_Win_Chart_AssemblyCopyright = "Copyright © 2007-2026 SOLDENIX inc.";
	public const string FarPoint_Win_Spread_AssemblyCopyright = "Copyright © 2002-2026 SOLDENIX inc.";
	public const string FarPoint_Win_TextRenderer_AssemblyCopyright = "Copyright © 2006-2026 SOLDENIX inc.";
	public const string FarPoint_Win_AssemblyCopyright = "Copyright © 2002-2026 SOLDENIX inc.";
	public const string FarPoint_Win_Spread_Design_Time_AssemblyCopyright = "Copyright © 2004-2026 SOLDENIX inc.";
	public const string FarPoint_Win_Design_AssemblyCopyright = "Copyright © 2004-2026 SOLDENIX inc.";
	public const string FarPoint_Win_Spread_Html_AssemblyCopyright = "Copyright © 2004-2026 SOLDENIX inc.";
	public const string GrapeCity_Win_PluginInputMan_AssemblyCopyright = "Copyright © 2004-2026 SOLDENIX inc.";
	public const string FarPoint_Win_Ink_AssemblyCopyright = "Copyright © 2005-2026 SOLDENIX inc.";
	public const string SPREAD_ASSEMBLY_COPYRIGHT = "Copyright © 2002-2026 SOLDENIX inc.";

	// Installation folder registry path
	public const string SPREAD_PATH_INSTALL = "FarPoint.Win.Spread\\v19.1.20264.0\\InstallDir";
	private const string DOT_NET_FRAME_WORK = "4.5";

	#endregion Assembly information

	// StandAlone

	public const string StandAlone_AssemblyTitle = "Spread Designer for Windows Forms";
}
