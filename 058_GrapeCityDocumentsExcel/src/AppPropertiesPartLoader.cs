/*
 * Passes a stream to a DocumentPropertiesJsonSerializer set for the DocPropsApp kind, then applies
 * the serializer's Result to the held workbook as its extended properties through
 * DocumentPropertiesConverter.
 */
using GrapeCity.Documents.Excel.AutoIo;
using System.IO;

namespace GrapeCity.Documents.Excel
{
    internal class AppPropertiesPartLoader : JsonPartReader
    {
        private readonly WorkbookDocument _workbook;

        public AppPropertiesPartLoader(WorkbookDocument wb)
        {
            _workbook = wb;
        }

        public override void WriteTo(Stream stream)
        {
            var jsonStreamReader = new DocumentPropertiesJsonSerializer(DocumentPropertiesJsonSerializer.JsonType.DocPropsApp);
            jsonStreamReader.Write(stream);
            // Runs after Write so that Result reflects the stream just processed.
            AutoIo.DocumentProperties.DocumentPropertiesConverter.WriteExtendedProperties(_workbook, jsonStreamReader.Result);
        }
    }
}
