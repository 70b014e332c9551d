/*
 * Turns JSON objects into style model objects, one reader pair per object shape: a button, its
 * image size, a mask, a decoration, a decoration item, a lossless icon and a custom formatter.
 * Each public or private Read method checks that the reader is on a StartObject, creates the
 * target and hands the reader to its matching Read…Properties loop. That loop walks the properties
 * and stops on the closing EndObject. The caller then checks that the reader's depth matches the
 * opening brace. Nested objects are read by calling another Read method on the same reader, so
 * every method shares one forward-only cursor. Each method expects to be entered on the value (or
 * on its property name) and leaves the reader on that value's last token.
 */
namespace GrapeCity.Documents.Excel.AutoIo
{
    using GrapeCity.Documents.Excel.AutoIo.Styles;
    using System;
	internal partial class StyleJsonReader2
	{
		/// <summary>
		/// Returns null instead of throwing when the value is not an object, so a caller such as
		/// the imageSize case stores null for a wrong-shaped value just as for an explicit JSON
		/// null.
		/// </summary>
		private static PointPair ReadImageSize(Newtonsoft.Json.JsonReader reader, UnknownValueHandler serializer)
		{
			// Lets callers enter either on the property name or on the value itself;
			// ReadCellButtonProperties has already read past the name, so there this branch is not
			// taken.
			if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
				reader.Read();

			var type = reader.TokenType;
			// A scalar or array here goes to SkipUnknownValue with the object marker instead of
			// raising an error, so one malformed size does not abort the whole load.
			if (type != Newtonsoft.Json.JsonToken.StartObject)
			{
				serializer.SkipUnknownValue("SjsImageSize", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}

			var result = new PointPair();
			// Depth is taken while on StartObject; for a top-level object this is 0, its
			// properties sit at depth 1, and its own EndObject reports depth 0 again.
			int iDepth = reader.Depth;
			// Moves off the StartObject so the properties loop starts on the first PropertyName,
			// or directly on EndObject for an empty object such as {}, which yields a PointPair
			// with nothing set.
			if (!reader.Read())
				throw serializer.CreateException("Error reading from JsonReader. File was truncated.");
			ReadImageSizeProperties(reader, result, serializer);
			// The properties loop also ends when Read returns false, and then it has not returned
			// from its EndObject case; this comparison is the only check left after the loop that
			// the reader stopped on this object's own closing brace.
			if (reader.Depth != iDepth)
				throw serializer.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			return result;
		}

		/// <summary>
		/// Entered on the token after StartObject and returns while still on EndObject, without
		/// reading past it; the caller's depth check and the caller's next Read both depend on that
		/// position.
		/// </summary>
		private static void ReadImageSizeProperties(Newtonsoft.Json.JsonReader reader, PointPair target, UnknownValueHandler serializer)
		{
			do
			{
				switch(reader.TokenType)
				{
					case Newtonsoft.Json.JsonToken.PropertyName:
						// Inside this switch only PropertyName tokens reach the cast, so Value is
						// always the property name string here.
						string text = (string)reader.Value;
						switch (text)
						{
							case "width":
								if(!reader.Read())
									throw serializer.CreateException("Error reading from JsonReader. File was truncated.");

								if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
									target.Horizontal = null;
								else if(reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
									serializer.SkipUnknownValue("SjsImageSize", text, reader);
								else
									target.Horizontal = Convert.ToDouble(reader.Value);
								break;

							case "height":
								if (!reader.Read())
									throw serializer.CreateException("Error reading from JsonReader. File was truncated.");

								if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
									target.Vertical = null;
								else if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
									serializer.SkipUnknownValue("SjsImageSize", text, reader);
								else
									target.Vertical = Convert.ToDouble(reader.Value);
								break;

							default:
								// Unknown names go to SkipUnknownProperty while the reader is
								// still on the name token; the loop's following Read must then
								// land on the next PropertyName or on EndObject.
								serializer.SkipUnknownProperty("SjsImageSize", text, reader);
								break;
						}
						break;

					// Returning here without Read keeps the reader on the closing brace, where the
					// caller compares depths.
					case Newtonsoft.Json.JsonToken.EndObject:
						return;

					// Anything other than a name or the closing brace at this level, such as a
					// bare value or a comment token, stops the load with an exception.
					default:
						throw serializer.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			} while (reader.Read());
		}

		/// <summary>
		/// Public entry point for a button object, with the same entry, null-return and depth rules
		/// as ReadImageSize; the JSON names are stored into CellStyleData members of different
		/// names, as set out case by case below.
		/// </summary>
		public static CellStyleData ReadCellButton(Newtonsoft.Json.JsonReader reader, UnknownValueHandler serializer)
		{
			if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
				reader.Read();

			var type = reader.TokenType;
			if (type != Newtonsoft.Json.JsonToken.StartObject)
			{
				serializer.SkipUnknownValue("SjsCellButton", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}

			var result = new CellStyleData();
			int iDepth = reader.Depth;
			if (!reader.Read())
				throw serializer.CreateException("Error reading from JsonReader. File was truncated.");
			ReadCellButtonProperties(reader, result, serializer);
			if (reader.Depth != iDepth)
				throw serializer.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			return result;
		}

		private static void ReadCellButtonProperties(Newtonsoft.Json.JsonReader reader, CellStyleData target, UnknownValueHandler serializer)
		{
			do
			{
				switch(reader.TokenType)
				{
					case Newtonsoft.Json.JsonToken.PropertyName:
						string text = (string)reader.Value;
						switch (text)
						{
							// "buttonBackColor" is stored in FontName as text, so a numeric value
							// such as 255 would be kept as the string "255".
							case "buttonBackColor":
								if(!reader.Read())
									throw serializer.CreateException("Error reading from JsonReader. File was truncated.");

								if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
									target.FontName = null;
								else if(reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
									serializer.SkipUnknownValue("SjsCellButton", text, reader);
								else
									target.FontName = Convert.ToString(reader.Value);
								break;

							// "caption" is stored in FontColor as text.
							case "caption":
								if(!reader.Read())
									throw serializer.CreateException("Error reading from JsonReader. File was truncated.");

								if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
									target.FontColor = null;
								else if(reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
									serializer.SkipUnknownValue("SjsCellButton", text, reader);
								else
									target.FontColor = Convert.ToString(reader.Value);
								break;

							case "command":
								if(!reader.Read())
									throw serializer.CreateException("Error reading from JsonReader. File was truncated.");

								if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
									target.FontFamily = null;
								else if(reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
									serializer.SkipUnknownValue("SjsCellButton", text, reader);
								else
									target.FontFamily = Convert.ToString(reader.Value);
								break;

							// "captionAlign" goes to FontSize through Convert.ToInt32, which
							// rounds non-integers to the nearest even number: 2.5 becomes 2 and
							// 3.5 becomes 4. An integer outside the Int32 range throws an
							// OverflowException.
							case "captionAlign":
								if(!reader.Read())
									throw serializer.CreateException("Error reading from JsonReader. File was truncated.");

								if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
									target.FontSize = null;
								else if(reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
									serializer.SkipUnknownValue("SjsCellButton", text, reader);
								else
									target.FontSize = Convert.ToInt32(reader.Value);
								break;

							// "enabled" goes to IsBold through Convert.ToBoolean: a JSON true
							// passes straight through, the string "true" parses, a number maps 0
							// to false and any other value to true, and a string such as "yes"
							// throws a FormatException.
							case "enabled":
								if(!reader.Read())
									throw serializer.CreateException("Error reading from JsonReader. File was truncated.");

								if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
									target.IsBold = null;
								else if(reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
									serializer.SkipUnknownValue("SjsCellButton", text, reader);
								else
									target.IsBold = Convert.ToBoolean(reader.Value);
								break;

							case "hoverBackColor":
								if(!reader.Read())
									throw serializer.CreateException("Error reading from JsonReader. File was truncated.");

								if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
									target.Pattern = null;
								else if(reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
									serializer.SkipUnknownValue("SjsCellButton", text, reader);
								else
									target.Pattern = Convert.ToString(reader.Value);
								break;

							// "imageSize" is an object value, so it is read by ReadImageSize and
							// not converted. The reader is now on its StartObject, and it ends on
							// the inner EndObject, so the loop's next Read moves on to the
							// following property of the button.
							case "imageSize":
								if(!reader.Read())
									throw serializer.CreateException("Error reading from JsonReader. File was truncated.");

								if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
									target.Fill = null;
								else 
									target.Fill = ReadImageSize(reader, serializer);
								break;

							case "imageType":
								if(!reader.Read())
									throw serializer.CreateException("Error reading from JsonReader. File was truncated.");

								if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
									target.IndentLevel = null;
								else if(reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
									serializer.SkipUnknownValue("SjsCellButton", text, reader);
								else
									target.IndentLevel = Convert.ToInt32(reader.Value);
								break;

							// "imageSrc" is stored in NumberFormat as text. If the reader parses
							// date-like strings into DateTime, Convert.ToString renders them in
							// the current culture, not in their original text.
							case "imageSrc":
								if(!reader.Read())
									throw serializer.CreateException("Error reading from JsonReader. File was truncated.");

								if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
									target.NumberFormat = null;
								else if(reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
									serializer.SkipUnknownValue("SjsCellButton", text, reader);
								else
									target.NumberFormat = Convert.ToString(reader.Value);
								break;

							// "position" goes to Rotation through Convert.ToInt32, with the same
							// rounding and overflow rules as captionAlign.
							case "position":
								if(!reader.Read())
									throw serializer.CreateException("Error reading from JsonReader. File was truncated.");

								if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
									target.Rotation = null;
								else if(reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
									serializer.SkipUnknownValue("SjsCellButton", text, reader);
								else
									target.Rotation = Convert.ToInt32(reader.Value);
								break;

							case "useButtonStyle":
								if(!reader.Read())
									throw serializer.CreateException("Error reading from JsonReader. File was truncated.");

								if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
									target.WrapText = null;
								else if(reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
									serializer.SkipUnknownValue("SjsCellButton", text, reader);
								else
									target.WrapText = Convert.ToBoolean(reader.Value);
								break;

							case "visibility":
								if(!reader.Read())
									throw serializer.CreateException("Error reading from JsonReader. File was truncated.");

								if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
									target.BorderWeight = null;
								else if(reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
									serializer.SkipUnknownValue("SjsCellButton", text, reader);
								else
									target.BorderWeight = Convert.ToInt32(reader.Value);
								break;

							// "width" goes to Opacity as a double, so an integer token such as 80
							// is widened to 80.0.
							case "width":
								if(!reader.Read())
									throw serializer.CreateException("Error reading from JsonReader. File was truncated.");

								if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
									target.Opacity = null;
								else if(reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
									serializer.SkipUnknownValue("SjsCellButton", text, reader);
								else
									target.Opacity = Convert.ToDouble(reader.Value);
								break;

							case "hasOverLay":
								if(!reader.Read())
									throw serializer.CreateException("Error reading from JsonReader. File was truncated.");

								if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
									target.IsItalic = null;
								else if(reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
									serializer.SkipUnknownValue("SjsCellButton", text, reader);
								else
									target.IsItalic = Convert.ToBoolean(reader.Value);
								break;

							default:
								serializer.SkipUnknownProperty("SjsCellButton", text, reader);
								break;
						}
						break;

					case Newtonsoft.Json.JsonToken.EndObject:
						return;

					default:
						throw serializer.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			} while (reader.Read());
		}

		/// <summary>
		/// Reads an object into an ExtendedStyle. Unlike the other property loops, its loop keeps
		/// names it does not recognise instead of skipping them, so their JSON can be carried along
		/// in Extra.
		/// </summary>
		private static ExtendedStyle ReadCustomFormatter(Newtonsoft.Json.JsonReader reader, UnknownValueHandler serializer)
		{
			if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
				reader.Read();

			var type = reader.TokenType;
			if (type != Newtonsoft.Json.JsonToken.StartObject)
			{
				serializer.SkipUnknownValue("SjsDecorationOrMaskOrCustomFormatter", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}

			var result = new ExtendedStyle();
			int iDepth = reader.Depth;
			if (!reader.Read())
				throw serializer.CreateException("Error reading from JsonReader. File was truncated.");
			ReadCustomFormatterProperties(reader, result, serializer);
			if (reader.Depth != iDepth)
				throw serializer.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			return result;
		}

		/// <summary>
		/// Same loop shape as the others; only its default case differs, collecting unmatched
		/// properties instead of calling SkipUnknownProperty.
		/// </summary>
		private static void ReadCustomFormatterProperties(Newtonsoft.Json.JsonReader reader, ExtendedStyle target, UnknownValueHandler serializer)
		{
			do
			{
				switch(reader.TokenType)
				{
					case Newtonsoft.Json.JsonToken.PropertyName:
						string text = (string)reader.Value;
						switch (text)
						{
							// "pattern" is stored in Caption and "placeholder" in Tooltip, both as
							// text.
							case "pattern":
								if(!reader.Read())
									throw serializer.CreateException("Error reading from JsonReader. File was truncated.");

								if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
									target.Caption = null;
								else if(reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
									serializer.SkipUnknownValue("SjsDecorationOrMaskOrCustomFormatter", text, reader);
								else
									target.Caption = Convert.ToString(reader.Value);
								break;

							case "placeholder":
								if(!reader.Read())
									throw serializer.CreateException("Error reading from JsonReader. File was truncated.");

								if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
									target.Tooltip = null;
								else if(reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
									serializer.SkipUnknownValue("SjsDecorationOrMaskOrCustomFormatter", text, reader);
								else
									target.Tooltip = Convert.ToString(reader.Value);
								break;

							// "excludeLiteral" and "excludePlaceholder" fill Visible and Enabled
							// through Convert.ToBoolean.
							case "excludeLiteral":
								if(!reader.Read())
									throw serializer.CreateException("Error reading from JsonReader. File was truncated.");

								if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
									target.Visible = null;
								else if(reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
									serializer.SkipUnknownValue("SjsDecorationOrMaskOrCustomFormatter", text, reader);
								else
									target.Visible = Convert.ToBoolean(reader.Value);
								break;

							case "excludePlaceholder":
								if(!reader.Read())
									throw serializer.CreateException("Error reading from JsonReader. File was truncated.");

								if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
									target.Enabled = null;
								else if(reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
									serializer.SkipUnknownValue("SjsDecorationOrMaskOrCustomFormatter", text, reader);
								else
									target.Enabled = Convert.ToBoolean(reader.Value);
								break;

							// "cornerFold" is a nested object read by ReadDecorationItem into
							// FontSetting; a non-object value there also ends up null, because
							// that reader returns null for it.
							case "cornerFold":
								if(!reader.Read())
									throw serializer.CreateException("Error reading from JsonReader. File was truncated.");

								if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
									target.FontSetting = null;
								else 
									target.FontSetting = ReadDecorationItem(reader, serializer);
								break;

							// "icons" is handed to ReadLosslessIcons with the reader on the value
							// token, and its result is stored in Items as it is returned.
							case "icons":
								if(!reader.Read())
									throw serializer.CreateException("Error reading from JsonReader. File was truncated.");

								if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
									target.Items = null;
								else 
									target.Items = ReadLosslessIcons(reader, serializer);
								break;

							// "formatCached", "cultureName" and "typeName" fill Name, Type and
							// Version as text.
							case "formatCached":
								if(!reader.Read())
									throw serializer.CreateException("Error reading from JsonReader. File was truncated.");

								if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
									target.Name = null;
								else if(reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
									serializer.SkipUnknownValue("SjsDecorationOrMaskOrCustomFormatter", text, reader);
								else
									target.Name = Convert.ToString(reader.Value);
								break;

							case "cultureName":
								if(!reader.Read())
									throw serializer.CreateException("Error reading from JsonReader. File was truncated.");

								if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
									target.Type = null;
								else if(reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
									serializer.SkipUnknownValue("SjsDecorationOrMaskOrCustomFormatter", text, reader);
								else
									target.Type = Convert.ToString(reader.Value);
								break;

							case "typeName":
								if(!reader.Read())
									throw serializer.CreateException("Error reading from JsonReader. File was truncated.");

								if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
									target.Version = null;
								else if(reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
									serializer.SkipUnknownValue("SjsDecorationOrMaskOrCustomFormatter", text, reader);
								else
									target.Version = Convert.ToString(reader.Value);
								break;
							// The reader is moved from the name onto its value first, because
							// JToken.ReadFrom builds a token from the current position and leaves
							// the reader on the value's last token, so the loop's Read continues
							// with the next property.
							default:
								if(!reader.Read())
									throw serializer.CreateException("Error reading from JsonReader. File was truncated.");

								// Extra is created only when the first unmatched property appears,
								// so it stays null for objects that hold only known names.
								target.Extra = target.Extra ?? new Newtonsoft.Json.Linq.JObject();
								// JObject.Add throws an ArgumentException if the same unknown name
								// appears twice in one object, while repeated known names simply
								// overwrite the earlier value.
								target.Extra.Add(text, Newtonsoft.Json.Linq.JToken.ReadFrom(reader));
								break;
						}
						break;

					case Newtonsoft.Json.JsonToken.EndObject:
						return;

					default:
						throw serializer.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			} while (reader.Read());
		}

		/// <summary>
		/// Public entry point for a mask object, with the same entry, null-return and depth rules
		/// as the other readers, filling a StyleFlags.
		/// </summary>
		public static StyleFlags ReadMask(Newtonsoft.Json.JsonReader reader, UnknownValueHandler serializer)
		{
			if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
				reader.Read();

			var type = reader.TokenType;
			if (type != Newtonsoft.Json.JsonToken.StartObject)
			{
				serializer.SkipUnknownValue("SjsMask", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}

			var result = new StyleFlags();
			int iDepth = reader.Depth;
			if (!reader.Read())
				throw serializer.CreateException("Error reading from JsonReader. File was truncated.");
			ReadMaskProperties(reader, result, serializer);
			if (reader.Depth != iDepth)
				throw serializer.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			return result;
		}

		/// <summary>
		/// Only four names are read here; any other name, including ones that
		/// ReadCustomFormatterProperties would keep in Extra, goes to SkipUnknownProperty.
		/// </summary>
		private static void ReadMaskProperties(Newtonsoft.Json.JsonReader reader, StyleFlags target, UnknownValueHandler serializer)
		{
			do
			{
				switch(reader.TokenType)
				{
					case Newtonsoft.Json.JsonToken.PropertyName:
						string text = (string)reader.Value;
						switch (text)
						{
							// "pattern" and "placeholder" go to FillColor and PatternColor as
							// text. "excludeLiteral" and "excludePlaceholder" go to IsEnabled and
							// IsHidden as booleans.
							case "pattern":
								if(!reader.Read())
									throw serializer.CreateException("Error reading from JsonReader. File was truncated.");

								if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
									target.FillColor = null;
								else if(reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
									serializer.SkipUnknownValue("SjsMask", text, reader);
								else
									target.FillColor = Convert.ToString(reader.Value);
								break;

							case "placeholder":
								if(!reader.Read())
									throw serializer.CreateException("Error reading from JsonReader. File was truncated.");

								if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
									target.PatternColor = null;
								else if(reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
									serializer.SkipUnknownValue("SjsMask", text, reader);
								else
									target.PatternColor = Convert.ToString(reader.Value);
								break;

							case "excludeLiteral":
								if(!reader.Read())
									throw serializer.CreateException("Error reading from JsonReader. File was truncated.");

								if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
									target.IsEnabled = null;
								else if(reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
									serializer.SkipUnknownValue("SjsMask", text, reader);
								else
									target.IsEnabled = Convert.ToBoolean(reader.Value);
								break;

							case "excludePlaceholder":
								if(!reader.Read())
									throw serializer.CreateException("Error reading from JsonReader. File was truncated.");

								if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
									target.IsHidden = null;
								else if(reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
									serializer.SkipUnknownValue("SjsMask", text, reader);
								else
									target.IsHidden = Convert.ToBoolean(reader.Value);
								break;

							default:
								serializer.SkipUnknownProperty("SjsMask", text, reader);
								break;
						}
						break;

					case Newtonsoft.Json.JsonToken.EndObject:
						return;

					default:
						throw serializer.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			} while (reader.Read());
		}

		/// <summary>
		/// Public entry point for a decoration object, returning a StyleRule or null when the value
		/// is not an object.
		/// </summary>
		public static StyleRule ReadDecoration(Newtonsoft.Json.JsonReader reader, UnknownValueHandler serializer)
		{
			if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
				reader.Read();

			var type = reader.TokenType;
			if (type != Newtonsoft.Json.JsonToken.StartObject)
			{
				serializer.SkipUnknownValue("SjsDecoration", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}

			var result = new StyleRule();
			int iDepth = reader.Depth;
			if (!reader.Read())
				throw serializer.CreateException("Error reading from JsonReader. File was truncated.");
			ReadDecorationProperties(reader, result, serializer);
			if (reader.Depth != iDepth)
				throw serializer.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			return result;
		}

		/// <summary>
		/// Reads only the two nested values; any scalar property is skipped as unknown.
		/// </summary>
		private static void ReadDecorationProperties(Newtonsoft.Json.JsonReader reader, StyleRule target, UnknownValueHandler serializer)
		{
			do
			{
				switch(reader.TokenType)
				{
					case Newtonsoft.Json.JsonToken.PropertyName:
						string text = (string)reader.Value;
						switch (text)
						{
							// Border is filled by ReadDecorationItem, which reads the object and
							// leaves the reader on its closing brace.
							case "cornerFold":
								if(!reader.Read())
									throw serializer.CreateException("Error reading from JsonReader. File was truncated.");

								if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
									target.Border = null;
								else 
									target.Border = ReadDecorationItem(reader, serializer);
								break;

							// Borders receives whatever ReadLosslessIcons returns for the value at
							// the reader.
							case "icons":
								if(!reader.Read())
									throw serializer.CreateException("Error reading from JsonReader. File was truncated.");

								if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
									target.Borders = null;
								else 
									target.Borders = ReadLosslessIcons(reader, serializer);
								break;

							default:
								serializer.SkipUnknownProperty("SjsDecoration", text, reader);
								break;
						}
						break;

					case Newtonsoft.Json.JsonToken.EndObject:
						return;

					default:
						throw serializer.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			} while (reader.Read());
		}

		/// <summary>
		/// Reads one icon object into a RangeEntry, returning null when the value is not an object.
		/// </summary>
		private static RangeEntry ReadLosslessIcon(Newtonsoft.Json.JsonReader reader, UnknownValueHandler serializer)
		{
			if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
				reader.Read();

			var type = reader.TokenType;
			if (type != Newtonsoft.Json.JsonToken.StartObject)
			{
				serializer.SkipUnknownValue("SjsCtLosslessIcon", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}

			var result = new RangeEntry();
			int iDepth = reader.Depth;
			if (!reader.Read())
				throw serializer.CreateException("Error reading from JsonReader. File was truncated.");
			ReadLosslessIconProperties(reader, result, serializer);
			if (reader.Depth != iDepth)
				throw serializer.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			return result;
		}

		/// <summary>
		/// Width and height are read as doubles into Minimum and Maximum, and src as text into
		/// Label, so an icon with "width": 16 gives Minimum = 16.0.
		/// </summary>
		private static void ReadLosslessIconProperties(Newtonsoft.Json.JsonReader reader, RangeEntry target, UnknownValueHandler serializer)
		{
			do
			{
				switch(reader.TokenType)
				{
					case Newtonsoft.Json.JsonToken.PropertyName:
						string text = (string)reader.Value;
						switch (text)
						{
							case "src":
								if(!reader.Read())
									throw serializer.CreateException("Error reading from JsonReader. File was truncated.");

								if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
									target.Label = null;
								else if(reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
									serializer.SkipUnknownValue("SjsCtLosslessIcon", text, reader);
								else
									target.Label = Convert.ToString(reader.Value);
								break;

							case "width":
								if(!reader.Read())
									throw serializer.CreateException("Error reading from JsonReader. File was truncated.");

								if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
									target.Minimum = null;
								else if(reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
									serializer.SkipUnknownValue("SjsCtLosslessIcon", text, reader);
								else
									target.Minimum = Convert.ToDouble(reader.Value);
								break;

							case "height":
								if(!reader.Read())
									throw serializer.CreateException("Error reading from JsonReader. File was truncated.");

								if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
									target.Maximum = null;
								else if(reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
									serializer.SkipUnknownValue("SjsCtLosslessIcon", text, reader);
								else
									target.Maximum = Convert.ToDouble(reader.Value);
								break;

							// "position" goes to Order through Convert.ToInt32, so a fractional
							// position such as 1.5 is rounded to 2 and a string that is not an
							// integer throws.
							case "position":
								if(!reader.Read())
									throw serializer.CreateException("Error reading from JsonReader. File was truncated.");

								if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
									target.Order = null;
								else if(reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
									serializer.SkipUnknownValue("SjsCtLosslessIcon", text, reader);
								else
									target.Order = Convert.ToInt32(reader.Value);
								break;

							default:
								serializer.SkipUnknownProperty("SjsCtLosslessIcon", text, reader);
								break;
						}
						break;

					case Newtonsoft.Json.JsonToken.EndObject:
						return;

					default:
						throw serializer.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			} while (reader.Read());
		}

		/// <summary>
		/// Reads one decoration item into a StyleKey; it is shared by the cornerFold handling of
		/// both ReadCustomFormatterProperties and ReadDecorationProperties.
		/// </summary>
		private static StyleKey ReadDecorationItem(Newtonsoft.Json.JsonReader reader, UnknownValueHandler serializer)
		{
			if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
				reader.Read();

			var type = reader.TokenType;
			if (type != Newtonsoft.Json.JsonToken.StartObject)
			{
				serializer.SkipUnknownValue("SjsDecorationItem", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}

			var result = new StyleKey();
			int iDepth = reader.Depth;
			if (!reader.Read())
				throw serializer.CreateException("Error reading from JsonReader. File was truncated.");
			ReadDecorationItemProperties(reader, result, serializer);
			if (reader.Depth != iDepth)
				throw serializer.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			return result;
		}

		/// <summary>
		/// "size" and "position" are numeric and go to Size as a double and to Weight as an Int32,
		/// while "color" is kept as text in Name.
		/// </summary>
		private static void ReadDecorationItemProperties(Newtonsoft.Json.JsonReader reader, StyleKey target, UnknownValueHandler serializer)
		{
			do
			{
				switch(reader.TokenType)
				{
					case Newtonsoft.Json.JsonToken.PropertyName:
						string text = (string)reader.Value;
						switch (text)
						{
							case "size":
								if(!reader.Read())
									throw serializer.CreateException("Error reading from JsonReader. File was truncated.");

								if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
									target.Size = null;
								else if(reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
									serializer.SkipUnknownValue("SjsDecorationItem", text, reader);
								else
									target.Size = Convert.ToDouble(reader.Value);
								break;

							case "color":
								if(!reader.Read())
									throw serializer.CreateException("Error reading from JsonReader. File was truncated.");

								if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
									target.Name = null;
								else if(reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
									serializer.SkipUnknownValue("SjsDecorationItem", text, reader);
								else
									target.Name = Convert.ToString(reader.Value);
								break;

							// A position of 2.5 is stored as 2 and 3.5 as 4, because
							// Convert.ToInt32 rounds halves to the even neighbour.
							case "position":
								if(!reader.Read())
									throw serializer.CreateException("Error reading from JsonReader. File was truncated.");

								if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
									target.Weight = null;
								else if(reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
									serializer.SkipUnknownValue("SjsDecorationItem", text, reader);
								else
									target.Weight = Convert.ToInt32(reader.Value);
								break;

							default:
								serializer.SkipUnknownProperty("SjsDecorationItem", text, reader);
								break;
						}
						break;

					case Newtonsoft.Json.JsonToken.EndObject:
						return;

					default:
						throw serializer.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			} while (reader.Read());
		}
	}
}
