/*
 * Holds one layout node: a rectangle, two untyped item lists created only when first asked for,
 * and links to a previous and a next node, so nodes can be chained both ways. Because ChildItems
 * and OtherItems create their lists lazily, Reset, Dispose and ToString each test the lists for
 * null before touching them. Reset empties the node for reuse and keeps any list instances.
 * Dispose drops the lists and marks the node, so a second call does nothing.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;

namespace GrapeCity.QuaveRen.Core.Document.Support
{
	internal sealed class LayoutNode2 : IDisposable
	{
		private RectangleF bounds;

		private bool disposed;

		private ArrayList childItems;

		private LayoutNode2 previous;

		private LayoutNode2 next;

		private ArrayList otherItems;

		public LayoutNode2()
		{
		}

		public ArrayList ChildItems
		{
			get
			{
				if (childItems == null)
				{
					childItems = new ArrayList();
				}
				return childItems;
			}
		}

		public ArrayList OtherItems
		{
			get
			{
				if (otherItems == null)
				{
					otherItems = new ArrayList();
				}
				return otherItems;
			}
		}

		public RectangleF Bounds
		{
			get
			{
				return bounds;
			}
			set
			{
				bounds = value;
			}
		}

		public LayoutNode2 Next
		{
			get
			{
				return next;
			}
			set
			{
				next = value;
			}
		}

		public LayoutNode2 Previous
		{
			get
			{
				return previous;
			}
			set
			{
				previous = value;
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		private void Dispose(bool disposing)
		{
			if (disposing == true && disposed == false)
			{
				if (childItems != null)
				{
					childItems.Clear();
					childItems = null;
				}
				if (otherItems != null)
				{
					otherItems.Clear();
					otherItems = null;
				}
				// Only this node's own links are cut; neighbouring nodes that point at it keep
				// their references.
				next = null;
				previous = null;
				disposed = true;
			}
		}

		public void Reset()
		{
			if (childItems != null)
			{
				childItems.Clear();
			}
			if (otherItems != null)
			{
				otherItems.Clear();
			}
			bounds = RectangleF.Empty;
			next = null;
			previous = null;
		}

		public override string ToString()
		{
			StringBuilder builder = new StringBuilder();
			// Counts are appended only for lists already created, so a node whose lists were never
			// touched reports just its bounds.
			builder.AppendFormat(ResourceStrings.GetString(39312), bounds);
			if (childItems != null)
			{
				builder.AppendFormat(ResourceStrings.GetString(39423), childItems.Count);
			}
			if (otherItems != null)
			{
				builder.AppendFormat(ResourceStrings.GetString(39398), otherItems.Count);
			}
			return builder.ToString();
		}
	}
}
