using System.Runtime.CompilerServices;

// The input controls' constructors are internal (their editing controls and cell types create them); the tests reach them.
[assembly: InternalsVisibleTo("GrapeCity.Win.Spread.Tests")]
