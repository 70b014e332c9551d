using System.Runtime.CompilerServices;

// The endpoints are internal; the tests call them as the viewer's host bridges do.
[assembly: InternalsVisibleTo("Web.Tests")]
