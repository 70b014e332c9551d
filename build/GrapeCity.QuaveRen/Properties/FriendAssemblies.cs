using System.Runtime.CompilerServices;

// The WPF viewer (142, 144) uses the engine's internal licence, print and page layout types, as the
// engine's AssemblyNames (WpfViewerAssemblyInfo) declare it a friend. The engine and its friends are signed with
// this project's key (build/QuaveRen.snk), whose public key the declarations name.
[assembly: InternalsVisibleTo("GrapeCity.QuaveRen.Viewer.Wpf, PublicKey=" + FriendKey.PublicKey)]

// The Visual Studio package's converter hosts reports on the designer's internal DesignerHost
// (AssemblyNames.VSPackageAssemblyInfo names the package a friend).
[assembly: InternalsVisibleTo("GrapeCity.QuaveRen.VisualStudio, PublicKey=" + FriendKey.PublicKey)]

/// <summary>The public key of build/QuaveRen.snk, with which the engine and its friends are signed.</summary>
internal static class FriendKey
{
	internal const string PublicKey = "00240000048000009400000006020000002400005253413100040000010001005f4f1972709ec130d3e95cb7a8555f27ee627c9cd5db59edf50b4578040923d3195d165d18d5392c846c94a2861d98873271adaaa0c9feb3b521c93bcb374591660fb002a279c64a4548fcbc104b82c01271b1e9c2d767b26d91b93060f877acccf225975e4404a3d3159ac9834ded8374759acb40ee8c2ce8f7f73479cd3cc6";
}
