/*
 * Parses 3D scene, shape-3D and effect elements of chart XML into option objects, with one static
 * reader per element kind, all sharing a single forward-only XmlReader that is positioned on the
 * element's start tag when called. Most readers create a fresh result, copy the attributes they
 * recognise into its properties, then, if the element has content, walk its descendants and pass
 * each recognised element to another reader here. For example, ReadScene3D calls ReadCamera,
 * ReadLightRig and ReadBackdrop, and the shadow and glow readers dispatch colour elements to the
 * colour readers. Because nested readers move the same XmlReader, each must return with it on its
 * own start tag or end tag, so the caller's depth test still holds. Unknown names are passed over
 * without effect, while an attribute value that fails to parse throws out of the whole read.
 */
using System;
using System.Xml;
using GrapeCity.Documents.Excel;
using GrapeCity.Documents.Excel.Drawing.OOModels;

namespace GrapeCity.Documents.Excel
{
	internal partial class ChartXmlReader
	{
		/// <summary>
		/// Reads the attributes and the "rot" child of the element at the reader's position into a
		/// ChartDisplayOptions. On return the reader is on the element itself (if it was empty) or
		/// on its end tag, so the caller's next Read moves to what follows it.
		/// </summary>
		public static ChartDisplayOptions ReadCamera(XmlReader xmlReader)
		{
			ChartDisplayOptions array = new ChartDisplayOptions();
			// An empty tag with no attributes has nothing to read; returning here leaves the
			// reader on the start tag, where the caller expects it.
			if (xmlReader.IsEmptyElement && !xmlReader.HasAttributes)
			{
				return array;
			}
			// Walks every attribute of the element in document order; on the first call the reader
			// moves from the element to its first attribute, and the loop ends once there are no
			// more.
			while (xmlReader.MoveToNextAttribute())
			{
				string localName = xmlReader.LocalName;
				string b = localName;
				if (!(b == "prst"))
				{
					if (!(b == "fov"))
					{
						if (b == "zoom")
						{
							array.Limits = ChartXmlReader.ReadAttributeValue(xmlReader);
						}
					}
					else
					{
						// Parsed as an integer; a non-numeric value throws instead of being
						// skipped.
						array.Count = xmlReader.ReadContentAsInt();
					}
				}
				else
				{
					// Enum.Parse matches the attribute text against CameraPreset member names,
					// case-sensitively, and throws on any other text, so an unknown preset aborts
					// the read.
					array.ErrorBars = (CameraPreset)Enum.Parse(typeof(CameraPreset), xmlReader.ReadContentAsString());
				}
			}
			// Returns the reader from the last attribute to the element, because IsEmptyElement
			// and Depth must describe the element, not an attribute.
			xmlReader.MoveToElement();
			if (xmlReader.IsEmptyElement)
			{
				return array;
			}
			// Depth is taken after MoveToElement, so it is the element's own depth. For example,
			// if camera sits at depth 3, its rot child is read at depth 4 and the camera end tag
			// brings the depth back to 3, which ends the loop.
			int depth = xmlReader.Depth;
			// Each Read advances one node. Elements are matched by name at any depth below this
			// one, because the subtrees of unknown children are walked node by node rather than
			// skipped.
			while (xmlReader.Read() && xmlReader.Depth > depth)
			{
				if (xmlReader.NodeType == XmlNodeType.Element)
				{
					string localName2 = xmlReader.LocalName;
					string text = localName2;
					// Several rot elements each overwrite the previous value, so the last one
					// wins.
					if (text != null && text == "rot")
					{
						array.LabelFormat = ChartXmlReader.ReadGeoLocation(xmlReader);
					}
				}
				// Checked again after dispatch because a nested reader moves the same XmlReader;
				// if it ends at or above this element's depth, this element's content is done.
				if (xmlReader.Depth <= depth)
				{
					break;
				}
			}
			// The reader is now on this element's end tag, or past the content, and no attribute
			// is current, so the reader stays where it is.
			xmlReader.MoveToElement();
			return array;
		}

		/// <summary>
		/// Reads the rig and dir attributes and the "rot" child of the element into a
		/// ChartLabelOptions, following the same attribute-then-children pattern and reader
		/// positioning as ReadCamera.
		/// </summary>
		public static ChartLabelOptions ReadLightRig(XmlReader xmlReader)
		{
			ChartLabelOptions array = new ChartLabelOptions();
			if (xmlReader.IsEmptyElement && !xmlReader.HasAttributes)
			{
				return array;
			}
			while (xmlReader.MoveToNextAttribute())
			{
				string localName = xmlReader.LocalName;
				string text = localName;
				if (text != null)
				{
					if (!(text == "rig"))
					{
						if (text == "dir")
						{
							// The dir text must name a LightRigDirection member exactly, or
							// Enum.Parse throws.
							array.Marker = (LightRigDirection)Enum.Parse(typeof(LightRigDirection), xmlReader.ReadContentAsString());
						}
					}
					else
					{
						array.Label = (LightingPreset)Enum.Parse(typeof(LightingPreset), xmlReader.ReadContentAsString());
					}
				}
			}
			xmlReader.MoveToElement();
			if (xmlReader.IsEmptyElement)
			{
				return array;
			}
			int depth = xmlReader.Depth;
			while (xmlReader.Read() && xmlReader.Depth > depth)
			{
				if (xmlReader.NodeType == XmlNodeType.Element)
				{
					string localName2 = xmlReader.LocalName;
					string text = localName2;
					if (text != null && text == "rot")
					{
						array.Format = ChartXmlReader.ReadGeoLocation(xmlReader);
					}
				}
				if (xmlReader.Depth <= depth)
				{
					break;
				}
			}
			xmlReader.MoveToElement();
			return array;
		}

		/// <summary>
		/// Reads a container element that has no attributes of its own. Its camera, lightRig,
		/// backdrop and extLst children are passed to their readers and stored on a
		/// ChartSeriesOptions2.
		/// </summary>
		public static ChartSeriesOptions2 ReadScene3D(XmlReader xmlReader)
		{
			ChartSeriesOptions2 obj = new ChartSeriesOptions2();
			if (xmlReader.IsEmptyElement && !xmlReader.HasAttributes)
			{
				return obj;
			}
			// Any attributes are never read. An empty tag, with or without attributes, yields a
			// blank object and leaves the reader on the start tag.
			if (xmlReader.IsEmptyElement)
			{
				return obj;
			}
			int depth = xmlReader.Depth;
			while (xmlReader.Read() && xmlReader.Depth > depth)
			{
				if (xmlReader.NodeType == XmlNodeType.Element)
				{
					string localName = xmlReader.LocalName;
					string text = localName;
					if (text != null)
					{
						// Each child reader returns on that child's start tag (if it was empty) or
						// its end tag; both lie deeper than this element, so the loop goes on to
						// the next sibling.
						switch (text)
						{
						case "camera":
							obj.Display = ChartXmlReader.ReadCamera(xmlReader);
							break;
						case "lightRig":
							obj.Labels = ChartXmlReader.ReadLightRig(xmlReader);
							break;
						case "backdrop":
							obj.Trend = ChartXmlReader.ReadBackdrop(xmlReader);
							break;
						case "extLst":
							obj.Color = ChartXmlReader.ReadExtensionList(xmlReader);
							break;
						}
					}
				}
				// Ends the walk if a child reader has left the reader at or above this element's
				// depth.
				if (xmlReader.Depth <= depth)
				{
					break;
				}
			}
			xmlReader.MoveToElement();
			return obj;
		}

		/// <summary>
		/// Reads a backdrop-style container with no attributes of its own. Its anchor child is read
		/// as a 3D point, norm and up are read as 3D offsets, and extLst goes to the extension
		/// reader.
		/// </summary>
		public static ChartTrendOptions ReadBackdrop(XmlReader xmlReader)
		{
			ChartTrendOptions obj = new ChartTrendOptions();
			if (xmlReader.IsEmptyElement && !xmlReader.HasAttributes)
			{
				return obj;
			}
			if (xmlReader.IsEmptyElement)
			{
				return obj;
			}
			int depth = xmlReader.Depth;
			while (xmlReader.Read() && xmlReader.Depth > depth)
			{
				if (xmlReader.NodeType == XmlNodeType.Element)
				{
					string localName = xmlReader.LocalName;
					string text = localName;
					if (text != null)
					{
						// Both norm and up go through ReadOffset3D but land in different
						// properties; a repeated child name replaces the earlier value.
						switch (text)
						{
						case "anchor":
							obj.Axis = ChartXmlReader.ReadPoint3D(xmlReader);
							break;
						case "norm":
							obj.Marker = ChartXmlReader.ReadOffset3D(xmlReader);
							break;
						case "up":
							obj.Secondary = ChartXmlReader.ReadOffset3D(xmlReader);
							break;
						case "extLst":
							obj.Color = ChartXmlReader.ReadExtensionList(xmlReader);
							break;
						}
					}
				}
				if (xmlReader.Depth <= depth)
				{
					break;
				}
			}
			xmlReader.MoveToElement();
			return obj;
		}

		/// <summary>
		/// Reads only the w, h and prst attributes of a bevel element into a ShapeOffset, and
		/// returns with the reader on the element. Any child content is not consumed here, so the
		/// caller's loop walks over it.
		/// </summary>
		public static ShapeOffset ReadBevel(XmlReader xmlReader)
		{
			ShapeOffset array = new ShapeOffset();
			if (xmlReader.IsEmptyElement && !xmlReader.HasAttributes)
			{
				return array;
			}
			// Each attribute not listed here is ignored, so the properties for missing attributes
			// keep the defaults of a new ShapeOffset.
			while (xmlReader.MoveToNextAttribute())
			{
				string localName = xmlReader.LocalName;
				string text = localName;
				if (text != null)
				{
					if (!(text == "w"))
					{
						if (!(text == "h"))
						{
							if (text == "prst")
							{
								array.ShapeType = (BevelPreset)Enum.Parse(typeof(BevelPreset), xmlReader.ReadContentAsString());
							}
						}
						else
						{
							// ReadContentAsLong parses the attribute text as a 64-bit integer and
							// throws on non-numeric or out-of-range text.
							array.Vertical = xmlReader.ReadContentAsLong();
						}
					}
					else
					{
						array.Horizontal = xmlReader.ReadContentAsLong();
					}
				}
			}
			// Back on the element so the caller's next Read moves to the following sibling, or
			// into this element's content.
			xmlReader.MoveToElement();
			return array;
		}

		/// <summary>
		/// Reads the shape-3D element's numeric and material attributes, then its top and bottom
		/// bevels, extrusion and contour colours and extension list, into a ShapeEffectOptions.
		/// </summary>
		public static ShapeEffectOptions ReadShape3D(XmlReader xmlReader)
		{
			ShapeEffectOptions array = new ShapeEffectOptions();
			if (xmlReader.IsEmptyElement && !xmlReader.HasAttributes)
			{
				return array;
			}
			// The z, extrusionH and contourW values are parsed as longs and prstMaterial as a
			// MaterialPreset name; none of them is range-checked here.
			while (xmlReader.MoveToNextAttribute())
			{
				string localName = xmlReader.LocalName;
				string text = localName;
				if (text != null)
				{
					if (!(text == "z"))
					{
						if (!(text == "extrusionH"))
						{
							if (!(text == "contourW"))
							{
								if (text == "prstMaterial")
								{
									array.Matte = (MaterialPreset)Enum.Parse(typeof(MaterialPreset), xmlReader.ReadContentAsString());
								}
							}
							else
							{
								array.Angle = xmlReader.ReadContentAsLong();
							}
						}
						else
						{
							array.Distance = xmlReader.ReadContentAsLong();
						}
					}
					else
					{
						array.BlurRadius = xmlReader.ReadContentAsLong();
					}
				}
			}
			xmlReader.MoveToElement();
			// Checked after returning to the element: an empty tag that had attributes stops here,
			// with its attributes already stored.
			if (xmlReader.IsEmptyElement)
			{
				return array;
			}
			int depth = xmlReader.Depth;
			while (xmlReader.Read() && xmlReader.Depth > depth)
			{
				if (xmlReader.NodeType == XmlNodeType.Element)
				{
					string localName2 = xmlReader.LocalName;
					string text = localName2;
					if (text != null)
					{
						// bevelT and bevelB share ReadBevel but fill separate properties. Because
						// ReadBevel does not consume children, any content inside a bevel element
						// is walked by this loop.
						switch (text)
						{
						case "bevelT":
							array.Offset = ChartXmlReader.ReadBevel(xmlReader);
							break;
						case "bevelB":
							array.SecondaryOffset = ChartXmlReader.ReadBevel(xmlReader);
							break;
						case "extrusionClr":
							array.Start = ChartXmlReader.ReadColorChoice(xmlReader);
							break;
						case "contourClr":
							array.End = ChartXmlReader.ReadColorChoice(xmlReader);
							break;
						case "extLst":
							array.Color = ChartXmlReader.ReadExtensionList(xmlReader);
							break;
						}
					}
				}
				if (xmlReader.Depth <= depth)
				{
					break;
				}
			}
			xmlReader.MoveToElement();
			return array;
		}

		/// <summary>
		/// Reads only the z attribute as an int into a ShapeZOffset; other attributes and any child
		/// content are left to the caller.
		/// </summary>
		public static ShapeZOffset ReadPoint3D2(XmlReader xmlReader)
		{
			ShapeZOffset array = new ShapeZOffset();
			if (xmlReader.IsEmptyElement && !xmlReader.HasAttributes)
			{
				return array;
			}
			while (xmlReader.MoveToNextAttribute())
			{
				if (xmlReader.LocalName == "z")
				{
					// Parsed as a 32-bit int, so a value beyond that range throws here, unlike the
					// long-typed readers.
					array.Amount = xmlReader.ReadContentAsInt();
				}
			}
			xmlReader.MoveToElement();
			return array;
		}

		/// <summary>
		/// Reads the thresh attribute through ReadAttributeValue into a ShapeSizeLimit; it reads no
		/// other attributes and no children.
		/// </summary>
		public static ShapeSizeLimit ReadBiLevelEffect(XmlReader xmlReader)
		{
			ShapeSizeLimit array = new ShapeSizeLimit();
			if (xmlReader.IsEmptyElement && !xmlReader.HasAttributes)
			{
				return array;
			}
			while (xmlReader.MoveToNextAttribute())
			{
				if (xmlReader.LocalName == "thresh")
				{
					array.Limits = ChartXmlReader.ReadAttributeValue(xmlReader);
				}
			}
			xmlReader.MoveToElement();
			return array;
		}

		public static ShapeSnapshot ReadFillEffect(XmlReader xmlReader)
		{
			ShapeSnapshot array = new ShapeSnapshot();
			return array;
		}

		public static ShapeBookmark ReadBlipFillEffect(XmlReader xmlReader)
		{
			ShapeBookmark array = new ShapeBookmark();
			return array;
		}

		/// <summary>
		/// Reads a colour-choice container, mapping each of the six colour element names to its own
		/// property of a ShapeEffectSet. Several colour children may be set at once, since nothing
		/// clears the others.
		/// </summary>
		public static ShapeEffectSet ReadFillColorChoice(XmlReader xmlReader)
		{
			ShapeEffectSet array = new ShapeEffectSet();
			if (xmlReader.IsEmptyElement && !xmlReader.HasAttributes)
			{
				return array;
			}
			if (xmlReader.IsEmptyElement)
			{
				return array;
			}
			int depth = xmlReader.Depth;
			while (xmlReader.Read() && xmlReader.Depth > depth)
			{
				if (xmlReader.NodeType == XmlNodeType.Element)
				{
					string localName = xmlReader.LocalName;
					string text = localName;
					if (text != null)
					{
						// Each colour element name goes to the reader called here and into a
						// separate property; a repeated name overwrites the earlier value.
						switch (text)
						{
						case "scrgbClr":
							array.Fill = ChartXmlReader.ReadRgbColor(xmlReader);
							break;
						case "srgbClr":
							array.Line = ChartXmlReader.ReadSpreadsheetColor(xmlReader);
							break;
						case "hslClr":
							array.Shadow = ChartXmlReader.ReadHslColor(xmlReader);
							break;
						case "sysClr":
							array.Glow = ChartXmlReader.ReadSystemColor(xmlReader);
							break;
						case "schemeClr":
							array.Effect = ChartXmlReader.ReadPresetColor(xmlReader);
							break;
						case "prstClr":
							array.Reflection = ChartXmlReader.ReadColorModifiers(xmlReader);
							break;
						}
					}
				}
				if (xmlReader.Depth <= depth)
				{
					break;
				}
			}
			xmlReader.MoveToElement();
			return array;
		}

		/// <summary>
		/// Reads the amt attribute into a ShapeRenderOptions through ReadAttributeValue and leaves
		/// any children to the caller.
		/// </summary>
		public static ShapeRenderOptions ReadAlphaModulationEffect(XmlReader xmlReader)
		{
			ShapeRenderOptions array = new ShapeRenderOptions();
			if (xmlReader.IsEmptyElement && !xmlReader.HasAttributes)
			{
				return array;
			}
			while (xmlReader.MoveToNextAttribute())
			{
				if (xmlReader.LocalName == "amt")
				{
					array.Limits = ChartXmlReader.ReadAttributeValue(xmlReader);
				}
			}
			xmlReader.MoveToElement();
			return array;
		}

		/// <summary>
		/// Reads the rad attribute as a long into a ShapeTimeOffset; other attributes and any child
		/// content are left untouched.
		/// </summary>
		public static ShapeTimeOffset ReadSoftEdgeEffect(XmlReader xmlReader)
		{
			ShapeTimeOffset array = new ShapeTimeOffset();
			if (xmlReader.IsEmptyElement && !xmlReader.HasAttributes)
			{
				return array;
			}
			while (xmlReader.MoveToNextAttribute())
			{
				if (xmlReader.LocalName == "rad")
				{
					array.Duration = xmlReader.ReadContentAsLong();
				}
			}
			xmlReader.MoveToElement();
			return array;
		}

		/// <summary>
		/// Reads the a attribute as an int into a ShapeIndex; a missing attribute leaves the
		/// default value of a new ShapeIndex.
		/// </summary>
		public static ShapeIndex ReadAlphaReplaceEffect(XmlReader xmlReader)
		{
			ShapeIndex array = new ShapeIndex();
			if (xmlReader.IsEmptyElement && !xmlReader.HasAttributes)
			{
				return array;
			}
			while (xmlReader.MoveToNextAttribute())
			{
				if (xmlReader.LocalName == "a")
				{
					array.Index = xmlReader.ReadContentAsInt();
				}
			}
			xmlReader.MoveToElement();
			return array;
		}

		/// <summary>
		/// Reads the thresh attribute into a ShapeGroupData through ReadAttributeValue, handling
		/// attributes the same way as ReadBiLevelEffect.
		/// </summary>
		public static ShapeGroupData ReadThresholdEffect(XmlReader xmlReader)
		{
			ShapeGroupData array = new ShapeGroupData();
			if (xmlReader.IsEmptyElement && !xmlReader.HasAttributes)
			{
				return array;
			}
			while (xmlReader.MoveToNextAttribute())
			{
				if (xmlReader.LocalName == "thresh")
				{
					array.Limits = ChartXmlReader.ReadAttributeValue(xmlReader);
				}
			}
			xmlReader.MoveToElement();
			return array;
		}

		/// <summary>
		/// Reads the rad attribute as a long and grow as a boolean into a ScaleOptions2, without
		/// reading any children.
		/// </summary>
		public static ScaleOptions2 ReadBlurEffect(XmlReader xmlReader)
		{
			ScaleOptions2 array = new ScaleOptions2();
			if (xmlReader.IsEmptyElement && !xmlReader.HasAttributes)
			{
				return array;
			}
			while (xmlReader.MoveToNextAttribute())
			{
				string localName = xmlReader.LocalName;
				string text = localName;
				if (text != null)
				{
					if (!(text == "rad"))
					{
						if (text == "grow")
						{
							// ReadContentAsBoolean accepts the XML Schema boolean forms "true",
							// "false", "1" and "0", and throws on anything else.
							array.Visible = xmlReader.ReadContentAsBoolean();
						}
					}
					else
					{
						array.Offset = xmlReader.ReadContentAsLong();
					}
				}
			}
			xmlReader.MoveToElement();
			return array;
		}

		/// <summary>
		/// Reads the useA attribute and the clrFrom and clrTo children of a colour-change element,
		/// passing each child to ReadColorChoice.
		/// </summary>
		public static GrapeCity.Documents.Excel.Drawing.OOModels.BorderSet ReadColorChangeEffect(XmlReader xmlReader)
		{
			GrapeCity.Documents.Excel.Drawing.OOModels.BorderSet array = new GrapeCity.Documents.Excel.Drawing.OOModels.BorderSet();
			if (xmlReader.IsEmptyElement && !xmlReader.HasAttributes)
			{
				return array;
			}
			while (xmlReader.MoveToNextAttribute())
			{
				if (xmlReader.LocalName == "useA")
				{
					// Parsed with XML Schema boolean rules; leaving the attribute out keeps the
					// default value of a new BorderSet.
					array.Enabled = xmlReader.ReadContentAsBoolean();
				}
			}
			xmlReader.MoveToElement();
			if (xmlReader.IsEmptyElement)
			{
				return array;
			}
			int depth = xmlReader.Depth;
			while (xmlReader.Read() && xmlReader.Depth > depth)
			{
				if (xmlReader.NodeType == XmlNodeType.Element)
				{
					string localName = xmlReader.LocalName;
					string text = localName;
					if (text != null)
					{
						// clrFrom fills Outline and clrTo fills Shadow; both children are read the
						// same way and differ only in where the result is stored.
						if (!(text == "clrFrom"))
						{
							if (text == "clrTo")
							{
								array.Shadow = ChartXmlReader.ReadColorChoice(xmlReader);
							}
						}
						else
						{
							array.Outline = ChartXmlReader.ReadColorChoice(xmlReader);
						}
					}
				}
				if (xmlReader.Depth <= depth)
				{
					break;
				}
			}
			xmlReader.MoveToElement();
			return array;
		}

		/// <summary>
		/// Reads a colour-choice container into a ChartAreaFormat with the same six-way dispatch as
		/// ReadFillColorChoice; attributes on the element are never read.
		/// </summary>
		public static ChartAreaFormat ReadEffectColorChoice(XmlReader xmlReader)
		{
			ChartAreaFormat array = new ChartAreaFormat();
			if (xmlReader.IsEmptyElement && !xmlReader.HasAttributes)
			{
				return array;
			}
			if (xmlReader.IsEmptyElement)
			{
				return array;
			}
			int depth = xmlReader.Depth;
			while (xmlReader.Read() && xmlReader.Depth > depth)
			{
				if (xmlReader.NodeType == XmlNodeType.Element)
				{
					string localName = xmlReader.LocalName;
					string text = localName;
					if (text != null)
					{
						switch (text)
						{
						case "scrgbClr":
							array.Fill = ChartXmlReader.ReadRgbColor(xmlReader);
							break;
						case "srgbClr":
							array.Line = ChartXmlReader.ReadSpreadsheetColor(xmlReader);
							break;
						case "hslClr":
							array.Glow = ChartXmlReader.ReadHslColor(xmlReader);
							break;
						case "sysClr":
							array.Shadow = ChartXmlReader.ReadSystemColor(xmlReader);
							break;
						case "schemeClr":
							array.Effects = ChartXmlReader.ReadPresetColor(xmlReader);
							break;
						case "prstClr":
							array.Reflection = ChartXmlReader.ReadColorModifiers(xmlReader);
							break;
						}
					}
				}
				if (xmlReader.Depth <= depth)
				{
					break;
				}
			}
			xmlReader.MoveToElement();
			return array;
		}

		/// <summary>
		/// Same attribute-free six-way colour dispatch as ReadEffectColorChoice, storing the result
		/// in a ShapeFormat instead.
		/// </summary>
		public static ShapeFormat ReadOutlineColorChoice(XmlReader xmlReader)
		{
			ShapeFormat array = new ShapeFormat();
			if (xmlReader.IsEmptyElement && !xmlReader.HasAttributes)
			{
				return array;
			}
			if (xmlReader.IsEmptyElement)
			{
				return array;
			}
			int depth = xmlReader.Depth;
			while (xmlReader.Read() && xmlReader.Depth > depth)
			{
				if (xmlReader.NodeType == XmlNodeType.Element)
				{
					string localName = xmlReader.LocalName;
					string text = localName;
					if (text != null)
					{
						switch (text)
						{
						case "scrgbClr":
							array.Fill = ChartXmlReader.ReadRgbColor(xmlReader);
							break;
						case "srgbClr":
							array.Line = ChartXmlReader.ReadSpreadsheetColor(xmlReader);
							break;
						case "hslClr":
							array.Glow = ChartXmlReader.ReadHslColor(xmlReader);
							break;
						case "sysClr":
							array.Shadow = ChartXmlReader.ReadSystemColor(xmlReader);
							break;
						case "schemeClr":
							array.Effects = ChartXmlReader.ReadPresetColor(xmlReader);
							break;
						case "prstClr":
							array.Reflection = ChartXmlReader.ReadColorModifiers(xmlReader);
							break;
						}
					}
				}
				if (xmlReader.Depth <= depth)
				{
					break;
				}
			}
			xmlReader.MoveToElement();
			return array;
		}

		/// <summary>
		/// Reads the rad attribute, then dispatches any colour children by element name, storing
		/// all of them on one TextFormat2.
		/// </summary>
		public static TextFormat2 ReadGlowEffect(XmlReader xmlReader)
		{
			TextFormat2 array = new TextFormat2();
			if (xmlReader.IsEmptyElement && !xmlReader.HasAttributes)
			{
				return array;
			}
			while (xmlReader.MoveToNextAttribute())
			{
				if (xmlReader.LocalName == "rad")
				{
					// Only rad is read, as a long; every other attribute is ignored.
					array.Angle = xmlReader.ReadContentAsLong();
				}
			}
			xmlReader.MoveToElement();
			if (xmlReader.IsEmptyElement)
			{
				return array;
			}
			int depth = xmlReader.Depth;
			while (xmlReader.Read() && xmlReader.Depth > depth)
			{
				if (xmlReader.NodeType == XmlNodeType.Element)
				{
					string localName = xmlReader.LocalName;
					string text = localName;
					if (text != null)
					{
						switch (text)
						{
						case "scrgbClr":
							array.Fill = ChartXmlReader.ReadRgbColor(xmlReader);
							break;
						case "srgbClr":
							array.Line = ChartXmlReader.ReadSpreadsheetColor(xmlReader);
							break;
						case "hslClr":
							array.Glow = ChartXmlReader.ReadHslColor(xmlReader);
							break;
						case "sysClr":
							array.Shadow = ChartXmlReader.ReadSystemColor(xmlReader);
							break;
						case "schemeClr":
							array.Effects = ChartXmlReader.ReadPresetColor(xmlReader);
							break;
						case "prstClr":
							array.Reflection = ChartXmlReader.ReadColorModifiers(xmlReader);
							break;
						}
					}
				}
				if (xmlReader.Depth <= depth)
				{
					break;
				}
			}
			xmlReader.MoveToElement();
			return array;
		}

		public static PlaceholderOptions ReadGrayscaleEffect(XmlReader xmlReader)
		{
			PlaceholderOptions array = new PlaceholderOptions();
			return array;
		}

		/// <summary>
		/// Reads the hue, sat and lum attributes into an ErrorBarOptions2; hue is parsed as an int,
		/// while sat and lum go through ReadAttributeValue.
		/// </summary>
		public static ErrorBarOptions2 ReadHslEffect(XmlReader xmlReader)
		{
			ErrorBarOptions2 array = new ErrorBarOptions2();
			if (xmlReader.IsEmptyElement && !xmlReader.HasAttributes)
			{
				return array;
			}
			while (xmlReader.MoveToNextAttribute())
			{
				string localName = xmlReader.LocalName;
				string b = localName;
				if (!(b == "hue"))
				{
					if (!(b == "sat"))
					{
						if (b == "lum")
						{
							array.Right = ChartXmlReader.ReadAttributeValue(xmlReader);
						}
					}
					else
					{
						array.Left = ChartXmlReader.ReadAttributeValue(xmlReader);
					}
				}
				else
				{
					// A non-integer hue text throws here, which stops the reading of the remaining
					// attributes.
					array.Gap = xmlReader.ReadContentAsInt();
				}
			}
			xmlReader.MoveToElement();
			return array;
		}

		/// <summary>
		/// Reads the blurRad, dist and dir attributes, then the colour children of an inner-shadow
		/// element, into one ChartSeriesFormat.
		/// </summary>
		public static ChartSeriesFormat ReadInnerShadowEffect(XmlReader xmlReader)
		{
			ChartSeriesFormat array = new ChartSeriesFormat();
			if (xmlReader.IsEmptyElement && !xmlReader.HasAttributes)
			{
				return array;
			}
			while (xmlReader.MoveToNextAttribute())
			{
				string localName = xmlReader.LocalName;
				string b = localName;
				if (!(b == "blurRad"))
				{
					if (!(b == "dist"))
					{
						if (b == "dir")
						{
							// dir is parsed as an int, while blurRad and dist are parsed as longs.
							array.Depth = xmlReader.ReadContentAsInt();
						}
					}
					else
					{
						array.Height = xmlReader.ReadContentAsLong();
					}
				}
				else
				{
					array.Width = xmlReader.ReadContentAsLong();
				}
			}
			xmlReader.MoveToElement();
			if (xmlReader.IsEmptyElement)
			{
				return array;
			}
			int depth = xmlReader.Depth;
			while (xmlReader.Read() && xmlReader.Depth > depth)
			{
				if (xmlReader.NodeType == XmlNodeType.Element)
				{
					string localName2 = xmlReader.LocalName;
					string text = localName2;
					if (text != null)
					{
						switch (text)
						{
						case "scrgbClr":
							array.Fill = ChartXmlReader.ReadRgbColor(xmlReader);
							break;
						case "srgbClr":
							array.Line = ChartXmlReader.ReadSpreadsheetColor(xmlReader);
							break;
						case "hslClr":
							array.Glow = ChartXmlReader.ReadHslColor(xmlReader);
							break;
						case "sysClr":
							array.Shadow = ChartXmlReader.ReadSystemColor(xmlReader);
							break;
						case "schemeClr":
							array.Effects = ChartXmlReader.ReadPresetColor(xmlReader);
							break;
						case "prstClr":
							array.Reflection = ChartXmlReader.ReadColorModifiers(xmlReader);
							break;
						}
					}
				}
				if (xmlReader.Depth <= depth)
				{
					break;
				}
			}
			xmlReader.MoveToElement();
			return array;
		}

		/// <summary>
		/// Reads the bright and contrast attributes into the Top and Bottom of a PaddingOptions
		/// through ReadAttributeValue; children are not read.
		/// </summary>
		public static GrapeCity.Documents.Excel.Drawing.OOModels.PaddingOptions ReadBrightnessContrastEffect(XmlReader xmlReader)
		{
			GrapeCity.Documents.Excel.Drawing.OOModels.PaddingOptions array = new GrapeCity.Documents.Excel.Drawing.OOModels.PaddingOptions();
			if (xmlReader.IsEmptyElement && !xmlReader.HasAttributes)
			{
				return array;
			}
			while (xmlReader.MoveToNextAttribute())
			{
				string localName = xmlReader.LocalName;
				string text = localName;
				if (text != null)
				{
					if (!(text == "bright"))
					{
						if (text == "contrast")
						{
							array.Bottom = ChartXmlReader.ReadAttributeValue(xmlReader);
						}
					}
					else
					{
						array.Top = ChartXmlReader.ReadAttributeValue(xmlReader);
					}
				}
			}
			xmlReader.MoveToElement();
			return array;
		}

		/// <summary>
		/// Reads up to nine outer-shadow attributes, then any colour children, into a
		/// ChartPlotOptions, mixing int, ReadAttributeValue, enum and boolean parsing by attribute.
		/// </summary>
		public static ChartPlotOptions ReadOuterShadowEffect(XmlReader xmlReader)
		{
			ChartPlotOptions array = new ChartPlotOptions();
			if (xmlReader.IsEmptyElement && !xmlReader.HasAttributes)
			{
				return array;
			}
			while (xmlReader.MoveToNextAttribute())
			{
				string localName = xmlReader.LocalName;
				string text = localName;
				if (text != null)
				{
					// A switch on the attribute name; names not listed fall through with no
					// effect, and each listed name is parsed with the type noted on its case.
					switch (text)
					{
					case "blurRad":
						array.Opacity = xmlReader.ReadContentAsInt();
						break;
					case "dist":
						array.Scale = xmlReader.ReadContentAsInt();
						break;
					case "dir":
						array.Rank = xmlReader.ReadContentAsInt();
						break;
					case "sx":
						array.MinBound = ChartXmlReader.ReadAttributeValue(xmlReader);
						break;
					case "sy":
						array.MaxBound = ChartXmlReader.ReadAttributeValue(xmlReader);
						break;
					case "kx":
						array.Spacing = xmlReader.ReadContentAsInt();
						break;
					case "ky":
						array.Order = xmlReader.ReadContentAsInt();
						break;
					case "algn":
						// The algn text must name an Alignment member exactly, or Enum.Parse
						// throws.
						array.Kind = (Alignment)Enum.Parse(typeof(Alignment), xmlReader.ReadContentAsString());
						break;
					case "rotWithShape":
						array.Visible = xmlReader.ReadContentAsBoolean();
						break;
					}
				}
			}
			xmlReader.MoveToElement();
			if (xmlReader.IsEmptyElement)
			{
				return array;
			}
			int depth = xmlReader.Depth;
			while (xmlReader.Read() && xmlReader.Depth > depth)
			{
				if (xmlReader.NodeType == XmlNodeType.Element)
				{
					string localName2 = xmlReader.LocalName;
					string text = localName2;
					if (text != null)
					{
						switch (text)
						{
						case "scrgbClr":
							array.Fill = ChartXmlReader.ReadRgbColor(xmlReader);
							break;
						case "srgbClr":
							array.Line = ChartXmlReader.ReadSpreadsheetColor(xmlReader);
							break;
						case "hslClr":
							array.Glow = ChartXmlReader.ReadHslColor(xmlReader);
							break;
						case "sysClr":
							array.Shadow = ChartXmlReader.ReadSystemColor(xmlReader);
							break;
						case "schemeClr":
							array.Effects = ChartXmlReader.ReadPresetColor(xmlReader);
							break;
						case "prstClr":
							array.Reflection = ChartXmlReader.ReadColorModifiers(xmlReader);
							break;
						}
					}
				}
				if (xmlReader.Depth <= depth)
				{
					break;
				}
			}
			xmlReader.MoveToElement();
			return array;
		}

		/// <summary>
		/// Reads the prst, dist and dir attributes, then the colour children, of a preset-shadow
		/// element into a ChartLegendOptions2.
		/// </summary>
		public static ChartLegendOptions2 ReadPresetShadowEffect(XmlReader xmlReader)
		{
			ChartLegendOptions2 array = new ChartLegendOptions2();
			if (xmlReader.IsEmptyElement && !xmlReader.HasAttributes)
			{
				return array;
			}
			while (xmlReader.MoveToNextAttribute())
			{
				string localName = xmlReader.LocalName;
				string b = localName;
				if (!(b == "prst"))
				{
					if (!(b == "dist"))
					{
						if (b == "dir")
						{
							array.Position = xmlReader.ReadContentAsInt();
						}
					}
					else
					{
						array.Offset = xmlReader.ReadContentAsLong();
					}
				}
				else
				{
					// Parsed against ShadowPreset member names; any text that matches no name
					// throws and ends the read.
					array.Layout = (ShadowPreset)Enum.Parse(typeof(ShadowPreset), xmlReader.ReadContentAsString());
				}
			}
			xmlReader.MoveToElement();
			if (xmlReader.IsEmptyElement)
			{
				return array;
			}
			int depth = xmlReader.Depth;
			while (xmlReader.Read() && xmlReader.Depth > depth)
			{
				if (xmlReader.NodeType == XmlNodeType.Element)
				{
					string localName2 = xmlReader.LocalName;
					string text = localName2;
					if (text != null)
					{
						switch (text)
						{
						case "scrgbClr":
							array.Fill = ChartXmlReader.ReadRgbColor(xmlReader);
							break;
						case "srgbClr":
							array.Line = ChartXmlReader.ReadSpreadsheetColor(xmlReader);
							break;
						case "hslClr":
							array.Glow = ChartXmlReader.ReadHslColor(xmlReader);
							break;
						case "sysClr":
							array.Shadow = ChartXmlReader.ReadSystemColor(xmlReader);
							break;
						case "schemeClr":
							array.Effects = ChartXmlReader.ReadPresetColor(xmlReader);
							break;
						case "prstClr":
							array.Reflection = ChartXmlReader.ReadColorModifiers(xmlReader);
							break;
						}
					}
				}
				if (xmlReader.Depth <= depth)
				{
					break;
				}
			}
			xmlReader.MoveToElement();
			return array;
		}

		/// <summary>
		/// Reads up to fourteen reflection attributes into a ChartTextOptions and reads no
		/// children, leaving the reader on the element.
		/// </summary>
		public static ChartTextOptions ReadReflectionEffect(XmlReader xmlReader)
		{
			ChartTextOptions array = new ChartTextOptions();
			if (xmlReader.IsEmptyElement && !xmlReader.HasAttributes)
			{
				return array;
			}
			while (xmlReader.MoveToNextAttribute())
			{
				string localName = xmlReader.LocalName;
				string text = localName;
				if (text != null)
				{
					// Longs, ints, ReadAttributeValue results, an Alignment name and a boolean are
					// parsed according to the attribute; an attribute that is not listed leaves
					// its property at the default of a new object.
					switch (text)
					{
					case "blurRad":
						array.Timeout = xmlReader.ReadContentAsLong();
						break;
					case "stA":
						array.Start = ChartXmlReader.ReadAttributeValue(xmlReader);
						break;
					case "stPos":
						array.End = ChartXmlReader.ReadAttributeValue(xmlReader);
						break;
					case "endA":
						array.Step = ChartXmlReader.ReadAttributeValue(xmlReader);
						break;
					case "endPos":
						array.Range = ChartXmlReader.ReadAttributeValue(xmlReader);
						break;
					case "dist":
						array.Delay = xmlReader.ReadContentAsLong();
						break;
					case "dir":
						array.Repeat = xmlReader.ReadContentAsInt();
						break;
					case "fadeDir":
						array.Interval = xmlReader.ReadContentAsInt();
						break;
					case "sx":
						array.Left = ChartXmlReader.ReadAttributeValue(xmlReader);
						break;
					case "sy":
						array.Right = ChartXmlReader.ReadAttributeValue(xmlReader);
						break;
					case "kx":
						array.Top = xmlReader.ReadContentAsInt();
						break;
					case "ky":
						array.Bottom = xmlReader.ReadContentAsInt();
						break;
					case "algn":
						array.Mode = (Alignment)Enum.Parse(typeof(Alignment), xmlReader.ReadContentAsString());
						break;
					case "rotWithShape":
						array.Enabled = xmlReader.ReadContentAsBoolean();
						break;
					}
				}
			}
			xmlReader.MoveToElement();
			return array;
		}

		/// <summary>
		/// Reads the tx and ty attributes into the Start and End of a RangeSpacing through
		/// ReadAttributeValue.
		/// </summary>
		public static RangeSpacing ReadOffsetEffect(XmlReader xmlReader)
		{
			RangeSpacing array = new RangeSpacing();
			if (xmlReader.IsEmptyElement && !xmlReader.HasAttributes)
			{
				return array;
			}
			while (xmlReader.MoveToNextAttribute())
			{
				string localName = xmlReader.LocalName;
				string text = localName;
				if (text != null)
				{
					if (!(text == "tx"))
					{
						if (text == "ty")
						{
							array.End = ChartXmlReader.ReadAttributeValue(xmlReader);
						}
					}
					else
					{
						array.Start = ChartXmlReader.ReadAttributeValue(xmlReader);
					}
				}
			}
			xmlReader.MoveToElement();
			return array;
		}

		/// <summary>
		/// Reads the rad attribute as a long into a PositionOffset; nothing else on the element is
		/// read.
		/// </summary>
		public static PositionOffset ReadArtisticEffect(XmlReader xmlReader)
		{
			PositionOffset array = new PositionOffset();
			if (xmlReader.IsEmptyElement && !xmlReader.HasAttributes)
			{
				return array;
			}
			while (xmlReader.MoveToNextAttribute())
			{
				if (xmlReader.LocalName == "rad")
				{
					array.Value = xmlReader.ReadContentAsLong();
				}
			}
			xmlReader.MoveToElement();
			return array;
		}

		/// <summary>
		/// Reads hue as an int and amt through ReadAttributeValue into a BorderSpacing.
		/// </summary>
		public static BorderSpacing ReadTintEffect(XmlReader xmlReader)
		{
			BorderSpacing array = new BorderSpacing();
			if (xmlReader.IsEmptyElement && !xmlReader.HasAttributes)
			{
				return array;
			}
			while (xmlReader.MoveToNextAttribute())
			{
				string localName = xmlReader.LocalName;
				string b = localName;
				if (!(b == "hue"))
				{
					if (b == "amt")
					{
						array.Style = ChartXmlReader.ReadAttributeValue(xmlReader);
					}
				}
				else
				{
					array.Index = xmlReader.ReadContentAsInt();
				}
			}
			xmlReader.MoveToElement();
			return array;
		}

		/// <summary>
		/// Reads six attributes into a ChartGridOptions: sx and sy through ReadAttributeValue, kx
		/// and ky as ints, and tx and ty as longs.
		/// </summary>
		public static ChartGridOptions ReadTransformEffect(XmlReader xmlReader)
		{
			ChartGridOptions array = new ChartGridOptions();
			if (xmlReader.IsEmptyElement && !xmlReader.HasAttributes)
			{
				return array;
			}
			while (xmlReader.MoveToNextAttribute())
			{
				string localName = xmlReader.LocalName;
				string b = localName;
				// A chain of name tests picks the parser for each attribute; a name outside these
				// six matches no branch, so the loop moves on to the next attribute.
				if (!(b == "sx"))
				{
					if (!(b == "sy"))
					{
						if (!(b == "kx"))
						{
							if (!(b == "ky"))
							{
								if (!(b == "tx"))
								{
									if (b == "ty")
									{
										array.Max = xmlReader.ReadContentAsLong();
									}
								}
								else
								{
									array.Min = xmlReader.ReadContentAsLong();
								}
							}
							else
							{
								array.Columns = xmlReader.ReadContentAsInt();
							}
						}
						else
						{
							array.Rows = xmlReader.ReadContentAsInt();
						}
					}
					else
					{
						array.End = ChartXmlReader.ReadAttributeValue(xmlReader);
					}
				}
				else
				{
					array.Start = ChartXmlReader.ReadAttributeValue(xmlReader);
				}
			}
			xmlReader.MoveToElement();
			return array;
		}
	}
}
