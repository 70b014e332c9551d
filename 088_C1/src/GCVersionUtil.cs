internal static class GCVersionUtil
{
		public const string WINDOW_HELP_REGISTRYKEY = "Software\\Microsoft\\Windows\\HTML Help";

		/// <summary>
		/// Same key path as WINDOW_HELP_REGISTRYKEY, but under Wow6432Node, where 64-bit Windows
		/// keeps the 32-bit view of the registry.
		/// </summary>
		public const string WINDOW_HELP_REGISTRYKEY_WIN64 = "Software\\Wow6432Node\\Microsoft\\Windows\\HTML Help";

		public const string SPREAD_DOCS_FOLDER = "Docs\\Windows Forms\\";

		/// <summary>
		/// Begins and ends with a backslash, so it can be placed between a base folder and a file
		/// name without adding separators.
		/// </summary>
		public const string SPREAD_DOCS_HELP_FOLDER = "\\SpreadWin19\\Help\\";

		public const string AssemblyProductPrefix = "Spread";

		/// <summary>
		/// The same version also appears literally in MAIN_VERSION, SPREAD_INSTALLATION_FOLDER and
		/// SPREAD_PATH_INSTALL, and none is derived from another, so a version change must edit
		/// every one of these strings.
		/// </summary>
		public const string MAIN_PRODUCT_VERSION = "19.0";

		public const string MAIN_VERSION = "19";

		private const string DOT_NET_FRAME_WORK = "4.5";

		public const string ForWindowsForms = "for Windows Forms";

		public const string AssemblyProduct_Name = "Spread for Windows Forms";

		/// <summary>
		/// Starts with a backslash but has no trailing one, unlike SPREAD_DOCS_HELP_FOLDER.
		/// </summary>
		public const string SPREAD_INSTALLATION_FOLDER = "\\SpreadWin19\\Bin\\v19.0.1001.2026";

		public const string SpreadDesigner_AssemblyProduct_Name = "Spread for Windows Forms 19";

		public const string START_YEAR_RELEASE = "2004";

		public const string SPREAD_HELP_FILE_NAME = "SpreadWin19.chm";

		public const string AssemblyCopyright = "© SOLDENIX inc. All rights reserved.";

		public const string SpreadDesigner_AssemblyCopyright = "© SOLDENIX inc. All rights reserved.";

		public const string InputMan_AssemblyProduct_Name = "© SOLDENIX inc. All rights reserved.";

		public const string StandAlone_AssemblyTitle = "Spread Designer for Windows Forms";

		public const string Ribbon_AssemblyCopyright = "© SOLDENIX inc. All rights reserved.";

		public const string FarPoint_PluginCalendar_AssemblyCopyright = "© SOLDENIX inc. All rights reserved.";

		public const string FarPoint_CalcEngine_AssemblyCopyright = "© SOLDENIX inc. All rights reserved.";

		public const string FarPoint_Win_Chart_AssemblyCopyright = "© SOLDENIX inc. All rights reserved.";

		public const string FarPoint_Win_Spread_AssemblyCopyright = "© SOLDENIX inc. All rights reserved.";

		public const string FarPoint_Win_TextRenderer_AssemblyCopyright = "© SOLDENIX inc. All rights reserved.";

		public const string FarPoint_Win_AssemblyCopyright = "© SOLDENIX inc. All rights reserved.";

		public const string FarPoint_Win_Spread_Design_Time_AssemblyCopyright = "© SOLDENIX inc. All rights reserved.";

		public const string FarPoint_Win_Design_AssemblyCopyright = "© SOLDENIX inc. All rights reserved.";

		public const string FarPoint_Win_Spread_Html_AssemblyCopyright = "© SOLDENIX inc. All rights reserved.";

		public const string GrapeCity_Win_PluginInputMan_AssemblyCopyright = "© SOLDENIX inc. All rights reserved.";

		public const string FarPoint_Win_Ink_AssemblyCopyright = "© SOLDENIX inc. All rights reserved.";

		public const string SPREAD_ASSEMBLY_COPYRIGHT = "© SOLDENIX inc. All rights reserved.";

		/// <summary>
		/// Has no leading backslash, unlike SPREAD_INSTALLATION_FOLDER.
		/// </summary>
		public const string SPREAD_PATH_INSTALL = "FarPoint.Win.Spread\\v19.0.1001.2026\\InstallDir";
}
