using System.Runtime.CompilerServices;

// The parsers are internal; the tests reach them as the provider's own command would.
[assembly: InternalsVisibleTo("Web.Tests")]
