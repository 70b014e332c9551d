using System.Runtime.CompilerServices;

// The endpoint handlers are internal; the tests call them as the designer's routes do.
[assembly: InternalsVisibleTo("WebDesign.Tests")]
