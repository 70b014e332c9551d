using System.Runtime.CompilerServices;

// The WPF viewer (142, 144) uses the engine's internal licence, print and page layout types, as the
// engine's AssemblyNames (WpfViewerAssemblyInfo) declare it a friend; the build is not signed, so by name.
[assembly: InternalsVisibleTo("GrapeCity.QuaveRen.Viewer.Wpf")]

// The Visual Studio package's converter hosts reports on the designer's internal DesignerHost
// (AssemblyNames.VSPackageAssemblyInfo names the package a friend).
[assembly: InternalsVisibleTo("GrapeCity.QuaveRen.VisualStudio")]
