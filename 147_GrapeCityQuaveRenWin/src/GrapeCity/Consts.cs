/*
 * Compile-time string constants that name assemblies and give a public key token and a full public
 * key. These are combined into assembly identities of the form "Name, PublicKey=hex". Because
 * every member is const, the concatenations are folded into single literals, so they can be used
 * where constant expressions are required, such as attribute arguments.
 */
using System.Security.Policy;

namespace GrapeCity
{
    internal static class Consts
    {
        // AR project constants
        public const string WpfSurfaceAssemblyName = "WpfSurface";
        public const string XDesProcAssemblyName = "XDesProc";
        public const string DesignToolsServerAssemblyName = "DesignToolsServer";
        public const string BlendAssemblyName = "Blend";
        /// <summary>
        /// This token is kept apart from PublicKeyToken below and is paired only with the assembly
        /// names above it.
        /// </summary>
        public const string BlendAssemblyPublicToken = "31bf3856ad364e35";

        // AR keys
        public const string PublicKeyToken = "cc4967777c49a3ff";
        public const string WpfViewerExeAssemblyName = "GrapeCity.QuaveRen.WpfViewer";
        public const string ViewerExeAssemblyName = "GrapeCity.QuaveRen.Viewer";
        public const string DesignerExeAssemblyName = "GrapeCity.QuaveRen.DesignerClassic";
        public const string AdvancedDesignerExeAssemblyName = "GrapeCity.QuaveRen.Designer";

        /// <summary>
        /// Concatenating the hex segments produces one unbroken hex string. The end-of-line labels
        /// mark the blob's header fields and the key body, so segments must stay in this order and
        /// none may gain spaces.
        /// </summary>
        public const string PublicKey =
            "0024000004800000" +    // PublicKey
            "9400000006020000" +    // SigAlgID
            "0024000052534131" +    // Magic
            "0004000001000100BB67C7E8F5D1E82A067C1ECB6FFB56ACED7EAC9802B3C54F60BF49E73D0FB7ADF624" +   // --
            "EABFF0E6F68EA80A7D8B4E17D2855A7F5001CB4E178CA972C23E406E1B657581067C3E16EE6A9C34F0655" +   // ------ RSA
            "31B0778F15391F77A0207CA2532E484BFDED7002CE3BEF524C1721187CBFFDADD863860C455CE675679164F" +   // ------ Key
            "313329A8B96E0DB5";     // --

        /// <summary>
        /// This and each identity below use "AssemblyName, PublicKey=&lt;full hex key&gt;", the
        /// form InternalsVisibleToAttribute accepts. Changing PublicKey changes all of them.
        /// </summary>
        public const string ViewerAssemblyInfo = "GrapeCity.QuaveRen.Viewer.Win" +
                                               ", PublicKey=" + PublicKey;
                                               
        public const string DesignAssemblyInfo = "GrapeCity.QuaveRen.Design.Win" +
                                               ", PublicKey=" + PublicKey;

        public const string WpfViewerAssemblyInfo = "GrapeCity.QuaveRen.Viewer.Wpf" +
                                                  ", PublicKey=" + PublicKey;

        public const string PdfAssemblyInfo = "GrapeCity.QuaveRen.Export.Pdf" +
                                                  ", PublicKey=" + PublicKey;

        public const string VSPackageAssemblyInfo = "GrapeCity.QuaveRen.VisualStudio" +
                                                      ", PublicKey=" + PublicKey;
        public const string LicensingWinAssemblyInfo = "GrapeCity.QuaveRen.Licensing.Win" +
                                               ", PublicKey=" + PublicKey;

        public const string LicensingWebAssemblyInfo = "GrapeCity.QuaveRen.Licensing.Web" +
                                                       ", PublicKey=" + PublicKey;

    }
}
