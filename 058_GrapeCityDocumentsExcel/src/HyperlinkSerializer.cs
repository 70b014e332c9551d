/*
 * Writes one Hyperlink2 as a JSON object and reads such an object back onto a single cell. The url
 * string packs address and text together: text alone gets the UrlSchemeHelper.SjsPrefix, both are
 * joined with '#', and every other case uses Hyperlink2.ComposeAddress. Reading reverses only the
 * prefix case and passes anything else to Hyperlink2.ParseAddress. Link colour and underline are
 * taken from the target cell's format when writing, and become a font-only CellFormat3 on the
 * hyperlink when reading.
 */
namespace GrapeCity.Documents.Excel
{
    using System;
    using System.Linq;

    internal class HyperlinkSerializer
    {
        internal static void WriteHyperlink(Worksheet3 a, Hyperlink2 hs, JsonStreamWriter2 b)
        {
            if (hs == null)
            {
                return;
            }

            // The format of the target range's top-left cell supplies the link colour and the
            // underline flag.
            var d = a.GetCellFormat(hs.TargetRange.Row, hs.TargetRange.Column);
            b.StartObject();

            string c = "";
            if (string.IsNullOrEmpty(hs.Address) && !string.IsNullOrEmpty(hs.TextToDisplay))
            {
                // Text without an address is written as the prefix followed by that text.
                c = UrlSchemeHelper.SjsPrefix + hs.TextToDisplay;
            }
            else if (!string.IsNullOrEmpty(hs.Address) && !string.IsNullOrEmpty(hs.TextToDisplay))
            {
                // Address and text together are joined with '#', so "a.xlsx" and "B2" give
                // "a.xlsx#B2".
                c = hs.Address + "#" + hs.TextToDisplay;
            }
            else
            {
                c = Hyperlink2.ComposeAddress(hs);
            }

            b.WriteProperty("url", c);

            if (d != null && d.Font != null)
            {
                StyleWriter.WriteColorProperty(a.Workbook2, "linkColor", d.Font.Color, b, true, false, false);
            }
            // Frame is written under visitedLinkColor and read back into Frame, so the two sides
            // stay paired.
            b.WriteProperty("visitedLinkColor", hs.Frame);
            b.WriteProperty("tooltip", hs.ScreenTip);
            // An Order of 0 is omitted, and on read an absent target leaves Order unset.
            if (hs.Order != 0)
            {
                b.WriteProperty("target", hs.Order);
            }
            // Only a single underline counts; any other underline style writes false.
            if (d != null && d.Font != null && d.Font.Underline == UnderlineType.Single)
            {
                b.WriteProperty("drawUnderline", true);
            }
            else
            {
                b.WriteProperty("drawUnderline", false);
            }
            b.WriteProperty("command", hs.Id);
            b.EndObject();
        }

        /// <summary>
        /// c and d are the row and column of the cell; the reader sits on the hyperlink object's
        /// start.
        /// </summary>
        internal static void ReadHyperlink(Newtonsoft.Json.JsonTextReader a, Worksheet3 b, int c, int d)
        {
            var jp = new Hyperlink2();
            Nullable<ExcelColor> e = null;
            UnderlineType f = UnderlineType.None;
            int sd = a.Depth;
            while (a.Read())
            {
                if (a.TokenType == Newtonsoft.Json.JsonToken.EndObject && sd == a.Depth)
                {
                    break;
                }

                if (a.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (a.Value as string)
                    {
                        case "url":
                            a.Read();
                            string url = a.Value as string;
                            if (UrlSchemeHelper.IsSjsUrl(url))
                            {
                                // Replace removes every occurrence of the prefix, not only the
                                // leading one.
                                jp.TextToDisplay = url.Replace(UrlSchemeHelper.SjsPrefix, "");
                            }
                            else
                            {
                                Hyperlink2.ParseAddress(jp, url);
                            }
                            break;
                        case "linkColor":
                            a.Read();
                            e = StyleWriter.ParseColorInfo(a.Value as string);
                            break;
                        case "visitedLinkColor":
                            a.Read();
                            jp.Frame = a.Value as string;
                            break;
                        case "tooltip":
                            a.Read();
                            jp.ScreenTip = a.Value as string;
                            break;
                        case "drawUnderline":
                            // A JSON null here makes .Value throw; the same holds for isVisited
                            // and target.
                            if (a.ReadAsBoolean().Value)
                            {
                                f = UnderlineType.Single;
                            }
                            break;
                        case "isVisited":
                            jp.IsVisited = a.ReadAsBoolean().Value;
                            break;
                        case "command":
                            a.Read();
                            jp.Id = a.Value as string;
                            break;
                        case "target":
                            jp.Order = a.ReadAsInt32().Value;
                            break;
                    }
                }
            }

            // The hyperlink always targets the single cell (c, d), whatever range it covered when
            // it was written.
            jp.TargetRange = new CellRange4(c, d, 1, 1);
            b.CellData2.Add(jp);
            var mf = new CellFormat3();
            mf.Font = new FontStyle2();
            bool mg = false;
            if (e != null)
            {
                mf.Font.Color = e.Value;
                mf.Font.Flags |= FontParts.Color;
                mg = true;
            }
            if (f == UnderlineType.Single)
            {
                mf.Font.Underline = f;
                mf.Font.Flags |= FontParts.Underline;
                mg = true;
            }
            // Flags mark which font parts are set. The format is attached only when a colour or a
            // single underline was read, so a plain link leaves Format unset.
            mf.AppliedFlags = StyleParts.Font;
            if (mg)
            {
                jp.Format = mf;
            }
        }
    }
}
