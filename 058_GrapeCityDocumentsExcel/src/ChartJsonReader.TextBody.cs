/*
 * Builds drawing and text-body model objects (cell anchors, anchor lists, paragraphs, body
 * properties, list styles, fonts, fills and bullets) from JSON read with a Newtonsoft
 * JsonTextReader. Every reader records the depth of the token it starts on, which is either a
 * property name or a StartObject. It then reads until an EndObject at that depth or shallower,
 * dispatching on property names. Nested objects go to other readers, which consume them up to
 * their closing token, so the caller's loop resumes right after them. Scalar properties are read
 * with one extra Read followed by a Convert call. Several enum and property readers only skip
 * their object and return a fixed default.
 */
using System;
using System.Collections.Generic;
using System.Text;
using GrapeCity.Documents.Excel.Drawing.OOModels;

namespace GrapeCity.Documents.Excel
{
	internal partial class ChartJsonReader
	{
		/// <summary>
		/// Reads a cell marker object into an AnchorMarker. Column and row indexes are 32-bit,
		/// offsets are 64-bit, and any property not listed keeps the AnchorMarker's default.
		/// </summary>
		public static AnchorMarker ReadCellMarker(Newtonsoft.Json.JsonTextReader reader)
		{
			AnchorMarker result = new AnchorMarker();
			// Called on the property name {"from": {...}} at depth 1, the inner object's EndObject
			// is also at depth 1, so the loop stops exactly there. Called on a StartObject, its
			// matching EndObject has the same depth, so both calling positions work.
			int depth = reader.Depth;
			while (reader.Read())
			{
				// Closing tokens of deeper nested objects have a greater depth and do not end the
				// loop. If the input runs out first, Read returns false and the partly filled
				// result is returned.
				if ((reader.TokenType == Newtonsoft.Json.JsonToken.EndObject) && (depth >= reader.Depth))
				{
					break;
				}
				if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
				{
					switch ((string)reader.Value)
					{
						case "col":
							reader.Read();
							// Convert.ToInt32 turns the boxed JSON number into an int. It throws
							// OverflowException for values outside the int range, and a JSON null
							// gives 0.
							result.ColIndex = Convert.ToInt32(reader.Value);
							break;
						case "colOff":
							reader.Read();
							// Offsets are read as Int64, so values larger than the int range are
							// still accepted here.
							result.ColOffset = Convert.ToInt64(reader.Value);
							break;
						case "row":
							reader.Read();
							result.RowIndex = Convert.ToInt32(reader.Value);
							break;
						case "rowOff":
							reader.Read();
							result.RowOffset = Convert.ToInt64(reader.Value);
							break;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Consumes the whole object without using any of its properties and always returns
		/// AnchorBehavior.twoCell.
		/// </summary>
		public static AnchorBehavior ReadEditAsMode(Newtonsoft.Json.JsonTextReader reader)
		{
			AnchorBehavior result = AnchorBehavior.twoCell;
			int depth = reader.Depth;
			while (reader.Read())
			{
				if ((reader.TokenType == Newtonsoft.Json.JsonToken.EndObject) && (depth >= reader.Depth))
				{
					break;
				}
				if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
				{
					// The value is discarded, and the loop exists only to advance the reader past
					// this object.
					_ = reader.Value;
				}
			}

			return result;
		}

		/// <summary>
		/// Reads a two-cell anchor. The two markers, the edit mode, the single shape payload, the
		/// alternate content and the client data each go to their own member. Nested values are
		/// handed to the matching reader, which leaves the reader on that value's closing token.
		/// </summary>
		public static TwoCellAnchor ReadTwoCellAnchor(Newtonsoft.Json.JsonTextReader reader)
		{
			TwoCellAnchor result = new TwoCellAnchor();
			int depth = reader.Depth;
			while (reader.Read())
			{
				if ((reader.TokenType == Newtonsoft.Json.JsonToken.EndObject) && (depth >= reader.Depth))
				{
					break;
				}
				if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
				{
					switch ((string)reader.Value)
					{
						case "from":
							{
								// The start marker is stored in Geometry as TwoCellAnchor declares
								// it.
								result.Geometry = ReadCellMarker(reader);
								break;
							}

						case "to":
							{
								// The end marker is stored in Chart as TwoCellAnchor declares it.
								// The "pic" case below writes Chart through the AnchoredShape view
								// instead.
								result.Chart = ReadCellMarker(reader);
								break;
							}

						case "editAs":
							{
								reader.Read();
								// The integer is cast straight to AnchorBehavior without a range
								// check, so a number with no named member is kept as it is.
								result.AnchorType = (AnchorBehavior)Convert.ToInt32(reader.Value);
								break;
							}

						case "sp":
							{
								result.Definition = ReadShape2(reader);
								break;
							}

						case "grpSp":
							{
								result.Group = ReadGroupShape(reader);
								break;
							}

						// The graphic frame is written through the AnchoredShape declaration of
						// Geometry, which is not the access path the "from" marker uses.
						case "graphicFrame":
							{
								((AnchoredShape)result).Geometry = ReadGraphicFrame2(reader);
								break;
							}

						case "cxnSp":
							{
								result.Connector = ReadConnectorShape(reader);
								break;
							}

						// The picture goes through the AnchoredShape view of Chart, keeping it
						// apart from the access used for the "to" marker.
						case "pic":
							{
								((AnchoredShape)result).Chart = ReadPictureShape(reader);
								break;
							}

						case "AlternateContent":
							{
								result.Grouping = ReadAlternateContent(reader);
								break;
							}

						case "clientData":
							{
								// Client data is stored in Visibility by way of
								// ReadWorksheetLocks.
								result.Visibility = ReadWorksheetLocks(reader);
								break;
							}
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Reads a one-cell anchor: a start marker plus an extent in place of an end marker,
		/// followed by the same shape and client-data cases as the other anchors.
		/// </summary>
		public static OneCellAnchor ReadOneCellAnchor(Newtonsoft.Json.JsonTextReader reader)
		{
			OneCellAnchor result = new OneCellAnchor();
			int depth = reader.Depth;
			while (reader.Read())
			{
				if ((reader.TokenType == Newtonsoft.Json.JsonToken.EndObject) && (depth >= reader.Depth))
				{
					break;
				}
				if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
				{
					switch ((string)reader.Value)
					{
						case "from":
							{
								// The start marker is written to Group as OneCellAnchor declares
								// it. A "grpSp" group shape is written through the AnchoredShape
								// view of Group instead.
								result.Group = ReadCellMarker(reader);
								break;
							}

						case "ext":
							{
								// The extent is written to Connector as OneCellAnchor declares it.
								// A "cxnSp" connector goes through the AnchoredShape view of
								// Connector.
								result.Connector = ReadExtentSize(reader);
								break;
							}

						case "sp":
							{
								result.Definition = ReadShape2(reader);
								break;
							}

						case "grpSp":
							{
								((AnchoredShape)result).Group = ReadGroupShape(reader);
								break;
							}

						case "graphicFrame":
							{
								result.Geometry = ReadGraphicFrame2(reader);
								break;
							}

						case "cxnSp":
							{
								((AnchoredShape)result).Connector = ReadConnectorShape(reader);
								break;
							}

						case "pic":
							{
								result.Chart = ReadPictureShape(reader);
								break;
							}

						case "AlternateContent":
							{
								result.Grouping = ReadAlternateContent(reader);
								break;
							}

						case "clientData":
							{
								result.Visibility = ReadWorksheetLocks(reader);
								break;
							}
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Reads an absolute anchor, placed by a point offset ("pos") and an extent ("ext") instead
		/// of cell markers.
		/// </summary>
		public static AbsoluteAnchor ReadAbsoluteAnchor(Newtonsoft.Json.JsonTextReader reader)
		{
			AbsoluteAnchor result = new AbsoluteAnchor();
			int depth = reader.Depth;
			while (reader.Read())
			{
				if ((reader.TokenType == Newtonsoft.Json.JsonToken.EndObject) && (depth >= reader.Depth))
				{
					break;
				}
				if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
				{
					switch ((string)reader.Value)
					{
						case "pos":
							{
								// The position is written to Definition as AbsoluteAnchor declares
								// it. An "sp" shape below is written through the AnchoredShape
								// view of Definition.
								result.Definition = ReadPointOffset(reader);
								break;
							}

						case "ext":
							{
								// The extent goes to Group, and a "grpSp" group shape is written
								// through the AnchoredShape view of Group.
								result.Group = ReadExtentSize(reader);
								break;
							}

						case "sp":
							{
								((AnchoredShape)result).Definition = ReadShape2(reader);
								break;
							}

						case "grpSp":
							{
								((AnchoredShape)result).Group = ReadGroupShape(reader);
								break;
							}

						case "graphicFrame":
							{
								result.Geometry = ReadGraphicFrame2(reader);
								break;
							}

						case "cxnSp":
							{
								result.Connector = ReadConnectorShape(reader);
								break;
							}

						case "pic":
							{
								result.Chart = ReadPictureShape(reader);
								break;
							}

						case "AlternateContent":
							{
								result.Grouping = ReadAlternateContent(reader);
								break;
							}

						case "clientData":
							{
								result.Visibility = ReadWorksheetLocks(reader);
								break;
							}
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Collects the anchors in the "AnchorBaseList" array into a ShapeCollection, in array
		/// order. Every other property is walked over without being used.
		/// </summary>
		public static ShapeCollection ReadAnchorList(Newtonsoft.Json.JsonTextReader reader)
		{
			ShapeCollection result = new ShapeCollection();
			int depth = reader.Depth;
			while (reader.Read())
			{
				if ((reader.TokenType == Newtonsoft.Json.JsonToken.EndObject) && (depth >= reader.Depth))
				{
					break;
				}
				if ((reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName) && ((string)reader.Value == "AnchorBaseList"))
				{
					// Moves onto the StartArray token, so arrayDepth is the array's own depth, and
					// its EndArray closes the inner loop.
					reader.Read();
					int arrayDepth = reader.Depth;
					while (reader.Read())
					{
						if ((reader.TokenType == Newtonsoft.Json.JsonToken.EndArray) && (arrayDepth >= reader.Depth))
						{
							break;
						}
						// Each object element is read as a plain AnchoredShape, even when it came
						// from a specific anchor kind. Non-object elements are skipped.
						if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject)
						{
							result.Shapes.Add(ReadAnchorBase(reader));
						}
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Reads an anchor that has no position data, handling only the shape payload, alternate
		/// content and client data. It is the reader used for each element of an anchor list.
		/// </summary>
		public static AnchoredShape ReadAnchorBase(Newtonsoft.Json.JsonTextReader reader)
		{
			AnchoredShape result = new AnchoredShape();
			int depth = reader.Depth;
			while (reader.Read())
			{
				if ((reader.TokenType == Newtonsoft.Json.JsonToken.EndObject) && (depth >= reader.Depth))
				{
					break;
				}
				if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
				{
					switch ((string)reader.Value)
					{
						case "sp":
							{
								result.Definition = ReadShape2(reader);
								break;
							}

						case "grpSp":
							{
								result.Group = ReadGroupShape(reader);
								break;
							}

						case "graphicFrame":
							{
								result.Geometry = ReadGraphicFrame2(reader);
								break;
							}

						case "cxnSp":
							{
								result.Connector = ReadConnectorShape(reader);
								break;
							}

						case "pic":
							{
								result.Chart = ReadPictureShape(reader);
								break;
							}

						case "AlternateContent":
							{
								result.Grouping = ReadAlternateContent(reader);
								break;
							}

						case "clientData":
							{
								result.Visibility = ReadWorksheetLocks(reader);
								break;
							}
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Reads one paragraph. Its properties go to PrimaryLayer, its runs to Items, and the
		/// end-of-paragraph run properties to SecondaryLayer.
		/// </summary>
		public static ShapeLayers ReadParagraph(Newtonsoft.Json.JsonTextReader reader)
		{
			ShapeLayers result = new ShapeLayers();
			int depth = reader.Depth;
			while (reader.Read())
			{
				if ((reader.TokenType == Newtonsoft.Json.JsonToken.EndObject) && (depth >= reader.Depth))
				{
					break;
				}
				if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
				{
					switch ((string)reader.Value)
					{
						case "pPr":
							{
								result.PrimaryLayer = ReadParagraphProperties(reader);
								break;
							}

						case "elements":
							{
								// A new list is built for each "elements" property, so if the
								// property appears twice, the last array replaces the first.
								var items = new List<DrawingBaseOptions>();
								reader.Read();
								int arrayDepth = reader.Depth;
								while (reader.Read())
								{
									if ((reader.TokenType == Newtonsoft.Json.JsonToken.EndArray) && (arrayDepth >= reader.Depth))
									{
										break;
									}
									if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject)
									{
										DrawingBaseOptions element = ReadRunElement(reader);
										// Run elements that ReadRunElement returns as null are
										// dropped, so Items can hold fewer entries than the JSON
										// array.
										if (element != null)
										{
											items.Add(element);
										}
									}
								}

								result.Items = items;
								break;
							}

						case "endParaRPr":
							{
								result.SecondaryLayer = ReadRunProperties(reader);
								break;
							}
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Skips the object and always returns VerticalAnchor2.Top2.
		/// </summary>
		public static VerticalAnchor2 ReadTextAnchorMode(Newtonsoft.Json.JsonTextReader reader)
		{
			VerticalAnchor2 result = VerticalAnchor2.Top2;
			int depth = reader.Depth;
			while (reader.Read())
			{
				if ((reader.TokenType == Newtonsoft.Json.JsonToken.EndObject) && (depth >= reader.Depth))
				{
					break;
				}
				if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
				{
					_ = reader.Value;
				}
			}

			return result;
		}

		/// <summary>
		/// Skips the object and always returns TextOverflowMode.overflow.
		/// </summary>
		public static TextOverflowMode ReadVertOverflowMode(Newtonsoft.Json.JsonTextReader reader)
		{
			TextOverflowMode result = TextOverflowMode.overflow;
			int depth = reader.Depth;
			while (reader.Read())
			{
				if ((reader.TokenType == Newtonsoft.Json.JsonToken.EndObject) && (depth >= reader.Depth))
				{
					break;
				}
				if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
				{
					_ = reader.Value;
				}
			}

			return result;
		}

		/// <summary>
		/// Skips the object and always returns TextClipMode.overflow.
		/// </summary>
		public static TextClipMode ReadHorzOverflowMode(Newtonsoft.Json.JsonTextReader reader)
		{
			TextClipMode result = TextClipMode.overflow;
			int depth = reader.Depth;
			while (reader.Read())
			{
				if ((reader.TokenType == Newtonsoft.Json.JsonToken.EndObject) && (depth >= reader.Depth))
				{
					break;
				}
				if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
				{
					_ = reader.Value;
				}
			}

			return result;
		}

		/// <summary>
		/// Skips the object and always returns TextDirection2.Horizontal2.
		/// </summary>
		public static Drawing.OOModels.TextDirection2 ReadVerticalTextMode(Newtonsoft.Json.JsonTextReader reader)
		{
			Drawing.OOModels.TextDirection2 result = Drawing.OOModels.TextDirection2.Horizontal2;
			int depth = reader.Depth;
			while (reader.Read())
			{
				if ((reader.TokenType == Newtonsoft.Json.JsonToken.EndObject) && (depth >= reader.Depth))
				{
					break;
				}
				if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
				{
					_ = reader.Value;
				}
			}

			return result;
		}

		/// <summary>
		/// Skips the object and always returns TextWrapMode.none.
		/// </summary>
		public static TextWrapMode ReadWrapMode(Newtonsoft.Json.JsonTextReader reader)
		{
			TextWrapMode result = TextWrapMode.none;
			int depth = reader.Depth;
			while (reader.Read())
			{
				if ((reader.TokenType == Newtonsoft.Json.JsonToken.EndObject) && (depth >= reader.Depth))
				{
					break;
				}
				if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
				{
					_ = reader.Value;
				}
			}

			return result;
		}

		/// <summary>
		/// Reads a list style. The default paragraph properties plus nine level entries fill Layer1
		/// to Layer10, and the extension list goes to StyleRef.
		/// </summary>
		public static ShapeStyleSet ReadListStyles(Newtonsoft.Json.JsonTextReader reader)
		{
			ShapeStyleSet result = new ShapeStyleSet();
			int depth = reader.Depth;
			while (reader.Read())
			{
				if ((reader.TokenType == Newtonsoft.Json.JsonToken.EndObject) && (depth >= reader.Depth))
				{
					break;
				}
				if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
				{
					switch ((string)reader.Value)
					{
						case "defPPr":
							{
								result.Layer1 = ReadParagraphProperties(reader);
								break;
							}

						// Level n lands in Layer n+1: lvl1pPr goes to Layer2, and so on up to
						// lvl9pPr in Layer10, because Layer1 holds defPPr.
						case "lvl1pPr":
							{
								result.Layer2 = ReadParagraphProperties(reader);
								break;
							}

						case "lvl2pPr":
							{
								result.Layer3 = ReadParagraphProperties(reader);
								break;
							}

						case "lvl3pPr":
							{
								result.Layer4 = ReadParagraphProperties(reader);
								break;
							}

						case "lvl4pPr":
							{
								result.Layer5 = ReadParagraphProperties(reader);
								break;
							}

						case "lvl5pPr":
							{
								result.Layer6 = ReadParagraphProperties(reader);
								break;
							}

						case "lvl6pPr":
							{
								result.Layer7 = ReadParagraphProperties(reader);
								break;
							}

						case "lvl7pPr":
							{
								result.Layer8 = ReadParagraphProperties(reader);
								break;
							}

						case "lvl8pPr":
							{
								result.Layer9 = ReadParagraphProperties(reader);
								break;
							}

						case "lvl9pPr":
							{
								result.Layer10 = ReadParagraphProperties(reader);
								break;
							}

						case "extLst":
							{
								result.StyleRef = ReadExtensionList(reader);
								break;
							}
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Reads the normal autofit settings, with fontScale stored as Maximum and lnSpcReduction
		/// stored as Minimum. Both are read by ReadIntegerValue with its flag set to true.
		/// </summary>
		public static PlotLimits ReadNormAutofit(Newtonsoft.Json.JsonTextReader reader)
		{
			PlotLimits result = new PlotLimits();
			int depth = reader.Depth;
			while (reader.Read())
			{
				if ((reader.TokenType == Newtonsoft.Json.JsonToken.EndObject) && (depth >= reader.Depth))
				{
					break;
				}
				if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
				{
					switch ((string)reader.Value)
					{
						case "fontScale":
							{
								result.Maximum = ReadIntegerValue(reader, true);
								break;
							}

						case "lnSpcReduction":
							{
								result.Minimum = ReadIntegerValue(reader, true);
								break;
							}
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Returns a new marker object without moving the reader. The caller's loop therefore walks
		/// over the value itself: the closing brace of an empty object is deeper than the caller's
		/// starting depth, so it does not end the caller's loop.
		/// </summary>
		public static SimpleCloneable ReadSpAutofit(Newtonsoft.Json.JsonTextReader reader)
		{
			return new SimpleCloneable();
		}

		/// <summary>
		/// Like ReadSpAutofit, this leaves the reader on the property name and returns a new
		/// object, so the caller's loop steps over the value.
		/// </summary>
		public static OtherCloneable ReadNoAutofit(Newtonsoft.Json.JsonTextReader reader)
		{
			return new OtherCloneable();
		}

		/// <summary>
		/// Reads body properties into a ShapeTextProperties. Nested objects are delegated to other
		/// readers, and scalar attributes are converted in place. Enum-valued attributes are cast
		/// straight from integers without a range check.
		/// </summary>
		public static ShapeTextProperties ReadBodyProperties(Newtonsoft.Json.JsonTextReader reader, bool setDefaultRotation = false)
		{
			ShapeTextProperties result = new ShapeTextProperties();
			int depth = reader.Depth;
			// The preset rotation applies only when this method runs. A "rot" property replaces it
			// if present.
			if (setDefaultRotation)
			{
				result.Rotation = -60000000;
			}

			while (reader.Read())
			{
				if ((reader.TokenType == Newtonsoft.Json.JsonToken.EndObject) && (depth >= reader.Depth))
				{
					break;
				}
				if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
				{
					switch ((string)reader.Value)
					{
						case "prstTxWarp":
							{
								result.ShapeStyle = ReadPresetShape(reader);
								break;
							}

						case "noAutofit":
							{
								result.Fill = ReadNoAutofit(reader);
								break;
							}

						case "normAutofit":
							{
								result.Line = ReadNormAutofit(reader);
								break;
							}

						case "spAutoFit":
							{
								result.Effects = ReadSpAutofit(reader);
								break;
							}

						case "scene3d":
							{
								result.Geometry = ReadScene3D(reader);
								break;
							}

						case "sp3d":
							{
								result.Transform = ReadShape3D(reader);
								break;
							}

						case "flatTx":
							{
								result.Text = ReadPoint3D2(reader);
								break;
							}

						case "extLst":
							{
								result.Layout = ReadExtensionList(reader);
								break;
							}

						case "rot":
							{
								reader.Read();
								// The JSON value is multiplied by 60000, so "rot": 45 is stored as
								// 2,700,000 and "rot": -90 as -5,400,000.
								result.Rotation = Convert.ToInt32(reader.Value) * 60000;
								break;
							}

						case "spcFirstLastPara":
							{
								reader.Read();
								result.AutoSize = Convert.ToBoolean(reader.Value);
								break;
							}

						case "vertOverflow":
							{
								reader.Read();
								// The vertical overflow value is stored in HorizontalOverflow as a
								// TextOverflowMode.
								result.HorizontalOverflow = (TextOverflowMode)Convert.ToInt32(reader.Value);
								break;
							}

						case "horzOverflow":
							{
								reader.Read();
								// The horizontal overflow value is stored in VerticalOverflow as a
								// TextClipMode.
								result.VerticalOverflow = (TextClipMode)Convert.ToInt32(reader.Value);
								break;
							}

						case "vert":
							{
								reader.Read();
								// The "vert" text direction goes to HorizontalAlignment, and the
								// "wrap" mode goes to Capitalization below.
								result.HorizontalAlignment = (Drawing.OOModels.TextDirection2)Convert.ToInt32(reader.Value);
								break;
							}

						case "wrap":
							{
								reader.Read();
								result.Capitalization = (TextWrapMode)Convert.ToInt32(reader.Value);
								break;
							}

						case "lIns":
							{
								reader.Read();
								// The four insets are stored exactly as read, with no unit
								// conversion, unlike "rot".
								result.LeftInset = Convert.ToInt32(reader.Value);
								break;
							}

						case "tIns":
							{
								reader.Read();
								result.TopInset = Convert.ToInt32(reader.Value);
								break;
							}

						case "rIns":
							{
								reader.Read();
								result.RightInset = Convert.ToInt32(reader.Value);
								break;
							}

						case "bIns":
							{
								reader.Read();
								result.BottomInset = Convert.ToInt32(reader.Value);
								break;
							}

						case "numCol":
							{
								reader.Read();
								result.Columns = Convert.ToInt32(reader.Value);
								break;
							}

						case "spcCol":
							{
								reader.Read();
								result.ColumnSpacing = Convert.ToInt32(reader.Value);
								break;
							}

						case "rtlCol":
							{
								reader.Read();
								// Boolean attributes use Convert.ToBoolean, so a JSON null gives
								// false, and a string value must be "true" or "false" or the call
								// throws a FormatException.
								result.Rtl = Convert.ToBoolean(reader.Value);
								break;
							}

						case "fromWordArt":
							{
								reader.Read();
								result.Kerning = Convert.ToBoolean(reader.Value);
								break;
							}

						case "anchor":
							{
								reader.Read();
								result.Anchor = (VerticalAnchor2)Convert.ToInt32(reader.Value);
								break;
							}

						case "anchorCtr":
							{
								reader.Read();
								result.Italic = Convert.ToBoolean(reader.Value);
								break;
							}

						case "forceAA":
							{
								reader.Read();
								result.Strikethrough = Convert.ToBoolean(reader.Value);
								break;
							}

						case "upright":
							{
								reader.Read();
								result.SmallCaps = Convert.ToBoolean(reader.Value);
								break;
							}

						case "compatLnSpc":
							{
								reader.Read();
								result.Superscript = Convert.ToBoolean(reader.Value);
								break;
							}
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Reads a text body: body properties, list style, and the paragraph array. The
		/// setDefaultRotation flag is passed on to ReadBodyProperties.
		/// </summary>
		public static ShapeContainer ReadTextBody(Newtonsoft.Json.JsonTextReader reader, bool setDefaultRotation = false)
		{
			ShapeContainer result = new ShapeContainer();
			// Shape is created up front, so a body with no "bodyPr" still has a non-null Shape.
			// That placeholder never gets the preset rotation, because only ReadBodyProperties
			// applies it.
			result.Shape = new ShapeTextProperties();
			int depth = reader.Depth;
			while (reader.Read())
			{
				if ((reader.TokenType == Newtonsoft.Json.JsonToken.EndObject) && (depth >= reader.Depth))
				{
					break;
				}
				if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
				{
					switch ((string)reader.Value)
					{
						case "bodyPr":
							{
								result.Shape = ReadBodyProperties(reader, setDefaultRotation);
								break;
							}

						case "lstStyle":
							{
								result.Binding = ReadListStyles(reader);
								break;
							}

						case "p":
							{
								var items = new List<ShapeLayers>();
								// Moves onto the StartArray, so arrayDepth matches the array's
								// EndArray. Each object element becomes one paragraph, in order.
								reader.Read();
								int arrayDepth = reader.Depth;
								while (reader.Read())
								{
									if ((reader.TokenType == Newtonsoft.Json.JsonToken.EndArray) && (arrayDepth >= reader.Depth))
									{
										break;
									}
									if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject)
									{
										items.Add(ReadParagraph(reader));
									}
								}

								// Items is replaced with each "p" property, so if "p" appears
								// twice only the last array is kept.
								result.Items = items;
								break;
							}
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Skips the object and always returns AutoNumberScheme.alphaLcParenBoth.
		/// </summary>
		public static AutoNumberScheme ReadAutoNumberType(Newtonsoft.Json.JsonTextReader reader)
		{
			AutoNumberScheme result = AutoNumberScheme.alphaLcParenBoth;
			int depth = reader.Depth;
			while (reader.Read())
			{
				if ((reader.TokenType == Newtonsoft.Json.JsonToken.EndObject) && (depth >= reader.Depth))
				{
					break;
				}
				if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
				{
					_ = reader.Value;
				}
			}

			return result;
		}

		/// <summary>
		/// Consumes the object and returns an empty ShapeOutlineOptions, since no property is used.
		/// </summary>
		public static ShapeOutlineOptions ReadBulletFontProperties(Newtonsoft.Json.JsonTextReader reader)
		{
			ShapeOutlineOptions result = new ShapeOutlineOptions();
			int depth = reader.Depth;
			while (reader.Read())
			{
				if ((reader.TokenType == Newtonsoft.Json.JsonToken.EndObject) && (depth >= reader.Depth))
				{
					break;
				}
				if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
				{
					_ = reader.Value;
				}
			}

			return result;
		}

		/// <summary>
		/// Consumes the object and returns an empty ShapeEffectOptions2.
		/// </summary>
		public static ShapeEffectOptions2 ReadBulletColorProperties(Newtonsoft.Json.JsonTextReader reader)
		{
			ShapeEffectOptions2 result = new ShapeEffectOptions2();
			int depth = reader.Depth;
			while (reader.Read())
			{
				if ((reader.TokenType == Newtonsoft.Json.JsonToken.EndObject) && (depth >= reader.Depth))
				{
					break;
				}
				if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
				{
					_ = reader.Value;
				}
			}

			return result;
		}

		/// <summary>
		/// Unlike ReadNormAutofit, this advances one token before calling ReadIntegerValue, passing
		/// false as the flag. It reads no closing token of its own.
		/// </summary>
		public static FlaggedEvfValue ReadTextSpacingPoints(Newtonsoft.Json.JsonTextReader reader)
		{
			var result = new FlaggedEvfValue();
			reader.Read();
			result.Value = ReadIntegerValue(reader, false);
			return result;
		}

		public static FlaggedIntValue ReadTextSpacingValue(Newtonsoft.Json.JsonTextReader reader)
		{
			var result = new FlaggedIntValue();
			reader.Read();
			// Reads exactly one value token and does not loop, so it expects to be called on a
			// property whose value is a scalar.
			result.Number = Convert.ToInt32(reader.Value);
			return result;
		}

		/// <summary>
		/// Consumes the object and returns an empty ShapeMargins.
		/// </summary>
		public static ShapeMargins ReadBulletTypeface(Newtonsoft.Json.JsonTextReader reader)
		{
			ShapeMargins result = new ShapeMargins();
			int depth = reader.Depth;
			while (reader.Read())
			{
				if ((reader.TokenType == Newtonsoft.Json.JsonToken.EndObject) && (depth >= reader.Depth))
				{
					break;
				}
				if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
				{
					_ = reader.Value;
				}
			}

			return result;
		}

		/// <summary>
		/// Reads automatic numbering. The scheme is cast into LineStyle and the start number goes
		/// into Weight, and each keeps its default if absent.
		/// </summary>
		public static ShapeLine2 ReadAutoNumbering(Newtonsoft.Json.JsonTextReader reader)
		{
			var result = new ShapeLine2();
			int depth = reader.Depth;
			while (reader.Read())
			{
				if ((reader.TokenType == Newtonsoft.Json.JsonToken.EndObject) && (depth >= reader.Depth))
				{
					break;
				}
				if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
				{
					switch ((string)reader.Value)
					{
						case "type":
							reader.Read();
							result.LineStyle = (AutoNumberScheme)Convert.ToInt32(reader.Value);
							break;
						case "startAt":
							reader.Read();
							result.Weight = Convert.ToInt32(reader.Value);
							break;
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Reads a bullet character object, keeping only "char", which it stores as
		/// AlternativeText.
		/// </summary>
		public static ShapeAltText2 ReadBulletCharacter(Newtonsoft.Json.JsonTextReader reader)
		{
			ShapeAltText2 result = new ShapeAltText2();
			int depth = reader.Depth;
			while (reader.Read())
			{
				if ((reader.TokenType == Newtonsoft.Json.JsonToken.EndObject) && (depth >= reader.Depth))
				{
					break;
				}
				if ((reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName) && ((string)reader.Value == "char"))
				{
					// ReadAsString advances onto the value and returns it as a string, which is
					// null for a JSON null.
					result.AlternativeText = reader.ReadAsString();
				}
			}

			return result;
		}

		/// <summary>
		/// Reads a picture bullet. Its "blip" object is stored in Border, and all other properties
		/// are skipped.
		/// </summary>
		public static ShapeBorder ReadBlipBullet(Newtonsoft.Json.JsonTextReader reader)
		{
			ShapeBorder result = new ShapeBorder();
			int depth = reader.Depth;
			while (reader.Read())
			{
				if ((reader.TokenType == Newtonsoft.Json.JsonToken.EndObject) && (depth >= reader.Depth))
				{
					break;
				}
				if ((reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName) && ((string)reader.Value == "blip"))
				{
					result.Border = ReadBlip(reader);
				}
			}

			return result;
		}

		/// <summary>
		/// Consumes the object and returns an empty ShapeShadow.
		/// </summary>
		public static ShapeShadow ReadPictureLocks(Newtonsoft.Json.JsonTextReader reader)
		{
			ShapeShadow result = new ShapeShadow();
			int depth = reader.Depth;
			while (reader.Read())
			{
				if ((reader.TokenType == Newtonsoft.Json.JsonToken.EndObject) && (depth >= reader.Depth))
				{
					break;
				}
				if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
				{
					_ = reader.Value;
				}
			}

			return result;
		}

		/// <summary>
		/// Reads a font description: the typeface name, panose as UTF-8 bytes of its string, and
		/// pitch family and charset as signed bytes.
		/// </summary>
		public static ShapeImageData ReadTextFont(Newtonsoft.Json.JsonTextReader reader)
		{
			ShapeImageData result = new ShapeImageData();
			int depth = reader.Depth;
			while (reader.Read())
			{
				if ((reader.TokenType == Newtonsoft.Json.JsonToken.EndObject) && (depth >= reader.Depth))
				{
					break;
				}
				if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
				{
					switch ((string)reader.Value)
					{
						case "typeface":
							{
								result.ImageName = reader.ReadAsString();
								break;
							}

						case "panose":
							{
								// The panose string is kept as its UTF-8 bytes, not decoded. A
								// JSON null would make ReadAsString return null, and
								// Encoding.GetBytes throws ArgumentNullException for null.
								result.ImageBytes = Encoding.UTF8.GetBytes(reader.ReadAsString());
								break;
							}

						case "pitchFamily":
							{
								reader.Read();
								// Convert.ToSByte accepts only -128 to 127, so 34 is stored, while
								// 130 throws an OverflowException; the charset below follows the
								// same rule.
								result.Compression = Convert.ToSByte(reader.Value);
								break;
							}

						case "charset":
							{
								reader.Read();
								result.Level = Convert.ToSByte(reader.Value);
								break;
							}
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Skips the object and always returns UnderlineStyle.none.
		/// </summary>
		public static UnderlineStyle ReadLineEndType2(Newtonsoft.Json.JsonTextReader reader)
		{
			UnderlineStyle result = UnderlineStyle.none;
			int depth = reader.Depth;
			while (reader.Read())
			{
				if ((reader.TokenType == Newtonsoft.Json.JsonToken.EndObject) && (depth >= reader.Depth))
				{
					break;
				}
				if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
				{
					_ = reader.Value;
				}
			}

			return result;
		}

		/// <summary>
		/// Consumes the object and returns an empty ShapeGlow.
		/// </summary>
		public static ShapeGlow ReadLineProperties(Newtonsoft.Json.JsonTextReader reader)
		{
			ShapeGlow result = new ShapeGlow();
			int depth = reader.Depth;
			while (reader.Read())
			{
				if ((reader.TokenType == Newtonsoft.Json.JsonToken.EndObject) && (depth >= reader.Depth))
				{
					break;
				}
				if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
				{
					_ = reader.Value;
				}
			}

			return result;
		}

		/// <summary>
		/// Consumes the object and returns an empty ShapeReflection.
		/// </summary>
		public static ShapeReflection ReadEffectList2(Newtonsoft.Json.JsonTextReader reader)
		{
			ShapeReflection result = new ShapeReflection();
			int depth = reader.Depth;
			while (reader.Read())
			{
				if ((reader.TokenType == Newtonsoft.Json.JsonToken.EndObject) && (depth >= reader.Depth))
				{
					break;
				}
				if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
				{
					_ = reader.Value;
				}
			}

			return result;
		}

		/// <summary>
		/// Reads a fill choice, storing each kind of fill in its own member of ShapeRunFormatting.
		/// If several kinds appear, all of them are kept, since no case clears another.
		/// </summary>
		public static ShapeRunFormatting ReadFillProperties(Newtonsoft.Json.JsonTextReader reader)
		{
			ShapeRunFormatting result = new ShapeRunFormatting();
			int depth = reader.Depth;
			while (reader.Read())
			{
				if ((reader.TokenType == Newtonsoft.Json.JsonToken.EndObject) && (depth >= reader.Depth))
				{
					break;
				}
				if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
				{
					switch ((string)reader.Value)
					{
						case "noFill":
							{
								result.Font = ReadOptionalFlag(reader);
								break;
							}

						case "solidFill":
							{
								result.Color = ReadLineColor(reader);
								break;
							}

						case "gradFill":
							{
								result.Highlight = ReadGradientFill(reader);
								break;
							}

						case "blipFill":
							{
								result.Spacing = ReadBlipFill(reader);
								break;
							}

						case "pattFill":
							{
								result.Outline = ReadPatternFill(reader);
								break;
							}

						case "grpFill":
							{
								result.Shadow = ReadColorChoice3(reader);
								break;
							}
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Skips the object and always returns StrikeStyle.noStrike.
		/// </summary>
		public static StrikeStyle ReadStrikeMode(Newtonsoft.Json.JsonTextReader reader)
		{
			StrikeStyle result = StrikeStyle.noStrike;
			int depth = reader.Depth;
			while (reader.Read())
			{
				if ((reader.TokenType == Newtonsoft.Json.JsonToken.EndObject) && (depth >= reader.Depth))
				{
					break;
				}
				if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
				{
					_ = reader.Value;
				}
			}

			return result;
		}

		/// <summary>
		/// Skips the object and always returns CapsStyle.none.
		/// </summary>
		public static CapsStyle ReadCapsMode(Newtonsoft.Json.JsonTextReader reader)
		{
			CapsStyle result = CapsStyle.none;
			int depth = reader.Depth;
			while (reader.Read())
			{
				if ((reader.TokenType == Newtonsoft.Json.JsonToken.EndObject) && (depth >= reader.Depth))
				{
					break;
				}
				if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
				{
					_ = reader.Value;
				}
			}

			return result;
		}
	}
}
