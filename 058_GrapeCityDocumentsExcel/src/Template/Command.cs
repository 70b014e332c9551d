namespace GrapeCity.Documents.Excel.Template
{
    /// <summary>
    /// One option of a template cell expression (a pair, target, fill direction, alignment, list
    /// or orientation item); the parser returns the options as a list of these.
    /// </summary>
    internal abstract class Command
    {
    }
}
