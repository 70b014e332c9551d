/*
 * Base for an item in a revision-numbered list, holding the item's revision number as a PDF number
 * object and the collection that owns it. Subclasses supply how to clone the item for a merge and
 * how to write it as a PDF object. Changing Revision marks the owner as changed.
 */
using GrapeCity.Documents.Common;
using GrapeCity.Documents.Pdf.Spec;

namespace GrapeCity.Documents.Pdf.Structure
{
    public abstract class RevisionItem : IOwnedObject
    {
        private protected IObservableCollectionEx m_Owner;
        internal IPdfNumber revisionNumber;

        internal abstract RevisionItem CloneForMerge2(MergeDocumentsData data);
        internal abstract IPdfObject ToPdfObject();

        private protected RevisionItem(IPdfNumber r)
        {
            revisionNumber = r;
        }

        private protected RevisionItem(int r)
        {
            // Revision 0 is stored as null, so Revision reads back 0 and no number is written
            // after the item.
            revisionNumber = r == 0 ? null : new PdfNumber(r);
        }

        public int Revision
        {
            get
            {
                if (revisionNumber != null)
                    return revisionNumber.AsInt();

                return 0;
            }
            set
            {
                if (this.Revision == value)
                    return;
                // Setting 0 explicitly stores a PdfNumber 0. SaveToDict still omits it, because it
                // tests Revision != 0.
                revisionNumber = new PdfNumber(value);

                if (m_Owner != null)
                    m_Owner.Changed = true;
            }
        }

        #region IOwnedObject
        object IOwnedObject.Owner
        {
            get
            {
                return m_Owner;
            }

            set
            {
                m_Owner = (IObservableCollectionEx)value;
            }
        }
        #endregion
    }
}
