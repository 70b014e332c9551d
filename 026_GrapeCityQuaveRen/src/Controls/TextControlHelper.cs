using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Security;
using System.Windows.Forms;
using System.Xml;

using DataDynamics.JaldaFen;
using DataDynamics.Utility;
using GrapeCity.QuaveRen.Drawing.Gdi;
using GrapeCity.QuaveRen.Document;

namespace GrapeCity.QuaveRen.Controls
{
    internal static class TextControlHelper
    {
        /// <summary>
        /// This returns a horizontal scale between minCondenseRate/100 and 1, rounded down to whole
        /// percent. For example, text 5 wide in a width of 4 gives 0.8.
        /// </summary>
        public static float CalcScaleX(GraphicsCache cache, RText rText, float docWidth, int minCondenseRate)
        {
            if (minCondenseRate == 100 || string.IsNullOrEmpty(rText.Text))
                return 1;

            float minScaleX = minCondenseRate / 100f;

            bool multilineFixed = rText.MultiLine && rText.CharacterSpacing == 0;
            // A trailing newline is added so a multiline measure behaves the same way every time.
            // Note that this changes rText.Text for the caller.
            if (multilineFixed && !rText.Text.EndsWith("\n"))
                rText.Text = rText.Text + '\n';

            rText.FormatText(cache, float.MaxValue);
            float width = rText.m_outputSize.Width;

            if (multilineFixed)
            {
                // Don't count the width of the last empty line
                var sf = (StringFormat)cache.StringFormat.Clone();
                sf.FormatFlags = StringFormatFlags.LineLimit;
                sf.FormatFlags |= StringFormatFlags.FitBlackBox | StringFormatFlags.MeasureTrailingSpaces;
                sf.Trimming = StringTrimming.None;
                float wideLast = cache.Graphics.MeasureString("\n", rText.Font, new SizeF(float.MaxValue, float.MaxValue), sf).Width / cache.DpiX;
                width -= wideLast;
            }

            if (width > docWidth)
            {
                float scaleX = docWidth / width;
                // The scale is truncated, not rounded, so the text never overflows. For example,
                // 0.8372 becomes 0.83.
                scaleX = (int)(scaleX * 100) / 100f;
                return scaleX < minScaleX ? minScaleX : scaleX;
            }

            return 1;
        }

        public static void WritePaddingBinary(System.IO.BinaryWriter binWriter, PaddingEx padding)
        {
            // The field order Left, Top, Right, Bottom must match ReadPadding.
            binWriter.Write(padding.Left);
            binWriter.Write(padding.Top);
            binWriter.Write(padding.Right);
            binWriter.Write(padding.Bottom);
        }

        public static void WritePaddingXml(XmlElement controlNode, PaddingEx padding)
        {
            if (padding != PaddingEx.Empty)
            {
                // Zero sides are left out of the XML, and ReadPadding reads a missing attribute
                // back as 0.
                if (padding.Left != 0)
                {
                    ARUtils.WriteI4Attr(controlNode, "PaddingLeft", padding.Left);
                }
                if (padding.Top != 0)
                {
                    ARUtils.WriteI4Attr(controlNode, "PaddingTop", padding.Top);
                }
                if (padding.Right != 0)
                {
                    ARUtils.WriteI4Attr(controlNode, "PaddingRight", padding.Right);
                }
                if (padding.Bottom != 0)
                {
                    ARUtils.WriteI4Attr(controlNode, "PaddingBottom", padding.Bottom);
                }
            }
        }

        public static PaddingEx ReadPadding(System.IO.BinaryReader binReader)
        {
            var left = binReader.ReadInt32();
            var top = binReader.ReadInt32();
            var right = binReader.ReadInt32();
            var bottom = binReader.ReadInt32();
            return new PaddingEx(left, top, right, bottom);
        }

        public static PaddingEx ReadPadding(XmlNode controlNode)
        {
            int l = 0, t = 0, r = 0, b = 0;
            XmlNames.ReadInt32(controlNode, "PaddingLeft", ref l);
            XmlNames.ReadInt32(controlNode, "PaddingTop", ref t);
            XmlNames.ReadInt32(controlNode, "PaddingRight", ref r);
            XmlNames.ReadInt32(controlNode, "PaddingBottom", ref b);
            return new PaddingEx(l, t, r, b);
        }
    }

    /// <summary>
    /// This class is the wrapper for metadata for string format.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public static class TextFormat
    {
        /// <summary>
        /// Allows string formatting using Named Formatting Style.
        /// </summary>
        /// <param name="expression">The expression whose value is to be formatted.</param>
        /// <param name="style">Name of style to use to format the expression. See <see cref="DDFormat.FormatNamed(object,string,CultureInfo,ref string,ref object,ref string)"/> 
        /// for naming syntax and a list of available styles.</param>
        /// <param name="culture">An optional parameter for specifying a CultureInfo object. It may be necessary to specify <see cref="CultureInfo.InvariantCulture"/> when generating strings to be saved to an XML file.</param>
        /// <param name="returnValue">A string representing the original expression value formatted using the specified style.</param>
        /// <param name="convertedExpression"> If this parameter is not a null reference it receives the converted value of the expression parameter (only for _fDate_).</param>
        /// <param name="convertedStyle">If this parameter is not a null reference it receives the converted style parameter(only for _fDate_)..</param>
        public static bool FormatNamed(object expression, string style, CultureInfo culture, ref string returnValue, ref object convertedExpression, ref string convertedStyle)
        {
            return
                DataDynamics.JaldaFen.DDFormat.FormatNamed(expression, style, culture, ref returnValue, ref convertedExpression,
                    ref convertedStyle);
        }

        /// <summary>
        /// A string representing the specified expression formatted using the specified style.
        /// </summary>
        /// <param name="expression">The expression whose value is to be formatted.</param>
        /// <param name="style">Name of style to use to format the expression. See <see cref="DDFormat.Format(object,string,CultureInfo,out IDictionary{int,string})"/> 
        /// for naming syntax and a list of available styles.</param>
        /// <param name="culture">An optional parameter for specifying a CultureInfo object. It may be necessary to specify <see cref="CultureInfo.InvariantCulture"/> when generating strings to be saved to an XML file.</param>
        /// <param name="spaceDic">The place of spaces in the string</param>
        public static string Format(object expression, string style, CultureInfo culture, out IDictionary<int, string> spaceDic)
        {
            return DataDynamics.JaldaFen.DDFormat.Format(expression, style, culture, out spaceDic);
        }

        /// <summary>
        /// Gets the offset for the skip code
        /// </summary>
        /// <param name="skipCodes">A IDictionary (Of Integer, String) whose key and value pair is x-location and skip-code string respectively.</param>
        /// <param name="text">Text String to render</param>
        /// <param name="g">Graphics object</param>
        /// <param name="stringFormat">String Format set to the text string</param>
        /// <param name="align">The Text Align value (Left, Right or Center)</param>
        /// <param name="font">Font for string</param>
        /// <param name="charSpaceWidth">Characters width</param>
        /// <param name="textWidth">The full text width</param>
        /// <param name="rectWidth">The Rectangle Width of the area containing the text which will be rendered</param>
        /// <returns>
        /// The X-offset for the handling of skip code.
        /// </returns>
        public static float GetXOffsetForSkipCode(IDictionary<int, string> skipCodes, string text, Graphics g, StringFormat stringFormat, GrapeCity.QuaveRen.Drawing.TextAlignment align, Font font, float charSpaceWidth, float textWidth, float rectWidth)
        {
            return
                DataDynamics.Utility.GraphicsUtility.GetXOffsetForSkipCode(skipCodes, text, g, stringFormat, align, font,
                    charSpaceWidth, textWidth, rectWidth);
        }
    }
}
