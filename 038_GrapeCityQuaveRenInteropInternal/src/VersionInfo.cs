namespace GrapeCity.QuaveRen.Interop.Internal {
	/// <summary>
	/// Contains access to version
	/// </summary>
	internal static class VersionInfo {
		/// <summary>
		/// Every constant full name in AssemblyConstants embeds this value, so it must match the
		/// version the assemblies are actually built with.
		/// </summary>
		public const string Version = "17.2.2.0";
		/// <summary>
		/// This is the three-part form of Version, without the revision part.
		/// </summary>
		public const string PackageVersion = "17.2.2";
	}
}
