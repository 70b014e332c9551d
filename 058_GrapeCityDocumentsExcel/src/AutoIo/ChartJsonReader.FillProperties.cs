/*
 * Reads nested objects of a chart drawing description from a Newtonsoft JsonReader token stream
 * and builds the matching drawing model objects: fill choices, text run properties, a blip fill
 * with its blip, stretch and tile settings, two extension objects and a group fill object. Each
 * object type has a Read method and a Populate method. Read checks that the reader sits on
 * StartObject, creates the result, steps inside and calls Populate, then checks that the reader
 * ended back at the starting depth. Populate walks property names until EndObject, sending each
 * known key to a scalar conversion or to another reader in this class, DrawingJsonReader or
 * DrawingJsonReader2, and handing unknown keys and unexpected value shapes to the
 * UnknownValueHandler. The reader position is the only state these calls share, so each value
 * reader must leave the reader on the last token of its value; the loop's next Read then lands on
 * the following property.
 */
using Newtonsoft.Json;
using System;

namespace GrapeCity.Documents.Excel.AutoIo
{
	internal partial class ChartJsonReader
	{
		/// <summary>
		/// Returns null when the current value is not an object, after the handler has consumed it.
		/// Otherwise returns a new OptionValue whose Text comes from the "cellRange" key, with the
		/// reader left on the object's EndObject.
		/// </summary>
		private static GrapeCity.Documents.Excel.AutoIo.Drawing.OptionValue ReadCameraToolExtension(JsonReader reader, UnknownValueHandler handler)
		{
			// A reader that has not read anything yet reports None, so one Read moves it to the
			// first token. The result of that Read is ignored; on empty input the token stays None
			// and the non-object branch below handles it.
			if (reader.TokenType == JsonToken.None)
			{
				reader.Read();
			}
			// A non-object value, such as a string, number or array, is handed to the handler with
			// the StartObject marker as the expected shape. The caller then receives null, so a
			// value like "abc" under the parent's key ends up stored as null.
			if (reader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsCtExtCameraTool", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}
			// The result is created before any property is read, so an empty object {} still
			// yields a non-null OptionValue with Text unset.
			GrapeCity.Documents.Excel.AutoIo.Drawing.OptionValue result = new GrapeCity.Documents.Excel.AutoIo.Drawing.OptionValue();
			// Newtonsoft reports a StartObject and its matching EndObject at the same depth, for
			// example both at 2 while the properties between them are at 3. This value is kept for
			// comparison after Populate returns.
			int startDepth = reader.Depth;
			// Steps past StartObject so that Populate starts on the first property name, or
			// directly on EndObject for {}. A failed Read here means the input stops right after
			// the opening brace.
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			// Populate fills result in place and returns while the reader is on the EndObject it
			// consumed.
			PopulateCameraToolExtension(reader, result, handler);
			// If Populate stopped on any token other than this object's own EndObject, the depths
			// differ and the read fails with an exception instead of returning a partly read
			// object.
			if (reader.Depth != startDepth)
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			return result;
		}
		/// <summary>
		/// Handles one property per pass. Each pass must leave the reader on the last token of the
		/// value it handled, because the Read in the while condition is what moves on to the next
		/// property name or EndObject.
		/// </summary>
		private static void PopulateCameraToolExtension(JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.OptionValue target, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
				// Only property names and the closing EndObject are expected at this level; each
				// value is consumed inside the PropertyName case.
				case JsonToken.PropertyName:
					string propertyName = (string)reader.Value;
					// "cellRange" is the only key kept; every other key goes to
					// SkipUnknownProperty under the type label. If "cellRange" appears twice, the
					// later value replaces the earlier one.
					if (propertyName == "cellRange")
					{
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}

						// A JSON null clears Text. An object or array is skipped through the
						// handler and leaves Text as it was. Any other scalar is converted with
						// Convert.ToString and passed through the XmlEntityEscaper converter, so
						// the number 5 is stored as "5" and true as "True".
						if (reader.TokenType == JsonToken.Null)
						{
							target.Text = null;
						}
						else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
						{
							handler.SkipUnknownValue("SjsCtExtCameraTool", propertyName, reader);
						}
						else
						{
							target.Text = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
						}
					}
					else
					{
						handler.SkipUnknownProperty("SjsCtExtCameraTool", propertyName, reader);
					}
					break;
				// Returning here leaves the reader on EndObject, which the depth check in the
				// calling Read method relies on.
				case JsonToken.EndObject:
					return;
				default:
					// Any other token at property level, such as a bare value, aborts the read
					// with an exception created by the handler.
					throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			} while (reader.Read());
		}
		/// <summary>
		/// Follows the same steps as ReadCameraToolExtension but builds an OptionDetail and keeps
		/// only the "spid" key, storing it in Text. Non-object input yields null after the handler
		/// skips it under the "SjsCtExtCompatExt" label.
		/// </summary>
		private static GrapeCity.Documents.Excel.AutoIo.Drawing.OptionDetail ReadCompatExtension(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.None)
			{
				reader.Read();
			}
			if (reader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsCtExtCompatExt", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}
			// An empty object yields an OptionDetail whose Text was never assigned.
			GrapeCity.Documents.Excel.AutoIo.Drawing.OptionDetail result = new GrapeCity.Documents.Excel.AutoIo.Drawing.OptionDetail();
			int startDepth = reader.Depth;
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			PopulateCompatExtension(reader, result, handler);
			if (reader.Depth != startDepth)
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			return result;
		}
		/// <summary>
		/// Mirrors PopulateCameraToolExtension with "spid" in place of "cellRange". Null clears
		/// Text, a nested object or array is skipped and leaves Text unchanged, and a scalar
		/// becomes a string.
		/// </summary>
		private static void PopulateCompatExtension(JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.OptionDetail target, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
				case JsonToken.PropertyName:
					string propertyName = (string)reader.Value;
					if (propertyName == "spid")
					{
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}

						if (reader.TokenType == JsonToken.Null)
						{
							target.Text = null;
						}
						else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
						{
							handler.SkipUnknownValue("SjsCtExtCompatExt", propertyName, reader);
						}
						else
						{
							// Worked example: "spid": 1025 arrives as an integer token and is
							// stored as the string "1025".
							target.Text = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
						}
					}
					else
					{
						handler.SkipUnknownProperty("SjsCtExtCompatExt", propertyName, reader);
					}
					break;
				case JsonToken.EndObject:
					return;
				default:
					throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			} while (reader.Read());
		}
		/// <summary>
		/// Builds a ShapeSettings from a fill choice object and returns null for non-object input
		/// after the handler skips it.
		/// </summary>
		private static GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeSettings ReadFillProperties(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.None)
			{
				reader.Read();
			}
			// The "SjsEgFillProperties" label is the name the handler receives for anything
			// skipped at this level.
			if (reader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsEgFillProperties", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}
			GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeSettings result = new GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeSettings();
			int startDepth = reader.Depth;
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			// After this call the reader must be back on this object's EndObject, even when a
			// nested fill reader consumed a deep subtree.
			PopulateFillProperties(reader, result, handler);
			if (reader.Depth != startDepth)
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			return result;
		}
		/// <summary>
		/// Each fill key is stored in its own ShapeSettings property: noFill in Shapes, solidFill
		/// in Group, gradFill in Transform, blipFill in Drawing, pattFill in TextBox and grpFill in
		/// Layout. If several fill keys appear, every one is kept; a repeated key replaces its
		/// earlier value.
		/// </summary>
		private static void PopulateFillProperties(JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeSettings target, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
				case JsonToken.PropertyName:
					string propertyName = (string)reader.Value;
					switch (propertyName)
					{
					// For every key the value token is read first, and reaching the end of input
					// right after a property name raises the truncation exception.
					case "noFill":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}

						// A JSON null stores null without calling the nested reader. Any other
						// value, even a string, goes to the nested reader, which returns null for
						// non-objects after the handler skips them.
						if (reader.TokenType == JsonToken.Null)
						{
							target.Shapes = null;
						}
						else
						{
							// The nested reader is called while positioned on the value's first
							// token and must return on its last token, which keeps this loop
							// aligned.
							target.Shapes = DrawingJsonReader.ReadNoFillProperties(reader, handler);
						}

						break;
					case "solidFill":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}

						if (reader.TokenType == JsonToken.Null)
						{
							target.Group = null;
						}
						else
						{
							target.Group = DrawingJsonReader.ReadColorChoice(reader, handler);
						}

						break;
					case "gradFill":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}

						if (reader.TokenType == JsonToken.Null)
						{
							target.Transform = null;
						}
						else
						{
							target.Transform = DrawingJsonReader.ReadGradientFillProperties(reader, handler);
						}

						break;
					// blipFill and grpFill use readers defined in this class; the other fill kinds
					// use DrawingJsonReader.
					case "blipFill":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}

						if (reader.TokenType == JsonToken.Null)
						{
							target.Drawing = null;
						}
						else
						{
							target.Drawing = ReadBlipFillProperties(reader, handler);
						}

						break;
					case "pattFill":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}

						if (reader.TokenType == JsonToken.Null)
						{
							target.TextBox = null;
						}
						else
						{
							target.TextBox = DrawingJsonReader.ReadPatternFillProperties(reader, handler);
						}

						break;
					case "grpFill":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}

						if (reader.TokenType == JsonToken.Null)
						{
							target.Layout = null;
						}
						else
						{
							target.Layout = ReadGroupFillProperties(reader, handler);
						}

						break;
					// Keys outside the six fill kinds go to the handler under the
					// "SjsEgFillProperties" label, and the loop continues from wherever the
					// handler leaves the reader.
					default:
						handler.SkipUnknownProperty("SjsEgFillProperties", propertyName, reader);
						break;
					}
					break;
				case JsonToken.EndObject:
					return;
				default:
					throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			} while (reader.Read());
		}
		/// <summary>
		/// Builds a ShapeDetails from a text character properties object and returns null for
		/// non-object input after the handler skips it.
		/// </summary>
		private static GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeDetails ReadTextCharacterProperties(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.None)
			{
				reader.Read();
			}
			if (reader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsCtTextCharacterProperties", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}
			GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeDetails result = new GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeDetails();
			int startDepth = reader.Depth;
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			PopulateTextCharacterProperties(reader, result, handler);
			if (reader.Depth != startDepth)
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			return result;
		}
		/// <summary>
		/// Handles three groups of keys. String attributes are lang, altLang, b, i, u and strike.
		/// Numeric ones are sz, read by ReadIntegerValue, and baseline, read by
		/// ReadPercentageValue. Nested objects are ln, the four font slots, rtl, extLst and the six
		/// fill kinds. Each key goes to a distinct ShapeDetails property, so any combination may be
		/// present at once.
		/// </summary>
		private static void PopulateTextCharacterProperties(JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeDetails target, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
				case JsonToken.PropertyName:
					string propertyName = (string)reader.Value;
					switch (propertyName)
					{
					// lang is kept as a converted string in Title. An object or array under lang
					// is skipped, and Title keeps any earlier value.
					case "lang":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}

						if (reader.TokenType == JsonToken.Null)
						{
							target.Title = null;
						}
						else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
						{
							handler.SkipUnknownValue("SjsCtTextCharacterProperties", propertyName, reader);
						}
						else
						{
							target.Title = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
						}

						break;
					// altLang follows the same rules as lang but stores into Code.
					case "altLang":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}

						if (reader.TokenType == JsonToken.Null)
						{
							target.Code = null;
						}
						else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
						{
							handler.SkipUnknownValue("SjsCtTextCharacterProperties", propertyName, reader);
						}
						else
						{
							target.Code = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
						}

						break;
					// sz is read by ReadIntegerValue into Anchor, with the reader on the value
					// token; the numeric rules belong to that helper.
					case "sz":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}

						if (reader.TokenType == JsonToken.Null)
						{
							target.Anchor = null;
						}
						else
						{
							target.Anchor = ReadIntegerValue(reader, handler);
						}

						break;
					// b, i, u and strike are read as text, not as booleans: true becomes "True"
					// and 1 becomes "1". They are stored in Caption, Alias, Tag and Source
					// respectively.
					case "b":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}

						if (reader.TokenType == JsonToken.Null)
						{
							target.Caption = null;
						}
						else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
						{
							handler.SkipUnknownValue("SjsCtTextCharacterProperties", propertyName, reader);
						}
						else
						{
							target.Caption = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
						}

						break;
					case "i":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}

						if (reader.TokenType == JsonToken.Null)
						{
							target.Alias = null;
						}
						else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
						{
							handler.SkipUnknownValue("SjsCtTextCharacterProperties", propertyName, reader);
						}
						else
						{
							target.Alias = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
						}

						break;
					case "u":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}

						if (reader.TokenType == JsonToken.Null)
						{
							target.Tag = null;
						}
						else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
						{
							handler.SkipUnknownValue("SjsCtTextCharacterProperties", propertyName, reader);
						}
						else
						{
							target.Tag = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
						}

						break;
					case "strike":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}

						if (reader.TokenType == JsonToken.Null)
						{
							target.Source = null;
						}
						else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
						{
							handler.SkipUnknownValue("SjsCtTextCharacterProperties", propertyName, reader);
						}
						else
						{
							target.Source = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
						}

						break;
					// baseline is read by ReadPercentageValue into Format.
					case "baseline":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}

						if (reader.TokenType == JsonToken.Null)
						{
							target.Format = null;
						}
						else
						{
							target.Format = ReadPercentageValue(reader, handler);
						}

						break;
					// ln is a nested line properties object read by ReadCtLineProperties into
					// Layout.
					case "ln":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}

						if (reader.TokenType == JsonToken.Null)
						{
							target.Layout = null;
						}
						else
						{
							target.Layout = ReadCtLineProperties(reader, handler);
						}

						break;
					// latin, ea, cs and sym all use ReadTextFont but land in separate properties
					// (Label, Subtitle, Footer, Remark), so each font slot keeps its own value.
					case "latin":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}

						if (reader.TokenType == JsonToken.Null)
						{
							target.Label = null;
						}
						else
						{
							target.Label = ReadTextFont(reader, handler);
						}

						break;
					case "ea":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}

						if (reader.TokenType == JsonToken.Null)
						{
							target.Subtitle = null;
						}
						else
						{
							target.Subtitle = ReadTextFont(reader, handler);
						}

						break;
					case "cs":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}

						if (reader.TokenType == JsonToken.Null)
						{
							target.Footer = null;
						}
						else
						{
							target.Footer = ReadTextFont(reader, handler);
						}

						break;
					case "sym":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}

						if (reader.TokenType == JsonToken.Null)
						{
							target.Remark = null;
						}
						else
						{
							target.Remark = ReadTextFont(reader, handler);
						}

						break;
					case "rtl":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}

						if (reader.TokenType == JsonToken.Null)
						{
							target.Reference = null;
						}
						else
						{
							// rtl is read through DrawingJsonReader2.ReadBooleanElement rather than as plain text,
							// unlike the b, i, u and strike flags.
							target.Reference = DrawingJsonReader2.ReadBooleanElement(reader, handler);
						}

						break;
					// extLst is read by ReadOfficeArtExtensionList into OptionSet.
					case "extLst":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}

						if (reader.TokenType == JsonToken.Null)
						{
							target.OptionSet = null;
						}
						else
						{
							target.OptionSet = ReadOfficeArtExtensionList(reader, handler);
						}

						break;
					// The six fill keys use the same readers as PopulateFillProperties but store
					// into Paragraph, TextFormat, Bullet, Hyperlink, Comment and Revision of
					// ShapeDetails instead of a separate ShapeSettings.
					case "noFill":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}

						if (reader.TokenType == JsonToken.Null)
						{
							target.Paragraph = null;
						}
						else
						{
							target.Paragraph = DrawingJsonReader.ReadNoFillProperties(reader, handler);
						}

						break;
					case "solidFill":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}

						if (reader.TokenType == JsonToken.Null)
						{
							target.TextFormat = null;
						}
						else
						{
							target.TextFormat = DrawingJsonReader.ReadColorChoice(reader, handler);
						}

						break;
					case "gradFill":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}

						if (reader.TokenType == JsonToken.Null)
						{
							target.Bullet = null;
						}
						else
						{
							target.Bullet = DrawingJsonReader.ReadGradientFillProperties(reader, handler);
						}

						break;
					case "blipFill":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}

						if (reader.TokenType == JsonToken.Null)
						{
							target.Hyperlink = null;
						}
						else
						{
							target.Hyperlink = ReadBlipFillProperties(reader, handler);
						}

						break;
					case "pattFill":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}

						if (reader.TokenType == JsonToken.Null)
						{
							target.Comment = null;
						}
						else
						{
							target.Comment = DrawingJsonReader.ReadPatternFillProperties(reader, handler);
						}

						break;
					case "grpFill":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}

						if (reader.TokenType == JsonToken.Null)
						{
							target.Revision = null;
						}
						else
						{
							target.Revision = ReadGroupFillProperties(reader, handler);
						}

						break;
					// Unrecognized keys go to the handler under the "SjsCtTextCharacterProperties"
					// label.
					default:
						handler.SkipUnknownProperty("SjsCtTextCharacterProperties", propertyName, reader);
						break;
					}
					break;
				case JsonToken.EndObject:
					return;
				default:
					throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			} while (reader.Read());
		}
		/// <summary>
		/// Builds a PlaceholderMarker for a group fill object and returns null for non-object input
		/// after the handler skips it.
		/// </summary>
		private static GrapeCity.Documents.Excel.AutoIo.Drawing.PlaceholderMarker ReadGroupFillProperties(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.None)
			{
				reader.Read();
			}
			if (reader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsCtGroupFillProperties", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}
			GrapeCity.Documents.Excel.AutoIo.Drawing.PlaceholderMarker result = new GrapeCity.Documents.Excel.AutoIo.Drawing.PlaceholderMarker();
			int startDepth = reader.Depth;
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			// Populate recognizes no keys, so this call only has to walk the reader to the
			// object's EndObject.
			PopulateGroupFillProperties(reader, result, handler);
			if (reader.Depth != startDepth)
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			return result;
		}
		/// <summary>
		/// Every property name goes to SkipUnknownProperty, so the returned PlaceholderMarker
		/// carries nothing taken from the JSON. Still, any object yields a non-null result, while a
		/// non-object yields null.
		/// </summary>
		private static void PopulateGroupFillProperties(JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.PlaceholderMarker target, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
				case JsonToken.PropertyName:
					string propertyName = (string)reader.Value;
					handler.SkipUnknownProperty("SjsCtGroupFillProperties", propertyName, reader);
					break;
				case JsonToken.EndObject:
					return;
				default:
					throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			} while (reader.Read());
		}
		/// <summary>
		/// Builds a ShapeRun from a blip fill object, delegating the nested blip, source rectangle,
		/// tile and stretch objects to their own readers.
		/// </summary>
		private static GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeRun ReadBlipFillProperties(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.None)
			{
				reader.Read();
			}
			if (reader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsCtBlipFillProperties", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}
			// The ShapeRun is created empty; properties whose keys are absent are never assigned
			// here.
			GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeRun result = new GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeRun();
			int startDepth = reader.Depth;
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			PopulateBlipFillProperties(reader, result, handler);
			if (reader.Depth != startDepth)
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			return result;
		}
		/// <summary>
		/// dpi and rotWithShape are scalars; blip, srcRect, tile and stretch are nested objects.
		/// They map as dpi to Color, rotWithShape to Text, blip to Style, srcRect to Options, tile
		/// to Shape and stretch to Layout.
		/// </summary>
		private static void PopulateBlipFillProperties(JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeRun target, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
				case JsonToken.PropertyName:
					string propertyName = (string)reader.Value;
					switch (propertyName)
					{
					// dpi goes through ReadIntegerValue, the same helper used for sz and for the
					// tile offsets.
					case "dpi":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}

						if (reader.TokenType == JsonToken.Null)
						{
							target.Color = null;
						}
						else
						{
							target.Color = ReadIntegerValue(reader, handler);
						}

						break;
					// rotWithShape is stored as text, so true becomes "True". A nested object or
					// array is skipped and leaves Text unchanged.
					case "rotWithShape":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}

						if (reader.TokenType == JsonToken.Null)
						{
							target.Text = null;
						}
						else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
						{
							handler.SkipUnknownValue("SjsCtBlipFillProperties", propertyName, reader);
						}
						else
						{
							target.Text = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
						}

						break;
					// blip is read by ReadBlip, which returns null for a non-object value.
					case "blip":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}

						if (reader.TokenType == JsonToken.Null)
						{
							target.Style = null;
						}
						else
						{
							target.Style = ReadBlip(reader, handler);
						}

						break;
					// srcRect here and fillRect in the stretch object both use
					// DrawingJsonReader.ReadRelativeRect, but they land in the Options property of
					// different types.
					case "srcRect":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}

						if (reader.TokenType == JsonToken.Null)
						{
							target.Options = null;
						}
						else
						{
							target.Options = DrawingJsonReader.ReadRelativeRect(reader, handler);
						}

						break;
					// tile uses ReadTileInfoProperties, which is internal and so is also callable
					// from other classes in the assembly.
					case "tile":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}

						if (reader.TokenType == JsonToken.Null)
						{
							target.Shape = null;
						}
						else
						{
							target.Shape = ReadTileInfoProperties(reader, handler);
						}

						break;
					case "stretch":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}

						if (reader.TokenType == JsonToken.Null)
						{
							target.Layout = null;
						}
						else
						{
							target.Layout = ReadStretchInfoProperties(reader, handler);
						}

						break;
					// Unknown keys go to the handler under the "SjsCtBlipFillProperties" label.
					default:
						handler.SkipUnknownProperty("SjsCtBlipFillProperties", propertyName, reader);
						break;
					}
					break;
				case JsonToken.EndObject:
					return;
				default:
					throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			} while (reader.Read());
		}
		/// <summary>
		/// Builds a LayoutOptions from a stretch object, keeping only fillRect in Options.
		/// Non-object input returns null after the handler skips it.
		/// </summary>
		private static GrapeCity.Documents.Excel.AutoIo.Drawing.LayoutOptions ReadStretchInfoProperties(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.None)
			{
				reader.Read();
			}
			if (reader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsCtStretchInfoProperties", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}
			// An empty stretch object {} still yields a non-null LayoutOptions with Options unset.
			GrapeCity.Documents.Excel.AutoIo.Drawing.LayoutOptions result = new GrapeCity.Documents.Excel.AutoIo.Drawing.LayoutOptions();
			int startDepth = reader.Depth;
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			PopulateStretchInfoProperties(reader, result, handler);
			if (reader.Depth != startDepth)
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			return result;
		}
		private static void PopulateStretchInfoProperties(JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.LayoutOptions target, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
				case JsonToken.PropertyName:
					string propertyName = (string)reader.Value;
					// Any key other than fillRect is skipped through the handler. A null fillRect
					// clears Options; any other value goes to ReadRelativeRect.
					if (propertyName == "fillRect")
					{
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}

						if (reader.TokenType == JsonToken.Null)
						{
							target.Options = null;
						}
						else
						{
							target.Options = DrawingJsonReader.ReadRelativeRect(reader, handler);
						}
					}
					else
					{
						handler.SkipUnknownProperty("SjsCtStretchInfoProperties", propertyName, reader);
					}
					break;
				case JsonToken.EndObject:
					return;
				default:
					throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			} while (reader.Read());
		}
		/// <summary>
		/// Builds a ShapeProperties2 from a tile object using the same read, populate and
		/// depth-check steps as the private readers.
		/// </summary>
		internal static GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeProperties2 ReadTileInfoProperties(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.None)
			{
				reader.Read();
			}
			if (reader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsCtTileInfoProperties", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}
			GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeProperties2 result = new GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeProperties2();
			int startDepth = reader.Depth;
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			PopulateTileInfoProperties(reader, result, handler);
			if (reader.Depth != startDepth)
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			return result;
		}
		/// <summary>
		/// The offsets tx and ty go through ReadIntegerValue into Primary and Secondary. The scales
		/// sx and sy go through ReadPercentageValue into Fill and Stroke. flip and algn are kept as
		/// strings in Name and Description.
		/// </summary>
		private static void PopulateTileInfoProperties(JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeProperties2 target, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
				case JsonToken.PropertyName:
					string propertyName = (string)reader.Value;
					switch (propertyName)
					{
					case "tx":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}

						if (reader.TokenType == JsonToken.Null)
						{
							target.Primary = null;
						}
						else
						{
							target.Primary = ReadIntegerValue(reader, handler);
						}

						break;
					case "ty":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}

						if (reader.TokenType == JsonToken.Null)
						{
							target.Secondary = null;
						}
						else
						{
							target.Secondary = ReadIntegerValue(reader, handler);
						}

						break;
					// Scale values use the percentage reader, while the offsets above use the
					// integer reader.
					case "sx":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}

						if (reader.TokenType == JsonToken.Null)
						{
							target.Fill = null;
						}
						else
						{
							target.Fill = ReadPercentageValue(reader, handler);
						}

						break;
					case "sy":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}

						if (reader.TokenType == JsonToken.Null)
						{
							target.Stroke = null;
						}
						else
						{
							target.Stroke = ReadPercentageValue(reader, handler);
						}

						break;
					// flip is stored as the string form of its token. An object or array is
					// skipped and leaves Name unchanged.
					case "flip":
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
							handler.SkipUnknownValue("SjsCtTileInfoProperties", propertyName, reader);
						}
						else
						{
							target.Name = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
						}

						break;
					// algn follows the same string rules as flip and stores into Description.
					case "algn":
						if (!reader.Read())
						{
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}

						if (reader.TokenType == JsonToken.Null)
						{
							target.Description = null;
						}
						else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
						{
							handler.SkipUnknownValue("SjsCtTileInfoProperties", propertyName, reader);
						}
						else
						{
							target.Description = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
						}

						break;
					// Unknown keys go to the handler under the "SjsCtTileInfoProperties" label.
					default:
						handler.SkipUnknownProperty("SjsCtTileInfoProperties", propertyName, reader);
						break;
					}
					break;
				case JsonToken.EndObject:
					return;
				default:
					throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			} while (reader.Read());
		}
		/// <summary>
		/// Builds a FontSettings for a blip object and returns null for non-object input after the
		/// handler skips it under the "SjsCtBlip" label.
		/// </summary>
		private static GrapeCity.Documents.Excel.AutoIo.Drawing.FontSettings ReadBlip(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.None)
			{
				reader.Read();
			}
			if (reader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsCtBlip", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}
			// The empty FontSettings is created before any property is read and is then filled in
			// place by the loader below.
			GrapeCity.Documents.Excel.AutoIo.Drawing.FontSettings result = new GrapeCity.Documents.Excel.AutoIo.Drawing.FontSettings();
			int startDepth = reader.Depth;
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			// Here the object is filled through DrawingJsonReader.LoadBlip rather than a Populate method.
			// The depth check below still requires that call to return on the blip's own
			// EndObject.
			DrawingJsonReader.LoadBlip(reader, result, handler);
			// The same depth comparison as in the other readers: a stop position at any depth
			// other than the one recorded at StartObject raises an exception.
			if (reader.Depth != startDepth)
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			return result;
		}
	}
}
