/*
 * Reads and writes a report element's list of filters. Each Filter child yields one Filter with
 * its expression, operator and values. The values are read and written through the surrogate named
 * "FilterValues", which is the name and collection type FilterValuesSerializer is built with.
 */
using GrapeCity.QuaveRen.PageReportModel;
using System.Collections.Generic;
using System.Xml;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
    /// <summary>
    /// Filters parsing and serialization.
    /// </summary>
    internal sealed class FiltersSerializer : ReportElementSerializer<System.Collections.Generic.List<GrapeCity.QuaveRen.PageReportModel.Filter>>
    {
        
        public FiltersSerializer(SerializationContext manager) : base(manager, "Filters")
        {
        }

        
        protected override void ReadItemContent2(NamespaceMappingXmlReader reader, System.Collections.Generic.List<GrapeCity.QuaveRen.PageReportModel.Filter> output)
        {
            // Child names other than FilterExpression, FilterValues and Operator return false, and
            // no attribute reader is passed.
            ReadCollection<GrapeCity.QuaveRen.PageReportModel.Filter>(reader, output, "Filter", (item, rdr, __this)=>{
    var text = rdr.LocalName;
    switch (text)
    {
        case "FilterExpression":
            item.FilterExpression = ExpressionInfo.Parse(rdr.ReadString());
            break;
        case "FilterValues":
            // AddRange appends to the Filter's existing FilterValues collection rather than
            // replacing it.
            item.FilterValues.AddRange(__this.ReadSurrogateNamed<GrapeCity.Enterprise.Data.Expressions.ExpressionInfoCollection>("FilterValues", rdr));
            break;
        case "Operator":
            item.Operator = RdlReaderExtensions.ReadEnum<GrapeCity.QuaveRen.PageReportModel.FilterOperator>(rdr, item.Operator, false);
            break;
        default:
            return false;
    }
    return true;
}, null, false);
        }

        
        protected override void WriteItemContent2(XmlWriter writer, System.Collections.Generic.List<GrapeCity.QuaveRen.PageReportModel.Filter> input)
        {
            // A null or empty list writes no Filters element at all.
            if ((input == null) || (input.Count == 0))
                return;
            writer.WriteStartElement("Filters");
            foreach (var filter in input)
            {
                // Within each Filter, FilterExpression and Operator are always written, the
                // operator as its enum member name. FilterValues is written only when it holds at
                // least one expression.
                writer.WriteStartElement("Filter");
                
                // FilterExpression
                writer.WriteElementString("FilterExpression", (string)filter.FilterExpression);
                
                // FilterValues
                if ((filter.FilterValues != null) && (((System.Collections.CollectionBase)(filter.FilterValues)).Count > 0))
                    WriteSurrogateNamed(filter.FilterValues, "FilterValues", writer);
                
                // Operator
                writer.WriteElementString("Operator", filter.Operator.ToString());
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

    }
}
