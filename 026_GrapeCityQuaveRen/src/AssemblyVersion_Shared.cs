using System.Reflection;

[assembly: AssemblyProduct("QuaveRen.VisualStudio.2013")]
[assembly: AssemblyVersion("14.2.20743.0")]
[assembly: AssemblyFileVersion("14.2.20743.0")]
