namespace GrapeCity.Documents.Excel.Functions
{
    /// <summary>
    /// Kinds of value a function argument accepts.
    /// </summary>
    internal enum ArgumentKind
    {
        Value,
        Element,
        Number,
        Logical,
        Array,
    }
}
