namespace GrapeCity.Documents.Excel
{
    using System;

    /// <summary>
    /// Reads the package's theme part as ThemePartWriter writes it (the theme name, the twelve
    /// clrScheme colours as sysClr or srgbClr, the latin typeface of the major and minor fonts) and
    /// hands the theme to the provider, as the xlsx ThemePartReader does. A part written as the plain
    /// value "Office" (a theme without schemes) holds no theme, and the provider keeps its own.
    /// Written from its caller, SjsReader.
    /// </summary>
    internal class ThemeJsonReader : JsonPartReader
    {
        private readonly IThemeColorProvider provider;
        private ThemeDefinition theme;

        public ThemeJsonReader(IThemeColorProvider provider, int index)
        {
            this.provider = provider;
            this.PartName = "theme";
            this.Index = index;
        }

        public override void ReadUnknownProperty(JsonReaderBase reader)
        {
            if (reader.ReadRaw() as string == "name")
            {
                this.Theme.Name = reader.ReadString();
            }
        }

        public override void ReadChildren(JsonReaderBase reader)
        {
            ThemeDefinition target = this.Theme;
            SheetJsonElements.ReadElements(reader, (element, name) =>
            {
                if (element != "themeElements" || name != XmlNames.ColorPrefix)
                {
                    return;
                }
                SheetJsonElements.ReadElements(reader, (scheme, property) =>
                {
                    if (scheme == "clrScheme" && property == "name")
                    {
                        target.ColorScheme.Name = reader.ReadString();
                    }
                    else if (scheme == "clrScheme" && property == XmlNames.ColorPrefix)
                    {
                        ReadColors(reader, target.ColorScheme);
                    }
                    else if (scheme == "fontScheme" && property == XmlNames.ColorPrefix)
                    {
                        ReadFonts(reader, target.FontScheme);
                    }
                });
            });
        }

        public override void OnAfterLoad()
        {
            if (this.theme != null)
            {
                this.provider.ThemeSettings = this.theme;
            }
        }

        private ThemeDefinition Theme => this.theme ?? (this.theme = new ThemeDefinition());

        private static void ReadColors(JsonReaderBase reader, ColorScheme2 scheme)
        {
            SheetJsonElements.ReadElements(reader, (slot, property) =>
            {
                ThemeColor color = ToThemeColor(slot);
                if (property != XmlNames.ColorPrefix || color == ThemeColor.None)
                {
                    return;
                }
                SheetJsonElements.ReadElements(reader, (kind, attribute) =>
                {
                    if (attribute != "val")
                    {
                        return;
                    }
                    string value = reader.ReadString();
                    if (kind == "sysClr")
                    {
                        scheme[color] = new Color2((ColorIndex)Enum.Parse(typeof(ColorIndex), value, true));
                    }
                    else if (kind == "srgbClr")
                    {
                        scheme[color] = Color2.FromRgb(ExcelColor.ParseHex(value));
                    }
                });
            });
        }

        private static void ReadFonts(JsonReaderBase reader, FontScheme scheme)
        {
            SheetJsonElements.ReadElements(reader, (set, property) =>
            {
                if (property != XmlNames.ColorPrefix || (set != "majorFont" && set != "minorFont"))
                {
                    return;
                }
                FontSet fonts = new FontSet();
                if (set == "majorFont")
                {
                    scheme.MajorFont = fonts;
                }
                else
                {
                    scheme.MinorFont = fonts;
                }
                SheetJsonElements.ReadElements(reader, (entry, attribute) =>
                {
                    if (entry == "latin" && attribute == "typeface")
                    {
                        fonts.Latin.Typeface = reader.ReadString();
                    }
                });
            });
        }

        /// <summary>The clrScheme slot names in the order ColorSchemeWriter writes them.</summary>
        private static ThemeColor ToThemeColor(string slot)
        {
            switch (slot)
            {
                case "dk1": return ThemeColor.Dark1;
                case "lt1": return ThemeColor.Light1;
                case "dk2": return ThemeColor.Dark2;
                case "lt2": return ThemeColor.Light2;
                case "accent1": return ThemeColor.Accent1;
                case "accent2": return ThemeColor.Accent2;
                case "accent3": return ThemeColor.Accent3;
                case "accent4": return ThemeColor.Accent4;
                case "accent5": return ThemeColor.Accent5;
                case "accent6": return ThemeColor.Accent6;
                case "hlink": return ThemeColor.Hyperlink;
                case "folHlink": return ThemeColor.FollowedHyperlink;
                default: return ThemeColor.None;
            }
        }
    }
}
