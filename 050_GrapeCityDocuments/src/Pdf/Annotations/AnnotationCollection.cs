/*
 * Holds the annotations placed on one page, and mirrors each change into the affected annotation's
 * PageList so that list keeps naming this page. While IsUpdating() is true, only this collection
 * changes. FromObject builds entries by resolving each array item with Page.FindAnnotation, and
 * FromDictionary reads the array from a named dictionary entry and passes it to FromObject.
 */
using System;
using System.Runtime.CompilerServices;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Wrappers;

namespace GrapeCity.Documents.Pdf.Annotations
{
	public class AnnotationCollection: PdfOwnedCollectionBase<AnnotationBase>
	{
		private protected override PdfCollection<AnnotationBase> CreateSameType(MergeDocumentsData mergeData)
		{
			return new AnnotationCollection();
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal static AnnotationCollection FromObject(EldeRaDocument doc, IPdfObject objArr, Page owner, bool forReading)
		{
			return Create<AnnotationCollection, AnnotationBase, IPdfDict, Page>(
				doc, objArr, owner, forReading, false, Page.FindAnnotation);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal static AnnotationCollection FromDictionary(EldeRaDocument doc, IPdfDict dict, PdfName name, Page owner, bool forReading)
		{
			return Create<AnnotationCollection, Page>(
				doc, dict, name, owner, forReading,
				(d, arr, owner, forReading) => FromObject(d, arr, owner, forReading));
		}

		protected override void ClearItems()
		{
			if (!IsUpdating())
			{
				foreach (var page in this)
				{
					// RemoveSilently and AddSilently change the other side without calling back
					// into this collection; OnChanged then signals the change on that list.
					page.PageList.RemoveSilently(Owner);
					page.PageList.OnChanged();
				}
			}

			base.ClearItems();
		}

		protected override void InsertItem(int index, AnnotationBase item)
		{
			if (item == null)
				throw new ArgumentNullException();

			if (this.Contains(item))
				throw new Exception(Common.Localization.Strings.AlreadyInCollection);

			// Insertion accepts an annotation with no document yet; only two known, different
			// documents are rejected.
			if (Doc != null && item.Doc != null && Doc != item.Doc)
				throw new Exception(string.Format(Localization.Strings.OtherDoc, item.GetType().ToString()));

			if (!IsUpdating())
			{
				item.PageList.AddSilently(Owner);
				item.PageList.OnChanged();
			}

			base.InsertItem(index, item);
		}

		protected override void RemoveItem(int index)
		{
			var removedPage = this[index];

			base.RemoveItem(index);

			if (!IsUpdating())
			{
				removedPage.PageList.RemoveSilently(Owner);
				removedPage.PageList.OnChanged();
			}
		}

		protected override void SetItem(int index, AnnotationBase item)
		{
			if (item == null)
				throw new ArgumentNullException();

			// Unlike insertion, replacement rejects an item whose document is null whenever this
			// page has one.
			if (Doc != null && Doc != item.Doc)
				throw new Exception(string.Format(Localization.Strings.OtherDoc, item.GetType().ToString()));

			// The new annotation is linked to the page before the swap and the replaced one
			// unlinked after it.
			var oldItem = this[index];

			if (!IsUpdating())
			{
				item.PageList.AddSilently(Owner);
				item.PageList.OnChanged();
			}

			base.SetItem(index, item);

			if (!IsUpdating())
			{
				oldItem.PageList.RemoveSilently(Owner);
				oldItem.PageList.OnChanged();
			}
		}

		public new Page Owner { get => (Page)base.Owner; internal set => base.Owner = value; }

		/// <summary>
		/// Null when the collection has no owning page.
		/// </summary>
		public EldeRaDocument Doc
		{
			get
			{
				if (Owner != null)
					return Owner.Doc;
				return null;
			}
		}
	}
}
