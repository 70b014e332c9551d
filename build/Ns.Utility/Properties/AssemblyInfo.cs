using System.Runtime.CompilerServices;

// CryptoHelper (user settings protected with DPAPI) is internal; the tests reach it.
[assembly: InternalsVisibleTo("Web.Tests")]
