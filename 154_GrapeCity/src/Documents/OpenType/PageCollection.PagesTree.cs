/*
 * Builds and maintains the PDF page tree root. On load it walks the Kids hierarchy recursively and
 * flattens every leaf page into the flat Pages collection, coping with missing Type entries,
 * cycles and pages that are already attached. On save, UpdateTree rewrites the root so that Kids
 * is either one view over all pages or one intermediate Pages node per block of up to
 * MaxKidsPerNode pages. Those Kids arrays are PageRangeArray views that read straight from Pages,
 * so they are written from whatever Pages holds at output time. A new tree gets the document page
 * size as a shared MediaBox, while a rewritten loaded tree copies inherited attributes down onto
 * pages, and Pages.IsDirty decides whether a loaded tree is rewritten at all.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Pdf.Log;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Wrappers;
using GrapeCity.Documents.Pdf.Writer;

namespace GrapeCity.Documents.OpenType;

internal partial class PdfLayerObject : PdfDictWrapper
{
	/// <summary>
	/// Below this count all pages sit directly in the root Kids; at or above it, pages are split
	/// into groups of this size, e.g. 20000 pages give 3 groups of 8191, 8191 and 3618.
	/// </summary>
	private const int MaxKidsPerNode = 8191;

	internal readonly DocumentCore Context;
	internal readonly PageCollection Pages;

	/// <summary>
	/// Starts with an empty dictionary typed Pages; Load or InitializeEmpty later replace it.
	/// </summary>
	internal PdfLayerObject(DocumentCore context) : base(new PdfDictObject())
	{
		IPdfDictExt.Set(m_PdfObject, PdfName.Std.Type, PdfName.Std.Pages);
		Context = context;
		Pages = new PageCollection(this);
	}

	public EldeRaDocument Document
	{
		get { return Context.Document; }
	}

	/// <summary>
	/// Returns false when the page limit is reached or a descendant stopped early, and sets
	/// repaired when the stored tree had to be altered; parent is the dictionary recorded as each
	/// directly found page's ParentDict.
	/// </summary>
	private bool LoadPagesNode(IPdfDict node, IPdfDict parent, int maxPageCount, HashSet<IPdfDict> visited, ref bool repaired)
	{
		IPdfArray kids;
		// A node without Kids counts as a complete, empty subtree.
		if (!IPdfDictExt.TryGet<IPdfArray>(node, PdfName.Std.Kids, out kids, true))
			return true;
		bool result = true;
		// visited holds the nodes on the current recursion path, so meeting one again is a cycle;
		// it is skipped and flagged as repaired instead of recursing forever.
		if (visited.Add(node))
		{
			for (int count = IPdfArrayExt.Count(kids), i = 0; i < count; i++)
			{
				IPdfDict kid;
				if (!IPdfArrayExt.TryGet<IPdfDict>(kids, i, out kid, true))
					continue;
				PdfName type = IPdfDictExt.Get<PdfName>(kid, PdfName.Std.Type, true);
				// A missing Type is inferred: Kids means an intermediate node, Contents means a
				// leaf page; anything else stays null and ends in the warning below.
				if (type == null)
				{
					if (IPdfDictExt.ContainsKey(kid, PdfName.Std.Kids))
						type = PdfName.Std.Pages;
					else if (IPdfDictExt.ContainsKey(kid, PdfName.Std.Contents))
						type = PdfName.Std.Page;
				}
				if (type == PdfName.Std.Pages)
				{
					// A nested node becomes the parent of its own pages; a false result stops
					// scanning the remaining siblings and is passed up.
					if (LoadPagesNode(kid, kid, maxPageCount, visited, ref repaired))
						continue;
					result = false;
					break;
				}
				if (type == PdfName.Std.Page)
				{
					// The limit comes from the license, and reaching it ends the whole load as
					// incomplete.
					if (Pages.Count >= maxPageCount)
						return false;
					Page page = PdfResolveHelpers.ResolveWrapperInline<Page, IPdfDict>(Document, kid, Page.Load);
					if (page != null)
					{
						// Only a page whose Doc is still null is added; any other page is left out
						// and the tree is marked repaired so it gets rewritten.
						if (page.Doc == null)
						{
							page.ParentDict = parent;
							// Replaces the raw entry in Kids with the Page wrapper, so later reads
							// of this array see the same object held in Pages.
							IPdfArrayExt.SetSilent(kids, i, page);
							Pages.Add(page);
						}
						else
							repaired = true;
					}
				}
				else
				{
					EldeRaDocument.ParserLog?.AddItem(new LogEntry(LogEntrySeverity.Warning, string.Format("Unknown type [{0}] of object in the document pages tree.", type)));
				}
			}
			// Removing on exit means a node reached through two different paths is walked both
			// times; only a revisit on the current path counts as a cycle.
			visited.Remove(node);
		}
		else
			repaired = true;
		return result;
	}

	internal void Load(IPdfDict dict)
	{
		EldeRaDocument.ParserLog?.BeginParseValue(GetType(), dict);
		m_PdfObject = dict;
		int maxPageCount = Document.License.MaxPageCount;
		HashSet<IPdfDict> visited = new HashSet<IPdfDict>();
		bool repaired = false;
		// The root itself is the parent of top-level pages; a repaired or truncated tree marks
		// Pages dirty so that UpdateTree rewrites it.
		bool complete = LoadPagesNode(dict, this, maxPageCount, visited, ref repaired);
		if (repaired || !complete)
			Pages.IsDirty = true;
		else
			Pages.IsDirty = false;
		IsLoaded = true;
		EldeRaDocument.ParserLog?.EndOperation();
	}

	/// <summary>
	/// IsLoaded false makes the next UpdateTree build a brand-new tree instead of patching a loaded
	/// one.
	/// </summary>
	internal void InitializeEmpty()
	{
		m_PdfObject = new PdfDictObject();
		IPdfDictExt.Set(m_PdfObject, PdfName.Std.Type, PdfName.Std.Pages);
		IsLoaded = false;
		Pages.Clear();
		Pages.IsDirty = false;
	}

	/// <summary>
	/// Writes Count and Kids on the root. With assignParents true, each page's Parent is pointed at
	/// its node here and groups is null; with false, page parents are left untouched and the nodes
	/// are returned in page order for the caller, with the single-node case returning just the
	/// root.
	/// </summary>
	private void BuildKids(bool assignParents, out IPdfDict[] groups)
	{
		int count = Pages.Count;
		if (count < MaxKidsPerNode)
		{
			IPdfDictExt.Set(m_PdfObject, PdfName.Std.Count, new PdfNumber(count));
			IPdfDictExt.Set(m_PdfObject, PdfName.Std.Kids, new PageRangeArray(this, 0, count));
			if (assignParents)
			{
				foreach (Page page in Pages)
				{
					page.ParentDict = this;
					IPdfDictExt.SetSilent(page, PdfName.Std.Parent, this);
				}
				groups = null;
				return;
			}
			groups = new IPdfDict[] { this };
			return;
		}

		// Ceiling division: 8191 pages give 1 group and 8192 give 2 groups (8191 + 1).
		int groupCount = (count + MaxKidsPerNode - 1) / MaxKidsPerNode;
		PdfArray kids = new PdfArray(groupCount);
		IPdfDictExt.Set(m_PdfObject, PdfName.Std.Kids, kids);
		IPdfDictExt.Set(m_PdfObject, PdfName.Std.Count, new PdfNumber(count));
		if (assignParents)
			groups = null;
		else
			groups = new IPdfDict[groupCount];

		int start = 0;
		int groupIndex = 0;
		while (start < count)
		{
			int length = Math.Min(MaxKidsPerNode, count - start);
			PdfLayerGroup group = new PdfLayerGroup(this, start, length);
			kids.Add(group);
			if (assignParents)
			{
				for (int end = start + length, i = start; i < end; i++)
				{
					Page page = Pages[i];
					page.ParentDict = group;
					IPdfDictExt.SetSilent(page, PdfName.Std.Parent, group);
				}
			}
			else
				groups[groupIndex] = group;
			groupIndex++;
			start += length;
		}
	}

	/// <summary>
	/// The root MediaBox comes from the document page size, and pages whose own box equals it drop
	/// the entry so they inherit it; in linearized output pages keep their own MediaBox.
	/// </summary>
	private void BuildNewTree()
	{
		SizeF pageSize = Document.PageSize;
		RectangleF mediaBox = new RectangleF(0f, 0f, pageSize.Width, pageSize.Height);
		IPdfDictExt.Set(m_PdfObject, PdfName.Std.MediaBox, new PdfArray(mediaBox));
		IPdfDict[] groups;
		BuildKids(true, out groups);
		if (!Document.Linearized)
		{
			foreach (Page page in Pages)
			{
				if (page.MediaBox == mediaBox)
					IPdfDictExt.Remove(page, PdfName.Std.MediaBox);
			}
		}
	}

	/// <summary>
	/// The old intermediate nodes are no longer in Kids, so for each page any inherited MediaBox,
	/// CropBox, Rotate or Resources that differs from the root's is written onto the page itself; a
	/// value is copied only when the lookup reports an owner.
	/// </summary>
	private void UpdateLoadedTree()
	{
		IPdfDict[] groups;
		BuildKids(false, out groups);
		RectangleF? mediaBox = IPdfDictExt.GetRect(m_PdfObject, PdfName.Std.MediaBox, null);
		RectangleF? cropBox = IPdfDictExt.GetRect(m_PdfObject, PdfName.Std.CropBox, null);
		int? rotate = IPdfDictExt.GetInt(m_PdfObject, PdfName.Std.Rotate, null);
		PageResources resources = PdfResolveHelpers.GetDictWrapperInline<PageResources, IPdfDict>(m_PdfObject, PdfName.Std.Resources, Document, PageResources.Create);
		int count = Pages.Count;
		int groupIndex = 0;
		int index = 0;
		int groupEnd = MaxKidsPerNode;
		IPdfDict group = groups[groupIndex];
		while (index < count)
		{
			Page page = Pages[index];
			IPdfDict owner;

			RectangleF? pageMediaBox = page.FindInheritedMediaBox(out owner);
			// When no MediaBox is found, this fixed box is written as the page MediaBox, and also
			// as its CropBox if none is found, so the page does not take the root's values.
			RectangleF defaultBox = pageMediaBox.HasValue ? pageMediaBox.Value : new RectangleF(0f, 0f, 612f, 792f);
			if (pageMediaBox != mediaBox)
			{
				if (pageMediaBox.HasValue)
				{
					if (owner != null)
						IPdfDictExt.Set(page, PdfName.Std.MediaBox, new PdfArray(pageMediaBox.Value));
				}
				else
					IPdfDictExt.Set(page, PdfName.Std.MediaBox, new PdfArray(defaultBox));
			}

			RectangleF? pageCropBox = page.FindInheritedCropBox(out owner);
			if (pageCropBox != cropBox)
			{
				if (pageCropBox.HasValue)
				{
					if (owner != null)
						IPdfDictExt.Set(page, PdfName.Std.CropBox, new PdfArray(pageCropBox.Value));
				}
				else
					IPdfDictExt.SetRect(page, PdfName.Std.CropBox, new RectangleF?(defaultBox), null);
			}

			int? pageRotate = page.FindInheritedRotate(out owner);
			if (pageRotate != rotate)
			{
				if (pageRotate.HasValue)
				{
					if (owner != null)
						IPdfDictExt.Set(page, PdfName.Std.Rotate, new PdfNumber(pageRotate.Value));
				}
				else
					IPdfDictExt.Set(page, PdfName.Std.Rotate, PdfNumber.Std.V0);
			}

			PageResources pageResources = page.FindInheritedResources(out owner);
			if (!ReferenceEquals(pageResources, resources) && pageResources != null && owner != null)
				IPdfDictExt.Set(page, PdfName.Std.Resources, pageResources);

			if (page.ParentDict != group)
			{
				page.ParentDict = group;
				IPdfDictExt.Set(page, PdfName.Std.Parent, group);
			}
			else
			{
				page.ParentDict = group;
				IPdfDictExt.SetSilent(page, PdfName.Std.Parent, group);
			}

			index++;
			// Advances to the next group every MaxKidsPerNode pages, e.g. index 8191 of 8200
			// switches to groups[1]; the index < count check keeps the last page from stepping
			// past the groups array.
			if (index >= groupEnd && index < count)
			{
				groupEnd += MaxKidsPerNode;
				groupIndex++;
				group = groups[groupIndex];
			}
		}
	}

	/// <summary>
	/// A new tree is always built; a loaded tree is rewritten only when Pages is dirty.
	/// </summary>
	internal void UpdateTree()
	{
		if (!IsLoaded)
		{
			BuildNewTree();
			return;
		}
		if (Pages.IsDirty)
			UpdateLoadedTree();
	}

	internal override void ResetContentChanged(EldeRaDocument doc)
	{
		base.ResetContentChanged(doc);
		Pages.IsDirty = false;
	}

	internal class PdfLayerGroup : PdfDictWrapper
	{
		public readonly PdfLayerObject Owner;

		/// <summary>
		/// An intermediate node whose Parent is the root and whose Kids views pages [start, start +
		/// count).
		/// </summary>
		public PdfLayerGroup(PdfLayerObject root, int start, int count) : base(new PdfDictObject())
		{
			IPdfDictExt.Set(m_PdfObject, PdfName.Std.Type, PdfName.Std.Pages);
			IPdfDictExt.Set(m_PdfObject, PdfName.Std.Count, new PdfNumber(count));
			IPdfDictExt.Set(m_PdfObject, PdfName.Std.Parent, root);
			IPdfDictExt.Set(m_PdfObject, PdfName.Std.Kids, new PageRangeArray(root, start, count));
		}
	}

	/// <summary>
	/// A read-only live view of Pages from StartIndex up to EndIndex, where view index 0 maps to
	/// StartIndex. It starts dirty, is never indirect, and is serialized inline.
	/// </summary>
	private class PageRangeArray : IPdfArray, IPdfObject, IList<IPdfObject>, ICollection<IPdfObject>, IEnumerable<IPdfObject>, IEnumerable
	{
		private const int LoadedFlag = 1;
		private const int ChangedFlag = 2;

		private int flags;
		public readonly PdfLayerObject Owner;
		public readonly int StartIndex;
		public readonly int EndIndex;

		public PageRangeArray(PdfLayerObject owner, int start, int count)
		{
			Owner = owner;
			StartIndex = start;
			EndIndex = start + count;
			IsDirty = true;
		}

		public bool IsDirty
		{
			get { return BitFlags.Get(flags, ChangedFlag); }
			set { BitFlags.Set(ref flags, ChangedFlag, value); }
		}

		public bool IsLoaded
		{
			get { return BitFlags.Get(flags, LoadedFlag); }
			set { BitFlags.Set(ref flags, LoadedFlag, value); }
		}

		int ICollection<IPdfObject>.Count
		{
			get { return EndIndex - StartIndex; }
		}

		bool ICollection<IPdfObject>.IsReadOnly
		{
			get { return true; }
		}

		/// <summary>
		/// Returns the position relative to the range, e.g. with StartIndex 8191 a page at
		/// Pages[8193] gives 2.
		/// </summary>
		int IList<IPdfObject>.IndexOf(IPdfObject item)
		{
			for (int i = StartIndex; i < EndIndex; i++)
			{
				if (ReferenceEquals(Owner.Pages[i], item))
					return i - StartIndex;
			}
			return -1;
		}

		void IList<IPdfObject>.Insert(int index, IPdfObject item)
		{
		}

		void IList<IPdfObject>.RemoveAt(int index)
		{
		}

		void ICollection<IPdfObject>.Add(IPdfObject item)
		{
		}

		void ICollection<IPdfObject>.Clear()
		{
		}

		bool ICollection<IPdfObject>.Contains(IPdfObject item)
		{
			for (int i = StartIndex; i < EndIndex; i++)
			{
				if (ReferenceEquals(Owner.Pages[i], item))
					return true;
			}
			return false;
		}

		void ICollection<IPdfObject>.CopyTo(IPdfObject[] array, int arrayIndex)
		{
			for (int i = StartIndex; i < EndIndex; i++)
				array[i - StartIndex + arrayIndex] = Owner.Pages[i];
		}

		bool ICollection<IPdfObject>.Remove(IPdfObject item)
		{
			return false;
		}

		IEnumerator<IPdfObject> IEnumerable<IPdfObject>.GetEnumerator()
		{
			return new PageRangeEnumerator(this);
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return new PageRangeEnumerator(this);
		}

		IList<IPdfObject> IPdfArray.Array
		{
			get { return this; }
		}

		bool IPdfArray.Changed
		{
			get { return IsDirty; }
			set { IsDirty = value; }
		}

		bool IPdfArray.IsCollection
		{
			get { return true; }
		}

		bool IPdfObject.WasLoaded
		{
			get { return IsLoaded; }
			set { IsLoaded = value; }
		}

		bool IPdfObject.Indirect
		{
			get { return false; }
		}

		PdfObjID IPdfObject.ObjID
		{
			get { return PdfObjID.Empty; }
			set { }
		}

		bool IPdfObject.ObjIDGenerated
		{
			get { return true; }
			set { }
		}

		bool IPdfObject.Empty
		{
			get { return false; }
		}

		int IPdfObject.DocID
		{
			get { return int.MaxValue; }
		}

		IPdfObject IList<IPdfObject>.this[int index]
		{
			get { return Owner.Pages[StartIndex + index]; }
			set { throw new NotSupportedException(); }
		}

		IPdfObject IPdfObject.CloneForMerge(MergeDocumentsData data)
		{
			return null;
		}

		bool IPdfObject.IsContentChanged(EldeRaDocument doc)
		{
			return IsDirty;
		}

		void IPdfObject.ResetContentChanged(EldeRaDocument doc)
		{
			IsDirty = false;
		}

		/// <summary>
		/// Writes the page found at each position when writing happens, so it reflects the current
		/// Pages order.
		/// </summary>
		void IPdfObject.Write(PdfStreamWriterBase writer)
		{
			writer.BeginArray();
			for (int i = StartIndex; i < EndIndex; i++)
				writer.Write((IPdfObject)Owner.Pages[i]);
			writer.EndArray();
		}

		void IPdfObject.WriteIndirectObject(PdfDocStreamWriter writer)
		{
			throw new InvalidOperationException();
		}

		private class PageRangeEnumerator : IEnumerator<IPdfObject>, IEnumerator, IDisposable
		{
			public readonly PageRangeArray Range;
			private int position;
			private Page current;

			/// <summary>
			/// Starting one before the range makes the first MoveNext land on StartIndex.
			/// </summary>
			public PageRangeEnumerator(PageRangeArray range)
			{
				Range = range;
				position = range.StartIndex - 1;
			}

			public IPdfObject Current
			{
				get { return current; }
			}

			object IEnumerator.Current
			{
				get { return current; }
			}

			public void Dispose()
			{
			}

			/// <summary>
			/// Once past EndIndex the position stops advancing and Current stays null.
			/// </summary>
			public bool MoveNext()
			{
				if (position >= Range.EndIndex)
					return false;
				position++;
				bool result = position < Range.EndIndex;
				if (result)
					current = Range.Owner.Pages[position];
				else
					current = null;
				return result;
			}

			public void Reset()
			{
				position = Range.StartIndex - 1;
				current = null;
			}
		}
	}
}
