/*
 * A node in a layout tree links up to its parent and across to its next sibling, and holds lists
 * of child nodes and cells along with its bounds. Both lists are created lazily on first access
 * through Children or Cells, so their fields stay null until then. Reset clears the lists and
 * links so the node can be reused, while Dispose also drops the lists.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;

namespace GrapeCity.QuaveRen.Core.Document.Support
{
	internal class LayoutNode:
	System.IDisposable{
		public LayoutNode()
		{}

		public System.Collections.ArrayList Children
		{
			get
			{
				// ToString, Reset and Dispose read the field rather than this property, so they
				// never allocate an empty list.
				if(  children == null)
				{
					children = new System.Collections.ArrayList();
				}
				return children;
			}
		}

		public System.Collections.ArrayList Cells
		{
			get
			{
				if( cells == null)
				{
					cells = new System.Collections.ArrayList();
				}
				return cells;
			}
		}

		public LayoutNode NextSibling
		{
			get
			{
				return  nextSibling;
			}
			set
			{
				 nextSibling = value;
			}
		}

		public LayoutNode Parent
		{
			get
			{
				return  parent;
			}
			set
			{
				 parent = value;
			}
		}

		public System.Drawing.RectangleF Bounds
		{
			get
			{
				return  bounds;
			}
			set
			{
				 bounds = value;
			}
		}
		
		// Members
		private System.Drawing.RectangleF		bounds;

		protected	bool						disposed;
		
		private	System.Collections.ArrayList	cells;
		private	LayoutNode		                parent;
		private	LayoutNode		                nextSibling;
		private	System.Collections.ArrayList	children;
		
		#region IDisposable Members

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		// Releases unmanaged and - optionally - managed resources
		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Cleanup runs only on the first call; repeated Dispose calls just set the flag
				// again.
				if (disposed == false)
				{
					if (children != null)
					{
						children.Clear();
						children = null;
					}

					if (cells != null)
					{
						cells.Clear();
						cells = null;
					}

					nextSibling = null;
					parent = null;
				}

				disposed = true;
			}
		}

		#endregion

		#region Methods

		public void Reset()
		{
			if (children != null)
				children.Clear();

			if (cells != null)
				cells.Clear();

			bounds = RectangleF.Empty;

			nextSibling = null;
			parent = null;
		}

		public override string ToString()
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder();

			sb.AppendFormat("bbox: [{0}] ", bounds);

			// Labels name child and cell counts; each is omitted if its list was never created.
			if (children != null)
				sb.AppendFormat("nexts: [{0}] ", children.Count);

			if (cells != null)
				sb.AppendFormat("prevs: [{0}] ", cells.Count);

			return sb.ToString();
		}

		#endregion
	}
}
