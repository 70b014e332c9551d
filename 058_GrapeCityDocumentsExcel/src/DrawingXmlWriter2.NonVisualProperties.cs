/*
 * Serializes drawing and chart-style models into DrawingML XML through an XmlWriter. It covers
 * color transforms and color choices, style matrix and font references, chart style sections, lock
 * flags, non-visual drawing properties and graphic frame data. Each method opens one element,
 * writes attributes from scalar fields, hands each non-null child model to a more specific writer,
 * and closes the element with one WriteEndElement at its end. The writers nest: WriteChartStyle2
 * calls WriteShapeStyle, which calls the style matrix and font reference writers, which call the
 * color writers and WriteStyleColor; the non-visual property writers call the lock writers and
 * WriteExtensionList; WriteGraphicElement calls WriteGraphicDataContent, which calls
 * WriteChartReference. Within each method the order of calls fixes the order of child elements in
 * the output, and the FormatEntry argument is passed unchanged to the extension list, hyperlink
 * and id helpers.
 */
using System;
using System.Xml;
using System.Globalization;

using GrapeCity.Documents.Excel.Drawing;
using GrapeCity.Documents.Excel.Drawing.OOModels;

namespace GrapeCity.Documents.Excel
{
	internal partial class DrawingXmlWriter2
	{
		/// <summary>
		/// Writes one wrapper element holding DrawingML color transforms, read from the
		/// ChartElements lists in a fixed sequence: tint, shade, comp, inv, gray, alpha, alphaMod,
		/// alphaOff, hue, hueMod, hueOff, then the sat, lum, red, green and blue groups, then gamma
		/// and invGamma. Null entries in any list are skipped and empty lists add nothing, so the
		/// wrapper can come out with no children. For example, Areas = [a, null, b] with every
		/// other list empty yields exactly two tint children, a then b. WriteStyleColor repeats the
		/// same list-to-element mapping.
		/// </summary>
		public static void WriteColorTransforms(XmlWriter writer, string prefix, string localName, string ns, ChartElements elements)
		{
			// The wrapper is opened before any child so that every transform nests inside it; the
			// WriteEndElement at the end of the method is its only closing partner.
			DrawingXmlWriter2.WriteStartElementWithNamespace(writer, prefix, localName, ns);
			// Tint, shade and alpha entries all go through WriteFraction, while the other
			// transforms use type-specific helpers, so changing one helper affects several element
			// names.
			for (int i = 0; i < elements.Areas.Count; i++)
			{
				if (elements.Areas[i] != null)
				{
					DrawingXmlWriter2.WriteFraction(writer, "a", "tint", DrawingXmlWriter2.DrawingMlNamespace, elements.Areas[i]);
				}
			}
			for (int j = 0; j < elements.Lines.Count; j++)
			{
				if (elements.Lines[j] != null)
				{
					DrawingXmlWriter2.WriteFraction(writer, "a", "shade", DrawingXmlWriter2.DrawingMlNamespace, elements.Lines[j]);
				}
			}
			for (int k = 0; k < elements.Markers.Count; k++)
			{
				if (elements.Markers[k] != null)
				{
					// comp, inv and gray are written through their own helpers (WriteComplement,
					// WriteInverse, WriteGrayscale) with the same prefix and namespace as the
					// fraction-based siblings.
					DrawingXmlWriter2.WriteComplement(writer, "a", "comp", DrawingXmlWriter2.DrawingMlNamespace, elements.Markers[k]);
				}
			}
			for (int l = 0; l < elements.Labels.Count; l++)
			{
				if (elements.Labels[l] != null)
				{
					DrawingXmlWriter2.WriteInverse(writer, "a", "inv", DrawingXmlWriter2.DrawingMlNamespace, elements.Labels[l]);
				}
			}
			for (int m = 0; m < elements.ErrorBars.Count; m++)
			{
				if (elements.ErrorBars[m] != null)
				{
					DrawingXmlWriter2.WriteGrayscale(writer, "a", "gray", DrawingXmlWriter2.DrawingMlNamespace, elements.ErrorBars[m]);
				}
			}
			for (int n = 0; n < elements.Trendlines.Count; n++)
			{
				if (elements.Trendlines[n] != null)
				{
					DrawingXmlWriter2.WriteFraction(writer, "a", "alpha", DrawingXmlWriter2.DrawingMlNamespace, elements.Trendlines[n]);
				}
			}
			for (int n = 0; n < elements.DropLines.Count; n++)
			{
				if (elements.DropLines[n] != null)
				{
					// alphaMod here and hueMod below both go through WriteModulation, while
					// alphaOff uses WriteOffset and hueOff uses WriteHueOffset.
					DrawingXmlWriter2.WriteModulation(writer, "a", "alphaMod", DrawingXmlWriter2.DrawingMlNamespace, elements.DropLines[n]);
				}
			}
			for (int n = 0; n < elements.Pies.Count; n++)
			{
				if (elements.Pies[n] != null)
				{
					DrawingXmlWriter2.WriteOffset(writer, "a", "alphaOff", DrawingXmlWriter2.DrawingMlNamespace, elements.Pies[n]);
				}
			}
			for (int n = 0; n < elements.Bubbles.Count; n++)
			{
				if (elements.Bubbles[n] != null)
				{
					DrawingXmlWriter2.WriteHue(writer, "a", "hue", DrawingXmlWriter2.DrawingMlNamespace, elements.Bubbles[n]);
				}
			}
			for (int n = 0; n < elements.Scatters.Count; n++)
			{
				if (elements.Scatters[n] != null)
				{
					DrawingXmlWriter2.WriteModulation(writer, "a", "hueMod", DrawingXmlWriter2.DrawingMlNamespace, elements.Scatters[n]);
				}
			}
			for (int n = 0; n < elements.Radars.Count; n++)
			{
				if (elements.Radars[n] != null)
				{
					DrawingXmlWriter2.WriteHueOffset(writer, "a", "hueOff", DrawingXmlWriter2.DrawingMlNamespace, elements.Radars[n]);
				}
			}
			for (int n = 0; n < elements.Gridlines.Count; n++)
			{
				if (elements.Gridlines[n] != null)
				{
					// From here through blueOff, every transform (the sat, lum, red, green and
					// blue groups, including their Mod and Off forms) is written by
					// WritePercentage; only the element name and the source list differ.
					DrawingXmlWriter2.WritePercentage(writer, "a", "sat", DrawingXmlWriter2.DrawingMlNamespace, elements.Gridlines[n]);
				}
			}
			for (int n = 0; n < elements.Surfaces.Count; n++)
			{
				if (elements.Surfaces[n] != null)
				{
					DrawingXmlWriter2.WritePercentage(writer, "a", "satMod", DrawingXmlWriter2.DrawingMlNamespace, elements.Surfaces[n]);
				}
			}
			for (int n = 0; n < elements.TickMarks.Count; n++)
			{
				if (elements.TickMarks[n] != null)
				{
					DrawingXmlWriter2.WritePercentage(writer, "a", "satOff", DrawingXmlWriter2.DrawingMlNamespace, elements.TickMarks[n]);
				}
			}
			for (int n = 0; n < elements.Ranges.Count; n++)
			{
				if (elements.Ranges[n] != null)
				{
					DrawingXmlWriter2.WritePercentage(writer, "a", "lum", DrawingXmlWriter2.DrawingMlNamespace, elements.Ranges[n]);
				}
			}
			for (int n = 0; n < elements.Frames.Count; n++)
			{
				if (elements.Frames[n] != null)
				{
					DrawingXmlWriter2.WritePercentage(writer, "a", "lumMod", DrawingXmlWriter2.DrawingMlNamespace, elements.Frames[n]);
				}
			}
			for (int n = 0; n < elements.Borders.Count; n++)
			{
				if (elements.Borders[n] != null)
				{
					DrawingXmlWriter2.WritePercentage(writer, "a", "lumOff", DrawingXmlWriter2.DrawingMlNamespace, elements.Borders[n]);
				}
			}
			for (int n = 0; n < elements.Fills.Count; n++)
			{
				if (elements.Fills[n] != null)
				{
					DrawingXmlWriter2.WritePercentage(writer, "a", "red", DrawingXmlWriter2.DrawingMlNamespace, elements.Fills[n]);
				}
			}
			for (int n = 0; n < elements.Shadows.Count; n++)
			{
				if (elements.Shadows[n] != null)
				{
					DrawingXmlWriter2.WritePercentage(writer, "a", "redMod", DrawingXmlWriter2.DrawingMlNamespace, elements.Shadows[n]);
				}
			}
			for (int n = 0; n < elements.Glows.Count; n++)
			{
				if (elements.Glows[n] != null)
				{
					DrawingXmlWriter2.WritePercentage(writer, "a", "redOff", DrawingXmlWriter2.DrawingMlNamespace, elements.Glows[n]);
				}
			}
			for (int n = 0; n < elements.Reflections.Count; n++)
			{
				if (elements.Reflections[n] != null)
				{
					DrawingXmlWriter2.WritePercentage(writer, "a", "green", DrawingXmlWriter2.DrawingMlNamespace, elements.Reflections[n]);
				}
			}
			for (int n = 0; n < elements.Bevels.Count; n++)
			{
				if (elements.Bevels[n] != null)
				{
					DrawingXmlWriter2.WritePercentage(writer, "a", "greenMod", DrawingXmlWriter2.DrawingMlNamespace, elements.Bevels[n]);
				}
			}
			for (int n = 0; n < elements.Textures.Count; n++)
			{
				if (elements.Textures[n] != null)
				{
					DrawingXmlWriter2.WritePercentage(writer, "a", "greenOff", DrawingXmlWriter2.DrawingMlNamespace, elements.Textures[n]);
				}
			}
			for (int n = 0; n < elements.Patterns.Count; n++)
			{
				if (elements.Patterns[n] != null)
				{
					DrawingXmlWriter2.WritePercentage(writer, "a", "blue", DrawingXmlWriter2.DrawingMlNamespace, elements.Patterns[n]);
				}
			}
			for (int n = 0; n < elements.Gradients.Count; n++)
			{
				if (elements.Gradients[n] != null)
				{
					DrawingXmlWriter2.WritePercentage(writer, "a", "blueMod", DrawingXmlWriter2.DrawingMlNamespace, elements.Gradients[n]);
				}
			}
			for (int n = 0; n < elements.Strokes.Count; n++)
			{
				if (elements.Strokes[n] != null)
				{
					DrawingXmlWriter2.WritePercentage(writer, "a", "blueOff", DrawingXmlWriter2.DrawingMlNamespace, elements.Strokes[n]);
				}
			}
			for (int n = 0; n < elements.Annotations.Count; n++)
			{
				if (elements.Annotations[n] != null)
				{
					// gamma and invGamma come last, after all channel groups, and use their own
					// helpers.
					DrawingXmlWriter2.WriteGamma(writer, "a", "gamma", DrawingXmlWriter2.DrawingMlNamespace, elements.Annotations[n]);
				}
			}
			for (int n = 0; n < elements.Legends.Count; n++)
			{
				if (elements.Legends[n] != null)
				{
					DrawingXmlWriter2.WriteInverseGamma(writer, "a", "invGamma", DrawingXmlWriter2.DrawingMlNamespace, elements.Legends[n]);
				}
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// Writes a color definition element: an optional meth attribute from Title and an id
		/// attribute from Version. Then come color children in this order: scrgbClr from Rows,
		/// srgbClr from Columns, hslClr from Merges, sysClr from Validations, schemeClr from
		/// Hyperlinks and prstClr from Comments, followed by variation elements from Elements and
		/// an optional extLst from Theme. Every list skips null entries, so a list of [null] writes
		/// nothing.
		/// </summary>
		public static void WriteColorDefinition(XmlWriter writer, string prefix, string localName, string ns, ChartDataSet dataSet)
		{
			DrawingXmlWriter2.WriteStartElementWithNamespace(writer, prefix, localName, ns);
			// Both attributes are written before any child element because XmlWriter rejects
			// WriteAttributeString once element content has started; meth is omitted when Title is
			// null, while id is always written.
			if (dataSet.Title != null)
			{
				writer.WriteAttributeString("meth", dataSet.Title.ToString());
			}
			writer.WriteAttributeString("id", dataSet.Version.ToString());
			for (int i = 0; i < dataSet.Rows.Count; i++)
			{
				if (dataSet.Rows[i] != null)
				{
					DrawingXmlWriter2.WriteRgbColor(writer, "a", "scrgbClr", DrawingXmlWriter2.DrawingMlNamespace, dataSet.Rows[i]);
				}
			}
			for (int j = 0; j < dataSet.Columns.Count; j++)
			{
				if (dataSet.Columns[j] != null)
				{
					DrawingXmlWriter2.WriteSrgbColor(writer, "a", "srgbClr", DrawingXmlWriter2.DrawingMlNamespace, dataSet.Columns[j]);
				}
			}
			for (int k = 0; k < dataSet.Merges.Count; k++)
			{
				if (dataSet.Merges[k] != null)
				{
					DrawingXmlWriter2.WriteHslColor(writer, "a", "hslClr", DrawingXmlWriter2.DrawingMlNamespace, dataSet.Merges[k]);
				}
			}
			for (int l = 0; l < dataSet.Validations.Count; l++)
			{
				if (dataSet.Validations[l] != null)
				{
					DrawingXmlWriter2.WriteSystemColor(writer, "a", "sysClr", DrawingXmlWriter2.DrawingMlNamespace, dataSet.Validations[l]);
				}
			}
			for (int m = 0; m < dataSet.Hyperlinks.Count; m++)
			{
				if (dataSet.Hyperlinks[m] != null)
				{
					DrawingXmlWriter2.WriteSchemeColor(writer, "a", "schemeClr", DrawingXmlWriter2.DrawingMlNamespace, dataSet.Hyperlinks[m]);
				}
			}
			for (int n = 0; n < dataSet.Comments.Count; n++)
			{
				if (dataSet.Comments[n] != null)
				{
					DrawingXmlWriter2.WritePresetColor(writer, "a", "prstClr", DrawingXmlWriter2.DrawingMlNamespace, dataSet.Comments[n]);
				}
			}
			for (int n = 0; n < dataSet.Elements.Count; n++)
			{
				if (dataSet.Elements[n] != null)
				{
					// Each variation element reuses WriteColorTransforms, but with an empty prefix
					// and namespace rather than the "a" prefix and DrawingML namespace used by its
					// siblings; its children are the same transform list.
					DrawingXmlWriter2.WriteColorTransforms(writer, "", "variation", "", dataSet.Elements[n]);
				}
			}
			if (dataSet.Theme != null)
			{
				// The extension list is written last, and null is passed as its FormatEntry.
				DrawingXmlWriter2.WriteExtensionList(writer, "a", "extLst", DrawingXmlWriter2.DrawingMlNamespace, dataSet.Theme, null);
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// Writes a styleClr-type element: an optional val attribute from Caption followed by the
		/// same transform sequence that WriteColorTransforms produces, tint through invGamma, with
		/// null entries skipped. WriteStyleMatrixReference calls it for its chart-style color
		/// child.
		/// </summary>
		public static void WriteStyleColor(XmlWriter writer, string prefix, string localName, string ns, ChartLayers layers)
		{
			DrawingXmlWriter2.WriteStartElementWithNamespace(writer, prefix, localName, ns);
			if (layers.Caption != null)
			{
				// val has to precede the transform children, since attributes cannot be added
				// after element content starts.
				writer.WriteAttributeString("val", layers.Caption.ToString());
			}
			for (int i = 0; i < layers.Areas.Count; i++)
			{
				if (layers.Areas[i] != null)
				{
					// The list-to-element mapping from here down matches WriteColorTransforms line
					// for line: Areas becomes tint, Lines shade, Markers comp, and so on through
					// Legends becoming invGamma.
					DrawingXmlWriter2.WriteFraction(writer, "a", "tint", DrawingXmlWriter2.DrawingMlNamespace, layers.Areas[i]);
				}
			}
			for (int j = 0; j < layers.Lines.Count; j++)
			{
				if (layers.Lines[j] != null)
				{
					DrawingXmlWriter2.WriteFraction(writer, "a", "shade", DrawingXmlWriter2.DrawingMlNamespace, layers.Lines[j]);
				}
			}
			for (int k = 0; k < layers.Markers.Count; k++)
			{
				if (layers.Markers[k] != null)
				{
					DrawingXmlWriter2.WriteComplement(writer, "a", "comp", DrawingXmlWriter2.DrawingMlNamespace, layers.Markers[k]);
				}
			}
			for (int l = 0; l < layers.Labels.Count; l++)
			{
				if (layers.Labels[l] != null)
				{
					DrawingXmlWriter2.WriteInverse(writer, "a", "inv", DrawingXmlWriter2.DrawingMlNamespace, layers.Labels[l]);
				}
			}
			for (int m = 0; m < layers.ErrorBars.Count; m++)
			{
				if (layers.ErrorBars[m] != null)
				{
					DrawingXmlWriter2.WriteGrayscale(writer, "a", "gray", DrawingXmlWriter2.DrawingMlNamespace, layers.ErrorBars[m]);
				}
			}
			for (int n = 0; n < layers.Trendlines.Count; n++)
			{
				if (layers.Trendlines[n] != null)
				{
					DrawingXmlWriter2.WriteFraction(writer, "a", "alpha", DrawingXmlWriter2.DrawingMlNamespace, layers.Trendlines[n]);
				}
			}
			for (int n = 0; n < layers.DropLines.Count; n++)
			{
				if (layers.DropLines[n] != null)
				{
					DrawingXmlWriter2.WriteModulation(writer, "a", "alphaMod", DrawingXmlWriter2.DrawingMlNamespace, layers.DropLines[n]);
				}
			}
			for (int n = 0; n < layers.Pies.Count; n++)
			{
				if (layers.Pies[n] != null)
				{
					DrawingXmlWriter2.WriteOffset(writer, "a", "alphaOff", DrawingXmlWriter2.DrawingMlNamespace, layers.Pies[n]);
				}
			}
			for (int n = 0; n < layers.Bubbles.Count; n++)
			{
				if (layers.Bubbles[n] != null)
				{
					DrawingXmlWriter2.WriteHue(writer, "a", "hue", DrawingXmlWriter2.DrawingMlNamespace, layers.Bubbles[n]);
				}
			}
			for (int n = 0; n < layers.Scatters.Count; n++)
			{
				if (layers.Scatters[n] != null)
				{
					DrawingXmlWriter2.WriteModulation(writer, "a", "hueMod", DrawingXmlWriter2.DrawingMlNamespace, layers.Scatters[n]);
				}
			}
			for (int n = 0; n < layers.Radars.Count; n++)
			{
				if (layers.Radars[n] != null)
				{
					DrawingXmlWriter2.WriteHueOffset(writer, "a", "hueOff", DrawingXmlWriter2.DrawingMlNamespace, layers.Radars[n]);
				}
			}
			for (int n = 0; n < layers.Gridlines.Count; n++)
			{
				if (layers.Gridlines[n] != null)
				{
					// The percentage group again: Gridlines through Strokes all map to
					// WritePercentage with a different element name each.
					DrawingXmlWriter2.WritePercentage(writer, "a", "sat", DrawingXmlWriter2.DrawingMlNamespace, layers.Gridlines[n]);
				}
			}
			for (int n = 0; n < layers.Surfaces.Count; n++)
			{
				if (layers.Surfaces[n] != null)
				{
					DrawingXmlWriter2.WritePercentage(writer, "a", "satMod", DrawingXmlWriter2.DrawingMlNamespace, layers.Surfaces[n]);
				}
			}
			for (int n = 0; n < layers.TickMarks.Count; n++)
			{
				if (layers.TickMarks[n] != null)
				{
					DrawingXmlWriter2.WritePercentage(writer, "a", "satOff", DrawingXmlWriter2.DrawingMlNamespace, layers.TickMarks[n]);
				}
			}
			for (int n = 0; n < layers.Ranges.Count; n++)
			{
				if (layers.Ranges[n] != null)
				{
					DrawingXmlWriter2.WritePercentage(writer, "a", "lum", DrawingXmlWriter2.DrawingMlNamespace, layers.Ranges[n]);
				}
			}
			for (int n = 0; n < layers.Frames.Count; n++)
			{
				if (layers.Frames[n] != null)
				{
					DrawingXmlWriter2.WritePercentage(writer, "a", "lumMod", DrawingXmlWriter2.DrawingMlNamespace, layers.Frames[n]);
				}
			}
			for (int n = 0; n < layers.Borders.Count; n++)
			{
				if (layers.Borders[n] != null)
				{
					DrawingXmlWriter2.WritePercentage(writer, "a", "lumOff", DrawingXmlWriter2.DrawingMlNamespace, layers.Borders[n]);
				}
			}
			for (int n = 0; n < layers.Fills.Count; n++)
			{
				if (layers.Fills[n] != null)
				{
					DrawingXmlWriter2.WritePercentage(writer, "a", "red", DrawingXmlWriter2.DrawingMlNamespace, layers.Fills[n]);
				}
			}
			for (int n = 0; n < layers.Shadows.Count; n++)
			{
				if (layers.Shadows[n] != null)
				{
					DrawingXmlWriter2.WritePercentage(writer, "a", "redMod", DrawingXmlWriter2.DrawingMlNamespace, layers.Shadows[n]);
				}
			}
			for (int n = 0; n < layers.Glows.Count; n++)
			{
				if (layers.Glows[n] != null)
				{
					DrawingXmlWriter2.WritePercentage(writer, "a", "redOff", DrawingXmlWriter2.DrawingMlNamespace, layers.Glows[n]);
				}
			}
			for (int n = 0; n < layers.Reflections.Count; n++)
			{
				if (layers.Reflections[n] != null)
				{
					DrawingXmlWriter2.WritePercentage(writer, "a", "green", DrawingXmlWriter2.DrawingMlNamespace, layers.Reflections[n]);
				}
			}
			for (int n = 0; n < layers.Bevels.Count; n++)
			{
				if (layers.Bevels[n] != null)
				{
					DrawingXmlWriter2.WritePercentage(writer, "a", "greenMod", DrawingXmlWriter2.DrawingMlNamespace, layers.Bevels[n]);
				}
			}
			for (int n = 0; n < layers.Textures.Count; n++)
			{
				if (layers.Textures[n] != null)
				{
					DrawingXmlWriter2.WritePercentage(writer, "a", "greenOff", DrawingXmlWriter2.DrawingMlNamespace, layers.Textures[n]);
				}
			}
			for (int n = 0; n < layers.Patterns.Count; n++)
			{
				if (layers.Patterns[n] != null)
				{
					DrawingXmlWriter2.WritePercentage(writer, "a", "blue", DrawingXmlWriter2.DrawingMlNamespace, layers.Patterns[n]);
				}
			}
			for (int n = 0; n < layers.Gradients.Count; n++)
			{
				if (layers.Gradients[n] != null)
				{
					DrawingXmlWriter2.WritePercentage(writer, "a", "blueMod", DrawingXmlWriter2.DrawingMlNamespace, layers.Gradients[n]);
				}
			}
			for (int n = 0; n < layers.Strokes.Count; n++)
			{
				if (layers.Strokes[n] != null)
				{
					DrawingXmlWriter2.WritePercentage(writer, "a", "blueOff", DrawingXmlWriter2.DrawingMlNamespace, layers.Strokes[n]);
				}
			}
			for (int n = 0; n < layers.Annotations.Count; n++)
			{
				if (layers.Annotations[n] != null)
				{
					DrawingXmlWriter2.WriteGamma(writer, "a", "gamma", DrawingXmlWriter2.DrawingMlNamespace, layers.Annotations[n]);
				}
			}
			for (int n = 0; n < layers.Legends.Count; n++)
			{
				if (layers.Legends[n] != null)
				{
					DrawingXmlWriter2.WriteInverseGamma(writer, "a", "invGamma", DrawingXmlWriter2.DrawingMlNamespace, layers.Legends[n]);
				}
			}
			// Closes the styleClr element opened at the top of the method.
			writer.WriteEndElement();
		}

		/// <summary>
		/// Writes a style matrix reference: an idx attribute from ZOrder, always written, then one
		/// child per non-null color property. The children are scrgbClr from Fill, srgbClr from
		/// Line, hslClr from Shadow, sysClr from Glow, schemeClr from Effect and prstClr from
		/// Reflection, then styleClr from Scene. The checks are independent, so if two properties
		/// are set, two color children are emitted one after the other. WriteShapeStyle uses this
		/// method for lnRef, fillRef and effectRef.
		/// </summary>
		public static void WriteStyleMatrixReference(XmlWriter writer, string prefix, string localName, string ns, ShapeStyle2 style)
		{
			DrawingXmlWriter2.WriteStartElementWithNamespace(writer, prefix, localName, ns);
			// idx must be written before any color child; ZOrder is converted with a plain
			// ToString call.
			writer.WriteAttributeString("idx", style.ZOrder.ToString());
			if (style.Fill != null)
			{
				DrawingXmlWriter2.WriteRgbColor(writer, "a", "scrgbClr", DrawingXmlWriter2.DrawingMlNamespace, style.Fill);
			}
			if (style.Line != null)
			{
				DrawingXmlWriter2.WriteSrgbColor(writer, "a", "srgbClr", DrawingXmlWriter2.DrawingMlNamespace, style.Line);
			}
			if (style.Shadow != null)
			{
				DrawingXmlWriter2.WriteHslColor(writer, "a", "hslClr", DrawingXmlWriter2.DrawingMlNamespace, style.Shadow);
			}
			if (style.Glow != null)
			{
				DrawingXmlWriter2.WriteSystemColor(writer, "a", "sysClr", DrawingXmlWriter2.DrawingMlNamespace, style.Glow);
			}
			if (style.Effect != null)
			{
				DrawingXmlWriter2.WriteSchemeColor(writer, "a", "schemeClr", DrawingXmlWriter2.DrawingMlNamespace, style.Effect);
			}
			if (style.Reflection != null)
			{
				DrawingXmlWriter2.WritePresetColor(writer, "a", "prstClr", DrawingXmlWriter2.DrawingMlNamespace, style.Reflection);
			}
			if (style.Scene != null)
			{
				// styleClr always uses the "cs" prefix and the chart style namespace, whatever
				// prefix and namespace the caller passed for the reference itself.
				DrawingXmlWriter2.WriteStyleColor(writer, "cs", "styleClr", DrawingXmlWriter2.ChartStyleNamespace, style.Scene);
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// Writes an empty element carrying two attributes, both always present: symbol from Locks
		/// and size from Priority. WriteChartStyle2 uses it only for dataPointMarkerLayout.
		/// </summary>
		public static void WriteMarkerLayout(XmlWriter writer, string prefix, string localName, string ns, ShapeLocks layout)
		{
			DrawingXmlWriter2.WriteStartElementWithNamespace(writer, prefix, localName, ns);
			writer.WriteAttributeString("symbol", layout.Locks.ToString());
			writer.WriteAttributeString("size", layout.Priority.ToString());
			writer.WriteEndElement();
		}

		/// <summary>
		/// Writes a font reference the same way as WriteStyleMatrixReference: an idx attribute,
		/// taken here from BodyProperties, then the six optional color children in the same order.
		/// Unlike the matrix reference, there is no styleClr child.
		/// </summary>
		public static void WriteFontReference(XmlWriter writer, string prefix, string localName, string ns, ShapeTextStyle style)
		{
			DrawingXmlWriter2.WriteStartElementWithNamespace(writer, prefix, localName, ns);
			writer.WriteAttributeString("idx", style.BodyProperties.ToString());
			if (style.Fill != null)
			{
				DrawingXmlWriter2.WriteRgbColor(writer, "a", "scrgbClr", DrawingXmlWriter2.DrawingMlNamespace, style.Fill);
			}
			if (style.Line != null)
			{
				DrawingXmlWriter2.WriteSrgbColor(writer, "a", "srgbClr", DrawingXmlWriter2.DrawingMlNamespace, style.Line);
			}
			if (style.Shadow != null)
			{
				DrawingXmlWriter2.WriteHslColor(writer, "a", "hslClr", DrawingXmlWriter2.DrawingMlNamespace, style.Shadow);
			}
			if (style.Glow != null)
			{
				DrawingXmlWriter2.WriteSystemColor(writer, "a", "sysClr", DrawingXmlWriter2.DrawingMlNamespace, style.Glow);
			}
			if (style.Effect != null)
			{
				DrawingXmlWriter2.WriteSchemeColor(writer, "a", "schemeClr", DrawingXmlWriter2.DrawingMlNamespace, style.Effect);
			}
			if (style.Reflection != null)
			{
				DrawingXmlWriter2.WritePresetColor(writer, "a", "prstClr", DrawingXmlWriter2.DrawingMlNamespace, style.Reflection);
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// Writes one chart style section. It starts with an optional mods attribute, written as
		/// the raw AltText string; a null AltText omits it and an empty one writes mods="".
		/// Children follow in this order: lnRef from Style, fillRef from FillSettings, effectRef
		/// from LineSettings, fontRef from TextStyle, spPr from Heading, defRPr from Body, bodyPr
		/// from LegendInfo and extLst from Color. All of them use the caller's prefix and
		/// namespace, so under WriteChartStyle2 they share the section's namespace.
		/// </summary>
		public static void WriteShapeStyle(XmlWriter writer, string prefix, string localName, string ns, ShapeOptions2 options)
		{
			DrawingXmlWriter2.WriteStartElementWithNamespace(writer, prefix, localName, ns);
			if (options.AltText != null)
			{
				writer.WriteAttributeString("mods", options.AltText);
			}
			if (options.Style != null)
			{
				// Three different properties feed the three matrix reference elements, and each is
				// written only when its own property is non-null, so a section can carry any
				// subset of lnRef, fillRef and effectRef.
				DrawingXmlWriter2.WriteStyleMatrixReference(writer, prefix, "lnRef", ns, options.Style);
			}
			if (options.FillSettings != null)
			{
				DrawingXmlWriter2.WriteStyleMatrixReference(writer, prefix, "fillRef", ns, options.FillSettings);
			}
			if (options.LineSettings != null)
			{
				DrawingXmlWriter2.WriteStyleMatrixReference(writer, prefix, "effectRef", ns, options.LineSettings);
			}
			if (options.TextStyle != null)
			{
				DrawingXmlWriter2.WriteFontReference(writer, prefix, "fontRef", ns, options.TextStyle);
			}
			if (options.Heading != null)
			{
				// null is passed as the FormatEntry and false as the last argument of
				// WriteShapeProperties; the run and body property writers below also receive null
				// for their final argument.
				DrawingXmlWriter2.WriteShapeProperties(writer, prefix, "spPr", ns, options.Heading, null, false);
			}
			if (options.Body != null)
			{
				DrawingXmlWriter2.WriteRunProperties(writer, prefix, "defRPr", ns, options.Body, null);
			}
			if (options.LegendInfo != null)
			{
				DrawingXmlWriter2.WriteBodyProperties(writer, prefix, "bodyPr", ns, options.LegendInfo, null);
			}
			if (options.Color != null)
			{
				DrawingXmlWriter2.WriteExtensionList(writer, prefix, "extLst", ns, options.Color, null);
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// Writes a chart style document element. Its prefix and namespace are always "cs" and the
		/// chart style namespace, whatever prefix and ns are passed; only localName is taken from
		/// the arguments, while prefix and ns are forwarded to the sections. After the id
		/// attribute, each non-null option becomes one named section in a fixed order that runs
		/// alphabetically by element name, from axisTitle to wall, and an optional extLst from
		/// Palette closes the element.
		/// </summary>
		public static void WriteChartStyle2(XmlWriter writer, string prefix, string localName, string ns, GrapeCity.Documents.Excel.Drawing.OOModels.ChartOptions options)
		{
			writer.WriteStartElement("cs", localName, DrawingXmlWriter2.ChartStyleNamespace);
			// xmlns:a is declared once on the root so that the many a: elements nested below
			// resolve to the DrawingML namespace. Like the id attribute after it, it must be
			// written before the first section.
			writer.WriteAttributeString("xmlns", "a", null, DrawingXmlWriter2.DrawingMlNamespace);
			writer.WriteAttributeString("id", options.Version.ToString());
			if (options.Title != null)
			{
				// Property names do not match the section they produce; the literal localName in
				// each call is what appears in the output. For example, Title becomes axisTitle,
				// Ranges becomes legend and Tooltips becomes title.
				DrawingXmlWriter2.WriteShapeStyle(writer, prefix, "axisTitle", ns, options.Title);
			}
			if (options.Subtitle != null)
			{
				DrawingXmlWriter2.WriteShapeStyle(writer, prefix, "categoryAxis", ns, options.Subtitle);
			}
			if (options.Legend != null)
			{
				DrawingXmlWriter2.WriteShapeStyle(writer, prefix, "chartArea", ns, options.Legend);
			}
			if (options.Axis != null)
			{
				DrawingXmlWriter2.WriteShapeStyle(writer, prefix, "dataLabel", ns, options.Axis);
			}
			if (options.XAxis != null)
			{
				DrawingXmlWriter2.WriteShapeStyle(writer, prefix, "dataLabelCallout", ns, options.XAxis);
			}
			if (options.YAxis != null)
			{
				DrawingXmlWriter2.WriteShapeStyle(writer, prefix, "dataPoint", ns, options.YAxis);
			}
			if (options.ZAxis != null)
			{
				DrawingXmlWriter2.WriteShapeStyle(writer, prefix, "dataPoint3D", ns, options.ZAxis);
			}
			if (options.Grid != null)
			{
				DrawingXmlWriter2.WriteShapeStyle(writer, prefix, "dataPointLine", ns, options.Grid);
			}
			if (options.Series != null)
			{
				DrawingXmlWriter2.WriteShapeStyle(writer, prefix, "dataPointMarker", ns, options.Series);
			}
			if (options.Plot != null)
			{
				// Plot is the only option written by WriteMarkerLayout rather than
				// WriteShapeStyle, so dataPointMarkerLayout carries symbol and size attributes
				// instead of style references.
				DrawingXmlWriter2.WriteMarkerLayout(writer, prefix, "dataPointMarkerLayout", ns, options.Plot);
			}
			if (options.Labels != null)
			{
				DrawingXmlWriter2.WriteShapeStyle(writer, prefix, "dataPointWireframe", ns, options.Labels);
			}
			if (options.Ticks != null)
			{
				DrawingXmlWriter2.WriteShapeStyle(writer, prefix, "dataTable", ns, options.Ticks);
			}
			if (options.Markers != null)
			{
				DrawingXmlWriter2.WriteShapeStyle(writer, prefix, "downBar", ns, options.Markers);
			}
			if (options.Lines != null)
			{
				DrawingXmlWriter2.WriteShapeStyle(writer, prefix, "dropLine", ns, options.Lines);
			}
			if (options.Areas != null)
			{
				DrawingXmlWriter2.WriteShapeStyle(writer, prefix, "errorBar", ns, options.Areas);
			}
			if (options.Bars != null)
			{
				DrawingXmlWriter2.WriteShapeStyle(writer, prefix, "floor", ns, options.Bars);
			}
			if (options.Pies != null)
			{
				DrawingXmlWriter2.WriteShapeStyle(writer, prefix, "gridlineMajor", ns, options.Pies);
			}
			if (options.Rings != null)
			{
				DrawingXmlWriter2.WriteShapeStyle(writer, prefix, "gridlineMinor", ns, options.Rings);
			}
			if (options.Bubbles != null)
			{
				DrawingXmlWriter2.WriteShapeStyle(writer, prefix, "hiLoLine", ns, options.Bubbles);
			}
			if (options.Stocks != null)
			{
				DrawingXmlWriter2.WriteShapeStyle(writer, prefix, "leaderLine", ns, options.Stocks);
			}
			if (options.Ranges != null)
			{
				DrawingXmlWriter2.WriteShapeStyle(writer, prefix, "legend", ns, options.Ranges);
			}
			if (options.Errors != null)
			{
				DrawingXmlWriter2.WriteShapeStyle(writer, prefix, "plotArea", ns, options.Errors);
			}
			if (options.Trends != null)
			{
				DrawingXmlWriter2.WriteShapeStyle(writer, prefix, "plotArea3D", ns, options.Trends);
			}
			if (options.Callouts != null)
			{
				DrawingXmlWriter2.WriteShapeStyle(writer, prefix, "seriesAxis", ns, options.Callouts);
			}
			if (options.Notes != null)
			{
				DrawingXmlWriter2.WriteShapeStyle(writer, prefix, "seriesLine", ns, options.Notes);
			}
			if (options.Tooltips != null)
			{
				DrawingXmlWriter2.WriteShapeStyle(writer, prefix, "title", ns, options.Tooltips);
			}
			if (options.Highlights != null)
			{
				DrawingXmlWriter2.WriteShapeStyle(writer, prefix, "trendline", ns, options.Highlights);
			}
			if (options.Animations != null)
			{
				DrawingXmlWriter2.WriteShapeStyle(writer, prefix, "trendlineLabel", ns, options.Animations);
			}
			if (options.Shadows != null)
			{
				DrawingXmlWriter2.WriteShapeStyle(writer, prefix, "upBar", ns, options.Shadows);
			}
			if (options.Borders != null)
			{
				DrawingXmlWriter2.WriteShapeStyle(writer, prefix, "valueAxis", ns, options.Borders);
			}
			if (options.Fills != null)
			{
				DrawingXmlWriter2.WriteShapeStyle(writer, prefix, "wall", ns, options.Fills);
			}
			if (options.Palette != null)
			{
				// The extension list uses the "a" prefix and DrawingML namespace, not the prefix
				// and ns forwarded to the sections.
				DrawingXmlWriter2.WriteExtensionList(writer, "a", "extLst", DrawingXmlWriter2.DrawingMlNamespace, options.Palette, null);
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// Writes connector lock attributes: noGrp, noSelect, noRot, noChangeAspect, noMove,
		/// noResize, noEditPoints, noAdjustHandles, noChangeArrowheads and noChangeShapeType, from
		/// ten boolean flags. Each attribute is written only when its flag is true, so the value is
		/// always "1" and false flags leave the attribute absent. For example, Locked and Wrap set
		/// gives noGrp="1" noMove="1" and nothing else. An optional extLst follows.
		/// </summary>
		public static void WriteConnectorLocks(XmlWriter writer, string prefix, string localName, string ns, ShapeFlagsA flags, FormatEntry entry)
		{
			DrawingXmlWriter2.WriteStartElementWithNamespace(writer, prefix, localName, ns);
			if (flags.Locked)
			{
				// The ternary can only produce "1" here, because the surrounding check already
				// requires the flag to be true.
				writer.WriteAttributeString("noGrp", flags.Locked ? "1" : "0");
			}
			if (flags.Hidden)
			{
				writer.WriteAttributeString("noSelect", flags.Hidden ? "1" : "0");
			}
			if (flags.Printable)
			{
				writer.WriteAttributeString("noRot", flags.Printable ? "1" : "0");
			}
			if (flags.AutoSize)
			{
				writer.WriteAttributeString("noChangeAspect", flags.AutoSize ? "1" : "0");
			}
			if (flags.Wrap)
			{
				writer.WriteAttributeString("noMove", flags.Wrap ? "1" : "0");
			}
			if (flags.Anchored)
			{
				writer.WriteAttributeString("noResize", flags.Anchored ? "1" : "0");
			}
			if (flags.Rotated)
			{
				writer.WriteAttributeString("noEditPoints", flags.Rotated ? "1" : "0");
			}
			if (flags.Flipped)
			{
				writer.WriteAttributeString("noAdjustHandles", flags.Flipped ? "1" : "0");
			}
			if (flags.Aligned)
			{
				writer.WriteAttributeString("noChangeArrowheads", flags.Aligned ? "1" : "0");
			}
			if (flags.Scaled)
			{
				writer.WriteAttributeString("noChangeShapeType", flags.Scaled ? "1" : "0");
			}
			if (flags.Color != null)
			{
				DrawingXmlWriter2.WriteExtensionList(writer, "a", "extLst", DrawingXmlWriter2.DrawingMlNamespace, flags.Color, entry);
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// Writes shape lock attributes with the same mapping and the same write-only-when-true
		/// rule as WriteConnectorLocks, plus noTextEdit from Bordered, followed by an optional
		/// extLst. WriteNonVisualShapeProps calls it for spLocks.
		/// </summary>
		public static void WriteShapeLocks(XmlWriter writer, string prefix, string localName, string ns, ShapeFlagsB flags, FormatEntry entry)
		{
			DrawingXmlWriter2.WriteStartElementWithNamespace(writer, prefix, localName, ns);
			if (flags.Locked)
			{
				writer.WriteAttributeString("noGrp", flags.Locked ? "1" : "0");
			}
			if (flags.Hidden)
			{
				writer.WriteAttributeString("noSelect", flags.Hidden ? "1" : "0");
			}
			if (flags.Printable)
			{
				writer.WriteAttributeString("noRot", flags.Printable ? "1" : "0");
			}
			if (flags.AutoSize)
			{
				writer.WriteAttributeString("noChangeAspect", flags.AutoSize ? "1" : "0");
			}
			if (flags.Wrap)
			{
				writer.WriteAttributeString("noMove", flags.Wrap ? "1" : "0");
			}
			if (flags.Anchored)
			{
				writer.WriteAttributeString("noResize", flags.Anchored ? "1" : "0");
			}
			if (flags.Rotated)
			{
				writer.WriteAttributeString("noEditPoints", flags.Rotated ? "1" : "0");
			}
			if (flags.Flipped)
			{
				writer.WriteAttributeString("noAdjustHandles", flags.Flipped ? "1" : "0");
			}
			if (flags.Aligned)
			{
				writer.WriteAttributeString("noChangeArrowheads", flags.Aligned ? "1" : "0");
			}
			if (flags.Scaled)
			{
				writer.WriteAttributeString("noChangeShapeType", flags.Scaled ? "1" : "0");
			}
			if (flags.Bordered)
			{
				writer.WriteAttributeString("noTextEdit", flags.Bordered ? "1" : "0");
			}
			if (flags.Color != null)
			{
				DrawingXmlWriter2.WriteExtensionList(writer, "a", "extLst", DrawingXmlWriter2.DrawingMlNamespace, flags.Color, entry);
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// Writes picture lock attributes under the same rule: each true flag adds its attribute
		/// with value "1". Enabled through Linked map in order to noGrp through noChangeShapeType,
		/// and Embedded adds noCrop. An optional extLst closes the element.
		/// </summary>
		public static void WritePictureLocks(XmlWriter writer, string prefix, string localName, string ns, ShapeFlagsC flags, FormatEntry entry)
		{
			DrawingXmlWriter2.WriteStartElementWithNamespace(writer, prefix, localName, ns);
			if (flags.Enabled)
			{
				writer.WriteAttributeString("noGrp", flags.Enabled ? "1" : "0");
			}
			if (flags.Visible)
			{
				writer.WriteAttributeString("noSelect", flags.Visible ? "1" : "0");
			}
			if (flags.Editable)
			{
				writer.WriteAttributeString("noRot", flags.Editable ? "1" : "0");
			}
			if (flags.Focusable)
			{
				writer.WriteAttributeString("noChangeAspect", flags.Focusable ? "1" : "0");
			}
			if (flags.Selectable)
			{
				writer.WriteAttributeString("noMove", flags.Selectable ? "1" : "0");
			}
			if (flags.Draggable)
			{
				writer.WriteAttributeString("noResize", flags.Draggable ? "1" : "0");
			}
			if (flags.Resizable)
			{
				writer.WriteAttributeString("noEditPoints", flags.Resizable ? "1" : "0");
			}
			if (flags.Snappable)
			{
				writer.WriteAttributeString("noAdjustHandles", flags.Snappable ? "1" : "0");
			}
			if (flags.Groupable)
			{
				writer.WriteAttributeString("noChangeArrowheads", flags.Groupable ? "1" : "0");
			}
			if (flags.Linked)
			{
				writer.WriteAttributeString("noChangeShapeType", flags.Linked ? "1" : "0");
			}
			if (flags.Embedded)
			{
				writer.WriteAttributeString("noCrop", flags.Embedded ? "1" : "0");
			}
			if (flags.Color != null)
			{
				DrawingXmlWriter2.WriteExtensionList(writer, "a", "extLst", DrawingXmlWriter2.DrawingMlNamespace, flags.Color, entry);
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// Writes group shape locks: seven attributes from noGrp to noResize, including noUngrp
		/// from Italic, each present only when its flag is true. This set has no noRot-style
		/// edit-point or arrowhead attributes.
		/// </summary>
		public static void WriteGroupShapeLocks(XmlWriter writer, string prefix, string localName, string ns, ShapeFlagsD flags, FormatEntry entry)
		{
			DrawingXmlWriter2.WriteStartElementWithNamespace(writer, prefix, localName, ns);
			if (flags.Bold)
			{
				writer.WriteAttributeString("noGrp", flags.Bold ? "1" : "0");
			}
			if (flags.Italic)
			{
				writer.WriteAttributeString("noUngrp", flags.Italic ? "1" : "0");
			}
			if (flags.Underline)
			{
				writer.WriteAttributeString("noSelect", flags.Underline ? "1" : "0");
			}
			if (flags.Strikethrough)
			{
				writer.WriteAttributeString("noRot", flags.Strikethrough ? "1" : "0");
			}
			if (flags.AllCaps)
			{
				writer.WriteAttributeString("noChangeAspect", flags.AllCaps ? "1" : "0");
			}
			if (flags.Shadowed)
			{
				writer.WriteAttributeString("noMove", flags.Shadowed ? "1" : "0");
			}
			if (flags.Outlined)
			{
				writer.WriteAttributeString("noResize", flags.Outlined ? "1" : "0");
			}
			if (flags.Color != null)
			{
				DrawingXmlWriter2.WriteExtensionList(writer, "a", "extLst", DrawingXmlWriter2.DrawingMlNamespace, flags.Color, entry);
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// Writes graphic frame locks: six attributes, including noDrilldown from Superscript, each
		/// present only when its flag is true, then an optional extLst.
		/// </summary>
		public static void WriteGraphicFrameLocks(XmlWriter writer, string prefix, string localName, string ns, ShapeFlagsE flags, FormatEntry entry)
		{
			DrawingXmlWriter2.WriteStartElementWithNamespace(writer, prefix, localName, ns);
			if (flags.Subscript)
			{
				writer.WriteAttributeString("noGrp", flags.Subscript ? "1" : "0");
			}
			if (flags.Superscript)
			{
				writer.WriteAttributeString("noDrilldown", flags.Superscript ? "1" : "0");
			}
			if (flags.Kerning)
			{
				writer.WriteAttributeString("noSelect", flags.Kerning ? "1" : "0");
			}
			if (flags.Spacing)
			{
				writer.WriteAttributeString("noChangeAspect", flags.Spacing ? "1" : "0");
			}
			if (flags.Ligatures)
			{
				writer.WriteAttributeString("noMove", flags.Ligatures ? "1" : "0");
			}
			if (flags.Numbered)
			{
				writer.WriteAttributeString("noResize", flags.Numbered ? "1" : "0");
			}
			if (flags.Color != null)
			{
				DrawingXmlWriter2.WriteExtensionList(writer, "a", "extLst", DrawingXmlWriter2.DrawingMlNamespace, flags.Color, entry);
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// Writes the non-visual drawing properties of an object. The id comes from
		/// StyleIdResolver.ResolveStyleId, given the entry, the options and the optional effect
		/// (null when omitted). The name, descr, title and hidden attributes follow, then
		/// hlinkClick from Crop, hlinkHover from Border and an optional extLst.
		/// </summary>
		public static void WriteNonVisualDrawingProps(XmlWriter writer, string prefix, string localName, string ns, ImageOptions options, FormatEntry entry, ShapeEffect effect = null)
		{
			DrawingXmlWriter2.WriteStartElementWithNamespace(writer, prefix, localName, ns);
			int num = StyleIdResolver.ResolveStyleId(entry, options, effect);
			// id is formatted with the invariant culture, so its digits do not depend on the
			// current thread's culture settings.
			writer.WriteAttributeString("id", num.ToString(CultureInfo.InvariantCulture));
			// name is written whenever Caption is non-null, even if it is empty, unlike descr and
			// title below.
			if (options.Caption != null)
			{
				writer.WriteAttributeString("name", options.Caption);
			}
			// Both an empty string and null skip descr, and the same holds for title from
			// SourceUrl.
			if (options.LinkTarget != "" && options.LinkTarget != null)
			{
				writer.WriteAttributeString("descr", options.LinkTarget);
			}
			if (options.SourceUrl != "" && options.SourceUrl != null)
			{
				writer.WriteAttributeString("title", options.SourceUrl);
			}
			// hidden is written only when IsLinked is true, so its value is always "1"; a false
			// value leaves the attribute absent.
			if (options.IsLinked)
			{
				writer.WriteAttributeString("hidden", options.IsLinked ? "1" : "0");
			}
			if (options.Crop != null)
			{
				// Both hyperlink elements receive the same FormatEntry that was used to resolve
				// the id.
				DrawingXmlWriter2.WriteHyperlink(writer, "a", "hlinkClick", DrawingXmlWriter2.DrawingMlNamespace, options.Crop, entry);
			}
			if (options.Border != null)
			{
				DrawingXmlWriter2.WriteHyperlink(writer, "a", "hlinkHover", DrawingXmlWriter2.DrawingMlNamespace, options.Border, entry);
			}
			if (options.Color != null)
			{
				DrawingXmlWriter2.WriteExtensionList(writer, "a", "extLst", DrawingXmlWriter2.DrawingMlNamespace, options.Color, entry);
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// Writes non-visual shape properties: txBox="1" only when IsDecorative is true, then an
		/// spLocks child through WriteShapeLocks, then an optional extLst, all passing the entry
		/// along.
		/// </summary>
		public static void WriteNonVisualShapeProps(XmlWriter writer, string prefix, string localName, string ns, ShapeAltText props, FormatEntry entry)
		{
			DrawingXmlWriter2.WriteStartElementWithNamespace(writer, prefix, localName, ns);
			if (props.IsDecorative)
			{
				writer.WriteAttributeString("txBox", props.IsDecorative ? "1" : "0");
			}
			if (props.Flags != null)
			{
				DrawingXmlWriter2.WriteShapeLocks(writer, "a", "spLocks", DrawingXmlWriter2.DrawingMlNamespace, props.Flags, entry);
			}
			if (props.Color != null)
			{
				DrawingXmlWriter2.WriteExtensionList(writer, "a", "extLst", DrawingXmlWriter2.DrawingMlNamespace, props.Color, entry);
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// Writes connector non-visual properties: cxnSpLocks from Flags, then stCxn from Primary
		/// and endCxn from Secondary through WriteStyleReference, then an optional extLst. Each
		/// child is written only when its property is non-null, in that order.
		/// </summary>
		public static void WriteConnectorProps(XmlWriter writer, string prefix, string localName, string ns, GrapeCity.Documents.Excel.Drawing.OOModels.ChartOptions2 props, FormatEntry entry)
		{
			DrawingXmlWriter2.WriteStartElementWithNamespace(writer, prefix, localName, ns);
			if (props.Flags != null)
			{
				DrawingXmlWriter2.WriteConnectorLocks(writer, "a", "cxnSpLocks", DrawingXmlWriter2.DrawingMlNamespace, props.Flags, entry);
			}
			if (props.Primary != null)
			{
				DrawingXmlWriter2.WriteStyleReference(writer, "a", "stCxn", DrawingXmlWriter2.DrawingMlNamespace, props.Primary);
			}
			if (props.Secondary != null)
			{
				DrawingXmlWriter2.WriteStyleReference(writer, "a", "endCxn", DrawingXmlWriter2.DrawingMlNamespace, props.Secondary);
			}
			if (props.Color != null)
			{
				DrawingXmlWriter2.WriteExtensionList(writer, "a", "extLst", DrawingXmlWriter2.DrawingMlNamespace, props.Color, entry);
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// Writes picture non-visual properties. preferRelativeResize is written only when
		/// IsVisible is false, so its value is always "0", and a true value leaves the attribute
		/// absent. picLocks and an optional extLst follow.
		/// </summary>
		public static void WritePictureProps(XmlWriter writer, string prefix, string localName, string ns, ChartAxisOptions props, FormatEntry entry)
		{
			DrawingXmlWriter2.WriteStartElementWithNamespace(writer, prefix, localName, ns);
			if (!props.IsVisible)
			{
				writer.WriteAttributeString("preferRelativeResize", props.IsVisible ? "1" : "0");
			}
			if (props.Flags != null)
			{
				DrawingXmlWriter2.WritePictureLocks(writer, "a", "picLocks", DrawingXmlWriter2.DrawingMlNamespace, props.Flags, entry);
			}
			if (props.Color != null)
			{
				DrawingXmlWriter2.WriteExtensionList(writer, "a", "extLst", DrawingXmlWriter2.DrawingMlNamespace, props.Color, entry);
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// Writes group shape non-visual properties: grpSpLocks from Flags when present, then an
		/// optional extLst.
		/// </summary>
		public static void WriteGroupShapeProps(XmlWriter writer, string prefix, string localName, string ns, ChartLegendOptions props, FormatEntry entry)
		{
			DrawingXmlWriter2.WriteStartElementWithNamespace(writer, prefix, localName, ns);
			if (props.Flags != null)
			{
				DrawingXmlWriter2.WriteGroupShapeLocks(writer, "a", "grpSpLocks", DrawingXmlWriter2.DrawingMlNamespace, props.Flags, entry);
			}
			if (props.Color != null)
			{
				DrawingXmlWriter2.WriteExtensionList(writer, "a", "extLst", DrawingXmlWriter2.DrawingMlNamespace, props.Color, entry);
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// Writes graphic frame non-visual properties: graphicFrameLocks from Flags when present,
		/// then an optional extLst.
		/// </summary>
		public static void WriteGraphicFrameProps(XmlWriter writer, string prefix, string localName, string ns, ChartTitleOptions props, FormatEntry entry)
		{
			DrawingXmlWriter2.WriteStartElementWithNamespace(writer, prefix, localName, ns);
			if (props.Flags != null)
			{
				DrawingXmlWriter2.WriteGraphicFrameLocks(writer, "a", "graphicFrameLocks", DrawingXmlWriter2.DrawingMlNamespace, props.Flags, entry);
			}
			if (props.Color != null)
			{
				DrawingXmlWriter2.WriteExtensionList(writer, "a", "extLst", DrawingXmlWriter2.DrawingMlNamespace, props.Color, entry);
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// Writes a chart reference element directly through XmlWriter with the caller's prefix,
		/// localName and namespace. It declares xmlns:r for the relationship namespace and then
		/// writes r:id from binding.Label. The declaration comes first so the r prefix on id
		/// resolves to it.
		/// </summary>
		public static void WriteChartReference(XmlWriter writer, string prefix, string localName, string ns, ChartDataBinding binding, bool isChartEx)
		{
			writer.WriteStartElement(prefix, localName, ns);
			writer.WriteAttributeString("xmlns", "r", null, DrawingXmlWriter2.RelationshipNamespace);
			writer.WriteAttributeString("r", "id", null, binding.Label);
			writer.WriteEndElement();
		}

		/// <summary>
		/// Writes graphicData content. A uri attribute is written only when binding.Name is
		/// non-null: for a ChartEx chart it is the ChartEx namespace constant, otherwise it is the
		/// Name value itself. A chart reference follows, either cx:chart in the ChartEx namespace
		/// or c:chart in the chart namespace, and then an optional slicer element. For example,
		/// with isChartEx false, Name N and a Binding labelled L, the output is graphicData uri=N
		/// containing c:chart r:id=L.
		/// </summary>
		public static void WriteGraphicDataContent(XmlWriter writer, string prefix, string localName, string ns, ChartSeriesBinding binding, bool isChartEx = false)
		{
			DrawingXmlWriter2.WriteStartElementWithNamespace(writer, prefix, localName, ns);
			if (binding.Name != null)
			{
				// With isChartEx true and Name null, no uri is written, even though the value
				// written in the ChartEx case does not come from Name.
				if (isChartEx)
				{
					writer.WriteAttributeString("uri", ChartXmlWriter.ChartExNamespace);
				}
				else
				{
					writer.WriteAttributeString("uri", binding.Name);
				}
			}
			if (binding.Binding != null)
			{
				if (isChartEx)
				{
					DrawingXmlWriter2.WriteChartReference(writer, "cx", "chart", ChartXmlWriter.ChartExNamespace, binding.Binding, isChartEx);
				}
				else
				{
					DrawingXmlWriter2.WriteChartReference(writer, "c", "chart", DrawingXmlWriter2.ChartNamespace, binding.Binding, isChartEx);
				}
			}
			if (binding.Reference != null)
			{
				// The sle:slicer element takes its namespace from binding.Name, the same value
				// that becomes uri in the non-ChartEx branch, and its name attribute is
				// Reference.Formula.
				writer.WriteStartElement("sle", "slicer", binding.Name);
				writer.WriteAttributeString("name", binding.Reference.Formula);
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// Writes the graphic wrapper and, when Series is non-null, its graphicData child in the
		/// DrawingML namespace, passing isChartEx through. A null Series leaves the wrapper empty.
		/// </summary>
		public static void WriteGraphicElement(XmlWriter writer, string prefix, string localName, string ns, ChartSeriesSet seriesSet, bool isChartEx = false)
		{
			DrawingXmlWriter2.WriteStartElementWithNamespace(writer, prefix, localName, ns);
			if (seriesSet.Series != null)
			{
				DrawingXmlWriter2.WriteGraphicDataContent(writer, "a", "graphicData", DrawingXmlWriter2.DrawingMlNamespace, seriesSet.Series, isChartEx);
			}
			writer.WriteEndElement();
		}
	}
}
