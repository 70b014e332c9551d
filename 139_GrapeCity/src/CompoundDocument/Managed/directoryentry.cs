/*
 * Holds the state shared by every node of a compound file's directory: decoded name, index, raw
 * header, parent, document and left/right links. Add places a new entry in a binary search tree
 * keyed by DirComparer, recursing down Right when the child sorts after this node and down Left
 * otherwise, so equal names go left.
 */
using System;
using System.Collections;

namespace GrapeCity.CompoundDocument.Managed
{
	internal  abstract class DirectoryEntry
	{
		protected string name;
		protected uint index;
		protected DirectoryHeader header;
		protected DirectoryEntry left;
		protected DirectoryEntry right;
		public Directory Parent;
		public Document Document;

		public string Name 
		{
			get { return this.name; }
		}

		public uint Index
		{
			get { return this.index; }
			set { this.index = value; }
		}

		public DirectoryHeader Header 
		{
			get { return this.header; }
		}

		public DirectoryEntry Left
		{
			get { return this.left; }
			set { this.left = value; }
		}

		public DirectoryEntry Right
		{
			get { return this.right; }
			set { this.right = value; }
		}
		
		/// <summary>
		/// Childs and ChildRoot default to null; a subclass such as Directory overrides them.
		/// </summary>
		public virtual DirectoryEntry[] Childs
		{
			get { return null; }
		}

		public void Add(DirectoryEntry child)
		{
			DirComparer comparer = new DirComparer();
			if (comparer.Compare(this, child) < 0)
			{
				if (this.Right != null)
				{
					this.Right.Add(child);
				}
				else
				{
					this.Right = child;
				}
			}
			else
			{
				if (this.Left != null)
				{
					this.Left.Add(child);
				}
				else
				{
					this.Left = child;
				}
			}
		}

		public abstract IEnumerator GetEnumerator ();

		public abstract bool IsStream
		{
			get;
		}

		public virtual DirectoryEntry ChildRoot
		{
			get { return null; }
			set {}
		}
	}
}
