/*
 * Keeps the list of pages one annotation appears on, and mirrors each change into the affected
 * page's own annotation list so both sides agree. While IsUpdating() is true, only this list
 * changes and the page lists are left alone.
 */
using GrapeCity.Documents.Common;
using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Pdf.Annotations;
using System;

using GrapeCity.Documents.OpenType;
namespace GrapeCity.Documents.Core
{
	class AnnotationPageCollection: OwnedCollectionBase<Page>
	{

		internal AnnotationPageCollection(AnnotationBase owner)
		{
			this.Annotation = owner;
		}

		protected override void ClearItems()
		{
			if (!IsUpdating())
				foreach (var page in this)
				{
					// RemoveQuietly and AddQuietly change the page's annotation list without calling back
					// here, so the two sides do not loop; Changed marks the page for rewriting.
					page.AnnotationList.RemoveQuietly(Annotation);
					page.AnnotationList.Changed = true;
				}
			base.ClearItems();
		}

		protected override void InsertItem(int index, Page item)
		{
			if (item == null)
				throw new ArgumentNullException();

			if (this.Contains(item))
				throw new Exception(GrapeCity.Documents.Common.Localization.Strings.ItemAlreadyExistsInTheCollection);

			if (!IsUpdating())
			{
				// The document check is skipped while the owner annotation has no document.
				if (Document != null && Document != item.Doc)
					throw new Exception(string.Format(Pdf.Localization.Strings.ItemBelongsToDifferentDocument, item.GetType().ToString()));

				item.AnnotationList.AddQuietly(Annotation);
				item.AnnotationList.Changed = true;
			}
			base.InsertItem(index, item);
		}

		protected override void RemoveItem(int index)
		{
			var page = this[index];
			base.RemoveItem(index);
			if (!IsUpdating())
			{
				page.AnnotationList.RemoveQuietly(Annotation);
				page.AnnotationList.Changed = true;
			}
		}

		protected override void SetItem(int index, Page item)
		{
			if (item == null)
				throw new ArgumentNullException();

			if (!IsUpdating())
			{
				if (Document != null && Document != item.Doc)
					throw new Exception(string.Format(Pdf.Localization.Strings.ItemBelongsToDifferentDocument, item.GetType().ToString()));

				item.AnnotationList.AddQuietly(Annotation);
				item.AnnotationList.Changed = true;
			}

			// The new page is linked before the swap and the old page unlinked after it, so the
			// annotation stays on the page lists that match this collection.
			var oldPage = this[index];

			base.SetItem(index, item);

			if (!IsUpdating())
			{
				oldPage.AnnotationList.RemoveQuietly(Annotation);
				oldPage.AnnotationList.Changed = true;
			}
		}

		public Pdf.Annotations.AnnotationBase Annotation
		{
			get { return (Pdf.Annotations.AnnotationBase)Owner; }
			private set => Owner = value;
		}

		public EldeRaDocument Document
		{
			get { return Annotation?.Doc; }
		}


		/// <summary>
		/// Walks from the end so a removal never shifts an entry not yet visited; each RemoveAt
		/// goes through RemoveItem, so dropped pages lose the annotation too. If page is absent,
		/// the collection ends empty.
		/// </summary>
		public void RetainOnly(Page page)
		{
			for (int ix = Count - 1; ix >= 0; ix--)
				if (this[ix] != page)
					RemoveAt(ix);
		}
	}
}
