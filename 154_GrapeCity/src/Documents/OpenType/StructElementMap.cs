/*
 * Keeps an index from structure-element ID strings to the elements that carry them, and updates it
 * as subtrees are added, removed or swapped. Each checked update first gathers the IDs of the
 * affected subtree into a scratch dictionary and compares them with the existing Entries. Only
 * after that does it write, so a duplicate throws ArgumentException before the index changes.
 * Rebuild instead walks a whole item collection and overwrites entries without any duplicate
 * check.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Pdf.Localization;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Structure;

namespace GrapeCity.Documents.OpenType
{
	internal class StructElementMap : IdentMatrixOperator<StructElement>
	{
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal static StructElementMap Create(EldeRaDocument document, IPdfDict dict, PdfName name)
		{
			return IndexOperator<PdfString, StructElement>.GetOrLoadNode<StructElementMap, PdfString, StructElement, IPdfObject>(document, dict, name, null);
		}

		private protected override IndexOperator<PdfString, StructElement> CreateForMerge(MergeDocumentsData data)
		{
			throw new InvalidOperationException();
		}

		/// <summary>
		/// Depth-first walk over Items: null or empty IDs are skipped, and an ID met twice within
		/// the same subtree throws.
		/// </summary>
		private void CollectIds(StructElement element, Dictionary<PdfString, StructElement> ids)
		{
			PdfString @string = element.ID?.String;
			if (!@string.IsNullOrEmpty())
			{
				if (ids.ContainsKey(@string))
				{
					throw new ArgumentException(Strings.StructElementIDShouldBeUnique);
				}
				ids.Add(@string, element);
			}
			if (!element.HasItems)
			{
				return;
			}
			foreach (StructTreeItem item in element.Items)
			{
				if (item is StructElement sE)
				{
					CollectIds(sE, ids);
				}
			}
		}

		/// <summary>
		/// A new ID clashes only if it is already indexed and is not among the IDs being replaced.
		/// Example: Entries holds A, the old subtree has A, and the new one has A and B. A passes,
		/// and B passes unless Entries already holds B.
		/// </summary>
		private void CheckConflicts(Dictionary<PdfString, StructElement> replacedIds, Dictionary<PdfString, StructElement> newIds)
		{
			foreach (PdfString key in newIds.Keys)
			{
				if (Entries.ContainsKey(key) && (replacedIds == null || !replacedIds.ContainsKey(key)))
				{
					throw new ArgumentException(Strings.StructElementIDShouldBeUnique);
				}
			}
		}

		private void AddAll(Dictionary<PdfString, StructElement> ids)
		{
			foreach (KeyValuePair<PdfString, StructElement> item in ids)
			{
				Entries.Add(item.Key, item.Value);
			}
		}

		/// <summary>
		/// Nulls the ID of each element whose ID is already indexed, recursing through Children
		/// rather than Items. Unlike the other walks, an empty but non-null ID is still looked up.
		/// </summary>
		internal void ClearDuplicateIds(StructTreeItem item)
		{
			if (!(item is StructElement { ID: var iD } structElement))
			{
				return;
			}
			PdfString @string = iD?.String;
			if (@string != null && Entries.ContainsKey(@string))
			{
				structElement.ID = null;
			}
			if (structElement.HasChildren)
			{
				foreach (StructElement current in structElement.Children)
				{
					ClearDuplicateIds(current);
				}
			}
		}

		internal void RegisterSubtree(StructTreeItem item)
		{
			if (item is StructElement sE)
			{
				Dictionary<PdfString, StructElement> dictionary = new Dictionary<PdfString, StructElement>();
				CollectIds(sE, dictionary);
				CheckConflicts(null, dictionary);
				AddAll(dictionary);
			}
		}

		/// <summary>
		/// Removes each non-empty ID found by walking Items recursively.
		/// </summary>
		internal void RemoveSubtree(StructTreeItem item)
		{
			if (!(item is StructElement { ID: var iD } structElement))
			{
				return;
			}
			PdfString @string = iD?.String;
			if (!@string.IsNullOrEmpty())
			{
				Entries.Remove(@string);
			}
			if (structElement.HasItems)
			{
				foreach (StructTreeItem child in structElement.Items)
				{
					RemoveSubtree(child);
				}
			}
		}

		internal void ReplaceSubtree(StructTreeItem oldItem, StructTreeItem newItem)
		{
			StructElement sE = oldItem as StructElement;
			StructElement sE2 = newItem as StructElement;
			// When neither item is a StructElement, nothing changes.
			if (sE == null)
			{
				if (sE2 != null)
				{
					RegisterSubtree(newItem);
				}
			}
			else if (sE2 == null)
			{
				RemoveSubtree(oldItem);
			}
			else
			{
				Dictionary<PdfString, StructElement> dictionary = new Dictionary<PdfString, StructElement>();
				Dictionary<PdfString, StructElement> dictionary2 = new Dictionary<PdfString, StructElement>();
				CollectIds(sE, dictionary);
				CollectIds(sE2, dictionary2);
				// The old IDs are passed as allowed, so the new subtree may reuse them. Removal
				// comes only after the check passes, so a conflict leaves Entries untouched.
				CheckConflicts(dictionary, dictionary2);
				foreach (PdfString key in dictionary.Keys)
				{
					Entries.Remove(key);
				}
				AddAll(dictionary2);
			}
		}

		internal void InsertElement(PdfString id, StructElement element)
		{
			if (Entries.ContainsKey(id))
			{
				throw new ArgumentException(Strings.StructElementIDShouldBeUnique);
			}
			// The element's current ID entry is dropped, leaving the element indexed under id
			// alone; element.ID itself is not changed. Example: for an element with ID x,
			// InsertElement(y, e) maps y to e and removes x.
			PdfString @string = element.ID?.String;
			if (!@string.IsNullOrEmpty())
			{
				Entries.Remove(@string);
			}
			Entries.Add(id, element);
		}

		internal void Rebuild(StructTreeItemCollection items)
		{
			// Entries is not cleared first; FillFromItems adds to or overwrites whatever is
			// already there.
			Entries.BeginUpdate();
			FillFromItems(items);
			Entries.EndUpdate();
			UpdateChunks();
		}

		private void FillFromItems(StructTreeItemCollection items)
		{
			foreach (StructTreeItem item in items)
			{
				if (!(item is StructElement structElement))
				{
					continue;
				}
				IPdfString iD = structElement.ID;
				if (iD != null && iD.String.Count > 0)
				{
					Entries[iD.String] = structElement;
				}
				if (structElement.HasItems)
				{
					// Children go through Rebuild, so each nested level brackets its own
					// BeginUpdate/EndUpdate and calls UpdateChunks.
					Rebuild(structElement.Items);
				}
			}
		}
	}
}
