/*
 * Turns DrawingML and chart XML fragments into model objects by forward-only XmlReader parsing,
 * matching elements and attributes by LocalName so any namespace prefix is accepted. Each public
 * method expects the reader on the start tag of its element. It fills a new model from that
 * element's attributes, then, where it has children, from the child elements, and returns the
 * model. Container readers pass each child to another reader here by its local name, so a data
 * source is read as reference, then cache, then points, and colors as choice or list, then
 * modifier set. Unknown attributes and children are skipped, missing ones leave the model's
 * defaults, and malformed numbers, booleans or enum names throw from the conversions used. The
 * readers share no state beyond the XmlReader, so the one ordering rule is that a child reader
 * must leave the reader where the parent's loop can continue.
 */
using System;
using System.Xml;
using GrapeCity.Documents.Excel.Drawing.OOModels;

namespace GrapeCity.Documents.Excel
{
    // The spreadsheet engine's NamedColor stands in the global namespace, which outranks this file's usings.
    using NamedColor = GrapeCity.Documents.Excel.Drawing.OOModels.NamedColor;

    /// <summary>
    /// Reads Office Open XML chart and drawing elements.
    /// </summary>
    internal partial class ChartXmlReader
    {
		/// <summary>
		/// Builds a color-modifier set from one element: its val attribute picks a NamedColor, and
		/// each recognised child is appended to the list for its kind. Two tint children give two
		/// ShapeEntries in document order, while the order between different kinds is not kept.
		/// </summary>
		public static GrapeCity.Documents.Excel.Drawing.OOModels.DrawingModelCollections ReadColorModifiers(XmlReader a)
		{
			GrapeCity.Documents.Excel.Drawing.OOModels.DrawingModelCollections @do = new GrapeCity.Documents.Excel.Drawing.OOModels.DrawingModelCollections();
			// An empty element with no attributes carries nothing, so the default set is returned
			// without moving the reader.
			if (a.IsEmptyElement && !a.HasAttributes)
			{
				return @do;
			}
			while (a.MoveToNextAttribute())
			{
				if (a.LocalName == "val")
				{
					// Enum.Parse is case-sensitive and throws on a name NamedColor lacks; a
					// numeric string is also accepted as that enum value.
					@do.ThemeSettings = (NamedColor)Enum.Parse(typeof(NamedColor), a.ReadContentAsString());
				}
			}
			// Returns from the attribute list to the element node, since IsEmptyElement and Depth
			// below must be read on the element, not on an attribute.
			a.MoveToElement();
			if (a.IsEmptyElement)
			{
				return @do;
			}
			// The element's own depth bounds the loop: any node at this depth or shallower is its
			// end tag or lies past it.
			int depth = a.Depth;
			bool move = false;
			// move is set by cases that use ReadElementContentAs*, which already advance past the
			// child; the loop then examines the current node instead of calling Read again. No
			// case in this method sets it, so every pass here reads.
			while (move || a.Read())
			{
				move = false;
				if (a.Depth <= depth)
				{
					break;
				}
				// Only element nodes are dispatched; text, comments and whitespace fall through to
				// the next Read.
				if (a.NodeType == XmlNodeType.Element)
				{
					switch (a.LocalName)
					{
					case "tint":
						@do.ShapeEntries.Add(ReadModifierValue(a));
						break;
					case "shade":
						@do.GroupEntries.Add(ReadModifierValue(a));
						break;
					case "comp":
						@do.ChartEntries.Add(ReadCompTransform(a));
						break;
					case "inv":
						@do.TextEntries.Add(ReadInvertTransform(a));
						break;
					case "gray":
						@do.FillEntries.Add(ReadGrayTransform(a));
						break;
					case "alpha":
						@do.FrameEntries.Add(ReadModifierValue(a));
						break;
					case "alphaMod":
						@do.PathEntries.Add(ReadNestedValue(a));
						break;
					case "alphaOff":
						@do.GuideEntries.Add(ReadOptionalValue(a));
						break;
					case "hue":
						@do.LayerEntries.Add(ReadIntSetting(a));
						break;
					case "hueMod":
						@do.AltPathEntries.Add(ReadNestedValue(a));
						break;
					case "hueOff":
						@do.HyperlinkEntries.Add(ReadIntValue2(a));
						break;
					case "sat":
						@do.LineSegments.Add(ReadStringValue2(a));
						break;
					case "satMod":
						@do.ArcSegments.Add(ReadStringValue2(a));
						break;
					case "satOff":
						@do.CurveSegments.Add(ReadStringValue2(a));
						break;
					case "lum":
						@do.CubicSegments.Add(ReadStringValue2(a));
						break;
					case "lumMod":
						@do.QuadSegments.Add(ReadStringValue2(a));
						break;
					case "lumOff":
						@do.CloseSegments.Add(ReadStringValue2(a));
						break;
					case "red":
						@do.MoveSegments.Add(ReadStringValue2(a));
						break;
					case "redMod":
						@do.StartSegments.Add(ReadStringValue2(a));
						break;
					case "redOff":
						@do.EndSegments.Add(ReadStringValue2(a));
						break;
					case "green":
						@do.LeftSegments.Add(ReadStringValue2(a));
						break;
					case "greenMod":
						@do.RightSegments.Add(ReadStringValue2(a));
						break;
					case "greenOff":
						@do.TopSegments.Add(ReadStringValue2(a));
						break;
					case "blue":
						@do.BottomSegments.Add(ReadStringValue2(a));
						break;
					case "blueMod":
						@do.InnerSegments.Add(ReadStringValue2(a));
						break;
					case "blueOff":
						@do.OuterSegments.Add(ReadStringValue2(a));
						break;
					case "gamma":
						@do.EffectEntries.Add(ReadGammaTransform(a));
						break;
					case "invGamma":
						@do.ImageEntries.Add(ReadAnyTransform(a));
						break;
					}
				}
				// Checked again after dispatch because, in readers that use ReadElementContentAs*,
				// the reader can already be on this element's end tag at this point.
				if (a.Depth <= depth)
				{
					break;
				}
			}
			// On normal exit the reader is on the end tag, where MoveToElement changes nothing; it
			// matters only if the reader was left on an attribute.
			a.MoveToElement();
			return @do;
		}

		/// <summary>
		/// Collects the ext children of an extension list; each ext is handed to ReadExtension
		/// together with the list itself rather than returning an entry.
		/// </summary>
		public static ShapeItemList ReadExtensionList(XmlReader a)
		{
			ShapeItemList @do = new ShapeItemList();
			if (a.IsEmptyElement && !a.HasAttributes)
			{
				return @do;
			}
			// Attributes are ignored here; only children matter, so an empty element returns the
			// empty list.
			if (a.IsEmptyElement)
			{
				return @do;
			}
			int depth = a.Depth;
			bool move = false;
			while (move || a.Read())
			{
				move = false;
				if (a.Depth <= depth)
				{
					break;
				}
				if (a.NodeType == XmlNodeType.Element && a.LocalName == "ext")
				{
					ChartXmlReader.ReadExtension(a, @do);
				}
				if (a.Depth <= depth)
				{
					break;
				}
			}
			a.MoveToElement();
			return @do;
		}

		/// <summary>
		/// Reads the sx and sy children into Start and End; a repeated child overwrites the earlier
		/// one, and a missing one leaves that property at its default.
		/// </summary>
		public static ConnectorEnds ReadTileScale(XmlReader a)
		{
			ConnectorEnds @do = new ConnectorEnds();
			if (a.IsEmptyElement && !a.HasAttributes)
			{
				return @do;
			}
			if (a.IsEmptyElement)
			{
				return @do;
			}
			int depth = a.Depth;
			bool move = false;
			while (move || a.Read())
			{
				move = false;
				if (a.Depth <= depth)
				{
					break;
				}
				if (a.NodeType == XmlNodeType.Element)
				{
					switch (a.LocalName)
					{
					case "sx":
						@do.Start = ReadCountAndDelta(a);
						break;
					case "sy":
						@do.End = ReadCountAndDelta(a);
						break;
					}
				}
				if (a.Depth <= depth)
				{
					break;
				}
			}
			a.MoveToElement();
			return @do;
		}

		/// <summary>
		/// Reads rot, flipH and flipV from attributes and the off and ext children. For example
		/// rot="5400000" flipH="1" gives Size 5400000 and HeadEnabled true, since
		/// ReadContentAsBoolean accepts 1 and 0 as well as true and false.
		/// </summary>
		public static LineEndSettings ReadTransform2D(XmlReader a)
		{
			LineEndSettings @do = new LineEndSettings();
			// An empty element without attributes goes straight to the final return with the
			// default object. Otherwise attributes are read first, and an element that then proves
			// empty returns before the child loop.
			if (!a.IsEmptyElement || a.HasAttributes)
			{
				while (a.MoveToNextAttribute())
				{
					switch (a.LocalName)
					{
					case "rot":
						// ReadContentAsInt throws on text that is not a whole number within Int32
						// range.
						@do.Size = a.ReadContentAsInt();
						break;
					case "flipH":
						@do.HeadEnabled = a.ReadContentAsBoolean();
						break;
					case "flipV":
						@do.TailEnabled = a.ReadContentAsBoolean();
						break;
					}
				}
				a.MoveToElement();
				if (a.IsEmptyElement)
				{
					return @do;
				}
				int depth = a.Depth;
				bool move = false;
				while (move || a.Read())
				{
					move = false;
					if (a.Depth <= depth)
					{
						break;
					}
					if (a.NodeType == XmlNodeType.Element)
					{
						switch (a.LocalName)
						{
						case "off":
							@do.HeadStyle = ReadOffset(a);
							break;
						case "ext":
							@do.TailStyle = ReadExtent(a);
							break;
						}
					}
					if (a.Depth <= depth)
					{
						break;
					}
				}
				a.MoveToElement();
				return @do;
			}
			return @do;
		}

		/// <summary>
		/// Same layout as ReadTransform2D with two more children: off and ext fill StartHead and
		/// StartTail, while chOff and chExt reuse ReadOffset and ReadExtent for EndHead and
		/// EndTail.
		/// </summary>
		public static LineEndPair ReadGroupTransform2D(XmlReader a)
		{
			LineEndPair @do = new LineEndPair();
			if (!a.IsEmptyElement || a.HasAttributes)
			{
				while (a.MoveToNextAttribute())
				{
					switch (a.LocalName)
					{
					case "rot":
						@do.Weight = a.ReadContentAsInt();
						break;
					case "flipH":
						@do.StartEnabled = a.ReadContentAsBoolean();
						break;
					case "flipV":
						@do.EndEnabled = a.ReadContentAsBoolean();
						break;
					}
				}
				a.MoveToElement();
				if (a.IsEmptyElement)
				{
					return @do;
				}
				int depth = a.Depth;
				bool move = false;
				while (move || a.Read())
				{
					move = false;
					if (a.Depth <= depth)
					{
						break;
					}
					if (a.NodeType == XmlNodeType.Element)
					{
						switch (a.LocalName)
						{
						case "off":
							@do.StartHead = ReadOffset(a);
							break;
						case "ext":
							@do.StartTail = ReadExtent(a);
							break;
						case "chOff":
							@do.EndHead = ReadOffset(a);
							break;
						case "chExt":
							@do.EndTail = ReadExtent(a);
							break;
						}
					}
					if (a.Depth <= depth)
					{
						break;
					}
				}
				a.MoveToElement();
				return @do;
			}
			return @do;
		}

		/// <summary>
		/// Reads x, y and z as 64-bit integers into Primary, Secondary and Tertiary; absent
		/// attributes keep the defaults. Only attributes are read: the reader goes back to the
		/// element, and any content inside it is left for the caller's loop.
		/// </summary>
		public static LongTriple ReadPoint3D(XmlReader a)
		{
			LongTriple @do = new LongTriple();
			if (!a.IsEmptyElement || a.HasAttributes)
			{
				while (a.MoveToNextAttribute())
				{
					switch (a.LocalName)
					{
					case "x":
						@do.Primary = a.ReadContentAsLong();
						break;
					case "y":
						@do.Secondary = a.ReadContentAsLong();
						break;
					case "z":
						@do.Tertiary = a.ReadContentAsLong();
						break;
					}
				}
				a.MoveToElement();
				return @do;
			}
			return @do;
		}

		/// <summary>
		/// Same form as ReadPoint3D, taking dx, dy and dz into a LongTriple2.
		/// </summary>
		public static LongTriple2 ReadOffset3D(XmlReader a)
		{
			LongTriple2 @do = new LongTriple2();
			if (!a.IsEmptyElement || a.HasAttributes)
			{
				while (a.MoveToNextAttribute())
				{
					switch (a.LocalName)
					{
					case "dx":
						@do.Primary = a.ReadContentAsLong();
						break;
					case "dy":
						@do.Secondary = a.ReadContentAsLong();
						break;
					case "dz":
						@do.Tertiary = a.ReadContentAsLong();
						break;
					}
				}
				a.MoveToElement();
				return @do;
			}
			return @do;
		}

		/// <summary>
		/// Reads lat, lon and rev as Int32 values, so text with a fractional part or beyond Int32
		/// range makes ReadContentAsInt throw.
		/// </summary>
		public static IntTriple ReadGeoLocation(XmlReader a)
		{
			IntTriple @do = new IntTriple();
			if (!a.IsEmptyElement || a.HasAttributes)
			{
				while (a.MoveToNextAttribute())
				{
					switch (a.LocalName)
					{
					case "lat":
						@do.Primary = a.ReadContentAsInt();
						break;
					case "lon":
						@do.Secondary = a.ReadContentAsInt();
						break;
					case "rev":
						@do.Tertiary = a.ReadContentAsInt();
						break;
					}
				}
				a.MoveToElement();
				return @do;
			}
			return @do;
		}

		/// <summary>
		/// Each of l, t, r and b is converted by ReadAttributeValue while the reader sits on that
		/// attribute, and the loop's MoveToNextAttribute continues from wherever that call leaves
		/// the reader.
		/// </summary>
		public static EdgeValues ReadPadding(XmlReader a)
		{
			EdgeValues @do = new EdgeValues();
			if (!a.IsEmptyElement || a.HasAttributes)
			{
				while (a.MoveToNextAttribute())
				{
					switch (a.LocalName)
					{
					case "l":
						@do.Left = ReadAttributeValue(a);
						break;
					case "t":
						@do.Top = ReadAttributeValue(a);
						break;
					case "r":
						@do.Right = ReadAttributeValue(a);
						break;
					case "b":
						@do.Bottom = ReadAttributeValue(a);
						break;
					}
				}
				a.MoveToElement();
				return @do;
			}
			return @do;
		}

		/// <summary>
		/// Reads one color choice: each color element kind sets its own property, so a later
		/// element of the same kind replaces an earlier one while different kinds are kept side by
		/// side.
		/// </summary>
		public static GrapeCity.Documents.Excel.Drawing.OOModels.ShapeProperties ReadColorChoice(XmlReader a)
		{
			GrapeCity.Documents.Excel.Drawing.OOModels.ShapeProperties @do = new GrapeCity.Documents.Excel.Drawing.OOModels.ShapeProperties();
			if (a.IsEmptyElement && !a.HasAttributes)
			{
				return @do;
			}
			if (a.IsEmptyElement)
			{
				return @do;
			}
			int depth = a.Depth;
			bool move = false;
			while (move || a.Read())
			{
				move = false;
				if (a.Depth <= depth)
				{
					break;
				}
				if (a.NodeType == XmlNodeType.Element)
				{
					switch (a.LocalName)
					{
					case "scrgbClr":
						@do.Fill = ReadRgbColor(a);
						break;
					case "srgbClr":
						@do.Line = ReadSpreadsheetColor(a);
						break;
					case "hslClr":
						@do.Shadow = ReadHslColor(a);
						break;
					case "sysClr":
						@do.Glow = ReadSystemColor(a);
						break;
					case "schemeClr":
						@do.SoftEdge = ReadPresetColor(a);
						break;
					case "prstClr":
						// prstClr goes through ReadColorModifiers above, which takes a NamedColor
						// from val and any modifier children.
						@do.ThreeD = ReadColorModifiers(a);
						break;
					}
				}
				if (a.Depth <= depth)
				{
					break;
				}
			}
			a.MoveToElement();
			return @do;
		}

		/// <summary>
		/// List counterpart of ReadColorChoice: the same six element names are appended to per-kind
		/// lists, so repeats accumulate, with document order kept only within each list.
		/// </summary>
		public static ShapeListSet ReadColorList(XmlReader a)
		{
			ShapeListSet @do = new ShapeListSet();
			if (a.IsEmptyElement && !a.HasAttributes)
			{
				return @do;
			}
			if (a.IsEmptyElement)
			{
				return @do;
			}
			int depth = a.Depth;
			bool move = false;
			while (move || a.Read())
			{
				move = false;
				if (a.Depth <= depth)
				{
					break;
				}
				if (a.NodeType == XmlNodeType.Element)
				{
					switch (a.LocalName)
					{
					case "scrgbClr":
						@do.ShapeStyles.Add(ReadRgbColor(a));
						break;
					case "srgbClr":
						@do.BodyStyles.Add(ReadSpreadsheetColor(a));
						break;
					case "hslClr":
						@do.TextStyles.Add(ReadHslColor(a));
						break;
					case "sysClr":
						@do.LineStyles.Add(ReadSystemColor(a));
						break;
					case "schemeClr":
						@do.FrameStyles.Add(ReadPresetColor(a));
						break;
					case "prstClr":
						@do.DrawingModels.Add(ReadColorModifiers(a));
						break;
					}
				}
				if (a.Depth <= depth)
				{
					break;
				}
			}
			a.MoveToElement();
			return @do;
		}

		/// <summary>
		/// Reads embed and name as strings and builtIn as a boolean; only attributes are read.
		/// </summary>
		public static TextSettings ReadSoundFile(XmlReader a)
		{
			TextSettings @do = new TextSettings();
			if (!a.IsEmptyElement || a.HasAttributes)
			{
				while (a.MoveToNextAttribute())
				{
					switch (a.LocalName)
					{
					case "embed":
						@do.Text = a.ReadContentAsString();
						break;
					case "name":
						@do.AltText = a.ReadContentAsString();
						break;
					case "builtIn":
						@do.Visible = a.ReadContentAsBoolean();
						break;
					}
				}
				a.MoveToElement();
				return @do;
			}
			return @do;
		}

		/// <summary>
		/// Reads hyperlink attributes into a TextBodyProperties, five as strings and history,
		/// highlightClick and endSnd as booleans. Then the snd child goes through ReadSoundFile and
		/// extLst through ReadExtensionList.
		/// </summary>
		public static TextBodyProperties ReadHyperlink(XmlReader a)
		{
			TextBodyProperties @do = new TextBodyProperties();
			if (!a.IsEmptyElement || a.HasAttributes)
			{
				while (a.MoveToNextAttribute())
				{
					switch (a.LocalName)
					{
					case "id":
						@do.Name = a.ReadContentAsString();
						break;
					case "invalidUrl":
						@do.Caption = a.ReadContentAsString();
						break;
					case "action":
						@do.Description = a.ReadContentAsString();
						break;
					case "tgtFrame":
						@do.Hint = a.ReadContentAsString();
						break;
					case "tooltip":
						@do.Tooltip = a.ReadContentAsString();
						break;
					case "history":
						@do.Wrap = a.ReadContentAsBoolean();
						break;
					case "highlightClick":
						@do.AutoFit = a.ReadContentAsBoolean();
						break;
					case "endSnd":
						@do.Locked = a.ReadContentAsBoolean();
						break;
					}
				}
				a.MoveToElement();
				if (a.IsEmptyElement)
				{
					return @do;
				}
				int depth = a.Depth;
				bool move = false;
				while (move || a.Read())
				{
					move = false;
					if (a.Depth <= depth)
					{
						break;
					}
					if (a.NodeType == XmlNodeType.Element)
					{
						switch (a.LocalName)
						{
						case "snd":
							@do.TextSettings = ReadSoundFile(a);
							break;
						case "extLst":
							@do.ItemList = ReadExtensionList(a);
							break;
						}
					}
					if (a.Depth <= depth)
					{
						break;
					}
				}
				a.MoveToElement();
				return @do;
			}
			return @do;
		}

		/// <summary>
		/// ReadBoolValue, ReadDoubleValue, ReadUnsignedIntValue and ReadIntValue share one form:
		/// only a val attribute is read into a new wrapper, whose default stays when val is absent.
		/// </summary>
		public static BoolFlag ReadBoolValue(XmlReader a)
		{
			BoolFlag @do = new BoolFlag();
			if (!a.IsEmptyElement || a.HasAttributes)
			{
				while (a.MoveToNextAttribute())
				{
					if (a.LocalName == "val")
					{
						@do.Value = a.ReadContentAsBoolean();
					}
				}
				a.MoveToElement();
				return @do;
			}
			return @do;
		}

		public static DoubleValue ReadDoubleValue(XmlReader a)
		{
			DoubleValue @do = new DoubleValue();
			if (!a.IsEmptyElement || a.HasAttributes)
			{
				while (a.MoveToNextAttribute())
				{
					if (a.LocalName == "val")
					{
						@do.Number = a.ReadContentAsDouble();
					}
				}
				a.MoveToElement();
				return @do;
			}
			return @do;
		}

		public static UIntValue ReadUnsignedIntValue(XmlReader a)
		{
			UIntValue @do = new UIntValue();
			if (!a.IsEmptyElement || a.HasAttributes)
			{
				while (a.MoveToNextAttribute())
				{
					if (a.LocalName == "val")
					{
						// uint.Parse uses the current culture and throws on an empty, negative or
						// too large value; "-1" raises OverflowException.
						@do.Index = uint.Parse(a.ReadContentAsString());
					}
				}
				a.MoveToElement();
				return @do;
			}
			return @do;
		}

		public static IntValue ReadIntValue(XmlReader a)
		{
			IntValue @do = new IntValue();
			if (!a.IsEmptyElement || a.HasAttributes)
			{
				while (a.MoveToNextAttribute())
				{
					if (a.LocalName == "val")
					{
						@do.Count = a.ReadContentAsInt();
					}
				}
				a.MoveToElement();
				return @do;
			}
			return @do;
		}

		/// <summary>
		/// Returns the raw val text, or null when the element is empty with no attributes or has no
		/// val. On success it returns from inside the attribute loop, so the reader is left on the
		/// val attribute rather than the element.
		/// </summary>
		public static string ReadStringValue(XmlReader a)
		{
			if (!a.IsEmptyElement || a.HasAttributes)
			{
				while (a.MoveToNextAttribute())
				{
					if (a.LocalName == "val")
					{
						return a.ReadContentAsString();
					}
				}
				return null;
			}
			return null;
		}

		/// <summary>
		/// Reads only the id attribute into Name.
		/// </summary>
		public static StringValue ReadIdValue(XmlReader a)
		{
			StringValue @do = new StringValue();
			if (!a.IsEmptyElement || a.HasAttributes)
			{
				while (a.MoveToNextAttribute())
				{
					if (a.LocalName == "id")
					{
						@do.Name = a.ReadContentAsString();
					}
				}
				a.MoveToElement();
				return @do;
			}
			return @do;
		}

		/// <summary>
		/// Reads an ext entry: uri into Guid and showDataLabelsRange into a fresh BoolFlag, then
		/// known children. invertSolidFillFmt, datalabelsRange and dataDisplayOptions16 all write
		/// Payload, so if more than one appears the last one read wins; pivotOptions and
		/// pivotOptions16 fill their own properties.
		/// </summary>
		public static ExtensionEntry ReadExtensionItem(XmlReader a)
		{
			ExtensionEntry @do = new ExtensionEntry();
			if (!a.IsEmptyElement || a.HasAttributes)
			{
				while (a.MoveToNextAttribute())
				{
					switch (a.LocalName)
					{
					case "uri":
						@do.Guid = a.ReadContentAsString();
						break;
					case "showDataLabelsRange":
						// The attribute value is read in place so the attribute loop keeps its
						// position.
						@do.Flag = new BoolFlag();
						@do.Flag.Value = a.ReadContentAsBoolean();
						break;
					}
				}
				a.MoveToElement();
				if (a.IsEmptyElement)
				{
					return @do;
				}
				int depth = a.Depth;
				bool move = false;
				while (move || a.Read())
				{
					move = false;
					if (a.Depth <= depth)
					{
						break;
					}
					if (a.NodeType == XmlNodeType.Element)
					{
						switch (a.LocalName)
						{
						case "invertSolidFillFmt":
							@do.Payload = ReadShapeProperties(a);
							break;
						case "datalabelsRange":
							@do.Payload = ReadSeriesTextRef(a);
							break;
						case "pivotOptions":
							@do.ColorValue = ReadPivotDropZones(a);
							break;
						case "dataDisplayOptions16":
							@do.Payload = ReadDisplayNaAsBlank(a);
							break;
						case "pivotOptions16":
							@do.AlignmentValue = ReadExpandCollapseButtons(a);
							break;
						}
					}
					if (a.Depth <= depth)
					{
						break;
					}
				}
				a.MoveToElement();
				return @do;
			}
			return @do;
		}

		/// <summary>
		/// Gathers ext children in document order into Entries; a dumy child is read as a boolean
		/// into Locked.
		/// </summary>
		public static GrapeCity.Documents.Excel.Drawing.OOModels.ExtensionList ReadExtensionContainer(XmlReader a)
		{
			GrapeCity.Documents.Excel.Drawing.OOModels.ExtensionList @do = new GrapeCity.Documents.Excel.Drawing.OOModels.ExtensionList();
			if (a.IsEmptyElement && !a.HasAttributes)
			{
				return @do;
			}
			if (a.IsEmptyElement)
			{
				return @do;
			}
			int depth = a.Depth;
			bool move = false;
			while (move || a.Read())
			{
				move = false;
				if (a.Depth <= depth)
				{
					break;
				}
				if (a.NodeType == XmlNodeType.Element)
				{
					switch (a.LocalName)
					{
					case "ext":
						@do.Entries.Add(ReadExtensionItem(a));
						break;
					case "dumy":
						// ReadElementContentAsBoolean consumes the whole child and leaves the
						// reader on the next node, which may be a sibling or this list's end tag.
						// Setting move makes the loop examine that node before reading again, and
						// the depth check after the switch catches the end-tag case; without move
						// the next Read would step over a following sibling.
						@do.Locked = a.ReadElementContentAsBoolean();
						move = true;
						break;
					}
				}
				if (a.Depth <= depth)
				{
					break;
				}
			}
			a.MoveToElement();
			return @do;
		}

		/// <summary>
		/// Reads one numeric point: idx as an unsigned index into Code, an optional formatCode
		/// attribute into Note, and the text of the v child into Title as an unparsed string.
		/// </summary>
		public static NamedRef ReadNumericPoint(XmlReader a)
		{
			NamedRef @do = new NamedRef();
			if (!a.IsEmptyElement || a.HasAttributes)
			{
				while (a.MoveToNextAttribute())
				{
					switch (a.LocalName)
					{
					case "idx":
						@do.Code = uint.Parse(a.ReadContentAsString());
						break;
					case "formatCode":
						@do.Note = a.ReadContentAsString();
						break;
					}
				}
				a.MoveToElement();
				if (a.IsEmptyElement)
				{
					return @do;
				}
				int depth = a.Depth;
				bool move = false;
				while (move || a.Read())
				{
					move = false;
					if (a.Depth <= depth)
					{
						break;
					}
					if (a.NodeType == XmlNodeType.Element && a.LocalName == "v")
					{
						// Same consume-then-move pattern as the dumy case in
						// ReadExtensionContainer, so a following sibling or the end tag is not
						// skipped.
						@do.Title = a.ReadElementContentAsString();
						move = true;
					}
					if (a.Depth <= depth)
					{
						break;
					}
				}
				a.MoveToElement();
				return @do;
			}
			return @do;
		}

		/// <summary>
		/// Reads a number cache. For example formatCode "General", ptCount val="2" and one pt
		/// idx="0" holding v 1.5 give Key "General", Index 2 and one NamedRef with Code 0 and Title
		/// "1.5". Index holds ptCount as written, while NamedRefs holds only the pt children
		/// actually present.
		/// </summary>
		public static GrapeCity.Documents.Excel.Drawing.OOModels.ExtensionPart ReadNumberCache(XmlReader a)
		{
			GrapeCity.Documents.Excel.Drawing.OOModels.ExtensionPart @do = new GrapeCity.Documents.Excel.Drawing.OOModels.ExtensionPart();
			if (a.IsEmptyElement && !a.HasAttributes)
			{
				return @do;
			}
			if (a.IsEmptyElement)
			{
				return @do;
			}
			int depth = a.Depth;
			bool move = false;
			while (move || a.Read())
			{
				move = false;
				if (a.Depth <= depth)
				{
					break;
				}
				if (a.NodeType == XmlNodeType.Element)
				{
					switch (a.LocalName)
					{
					case "formatCode":
						@do.Key = a.ReadElementContentAsString();
						move = true;
						break;
					case "ptCount":
						@do.Index = ReadUnsignedIntValue(a);
						break;
					case "pt":
						@do.NamedRefs.Add(ReadNumericPoint(a));
						break;
					case "extLst":
						@do.ExtensionList = ReadExtensionContainer(a);
						break;
					}
				}
				if (a.Depth <= depth)
				{
					break;
				}
			}
			a.MoveToElement();
			return @do;
		}

		/// <summary>
		/// Reads a numRef: the formula text of f into Identifier, plus its numCache and extLst.
		/// </summary>
		public static ExtensionContent ReadNumberReference(XmlReader a)
		{
			ExtensionContent @do = new ExtensionContent();
			if (a.IsEmptyElement && !a.HasAttributes)
			{
				return @do;
			}
			if (a.IsEmptyElement)
			{
				return @do;
			}
			int depth = a.Depth;
			bool move = false;
			while (move || a.Read())
			{
				move = false;
				if (a.Depth <= depth)
				{
					break;
				}
				if (a.NodeType == XmlNodeType.Element)
				{
					switch (a.LocalName)
					{
					case "f":
						@do.Identifier = a.ReadElementContentAsString();
						move = true;
						break;
					case "numCache":
						@do.ExtensionPart = ReadNumberCache(a);
						break;
					case "extLst":
						@do.ExtensionItems = ReadExtensionContainer(a);
						break;
					}
				}
				if (a.Depth <= depth)
				{
					break;
				}
			}
			a.MoveToElement();
			return @do;
		}

		/// <summary>
		/// numRef and numLit fill separate properties; numLit is read with ReadNumberCache, the
		/// same reader used for numCache.
		/// </summary>
		public static ExtensionContainer ReadNumberDataSource(XmlReader a)
		{
			ExtensionContainer @do = new ExtensionContainer();
			if (a.IsEmptyElement && !a.HasAttributes)
			{
				return @do;
			}
			if (a.IsEmptyElement)
			{
				return @do;
			}
			int depth = a.Depth;
			bool move = false;
			while (move || a.Read())
			{
				move = false;
				if (a.Depth <= depth)
				{
					break;
				}
				if (a.NodeType == XmlNodeType.Element)
				{
					switch (a.LocalName)
					{
					case "numRef":
						@do.Content = ReadNumberReference(a);
						break;
					case "numLit":
						@do.Extension = ReadNumberCache(a);
						break;
					}
				}
				if (a.Depth <= depth)
				{
					break;
				}
			}
			a.MoveToElement();
			return @do;
		}

		/// <summary>
		/// String counterpart of ReadNumericPoint: idx into Value through uint.Parse, with the same
		/// failure cases, and the v text into Name.
		/// </summary>
		public static NamedValue ReadStringPoint(XmlReader a)
		{
			NamedValue @do = new NamedValue();
			if (!a.IsEmptyElement || a.HasAttributes)
			{
				while (a.MoveToNextAttribute())
				{
					if (a.LocalName == "idx")
					{
						@do.Value = uint.Parse(a.ReadContentAsString());
					}
				}
				a.MoveToElement();
				if (a.IsEmptyElement)
				{
					return @do;
				}
				int depth = a.Depth;
				bool move = false;
				while (move || a.Read())
				{
					move = false;
					if (a.Depth <= depth)
					{
						break;
					}
					if (a.NodeType == XmlNodeType.Element && a.LocalName == "v")
					{
						@do.Name = a.ReadElementContentAsString();
						move = true;
					}
					if (a.Depth <= depth)
					{
						break;
					}
				}
				a.MoveToElement();
				return @do;
			}
			return @do;
		}

		/// <summary>
		/// Reads a string cache: ptCount into Index, each pt appended to Values in document order,
		/// and extLst.
		/// </summary>
		public static NamedValueSet ReadStringCache(XmlReader a)
		{
			NamedValueSet @do = new NamedValueSet();
			if (a.IsEmptyElement && !a.HasAttributes)
			{
				return @do;
			}
			if (a.IsEmptyElement)
			{
				return @do;
			}
			int depth = a.Depth;
			bool move = false;
			while (move || a.Read())
			{
				move = false;
				if (a.Depth <= depth)
				{
					break;
				}
				if (a.NodeType == XmlNodeType.Element)
				{
					switch (a.LocalName)
					{
					case "ptCount":
						@do.Index = ReadUnsignedIntValue(a);
						break;
					case "pt":
						@do.Values.Add(ReadStringPoint(a));
						break;
					case "extLst":
						@do.Extensions = ReadExtensionContainer(a);
						break;
					}
				}
				if (a.Depth <= depth)
				{
					break;
				}
			}
			a.MoveToElement();
			return @do;
		}

		/// <summary>
		/// Reads a strRef: the f formula text into Title, its strCache through ReadStringCache and
		/// any extLst.
		/// </summary>
		public static ExtensionGroup ReadStringReference(XmlReader a)
		{
			ExtensionGroup @do = new ExtensionGroup();
			if (a.IsEmptyElement && !a.HasAttributes)
			{
				return @do;
			}
			if (a.IsEmptyElement)
			{
				return @do;
			}
			int depth = a.Depth;
			bool move = false;
			while (move || a.Read())
			{
				move = false;
				if (a.Depth <= depth)
				{
					break;
				}
				if (a.NodeType == XmlNodeType.Element)
				{
					switch (a.LocalName)
					{
					case "f":
						@do.Title = a.ReadElementContentAsString();
						move = true;
						break;
					case "strCache":
						@do.Data = ReadStringCache(a);
						break;
					case "extLst":
						@do.Extensions = ReadExtensionContainer(a);
						break;
					}
				}
				if (a.Depth <= depth)
				{
					break;
				}
			}
			a.MoveToElement();
			return @do;
		}

		/// <summary>
		/// strRef, rich and txData each go to their own property through ReadStringReference,
		/// ReadTextBody2 and ChartXmlReaders.ReadFormulaString; a repeated child overwrites the
		/// earlier one.
		/// </summary>
		public static GroupedExtension ReadStringDataSource(XmlReader a)
		{
			GroupedExtension @do = new GroupedExtension();
			if (a.IsEmptyElement && !a.HasAttributes)
			{
				return @do;
			}
			if (a.IsEmptyElement)
			{
				return @do;
			}
			int depth = a.Depth;
			bool move = false;
			while (move || a.Read())
			{
				move = false;
				if (a.Depth <= depth)
				{
					break;
				}
				if (a.NodeType == XmlNodeType.Element)
				{
					switch (a.LocalName)
					{
					case "strRef":
						@do.Group = ReadStringReference(a);
						break;
					case "rich":
						@do.Font = ReadTextBody2(a);
						break;
					case "txData":
						@do.Layout = ChartXmlReaders.ReadFormulaString(a);
						break;
					}
				}
				if (a.Depth <= depth)
				{
					break;
				}
			}
			a.MoveToElement();
			return @do;
		}

		/// <summary>
		/// Reads only the val attribute into Text, leaving it at its default when val is absent.
		/// </summary>
		public static GrapeCity.Documents.Excel.Drawing.OOModels.TextValue ReadTextValue(XmlReader a)
		{
			Drawing.OOModels.TextValue @do = new Drawing.OOModels.TextValue();
			if (!a.IsEmptyElement || a.HasAttributes)
			{
				while (a.MoveToNextAttribute())
				{
					if (a.LocalName == "val")
					{
						@do.Text = a.ReadContentAsString();
					}
				}
				a.MoveToElement();
				return @do;
			}
			return @do;
		}
	}

}
