/*
 * Deep-copies a report component by writing it through the designer serialization service for its
 * runtime type. The bytes are then read back into a new instance whose Parent is the original's.
 */
using System.IO;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Core.Rendering.Interactivity
{
    internal static class ReportComponentCloner
    {
        public static IReportComponent Clone(this IReportComponent tablix, Report report)
        {
            IComponentSerializationProvider designerSerializationProvider = new DesignerSerializationProvider(() => report);
            var serializer = designerSerializationProvider.GetSerializer(tablix.GetType()) as
                IComponentSerializationService;
            if (serializer == null)
                throw new System.InvalidOperationException();
            var stream = new MemoryStream();
            serializer.Serialize(tablix, stream);
            // Wraps the written bytes in a fresh stream, so deserialization starts at position
            // zero rather than where writing stopped.
            stream = new MemoryStream(stream.ToArray());
            var result = (IReportComponent) serializer.Deserialize(stream);
            result.Parent = tablix.Parent;
            return result;
        }

        public static Tablix Clone(this Tablix tablix, Report report)
        {
            return (Tablix) Clone((IReportComponent) tablix, report);
        }
    }
}
