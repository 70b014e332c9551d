/*
 * Passes a stream to a DocumentPropertiesJsonSerializer set for the DocPropsCore kind, then
 * applies its CoreProperties to the held workbook through
 * DocumentPropertiesConverter.WriteCoreProperties.
 */
using GrapeCity.Documents.Excel.AutoIo;
using System.IO;

namespace GrapeCity.Documents.Excel
{
    internal class CorePropertiesPartLoader : JsonPartReader
    {
        private readonly WorkbookDocument _workbook;

        public CorePropertiesPartLoader(WorkbookDocument wb)
        {
            _workbook = wb;
        }

        public override void WriteTo(Stream stream)
        {
            var jsonStreamReader = new DocumentPropertiesJsonSerializer(DocumentPropertiesJsonSerializer.JsonType.DocPropsCore);
            jsonStreamReader.Write(stream);
            // Runs after Write so that CoreProperties reflects the stream just processed.
            AutoIo.DocumentProperties.DocumentPropertiesConverter.WriteCoreProperties(_workbook, jsonStreamReader.CoreProperties);
        }
    }
}
