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
	    private OpenXmlElement BuildShapeElement(OpenXmlElement a, ShapeBase b)
		{
			// Each content kind maps to its own markup element. The group and picture cases can
			// fall through to return null without writing anything.
			switch (b.ContentKind)
			{
				case ContentKind.Shape2:
					return a.AppendChild(CreateWordprocessingShape(b as Shape));
				case ContentKind.Ink:
					return a.AppendChild(CreateContentPart(b as InkShape));
				case ContentKind.Picture2:
					Picture picture;
					// A picture with no image data produces no element.
					if ((picture = b as Picture) != null && picture.ImageData.HasImage)
					{
						return CreatePicture(a, picture);
					}
					break;
				case ContentKind.Group2:
					// A nested group is written as grpSp and a group on a canvas as wgp. Under any
					// other parent, nothing is written and null is returned.
					if (b.ParentContent.ContentKind == ContentKind.Group2)
					{
						return a.AppendChild(CreateWordprocessingGroup<Office2010.Word.DrawingGroup.GroupShape>(b as GroupShape));
					}
					if (b.ParentContent.ContentKind == ContentKind.Canvas)
					{
						return a.AppendChild(CreateWordprocessingGroup<Office2010.Word.DrawingGroup.WordprocessingGroup>(b as GroupShape));
					}
					break;
				case ContentKind.GraphicFrame2:
					if (b.GraphicFrame != null)
					{
						if (b.ParentContent is GroupShape)
						{
							a.AppendChild(RefreshGraphicProperties<Office2010.Word.DrawingGroup.GraphicFrame>(b));
						}
						else if (b.ParentContent is CanvasShape)
						{
							a.AppendChild(RefreshGraphicProperties<Office2010.Word.DrawingCanvas.GraphicFrameType>(b));
						}
					}
					break;
				case ContentKind.Canvas:
					// Canvases are not written by this method.
					return null;
			}
			return null;
		}

    private void ApplyInkShapeProperties(Office2010.Word.WordNonVisualContentPartShapeProperties a, InkShape b)
		{
			if (a == null)
			{
				return;
			}
			if (a.NonVisualDrawingProperties != null)
			{
				ApplyNonVisualDrawingProperties(a.NonVisualDrawingProperties, b);
			}
			if (a.NonVisualInkContentPartProperties != null)
			{
				ApplyInkContentProperties(a.NonVisualInkContentPartProperties, b);
			}
		}

		private void ApplyShapeDrawingProperties(Office2010.Word.DrawingShape.NonVisualDrawingShapeProperties a, Shape b)
		{
			if (a == null)
			{
				return;
			}
			foreach (OpenXmlElement item in a.Elements())
			{
				switch (item.LocalName)
				{
				case "extLst":
					// Extension lists and locks are deep-cloned, so the model never holds nodes of
					// the source document. They are written back unchanged.
					b.DrawingShapeExtensionList = new AdjustValueCollection(item.CloneNode(deep: true));
					break;
				case "spLocks":
					b.ShapeLocks = new AdjustValueCollection(item.CloneNode(deep: true));
					break;
				}
			}
		}

		private void ApplyGroupDrawingProperties(Office2010.Word.DrawingGroup.NonVisualGroupDrawingShapeProperties a, GroupShape b)
		{
			if (a == null)
			{
				return;
			}
			foreach (OpenXmlElement item in a.Elements())
			{
				switch (item.LocalName)
				{
				case "extLst":
					b.NonVisualGroupDrawingShapePropsExtensionList = new AdjustValueCollection(item.CloneNode(deep: true));
					break;
				case "grpSpLocks":
					b.GroupShapeLocks = new AdjustValueCollection(item.CloneNode(deep: true));
					break;
				}
			}
		}

		private void ApplyPictureDrawingProperties(NonVisualPictureDrawingProperties a, Picture b)
		{
			if (a == null)
			{
				return;
			}
			if (a.PreferRelativeResize != null)
			{
				// PreferRelativeResize is copied only when present, so an absent attribute keeps
				// the model's current value.
				b.PreferRelativeResize = a.PreferRelativeResize;
			}
			foreach (OpenXmlElement item in a.Elements())
			{
				switch (item.LocalName)
				{
				case "extLst":
					b.NonVisualPicturePropertiesExtensionList = new AdjustValueCollection(item.CloneNode(deep: true));
					break;
				case "picLocks":
					b.PictureLocks = new AdjustValueCollection(item.CloneNode(deep: true));
					break;
				}
			}
		}

		private void ApplyInkContentProperties(Office2010.Word.NonVisualInkContentPartProperties a, InkShape b)
		{
			if (a == null)
			{
				return;
			}
			// IsComment is copied only when present.
			if (a.IsComment != null)
			{
				b.IsComment = a.IsComment;
			}
			foreach (OpenXmlElement item in a.Elements())
			{
				switch (item.LocalName)
				{
				case "extLst":
					b.NonVisualInkContentPartPropertiesExtensionList = new AdjustValueCollection(item.CloneNode(deep: true));
					break;
				case "cpLocks":
					b.ContentPartLocks = new AdjustValueCollection(item.CloneNode(deep: true));
					break;
				}
			}
		}

		private void ApplyPictureElements(Pictures.Picture a, Picture b)
		{
			if (a == null)
			{
				return;
			}
			foreach (OpenXmlElement item in a.Elements())
			{
				ApplyPictureChild(item, b);
			}
		}

		private Pictures.Picture CreatePicture(OpenXmlElement a, Picture b)
		{
			// The picture is attached to the parent first, and its children are set afterwards.
			Pictures.Picture picture = a.AppendChild(new Pictures.Picture());
			picture.NonVisualPictureProperties = CreateNonVisualPictureProperties(b);
			picture.BlipFill = CreateBlipFill<BlipFill>(b.ImageData);
			picture.ShapeProperties = CreateShapeProperties<ShapeProperties>(b);
			IShapeFormat shapeFormat = b;
			// A shape style is emitted only when the format is closed.
			if (shapeFormat != null && shapeFormat.IsClosed)
			{
				picture.ShapeStyle = CreateShapeStyle<Office2010.Drawing.Pictures.ShapeStyle>(b.Style);
			}
			picture.OfficeArtExtensionList = (Office2010.Drawing.Pictures.OfficeArtExtensionList)b.OfficeArtExtensionList?.Clone().Element;
			return picture;
		}

		private void ApplyPictureChild(OpenXmlElement a, Picture b)
		{
			switch (a.LocalName)
			{
			case "blipFill":
				ReadBlipFill(a as BlipFill, b.ImageData);
				break;
			case "spPr":
				ApplyShapeProperties(a as ShapeProperties, b);
				break;
			case "nvPicPr":
				ApplyNonVisualPictureProperties(a as NonVisualPictureProperties, b);
				break;
			case "style":
				ApplyShapeStyle(a as Office2010.Drawing.Pictures.ShapeStyle, b.Style);
				break;
			case "extLst":
				b.OfficeArtExtensionList = new AdjustValueCollection(a.CloneNode(deep: true));
				break;
			}
		}

		private void ApplyNonVisualPictureProperties(NonVisualPictureProperties a, Picture b)
		{
			if (a == null)
			{
				return;
			}
			foreach (OpenXmlElement item in a.Elements())
			{
				switch (item.LocalName)
				{
				case "cNvPr":
					ApplyNonVisualDrawingProperties(item as NonVisualDrawingProperties, b.ImageData);
					break;
				case "cNvPicPr":
					ApplyPictureDrawingProperties(item as NonVisualPictureDrawingProperties, b);
					break;
				}
			}
		}

		private NonVisualPictureProperties CreateNonVisualPictureProperties(Picture a)
		{
			NonVisualPictureProperties properties = new NonVisualPictureProperties
			{
				NonVisualDrawingProperties = BuildNonVisualProperties<NonVisualDrawingProperties>(a.ImageData)
			};
			NonVisualPictureDrawingProperties drawingProperties = (properties.NonVisualPictureDrawingProperties = new NonVisualPictureDrawingProperties());
			drawingProperties.NonVisualPicturePropertiesExtensionList = (NonVisualPicturePropertiesExtensionList)a.NonVisualPicturePropertiesExtensionList?.Clone().Element;
			drawingProperties.PictureLocks = (PictureLocks)a.PictureLocks?.Clone().Element;
			return properties;
		}

		private void ApplyShapeProperties(OpenXmlElement a, ShapeBase b)
		{
			if (a == null)
			{
				return;
			}
			foreach (OpenXmlAttribute attribute in a.GetAttributes())
			{
				// Unrecognised bwMode values are ignored, and the property keeps its current
				// value.
				if (attribute.LocalName == "bwMode" && EnumParser<BlackWhiteModeValues>.TryParse(attribute.Value, out var v))
				{
					b.BlackWhiteMode = (GrapeCity.Documents.Word.BlackWhiteMode)v;
				}
			}
			IShapeFormat shapeFormat = b as IShapeFormat;
			foreach (OpenXmlElement item in a.Elements())
			{
				// The xfrm child needs a ShapeBase, but the other children need an IShapeFormat.
				// When b is not one, ApplyShapeGeometryChild drops geometry, line and fill
				// children.
				if (item.LocalName == "xfrm")
				{
					ApplyTransform(item as Transform2D, b);
				}
				else
				{
					ApplyShapeGeometryChild(item, shapeFormat);
				}
			}
		}

		private TElement CreateShapeProperties<TElement>(ShapeBase a) where TElement : OpenXmlElement, new()
		{
			TElement val = new TElement();
			// Auto is never written, so reading an spPr without bwMode leaves the mode untouched.
			if (a.BlackWhiteMode != GrapeCity.Documents.Word.BlackWhiteMode.Auto)
			{
				BlackWhiteModeValues value = (BlackWhiteModeValues)a.BlackWhiteMode;
				val.SetAttribute(new OpenXmlAttribute("bwMode", null, EnumParser<BlackWhiteModeValues>.GetText(value)));
			}
			val.AppendChild(CreateTransform<Transform2D>(a));
			AppendGeometry(val, a as IShapeFormat);
			return val;
		}

		private void ApplyGroupShapeProperties(Office2010.Word.DrawingGroup.GroupShapeProperties a, GroupShape b)
		{
			if (a == null)
			{
				return;
			}
			if (a.BlackWhiteMode != null)
			{
				b.BlackWhiteMode = (GrapeCity.Documents.Word.BlackWhiteMode)a.BlackWhiteMode.Value;
			}
			if (a.TransformGroup != null)
			{
				ApplyTransformGroup(a.TransformGroup, b);
			}
			foreach (OpenXmlElement item in a.Elements())
			{
				ApplyGroupChild(item, b);
			}
		}

		private Office2010.Word.DrawingGroup.GroupShapeProperties CreateGroupShapeProperties(GroupShape a)
		{
			Office2010.Word.DrawingGroup.GroupShapeProperties groupShapeProperties = new Office2010.Word.DrawingGroup.GroupShapeProperties();
			if (a.BlackWhiteMode != GrapeCity.Documents.Word.BlackWhiteMode.Auto)
			{
				groupShapeProperties.BlackWhiteMode = (BlackWhiteModeValues)a.BlackWhiteMode;
			}
			groupShapeProperties.AppendChild(CreateTransformGroup(a));
			AppendExtensionList(groupShapeProperties, a);
			return groupShapeProperties;
		}

		private void ApplyShapeGeometryChild(OpenXmlElement a, IShapeFormat b)
		{
			if (b == null)
			{
				return;
			}
			switch (a.LocalName)
			{
			case "prstGeom":
				ApplyPresetGeometry(a as PresetGeometry, b);
				break;
			case "custGeom":
				// The custom geometry is kept verbatim in Anchor and written back by
				// AppendGeometry. A prstGeom met later in the same spPr overrides GeometryType.
				b.Anchor = new AdjustValueCollection(a.CloneNode(deep: true));
				b.GeometryType = GeometryType.Custom;
				break;
			case "ln":
				ReadLineProperties(a as Outline, b.Line);
				break;
			default:
				// Fills, effects and extLst fall through to here.
				ApplyGroupChild(a, b);
				break;
			}
		}

		private void AppendGeometry(OpenXmlElement a, IShapeFormat b)
		{
			a.AppendChild(CreatePresetGeometry(b));
			if (b.GeometryType == GeometryType.Custom)
			{
				a.AppendChild((CustomGeometry)b.Anchor?.Clone().Element);
			}
			AppendExtensionList(a, b);
			// This comes after the fill and outline from AppendExtensionList, so extLst ends the
			// element.
			a.AppendChild((ShapePropertiesExtensionList)b.Transform?.Clone().Element);
		}

		private void ApplyGroupChild(OpenXmlElement a, IShapeEffectsFormat b)
		{
			if (a.LocalName == "extLst")
			{
				// An extLst found among fill and effect children is kept verbatim in Transform.
				b.Transform = new AdjustValueCollection(a.CloneNode(deep: true));
			}
			else
			{
				ReadFillAndEffects(a, b);
			}
		}

		private void AppendExtensionList(OpenXmlElement a, IShapeEffectsFormat b)
		{
			WriteFillAndOutline(a, b);
			// Shape formats get their extLst from AppendGeometry as a
			// ShapePropertiesExtensionList, after fill and outline. Writing it here too would emit
			// it twice.
			if (!(b is IShapeFormat))
			{
				a.AppendChild((ExtensionList)b.Transform?.Clone().Element);
			}
		}

		private void ApplyBackgroundFormatting(Office2010.Word.DrawingCanvas.BackgroundFormatting a, IShapeFormatBase b)
		{
			if (a == null)
			{
				return;
			}
			foreach (OpenXmlElement item in (OpenXmlElement)a)
			{
				ReadFillAndEffects(item, b);
			}
		}

		private Office2010.Word.DrawingCanvas.BackgroundFormatting CreateBackgroundFormatting(IShapeFormatBase a)
		{
			// An invisible background writes nothing, and callers get null.
			if (!a.IsVisible)
			{
				return null;
			}
			Office2010.Word.DrawingCanvas.BackgroundFormatting backgroundFormatting = new Office2010.Word.DrawingCanvas.BackgroundFormatting();
			backgroundFormatting.AppendChild(CreateFillElement(a.Fill));
			return backgroundFormatting;
		}

		private void ApplyShapeStyle(OpenXmlElement a, ShapeStyle b)
		{
			if (a == null)
			{
				return;
			}
			foreach (OpenXmlElement item in a.Elements())
			{
				switch (item.LocalName)
				{
				case "lnRef":
				{
					if (!(item is LineReference lineReference))
					{
						continue;
					}
					b.Line.ThemeLineIndex = lineReference.Index;
					if (item.HasChildren)
					{
						ReadSolidColorChildren(item, b.Line.PlaceholderColor);
					}
					break;
				}
				case "fillRef":
				{
					if (!(item is FillReference fillReference))
					{
						continue;
					}
					b.Fill.ThemeFillIndex = fillReference.Index;
					if (item.HasChildren)
					{
						ReadSolidColorChildren(item, b.Fill.PlaceholderColor);
					}
					break;
				}
				case "effectRef":
				{
					if (!(item is EffectReference effectReference))
					{
						continue;
					}
					b.Effects.ThemeEffectsIndex = effectReference.Index;
					if (item.HasChildren)
					{
						ReadSolidColorChildren(item, b.Effects.PlaceholderColor);
					}
					break;
				}
				case "fontRef":
				{
					if (item is FontReference fontReference)
					{
						// fontRef is stored whole and written back verbatim by CreateShapeStyle.
						// StyleId is read from a clone, so the source tree is not referenced.
						OpenXmlElement openXmlElement = fontReference.CloneNode(deep: true);
						b.FontReference = new AdjustValueCollection(openXmlElement);
						ApplyFontReferenceColor(openXmlElement, b);
					}
					break;
				}
				}
			}
		}

		private void ApplyFontReferenceColor(OpenXmlElement a, ShapeStyle b)
		{
			foreach (OpenXmlElement item in a.Elements())
			{
				if (item.LocalName != "schemeClr")
				{
					continue;
				}
				foreach (OpenXmlAttribute attribute in item.GetAttributes())
				{
					if (attribute.LocalName == "val")
					{
						b.StyleId = attribute.Value;
						break;
					}
				}
				// Only the first schemeClr counts, and only its val attribute.
				break;
			}
		}

		private TElement CreateShapeStyle<TElement>(ShapeStyle a) where TElement : OpenXmlElement, new()
		{
			TElement val = new TElement();
			// Line, fill and effect references are always written, even when none were read. Their
			// indexes come from the stored values.
			val.AppendChild(CreateSolidColorElement<LineReference>(a.Line.PlaceholderColor)).Index = a.Line.ThemeLineIndex;
			val.AppendChild(CreateSolidColorElement<FillReference>(a.Fill.PlaceholderColor)).Index = a.Fill.ThemeFillIndex;
			val.AppendChild(CreateSolidColorElement<EffectReference>(a.Effects.PlaceholderColor)).Index = a.Effects.ThemeEffectsIndex;
			if (a.FontReference != null)
			{
				val.AppendChild((FontReference)a.FontReference.Clone().Element);
			}
			else
			{
				// With no stored fontRef, a default is written: the minor font with the Light1
				// scheme colour.
				val.AppendChild(CreateFontReference());
			}
			return val;
		}

		private EffectReference CreateEffectReference()
		{
			EffectReference effectReference = new EffectReference();
			RgbColorModelHex rgbColorModelHex = new RgbColorModelHex();
			// Zero formatted as six hex digits gives "000000".
			rgbColorModelHex.Val = 0.ToString("X6", System.Globalization.CultureInfo.InvariantCulture);
			effectReference.AppendChild(rgbColorModelHex);
			effectReference.Index = 0u;
			return effectReference;
		}

		private FontReference CreateFontReference()
		{
			FontReference fontReference = new FontReference();
			SchemeColor schemeColor = new SchemeColor();
			schemeColor.Val = ToSchemeColorValues(ThemeColorId.Light1);
			fontReference.AppendChild(schemeColor);
			fontReference.Index = FontCollectionIndexValues.Minor;
			return fontReference;
		}

    private void ApplyTransform(OpenXmlElement a, ShapeBase b)
		{
			if (a == null)
			{
				return;
			}
			foreach (OpenXmlAttribute attribute in a.GetAttributes())
			{
				switch (attribute.LocalName)
				{
				case "flipH":
					// The same XmlConvert rule applies to flipH and flipV.
					b.Rotation.HorizontalFlip = XmlConvert.ToBoolean(attribute.Value);
					break;
				case "flipV":
					b.Rotation.VerticalFlip = XmlConvert.ToBoolean(attribute.Value);
					break;
				case "rot":
					// The rot attribute counts sixtieths of a thousandth of a degree, so 5400000
					// is a quarter turn and 10800000 a half turn. int.Parse throws on a
					// non-integer value.
					b.Rotation.Angle = SixtyThousandthsToUnits(int.Parse(attribute.Value));
					break;
				}
			}
			foreach (OpenXmlElement item in a.Elements())
			{
				switch (item.LocalName)
				{
				case "ext":
					ApplyPositiveSize(item as Extents, b.Size);
					break;
				case "off":
					// Offsets are only meaningful relative to a containing group or canvas. For
					// top-level objects, off is ignored on read.
					if (b.ParentContent is ShapeBase)
					{
						PointF position = ReadPoint(item as Point2DType);
						b.Position.Horizontal.Offset = position.X;
						b.Position.Vertical.Offset = position.Y;
					}
					break;
				}
			}
		}

      private void ApplyTransformGroup(TransformGroup a, GroupShape b)
		{
			if (a == null)
			{
				return;
			}
			// The xfrm of a group carries rot, flips, off and ext like a shape's. chOff and chExt
			// are read separately below.
			ApplyTransform(a, b);
			if (a.ChildExtents != null)
			{
				// ChildExtents and ChildOffset define the coordinate space in which the group's
				// children are placed.
				b.ChildrenSize = ReadSize(a.ChildExtents);
			}
			if (a.ChildOffset != null)
			{
				b.ChildrenOffset = ReadPoint(a.ChildOffset);
			}
		}

      private TElement CreateTransform<TElement>(ShapeBase a) where TElement : OpenXmlElement, new()
		{
			TElement val = new TElement();
			// Rotation and flips are written only for visible objects and only when set. An absent
			// attribute means no rotation and no flip.
			if (a.HasDirectRotation)
			{
				if (a.Rotation.Angle != 0f)
				{
					val.SetAttribute(new OpenXmlAttribute("rot", null, UnitsToSixtyThousandths(a.Rotation.Angle).ToString()));
				}
				if (a.Rotation.HorizontalFlip)
				{
					val.SetAttribute(new OpenXmlAttribute("flipH", null, BoolToOnOffString(a.Rotation.HorizontalFlip)));
				}
				if (a.Rotation.VerticalFlip)
				{
					val.SetAttribute(new OpenXmlAttribute("flipV", null, BoolToOnOffString(a.Rotation.VerticalFlip)));
				}
			}
			PointF position = default(PointF);
			// For an object that is not inside a group or canvas, the offset is written as 0,0.
			if (a.ParentContent is ShapeBase)
			{
				position = new PointF(a.Position.Horizontal.Offset, a.Position.Vertical.Offset);
			}
			val.AppendChild(CreatePoint<Offset>(position));
			// Size is written from the model's width and height narrowed to float.
			val.AppendChild(CreateSize<Extents>(new SizeF((float)a.Size.Width.Value, (float)a.Size.Height.Value)));
			return val;
		}

      private TransformGroup CreateTransformGroup(GroupShape a)
		{
			TransformGroup transformGroup = CreateTransform<TransformGroup>(a);
			transformGroup.ChildOffset = CreatePoint<ChildOffset>(a.ChildrenOffset);
			transformGroup.ChildExtents = CreateSize<ChildExtents>(a.ChildrenSize);
			return transformGroup;
		}

      private void ApplyPresetGeometry(PresetGeometry a, IShapeFormat b)
		{
			if (a != null)
			{
				b.GeometryType = (GeometryType)a.Preset.Value;
				if (a.AdjustValueList != null)
				{
					OpenXmlElement openXmlElement = ((OpenXmlElement)a.AdjustValueList).CloneNode(deep: true);
					// The whole avLst is kept verbatim in Position, and CreatePresetGeometry
					// writes it back from there. AdjustmentValues only mirrors the parsed numbers.
					b.Position = new AdjustValueCollection(openXmlElement);
					ApplyAdjustValues(openXmlElement, b);
				}
			}
		}

      private void ApplyAdjustValues(OpenXmlElement a, IShapeFormat b)
		{
			System.Collections.Generic.List<int> list = null;
			foreach (OpenXmlElement item in a.Elements())
			{
				if (!(item.LocalName == "gd"))
				{
					continue;
				}
				foreach (OpenXmlAttribute attribute in item.GetAttributes())
				{
					// Only adjust guides written as "val N" are collected. For example, fmla="val
					// 16667" adds 16667, while any other formula is skipped. A non-integer after
					// "val " ends the scan of that guide without adding anything.
					if (attribute.LocalName == "fmla" && attribute.Value.StartsWith("val "))
					{
						if (!int.TryParse(attribute.Value.Substring(4), out var result))
						{
							break;
						}
						// The list is created on the first parsed value, so AdjustmentValues is
						// left unchanged when no guide parses.
						if (list == null)
						{
							list = new System.Collections.Generic.List<int>();
							b.AdjustmentValues = list;
						}
						list.Add(result);
						break;
					}
				}
			}
		}

		private PresetGeometry CreatePresetGeometry(IShapeFormat a)
		{
			if (a == null)
			{
				return null;
			}
			GeometryType geometryType = a.GeometryType;
			// Custom geometry with a stored custGeom writes no prstGeom at all. Without a stored
			// custGeom it falls back to a rectangle preset so the shape still has geometry.
			if (geometryType == GeometryType.Custom)
			{
				if (a.Anchor != null)
				{
					return null;
				}
				geometryType = GeometryType.Rectangle;
			}
			PresetGeometry presetGeometry = new PresetGeometry
			{
				Preset = (ShapeTypeValues)geometryType
			};
			// When no avLst was read, an empty one is written.
			presetGeometry.AdjustValueList = (AdjustValueList)a.Position?.Clone().Element ?? new AdjustValueList();
			return presetGeometry;
		}

      private void ApplyNonVisualDrawingProperties(OpenXmlElement a, IDrawingProperties b)
		{
			if (a == null)
			{
				return;
			}
			foreach (OpenXmlAttribute attribute in a.GetAttributes())
			{
				switch (attribute.LocalName)
				{
				case "id":
					// uint.Parse throws on a negative or non-numeric id.
					b.ID = uint.Parse(attribute.Value);
					break;
				case "name":
					b.Name = attribute.Value;
					break;
				case "title":
					b.Title = attribute.Value;
					break;
				case "descr":
					b.AlternativeText = attribute.Value;
					break;
				case "hidden":
					// XmlConvert.ToBoolean accepts only true, false, 1 and 0 and throws on
					// anything else.
					b.Hidden = XmlConvert.ToBoolean(attribute.Value);
					break;
				}
			}
			foreach (OpenXmlElement item in a.Elements())
			{
				switch (item.LocalName)
				{
				case "hlinkClick":
					ImportHyperlinkOnClick((DocumentFormat.OpenXml.Drawing.HyperlinkOnClick)item, b);
					break;
				case "hlinkHover":
					ImportHyperlinkOnHover((DocumentFormat.OpenXml.Drawing.HyperlinkOnHover)item, b);
					break;
				case "extLst":
					// The cNvPr extension list is kept verbatim in Parent.
					b.Parent = new AdjustValueCollection(item.CloneNode(deep: true));
					break;
				}
			}
		}
	}
}
