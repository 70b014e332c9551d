/*
 * Turns JSON objects that describe group shapes and their parts into the library's drawing
 * objects, with one Read/Populate pair for each kind of object. Each Read method primes a fresh
 * reader and skips any value that is not an object, returning null for it. Otherwise it records
 * the depth of the opening brace, steps inside, calls its Populate method and checks that Populate
 * stopped on the matching closing brace. Populate walks property names and reads each value in one
 * of two ways: as a string passed through the XmlEntityEscaper converter, or by calling the Read
 * method for the nested kind, so a group item descends into non-visual props, locking, properties
 * and transforms. Unknown properties and misplaced values go to the UnknownValueHandler with a
 * type tag string, and a truncated stream or a stray token raises the handler's exception.
 */
namespace GrapeCity.Documents.Excel.AutoIo
{
	using System;
	using Newtonsoft.Json;
	using GrapeCity.Documents.Excel.AutoIo.Drawing;

	internal static partial class DrawingJsonReader2
	{
		/// <summary>
		/// Fills a ShapeStyleSet that the caller supplies, from an object whose opening brace the
		/// caller has already consumed. The reader must sit on the first property name, or on the
		/// EndObject of an empty object, because any other token throws at once. Unlike the Read
		/// methods below, it creates nothing and does no depth check. The caller therefore owns
		/// both the target and the check that the reader ends on the matching EndObject, which is
		/// where this method leaves it.
		/// </summary>
		internal static void ReadShapeProperties(JsonReader reader, ShapeStyleSet target, UnknownValueHandler handler)
		{
			// The do-while tests the current token before any Read, because the caller has already
			// advanced onto it. Each pass ends with Read moving past what was just handled; after
			// a nested object reader, that is the nested object's EndObject.
			do
			{
				switch (reader.TokenType)
				{
					case JsonToken.PropertyName:
						{
							// The cast holds because this branch is reached only on a PropertyName
							// token, whose Value is the name string.
							var propertyName = (string)reader.Value;
							switch (propertyName)
							{
								// Every case first reads forward to the value token; if there is
								// none, the stream ended right after a name and this is reported
								// as truncation. An explicit JSON null clears the field. Every
								// case assigns rather than merges, so when a property repeats, the
								// last occurrence wins, including a null.
								case "xfrm": { if (!reader.Read()) { throw handler.CreateException("Error reading from JsonReader. File was truncated."); } if (reader.TokenType == JsonToken.Null) { target.Fill = null; } else { target.Fill = ReadTransform2d(reader, handler); } break; }
								case "prstGeom": { if (!reader.Read()) { throw handler.CreateException("Error reading from JsonReader. File was truncated."); } if (reader.TokenType == JsonToken.Null) { target.Font = null; } else { target.Font = DrawingJsonReader.ReadPresetGeometry2d(reader, handler); } break; }
								case "ln": { if (!reader.Read()) { throw handler.CreateException("Error reading from JsonReader. File was truncated."); } if (reader.TokenType == JsonToken.Null) { target.Border = null; } else { target.Border = ReadLineProperties(reader, handler); } break; }
								case "extLst": { if (!reader.Read()) { throw handler.CreateException("Error reading from JsonReader. File was truncated."); } if (reader.TokenType == JsonToken.Null) { target.Gradient = null; } else { target.Gradient = ReadOfficeArtExtensionList(reader, handler); } break; }
								case "noFill": { if (!reader.Read()) { throw handler.CreateException("Error reading from JsonReader. File was truncated."); } if (reader.TokenType == JsonToken.Null) { target.LineStyle = null; } else { target.LineStyle = DrawingJsonReader.ReadNoFillProperties(reader, handler); } break; }
								case "solidFill": { if (!reader.Read()) { throw handler.CreateException("Error reading from JsonReader. File was truncated."); } if (reader.TokenType == JsonToken.Null) { target.LineDash = null; } else { target.LineDash = DrawingJsonReader.ReadColorChoice(reader, handler); } break; }
								case "gradFill": { if (!reader.Read()) { throw handler.CreateException("Error reading from JsonReader. File was truncated."); } if (reader.TokenType == JsonToken.Null) { target.TextSpacing = null; } else { target.TextSpacing = DrawingJsonReader.ReadGradientFillProperties(reader, handler); } break; }
								// Nested readers such as ReadBlipFill return null for a non-object
								// value after handing it to the handler, so a field can end up
								// null either from an explicit null or from a value that was
								// skipped.
								case "blipFill": { if (!reader.Read()) { throw handler.CreateException("Error reading from JsonReader. File was truncated."); } if (reader.TokenType == JsonToken.Null) { target.TextBody = null; } else { target.TextBody = ReadBlipFill(reader, handler); } break; }
								case "pattFill": { if (!reader.Read()) { throw handler.CreateException("Error reading from JsonReader. File was truncated."); } if (reader.TokenType == JsonToken.Null) { target.TextBorder = null; } else { target.TextBorder = ReadPatternFill(reader, handler); } break; }
								case "grpFill": { if (!reader.Read()) { throw handler.CreateException("Error reading from JsonReader. File was truncated."); } if (reader.TokenType == JsonToken.Null) { target.TextShadow = null; } else { target.TextShadow = ReadGroupFill(reader, handler); } break; }
								// Scalar properties keep their text form. An object or array here
								// goes to the handler instead of being converted. Any other token
								// goes through Convert.ToString and then the XmlEntityEscaper
								// converter, so a JSON true arrives at the converter as the string
								// "True".
								case "bwMode": { if (!reader.Read()) { throw handler.CreateException("Error reading from JsonReader. File was truncated."); } if (reader.TokenType == JsonToken.Null) { target.Name = null; } else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray) { handler.SkipUnknownValue("SjsCtShapeProperties", propertyName, reader); } else { target.Name = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value)); } break; }
								case "scene3d": { if (!reader.Read()) { throw handler.CreateException("Error reading from JsonReader. File was truncated."); } if (reader.TokenType == JsonToken.Null) { target.CellFormat = null; } else { target.CellFormat = ReadScene3D(reader, handler); } break; }
								case "sp3d": { if (!reader.Read()) { throw handler.CreateException("Error reading from JsonReader. File was truncated."); } if (reader.TokenType == JsonToken.Null) { target.CellBorder = null; } else { target.CellBorder = ReadShape3D(reader, handler); } break; }
								case "effectLst": { if (!reader.Read()) { throw handler.CreateException("Error reading from JsonReader. File was truncated."); } if (reader.TokenType == JsonToken.Null) { target.Alignment = null; } else { target.Alignment = ReadEffectList(reader, handler); } break; }
								case "effectDag": { if (!reader.Read()) { throw handler.CreateException("Error reading from JsonReader. File was truncated."); } if (reader.TokenType == JsonToken.Null) { target.Lock = null; } else { target.Lock = ReadEffectContainer4(reader, handler); } break; }
								case "custGeom": { if (!reader.Read()) { throw handler.CreateException("Error reading from JsonReader. File was truncated."); } if (reader.TokenType == JsonToken.Null) { target.Hyperlink = null; } else { target.Hyperlink = ReadCustomGeometry2d(reader, handler); } break; }
								// A name with no case here is handed to the handler with this
								// type's tag rather than causing an error, and the handler decides
								// how its value is consumed.
								default: { handler.SkipUnknownProperty("SjsCtShapeProperties", propertyName, reader); } break;
							}
							break;
						}

					// Returning on EndObject without reading past it leaves the reader on the
					// closing brace, which is the position the caller depends on.
					case JsonToken.EndObject:
						{
							return;
						}

					default:
						{
							// Only property names and the closing brace are legal at this level.
							// Any other token, such as a bare value or an array start, means the
							// reader is not where this loop expects it, so reading stops with an
							// exception.
							throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
						}
			}
			} while (reader.Read());
		}

		/// <summary>
		/// Builds a ChartSeries from one group-item object, or returns null when the value is not
		/// an object.
		/// </summary>
		private static ChartSeries ReadGroupShapeItem(JsonReader reader, UnknownValueHandler handler)
		{
			// A reader that has read nothing yet reports None, and one Read primes it, so this
			// method works both on a fresh reader and in the middle of a stream. If the input is
			// empty, the token stays None and the object check below sends it to the handler.
			if (reader.TokenType == JsonToken.None)
			{
				reader.Read();
			}

			// Any value that is not an object (a string, number, array, or a primed but empty
			// reader) is skipped through the handler. The start-object marker takes the place of a
			// property name, and the caller gets null.
			if (reader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsGroupShapeItem", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}

			var result = new ChartSeries();
			// Depth is taken on the StartObject token. Json.NET gives the matching EndObject the
			// same depth, so the check after Populate confirms that the object was closed at its
			// own level.
			int depth = reader.Depth;
			// Stepping past the opening brace puts the reader on the first property, or on
			// EndObject for {}, which is the position Populate expects. An empty {} therefore
			// yields a ChartSeries whose fields all stay at their defaults.
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}

			PopulateGroupShapeItem(reader, result, handler);
			// If Populate stopped anywhere other than the matching closing brace, the depth
			// differs and the caller would resume reading at the wrong place. An exception is
			// raised instead of returning a partly read result.
			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}

			return result;
		}

		/// <summary>
		/// Fills a ChartSeries from the properties of one group item. Nine names are recognised,
		/// and each is stored in its own field of target. Only n_ is read as a scalar; the rest
		/// call the matching nested Read method.
		/// </summary>
		private static void PopulateGroupShapeItem(JsonReader reader, ChartSeries target, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
					case JsonToken.PropertyName:
						{
							var propertyName = (string)reader.Value;
							switch (propertyName)
							{
								// The non-visual part goes through ReadGroupShapeNonVisual, which
								// in turn reaches ReadNonVisualGroupDrawingProps and
								// ReadGroupLocking, so locking flags are three objects deep below
								// a group item.
								case "nvGrpSpPr": { if (!reader.Read()) { throw handler.CreateException("Error reading from JsonReader. File was truncated."); } if (reader.TokenType == JsonToken.Null) { target.Format = null; } else { target.Format = ReadGroupShapeNonVisual(reader, handler); } break; }
								// grpSpPr is read by ReadGroupShapeProperties, whose property set
								// overlaps with ReadShapeProperties but uses the group transform
								// reader for xfrm.
								case "grpSpPr": { if (!reader.Read()) { throw handler.CreateException("Error reading from JsonReader. File was truncated."); } if (reader.TokenType == JsonToken.Null) { target.Text = null; } else { target.Text = ReadGroupShapeProperties(reader, handler); } break; }
								case "sp": { if (!reader.Read()) { throw handler.CreateException("Error reading from JsonReader. File was truncated."); } if (reader.TokenType == JsonToken.Null) { target.Layout2 = null; } else { target.Layout2 = ReadShape(reader, handler); } break; }
								// n_ is the only scalar here. A numeric or boolean value is still
								// accepted and stored as its string form; only containers are
								// rejected.
								case "n_": { if (!reader.Read()) { throw handler.CreateException("Error reading from JsonReader. File was truncated."); } if (reader.TokenType == JsonToken.Null) { target.Name = null; } else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray) { handler.SkipUnknownValue("SjsGroupShapeItem", propertyName, reader); } else { target.Name = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value)); } break; }
								// c_ is read by ReadGroupShapeChoices, the same reader
								// PopulateGroupShape uses for its own c_, so both kinds fill a
								// Shapes field from identical input.
								case "c_": { if (!reader.Read()) { throw handler.CreateException("Error reading from JsonReader. File was truncated."); } if (reader.TokenType == JsonToken.Null) { target.Shapes = null; } else { target.Shapes = ReadGroupShapeChoices(reader, handler); } break; }
								case "lossless": { if (!reader.Read()) { throw handler.CreateException("Error reading from JsonReader. File was truncated."); } if (reader.TokenType == JsonToken.Null) { target.Layout = null; } else { target.Layout = ReadLosslessDrawingElement(reader, handler); } break; }
								case "graphicFrame": { if (!reader.Read()) { throw handler.CreateException("Error reading from JsonReader. File was truncated."); } if (reader.TokenType == JsonToken.Null) { target.Content = null; } else { target.Content = ReadGraphicFrame(reader, handler); } break; }
								case "cxnSp": { if (!reader.Read()) { throw handler.CreateException("Error reading from JsonReader. File was truncated."); } if (reader.TokenType == JsonToken.Null) { target.Drawing = null; } else { target.Drawing = ReadConnector(reader, handler); } break; }
								case "pic": { if (!reader.Read()) { throw handler.CreateException("Error reading from JsonReader. File was truncated."); } if (reader.TokenType == JsonToken.Null) { target.Target = null; } else { target.Target = ReadPictureShape(reader, handler); } break; }
								// Unknown names are reported under the SjsGroupShapeItem tag,
								// which differs from the SjsCtGroupShape tag used by
								// PopulateGroupShape even for the same name.
								default: { handler.SkipUnknownProperty("SjsGroupShapeItem", propertyName, reader); } break;
							}
							break;
						}

					case JsonToken.EndObject:
						{
							return;
						}

					default:
						{
							throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
						}
			}
			} while (reader.Read());
		}

		/// <summary>
		/// Reads a group object into a SeriesInfo using the same prime, skip and depth-check steps
		/// as ReadGroupShapeItem. Every handler call from it and from its Populate method uses the
		/// SjsCtGroupShape tag.
		/// </summary>
		private static SeriesInfo ReadGroupShape(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.None)
			{
				reader.Read();
			}

			if (reader.TokenType != JsonToken.StartObject)
			{
				// A non-object group value is reported here under the same tag that
				// PopulateGroupShape uses for unknown properties, so the handler cannot tell the
				// two cases apart by tag alone, only by the marker.
				handler.SkipUnknownValue("SjsCtGroupShape", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}

			var result = new SeriesInfo();
			int depth = reader.Depth;
			// After this Read the reader is inside the object. A stream that ends right after the
			// opening brace throws, rather than producing an empty SeriesInfo.
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}

			PopulateGroupShape(reader, result, handler);
			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}

			return result;
		}

		/// <summary>
		/// Recognises only three properties: n_, c_ and lossless. Every other name, including ones
		/// a group item accepts such as grpSpPr or nvGrpSpPr, goes to the handler as unknown under
		/// this type's tag.
		/// </summary>
		private static void PopulateGroupShape(JsonReader reader, SeriesInfo target, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
					case JsonToken.PropertyName:
						{
							var propertyName = (string)reader.Value;
							switch (propertyName)
							{
								// As in the other scalar cases, null clears Name, a container goes
								// to the handler, and anything else is stored as its string form
								// after the converter.
								case "n_": { if (!reader.Read()) { throw handler.CreateException("Error reading from JsonReader. File was truncated."); } if (reader.TokenType == JsonToken.Null) { target.Name = null; } else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray) { handler.SkipUnknownValue("SjsCtGroupShape", propertyName, reader); } else { target.Name = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value)); } break; }
								case "c_": { if (!reader.Read()) { throw handler.CreateException("Error reading from JsonReader. File was truncated."); } if (reader.TokenType == JsonToken.Null) { target.Shapes = null; } else { target.Shapes = ReadGroupShapeChoices(reader, handler); } break; }
								// lossless is read by ReadLosslessDrawingElement into Layout, the
								// same reader and field name that PopulateGroupShapeItem uses.
								case "lossless": { if (!reader.Read()) { throw handler.CreateException("Error reading from JsonReader. File was truncated."); } if (reader.TokenType == JsonToken.Null) { target.Layout = null; } else { target.Layout = ReadLosslessDrawingElement(reader, handler); } break; }
								default: { handler.SkipUnknownProperty("SjsCtGroupShape", propertyName, reader); } break;
							}
							break;
						}

					case JsonToken.EndObject:
						{
							return;
						}

					default:
						{
							throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
						}
			}
			} while (reader.Read());
		}

		/// <summary>
		/// Reads the nvGrpSpPr object of a group item into a ShapeFormat2, and returns null with a
		/// handler call when the value is not an object.
		/// </summary>
		private static ShapeFormat2 ReadGroupShapeNonVisual(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.None)
			{
				reader.Read();
			}

			if (reader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsCtGroupShapeNonVisual", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}

			var result = new ShapeFormat2();
			int depth = reader.Depth;
			// A StartObject that is the last token in the stream is reported as truncation here,
			// before Populate is ever called.
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}

			PopulateGroupShapeNonVisual(reader, result, handler);
			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}

			return result;
		}

		/// <summary>
		/// Has two children: cNvPr is read through ReadNonVisualDrawingProps into Style, and
		/// cNvGrpSpPr through ReadNonVisualGroupDrawingProps into Line. Both are nested objects, so
		/// this method has no scalar path.
		/// </summary>
		private static void PopulateGroupShapeNonVisual(JsonReader reader, ShapeFormat2 target, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
					case JsonToken.PropertyName:
						{
							var propertyName = (string)reader.Value;
							switch (propertyName)
							{
								case "cNvPr": { if (!reader.Read()) { throw handler.CreateException("Error reading from JsonReader. File was truncated."); } if (reader.TokenType == JsonToken.Null) { target.Style = null; } else { target.Style = ReadNonVisualDrawingProps(reader, handler); } break; }
								case "cNvGrpSpPr": { if (!reader.Read()) { throw handler.CreateException("Error reading from JsonReader. File was truncated."); } if (reader.TokenType == JsonToken.Null) { target.Line = null; } else { target.Line = ReadNonVisualGroupDrawingProps(reader, handler); } break; }
								// Any third property, even a scalar, is given to the handler under
								// the non-visual tag rather than stored.
								default: { handler.SkipUnknownProperty("SjsCtGroupShapeNonVisual", propertyName, reader); } break;
							}
							break;
						}

					case JsonToken.EndObject:
						{
							return;
						}

					default:
						{
							throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
						}
			}
			} while (reader.Read());
		}

		/// <summary>
		/// Reads the cNvGrpSpPr object into a ShapeLine; it is the step between the non-visual part
		/// and the locking flags.
		/// </summary>
		private static ShapeLine ReadNonVisualGroupDrawingProps(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.None)
			{
				reader.Read();
			}

			if (reader.TokenType != JsonToken.StartObject)
			{
				// This tag names the props type, and it is also the tag that
				// PopulateNonVisualGroupDrawingProps passes for unknown properties.
				handler.SkipUnknownValue("SjsCtNonVisualGroupDrawingShapeProps", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}

			var result = new ShapeLine();
			int depth = reader.Depth;
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}

			PopulateNonVisualGroupDrawingProps(reader, result, handler);
			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}

			return result;
		}

		/// <summary>
		/// Holds the grpSpLocks object, which goes to Properties, and an extension list, which goes
		/// to Fill. Like its parent, it reads only nested objects.
		/// </summary>
		private static void PopulateNonVisualGroupDrawingProps(JsonReader reader, ShapeLine target, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
					case JsonToken.PropertyName:
						{
							var propertyName = (string)reader.Value;
							switch (propertyName)
							{
								case "grpSpLocks": { if (!reader.Read()) { throw handler.CreateException("Error reading from JsonReader. File was truncated."); } if (reader.TokenType == JsonToken.Null) { target.Properties = null; } else { target.Properties = ReadGroupLocking(reader, handler); } break; }
								case "extLst": { if (!reader.Read()) { throw handler.CreateException("Error reading from JsonReader. File was truncated."); } if (reader.TokenType == JsonToken.Null) { target.Fill = null; } else { target.Fill = ReadOfficeArtExtensionList(reader, handler); } break; }
								default: { handler.SkipUnknownProperty("SjsCtNonVisualGroupDrawingShapeProps", propertyName, reader); } break;
							}
							break;
						}

					case JsonToken.EndObject:
						{
							return;
						}

					default:
						{
							throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
						}
			}
			} while (reader.Read());
		}

		/// <summary>
		/// Creates the LineProperties that holds the grpSpLocks flags, with the usual null result
		/// for a value that is not an object.
		/// </summary>
		private static LineProperties ReadGroupLocking(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.None)
			{
				reader.Read();
			}

			if (reader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsCtGroupLocking", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}

			var result = new LineProperties();
			int depth = reader.Depth;
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}

			PopulateGroupLocking(reader, result, handler);
			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}

			return result;
		}

		/// <summary>
		/// Every flag except extLst is kept as a string and is never parsed as a boolean. A JSON
		/// true becomes "True" and a JSON string "1" stays "1"; each is passed through the
		/// converter. No validation of flag values happens in this method.
		/// </summary>
		private static void PopulateGroupLocking(JsonReader reader, LineProperties target, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
					case JsonToken.PropertyName:
						{
							var propertyName = (string)reader.Value;
							switch (propertyName)
							{
								// Seven flag cases share this shape: null clears the field, an
								// object or array is handed to the handler under the locking tag,
								// and any other token is stored as its converted string.
								case "noGrp": { if (!reader.Read()) { throw handler.CreateException("Error reading from JsonReader. File was truncated."); } if (reader.TokenType == JsonToken.Null) { target.FontName = null; } else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray) { handler.SkipUnknownValue("SjsCtGroupLocking", propertyName, reader); } else { target.FontName = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value)); } break; }
								case "noUngrp": { if (!reader.Read()) { throw handler.CreateException("Error reading from JsonReader. File was truncated."); } if (reader.TokenType == JsonToken.Null) { target.FontStyle = null; } else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray) { handler.SkipUnknownValue("SjsCtGroupLocking", propertyName, reader); } else { target.FontStyle = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value)); } break; }
								case "noSelect": { if (!reader.Read()) { throw handler.CreateException("Error reading from JsonReader. File was truncated."); } if (reader.TokenType == JsonToken.Null) { target.FontColor = null; } else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray) { handler.SkipUnknownValue("SjsCtGroupLocking", propertyName, reader); } else { target.FontColor = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value)); } break; }
								case "noRot": { if (!reader.Read()) { throw handler.CreateException("Error reading from JsonReader. File was truncated."); } if (reader.TokenType == JsonToken.Null) { target.FontSize = null; } else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray) { handler.SkipUnknownValue("SjsCtGroupLocking", propertyName, reader); } else { target.FontSize = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value)); } break; }
								case "noChangeAspect": { if (!reader.Read()) { throw handler.CreateException("Error reading from JsonReader. File was truncated."); } if (reader.TokenType == JsonToken.Null) { target.Spacing = null; } else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray) { handler.SkipUnknownValue("SjsCtGroupLocking", propertyName, reader); } else { target.Spacing = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value)); } break; }
								case "noMove": { if (!reader.Read()) { throw handler.CreateException("Error reading from JsonReader. File was truncated."); } if (reader.TokenType == JsonToken.Null) { target.Kerning = null; } else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray) { handler.SkipUnknownValue("SjsCtGroupLocking", propertyName, reader); } else { target.Kerning = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value)); } break; }
								// noResize is the last scalar flag. After it, only extLst reads a
								// nested object.
								case "noResize": { if (!reader.Read()) { throw handler.CreateException("Error reading from JsonReader. File was truncated."); } if (reader.TokenType == JsonToken.Null) { target.Language = null; } else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray) { handler.SkipUnknownValue("SjsCtGroupLocking", propertyName, reader); } else { target.Language = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value)); } break; }
								// The extension list is read by ReadOfficeArtExtensionList, the
								// same reader used for extLst at every level in this file, each
								// time into a different field name.
								case "extLst": { if (!reader.Read()) { throw handler.CreateException("Error reading from JsonReader. File was truncated."); } if (reader.TokenType == JsonToken.Null) { target.Shadow = null; } else { target.Shadow = ReadOfficeArtExtensionList(reader, handler); } break; }
								default: { handler.SkipUnknownProperty("SjsCtGroupLocking", propertyName, reader); } break;
							}
							break;
						}

					case JsonToken.EndObject:
						{
							return;
						}

					default:
						{
							throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
						}
			}
			} while (reader.Read());
		}

		/// <summary>
		/// Reads the grpSpPr object of a group item into a TextFormat3, and is reached only from
		/// PopulateGroupShapeItem within the code here.
		/// </summary>
		private static TextFormat3 ReadGroupShapeProperties(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.None)
			{
				reader.Read();
			}

			if (reader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsCtGroupShapeProperties", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}

			var result = new TextFormat3();
			int depth = reader.Depth;
			// The depth is recorded before this Read, so it belongs to the StartObject token and
			// not to the first property.
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}

			PopulateGroupShapeProperties(reader, result, handler);
			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}

			return result;
		}

		/// <summary>
		/// Accepts a transform, an extension list and six fill kinds. It reuses the same fill
		/// readers as ReadShapeProperties and stores them in fields of the same names, but reads
		/// xfrm through ReadGroupTransform2d instead of ReadTransform2d. Several fill properties
		/// can appear together, and each lands in its own field.
		/// </summary>
		private static void PopulateGroupShapeProperties(JsonReader reader, TextFormat3 target, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
					case JsonToken.PropertyName:
						{
							var propertyName = (string)reader.Value;
							switch (propertyName)
							{
								// The group transform reader also accepts chOff and chExt, which
								// are stored in their own fields alongside off and ext.
								case "xfrm": { if (!reader.Read()) { throw handler.CreateException("Error reading from JsonReader. File was truncated."); } if (reader.TokenType == JsonToken.Null) { target.Style = null; } else { target.Style = ReadGroupTransform2d(reader, handler); } break; }
								case "extLst": { if (!reader.Read()) { throw handler.CreateException("Error reading from JsonReader. File was truncated."); } if (reader.TokenType == JsonToken.Null) { target.Gradient = null; } else { target.Gradient = ReadOfficeArtExtensionList(reader, handler); } break; }
								// noFill, solidFill and gradFill call readers on
								// DrawingJsonReader, while blipFill, pattFill and grpFill call
								// readers of this class, just as in ReadShapeProperties.
								case "noFill": { if (!reader.Read()) { throw handler.CreateException("Error reading from JsonReader. File was truncated."); } if (reader.TokenType == JsonToken.Null) { target.LineStyle = null; } else { target.LineStyle = DrawingJsonReader.ReadNoFillProperties(reader, handler); } break; }
								case "solidFill": { if (!reader.Read()) { throw handler.CreateException("Error reading from JsonReader. File was truncated."); } if (reader.TokenType == JsonToken.Null) { target.LineDash = null; } else { target.LineDash = DrawingJsonReader.ReadColorChoice(reader, handler); } break; }
								case "gradFill": { if (!reader.Read()) { throw handler.CreateException("Error reading from JsonReader. File was truncated."); } if (reader.TokenType == JsonToken.Null) { target.TextSpacing = null; } else { target.TextSpacing = DrawingJsonReader.ReadGradientFillProperties(reader, handler); } break; }
								case "blipFill": { if (!reader.Read()) { throw handler.CreateException("Error reading from JsonReader. File was truncated."); } if (reader.TokenType == JsonToken.Null) { target.TextBody = null; } else { target.TextBody = ReadBlipFill(reader, handler); } break; }
								case "pattFill": { if (!reader.Read()) { throw handler.CreateException("Error reading from JsonReader. File was truncated."); } if (reader.TokenType == JsonToken.Null) { target.TextBorder = null; } else { target.TextBorder = ReadPatternFill(reader, handler); } break; }
								case "grpFill": { if (!reader.Read()) { throw handler.CreateException("Error reading from JsonReader. File was truncated."); } if (reader.TokenType == JsonToken.Null) { target.TextShadow = null; } else { target.TextShadow = ReadGroupFill(reader, handler); } break; }
								default: { handler.SkipUnknownProperty("SjsCtGroupShapeProperties", propertyName, reader); } break;
							}
							break;
						}

					case JsonToken.EndObject:
						{
							return;
						}

					default:
						{
							throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
						}
			}
			} while (reader.Read());
		}

		/// <summary>
		/// Reads the xfrm object of group shape properties into a TextStyle2, with the usual prime,
		/// skip and depth check.
		/// </summary>
		private static TextStyle2 ReadGroupTransform2d(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.None)
			{
				reader.Read();
			}

			if (reader.TokenType != JsonToken.StartObject)
			{
				// A transform given as an array or scalar is skipped, and
				// PopulateGroupShapeProperties then stores null in Style, exactly as if the value
				// had been JSON null.
				handler.SkipUnknownValue("SjsCtGroupTransform2d", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}

			var result = new TextStyle2();
			int depth = reader.Depth;
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}

			PopulateGroupTransform2d(reader, result, handler);
			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}

			return result;
		}

		/// <summary>
		/// rot goes through ReadIntegerValue and the two flips are kept as strings. The off/ext and
		/// chOff/chExt pairs are read by the same point and positive-size readers, so each pair and
		/// its ch counterpart produce values of the same types.
		/// </summary>
		private static void PopulateGroupTransform2d(JsonReader reader, TextStyle2 target, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
					case JsonToken.PropertyName:
						{
							var propertyName = (string)reader.Value;
							switch (propertyName)
							{
								// ReadIntegerValue is called on the value token itself. Unlike the
								// flag cases, this case has no inline container check, so a
								// container value is passed straight to ReadIntegerValue.
								case "rot": { if (!reader.Read()) { throw handler.CreateException("Error reading from JsonReader. File was truncated."); } if (reader.TokenType == JsonToken.Null) { target.Coordinate = null; } else { target.Coordinate = ReadIntegerValue(reader, handler); } break; }
								// For {"flipH": false}, Read lands on a Boolean token,
								// Convert.ToString yields "False", and that string passes through
								// the converter into Text. {"flipH": {}} instead goes to the
								// handler and leaves Text unchanged.
								case "flipH": { if (!reader.Read()) { throw handler.CreateException("Error reading from JsonReader. File was truncated."); } if (reader.TokenType == JsonToken.Null) { target.Text = null; } else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray) { handler.SkipUnknownValue("SjsCtGroupTransform2d", propertyName, reader); } else { target.Text = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value)); } break; }
								case "flipV": { if (!reader.Read()) { throw handler.CreateException("Error reading from JsonReader. File was truncated."); } if (reader.TokenType == JsonToken.Null) { target.Label = null; } else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray) { handler.SkipUnknownValue("SjsCtGroupTransform2d", propertyName, reader); } else { target.Label = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value)); } break; }
								// off and chOff share ReadPoint2d, and ext and chExt share
								// ReadPositiveSize2d. Only the target field tells the two pairs
								// apart.
								case "off": { if (!reader.Read()) { throw handler.CreateException("Error reading from JsonReader. File was truncated."); } if (reader.TokenType == JsonToken.Null) { target.PrimaryColor = null; } else { target.PrimaryColor = DrawingJsonReader.ReadPoint2d(reader, handler); } break; }
								case "ext": { if (!reader.Read()) { throw handler.CreateException("Error reading from JsonReader. File was truncated."); } if (reader.TokenType == JsonToken.Null) { target.PrimaryScheme = null; } else { target.PrimaryScheme = DrawingJsonReader.ReadPositiveSize2d(reader, handler); } break; }
								case "chOff": { if (!reader.Read()) { throw handler.CreateException("Error reading from JsonReader. File was truncated."); } if (reader.TokenType == JsonToken.Null) { target.SecondaryColor = null; } else { target.SecondaryColor = DrawingJsonReader.ReadPoint2d(reader, handler); } break; }
								case "chExt": { if (!reader.Read()) { throw handler.CreateException("Error reading from JsonReader. File was truncated."); } if (reader.TokenType == JsonToken.Null) { target.SecondaryScheme = null; } else { target.SecondaryScheme = DrawingJsonReader.ReadPositiveSize2d(reader, handler); } break; }
								// Unknown transform properties are reported under the
								// SjsCtGroupTransform2d tag, the same tag used when the whole
								// transform value is not an object.
								default: { handler.SkipUnknownProperty("SjsCtGroupTransform2d", propertyName, reader); } break;
							}
							break;
						}

					case JsonToken.EndObject:
						{
							return;
						}

					default:
						{
							// Reaching here means a token other than a name or closing brace
							// appeared at property level. The message is the same in every
							// Populate method, so only the stack shows which object kind failed.
							throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
						}
			}
			} while (reader.Read());
		}
	}
}
