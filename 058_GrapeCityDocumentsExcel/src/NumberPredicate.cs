namespace GrapeCity.Documents.Excel
{
    // Evaluation when the predicate of a text value is specified as the value in OOXml.
    internal delegate bool NumberPredicate(double value);
}
