/*
 * Maps a page collection to a Pages element; reading and writing of the contained Page items is
 * inherited from CollectionSerializer.
 */
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
    /// <summary>
    /// PageCollection parsing and serialization.
    /// </summary>
    internal sealed class PagesSerializer : CollectionSerializer<GrapeCity.QuaveRen.PageReportModel.PageCollection, GrapeCity.QuaveRen.PageReportModel.Page>
    {
        
        public PagesSerializer(SerializationContext manager) : base(manager)
        {
        }

        
        public override string ElementName
        {
            get
            {
                return "Pages";
            }
        }

    }
}
