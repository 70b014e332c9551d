/*
 * Compile-time string constants that name host processes, executables and assemblies. Each
 * AssemblyInfo string joins an assembly name with ", PublicKey=" and the full key, which is the
 * name-plus-key form used to name a strong-named friend assembly.
 */
namespace GrapeCity.QuaveRen.Design.Win.Internal
{
	internal static class AssemblyIdentity
	{
		public const string WpfSurfaceAssemblyName = "WpfSurface";
		public const string XDesProcAssemblyName = "XDesProc";
		public const string DesignToolsServerAssemblyName = "DesignToolsServer";
		public const string BlendAssemblyName = "Blend";
		public const string BlendAssemblyPublicToken = "31bf3856ad364e35";

		/// <summary>
		/// The token and the full key are stored as hex text; because they are const, each use is
		/// fixed into the caller at compile time.
		/// </summary>
		public const string PublicKeyToken = "cc4967777c49a3ff";
		/// <summary>
		/// Each AssemblyInfo string below is built by concatenation with this key, so changing it
		/// changes all seven of them, and callers must be rebuilt to pick up the change.
		/// </summary>
		public const string PublicKey = @"0024000004800000940000000602000000240000525341310004000001000100BB67C7E8F5D1E82A067C1ECB6FFB56ACED7EAC9802B3C54F60BF49E73D0FB7ADF624EABFF0E6F68EA80A7D8B4E17D2855A7F5001CB4E178CA972C23E406E1B657581067C3E16EE6A9C34F065531B0778F15391F77A0207CA2532E484BFDED7002CE3BEF524C1721187CBFFDADD863860C455CE675679164F313329A8B96E0DB5";
		public const string prefix = "GrapeCity";

		/// <summary>
		/// These are executable assembly names given without a file extension, unlike the full
		/// identity strings below.
		/// </summary>
		public const string WpfViewerExeAssemblyName = "QuaveRen.WpfViewer";
		public const string ViewerExeAssemblyName = "QuaveRen.Viewer";
		public const string DesignerExeAssemblyName = "QuaveRen.DesignerClassic";
		public const string AdvancedDesignerExeAssemblyName = "QuaveRen.Designer";

		// full assembly info strings
		public const string ViewerAssemblyInfo = @"GrapeCity.QuaveRen.Viewer.Win, PublicKey=" + PublicKey;

		/// <summary>
		/// This line has the same shape as the other AssemblyInfo lines, so a new entry only needs
		/// a name followed by ", PublicKey=" + PublicKey.
		/// </summary>
		public const string DesignAssemblyInfo = @"GrapeCity.QuaveRen.Design.Win, PublicKey=" + PublicKey;

		public const string WpfViewerAssemblyInfo = @"GrapeCity.QuaveRen.Viewer.Wpf, PublicKey=" + PublicKey;

		public const string PdfAssemblyInfo = @"GrapeCity.QuaveRen.Export.Pdf, PublicKey=" + PublicKey;

		public const string VSPackageAssemblyInfo = @"GrapeCity.QuaveRen.VisualStudio, PublicKey=" + PublicKey;

		public const string LicensingWinAssemblyInfo = @"GrapeCity.QuaveRen.Licensing.Win, PublicKey=" + PublicKey;

		public const string LicensingWebAssemblyInfo = @"GrapeCity.QuaveRen.Licensing.Web, PublicKey=" + PublicKey;
	}
}
