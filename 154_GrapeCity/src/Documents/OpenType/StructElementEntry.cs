/*
 * Structure-parent entry for a content item that belongs to a single structure element as a whole.
 * Its key sets the per-item flag, and it matches only an entry of the same kind with the same item
 * and element instance. It writes that element directly and stores its number in the item's
 * StructParent.
 */
using GrapeCity.Documents.Pdf.Structure;
using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Writer;

namespace GrapeCity.Documents.OpenType
{
    internal class StructElementEntry : StructParentEntry
    {
        public StructElement Element;

        public override ContentItemKey GetKey()
        {
            return new ContentItemKey(this.ContentItem, true);
        }

        public override bool Matches(StructParentEntry obj)
        {
            var imc = obj as StructElementEntry;
            if (imc == null)
                return false;
            if (!base.Matches(obj))
                return false;
            if (!object.ReferenceEquals(this.Element, imc.Element))
                return false;
            return true;
        }

        public override void Write(PdfStreamWriterBase sw)
        {
            sw.Write((IPdfObject)Element);
        }

        public override int? StructParentId
        {
            get
            {
                return this.ContentItem.StructParent;
            }
            set
            {
                this.ContentItem.StructParent = value;
            }
        }
    }
}
