/*
 * Holds one directed edge between two IDs, defaulting to the Normal direction. RelationSet follows
 * Normal edges from start to end, Reverse edges from end to start, and Bidirectional edges both
 * ways.
 */
namespace C1.Framework.Text.Lexicons
{
    internal class Relation : IRelation
    {
        public Relation( object start, object end )
            : this( start, end, RelationDirections.Normal )
        {
        }

        public Relation( object start, object end, RelationDirections direction )
        {
            this.start = start;
            this.end = end;
            this.direction = direction;
        }

        public object Start
        {
            get { return start; }
        }

        public object End
        {
            get { return end; }
        }

        public RelationDirections Direction
        {
            get { return direction; }
        }

        private object start;
        private object end;
        private RelationDirections direction;
    }
}
