/*
 * A singly linked chain of (Row, Column) pairs, in which Depth, Root and DistanceTo each walk the
 * Next links from the current node to the end.
 */
namespace GrapeCity.Documents.Excel
{
    internal class ChainNode
    {
        private int row;
        private int column;
        private ChainNode next;

        public int Row
        {
            get { return this.row; }
            set { this.row = value; }
        }

        public int Column
        {
            get { return this.column; }
            set { this.column = value; }
        }

        public ChainNode Next
        {
            get { return this.next; }
            set { this.next = value; }
        }

        public ChainNode(int row, int column)
        {
            this.Row = row;
            this.Column = column;
        }

        public int Depth
        {
            get
            {
                // Counts this node and every node after it by recursion, so a lone node has depth
                // 1.
                return 1 + (this.Next == null ? 0 : this.Next.Depth);
            }
        }

        public void AppendChain(ChainNode chain)
        {
            // Root is the last node, the one whose Next is null, so this attaches chain at the
            // tail.
            this.Root.Next = chain;
        }

        public ChainNode Root
        {
            get
            {
                ChainNode node = this;
                while (node.Next != null)
                {
                    node = node.Next;
                }

                return node;
            }
        }

        public bool IsSameCell(ChainNode other)
        {
            if (other == null)
            {
                return false;
            }

            return other.Row == this.Row && other.Column == this.Column;
        }

        public int DistanceTo(ChainNode other)
        {
            if (this.IsSameCell(other))
            {
                return 0;
            }

            if (this.Next != null)
            {
                return 1 + this.Next.DistanceTo(other);
            }

            // Reached when no node matches. Each earlier hop adds 1, so a miss on a three-node
            // chain returns int.MinValue + 2, which is still negative.
            return int.MinValue;
        }
    }
}
