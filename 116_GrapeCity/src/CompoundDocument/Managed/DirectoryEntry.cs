using System.Collections;

namespace GrapeCity.CompoundDocument.Managed
{
    /// <summary>
    /// Base abstract class for file and directory entries in the directory tree
    /// </summary>
    internal abstract class DirectoryEntry
    {
        protected string name;
        protected uint index;
        protected DirectoryHeader header;
        protected DirectoryEntry left;
        protected DirectoryEntry right;

        /// <summary>
        /// Parent directory
        /// </summary>
        public Directory Parent;

        /// <summary>
        /// Compound document to which this object belongs
        /// </summary>
        public Document Document;

        /// <summary>
        /// Name of entry
        /// </summary>
        public string Name
        {
            get
            {
                return this.name;
            }
        }

        /// <summary>
        /// Index of entry
        /// </summary>
        public uint Index
        {
            get
            {
                return this.index;
            }
            set
            {
                this.index = value;
            }
        }

        /// <summary>
        /// Header of entry
        /// </summary>
        public DirectoryHeader Header
        {
            get
            {
                return this.header;
            }
        }

        /// <summary>
        /// Left node entry
        /// </summary>
        public DirectoryEntry Left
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

        /// <summary>
        /// Right node entry
        /// </summary>
        public DirectoryEntry Right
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

        /// <summary>
        /// Children (for directories)
        /// </summary>
        public virtual DirectoryEntry[] Childs
        {
            get
            {
                //Streams don't have children
                return null;
            }
        }

        /// <summary>
        /// Tells weather this entry is the stream or not
        /// </summary>
        public abstract bool IsStream { get; }

        /// <summary>
        /// Set entry in correct position
        /// </summary>
        /// <param name="child">Child entry</param>
        public void Add(DirectoryEntry child)
        {
            DirComparer comparer = new DirComparer();
            if (comparer.Compare(this, child) < 0)
            {
                if (this.Right != null)
                    this.Right.Add(child);
                else
                    this.Right = child;
            }
            else
            {
                if (this.Left != null)
                    this.Left.Add(child);
                else
                    this.Left = child;
            }
        }

        /// <summary>
        /// Child root (only for the root)
        /// </summary>
        public virtual DirectoryEntry ChildRoot
        {
            get
            {
                //Streams don't have childRoot
                return null;
            }
            set
            {
                //Streams don't have childRoot
            }
        }

        /// <summary>
        /// Provides access to directory childs
        /// </summary>
        /// <returns>Directory enumerator</returns>
        public abstract IEnumerator GetEnumerator();
    }
}
