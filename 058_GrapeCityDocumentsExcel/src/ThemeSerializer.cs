using System;
using System.Collections.Generic;
using Microsoft.Extensions.Logging;

namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Reads and writes a workbook theme as a JSON object; reading also accepts a bare string
    /// naming a built-in theme.
    /// </summary>
    internal class ThemeSerializer
    {
        #region consts

        /// <summary>
        /// Property names equal the constant names through nameof, so renaming a constant changes
        /// the JSON format.
        /// </summary>
        private const string name = nameof(name);
        private const string themeColor = nameof(themeColor);
        private const string headingFont = nameof(headingFont);
        private const string bodyFont = nameof(bodyFont);
        private const string headingFontList = nameof(headingFontList);
        private const string bodyFontList = nameof(bodyFontList);

        private const string script = nameof(script);
        private const string typeface = nameof(typeface);
        private const string font = nameof(font);

        #endregion

        static readonly ILogger Logger = LogHelper.GetLogger<ThemeSerializer>();

        #region Helpers

        internal static void WriteTheme(IWorkbook2 excel, JsonStreamWriter2 writer)
        {
            var theme = excel.RenderContext.Styles.ThemeSettings;

            writer.StartObject();
            string name4Json = theme.Name;
            // Both the English and the Japanese built-in Office theme names are written as
            // "Office"; reading an object maps "Office" back to "Office Theme".
            if (name4Json == "Office Theme" || name4Json == "Office テーマ")
                name4Json = "Office";
            writer.WriteProperty(name, name4Json);

            // The nested "font" object repeats the font scheme name and both Latin typefaces under
            // the keys "headerFont" and "bodyFont"; ReadTheme reads it through
            // DeserializeNameAndFonts.
            SerializeNameAndFonts(theme, writer);

            writer.WritePropertyName(themeColor);
            ColorSchemeSerializer.WriteColorScheme(theme, writer);
            writer.EndProperty();

            writer.WriteProperty(headingFont, theme.FontScheme.MajorFont.Latin.Typeface);
            writer.WriteProperty(bodyFont, theme.FontScheme.MinorFont.Latin.Typeface);

			// The per-script list is written only when it has entries, which matches GetFontList
			// returning null for an empty array.
			if (theme.FontScheme.MajorFont.Supplements != null && theme.FontScheme.MajorFont.Supplements.Count != 0)
			{
				writer.WritePropertyName(headingFontList);
				Serialize(theme.FontScheme.MajorFont.Supplements, writer);
				writer.EndProperty();
			}

			if (theme.FontScheme.MinorFont.Supplements != null && theme.FontScheme.MinorFont.Supplements.Count != 0)
			{
				writer.WritePropertyName(bodyFontList);
				Serialize(theme.FontScheme.MinorFont.Supplements, writer);
				writer.EndProperty();
			}

            writer.EndObject();
        }

        /// <summary>
        /// Writes each script font as an object with "script" and "typeface" keys, in list order.
        /// </summary>
        private static void Serialize(List<ScriptFont> fontList, JsonStreamWriter2 writer)
        {
            writer.StartArray();
            foreach (var item in fontList)
            {
                writer.StartObject();
                writer.WriteProperty(script, item.Script);
                writer.WriteProperty(typeface, item.Typeface);
                writer.EndObject();
            }
            writer.EndArray();
        }

        /// <summary>
        /// Reads the nested "font" object up to the EndObject at the starting depth; unknown keys
        /// are skipped and their values pass through the loop harmlessly.
        /// </summary>
        private static void DeserializeNameAndFonts(ThemeDefinition theme, Newtonsoft.Json.JsonTextReader reader)
        {
            var startDepth = reader.Depth;

            while (reader.Read())
            {
                // Depth must match so that a nested object inside this one does not end the loop
                // early.
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && reader.Depth == startDepth) break;
                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (reader.Value.ToString())
                    {
                        case "headerFont":
                            theme.FontScheme.MajorFont.Latin.Typeface = reader.ReadAsString();
                            break;
                        case "bodyFont":
                            theme.FontScheme.MinorFont.Latin.Typeface = reader.ReadAsString();
                            break;
                        case "name":
                            // Only the font scheme name is set here, not the theme name.
                            theme.FontScheme.Name = reader.ReadAsString();
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        private static void SerializeNameAndFonts(ThemeDefinition theme, JsonStreamWriter2 writer)
        {
            writer.WritePropertyName(font);
            writer.StartObject();
            writer.WriteProperty("name", theme.FontScheme.Name);
            writer.WriteProperty("headerFont", theme.FontScheme.MajorFont.Latin.Typeface);
            writer.WriteProperty("bodyFont", theme.FontScheme.MinorFont.Latin.Typeface);
            writer.EndObject();
        }

        /// <summary>
        /// Fills gaps from the built-in Office theme: a null color scheme and empty Latin heading
        /// or body typefaces. The default objects are assigned by reference, not copied.
        /// </summary>
        internal static void ApplyThemeDefaults(ThemeDefinition theme)
        {
            var defaultTheme = BuiltInThemes.GetBuiltInTheme(ThemeName.OfficeTheme);

            if ( theme.ColorScheme == null )
            {
                theme.ColorScheme = defaultTheme.ColorScheme;
            }
            if (string.IsNullOrEmpty(theme.FontScheme.MajorFont.Latin.Typeface))
            {
                theme.FontScheme.MajorFont.Latin = defaultTheme.FontScheme.MajorFont.Latin;
            }
            if (string.IsNullOrEmpty(theme.FontScheme.MinorFont.Latin.Typeface))
            {
                theme.FontScheme.MinorFont.Latin = defaultTheme.FontScheme.MinorFont.Latin;
            }
            if ((theme.Extensions != null) &&
                (theme.Extensions.Extensions != null) &&
                (theme.Extensions.Extensions.Count > 0))
            {
                // Only the first extension item is checked; if its theme family lacks a name, id
                // or vid, the whole extension list is dropped.
                if (
                    (String.IsNullOrEmpty(theme.Extensions.Extensions[0].Relation.RelationId)) ||
                    (String.IsNullOrEmpty(theme.Extensions.Extensions[0].Relation.ThemeName)) ||
                    (String.IsNullOrEmpty(theme.Extensions.Extensions[0].Relation.Version))
                    )
                {
                    theme.Extensions = null;
                }
            }
        }

        /// <summary>
        /// Maps a display name to the ThemeName enum member name. With toEnglishName set, Japanese
        /// built-in names are mapped; otherwise English names containing spaces lose them, and
        /// "Office" becomes "OfficeTheme". Names not listed are returned unchanged.
        /// </summary>
        public static String MapBuiltinThemeName(bool toEnglishName, string themeName)
        {
            if (toEnglishName)
            {
                if ("Office テーマ" == themeName)
                {
                    return "OfficeTheme";
                }
                else if ("バッジ" == themeName)
                {
                    return "Badge";
                }
                else if ("縞模様" == themeName)
                {
                    return "Banded";
                }
                else if ("基礎" == themeName)
                {
                    return "Basis";
                }
                else if ("ベルリン" == themeName)
                {
                    return "Berlin";
                }
                else if ("回路" == themeName)
                {
                    return "Circuit";
                }
                else if ("トリミング" == themeName)
                {
                    return "Crop";
                }
                else if ("配当" == themeName)
                {
                    return "Dividend";
                }
                else if ("しずく" == themeName)
                {
                    return "Droplet";
                }
                else if ("ファセット" == themeName)
                {
                    return "Facet";
                }
                else if ("フレーム" == themeName)
                {
                    return "Frame";
                }
                else if ("ギャラリー" == themeName)
                {
                    return "Gallery";
                }
                else if ("インテグラル" == themeName)
                {
                    return "Integral";
                }
                else if ("イオン ボードルーム" == themeName)
                {
                    return "IonBoardroom";
                }
                else if ("イオン" == themeName)
                {
                    return "Ion";
                }
                else if ("メイン イベント" == themeName)
                {
                    return "MainEvent";
                }
                else if ("メッシュ" == themeName)
                {
                    return "Mesh";
                }
                else if ("メトロポリタン" == themeName)
                {
                    return "Metropolitan";
                }
                else if ("オーガニック" == themeName)
                {
                    return "Organic";
                }
                else if ("パーセル" == themeName)
                {
                    return "Parcel";
                }
                else if ("視差" == themeName)
                {
                    return "Parallax";
                }
                else if ("クォータブル" == themeName)
                {
                    return "Quotable";
                }
                else if ("レトロスペクト" == themeName)
                {
                    return "Retrospect";
                }
                else if ("シャボン" == themeName)
                {
                    return "Savon";
                }
                else if ("石版" == themeName)
                {
                    return "Slate";
                }
                else if ("スライス" == themeName)
                {
                    return "Slice";
                }
                else if ("飛行機雲" == themeName)
                {
                    return "VaporTrail";
                }
                else if ("ビュー" == themeName)
                {
                    return "View";
                }
                else if ("ウィスプ" == themeName)
                {
                    return "Wisp";
                }
                else if ("木版活字" == themeName)
                {
                    return "WoodType";
                }
                // An unmatched Japanese-mode name falls through as is, so an English name that
                // already equals an enum member still parses.
                return themeName;
            }
            else
            {
                if ("Office" == themeName)
                {
                    return "OfficeTheme";
                }
                else if ("Ion Boardroom" == themeName)
                {
                    return "IonBoardroom";
                }
                else if ("Main Event" == themeName)
                {
                    return "MainEvent";
                }
                else if ("Vapor Trail" == themeName)
                {
                    return "VaporTrail";
                }
                else if ("Wood Type" == themeName)
                {
                    return "WoodType";
                }
                return themeName;
            }
        }

        /// <summary>
        /// The reader must be on the theme value: a string names a built-in theme, anything else is
        /// read as a theme object. The result becomes the workbook's current theme only for the
        /// sheet at index zero, unless skipApply is set.
        /// </summary>
        public static void ReadTheme(Worksheet3 context, Newtonsoft.Json.JsonTextReader reader, bool skipApply = false)
        {
            var theme = new ThemeDefinition();

            if (reader.TokenType == Newtonsoft.Json.JsonToken.String)
            {
                // Japanese culture selects the Japanese name table; English names containing
                // spaces are then not mapped and fail to parse.
                bool isJapanese = context.Workbook2.Culture.l == "ja";
                string themeName = reader.Value as string;
                ThemeName builtInTheme;

                // On failure TryParse leaves builtInTheme at its default enum value, and that
                // built-in theme is used after the warning.
                if (!Enum.TryParse(MapBuiltinThemeName(isJapanese, themeName), out builtInTheme))
                {
                    Logger.LogWarning("Unsupported BuiltinTheme: " + themeName);
                }

                theme = BuiltInThemes.GetBuiltInTheme(builtInTheme);

				if (ThemeName.OfficeTheme == builtInTheme)
				{
					// For the Office theme a fresh colour-pattern copy is taken and Accent1 and
					// Accent5 are swapped in it.
					theme = BuiltInThemes.GetBuiltInTheme(builtInTheme).MakeThemeColorPattern();
					var accent1 = theme.ColorScheme[ThemeColor.Accent1];
					var accent5 = theme.ColorScheme[ThemeColor.Accent5];
					theme.ColorScheme[ThemeColor.Accent1] = accent5;
					theme.ColorScheme[ThemeColor.Accent5] = accent1;
				}
            }
            else
            {
                // New font sets replace any existing ones so that fonts absent from the JSON stay
                // empty and ApplyThemeDefaults can fill them.
                theme.FontScheme.MajorFont = new FontSet();
                theme.FontScheme.MinorFont = new FontSet();

                theme.FormatScheme = new ThemeElementSet { Identifier = ThemeDefinition.CreateDefaultIdentifier() };
                // Loop ends at the EndObject at this depth, so nested objects read by the helpers
                // do not stop it.
                var endDepth = reader.Depth;
                while (reader.Read())
                {
                    if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && reader.Depth == endDepth)
                        break;
                    if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                    {
                        switch (reader.Value as string)
                        {
                            case name:
                                {
                                    reader.Read();
                                    var themeName = reader.Value as string;
                                    // The theme name uses "Office Theme" for "Office", but the
                                    // colour, font and element names keep the raw JSON value.
                                    theme.Name = themeName == "Office" ? "Office Theme" : themeName;
                                    theme.ColorScheme.Name = themeName;
                                    theme.FontScheme.Name = themeName;
                                    theme.FormatScheme.Name = themeName;
                                }
                                break;
                            case themeColor:
                                {
                                    reader.Read();
                                    // Assumes theme.ColorScheme already exists; ApplyThemeDefaults
                                    // runs only after the loop.
                                    ColorSchemeSerializer.ReadColorScheme(theme, reader);
                                }
                                break;
                            case headingFont:
                                reader.Read();
                                theme.FontScheme.MajorFont.Latin.Typeface = reader.Value as string;
                                break;
                            case bodyFont:
                                reader.Read();
                                theme.FontScheme.MinorFont.Latin.Typeface = reader.Value as string;
                                break;
                            case headingFontList:
                                reader.Read();
                                theme.FontScheme.MajorFont.Supplements = GetFontList(reader);
                                break;
                            case bodyFontList:
                                reader.Read();
                                theme.FontScheme.MinorFont.Supplements = GetFontList(reader);
                                break;
                            case font:
                                {
                                    // The "font" object is read after "headingFont" or "bodyFont"
                                    // when it follows them, so its Latin typefaces override
                                    // theirs.
                                    reader.Read();
                                    DeserializeNameAndFonts(theme, reader);
                                }
                                break;
                            default:
                                break;
                        }
                    }
                }
            }

            // With skipApply set, neither defaults nor the workbook's current theme are touched.
            if (skipApply)
            {
                return;
            }

			ApplyThemeDefaults(theme);

            // Only the first sheet's theme is installed on the workbook; themes read for other
            // sheets are parsed and discarded.
            if (context.Index > 0)
            {
                return;
            }
            context.Workbook2.RenderContext.Styles.ThemeSettings = theme;
        }

        /// <summary>
        /// Reads an array of {script, typeface} objects. Missing keys leave the properties unset.
        /// Returns null rather than an empty list, so an empty array clears the supplements.
        /// </summary>
        private static List<ScriptFont> GetFontList(Newtonsoft.Json.JsonTextReader reader)
        {
            var list = new List<ScriptFont>();
            var endDepth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && endDepth == reader.Depth)
                    break;
                if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                {
                    var item = new ScriptFont();
                    // Inner depth bounds a single element, so the outer loop resumes after its
                    // EndObject.
                    var endDepth2 = reader.Depth;
                    while (reader.Read())
                    {
                        if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && endDepth2 == reader.Depth)
                            break;
                        if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                        {
                            switch (reader.Value as string)
                            {
                                case script:
                                    item.Script = reader.ReadAsString();
                                    break;
                                case typeface:
                                    item.Typeface = reader.ReadAsString();
                                    break;
                                default:
                                    break;
                            }
                        }
                    }
                    list.Add(item);
                }
            }
            return list.Count > 0 ? list : null;
        }
        #endregion


    }
}
