/*
 * Holds the index-based link data each directory node carries in the flat list form. Left, Right
 * and Child hold positions in the list that RedBlackTree builds or reads. RebuildLinks treats
 * values of 0 or less as no link, and Build resets Left and Right to -1. Build sets Color to Black
 * on every node it places.
 */
namespace GrapeCity.Documents.Excel.Encryption
{
    internal class RedBlackNodeData
    {
        private NodeColor color;

        private int left;

        private int right;

        private int child;

        /// <summary>
        /// Set by both Build and RebuildLinks to keep a node from being placed or walked twice.
        /// </summary>
        private bool visited;

        public NodeColor Color
        {
            get
            {
                return this.color;
            }

            set
            {
                this.color = value;
            }
        }

        public int Left
        {
            get
            {
                return this.left;
            }

            set
            {
                this.left = value;
            }
        }

        public int Right
        {
            get
            {
                return this.right;
            }

            set
            {
                this.right = value;
            }
        }

        public int Child
        {
            get
            {
                return this.child;
            }

            set
            {
                this.child = value;
            }
        }

        public bool Visited
        {
            get
            {
                return this.visited;
            }

            set
            {
                this.visited = value;
            }
        }
    }
}
