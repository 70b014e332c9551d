/*
 * Renders a report to RDF in memory through the RDF rendering extension, then loads that output
 * into a new SectionDocument and returns it, passing the given settings straight to the renderer.
 */
using System.Collections.Specialized;
using System.IO;
using GrapeCity.QuaveRen.Document;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.IO;

namespace GrapeCity.QuaveRen.Export.Rdf
{
    public static partial class DocumentExportExtension
    {
        public static SectionDocument RenderSectionDocument(this IReport report, NameValueCollection rdfRenderSettings)
        {
            SectionDocument document = new SectionDocument();
            RdfRenderingExtension rdf = new RdfRenderingExtension();
            MemoryStreamProvider streamProvider = new MemoryStreamProvider();
            rdf.Render(report, streamProvider, rdfRenderSettings);
            // Load runs inside the using block because the primary stream is disposed on leaving
            // it.
            using (Stream s = streamProvider.GetPrimaryStream().OpenStream())
            {
                document.Load(s);
            }
            return document;
        }

    }
}
