using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("GrapeCity.Win.Spread.Tests")]
