/*
 * Turns JSON arrays of chart parts into lists, with one Read and Append pair for each element
 * kind, all driven by a Newtonsoft.Json.JsonReader. Each Read method accepts a reader that has not
 * started yet or that sits on a value. It sends anything that is not an array to the
 * UnknownValueHandler and returns null. For an array, it saves the array's depth, steps inside and
 * calls its Append partner. Append walks the elements, builds objects through a per-element
 * reader, keeps a null slot for JSON null and for skipped values, and stops on the closing
 * bracket, after which Read checks that the reader is back at the saved depth.
 */
namespace GrapeCity.Documents.Excel.AutoIo {
	internal partial class ChartJsonReader {
		/// <summary>
		/// Reads an array of doughnut-chart objects into PlotAreaAccessor items. On a normal return
		/// the reader rests on the array's EndArray token, so the caller's next Read moves past the
		/// whole array. A non-array value gives null, while "[]" gives an empty list, so callers
		/// get different results for those two inputs. The methods are static and keep no state of
		/// their own; the only thing carried between steps is the reader's position.
		/// </summary>
		private static System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Chart.PlotAreaAccessor> ReadDoughnutCharts(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler) {
			// TokenType None means nothing has been read yet. One Read moves to the first real
			// token, so the method also works on a fresh reader. An empty input throws here as
			// truncated.
			if (reader.TokenType == Newtonsoft.Json.JsonToken.None) {
				if (!reader.Read()) {
					throw handler.CreateException("Error reading JArray from JsonReader. File was truncated.");
				}
			}
			// Any other token, such as a string, number or object, goes to the handler with the
			// start-array marker, and the result is null instead of a list.
			if (reader.TokenType != Newtonsoft.Json.JsonToken.StartArray) {
				handler.SkipUnknownValue("IReadOnlyListOfSjsCtDoughnutChart", GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler.ReferenceMarkers.StartArrayMarker, reader);
				return null;
			}
			System.Collections.Generic.List<GrapeCity.Documents.Excel.AutoIo.Chart.PlotAreaAccessor> items;
			items = new System.Collections.Generic.List<GrapeCity.Documents.Excel.AutoIo.Chart.PlotAreaAccessor>();
			int depth;
			// Json.NET gives a StartArray and its matching EndArray the same Depth and gives the
			// elements one level more. For "[{},null]" at the top level, both brackets report 0
			// and both elements report 1. Saving the depth here lets the check after the loop
			// confirm that the walk ended on this array's own bracket.
			depth = reader.Depth;
			// Moves onto the first element, or onto EndArray when the array is empty. Input that
			// ends right after "[" throws here before any element is read.
			if (!reader.Read()) {
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			GrapeCity.Documents.Excel.AutoIo.ChartJsonReader.AppendDoughnutCharts(reader, items, handler);
			// A reader left on the matching EndArray shows the saved depth again. A stop at any
			// other depth, such as inside a nested value that an element reader did not finish, is
			// turned into an exception by the handler and thrown here.
			if (reader.Depth != depth) {
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return items;
		}
		/// <summary>
		/// Expects the reader on the first element or on EndArray, and adds to items in document
		/// order. Each array element adds exactly one entry, so positions in items match positions
		/// in the JSON array. For example, "[{...}, null, 7]" gives three entries, and the last two
		/// are null.
		/// </summary>
		private static void AppendDoughnutCharts(Newtonsoft.Json.JsonReader reader, System.Collections.Generic.List<GrapeCity.Documents.Excel.AutoIo.Chart.PlotAreaAccessor> items, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler) {
			// The loop is a do-while because the caller has already moved onto the first element,
			// and Read is called only after the current element has been handled.
			do {
				GrapeCity.Documents.Excel.AutoIo.Chart.PlotAreaAccessor item;
				switch (reader.TokenType) {
				case Newtonsoft.Json.JsonToken.StartObject: {
					// The element reader is entered on StartObject. Because the loop calls Read
					// right after it, the element reader has to leave the reader on that object's
					// own EndObject. Otherwise the next element would be skipped or read from the
					// wrong token.
					item = GrapeCity.Documents.Excel.AutoIo.ChartJsonReader.ReadDoughnutChart4(reader, handler);
					break;
				}
				// A JSON null keeps its position as a null entry instead of being dropped.
				case Newtonsoft.Json.JsonToken.Null: {
					item = null;
					break;
				}
				// Returning here leaves the reader on EndArray, which is the position the depth
				// check in ReadDoughnutCharts expects. An empty array "[]" reaches this case on
				// the first pass and leaves items empty.
				case Newtonsoft.Json.JsonToken.EndArray: {
					return;
				}
				// Strings, numbers, booleans and nested arrays are not doughnut-chart objects. The
				// handler deals with them under the array-element marker, and a null entry keeps
				// their position. The Read that follows assumes the handler has left the reader on
				// the last token of the value it skipped.
				default: {
					handler.SkipUnknownValue("IReadOnlyListOfSjsCtDoughnutChart", GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, reader);
					item = null;
					break;
				}
				}
				// The add sits after the switch, so each of the three non-ending cases adds
				// exactly one entry.
				items.Add(item);
			} while (reader.Read());
		}
		/// <summary>
		/// Works like ReadDoughnutCharts but for pie-chart objects, producing DataAccessor items
		/// and reporting under the IReadOnlyListOfSjsCtOfPieChart name. For an array that is the
		/// value of a property, as in {"x":[{}]}, the StartArray has depth 1, the inner object has
		/// depth 2, and the closing bracket is back at depth 1, which is the value compared before
		/// returning.
		/// </summary>
		private static System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Chart.DataAccessor> ReadPieCharts(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler) {
			if (reader.TokenType == Newtonsoft.Json.JsonToken.None) {
				if (!reader.Read()) {
					throw handler.CreateException("Error reading JArray from JsonReader. File was truncated.");
				}
			}
			if (reader.TokenType != Newtonsoft.Json.JsonToken.StartArray) {
				handler.SkipUnknownValue("IReadOnlyListOfSjsCtOfPieChart", GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler.ReferenceMarkers.StartArrayMarker, reader);
				return null;
			}
			System.Collections.Generic.List<GrapeCity.Documents.Excel.AutoIo.Chart.DataAccessor> items;
			items = new System.Collections.Generic.List<GrapeCity.Documents.Excel.AutoIo.Chart.DataAccessor>();
			int depth;
			depth = reader.Depth;
			// Stepping past "[" is required before Append, because Append treats the current token
			// as the first element. If it started on StartArray, that token would fall to the
			// default case and be skipped as an unknown value.
			if (!reader.Read()) {
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			GrapeCity.Documents.Excel.AutoIo.ChartJsonReader.AppendPieCharts(reader, items, handler);
			if (reader.Depth != depth) {
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return items;
		}
		/// <summary>
		/// Walks the pie-chart elements. Each object goes to ReadPieChart4, and nulls and
		/// unrecognised values become null entries. "[null,null]" gives two null entries, not an
		/// empty list, so a caller that counts entries sees 2.
		/// </summary>
		private static void AppendPieCharts(Newtonsoft.Json.JsonReader reader, System.Collections.Generic.List<GrapeCity.Documents.Excel.AutoIo.Chart.DataAccessor> items, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler) {
			do {
				GrapeCity.Documents.Excel.AutoIo.Chart.DataAccessor item;
				switch (reader.TokenType) {
				case Newtonsoft.Json.JsonToken.StartObject: {
					item = GrapeCity.Documents.Excel.AutoIo.ChartJsonReader.ReadPieChart4(reader, handler);
					break;
				}
				case Newtonsoft.Json.JsonToken.Null: {
					item = null;
					break;
				}
				case Newtonsoft.Json.JsonToken.EndArray: {
					return;
				}
				default: {
					handler.SkipUnknownValue("IReadOnlyListOfSjsCtOfPieChart", GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, reader);
					item = null;
					break;
				}
				}
				items.Add(item);
			} while (reader.Read());
		}
		/// <summary>
		/// Reads an array of bubble-chart objects as ChartExtendedSettings items. The list is
		/// created fresh for each call and handed to the caller typed as IReadOnlyList, so nothing
		/// here holds on to it after the method returns.
		/// </summary>
		private static System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Chart.ChartExtendedSettings> ReadBubbleCharts(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler) {
			// As in the other Read methods, a None token only means reading has not begun; any
			// other non-array token is left for the check below.
			if (reader.TokenType == Newtonsoft.Json.JsonToken.None) {
				if (!reader.Read()) {
					throw handler.CreateException("Error reading JArray from JsonReader. File was truncated.");
				}
			}
			if (reader.TokenType != Newtonsoft.Json.JsonToken.StartArray) {
				handler.SkipUnknownValue("IReadOnlyListOfSjsCtBubbleChart", GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler.ReferenceMarkers.StartArrayMarker, reader);
				return null;
			}
			System.Collections.Generic.List<GrapeCity.Documents.Excel.AutoIo.Chart.ChartExtendedSettings> items;
			items = new System.Collections.Generic.List<GrapeCity.Documents.Excel.AutoIo.Chart.ChartExtendedSettings>();
			int depth;
			depth = reader.Depth;
			if (!reader.Read()) {
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			GrapeCity.Documents.Excel.AutoIo.ChartJsonReader.AppendBubbleCharts(reader, items, handler);
			if (reader.Depth != depth) {
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return items;
		}
		/// <summary>
		/// Each StartObject is read by ReadBubbleChart4. For "[{}, true, {}]", the first object is
		/// read, true goes to the handler and becomes null, and the second object is read, giving
		/// three entries with the middle one null.
		/// </summary>
		private static void AppendBubbleCharts(Newtonsoft.Json.JsonReader reader, System.Collections.Generic.List<GrapeCity.Documents.Excel.AutoIo.Chart.ChartExtendedSettings> items, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler) {
			do {
				GrapeCity.Documents.Excel.AutoIo.Chart.ChartExtendedSettings item;
				switch (reader.TokenType) {
				case Newtonsoft.Json.JsonToken.StartObject: {
					item = GrapeCity.Documents.Excel.AutoIo.ChartJsonReader.ReadBubbleChart4(reader, handler);
					break;
				}
				case Newtonsoft.Json.JsonToken.Null: {
					item = null;
					break;
				}
				case Newtonsoft.Json.JsonToken.EndArray: {
					return;
				}
				default: {
					handler.SkipUnknownValue("IReadOnlyListOfSjsCtBubbleChart", GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, reader);
					item = null;
					break;
				}
				}
				items.Add(item);
			} while (reader.Read());
		}
		/// <summary>
		/// Reads an array of plot-area content objects into ChartPartSet2 items. The first
		/// exception message names JArray, and the later ones name the reader in general; all of
		/// them are built by the handler and thrown from here.
		/// </summary>
		private static System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Chart.ChartPartSet2> ReadPlotAreaContents(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler) {
			if (reader.TokenType == Newtonsoft.Json.JsonToken.None) {
				if (!reader.Read()) {
					throw handler.CreateException("Error reading JArray from JsonReader. File was truncated.");
				}
			}
			if (reader.TokenType != Newtonsoft.Json.JsonToken.StartArray) {
				handler.SkipUnknownValue("IReadOnlyListOfSjsCtPlotAreaContent", GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler.ReferenceMarkers.StartArrayMarker, reader);
				return null;
			}
			System.Collections.Generic.List<GrapeCity.Documents.Excel.AutoIo.Chart.ChartPartSet2> items;
			items = new System.Collections.Generic.List<GrapeCity.Documents.Excel.AutoIo.Chart.ChartPartSet2>();
			int depth;
			depth = reader.Depth;
			// Input such as "[" with nothing after it stops at this point with the truncated
			// message, before AppendPlotAreaContents runs.
			if (!reader.Read()) {
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			GrapeCity.Documents.Excel.AutoIo.ChartJsonReader.AppendPlotAreaContents(reader, items, handler);
			if (reader.Depth != depth) {
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return items;
		}
		/// <summary>
		/// Hands each object to ReadPlotAreaContent. A nested array element such as the inner [] in
		/// "[[],{}]" is a StartArray token, not an object, so the handler takes it under the
		/// element marker and the slot holds null.
		/// </summary>
		private static void AppendPlotAreaContents(Newtonsoft.Json.JsonReader reader, System.Collections.Generic.List<GrapeCity.Documents.Excel.AutoIo.Chart.ChartPartSet2> items, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler) {
			do {
				GrapeCity.Documents.Excel.AutoIo.Chart.ChartPartSet2 item;
				switch (reader.TokenType) {
				case Newtonsoft.Json.JsonToken.StartObject: {
					item = GrapeCity.Documents.Excel.AutoIo.ChartJsonReader.ReadPlotAreaContent(reader, handler);
					break;
				}
				case Newtonsoft.Json.JsonToken.Null: {
					item = null;
					break;
				}
				case Newtonsoft.Json.JsonToken.EndArray: {
					return;
				}
				default: {
					handler.SkipUnknownValue("IReadOnlyListOfSjsCtPlotAreaContent", GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, reader);
					item = null;
					break;
				}
				}
				items.Add(item);
			} while (reader.Read());
		}
		/// <summary>
		/// Reads an array whose elements are turned into SeriesValues items. The flow matches the
		/// other Read methods: reject a non-array with null, save the depth, step in, append, then
		/// confirm the depth.
		/// </summary>
		private static System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Chart.SeriesValues> ReadUnsignedInts(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler) {
			if (reader.TokenType == Newtonsoft.Json.JsonToken.None) {
				if (!reader.Read()) {
					throw handler.CreateException("Error reading JArray from JsonReader. File was truncated.");
				}
			}
			if (reader.TokenType != Newtonsoft.Json.JsonToken.StartArray) {
				handler.SkipUnknownValue("IReadOnlyListOfSjsCtUnsignedInt", GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler.ReferenceMarkers.StartArrayMarker, reader);
				return null;
			}
			System.Collections.Generic.List<GrapeCity.Documents.Excel.AutoIo.Chart.SeriesValues> items;
			items = new System.Collections.Generic.List<GrapeCity.Documents.Excel.AutoIo.Chart.SeriesValues>();
			int depth;
			depth = reader.Depth;
			if (!reader.Read()) {
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			GrapeCity.Documents.Excel.AutoIo.ChartJsonReader.AppendUnsignedInts(reader, items, handler);
			// Both the empty case and the filled case end on EndArray at the saved depth. For "[]"
			// the first Read already lands on the closing bracket, Append returns at once, and
			// this check passes with an empty list.
			if (reader.Depth != depth) {
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return items;
		}
		/// <summary>
		/// Elements are read only from JSON objects through ReadUnsignedIntValue. A plain number
		/// element, such as the 3 in "[3]", is an Integer token, so it goes to the handler and
		/// gives a null entry.
		/// </summary>
		private static void AppendUnsignedInts(Newtonsoft.Json.JsonReader reader, System.Collections.Generic.List<GrapeCity.Documents.Excel.AutoIo.Chart.SeriesValues> items, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler) {
			do {
				GrapeCity.Documents.Excel.AutoIo.Chart.SeriesValues item;
				switch (reader.TokenType) {
				case Newtonsoft.Json.JsonToken.StartObject: {
					item = GrapeCity.Documents.Excel.AutoIo.ChartJsonReader.ReadUnsignedIntValue(reader, handler);
					break;
				}
				case Newtonsoft.Json.JsonToken.Null: {
					item = null;
					break;
				}
				case Newtonsoft.Json.JsonToken.EndArray: {
					return;
				}
				default: {
					handler.SkipUnknownValue("IReadOnlyListOfSjsCtUnsignedInt", GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, reader);
					item = null;
					break;
				}
				}
				items.Add(item);
			} while (reader.Read());
		}
		/// <summary>
		/// Reads an array of data-point objects into ChartBackdropModel items, and returns null
		/// when the value is something other than an array.
		/// </summary>
		private static System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Chart.ChartBackdropModel> ReadDataPoints(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler) {
			if (reader.TokenType == Newtonsoft.Json.JsonToken.None) {
				if (!reader.Read()) {
					throw handler.CreateException("Error reading JArray from JsonReader. File was truncated.");
				}
			}
			if (reader.TokenType != Newtonsoft.Json.JsonToken.StartArray) {
				handler.SkipUnknownValue("IReadOnlyListOfSjsCtDpt", GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler.ReferenceMarkers.StartArrayMarker, reader);
				return null;
			}
			System.Collections.Generic.List<GrapeCity.Documents.Excel.AutoIo.Chart.ChartBackdropModel> items;
			items = new System.Collections.Generic.List<GrapeCity.Documents.Excel.AutoIo.Chart.ChartBackdropModel>();
			int depth;
			depth = reader.Depth;
			if (!reader.Read()) {
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			GrapeCity.Documents.Excel.AutoIo.ChartJsonReader.AppendDataPoints(reader, items, handler);
			if (reader.Depth != depth) {
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return items;
		}
		/// <summary>
		/// Each object goes to ReadDataPoint. The position of every element is kept, so for
		/// "[null,{...}]" the object is stored at index 1 and index 0 holds null.
		/// </summary>
		private static void AppendDataPoints(Newtonsoft.Json.JsonReader reader, System.Collections.Generic.List<GrapeCity.Documents.Excel.AutoIo.Chart.ChartBackdropModel> items, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler) {
			do {
				GrapeCity.Documents.Excel.AutoIo.Chart.ChartBackdropModel item;
				switch (reader.TokenType) {
				case Newtonsoft.Json.JsonToken.StartObject: {
					item = GrapeCity.Documents.Excel.AutoIo.ChartJsonReader.ReadDataPoint(reader, handler);
					break;
				}
				case Newtonsoft.Json.JsonToken.Null: {
					item = null;
					break;
				}
				case Newtonsoft.Json.JsonToken.EndArray: {
					return;
				}
				default: {
					handler.SkipUnknownValue("IReadOnlyListOfSjsCtDpt", GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, reader);
					item = null;
					break;
				}
				}
				items.Add(item);
			} while (reader.Read());
		}
		/// <summary>
		/// Reads an array of trendline objects as ChartModel3 items. The reader position on entry
		/// matters: it must be on the array's StartArray or not yet started, because a reader
		/// already inside the array would be treated as holding a non-array value.
		/// </summary>
		private static System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Chart.ChartModel3> ReadTrendlines(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler) {
			if (reader.TokenType == Newtonsoft.Json.JsonToken.None) {
				if (!reader.Read()) {
					throw handler.CreateException("Error reading JArray from JsonReader. File was truncated.");
				}
			}
			if (reader.TokenType != Newtonsoft.Json.JsonToken.StartArray) {
				handler.SkipUnknownValue("IReadOnlyListOfSjsCtTrendline", GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler.ReferenceMarkers.StartArrayMarker, reader);
				return null;
			}
			System.Collections.Generic.List<GrapeCity.Documents.Excel.AutoIo.Chart.ChartModel3> items;
			items = new System.Collections.Generic.List<GrapeCity.Documents.Excel.AutoIo.Chart.ChartModel3>();
			int depth;
			depth = reader.Depth;
			// After this Read the current token belongs to the array's contents, one level deeper
			// than the saved depth unless the array is empty.
			if (!reader.Read()) {
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			GrapeCity.Documents.Excel.AutoIo.ChartJsonReader.AppendTrendlines(reader, items, handler);
			if (reader.Depth != depth) {
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return items;
		}
		/// <summary>
		/// Each object goes to ReadTrendline. Booleans, strings and numbers among the elements are
		/// skipped through the handler one at a time, and each leaves a null entry.
		/// </summary>
		private static void AppendTrendlines(Newtonsoft.Json.JsonReader reader, System.Collections.Generic.List<GrapeCity.Documents.Excel.AutoIo.Chart.ChartModel3> items, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler) {
			do {
				GrapeCity.Documents.Excel.AutoIo.Chart.ChartModel3 item;
				switch (reader.TokenType) {
				case Newtonsoft.Json.JsonToken.StartObject: {
					item = GrapeCity.Documents.Excel.AutoIo.ChartJsonReader.ReadTrendline(reader, handler);
					break;
				}
				case Newtonsoft.Json.JsonToken.Null: {
					item = null;
					break;
				}
				case Newtonsoft.Json.JsonToken.EndArray: {
					return;
				}
				default: {
					handler.SkipUnknownValue("IReadOnlyListOfSjsCtTrendline", GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, reader);
					item = null;
					break;
				}
				}
				items.Add(item);
			} while (reader.Read());
		}
		/// <summary>
		/// Reads an array of error-bar objects into SeriesModel items. Exceptions come from
		/// handler.CreateException, so the exception type and any extra context depend on the
		/// handler passed in.
		/// </summary>
		private static System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Chart.SeriesModel> ReadErrorBars(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler) {
			if (reader.TokenType == Newtonsoft.Json.JsonToken.None) {
				if (!reader.Read()) {
					throw handler.CreateException("Error reading JArray from JsonReader. File was truncated.");
				}
			}
			if (reader.TokenType != Newtonsoft.Json.JsonToken.StartArray) {
				handler.SkipUnknownValue("IReadOnlyListOfSjsCtErrBars", GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler.ReferenceMarkers.StartArrayMarker, reader);
				return null;
			}
			System.Collections.Generic.List<GrapeCity.Documents.Excel.AutoIo.Chart.SeriesModel> items;
			items = new System.Collections.Generic.List<GrapeCity.Documents.Excel.AutoIo.Chart.SeriesModel>();
			int depth;
			depth = reader.Depth;
			if (!reader.Read()) {
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			GrapeCity.Documents.Excel.AutoIo.ChartJsonReader.AppendErrorBars(reader, items, handler);
			if (reader.Depth != depth) {
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return items;
		}
		/// <summary>
		/// Each object goes to ReadErrorBars3. The loop ends either on EndArray or when Read
		/// returns false. In the second case no EndArray was seen, and the result depends on the
		/// depth check in ReadErrorBars.
		/// </summary>
		private static void AppendErrorBars(Newtonsoft.Json.JsonReader reader, System.Collections.Generic.List<GrapeCity.Documents.Excel.AutoIo.Chart.SeriesModel> items, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler) {
			do {
				GrapeCity.Documents.Excel.AutoIo.Chart.SeriesModel item;
				switch (reader.TokenType) {
				case Newtonsoft.Json.JsonToken.StartObject: {
					item = GrapeCity.Documents.Excel.AutoIo.ChartJsonReader.ReadErrorBars3(reader, handler);
					break;
				}
				case Newtonsoft.Json.JsonToken.Null: {
					item = null;
					break;
				}
				case Newtonsoft.Json.JsonToken.EndArray: {
					return;
				}
				default: {
					handler.SkipUnknownValue("IReadOnlyListOfSjsCtErrBars", GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, reader);
					item = null;
					break;
				}
				}
				items.Add(item);
			} while (reader.Read());
		}
		/// <summary>
		/// Reads an array of area-series objects into ChartDataWrapper items. It uses the
		/// IReadOnlyListOfSjsCtAreaSer name both for a non-array value and, in AppendAreaSeries,
		/// for bad elements, with a different marker in each case.
		/// </summary>
		private static System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Chart.ChartDataWrapper> ReadAreaSeries(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler) {
			if (reader.TokenType == Newtonsoft.Json.JsonToken.None) {
				if (!reader.Read()) {
					throw handler.CreateException("Error reading JArray from JsonReader. File was truncated.");
				}
			}
			if (reader.TokenType != Newtonsoft.Json.JsonToken.StartArray) {
				handler.SkipUnknownValue("IReadOnlyListOfSjsCtAreaSer", GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler.ReferenceMarkers.StartArrayMarker, reader);
				return null;
			}
			System.Collections.Generic.List<GrapeCity.Documents.Excel.AutoIo.Chart.ChartDataWrapper> items;
			items = new System.Collections.Generic.List<GrapeCity.Documents.Excel.AutoIo.Chart.ChartDataWrapper>();
			int depth;
			depth = reader.Depth;
			if (!reader.Read()) {
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			GrapeCity.Documents.Excel.AutoIo.ChartJsonReader.AppendAreaSeries(reader, items, handler);
			if (reader.Depth != depth) {
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return items;
		}
		/// <summary>
		/// Each object goes to ReadAreaSeries2. For a three-element array "[{}, \"a\", null]", the
		/// result is one read object followed by two null entries.
		/// </summary>
		private static void AppendAreaSeries(Newtonsoft.Json.JsonReader reader, System.Collections.Generic.List<GrapeCity.Documents.Excel.AutoIo.Chart.ChartDataWrapper> items, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler) {
			do {
				GrapeCity.Documents.Excel.AutoIo.Chart.ChartDataWrapper item;
				switch (reader.TokenType) {
				case Newtonsoft.Json.JsonToken.StartObject: {
					item = GrapeCity.Documents.Excel.AutoIo.ChartJsonReader.ReadAreaSeries2(reader, handler);
					break;
				}
				case Newtonsoft.Json.JsonToken.Null: {
					item = null;
					break;
				}
				case Newtonsoft.Json.JsonToken.EndArray: {
					return;
				}
				default: {
					handler.SkipUnknownValue("IReadOnlyListOfSjsCtAreaSer", GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, reader);
					item = null;
					break;
				}
				}
				items.Add(item);
			} while (reader.Read());
		}
		/// <summary>
		/// Reads an array of data-label objects into ChartSeriesWrapper items, following the same
		/// depth-checked pattern as the other Read methods.
		/// </summary>
		private static System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Chart.ChartSeriesWrapper> ReadDataLabels(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler) {
			if (reader.TokenType == Newtonsoft.Json.JsonToken.None) {
				if (!reader.Read()) {
					throw handler.CreateException("Error reading JArray from JsonReader. File was truncated.");
				}
			}
			if (reader.TokenType != Newtonsoft.Json.JsonToken.StartArray) {
				handler.SkipUnknownValue("IReadOnlyListOfSjsCtDlbl", GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler.ReferenceMarkers.StartArrayMarker, reader);
				return null;
			}
			System.Collections.Generic.List<GrapeCity.Documents.Excel.AutoIo.Chart.ChartSeriesWrapper> items;
			items = new System.Collections.Generic.List<GrapeCity.Documents.Excel.AutoIo.Chart.ChartSeriesWrapper>();
			int depth;
			depth = reader.Depth;
			// This Read moves inside the array. For a top-level "[{}]", the depth goes from 0 on
			// the bracket to 1 on the object.
			if (!reader.Read()) {
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			GrapeCity.Documents.Excel.AutoIo.ChartJsonReader.AppendDataLabels(reader, items, handler);
			if (reader.Depth != depth) {
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return items;
		}
		/// <summary>
		/// Each object goes to ReadDataLabel. Null entries mark elements that were null or not
		/// objects, so consumers of the list must allow null items.
		/// </summary>
		private static void AppendDataLabels(Newtonsoft.Json.JsonReader reader, System.Collections.Generic.List<GrapeCity.Documents.Excel.AutoIo.Chart.ChartSeriesWrapper> items, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler) {
			do {
				GrapeCity.Documents.Excel.AutoIo.Chart.ChartSeriesWrapper item;
				switch (reader.TokenType) {
				case Newtonsoft.Json.JsonToken.StartObject: {
					item = GrapeCity.Documents.Excel.AutoIo.ChartJsonReader.ReadDataLabel(reader, handler);
					break;
				}
				case Newtonsoft.Json.JsonToken.Null: {
					item = null;
					break;
				}
				case Newtonsoft.Json.JsonToken.EndArray: {
					return;
				}
				default: {
					handler.SkipUnknownValue("IReadOnlyListOfSjsCtDlbl", GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, reader);
					item = null;
					break;
				}
				}
				items.Add(item);
			} while (reader.Read());
		}
		/// <summary>
		/// Reads an array of numeric-value objects into SeriesItem items, and gives null for a
		/// value that is not an array.
		/// </summary>
		private static System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Chart.SeriesItem> ReadNumericValues(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler) {
			if (reader.TokenType == Newtonsoft.Json.JsonToken.None) {
				if (!reader.Read()) {
					throw handler.CreateException("Error reading JArray from JsonReader. File was truncated.");
				}
			}
			if (reader.TokenType != Newtonsoft.Json.JsonToken.StartArray) {
				handler.SkipUnknownValue("IReadOnlyListOfSjsCtNumVal", GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler.ReferenceMarkers.StartArrayMarker, reader);
				return null;
			}
			System.Collections.Generic.List<GrapeCity.Documents.Excel.AutoIo.Chart.SeriesItem> items;
			items = new System.Collections.Generic.List<GrapeCity.Documents.Excel.AutoIo.Chart.SeriesItem>();
			int depth;
			depth = reader.Depth;
			if (!reader.Read()) {
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			GrapeCity.Documents.Excel.AutoIo.ChartJsonReader.AppendNumericValues(reader, items, handler);
			if (reader.Depth != depth) {
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return items;
		}
		/// <summary>
		/// Elements are accepted only as objects and passed to ReadNumVal. A bare 1.5 in the array
		/// is a Float token, so it goes to the handler and its slot is null.
		/// </summary>
		private static void AppendNumericValues(Newtonsoft.Json.JsonReader reader, System.Collections.Generic.List<GrapeCity.Documents.Excel.AutoIo.Chart.SeriesItem> items, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler) {
			do {
				GrapeCity.Documents.Excel.AutoIo.Chart.SeriesItem item;
				switch (reader.TokenType) {
				case Newtonsoft.Json.JsonToken.StartObject: {
					item = GrapeCity.Documents.Excel.AutoIo.ChartJsonReader.ReadNumVal(reader, handler);
					break;
				}
				case Newtonsoft.Json.JsonToken.Null: {
					item = null;
					break;
				}
				case Newtonsoft.Json.JsonToken.EndArray: {
					return;
				}
				default: {
					handler.SkipUnknownValue("IReadOnlyListOfSjsCtNumVal", GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, reader);
					item = null;
					break;
				}
				}
				items.Add(item);
			} while (reader.Read());
		}
		/// <summary>
		/// Reads an array of category-level objects into AxisValues items. A value such as
		/// "levels": 5 reaches the start-array branch and gives null without creating a list.
		/// </summary>
		private static System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Chart.AxisValues> ReadCategoryLevels(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler) {
			if (reader.TokenType == Newtonsoft.Json.JsonToken.None) {
				if (!reader.Read()) {
					throw handler.CreateException("Error reading JArray from JsonReader. File was truncated.");
				}
			}
			if (reader.TokenType != Newtonsoft.Json.JsonToken.StartArray) {
				handler.SkipUnknownValue("IReadOnlyListOfSjsCtLvl", GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler.ReferenceMarkers.StartArrayMarker, reader);
				return null;
			}
			System.Collections.Generic.List<GrapeCity.Documents.Excel.AutoIo.Chart.AxisValues> items;
			items = new System.Collections.Generic.List<GrapeCity.Documents.Excel.AutoIo.Chart.AxisValues>();
			int depth;
			depth = reader.Depth;
			if (!reader.Read()) {
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			GrapeCity.Documents.Excel.AutoIo.ChartJsonReader.AppendCategoryLevels(reader, items, handler);
			if (reader.Depth != depth) {
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return items;
		}
		/// <summary>
		/// Each object goes to ReadLvl. Levels keep their array order, so index 0 in items is the
		/// first level written in the JSON.
		/// </summary>
		private static void AppendCategoryLevels(Newtonsoft.Json.JsonReader reader, System.Collections.Generic.List<GrapeCity.Documents.Excel.AutoIo.Chart.AxisValues> items, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler) {
			do {
				GrapeCity.Documents.Excel.AutoIo.Chart.AxisValues item;
				switch (reader.TokenType) {
				case Newtonsoft.Json.JsonToken.StartObject: {
					item = GrapeCity.Documents.Excel.AutoIo.ChartJsonReader.ReadLvl(reader, handler);
					break;
				}
				case Newtonsoft.Json.JsonToken.Null: {
					item = null;
					break;
				}
				case Newtonsoft.Json.JsonToken.EndArray: {
					return;
				}
				default: {
					handler.SkipUnknownValue("IReadOnlyListOfSjsCtLvl", GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, reader);
					item = null;
					break;
				}
				}
				items.Add(item);
			} while (reader.Read());
		}
		/// <summary>
		/// Reads an array of line-series objects into ChartDataView items, saving the array's depth
		/// before stepping in so the closing bracket can be checked.
		/// </summary>
		private static System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Chart.ChartDataView> ReadLineSeries(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler) {
			if (reader.TokenType == Newtonsoft.Json.JsonToken.None) {
				if (!reader.Read()) {
					throw handler.CreateException("Error reading JArray from JsonReader. File was truncated.");
				}
			}
			if (reader.TokenType != Newtonsoft.Json.JsonToken.StartArray) {
				handler.SkipUnknownValue("IReadOnlyListOfSjsCtLineSer", GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler.ReferenceMarkers.StartArrayMarker, reader);
				return null;
			}
			System.Collections.Generic.List<GrapeCity.Documents.Excel.AutoIo.Chart.ChartDataView> items;
			items = new System.Collections.Generic.List<GrapeCity.Documents.Excel.AutoIo.Chart.ChartDataView>();
			int depth;
			depth = reader.Depth;
			if (!reader.Read()) {
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			GrapeCity.Documents.Excel.AutoIo.ChartJsonReader.AppendLineSeries(reader, items, handler);
			if (reader.Depth != depth) {
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return items;
		}
		/// <summary>
		/// Each object goes to ReadLineSeries2. The handler call in the default case is made once
		/// per bad element, so an array with two strings produces two handler calls and two null
		/// entries.
		/// </summary>
		private static void AppendLineSeries(Newtonsoft.Json.JsonReader reader, System.Collections.Generic.List<GrapeCity.Documents.Excel.AutoIo.Chart.ChartDataView> items, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler) {
			do {
				GrapeCity.Documents.Excel.AutoIo.Chart.ChartDataView item;
				switch (reader.TokenType) {
				case Newtonsoft.Json.JsonToken.StartObject: {
					item = GrapeCity.Documents.Excel.AutoIo.ChartJsonReader.ReadLineSeries2(reader, handler);
					break;
				}
				case Newtonsoft.Json.JsonToken.Null: {
					item = null;
					break;
				}
				case Newtonsoft.Json.JsonToken.EndArray: {
					return;
				}
				default: {
					handler.SkipUnknownValue("IReadOnlyListOfSjsCtLineSer", GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, reader);
					item = null;
					break;
				}
				}
				items.Add(item);
			} while (reader.Read());
		}
		/// <summary>
		/// Reads an array of radar-series objects into ChartFrameView items, with null for a
		/// non-array value and an exception for truncated input or a wrong final depth.
		/// </summary>
		private static System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Chart.ChartFrameView> ReadRadarSeries(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler) {
			if (reader.TokenType == Newtonsoft.Json.JsonToken.None) {
				if (!reader.Read()) {
					throw handler.CreateException("Error reading JArray from JsonReader. File was truncated.");
				}
			}
			if (reader.TokenType != Newtonsoft.Json.JsonToken.StartArray) {
				handler.SkipUnknownValue("IReadOnlyListOfSjsCtRadarSer", GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler.ReferenceMarkers.StartArrayMarker, reader);
				return null;
			}
			System.Collections.Generic.List<GrapeCity.Documents.Excel.AutoIo.Chart.ChartFrameView> items;
			items = new System.Collections.Generic.List<GrapeCity.Documents.Excel.AutoIo.Chart.ChartFrameView>();
			int depth;
			depth = reader.Depth;
			if (!reader.Read()) {
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			GrapeCity.Documents.Excel.AutoIo.ChartJsonReader.AppendRadarSeries(reader, items, handler);
			if (reader.Depth != depth) {
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return items;
		}
		/// <summary>
		/// Each object goes to ReadRadarSeries2, and the walk stops on the first EndArray at the
		/// current level. Closing brackets of nested arrays are consumed by the handler or the
		/// element reader and never reach this loop.
		/// </summary>
		private static void AppendRadarSeries(Newtonsoft.Json.JsonReader reader, System.Collections.Generic.List<GrapeCity.Documents.Excel.AutoIo.Chart.ChartFrameView> items, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler) {
			do {
				GrapeCity.Documents.Excel.AutoIo.Chart.ChartFrameView item;
				switch (reader.TokenType) {
				case Newtonsoft.Json.JsonToken.StartObject: {
					item = GrapeCity.Documents.Excel.AutoIo.ChartJsonReader.ReadRadarSeries2(reader, handler);
					break;
				}
				case Newtonsoft.Json.JsonToken.Null: {
					item = null;
					break;
				}
				case Newtonsoft.Json.JsonToken.EndArray: {
					return;
				}
				default: {
					handler.SkipUnknownValue("IReadOnlyListOfSjsCtRadarSer", GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, reader);
					item = null;
					break;
				}
				}
				items.Add(item);
			} while (reader.Read());
		}
		/// <summary>
		/// Reads an array of scatter-series objects into ChartOptionsView items. The reader is
		/// shared with the caller, so after a non-array value the position is whatever the handler
		/// left.
		/// </summary>
		private static System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Chart.ChartOptionsView> ReadScatterSeries(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler) {
			if (reader.TokenType == Newtonsoft.Json.JsonToken.None) {
				if (!reader.Read()) {
					throw handler.CreateException("Error reading JArray from JsonReader. File was truncated.");
				}
			}
			if (reader.TokenType != Newtonsoft.Json.JsonToken.StartArray) {
				handler.SkipUnknownValue("IReadOnlyListOfSjsCtScatterSer", GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler.ReferenceMarkers.StartArrayMarker, reader);
				return null;
			}
			System.Collections.Generic.List<GrapeCity.Documents.Excel.AutoIo.Chart.ChartOptionsView> items;
			items = new System.Collections.Generic.List<GrapeCity.Documents.Excel.AutoIo.Chart.ChartOptionsView>();
			int depth;
			depth = reader.Depth;
			if (!reader.Read()) {
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			GrapeCity.Documents.Excel.AutoIo.ChartJsonReader.AppendScatterSeries(reader, items, handler);
			if (reader.Depth != depth) {
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return items;
		}
		/// <summary>
		/// Each object goes to ReadScatterSeries2. The list grows by one entry for each element,
		/// whether that entry is a read object or null.
		/// </summary>
		private static void AppendScatterSeries(Newtonsoft.Json.JsonReader reader, System.Collections.Generic.List<GrapeCity.Documents.Excel.AutoIo.Chart.ChartOptionsView> items, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler) {
			do {
				GrapeCity.Documents.Excel.AutoIo.Chart.ChartOptionsView item;
				switch (reader.TokenType) {
				case Newtonsoft.Json.JsonToken.StartObject: {
					item = GrapeCity.Documents.Excel.AutoIo.ChartJsonReader.ReadScatterSeries2(reader, handler);
					break;
				}
				case Newtonsoft.Json.JsonToken.Null: {
					item = null;
					break;
				}
				case Newtonsoft.Json.JsonToken.EndArray: {
					return;
				}
				default: {
					handler.SkipUnknownValue("IReadOnlyListOfSjsCtScatterSer", GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, reader);
					item = null;
					break;
				}
				}
				items.Add(item);
			} while (reader.Read());
		}
		/// <summary>
		/// Reads an array of pie-series objects into ChartModelAccessor items, following the same
		/// sequence as the other Read methods: start the reader if needed, check for an array, save
		/// the depth, step in, append, then check the depth.
		/// </summary>
		private static System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Chart.ChartModelAccessor> ReadPieSeries(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler) {
			if (reader.TokenType == Newtonsoft.Json.JsonToken.None) {
				if (!reader.Read()) {
					throw handler.CreateException("Error reading JArray from JsonReader. File was truncated.");
				}
			}
			if (reader.TokenType != Newtonsoft.Json.JsonToken.StartArray) {
				handler.SkipUnknownValue("IReadOnlyListOfSjsCtPieSer", GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler.ReferenceMarkers.StartArrayMarker, reader);
				return null;
			}
			System.Collections.Generic.List<GrapeCity.Documents.Excel.AutoIo.Chart.ChartModelAccessor> items;
			items = new System.Collections.Generic.List<GrapeCity.Documents.Excel.AutoIo.Chart.ChartModelAccessor>();
			int depth;
			depth = reader.Depth;
			if (!reader.Read()) {
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			GrapeCity.Documents.Excel.AutoIo.ChartJsonReader.AppendPieSeries(reader, items, handler);
			// For {"ser":[{},{}]}, the StartArray and its closing bracket are both at depth 1. A
			// reader found at depth 2 here would mean the walk ended inside an element, and that
			// case throws.
			if (reader.Depth != depth) {
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return items;
		}
		/// <summary>
		/// Each object goes to ReadPieSeries2. An empty array gives an empty list, and an array of
		/// only nulls gives a list of nulls with the same length.
		/// </summary>
		private static void AppendPieSeries(Newtonsoft.Json.JsonReader reader, System.Collections.Generic.List<GrapeCity.Documents.Excel.AutoIo.Chart.ChartModelAccessor> items, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler) {
			do {
				GrapeCity.Documents.Excel.AutoIo.Chart.ChartModelAccessor item;
				switch (reader.TokenType) {
				case Newtonsoft.Json.JsonToken.StartObject: {
					item = GrapeCity.Documents.Excel.AutoIo.ChartJsonReader.ReadPieSeries2(reader, handler);
					break;
				}
				case Newtonsoft.Json.JsonToken.Null: {
					item = null;
					break;
				}
				case Newtonsoft.Json.JsonToken.EndArray: {
					return;
				}
				default: {
					handler.SkipUnknownValue("IReadOnlyListOfSjsCtPieSer", GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, reader);
					item = null;
					break;
				}
				}
				items.Add(item);
			} while (reader.Read());
		}
		/// <summary>
		/// Reads an array of chart-line objects into ChartReference items, and returns null instead
		/// of a list when the value is not an array.
		/// </summary>
		private static System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Chart.ChartReference> ReadChartLines(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler) {
			if (reader.TokenType == Newtonsoft.Json.JsonToken.None) {
				if (!reader.Read()) {
					throw handler.CreateException("Error reading JArray from JsonReader. File was truncated.");
				}
			}
			if (reader.TokenType != Newtonsoft.Json.JsonToken.StartArray) {
				handler.SkipUnknownValue("IReadOnlyListOfSjsCtChartLines", GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler.ReferenceMarkers.StartArrayMarker, reader);
				return null;
			}
			System.Collections.Generic.List<GrapeCity.Documents.Excel.AutoIo.Chart.ChartReference> items;
			items = new System.Collections.Generic.List<GrapeCity.Documents.Excel.AutoIo.Chart.ChartReference>();
			int depth;
			depth = reader.Depth;
			if (!reader.Read()) {
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			GrapeCity.Documents.Excel.AutoIo.ChartJsonReader.AppendChartLines(reader, items, handler);
			if (reader.Depth != depth) {
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return items;
		}
		/// <summary>
		/// Each object goes to ReadChartLines2, nulls and unrecognised elements keep their
		/// positions as null entries, and the reader is left on the array's EndArray for the depth
		/// check in ReadChartLines.
		/// </summary>
		private static void AppendChartLines(Newtonsoft.Json.JsonReader reader, System.Collections.Generic.List<GrapeCity.Documents.Excel.AutoIo.Chart.ChartReference> items, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler) {
			do {
				GrapeCity.Documents.Excel.AutoIo.Chart.ChartReference item;
				switch (reader.TokenType) {
				case Newtonsoft.Json.JsonToken.StartObject: {
					item = GrapeCity.Documents.Excel.AutoIo.ChartJsonReader.ReadChartLines2(reader, handler);
					break;
				}
				case Newtonsoft.Json.JsonToken.Null: {
					item = null;
					break;
				}
				case Newtonsoft.Json.JsonToken.EndArray: {
					return;
				}
				default: {
					handler.SkipUnknownValue("IReadOnlyListOfSjsCtChartLines", GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, reader);
					item = null;
					break;
				}
				}
				items.Add(item);
			} while (reader.Read());
		}
	}
}
