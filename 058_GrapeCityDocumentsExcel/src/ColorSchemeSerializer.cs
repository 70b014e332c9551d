/*
 * Converts a theme's color scheme to and from JSON, writing it through a JsonStreamWriter2 and
 * reading it back with a Newtonsoft JsonTextReader. WriteColorScheme emits one object holding the
 * scheme name plus twelve named colors, each an object of integer a, r, g and b channels, with
 * GetThemeColorName choosing the JSON key for each ThemeColor. ReadColorScheme walks the same
 * object and matches keys back to ThemeColor slots, handing each color object to GetThemeColor.
 * Writer and reader stay in step only while both use the key constants below.
 */
using System;
using Microsoft.Extensions.Logging;
using GrapeCity.Documents.Excel.Resources;

namespace GrapeCity.Documents.Excel
{
    internal class ColorSchemeSerializer
    {
        #region consts

        /// <summary>
        /// JSON property names; nameof makes each string equal to its identifier, so text1 is
        /// "text1" and followedHyperlink is "followedHyperlink".
        /// </summary>
        private const string name = nameof(name);
        private const string text1 = nameof(text1);
        private const string text2 = nameof(text2);
        private const string background1 = nameof(background1);
        private const string background2 = nameof(background2);
        private const string accent1 = nameof(accent1);
        private const string accent2 = nameof(accent2);
        private const string accent3 = nameof(accent3);
        private const string accent4 = nameof(accent4);
        private const string accent5 = nameof(accent5);
        private const string accent6 = nameof(accent6);
        private const string hyperlink = nameof(hyperlink);
        private const string followedHyperlink = nameof(followedHyperlink);
        private const string a = nameof(a);
        private const string r = nameof(r);
        private const string g = nameof(g);
        private const string b = nameof(b);

        #endregion
        static readonly ILogger Logger = LogHelper.GetLogger<ColorSchemeSerializer>();

        #region Helpers

        /// <summary>
        /// Writes a complete JSON object but no property name; the caller writes the key and closes
        /// the property itself, as WriteTheme does around "themeColor". Colors go out in the order
        /// Light1, Dark1, Light2, Dark2, then the accents and hyperlinks, but the reader matches by
        /// key, so the order does not matter on the way back.
        /// </summary>
        internal static void WriteColorScheme(ThemeDefinition theme, JsonStreamWriter2 writer)
        {
            var colorScheme = theme.ColorScheme;
            writer.StartObject();
            writer.WriteProperty(name, colorScheme.Name);

            SerializeThemeColor(colorScheme, ThemeColor.Light1, writer);
            SerializeThemeColor(colorScheme, ThemeColor.Dark1, writer);
            SerializeThemeColor(colorScheme, ThemeColor.Light2, writer);
            SerializeThemeColor(colorScheme, ThemeColor.Dark2, writer);
            SerializeThemeColor(colorScheme, ThemeColor.Accent1, writer);
            SerializeThemeColor(colorScheme, ThemeColor.Accent2, writer);
            SerializeThemeColor(colorScheme, ThemeColor.Accent3, writer);
            SerializeThemeColor(colorScheme, ThemeColor.Accent4, writer);
            SerializeThemeColor(colorScheme, ThemeColor.Accent5, writer);
            SerializeThemeColor(colorScheme, ThemeColor.Accent6, writer);
            SerializeThemeColor(colorScheme, ThemeColor.Hyperlink, writer);
            SerializeThemeColor(colorScheme, ThemeColor.FollowedHyperlink, writer);

            writer.EndObject();
        }

        /// <summary>
        /// Writes one "key": {a, r, g, b} property, casting each channel to int so it appears as a
        /// number, e.g. opaque red becomes {"a":255,"r":255,"g":0,"b":0}. The nested object must
        /// sit between WritePropertyName and EndProperty.
        /// </summary>
        private static void SerializeThemeColor(ColorScheme2 themeColors, ThemeColor themeColor, JsonStreamWriter2 writer)
        {
            var color = themeColors[themeColor];
            var name = GetThemeColorName(themeColor);
            writer.WritePropertyName(name);
            writer.StartObject();
            writer.WriteProperty(a, (int)color.A);
            writer.WriteProperty(r, (int)color.R);
            writer.WriteProperty(g, (int)color.G);
            writer.WriteProperty(b, (int)color.B);
            writer.EndObject();
            writer.EndProperty();
        }


        /// <summary>
        /// Light and dark slots are named as background and text: Light1 → background1, Dark1 →
        /// text1, Light2 → background2, Dark2 → text2; the other slots keep names matching their
        /// enum members. None or any other value is logged and raises ArgumentOutOfRangeException,
        /// which WriteColorScheme never triggers because it passes only the twelve named colors.
        /// </summary>
        private static string GetThemeColorName(ThemeColor themeColor)
        {
            switch (themeColor)
            {
                case ThemeColor.Light1:
                    return background1;
                case ThemeColor.Dark1:
                    return text1;
                case ThemeColor.Light2:
                    return background2;
                case ThemeColor.Dark2:
                    return text2;
                case ThemeColor.Accent1:
                    return accent1;
                case ThemeColor.Accent2:
                    return accent2;
                case ThemeColor.Accent3:
                    return accent3;
                case ThemeColor.Accent4:
                    return accent4;
                case ThemeColor.Accent5:
                    return accent5;
                case ThemeColor.Accent6:
                    return accent6;
                case ThemeColor.Hyperlink:
                    return hyperlink;
                case ThemeColor.FollowedHyperlink:
                    return followedHyperlink;
                case ThemeColor.None:
                default:
                    {
                        var error = ResourceStrings.ExceptionInvalidArgument2 + themeColor.ToString();
                        Logger.LogError(error);
                        throw new ArgumentOutOfRangeException("index", error);
                    }
            }
        }

        /// <summary>
        /// Expects the reader on the StartObject of the color scheme; its depth is saved so only
        /// the EndObject at that same depth stops the loop, while the nested color objects close
        /// one level deeper. Unknown keys are skipped, and slots absent from the JSON keep whatever
        /// the theme already held.
        /// </summary>
        public static void ReadColorScheme(ThemeDefinition theme, Newtonsoft.Json.JsonTextReader reader)
        {
            var endDepth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && endDepth == reader.Depth)
                    break;

                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (reader.Value as string)
                    {
                        case name:
                            // Each case first advances from the property name to its value token:
                            // a string for name, or a StartObject for a color, which GetThemeColor
                            // then consumes up to its own EndObject.
                            reader.Read();
                            theme.ColorScheme.Name = reader.Value as string;
                            break;
                        case text1:
                            reader.Read();
                            theme.ColorScheme[ThemeColor.Dark1] = GetThemeColor(reader);
                            break;
                        case text2:
                            reader.Read();
                            theme.ColorScheme[ThemeColor.Dark2] = GetThemeColor(reader);
                            break;
                        case background1:
                            reader.Read();
                            theme.ColorScheme[ThemeColor.Light1] = GetThemeColor(reader);
                            break;
                        case background2:
                            reader.Read();
                            theme.ColorScheme[ThemeColor.Light2] = GetThemeColor(reader);
                            break;
                        case accent1:
                            reader.Read();
                            theme.ColorScheme[ThemeColor.Accent1] = GetThemeColor(reader);
                            break;
                        case accent2:
                            reader.Read();
                            theme.ColorScheme[ThemeColor.Accent2] = GetThemeColor(reader);
                            break;
                        case accent3:
                            reader.Read();
                            theme.ColorScheme[ThemeColor.Accent3] = GetThemeColor(reader);
                            break;
                        case accent4:
                            reader.Read();
                            theme.ColorScheme[ThemeColor.Accent4] = GetThemeColor(reader);
                            break;
                        case accent5:
                            reader.Read();
                            theme.ColorScheme[ThemeColor.Accent5] = GetThemeColor(reader);
                            break;
                        case accent6:
                            reader.Read();
                            theme.ColorScheme[ThemeColor.Accent6] = GetThemeColor(reader);
                            break;
                        case hyperlink:
                            reader.Read();
                            theme.ColorScheme[ThemeColor.Hyperlink] = GetThemeColor(reader);
                            break;
                        case followedHyperlink:
                            reader.Read();
                            theme.ColorScheme[ThemeColor.FollowedHyperlink] = GetThemeColor(reader);
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Reads one {a, r, g, b} object starting at its StartObject and stops on the matching
        /// EndObject. Any channel missing from the JSON stays 0, so {"r":255} yields ARGB (0, 255,
        /// 0, 0).
        /// </summary>
        private static Color2 GetThemeColor(Newtonsoft.Json.JsonTextReader reader)
        {
            var endDepth = reader.Depth;
            // These locals hide the a, r, g, b constants inside this method, which is why the case
            // labels below use string literals with the same text.
            int a = 0;
            int r = 0;
            int g = 0;
            int b = 0;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && endDepth == reader.Depth)
                    break;
                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (reader.Value as string)
                    {
                        case "a":
                            reader.Read();
                            // Convert.ToInt32 accepts the boxed integer the JSON reader yields for
                            // a number, and turns a null value into 0.
                            a = Convert.ToInt32(reader.Value);
                            break;
                        case "r":
                            reader.Read();
                            r = Convert.ToInt32(reader.Value);
                            break;
                        case "g":
                            reader.Read();
                            g = Convert.ToInt32(reader.Value);
                            break;
                        case "b":
                            reader.Read();
                            b = Convert.ToInt32(reader.Value);
                            break;
                        default:
                            break;
                    }
                }
            }
            return Color2.FromArgb(a, r, g, b);
        }
        #endregion
    }
}
