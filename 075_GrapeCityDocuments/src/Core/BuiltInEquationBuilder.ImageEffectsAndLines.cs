/*
 * Converts between the document model and Open XML drawing markup for image effects, background
 * removal, web video properties, SVG blips and line formatting. The Create methods build new SDK
 * elements from model objects. The Read methods copy attribute and child values from parsed
 * elements into model objects that the caller passes in. Background removal is symmetric:
 * CreateImageEffect hands that case to CreateBackgroundRemoval, which calls CreateMark per
 * segment, and ReadBackgroundRemoval mirrors it through ReadMarkAttributes. Line reading applies
 * attributes first, then walks child elements by local name and hands anything it does not
 * recognize to ReadLineProperties.
 */
using System;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Office2010.Drawing;
using DocumentFormat.OpenXml.Office2013.Word.Drawing;
using GrapeCity.Documents.Word;

namespace GrapeCity.Documents.Core
{
  using Drawing = DocumentFormat.OpenXml.Drawing;
  internal partial class BuiltInEquationBuilder
  {
    /// <summary>
    /// Builds one ImageEffect element with a single effect child chosen by effect.Category. Each
    /// case casts effect with `as` to the class that category uses, so the runtime type must match
    /// the category: a mismatch leaves source null and the first property access throws. A category
    /// with no case returns an ImageEffect with no child, carrying only the visibility flag if one
    /// was set. Optional values are written only when the model marks them as set directly, so
    /// unset attributes stay absent from the markup.
    /// </summary>
    private DocumentFormat.OpenXml.Office2010.Drawing.ImageEffect CreateImageEffect(FormattingEffect effect)
    {
      var imageEffect = new DocumentFormat.OpenXml.Office2010.Drawing.ImageEffect();
      // Visible is emitted only when it is set directly on this effect, leaving default visibility
      // out of the XML.
      if (effect.HasDirectVisible)
      {
        imageEffect.Visible = effect.Visible;
      }
      // Each case appends exactly one child element to imageEffect and then breaks.
      switch (effect.Category)
      {
        case EffectKind.Blur2:
          {
            BlurEffect source = effect as BlurEffect;
            // AppendChild returns the element it appended, so the attributes below are set on the
            // child already placed inside imageEffect.
            ArtisticBlur blurEffect = imageEffect.AppendChild<ArtisticBlur>(new ArtisticBlur());
            if (source.HasDirectRadius)
            {
              // The radius is copied as-is, with no unit conversion.
              blurEffect.Radius = source.Radius;
            }
            break;
          }
        case EffectKind.Cement:
          {
            CrackEffect source = effect as CrackEffect;
            ArtisticCement cementEffect = imageEffect.AppendChild<ArtisticCement>(new ArtisticCement());
            // The artistic cases share one pattern. The cast to TransparentEffect reaches the base
            // transparency, which is scaled by UnitsToPercentThousandths. The next check goes
            // through the derived type, so it binds to a same-named member if the derived type
            // declares one that hides the base member.
            if (((TransparentEffect)source).HasDirectTransparency)
            {
              cementEffect.Transparancy = UnitsToPercentThousandths(((TransparentEffect)source).Transparency);
            }
            if (source.HasDirectTransparency)
            {
              // The effect-specific value is copied without unit conversion, unlike the
              // transparency above.
              cementEffect.CrackSpacing = source.Transparency;
            }
            break;
          }
        case EffectKind.ChalkSketch:
          {
            StepPressureEffect source = effect as StepPressureEffect;
            ArtisticChalkSketch chalkSketchEffect = imageEffect.AppendChild<ArtisticChalkSketch>(new ArtisticChalkSketch());
            if (((TransparentEffect)source).HasDirectTransparency)
            {
              chalkSketchEffect.Transparancy = UnitsToPercentThousandths(((TransparentEffect)source).Transparency);
            }
            if (source.HasDirectTransparency)
            {
              chalkSketchEffect.Pressure = source.Transparency;
            }
            break;
          }
        case EffectKind.CrisscrossEtching:
          {
            // Same pattern as the Cement case: the base transparency is scaled and the derived
            // value goes to Pressure unconverted.
            PressureEffect source = effect as PressureEffect;
            ArtisticCrisscrossEtching crisscrossEtchEffect = imageEffect.AppendChild<ArtisticCrisscrossEtching>(new ArtisticCrisscrossEtching());
            if (((TransparentEffect)source).HasDirectTransparency)
            {
              crisscrossEtchEffect.Transparancy = UnitsToPercentThousandths(((TransparentEffect)source).Transparency);
            }
            if (source.HasDirectTransparency)
            {
              crisscrossEtchEffect.Pressure = source.Transparency;
            }
            break;
          }
        case EffectKind.Cutout:
          {
            ShadeCountEffect source = effect as ShadeCountEffect;
            ArtisticCutout cutoutEffect = imageEffect.AppendChild<ArtisticCutout>(new ArtisticCutout());
            if (((TransparentEffect)source).HasDirectTransparency)
            {
              cutoutEffect.Transparancy = UnitsToPercentThousandths(((TransparentEffect)source).Transparency);
            }
            if (source.HasDirectTransparency)
            {
              cutoutEffect.NumberOfShades = source.Transparency;
            }
            break;
          }
        case EffectKind.FilmGrain:
          {
            GrainEffect source = effect as GrainEffect;
            ArtisticFilmGrain filmGrainEffect = imageEffect.AppendChild<ArtisticFilmGrain>(new ArtisticFilmGrain());
            if (((TransparentEffect)source).HasDirectTransparency)
            {
              filmGrainEffect.Transparancy = UnitsToPercentThousandths(((TransparentEffect)source).Transparency);
            }
            if (source.HasDirectTransparency)
            {
              filmGrainEffect.GrainSize = source.Transparency;
            }
            break;
          }
        case EffectKind.Glass:
          {
            // Same two-step pattern; the derived value is written to Scaling.
            ScalingEffect source = effect as ScalingEffect;
            ArtisticGlass glassEffect = imageEffect.AppendChild<ArtisticGlass>(new ArtisticGlass());
            if (((TransparentEffect)source).HasDirectTransparency)
            {
              glassEffect.Transparancy = UnitsToPercentThousandths(((TransparentEffect)source).Transparency);
            }
            if (source.HasDirectTransparency)
            {
              glassEffect.Scaling = source.Transparency;
            }
            break;
          }
        case EffectKind.GlowDiffused:
          {
            IntensityEffect source = effect as IntensityEffect;
            ArtisticGlowDiffused glowDiffusedEffect = imageEffect.AppendChild<ArtisticGlowDiffused>(new ArtisticGlowDiffused());
            if (((TransparentEffect)source).HasDirectTransparency)
            {
              glowDiffusedEffect.Transparancy = UnitsToPercentThousandths(((TransparentEffect)source).Transparency);
            }
            if (source.HasDirectTransparency)
            {
              glowDiffusedEffect.Intensity = source.Transparency;
            }
            break;
          }
        case EffectKind.GlowEdges:
          {
            SmoothnessEffect source = effect as SmoothnessEffect;
            ArtisticGlowEdges glowEdgesEffect = imageEffect.AppendChild<ArtisticGlowEdges>(new ArtisticGlowEdges());
            if (((TransparentEffect)source).HasDirectTransparency)
            {
              glowEdgesEffect.Transparancy = UnitsToPercentThousandths(((TransparentEffect)source).Transparency);
            }
            if (source.HasDirectTransparency)
            {
              glowEdgesEffect.Smoothness = source.Transparency;
            }
            break;
          }
        case EffectKind.LightScreen:
          {
            GridEffect source = effect as GridEffect;
            ArtisticLightScreen lightScreenEffect = imageEffect.AppendChild<ArtisticLightScreen>(new ArtisticLightScreen());
            if (((TransparentEffect)source).HasDirectTransparency)
            {
              lightScreenEffect.Transparancy = UnitsToPercentThousandths(((TransparentEffect)source).Transparency);
            }
            if (source.HasDirectTransparency)
            {
              lightScreenEffect.GridSize = source.Transparency;
            }
            break;
          }
        case EffectKind.LineDrawing:
          {
            // Same two-step pattern; the derived value is written to PencilSize.
            PencilSizeEffect source = effect as PencilSizeEffect;
            ArtisticLineDrawing lineEffect = imageEffect.AppendChild<ArtisticLineDrawing>(new ArtisticLineDrawing());
            if (((TransparentEffect)source).HasDirectTransparency)
            {
              lineEffect.Transparancy = UnitsToPercentThousandths(((TransparentEffect)source).Transparency);
            }
            if (source.HasDirectTransparency)
            {
              lineEffect.PencilSize = source.Transparency;
            }
            break;
          }
        case EffectKind.Marker2:
          {
            SizeEffect source = effect as SizeEffect;
            ArtisticMarker lineEffect = imageEffect.AppendChild<ArtisticMarker>(new ArtisticMarker());
            if (((TransparentEffect)source).HasDirectTransparency)
            {
              lineEffect.Transparancy = UnitsToPercentThousandths(((TransparentEffect)source).Transparency);
            }
            if (source.HasDirectTransparency)
            {
              lineEffect.Size = source.Transparency;
            }
            break;
          }
        case EffectKind.MosaicBubbles:
          {
            BrushPressureEffect source = effect as BrushPressureEffect;
            ArtisticMosaicBubbles lineEffect = imageEffect.AppendChild<ArtisticMosaicBubbles>(new ArtisticMosaicBubbles());
            if (((TransparentEffect)source).HasDirectTransparency)
            {
              lineEffect.Transparancy = UnitsToPercentThousandths(((TransparentEffect)source).Transparency);
            }
            if (source.HasDirectTransparency)
            {
              lineEffect.Pressure = source.Transparency;
            }
            break;
          }
        case EffectKind.PaintBrush:
          {
            BrushSizeEffect source = effect as BrushSizeEffect;
            ArtisticPaintBrush paintEffect = imageEffect.AppendChild<ArtisticPaintBrush>(new ArtisticPaintBrush());
            if (((TransparentEffect)source).HasDirectTransparency)
            {
              paintEffect.Transparancy = UnitsToPercentThousandths(((TransparentEffect)source).Transparency);
            }
            if (source.HasDirectTransparency)
            {
              paintEffect.BrushSize = source.Transparency;
            }
            break;
          }
        case EffectKind.PaintStrokes:
          {
            SoftIntensityEffect source = effect as SoftIntensityEffect;
            ArtisticPaintStrokes paintEffect = imageEffect.AppendChild<ArtisticPaintStrokes>(new ArtisticPaintStrokes());
            if (((TransparentEffect)source).HasDirectTransparency)
            {
              paintEffect.Transparancy = UnitsToPercentThousandths(((TransparentEffect)source).Transparency);
            }
            if (source.HasDirectTransparency)
            {
              paintEffect.Intensity = source.Transparency;
            }
            break;
          }
        case EffectKind.PastelsSmooth:
          {
            // Same two-step pattern; the derived value is written to BrushSize.
            ScalingTextureEffect source = effect as ScalingTextureEffect;
            ArtisticPastelsSmooth pastelsSmoothEffect = imageEffect.AppendChild<ArtisticPastelsSmooth>(new ArtisticPastelsSmooth());
            if (((TransparentEffect)source).HasDirectTransparency)
            {
              pastelsSmoothEffect.Transparancy = UnitsToPercentThousandths(((TransparentEffect)source).Transparency);
            }
            if (source.HasDirectTransparency)
            {
              pastelsSmoothEffect.BrushSize = source.Transparency;
            }
            break;
          }
        case EffectKind.PencilGrayscale:
          {
            PencilSizeSketchEffect source = effect as PencilSizeSketchEffect;
            ArtisticPencilGrayscale pencilGrayscaleEffect = imageEffect.AppendChild<ArtisticPencilGrayscale>(new ArtisticPencilGrayscale());
            if (((TransparentEffect)source).HasDirectTransparency)
            {
              pencilGrayscaleEffect.Transparancy = UnitsToPercentThousandths(((TransparentEffect)source).Transparency);
            }
            if (source.HasDirectTransparency)
            {
              pencilGrayscaleEffect.BrushSize = source.Transparency;
            }
            break;
          }
        case EffectKind.PencilSketch:
          {
            PressureSketchEffect source = effect as PressureSketchEffect;
            ArtisticPencilSketch pencilSketchEffect = imageEffect.AppendChild<ArtisticPencilSketch>(new ArtisticPencilSketch());
            if (((TransparentEffect)source).HasDirectTransparency)
            {
              pencilSketchEffect.Transparancy = UnitsToPercentThousandths(((TransparentEffect)source).Transparency);
            }
            if (source.HasDirectTransparency)
            {
              pencilSketchEffect.Pressure = source.Transparency;
            }
            break;
          }
        case EffectKind.Photocopy:
          {
            DetailEffect source = effect as DetailEffect;
            ArtisticPhotocopy photocopyEffect = imageEffect.AppendChild<ArtisticPhotocopy>(new ArtisticPhotocopy());
            if (((TransparentEffect)source).HasDirectTransparency)
            {
              photocopyEffect.Transparancy = UnitsToPercentThousandths(((TransparentEffect)source).Transparency);
            }
            if (source.HasDirectTransparency)
            {
              photocopyEffect.Detail = source.Transparency;
            }
            break;
          }
        case EffectKind.PlasticWrap:
          {
            SmoothnessPaintEffect source = effect as SmoothnessPaintEffect;
            ArtisticPlasticWrap plasticWrapEffect = imageEffect.AppendChild<ArtisticPlasticWrap>(new ArtisticPlasticWrap());
            if (((TransparentEffect)source).HasDirectTransparency)
            {
              plasticWrapEffect.Transparancy = UnitsToPercentThousandths(((TransparentEffect)source).Transparency);
            }
            if (source.HasDirectTransparency)
            {
              plasticWrapEffect.Smoothness = source.Transparency;
            }
            break;
          }
        case EffectKind.Texturizer:
          {
            ScalingGlassEffect source = effect as ScalingGlassEffect;
            ArtisticTexturizer texturizerEffect = imageEffect.AppendChild<ArtisticTexturizer>(new ArtisticTexturizer());
            if (((TransparentEffect)source).HasDirectTransparency)
            {
              texturizerEffect.Transparancy = UnitsToPercentThousandths(((TransparentEffect)source).Transparency);
            }
            if (source.HasDirectTransparency)
            {
              texturizerEffect.Scaling = source.Transparency;
            }
            break;
          }
        case EffectKind.WatercolorSponge:
          {
            BrushSizeStrokeEffect source = effect as BrushSizeStrokeEffect;
            ArtisticWatercolorSponge watercolorSpongeEffect = imageEffect.AppendChild<ArtisticWatercolorSponge>(new ArtisticWatercolorSponge());
            if (((TransparentEffect)source).HasDirectTransparency)
            {
              watercolorSpongeEffect.Transparancy = UnitsToPercentThousandths(((TransparentEffect)source).Transparency);
            }
            if (source.HasDirectTransparency)
            {
              watercolorSpongeEffect.BrushSize = source.Transparency;
            }
            break;
          }
        case EffectKind.BrightnessContrast2:
          {
            ChalkEffect source = effect as ChalkEffect;
            // Brightness and contrast are each scaled by UnitsToPercentThousandths and written
            // only when set directly. Either one can appear without the other.
            BrightnessContrast elem = imageEffect.AppendChild<BrightnessContrast>(new BrightnessContrast());
            if (source.HasDirectBrightness)
            {
              elem.Bright = UnitsToPercentThousandths(source.Brightness);
            }
            if (source.HasDirectContrast)
            {
              elem.Contrast = UnitsToPercentThousandths(source.Contrast);
            }
            break;
          }
        case EffectKind.ColorTemperature2:
          {
            CutoutEffect source = effect as CutoutEffect;
            // Temperature is copied as-is, unlike the percentage-based values in the neighbouring
            // cases.
            ColorTemperature elem = imageEffect.AppendChild<ColorTemperature>(new ColorTemperature());
            if (source.HasDirectTemperature)
            {
              elem.ColorTemperatureValue = source.Temperature;
            }
            break;
          }
        case EffectKind.Saturation2:
          {
            GlassEffect source = effect as GlassEffect;
            // The amount is scaled with UnitsToPercentThousandths, the same way as brightness.
            Saturation elem = imageEffect.AppendChild<Saturation>(new Saturation());
            if (source.HasDirectAmount)
            {
              elem.SaturationAmount = UnitsToPercentThousandths(source.Amount);
            }
            break;
          }
        case EffectKind.SharpenSoften2:
          {
            AmountEffect source = effect as AmountEffect;
            SharpenSoften elem = imageEffect.AppendChild<SharpenSoften>(new SharpenSoften());
            if (source.HasDirectAmount)
            {
              elem.Amount = UnitsToPercentThousandths(source.Amount);
            }
            break;
          }
        case EffectKind.BackgroundRemoval2:
          {
            EdgeOffsets source = effect as EdgeOffsets;
            // This case has no optional flags: CreateBackgroundRemoval writes every marquee edge
            // and mark from the EdgeOffsets object.
            imageEffect.AppendChild<BackgroundRemoval>(CreateBackgroundRemoval(source));
            break;
          }
      }
      // The element is not attached to any tree here; the caller decides where it goes.
      return imageEffect;
    }

    /// <summary>
    /// Fills an existing EdgeOffsets from a parsed background removal element. Each marquee edge
    /// that is present is converted by FixedPointToUnits; an absent edge keeps whatever value
    /// offsets already had. Marks are appended to offsets.Points in document order, so a mix of
    /// background and foreground marks keeps its sequence. Child elements with any other local name
    /// are skipped.
    /// </summary>
    private void ReadBackgroundRemoval(BackgroundRemoval removal, EdgeOffsets offsets)
    {
      if ((removal.MarqueeBottom) != null)
      {
        offsets.Bottom = FixedPointToUnits(removal.MarqueeBottom.Value);
      }
      if ((removal.MarqueeLeft) != null)
      {
        offsets.Left = FixedPointToUnits(removal.MarqueeLeft.Value);
      }
      if ((removal.MarqueeRight) != null)
      {
        offsets.Right = FixedPointToUnits(removal.MarqueeRight.Value);
      }
      if ((removal.MarqueeTop) != null)
      {
        offsets.Top = FixedPointToUnits(removal.MarqueeTop.Value);
      }
      // Matching on LocalName ignores the element's namespace and its SDK type.
      foreach (OpenXmlElement child in removal.Elements())
      {
        switch (child.LocalName)
        {
          case "backgroundMark":
            {
              // Points.Add returns the segment for this mark kind, and its coordinates are filled
              // in next.
              PathSegment segment = offsets.Points.Add(MarkKind.Background);
              ReadMarkAttributes(child, segment);
              break;
            }
          case "foregroundMark":
            {
              PathSegment segment = offsets.Points.Add(MarkKind.Foreground);
              ReadMarkAttributes(child, segment);
              break;
            }
        }
      }
    }

    /// <summary>
    /// Writes the four marquee edges unconditionally, so a default EdgeOffsets still produces all
    /// four attributes. Marks are emitted in Points order, each as a BackgroundMark or
    /// ForegroundMark chosen by MarkType. A segment with any other MarkType is dropped.
    /// </summary>
    private BackgroundRemoval CreateBackgroundRemoval(EdgeOffsets offsets)
    {
      BackgroundRemoval backgroundRemoval = new BackgroundRemoval();
      backgroundRemoval.MarqueeBottom = UnitsToFixedPoint(offsets.Bottom);
      backgroundRemoval.MarqueeLeft = UnitsToFixedPoint(offsets.Left);
      backgroundRemoval.MarqueeRight = UnitsToFixedPoint(offsets.Right);
      backgroundRemoval.MarqueeTop = UnitsToFixedPoint(offsets.Top);
      foreach (PathSegment segment in offsets.Points)
      {
        switch (segment.MarkType)
        {
          case MarkKind.Background:
            {
              backgroundRemoval.AppendChild<BackgroundMark>(CreateMark<BackgroundMark>(segment));
              break;
            }
          case MarkKind.Foreground:
            {
              backgroundRemoval.AppendChild<ForegroundMark>(CreateMark<ForegroundMark>(segment));
              break;
            }
        }
      }
      return backgroundRemoval;
    }

    /// <summary>
    /// Reads x1, y1, x2 and y2 by local name, ignoring the namespace and every other attribute, and
    /// converts each one from fixed point to model units. A coordinate missing from the markup
    /// leaves that segment field unchanged. ParseIntValue does the parsing, so it decides what
    /// happens to a non-numeric value.
    /// </summary>
    private void ReadMarkAttributes(OpenXmlElement element, PathSegment segment)
    {
      foreach (OpenXmlAttribute attribute in element.GetAttributes())
      {
        switch (attribute.LocalName)
        {
          case "x1":
            segment.X1 = FixedPointToUnits(ParseIntValue(attribute));
            break;
          case "y1":
            segment.Y1 = FixedPointToUnits(ParseIntValue(attribute));
            break;
          case "x2":
            segment.X2 = FixedPointToUnits(ParseIntValue(attribute));
            break;
          case "y2":
            segment.Y2 = FixedPointToUnits(ParseIntValue(attribute));
            break;
        }
      }
    }

    /// <summary>
    /// Generic, so one routine builds both mark element types; the new() constraint lets it create
    /// T directly. All four coordinates are always written, converted by UnitsToFixedPoint and
    /// rendered with ToString. The default namespace argument is null, so the attribute names are
    /// unqualified, matching the names ReadMarkAttributes looks for.
    /// </summary>
    private T CreateMark<T>(PathSegment segment) where T : OpenXmlElement, new()
    {
      T elem = new T();
      elem.SetAttribute(new OpenXmlAttribute("x1", default, UnitsToFixedPoint(segment.X1).ToString()));
      elem.SetAttribute(new OpenXmlAttribute("y1", default, UnitsToFixedPoint(segment.Y1).ToString()));
      elem.SetAttribute(new OpenXmlAttribute("x2", default, UnitsToFixedPoint(segment.X2).ToString()));
      elem.SetAttribute(new OpenXmlAttribute("y2", default, UnitsToFixedPoint(segment.Y2).ToString()));
      return elem;
    }

    /// <summary>
    /// Copies only the attributes present on the parsed element; missing ones leave the target
    /// unchanged. Height and Width are unsigned in the markup and are cast to int. In an unchecked
    /// context a value above int.MaxValue wraps, so 4294967295 becomes -1.
    /// </summary>
    private void ReadWebVideoProperties(WebVideoProperty source, WebVideoProperties target)
    {
      if (source.EmbeddedHtml != (StringValue)null)
      {
        target.EmbeddedHtml = source.EmbeddedHtml;
      }
      if (source.Height != (UInt32Value)null)
      {
        target.Height = (int)source.Height.Value;
      }
      if (source.Width != (UInt32Value)null)
      {
        target.Width = (int)source.Width.Value;
      }
    }

    /// <summary>
    /// Reverses ReadWebVideoProperties: EmbeddedHtml is written when it is non-null, and Height and
    /// Width only when set directly. The int-to-uint cast wraps negative values in an unchecked
    /// context, so a Height of -1 would be written as 4294967295.
    /// </summary>
    private WebVideoProperty CreateWebVideoProperty(WebVideoProperties properties)
    {
      WebVideoProperty elem = new WebVideoProperty();
      if (properties.EmbeddedHtml != null)
      {
        elem.EmbeddedHtml = properties.EmbeddedHtml;
      }
      if (properties.HasDirectHeight)
      {
        elem.Height = (uint)properties.Height;
      }
      if (properties.HasDirectWidth)
      {
        elem.Width = (uint)properties.Width;
      }
      return elem;
    }

    /// <summary>
    /// Attaches SVG data to an existing ImageData only when the blip exists and names an embedded
    /// part, an external link or both; otherwise imageData is left unchanged. The new
    /// VectorGraphicImageData is assigned to ComplementaryVectorData before either reference is
    /// resolved, so it stays attached even if resolution fails.
    /// </summary>
    private void ReadSvgBlip(DocumentFormat.OpenXml.Office2019.Drawing.SVG.SVGBlip blip, ImageData imageData)
    {
      if (blip == null)
      {
        return;
      }
      if (blip.Embed == (StringValue)null && blip.Link == (StringValue)null)
      {
        return;
      }
      VectorGraphicImageData vectorGraphicImageData = new VectorGraphicImageData(imageData);
      imageData.ComplementaryVectorData = vectorGraphicImageData;
      if (blip.Embed != (StringValue)null)
      {
        // The embed relationship id is resolved into the vector data's own EmbeddedImage rather
        // than into imageData.
        ResolveEmbeddedImage(blip.Embed.Value, vectorGraphicImageData.EmbeddedImage);
      }
      if (blip.Link != (StringValue)null)
      {
        // GetExternalRelationship throws when the id is not among currentPart's external
        // relationships. The empty catch swallows that and any other exception, leaving SourceUri
        // unset while any embedded data resolved above is kept.
        try
        {
          vectorGraphicImageData.EmbeddedImage.SourceUri = currentPart.GetExternalRelationship(blip.Link.Value).Uri;
        }
        catch { }
      }
    }

    /// <summary>
    /// Builds an SVG blip that refers to the vector data by embed, by link or by both. The embed
    /// value is the Name of the entry the image store holds under BytesHash, so the image must
    /// already be registered there under that hash. Each call with a SourceUri adds a new external
    /// image relationship to currentPart and writes its id as the link.
    /// </summary>
    private DocumentFormat.OpenXml.Office2019.Drawing.SVG.SVGBlip CreateSvgBlip(VectorGraphicImageData vectorData)
    {
      var elem = new DocumentFormat.OpenXml.Office2019.Drawing.SVG.SVGBlip();
      if (vectorData.EmbeddedImage.BytesHash != null)
      {
        elem.Embed = vectorData.EmbeddedImage.GetImageStore()[vectorData.EmbeddedImage.BytesHash].Name;
      }
      if (vectorData.EmbeddedImage.SourceUri != null)
      {
        elem.Link = currentPart.AddExternalRelationship("http://schemas.openxmlformats.org/officeDocument/2006/relationships/image", vectorData.EmbeddedImage.SourceUri).Id;
      }
      return elem;
    }

    /// <summary>
    /// Entry point for a parsed line properties element that returns at once on null. It applies
    /// the element's attributes first and then passes every child, in document order, to
    /// ReadLineChild.
    /// </summary>
    private void ReadLineProperties(Drawing.LinePropertiesType properties, LineFormat lineFormat)
    {
      if (properties == null)
      {
        return;
      }
      ReadLineAttributes(properties, lineFormat);
      foreach (OpenXmlElement child in properties.Elements())
      {
        ReadLineChild(child, lineFormat);
      }
    }

    /// <summary>
    /// Reads the line attributes of any element into a LineFormatBase. It then passes each child
    /// element, together with the same format object, to ReadLineProperties.
    /// </summary>
    private void ReadLineFormatBase(OpenXmlElement element, GrapeCity.Documents.Word.LineFormatBase lineFormat)
    {
      ReadLineAttributes(element, lineFormat);
      foreach (OpenXmlElement child in element.Elements())
      {
        ReadLineProperties(child, lineFormat);
      }
    }

    /// <summary>
    /// Each attribute is applied only when its TryGet helper reports success, so a missing
    /// attribute leaves the current setting in place. The enum values are converted by numeric
    /// cast, so each model enum must keep the same underlying values as the SDK enum it comes from.
    /// </summary>
    private void ReadLineAttributes(OpenXmlElement element, GrapeCity.Documents.Word.LineFormatBase lineFormat)
    {
      if (TryGetIntAttribute(element, "w", out var width))
      {
        // The w attribute is converted from EMUs to points through EmuToPoints before it is
        // stored.
        lineFormat.Width = EmuToPoints(width);
      }
      if (TryGetEnumAttribute<Drawing.CompoundLineValues>(element, "cmpd", out var compoundType))
      {
        lineFormat.CompoundType = (GrapeCity.Documents.Word.CompoundLineType)(compoundType);
      }
      if (TryGetEnumAttribute<Drawing.LineCapValues>(element, "cap", out var capType))
      {
        lineFormat.CapType = (GrapeCity.Documents.Word.LineCapType)(capType);
      }
      if (TryGetEnumAttribute<Drawing.PenAlignmentValues>(element, "algn", out var alignment))
      {
        lineFormat.Alignment = (GrapeCity.Documents.Word.PenAlignment)(alignment);
      }
    }

    /// <summary>
    /// Dispatches one child of a line properties element by local name. headEnd and tailEnd fill
    /// the existing HeadEnd and TailEnd objects of the format rather than replacing them. Any other
    /// name goes to ReadLineProperties with the same format.
    /// </summary>
    private void ReadLineChild(OpenXmlElement element, LineFormat lineFormat)
    {
      switch (element.LocalName)
      {
        case "headEnd":
          {
            ReadLineEnd(element as Drawing.HeadEnd, lineFormat.HeadEnd);
            break;
          }
        case "tailEnd":
          {
            ReadLineEnd(element as Drawing.TailEnd, lineFormat.TailEnd);
            break;
          }
        // DashType is set to Custom after the scheme is read, overriding any DashType set earlier
        // whenever a custom dash element appears.
        case "custDash":
          {
            ReadCustomDash(element as Drawing.CustomDash, lineFormat.CustomDashScheme);
            lineFormat.DashType = LineDashType.Custom;
            break;
          }
        case "extLst":
          {
            // The whole extension list is deep-copied with CloneNode(true) and wrapped in a new
            // AdjustValueCollection assigned to Color, replacing any earlier value. The parsed
            // element itself stays in its tree.
            lineFormat.Color = new AdjustValueCollection(element.CloneNode(true));
            break;
          }
        default:
          ReadLineProperties(element, lineFormat);
          break;
      }
    }
  }
}
