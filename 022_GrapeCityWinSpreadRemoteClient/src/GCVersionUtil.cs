internal static class GCVersionUtil
{
    public const string AssemblyProductPrefix = "Spread";
    public const string ForWindowsForms = "for Windows Forms";
    public const string MAIN_PRODUCT_VERSION = "19.1";
    public const string MAIN_VERSION = "19";

    /// <summary>
    /// These are paths relative to a registry hive. The Wow6432Node form is the 32-bit registry
    /// view on 64-bit Windows.
    /// </summary>
    public const string WINDOW_HELP_REGISTRYKEY = "Software\\Microsoft\\Windows\\HTML Help";
    public const string WINDOW_HELP_REGISTRYKEY_WIN64 = "Software\\Wow6432Node\\Microsoft\\Windows\\HTML Help";

    public const string SPREAD_DOCS_FOLDER = "Docs\\Windows Forms\\";
    /// <summary>
    /// This starts with a backslash and SPREAD_DOCS_FOLDER ends with one, so plain concatenation
    /// yields a single separator between them.
    /// </summary>
    public const string SPREAD_DOCS_HELP_FOLDER = "\\SpreadWin19\\Help\\";
    public const string AssemblyProduct_Name = "Spread for Windows Forms";
    public const string SPREAD_INSTALLATION_FOLDER = @"\MESCIUS\Spread.NET 19";
    public const string SpreadDesigner_AssemblyProduct_Name = "Spread for Windows Forms 19";
    public const string SpreadDesigner_AssemblyCopyright = "Copyright © 2004-2026 SOLDENIX inc.";
    public const string START_YEAR_RELEASE = "2002";

    public const string InputMan_AssemblyProduct_Name = "Spread for Windows Forms 19";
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
    /// <summary>
    /// The full four-part version is embedded here, so this path changes with every build number.
    /// </summary>
    public const string SPREAD_PATH_INSTALL = @"FarPoint.Win.Spread\v19.1.20264.0\InstallDir";
    private const string DOT_NET_FRAME_WORK = "4.5";

    public const string StandAlone_AssemblyTitle = "Spread Designer for Windows Forms";
}
