/*
 * Declares the option objects that barcode settings are serialized to and from with Json.NET. The
 * base class carries a type (written as an enum name), data, caption and checksum text, and margin
 * settings. Each subclass hides some of these base properties with new members, usually of another
 * type, and some subclasses add members of their own. BarcodeInfo wraps one options object and
 * derives an identifier from its base Type.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace GrapeCity.Documents.Excel
{
    #region Barcode option classes
    /// <summary>
    /// Base class defines barcode options.
    /// </summary>
    internal class BarcodeOptions2
    {
        /// <summary>
        /// StringEnumConverter reads and writes the enum member name instead of its numeric value.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public BarcodeType Type { get; set; }
        public string Data { get; set; }
        public string Caption { get; set; }
        public string Checksum { get; set; }
        /// <summary>
        /// Holds the margin settings on the base class. Several subclasses hide Sizing with a bool,
        /// a string or font settings.
        /// </summary>
        public BarcodeMarginSettings Sizing { get; set; }
    }

    /// <summary>
    /// Members declared with new only hide the base members. Code that holds the object as
    /// BarcodeOptions2 still reads and writes the base properties, not these.
    /// </summary>
    internal class EccBarcodeOptions : BarcodeOptions2
    {
        public new EccMode Type { get; set; }
        public new string Data { get; set; }
        public new string Caption { get; set; }
        public new string Checksum { get; set; }
        /// <summary>
        /// In this class Sizing is a plain flag, not margin settings.
        /// </summary>
        public new bool Sizing { get; set; }
        public int Rotation { get; set; }
        public string Label { get; set; }
    }

    internal class BarcodeSizeOptions : BarcodeOptions2
    {
        public new int Data { get; set; }
        public new int Caption { get; set; }
        public new int Checksum { get; set; }
        public new bool Sizing { get; set; }
    }

    internal class BarcodeLabelOptions : BarcodeOptions2
    {
        public new bool Type { get; set; }
        public new string Data { get; set; }
        public new string Caption { get; set; }
        public new string Checksum { get; set; }
        public new BarcodeFontSettings Sizing { get; set; }
    }

    internal class BarcodeFooterOptions : BarcodeOptions2
    {
        public new bool Type { get; set; }
        public new string Data { get; set; }
        public new BarcodeFontSettings Caption { get; set; }
    }

    internal class BarcodeCaptionOptions : BarcodeOptions2
    {
        public new bool Type { get; set; }
        public new string Data { get; set; }
        public new string Caption { get; set; }
        public new string Checksum { get; set; }
        public new BarcodeFontSettings Sizing { get; set; }
    }

    internal class BarcodeLayoutOptions : BarcodeOptions2
    {
        public new bool Type { get; set; }
        public new string Data { get; set; }
        public new string Caption { get; set; }
        public new string Checksum { get; set; }
        /// <summary>
        /// Sizing is text here. Right and Font exist only on the layout options.
        /// </summary>
        public new string Sizing { get; set; }
        public string Right { get; set; }
        public BarcodeFontSettings Font { get; set; }
    }

    internal class BarcodeBorderOptions : BarcodeOptions2
    {
        public new bool Type { get; set; }
        public new string Data { get; set; }
        public new string Caption { get; set; }
        public new string Checksum { get; set; }
        public new BarcodeFontSettings Sizing { get; set; }
    }

    internal class BarcodeQuietZoneOptions : BarcodeOptions2
    {
        public new bool Type { get; set; }
        public new string Data { get; set; }
        public new string Caption { get; set; }
        public new string Checksum { get; set; }
        public new BarcodeFontSettings Sizing { get; set; }
    }

    internal class BarcodeImageOptions : BarcodeOptions2
    {
        public new bool Type { get; set; }
        public new string Data { get; set; }
        public new string Caption { get; set; }
        /// <summary>
        /// Checksum is hidden with font settings here, while Caption stays a string.
        /// </summary>
        public new BarcodeFontSettings Checksum { get; set; }
    }

    internal class BarcodeFontOptions : BarcodeOptions2
    {
        public new bool Type { get; set; }
        public new string Data { get; set; }
        public new BarcodeFontSettings Caption { get; set; }
    }

    internal class BarcodeFontSettings
    {
        public string FontFamily { get; set; }
        public string FontStyle { get; set; }
        public string FontColor { get; set; }
        public string BackColor { get; set; }
        public string FontName { get; set; }
        public int FontSize { get; set; }
        // The three the barcode readers and renderer read beside family, style and size.
        public string FontWeight { get; set; }
        public string TextDecoration { get; set; }
        public string TextAlign { get; set; }
    }

    internal class BarcodeMarginSettings
    {
        /// <summary>
        /// An unset margin is left out of the JSON instead of being written as null, so only the
        /// sides that have a value appear.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int? MarginLeft { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int? MarginTop { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int? MarginRight { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int? MarginBottom { get; set; }
    }
    #endregion Barcode option classes

    #region BarcodeInfo
    internal class BarcodeInfo
    {
        private const string SparklineExValue = "SparklineExValue";

        /// <summary>
        /// options must not be null, because its Type is read at once. Type is read through the
        /// BarcodeOptions2 reference, so the base BarcodeType is used even when a subclass hides
        /// Type with a bool.
        /// </summary>
        public BarcodeInfo(BarcodeOptions2 options)
        {
            Options = options;
            // The enum name is upper-cased and given a BC_ prefix: a member named Abc would give
            // "BC_ABC".
            Identifier = "BC_" + options.Type.ToString().ToUpperInvariant();
        }

        public string Identifier { get; set; }

        public BarcodeOptions2 Options { get; set; }

        /// <summary>
        /// Returns the same constant for every instance, whatever the options are.
        /// </summary>
        public string SparklineKey => SparklineExValue;
    }
    #endregion BarcodeInfo
}
