using System.Runtime.CompilerServices;

// Most document classes are internal in the main copy (154); the program of 106 and the tests reach them.
[assembly: InternalsVisibleTo("EldeRaProcessor")]
[assembly: InternalsVisibleTo("GrapeCity.Documents.Tests")]
// The report engine draws, measures text and builds charts through these classes (026 Drawing, 113-115, 124).
[assembly: InternalsVisibleTo("GrapeCity.QuaveRen")]
// The grid (088's SheetView) hosts the formula engine (148) and evaluates its formulas through EvaluationContext.
[assembly: InternalsVisibleTo("GrapeCity.Win.Spread")]
// 030's sparkline functions (GrapeCity.Spreadsheet.DataVisualization) read their arguments through the formula engine's CalcHelper (148).
[assembly: InternalsVisibleTo("GrapeCity.Spreadsheet.DataVisualization")]
