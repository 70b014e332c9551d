/*
 * Wraps a PDF array of file specifications as a typed collection. FromDict finds or creates the
 * collection stored under a dictionary key and hands the raw object to FromObject, which turns
 * each array entry into a FileSpecification.
 */
using System.Runtime.CompilerServices;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Wrappers;

namespace GrapeCity.Documents.Pdf
{
    public class AssociatedFiles : PdfCollection<FileSpecification>
    {
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static AssociatedFiles FromObject(EldeRaDocument doc, IPdfObject objAssocFiles, bool canModify)
        {
            // Each array entry is turned into a FileSpecification by FileSpecification.Wrap.
            return CreateCollection<AssociatedFiles, FileSpecification, IPdfObject>(doc, objAssocFiles,
                canModify, false, FileSpecification.Wrap);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static AssociatedFiles FromDict(EldeRaDocument doc, IPdfDict dict, PdfName name, bool canModify)
        {
            // FromObject is passed as the factory that builds the collection from the object found
            // under name.
            return GetOrCreateCollection<AssociatedFiles>(doc, dict, name, canModify, FromObject);
        }

        /// <summary>
        /// Merging starts from a fresh, empty AssociatedFiles, so the merged result keeps this
        /// collection type.
        /// </summary>
        private protected override PdfCollection<FileSpecification> CreateEmpty(MergeDocumentsData data) => new AssociatedFiles();

        public AssociatedFiles()
        {
        }
    }
}
