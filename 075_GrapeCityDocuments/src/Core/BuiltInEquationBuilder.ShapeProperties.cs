/*
 * Moves drawing data both ways between the Word shape model (shapes, pictures, groups, ink, canvas
 * backgrounds) and OpenXML drawing elements. The Apply and Read methods walk an existing element's
 * attributes and direct children, pick a handler by each child's LocalName, and write the values
 * into the model object. The Create, Build and Append methods build new elements from those model
 * properties and append them in the order the schema sequence expects. Children the model keeps no
 * fields for, such as extLst, lock elements, custGeom, avLst and fontRef, are stored as deep
 * clones in AdjustValueCollection properties and cloned back out when writing. Those clones go
 * into properties whose names do not match their content, such as Anchor, Position, Transform and
 * Parent, so readers and writers must use the same property for each element.
 */
using System;
using System.Drawing;
using System.Xml;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Drawing;
using GrapeCity.Documents.Word;
using Office2010 = DocumentFormat.OpenXml.Office2010;
using Pictures = DocumentFormat.OpenXml.Drawing.Pictures;
using ShapeProperties = DocumentFormat.OpenXml.Drawing.Pictures.ShapeProperties;
using BlipFill = DocumentFormat.OpenXml.Drawing.Pictures.BlipFill;
using NonVisualDrawingProperties = DocumentFormat.OpenXml.Drawing.Pictures.NonVisualDrawingProperties;
using NonVisualPictureProperties = DocumentFormat.OpenXml.Drawing.Pictures.NonVisualPictureProperties;
using NonVisualPictureDrawingProperties = DocumentFormat.OpenXml.Drawing.Pictures.NonVisualPictureDrawingProperties;
using Picture = GrapeCity.Documents.Word.Picture;
using Shape = GrapeCity.Documents.Word.Shape;
using GroupShape = GrapeCity.Documents.Word.GroupShape;
using ShapeStyle = GrapeCity.Documents.Word.ShapeStyle;

namespace GrapeCity.Documents.Core
{
    internal partial class BuiltInEquationBuilder
    {
	    /// <summary>
	    /// Picks the element to build from ContentKind, appends it to parent and returns it. When
	    /// no case applies, nothing is appended and the result is null.
	    /// </summary>
	    private OpenXmlElement BuildShapeElement(OpenXmlElement parent, ShapeBase shape)
		{
			switch (shape.ContentKind)
			{
				case ContentKind.Shape2:
					return parent.AppendChild(CreateWordprocessingShape(shape as Shape));
				case ContentKind.Ink:
					return parent.AppendChild(CreateContentPart(shape as InkShape));
				case ContentKind.Picture2:
					Picture picture;
					// A Picture with no image data writes nothing, and the method falls through to
					// return null.
					if ((picture = shape as Picture) != null && picture.ImageData.HasImage)
					{
						return CreatePicture(parent, picture);
					}
					break;
				case ContentKind.Group2:
					// The element type depends on the container: a group inside a group becomes a
					// nested grpSp, while a group directly on a canvas becomes a top-level
					// WordprocessingGroup. Any other parent writes nothing.
					if (shape.ParentContent.ContentKind == ContentKind.Group2)
					{
						return parent.AppendChild(CreateWordprocessingGroup<Office2010.Word.DrawingGroup.GroupShape>(shape as GroupShape));
					}
					if (shape.ParentContent.ContentKind == ContentKind.Canvas)
					{
						return parent.AppendChild(CreateWordprocessingGroup<Office2010.Word.DrawingGroup.WordprocessingGroup>(shape as GroupShape));
					}
					break;
				case ContentKind.GraphicFrame2:
					// The frame is appended only when one is set and the parent is a group or a
					// canvas. Either way this case returns null rather than the appended frame.
					if (shape.GraphicFrame != null)
					{
						if (shape.ParentContent is GroupShape)
						{
							parent.AppendChild(RefreshGraphicProperties<Office2010.Word.DrawingGroup.GraphicFrame>(shape));
						}
						else if (shape.ParentContent is CanvasShape)
						{
							parent.AppendChild(RefreshGraphicProperties<Office2010.Word.DrawingCanvas.GraphicFrameType>(shape));
						}
					}
					break;
				case ContentKind.Canvas:
					return null;
			}
			return null;
		}

    /// <summary>
    /// Both parts are optional, and each is read only when present. The cNvPr data is read into the
    /// ink shape itself, through its drawing-properties interface.
    /// </summary>
    private void ApplyInkShapeProperties(Office2010.Word.WordNonVisualContentPartShapeProperties properties, InkShape ink)
		{
			if (properties == null)
			{
				return;
			}
			if (properties.NonVisualDrawingProperties != null)
			{
				ApplyNonVisualDrawingProperties(properties.NonVisualDrawingProperties, ink);
			}
			if (properties.NonVisualInkContentPartProperties != null)
			{
				ApplyInkContentProperties(properties.NonVisualInkContentPartProperties, ink);
			}
		}

		/// <summary>
		/// Only extLst and spLocks are kept. Each is deep-cloned so the model holds its own copy,
		/// separate from the source document tree, and any other child is ignored.
		/// </summary>
		private void ApplyShapeDrawingProperties(Office2010.Word.DrawingShape.NonVisualDrawingShapeProperties properties, Shape shape)
		{
			if (properties == null)
			{
				return;
			}
			foreach (OpenXmlElement item in properties.Elements())
			{
				switch (item.LocalName)
				{
				case "extLst":
					shape.DrawingShapeExtensionList = new AdjustValueCollection(item.CloneNode(deep: true));
					break;
				case "spLocks":
					shape.ShapeLocks = new AdjustValueCollection(item.CloneNode(deep: true));
					break;
				}
			}
		}

		/// <summary>
		/// Follows the same pattern as the shape version, keeping grpSpLocks instead of spLocks.
		/// </summary>
		private void ApplyGroupDrawingProperties(Office2010.Word.DrawingGroup.NonVisualGroupDrawingShapeProperties properties, GroupShape group)
		{
			if (properties == null)
			{
				return;
			}
			foreach (OpenXmlElement item in properties.Elements())
			{
				switch (item.LocalName)
				{
				case "extLst":
					group.NonVisualGroupDrawingShapePropsExtensionList = new AdjustValueCollection(item.CloneNode(deep: true));
					break;
				case "grpSpLocks":
					group.GroupShapeLocks = new AdjustValueCollection(item.CloneNode(deep: true));
					break;
				}
			}
		}

		private void ApplyPictureDrawingProperties(NonVisualPictureDrawingProperties properties, Picture picture)
		{
			if (properties == null)
			{
				return;
			}
			// The attribute is copied only when present, so an absent attribute leaves the
			// picture's current value unchanged.
			if (properties.PreferRelativeResize != null)
			{
				picture.PreferRelativeResize = properties.PreferRelativeResize;
			}
			foreach (OpenXmlElement item in properties.Elements())
			{
				switch (item.LocalName)
				{
				case "extLst":
					picture.NonVisualPicturePropertiesExtensionList = new AdjustValueCollection(item.CloneNode(deep: true));
					break;
				case "picLocks":
					picture.PictureLocks = new AdjustValueCollection(item.CloneNode(deep: true));
					break;
				}
			}
		}

		/// <summary>
		/// Follows the same pattern for ink: IsComment is copied only when present, then extLst and
		/// cpLocks are cloned.
		/// </summary>
		private void ApplyInkContentProperties(Office2010.Word.NonVisualInkContentPartProperties properties, InkShape ink)
		{
			if (properties == null)
			{
				return;
			}
			if (properties.IsComment != null)
			{
				ink.IsComment = properties.IsComment;
			}
			foreach (OpenXmlElement item in properties.Elements())
			{
				switch (item.LocalName)
				{
				case "extLst":
					ink.NonVisualInkContentPartPropertiesExtensionList = new AdjustValueCollection(item.CloneNode(deep: true));
					break;
				case "cpLocks":
					ink.ContentPartLocks = new AdjustValueCollection(item.CloneNode(deep: true));
					break;
				}
			}
		}

		/// <summary>
		/// Passes each direct child through ApplyPictureChild in document order, so a repeated
		/// child overwrites what an earlier one set.
		/// </summary>
		private void ApplyPictureElements(Pictures.Picture pictureElement, Picture picture)
		{
			if (pictureElement == null)
			{
				return;
			}
			foreach (OpenXmlElement item in pictureElement.Elements())
			{
				ApplyPictureChild(item, picture);
			}
		}

		/// <summary>
		/// Appends the pic element to parent first, then fills in nvPicPr, blipFill, spPr, the
		/// optional style and extLst. Each value comes from the model or from clones the readers
		/// stored earlier.
		/// </summary>
		private Pictures.Picture CreatePicture(OpenXmlElement parent, Picture source)
		{
			Pictures.Picture picture = parent.AppendChild(new Pictures.Picture());
			picture.NonVisualPictureProperties = CreateNonVisualPictureProperties(source);
			picture.BlipFill = CreateBlipFill<BlipFill>(source.ImageData);
			picture.ShapeProperties = CreateShapeProperties<ShapeProperties>(source);
			IShapeFormat shapeFormat = source;
			// A style element is written only for closed shapes.
			if (shapeFormat != null && shapeFormat.IsClosed)
			{
				picture.ShapeStyle = CreateShapeStyle<Office2010.Drawing.Pictures.ShapeStyle>(source.Style);
			}
			// When the model holds no extension list, the null-conditional yields null and no
			// extLst is set.
			picture.OfficeArtExtensionList = (Office2010.Drawing.Pictures.OfficeArtExtensionList)source.OfficeArtExtensionList?.Clone().Element;
			return picture;
		}

		/// <summary>
		/// Reverses CreatePicture one child at a time. Children with any other local name are
		/// ignored.
		/// </summary>
		private void ApplyPictureChild(OpenXmlElement element, Picture picture)
		{
			switch (element.LocalName)
			{
			case "blipFill":
				ReadBlipFill(element as BlipFill, picture.ImageData);
				break;
			case "spPr":
				ApplyShapeProperties(element as ShapeProperties, picture);
				break;
			case "nvPicPr":
				ApplyNonVisualPictureProperties(element as NonVisualPictureProperties, picture);
				break;
			case "style":
				ApplyShapeStyle(element as Office2010.Drawing.Pictures.ShapeStyle, picture.Style);
				break;
			case "extLst":
				picture.OfficeArtExtensionList = new AdjustValueCollection(element.CloneNode(deep: true));
				break;
			}
		}

		private void ApplyNonVisualPictureProperties(NonVisualPictureProperties properties, Picture picture)
		{
			if (properties == null)
			{
				return;
			}
			foreach (OpenXmlElement item in properties.Elements())
			{
				switch (item.LocalName)
				{
				case "cNvPr":
					// The id, name, title and description are read into picture.ImageData, not
					// into the Picture, which matches CreateNonVisualPictureProperties reading
					// them back from ImageData.
					ApplyNonVisualDrawingProperties(item as NonVisualDrawingProperties, picture.ImageData);
					break;
				case "cNvPicPr":
					ApplyPictureDrawingProperties(item as NonVisualPictureDrawingProperties, picture);
					break;
				}
			}
		}

		/// <summary>
		/// Builds cNvPr from ImageData and an always-present cNvPicPr. The cNvPicPr carries clones
		/// of the stored extension list and locks, and each clone is left unset when the model has
		/// none.
		/// </summary>
		private NonVisualPictureProperties CreateNonVisualPictureProperties(Picture picture)
		{
			NonVisualPictureProperties properties = new NonVisualPictureProperties
			{
				NonVisualDrawingProperties = BuildNonVisualProperties<NonVisualDrawingProperties>(picture.ImageData)
			};
			NonVisualPictureDrawingProperties drawingProperties = (properties.NonVisualPictureDrawingProperties = new NonVisualPictureDrawingProperties());
			drawingProperties.NonVisualPicturePropertiesExtensionList = (NonVisualPicturePropertiesExtensionList)picture.NonVisualPicturePropertiesExtensionList?.Clone().Element;
			drawingProperties.PictureLocks = (PictureLocks)picture.PictureLocks?.Clone().Element;
			return properties;
		}

		private void ApplyShapeProperties(OpenXmlElement element, ShapeBase shape)
		{
			if (element == null)
			{
				return;
			}
			foreach (OpenXmlAttribute attribute in element.GetAttributes())
			{
				// A bwMode value that EnumParser cannot parse is skipped, so the shape keeps its
				// earlier mode.
				if (attribute.LocalName == "bwMode" && EnumParser<BlackWhiteModeValues>.TryParse(attribute.Value, out var v))
				{
					shape.BlackWhiteMode = (GrapeCity.Documents.Word.BlackWhiteMode)v;
				}
			}
			IShapeFormat shapeFormat = shape as IShapeFormat;
			foreach (OpenXmlElement item in element.Elements())
			{
				// The xfrm child needs a ShapeBase, but the other children need an IShapeFormat.
				// When shape is not one, ApplyShapeGeometryChild drops geometry, line and fill
				// children.
				if (item.LocalName == "xfrm")
				{
					ApplyTransform(item as Transform2D, shape);
				}
				else
				{
					ApplyShapeGeometryChild(item, shapeFormat);
				}
			}
		}

		/// <summary>
		/// Writes bwMode only when it differs from Auto, always writes xfrm, and then adds
		/// geometry, fill, outline and extension data through AppendGeometry. The enum cast assumes
		/// the model's BlackWhiteMode and the SDK's BlackWhiteModeValues share underlying numbers.
		/// </summary>
		private TElement CreateShapeProperties<TElement>(ShapeBase shape) where TElement : OpenXmlElement, new()
		{
			TElement val = new TElement();
			if (shape.BlackWhiteMode != GrapeCity.Documents.Word.BlackWhiteMode.Auto)
			{
				BlackWhiteModeValues value = (BlackWhiteModeValues)shape.BlackWhiteMode;
				val.SetAttribute(new OpenXmlAttribute("bwMode", null, EnumParser<BlackWhiteModeValues>.GetText(value)));
			}
			val.AppendChild(CreateTransform<Transform2D>(shape));
			AppendGeometry(val, shape as IShapeFormat);
			return val;
		}

		/// <summary>
		/// Reads the typed bwMode and xfrm first. Every direct child, including xfrm, is then also
		/// passed to ApplyGroupChild, which stores extLst and hands the rest to ReadFillAndEffects.
		/// </summary>
		private void ApplyGroupShapeProperties(Office2010.Word.DrawingGroup.GroupShapeProperties properties, GroupShape group)
		{
			if (properties == null)
			{
				return;
			}
			if (properties.BlackWhiteMode != null)
			{
				group.BlackWhiteMode = (GrapeCity.Documents.Word.BlackWhiteMode)properties.BlackWhiteMode.Value;
			}
			if (properties.TransformGroup != null)
			{
				ApplyTransformGroup(properties.TransformGroup, group);
			}
			foreach (OpenXmlElement item in properties.Elements())
			{
				ApplyGroupChild(item, group);
			}
		}

		/// <summary>
		/// Mirrors ApplyGroupShapeProperties: bwMode is written only when not Auto, then xfrm with
		/// child offset and extents, then fill, outline and extLst.
		/// </summary>
		private Office2010.Word.DrawingGroup.GroupShapeProperties CreateGroupShapeProperties(GroupShape group)
		{
			Office2010.Word.DrawingGroup.GroupShapeProperties groupShapeProperties = new Office2010.Word.DrawingGroup.GroupShapeProperties();
			if (group.BlackWhiteMode != GrapeCity.Documents.Word.BlackWhiteMode.Auto)
			{
				groupShapeProperties.BlackWhiteMode = (BlackWhiteModeValues)group.BlackWhiteMode;
			}
			groupShapeProperties.AppendChild(CreateTransformGroup(group));
			AppendExtensionList(groupShapeProperties, group);
			return groupShapeProperties;
		}

		private void ApplyShapeGeometryChild(OpenXmlElement element, IShapeFormat format)
		{
			// A null format, meaning the target is not an IShapeFormat, drops this child.
			if (format == null)
			{
				return;
			}
			switch (element.LocalName)
			{
			case "prstGeom":
				ApplyPresetGeometry(element as PresetGeometry, format);
				break;
			case "custGeom":
				// Custom geometry is kept whole as a clone in Anchor. CreatePresetGeometry and
				// AppendGeometry look for it there when GeometryType is Custom.
				format.Anchor = new AdjustValueCollection(element.CloneNode(deep: true));
				format.GeometryType = GeometryType.Custom;
				break;
			case "ln":
				ReadLineProperties(element as Outline, format.Line);
				break;
			default:
				// Fills, effects and extLst are not geometry, so they go to the same handler that
				// groups use.
				ApplyGroupChild(element, format);
				break;
			}
		}

		/// <summary>
		/// Writes geometry in schema order. When GeometryType is Custom and Anchor is set,
		/// CreatePresetGeometry returns null and the stored custGeom clone takes its place; when
		/// Anchor is missing, a rectangle preset stands in. Fill and outline come next, then the
		/// extLst that was stored in Transform.
		/// </summary>
		private void AppendGeometry(OpenXmlElement parent, IShapeFormat format)
		{
			parent.AppendChild(CreatePresetGeometry(format));
			if (format.GeometryType == GeometryType.Custom)
			{
				parent.AppendChild((CustomGeometry)format.Anchor?.Clone().Element);
			}
			AppendExtensionList(parent, format);
			parent.AppendChild((ShapePropertiesExtensionList)format.Transform?.Clone().Element);
		}

		/// <summary>
		/// The extLst clone is stored in format.Transform, and AppendExtensionList or
		/// AppendGeometry writes it back later.
		/// </summary>
		private void ApplyGroupChild(OpenXmlElement element, IShapeEffectsFormat format)
		{
			if (element.LocalName == "extLst")
			{
				format.Transform = new AdjustValueCollection(element.CloneNode(deep: true));
			}
			else
			{
				ReadFillAndEffects(element, format);
			}
		}

		private void AppendExtensionList(OpenXmlElement parent, IShapeEffectsFormat format)
		{
			WriteFillAndOutline(parent, format);
			// IShapeFormat targets get their extLst from AppendGeometry, as a
			// ShapePropertiesExtensionList, so writing it here as well would duplicate it. Only
			// other formats, such as groups, get it here.
			if (!(format is IShapeFormat))
			{
				parent.AppendChild((ExtensionList)format.Transform?.Clone().Element);
			}
		}

		/// <summary>
		/// Passes each child of the canvas background through the shared fill and effects reader.
		/// </summary>
		private void ApplyBackgroundFormatting(Office2010.Word.DrawingCanvas.BackgroundFormatting backgroundFormatting, IShapeFormatBase format)
		{
			if (backgroundFormatting == null)
			{
				return;
			}
			foreach (OpenXmlElement item in (OpenXmlElement)backgroundFormatting)
			{
				ReadFillAndEffects(item, format);
			}
		}

		/// <summary>
		/// Returns null for an invisible background so that no element is produced. Only the fill
		/// is written, so any effects read in are not written back.
		/// </summary>
		private Office2010.Word.DrawingCanvas.BackgroundFormatting CreateBackgroundFormatting(IShapeFormatBase format)
		{
			if (!format.IsVisible)
			{
				return null;
			}
			Office2010.Word.DrawingCanvas.BackgroundFormatting backgroundFormatting = new Office2010.Word.DrawingCanvas.BackgroundFormatting();
			backgroundFormatting.AppendChild(CreateFillElement(format.Fill));
			return backgroundFormatting;
		}

		/// <summary>
		/// Reads lnRef, fillRef and effectRef into their theme indexes and placeholder colours, and
		/// keeps fontRef whole as a clone. A child whose local name matches but whose type does not
		/// is skipped with continue, and the other children are still read.
		/// </summary>
		private void ApplyShapeStyle(OpenXmlElement element, ShapeStyle style)
		{
			if (element == null)
			{
				return;
			}
			foreach (OpenXmlElement item in element.Elements())
			{
				switch (item.LocalName)
				{
				case "lnRef":
				{
					if (!(item is LineReference lineReference))
					{
						continue;
					}
					style.Line.ThemeLineIndex = lineReference.Index;
					if (item.HasChildren)
					{
						ReadSolidColorChildren(item, style.Line.PlaceholderColor);
					}
					break;
				}
				case "fillRef":
				{
					if (!(item is FillReference fillReference))
					{
						continue;
					}
					style.Fill.ThemeFillIndex = fillReference.Index;
					if (item.HasChildren)
					{
						ReadSolidColorChildren(item, style.Fill.PlaceholderColor);
					}
					break;
				}
				case "effectRef":
				{
					if (!(item is EffectReference effectReference))
					{
						continue;
					}
					style.Effects.ThemeEffectsIndex = effectReference.Index;
					if (item.HasChildren)
					{
						ReadSolidColorChildren(item, style.Effects.PlaceholderColor);
					}
					break;
				}
				case "fontRef":
				{
					if (item is FontReference fontReference)
					{
						OpenXmlElement openXmlElement = fontReference.CloneNode(deep: true);
						style.FontReference = new AdjustValueCollection(openXmlElement);
						// The colour is read from the clone, so StyleId stays consistent with the
						// FontReference that is written back out.
						ApplyFontReferenceColor(openXmlElement, style);
					}
					break;
				}
				}
			}
		}

		/// <summary>
		/// Looks only at the first schemeClr child and leaves after it, even when that child has no
		/// val attribute. For example, fontRef containing schemeClr val="lt1" sets StyleId to
		/// "lt1".
		/// </summary>
		private void ApplyFontReferenceColor(OpenXmlElement element, ShapeStyle style)
		{
			foreach (OpenXmlElement item in element.Elements())
			{
				if (item.LocalName != "schemeClr")
				{
					continue;
				}
				foreach (OpenXmlAttribute attribute in item.GetAttributes())
				{
					if (attribute.LocalName == "val")
					{
						style.StyleId = attribute.Value;
						break;
					}
				}
				break;
			}
		}

		/// <summary>
		/// Appends lnRef, fillRef, effectRef and fontRef in the order the style schema requires.
		/// AppendChild returns the typed child, so each theme index is set on the element just
		/// added.
		/// </summary>
		private TElement CreateShapeStyle<TElement>(ShapeStyle style) where TElement : OpenXmlElement, new()
		{
			TElement val = new TElement();
			val.AppendChild(CreateSolidColorElement<LineReference>(style.Line.PlaceholderColor)).Index = style.Line.ThemeLineIndex;
			val.AppendChild(CreateSolidColorElement<FillReference>(style.Fill.PlaceholderColor)).Index = style.Fill.ThemeFillIndex;
			val.AppendChild(CreateSolidColorElement<EffectReference>(style.Effects.PlaceholderColor)).Index = style.Effects.ThemeEffectsIndex;
			if (style.FontReference != null)
			{
				val.AppendChild((FontReference)style.FontReference.Clone().Element);
			}
			else
			{
				// With no stored fontRef, a default minor-font reference is written.
				val.AppendChild(CreateFontReference());
			}
			return val;
		}

		private EffectReference CreateEffectReference()
		{
			EffectReference effectReference = new EffectReference();
			RgbColorModelHex rgbColorModelHex = new RgbColorModelHex();
			// Formatting zero as "X6" gives "000000", a six-digit hex colour.
			rgbColorModelHex.Val = 0.ToString("X6", System.Globalization.CultureInfo.InvariantCulture);
			effectReference.AppendChild(rgbColorModelHex);
			effectReference.Index = 0u;
			return effectReference;
		}

		/// <summary>
		/// Builds a minor-font reference whose colour is the Light1 scheme colour.
		/// </summary>
		private FontReference CreateFontReference()
		{
			FontReference fontReference = new FontReference();
			SchemeColor schemeColor = new SchemeColor();
			schemeColor.Val = ToSchemeColorValues(ThemeColorId.Light1);
			fontReference.AppendChild(schemeColor);
			fontReference.Index = FontCollectionIndexValues.Minor;
			return fontReference;
		}

    /// <summary>
    /// Reads the flips, rotation, size and offset from an xfrm or grpSp xfrm element.
    /// XmlConvert.ToBoolean accepts true, false, 1 or 0, and int.Parse throws on a non-integer rot.
    /// </summary>
    private void ApplyTransform(OpenXmlElement element, ShapeBase shape)
		{
			if (element == null)
			{
				return;
			}
			foreach (OpenXmlAttribute attribute in element.GetAttributes())
			{
				switch (attribute.LocalName)
				{
				case "flipH":
					shape.Rotation.HorizontalFlip = XmlConvert.ToBoolean(attribute.Value);
					break;
				case "flipV":
					shape.Rotation.VerticalFlip = XmlConvert.ToBoolean(attribute.Value);
					break;
				case "rot":
					// DrawingML stores rotation in 60000ths of a degree, so rot="5400000" is 90
					// degrees before it is converted to model units.
					shape.Rotation.Angle = SixtyThousandthsToUnits(int.Parse(attribute.Value));
					break;
				}
			}
			foreach (OpenXmlElement item in element.Elements())
			{
				switch (item.LocalName)
				{
				case "ext":
					ApplyPositiveSize(item as Extents, shape.Size);
					break;
				case "off":
					// The offset is used only for a shape nested in another shape, such as a
					// group. Other shapes keep the position they already have, and CreateTransform
					// writes a zero offset for them.
					if (shape.ParentContent is ShapeBase)
					{
						PointF position = ReadPoint(item as Point2DType);
						shape.Position.Horizontal.Offset = position.X;
						shape.Position.Vertical.Offset = position.Y;
					}
					break;
				}
			}
		}

      /// <summary>
      /// A group's xfrm has the same attributes and off and ext children as a plain xfrm, so
      /// ApplyTransform reads it first. The child offset and extents then set the coordinate space
      /// the group's children are measured in.
      /// </summary>
      private void ApplyTransformGroup(TransformGroup transformGroup, GroupShape group)
		{
			if (transformGroup == null)
			{
				return;
			}
			ApplyTransform(transformGroup, group);
			if (transformGroup.ChildExtents != null)
			{
				group.ChildrenSize = ReadSize(transformGroup.ChildExtents);
			}
			if (transformGroup.ChildOffset != null)
			{
				group.ChildrenOffset = ReadPoint(transformGroup.ChildOffset);
			}
		}

      /// <summary>
      /// Writes rotation and flip attributes only when the shape has its own rotation, and each one
      /// only when it differs from the default. The offset and extents are always written.
      /// </summary>
      private TElement CreateTransform<TElement>(ShapeBase shape) where TElement : OpenXmlElement, new()
		{
			TElement val = new TElement();
			if (shape.HasDirectRotation)
			{
				if (shape.Rotation.Angle != 0f)
				{
					val.SetAttribute(new OpenXmlAttribute("rot", null, UnitsToSixtyThousandths(shape.Rotation.Angle).ToString()));
				}
				if (shape.Rotation.HorizontalFlip)
				{
					val.SetAttribute(new OpenXmlAttribute("flipH", null, BoolToOnOffString(shape.Rotation.HorizontalFlip)));
				}
				if (shape.Rotation.VerticalFlip)
				{
					val.SetAttribute(new OpenXmlAttribute("flipV", null, BoolToOnOffString(shape.Rotation.VerticalFlip)));
				}
			}
			// Stays zero unless the parent is a ShapeBase, matching ApplyTransform, which reads
			// off only in that case.
			PointF position = default(PointF);
			if (shape.ParentContent is ShapeBase)
			{
				position = new PointF(shape.Position.Horizontal.Offset, shape.Position.Vertical.Offset);
			}
			val.AppendChild(CreatePoint<Offset>(position));
			val.AppendChild(CreateSize<Extents>(new SizeF((float)shape.Size.Width.Value, (float)shape.Size.Height.Value)));
			return val;
		}

      /// <summary>
      /// Reuses CreateTransform for the rotation, offset and extents, then adds the child offset
      /// and extents that ApplyTransformGroup reads back.
      /// </summary>
      private TransformGroup CreateTransformGroup(GroupShape group)
		{
			TransformGroup transformGroup = CreateTransform<TransformGroup>(group);
			transformGroup.ChildOffset = CreatePoint<ChildOffset>(group.ChildrenOffset);
			transformGroup.ChildExtents = CreateSize<ChildExtents>(group.ChildrenSize);
			return transformGroup;
		}

      private void ApplyPresetGeometry(PresetGeometry presetGeometry, IShapeFormat format)
		{
			if (presetGeometry != null)
			{
				// The preset value is cast straight into GeometryType, so the two enums must share
				// underlying numbers.
				format.GeometryType = (GeometryType)presetGeometry.Preset.Value;
				if (presetGeometry.AdjustValueList != null)
				{
					OpenXmlElement openXmlElement = ((OpenXmlElement)presetGeometry.AdjustValueList).CloneNode(deep: true);
					// The avLst clone is stored in Position, and CreatePresetGeometry writes it
					// back unchanged.
					format.Position = new AdjustValueCollection(openXmlElement);
					ApplyAdjustValues(openXmlElement, format);
				}
			}
		}

      /// <summary>
      /// Gathers the integer part of each gd formula of the form "val N". For example, fmla="val
      /// 16667" adds 16667. Entries with any other formula are skipped, so the list position
      /// follows only the entries that parsed. The list is created only when the first value
      /// parses, so AdjustmentValues stays untouched when there are none.
      /// </summary>
      private void ApplyAdjustValues(OpenXmlElement element, IShapeFormat format)
		{
			System.Collections.Generic.List<int> list = null;
			foreach (OpenXmlElement item in element.Elements())
			{
				if (!(item.LocalName == "gd"))
				{
					continue;
				}
				foreach (OpenXmlAttribute attribute in item.GetAttributes())
				{
					if (attribute.LocalName == "fmla" && attribute.Value.StartsWith("val "))
					{
						if (!int.TryParse(attribute.Value.Substring(4), out var result))
						{
							break;
						}
						if (list == null)
						{
							list = new System.Collections.Generic.List<int>();
							format.AdjustmentValues = list;
						}
						list.Add(result);
						break;
					}
				}
			}
		}

		/// <summary>
		/// Returns null for a null format, or for Custom geometry with a stored custGeom. Custom
		/// geometry without one falls back to a rectangle.
		/// </summary>
		private PresetGeometry CreatePresetGeometry(IShapeFormat format)
		{
			if (format == null)
			{
				return null;
			}
			GeometryType geometryType = format.GeometryType;
			if (geometryType == GeometryType.Custom)
			{
				if (format.Anchor != null)
				{
					return null;
				}
				geometryType = GeometryType.Rectangle;
			}
			PresetGeometry presetGeometry = new PresetGeometry
			{
				Preset = (ShapeTypeValues)geometryType
			};
			// The stored avLst clone is used when present; otherwise an empty avLst is written.
			presetGeometry.AdjustValueList = (AdjustValueList)format.Position?.Clone().Element ?? new AdjustValueList();
			return presetGeometry;
		}

      /// <summary>
      /// Reads id, name, title, descr and hidden from a cNvPr element, then the hyperlinks and
      /// extLst. uint.Parse and XmlConvert.ToBoolean throw on malformed values.
      /// </summary>
      private void ApplyNonVisualDrawingProperties(OpenXmlElement element, IDrawingProperties properties)
		{
			if (element == null)
			{
				return;
			}
			foreach (OpenXmlAttribute attribute in element.GetAttributes())
			{
				switch (attribute.LocalName)
				{
				case "id":
					properties.ID = uint.Parse(attribute.Value);
					break;
				case "name":
					properties.Name = attribute.Value;
					break;
				case "title":
					properties.Title = attribute.Value;
					break;
				case "descr":
					properties.AlternativeText = attribute.Value;
					break;
				case "hidden":
					properties.Hidden = XmlConvert.ToBoolean(attribute.Value);
					break;
				}
			}
			foreach (OpenXmlElement item in element.Elements())
			{
				switch (item.LocalName)
				{
				case "hlinkClick":
					ImportHyperlinkOnClick((DocumentFormat.OpenXml.Drawing.HyperlinkOnClick)item, properties);
					break;
				case "hlinkHover":
					ImportHyperlinkOnHover((DocumentFormat.OpenXml.Drawing.HyperlinkOnHover)item, properties);
					break;
				case "extLst":
					// The extLst clone is kept in the Parent property.
					properties.Parent = new AdjustValueCollection(item.CloneNode(deep: true));
					break;
				}
			}
		}
	}
}
