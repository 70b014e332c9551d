/*
 * Parses chart drawing XML from an XmlReader into model objects: extension entries whose model
 * type is picked from a uri attribute, and colour elements together with their child transform
 * elements. Most readers share one pattern: start on an element, walk its attributes with
 * MoveToNextAttribute, return to the element with MoveToElement, and, when the element has
 * content, call Read until Depth falls back to the element's own depth. Small helpers such as
 * ReadModifierValue and ReadStringValue2 read only attributes and leave the reader on the child
 * element, so the caller's loop keeps advancing through that child's content and its siblings. The
 * five colour readers share one table that maps child names such as tint, shade, alphaMod and
 * lumOff onto these helpers; they differ only in the attributes they read and the lists they fill.
 */
using GrapeCity.Documents.Excel.Drawing.OOModels;
using System;
using System.Xml;

namespace GrapeCity.Documents.Excel
{
    internal partial class ChartXmlReader
    {
        /// <summary>
        /// On every path that returns normally, exactly one model is appended to extensionList. The
        /// subtype comes from the uri attribute, and known child elements fill that subtype's
        /// single property. An unmatched uri still yields a plain OoModelBase with ClassId holding
        /// the uri, so the entry is kept even when its content is not understood.
        /// </summary>
        public static void ReadExtension(XmlReader r, ShapeItemList extensionList)
        {
            // Default when the element carries no uri attribute; ClassId receives this default in
            // that case.
            string uri = "";
            // An element with no attributes and no content has nothing to read. It is still
            // recorded as a bare OoModelBase with ClassId left unset, so the number of list
            // entries still matches the number of extension elements read.
            if (r.IsEmptyElement && !r.HasAttributes)
            {
                extensionList.Items.Add(new OoModelBase());
                return;
            }

            // Only the local name is compared, so a uri attribute is matched whatever its prefix.
            // While the reader sits on an attribute, ReadContentAsString returns that attribute's
            // text.
            while (r.MoveToNextAttribute())
            {
                if (r.LocalName == "uri")
                    uri = r.ReadContentAsString();
            }
            // Moves back from the last attribute to the element, so that IsEmptyElement and Depth
            // below describe the element itself rather than an attribute node.
            r.MoveToElement();

            OoModelBase ext = null;
            // These comparisons use OrdinalIgnoreCase, so a uri that differs only in letter case
            // still selects the same subtype.
            if (string.Equals(uri, "{31F19639-BCED-4A60-ADC4-E9642A236FB7}", StringComparison.OrdinalIgnoreCase))
            {
                ext = new OoFillModel();
            }
            else if (string.Equals(uri, "{E45631CC-5BF2-4C18-A39C-3461C7D3F71A}", StringComparison.OrdinalIgnoreCase))
            {
                ext = new OoEffectModel();
            }
            else if (string.Equals(uri, "{909E8E84-426E-40DD-AFC4-6F175D3DCCD1}", StringComparison.OrdinalIgnoreCase))
            {
                ext = new OoBorderModel();
            }
            else if (string.Equals(uri, "{91240B29-F687-4F45-9708-019B960494DF}", StringComparison.OrdinalIgnoreCase))
            {
                ext = new OoShadowModel();
            }
            else if (string.Equals(uri, "{84589F7E-364E-4C9E-8A38-B11213B215E9}", StringComparison.OrdinalIgnoreCase))
            {
                ext = new OoTransformModel();
            }
            else if (string.Equals(uri, "{FF2B5EF4-FFF2-40B4-BE49-F238E27FC236}", StringComparison.OrdinalIgnoreCase))
            {
                ext = new OoGeometryModel();
            }
            else if (string.Equals(uri, "{63B3BB69-23CF-44E3-9099-C40C66FF867C}", StringComparison.OrdinalIgnoreCase))
            {
                ext = new OoTextModel();
            }
            else if (uri == "{96DAC541-7B7A-43D3-8B79-37D633B846F1}")
            {
                ext = new OoStyledModel();
            }
            else
                ext = new OoModelBase();

            // Set for every subtype, the OoModelBase fallback included, so an unrecognised
            // extension keeps its identifier.
            ext.ClassId = uri;

            r.MoveToElement();
            // Example: an element with a uri attribute but written as a self-closing tag passes
            // the first test. Because it is empty it has no children, so the model is added with
            // only ClassId set.
            if (r.IsEmptyElement)
            {
                extensionList.Items.Add(ext);
                return;
            }

            // Depth of the extension element itself. Its children are one level deeper, so coming
            // back to this depth means the closing tag has been reached. Example: an element at
            // depth 4 has children at 5 and its end tag at 4.
            int depth = r.Depth;
            bool bProcessed = false;

            // Each pass advances one node. The loop also ends when Read returns false at the end
            // of input.
            while (bProcessed || r.Read())
            {
                bProcessed = false;
                // Stops on the element's end tag, or on anything shallower, and leaves the reader
                // there.
                if (r.Depth <= depth)
                    break;

                // Only start elements are dispatched. Text, whitespace and end tags are passed
                // over, and element names that are not listed fall through to default.
                if (r.NodeType == XmlNodeType.Element)
                {
                    switch (r.LocalName)
                    {
                        // Each child name assumes the subtype chosen from the uri. For example,
                        // hiddenScene3d is stored into the OoFillModel created for the first uri.
                        // A child appearing under a different uri makes the cast throw
                        // InvalidCastException.
                        case "hiddenScene3d":
                            var ex1 = (OoFillModel)ext;
                            ex1.Fill = ReadScene3D(r);
                            break;
                        case "hiddenSp3d":
                            var ex2 = (OoEffectModel)ext;
                            ex2.Effect = ReadShape3D(r);
                            break;
                        case "hiddenFill":
                            var ex3 = (OoBorderModel)ext;
                            ex3.Border = ReadFillProperties(r);
                            break;
                        case "hiddenLine":
                            var ex4 = (OoShadowModel)ext;
                            ex4.Shadow = ReadLineProperties(r);
                            break;
                        case "cameraTool":
                            var ex5 = (OoTransformModel)ext;
                            ex5.Transform = ReadShapeCellRange(r);
                            break;
                        case "creationId":
                            var ex6 = (OoGeometryModel)ext;
                            ex6.Geometry = ReadShapeIdentity(r);
                            break;
                        case "compatExt":
                            var ex7 = (OoTextModel)ext;
                            // Unlike the other cases, ReadShapeId writes into the model itself
                            // instead of returning a value to assign.
                            ReadShapeId(r, ex7);
                            break;
                        case "svgBlip":
                            var ex8 = (OoStyledModel)ext;
                            // ReadEmbedId returns the embed attribute's text, or an empty string
                            // when that attribute is absent.
                            ex8.Description = ReadEmbedId(r);
                            break;
                        default:
                            break;
                    }
                }

                // Checked again after dispatch in case a handler has moved the reader out of the
                // extension element, so that the next Read does not carry on into a sibling.
                if (r.Depth <= depth)
                    break;
            }

            // MoveToElement changes position only when the reader is on an attribute. Here the
            // reader stays on the node that ended the loop.
            r.MoveToElement();
            // Appended only after all children are handled, so an exception thrown while reading a
            // child leaves no entry for this element in the list.
            extensionList.Items.Add(ext);
        }

        /// <summary>
        /// Returns the embed attribute's text. It returns an empty string when the element has no
        /// attributes or no embed attribute. Element content is not read, and the reader ends on
        /// the element.
        /// </summary>
        public static string ReadEmbedId(XmlReader r)
        {
            string embed = string.Empty;
            if (r.IsEmptyElement && !r.HasAttributes)
                return embed;

            while (r.MoveToNextAttribute())
            {
                if (r.LocalName == "embed")
                    embed = r.ReadContentAsString();
            }
            r.MoveToElement();
            return embed;
        }

        /// <summary>
        /// Copies the spid attribute into compatExt.Text. When spid is absent, Text keeps whatever
        /// it already held. On an attribute node, r.Value is the attribute's text, the same value
        /// ReadContentAsString would give.
        /// </summary>
        private static void ReadShapeId(XmlReader r, OoTextModel compatExt)
        {
            if (r.IsEmptyElement && !r.HasAttributes)
            {
                return;
            }
            while (r.MoveToNextAttribute())
            {
                if (r.LocalName == "spid")
                    compatExt.Text = r.Value;
            }

            r.MoveToElement();
        }

        /// <summary>
        /// Builds an OoIntSettingA from the val attribute, read by ReadContentAsInt; text that is
        /// not an integer makes the reader throw. The reader is returned to the element so the
        /// calling loop continues from there. Callers use it for hueOff.
        /// </summary>
        public static OoIntSettingA ReadIntValue2(XmlReader r)
        {
            OoIntSettingA ret = new OoIntSettingA();
            if (r.IsEmptyElement && !r.HasAttributes)
                return ret;

            while (r.MoveToNextAttribute())
            {
                if (r.LocalName == "val")
                    ret.Value = r.ReadContentAsInt();
            }

            r.MoveToElement();
            return ret;
        }

        /// <summary>
        /// Parses val the same way as ReadIntValue2 but produces an OoIntSettingB; the colour
        /// readers use it for hue children.
        /// </summary>
        public static OoIntSettingB ReadIntSetting(XmlReader r)
        {
            OoIntSettingB ret = new OoIntSettingB();
            if (r.IsEmptyElement && !r.HasAttributes)
                return ret;

            while (r.MoveToNextAttribute())
            {
                if (r.LocalName == "val")
                    ret.Value = r.ReadContentAsInt();
            }

            r.MoveToElement();
            return ret;
        }

        /// <summary>
        /// Converts the current node's Value with ParsePercentage. Callers invoke it while
        /// positioned on an attribute, so it converts that attribute's text. It never moves the
        /// reader, and that is what lets the callers' MoveToNextAttribute loops go on to the next
        /// attribute.
        /// </summary>
        public static OoIntSettingD ReadAttributeValue(XmlReader r)
        {
            OoIntSettingD ret = new OoIntSettingD();
            // On an attribute node IsEmptyElement is false, so calls made from the attribute loops
            // always get past this check.
            if (r.IsEmptyElement && !r.HasAttributes)
                return ret;

            // For an attribute node, Value is the attribute's text, which is handed to
            // ParsePercentage unchanged.
            if (r.Value != null)
                ret.Value = ParsePercentage(r.Value);

            return ret;
        }

        /// <summary>
        /// Parses the val attribute with ParsePercentage into an OoIntSettingC. The colour readers
        /// use it for the sat, lum, red, green and blue children and for their Mod and Off
        /// variants.
        /// </summary>
        public static OoIntSettingC ReadStringValue2(XmlReader r)
        {
            OoIntSettingC ret = new OoIntSettingC();
            if (r.IsEmptyElement && !r.HasAttributes)
                return ret;

            while (r.MoveToNextAttribute())
            {
                if (r.LocalName == "val")
                    ret.Value = ParsePercentage(r.Value);
            }

            r.MoveToElement();
            return ret;
        }

        /// <summary>
        /// While on val, ReadAttributeValue converts that attribute's text, and the resulting
        /// OoIntSettingD becomes Setting. Without a val attribute, Setting stays as constructed.
        /// Used for alphaMod and hueMod children.
        /// </summary>
        public static OoSettingGroupA ReadNestedValue(XmlReader r)
        {
            OoSettingGroupA ret = new OoSettingGroupA();
            if (r.IsEmptyElement && !r.HasAttributes)
                return ret;

            while (r.MoveToNextAttribute())
            {
                if (r.LocalName == "val")
                    ret.Setting = ReadAttributeValue(r);
            }

            r.MoveToElement();
            return ret;
        }

        /// <summary>
        /// Same attribute handling as ReadNestedValue but wrapped in an OoSettingGroupB; used for
        /// alphaOff children.
        /// </summary>
        public static OoSettingGroupB ReadOptionalValue(XmlReader r)
        {
            OoSettingGroupB ret = new OoSettingGroupB();
            if (r.IsEmptyElement && !r.HasAttributes)
                return ret;

            while (r.MoveToNextAttribute())
            {
                if (r.LocalName == "val")
                    ret.Setting = ReadAttributeValue(r);
            }

            r.MoveToElement();
            return ret;
        }

        /// <summary>
        /// Same attribute handling again, wrapped in an OoSettingGroupC; used for tint, shade and
        /// alpha children.
        /// </summary>
        public static OoSettingGroupC ReadModifierValue(XmlReader r)
        {
            OoSettingGroupC ret = new OoSettingGroupC();
            if (r.IsEmptyElement && !r.HasAttributes)
                return ret;

            while (r.MoveToNextAttribute())
            {
                if (r.LocalName == "val")
                    ret.Setting = ReadAttributeValue(r);
            }

            r.MoveToElement();
            return ret;
        }

        /// <summary>
        /// Maps n to Start and d to End, each parsed as a long; non-integer text makes
        /// ReadContentAsLong throw. Example: n="3" d="4" gives Start 3 and End 4. A missing
        /// attribute leaves its property as the new object had it.
        /// </summary>
        public static OoLongRangeA ReadCountAndDelta(XmlReader r)
        {
            OoLongRangeA ret = new OoLongRangeA();

            if (r.IsEmptyElement && !r.HasAttributes)
                return ret;

            while (r.MoveToNextAttribute())
            {
                switch (r.LocalName)
                {
                    case "n":
                        ret.Start = r.ReadContentAsLong();
                        break;
                    case "d":
                        ret.End = r.ReadContentAsLong();
                        break;
                }
            }

            r.MoveToElement();
            return ret;
        }

        /// <summary>
        /// Maps x to Low and y to High as longs. Example: x="-100" y="250" gives Low -100 and High
        /// 250. Because dispatch is by name, attribute order does not matter.
        /// </summary>
        public static OoLongRangeB ReadOffset(XmlReader r)
        {
            OoLongRangeB ret = new OoLongRangeB();

            if (r.IsEmptyElement && !r.HasAttributes)
                return ret;

            while (r.MoveToNextAttribute())
            {
                switch (r.LocalName)
                {
                    case "x":
                        ret.Low = r.ReadContentAsLong();
                        break;
                    case "y":
                        ret.High = r.ReadContentAsLong();
                        break;
                }
            }

            r.MoveToElement();
            return ret;
        }

        /// <summary>
        /// Maps cx to Low and cy to High as longs, using the same Low/High pair as ReadOffset, so
        /// the two results are told apart only by their type.
        /// </summary>
        public static OoLongRangeC ReadExtent(XmlReader r)
        {
            OoLongRangeC ret = new OoLongRangeC();

            if (r.IsEmptyElement && !r.HasAttributes)
                return ret;

            while (r.MoveToNextAttribute())
            {
                switch (r.LocalName)
                {
                    case "cx":
                        ret.Low = r.ReadContentAsLong();
                        break;
                    case "cy":
                        ret.High = r.ReadContentAsLong();
                        break;
                }
            }

            r.MoveToElement();

            return ret;
        }

        /// <summary>
        /// Returns a new empty model without reading anything. The reader stays on the comp element
        /// and any attributes are ignored; the caller's loop moves on with its next Read. Only the
        /// presence and count of such children are recorded.
        /// </summary>
        public static OoEmptyModelA ReadCompTransform(XmlReader r)
        {
            var ret = new OoEmptyModelA();
            return ret;
        }

        /// <summary>
        /// Same as ReadCompTransform, for inv children.
        /// </summary>
        public static OoEmptyModelB ReadInvertTransform(XmlReader r)
        {
            var ret = new OoEmptyModelB();
            return ret;
        }

        /// <summary>
        /// Same as ReadCompTransform, for gray children.
        /// </summary>
        public static OoEmptyModelC ReadGrayTransform(XmlReader r)
        {
            var ret = new OoEmptyModelC();
            return ret;
        }

        /// <summary>
        /// Same as ReadCompTransform, for gamma children.
        /// </summary>
        public static OoEmptyModelD ReadGammaTransform(XmlReader r)
        {
            var ret = new OoEmptyModelD();
            return ret;
        }

        /// <summary>
        /// Same as ReadCompTransform, for invGamma children.
        /// </summary>
        public static OoEmptyModelE ReadAnyTransform(XmlReader r)
        {
            var ret = new OoEmptyModelE();
            return ret;
        }

        /// <summary>
        /// Reads the r, g and b attributes through ReadAttributeValue, then walks the child
        /// elements and appends one entry per transform child to the list picked by its name.
        /// Within each list, entries keep document order, and a repeated child such as two lumMod
        /// elements adds two entries.
        /// </summary>
        public static OoDrawingModel ReadRgbColor(XmlReader r)
        {
            OoDrawingModel ret = new OoDrawingModel();

            // With neither attributes nor content, the model is returned untouched.
            if (r.IsEmptyElement && !r.HasAttributes)
                return ret;

            while (r.MoveToNextAttribute())
            {
                switch (r.LocalName)
                {
                    case "r":
                        ret.SettingAf = ReadAttributeValue(r);
                        break;
                    case "g":
                        ret.SettingAg = ReadAttributeValue(r);
                        break;
                    case "b":
                        ret.SettingAh = ReadAttributeValue(r);
                        break;
                }
            }

            r.MoveToElement();
            // An element with attributes but no children returns here once the attributes are
            // read.
            if (r.IsEmptyElement)
                return ret;

            // The element's own depth; for example children at depth 6 under an element at depth
            // 5, with the loop ending when the end tag brings Depth back to 5.
            int depth = r.Depth;
            bool bProcessed = false;

            while (bProcessed || r.Read())
            {
                bProcessed = false;
                if (r.Depth <= depth)
                    break;

                if (r.NodeType == XmlNodeType.Element)
                {
                    // Each helper leaves the reader on the child element, so the next Read moves
                    // into that child's content or on to its sibling. Names not in the table are
                    // passed over.
                    switch (r.LocalName)
                    {
                        case "tint":
                            // The list names do not follow the element names: tint goes to
                            // ShapeAnchors, shade to ShapeOffsets and alpha to AnchorOffsets.
                            // Consult this table when reading the model back.
                            ret.ShapeAnchors.Add(ReadModifierValue(r));
                            break;
                        case "shade":
                            ret.ShapeOffsets.Add(ReadModifierValue(r));
                            break;
                        case "comp":
                            // comp, inv, gray, gamma and invGamma produce empty models, so their
                            // lists record only how many such children appeared and in what order.
                            ret.Markers.Add(ReadCompTransform(r));
                            break;
                        case "inv":
                            ret.NodesE.Add(ReadInvertTransform(r));
                            break;
                        case "gray":
                            ret.NodesF.Add(ReadGrayTransform(r));
                            break;
                        case "alpha":
                            ret.AnchorOffsets.Add(ReadModifierValue(r));
                            break;
                        case "alphaMod":
                            ret.SettingsI.Add(ReadNestedValue(r));
                            break;
                        case "alphaOff":
                            ret.SettingsJ.Add(ReadOptionalValue(r));
                            break;
                        case "hue":
                            // The hue family mixes result types: hue uses ReadIntSetting, hueMod
                            // uses ReadNestedValue and hueOff uses ReadIntValue2.
                            ret.IntSettingsK.Add(ReadIntSetting(r));
                            break;
                        case "hueMod":
                            ret.SettingsL.Add(ReadNestedValue(r));
                            break;
                        case "hueOff":
                            ret.IntSettingsM.Add(ReadIntValue2(r));
                            break;
                        case "sat":
                            // From sat through blueOff, every child goes through ReadStringValue2,
                            // one list per element name.
                            ret.ValuesN.Add(ReadStringValue2(r));
                            break;
                        case "satMod":
                            ret.ValuesO.Add(ReadStringValue2(r));
                            break;
                        case "satOff":
                            ret.ValuesP.Add(ReadStringValue2(r));
                            break;
                        case "lum":
                            ret.ValuesQ.Add(ReadStringValue2(r));
                            break;
                        case "lumMod":
                            ret.ValuesS.Add(ReadStringValue2(r));
                            break;
                        case "lumOff":
                            ret.ValuesT.Add(ReadStringValue2(r));
                            break;
                        case "red":
                            ret.ValuesU.Add(ReadStringValue2(r));
                            break;
                        case "redMod":
                            ret.ValuesV.Add(ReadStringValue2(r));
                            break;
                        case "redOff":
                            ret.ValuesW.Add(ReadStringValue2(r));
                            break;
                        case "green":
                            ret.ValuesX.Add(ReadStringValue2(r));
                            break;
                        case "greenMod":
                            ret.ValuesY.Add(ReadStringValue2(r));
                            break;
                        case "greenOff":
                            ret.ValuesZ.Add(ReadStringValue2(r));
                            break;
                        case "blue":
                            ret.ValuesAa.Add(ReadStringValue2(r));
                            break;
                        case "blueMod":
                            ret.ValuesAb.Add(ReadStringValue2(r));
                            break;
                        case "blueOff":
                            ret.ValuesAc.Add(ReadStringValue2(r));
                            break;
                        case "gamma":
                            ret.ExtraListAd.Add(ReadGammaTransform(r));
                            break;
                        case "invGamma":
                            ret.ExtraListAe.Add(ReadAnyTransform(r));
                            break;
                    }
                }

                // Rechecked after dispatch so that a reader already back at or above the element's
                // depth ends the loop before another Read.
                if (r.Depth <= depth)
                    break;
            }

            // Leaves the reader on the node that ended the loop.
            r.MoveToElement();
            return ret;
        }

        /// <summary>
        /// Converts each pair of hex digits into one byte. Example: "0AFF" has length 4, which
        /// gives a 2-byte array {0x0A, 0xFF}. Null or empty input returns null, not an empty array.
        /// </summary>
        public static byte[] HexStringToBytes(string hex)
        {
            if (string.IsNullOrEmpty(hex))
                return null;
            var length = hex.Length;
            // length / 2 rounds down. For an odd length, the last Substring(i, 2) starts at the
            // final character and throws ArgumentOutOfRangeException.
            byte[] bytes = new byte[length / 2];
            for (int i = 0; i < length; i += 2)
            {
                // Convert.ToByte with base 16 accepts upper- and lower-case digits and throws
                // FormatException on any other character.
                bytes[i / 2] = Convert.ToByte(hex.Substring(i, 2), 16);
            }
            return bytes;
        }

        /// <summary>
        /// Reads val as hex bytes into Payload, Ignorable as raw text into Label, and
        /// legacySpreadsheetColorIndex as an int into Order. Children are then dispatched with the
        /// same table as ReadRgbColor, but into differently named lists.
        /// </summary>
        public static SheetDrawingModel ReadSpreadsheetColor(XmlReader r)
        {
            SheetDrawingModel ret = new SheetDrawingModel();

            if (r.IsEmptyElement && !r.HasAttributes)
                return ret;

            while (r.MoveToNextAttribute())
            {
                switch (r.LocalName)
                {
                    case "val":
                        // A missing val leaves Payload as constructed, while a val with no
                        // characters sets it to null through HexStringToBytes.
                        ret.Payload = HexStringToBytes(r.ReadContentAsString());
                        break;
                    case "Ignorable":
                        ret.Label = r.Value;
                        break;
                    case "legacySpreadsheetColorIndex":
                        // ReadContentAsInt throws when the text is not an integer.
                        ret.Order = r.ReadContentAsInt();
                        break;
                }
            }

            r.MoveToElement();
            // An element with attributes but no content needs no child loop.
            if (r.IsEmptyElement)
                return ret;

            int depth = r.Depth;
            bool bProcessed = false;

            while (bProcessed || r.Read())
            {
                bProcessed = false;
                if (r.Depth <= depth)
                    break;

                if (r.NodeType == XmlNodeType.Element)
                {
                    // The same child-name table as ReadRgbColor: tint goes to Anchors, shade to
                    // Guides, comp to Connectors, and so on down to invGamma into Embeds.
                    switch (r.LocalName)
                    {
                        case "tint":
                            ret.Anchors.Add(ReadModifierValue(r));
                            break;
                        case "shade":
                            ret.Guides.Add(ReadModifierValue(r));
                            break;
                        case "comp":
                            ret.Connectors.Add(ReadCompTransform(r));
                            break;
                        case "inv":
                            ret.Groups.Add(ReadInvertTransform(r));
                            break;
                        case "gray":
                            ret.Legends.Add(ReadGrayTransform(r));
                            break;
                        case "alpha":
                            ret.Notes.Add(ReadModifierValue(r));
                            break;
                        case "alphaMod":
                            ret.Fills.Add(ReadNestedValue(r));
                            break;
                        case "alphaOff":
                            ret.Borders.Add(ReadOptionalValue(r));
                            break;
                        case "hue":
                            ret.Lines.Add(ReadIntSetting(r));
                            break;
                        case "hueMod":
                            ret.Shadows.Add(ReadNestedValue(r));
                            break;
                        case "hueOff":
                            ret.Textures.Add(ReadIntValue2(r));
                            break;
                        case "sat":
                            ret.Paths.Add(ReadStringValue2(r));
                            break;
                        case "satMod":
                            ret.Markers.Add(ReadStringValue2(r));
                            break;
                        case "satOff":
                            ret.Labels.Add(ReadStringValue2(r));
                            break;
                        case "lum":
                            ret.Images.Add(ReadStringValue2(r));
                            break;
                        case "lumMod":
                            ret.Tables.Add(ReadStringValue2(r));
                            break;
                        case "lumOff":
                            ret.Charts.Add(ReadStringValue2(r));
                            break;
                        case "red":
                            ret.Bars.Add(ReadStringValue2(r));
                            break;
                        case "redMod":
                            ret.Arrows.Add(ReadStringValue2(r));
                            break;
                        case "redOff":
                            ret.Callouts.Add(ReadStringValue2(r));
                            break;
                        case "green":
                            ret.Frames.Add(ReadStringValue2(r));
                            break;
                        case "greenMod":
                            ret.Hyperlinks.Add(ReadStringValue2(r));
                            break;
                        case "greenOff":
                            ret.Comments.Add(ReadStringValue2(r));
                            break;
                        case "blue":
                            ret.Cells.Add(ReadStringValue2(r));
                            break;
                        case "blueMod":
                            ret.Fonts.Add(ReadStringValue2(r));
                            break;
                        case "blueOff":
                            ret.Effects.Add(ReadStringValue2(r));
                            break;
                        case "gamma":
                            ret.Pictures.Add(ReadGammaTransform(r));
                            break;
                        case "invGamma":
                            ret.Embeds.Add(ReadAnyTransform(r));
                            break;
                    }
                }

                // Rechecked after dispatch, so the loop ends on the element's own end tag.
                if (r.Depth <= depth)
                    break;
            }

            r.MoveToElement();
            return ret;
        }

        /// <summary>
        /// The names hue, sat and lum are read twice with different meanings: as attributes here
        /// (hue as an int into Flags, sat and lum through ParsePercentage into StartMarker and
        /// EndMarker), and as child elements in the switch below, where they go into Lines, Paths
        /// and Images.
        /// </summary>
        public static SheetDrawingInfo ReadHslColor(XmlReader r)
        {
            SheetDrawingInfo ret = new SheetDrawingInfo();

            if (r.IsEmptyElement && !r.HasAttributes)
                return ret;

            while (r.MoveToNextAttribute())
            {
                switch (r.LocalName)
                {
                    case "hue":
                        // ReadContentAsInt throws when the hue attribute is not an integer.
                        ret.Flags = r.ReadContentAsInt();
                        break;
                    case "sat":
                        ret.StartMarker = ReadAttributeValue(r);
                        break;
                    case "lum":
                        ret.EndMarker = ReadAttributeValue(r);
                        break;
                }
            }

            r.MoveToElement();
            if (r.IsEmptyElement)
                return ret;

            // Children sit one level below this depth; the loop stops when the element's end tag
            // brings Depth back to it.
            int depth = r.Depth;

            bool bProcessed = false;
            while (bProcessed || r.Read())
            {
                bProcessed = false;
                if (r.Depth <= depth)
                    break;

                if (r.NodeType == XmlNodeType.Element)
                {
                    // Same target lists as ReadSpreadsheetColor, case for case.
                    switch (r.LocalName)
                    {
                        case "tint":
                            ret.Anchors.Add(ReadModifierValue(r));
                            break;
                        case "shade":
                            ret.Guides.Add(ReadModifierValue(r));
                            break;
                        case "comp":
                            ret.Connectors.Add(ReadCompTransform(r));
                            break;
                        case "inv":
                            ret.Groups.Add(ReadInvertTransform(r));
                            break;
                        case "gray":
                            ret.Legends.Add(ReadGrayTransform(r));
                            break;
                        case "alpha":
                            ret.Notes.Add(ReadModifierValue(r));
                            break;
                        case "alphaMod":
                            ret.Fills.Add(ReadNestedValue(r));
                            break;
                        case "alphaOff":
                            ret.Borders.Add(ReadOptionalValue(r));
                            break;
                        case "hue":
                            ret.Lines.Add(ReadIntSetting(r));
                            break;
                        case "hueMod":
                            ret.Shadows.Add(ReadNestedValue(r));
                            break;
                        case "hueOff":
                            ret.Textures.Add(ReadIntValue2(r));
                            break;
                        case "sat":
                            ret.Paths.Add(ReadStringValue2(r));
                            break;
                        case "satMod":
                            ret.Markers.Add(ReadStringValue2(r));
                            break;
                        case "satOff":
                            ret.Labels.Add(ReadStringValue2(r));
                            break;
                        case "lum":
                            ret.Images.Add(ReadStringValue2(r));
                            break;
                        case "lumMod":
                            ret.Tables.Add(ReadStringValue2(r));
                            break;
                        case "lumOff":
                            ret.Charts.Add(ReadStringValue2(r));
                            break;
                        case "red":
                            ret.Bars.Add(ReadStringValue2(r));
                            break;
                        case "redMod":
                            ret.Arrows.Add(ReadStringValue2(r));
                            break;
                        case "redOff":
                            ret.Callouts.Add(ReadStringValue2(r));
                            break;
                        case "green":
                            ret.Frames.Add(ReadStringValue2(r));
                            break;
                        case "greenMod":
                            ret.Hyperlinks.Add(ReadStringValue2(r));
                            break;
                        case "greenOff":
                            ret.Comments.Add(ReadStringValue2(r));
                            break;
                        case "blue":
                            ret.Cells.Add(ReadStringValue2(r));
                            break;
                        case "blueMod":
                            ret.Fonts.Add(ReadStringValue2(r));
                            break;
                        case "blueOff":
                            ret.Effects.Add(ReadStringValue2(r));
                            break;
                        case "gamma":
                            ret.Pictures.Add(ReadGammaTransform(r));
                            break;
                        case "invGamma":
                            ret.Embeds.Add(ReadAnyTransform(r));
                            break;
                    }
                }

                if (r.Depth <= depth)
                    break;
            }

            r.MoveToElement();
            return ret;
        }

        /// <summary>
        /// Reads val as a SystemColor member and lastClr as hex bytes into Payload, then dispatches
        /// the children through the shared table into this container's lists.
        /// </summary>
        public static DrawingContainer ReadSystemColor(XmlReader r)
        {
            DrawingContainer ret = new DrawingContainer();

            if (r.IsEmptyElement && !r.HasAttributes)
                return ret;

            while (r.MoveToNextAttribute())
            {
                switch (r.LocalName)
                {
                    case "val":
                        string value = r.ReadContentAsString();
                        // Enum.Parse without ignoreCase is case-sensitive: the text must match a
                        // SystemColor member name exactly, or an ArgumentException is thrown. Text
                        // that is an integer is accepted as the numeric value.
                        ret.Theme = (SystemColor)Enum.Parse(typeof(SystemColor), value);
                        break;
                    case "lastClr":
                        // Decoded by HexStringToBytes, so an odd-length value throws and an empty
                        // one gives null.
                        ret.Payload = HexStringToBytes(r.ReadContentAsString());
                        break;
                }
            }

            r.MoveToElement();
            if (r.IsEmptyElement)
                return ret;

            // Depth of the colour element; reaching it again ends the child loop.
            int depth = r.Depth;
            bool bProcessed = false;

            while (bProcessed || r.Read())
            {
                bProcessed = false;
                if (r.Depth <= depth)
                    break;

                if (r.NodeType == XmlNodeType.Element)
                {
                    // tint goes to RootItems and shade to Items here, while alpha goes to
                    // Outlines; the other names follow the shared table.
                    switch (r.LocalName)
                    {
                        case "tint":
                            ret.RootItems.Add(ReadModifierValue(r));
                            break;
                        case "shade":
                            ret.Items.Add(ReadModifierValue(r));
                            break;
                        case "comp":
                            ret.Markers.Add(ReadCompTransform(r));
                            break;
                        case "inv":
                            ret.Labels.Add(ReadInvertTransform(r));
                            break;
                        case "gray":
                            ret.Groups.Add(ReadGrayTransform(r));
                            break;
                        case "alpha":
                            ret.Outlines.Add(ReadModifierValue(r));
                            break;
                        case "alphaMod":
                            ret.Fills.Add(ReadNestedValue(r));
                            break;
                        case "alphaOff":
                            ret.Strokes.Add(ReadOptionalValue(r));
                            break;
                        case "hue":
                            ret.Shadows.Add(ReadIntSetting(r));
                            break;
                        case "hueMod":
                            ret.Effects.Add(ReadNestedValue(r));
                            break;
                        case "hueOff":
                            ret.Connectors.Add(ReadIntValue2(r));
                            break;
                        case "sat":
                            ret.LeftShapes.Add(ReadStringValue2(r));
                            break;
                        case "satMod":
                            ret.RightShapes.Add(ReadStringValue2(r));
                            break;
                        case "satOff":
                            ret.TopShapes.Add(ReadStringValue2(r));
                            break;
                        case "lum":
                            ret.BottomShapes.Add(ReadStringValue2(r));
                            break;
                        case "lumMod":
                            ret.FrontShapes.Add(ReadStringValue2(r));
                            break;
                        case "lumOff":
                            ret.BackShapes.Add(ReadStringValue2(r));
                            break;
                        case "red":
                            ret.InnerShapes.Add(ReadStringValue2(r));
                            break;
                        case "redMod":
                            ret.OuterShapes.Add(ReadStringValue2(r));
                            break;
                        case "redOff":
                            ret.HeaderShapes.Add(ReadStringValue2(r));
                            break;
                        case "green":
                            ret.FooterShapes.Add(ReadStringValue2(r));
                            break;
                        case "greenMod":
                            ret.MarkerShapes.Add(ReadStringValue2(r));
                            break;
                        case "greenOff":
                            ret.TextShapes.Add(ReadStringValue2(r));
                            break;
                        case "blue":
                            ret.ImageShapes.Add(ReadStringValue2(r));
                            break;
                        case "blueMod":
                            ret.LineShapes.Add(ReadStringValue2(r));
                            break;
                        case "blueOff":
                            ret.AreaShapes.Add(ReadStringValue2(r));
                            break;
                        case "gamma":
                            ret.Notes.Add(ReadGammaTransform(r));
                            break;
                        case "invGamma":
                            ret.Annotations.Add(ReadAnyTransform(r));
                            break;
                    }
                }

                // Rechecked after dispatch, so the loop ends on the element's end tag.
                if (r.Depth <= depth)
                    break;
            }

            r.MoveToElement();
            return ret;
        }

        /// <summary>
        /// Reads only the val attribute, parsed into a ColorSchemeKind. The children go through the
        /// shared table into the same list names that ReadSystemColor fills.
        /// </summary>
        public static DrawingContainerLite ReadPresetColor(XmlReader r)
        {
            DrawingContainerLite ret = new DrawingContainerLite();

            if (r.IsEmptyElement && !r.HasAttributes)
                return ret;

            while (r.MoveToNextAttribute())
            {
                // Enum.Parse is case-sensitive here as well, and an unknown name throws
                // ArgumentException before any child is read.
                if (r.LocalName == "val")
                    ret.Theme = (ColorSchemeKind)Enum.Parse(typeof(ColorSchemeKind), r.ReadContentAsString());
            }

            r.MoveToElement();
            if (r.IsEmptyElement)
                return ret;

            // Depth of the colour element; the child loop below runs until Depth returns to this
            // value.
            int depth = r.Depth;
            bool bProcessed = false;

            while (bProcessed || r.Read())
            {
                bProcessed = false;
                if (r.Depth <= depth)
                    break;

                if (r.NodeType == XmlNodeType.Element)
                {
                    switch (r.LocalName)
                    {
                        case "tint":
                            ret.RootItems.Add(ReadModifierValue(r));
                            break;
                        case "shade":
                            ret.Items.Add(ReadModifierValue(r));
                            break;
                        case "comp":
                            ret.Markers.Add(ReadCompTransform(r));
                            break;
                        case "inv":
                            ret.Labels.Add(ReadInvertTransform(r));
                            break;
                        case "gray":
                            ret.Groups.Add(ReadGrayTransform(r));
                            break;
                        case "alpha":
                            ret.Outlines.Add(ReadModifierValue(r));
                            break;
                        case "alphaMod":
                            ret.Fills.Add(ReadNestedValue(r));
                            break;
                        case "alphaOff":
                            ret.Strokes.Add(ReadOptionalValue(r));
                            break;
                        case "hue":
                            ret.Shadows.Add(ReadIntSetting(r));
                            break;
                        case "hueMod":
                            ret.Effects.Add(ReadNestedValue(r));
                            break;
                        case "hueOff":
                            ret.Connectors.Add(ReadIntValue2(r));
                            break;
                        case "sat":
                            ret.LeftShapes.Add(ReadStringValue2(r));
                            break;
                        case "satMod":
                            ret.RightShapes.Add(ReadStringValue2(r));
                            break;
                        case "satOff":
                            ret.TopShapes.Add(ReadStringValue2(r));
                            break;
                        case "lum":
                            ret.BottomShapes.Add(ReadStringValue2(r));
                            break;
                        case "lumMod":
                            ret.FrontShapes.Add(ReadStringValue2(r));
                            break;
                        case "lumOff":
                            ret.BackShapes.Add(ReadStringValue2(r));
                            break;
                        case "red":
                            ret.InnerShapes.Add(ReadStringValue2(r));
                            break;
                        case "redMod":
                            ret.OuterShapes.Add(ReadStringValue2(r));
                            break;
                        case "redOff":
                            ret.HeaderShapes.Add(ReadStringValue2(r));
                            break;
                        case "green":
                            ret.FooterShapes.Add(ReadStringValue2(r));
                            break;
                        case "greenMod":
                            ret.MarkerShapes.Add(ReadStringValue2(r));
                            break;
                        case "greenOff":
                            ret.TextShapes.Add(ReadStringValue2(r));
                            break;
                        case "blue":
                            ret.ImageShapes.Add(ReadStringValue2(r));
                            break;
                        case "blueMod":
                            ret.LineShapes.Add(ReadStringValue2(r));
                            break;
                        case "blueOff":
                            ret.AreaShapes.Add(ReadStringValue2(r));
                            break;
                        case "gamma":
                            ret.Notes.Add(ReadGammaTransform(r));
                            break;
                        case "invGamma":
                            ret.Annotations.Add(ReadAnyTransform(r));
                            break;
                    }
                }

                // Rechecked after dispatch, so the loop ends on the element's end tag.
                if (r.Depth <= depth)
                    break;
            }

            // The model is returned with the reader on the node that ended the loop.
            r.MoveToElement();
            return ret;
        }
    }
}
