/*
 * Deserializes a family of small JSON objects from a Newtonsoft JsonReader into drawing model
 * objects, using a Read method paired with a Populate method for each object kind. The Read method
 * makes sure the reader sits on StartObject. If it does not, the method hands the value to the
 * UnknownValueHandler and returns null. Otherwise it creates the instance, steps inside, calls
 * Populate and then checks that the reader finished on the matching EndObject. Populate walks the
 * property tokens, sending each known name to a setter that reads an integer, a percentage, a
 * converted string or a nested object through another Read method, and hands any other name to the
 * handler. All readers share one cursor, so each must leave it on the last token of the value it
 * consumed.
 */
using System;
using Newtonsoft.Json;
using GrapeCity.Documents.Excel.AutoIo.Drawing;

namespace GrapeCity.Documents.Excel.AutoIo
{
	internal partial class DrawingJsonReader
	{
		/// <summary>
		/// Fills a MarkerData from an arc object. The reader must already be past StartObject, on
		/// the first property name or, for {}, on EndObject. "wR", "hR", "stAng" and "swAng" go to
		/// Symbol, Size, FillColor and BorderColor through ReadIntegerValue. For
		/// {"wR":100,"swAng":null} the loop sees wR and stores ReadIntegerValue's result for 100 in
		/// Symbol. It then sees swAng and sets BorderColor to null, and returns on EndObject.
		/// </summary>
		private static void PopulateArcTo(JsonReader reader, MarkerData target, UnknownValueHandler handler)
		{
			// A do-while is used because the current token is already the first one to handle; the
			// Read in the while clause advances past each consumed value. If the stream ends
			// before EndObject, the loop stops without throwing.
			do
			{
				switch (reader.TokenType)
				{
					case JsonToken.PropertyName:
						// Only PropertyName tokens reach this branch, so Value holds the property
						// name.
						string text = (string)reader.Value;
						if (text == "wR")
						{
							// Moves from the name to its value token; a name with nothing after it
							// means the input was cut off.
							if (!reader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							// A present value is parsed and a JSON null explicitly clears the
							// field. A name that appears twice overwrites the earlier value.
							if (reader.TokenType != JsonToken.Null)
							{
								target.Symbol = DrawingJsonReader.ReadIntegerValue(reader, handler);
							}
							else
							{
								target.Symbol = null;
							}
						}
						else if (text == "hR")
						{
							if (!reader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (reader.TokenType != JsonToken.Null)
							{
								target.Size = DrawingJsonReader.ReadIntegerValue(reader, handler);
							}
							else
							{
								target.Size = null;
							}
						}
						else if (text == "stAng")
						{
							if (!reader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (reader.TokenType != JsonToken.Null)
							{
								target.FillColor = DrawingJsonReader.ReadIntegerValue(reader, handler);
							}
							else
							{
								target.FillColor = null;
							}
						}
						else if (text == "swAng")
						{
							if (!reader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (reader.TokenType != JsonToken.Null)
							{
								target.BorderColor = DrawingJsonReader.ReadIntegerValue(reader, handler);
							}
							else
							{
								target.BorderColor = null;
							}
						}
						else
						{
							// Any other name goes to the handler with this object's type label.
							// When the handler returns, the reader must rest on the last token of
							// that property's value, because the next Read has to land on a name
							// or EndObject.
							handler.SkipUnknownProperty("SjsCtPath2darcTo", text, reader);
						}
						break;
					// This object's EndObject: return with the reader still on it, so the calling
					// Read method can compare depths.
					case JsonToken.EndObject:
						return;
					default:
						// Any other token at property level, such as a bare value or an array
						// start, means the cursor is out of step with the object structure.
						throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			}
			while (reader.Read());
		}

		/// <summary>
		/// Reads one rectangle object into a new LabelData, or returns null if the current value is
		/// not an object. Every Read method in this class follows the same entry sequence: advance
		/// once if reading has not started, check for StartObject, step inside, populate, then
		/// verify the closing depth.
		/// </summary>
		private static LabelData ReadGeomRect(JsonReader reader, UnknownValueHandler handler)
		{
			// TokenType None means nothing has been read yet, as with a fresh reader, so one Read
			// brings the first token into view.
			bool atStart = reader.TokenType == JsonToken.None;
			if (atStart)
			{
				// The result of this Read is ignored. On empty input the token stays None and
				// falls into the non-object branch below.
				reader.Read();
			}
			bool notObject = reader.TokenType != JsonToken.StartObject;
			LabelData result;
			if (notObject)
			{
				// A number, string, array or null in place of the object is passed to the handler
				// with the StartObject marker. The method then yields null rather than a partly
				// filled instance.
				handler.SkipUnknownValue("SjsCtGeomRect", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				result = null;
			}
			else
			{
				LabelData instance = new LabelData();
				// Depth of the StartObject token. In Json.NET the matching EndObject reports the
				// same depth; for example, a root object opens at 0, its properties sit at 1 and
				// it closes at 0.
				int depth = reader.Depth;
				// Steps onto the first property name, or onto EndObject for an empty object, which
				// is where Populate expects to start.
				bool truncated = !reader.Read();
				if (truncated)
				{
					throw handler.CreateException("Error reading from JsonReader. File was truncated.");
				}
				DrawingJsonReader.PopulateGeomRect(reader, instance, handler);
				// Populate returns on an EndObject. A depth other than the opening one means it
				// stopped somewhere else, so the instance is rejected instead of being returned
				// half read.
				bool depthChanged = reader.Depth != depth;
				if (depthChanged)
				{
					throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
				}
				// The reader is left on this object's EndObject; the caller's own loop Read moves
				// past it.
				result = instance;
			}
			return result;
		}

		/// <summary>
		/// Maps "l", "t", "r" and "b" to Font, Background, Border and Padding, each through
		/// ReadIntegerValue, with an explicit null clearing the field. A property that never
		/// appears keeps whatever value the new instance started with.
		/// </summary>
		private static void PopulateGeomRect(JsonReader reader, LabelData target, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
					case JsonToken.PropertyName:
						string text = (string)reader.Value;
						if (text == "l")
						{
							if (!reader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (reader.TokenType != JsonToken.Null)
							{
								target.Font = DrawingJsonReader.ReadIntegerValue(reader, handler);
							}
							else
							{
								target.Font = null;
							}
						}
						else if (text == "t")
						{
							if (!reader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (reader.TokenType != JsonToken.Null)
							{
								target.Background = DrawingJsonReader.ReadIntegerValue(reader, handler);
							}
							else
							{
								target.Background = null;
							}
						}
						else if (text == "r")
						{
							if (!reader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (reader.TokenType != JsonToken.Null)
							{
								target.Border = DrawingJsonReader.ReadIntegerValue(reader, handler);
							}
							else
							{
								target.Border = null;
							}
						}
						else if (text == "b")
						{
							if (!reader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (reader.TokenType != JsonToken.Null)
							{
								target.Padding = DrawingJsonReader.ReadIntegerValue(reader, handler);
							}
							else
							{
								target.Padding = null;
							}
						}
						else
						{
							// The same skip rule as in PopulateArcTo applies: the handler must
							// consume the whole value, including any nested object or array.
							handler.SkipUnknownProperty("SjsCtGeomRect", text, reader);
						}
						break;
					case JsonToken.EndObject:
						return;
					default:
						throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			}
			while (reader.Read());
		}

		/// <summary>
		/// Reads a connection-site list object into a DataLabelList using the shared entry and
		/// depth-check sequence, and returns null for non-object input.
		/// </summary>
		private static DataLabelList ReadConnectionSiteList(JsonReader reader, UnknownValueHandler handler)
		{
			bool atStart = reader.TokenType == JsonToken.None;
			if (atStart)
			{
				reader.Read();
			}
			bool notObject = reader.TokenType != JsonToken.StartObject;
			DataLabelList result;
			if (notObject)
			{
				handler.SkipUnknownValue("SjsCtConnectionSiteList", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				result = null;
			}
			else
			{
				DataLabelList instance = new DataLabelList();
				int depth = reader.Depth;
				bool truncated = !reader.Read();
				if (truncated)
				{
					throw handler.CreateException("Error reading from JsonReader. File was truncated.");
				}
				DrawingJsonReader.PopulateConnectionSiteList(reader, instance, handler);
				bool depthChanged = reader.Depth != depth;
				if (depthChanged)
				{
					throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
				}
				result = instance;
			}
			return result;
		}

		/// <summary>
		/// Only "cxn" is recognised. Its value is handed to ReadConnectionSiteList2 and the result
		/// is stored in Labels, so that reader must accept whatever token starts the value and
		/// leave the cursor on its last token.
		/// </summary>
		private static void PopulateConnectionSiteList(JsonReader reader, DataLabelList target, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
					case JsonToken.PropertyName:
						string text = (string)reader.Value;
						if (text == "cxn")
						{
							if (!reader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							// The null test comes first, so ReadConnectionSiteList2 is never
							// called on a null token. A null "cxn" gives Labels = null, not an
							// empty list.
							if (reader.TokenType != JsonToken.Null)
							{
								target.Labels = DrawingJsonReader.ReadConnectionSiteList2(reader, handler);
							}
							else
							{
								target.Labels = null;
							}
						}
						else
						{
							handler.SkipUnknownProperty("SjsCtConnectionSiteList", text, reader);
						}
						break;
					case JsonToken.EndObject:
						return;
					default:
						throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			}
			while (reader.Read());
		}

		/// <summary>
		/// Reads one connection site into a DataLabel with the same StartObject, Populate and
		/// depth-check steps, or returns null when the value is not an object.
		/// </summary>
		private static DataLabel ReadConnectionSite(JsonReader reader, UnknownValueHandler handler)
		{
			bool atStart = reader.TokenType == JsonToken.None;
			if (atStart)
			{
				reader.Read();
			}
			bool notObject = reader.TokenType != JsonToken.StartObject;
			DataLabel result;
			if (notObject)
			{
				handler.SkipUnknownValue("SjsCtConnectionSite", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				result = null;
			}
			else
			{
				DataLabel instance = new DataLabel();
				int depth = reader.Depth;
				bool truncated = !reader.Read();
				if (truncated)
				{
					throw handler.CreateException("Error reading from JsonReader. File was truncated.");
				}
				DrawingJsonReader.PopulateConnectionSite(reader, instance, handler);
				bool depthChanged = reader.Depth != depth;
				if (depthChanged)
				{
					throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
				}
				result = instance;
			}
			return result;
		}

		/// <summary>
		/// Fills a DataLabel: "ang" is read with ReadIntegerValue into Text, and "pos" is a nested
		/// value read by ReadAdjustPoint2d into Point.
		/// </summary>
		private static void PopulateConnectionSite(JsonReader reader, DataLabel target, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
					case JsonToken.PropertyName:
						string text = (string)reader.Value;
						if (text == "ang")
						{
							if (!reader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (reader.TokenType != JsonToken.Null)
							{
								target.Text = DrawingJsonReader.ReadIntegerValue(reader, handler);
							}
							else
							{
								target.Text = null;
							}
						}
						else if (text == "pos")
						{
							if (!reader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							// ReadAdjustPoint2d is called with the reader on the pos value token.
							// After it returns, the reader must be on that value's last token so
							// the while Read reaches the next property.
							if (reader.TokenType != JsonToken.Null)
							{
								target.Point = DrawingJsonReader.ReadAdjustPoint2d(reader, handler);
							}
							else
							{
								target.Point = null;
							}
						}
						else
						{
							handler.SkipUnknownProperty("SjsCtConnectionSite", text, reader);
						}
						break;
					case JsonToken.EndObject:
						return;
					default:
						throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			}
			while (reader.Read());
		}

		/// <summary>
		/// Reads a holder object whose only recognised property is "ahXY" into a ShadowHolder2, or
		/// returns null when the value is not an object.
		/// </summary>
		private static ShadowHolder2 ReadAhXyHolder(JsonReader reader, UnknownValueHandler handler)
		{
			bool atStart = reader.TokenType == JsonToken.None;
			if (atStart)
			{
				reader.Read();
			}
			bool notObject = reader.TokenType != JsonToken.StartObject;
			ShadowHolder2 result;
			if (notObject)
			{
				handler.SkipUnknownValue("SjsJsonAnonymousType677", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				result = null;
			}
			else
			{
				ShadowHolder2 instance = new ShadowHolder2();
				int depth = reader.Depth;
				bool truncated = !reader.Read();
				if (truncated)
				{
					throw handler.CreateException("Error reading from JsonReader. File was truncated.");
				}
				DrawingJsonReader.PopulateAhXyHolder(reader, instance, handler);
				bool depthChanged = reader.Depth != depth;
				if (depthChanged)
				{
					throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
				}
				result = instance;
			}
			return result;
		}

		private static void PopulateAhXyHolder(JsonReader reader, ShadowHolder2 target, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
					case JsonToken.PropertyName:
						string text = (string)reader.Value;
						// Only "ahXY" is accepted here; an "ahPolar" in this object is not read
						// but handed to the handler as unknown.
						bool isAhXy = text == "ahXY";
						if (isAhXy)
						{
							if (!reader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (reader.TokenType != JsonToken.Null)
							{
								// ReadXyAdjustHandle runs its own StartObject and EndObject depth
								// check before control returns here.
								target.Shadow = DrawingJsonReader.ReadXyAdjustHandle(reader, handler);
							}
							else
							{
								target.Shadow = null;
							}
						}
						else
						{
							handler.SkipUnknownProperty("SjsJsonAnonymousType677", text, reader);
						}
						break;
					case JsonToken.EndObject:
						return;
					default:
						throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			}
			while (reader.Read());
		}

		/// <summary>
		/// Works like the ahXY holder reader but for a single "ahPolar" property, producing a
		/// GlowHolder or null.
		/// </summary>
		private static GlowHolder ReadAhPolarHolder(JsonReader reader, UnknownValueHandler handler)
		{
			bool atStart = reader.TokenType == JsonToken.None;
			if (atStart)
			{
				reader.Read();
			}
			bool notObject = reader.TokenType != JsonToken.StartObject;
			GlowHolder result;
			if (notObject)
			{
				handler.SkipUnknownValue("SjsJsonAnonymousType679", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				result = null;
			}
			else
			{
				GlowHolder instance = new GlowHolder();
				int depth = reader.Depth;
				bool truncated = !reader.Read();
				if (truncated)
				{
					throw handler.CreateException("Error reading from JsonReader. File was truncated.");
				}
				DrawingJsonReader.PopulateAhPolarHolder(reader, instance, handler);
				bool depthChanged = reader.Depth != depth;
				if (depthChanged)
				{
					throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
				}
				result = instance;
			}
			return result;
		}

		private static void PopulateAhPolarHolder(JsonReader reader, GlowHolder target, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
					case JsonToken.PropertyName:
						string text = (string)reader.Value;
						// Any name other than "ahPolar", including "ahXY", is handed to the
						// handler under this holder's label.
						bool isAhPolar = text == "ahPolar";
						if (isAhPolar)
						{
							if (!reader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (reader.TokenType != JsonToken.Null)
							{
								target.Glow = DrawingJsonReader.ReadPolarAdjustHandle(reader, handler);
							}
							else
							{
								target.Glow = null;
							}
						}
						else
						{
							handler.SkipUnknownProperty("SjsJsonAnonymousType679", text, reader);
						}
						break;
					case JsonToken.EndObject:
						return;
					default:
						throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			}
			while (reader.Read());
		}

		/// <summary>
		/// Reads the adjust-handle list object into an EffectWrapper, accepting both handle kinds
		/// in one object.
		/// </summary>
		private static EffectWrapper ReadAdjustHandleList(JsonReader reader, UnknownValueHandler handler)
		{
			bool atStart = reader.TokenType == JsonToken.None;
			if (atStart)
			{
				reader.Read();
			}
			bool notObject = reader.TokenType != JsonToken.StartObject;
			EffectWrapper result;
			if (notObject)
			{
				handler.SkipUnknownValue("SjsCtAdjustHandleList", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				result = null;
			}
			else
			{
				EffectWrapper instance = new EffectWrapper();
				int depth = reader.Depth;
				bool truncated = !reader.Read();
				if (truncated)
				{
					throw handler.CreateException("Error reading from JsonReader. File was truncated.");
				}
				DrawingJsonReader.PopulateAdjustHandleList(reader, instance, handler);
				bool depthChanged = reader.Depth != depth;
				if (depthChanged)
				{
					throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
				}
				result = instance;
			}
			return result;
		}

		/// <summary>
		/// Unlike the single-purpose holders, this object takes both "ahXY" (into Shadow through
		/// ReadXyAdjustHandle) and "ahPolar" (into Glow through ReadPolarAdjustHandle). Each field
		/// holds at most one handle, so a second "ahXY" replaces the first instead of adding to it.
		/// </summary>
		private static void PopulateAdjustHandleList(JsonReader reader, EffectWrapper target, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
					case JsonToken.PropertyName:
						string text = (string)reader.Value;
						if (text == "ahXY")
						{
							if (!reader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (reader.TokenType != JsonToken.Null)
							{
								target.Shadow = DrawingJsonReader.ReadXyAdjustHandle(reader, handler);
							}
							else
							{
								target.Shadow = null;
							}
						}
						else if (text == "ahPolar")
						{
							if (!reader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (reader.TokenType != JsonToken.Null)
							{
								target.Glow = DrawingJsonReader.ReadPolarAdjustHandle(reader, handler);
							}
							else
							{
								target.Glow = null;
							}
						}
						else
						{
							handler.SkipUnknownProperty("SjsCtAdjustHandleList", text, reader);
						}
						break;
					case JsonToken.EndObject:
						return;
					default:
						throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			}
			while (reader.Read());
		}

		/// <summary>
		/// Reads a polar handle object into GlowData. Non-object input is skipped through the
		/// handler and yields null.
		/// </summary>
		private static GlowData ReadPolarAdjustHandle(JsonReader reader, UnknownValueHandler handler)
		{
			bool atStart = reader.TokenType == JsonToken.None;
			if (atStart)
			{
				reader.Read();
			}
			bool notObject = reader.TokenType != JsonToken.StartObject;
			GlowData result;
			if (notObject)
			{
				handler.SkipUnknownValue("SjsCtPolarAdjustHandle", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				result = null;
			}
			else
			{
				GlowData instance = new GlowData();
				int depth = reader.Depth;
				bool truncated = !reader.Read();
				if (truncated)
				{
					throw handler.CreateException("Error reading from JsonReader. File was truncated.");
				}
				DrawingJsonReader.PopulatePolarAdjustHandle(reader, instance, handler);
				bool depthChanged = reader.Depth != depth;
				if (depthChanged)
				{
					throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
				}
				result = instance;
			}
			return result;
		}

		/// <summary>
		/// Fills GlowData: "gdRefR" and "gdRefAng" are strings, the four limits go through
		/// ReadIntegerValue, and "pos" is a nested point. For example,
		/// {"gdRefR":"adj1","minR":0,"maxR":50000} sets Name to the converted "adj1" and sets Color
		/// and Size to what ReadIntegerValue returns for 0 and 50000. The other fields stay
		/// untouched.
		/// </summary>
		private static void PopulatePolarAdjustHandle(JsonReader reader, GlowData target, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
					case JsonToken.PropertyName:
						string text = (string)reader.Value;
						if (text == "gdRefR")
						{
							if (!reader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							// String fields have three cases. An explicit null clears the field.
							// An object or array is skipped with the property name as marker and
							// leaves Name unchanged. Any other scalar is turned into text.
							if (reader.TokenType == JsonToken.Null)
							{
								target.Name = null;
							}
							else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
							{
								handler.SkipUnknownValue("SjsCtPolarAdjustHandle", text, reader);
							}
							else
							{
								// Convert.ToString turns any scalar into text, so the number 7
								// becomes "7" and true becomes "True". That text then goes through
								// the converter instance before it is stored.
								target.Name = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
							}
						}
						else if (text == "minR")
						{
							if (!reader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (reader.TokenType != JsonToken.Null)
							{
								target.Color = DrawingJsonReader.ReadIntegerValue(reader, handler);
							}
							else
							{
								target.Color = null;
							}
						}
						else if (text == "maxR")
						{
							if (!reader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (reader.TokenType != JsonToken.Null)
							{
								target.Size = DrawingJsonReader.ReadIntegerValue(reader, handler);
							}
							else
							{
								target.Size = null;
							}
						}
						else if (text == "gdRefAng")
						{
							// Same three-way handling as gdRefR, but the result lands in Style.
							if (!reader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (reader.TokenType == JsonToken.Null)
							{
								target.Style = null;
							}
							else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
							{
								handler.SkipUnknownValue("SjsCtPolarAdjustHandle", text, reader);
							}
							else
							{
								target.Style = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
							}
						}
						else if (text == "minAng")
						{
							if (!reader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (reader.TokenType != JsonToken.Null)
							{
								target.Fill = DrawingJsonReader.ReadIntegerValue(reader, handler);
							}
							else
							{
								target.Fill = null;
							}
						}
						else if (text == "maxAng")
						{
							if (!reader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (reader.TokenType != JsonToken.Null)
							{
								target.Opacity = DrawingJsonReader.ReadIntegerValue(reader, handler);
							}
							else
							{
								target.Opacity = null;
							}
						}
						else if (text == "pos")
						{
							if (!reader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (reader.TokenType != JsonToken.Null)
							{
								// "pos" reuses ReadAdjustPoint2d, the same reader used for
								// connection-site positions, and stores the result in Anchor.
								target.Anchor = DrawingJsonReader.ReadAdjustPoint2d(reader, handler);
							}
							else
							{
								target.Anchor = null;
							}
						}
						else
						{
							handler.SkipUnknownProperty("SjsCtPolarAdjustHandle", text, reader);
						}
						break;
					case JsonToken.EndObject:
						return;
					default:
						throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			}
			while (reader.Read());
		}

		/// <summary>
		/// Reads an XY handle object into ShadowData with the shared entry sequence, or returns
		/// null for non-object input.
		/// </summary>
		private static ShadowData ReadXyAdjustHandle(JsonReader reader, UnknownValueHandler handler)
		{
			bool atStart = reader.TokenType == JsonToken.None;
			if (atStart)
			{
				reader.Read();
			}
			bool notObject = reader.TokenType != JsonToken.StartObject;
			ShadowData result;
			if (notObject)
			{
				handler.SkipUnknownValue("SjsCtXyadjustHandle", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				result = null;
			}
			else
			{
				ShadowData instance = new ShadowData();
				int depth = reader.Depth;
				bool truncated = !reader.Read();
				if (truncated)
				{
					throw handler.CreateException("Error reading from JsonReader. File was truncated.");
				}
				DrawingJsonReader.PopulateXyAdjustHandle(reader, instance, handler);
				bool depthChanged = reader.Depth != depth;
				if (depthChanged)
				{
					throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
				}
				result = instance;
			}
			return result;
		}

		/// <summary>
		/// Fills the same ShadowData fields that the polar reader fills in GlowData, under X/Y
		/// names. "gdRefX" and "gdRefY" go to Name and Style as converted strings. "minX", "maxX",
		/// "minY" and "maxY" go to Color, Size, Fill and Opacity through ReadIntegerValue, and
		/// "pos" goes to Anchor.
		/// </summary>
		private static void PopulateXyAdjustHandle(JsonReader reader, ShadowData target, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
					case JsonToken.PropertyName:
						string text = (string)reader.Value;
						if (text == "gdRefX")
						{
							if (!reader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (reader.TokenType == JsonToken.Null)
							{
								target.Name = null;
							}
							else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
							{
								// A structured value for a string field is skipped under the
								// property name and does not clear Name; only an explicit null
								// does.
								handler.SkipUnknownValue("SjsCtXyadjustHandle", text, reader);
							}
							else
							{
								target.Name = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
							}
						}
						else if (text == "minX")
						{
							if (!reader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (reader.TokenType != JsonToken.Null)
							{
								target.Color = DrawingJsonReader.ReadIntegerValue(reader, handler);
							}
							else
							{
								target.Color = null;
							}
						}
						else if (text == "maxX")
						{
							if (!reader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (reader.TokenType != JsonToken.Null)
							{
								target.Size = DrawingJsonReader.ReadIntegerValue(reader, handler);
							}
							else
							{
								target.Size = null;
							}
						}
						else if (text == "gdRefY")
						{
							if (!reader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (reader.TokenType == JsonToken.Null)
							{
								target.Style = null;
							}
							else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
							{
								handler.SkipUnknownValue("SjsCtXyadjustHandle", text, reader);
							}
							else
							{
								target.Style = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
							}
						}
						else if (text == "minY")
						{
							if (!reader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (reader.TokenType != JsonToken.Null)
							{
								target.Fill = DrawingJsonReader.ReadIntegerValue(reader, handler);
							}
							else
							{
								target.Fill = null;
							}
						}
						else if (text == "maxY")
						{
							if (!reader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (reader.TokenType != JsonToken.Null)
							{
								target.Opacity = DrawingJsonReader.ReadIntegerValue(reader, handler);
							}
							else
							{
								target.Opacity = null;
							}
						}
						else if (text == "pos")
						{
							if (!reader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (reader.TokenType != JsonToken.Null)
							{
								target.Anchor = DrawingJsonReader.ReadAdjustPoint2d(reader, handler);
							}
							else
							{
								target.Anchor = null;
							}
						}
						else
						{
							// Unknown names are reported under the same type label this handle's
							// Read method uses for a non-object value.
							handler.SkipUnknownProperty("SjsCtXyadjustHandle", text, reader);
						}
						break;
					case JsonToken.EndObject:
						return;
					default:
						throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			}
			while (reader.Read());
		}

		/// <summary>
		/// Reads a single-property holder whose "blend" value becomes AltText.Value, or returns
		/// null for non-object input.
		/// </summary>
		private static AltText ReadBlendHolder(JsonReader reader, UnknownValueHandler handler)
		{
			bool atStart = reader.TokenType == JsonToken.None;
			if (atStart)
			{
				reader.Read();
			}
			bool notObject = reader.TokenType != JsonToken.StartObject;
			AltText result;
			if (notObject)
			{
				handler.SkipUnknownValue("SjsJsonAnonymousType573", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				result = null;
			}
			else
			{
				AltText instance = new AltText();
				int depth = reader.Depth;
				bool truncated = !reader.Read();
				if (truncated)
				{
					throw handler.CreateException("Error reading from JsonReader. File was truncated.");
				}
				DrawingJsonReader.PopulateBlendHolder(reader, instance, handler);
				bool depthChanged = reader.Depth != depth;
				if (depthChanged)
				{
					throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
				}
				result = instance;
			}
			return result;
		}

		private static void PopulateBlendHolder(JsonReader reader, AltText target, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
					case JsonToken.PropertyName:
						string text = (string)reader.Value;
						// Only "blend" is read. An object or array under it is skipped, and a
						// scalar such as 5 is stored as the converted form of "5".
						bool isBlend = text == "blend";
						if (isBlend)
						{
							if (!reader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (reader.TokenType == JsonToken.Null)
							{
								target.Value = null;
							}
							else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
							{
								handler.SkipUnknownValue("SjsJsonAnonymousType573", text, reader);
							}
							else
							{
								target.Value = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
							}
						}
						else
						{
							handler.SkipUnknownProperty("SjsJsonAnonymousType573", text, reader);
						}
						break;
					case JsonToken.EndObject:
						return;
					default:
						throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			}
			while (reader.Read());
		}

		/// <summary>
		/// Reads a three-component object into ShapeAnchorSet. Every component here is parsed with
		/// ReadPercentageValue, not ReadIntegerValue.
		/// </summary>
		private static ShapeAnchorSet ReadRgbColor(JsonReader reader, UnknownValueHandler handler)
		{
			bool atStart = reader.TokenType == JsonToken.None;
			if (atStart)
			{
				reader.Read();
			}
			bool notObject = reader.TokenType != JsonToken.StartObject;
			ShapeAnchorSet result;
			if (notObject)
			{
				handler.SkipUnknownValue("SjsJsonAnonymousType719", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				result = null;
			}
			else
			{
				ShapeAnchorSet instance = new ShapeAnchorSet();
				int depth = reader.Depth;
				bool truncated = !reader.Read();
				if (truncated)
				{
					throw handler.CreateException("Error reading from JsonReader. File was truncated.");
				}
				DrawingJsonReader.PopulateRgbColor(reader, instance, handler);
				bool depthChanged = reader.Depth != depth;
				if (depthChanged)
				{
					throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
				}
				result = instance;
			}
			return result;
		}

		/// <summary>
		/// "r", "g" and "b" map in order to TopLeft, BottomRight and Offset. An absent component
		/// keeps the new instance's starting value, whereas an explicit null sets it to null;
		/// {"g":null} therefore changes only BottomRight.
		/// </summary>
		private static void PopulateRgbColor(JsonReader reader, ShapeAnchorSet target, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
					case JsonToken.PropertyName:
						string text = (string)reader.Value;
						if (text == "r")
						{
							if (!reader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (reader.TokenType != JsonToken.Null)
							{
								target.TopLeft = DrawingJsonReader.ReadPercentageValue(reader, handler);
							}
							else
							{
								target.TopLeft = null;
							}
						}
						else if (text == "g")
						{
							if (!reader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (reader.TokenType != JsonToken.Null)
							{
								target.BottomRight = DrawingJsonReader.ReadPercentageValue(reader, handler);
							}
							else
							{
								target.BottomRight = null;
							}
						}
						else if (text == "b")
						{
							if (!reader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (reader.TokenType != JsonToken.Null)
							{
								target.Offset = DrawingJsonReader.ReadPercentageValue(reader, handler);
							}
							else
							{
								target.Offset = null;
							}
						}
						else
						{
							handler.SkipUnknownProperty("SjsJsonAnonymousType719", text, reader);
						}
						break;
					case JsonToken.EndObject:
						return;
					default:
						throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			}
			while (reader.Read());
		}

		/// <summary>
		/// Reads a holder whose only property, "val", is a string stored in ShapeName2.Name, or
		/// returns null for non-object input.
		/// </summary>
		private static ShapeName2 ReadValHolder(JsonReader reader, UnknownValueHandler handler)
		{
			bool atStart = reader.TokenType == JsonToken.None;
			if (atStart)
			{
				reader.Read();
			}
			bool notObject = reader.TokenType != JsonToken.StartObject;
			ShapeName2 result;
			if (notObject)
			{
				handler.SkipUnknownValue("SjsJsonAnonymousType723", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				result = null;
			}
			else
			{
				ShapeName2 instance = new ShapeName2();
				int depth = reader.Depth;
				bool truncated = !reader.Read();
				if (truncated)
				{
					throw handler.CreateException("Error reading from JsonReader. File was truncated.");
				}
				DrawingJsonReader.PopulateValHolder(reader, instance, handler);
				bool depthChanged = reader.Depth != depth;
				if (depthChanged)
				{
					throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
				}
				result = instance;
			}
			return result;
		}

		private static void PopulateValHolder(JsonReader reader, ShapeName2 target, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
					case JsonToken.PropertyName:
						string text = (string)reader.Value;
						// "val" follows the string-field rules: null clears Name, an object or
						// array is skipped, and any scalar is stringified and converted.
						bool isVal = text == "val";
						if (isVal)
						{
							if (!reader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (reader.TokenType == JsonToken.Null)
							{
								target.Name = null;
							}
							else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
							{
								handler.SkipUnknownValue("SjsJsonAnonymousType723", text, reader);
							}
							else
							{
								target.Name = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
							}
						}
						else
						{
							handler.SkipUnknownProperty("SjsJsonAnonymousType723", text, reader);
						}
						break;
					case JsonToken.EndObject:
						return;
					default:
						throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			}
			while (reader.Read());
		}

		/// <summary>
		/// Reads an object with "hue", "sat" and "lum" properties into ShapeFormatting via
		/// PopulateHslColor, returning null for a non-object value.
		/// </summary>
		private static ShapeFormatting ReadHslColor2(JsonReader reader, UnknownValueHandler handler)
		{
			bool atStart = reader.TokenType == JsonToken.None;
			if (atStart)
			{
				reader.Read();
			}
			bool notObject = reader.TokenType != JsonToken.StartObject;
			ShapeFormatting result;
			if (notObject)
			{
				handler.SkipUnknownValue("SjsJsonAnonymousType730", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				result = null;
			}
			else
			{
				ShapeFormatting instance = new ShapeFormatting();
				int depth = reader.Depth;
				bool truncated = !reader.Read();
				if (truncated)
				{
					throw handler.CreateException("Error reading from JsonReader. File was truncated.");
				}
				DrawingJsonReader.PopulateHslColor(reader, instance, handler);
				bool depthChanged = reader.Depth != depth;
				if (depthChanged)
				{
					throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
				}
				result = instance;
			}
			return result;
		}

		/// <summary>
		/// Mixes value kinds: "hue" is read with ReadIntegerValue into Fill, while "sat" and "lum"
		/// use ReadPercentageValue into Outline and Geometry. So {"hue":120,"lum":null} sets Fill
		/// from 120, clears Geometry and leaves Outline as it was.
		/// </summary>
		private static void PopulateHslColor(JsonReader reader, ShapeFormatting target, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
					case JsonToken.PropertyName:
						string text = (string)reader.Value;
						if (text == "hue")
						{
							if (!reader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (reader.TokenType != JsonToken.Null)
							{
								target.Fill = DrawingJsonReader.ReadIntegerValue(reader, handler);
							}
							else
							{
								target.Fill = null;
							}
						}
						else if (text == "sat")
						{
							if (!reader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (reader.TokenType != JsonToken.Null)
							{
								target.Outline = DrawingJsonReader.ReadPercentageValue(reader, handler);
							}
							else
							{
								target.Outline = null;
							}
						}
						else if (text == "lum")
						{
							if (!reader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (reader.TokenType != JsonToken.Null)
							{
								target.Geometry = DrawingJsonReader.ReadPercentageValue(reader, handler);
							}
							else
							{
								target.Geometry = null;
							}
						}
						else
						{
							// Unknown names are reported under the same SjsJsonAnonymousType730
							// label that ReadHslColor2 uses when the value is not an object.
							handler.SkipUnknownProperty("SjsJsonAnonymousType730", text, reader);
						}
						break;
					case JsonToken.EndObject:
						return;
					default:
						throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			}
			while (reader.Read());
		}
	}
}
