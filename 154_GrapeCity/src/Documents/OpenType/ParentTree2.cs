/*
 * Builds a parent tree keyed by structure-parent number from a StructParentMap; creating one for a
 * merge throws.
 */
using System;


using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Pdf.Spec;

namespace GrapeCity.Documents.OpenType {
    internal class ParentTree2 : IDivOperator<StructParentEntry> {
		private ParentTree2() { }

		private protected override IndexOperator<int, StructParentEntry> CreateForMerge(MergeDocumentsData data)
		{
			throw new InvalidOperationException();
		}

        public static ParentTree2 Create(EldeRaDocument doc, StructParentMap cis)
        {
            // Renumbering first gives every entry a distinct number, which the Value read and the
            // keyed Add below rely on.
            cis.Renumber();

            var ret = new ParentTree2();
            ret.Document = doc;
            ret.Entries.BeginUpdate();
            foreach (StructParentEntry ic in cis.Values)
            {
                ret.Entries.Add(ic.StructParentId.Value, ic);
            }
            ret.Entries.EndUpdate();
            ret.UpdateChunks();
            return ret;
        }
    }
}
