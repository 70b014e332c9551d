/*
 * Turns the shape part of a spreadsheet drawing, read forward-only from an XmlReader, into model
 * objects. The anchor readers at the end take each anchor's from/to cell markers and its shape,
 * and the shape readers descend through non-visual properties, shape properties, style references
 * and text. Every reader follows one contract: it starts on its element's start tag, reads
 * attributes, returns to the element, and if the element has content walks its children until the
 * reader comes back to the starting depth. It returns on its own end tag, or on the element itself
 * when empty, so the caller's next Read reaches the following sibling. Group shapes recurse into
 * themselves, so nesting in the XML sets the recursion depth.
 */
using System;
using System.Xml;
using GrapeCity.Documents.Excel.Drawing.OOModels;


namespace GrapeCity.Documents.Excel {
	internal partial class ChartXmlReader {
		/// <summary>
		/// Reads a group's shape properties: the bwMode attribute goes into Cache, and each
		/// recognised child (transform, one of the fill kinds, effects, scene, extensions) is
		/// passed to its own reader and stored in a fixed property. A later child of the same name
		/// overwrites an earlier one, and unrecognised children are stepped over by the loop.
		/// </summary>
		public static ShapeData2 ReadGroupShapeProperties(XmlReader reader) {
			ShapeData2 result = new ShapeData2();
			// An empty tag with no attributes carries nothing, so the fresh default object is
			// returned with the reader left where it is.
			if(reader.IsEmptyElement && !reader.HasAttributes) return result;
			while(reader.MoveToNextAttribute()) {
				// Enum.Parse is case-sensitive here and throws for any value that is not a
				// ColorMode member name, so one bad attribute aborts the whole read.
				if(reader.LocalName == "bwMode") result.Cache = (ColorMode)Enum.Parse(typeof(ColorMode), reader.ReadContentAsString());
			}
			// Attribute reading leaves the reader on the last attribute; moving back to the
			// element is needed before IsEmptyElement and Depth describe the element again.
			reader.MoveToElement();
			if(reader.IsEmptyElement) return result;
			// The element's own depth marks the stop point: children sit at depth+1 and deeper,
			// and this element's end tag comes back to depth.
			int depth = reader.Depth;
			// Set by a case whose reader already advanced onto the next node, so the loop inspects
			// that node instead of passing it with another Read; no case in this method sets it.
			bool skipRead = false;
			// Read returns false at the end of input, which also ends the loop if the end tag
			// never comes.
			while(skipRead || reader.Read()) {
				skipRead = false;
				// The reader has reached this element's end tag, so the child walk is over.
				if(reader.Depth <= depth) break;
				// Text, whitespace, comments and the end tags of children fall through untouched;
				// only element starts are dispatched.
				if(reader.NodeType == XmlNodeType.Element) {
					switch(reader.LocalName) {
					case "xfrm":
						result.RootNode = ReadGroupTransform2D(reader);
						break;
					case "noFill":
						result.Geometry = ReadNoFill(reader);
						break;
					case "solidFill":
						result.Frame = ReadSolidFill(reader);
						break;
					case "gradFill":
						result.LockFlags = ReadGradientFill(reader);
						break;
					case "blipFill":
						result.Effects = ReadBlipFill(reader);
						break;
					case "pattFill":
						result.Outline = ReadPatternFill(reader);
						break;
					case "grpFill":
						result.Shadow = ReadGroupFillMarker(reader);
						break;
					case "effectLst":
						result.TextBody = ReadEffectList(reader);
						break;
					case "effectDag":
						result.TextStyle = ReadEffectContainer(reader);
						break;
					case "scene3d":
						result.Color = ReadScene3D(reader);
						break;
					case "extLst":
						result.Extent = ReadExtensionList(reader);
						break;
					}
				}
				// Checked again after dispatch because a child reader may leave the reader at or
				// above this depth; the element readers here return on their own child's start or
				// end tag, one level deeper, so the walk normally continues.
				if(reader.Depth <= depth) break;
			}
			// On an end tag MoveToElement does not move, so the reader stays on this element's end
			// tag for the caller.
			reader.MoveToElement();
			return result;
		}
		/// <summary>
		/// Reads a style reference such as lnRef, fillRef or effectRef: idx becomes Size, and the
		/// single color child, in whichever form it appears, lands in its own slot of Bounds. A
		/// reference holding srgbClr sets Bounds.Line and leaves Bounds.Fill as constructed.
		/// </summary>
		public static ShapeOffset2 ReadStyleReference(XmlReader reader) {
			ShapeOffset2 result = new ShapeOffset2();
			if(reader.IsEmptyElement && !reader.HasAttributes) return result;
			while(reader.MoveToNextAttribute()) {
				// uint.Parse throws on a negative, non-numeric or out-of-range idx; idx="2" gives
				// Size 2.
				if(reader.LocalName == "idx") result.Size = uint.Parse(reader.ReadContentAsString());
			}
			reader.MoveToElement();
			if(reader.IsEmptyElement) return result;
			int depth = reader.Depth;
			bool skipRead = false;
			while(skipRead || reader.Read()) {
				skipRead = false;
				if(reader.Depth <= depth) break;
				if(reader.NodeType == XmlNodeType.Element) {
					switch(reader.LocalName) {
					case "scrgbClr":
						// Writes through Bounds, so a freshly constructed ShapeOffset2 must
						// already hold a Bounds object or this line throws NullReferenceException.
						result.Bounds.Fill = ReadRgbColor(reader);
						break;
					case "srgbClr":
						result.Bounds.Line = ReadSpreadsheetColor(reader);
						break;
					case "hslClr":
						result.Bounds.Shadow = ReadHslColor(reader);
						break;
					case "sysClr":
						result.Bounds.Glow = ReadSystemColor(reader);
						break;
					case "schemeClr":
						result.Bounds.SoftEdge = ReadPresetColor(reader);
						break;
					case "prstClr":
						result.Bounds.ThreeD = ReadColorModifiers(reader);
						break;
					}
				}
				if(reader.Depth <= depth) break;
			}
			reader.MoveToElement();
			return result;
		}
		/// <summary>
		/// Reads a fontRef: idx is parsed as a GridlineType, and the color child is stored twice,
		/// once in a ChartFloor hung on TextContent.LineFormat and once in the matching property of
		/// the result, so both views point at the same object.
		/// </summary>
		public static ShapeTextStyle ReadFontReference(XmlReader reader) {
			ShapeTextStyle result = new ShapeTextStyle();
			if(reader.IsEmptyElement && !reader.HasAttributes) return result;
			while(reader.MoveToNextAttribute()) {
				// Enum.Parse accepts a member name or a numeric string; an unknown name throws
				// ArgumentException.
				if(reader.LocalName == "idx") result.BodyProperties = (GridlineType)Enum.Parse(typeof(GridlineType), reader.ReadContentAsString());
			}
			reader.MoveToElement();
			if(reader.IsEmptyElement) return result;
			// The floor is created only after the empty-element return, so an empty fontRef leaves
			// LineFormat as constructed; this line dereferences TextContent, which therefore must
			// exist on a new ShapeTextStyle.
			result.TextContent.LineFormat = new ChartFloor();
			ChartFloor floor = result.TextContent.LineFormat;
			int depth = reader.Depth;
			bool skipRead = false;
			while(skipRead || reader.Read()) {
				skipRead = false;
				if(reader.Depth <= depth) break;
				if(reader.NodeType == XmlNodeType.Element) {
					switch(reader.LocalName) {
					case "scrgbClr":
						floor.Fill = ReadRgbColor(reader);
						result.Fill = floor.Fill;
						break;
					case "srgbClr":
						floor.Line = ReadSpreadsheetColor(reader);
						result.Line = floor.Line;
						break;
					case "hslClr":
						floor.Shadow = ReadHslColor(reader);
						result.Shadow = floor.Shadow;
						break;
					case "sysClr":
						floor.Glow = ReadSystemColor(reader);
						result.Glow = floor.Glow;
						break;
					case "schemeClr":
						floor.SoftEdge = ReadPresetColor(reader);
						// schemeClr goes to SoftEdge on the floor but to Effect on the result; the
						// property names differ from case to case, so both sides of each case must
						// be edited together.
						result.Effect = floor.SoftEdge;
						break;
					case "prstClr":
						floor.ThreeD = ReadColorModifiers(reader);
						result.Reflection = floor.ThreeD;
						break;
					}
				}
				if(reader.Depth <= depth) break;
			}
			reader.MoveToElement();
			return result;
		}
		/// <summary>
		/// Reads a shape's style block, which has no attributes of its own: the three matrix
		/// references go through ReadStyleReference into Origin, ExtentBox and Margin, and fontRef
		/// goes through ReadFontReference into Metrics.
		/// </summary>
		public static ShapeLayout ReadShapeStyle(XmlReader reader) {
			ShapeLayout result = new ShapeLayout();
			if(reader.IsEmptyElement && !reader.HasAttributes) return result;
			// Reached only when attributes exist but the tag is empty; attributes are not read, so
			// the default object comes back.
			if(reader.IsEmptyElement) return result;
			int depth = reader.Depth;
			bool skipRead = false;
			while(skipRead || reader.Read()) {
				skipRead = false;
				if(reader.Depth <= depth) break;
				if(reader.NodeType == XmlNodeType.Element) {
					switch(reader.LocalName) {
					case "lnRef":
						result.Origin = ReadStyleReference(reader);
						break;
					case "fillRef":
						result.ExtentBox = ReadStyleReference(reader);
						break;
					case "effectRef":
						result.Margin = ReadStyleReference(reader);
						break;
					case "fontRef":
						result.Metrics = ReadFontReference(reader);
						break;
					}
				}
				if(reader.Depth <= depth) break;
			}
			reader.MoveToElement();
			return result;
		}
		/// <summary>
		/// Reads a 2D transform: rot is read as an integer, flipH and flipV are XML booleans (true,
		/// false, 1 or 0) stored in Enabled and Hidden, and the off and ext children become
		/// DataPoints and DataValues.
		/// </summary>
		public static ChartOptions4 ReadTransform2D2(XmlReader reader) {
			ChartOptions4 result = new ChartOptions4();
			if(reader.IsEmptyElement && !reader.HasAttributes) return result;
			while(reader.MoveToNextAttribute()) {
				switch(reader.LocalName) {
				case "rot":
					// ReadContentAsInt throws FormatException for a fractional or non-numeric rot;
					// rot="5400000" gives Index 5400000 unchanged, with no unit conversion here.
					result.Index = reader.ReadContentAsInt();
					break;
				case "flipH":
					result.Enabled = reader.ReadContentAsBoolean();
					break;
				case "flipV":
					result.Hidden = reader.ReadContentAsBoolean();
					break;
				}
			}
			reader.MoveToElement();
			if(reader.IsEmptyElement) return result;
			int depth = reader.Depth;
			bool skipRead = false;
			while(skipRead || reader.Read()) {
				skipRead = false;
				if(reader.Depth <= depth) break;
				if(reader.NodeType == XmlNodeType.Element) {
					switch(reader.LocalName) {
					case "off":
						result.DataPoints = ReadOffset(reader);
						break;
					case "ext":
						result.DataValues = ReadExtent(reader);
						break;
					}
				}
				if(reader.Depth <= depth) break;
			}
			reader.MoveToElement();
			return result;
		}
		/// <summary>
		/// Reads non-visual drawing properties: id, name, descr and hidden come from attributes,
		/// and the click and hover hyperlinks plus extensions come from children, both hyperlinks
		/// through the same ReadHyperlink into separate slots.
		/// </summary>
		public static GrapeCity.Documents.Excel.Drawing.OOModels.TextOptions ReadNonVisualDrawingProps2(XmlReader reader) {
			GrapeCity.Documents.Excel.Drawing.OOModels.TextOptions result = new GrapeCity.Documents.Excel.Drawing.OOModels.TextOptions();
			if(reader.IsEmptyElement && !reader.HasAttributes) return result;
			while(reader.MoveToNextAttribute()) {
				switch(reader.LocalName) {
				case "id":
					// A missing id leaves Size at its default; an id that is present but invalid
					// throws from uint.Parse.
					result.Size = uint.Parse(reader.ReadContentAsString());
					break;
				case "name":
					result.Label = reader.ReadContentAsString();
					break;
				case "descr":
					result.Placeholder = reader.ReadContentAsString();
					break;
				case "hidden":
					result.ShowLabel = reader.ReadContentAsBoolean();
					break;
				}
			}
			reader.MoveToElement();
			if(reader.IsEmptyElement) return result;
			int depth = reader.Depth;
			bool skipRead = false;
			while(skipRead || reader.Read()) {
				skipRead = false;
				if(reader.Depth <= depth) break;
				if(reader.NodeType == XmlNodeType.Element) {
					switch(reader.LocalName) {
					case "hlinkClick":
						result.FirstRun = ReadHyperlink(reader);
						break;
					case "hlinkHover":
						result.SecondRun = ReadHyperlink(reader);
						break;
					case "extLst":
						result.StyleRef = ReadExtensionList(reader);
						break;
					}
				}
				if(reader.Depth <= depth) break;
			}
			reader.MoveToElement();
			return result;
		}
		/// <summary>
		/// Reads the non-visual group drawing block, keeping only graphicFrameLocks and extensions;
		/// it reads no attributes, so any on this tag are ignored.
		/// </summary>
		public static ChartSeriesOptions4 ReadNonVisualGroupDrawingProps(XmlReader reader) {
			ChartSeriesOptions4 result = new ChartSeriesOptions4();
			if(reader.IsEmptyElement && !reader.HasAttributes) return result;
			if(reader.IsEmptyElement) return result;
			int depth = reader.Depth;
			bool skipRead = false;
			while(skipRead || reader.Read()) {
				skipRead = false;
				if(reader.Depth <= depth) break;
				if(reader.NodeType == XmlNodeType.Element) {
					switch(reader.LocalName) {
					case "graphicFrameLocks":
						result.Series = ReadGraphicFrameLocks2(reader);
						break;
					case "extLst":
						result.StyleRef = ReadExtensionList(reader);
						break;
					}
				}
				if(reader.Depth <= depth) break;
			}
			reader.MoveToElement();
			return result;
		}
		/// <summary>
		/// Reads lock flags: each of six no* attributes is an XML boolean stored in its own
		/// property, and absent attributes keep their constructed values; the only child looked for
		/// is extLst.
		/// </summary>
		public static GrapeCity.Documents.Excel.Drawing.OOModels.FlagOptions ReadGraphicFrameLocks2(XmlReader reader) {
			GrapeCity.Documents.Excel.Drawing.OOModels.FlagOptions result = new GrapeCity.Documents.Excel.Drawing.OOModels.FlagOptions();
			if(reader.IsEmptyElement && !reader.HasAttributes) return result;
			while(reader.MoveToNextAttribute()) {
				switch(reader.LocalName) {
				case "noGrp":
					result.ShowValue = reader.ReadContentAsBoolean();
					break;
				case "noDrilldown":
					result.ShowCategory = reader.ReadContentAsBoolean();
					break;
				case "noSelect":
					result.ShowSeries = reader.ReadContentAsBoolean();
					break;
				case "noChangeAspect":
					result.ShowLegend = reader.ReadContentAsBoolean();
					break;
				case "noMove":
					result.ShowBubble = reader.ReadContentAsBoolean();
					break;
				case "noResize":
					result.ShowPercent = reader.ReadContentAsBoolean();
					break;
				}
			}
			reader.MoveToElement();
			if(reader.IsEmptyElement) return result;
			int depth = reader.Depth;
			bool skipRead = false;
			while(skipRead || reader.Read()) {
				skipRead = false;
				if(reader.Depth <= depth) break;
				// A one-line form of the same dispatch used elsewhere; the depth check after it
				// still applies.
				if(reader.NodeType == XmlNodeType.Element && reader.LocalName == "extLst") result.StyleRef = ReadExtensionList(reader);
				if(reader.Depth <= depth) break;
			}
			reader.MoveToElement();
			return result;
		}
		/// <summary>
		/// Reads the two boolean attributes of clientData and never walks children, so any content
		/// inside the element is left for the caller's loop to pass over with its own Read calls.
		/// </summary>
		public static ShapeVisibility ReadSheetPrintOptions(XmlReader reader) {
			ShapeVisibility result = new ShapeVisibility();
			if(reader.IsEmptyElement && !reader.HasAttributes) return result;
			while(reader.MoveToNextAttribute()) {
				switch(reader.LocalName) {
				case "fLocksWithSheet":
					result.Visible = reader.ReadContentAsBoolean();
					break;
				case "fPrintsWithSheet":
					result.Printable = reader.ReadContentAsBoolean();
					break;
				}
			}
			reader.MoveToElement();
			// No empty-element return is needed because the reader stays on the element's start
			// tag either way.
			return result;
		}
		/// <summary>
		/// Pairs the cNvPr drawing properties with the shape-specific cNvSpPr properties, each
		/// through its own reader; attributes on this wrapper are not read.
		/// </summary>
		public static ShapeTextBox ReadNonVisualShapeProps2(XmlReader reader) {
			ShapeTextBox result = new ShapeTextBox();
			if(reader.IsEmptyElement && !reader.HasAttributes) return result;
			if(reader.IsEmptyElement) return result;
			int depth = reader.Depth;
			bool skipRead = false;
			while(skipRead || reader.Read()) {
				skipRead = false;
				if(reader.Depth <= depth) break;
				if(reader.NodeType == XmlNodeType.Element) {
					switch(reader.LocalName) {
					case "cNvPr":
						result.TextBox = ReadNonVisualDrawingProps(reader);
						break;
					case "cNvSpPr":
						result.TextBoxBody = ReadNonVisualShapeProps(reader);
						break;
					}
				}
				if(reader.Depth <= depth) break;
			}
			reader.MoveToElement();
			return result;
		}
		/// <summary>
		/// Reads one sp shape: macro and textlink are kept as strings, fLocksText and fPublished as
		/// booleans, and the four children (non-visual properties, shape properties, style and text
		/// body) each go to their own reader. A shape with none of these children still yields an
		/// object holding only its attributes.
		/// </summary>
		public static ShapeDefinition ReadShape(XmlReader reader) {
			ShapeDefinition result = new ShapeDefinition();
			if(reader.IsEmptyElement && !reader.HasAttributes) return result;
			while(reader.MoveToNextAttribute()) {
				switch(reader.LocalName) {
				case "macro":
					result.Name = reader.ReadContentAsString();
					break;
				case "textlink":
					result.AltText = reader.ReadContentAsString();
					break;
				case "fLocksText":
					result.Printable = reader.ReadContentAsBoolean();
					break;
				case "fPublished":
					result.AutoFit = reader.ReadContentAsBoolean();
					break;
				}
			}
			reader.MoveToElement();
			if(reader.IsEmptyElement) return result;
			int depth = reader.Depth;
			bool skipRead = false;
			while(skipRead || reader.Read()) {
				skipRead = false;
				if(reader.Depth <= depth) break;
				if(reader.NodeType == XmlNodeType.Element) {
					switch(reader.LocalName) {
					case "nvSpPr":
						result.TextBoxInfo = ReadNonVisualShapeProps2(reader);
						break;
					case "spPr":
						result.LayoutInfo = ReadShapeProperties2(reader);
						break;
					case "style":
						result.Layout = ReadShapeStyle(reader);
						break;
					case "txBody":
						result.ExtraData = ReadTextBody2(reader);
						break;
					}
				}
				if(reader.Depth <= depth) break;
			}
			reader.MoveToElement();
			return result;
		}
		/// <summary>
		/// Same wrapper layout as the shape version but for connectors, with cNvCxnSpPr in place of
		/// cNvSpPr.
		/// </summary>
		public static ShapeLine ReadNonVisualConnectorProps2(XmlReader reader) {
			ShapeLine result = new ShapeLine();
			if(reader.IsEmptyElement && !reader.HasAttributes) return result;
			if(reader.IsEmptyElement) return result;
			int depth = reader.Depth;
			bool skipRead = false;
			while(skipRead || reader.Read()) {
				skipRead = false;
				if(reader.Depth <= depth) break;
				if(reader.NodeType == XmlNodeType.Element) {
					switch(reader.LocalName) {
					case "cNvPr":
						result.Line = ReadNonVisualDrawingProps(reader);
						break;
					case "cNvCxnSpPr":
						result.LineBody = ReadNonVisualConnectorProps(reader);
						break;
					}
				}
				if(reader.Depth <= depth) break;
			}
			reader.MoveToElement();
			return result;
		}
		/// <summary>
		/// Reads a cxnSp connector: macro and fPublished attributes, then non-visual properties,
		/// shape properties and style; a connector gets no text body here.
		/// </summary>
		public static ShapeConnector ReadConnector(XmlReader reader) {
			ShapeConnector result = new ShapeConnector();
			if(reader.IsEmptyElement && !reader.HasAttributes) return result;
			while(reader.MoveToNextAttribute()) {
				switch(reader.LocalName) {
				case "macro":
					result.Name = reader.ReadContentAsString();
					break;
				case "fPublished":
					result.IsLocked = reader.ReadContentAsBoolean();
					break;
				}
			}
			reader.MoveToElement();
			if(reader.IsEmptyElement) return result;
			int depth = reader.Depth;
			bool skipRead = false;
			while(skipRead || reader.Read()) {
				skipRead = false;
				if(reader.Depth <= depth) break;
				if(reader.NodeType == XmlNodeType.Element) {
					switch(reader.LocalName) {
					case "nvCxnSpPr":
						result.Line = ReadNonVisualConnectorProps2(reader);
						break;
					case "spPr":
						result.LayoutInfo = ReadShapeProperties2(reader);
						break;
					case "style":
						result.Layout = ReadShapeStyle(reader);
						break;
					}
				}
				if(reader.Depth <= depth) break;
			}
			reader.MoveToElement();
			return result;
		}
		/// <summary>
		/// Wrapper for a picture's cNvPr and cNvPicPr, stored in EffectBase and EffectBody.
		/// </summary>
		public static ShapeEffect ReadNonVisualPictureProps2(XmlReader reader) {
			ShapeEffect result = new ShapeEffect();
			if(reader.IsEmptyElement && !reader.HasAttributes) return result;
			if(reader.IsEmptyElement) return result;
			int depth = reader.Depth;
			bool skipRead = false;
			while(skipRead || reader.Read()) {
				skipRead = false;
				if(reader.Depth <= depth) break;
				if(reader.NodeType == XmlNodeType.Element) {
					switch(reader.LocalName) {
					case "cNvPr":
						result.EffectBase = ReadNonVisualDrawingProps(reader);
						break;
					case "cNvPicPr":
						result.EffectBody = ReadNonVisualPictureProps(reader);
						break;
					}
				}
				if(reader.Depth <= depth) break;
			}
			reader.MoveToElement();
			return result;
		}
		/// <summary>
		/// Reads a pic element; unlike the other shapes it takes blipFill directly as a child,
		/// through the same ReadBlipFill used for group fills, and stores it in Effects.
		/// </summary>
		public static ShapeChart ReadPicture(XmlReader reader) {
			ShapeChart result = new ShapeChart();
			if(reader.IsEmptyElement && !reader.HasAttributes) return result;
			while(reader.MoveToNextAttribute()) {
				switch(reader.LocalName) {
				case "macro":
					result.Title = reader.ReadContentAsString();
					break;
				case "fPublished":
					result.Enabled = reader.ReadContentAsBoolean();
					break;
				}
			}
			reader.MoveToElement();
			if(reader.IsEmptyElement) return result;
			int depth = reader.Depth;
			bool skipRead = false;
			while(skipRead || reader.Read()) {
				skipRead = false;
				if(reader.Depth <= depth) break;
				if(reader.NodeType == XmlNodeType.Element) {
					switch(reader.LocalName) {
					case "nvPicPr":
						result.Effect = ReadNonVisualPictureProps2(reader);
						break;
					case "blipFill":
						result.Effects = ReadBlipFill(reader);
						break;
					case "spPr":
						result.LayoutInfo = ReadShapeProperties2(reader);
						break;
					case "style":
						result.Layout = ReadShapeStyle(reader);
						break;
					}
				}
				if(reader.Depth <= depth) break;
			}
			reader.MoveToElement();
			return result;
		}
		/// <summary>
		/// Wrapper for a graphic frame's cNvPr and cNvGraphicFramePr.
		/// </summary>
		public static ShapeTransform ReadNonVisualGraphicFrameProps2(XmlReader reader) {
			ShapeTransform result = new ShapeTransform();
			if(reader.IsEmptyElement && !reader.HasAttributes) return result;
			if(reader.IsEmptyElement) return result;
			int depth = reader.Depth;
			bool skipRead = false;
			while(skipRead || reader.Read()) {
				skipRead = false;
				if(reader.Depth <= depth) break;
				if(reader.NodeType == XmlNodeType.Element) {
					switch(reader.LocalName) {
					case "cNvPr":
						result.Transform = ReadNonVisualDrawingProps(reader);
						break;
					case "cNvGraphicFramePr":
						result.TransformData = ReadNonVisualGraphicFrameProps(reader);
						break;
					}
				}
				if(reader.Depth <= depth) break;
			}
			reader.MoveToElement();
			return result;
		}
		/// <summary>
		/// Reads a graphicFrame: macro and fPublished, then the non-visual wrapper, the frame's
		/// xfrm through ReadTransform2D rather than ReadTransform2D2, and the graphic payload
		/// through ReadGraphicFrame.
		/// </summary>
		public static ShapeGeometry ReadGraphicFrame2(XmlReader reader) {
			ShapeGeometry result = new ShapeGeometry();
			if(reader.IsEmptyElement && !reader.HasAttributes) return result;
			while(reader.MoveToNextAttribute()) {
				switch(reader.LocalName) {
				case "macro":
					result.Name = reader.ReadContentAsString();
					break;
				case "fPublished":
					result.Flagged = reader.ReadContentAsBoolean();
					break;
				}
			}
			reader.MoveToElement();
			if(reader.IsEmptyElement) return result;
			int depth = reader.Depth;
			bool skipRead = false;
			while(skipRead || reader.Read()) {
				skipRead = false;
				if(reader.Depth <= depth) break;
				if(reader.NodeType == XmlNodeType.Element) {
					switch(reader.LocalName) {
					case "nvGraphicFramePr":
						result.Transform = ReadNonVisualGraphicFrameProps2(reader);
						break;
					case "xfrm":
						result.DataSource = ReadTransform2D(reader);
						break;
					case "graphic":
						result.Content = ReadGraphicFrame(reader);
						break;
					}
				}
				if(reader.Depth <= depth) break;
			}
			reader.MoveToElement();
			return result;
		}
		/// <summary>
		/// Wrapper for a group's cNvPr and cNvGrpSpPr.
		/// </summary>
		public static ShapeMargin ReadNonVisualGroupShapeProps(XmlReader reader) {
			ShapeMargin result = new ShapeMargin();
			if(reader.IsEmptyElement && !reader.HasAttributes) return result;
			if(reader.IsEmptyElement) return result;
			int depth = reader.Depth;
			bool skipRead = false;
			while(skipRead || reader.Read()) {
				skipRead = false;
				if(reader.Depth <= depth) break;
				if(reader.NodeType == XmlNodeType.Element) {
					switch(reader.LocalName) {
					case "cNvPr":
						result.Margin = ReadNonVisualDrawingProps(reader);
						break;
					case "cNvGrpSpPr":
						result.MarginData = ReadNonVisualGroupProps(reader);
						break;
					}
				}
				if(reader.Depth <= depth) break;
			}
			reader.MoveToElement();
			return result;
		}
		/// <summary>
		/// Reads a grpSp group: its non-visual and group-shape properties are stored once, and each
		/// member shape is appended to Children in document order. A nested grpSp calls this method
		/// again, so a group inside a group becomes a child GroupedShape with its own Children.
		/// </summary>
		public static GroupedShape ReadGroupShape(XmlReader reader) {
			GroupedShape result = new GroupedShape();
			if(reader.IsEmptyElement && !reader.HasAttributes) return result;
			if(reader.IsEmptyElement) return result;
			int depth = reader.Depth;
			bool skipRead = false;
			while(skipRead || reader.Read()) {
				skipRead = false;
				if(reader.Depth <= depth) break;
				if(reader.NodeType == XmlNodeType.Element) {
					switch(reader.LocalName) {
					case "nvGrpSpPr":
						result.Margin = ReadNonVisualGroupShapeProps(reader);
						break;
					case "grpSpPr":
						result.ShapeData = ReadGroupShapeProperties(reader);
						break;
					case "sp":
						result.Children.Add(ReadShape(reader));
						break;
					case "grpSp":
						result.Children.Add(ReadGroupShape(reader));
						break;
					case "graphicFrame":
						result.Children.Add(ReadGraphicFrame2(reader));
						break;
					case "cxnSp":
						result.Children.Add(ReadConnector(reader));
						break;
					case "pic":
						result.Children.Add(ReadPicture(reader));
						break;
					case "AlternateContent":
						// AlternateContent may add up to two children: the chart object, cast to
						// ShapeBase3 (the cast throws if it is not one), and the group itself when
						// its reference chain leads to series data; when neither holds, nothing is
						// added.
						ShapeGroup2 group = ReadAlternateContent(reader);
						if(group.Reference != null && group.Reference.Chart != null) result.Children.Add((ShapeBase3)group.Reference.Chart);
						if(HasDrawableContent(group)) result.Children.Add(group);
						// The loop takes the reader as already on the node after AlternateContent
						// and skips its own Read; if that node is this group's end tag, the depth
						// check below ends the walk.
						skipRead = true;
						break;
					}
				}
				if(reader.Depth <= depth) break;
			}
			reader.MoveToElement();
			return result;
		}
		/// <summary>
		/// True only when every link from Reference through Geometry, Content and Series to
		/// Series.Reference is non-null; any null link gives false instead of throwing.
		/// </summary>
		private static bool HasDrawableContent(ShapeGroup2 group) {
			return group.Reference != null && group.Reference.Geometry != null && group.Reference.Geometry.Content != null && group.Reference.Geometry.Content.Series != null && group.Reference.Geometry.Content.Series.Reference != null;
		}
		/// <summary>
		/// Reads a from or to marker: col and row as int and colOff and rowOff as long, each taken
		/// from element text.
		/// </summary>
		public static AnchorMarker ReadCellMarker(XmlReader reader) {
			AnchorMarker result = new AnchorMarker();
			if(reader.IsEmptyElement && !reader.HasAttributes) return result;
			if(reader.IsEmptyElement) return result;
			int depth = reader.Depth;
			bool skipRead = false;
			while(skipRead || reader.Read()) {
				skipRead = false;
				if(reader.Depth <= depth) break;
				if(reader.NodeType == XmlNodeType.Element) {
					switch(reader.LocalName) {
					case "col":
						// ReadElementContentAsInt consumes the whole col element and leaves the
						// reader on the next node, so skipRead makes the loop examine that node
						// directly. For <col>2</col><colOff>0</colOff>, a plain Read would step
						// into the text of colOff and colOff would never be seen.
						result.ColIndex = reader.ReadElementContentAsInt();
						skipRead = true;
						break;
					case "colOff":
						// Offsets are stored as long, so values beyond int range parse without
						// overflow; ReadElementContentAsLong throws on non-integer text.
						result.ColOffset = reader.ReadElementContentAsLong();
						skipRead = true;
						break;
					case "row":
						result.RowIndex = reader.ReadElementContentAsInt();
						skipRead = true;
						break;
					case "rowOff":
						result.RowOffset = reader.ReadElementContentAsLong();
						skipRead = true;
						break;
					}
				}
				// After the last of these children the reader already sits on the marker's end tag
				// at this depth, and this check ends the walk without another Read.
				if(reader.Depth <= depth) break;
			}
			reader.MoveToElement();
			return result;
		}
		/// <summary>
		/// Reads a twoCellAnchor: editAs picks the AnchorBehavior, from and to give the two cell
		/// markers, clientData gives the lock and print flags, and each shape element is stored in
		/// the slot for its kind. Shapes of different kinds in one anchor keep separate slots,
		/// while a repeat of the same kind overwrites.
		/// </summary>
		public static TwoCellAnchor ReadTwoCellAnchor(XmlReader reader) {
			TwoCellAnchor result = new TwoCellAnchor();
			if(reader.IsEmptyElement && !reader.HasAttributes) return result;
			while(reader.MoveToNextAttribute()) {
				// An editAs value that is not an AnchorBehavior name throws, and a missing editAs
				// leaves AnchorType at its default.
				if(reader.LocalName == "editAs") result.AnchorType = (AnchorBehavior)Enum.Parse(typeof(AnchorBehavior), reader.ReadContentAsString());
			}
			reader.MoveToElement();
			if(reader.IsEmptyElement) return result;
			int depth = reader.Depth;
			bool skipRead = false;
			while(skipRead || reader.Read()) {
				skipRead = false;
				if(reader.Depth <= depth) break;
				if(reader.NodeType == XmlNodeType.Element) {
					switch(reader.LocalName) {
					case "from":
						result.Geometry = ReadCellMarker(reader);
						break;
					case "to":
						result.Chart = ReadCellMarker(reader);
						break;
					case "sp":
						result.Definition = ReadShape(reader);
						break;
					case "grpSp":
						result.Group = ReadGroupShape(reader);
						break;
					// The frame is assigned through the AnchoredShape view of the anchor;
					// result.Geometry already takes the from marker, so if TwoCellAnchor declares
					// its own Geometry, the cast sends the frame to the base member and the two
					// values stay apart.
					case "graphicFrame":
						((AnchoredShape)result).Geometry = ReadGraphicFrame2(reader);
						break;
					case "cxnSp":
						result.Connector = ReadConnector(reader);
						break;
					// Same routing as the frame: the picture goes to Chart as seen through
					// AnchoredShape, apart from the to marker assigned to result.Chart.
					case "pic":
						((AnchoredShape)result).Chart = ReadPicture(reader);
						break;
					case "AlternateContent":
						result.Grouping = ReadAlternateContent(reader);
						// As in group reading, the loop resumes on whatever node the reader is on
						// after AlternateContent, without calling Read first.
						skipRead = true;
						break;
					case "clientData":
						result.Visibility = ReadSheetPrintOptions(reader);
						break;
					}
				}
				if(reader.Depth <= depth) break;
			}
			reader.MoveToElement();
			return result;
		}
		/// <summary>
		/// Same dispatch as ReadTwoCellAnchor but fills a DefaultTwoCellAnchor, which must convert
		/// to AnchoredShape for the frame and picture cases; a change to the children handled has
		/// to be made in both methods to keep the two anchors alike.
		/// </summary>
		public static DefaultTwoCellAnchor ReadEditableAnchor(XmlReader reader) {
			DefaultTwoCellAnchor result = new DefaultTwoCellAnchor();
			if(reader.IsEmptyElement && !reader.HasAttributes) return result;
			while(reader.MoveToNextAttribute()) {
				if(reader.LocalName == "editAs") result.AnchorType = (AnchorBehavior)Enum.Parse(typeof(AnchorBehavior), reader.ReadContentAsString());
			}
			reader.MoveToElement();
			if(reader.IsEmptyElement) return result;
			int depth = reader.Depth;
			bool skipRead = false;
			while(skipRead || reader.Read()) {
				skipRead = false;
				if(reader.Depth <= depth) break;
				if(reader.NodeType == XmlNodeType.Element) {
					switch(reader.LocalName) {
					case "from":
						result.Geometry = ReadCellMarker(reader);
						break;
					case "to":
						result.Chart = ReadCellMarker(reader);
						break;
					case "sp":
						result.Definition = ReadShape(reader);
						break;
					case "grpSp":
						result.Group = ReadGroupShape(reader);
						break;
					// Same routing through AnchoredShape as in ReadTwoCellAnchor, keeping the
					// frame apart from the from marker.
					case "graphicFrame":
						((AnchoredShape)result).Geometry = ReadGraphicFrame2(reader);
						break;
					case "cxnSp":
						result.Connector = ReadConnector(reader);
						break;
					// Likewise the picture goes to the AnchoredShape Chart member, apart from the
					// to marker.
					case "pic":
						((AnchoredShape)result).Chart = ReadPicture(reader);
						break;
					case "AlternateContent":
						result.Grouping = ReadAlternateContent(reader);
						skipRead = true;
						break;
					case "clientData":
						result.Visibility = ReadSheetPrintOptions(reader);
						break;
					}
				}
				if(reader.Depth <= depth) break;
			}
			reader.MoveToElement();
			return result;
		}
	}
}
