/*
 * Passes a stream to a DocumentPropertiesJsonSerializer set for the DocPropsCustom kind, then
 * applies its CustomProperties to the workbook's CustomDocumentProperties collection through
 * DocumentPropertiesConverter.
 */
using GrapeCity.Documents.Excel.AutoIo;
using System.IO;

namespace GrapeCity.Documents.Excel
{
    internal class CustomPropertiesPartLoader : JsonPartReader
    {
        private readonly WorkbookDocument _workbook;
        public CustomPropertiesPartLoader(WorkbookDocument wb)
        { 
            _workbook = wb;
        }
        
        public override void WriteTo(Stream stream)
        {
            var jsonStreamReader = new DocumentPropertiesJsonSerializer(DocumentPropertiesJsonSerializer.JsonType.DocPropsCustom);
            jsonStreamReader.Write(stream);
            // Targets the workbook's custom property collection rather than the workbook itself,
            // and runs only after Write has processed the stream.
            AutoIo.DocumentProperties.DocumentPropertiesConverter.ApplyCustomProperties(_workbook.CustomDocumentProperties, jsonStreamReader.CustomProperties, true);
        }
    }
}
