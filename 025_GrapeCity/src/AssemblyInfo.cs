using System;
using System.ComponentModel;

internal static class GCVersionUtil {
         public const string AssemblyProductPrefix = @"Spread";
         public const string ForWindowsForms = "for Windows Forms";
        public const string MAIN_PRODUCT_VERSION = "19.1";

         public const string MAIN_VERSION = "19";

         public const string WINDOW_HELP_REGISTRYKEY = @"Software\Microsoft\Windows\HTML Help";
        public const string WINDOW_HELP_REGISTRYKEY_WIN64 = @"Software\Wow6432Node\Microsoft\Windows\HTML Help";
        public const string SPREAD_DOCS_FOLDER = @"Docs\Windows Forms\";
        // Define Spread file name for Help
        public const string SPREAD_DOCS_HELP_FOLDER = @"\SpreadWin19\Help\";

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

         public const  string SPREAD_PATH_INSTALL = @"FarPoint.Win.Spread\v19.1.20264.0\InstallDir";
        
        private  const String DOT_NET_FRAME_WORK = "4.5";
        
        public const string StandAlone_AssemblyTitle = "Spread Designer for Windows Forms";
}

namespace GrapeCity 
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public static class Copyright
    {
        public const string CompanyName = "SOLDENIX";
        public const string AssemblyCompanyName = "SOLDENIX inc.";
        public const string ReleaseYear = "2026";
        const string ReleaseNumberInYear = "4";
        public const string MajorVersion = "19";
        public const string MinorVersion = "1";
        public const string Build = "20264";
        public const string Revision = "0";

        public const string MajorVersionText = "19.1";
        public const string Version = "19.1.20264.0";
        public const string FileVersion = "19.1.20264.0";

        public const string AssemblySuffixCopyright = "-2026 SOLDENIX inc.";
        public const string AssemblyCopyright = "Copyright © 2004-2026 SOLDENIX inc.";
        public const string AssemblyProductName = "Spread for .NET";
    }
}
