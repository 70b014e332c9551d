/*
 * Writes drawing models as DrawingML-style XML elements through a shared XmlWriter. Each public
 * method opens an element with the prefix, local name and namespace the caller gives, writes
 * attributes from the model, may nest child elements, and ends with WriteEndElement, so each call
 * closes the element it opened. WriteArtExtension looks at the model's runtime type and hands each
 * matching part to a nested writer. The three color writers emit their own attributes and then a
 * fixed sequence of child transform elements, built by the small single-value and empty-element
 * writers declared before them. Numbers are formatted through an invariant provider, and point and
 * extent coordinates are clamped before output.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Xml;

using GrapeCity.Documents.Excel.Drawing;
using GrapeCity.Documents.Excel.Drawing.OOModels;

namespace GrapeCity.Documents.Excel
{
    internal partial class DrawingXmlWriter2
    {
        /// <summary>
        /// ThreadStatic gives each thread its own copy of this and the four lists below. A field
        /// initializer would run only for the first thread, so on every other thread these fields
        /// start as null and must be created on that thread before use.
        /// </summary>
        [ThreadStatic]
        private static List<string> DrawingPartNames;

        [ThreadStatic]
        private static List<string> ChartPartNames;

        [ThreadStatic]
        private static List<string> ChartStylePartNames;

        [ThreadStatic]
        private static List<string> ColorStylePartNames;

        [ThreadStatic]
        private static List<string> SharedStringList;

        /// <summary>
        /// Writes one extension element. The optional uri attribute and raw Tag text come first,
        /// then at most one child per matching model type, then the element is closed. ctx is
        /// passed through to the nested writers that take it.
        /// </summary>
        public static void WriteArtExtension(XmlWriter xw, string prefix, string name, string ns, OoModelBase obj, FormatEntry ctx)
        {
            WriteStartElementWithNamespace(xw, prefix, name, ns);
            // The uri attribute is written before any content because XmlWriter rejects attributes
            // once child content or raw text has been written to the element.
            if (obj.ClassId != null)
            {
                xw.WriteAttributeString("uri", obj.ClassId);
            }

            if (obj.Tag != null)
            {
                // WriteRaw copies the text into the output without escaping. The string from Tag
                // must therefore already be well-formed markup that fits inside this element, or
                // the document becomes malformed. It lands ahead of any typed child written below.
                xw.WriteRaw(Convert.ToString(obj.Tag, InvariantFormats.Provider));
            }

            // These checks are separate ifs, not else-ifs. An obj that is an instance of more than
            // one of the tested types gets one child per matching type, in the order the checks
            // appear here. A type that matches none gets an element holding only the uri attribute
            // and raw text.
            if (obj is OoFillModel)
            {
                WriteScene3D(xw, "a14", "hiddenScene3d", Drawing2010MainUri, ((OoFillModel)obj).Fill, ctx);
            }

            if (obj is OoTextModel)
            {
                WriteCompatExtension(xw, (OoTextModel)obj, ctx);
            }

            if (obj is OoEffectModel)
            {
                WriteShape3D(xw, "a14", "hiddenSp3d", Drawing2010MainUri, ((OoEffectModel)obj).Effect, ctx);
            }

            if (obj is OoBorderModel)
            {
                WriteBackgroundFill(xw, "a14", "hiddenFill", Drawing2010MainUri, ((OoBorderModel)obj).Border, ctx);
            }

            if (obj is OoShadowModel)
            {
                WriteLine(xw, "a14", "hiddenLine", Drawing2010MainUri, ((OoShadowModel)obj).Shadow, ctx);
            }

            if (obj is OoTransformModel)
            {
                WriteCellRangeReference(xw, "a14", "cameraTool", Drawing2010MainUri, ((OoTransformModel)obj).Transform, ctx);
            }

            if (obj is OoGeometryModel)
            {
                // Unlike the calls above, this writer gets no ctx, only the Geometry value.
                WriteIdReference(xw, "a16", "creationId", Drawing2014MainUri, ((OoGeometryModel)obj).Geometry);
            }

            if (obj is OoStyledModel)
            {
                // The model itself is passed here rather than one of its properties.
                WriteSvgBlip(xw, "asvg", "svgBlip", SvgNamespace, (OoStyledModel)obj);
            }

            // Closes the element opened at the top of the method. The nested writers close their
            // own elements, so the nesting is back to where it started.
            xw.WriteEndElement();
        }

        /// <summary>
        /// Writes an a14:compatExt element in Drawing2010MainUri whose spid attribute comes from
        /// the model's Text. If Text is null, nothing is written, not even an empty element.
        /// </summary>
        private static void WriteCompatExtension(XmlWriter xw, OoTextModel obj, FormatEntry ctx)
        {
            if (obj.Text == null)
            {
                return;
            }

            xw.WriteStartElement("a14", "compatExt", Drawing2010MainUri);
            // StyleIdResolver.ResolveName maps the Text value to the string written as spid, using
            // ctx for the lookup.
            string id = StyleIdResolver.ResolveName(ctx, obj.Text);
            xw.WriteAttributeString("spid", id);
            xw.WriteEndElement();
        }

        /// <summary>
        /// This and the next two writers share one shape: a single element with a val attribute
        /// holding obj.Value. They differ only in the model type that selects the overload.
        /// </summary>
        public static void WriteHueOffset(XmlWriter xw, string prefix, string name, string ns, OoIntSettingA obj)
        {
            WriteStartElementWithNamespace(xw, prefix, name, ns);
            // Passing InvariantFormats.Provider makes the number's text independent of the
            // thread's current culture, so a file written under one culture reads the same under
            // another.
            xw.WriteAttributeString("val", obj.Value.ToString(InvariantFormats.Provider));
            xw.WriteEndElement();
        }

        public static void WriteHue(XmlWriter xw, string prefix, string name, string ns, OoIntSettingB obj)
        {
            WriteStartElementWithNamespace(xw, prefix, name, ns);
            xw.WriteAttributeString("val", obj.Value.ToString(InvariantFormats.Provider));
            xw.WriteEndElement();
        }

        public static void WritePercentage(XmlWriter xw, string prefix, string name, string ns, OoIntSettingC obj)
        {
            WriteStartElementWithNamespace(xw, prefix, name, ns);
            xw.WriteAttributeString("val", obj.Value.ToString(InvariantFormats.Provider));
            xw.WriteEndElement();
        }

        /// <summary>
        /// This and the next two writers read obj.Setting.Value rather than obj.Value, so
        /// obj.Setting must be set. A null Setting throws before the element is closed, leaving it
        /// open in the writer.
        /// </summary>
        public static void WriteModulation(XmlWriter xw, string prefix, string name, string ns, OoSettingGroupA obj)
        {
            WriteStartElementWithNamespace(xw, prefix, name, ns);
            xw.WriteAttributeString("val", obj.Setting.Value.ToString(InvariantFormats.Provider));
            xw.WriteEndElement();
        }

        public static void WriteOffset(XmlWriter xw, string prefix, string name, string ns, OoSettingGroupB obj)
        {
            WriteStartElementWithNamespace(xw, prefix, name, ns);
            xw.WriteAttributeString("val", obj.Setting.Value.ToString(InvariantFormats.Provider));
            xw.WriteEndElement();
        }

        public static void WriteFraction(XmlWriter xw, string prefix, string name, string ns, OoSettingGroupC obj)
        {
            WriteStartElementWithNamespace(xw, prefix, name, ns);
            xw.WriteAttributeString("val", obj.Setting.Value.ToString(InvariantFormats.Provider));
            xw.WriteEndElement();
        }

        /// <summary>
        /// Writes a ratio as two attributes: n from Start and d from End. The values are not
        /// checked, so a zero End is written as is.
        /// </summary>
        public static void WriteRatio(XmlWriter xw, string prefix, string name, string ns, OoLongRangeA obj)
        {
            WriteStartElementWithNamespace(xw, prefix, name, ns);
            xw.WriteAttributeString("n", obj.Start.ToString(InvariantFormats.Provider));
            xw.WriteAttributeString("d", obj.End.ToString(InvariantFormats.Provider));
            xw.WriteEndElement();
        }

        /// <summary>
        /// Writes x from Low and y from High after clamping each into the range between
        /// PointsToEmu(int.MinValue) and PointsToEmu(int.MaxValue).
        /// </summary>
        public static void WritePoint(XmlWriter xw, string prefix, string name, string ns, OoLongRangeB obj)
        {
            WriteStartElementWithNamespace(xw, prefix, name, ns);
            long x = obj.Low;
            long y = obj.High;
            // Min caps the value at the upper bound and Max then lifts it to the lower bound. A
            // Low of long.MaxValue comes out as PointsToEmu(int.MaxValue), a Low of long.MinValue
            // as PointsToEmu(int.MinValue), and values already inside the range pass through
            // unchanged.
            x = Math.Min(x, FormulaUtil.PointsToEmu(int.MaxValue));
            y = Math.Min(y, FormulaUtil.PointsToEmu(int.MaxValue));
            x = Math.Max(x, FormulaUtil.PointsToEmu(int.MinValue));
            y = Math.Max(y, FormulaUtil.PointsToEmu(int.MinValue));

            xw.WriteAttributeString("x", x.ToString(InvariantFormats.Provider));

            xw.WriteAttributeString("y", y.ToString(InvariantFormats.Provider));
            xw.WriteEndElement();
        }

        /// <summary>
        /// Writes the cx and cy attributes from Low and High, clamped with the same bounds and
        /// order of steps as WritePoint.
        /// </summary>
        public static void WriteExtent(XmlWriter xw, string prefix, string name, string ns, OoLongRangeC obj)
        {
            WriteStartElementWithNamespace(xw, prefix, name, ns);
            long cx = obj.Low;
            long cy = obj.High;
            cx = Math.Min(cx, FormulaUtil.PointsToEmu(int.MaxValue));
            cy = Math.Min(cy, FormulaUtil.PointsToEmu(int.MaxValue));
            cx = Math.Max(cx, FormulaUtil.PointsToEmu(int.MinValue));
            cy = Math.Max(cy, FormulaUtil.PointsToEmu(int.MinValue));

            xw.WriteAttributeString("cx", cx.ToString(InvariantFormats.Provider));

            xw.WriteAttributeString("cy", cy.ToString(InvariantFormats.Provider));
            xw.WriteEndElement();
        }

        /// <summary>
        /// This and the four writers below emit an element with no attributes or content. The obj
        /// parameter only picks the overload, which is why the unused-parameter warning is
        /// suppressed.
        /// </summary>
        [SuppressMessage("Style", "IDE0060:Remove unused parameter")]
        public static void WriteComplement(XmlWriter xw, string prefix, string name, string ns, OoEmptyModelA obj)
        {
            WriteStartElementWithNamespace(xw, prefix, name, ns);
            xw.WriteEndElement();
        }

        [SuppressMessage("Style", "IDE0060:Remove unused parameter")]
        public static void WriteInverse(XmlWriter xw, string prefix, string name, string ns, OoEmptyModelB obj)
        {
            WriteStartElementWithNamespace(xw, prefix, name, ns);
            xw.WriteEndElement();
        }

        [SuppressMessage("Style", "IDE0060:Remove unused parameter")]
        public static void WriteGrayscale(XmlWriter xw, string prefix, string name, string ns, OoEmptyModelC obj)
        {
            WriteStartElementWithNamespace(xw, prefix, name, ns);
            xw.WriteEndElement();
        }

        [SuppressMessage("Style", "IDE0060:Remove unused parameter")]
        public static void WriteGamma(XmlWriter xw, string prefix, string name, string ns, OoEmptyModelD obj)
        {
            WriteStartElementWithNamespace(xw, prefix, name, ns);
            xw.WriteEndElement();
        }

        [SuppressMessage("Style", "IDE0060:Remove unused parameter")]
        public static void WriteInverseGamma(XmlWriter xw, string prefix, string name, string ns, OoEmptyModelE obj)
        {
            WriteStartElementWithNamespace(xw, prefix, name, ns);
            xw.WriteEndElement();
        }

        /// <summary>
        /// Writes a color element with r, g and b attributes, then child transforms taken from the
        /// model's lists. Every child goes out with prefix a in DrawingMlNamespace, whatever prefix
        /// and ns the caller passed for the outer element.
        /// </summary>
        public static void WriteRgbColor(XmlWriter xw, string prefix, string name, string ns, OoDrawingModel obj)
        {
            WriteStartElementWithNamespace(xw, prefix, name, ns);
            // The three attributes are written before the loops because XmlWriter accepts no
            // attributes after the first child element. SettingAf, SettingAg and SettingAh must
            // each be non-null.
            xw.WriteAttributeString("r", obj.SettingAf.Value.ToString(InvariantFormats.Provider));
            xw.WriteAttributeString("g", obj.SettingAg.Value.ToString(InvariantFormats.Provider));
            xw.WriteAttributeString("b", obj.SettingAh.Value.ToString(InvariantFormats.Provider));
            // Each loop writes one child per non-null list entry and silently skips null entries.
            // An empty list adds nothing. Because the loops run one kind at a time, children come
            // out grouped by kind. For example, the two lists ShapeAnchors [t1, null, t2] and
            // ShapeOffsets [s1] produce tint, tint, shade.
            for (int i = 0; i < obj.ShapeAnchors.Count; i++)
            {
                if (obj.ShapeAnchors[i] != null)
                {
                    WriteFraction(xw, "a", "tint", DrawingMlNamespace, obj.ShapeAnchors[i]);
                }
            }

            for (int i = 0; i < obj.ShapeOffsets.Count; i++)
            {
                if (obj.ShapeOffsets[i] != null)
                {
                    WriteFraction(xw, "a", "shade", DrawingMlNamespace, obj.ShapeOffsets[i]);
                }
            }

            // Markers entries go through the empty-element writer, so they become a:comp elements
            // with no attributes.
            for (int i = 0; i < obj.Markers.Count; i++)
            {
                if (obj.Markers[i] != null)
                {
                    WriteComplement(xw, "a", "comp", DrawingMlNamespace, obj.Markers[i]);
                }
            }

            for (int i = 0; i < obj.NodesE.Count; i++)
            {
                if (obj.NodesE[i] != null)
                {
                    WriteInverse(xw, "a", "inv", DrawingMlNamespace, obj.NodesE[i]);
                }
            }

            for (int i = 0; i < obj.NodesF.Count; i++)
            {
                if (obj.NodesF[i] != null)
                {
                    WriteGrayscale(xw, "a", "gray", DrawingMlNamespace, obj.NodesF[i]);
                }
            }

            for (int i = 0; i < obj.AnchorOffsets.Count; i++)
            {
                if (obj.AnchorOffsets[i] != null)
                {
                    WriteFraction(xw, "a", "alpha", DrawingMlNamespace, obj.AnchorOffsets[i]);
                }
            }

            // The alphaMod children go through WriteModulation, which reads each entry's
            // Setting.Value. An entry whose Setting is null throws here.
            for (int i = 0; i < obj.SettingsI.Count; i++)
            {
                if (obj.SettingsI[i] != null)
                {
                    WriteModulation(xw, "a", "alphaMod", DrawingMlNamespace, obj.SettingsI[i]);
                }
            }

            for (int i = 0; i < obj.SettingsJ.Count; i++)
            {
                if (obj.SettingsJ[i] != null)
                {
                    WriteOffset(xw, "a", "alphaOff", DrawingMlNamespace, obj.SettingsJ[i]);
                }
            }

            // IntSettingsK and IntSettingsM both hold single-value models. They go through
            // WriteHue and WriteHueOffset, which write obj.Value directly.
            for (int i = 0; i < obj.IntSettingsK.Count; i++)
            {
                if (obj.IntSettingsK[i] != null)
                {
                    WriteHue(xw, "a", "hue", DrawingMlNamespace, obj.IntSettingsK[i]);
                }
            }

            for (int i = 0; i < obj.SettingsL.Count; i++)
            {
                if (obj.SettingsL[i] != null)
                {
                    WriteModulation(xw, "a", "hueMod", DrawingMlNamespace, obj.SettingsL[i]);
                }
            }

            for (int i = 0; i < obj.IntSettingsM.Count; i++)
            {
                if (obj.IntSettingsM[i] != null)
                {
                    WriteHueOffset(xw, "a", "hueOff", DrawingMlNamespace, obj.IntSettingsM[i]);
                }
            }

            // From here to the blueOff loop, every list goes through WritePercentage. Only the
            // element name changes: sat, satMod, satOff, lum, lumMod, lumOff, and the red, green
            // and blue triples.
            for (int i = 0; i < obj.ValuesN.Count; i++)
            {
                if (obj.ValuesN[i] != null)
                {
                    WritePercentage(xw, "a", "sat", DrawingMlNamespace, obj.ValuesN[i]);
                }
            }

            for (int i = 0; i < obj.ValuesO.Count; i++)
            {
                if (obj.ValuesO[i] != null)
                {
                    WritePercentage(xw, "a", "satMod", DrawingMlNamespace, obj.ValuesO[i]);
                }
            }

            for (int i = 0; i < obj.ValuesP.Count; i++)
            {
                if (obj.ValuesP[i] != null)
                {
                    WritePercentage(xw, "a", "satOff", DrawingMlNamespace, obj.ValuesP[i]);
                }
            }

            for (int i = 0; i < obj.ValuesQ.Count; i++)
            {
                if (obj.ValuesQ[i] != null)
                {
                    WritePercentage(xw, "a", "lum", DrawingMlNamespace, obj.ValuesQ[i]);
                }
            }

            for (int i = 0; i < obj.ValuesS.Count; i++)
            {
                if (obj.ValuesS[i] != null)
                {
                    WritePercentage(xw, "a", "lumMod", DrawingMlNamespace, obj.ValuesS[i]);
                }
            }

            for (int i = 0; i < obj.ValuesT.Count; i++)
            {
                if (obj.ValuesT[i] != null)
                {
                    WritePercentage(xw, "a", "lumOff", DrawingMlNamespace, obj.ValuesT[i]);
                }
            }

            for (int i = 0; i < obj.ValuesU.Count; i++)
            {
                if (obj.ValuesU[i] != null)
                {
                    WritePercentage(xw, "a", "red", DrawingMlNamespace, obj.ValuesU[i]);
                }
            }

            for (int i = 0; i < obj.ValuesV.Count; i++)
            {
                if (obj.ValuesV[i] != null)
                {
                    WritePercentage(xw, "a", "redMod", DrawingMlNamespace, obj.ValuesV[i]);
                }
            }

            for (int i = 0; i < obj.ValuesW.Count; i++)
            {
                if (obj.ValuesW[i] != null)
                {
                    WritePercentage(xw, "a", "redOff", DrawingMlNamespace, obj.ValuesW[i]);
                }
            }

            for (int i = 0; i < obj.ValuesX.Count; i++)
            {
                if (obj.ValuesX[i] != null)
                {
                    WritePercentage(xw, "a", "green", DrawingMlNamespace, obj.ValuesX[i]);
                }
            }

            for (int i = 0; i < obj.ValuesY.Count; i++)
            {
                if (obj.ValuesY[i] != null)
                {
                    WritePercentage(xw, "a", "greenMod", DrawingMlNamespace, obj.ValuesY[i]);
                }
            }

            for (int i = 0; i < obj.ValuesZ.Count; i++)
            {
                if (obj.ValuesZ[i] != null)
                {
                    WritePercentage(xw, "a", "greenOff", DrawingMlNamespace, obj.ValuesZ[i]);
                }
            }

            for (int i = 0; i < obj.ValuesAa.Count; i++)
            {
                if (obj.ValuesAa[i] != null)
                {
                    WritePercentage(xw, "a", "blue", DrawingMlNamespace, obj.ValuesAa[i]);
                }
            }

            for (int i = 0; i < obj.ValuesAb.Count; i++)
            {
                if (obj.ValuesAb[i] != null)
                {
                    WritePercentage(xw, "a", "blueMod", DrawingMlNamespace, obj.ValuesAb[i]);
                }
            }

            for (int i = 0; i < obj.ValuesAc.Count; i++)
            {
                if (obj.ValuesAc[i] != null)
                {
                    WritePercentage(xw, "a", "blueOff", DrawingMlNamespace, obj.ValuesAc[i]);
                }
            }

            // The last two kinds, gamma and invGamma, are written as empty elements after all
            // valued transforms.
            for (int i = 0; i < obj.ExtraListAd.Count; i++)
            {
                if (obj.ExtraListAd[i] != null)
                {
                    WriteGamma(xw, "a", "gamma", DrawingMlNamespace, obj.ExtraListAd[i]);
                }
            }

            for (int i = 0; i < obj.ExtraListAe.Count; i++)
            {
                if (obj.ExtraListAe[i] != null)
                {
                    WriteInverseGamma(xw, "a", "invGamma", DrawingMlNamespace, obj.ExtraListAe[i]);
                }
            }

            // Closes the outer color element after all children, balancing
            // WriteStartElementWithNamespace at the top.
            xw.WriteEndElement();
        }

        /// <summary>
        /// Writes a color whose val is the hex text of Payload. It also writes optional
        /// mc:Ignorable and a14:legacySpreadsheetColorIndex attributes, then the same child
        /// sequence and order as WriteRgbColor, read from this model's own lists.
        /// </summary>
        public static void WriteSrgbColor(XmlWriter xw, string prefix, string name, string ns, SheetDrawingModel obj)
        {
            WriteStartElementWithNamespace(xw, prefix, name, ns);
            if (obj.Payload != null)
            {
                // BitConverter.ToString gives uppercase hex pairs joined by dashes, and Replace
                // removes the dashes. For example, bytes 0x1F, 0x80, 0x00 become "1F-80-00" and
                // then "1F8000". The attribute is left out when Payload is null.
                xw.WriteAttributeString("val", BitConverter.ToString(obj.Payload).Replace("-", ""));
            }

            if (obj.Label != null)
            {
                // Label is written as an Ignorable attribute in MarkupCompatibilityNamespace.
                // XmlWriter declares that namespace on the element if it is not already in scope.
                xw.WriteAttributeString("mc", "Ignorable", MarkupCompatibilityNamespace, obj.Label);
            }

            if (obj.Order.HasValue)
            {
                // Order is written only when it has a value, and it is formatted with
                // CultureInfo.InvariantCulture, which matches the invariant formatting used
                // elsewhere.
                xw.WriteAttributeString("a14", "legacySpreadsheetColorIndex", Drawing2010MainUri, obj.Order.Value.ToString(CultureInfo.InvariantCulture));
            }

            // All attributes are done by this point. From here on, the loops write child elements
            // grouped by kind, and null entries are skipped in each list.
            for (int i = 0; i < obj.Anchors.Count; i++)
            {
                if (obj.Anchors[i] != null)
                {
                    WriteFraction(xw, "a", "tint", DrawingMlNamespace, obj.Anchors[i]);
                }
            }

            for (int i = 0; i < obj.Guides.Count; i++)
            {
                if (obj.Guides[i] != null)
                {
                    WriteFraction(xw, "a", "shade", DrawingMlNamespace, obj.Guides[i]);
                }
            }

            for (int i = 0; i < obj.Connectors.Count; i++)
            {
                if (obj.Connectors[i] != null)
                {
                    // Connectors and Groups go through the empty-element writers, so their entries
                    // add a:comp and a:inv with no attributes.
                    WriteComplement(xw, "a", "comp", DrawingMlNamespace, obj.Connectors[i]);
                }
            }

            for (int i = 0; i < obj.Groups.Count; i++)
            {
                if (obj.Groups[i] != null)
                {
                    WriteInverse(xw, "a", "inv", DrawingMlNamespace, obj.Groups[i]);
                }
            }

            for (int i = 0; i < obj.Legends.Count; i++)
            {
                if (obj.Legends[i] != null)
                {
                    WriteGrayscale(xw, "a", "gray", DrawingMlNamespace, obj.Legends[i]);
                }
            }

            for (int i = 0; i < obj.Notes.Count; i++)
            {
                if (obj.Notes[i] != null)
                {
                    WriteFraction(xw, "a", "alpha", DrawingMlNamespace, obj.Notes[i]);
                }
            }

            for (int i = 0; i < obj.Fills.Count; i++)
            {
                if (obj.Fills[i] != null)
                {
                    WriteModulation(xw, "a", "alphaMod", DrawingMlNamespace, obj.Fills[i]);
                }
            }

            for (int i = 0; i < obj.Borders.Count; i++)
            {
                if (obj.Borders[i] != null)
                {
                    WriteOffset(xw, "a", "alphaOff", DrawingMlNamespace, obj.Borders[i]);
                }
            }

            for (int i = 0; i < obj.Lines.Count; i++)
            {
                if (obj.Lines[i] != null)
                {
                    WriteHue(xw, "a", "hue", DrawingMlNamespace, obj.Lines[i]);
                }
            }

            for (int i = 0; i < obj.Shadows.Count; i++)
            {
                if (obj.Shadows[i] != null)
                {
                    WriteModulation(xw, "a", "hueMod", DrawingMlNamespace, obj.Shadows[i]);
                }
            }

            for (int i = 0; i < obj.Textures.Count; i++)
            {
                if (obj.Textures[i] != null)
                {
                    WriteHueOffset(xw, "a", "hueOff", DrawingMlNamespace, obj.Textures[i]);
                }
            }

            for (int i = 0; i < obj.Paths.Count; i++)
            {
                if (obj.Paths[i] != null)
                {
                    WritePercentage(xw, "a", "sat", DrawingMlNamespace, obj.Paths[i]);
                }
            }

            for (int i = 0; i < obj.Markers.Count; i++)
            {
                if (obj.Markers[i] != null)
                {
                    WritePercentage(xw, "a", "satMod", DrawingMlNamespace, obj.Markers[i]);
                }
            }

            for (int i = 0; i < obj.Labels.Count; i++)
            {
                if (obj.Labels[i] != null)
                {
                    WritePercentage(xw, "a", "satOff", DrawingMlNamespace, obj.Labels[i]);
                }
            }

            for (int i = 0; i < obj.Images.Count; i++)
            {
                if (obj.Images[i] != null)
                {
                    WritePercentage(xw, "a", "lum", DrawingMlNamespace, obj.Images[i]);
                }
            }

            for (int i = 0; i < obj.Tables.Count; i++)
            {
                if (obj.Tables[i] != null)
                {
                    WritePercentage(xw, "a", "lumMod", DrawingMlNamespace, obj.Tables[i]);
                }
            }

            for (int i = 0; i < obj.Charts.Count; i++)
            {
                if (obj.Charts[i] != null)
                {
                    WritePercentage(xw, "a", "lumOff", DrawingMlNamespace, obj.Charts[i]);
                }
            }

            for (int i = 0; i < obj.Bars.Count; i++)
            {
                if (obj.Bars[i] != null)
                {
                    WritePercentage(xw, "a", "red", DrawingMlNamespace, obj.Bars[i]);
                }
            }

            for (int i = 0; i < obj.Arrows.Count; i++)
            {
                if (obj.Arrows[i] != null)
                {
                    WritePercentage(xw, "a", "redMod", DrawingMlNamespace, obj.Arrows[i]);
                }
            }

            for (int i = 0; i < obj.Callouts.Count; i++)
            {
                if (obj.Callouts[i] != null)
                {
                    WritePercentage(xw, "a", "redOff", DrawingMlNamespace, obj.Callouts[i]);
                }
            }

            for (int i = 0; i < obj.Frames.Count; i++)
            {
                if (obj.Frames[i] != null)
                {
                    WritePercentage(xw, "a", "green", DrawingMlNamespace, obj.Frames[i]);
                }
            }

            for (int i = 0; i < obj.Hyperlinks.Count; i++)
            {
                if (obj.Hyperlinks[i] != null)
                {
                    WritePercentage(xw, "a", "greenMod", DrawingMlNamespace, obj.Hyperlinks[i]);
                }
            }

            for (int i = 0; i < obj.Comments.Count; i++)
            {
                if (obj.Comments[i] != null)
                {
                    WritePercentage(xw, "a", "greenOff", DrawingMlNamespace, obj.Comments[i]);
                }
            }

            for (int i = 0; i < obj.Cells.Count; i++)
            {
                if (obj.Cells[i] != null)
                {
                    WritePercentage(xw, "a", "blue", DrawingMlNamespace, obj.Cells[i]);
                }
            }

            for (int i = 0; i < obj.Fonts.Count; i++)
            {
                if (obj.Fonts[i] != null)
                {
                    WritePercentage(xw, "a", "blueMod", DrawingMlNamespace, obj.Fonts[i]);
                }
            }

            for (int i = 0; i < obj.Effects.Count; i++)
            {
                if (obj.Effects[i] != null)
                {
                    WritePercentage(xw, "a", "blueOff", DrawingMlNamespace, obj.Effects[i]);
                }
            }

            for (int i = 0; i < obj.Pictures.Count; i++)
            {
                if (obj.Pictures[i] != null)
                {
                    WriteGamma(xw, "a", "gamma", DrawingMlNamespace, obj.Pictures[i]);
                }
            }

            for (int i = 0; i < obj.Embeds.Count; i++)
            {
                if (obj.Embeds[i] != null)
                {
                    WriteInverseGamma(xw, "a", "invGamma", DrawingMlNamespace, obj.Embeds[i]);
                }
            }

            // Closes the outer element after the last child.
            xw.WriteEndElement();
        }

        /// <summary>
        /// Writes an HSL color: hue from Flags, sat from StartMarker.Value and lum from
        /// EndMarker.Value. It then writes the same child transforms, in the same order, as
        /// WriteSrgbColor, from lists with the same names on SheetDrawingInfo.
        /// </summary>
        public static void WriteHslColor(XmlWriter xw, string prefix, string name, string ns, SheetDrawingInfo obj)
        {
            WriteStartElementWithNamespace(xw, prefix, name, ns);
            // StartMarker and EndMarker must be non-null, because their Value is read while the
            // attributes are being written, before any child.
            xw.WriteAttributeString("hue", obj.Flags.ToString(InvariantFormats.Provider));
            xw.WriteAttributeString("sat", obj.StartMarker.Value.ToString(InvariantFormats.Provider));
            xw.WriteAttributeString("lum", obj.EndMarker.Value.ToString(InvariantFormats.Provider));
            // As in the other color writers, changing the order of these loops changes the order
            // of child elements in the output. The three methods currently emit the same sequence.
            for (int i = 0; i < obj.Anchors.Count; i++)
            {
                if (obj.Anchors[i] != null)
                {
                    WriteFraction(xw, "a", "tint", DrawingMlNamespace, obj.Anchors[i]);
                }
            }

            for (int i = 0; i < obj.Guides.Count; i++)
            {
                if (obj.Guides[i] != null)
                {
                    WriteFraction(xw, "a", "shade", DrawingMlNamespace, obj.Guides[i]);
                }
            }

            for (int i = 0; i < obj.Connectors.Count; i++)
            {
                if (obj.Connectors[i] != null)
                {
                    WriteComplement(xw, "a", "comp", DrawingMlNamespace, obj.Connectors[i]);
                }
            }

            for (int i = 0; i < obj.Groups.Count; i++)
            {
                if (obj.Groups[i] != null)
                {
                    WriteInverse(xw, "a", "inv", DrawingMlNamespace, obj.Groups[i]);
                }
            }

            for (int i = 0; i < obj.Legends.Count; i++)
            {
                if (obj.Legends[i] != null)
                {
                    WriteGrayscale(xw, "a", "gray", DrawingMlNamespace, obj.Legends[i]);
                }
            }

            for (int i = 0; i < obj.Notes.Count; i++)
            {
                if (obj.Notes[i] != null)
                {
                    WriteFraction(xw, "a", "alpha", DrawingMlNamespace, obj.Notes[i]);
                }
            }

            for (int i = 0; i < obj.Fills.Count; i++)
            {
                if (obj.Fills[i] != null)
                {
                    WriteModulation(xw, "a", "alphaMod", DrawingMlNamespace, obj.Fills[i]);
                }
            }

            for (int i = 0; i < obj.Borders.Count; i++)
            {
                if (obj.Borders[i] != null)
                {
                    WriteOffset(xw, "a", "alphaOff", DrawingMlNamespace, obj.Borders[i]);
                }
            }

            for (int i = 0; i < obj.Lines.Count; i++)
            {
                if (obj.Lines[i] != null)
                {
                    WriteHue(xw, "a", "hue", DrawingMlNamespace, obj.Lines[i]);
                }
            }

            for (int i = 0; i < obj.Shadows.Count; i++)
            {
                if (obj.Shadows[i] != null)
                {
                    WriteModulation(xw, "a", "hueMod", DrawingMlNamespace, obj.Shadows[i]);
                }
            }

            for (int i = 0; i < obj.Textures.Count; i++)
            {
                if (obj.Textures[i] != null)
                {
                    WriteHueOffset(xw, "a", "hueOff", DrawingMlNamespace, obj.Textures[i]);
                }
            }

            for (int i = 0; i < obj.Paths.Count; i++)
            {
                if (obj.Paths[i] != null)
                {
                    WritePercentage(xw, "a", "sat", DrawingMlNamespace, obj.Paths[i]);
                }
            }

            for (int i = 0; i < obj.Markers.Count; i++)
            {
                if (obj.Markers[i] != null)
                {
                    WritePercentage(xw, "a", "satMod", DrawingMlNamespace, obj.Markers[i]);
                }
            }

            for (int i = 0; i < obj.Labels.Count; i++)
            {
                if (obj.Labels[i] != null)
                {
                    WritePercentage(xw, "a", "satOff", DrawingMlNamespace, obj.Labels[i]);
                }
            }

            for (int i = 0; i < obj.Images.Count; i++)
            {
                if (obj.Images[i] != null)
                {
                    WritePercentage(xw, "a", "lum", DrawingMlNamespace, obj.Images[i]);
                }
            }

            for (int i = 0; i < obj.Tables.Count; i++)
            {
                if (obj.Tables[i] != null)
                {
                    WritePercentage(xw, "a", "lumMod", DrawingMlNamespace, obj.Tables[i]);
                }
            }

            for (int i = 0; i < obj.Charts.Count; i++)
            {
                if (obj.Charts[i] != null)
                {
                    WritePercentage(xw, "a", "lumOff", DrawingMlNamespace, obj.Charts[i]);
                }
            }

            for (int i = 0; i < obj.Bars.Count; i++)
            {
                if (obj.Bars[i] != null)
                {
                    WritePercentage(xw, "a", "red", DrawingMlNamespace, obj.Bars[i]);
                }
            }

            for (int i = 0; i < obj.Arrows.Count; i++)
            {
                if (obj.Arrows[i] != null)
                {
                    WritePercentage(xw, "a", "redMod", DrawingMlNamespace, obj.Arrows[i]);
                }
            }

            for (int i = 0; i < obj.Callouts.Count; i++)
            {
                if (obj.Callouts[i] != null)
                {
                    WritePercentage(xw, "a", "redOff", DrawingMlNamespace, obj.Callouts[i]);
                }
            }

            for (int i = 0; i < obj.Frames.Count; i++)
            {
                if (obj.Frames[i] != null)
                {
                    WritePercentage(xw, "a", "green", DrawingMlNamespace, obj.Frames[i]);
                }
            }

            for (int i = 0; i < obj.Hyperlinks.Count; i++)
            {
                if (obj.Hyperlinks[i] != null)
                {
                    WritePercentage(xw, "a", "greenMod", DrawingMlNamespace, obj.Hyperlinks[i]);
                }
            }

            for (int i = 0; i < obj.Comments.Count; i++)
            {
                if (obj.Comments[i] != null)
                {
                    WritePercentage(xw, "a", "greenOff", DrawingMlNamespace, obj.Comments[i]);
                }
            }

            for (int i = 0; i < obj.Cells.Count; i++)
            {
                if (obj.Cells[i] != null)
                {
                    WritePercentage(xw, "a", "blue", DrawingMlNamespace, obj.Cells[i]);
                }
            }

            for (int i = 0; i < obj.Fonts.Count; i++)
            {
                if (obj.Fonts[i] != null)
                {
                    WritePercentage(xw, "a", "blueMod", DrawingMlNamespace, obj.Fonts[i]);
                }
            }

            for (int i = 0; i < obj.Effects.Count; i++)
            {
                if (obj.Effects[i] != null)
                {
                    WritePercentage(xw, "a", "blueOff", DrawingMlNamespace, obj.Effects[i]);
                }
            }

            for (int i = 0; i < obj.Pictures.Count; i++)
            {
                if (obj.Pictures[i] != null)
                {
                    // The gamma and invGamma entries carry no data, so only their count and
                    // position in the output matter.
                    WriteGamma(xw, "a", "gamma", DrawingMlNamespace, obj.Pictures[i]);
                }
            }

            for (int i = 0; i < obj.Embeds.Count; i++)
            {
                if (obj.Embeds[i] != null)
                {
                    WriteInverseGamma(xw, "a", "invGamma", DrawingMlNamespace, obj.Embeds[i]);
                }
            }

            // Closes the HSL element opened at the start of the method.
            xw.WriteEndElement();
        }
    }
}
