/*
 * Exposes a single shared EmptyNode through Instance; the private constructor keeps it unique, so
 * callers can test for an empty operand by reference.
 */
namespace GrapeCity.Documents.Excel.Expressions
{
    public sealed class EmptyNode : TerminalNode
    {
        private EmptyNode()
        {
        }

        static readonly EmptyNode _instance = new EmptyNode();

        public static EmptyNode Instance
        {
            get { return _instance; }
        }

        internal override void Accept(ISyntaxVisitor visitor)
        {
            visitor.VisitEmpty(this);
        }
    }
}
