/*
 * Reads a worksheet's hyperlinks array and builds one Hyperlink2 for each object in it. Links that
 * carry an r:id are stored in the dictionary passed to the constructor, keyed by that id. Links
 * without one go straight into the worksheet's CellData2.Links. A nested lossless object can give
 * a link color and an underline, which become a font format on the link.
 */
namespace GrapeCity.Documents.Excel
{
    using GrapeCity.Documents.Excel.Reader;
    using System;
    using System.Collections.Generic;

    internal class HyperlinksReader : JsonPartReader
    {
        /// <summary>
        /// Owned by the caller and shared with it; for a repeated key the first link stays and
        /// later ones are dropped.
        /// </summary>
        private Dictionary<string, Hyperlink2> hyperlinkCache;
        private Worksheet3 worksheet;

        public HyperlinksReader(Worksheet3 data, Dictionary<string, Hyperlink2> dicHyperLinkCache)
        {
            this.worksheet = data;
            this.hyperlinkCache = dicHyperLinkCache;
            this.PartName = "hyperlinks";
            this.Index = 2;
        }

        public override void ReadChildren(JsonReaderBase reader)
        {
            // linkColor and underline are declared outside the per-entry loop. They are reset at
            // the start of each entry.
            ExcelColor? linkColor = null;
            UnderlineType underline = UnderlineType.None;
            int depth = reader.GetDepth();
            while (reader.Read())
            {
                if ((reader.GetTokenType() == Newtonsoft.Json.JsonToken.EndArray) && (depth == reader.GetDepth()))
                {
                    break;
                }
                if (reader.GetTokenType() != Newtonsoft.Json.JsonToken.StartObject)
                {
                    continue;
                }
                // Each object starts from empty state; key is used only when an r:id property was
                // seen.
                Hyperlink2 item = new Hyperlink2();
                string key = "";
                bool hasRelationId = false;
                linkColor = null;
                underline = UnderlineType.None;
                while (reader.Read())
                {
                    // The link is finished at its own EndObject (depth + 1), after all its
                    // properties, so the format and the choice of cache or list see every property
                    // in any order.
                    if ((reader.GetTokenType() == Newtonsoft.Json.JsonToken.EndObject) && (reader.GetDepth() == (depth + 1)))
                    {
                        CellFormat3 format = new CellFormat3();
                        format.Font = new FontStyle2();
                        bool hasFont = false;
                        if (linkColor.HasValue)
                        {
                            format.Font.Color = linkColor.Value;
                            format.Font.Flags |= FontParts.Color;
                            hasFont = true;
                        }
                        if (underline == UnderlineType.Single)
                        {
                            format.Font.Underline = underline;
                            format.Font.Flags |= FontParts.Underline;
                            hasFont = true;
                        }
                        // AppliedFlags names the font part even when nothing was set, but the
                        // format is attached only when hasFont is true; a link with no color and
                        // no single underline gets no Format.
                        format.AppliedFlags = StyleParts.Font;
                        if (hasFont)
                        {
                            item.Format = format;
                        }
                        // Without r:id the link goes to the sheet's list; with r:id it goes only
                        // to the cache, never to both.
                        if (!hasRelationId)
                        {
                            this.worksheet.CellData2.Links.Add(item);
                        }
                        else if (!this.hyperlinkCache.ContainsKey(key))
                        {
                            this.hyperlinkCache.Add(key, item);
                        }
                        break;
                    }
                    if (reader.GetTokenType() != Newtonsoft.Json.JsonToken.PropertyName)
                    {
                        continue;
                    }
                    switch (reader.ReadRaw() as string)
                    {
                        case "ref":
                            item.TargetRange = CellRange4.Parse(reader.ReadString());
                            break;

                        case "r:id":
                            key = reader.ReadString();
                            hasRelationId = true;
                            break;

                        case "location":
                            item.TextToDisplay = FormulaUtil.UnescapeXml(reader.ReadString());
                            break;

                        case "tooltip":
                            item.ScreenTip = FormulaUtil.UnescapeXml(reader.ReadString());
                            break;

                        case "display":
                            item.Target = FormulaUtil.UnescapeXml(reader.ReadString());
                            break;

                        case "lossless":
                            {
                                // losslessDepth is the depth at the property name; the nested
                                // object's EndObject reports the same depth, and that ends this
                                // inner loop.
                                int losslessDepth = reader.GetDepth();
                                while (reader.Read())
                                {
                                    if ((reader.GetTokenType() == Newtonsoft.Json.JsonToken.EndObject) && (reader.GetDepth() == losslessDepth))
                                    {
                                        break;
                                    }
                                    if (reader.GetTokenType() != Newtonsoft.Json.JsonToken.PropertyName)
                                    {
                                        continue;
                                    }
                                    switch (reader.ReadRaw() as string)
                                    {
                                        case "linkColor":
                                            // The color is parsed now but applied as the font
                                            // color only when the link object closes.
                                            linkColor = new ExcelColor?(ExcelColor.FromString(reader.ReadString()));
                                            break;

                                        case "visitedLinkColor":
                                            item.Frame = reader.ReadString();
                                            break;

                                        case "drawUnderline":
                                            // A false value leaves underline as it was for this
                                            // entry.
                                            if (!reader.ReadBool())
                                            {
                                                break;
                                            }
                                            underline = UnderlineType.Single;
                                            break;

                                        case "command":
                                            item.Id = reader.ReadString();
                                            break;

                                        case "target":
                                            item.Order = reader.ReadInt();
                                            break;

                                        default:
                                            break;
                                    }
                                }
                                break;
                            }

                        default:
                            break;
                    }
                }
            }
        }
    }
}
