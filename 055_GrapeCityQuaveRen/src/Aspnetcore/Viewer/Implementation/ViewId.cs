/*
 * Identifies one HTML view as a document id plus a per-document counter starting at 0, written as
 * the id, an underscore and the counter. Equals and GetHashCode compare both parts, which lets it
 * key DocumentsStore.Views.
 */
namespace GrapeCity.QuaveRen.Aspnetcore.Viewer.Implementation
{
    internal struct ViewId
    {
        public readonly Id<DocumentTask> DocId;
        public readonly uint DocViewId;

        public static ViewId New(Id<DocumentTask> docId) => new ViewId(docId, 0);
        /// <summary>
        /// At uint.MaxValue the counter wraps to 0 in the default unchecked context.
        /// </summary>
        public static ViewId New(ViewId viewId) => new ViewId(viewId.DocId, viewId.DocViewId + 1);

        ViewId(Id<DocumentTask> docId, uint viewId)
        {
            DocId = docId;
            DocViewId = viewId;
        }

        public override string ToString() => $"{DocId}_{DocViewId}";

        public static ViewId Parse(string src)
        {
            // Only the first two '_' pieces are read; malformed text throws here and through the
            // implicit string conversion.
            var splitted = src.Split('_');
            return new ViewId(Id<DocumentTask>.Parse(splitted[0]),
                uint.Parse(splitted[1]));
        }

        public static implicit operator ViewId(string str) => Parse(str);

        public override bool Equals(object obj)
        {
            if(obj is ViewId id)
                if (DocId.Equals(id.DocId))
                    return DocViewId == id.DocViewId;
            return false;
        }

        public override int GetHashCode()
        {
            return DocId.GetHashCode() ^ DocViewId.GetHashCode();
        }
    }
}
