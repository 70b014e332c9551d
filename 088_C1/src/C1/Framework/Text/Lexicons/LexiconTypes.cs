// Kept apart from FrameworkTypes.cs, which also holds the C1 element types: the lexicons need only these.
namespace C1.Framework.Text.Lexicons
{
    internal interface IPattern
    {
        /// <summary>
        /// Returns a match result for text read from startIndex onward.
        /// </summary>
        int Match(string text, int startIndex);
    }

    internal interface IRelation
    {
        object Start { get; }
        object End { get; }
        RelationDirections Direction { get; }
    }

    internal interface ITextFilter
    {
        string Filter(string text);
    }

    internal enum MatchingSwitches : int
    {
        None = 0,
        Priority = 1,
    }

    internal enum RelationDirections : int
    {
        Normal = 0,
        Reverse = 1,
        Bidirectional = 2,
    }
}
