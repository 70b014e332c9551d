using System.Reflection;
using System.Runtime.Versioning;

[assembly: AssemblyTitle("GrapeCity.QuaveRen.VisualStudio")]

[assembly: AssemblyVersion("15.0.3.0")]

[assembly: TargetFramework(".NETFramework,Version=v4.6.2", FrameworkDisplayName = ".NET Framework 4.6.2")]
