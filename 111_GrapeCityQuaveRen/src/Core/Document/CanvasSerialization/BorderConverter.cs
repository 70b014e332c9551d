/*
 * Turns a Border into a comma-separated list of Key=Value pairs and parses such a list back
 * through the TypeDescriptor converter system. ConvertTo writes each side in Top, Bottom, Left,
 * Right order. For each side it writes the style only when it is not None and the color only when
 * it is not Black. A null border becomes (None). ConvertFrom starts from a new Border and assigns
 * only the keys it recognizes, so any side left out of the text keeps the new border's value.
 * Color text goes through the Color type converter, with ColorToString choosing the written form.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace GrapeCity.QuaveRen.Core.Document.CanvasSerialization
{
	/// <summary>
	/// Converts a border to and from its string representation.
	/// </summary>
    internal sealed class BorderConverter : ExpandableObjectConverter
	{
        /// <inheritdoc/>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            // String is the only source type added here; every other type is answered by
            // ExpandableObjectConverter.
            if (sourceType == typeof(string))
            {
                return true;
            }
            return base.CanConvertFrom(context, sourceType);
        }

        /// <inheritdoc/>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
            {
            if (value.GetType() == typeof(string))
            {
                // A fresh Border receives only the keys present, so parsing (None), or any text
                // without usable pairs, returns a new Border and not null.
                Border b = new Border();
                // Commas separate pairs, so no value may contain one; ColorToString keeps colors
                // written by ConvertTo comma-free.
                string[] l1 = ((string)value).Split(',');
                foreach (string a1 in l1)
                {
                    string[] l2 = a1.Split('=');
                    // Pieces with no '=' or with more than one, such as TopColor or A=B=C, are
                    // skipped silently.
                    if (l2.Length == 2)
                    {
                        // Keys match case-sensitively and are not trimmed, so topcolor=Red, or a
                        // space after a comma, leaves that side unchanged.
                        switch (l2[0])
                        {
                            case "TopColor":
                                // Values go through the Color converter, which reads names such as
                                // Red as well as the #AARRGGBB text written by ColorToString.
                                b.TopColor = (System.Drawing.Color)System.ComponentModel.TypeDescriptor.GetConverter(typeof(System.Drawing.Color)).ConvertFromString(l2[1]);
                                break;

                            case "LeftColor":
                                b.LeftColor = (System.Drawing.Color)System.ComponentModel.TypeDescriptor.GetConverter(typeof(System.Drawing.Color)).ConvertFromString(l2[1]);
                                break;

                            case "BottomColor":
                                b.BottomColor = (System.Drawing.Color)System.ComponentModel.TypeDescriptor.GetConverter(typeof(System.Drawing.Color)).ConvertFromString(l2[1]);
                                break;

                            case "RightColor":
                                b.RightColor = (System.Drawing.Color)System.ComponentModel.TypeDescriptor.GetConverter(typeof(System.Drawing.Color)).ConvertFromString(l2[1]);
                                break;

                            case "TopStyle":
                                // Style text is handed to the BorderLineStyle converter; for an
                                // enum this is the member name, which matches what ConvertTo
                                // writes with ToString.
                                b.TopStyle = (BorderLineStyle)System.ComponentModel.TypeDescriptor.GetConverter(typeof(BorderLineStyle)).ConvertFromString(l2[1]);
                                break;

                            case "LeftStyle":
                                b.LeftStyle = (BorderLineStyle)System.ComponentModel.TypeDescriptor.GetConverter(typeof(BorderLineStyle)).ConvertFromString(l2[1]);
                                break;

                            case "BottomStyle":
                                b.BottomStyle = (BorderLineStyle)System.ComponentModel.TypeDescriptor.GetConverter(typeof(BorderLineStyle)).ConvertFromString(l2[1]);
                                break;

                            case "RightStyle":
                                b.RightStyle = (BorderLineStyle)System.ComponentModel.TypeDescriptor.GetConverter(typeof(BorderLineStyle)).ConvertFromString(l2[1]);
                                break;
                        }
                    }
                }
                return b;
            }

            return base.ConvertFrom(context, culture, value);
            }

        /// <inheritdoc/>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                return true;
            }

            return base.CanConvertTo(context, destinationType);
        }

        /// <inheritdoc/>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                string strRet = "";
                if (value != null)
                {
                    Border b = (Border)value;

                    // Defaults are omitted, so a border with every style None and every color
                    // Black becomes an empty string. Example: if only TopColor is Red and
                    // RightColor is opaque 16,32,48, the result is
                    // TopColor=Red,RightColor=#FF102030.
                    if (b.TopStyle != BorderLineStyle.None)
                    {
                        strRet += string.Format("TopStyle={0}", b.TopStyle.ToString());

                    }

                    if (b.TopColor != System.Drawing.Color.Black)
                    {
                        // A comma is added only after something was already written, so the text
                        // never starts or ends with one.
                        if (strRet.Length > 0)
                            strRet += ",";

                        strRet +=
                            string.Format("TopColor={0}", ColorToString(b.TopColor));
                    }

                    if (b.BottomStyle != BorderLineStyle.None)
                    {
                        if (strRet.Length > 0)
                            strRet += ",";

                        strRet += string.Format("BottomStyle={0}", b.BottomStyle.ToString());
                    }

                    if (b.BottomColor != System.Drawing.Color.Black)
                    {
                        if (strRet.Length > 0)
                            strRet += ",";

                        strRet +=
                            string.Format("BottomColor={0}", ColorToString(b.BottomColor));
                    }

                    if (b.LeftStyle != BorderLineStyle.None)
                    {
                        if (strRet.Length > 0)
                            strRet += ",";
                        strRet += string.Format("LeftStyle={0}", b.LeftStyle.ToString());
                    }

                    if (b.LeftColor != System.Drawing.Color.Black)
                    {
                        if (strRet.Length > 0)
                            strRet += ",";

                        strRet +=
                            string.Format("LeftColor={0}", ColorToString(b.LeftColor));
                    }

                    if (b.RightStyle != BorderLineStyle.None)
                    {
                        if (strRet.Length > 0)
                            strRet += ",";

                        strRet += string.Format("RightStyle={0}", b.RightStyle.ToString());
                    }

                    if (b.RightColor != System.Drawing.Color.Black)
                    {
                        if (strRet.Length > 0)
                            strRet += ",";

                        strRet +=
                            string.Format("RightColor={0}", ColorToString(b.RightColor));
                    }
                }
                else
                {
                    // Null is written as (None), which ConvertFrom turns into a new Border rather
                    // than back into null.
                    strRet = "(None)";
                }

                return strRet;
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }

        // Unnamed colors are written as a single hex ARGB value so the text holds no comma.
        private static string ColorToString(System.Drawing.Color c)
        {
            // Named colors keep their name, e.g. Red; these contain no comma.
            if (c.IsNamedColor || c.IsEmpty)
                return System.ComponentModel.TypeDescriptor.GetConverter(typeof(System.Drawing.Color)).ConvertToString(c);
            // X8 prints the signed ARGB int as eight hex digits in two's complement, so opaque RGB
            // 16,32,48 becomes #FF102030.
            return "#" + c.ToArgb().ToString("X8", CultureInfo.InvariantCulture);
        }
    }
}
