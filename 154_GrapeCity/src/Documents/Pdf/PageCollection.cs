using System;
using System.Collections.ObjectModel;
using System.Drawing;
using GrapeCity.Documents.Pdf.Annotations;
using GrapeCity.Documents.Pdf.Localization;
using GrapeCity.Documents.Pdf.AcroForms;
using GrapeCity.Documents.Common;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Wrappers;
using GrapeCity.Documents.OpenType;
using SD = System.Drawing;
using System.Linq;

namespace GrapeCity.Documents.Pdf
{
// pages can be reordered.

public class PageCollection : Collection<Page>
{
	internal const int DirtyFlag = 0x1;
	/// <summary>
	/// ChangedFlag and DirtyFlag share the value 0x1. IsDirty reads and writes that one bit.
	/// </summary>
	internal const int ChangedFlag = 0x1;

	int m_PdfFlags;
	internal readonly PdfLayerObject docRef;

	internal PageCollection(PdfLayerObject r)
	{
		docRef = r;
	}

	internal bool IsDirty
	{
		get => BitFlags.GetFlag(m_PdfFlags, ChangedFlag);
		set => BitFlags.SetFlag(ref m_PdfFlags, ChangedFlag, value);
	}

	internal void ThrowReadOnly()
	{
		throw new InvalidOperationException(Strings.PagesCanNotBeChanged);
	}

	protected override void ClearItems()
	{
		// In StartEndDoc mode pages are streamed out as they are added, so only appending is
		// allowed. Clearing, removing, replacing and inserting in the middle all throw.
		if (Doc.CurrentWriteState == DocumentMode.StartEndDoc)
			ThrowReadOnly();

		foreach (var page in this)
		{
			// Content streams are finalized before a page is detached, while its Owner still
			// points at this collection.
			page.FinalizeContentStreams();
			page.Owner = null;
		}

		base.ClearItems();
		IsDirty = true;
	}

	protected override void InsertItem(int index, Page item)
	{
		// A page can belong to only one collection. Move works around this by removing the page
		// first, which clears its Owner.
		if (item.Owner != null)
			throw new ArgumentException(string.Format(Strings.ItemBelongsToDifferentDocument, typeof(Page).Name));

		if (Doc.CurrentWriteState == DocumentMode.StartEndDoc)
		{
			if (index != Count)
				ThrowReadOnly();

			// When streaming, the current last page is written out before the new page is appended
			// after it.
			Last?.WriteContent(Doc.streamWriter);
		}

		item.Owner = this;
		base.InsertItem(index, item);
		IsDirty = true;
	}

	protected override void RemoveItem(int index)
	{
		if (Doc.CurrentWriteState == DocumentMode.StartEndDoc) ThrowReadOnly();

		this[index].FinalizeContentStreams();
		this[index].Owner = null;
		base.RemoveItem(index);
		IsDirty = true;
	}

	protected override void SetItem(int index, Page item)
	{
		if (item == null)
			throw new ArgumentNullException(nameof(item));

		if (Doc.CurrentWriteState == DocumentMode.StartEndDoc) ThrowReadOnly();

		this[index].FinalizeContentStreams();
		this[index].Owner = null;
		item.Owner = this;
		base.SetItem(index, item);
		IsDirty = true;
	}

	/// <summary>
	/// Clones the page at <paramref name="sourceIndex"/> and inserts the clone at <paramref name="destinationIndex"/>.
	/// </summary>
	/// <param name="sourceIndex">
	/// Index of the page to clone.
	/// </param>
	/// <param name="destinationIndex">
	/// Destination index of the added page.
	/// </param>
	/// <param name="cloneAnnotations">
	/// Determines whether page annotations are cloned.
	/// </param>
	/// <param name="cloneFields">
	/// Determines whether form fields are cloned in case <see paramref="cloneAnnotations"/>
	/// is <c>false</c>.  This setting has no impact on cloning of fields
	/// if <paramref name="cloneAnnotations"/> is <c>true</c>.
	/// </param>
	public void ClonePage(int sourceIndex, int destinationIndex, bool cloneAnnotations = true,
		bool cloneFields = true)
	{
		var srcPage = this[sourceIndex];
		var doc = Doc;
		//make sure all newly added fonts are included
		foreach (var fh in doc.FontHandlers)
		{
			fh.Flush();
		}

		var data = new MergeDocumentsData
		{
			Options = new MergeDocumentOptions(),
			SourceDoc = doc,
			Doc = doc,
			UsesBuilder = false
		};
		// The clone reuses the source page's resources as its merge target, and the document is
		// merged into itself.
		data.Target = srcPage.Resources;

		var newPage = data.CloneMergedObject<Page>(srcPage);

		if (cloneFields || cloneAnnotations)
		{
			// The count is taken before the loop, so fields added by this loop are not visited
			// again.
			var fieldCount = doc.AcroForm.Fields.Count;
			for (int i = 0; i < fieldCount; i++)
			{
				var f = doc.AcroForm.Fields[i];

				// skip fields not associated with the cloned page
				if (f.Widgets.FirstOrDefault(x => x.Pages.Contains(srcPage)) == null)
					continue;

				var clonedField = data.CloneMergedObject<Field>(f);
				if (clonedField != null)
				{
					// Cloned fields would clash with their originals, so each one gets a unique
					// name before it is added.
					data.EnsureUniqueFieldName(clonedField, doc.AcroForm.Fields);
					doc.AcroForm.Fields.Add(clonedField);
				}
			}
		}

		if (cloneAnnotations || cloneFields)
		{
			foreach (var ann in srcPage.Annotations)
			{
				// If only fields are cloned, just the widget annotations are copied, which keeps
				// the cloned fields visible on the new page.
				if (cloneAnnotations || ann is WidgetAnnotation)
				{
					var clonedAnn = data.CloneMergedObject<AnnotationBase>(ann);
					if (clonedAnn != null)
						newPage.Annotations.Add(clonedAnn);
				}
			}
		}

		// The clone is inserted last, after its annotations are attached, so any StartEndDoc
		// restriction applies to the finished page.
		Insert(destinationIndex, newPage);
	}

	/// <summary>
	/// Swaps pages at the specified indexes
	/// </summary>
	/// <param name="index1">The index of the first page to swap</param>
	/// <param name="index2">The index of the second page to swap</param>
	public void Swap(int index1, int index2)
	{
		// This goes through base.SetItem, which bypasses the Owner checks and the streaming-mode
		// guard. Both pages stay owned by this collection.
		var page = this[index1];
		base.SetItem(index1, this[index2]);
		base.SetItem(index2, page);
		IsDirty = true;
	}

	/// <summary>
	/// Moves the page at the specified index to the new location.
	/// </summary>
	/// <param name="curIndex">The zero-based index of the element to move</param>
	/// <param name="newIndex">
	/// The zero-based index where the element should move to.
	/// </param>
	public void Move(int curIndex, int newIndex)
	{
		if (curIndex == newIndex)
		{
			return;
		}

		var page = this[curIndex];
		RemoveAt(curIndex);
		// newIndex is read after the removal, so moving from 0 to 2 in [A,B,C] gives [B,C,A].
		Insert(newIndex, page);
	}

	#region  helpers

	/// <summary>
	/// Add a new page with existing settings to the end of the collection.
	/// </summary>
	/// <returns>A new page.</returns>
	public Page Add()
	{
		var p = Page.CreateWithSizeAndKind(Doc.PageSize, Doc.PaperKind, Doc.Landscape);
		Add(p);
		return p;
	}

	/// <summary>
	/// Add a new page of the specified page size to the end of the collection.
	/// </summary>
	/// <param name="pageSize">The page size of the new page.</param>
	/// <returns>A new page.</returns>
	public Page Add(SizeF pageSize)
	{
		var p = Page.CreateWithSize(pageSize);
		Add(p);
		return p;
	}

	/// <summary>
	/// Add a new page of the specified paper kind to the end of the collection.
	/// </summary>
	/// <param name="paperKind">The paper kind of the new page.</param>
	/// <returns>A new page.</returns>
	public Page Add(PaperKind paperKind)
	{
		var p = Page.CreateWithPaperKind(paperKind);
		Add(p);
		return p;
	}

	/// <summary>
	/// Insert a new page at the specified index with existing settings.
	/// </summary>
	/// <param name="index">The location in the collection to insert the new page.</param>
	/// <returns>A new page.</returns>
	public Page Insert(int index)
	{
		var p = Page.CreateWithSizeAndKind(Doc.PageSize, Doc.PaperKind, Doc.Landscape);
		Insert(index, p);
		return p;
	}

	/// <summary>
	/// Insert a new page of the specified page size at the specified index.
	/// </summary>
	/// <param name="index">The location in the collection to insert the new page.</param>
	/// <param name="pageSize">The page size of the new page.</param>
	/// <returns>A new page.</returns>
	public Page Insert(int index, SizeF pageSize)
	{
		var p = Page.CreateWithSize(pageSize);
		Insert(index, p);
		return p;
	}

	/// <summary>
	/// Insert a new page of the specified paper kind at the specified index.
	/// </summary>
	/// <param name="index">The location in the collection to insert the new page.</param>
	/// <param name="paperKind">The paper kind of the new page.</param>
	/// <returns>A new page.</returns>
	public Page Insert(int index, PaperKind paperKind)
	{
		var p = Page.CreateWithPaperKind(paperKind);
		Insert(index, p);
		return p;
	}

	/// <summary>
	/// Gets the document to which this collection of pages belongs.
	/// </summary>
	public EldeRaDocument Doc => docRef.Doc;

	/// <summary>
	/// Gets the last page in the collection.
	/// </summary>
	public Page Last => Count > 0 ? this[Count - 1] : null;
	#endregion
}
}
