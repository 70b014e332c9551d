/*
 * Serializes color, transform, geometry, hyperlink and chart-extension models into nested XML
 * elements on an XmlWriter, mostly in the DrawingML namespace. Most writers open their element
 * through WriteStartElementWithNamespace, write their attributes, call narrower writers for child
 * elements, and then close the element with WriteEndElement, so calls nest strictly and the writer
 * must be at a point where an element may start. WriteColorChoice and WriteColorList hand off to
 * the six color-kind writers. Those writers then emit one transform child for each non-null entry
 * of every list, in a fixed order. Optional values are skipped when they are null, empty, zero or
 * false, while the scalar value writers always emit val. The methods read only their arguments and
 * the class's namespace constants, so nothing carries over between calls.
 */
using System;
using System.Resources;
using System.Windows;
using System.ComponentModel;
using System.Xml;
using System.Xml.Serialization;
using System.Drawing;

using GrapeCity.Documents.Excel.Drawing;
using GrapeCity.Documents.Excel.Drawing.OOModels;
using GrapeCity.Documents.Excel;

#pragma warning disable CS1591
// ReSharper disable once CheckNamespace

namespace GrapeCity.Documents.Excel
{
    internal partial class DrawingXmlWriter2
    {
        /// <summary>
        /// Writes a system color element with val from Theme, an optional lastClr from Payload, and
        /// then one child for each non-null entry in each of its 28 transform lists. None of these
        /// lists is null-checked, so every list must be a collection, even an empty one, or reading
        /// Count throws. Null entries inside a list are skipped. Children are grouped by list in
        /// the order below rather than interleaved, so all entries of one kind come before the next
        /// kind.
        /// </summary>
        public static void WriteSystemColor(XmlWriter writer, string prefix, string localName, string namespaceUri, DrawingContainer color)
        {
            WriteStartElementWithNamespace(writer, prefix, localName, namespaceUri);
            // Theme is written every time, so val is always present and holds Theme's ToString
            // text.
            writer.WriteAttributeString("val", color.Theme.ToString());
            // BitConverter.ToString renders bytes as uppercase hex pairs joined by hyphens, and
            // removing the hyphens leaves a plain hex run. For example, bytes 0x1F, 0x4E, 0x79
            // become "1F-4E-79" and then "1F4E79". An empty array gives an empty lastClr. A null
            // Payload omits the attribute.
            if (color.Payload != null)
            {
                writer.WriteAttributeString("lastClr", BitConverter.ToString(color.Payload).Replace("-", ""));
            }
            // RootItems produce tint and Items produce shade, both through WriteFraction, so they
            // share that helper's value handling and differ only in element name. The property
            // names do not match the elements, so map each list by the name passed to the helper.
            for (int i = 0; i < color.RootItems.Count; i++)
            {
                if (color.RootItems[i] != null)
                {
                    WriteFraction(writer, "a", "tint", DrawingXmlWriter2.DrawingMlNamespace, color.RootItems[i]);
                }
            }
            for (int j = 0; j < color.Items.Count; j++)
            {
                if (color.Items[j] != null)
                {
                    WriteFraction(writer, "a", "shade", DrawingXmlWriter2.DrawingMlNamespace, color.Items[j]);
                }
            }
            // Markers, Labels and Groups go through separate helpers for comp, inv and gray. Each
            // entry object is passed as it is.
            for (int k = 0; k < color.Markers.Count; k++)
            {
                if (color.Markers[k] != null)
                {
                    WriteComplement(writer, "a", "comp", DrawingXmlWriter2.DrawingMlNamespace, color.Markers[k]);
                }
            }
            for (int l = 0; l < color.Labels.Count; l++)
            {
                if (color.Labels[l] != null)
                {
                    WriteInverse(writer, "a", "inv", DrawingXmlWriter2.DrawingMlNamespace, color.Labels[l]);
                }
            }
            for (int m = 0; m < color.Groups.Count; m++)
            {
                if (color.Groups[m] != null)
                {
                    WriteGrayscale(writer, "a", "gray", DrawingXmlWriter2.DrawingMlNamespace, color.Groups[m]);
                }
            }
            // Outlines produce alpha and reuse WriteFraction like tint and shade. Fills (alphaMod)
            // and Effects (hueMod) below share WriteModulation, and Strokes (alphaOff) uses
            // WriteOffset.
            for (int n = 0; n < color.Outlines.Count; n++)
            {
                if (color.Outlines[n] != null)
                {
                    WriteFraction(writer, "a", "alpha", DrawingXmlWriter2.DrawingMlNamespace, color.Outlines[n]);
                }
            }
            for (int num = 0; num < color.Fills.Count; num++)
            {
                if (color.Fills[num] != null)
                {
                    WriteModulation(writer, "a", "alphaMod", DrawingXmlWriter2.DrawingMlNamespace, color.Fills[num]);
                }
            }
            for (int num2 = 0; num2 < color.Strokes.Count; num2++)
            {
                if (color.Strokes[num2] != null)
                {
                    WriteOffset(writer, "a", "alphaOff", DrawingXmlWriter2.DrawingMlNamespace, color.Strokes[num2]);
                }
            }
            // Shadows produce hue through WriteHue, and Connectors further down produce hueOff
            // through WriteHueOffset. Together with hueMod from Effects they form the hue group.
            for (int num3 = 0; num3 < color.Shadows.Count; num3++)
            {
                if (color.Shadows[num3] != null)
                {
                    WriteHue(writer, "a", "hue", DrawingXmlWriter2.DrawingMlNamespace, color.Shadows[num3]);
                }
            }
            for (int num4 = 0; num4 < color.Effects.Count; num4++)
            {
                if (color.Effects[num4] != null)
                {
                    WriteModulation(writer, "a", "hueMod", DrawingXmlWriter2.DrawingMlNamespace, color.Effects[num4]);
                }
            }
            for (int num5 = 0; num5 < color.Connectors.Count; num5++)
            {
                if (color.Connectors[num5] != null)
                {
                    WriteHueOffset(writer, "a", "hueOff", DrawingXmlWriter2.DrawingMlNamespace, color.Connectors[num5]);
                }
            }
            // From here through AreaShapes every list goes through WritePercentage and only the
            // element name changes. LeftShapes, RightShapes and TopShapes give sat, satMod and
            // satOff. BottomShapes, FrontShapes and BackShapes give lum, lumMod and lumOff.
            for (int num6 = 0; num6 < color.LeftShapes.Count; num6++)
            {
                if (color.LeftShapes[num6] != null)
                {
                    WritePercentage(writer, "a", "sat", DrawingXmlWriter2.DrawingMlNamespace, color.LeftShapes[num6]);
                }
            }
            for (int num7 = 0; num7 < color.RightShapes.Count; num7++)
            {
                if (color.RightShapes[num7] != null)
                {
                    WritePercentage(writer, "a", "satMod", DrawingXmlWriter2.DrawingMlNamespace, color.RightShapes[num7]);
                }
            }
            for (int num8 = 0; num8 < color.TopShapes.Count; num8++)
            {
                if (color.TopShapes[num8] != null)
                {
                    WritePercentage(writer, "a", "satOff", DrawingXmlWriter2.DrawingMlNamespace, color.TopShapes[num8]);
                }
            }
            for (int num9 = 0; num9 < color.BottomShapes.Count; num9++)
            {
                if (color.BottomShapes[num9] != null)
                {
                    WritePercentage(writer, "a", "lum", DrawingXmlWriter2.DrawingMlNamespace, color.BottomShapes[num9]);
                }
            }
            for (int num10 = 0; num10 < color.FrontShapes.Count; num10++)
            {
                if (color.FrontShapes[num10] != null)
                {
                    WritePercentage(writer, "a", "lumMod", DrawingXmlWriter2.DrawingMlNamespace, color.FrontShapes[num10]);
                }
            }
            for (int num11 = 0; num11 < color.BackShapes.Count; num11++)
            {
                if (color.BackShapes[num11] != null)
                {
                    WritePercentage(writer, "a", "lumOff", DrawingXmlWriter2.DrawingMlNamespace, color.BackShapes[num11]);
                }
            }
            // The channel groups follow in triples. InnerShapes, OuterShapes and HeaderShapes give
            // red, redMod and redOff. FooterShapes, MarkerShapes and TextShapes give green,
            // greenMod and greenOff. ImageShapes, LineShapes and AreaShapes give blue, blueMod and
            // blueOff.
            for (int num12 = 0; num12 < color.InnerShapes.Count; num12++)
            {
                if (color.InnerShapes[num12] != null)
                {
                    WritePercentage(writer, "a", "red", DrawingXmlWriter2.DrawingMlNamespace, color.InnerShapes[num12]);
                }
            }
            for (int num13 = 0; num13 < color.OuterShapes.Count; num13++)
            {
                if (color.OuterShapes[num13] != null)
                {
                    WritePercentage(writer, "a", "redMod", DrawingXmlWriter2.DrawingMlNamespace, color.OuterShapes[num13]);
                }
            }
            for (int num14 = 0; num14 < color.HeaderShapes.Count; num14++)
            {
                if (color.HeaderShapes[num14] != null)
                {
                    WritePercentage(writer, "a", "redOff", DrawingXmlWriter2.DrawingMlNamespace, color.HeaderShapes[num14]);
                }
            }
            for (int num15 = 0; num15 < color.FooterShapes.Count; num15++)
            {
                if (color.FooterShapes[num15] != null)
                {
                    WritePercentage(writer, "a", "green", DrawingXmlWriter2.DrawingMlNamespace, color.FooterShapes[num15]);
                }
            }
            for (int num16 = 0; num16 < color.MarkerShapes.Count; num16++)
            {
                if (color.MarkerShapes[num16] != null)
                {
                    WritePercentage(writer, "a", "greenMod", DrawingXmlWriter2.DrawingMlNamespace, color.MarkerShapes[num16]);
                }
            }
            for (int num17 = 0; num17 < color.TextShapes.Count; num17++)
            {
                if (color.TextShapes[num17] != null)
                {
                    WritePercentage(writer, "a", "greenOff", DrawingXmlWriter2.DrawingMlNamespace, color.TextShapes[num17]);
                }
            }
            for (int num18 = 0; num18 < color.ImageShapes.Count; num18++)
            {
                if (color.ImageShapes[num18] != null)
                {
                    WritePercentage(writer, "a", "blue", DrawingXmlWriter2.DrawingMlNamespace, color.ImageShapes[num18]);
                }
            }
            for (int num19 = 0; num19 < color.LineShapes.Count; num19++)
            {
                if (color.LineShapes[num19] != null)
                {
                    WritePercentage(writer, "a", "blueMod", DrawingXmlWriter2.DrawingMlNamespace, color.LineShapes[num19]);
                }
            }
            for (int num20 = 0; num20 < color.AreaShapes.Count; num20++)
            {
                if (color.AreaShapes[num20] != null)
                {
                    WritePercentage(writer, "a", "blueOff", DrawingXmlWriter2.DrawingMlNamespace, color.AreaShapes[num20]);
                }
            }
            // Notes and Annotations close the sequence as gamma and invGamma. Moving any of these
            // loop blocks changes the element order in every serialized system color.
            for (int num21 = 0; num21 < color.Notes.Count; num21++)
            {
                if (color.Notes[num21] != null)
                {
                    WriteGamma(writer, "a", "gamma", DrawingXmlWriter2.DrawingMlNamespace, color.Notes[num21]);
                }
            }
            for (int num22 = 0; num22 < color.Annotations.Count; num22++)
            {
                if (color.Annotations[num22] != null)
                {
                    WriteInverseGamma(writer, "a", "invGamma", DrawingXmlWriter2.DrawingMlNamespace, color.Annotations[num22]);
                }
            }
            // Closes the color element opened at the top. If every list is empty, the result
            // carries only val, plus lastClr when Payload is set.
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes a scheme color element from the lighter container type. Unlike WriteSystemColor,
        /// each list is null-checked, so a missing list is skipped instead of throwing, and no
        /// lastClr attribute is written. The child order also differs: shade, alpha, lum, lumMod
        /// and lumOff come before tint, comp, inv and gray, so the same transforms serialize in a
        /// different sequence here than in the system and preset writers.
        /// </summary>
        public static void WriteSchemeColor(XmlWriter writer, string prefix, string localName, string namespaceUri, DrawingContainerLite color)
        {
            WriteStartElementWithNamespace(writer, prefix, localName, namespaceUri);
            writer.WriteAttributeString("val", color.Theme.ToString());
            // A null list and an empty list give the same output, which is no children of that
            // kind. Null entries within a list are skipped as well.
            if (color.Items != null)
            {
                for (int i = 0; i < color.Items.Count; i++)
                {
                    if (color.Items[i] != null)
                    {
                        WriteFraction(writer, "a", "shade", DrawingXmlWriter2.DrawingMlNamespace, color.Items[i]);
                    }
                }
            }
            // Outlines produce alpha directly after shade in this writer, whereas WriteSystemColor
            // writes alpha after gray.
            if (color.Outlines != null)
            {
                for (int j = 0; j < color.Outlines.Count; j++)
                {
                    if (color.Outlines[j] != null)
                    {
                        WriteFraction(writer, "a", "alpha", DrawingXmlWriter2.DrawingMlNamespace, color.Outlines[j]);
                    }
                }
            }
            // The luminance trio (lum from BottomShapes, lumMod from FrontShapes, lumOff from
            // BackShapes) is written before tint here. Moving these blocks changes the serialized
            // order of every scheme color.
            if (color.BottomShapes != null)
            {
                for (int k = 0; k < color.BottomShapes.Count; k++)
                {
                    if (color.BottomShapes[k] != null)
                    {
                        WritePercentage(writer, "a", "lum", DrawingXmlWriter2.DrawingMlNamespace, color.BottomShapes[k]);
                    }
                }
            }
            if (color.FrontShapes != null)
            {
                for (int l = 0; l < color.FrontShapes.Count; l++)
                {
                    if (color.FrontShapes[l] != null)
                    {
                        WritePercentage(writer, "a", "lumMod", DrawingXmlWriter2.DrawingMlNamespace, color.FrontShapes[l]);
                    }
                }
            }
            if (color.BackShapes != null)
            {
                for (int m = 0; m < color.BackShapes.Count; m++)
                {
                    if (color.BackShapes[m] != null)
                    {
                        WritePercentage(writer, "a", "lumOff", DrawingXmlWriter2.DrawingMlNamespace, color.BackShapes[m]);
                    }
                }
            }
            // RootItems produce tint only after the shade, alpha and luminance blocks, so a scheme
            // color's tint always follows them in the output.
            if (color.RootItems != null)
            {
                for (int n = 0; n < color.RootItems.Count; n++)
                {
                    if (color.RootItems[n] != null)
                    {
                        WriteFraction(writer, "a", "tint", DrawingXmlWriter2.DrawingMlNamespace, color.RootItems[n]);
                    }
                }
            }
            // Markers, Labels and Groups give comp, inv and gray through the same helpers the
            // system color writer uses.
            if (color.Markers != null)
            {
                for (int num = 0; num < color.Markers.Count; num++)
                {
                    if (color.Markers[num] != null)
                    {
                        WriteComplement(writer, "a", "comp", DrawingXmlWriter2.DrawingMlNamespace, color.Markers[num]);
                    }
                }
            }
            if (color.Labels != null)
            {
                for (int num2 = 0; num2 < color.Labels.Count; num2++)
                {
                    if (color.Labels[num2] != null)
                    {
                        WriteInverse(writer, "a", "inv", DrawingXmlWriter2.DrawingMlNamespace, color.Labels[num2]);
                    }
                }
            }
            if (color.Groups != null)
            {
                for (int num3 = 0; num3 < color.Groups.Count; num3++)
                {
                    if (color.Groups[num3] != null)
                    {
                        WriteGrayscale(writer, "a", "gray", DrawingXmlWriter2.DrawingMlNamespace, color.Groups[num3]);
                    }
                }
            }
            // Fills give alphaMod through WriteModulation and Strokes give alphaOff through
            // WriteOffset. The same mapping holds in WriteSystemColor.
            if (color.Fills != null)
            {
                for (int num4 = 0; num4 < color.Fills.Count; num4++)
                {
                    if (color.Fills[num4] != null)
                    {
                        WriteModulation(writer, "a", "alphaMod", DrawingXmlWriter2.DrawingMlNamespace, color.Fills[num4]);
                    }
                }
            }
            if (color.Strokes != null)
            {
                for (int num5 = 0; num5 < color.Strokes.Count; num5++)
                {
                    if (color.Strokes[num5] != null)
                    {
                        WriteOffset(writer, "a", "alphaOff", DrawingXmlWriter2.DrawingMlNamespace, color.Strokes[num5]);
                    }
                }
            }
            // The hue group follows: Shadows give hue, Effects give hueMod and Connectors give
            // hueOff.
            if (color.Shadows != null)
            {
                for (int num6 = 0; num6 < color.Shadows.Count; num6++)
                {
                    if (color.Shadows[num6] != null)
                    {
                        WriteHue(writer, "a", "hue", DrawingXmlWriter2.DrawingMlNamespace, color.Shadows[num6]);
                    }
                }
            }
            if (color.Effects != null)
            {
                for (int num7 = 0; num7 < color.Effects.Count; num7++)
                {
                    if (color.Effects[num7] != null)
                    {
                        WriteModulation(writer, "a", "hueMod", DrawingXmlWriter2.DrawingMlNamespace, color.Effects[num7]);
                    }
                }
            }
            if (color.Connectors != null)
            {
                for (int num8 = 0; num8 < color.Connectors.Count; num8++)
                {
                    if (color.Connectors[num8] != null)
                    {
                        WriteHueOffset(writer, "a", "hueOff", DrawingXmlWriter2.DrawingMlNamespace, color.Connectors[num8]);
                    }
                }
            }
            // The saturation trio uses WritePercentage. LeftShapes, RightShapes and TopShapes give
            // sat, satMod and satOff.
            if (color.LeftShapes != null)
            {
                for (int num9 = 0; num9 < color.LeftShapes.Count; num9++)
                {
                    if (color.LeftShapes[num9] != null)
                    {
                        WritePercentage(writer, "a", "sat", DrawingXmlWriter2.DrawingMlNamespace, color.LeftShapes[num9]);
                    }
                }
            }
            if (color.RightShapes != null)
            {
                for (int num10 = 0; num10 < color.RightShapes.Count; num10++)
                {
                    if (color.RightShapes[num10] != null)
                    {
                        WritePercentage(writer, "a", "satMod", DrawingXmlWriter2.DrawingMlNamespace, color.RightShapes[num10]);
                    }
                }
            }
            if (color.TopShapes != null)
            {
                for (int num11 = 0; num11 < color.TopShapes.Count; num11++)
                {
                    if (color.TopShapes[num11] != null)
                    {
                        WritePercentage(writer, "a", "satOff", DrawingXmlWriter2.DrawingMlNamespace, color.TopShapes[num11]);
                    }
                }
            }
            // The red, green and blue triples follow in the same property-to-element mapping as
            // WriteSystemColor. Only the added null guards differ.
            if (color.InnerShapes != null)
            {
                for (int num12 = 0; num12 < color.InnerShapes.Count; num12++)
                {
                    if (color.InnerShapes[num12] != null)
                    {
                        WritePercentage(writer, "a", "red", DrawingXmlWriter2.DrawingMlNamespace, color.InnerShapes[num12]);
                    }
                }
            }
            if (color.OuterShapes != null)
            {
                for (int num13 = 0; num13 < color.OuterShapes.Count; num13++)
                {
                    if (color.OuterShapes[num13] != null)
                    {
                        WritePercentage(writer, "a", "redMod", DrawingXmlWriter2.DrawingMlNamespace, color.OuterShapes[num13]);
                    }
                }
            }
            if (color.HeaderShapes != null)
            {
                for (int num14 = 0; num14 < color.HeaderShapes.Count; num14++)
                {
                    if (color.HeaderShapes[num14] != null)
                    {
                        WritePercentage(writer, "a", "redOff", DrawingXmlWriter2.DrawingMlNamespace, color.HeaderShapes[num14]);
                    }
                }
            }
            if (color.FooterShapes != null)
            {
                for (int num15 = 0; num15 < color.FooterShapes.Count; num15++)
                {
                    if (color.FooterShapes[num15] != null)
                    {
                        WritePercentage(writer, "a", "green", DrawingXmlWriter2.DrawingMlNamespace, color.FooterShapes[num15]);
                    }
                }
            }
            if (color.MarkerShapes != null)
            {
                for (int num16 = 0; num16 < color.MarkerShapes.Count; num16++)
                {
                    if (color.MarkerShapes[num16] != null)
                    {
                        WritePercentage(writer, "a", "greenMod", DrawingXmlWriter2.DrawingMlNamespace, color.MarkerShapes[num16]);
                    }
                }
            }
            if (color.TextShapes != null)
            {
                for (int num17 = 0; num17 < color.TextShapes.Count; num17++)
                {
                    if (color.TextShapes[num17] != null)
                    {
                        WritePercentage(writer, "a", "greenOff", DrawingXmlWriter2.DrawingMlNamespace, color.TextShapes[num17]);
                    }
                }
            }
            if (color.ImageShapes != null)
            {
                for (int num18 = 0; num18 < color.ImageShapes.Count; num18++)
                {
                    if (color.ImageShapes[num18] != null)
                    {
                        WritePercentage(writer, "a", "blue", DrawingXmlWriter2.DrawingMlNamespace, color.ImageShapes[num18]);
                    }
                }
            }
            if (color.LineShapes != null)
            {
                for (int num19 = 0; num19 < color.LineShapes.Count; num19++)
                {
                    if (color.LineShapes[num19] != null)
                    {
                        WritePercentage(writer, "a", "blueMod", DrawingXmlWriter2.DrawingMlNamespace, color.LineShapes[num19]);
                    }
                }
            }
            if (color.AreaShapes != null)
            {
                for (int num20 = 0; num20 < color.AreaShapes.Count; num20++)
                {
                    if (color.AreaShapes[num20] != null)
                    {
                        WritePercentage(writer, "a", "blueOff", DrawingXmlWriter2.DrawingMlNamespace, color.AreaShapes[num20]);
                    }
                }
            }
            // Notes and Annotations end the sequence as gamma and invGamma, matching the tail of
            // the other two color writers.
            if (color.Notes != null)
            {
                for (int num21 = 0; num21 < color.Notes.Count; num21++)
                {
                    if (color.Notes[num21] != null)
                    {
                        WriteGamma(writer, "a", "gamma", DrawingXmlWriter2.DrawingMlNamespace, color.Notes[num21]);
                    }
                }
            }
            if (color.Annotations != null)
            {
                for (int num22 = 0; num22 < color.Annotations.Count; num22++)
                {
                    if (color.Annotations[num22] != null)
                    {
                        WriteInverseGamma(writer, "a", "invGamma", DrawingXmlWriter2.DrawingMlNamespace, color.Annotations[num22]);
                    }
                }
            }
            // Closes the scheme color element. When every list is null or empty, the element has
            // only its val attribute.
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes a preset color element. val comes from ThemeSettings, and the children follow the
        /// same element sequence as WriteSystemColor: tint, shade, comp, inv, gray, alpha,
        /// alphaMod, alphaOff, hue, hueMod, hueOff, then the sat, lum, red, green and blue triples,
        /// then gamma and invGamma. As in the system writer, no list is null-checked, so each must
        /// exist. Null entries are skipped.
        /// </summary>
        public static void WritePresetColor(XmlWriter writer, string prefix, string localName, string namespaceUri, DrawingModelCollections color)
        {
            WriteStartElementWithNamespace(writer, prefix, localName, namespaceUri);
            // Only val is written as an attribute; there is no lastClr counterpart for preset
            // colors.
            writer.WriteAttributeString("val", color.ThemeSettings.ToString());
            // ShapeEntries produce tint and GroupEntries produce shade. The entry-list names say
            // nothing about the element, so rely on the element name given to each helper.
            for (int i = 0; i < color.ShapeEntries.Count; i++)
            {
                if (color.ShapeEntries[i] != null)
                {
                    WriteFraction(writer, "a", "tint", DrawingXmlWriter2.DrawingMlNamespace, color.ShapeEntries[i]);
                }
            }
            for (int j = 0; j < color.GroupEntries.Count; j++)
            {
                if (color.GroupEntries[j] != null)
                {
                    WriteFraction(writer, "a", "shade", DrawingXmlWriter2.DrawingMlNamespace, color.GroupEntries[j]);
                }
            }
            for (int k = 0; k < color.ChartEntries.Count; k++)
            {
                if (color.ChartEntries[k] != null)
                {
                    WriteComplement(writer, "a", "comp", DrawingXmlWriter2.DrawingMlNamespace, color.ChartEntries[k]);
                }
            }
            for (int l = 0; l < color.TextEntries.Count; l++)
            {
                if (color.TextEntries[l] != null)
                {
                    WriteInverse(writer, "a", "inv", DrawingXmlWriter2.DrawingMlNamespace, color.TextEntries[l]);
                }
            }
            // FillEntries give gray and FrameEntries give alpha. Only the list names differ from
            // the system color writer; the element sequence is the same.
            for (int m = 0; m < color.FillEntries.Count; m++)
            {
                if (color.FillEntries[m] != null)
                {
                    WriteGrayscale(writer, "a", "gray", DrawingXmlWriter2.DrawingMlNamespace, color.FillEntries[m]);
                }
            }
            for (int n = 0; n < color.FrameEntries.Count; n++)
            {
                if (color.FrameEntries[n] != null)
                {
                    WriteFraction(writer, "a", "alpha", DrawingXmlWriter2.DrawingMlNamespace, color.FrameEntries[n]);
                }
            }
            // PathEntries give alphaMod, GuideEntries alphaOff, LayerEntries hue, AltPathEntries
            // hueMod and HyperlinkEntries hueOff.
            for (int num = 0; num < color.PathEntries.Count; num++)
            {
                if (color.PathEntries[num] != null)
                {
                    WriteModulation(writer, "a", "alphaMod", DrawingXmlWriter2.DrawingMlNamespace, color.PathEntries[num]);
                }
            }
            for (int num2 = 0; num2 < color.GuideEntries.Count; num2++)
            {
                if (color.GuideEntries[num2] != null)
                {
                    WriteOffset(writer, "a", "alphaOff", DrawingXmlWriter2.DrawingMlNamespace, color.GuideEntries[num2]);
                }
            }
            for (int num3 = 0; num3 < color.LayerEntries.Count; num3++)
            {
                if (color.LayerEntries[num3] != null)
                {
                    WriteHue(writer, "a", "hue", DrawingXmlWriter2.DrawingMlNamespace, color.LayerEntries[num3]);
                }
            }
            for (int num4 = 0; num4 < color.AltPathEntries.Count; num4++)
            {
                if (color.AltPathEntries[num4] != null)
                {
                    WriteModulation(writer, "a", "hueMod", DrawingXmlWriter2.DrawingMlNamespace, color.AltPathEntries[num4]);
                }
            }
            for (int num5 = 0; num5 < color.HyperlinkEntries.Count; num5++)
            {
                if (color.HyperlinkEntries[num5] != null)
                {
                    WriteHueOffset(writer, "a", "hueOff", DrawingXmlWriter2.DrawingMlNamespace, color.HyperlinkEntries[num5]);
                }
            }
            // The segment lists all go through WritePercentage. Line, Arc and Curve give the sat
            // trio, and Cubic, Quad and Close give the lum trio.
            for (int num6 = 0; num6 < color.LineSegments.Count; num6++)
            {
                if (color.LineSegments[num6] != null)
                {
                    WritePercentage(writer, "a", "sat", DrawingXmlWriter2.DrawingMlNamespace, color.LineSegments[num6]);
                }
            }
            for (int num7 = 0; num7 < color.ArcSegments.Count; num7++)
            {
                if (color.ArcSegments[num7] != null)
                {
                    WritePercentage(writer, "a", "satMod", DrawingXmlWriter2.DrawingMlNamespace, color.ArcSegments[num7]);
                }
            }
            for (int num8 = 0; num8 < color.CurveSegments.Count; num8++)
            {
                if (color.CurveSegments[num8] != null)
                {
                    WritePercentage(writer, "a", "satOff", DrawingXmlWriter2.DrawingMlNamespace, color.CurveSegments[num8]);
                }
            }
            for (int num9 = 0; num9 < color.CubicSegments.Count; num9++)
            {
                if (color.CubicSegments[num9] != null)
                {
                    WritePercentage(writer, "a", "lum", DrawingXmlWriter2.DrawingMlNamespace, color.CubicSegments[num9]);
                }
            }
            for (int num10 = 0; num10 < color.QuadSegments.Count; num10++)
            {
                if (color.QuadSegments[num10] != null)
                {
                    WritePercentage(writer, "a", "lumMod", DrawingXmlWriter2.DrawingMlNamespace, color.QuadSegments[num10]);
                }
            }
            for (int num11 = 0; num11 < color.CloseSegments.Count; num11++)
            {
                if (color.CloseSegments[num11] != null)
                {
                    WritePercentage(writer, "a", "lumOff", DrawingXmlWriter2.DrawingMlNamespace, color.CloseSegments[num11]);
                }
            }
            // Move, Start and End segments give the red trio. Left, Right and Top give the green
            // trio. Bottom, Inner and Outer give the blue trio.
            for (int num12 = 0; num12 < color.MoveSegments.Count; num12++)
            {
                if (color.MoveSegments[num12] != null)
                {
                    WritePercentage(writer, "a", "red", DrawingXmlWriter2.DrawingMlNamespace, color.MoveSegments[num12]);
                }
            }
            for (int num13 = 0; num13 < color.StartSegments.Count; num13++)
            {
                if (color.StartSegments[num13] != null)
                {
                    WritePercentage(writer, "a", "redMod", DrawingXmlWriter2.DrawingMlNamespace, color.StartSegments[num13]);
                }
            }
            for (int num14 = 0; num14 < color.EndSegments.Count; num14++)
            {
                if (color.EndSegments[num14] != null)
                {
                    WritePercentage(writer, "a", "redOff", DrawingXmlWriter2.DrawingMlNamespace, color.EndSegments[num14]);
                }
            }
            for (int num15 = 0; num15 < color.LeftSegments.Count; num15++)
            {
                if (color.LeftSegments[num15] != null)
                {
                    WritePercentage(writer, "a", "green", DrawingXmlWriter2.DrawingMlNamespace, color.LeftSegments[num15]);
                }
            }
            for (int num16 = 0; num16 < color.RightSegments.Count; num16++)
            {
                if (color.RightSegments[num16] != null)
                {
                    WritePercentage(writer, "a", "greenMod", DrawingXmlWriter2.DrawingMlNamespace, color.RightSegments[num16]);
                }
            }
            for (int num17 = 0; num17 < color.TopSegments.Count; num17++)
            {
                if (color.TopSegments[num17] != null)
                {
                    WritePercentage(writer, "a", "greenOff", DrawingXmlWriter2.DrawingMlNamespace, color.TopSegments[num17]);
                }
            }
            for (int num18 = 0; num18 < color.BottomSegments.Count; num18++)
            {
                if (color.BottomSegments[num18] != null)
                {
                    WritePercentage(writer, "a", "blue", DrawingXmlWriter2.DrawingMlNamespace, color.BottomSegments[num18]);
                }
            }
            for (int num19 = 0; num19 < color.InnerSegments.Count; num19++)
            {
                if (color.InnerSegments[num19] != null)
                {
                    WritePercentage(writer, "a", "blueMod", DrawingXmlWriter2.DrawingMlNamespace, color.InnerSegments[num19]);
                }
            }
            for (int num20 = 0; num20 < color.OuterSegments.Count; num20++)
            {
                if (color.OuterSegments[num20] != null)
                {
                    WritePercentage(writer, "a", "blueOff", DrawingXmlWriter2.DrawingMlNamespace, color.OuterSegments[num20]);
                }
            }
            // EffectEntries give gamma and ImageEntries give invGamma, the last children before
            // the element closes.
            for (int num21 = 0; num21 < color.EffectEntries.Count; num21++)
            {
                if (color.EffectEntries[num21] != null)
                {
                    WriteGamma(writer, "a", "gamma", DrawingXmlWriter2.DrawingMlNamespace, color.EffectEntries[num21]);
                }
            }
            for (int num22 = 0; num22 < color.ImageEntries.Count; num22++)
            {
                if (color.ImageEntries[num22] != null)
                {
                    WriteInverseGamma(writer, "a", "invGamma", DrawingXmlWriter2.DrawingMlNamespace, color.ImageEntries[num22]);
                }
            }
            // Closes the preset color element that was opened at the start of the method.
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes an extension-list container with one ext child for each non-null item, in list
        /// order. format is not read here; it is passed unchanged to WriteArtExtension for every
        /// item. Items must be a collection, and an empty one gives an empty container element.
        /// </summary>
        public static void WriteExtensionList(XmlWriter writer, string prefix, string localName, string namespaceUri, ShapeItemList extensions, FormatEntry format)
        {
            WriteStartElementWithNamespace(writer, prefix, localName, namespaceUri);
            for (int i = 0; i < extensions.Items.Count; i++)
            {
                if (extensions.Items[i] != null)
                {
                    WriteArtExtension(writer, "a", "ext", DrawingXmlWriter2.DrawingMlNamespace, extensions.Items[i], format);
                }
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes an SVG blip element that declares the asvg prefix and points to its image part
        /// through r:embed.
        /// </summary>
        public static void WriteSvgBlip(XmlWriter writer, string prefix, string localName, string namespaceUri, OoStyledModel blip)
        {
            WriteStartElementWithNamespace(writer, prefix, localName, namespaceUri);
            // Passing xmlns as the prefix with a null namespace makes XmlWriter emit an xmlns:asvg
            // declaration on this element. This puts the prefix in scope for the element and
            // anything written inside it.
            writer.WriteAttributeString("xmlns", "asvg", null, DrawingXmlWriter2.SvgNamespace);
            // The r attribute gets a null namespace, so XmlWriter looks up the r prefix among the
            // declarations already in scope. This method does not declare r, so an enclosing
            // element must already have bound it, or XmlWriter throws an ArgumentException for the
            // undefined prefix.
            writer.WriteAttributeString("r", "embed", null, blip.Description);
            writer.WriteEndElement();
        }

        public static void WriteSvgBlipEmpty(XmlWriter writer, string prefix, string localName, string namespaceUri, OoStyledModel blip)
        {
        }

        /// <summary>
        /// Writes a scale element with an sx child from Start and an sy child from End, both
        /// through WriteRatio. A null side omits its child, so with both null the element is empty.
        /// </summary>
        public static void WriteScale(XmlWriter writer, string prefix, string localName, string namespaceUri, ConnectorEnds scale)
        {
            WriteStartElementWithNamespace(writer, prefix, localName, namespaceUri);
            if (scale.Start != null)
            {
                WriteRatio(writer, "a", "sx", DrawingXmlWriter2.DrawingMlNamespace, scale.Start);
            }
            if (scale.End != null)
            {
                WriteRatio(writer, "a", "sy", DrawingXmlWriter2.DrawingMlNamespace, scale.End);
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes a 2D transform: the rot, flipH and flipV attributes first, then the off and ext
        /// children. The attributes must come before WritePoint or WriteExtent opens a child,
        /// because XmlWriter refuses new attributes once element content has started.
        /// </summary>
        public static void WriteTransform2D(XmlWriter writer, string prefix, string localName, string namespaceUri, LineEndSettings transform)
        {
            WriteStartElementWithNamespace(writer, prefix, localName, namespaceUri);
            // A Size of zero omits rot, so an unrotated transform has no rot attribute. Any
            // nonzero Size, including a negative one, is written with InvariantFormats.e.
            if (transform.Size != 0)
            {
                writer.WriteAttributeString("rot", transform.Size.ToString(InvariantFormats.e));
            }
            // flipH is written only when HeadEnabled is true, so its value is always "1" when
            // present. A false flag is expressed by leaving the attribute out.
            if (transform.HeadEnabled)
            {
                writer.WriteAttributeString("flipH", transform.HeadEnabled ? "1" : "0");
            }
            // flipV follows the same rule for TailEnabled: "1" when present, and absent when
            // false.
            if (transform.TailEnabled)
            {
                writer.WriteAttributeString("flipV", transform.TailEnabled ? "1" : "0");
            }
            // HeadStyle supplies the off child and TailStyle the ext child. Either may be null,
            // which leaves that child out, and off always comes before ext.
            if (transform.HeadStyle != null)
            {
                WritePoint(writer, "a", "off", DrawingXmlWriter2.DrawingMlNamespace, transform.HeadStyle);
            }
            if (transform.TailStyle != null)
            {
                WriteExtent(writer, "a", "ext", DrawingXmlWriter2.DrawingMlNamespace, transform.TailStyle);
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Group version of WriteTransform2D with the same attribute rules. It reads Weight for rot
        /// and StartEnabled and EndEnabled for the flips. It then writes up to four children in the
        /// order off, ext, chOff, chExt, each only when its source is non-null.
        /// </summary>
        public static void WriteGroupTransform2D(XmlWriter writer, string prefix, string localName, string namespaceUri, LineEndPair transform)
        {
            WriteStartElementWithNamespace(writer, prefix, localName, namespaceUri);
            // A Weight of zero omits rot. Any other value is written in full, so rotation is
            // absent or explicit and never written as "0".
            if (transform.Weight != 0)
            {
                writer.WriteAttributeString("rot", transform.Weight.ToString(InvariantFormats.e));
            }
            // As in WriteTransform2D, the flip attributes appear only for true values and so
            // always read "1".
            if (transform.StartEnabled)
            {
                writer.WriteAttributeString("flipH", transform.StartEnabled ? "1" : "0");
            }
            if (transform.EndEnabled)
            {
                writer.WriteAttributeString("flipV", transform.EndEnabled ? "1" : "0");
            }
            if (transform.StartHead != null)
            {
                WritePoint(writer, "a", "off", DrawingXmlWriter2.DrawingMlNamespace, transform.StartHead);
            }
            if (transform.StartTail != null)
            {
                WriteExtent(writer, "a", "ext", DrawingXmlWriter2.DrawingMlNamespace, transform.StartTail);
            }
            // EndHead and EndTail become chOff and chExt through the same WritePoint and
            // WriteExtent helpers as the outer off and ext. The element name alone separates child
            // coordinates from outer ones.
            if (transform.EndHead != null)
            {
                WritePoint(writer, "a", "chOff", DrawingXmlWriter2.DrawingMlNamespace, transform.EndHead);
            }
            if (transform.EndTail != null)
            {
                WriteExtent(writer, "a", "chExt", DrawingXmlWriter2.DrawingMlNamespace, transform.EndTail);
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes x, y and z from Primary, Secondary and Tertiary without omitting anything. Zero
        /// coordinates still appear, for example x="0", so the element always has all three
        /// attributes.
        /// </summary>
        public static void WritePoint3D(XmlWriter writer, string prefix, string localName, string namespaceUri, LongTriple point)
        {
            WriteStartElementWithNamespace(writer, prefix, localName, namespaceUri);
            writer.WriteAttributeString("x", point.Primary.ToString(InvariantFormats.e));
            writer.WriteAttributeString("y", point.Secondary.ToString(InvariantFormats.e));
            writer.WriteAttributeString("z", point.Tertiary.ToString(InvariantFormats.e));
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes dx, dy and dz from the same three slots of the second triple type. As with the
        /// point writer, zero components are written explicitly.
        /// </summary>
        public static void WriteVector3D(XmlWriter writer, string prefix, string localName, string namespaceUri, LongTriple2 vector)
        {
            WriteStartElementWithNamespace(writer, prefix, localName, namespaceUri);
            writer.WriteAttributeString("dx", vector.Primary.ToString(InvariantFormats.e));
            writer.WriteAttributeString("dy", vector.Secondary.ToString(InvariantFormats.e));
            writer.WriteAttributeString("dz", vector.Tertiary.ToString(InvariantFormats.e));
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes lat, lon and rev from an integer triple. All three are always present and use the
        /// same InvariantFormats.e formatting as the other numeric attributes.
        /// </summary>
        public static void WriteGeoPoint(XmlWriter writer, string prefix, string localName, string namespaceUri, IntTriple point)
        {
            WriteStartElementWithNamespace(writer, prefix, localName, namespaceUri);
            writer.WriteAttributeString("lat", point.Primary.ToString(InvariantFormats.e));
            writer.WriteAttributeString("lon", point.Secondary.ToString(InvariantFormats.e));
            writer.WriteAttributeString("rev", point.Tertiary.ToString(InvariantFormats.e));
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes a rectangle of four edge offsets, emitting l, t, r or b only when that edge's
        /// Value is nonzero. For example, Left 5000 with the other edges 0 gives only l="5000", and
        /// four zero edges give an element with no attributes at all. So zero and absent cannot be
        /// told apart in the output.
        /// </summary>
        public static void WriteRectangle(XmlWriter writer, string prefix, string localName, string namespaceUri, EdgeValues rect)
        {
            WriteStartElementWithNamespace(writer, prefix, localName, namespaceUri);
            if (rect.Left.Value != 0)
            {
                writer.WriteAttributeString("l", rect.Left.Value.ToString(InvariantFormats.e));
            }
            if (rect.Top.Value != 0)
            {
                writer.WriteAttributeString("t", rect.Top.Value.ToString(InvariantFormats.e));
            }
            if (rect.Right.Value != 0)
            {
                writer.WriteAttributeString("r", rect.Right.Value.ToString(InvariantFormats.e));
            }
            if (rect.Bottom.Value != 0)
            {
                writer.WriteAttributeString("b", rect.Bottom.Value.ToString(InvariantFormats.e));
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes a wrapper element whose color children come from six optional slots: Fill as
        /// scrgbClr, Line as srgbClr, Shadow as hslClr, Glow as sysClr, SoftEdge as schemeClr and
        /// ThreeD as prstClr. Each non-null slot writes its child in that fixed order. Nothing
        /// restricts the output to one child, so several set slots write several colors and no set
        /// slots leave the wrapper empty.
        /// </summary>
        public static void WriteColorChoice(XmlWriter writer, string prefix, string localName, string namespaceUri, GrapeCity.Documents.Excel.Drawing.OOModels.ShapeProperties choice)
        {
            WriteStartElementWithNamespace(writer, prefix, localName, namespaceUri);
            if (choice.Fill != null)
            {
                WriteRgbColor(writer, "a", "scrgbClr", DrawingXmlWriter2.DrawingMlNamespace, choice.Fill);
            }
            if (choice.Line != null)
            {
                WriteSrgbColor(writer, "a", "srgbClr", DrawingXmlWriter2.DrawingMlNamespace, choice.Line);
            }
            if (choice.Shadow != null)
            {
                WriteHslColor(writer, "a", "hslClr", DrawingXmlWriter2.DrawingMlNamespace, choice.Shadow);
            }
            // Glow goes to the system color writer, which needs every list present. SoftEdge goes
            // to the scheme color writer, which tolerates null lists.
            if (choice.Glow != null)
            {
                WriteSystemColor(writer, "a", "sysClr", DrawingXmlWriter2.DrawingMlNamespace, choice.Glow);
            }
            if (choice.SoftEdge != null)
            {
                WriteSchemeColor(writer, "a", "schemeClr", DrawingXmlWriter2.DrawingMlNamespace, choice.SoftEdge);
            }
            if (choice.ThreeD != null)
            {
                WritePresetColor(writer, "a", "prstClr", DrawingXmlWriter2.DrawingMlNamespace, choice.ThreeD);
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes a color list grouped by kind. All scrgbClr entries from ShapeStyles come first,
        /// then srgbClr from BodyStyles, hslClr from TextStyles, sysClr from LineStyles, schemeClr
        /// from FrameStyles and prstClr from DrawingModels. Because each kind has its own list, two
        /// BodyStyles entries and one FrameStyles entry always come out as srgbClr, srgbClr,
        /// schemeClr. All six lists must be non-null, and null entries are skipped.
        /// </summary>
        public static void WriteColorList(XmlWriter writer, string prefix, string localName, string namespaceUri, ShapeListSet colors)
        {
            WriteStartElementWithNamespace(writer, prefix, localName, namespaceUri);
            for (int i = 0; i < colors.ShapeStyles.Count; i++)
            {
                if (colors.ShapeStyles[i] != null)
                {
                    WriteRgbColor(writer, "a", "scrgbClr", DrawingXmlWriter2.DrawingMlNamespace, colors.ShapeStyles[i]);
                }
            }
            for (int j = 0; j < colors.BodyStyles.Count; j++)
            {
                if (colors.BodyStyles[j] != null)
                {
                    WriteSrgbColor(writer, "a", "srgbClr", DrawingXmlWriter2.DrawingMlNamespace, colors.BodyStyles[j]);
                }
            }
            for (int k = 0; k < colors.TextStyles.Count; k++)
            {
                if (colors.TextStyles[k] != null)
                {
                    WriteHslColor(writer, "a", "hslClr", DrawingXmlWriter2.DrawingMlNamespace, colors.TextStyles[k]);
                }
            }
            for (int l = 0; l < colors.LineStyles.Count; l++)
            {
                if (colors.LineStyles[l] != null)
                {
                    WriteSystemColor(writer, "a", "sysClr", DrawingXmlWriter2.DrawingMlNamespace, colors.LineStyles[l]);
                }
            }
            for (int m = 0; m < colors.FrameStyles.Count; m++)
            {
                if (colors.FrameStyles[m] != null)
                {
                    WriteSchemeColor(writer, "a", "schemeClr", DrawingXmlWriter2.DrawingMlNamespace, colors.FrameStyles[m]);
                }
            }
            for (int n = 0; n < colors.DrawingModels.Count; n++)
            {
                if (colors.DrawingModels[n] != null)
                {
                    WritePresetColor(writer, "a", "prstClr", DrawingXmlWriter2.DrawingMlNamespace, colors.DrawingModels[n]);
                }
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes a sound reference. embed comes from Text whenever Text is non-null, so an empty
        /// Text still yields embed="". name comes from AltText only when it is non-empty. builtIn
        /// appears only when Visible is true, so its value is always "1".
        /// </summary>
        public static void WriteSoundReference(XmlWriter writer, string prefix, string localName, string namespaceUri, TextSettings sound)
        {
            WriteStartElementWithNamespace(writer, prefix, localName, namespaceUri);
            if (sound.Text != null)
            {
                writer.WriteAttributeString("embed", sound.Text);
            }
            // Null and empty AltText are treated the same way, and both omit the name attribute.
            if (sound.AltText != "" && sound.AltText != null)
            {
                writer.WriteAttributeString("name", sound.AltText);
            }
            if (sound.Visible)
            {
                writer.WriteAttributeString("builtIn", sound.Visible ? "1" : "0");
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes a hyperlink element. It first declares the r namespace, then writes the
        /// relationship id, the optional string attributes and the flag attributes. The snd and
        /// extLst children come last. format is only passed through to WriteExtensionList.
        /// </summary>
        public static void WriteHyperlink(XmlWriter writer, string prefix, string localName, string namespaceUri, TextBodyProperties hyperlink, FormatEntry format)
        {
            WriteStartElementWithNamespace(writer, prefix, localName, namespaceUri);
            // The r prefix is declared on this element before r:id is written. The next attribute
            // passes a null namespace and depends on prefix lookup, so writing it before this
            // declaration would make the lookup fail unless an ancestor already binds r.
            writer.WriteAttributeString("xmlns", "r", null, DrawingXmlWriter2.RelationshipNamespace);
            // Name is written as r:id whenever it is non-null, even if empty. The string
            // attributes below skip empty values as well as null ones.
            if (hyperlink.Name != null)
            {
                writer.WriteAttributeString("r", "id", null, hyperlink.Name);
            }
            // Description maps to action, Hint to tgtFrame and Tooltip to tooltip. Each is omitted
            // when null or empty.
            if (hyperlink.Description != "" && hyperlink.Description != null)
            {
                writer.WriteAttributeString("action", hyperlink.Description);
            }
            if (hyperlink.Hint != "" && hyperlink.Hint != null)
            {
                writer.WriteAttributeString("tgtFrame", hyperlink.Hint);
            }
            if (hyperlink.Tooltip != "" && hyperlink.Tooltip != null)
            {
                writer.WriteAttributeString("tooltip", hyperlink.Tooltip);
            }
            // history is written only when Wrap is false, so when present its value is always "0".
            // A true Wrap is expressed by leaving the attribute out.
            if (!hyperlink.Wrap)
            {
                writer.WriteAttributeString("history", hyperlink.Wrap ? "1" : "0");
            }
            // highlightClick (from AutoFit) and endSnd (from Locked) follow the opposite rule.
            // They are written only when true, with the value "1".
            if (hyperlink.AutoFit)
            {
                writer.WriteAttributeString("highlightClick", hyperlink.AutoFit ? "1" : "0");
            }
            if (hyperlink.Locked)
            {
                writer.WriteAttributeString("endSnd", hyperlink.Locked ? "1" : "0");
            }
            // The children come only after every attribute: snd from TextSettings, then the
            // extension list from ItemList. Each is skipped when null.
            if (hyperlink.TextSettings != null)
            {
                WriteSoundReference(writer, "a", "snd", DrawingXmlWriter2.DrawingMlNamespace, hyperlink.TextSettings);
            }
            if (hyperlink.ItemList != null)
            {
                WriteExtensionList(writer, "a", "extLst", DrawingXmlWriter2.DrawingMlNamespace, hyperlink.ItemList, format);
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Opens an element, picking the XmlWriter overload based on which parts are present. Null
        /// and empty strings count the same for both tests. With no prefix and no namespace the
        /// element is unqualified. With a prefix, the three-argument form binds it to namespaceUri.
        /// For example, ("a", "off", uri) writes a:off and adds xmlns:a only when that binding is
        /// not already in scope.
        /// </summary>
        public static void WriteStartElementWithNamespace(XmlWriter writer, string prefix, string localName, string namespaceUri)
        {
            if (string.IsNullOrEmpty(prefix))
            {
                if (string.IsNullOrEmpty(namespaceUri))
                {
                    writer.WriteStartElement(localName);
                    // The early returns make the branches exclusive, so each call opens exactly
                    // one element and leaves the writer inside it for the caller's attributes.
                    return;
                }
                // With a namespace but no prefix, XmlWriter decides how to qualify the element: it
                // reuses a prefix already bound to that namespace or declares it as the default
                // namespace.
                writer.WriteStartElement(localName, namespaceUri);
                return;
            }
            writer.WriteStartElement(prefix, localName, namespaceUri);
        }

        /// <summary>
        /// Writes an element whose val is always present: "1" for true and "0" for false. Unlike
        /// the flag attributes elsewhere in this class, false is written explicitly here.
        /// </summary>
        public static void WriteBoolValue(XmlWriter writer, string prefix, string localName, string namespaceUri, BoolFlag value)
        {
            WriteStartElementWithNamespace(writer, prefix, localName, namespaceUri);
            writer.WriteAttributeString("val", value.Value ? "1" : "0");
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes val from the wrapper's Number, formatted with InvariantFormats.e. Zero is written
        /// too, so the attribute is never omitted.
        /// </summary>
        public static void WriteUnsignedIntValue(XmlWriter writer, string prefix, string localName, string namespaceUri, DoubleValue value)
        {
            WriteStartElementWithNamespace(writer, prefix, localName, namespaceUri);
            writer.WriteAttributeString("val", value.Number.ToString(InvariantFormats.e));
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes val from the wrapper's Index, using the same formatting and with no check for
        /// zero.
        /// </summary>
        public static void WriteSignedIntValue(XmlWriter writer, string prefix, string localName, string namespaceUri, UIntValue value)
        {
            WriteStartElementWithNamespace(writer, prefix, localName, namespaceUri);
            writer.WriteAttributeString("val", value.Index.ToString(InvariantFormats.e));
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes val from the wrapper's Count, always present, in the same format as the other
        /// single-value writers.
        /// </summary>
        public static void WriteDoubleValue(XmlWriter writer, string prefix, string localName, string namespaceUri, IntValue value)
        {
            WriteStartElementWithNamespace(writer, prefix, localName, namespaceUri);
            writer.WriteAttributeString("val", value.Count.ToString(InvariantFormats.e));
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes an element whose id attribute comes from Name. A null Name leaves the element
        /// without attributes, while an empty Name still writes id="".
        /// </summary>
        public static void WriteIdElement(XmlWriter writer, string prefix, string localName, string namespaceUri, StringValue value)
        {
            WriteStartElementWithNamespace(writer, prefix, localName, namespaceUri);
            if (value.Name != null)
            {
                writer.WriteAttributeString("id", value.Name);
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes one chart ext element. It declares c14 or c16 depending on AlignmentValue and
        /// writes uri from Guid. It then writes children for the parts that are set, in this order:
        /// the c15 flag element, an element chosen by the runtime type of Payload, the c14 pivot
        /// options from ColorValue, the c16 pivot options from AlignmentValue, and finally the
        /// c16r3 display options for a FlagHolder payload.
        /// </summary>
        public static void WriteChartExtension(XmlWriter writer, string prefix, string localName, string namespaceUri, ExtensionEntry extension)
        {
            WriteStartElementWithNamespace(writer, prefix, localName, namespaceUri);
            // AlignmentValue controls the declaration. When it is null, c14 is declared. When it
            // is non-null, c16 is declared, which is the same condition under which the
            // pivotOptions16 child is written below. Only one of the two prefixes is declared on
            // this element.
            if (extension.AlignmentValue == null)
            {
                writer.WriteAttributeString("xmlns", "c14", null, DrawingXmlWriter2.Chart14Namespace);
            }
            else
            {
                writer.WriteAttributeString("xmlns", "c16", null, DrawingXmlWriter2.Chart2014Uri);
            }
            // uri is omitted when Guid is null. It has to be written here, before any child,
            // because XmlWriter cannot add attributes after element content has begun.
            if (extension.Guid != null)
            {
                writer.WriteAttributeString("uri", extension.Guid);
            }
            // showDataLabelsRange is given its own namespace URI, so
            // WriteStartElementWithNamespace binds the c15 prefix on that child when no ancestor
            // already binds it.
            if (extension.Flag != null)
            {
                WriteBoolValue(writer, "c15", "showDataLabelsRange", DrawingXmlWriter2.Chart15Namespace, extension.Flag);
            }
            // Payload is checked against three types separately. A null Payload, or one of any
            // other type, produces none of these children. Each match uses as to pass on the typed
            // reference.
            if (extension.Payload is ReferenceHolder)
            {
                WriteChart14ShapeProperties(writer, "c14", "invertSolidFillFmt", DrawingXmlWriter2.Chart14Namespace, extension.Payload as ReferenceHolder);
            }
            // A FormulaHolder payload produces the c15 datalabelsRange element, again with its
            // namespace URI supplied explicitly.
            if (extension.Payload is FormulaHolder)
            {
                WriteDataLabelRange(writer, "c15", "datalabelsRange", DrawingXmlWriter2.Chart15Namespace, extension.Payload as FormulaHolder);
            }
            // WritePivotDropZones and WritePivotFieldOptions receive only a prefix and a local
            // name, with no namespace URI.
            if (extension.ColorValue != null)
            {
                WritePivotDropZones(writer, "c14", "pivotOptions", extension.ColorValue);
            }
            if (extension.AlignmentValue != null)
            {
                WritePivotFieldOptions(writer, "c16", "pivotOptions16", extension.AlignmentValue);
            }
            // A FlagHolder payload is handled last, after the pivot options, so its c16r3 element
            // is always the final child when present.
            if (extension.Payload is FlagHolder)
            {
                WriteDispNaAsBlankExt(writer, "c16r3", "dataDisplayOptions16", extension.Payload as FlagHolder);
            }
            // Closes the ext element. If none of the optional parts is set, it holds only the
            // namespace declaration and, when Guid is set, uri.
            writer.WriteEndElement();
        }
    }
}
