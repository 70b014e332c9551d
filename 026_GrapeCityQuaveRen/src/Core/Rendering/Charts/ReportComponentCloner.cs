/*
 * Deep-copies a report component by serializing it with the designer serializer bound to the given
 * report, then deserializing the bytes back; the Tablix overload only casts the result.
 */
using System.IO;
using GrapeCity.QuaveRen.PageReportModel;
using System;
namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    internal static class ReportComponentCloner
    {
        public static IReportComponent Clone(this IReportComponent tablix, Report report)
        {
            var serializer = ((IComponentSerializationProvider)new DesignerSerializationProvider(() => report)).GetSerializer(tablix.GetType())
                as IComponentSerializationService;
            if (serializer == null)
                throw new InvalidOperationException();
            MemoryStream stream = new MemoryStream();
            serializer.Serialize(tablix, stream);
            // Writing leaves the stream at its end, so a fresh stream over the bytes is read from
            // position zero.
            stream = new MemoryStream(stream.ToArray());
            var pm = ((IReportComponent)serializer.Deserialize(stream));
            pm.Parent = tablix.Parent;
            return pm;
        }

        public static Tablix Clone(this Tablix tablix, Report report)
        {
            return (Tablix)Clone((IReportComponent) tablix, report);
        }
    }
}
