using System.Runtime.CompilerServices;

// The WPF viewer (142, 144) uses the engine's internal licence, print and page layout types, as the
// engine's AssemblyNames (WpfViewerAssemblyInfo) declare it a friend; the build is not signed, so by name.
[assembly: InternalsVisibleTo("GrapeCity.QuaveRen.Viewer.Wpf")]
