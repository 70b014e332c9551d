/*
 * Serializes drawing fills, effects, shape geometry, lines and shape property blocks into
 * DrawingML elements through an XmlWriter. Every method opens its own element with
 * WriteStartElementWithNamespace and closes it with WriteEndElement, so each call leaves the
 * writer at the depth it found it and calls can nest freely. The caller picks the outer element's
 * prefix, name and namespace, while every child is written as an "a"-prefixed element in
 * DrawingMlNamespace. Optional members are skipped when null and many attributes are skipped at
 * their default value. The FormatEntry argument is never read here, only passed down to the calls
 * that take it.
 */
using GrapeCity.Documents.Excel.Drawing.OOModels;
using System.Xml;
using GrapeCity.Documents.Excel;
using GrapeCity.Documents.Excel.Drawing;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
  internal partial class DrawingXmlWriter2
  {
    /// <summary>
    /// Writes a picture fill. Attributes come first, because XmlWriter rejects an attribute once
    /// child content has started. dpi is written only for a nonzero Index, and rotWithShape is
    /// written only as "0" when Visible is false; a true Visible writes no attribute. Children
    /// follow in the order blip, srcRect, tile, stretch, each only when its member is set, and
    /// entry reaches only the blip writer.
    /// </summary>
    public static void WriteBlipFill(XmlWriter writer, string prefix, string localName, string namespaceUri, ChartDataPoint blipFill, FormatEntry entry)
    {
      DrawingXmlWriter2.WriteStartElementWithNamespace(writer, prefix, localName, namespaceUri);
      if (blipFill.Index != 0)
      {
        // For example, an Index of 96 writes dpi="96", with the text formatted by
        // InvariantFormats.e.
        writer.WriteAttributeString("dpi", blipFill.Index.ToString(InvariantFormats.e));
      }
      if (!blipFill.Visible)
      {
        writer.WriteAttributeString("rotWithShape", "0");
      }
      if (blipFill.Details != null)
      {
        DrawingXmlWriter2.WriteBlip(writer, "a", "blip", DrawingMlNamespace, blipFill.Details, entry);
      }
      if (blipFill.Fill3 != null)
      {
        DrawingXmlWriter2.WriteRectangle(writer, "a", "srcRect", DrawingMlNamespace, blipFill.Fill3);
      }
      if (blipFill.Layout != null)
      {
        DrawingXmlWriter2.WriteTileFill(writer, "a", "tile", DrawingMlNamespace, blipFill.Layout);
      }
      if (blipFill.Geometry != null)
      {
        DrawingXmlWriter2.WriteStretchFill(writer, "a", "stretch", DrawingMlNamespace, blipFill.Geometry);
      }
      writer.WriteEndElement();
    }
    /// <summary>
    /// Writes a pattern fill. prst is always written as the name of the Scale enum member, so
    /// renaming that member changes the output text. The foreground and background colours go
    /// through WriteColorChoice as fgClr and then bgClr, each only when set.
    /// </summary>
    public static void WritePatternFill(XmlWriter writer, string prefix, string localName, string namespaceUri, ChartAxisLink patternFill)
    {
      DrawingXmlWriter2.WriteStartElementWithNamespace(writer, prefix, localName, namespaceUri);
      writer.WriteAttributeString("prst", patternFill.Scale.ToString());
      if (patternFill.Primary != null)
      {
        DrawingXmlWriter2.WriteColorChoice(writer, "a", "fgClr", DrawingMlNamespace, patternFill.Primary);
      }
      if (patternFill.Secondary != null)
      {
        DrawingXmlWriter2.WriteColorChoice(writer, "a", "bgClr", DrawingMlNamespace, patternFill.Secondary);
      }
      writer.WriteEndElement();
    }
    /// <summary>
    /// Writes only the start and end of the element, with no attributes or children, so the
    /// element's presence is all that reaches the output.
    /// </summary>
    public static void WriteGroupFill(XmlWriter writer, string prefix, string localName, string namespaceUri, ChartScatterElement groupFill)
    {
      DrawingXmlWriter2.WriteStartElementWithNamespace(writer, prefix, localName, namespaceUri);
      writer.WriteEndElement();
    }
    /// <summary>
    /// Writes the fill choice of a background. Each non-null member adds one child in the fixed
    /// order noFill, solidFill, gradFill, blipFill, pattFill, grpFill. Nothing here limits the
    /// output to one child: if several members are set, all of them are written in that order.
    /// </summary>
    public static void WriteBackgroundFill(XmlWriter writer, string prefix, string localName, string namespaceUri, ChartElementSet fill, FormatEntry entry)
    {
      DrawingXmlWriter2.WriteStartElementWithNamespace(writer, prefix, localName, namespaceUri);
      if (fill.PlotArea != null)
      {
        DrawingXmlWriter2.WriteNoFill(writer, "a", "noFill", DrawingMlNamespace, fill.PlotArea);
      }
      if (fill.Floor != null)
      {
        DrawingXmlWriter2.WriteFillColors(writer, "a", "solidFill", DrawingMlNamespace, fill.Floor);
      }
      if (fill.DataSeries != null)
      {
        DrawingXmlWriter2.WriteGradientFill(writer, "a", "gradFill", DrawingMlNamespace, fill.DataSeries);
      }
      if (fill.DataPoint != null)
      {
        DrawingXmlWriter2.WriteBlipFill(writer, "a", "blipFill", DrawingMlNamespace, fill.DataPoint, entry);
      }
      if (fill.AxisLink != null)
      {
        DrawingXmlWriter2.WritePatternFill(writer, "a", "pattFill", DrawingMlNamespace, fill.AxisLink);
      }
      if (fill.ScatterElement != null)
      {
        DrawingXmlWriter2.WriteGroupFill(writer, "a", "grpFill", DrawingMlNamespace, fill.ScatterElement);
      }
      writer.WriteEndElement();
    }
    /// <summary>
    /// Uses the same six-way fill layout as WriteBackgroundFill, driven by the members of
    /// ShapeStyle3. If several members are set, all are written in order. entry goes only to the
    /// blip fill, the one child that can reference an image.
    /// </summary>
    public static void WriteShapeFill(XmlWriter writer, string prefix, string localName, string namespaceUri, ShapeStyle3 fill, FormatEntry entry)
    {
      DrawingXmlWriter2.WriteStartElementWithNamespace(writer, prefix, localName, namespaceUri);
      if (fill.FillFormat != null)
      {
        DrawingXmlWriter2.WriteNoFill(writer, "a", "noFill", DrawingMlNamespace, fill.FillFormat);
      }
      if (fill.LineFormat != null)
      {
        DrawingXmlWriter2.WriteFillColors(writer, "a", "solidFill", DrawingMlNamespace, fill.LineFormat);
      }
      if (fill.ShadowFormat != null)
      {
        DrawingXmlWriter2.WriteGradientFill(writer, "a", "gradFill", DrawingMlNamespace, fill.ShadowFormat);
      }
      if (fill.GlowFormat != null)
      {
        DrawingXmlWriter2.WriteBlipFill(writer, "a", "blipFill", DrawingMlNamespace, fill.GlowFormat, entry);
      }
      if (fill.ReflectionFormat != null)
      {
        DrawingXmlWriter2.WritePatternFill(writer, "a", "pattFill", DrawingMlNamespace, fill.ReflectionFormat);
      }
      if (fill.SoftEdgeFormat != null)
      {
        DrawingXmlWriter2.WriteGroupFill(writer, "a", "grpFill", DrawingMlNamespace, fill.SoftEdgeFormat);
      }
      writer.WriteEndElement();
    }
    /// <summary>
    /// Works like WriteShapeFill, but first writes the blend attribute unconditionally as the
    /// Transform3D enum member name. It must precede every child, because the writer cannot add
    /// attributes after content.
    /// </summary>
    public static void WriteFillOverlay(XmlWriter writer, string prefix, string localName, string namespaceUri, ShapeEffects overlay, FormatEntry entry)
    {
      DrawingXmlWriter2.WriteStartElementWithNamespace(writer, prefix, localName, namespaceUri);
      writer.WriteAttributeString("blend", overlay.Transform3D.ToString());
      if (overlay.FillFormat != null)
      {
        DrawingXmlWriter2.WriteNoFill(writer, "a", "noFill", DrawingMlNamespace, overlay.FillFormat);
      }
      if (overlay.LineFormat != null)
      {
        DrawingXmlWriter2.WriteFillColors(writer, "a", "solidFill", DrawingMlNamespace, overlay.LineFormat);
      }
      if (overlay.ShadowFormat != null)
      {
        DrawingXmlWriter2.WriteGradientFill(writer, "a", "gradFill", DrawingMlNamespace, overlay.ShadowFormat);
      }
      if (overlay.GlowFormat != null)
      {
        DrawingXmlWriter2.WriteBlipFill(writer, "a", "blipFill", DrawingMlNamespace, overlay.GlowFormat, entry);
      }
      if (overlay.ReflectionFormat != null)
      {
        DrawingXmlWriter2.WritePatternFill(writer, "a", "pattFill", DrawingMlNamespace, overlay.ReflectionFormat);
      }
      if (overlay.SoftEdgeFormat != null)
      {
        DrawingXmlWriter2.WriteGroupFill(writer, "a", "grpFill", DrawingMlNamespace, overlay.SoftEdgeFormat);
      }
      writer.WriteEndElement();
    }
    /// <summary>
    /// Writes an effect reference. The ref attribute carries Text verbatim and is left out when
    /// Text is null, which leaves an empty element.
    /// </summary>
    public static void WriteEffectReference(XmlWriter writer, string prefix, string localName, string namespaceUri, ShapeText2 effect)
    {
      DrawingXmlWriter2.WriteStartElementWithNamespace(writer, prefix, localName, namespaceUri);
      if (effect.Text != null)
      {
        writer.WriteAttributeString("ref", effect.Text);
      }
      writer.WriteEndElement();
    }
    /// <summary>
    /// Writes an effect container and, through it, a whole effect tree. Nested containers arrive by
    /// three paths: Parent is written directly as a cont child by recursion, Group goes through
    /// WriteContainerEffect, and SmartArt goes through WriteBlendEffect, both of which call back
    /// here. Recursion depth equals the nesting depth of the model, so the object graph must not
    /// refer back to an ancestor or the calls never end. Children are written in the fixed order of
    /// the checks below.
    /// </summary>
    public static void WriteEffectContainer(XmlWriter writer, string prefix, string localName, string namespaceUri, ShapeObject container, FormatEntry entry)
    {
      DrawingXmlWriter2.WriteStartElementWithNamespace(writer, prefix, localName, namespaceUri);
      // The default type (sib) is left at the reader's default and is not written.
      if (container.DefaultKind != HierarchyLayout.sib)
      {
        writer.WriteAttributeString("type", container.DefaultKind.ToString());
      }
      // name is taken from Description.ToString(), so its text depends on how the type of that
      // member renders itself.
      if (container.Description != null)
      {
        writer.WriteAttributeString("name", container.Description.ToString());
      }
      // The nested container is written completely, with its own attributes and children, before
      // this container's remaining children.
      if (container.Parent != null)
      {
        DrawingXmlWriter2.WriteEffectContainer(writer, "a", "cont", DrawingMlNamespace, container.Parent, entry);
      }
      if (container.Text != null)
      {
        DrawingXmlWriter2.WriteEffectReference(writer, "a", "effect", DrawingMlNamespace, container.Text);
      }
      if (container.Style != null)
      {
        DrawingXmlWriter2.WriteAlphaBiLevel(writer, "a", "alphaBiLevel", DrawingMlNamespace, container.Style);
      }
      if (container.FillFormat != null)
      {
        DrawingXmlWriter2.WriteAlphaCeiling(writer, "a", "alphaCeiling", DrawingMlNamespace, container.FillFormat);
      }
      if (container.LineFormat != null)
      {
        DrawingXmlWriter2.WriteAlphaFloor(writer, "a", "alphaFloor", DrawingMlNamespace, container.LineFormat);
      }
      if (container.ShadowFormat != null)
      {
        DrawingXmlWriter2.WriteAlphaInverse(writer, "a", "alphaInv", DrawingMlNamespace, container.ShadowFormat);
      }
      if (container.Group != null)
      {
        // Group is wrapped in an alphaMod element whose only child is another cont container.
        DrawingXmlWriter2.WriteContainerEffect(writer, "a", "alphaMod", DrawingMlNamespace, container.Group, entry);
      }
      if (container.Picture != null)
      {
        DrawingXmlWriter2.WriteAlphaModFix(writer, "a", "alphaModFix", DrawingMlNamespace, container.Picture);
      }
      if (container.Chart != null)
      {
        DrawingXmlWriter2.WriteRadiusEffect(writer, "a", "alphaOutset", DrawingMlNamespace, container.Chart);
      }
      if (container.Table != null)
      {
        DrawingXmlWriter2.WriteAlphaReplace(writer, "a", "alphaRepl", DrawingMlNamespace, container.Table);
      }
      if (container.Comment != null)
      {
        DrawingXmlWriter2.WriteBiLevel(writer, "a", "biLevel", DrawingMlNamespace, container.Comment);
      }
      if (container.SmartArt != null)
      {
        // SmartArt becomes a blend element that carries its own blend attribute and an optional
        // nested container.
        DrawingXmlWriter2.WriteBlendEffect(writer, "a", "blend", DrawingMlNamespace, container.SmartArt, entry);
      }
      if (container.Hyperlink != null)
      {
        DrawingXmlWriter2.WriteBlur(writer, "a", "blur", DrawingMlNamespace, container.Hyperlink);
      }
      if (container.MarkerStyle != null)
      {
        DrawingXmlWriter2.WriteColorChange(writer, "a", "clrChange", DrawingMlNamespace, container.MarkerStyle);
      }
      if (container.BorderStyle != null)
      {
        DrawingXmlWriter2.WriteColorReplace(writer, "a", "clrRepl", DrawingMlNamespace, container.BorderStyle);
      }
      if (container.FontStyle != null)
      {
        DrawingXmlWriter2.WriteDuotone(writer, "a", "duotone", DrawingMlNamespace, container.FontStyle);
      }
      if (container.ShapeStyle != null)
      {
        DrawingXmlWriter2.WriteShapeFill(writer, "a", "fill", DrawingMlNamespace, container.ShapeStyle, entry);
      }
      if (container.ShapeEffects != null)
      {
        DrawingXmlWriter2.WriteFillOverlay(writer, "a", "fillOverlay", DrawingMlNamespace, container.ShapeEffects, entry);
      }
      if (container.TextStyle != null)
      {
        DrawingXmlWriter2.WriteGlow(writer, "a", "glow", DrawingMlNamespace, container.TextStyle);
      }
      if (container.ParagraphStyle != null)
      {
        DrawingXmlWriter2.WriteGrayscale(writer, "a", "grayscl", DrawingMlNamespace, container.ParagraphStyle);
      }
      if (container.ListStyle != null)
      {
        DrawingXmlWriter2.WriteHsl(writer, "a", "hsl", DrawingMlNamespace, container.ListStyle);
      }
      // The element name comes from the string passed here, not from the helper's name: this call
      // writes innerShdw through WriteOuterShadow.
      if (container.LayoutStyle != null)
      {
        DrawingXmlWriter2.WriteOuterShadow(writer, "a", "innerShdw", DrawingMlNamespace, container.LayoutStyle);
      }
      if (container.AnchorStyle != null)
      {
        DrawingXmlWriter2.WriteLuminance(writer, "a", "lum", DrawingMlNamespace, container.AnchorStyle);
      }
      // This call writes outerShdw through WriteReflection. The next call writes prstShdw, and the
      // one after it writes reflection through WriteFade.
      if (container.WidthStyle != null)
      {
        DrawingXmlWriter2.WriteReflection(writer, "a", "outerShdw", DrawingMlNamespace, container.WidthStyle);
      }
      if (container.HeightStyle != null)
      {
        DrawingXmlWriter2.WritePresetShadow(writer, "a", "prstShdw", DrawingMlNamespace, container.HeightStyle);
      }
      if (container.PositionStyle != null)
      {
        DrawingXmlWriter2.WriteFade(writer, "a", "reflection", DrawingMlNamespace, container.PositionStyle);
      }
      if (container.ExtensionStyle != null)
      {
        DrawingXmlWriter2.WriteTranslate(writer, "a", "relOff", DrawingMlNamespace, container.ExtensionStyle);
      }
      if (container.ExtensionData != null)
      {
        DrawingXmlWriter2.WriteRoundedCorners(writer, "a", "softEdge", DrawingMlNamespace, container.ExtensionData);
      }
      if (container.ExtensionList != null)
      {
        DrawingXmlWriter2.WriteHue(writer, "a", "tint", DrawingMlNamespace, container.ExtensionList);
      }
      if (container.Extension != null)
      {
        // xfrm is the last child, so a container's transform always follows all of its other
        // effects.
        DrawingXmlWriter2.WriteMatrixTransform(writer, "a", "xfrm", DrawingMlNamespace, container.Extension);
      }
      writer.WriteEndElement();
    }
    /// <summary>
    /// Writes a wrapper whose only possible child is a cont container from WriteEffectContainer;
    /// with no ShapeObject it is an empty element. This wrapper is one of the paths by which
    /// WriteEffectContainer recurses.
    /// </summary>
    public static void WriteContainerEffect(XmlWriter writer, string prefix, string localName, string namespaceUri, ShapeGroup effect, FormatEntry entry)
    {
      DrawingXmlWriter2.WriteStartElementWithNamespace(writer, prefix, localName, namespaceUri);
      if (effect.ShapeObject != null)
      {
        DrawingXmlWriter2.WriteEffectContainer(writer, "a", "cont", DrawingMlNamespace, effect.ShapeObject, entry);
      }
      writer.WriteEndElement();
    }
    /// <summary>
    /// Always writes blend as the Transform enum member name, then at most one nested cont
    /// container. Like WriteContainerEffect, it re-enters WriteEffectContainer.
    /// </summary>
    public static void WriteBlendEffect(XmlWriter writer, string prefix, string localName, string namespaceUri, ShapeReference2 blend, FormatEntry entry)
    {
      DrawingXmlWriter2.WriteStartElementWithNamespace(writer, prefix, localName, namespaceUri);
      writer.WriteAttributeString("blend", blend.Transform.ToString());
      if (blend.ShapeObject != null)
      {
        DrawingXmlWriter2.WriteEffectContainer(writer, "a", "cont", DrawingMlNamespace, blend.ShapeObject, entry);
      }
      writer.WriteEndElement();
    }
    /// <summary>
    /// Writes a flat list of effects: up to eight children in the fixed order blur, fillOverlay,
    /// glow, innerShdw, outerShdw, prstShdw, reflection, softEdge, each from one ChartStyle member.
    /// Only fillOverlay needs entry, because it can hold a blip fill.
    /// </summary>
    public static void WriteEffectList(XmlWriter writer, string prefix, string localName, string namespaceUri, ChartStyle effects, FormatEntry entry)
    {
      DrawingXmlWriter2.WriteStartElementWithNamespace(writer, prefix, localName, namespaceUri);
      if (effects.Title != null)
      {
        DrawingXmlWriter2.WriteBlur(writer, "a", "blur", DrawingMlNamespace, effects.Title);
      }
      if (effects.PlotArea != null)
      {
        DrawingXmlWriter2.WriteFillOverlay(writer, "a", "fillOverlay", DrawingMlNamespace, effects.PlotArea, entry);
      }
      if (effects.Legend != null)
      {
        DrawingXmlWriter2.WriteGlow(writer, "a", "glow", DrawingMlNamespace, effects.Legend);
      }
      if (effects.Axis != null)
      {
        DrawingXmlWriter2.WriteOuterShadow(writer, "a", "innerShdw", DrawingMlNamespace, effects.Axis);
      }
      if (effects.Series != null)
      {
        DrawingXmlWriter2.WriteReflection(writer, "a", "outerShdw", DrawingMlNamespace, effects.Series);
      }
      if (effects.DataLabels != null)
      {
        DrawingXmlWriter2.WritePresetShadow(writer, "a", "prstShdw", DrawingMlNamespace, effects.DataLabels);
      }
      if (effects.Gridlines != null)
      {
        DrawingXmlWriter2.WriteFade(writer, "a", "reflection", DrawingMlNamespace, effects.Gridlines);
      }
      if (effects.Markers != null)
      {
        DrawingXmlWriter2.WriteRoundedCorners(writer, "a", "softEdge", DrawingMlNamespace, effects.Markers);
      }
      writer.WriteEndElement();
    }
    /// <summary>
    /// Writes an effect style that holds an effectLst, an effectDag, both, or neither. The DAG form
    /// reuses WriteEffectContainer under the element name effectDag.
    /// </summary>
    public static void WriteEffectStyle(XmlWriter writer, string prefix, string localName, string namespaceUri, ChartContainer style, FormatEntry entry)
    {
      DrawingXmlWriter2.WriteStartElementWithNamespace(writer, prefix, localName, namespaceUri);
      if (style.ChartStyle != null)
      {
        DrawingXmlWriter2.WriteEffectList(writer, "a", "effectLst", DrawingMlNamespace, style.ChartStyle, entry);
      }
      if (style.ShapeObject != null)
      {
        DrawingXmlWriter2.WriteEffectContainer(writer, "a", "effectDag", DrawingMlNamespace, style.ShapeObject, entry);
      }
      writer.WriteEndElement();
    }
    /// <summary>
    /// Writes one guide. name and fmla are copied as given from Name and Value, each left out when
    /// null; no formula is checked or evaluated here.
    /// </summary>
    public static void WriteGuide(XmlWriter writer, string prefix, string localName, string namespaceUri, NameValuePair guide)
    {
      DrawingXmlWriter2.WriteStartElementWithNamespace(writer, prefix, localName, namespaceUri);
      if (guide.Name != null)
      {
        writer.WriteAttributeString("name", guide.Name);
      }
      if (guide.Value != null)
      {
        writer.WriteAttributeString("fmla", guide.Value);
      }
      writer.WriteEndElement();
    }
    /// <summary>
    /// Writes the guides in list order as gd children and skips null entries. A null Items writes
    /// an empty list element. WritePresetGeometry, WritePresetShape and WriteCustomGeometry use
    /// this method for avLst and gdLst.
    /// </summary>
    public static void WriteGuideList(XmlWriter writer, string prefix, string localName, string namespaceUri, NameValueList guides)
    {
      DrawingXmlWriter2.WriteStartElementWithNamespace(writer, prefix, localName, namespaceUri);
      if (guides.Items != null)
      {
        for (int index = 0; index < guides.Items.Count; index++)
        {
          if (guides.Items[index] != null)
          {
            DrawingXmlWriter2.WriteGuide(writer, "a", "gd", DrawingMlNamespace, guides.Items[index]);
          }
        }
      }
      writer.WriteEndElement();
    }
    /// <summary>
    /// Writes a point whose x comes from Address and whose y comes from DisplayText, both as
    /// strings, so guide names and numbers pass through unchanged. This is the shared leaf for
    /// adjust handles, connection sites and every point-based path segment.
    /// </summary>
    public static void WritePoint(XmlWriter writer, string prefix, string localName, string namespaceUri, LinkTarget point)
    {
      DrawingXmlWriter2.WriteStartElementWithNamespace(writer, prefix, localName, namespaceUri);
      if (point.Address != null)
      {
        writer.WriteAttributeString("x", point.Address);
      }
      if (point.DisplayText != null)
      {
        writer.WriteAttributeString("y", point.DisplayText);
      }
      writer.WriteEndElement();
    }
    /// <summary>
    /// Writes the text rectangle. l, t, r and b come from Family, Size, Color and Style in that
    /// order, each skipped when null.
    /// </summary>
    public static void WriteRect(XmlWriter writer, string prefix, string localName, string namespaceUri, FontSettings rect)
    {
      DrawingXmlWriter2.WriteStartElementWithNamespace(writer, prefix, localName, namespaceUri);
      if (rect.Family != null)
      {
        writer.WriteAttributeString("l", rect.Family);
      }
      if (rect.Size != null)
      {
        writer.WriteAttributeString("t", rect.Size);
      }
      if (rect.Color != null)
      {
        writer.WriteAttributeString("r", rect.Color);
      }
      if (rect.Style != null)
      {
        writer.WriteAttributeString("b", rect.Style);
      }
      writer.WriteEndElement();
    }
    /// <summary>
    /// Writes an XY adjust handle. Six string attributes are mapped: FontFamily to gdRefX, FontSize
    /// to minX, FontColor to maxX, FontStyle to gdRefY, Alignment to minY and Spacing to maxY. The
    /// optional pos point from Link follows them.
    /// </summary>
    public static void WriteXyAdjustHandle(XmlWriter writer, string prefix, string localName, string namespaceUri, TextStyle handle)
    {
      DrawingXmlWriter2.WriteStartElementWithNamespace(writer, prefix, localName, namespaceUri);
      if (handle.FontFamily != null)
      {
        writer.WriteAttributeString("gdRefX", handle.FontFamily);
      }
      if (handle.FontSize != null)
      {
        writer.WriteAttributeString("minX", handle.FontSize);
      }
      if (handle.FontColor != null)
      {
        writer.WriteAttributeString("maxX", handle.FontColor);
      }
      if (handle.FontStyle != null)
      {
        writer.WriteAttributeString("gdRefY", handle.FontStyle);
      }
      if (handle.Alignment != null)
      {
        writer.WriteAttributeString("minY", handle.Alignment);
      }
      if (handle.Spacing != null)
      {
        writer.WriteAttributeString("maxY", handle.Spacing);
      }
      if (handle.Link != null)
      {
        DrawingXmlWriter2.WritePoint(writer, "a", "pos", DrawingMlNamespace, handle.Link);
      }
      writer.WriteEndElement();
    }
    /// <summary>
    /// Has the same layout as WriteXyAdjustHandle, but the six members of ParagraphStyle map in the
    /// same order to gdRefR, minR, maxR, gdRefAng, minAng and maxAng.
    /// </summary>
    public static void WritePolarAdjustHandle(XmlWriter writer, string prefix, string localName, string namespaceUri, ParagraphStyle handle)
    {
      DrawingXmlWriter2.WriteStartElementWithNamespace(writer, prefix, localName, namespaceUri);
      if (handle.FontFamily != null)
      {
        writer.WriteAttributeString("gdRefR", handle.FontFamily);
      }
      if (handle.FontSize != null)
      {
        writer.WriteAttributeString("minR", handle.FontSize);
      }
      if (handle.FontColor != null)
      {
        writer.WriteAttributeString("maxR", handle.FontColor);
      }
      if (handle.FontStyle != null)
      {
        writer.WriteAttributeString("gdRefAng", handle.FontStyle);
      }
      if (handle.Alignment != null)
      {
        writer.WriteAttributeString("minAng", handle.Alignment);
      }
      if (handle.Spacing != null)
      {
        writer.WriteAttributeString("maxAng", handle.Spacing);
      }
      if (handle.Link != null)
      {
        DrawingXmlWriter2.WritePoint(writer, "a", "pos", DrawingMlNamespace, handle.Link);
      }
      writer.WriteEndElement();
    }
    /// <summary>
    /// Writes a connection site: ang comes from Name when set, followed by its pos point when Link
    /// is set.
    /// </summary>
    public static void WriteConnectionSite(XmlWriter writer, string prefix, string localName, string namespaceUri, LinkedStyle site)
    {
      DrawingXmlWriter2.WriteStartElementWithNamespace(writer, prefix, localName, namespaceUri);
      if (site.Name != null)
      {
        writer.WriteAttributeString("ang", site.Name);
      }
      if (site.Link != null)
      {
        DrawingXmlWriter2.WritePoint(writer, "a", "pos", DrawingMlNamespace, site.Link);
      }
      writer.WriteEndElement();
    }
    /// <summary>
    /// Writes all XY handles first and then all polar handles, so the order between the two kinds
    /// is not kept. The foreach loops do not skip nulls, and the handle writers read members
    /// directly, so both lists must hold only non-null handles.
    /// </summary>
    public static void WriteAdjustHandleList(XmlWriter writer, string prefix, string localName, string namespaceUri, StyleList handles)
    {
      DrawingXmlWriter2.WriteStartElementWithNamespace(writer, prefix, localName, namespaceUri);
      if (handles.TextStyles != null)
      {
        foreach (TextStyle xyHandle in handles.TextStyles)
        {
          DrawingXmlWriter2.WriteXyAdjustHandle(writer, "a", "ahXY", DrawingMlNamespace, xyHandle);
        }
      }
      if (handles.ParagraphStyles != null)
      {
        foreach (ParagraphStyle polarHandle in handles.ParagraphStyles)
        {
          DrawingXmlWriter2.WritePolarAdjustHandle(writer, "a", "ahPolar", DrawingMlNamespace, polarHandle);
        }
      }
      writer.WriteEndElement();
    }
    /// <summary>
    /// Writes cxn children in list order and skips null entries. LinkedStyles is read without a
    /// null check, so it must be non-null. An empty list yields an empty element.
    /// </summary>
    public static void WriteConnectionSiteList(XmlWriter writer, string prefix, string localName, string namespaceUri, StyleSet sites)
    {
      DrawingXmlWriter2.WriteStartElementWithNamespace(writer, prefix, localName, namespaceUri);
      for (int index = 0; index < sites.LinkedStyles.Count; index++)
      {
        if (sites.LinkedStyles[index] != null)
        {
          DrawingXmlWriter2.WriteConnectionSite(writer, "a", "cxn", DrawingMlNamespace, sites.LinkedStyles[index]);
        }
      }
      writer.WriteEndElement();
    }
    /// <summary>
    /// Both attributes are always written: id from Width and idx from Height, formatted with
    /// InvariantFormats.e. For example, a Width of 3 and a Height of 1 give id="3" idx="1".
    /// </summary>
    public static void WriteStyleReference(XmlWriter writer, string prefix, string localName, string namespaceUri, SizePair reference)
    {
      DrawingXmlWriter2.WriteStartElementWithNamespace(writer, prefix, localName, namespaceUri);
      writer.WriteAttributeString("id", reference.Width.ToString(InvariantFormats.e));
      writer.WriteAttributeString("idx", reference.Height.ToString(InvariantFormats.e));
      writer.WriteEndElement();
    }
    /// <summary>
    /// Writes a segment element with at most one pt child, taken from Link.
    /// </summary>
    public static void WritePointPath(XmlWriter writer, string prefix, string localName, string namespaceUri, MarkerStyle2 path)
    {
      DrawingXmlWriter2.WriteStartElementWithNamespace(writer, prefix, localName, namespaceUri);
      if (path.Link != null)
      {
        DrawingXmlWriter2.WritePoint(writer, "a", "pt", DrawingMlNamespace, path.Link);
      }
      writer.WriteEndElement();
    }
    /// <summary>
    /// Has the same single-point layout as WritePointPath, read from a LabelStyle.
    /// </summary>
    public static void WriteLineTo(XmlWriter writer, string prefix, string localName, string namespaceUri, LabelStyle lineTo)
    {
      DrawingXmlWriter2.WriteStartElementWithNamespace(writer, prefix, localName, namespaceUri);
      if (lineTo.Link != null)
      {
        DrawingXmlWriter2.WritePoint(writer, "a", "pt", DrawingMlNamespace, lineTo.Link);
      }
      writer.WriteEndElement();
    }
    /// <summary>
    /// Writes an arc segment. wR, hR, stAng and swAng come from FontName, FontSize, FontColor and
    /// FontStyle as strings, each left out when null. WritePath calls this for every CellTextStyle
    /// segment.
    /// </summary>
    public static void WriteArcTo(XmlWriter writer, string prefix, string localName, string namespaceUri, CellTextStyle arc)
    {
      DrawingXmlWriter2.WriteStartElementWithNamespace(writer, prefix, localName, namespaceUri);
      if (arc.FontName != null)
      {
        writer.WriteAttributeString("wR", arc.FontName);
      }
      if (arc.FontSize != null)
      {
        writer.WriteAttributeString("hR", arc.FontSize);
      }
      if (arc.FontColor != null)
      {
        writer.WriteAttributeString("stAng", arc.FontColor);
      }
      if (arc.FontStyle != null)
      {
        writer.WriteAttributeString("swAng", arc.FontStyle);
      }
      writer.WriteEndElement();
    }
    /// <summary>
    /// Writes a pt for each non-null entry of Colors, in order. Colors must be non-null, because
    /// Count is read directly.
    /// </summary>
    public static void WritePolygonPoints(XmlWriter writer, string prefix, string localName, string namespaceUri, ColorList points)
    {
      DrawingXmlWriter2.WriteStartElementWithNamespace(writer, prefix, localName, namespaceUri);
      for (int index = 0; index < points.Colors.Count; index++)
      {
        if (points.Colors[index] != null)
        {
          DrawingXmlWriter2.WritePoint(writer, "a", "pt", DrawingMlNamespace, points.Colors[index]);
        }
      }
      writer.WriteEndElement();
    }
    /// <summary>
    /// Runs the same loop as WritePolygonPoints over a PaletteList; the two methods differ only in
    /// the container type.
    /// </summary>
    public static void WritePointSequence(XmlWriter writer, string prefix, string localName, string namespaceUri, PaletteList points)
    {
      DrawingXmlWriter2.WriteStartElementWithNamespace(writer, prefix, localName, namespaceUri);
      for (int index = 0; index < points.Colors.Count; index++)
      {
        if (points.Colors[index] != null)
        {
          DrawingXmlWriter2.WritePoint(writer, "a", "pt", DrawingMlNamespace, points.Colors[index]);
        }
      }
      writer.WriteEndElement();
    }
    /// <summary>
    /// Writes an empty close element at the place in the segment sequence where WritePath meets it.
    /// </summary>
    public static void WriteClose(XmlWriter writer, string prefix, string localName, string namespaceUri, OptionalExtension close)
    {
      DrawingXmlWriter2.WriteStartElementWithNamespace(writer, prefix, localName, namespaceUri);
      writer.WriteEndElement();
    }
    /// <summary>
    /// Writes one path and its segments. w and h are written only when nonzero, and fill is written
    /// only when Kind is not Normal2. stroke and extrusionOk are written only when their flag is
    /// false, so the value written is always "0"; a true flag leaves the attribute out. Segments
    /// follow in list order and are dispatched by runtime type.
    /// </summary>
    public static void WritePath(XmlWriter writer, string prefix, string localName, string namespaceUri, Drawing.OOModels.SeriesEntry path)
    {
      DrawingXmlWriter2.WriteStartElementWithNamespace(writer, prefix, localName, namespaceUri);
      if (path.Offset != 0)
      {
        writer.WriteAttributeString("w", path.Offset.ToString(InvariantFormats.e));
      }
      if (path.Length != 0)
      {
        writer.WriteAttributeString("h", path.Length.ToString(InvariantFormats.e));
      }
      if (path.Kind != ColorModification.Normal2)
      {
        writer.WriteAttributeString("fill", path.Kind.ToString());
      }
      if (!path.IsVisible)
      {
        writer.WriteAttributeString("stroke", path.IsVisible ? "1" : "0");
      }
      if (!path.IsLocked)
      {
        writer.WriteAttributeString("extrusionOk", path.IsLocked ? "1" : "0");
      }
      // Items is read without a null check, so every path must carry a list; an empty list yields
      // a path with no segments.
      for (int index = 0; index < path.Items.Count; index++)
      {
        CloneableBase segment = path.Items[index];
        // The type checks run in this order. A close segment writes its element, and continue
        // skips the rest of the loop body.
        if (segment is OptionalExtension)
        {
          DrawingXmlWriter2.WriteClose(writer, "a", "close", DrawingMlNamespace, segment as OptionalExtension);
          continue;
        }
        else if (segment is DataSeries2)
        {
          // The four point-based kinds share WritePathSegment and differ only in the element name.
          // A Range outside these four cases matches no case, so that segment writes nothing.
          switch (((DataSeries2)segment).Range)
          {
            case PathSegmentType.PathLine:
              DrawingXmlWriter2.WritePathSegment(writer, "a", "lnTo", DrawingMlNamespace, segment as DataSeries2);
              break;
            case PathSegmentType.PathMove:
              DrawingXmlWriter2.WritePathSegment(writer, "a", "moveTo", DrawingMlNamespace, segment as DataSeries2);
              break;
            case PathSegmentType.PathQuadBez:
              DrawingXmlWriter2.WritePathSegment(writer, "a", "quadBezTo", DrawingMlNamespace, segment as DataSeries2);
              break;
            case PathSegmentType.PathCubicBez:
              DrawingXmlWriter2.WritePathSegment(writer, "a", "cubicBezTo", DrawingMlNamespace, segment as DataSeries2);
              break;
          }
        }
        else if (segment is CellTextStyle)
        {
          // Arcs carry attributes rather than points, so they use WriteArcTo. A segment of any
          // other type fails all three checks and is not written.
          DrawingXmlWriter2.WriteArcTo(writer, "a", "arcTo", DrawingMlNamespace, segment as CellTextStyle);
        }
      }
      writer.WriteEndElement();
    }
    /// <summary>
    /// Writes one point-based segment under the name chosen by WritePath, with a pt child for each
    /// non-null entry of Values, in order; Values must be non-null. For example, a cubic Bezier
    /// segment with three points yields three pt children.
    /// </summary>
    private static void WritePathSegment(XmlWriter writer, string prefix, string localName, string namespaceUri, DataSeries2 segment)
    {
      DrawingXmlWriter2.WriteStartElementWithNamespace(writer, prefix, localName, namespaceUri);
      for (int index = 0; index < segment.Values.Count; index++)
      {
        if (segment.Values[index] != null)
        {
          DrawingXmlWriter2.WritePoint(writer, "a", "pt", DrawingMlNamespace, segment.Values[index]);
        }
      }
      writer.WriteEndElement();
    }
    /// <summary>
    /// Writes a path child for each non-null entry, in order. paths must be non-null.
    /// WriteCustomGeometry always calls this method, so a geometry with no paths still gets an
    /// empty pathLst.
    /// </summary>
    public static void WritePathList(XmlWriter writer, string prefix, string localName, string namespaceUri, List<Drawing.OOModels.SeriesEntry> paths)
    {
      DrawingXmlWriter2.WriteStartElementWithNamespace(writer, prefix, localName, namespaceUri);
      for (int index = 0; index < paths.Count; index++)
      {
        if (paths[index] != null)
        {
          DrawingXmlWriter2.WritePath(writer, "a", "path", DrawingMlNamespace, paths[index]);
        }
      }
      writer.WriteEndElement();
    }
    /// <summary>
    /// Writes a preset geometry. prst is always written as the name of the Range enum member, and
    /// the adjust values follow as avLst when Items is set.
    /// </summary>
    public static void WritePresetGeometry(XmlWriter writer, string prefix, string localName, string namespaceUri, PlotOptions geometry)
    {
      DrawingXmlWriter2.WriteStartElementWithNamespace(writer, prefix, localName, namespaceUri);
      writer.WriteAttributeString("prst", geometry.Range.ToString());
      if (geometry.Items != null)
      {
        DrawingXmlWriter2.WriteGuideList(writer, "a", "avLst", DrawingMlNamespace, geometry.Items);
      }
      writer.WriteEndElement();
    }
    /// <summary>
    /// Produces the same output layout as WritePresetGeometry, read from a FormatOptions instead of
    /// a PlotOptions.
    /// </summary>
    public static void WritePresetShape(XmlWriter writer, string prefix, string localName, string namespaceUri, FormatOptions shape)
    {
      DrawingXmlWriter2.WriteStartElementWithNamespace(writer, prefix, localName, namespaceUri);
      writer.WriteAttributeString("prst", shape.Range.ToString());
      if (shape.Items != null)
      {
        DrawingXmlWriter2.WriteGuideList(writer, "a", "avLst", DrawingMlNamespace, shape.Items);
      }
      writer.WriteEndElement();
    }
    /// <summary>
    /// Writes a custom geometry in the order avLst, gdLst, ahLst, cxnLst, rect, pathLst. The first
    /// five are optional. pathLst is always written, and Entries must be non-null because
    /// WritePathList reads its Count.
    /// </summary>
    public static void WriteCustomGeometry(XmlWriter writer, string prefix, string localName, string namespaceUri, ChartModel geometry)
    {
      DrawingXmlWriter2.WriteStartElementWithNamespace(writer, prefix, localName, namespaceUri);
      if (geometry.Items != null)
      {
        DrawingXmlWriter2.WriteGuideList(writer, "a", "avLst", DrawingMlNamespace, geometry.Items);
      }
      if (geometry.SecondaryItems != null)
      {
        DrawingXmlWriter2.WriteGuideList(writer, "a", "gdLst", DrawingMlNamespace, geometry.SecondaryItems);
      }
      if (geometry.PlotDetails != null)
      {
        DrawingXmlWriter2.WriteAdjustHandleList(writer, "a", "ahLst", DrawingMlNamespace, geometry.PlotDetails);
      }
      if (geometry.LegendDetails != null)
      {
        DrawingXmlWriter2.WriteConnectionSiteList(writer, "a", "cxnLst", DrawingMlNamespace, geometry.LegendDetails);
      }
      if (geometry.TitleText != null)
      {
        DrawingXmlWriter2.WriteRect(writer, "a", "rect", DrawingMlNamespace, geometry.TitleText);
      }
      DrawingXmlWriter2.WritePathList(writer, "a", "pathLst", DrawingMlNamespace, geometry.Entries);
      writer.WriteEndElement();
    }
    /// <summary>
    /// Writes a line end and leaves out each attribute at its default: type at none, and w and len
    /// at Medium2. For example, an end with Value none and both sizes at Medium2 becomes an empty
    /// element; any other value is written as its enum member name.
    /// </summary>
    public static void WriteLineEnd(XmlWriter writer, string prefix, string localName, string namespaceUri, ValueTracker lineEnd)
    {
      DrawingXmlWriter2.WriteStartElementWithNamespace(writer, prefix, localName, namespaceUri);
      if (lineEnd.Value != LineEndType.none)
      {
        writer.WriteAttributeString("type", lineEnd.Value.ToString());
      }
      if (lineEnd.Mode != LineEndSize.Medium2)
      {
        writer.WriteAttributeString("w", lineEnd.Mode.ToString());
      }
      if (lineEnd.Kind != LineEndLength.Medium2)
      {
        writer.WriteAttributeString("len", lineEnd.Kind.ToString());
      }
      writer.WriteEndElement();
    }
    /// <summary>
    /// Writes an empty join element; the join kind shows only in the element name chosen by the
    /// caller.
    /// </summary>
    public static void WriteBevelJoin(XmlWriter writer, string prefix, string localName, string namespaceUri, MarkerOptions2 bevel)
    {
      DrawingXmlWriter2.WriteStartElementWithNamespace(writer, prefix, localName, namespaceUri);
      writer.WriteEndElement();
    }
    /// <summary>
    /// Writes an empty join element, like WriteBevelJoin.
    /// </summary>
    public static void WriteRoundJoin(XmlWriter writer, string prefix, string localName, string namespaceUri, GrapeCity.Documents.Excel.Drawing.OOModels.DataOptions round)
    {
      DrawingXmlWriter2.WriteStartElementWithNamespace(writer, prefix, localName, namespaceUri);
      writer.WriteEndElement();
    }
    /// <summary>
    /// lim is always written from Border.Value, formatted with InvariantFormats.e. Border must be
    /// set, because Value is read from it unconditionally.
    /// </summary>
    public static void WriteMiterJoin(XmlWriter writer, string prefix, string localName, string namespaceUri, BorderOptions miter)
    {
      DrawingXmlWriter2.WriteStartElementWithNamespace(writer, prefix, localName, namespaceUri);
      writer.WriteAttributeString("lim", miter.Border.Value.ToString(InvariantFormats.e));
      writer.WriteEndElement();
    }
    /// <summary>
    /// Always writes the preset dash as val, using Format.ToString().
    /// </summary>
    public static void WritePresetDash(XmlWriter writer, string prefix, string localName, string namespaceUri, FormatHolder dash)
    {
      DrawingXmlWriter2.WriteStartElementWithNamespace(writer, prefix, localName, namespaceUri);
      writer.WriteAttributeString("val", dash.Format.ToString());
      writer.WriteEndElement();
    }
    /// <summary>
    /// Writes one dash stop. d and sp are always written from First.Value and Second.Value, so both
    /// must be set.
    /// </summary>
    public static void WriteDashStop(XmlWriter writer, string prefix, string localName, string namespaceUri, RangePair stop)
    {
      DrawingXmlWriter2.WriteStartElementWithNamespace(writer, prefix, localName, namespaceUri);
      writer.WriteAttributeString("d", stop.First.Value.ToString(InvariantFormats.e));
      writer.WriteAttributeString("sp", stop.Second.Value.ToString(InvariantFormats.e));
      writer.WriteEndElement();
    }
    /// <summary>
    /// Writes ds stops in list order and skips null entries; Ranges must be non-null.
    /// </summary>
    public static void WriteCustomDash(XmlWriter writer, string prefix, string localName, string namespaceUri, GrapeCity.Documents.Excel.Drawing.OOModels.RangeList dashes)
    {
      DrawingXmlWriter2.WriteStartElementWithNamespace(writer, prefix, localName, namespaceUri);
      for (int index = 0; index < dashes.Ranges.Count; index++)
      {
        if (dashes.Ranges[index] != null)
        {
          DrawingXmlWriter2.WriteDashStop(writer, "a", "ds", DrawingMlNamespace, dashes.Ranges[index]);
        }
      }
      writer.WriteEndElement();
    }
    /// <summary>
    /// Writes a line outline. cap appears only when Kind has a value. Children follow in the order
    /// fills, dash, joins, head end, tail end, extLst, and entry reaches only the extension list.
    /// </summary>
    public static void WriteLine(XmlWriter writer, string prefix, string localName, string namespaceUri, ChartSeriesOptions3 line, FormatEntry entry)
    {
      DrawingXmlWriter2.WriteStartElementWithNamespace(writer, prefix, localName, namespaceUri);
      // A negative SeriesIndex leaves w out, while 0 still writes w="0". For example, 12700 writes
      // w="12700".
      if (line.SeriesIndex >= 0L)
      {
        writer.WriteAttributeString("w", line.SeriesIndex.ToString(InvariantFormats.e));
      }
      if (line.Kind.HasValue)
      {
        writer.WriteAttributeString("cap", line.Kind.Value.ToString());
      }
      // The default compound (sng) and alignment (ctr) are not written, as the JSON writer skips
      // them at 0.
      if (line.Mode != LineCompoundType.Single2)
      {
        writer.WriteAttributeString("cmpd", line.Mode.ToString());
      }
      if (line.AxisKind != PenAlignment.Center2)
      {
        writer.WriteAttributeString("algn", line.AxisKind.ToString());
      }
      // A line can take noFill, solidFill, gradFill or pattFill. If more than one of these members
      // is set, each is written.
      if (line.Title != null)
      {
        DrawingXmlWriter2.WriteNoFill(writer, "a", "noFill", DrawingMlNamespace, line.Title);
      }
      if (line.PlotArea != null)
      {
        DrawingXmlWriter2.WriteFillColors(writer, "a", "solidFill", DrawingMlNamespace, line.PlotArea);
      }
      if (line.Legend != null)
      {
        DrawingXmlWriter2.WriteGradientFill(writer, "a", "gradFill", DrawingMlNamespace, line.Legend);
      }
      if (line.Axis != null)
      {
        DrawingXmlWriter2.WritePatternFill(writer, "a", "pattFill", DrawingMlNamespace, line.Axis);
      }
      // prstDash and custDash are both written if both members are set.
      if (line.LineOptions != null)
      {
        DrawingXmlWriter2.WritePresetDash(writer, "a", "prstDash", DrawingMlNamespace, line.LineOptions);
      }
      if (line.FillOptions != null)
      {
        DrawingXmlWriter2.WriteCustomDash(writer, "a", "custDash", DrawingMlNamespace, line.FillOptions);
      }
      // round, bevel and miter come from MarkerOptions, DataOptions and BorderOptions
      // respectively, and every one that is set is written.
      if (line.MarkerOptions != null)
      {
        DrawingXmlWriter2.WriteRoundJoin(writer, "a", "round", DrawingMlNamespace, line.MarkerOptions);
      }
      if (line.DataOptions != null)
      {
        DrawingXmlWriter2.WriteBevelJoin(writer, "a", "bevel", DrawingMlNamespace, line.DataOptions);
      }
      if (line.BorderOptions != null)
      {
        DrawingXmlWriter2.WriteMiterJoin(writer, "a", "miter", DrawingMlNamespace, line.BorderOptions);
      }
      // headEnd comes from ValueTrackerA and tailEnd from ValueTrackerB, both through WriteLineEnd
      // with its default-skipping rules.
      if (line.ValueTrackerA != null)
      {
        DrawingXmlWriter2.WriteLineEnd(writer, "a", "headEnd", DrawingMlNamespace, line.ValueTrackerA);
      }
      if (line.ValueTrackerB != null)
      {
        DrawingXmlWriter2.WriteLineEnd(writer, "a", "tailEnd", DrawingMlNamespace, line.ValueTrackerB);
      }
      if (line.DataLabels != null)
      {
        DrawingXmlWriter2.WriteExtensionList(writer, "a", "extLst", DrawingMlNamespace, line.DataLabels, entry);
      }
      writer.WriteEndElement();
    }
    /// <summary>
    /// Writes a shape property block: bwMode when ColorMode is nonzero, then transform, geometry,
    /// fills, line, effects, 3-D settings and extensions in a fixed order. omitFillAndLine
    /// suppresses only noFill, solidFill and ln, so gradFill, blipFill, pattFill and grpFill are
    /// still written. For example, with the flag true and both LineFormat and ShadowFormat set,
    /// only gradFill appears among the fills.
    /// </summary>
    public static void WriteShapeProperties(XmlWriter writer, string prefix, string localName, string namespaceUri, ChartOptions3 properties, FormatEntry entry, bool omitFillAndLine = false)
    {
      DrawingXmlWriter2.WriteStartElementWithNamespace(writer, prefix, localName, namespaceUri);
      // A ColorMode of 0 leaves bwMode out; any other value is written as ColorMode.ToString()
      // renders it.
      if (properties.ColorMode != 0)
      {
        writer.WriteAttributeString("bwMode", properties.ColorMode.ToString());
      }
      if (properties.Title != null)
      {
        DrawingXmlWriter2.WriteTransform2D(writer, "a", "xfrm", DrawingMlNamespace, properties.Title);
      }
      // custGeom and prstGeom are both written if both members are set.
      if (properties.ChartModel != null)
      {
        DrawingXmlWriter2.WriteCustomGeometry(writer, "a", "custGeom", DrawingMlNamespace, properties.ChartModel);
      }
      if (properties.PlotOptions != null)
      {
        DrawingXmlWriter2.WritePresetGeometry(writer, "a", "prstGeom", DrawingMlNamespace, properties.PlotOptions);
      }
      if (properties.LegendOptions != null && omitFillAndLine == false)
      {
        DrawingXmlWriter2.WriteNoFill(writer, "a", "noFill", DrawingMlNamespace, properties.LegendOptions);
      }
      if (properties.LineFormat != null && omitFillAndLine == false)
      {
        DrawingXmlWriter2.WriteFillColors(writer, "a", "solidFill", DrawingMlNamespace, properties.LineFormat);
      }
      if (properties.ShadowFormat != null)
      {
        DrawingXmlWriter2.WriteGradientFill(writer, "a", "gradFill", DrawingMlNamespace, properties.ShadowFormat);
      }
      if (properties.Format != null)
      {
        DrawingXmlWriter2.WriteBlipFill(writer, "a", "blipFill", DrawingMlNamespace, properties.Format, entry);
      }
      if (properties.GlowFormat != null)
      {
        DrawingXmlWriter2.WritePatternFill(writer, "a", "pattFill", DrawingMlNamespace, properties.GlowFormat);
      }
      if (properties.ReflectionFormat != null)
      {
        DrawingXmlWriter2.WriteGroupFill(writer, "a", "grpFill", DrawingMlNamespace, properties.ReflectionFormat);
      }
      if (properties.SoftEdgeFormat != null && omitFillAndLine == false)
      {
        DrawingXmlWriter2.WriteLine(writer, "a", "ln", DrawingMlNamespace, properties.SoftEdgeFormat, entry);
      }
      if (properties.SeriesOptions != null)
      {
        DrawingXmlWriter2.WriteEffectList(writer, "a", "effectLst", DrawingMlNamespace, properties.SeriesOptions, entry);
      }
      if (properties.StyleOptions != null)
      {
        DrawingXmlWriter2.WriteEffectContainer(writer, "a", "effectDag", DrawingMlNamespace, properties.StyleOptions, entry);
      }
      if (properties.ShapeObject != null)
      {
        // scene3d and sp3d receive entry and pass it further down.
        DrawingXmlWriter2.WriteScene3D(writer, "a", "scene3d", DrawingMlNamespace, properties.ShapeObject, entry);
      }
      if (properties.LayoutOptions != null)
      {
        DrawingXmlWriter2.WriteShape3D(writer, "a", "sp3d", DrawingMlNamespace, properties.LayoutOptions, entry);
      }
      if (properties.AnchorOptions != null)
      {
        DrawingXmlWriter2.WriteExtensionList(writer, "a", "extLst", DrawingMlNamespace, properties.AnchorOptions, entry);
      }
      writer.WriteEndElement();
    }
    /// <summary>
    /// Follows the same pattern as WriteShapeProperties for background properties: bwMode from
    /// Cache when nonzero, a group transform, the six fill choices, the two effect forms, scene3d
    /// and extLst. There is no geometry, line or sp3d, and no option to omit fills.
    /// </summary>
    public static void WriteBackgroundProperties(XmlWriter writer, string prefix, string localName, string namespaceUri, ShapeData2 properties, FormatEntry entry)
    {
      DrawingXmlWriter2.WriteStartElementWithNamespace(writer, prefix, localName, namespaceUri);
      if (properties.Cache != 0)
      {
        writer.WriteAttributeString("bwMode", properties.Cache.ToString());
      }
      if (properties.RootNode != null)
      {
        DrawingXmlWriter2.WriteGroupTransform2D(writer, "a", "xfrm", DrawingMlNamespace, properties.RootNode);
      }
      if (properties.Geometry != null)
      {
        DrawingXmlWriter2.WriteNoFill(writer, "a", "noFill", DrawingMlNamespace, properties.Geometry);
      }
      if (properties.Frame != null)
      {
        DrawingXmlWriter2.WriteFillColors(writer, "a", "solidFill", DrawingMlNamespace, properties.Frame);
      }
      if (properties.LockFlags != null)
      {
        DrawingXmlWriter2.WriteGradientFill(writer, "a", "gradFill", DrawingMlNamespace, properties.LockFlags);
      }
      if (properties.Effects != null)
      {
        DrawingXmlWriter2.WriteBlipFill(writer, "a", "blipFill", DrawingMlNamespace, properties.Effects, entry);
      }
      if (properties.Outline != null)
      {
        DrawingXmlWriter2.WritePatternFill(writer, "a", "pattFill", DrawingMlNamespace, properties.Outline);
      }
      if (properties.Shadow != null)
      {
        DrawingXmlWriter2.WriteGroupFill(writer, "a", "grpFill", DrawingMlNamespace, properties.Shadow);
      }
      if (properties.TextBody != null)
      {
        DrawingXmlWriter2.WriteEffectList(writer, "a", "effectLst", DrawingMlNamespace, properties.TextBody, entry);
      }
      if (properties.TextStyle != null)
      {
        DrawingXmlWriter2.WriteEffectContainer(writer, "a", "effectDag", DrawingMlNamespace, properties.TextStyle, entry);
      }
      if (properties.Color != null)
      {
        DrawingXmlWriter2.WriteScene3D(writer, "a", "scene3d", DrawingMlNamespace, properties.Color, entry);
      }
      if (properties.Extent != null)
      {
        DrawingXmlWriter2.WriteExtensionList(writer, "a", "extLst", DrawingMlNamespace, properties.Extent, entry);
      }
      writer.WriteEndElement();
    }
    /// <summary>
    /// Writes a colour style. idx is always written from Size, then any colour children set on
    /// Bounds in the order scrgbClr, srgbClr, hslClr, sysClr, schemeClr, prstClr. Bounds is read
    /// without a check, so it must be non-null.
    /// </summary>
    public static void WriteColorStyle(XmlWriter writer, string prefix, string localName, string namespaceUri, ShapeOffset2 style)
    {
      DrawingXmlWriter2.WriteStartElementWithNamespace(writer, prefix, localName, namespaceUri);
      writer.WriteAttributeString("idx", style.Size.ToString(InvariantFormats.e));
      if (style.Bounds.Fill != null)
      {
        DrawingXmlWriter2.WriteRgbColor(writer, "a", "scrgbClr", DrawingMlNamespace, style.Bounds.Fill);
      }
      if (style.Bounds.Line != null)
      {
        DrawingXmlWriter2.WriteSrgbColor(writer, "a", "srgbClr", DrawingMlNamespace, style.Bounds.Line);
      }
      if (style.Bounds.Shadow != null)
      {
        DrawingXmlWriter2.WriteHslColor(writer, "a", "hslClr", DrawingMlNamespace, style.Bounds.Shadow);
      }
      if (style.Bounds.Glow != null)
      {
        DrawingXmlWriter2.WriteSystemColor(writer, "a", "sysClr", DrawingMlNamespace, style.Bounds.Glow);
      }
      if (style.Bounds.SoftEdge != null)
      {
        DrawingXmlWriter2.WriteSchemeColor(writer, "a", "schemeClr", DrawingMlNamespace, style.Bounds.SoftEdge);
      }
      if (style.Bounds.ThreeD != null)
      {
        DrawingXmlWriter2.WritePresetColor(writer, "a", "prstClr", DrawingMlNamespace, style.Bounds.ThreeD);
      }
      writer.WriteEndElement();
    }
  }
}
