/*
 * Reads one paragraph-properties element of a chart and stores it on the text list style being
 * built, in the slot named by the caller's property id.
 */
using Infragistics.Documents.Excel.Serialization;
using Infragistics.Documents.Excel.Serialization.Excel2007;
using Infragistics.Documents.OfficeOpenXml.Core;
using Infragistics.Documents.OfficeOpenXml.Core.PartManagers;
using Infragistics.Documents.Excel.Serialization.Excel2007.XLSX.PartManagers;
using Infragistics.Documents.Excel.Serialization.XLSX.DML;

namespace Infragistics.Documents.Excel.Serialization.Excel2007
{
    internal partial class ChartDeserializer
    {
        public static void LoadLvlpPrHelper(XmlPartManagerBase partManager, ElementPropertyIds propId)
        {
            ObjectModelChartPartManager par = partManager as ObjectModelChartPartManager;

            // When no list style is found, the method returns before reading, so the paragraph
            // properties are neither parsed nor stored.
            CT_TextListStyle_DML listStyle = Get<CT_TextListStyle_DML>(par, false);
            if (listStyle == null) return;

            CT_TextParagraphProperties_DML textPara = CT_TextParagraphProperties_DML.Read(partManager);
     
            // The caller's propId picks the slot, so one helper can serve several
            // paragraph-property elements.
            listStyle.SetProperty(propId, textPara);

            // add to the stack of previously constructed elements
            Push(par, textPara);
        }
    }
}
