using System;
using Newtonsoft.Json;
using GrapeCity.Documents.Excel.AutoIo.Drawing;

namespace GrapeCity.Documents.Excel.AutoIo
{
	internal partial class DrawingJsonReader
	{
		/// <summary>
		/// Fills an arc segment from the properties of one object. It expects the reader on the
		/// first property or on EndObject. It returns on the EndObject of that object, or throws if
		/// the stream ends first.
		/// </summary>
		private static void PopulateArcTo(JsonReader jo, MarkerData target, UnknownValueHandler handler)
		{
			// A do-while is used so the token already under the reader is handled before the first
			// Read. The calling method has already advanced past StartObject.
			do
			{
				switch (jo.TokenType)
				{
					case JsonToken.PropertyName:
						string text = (string)jo.Value;
						// Property names are matched by exact, case-sensitive comparison, so "WR"
						// is treated as an unknown property. If a name appears twice, the later
						// value overwrites the earlier one.
						if (text == "wR")
						{
							// Every known property needs its value token. If the stream ends right
							// after the name, the error reports truncation rather than returning a
							// partly filled object.
							if (!jo.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							// An explicit JSON null clears the field, so a null here can erase a
							// value set earlier in the same object.
							if (jo.TokenType != JsonToken.Null)
							{
								target.Symbol = DrawingJsonReader.ReadIntegerValue(jo, handler);
							}
							else
							{
								target.Symbol = null;
							}
						}
						else if (text == "hR")
						{
							if (!jo.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (jo.TokenType != JsonToken.Null)
							{
								target.Size = DrawingJsonReader.ReadIntegerValue(jo, handler);
							}
							else
							{
								target.Size = null;
							}
						}
						else if (text == "stAng")
						{
							if (!jo.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (jo.TokenType != JsonToken.Null)
							{
								target.FillColor = DrawingJsonReader.ReadIntegerValue(jo, handler);
							}
							else
							{
								target.FillColor = null;
							}
						}
						else if (text == "swAng")
						{
							if (!jo.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (jo.TokenType != JsonToken.Null)
							{
								target.BorderColor = DrawingJsonReader.ReadIntegerValue(jo, handler);
							}
							else
							{
								target.BorderColor = null;
							}
						}
						else
						{
							// The skip call is expected to consume the whole unknown value,
							// including any nested object or array. This keeps the next Read on a
							// property name or on EndObject.
							handler.SkipUnknownProperty("SjsCtPath2darcTo", text, jo);
						}
						break;
					case JsonToken.EndObject:
						return;
					// Any other token at property level, such as a bare value or StartArray, means
					// the object is malformed. The reader cannot resync from there, so it throws.
					default:
						throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			}
			while (jo.Read());
		}

		/// <summary>
		/// Reads one object into a new LabelData. If the current token is not a StartObject, the
		/// value is handed to the handler and null is returned, so callers get null both for a
		/// skipped value and for a missing object.
		/// </summary>
		private static LabelData ReadGeomRect(JsonReader jo, UnknownValueHandler handler)
		{
			// A reader that has not yet produced a token reports None. Advancing once lets this
			// method be called either on a fresh reader or on one already positioned at the value.
			bool atStart = jo.TokenType == JsonToken.None;
			if (atStart)
			{
				jo.Read();
			}
			bool notObject = jo.TokenType != JsonToken.StartObject;
			LabelData result;
			if (notObject)
			{
				handler.SkipUnknownValue("SjsCtGeomRect", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, jo);
				result = null;
			}
			else
			{
				LabelData instance = new LabelData();
				// Records the depth of the StartObject token. After the matching EndObject the
				// depth is the same again, and that is what the check after population relies on.
				int depth = jo.Depth;
				// Steps past StartObject onto the first property or EndObject. For an empty object
				// "{}" this lands directly on EndObject, and the populate loop returns at once,
				// leaving every field at its default.
				bool truncated = !jo.Read();
				if (truncated)
				{
					throw handler.CreateException("Error reading from JsonReader. File was truncated.");
				}
				// Returns with the reader on this object's EndObject, not past it. The caller's
				// own loop then advances beyond it.
				DrawingJsonReader.PopulateGeomRect(jo, instance, handler);
				// A different depth means the populate step stopped inside a nested value instead
				// of on the closing brace. Continuing from there would misread every property that
				// follows, so it fails instead.
				bool depthChanged = jo.Depth != depth;
				if (depthChanged)
				{
					throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
				}
				result = instance;
			}
			return result;
		}

		/// <summary>
		/// Fills the four edges "l", "t", "r" and "b" as integers. The null and truncation rules
		/// are the same as for the arc segment.
		/// </summary>
		private static void PopulateGeomRect(JsonReader jo, LabelData target, UnknownValueHandler handler)
		{
			do
			{
				switch (jo.TokenType)
				{
					case JsonToken.PropertyName:
						string text = (string)jo.Value;
						if (text == "l")
						{
							if (!jo.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (jo.TokenType != JsonToken.Null)
							{
								target.Font = DrawingJsonReader.ReadIntegerValue(jo, handler);
							}
							else
							{
								target.Font = null;
							}
						}
						else if (text == "t")
						{
							if (!jo.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (jo.TokenType != JsonToken.Null)
							{
								target.Background = DrawingJsonReader.ReadIntegerValue(jo, handler);
							}
							else
							{
								target.Background = null;
							}
						}
						else if (text == "r")
						{
							if (!jo.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (jo.TokenType != JsonToken.Null)
							{
								target.Border = DrawingJsonReader.ReadIntegerValue(jo, handler);
							}
							else
							{
								target.Border = null;
							}
						}
						else if (text == "b")
						{
							if (!jo.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (jo.TokenType != JsonToken.Null)
							{
								target.Padding = DrawingJsonReader.ReadIntegerValue(jo, handler);
							}
							else
							{
								target.Padding = null;
							}
						}
						else
						{
							handler.SkipUnknownProperty("SjsCtGeomRect", text, jo);
						}
						break;
					case JsonToken.EndObject:
						return;
					default:
						throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			}
			while (jo.Read());
		}

		/// <summary>
		/// Reads an object whose only known property, "cxn", holds the nested connection-site data.
		/// The wrapper and empty-input rules are the same as for ReadGeomRect.
		/// </summary>
		private static DataLabelList ReadConnectionSiteList(JsonReader jo, UnknownValueHandler handler)
		{
			bool atStart = jo.TokenType == JsonToken.None;
			if (atStart)
			{
				jo.Read();
			}
			bool notObject = jo.TokenType != JsonToken.StartObject;
			DataLabelList result;
			if (notObject)
			{
				handler.SkipUnknownValue("SjsCtConnectionSiteList", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, jo);
				result = null;
			}
			else
			{
				DataLabelList instance = new DataLabelList();
				int depth = jo.Depth;
				bool truncated = !jo.Read();
				if (truncated)
				{
					throw handler.CreateException("Error reading from JsonReader. File was truncated.");
				}
				DrawingJsonReader.PopulateConnectionSiteList(jo, instance, handler);
				bool depthChanged = jo.Depth != depth;
				if (depthChanged)
				{
					throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
				}
				result = instance;
			}
			return result;
		}

		/// <summary>
		/// Reads only "cxn". A null value clears Labels, and the non-null value is delegated to a
		/// nested reader that must leave the reader on that value's final token.
		/// </summary>
		private static void PopulateConnectionSiteList(JsonReader jo, DataLabelList target, UnknownValueHandler handler)
		{
			do
			{
				switch (jo.TokenType)
				{
					case JsonToken.PropertyName:
						string text = (string)jo.Value;
						if (text == "cxn")
						{
							if (!jo.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (jo.TokenType != JsonToken.Null)
							{
								target.Labels = DrawingJsonReader.ReadConnectionSiteList2(jo, handler);
							}
							else
							{
								target.Labels = null;
							}
						}
						else
						{
							handler.SkipUnknownProperty("SjsCtConnectionSiteList", text, jo);
						}
						break;
					case JsonToken.EndObject:
						return;
					default:
						throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			}
			while (jo.Read());
		}

		/// <summary>
		/// Reads one connection site object: an integer "ang" and a nested "pos" point.
		/// </summary>
		private static DataLabel ReadConnectionSite(JsonReader jo, UnknownValueHandler handler)
		{
			bool atStart = jo.TokenType == JsonToken.None;
			if (atStart)
			{
				jo.Read();
			}
			bool notObject = jo.TokenType != JsonToken.StartObject;
			DataLabel result;
			if (notObject)
			{
				handler.SkipUnknownValue("SjsCtConnectionSite", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, jo);
				result = null;
			}
			else
			{
				DataLabel instance = new DataLabel();
				int depth = jo.Depth;
				bool truncated = !jo.Read();
				if (truncated)
				{
					throw handler.CreateException("Error reading from JsonReader. File was truncated.");
				}
				DrawingJsonReader.PopulateConnectionSite(jo, instance, handler);
				bool depthChanged = jo.Depth != depth;
				if (depthChanged)
				{
					throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
				}
				result = instance;
			}
			return result;
		}

		private static void PopulateConnectionSite(JsonReader jo, DataLabel target, UnknownValueHandler handler)
		{
			do
			{
				switch (jo.TokenType)
				{
					case JsonToken.PropertyName:
						string text = (string)jo.Value;
						if (text == "ang")
						{
							if (!jo.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (jo.TokenType != JsonToken.Null)
							{
								target.Text = DrawingJsonReader.ReadIntegerValue(jo, handler);
							}
							else
							{
								target.Text = null;
							}
						}
						else if (text == "pos")
						{
							if (!jo.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (jo.TokenType != JsonToken.Null)
							{
								// The nested point reader consumes the whole "pos" object, so the
								// next Read in this loop moves to the following property.
								target.Point = DrawingJsonReader.ReadAdjustPoint2d(jo, handler);
							}
							else
							{
								target.Point = null;
							}
						}
						else
						{
							handler.SkipUnknownProperty("SjsCtConnectionSite", text, jo);
						}
						break;
					case JsonToken.EndObject:
						return;
					default:
						throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			}
			while (jo.Read());
		}

		/// <summary>
		/// Reads a wrapper object whose single known property is "ahXY". It uses the same shape as
		/// the list reader's XY branch.
		/// </summary>
		private static ShadowHolder2 ReadAhXyHolder(JsonReader jo, UnknownValueHandler handler)
		{
			bool atStart = jo.TokenType == JsonToken.None;
			if (atStart)
			{
				jo.Read();
			}
			bool notObject = jo.TokenType != JsonToken.StartObject;
			ShadowHolder2 result;
			if (notObject)
			{
				handler.SkipUnknownValue("SjsJsonAnonymousType677", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, jo);
				result = null;
			}
			else
			{
				ShadowHolder2 instance = new ShadowHolder2();
				int depth = jo.Depth;
				bool truncated = !jo.Read();
				if (truncated)
				{
					throw handler.CreateException("Error reading from JsonReader. File was truncated.");
				}
				DrawingJsonReader.PopulateAhXyHolder(jo, instance, handler);
				bool depthChanged = jo.Depth != depth;
				if (depthChanged)
				{
					throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
				}
				result = instance;
			}
			return result;
		}

		private static void PopulateAhXyHolder(JsonReader jo, ShadowHolder2 target, UnknownValueHandler handler)
		{
			do
			{
				switch (jo.TokenType)
				{
					case JsonToken.PropertyName:
						string text = (string)jo.Value;
						bool isAhXy = text == "ahXY";
						if (isAhXy)
						{
							if (!jo.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (jo.TokenType != JsonToken.Null)
							{
								target.Shadow = DrawingJsonReader.ReadXyAdjustHandle(jo, handler);
							}
							else
							{
								target.Shadow = null;
							}
						}
						else
						{
							handler.SkipUnknownProperty("SjsJsonAnonymousType677", text, jo);
						}
						break;
					case JsonToken.EndObject:
						return;
					default:
						throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			}
			while (jo.Read());
		}

		/// <summary>
		/// Reads a wrapper object whose single known property is "ahPolar".
		/// </summary>
		private static GlowHolder ReadAhPolarHolder(JsonReader jo, UnknownValueHandler handler)
		{
			bool atStart = jo.TokenType == JsonToken.None;
			if (atStart)
			{
				jo.Read();
			}
			bool notObject = jo.TokenType != JsonToken.StartObject;
			GlowHolder result;
			if (notObject)
			{
				handler.SkipUnknownValue("SjsJsonAnonymousType679", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, jo);
				result = null;
			}
			else
			{
				GlowHolder instance = new GlowHolder();
				int depth = jo.Depth;
				bool truncated = !jo.Read();
				if (truncated)
				{
					throw handler.CreateException("Error reading from JsonReader. File was truncated.");
				}
				DrawingJsonReader.PopulateAhPolarHolder(jo, instance, handler);
				bool depthChanged = jo.Depth != depth;
				if (depthChanged)
				{
					throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
				}
				result = instance;
			}
			return result;
		}

		private static void PopulateAhPolarHolder(JsonReader jo, GlowHolder target, UnknownValueHandler handler)
		{
			do
			{
				switch (jo.TokenType)
				{
					case JsonToken.PropertyName:
						string text = (string)jo.Value;
						bool isAhPolar = text == "ahPolar";
						if (isAhPolar)
						{
							if (!jo.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (jo.TokenType != JsonToken.Null)
							{
								target.Glow = DrawingJsonReader.ReadPolarAdjustHandle(jo, handler);
							}
							else
							{
								target.Glow = null;
							}
						}
						else
						{
							handler.SkipUnknownProperty("SjsJsonAnonymousType679", text, jo);
						}
						break;
					case JsonToken.EndObject:
						return;
					default:
						throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			}
			while (jo.Read());
		}

		private static EffectWrapper ReadAdjustHandleList(JsonReader jo, UnknownValueHandler handler)
		{
			bool atStart = jo.TokenType == JsonToken.None;
			if (atStart)
			{
				jo.Read();
			}
			bool notObject = jo.TokenType != JsonToken.StartObject;
			EffectWrapper result;
			if (notObject)
			{
				handler.SkipUnknownValue("SjsCtAdjustHandleList", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, jo);
				result = null;
			}
			else
			{
				EffectWrapper instance = new EffectWrapper();
				int depth = jo.Depth;
				bool truncated = !jo.Read();
				if (truncated)
				{
					throw handler.CreateException("Error reading from JsonReader. File was truncated.");
				}
				DrawingJsonReader.PopulateAdjustHandleList(jo, instance, handler);
				bool depthChanged = jo.Depth != depth;
				if (depthChanged)
				{
					throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
				}
				result = instance;
			}
			return result;
		}

		/// <summary>
		/// Both handle kinds write to a single field each. If several "ahXY" entries appear in one
		/// object, only the last one is kept.
		/// </summary>
		private static void PopulateAdjustHandleList(JsonReader jo, EffectWrapper target, UnknownValueHandler handler)
		{
			do
			{
				switch (jo.TokenType)
				{
					case JsonToken.PropertyName:
						string text = (string)jo.Value;
						if (text == "ahXY")
						{
							if (!jo.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (jo.TokenType != JsonToken.Null)
							{
								target.Shadow = DrawingJsonReader.ReadXyAdjustHandle(jo, handler);
							}
							else
							{
								target.Shadow = null;
							}
						}
						else if (text == "ahPolar")
						{
							if (!jo.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (jo.TokenType != JsonToken.Null)
							{
								target.Glow = DrawingJsonReader.ReadPolarAdjustHandle(jo, handler);
							}
							else
							{
								target.Glow = null;
							}
						}
						else
						{
							handler.SkipUnknownProperty("SjsCtAdjustHandleList", text, jo);
						}
						break;
					case JsonToken.EndObject:
						return;
					default:
						throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			}
			while (jo.Read());
		}

		/// <summary>
		/// Reads a polar handle. It holds two guide references as strings, four integer limits and
		/// a position.
		/// </summary>
		private static GlowData ReadPolarAdjustHandle(JsonReader jo, UnknownValueHandler handler)
		{
			bool atStart = jo.TokenType == JsonToken.None;
			if (atStart)
			{
				jo.Read();
			}
			bool notObject = jo.TokenType != JsonToken.StartObject;
			GlowData result;
			if (notObject)
			{
				handler.SkipUnknownValue("SjsCtPolarAdjustHandle", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, jo);
				result = null;
			}
			else
			{
				GlowData instance = new GlowData();
				int depth = jo.Depth;
				bool truncated = !jo.Read();
				if (truncated)
				{
					throw handler.CreateException("Error reading from JsonReader. File was truncated.");
				}
				DrawingJsonReader.PopulatePolarAdjustHandle(jo, instance, handler);
				bool depthChanged = jo.Depth != depth;
				if (depthChanged)
				{
					throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
				}
				result = instance;
			}
			return result;
		}

		private static void PopulatePolarAdjustHandle(JsonReader jo, GlowData target, UnknownValueHandler handler)
		{
			do
			{
				switch (jo.TokenType)
				{
					case JsonToken.PropertyName:
						string text = (string)jo.Value;
						if (text == "gdRefR")
						{
							if (!jo.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							// String properties check for null first and then for a container. An
							// object or array cannot be turned into a string, so it is skipped
							// through the handler and the field is left unchanged.
							if (jo.TokenType == JsonToken.Null)
							{
								target.Name = null;
							}
							else if (jo.TokenType == JsonToken.StartObject || jo.TokenType == JsonToken.StartArray)
							{
								handler.SkipUnknownValue("SjsCtPolarAdjustHandle", text, jo);
							}
							else
							{
								// Scalar tokens of any kind, such as numbers or booleans, are
								// turned into text with the invariant Convert.ToString and then
								// passed through the XML entity converter before they are stored.
								target.Name = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(jo.Value));
							}
						}
						else if (text == "minR")
						{
							if (!jo.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (jo.TokenType != JsonToken.Null)
							{
								target.Color = DrawingJsonReader.ReadIntegerValue(jo, handler);
							}
							else
							{
								target.Color = null;
							}
						}
						else if (text == "maxR")
						{
							if (!jo.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (jo.TokenType != JsonToken.Null)
							{
								target.Size = DrawingJsonReader.ReadIntegerValue(jo, handler);
							}
							else
							{
								target.Size = null;
							}
						}
						else if (text == "gdRefAng")
						{
							if (!jo.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (jo.TokenType == JsonToken.Null)
							{
								target.Style = null;
							}
							else if (jo.TokenType == JsonToken.StartObject || jo.TokenType == JsonToken.StartArray)
							{
								handler.SkipUnknownValue("SjsCtPolarAdjustHandle", text, jo);
							}
							else
							{
								target.Style = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(jo.Value));
							}
						}
						else if (text == "minAng")
						{
							if (!jo.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (jo.TokenType != JsonToken.Null)
							{
								target.Fill = DrawingJsonReader.ReadIntegerValue(jo, handler);
							}
							else
							{
								target.Fill = null;
							}
						}
						else if (text == "maxAng")
						{
							if (!jo.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (jo.TokenType != JsonToken.Null)
							{
								target.Opacity = DrawingJsonReader.ReadIntegerValue(jo, handler);
							}
							else
							{
								target.Opacity = null;
							}
						}
						else if (text == "pos")
						{
							if (!jo.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (jo.TokenType != JsonToken.Null)
							{
								target.Anchor = DrawingJsonReader.ReadAdjustPoint2d(jo, handler);
							}
							else
							{
								target.Anchor = null;
							}
						}
						else
						{
							handler.SkipUnknownProperty("SjsCtPolarAdjustHandle", text, jo);
						}
						break;
					case JsonToken.EndObject:
						return;
					default:
						throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			}
			while (jo.Read());
		}

		/// <summary>
		/// Reads an XY handle. This is the same layout as the polar handle, with X and Y in place
		/// of radius and angle, and it fills the same kinds of fields.
		/// </summary>
		private static ShadowData ReadXyAdjustHandle(JsonReader jo, UnknownValueHandler handler)
		{
			bool atStart = jo.TokenType == JsonToken.None;
			if (atStart)
			{
				jo.Read();
			}
			bool notObject = jo.TokenType != JsonToken.StartObject;
			ShadowData result;
			if (notObject)
			{
				handler.SkipUnknownValue("SjsCtXyadjustHandle", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, jo);
				result = null;
			}
			else
			{
				ShadowData instance = new ShadowData();
				int depth = jo.Depth;
				bool truncated = !jo.Read();
				if (truncated)
				{
					throw handler.CreateException("Error reading from JsonReader. File was truncated.");
				}
				DrawingJsonReader.PopulateXyAdjustHandle(jo, instance, handler);
				bool depthChanged = jo.Depth != depth;
				if (depthChanged)
				{
					throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
				}
				result = instance;
			}
			return result;
		}

		private static void PopulateXyAdjustHandle(JsonReader jo, ShadowData target, UnknownValueHandler handler)
		{
			do
			{
				switch (jo.TokenType)
				{
					case JsonToken.PropertyName:
						string text = (string)jo.Value;
						if (text == "gdRefX")
						{
							if (!jo.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (jo.TokenType == JsonToken.Null)
							{
								target.Name = null;
							}
							else if (jo.TokenType == JsonToken.StartObject || jo.TokenType == JsonToken.StartArray)
							{
								handler.SkipUnknownValue("SjsCtXyadjustHandle", text, jo);
							}
							else
							{
								target.Name = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(jo.Value));
							}
						}
						else if (text == "minX")
						{
							if (!jo.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (jo.TokenType != JsonToken.Null)
							{
								target.Color = DrawingJsonReader.ReadIntegerValue(jo, handler);
							}
							else
							{
								target.Color = null;
							}
						}
						else if (text == "maxX")
						{
							if (!jo.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (jo.TokenType != JsonToken.Null)
							{
								target.Size = DrawingJsonReader.ReadIntegerValue(jo, handler);
							}
							else
							{
								target.Size = null;
							}
						}
						else if (text == "gdRefY")
						{
							if (!jo.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (jo.TokenType == JsonToken.Null)
							{
								target.Style = null;
							}
							else if (jo.TokenType == JsonToken.StartObject || jo.TokenType == JsonToken.StartArray)
							{
								handler.SkipUnknownValue("SjsCtXyadjustHandle", text, jo);
							}
							else
							{
								target.Style = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(jo.Value));
							}
						}
						else if (text == "minY")
						{
							if (!jo.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (jo.TokenType != JsonToken.Null)
							{
								target.Fill = DrawingJsonReader.ReadIntegerValue(jo, handler);
							}
							else
							{
								target.Fill = null;
							}
						}
						else if (text == "maxY")
						{
							if (!jo.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (jo.TokenType != JsonToken.Null)
							{
								target.Opacity = DrawingJsonReader.ReadIntegerValue(jo, handler);
							}
							else
							{
								target.Opacity = null;
							}
						}
						else if (text == "pos")
						{
							if (!jo.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (jo.TokenType != JsonToken.Null)
							{
								target.Anchor = DrawingJsonReader.ReadAdjustPoint2d(jo, handler);
							}
							else
							{
								target.Anchor = null;
							}
						}
						else
						{
							handler.SkipUnknownProperty("SjsCtXyadjustHandle", text, jo);
						}
						break;
					case JsonToken.EndObject:
						return;
					default:
						throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			}
			while (jo.Read());
		}

		/// <summary>
		/// Reads a wrapper whose single "blend" string is stored in Value.
		/// </summary>
		private static AltText ReadBlendHolder(JsonReader jo, UnknownValueHandler handler)
		{
			bool atStart = jo.TokenType == JsonToken.None;
			if (atStart)
			{
				jo.Read();
			}
			bool notObject = jo.TokenType != JsonToken.StartObject;
			AltText result;
			if (notObject)
			{
				handler.SkipUnknownValue("SjsJsonAnonymousType573", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, jo);
				result = null;
			}
			else
			{
				AltText instance = new AltText();
				int depth = jo.Depth;
				bool truncated = !jo.Read();
				if (truncated)
				{
					throw handler.CreateException("Error reading from JsonReader. File was truncated.");
				}
				DrawingJsonReader.PopulateBlendHolder(jo, instance, handler);
				bool depthChanged = jo.Depth != depth;
				if (depthChanged)
				{
					throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
				}
				result = instance;
			}
			return result;
		}

		private static void PopulateBlendHolder(JsonReader jo, AltText target, UnknownValueHandler handler)
		{
			do
			{
				switch (jo.TokenType)
				{
					case JsonToken.PropertyName:
						string text = (string)jo.Value;
						bool isBlend = text == "blend";
						if (isBlend)
						{
							if (!jo.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (jo.TokenType == JsonToken.Null)
							{
								target.Value = null;
							}
							else if (jo.TokenType == JsonToken.StartObject || jo.TokenType == JsonToken.StartArray)
							{
								handler.SkipUnknownValue("SjsJsonAnonymousType573", text, jo);
							}
							else
							{
								target.Value = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(jo.Value));
							}
						}
						else
						{
							handler.SkipUnknownProperty("SjsJsonAnonymousType573", text, jo);
						}
						break;
					case JsonToken.EndObject:
						return;
					default:
						throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			}
			while (jo.Read());
		}

		/// <summary>
		/// Reads an RGB colour. The "r", "g" and "b" properties are percentage values, not
		/// integers.
		/// </summary>
		private static ShapeAnchorSet ReadRgbColor(JsonReader jo, UnknownValueHandler handler)
		{
			bool atStart = jo.TokenType == JsonToken.None;
			if (atStart)
			{
				jo.Read();
			}
			bool notObject = jo.TokenType != JsonToken.StartObject;
			ShapeAnchorSet result;
			if (notObject)
			{
				handler.SkipUnknownValue("SjsJsonAnonymousType719", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, jo);
				result = null;
			}
			else
			{
				ShapeAnchorSet instance = new ShapeAnchorSet();
				int depth = jo.Depth;
				bool truncated = !jo.Read();
				if (truncated)
				{
					throw handler.CreateException("Error reading from JsonReader. File was truncated.");
				}
				DrawingJsonReader.PopulateRgbColor(jo, instance, handler);
				bool depthChanged = jo.Depth != depth;
				if (depthChanged)
				{
					throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
				}
				result = instance;
			}
			return result;
		}

		private static void PopulateRgbColor(JsonReader jo, ShapeAnchorSet target, UnknownValueHandler handler)
		{
			do
			{
				switch (jo.TokenType)
				{
					case JsonToken.PropertyName:
						string text = (string)jo.Value;
						if (text == "r")
						{
							if (!jo.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (jo.TokenType != JsonToken.Null)
							{
								target.TopLeft = DrawingJsonReader.ReadPercentageValue(jo, handler);
							}
							else
							{
								target.TopLeft = null;
							}
						}
						else if (text == "g")
						{
							if (!jo.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (jo.TokenType != JsonToken.Null)
							{
								target.BottomRight = DrawingJsonReader.ReadPercentageValue(jo, handler);
							}
							else
							{
								target.BottomRight = null;
							}
						}
						else if (text == "b")
						{
							if (!jo.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (jo.TokenType != JsonToken.Null)
							{
								target.Offset = DrawingJsonReader.ReadPercentageValue(jo, handler);
							}
							else
							{
								target.Offset = null;
							}
						}
						else
						{
							handler.SkipUnknownProperty("SjsJsonAnonymousType719", text, jo);
						}
						break;
					case JsonToken.EndObject:
						return;
					default:
						throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			}
			while (jo.Read());
		}

		/// <summary>
		/// Reads a wrapper whose single "val" string is stored in Name.
		/// </summary>
		private static ShapeName2 ReadValHolder(JsonReader jo, UnknownValueHandler handler)
		{
			bool atStart = jo.TokenType == JsonToken.None;
			if (atStart)
			{
				jo.Read();
			}
			bool notObject = jo.TokenType != JsonToken.StartObject;
			ShapeName2 result;
			if (notObject)
			{
				handler.SkipUnknownValue("SjsJsonAnonymousType723", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, jo);
				result = null;
			}
			else
			{
				ShapeName2 instance = new ShapeName2();
				int depth = jo.Depth;
				bool truncated = !jo.Read();
				if (truncated)
				{
					throw handler.CreateException("Error reading from JsonReader. File was truncated.");
				}
				DrawingJsonReader.PopulateValHolder(jo, instance, handler);
				bool depthChanged = jo.Depth != depth;
				if (depthChanged)
				{
					throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
				}
				result = instance;
			}
			return result;
		}

		private static void PopulateValHolder(JsonReader jo, ShapeName2 target, UnknownValueHandler handler)
		{
			do
			{
				switch (jo.TokenType)
				{
					case JsonToken.PropertyName:
						string text = (string)jo.Value;
						bool isVal = text == "val";
						if (isVal)
						{
							if (!jo.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (jo.TokenType == JsonToken.Null)
							{
								target.Name = null;
							}
							else if (jo.TokenType == JsonToken.StartObject || jo.TokenType == JsonToken.StartArray)
							{
								handler.SkipUnknownValue("SjsJsonAnonymousType723", text, jo);
							}
							else
							{
								target.Name = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(jo.Value));
							}
						}
						else
						{
							handler.SkipUnknownProperty("SjsJsonAnonymousType723", text, jo);
						}
						break;
					case JsonToken.EndObject:
						return;
					default:
						throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			}
			while (jo.Read());
		}

		/// <summary>
		/// Reads an HSL colour. "hue" is an integer, while "sat" and "lum" are percentage values.
		/// </summary>
		private static ShapeFormatting ReadHslColor2(JsonReader jo, UnknownValueHandler handler)
		{
			bool atStart = jo.TokenType == JsonToken.None;
			if (atStart)
			{
				jo.Read();
			}
			bool notObject = jo.TokenType != JsonToken.StartObject;
			ShapeFormatting result;
			if (notObject)
			{
				handler.SkipUnknownValue("SjsJsonAnonymousType730", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, jo);
				result = null;
			}
			else
			{
				ShapeFormatting instance = new ShapeFormatting();
				int depth = jo.Depth;
				bool truncated = !jo.Read();
				if (truncated)
				{
					throw handler.CreateException("Error reading from JsonReader. File was truncated.");
				}
				DrawingJsonReader.PopulateHslColor(jo, instance, handler);
				bool depthChanged = jo.Depth != depth;
				if (depthChanged)
				{
					throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
				}
				result = instance;
			}
			return result;
		}

		private static void PopulateHslColor(JsonReader jo, ShapeFormatting target, UnknownValueHandler handler)
		{
			do
			{
				switch (jo.TokenType)
				{
					case JsonToken.PropertyName:
						string text = (string)jo.Value;
						if (text == "hue")
						{
							if (!jo.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (jo.TokenType != JsonToken.Null)
							{
								target.Fill = DrawingJsonReader.ReadIntegerValue(jo, handler);
							}
							else
							{
								target.Fill = null;
							}
						}
						else if (text == "sat")
						{
							if (!jo.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (jo.TokenType != JsonToken.Null)
							{
								target.Outline = DrawingJsonReader.ReadPercentageValue(jo, handler);
							}
							else
							{
								target.Outline = null;
							}
						}
						else if (text == "lum")
						{
							if (!jo.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if (jo.TokenType != JsonToken.Null)
							{
								target.Geometry = DrawingJsonReader.ReadPercentageValue(jo, handler);
							}
							else
							{
								target.Geometry = null;
							}
						}
						else
						{
							handler.SkipUnknownProperty("SjsJsonAnonymousType730", text, jo);
						}
						break;
					case JsonToken.EndObject:
						return;
					default:
						throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			}
			while (jo.Read());
		}
	}
}
