/*
 * A two-step signer: Prepare gives filters, a size estimate and custom data, and Build takes that
 * data and returns signature bytes.
 */
using System.IO;

namespace GrapeCity.Documents.Pdf
{
    public interface ISignatureBuilder
    {
        void Prepare(EldeRaDocument doc, out string filter, out string subFilter, out int approximateSize, out object customData);

        byte[] Build(EldeRaDocument doc, Stream content, object customData);
    }
}
