/*
 * Represents a join of two relations, each of which may be any IRelation, such as a table, a query
 * or another join, with its type and condition.
 */
namespace GrapeCity.QuaveRen.Design.QueryDesignerImpl
{
    internal sealed class Join : IRelation
    {
        public Join()
        {
        }

        public Join(IRelation left, IRelation right, JoinType type, Expression condition)
        {
            Left = left;
            Right = right;
            Type = type;
            Condition = condition;
        }

        public IRelation Left { get; set; }

        public IRelation Right { get; set; }

        /// <summary>
        /// The analyzer scans this condition for parameters.
        /// </summary>
        public Expression Condition { get; set; }

        public JoinType Type { get; set; }

        public RelationType RelationType
        {
            get { return RelationType.Join; }
        }
    }
}
