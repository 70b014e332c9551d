/*
 * A visitor called for each highlight entry; it can change the entry in place through ref.
 */
namespace GrapeCity.CalcEngine
{
    public interface ISyntaxHighlighter
    {
        void Visit(SyntaxHighlight syntaxHighlight, ref SyntaxHighlightEntry syntaxHighlightEntry);
    }
}
