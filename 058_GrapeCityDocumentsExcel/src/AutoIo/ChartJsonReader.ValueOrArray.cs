/*
 * Reads chart JSON values that can be either a single object or an array of objects, and puts each
 * into a holder type that has one slot for the single item and one for the list. Every method runs
 * the same steps. It starts the reader if needed and records the depth. It then dispatches on the
 * token type to a per-shape reader, leaves the holder unfilled for null, and sends any other token
 * to the UnknownValueHandler under a type label. Last, it checks that the reader's depth has not
 * changed. A reader sitting on a property name instead of the value goes down the unknown-value
 * path.
 */
namespace GrapeCity.Documents.Excel.AutoIo
{
    using Newtonsoft.Json;
    using GrapeCity.Documents.Excel.AutoIo.Chart;
    internal partial class ChartJsonReader
    {

        /// <summary>
        /// Pie chart dispatch: a JSON object fills SingleItem through ReadPieChart3, and an array
        /// fills ItemList through ReadPieChartArray. For example, input [ {..}, {..} ] starts on
        /// StartArray, so only ItemList is assigned and SingleItem keeps whatever the constructor
        /// gave it.
        /// </summary>
        private static PieChartCollection ReadPieChart(JsonReader reader, UnknownValueHandler handler)
        {
            // TokenType is None only before the first Read, so this step lets the method accept a
            // reader that has not been started yet. A reader already on a token stays where it is.
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }

            // The depth is recorded before dispatch because in Json.NET a StartObject or
            // StartArray token and its matching end token have the same depth. The nested readers
            // are therefore expected to stop on that closing token.
            int depth = reader.Depth;
            PieChartCollection result = new PieChartCollection();
            switch (reader.TokenType)
            {
                case JsonToken.StartObject:
                    result.SingleItem = ReadPieChart3(reader, handler);
                    break;
                case JsonToken.StartArray:
                    result.ItemList = ReadPieChartArray(reader, handler);
                    break;
                // Null is accepted as an absent value. The holder is returned with neither slot
                // assigned here, and the depth check passes because the reader is still on the
                // Null token.
                case JsonToken.Null:
                    break;
                default:
                    // Scalars and any other unexpected token go to the handler, together with a
                    // label for the expected shape and the discriminator marker. The handler
                    // decides how to skip or report the value.
                    handler.SkipUnknownValue("SjsCtPieChartOrArray", UnknownValueHandler.ReferenceMarkers.JTokenDiscriminatorMarker, reader);
                    break;
            }

            // This check catches a nested reader or skip that consumed too few or too many tokens.
            // For example, a value that starts at depth 1 but leaves the reader inside the object
            // at depth 2 raises the exception instead of returning a partial holder.
            if (reader.Depth != depth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }

            return result;
        }
        /// <summary>
        /// Same object-or-array dispatch for doughnut charts, using ReadDoughnutChart4 for a single
        /// object and ReadDoughnutCharts for a list.
        /// </summary>
        private static DoughnutChartCollection ReadDoughnutChart2(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }

            int depth = reader.Depth;
            DoughnutChartCollection result = new DoughnutChartCollection();
            switch (reader.TokenType)
            {
                case JsonToken.StartObject:
                    result.SingleItem = ReadDoughnutChart4(reader, handler);
                    break;
                case JsonToken.StartArray:
                    result.ItemList = ReadDoughnutCharts(reader, handler);
                    break;
                case JsonToken.Null:
                    break;
                default:
                    handler.SkipUnknownValue("SjsCtDoughnutChartOrArray", UnknownValueHandler.ReferenceMarkers.JTokenDiscriminatorMarker, reader);
                    break;
            }

            // Here too the check only passes if ReadDoughnutChart4 or ReadDoughnutCharts stops on
            // the closing token of the value it was handed.
            if (reader.Depth != depth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }

            return result;
        }
        /// <summary>
        /// Bar chart variant: one object goes through ReadBarChart4, and an array goes through
        /// ReadBarChartArray.
        /// </summary>
        private static BarChartCollection ReadBarChart2(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }

            int depth = reader.Depth;
            BarChartCollection result = new BarChartCollection();
            switch (reader.TokenType)
            {
                case JsonToken.StartObject:
                    result.SingleItem = ReadBarChart4(reader, handler);
                    break;
                case JsonToken.StartArray:
                    result.ItemList = ReadBarChartArray(reader, handler);
                    break;
                case JsonToken.Null:
                    break;
                default:
                    handler.SkipUnknownValue("SjsCtBarChartOrArray", UnknownValueHandler.ReferenceMarkers.JTokenDiscriminatorMarker, reader);
                    break;
            }

            if (reader.Depth != depth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }

            return result;
        }
        /// <summary>
        /// The of-pie holder reuses ReadPieChart4 and ReadPieCharts for its single and list forms.
        /// Its element shape therefore follows those readers, not the ReadPieChart3 path used by
        /// ReadPieChart.
        /// </summary>
        private static OfPieChartCollection ReadOfPieChart2(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }

            int depth = reader.Depth;
            OfPieChartCollection result = new OfPieChartCollection();
            switch (reader.TokenType)
            {
                case JsonToken.StartObject:
                    result.SingleItem = ReadPieChart4(reader, handler);
                    break;
                case JsonToken.StartArray:
                    result.ItemList = ReadPieCharts(reader, handler);
                    break;
                case JsonToken.Null:
                    break;
                default:
                    handler.SkipUnknownValue("SjsCtOfPieChartOrArray", UnknownValueHandler.ReferenceMarkers.JTokenDiscriminatorMarker, reader);
                    break;
            }

            if (reader.Depth != depth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }

            return result;
        }
        /// <summary>
        /// Bubble chart variant: a single object is read by ReadBubbleChart4, and an array by
        /// ReadBubbleCharts.
        /// </summary>
        private static BubbleChartCollection ReadBubbleChart2(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }

            int depth = reader.Depth;
            BubbleChartCollection result = new BubbleChartCollection();
            switch (reader.TokenType)
            {
                case JsonToken.StartObject:
                    result.SingleItem = ReadBubbleChart4(reader, handler);
                    break;
                case JsonToken.StartArray:
                    result.ItemList = ReadBubbleCharts(reader, handler);
                    break;
                case JsonToken.Null:
                    break;
                default:
                    handler.SkipUnknownValue("SjsCtBubbleChartOrArray", UnknownValueHandler.ReferenceMarkers.JTokenDiscriminatorMarker, reader);
                    break;
            }

            if (reader.Depth != depth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }

            return result;
        }
        /// <summary>
        /// Error bars are tested with the array case first. The cases exclude each other, so this
        /// order does not change the result. The unknown-token label names an array-or-object form.
        /// </summary>
        private static SeriesModelList ReadErrorBars2(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }

            int depth = reader.Depth;
            // The holder is a SeriesModelList, so the list and single forms of error bars land in
            // its ItemList and SingleItem slots.
            SeriesModelList result = new SeriesModelList();
            switch (reader.TokenType)
            {
                case JsonToken.StartArray:
                    result.ItemList = ReadErrorBars(reader, handler);
                    break;
                case JsonToken.StartObject:
                    result.SingleItem = ReadErrorBars3(reader, handler);
                    break;
                case JsonToken.Null:
                    break;
                default:
                    handler.SkipUnknownValue("SjsCtErrBarsArrayOrObject", UnknownValueHandler.ReferenceMarkers.JTokenDiscriminatorMarker, reader);
                    break;
            }

            if (reader.Depth != depth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }

            return result;
        }
        /// <summary>
        /// Stock chart variant. Its holder stores the single object in Primary and the array in
        /// Series, not in SingleItem and ItemList.
        /// </summary>
        private static SeriesGroup ReadValueOrArrayPairA(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }

            int depth = reader.Depth;
            SeriesGroup result = new SeriesGroup();
            switch (reader.TokenType)
            {
                case JsonToken.StartObject:
                    // ReadStockChart2 reads one object and ReadStockChartArray reads the array.
                    // Both must leave the reader on the closing token for the depth check below to
                    // pass.
                    result.Primary = ReadStockChart2(reader, handler);
                    break;
                case JsonToken.StartArray:
                    result.Series = ReadStockChartArray(reader, handler);
                    break;
                case JsonToken.Null:
                    break;
                default:
                    handler.SkipUnknownValue("SjsJsonAnonymousType838", UnknownValueHandler.ReferenceMarkers.JTokenDiscriminatorMarker, reader);
                    break;
            }

            if (reader.Depth != depth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }

            return result;
        }
        /// <summary>
        /// Scatter chart variant. It stores the single object in Primary and the list in Items, and
        /// passes the numbered anonymous type label exactly as given when it skips unknown tokens.
        /// </summary>
        private static AxisGroup4 ReadValueOrArrayPairB(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }

            int depth = reader.Depth;
            AxisGroup4 result = new AxisGroup4();
            switch (reader.TokenType)
            {
                case JsonToken.StartObject:
                    result.Primary = ReadScatterChart2(reader, handler);
                    break;
                case JsonToken.StartArray:
                    result.Items = ReadScatterChartArray(reader, handler);
                    break;
                case JsonToken.Null:
                    break;
                default:
                    handler.SkipUnknownValue("SjsJsonAnonymousType845", UnknownValueHandler.ReferenceMarkers.JTokenDiscriminatorMarker, reader);
                    break;
            }

            // As in the other methods, a null token or a correctly consumed object or array passes
            // this check, and any depth mismatch throws through handler.CreateException.
            if (reader.Depth != depth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }

            return result;
        }
    }
}
