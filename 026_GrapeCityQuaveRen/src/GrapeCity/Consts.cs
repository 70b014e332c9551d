/*
 * Holds assembly names, public key tokens and a full public key as compile-time constants. The
 * AssemblyInfo strings pair an assembly name with that key in the "name, PublicKey=key" form that
 * InternalsVisibleTo accepts for strong-named assemblies.
 */
namespace GrapeCity
{
    internal static class Consts
    {
        public const string WpfSurfaceAssemblyName = "WpfSurface";
        public const string DesignToolsServerAssemblyName = "DesignToolsServer";
        public const string BlendAssemblyName = "Blend";
        public const string BlendAssemblyPublicToken = "31bf3856ad364e35";
        public const string PublicKeyToken = "cc4967777c49a3ff";
        public const string WpfViewerExeAssemblyName = "GrapeCity.QuaveRen.WpfViewer";
        public const string ViewerExeAssemblyName = "GrapeCity.QuaveRen.Viewer";
        public const string DesignerExeAssemblyName = "GrapeCity.QuaveRen.DesignerClassic";
        public const string AdvancedDesignerExeAssemblyName = "GrapeCity.QuaveRen.Designer";
        public const string PublicKey = "0024000004800000940000000602000000240000525341310004000001000100BB67C7E8F5D1E82A067C1ECB6FFB56ACED7EAC9802B3C54F60BF49E73D0FB7ADF624EABFF0E6F68EA80A7D8B4E17D2855A7F5001CB4E178CA972C23E406E1B657581067C3E16EE6A9C34F065531B0778F15391F77A0207CA2532E484BFDED7002CE3BEF524C1721187CBFFDADD863860C455CE675679164F313329A8B96E0DB5";
        /// <summary>
        /// Each string is a const concatenation, so the compiler builds it, and a change to
        /// PublicKey changes all five strings.
        /// </summary>
        public const string ViewerAssemblyInfo = "GrapeCity.QuaveRen.Viewer.Win, PublicKey=" + PublicKey;
        public const string DesignAssemblyInfo = "GrapeCity.QuaveRen.Design.Win, PublicKey=" + PublicKey;
        public const string WpfViewerAssemblyInfo = "GrapeCity.QuaveRen.Viewer.Wpf, PublicKey=" + PublicKey;
        public const string PdfAssemblyInfo = "GrapeCity.QuaveRen.Export.Pdf, PublicKey=" + PublicKey;
        public const string VSPackageAssemblyInfo = "GrapeCity.QuaveRen.VisualStudio, PublicKey=" + PublicKey;
    }
}
