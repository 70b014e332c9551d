/*
 * Base for document-owned image XObjects, storing the structure parent index and associated files
 * in the image dictionary.
 */
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Structure;
using GrapeCity.Documents.Pdf.Writer;

namespace GrapeCity.Documents.Pdf.Graphics.Images
{
    public abstract class PdfImageObjectBase : PdfImageBase, IXObject, IPdfDict, IContentItem
    {
        public abstract EldeRaDocument Doc { get;  }

        internal PdfImageObjectBase(IPdfDict obj) : base(obj)
        {

        }

        int? IContentItem.StructParent
        {
            get => StructParentValue;
            set => StructParentValue = value;
        }

        /// <summary>
        /// Through this interface StructParents always reads null and ignores assignments; only
        /// StructParent is stored.
        /// </summary>
        int? IContentItem.StructParents
        {
            get => null;
            set
            {
            }

        }
        internal int? StructParentValue
        {
            get => m_PdfObject.GetInt(PdfName.Std.StructParent, null);
            set
            {
                // An equal value returns early, so the dictionary entry is not rewritten.
                if (this.StructParentValue == value)
                    return;

                m_PdfObject.SetInt(PdfName.Std.StructParent, value, null);
            }
        }

        public AssociatedFiles AssociatedFiles => AssociatedFiles.FromDict(Doc, m_PdfObject, PdfName.Std.AF, true); 
    }
}
