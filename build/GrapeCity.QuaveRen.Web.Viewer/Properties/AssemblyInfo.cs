using System.Runtime.CompilerServices;

// The endpoints are internal; the tests call them as the viewer's host bridges do.
[assembly: InternalsVisibleTo("Web.Tests")]
[assembly: InternalsVisibleTo("GrapeCity.QuaveRen.Aspnetcore.Viewer")]
[assembly: InternalsVisibleTo("GrapeCity.QuaveRen.Aspnet.Viewer")]
