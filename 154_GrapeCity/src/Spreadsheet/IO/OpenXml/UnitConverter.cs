using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

// ReSharper disable RedundantNameQualifier

namespace GrapeCity.Spreadsheet.IO.OpenXml
{
    /// <summary>
    /// Unit Converter class
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class UnitConverter
    {
        /// <summary>
        /// One inch is 914400 EMUs, so one pixel at 96 DPI is 9525 EMUs and one point is 12700
        /// EMUs.
        /// </summary>
        const double cEmu_OneInch = 914400;
        const double cPoint_OneInch = 72;
        const double cPt2Inch = 1 / 72.00;
        const double cPixel_OneInch = 96.00;
        /// <summary>
        /// Default maximum digit width in pixels, used for character-width conversions until
        /// MaximumDigitWidth is set.
        /// </summary>
        const float c_max_digit_width = 7.433593f;
        const float cMMInch = 25.4f;

        /// <summary>
        /// All instance conversions scale by this value; a DPI of zero gives an infinite factor in
        /// _pointsToPixels.
        /// </summary>
        int _dpi;
        double _pointsToPixels;
        double _pointsToPixelsFP;
        float _numPixelsInUnit;


        /// <summary>
        /// Shared 96 DPI instance; changing its MaximumDigitWidth affects every caller that uses
        /// it.
        /// </summary>
        internal static readonly UnitConverter DefaultInternal;

        static UnitConverter()
        {
            DefaultInternal = new UnitConverter();
        }

        private UnitConverter() : this(96)
        {
        }

        /// <summary>
        /// Initialize UnitConverter with DPI
        /// </summary>
        /// <param name="dpi"></param>
        public UnitConverter(int dpi)
        {
            _dpi = dpi;
            // Despite the name, this holds inches per pixel (1/dpi), so multiplying pixels by it
            // and by a per-inch constant gives points or EMUs.
            _pointsToPixels = 1.0 / dpi;
            this.MaximumDigitWidth = c_max_digit_width;
        }

        /// <summary>
        /// Setting this also recomputes the pixel-to-character factor, so the two fields never
        /// drift apart.
        /// </summary>
        internal float MaximumDigitWidth
        {
            get { return _numPixelsInUnit; }
            set
            {
                _numPixelsInUnit = value;
                // Hundredths of a character per pixel: with the default width, 100 / 7.433593 is
                // about 13.45.
                _pointsToPixelsFP = 100 / value;
            }
        }

        /// <summary>
        /// Convert from point to pixel
        /// </summary>
        /// <param name="point"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public int PointsToPixels(double point)
        {
            // At 96 DPI, 10 points become 10 * 96 / 72 = 13.33, rounded to 13 pixels; exact halves
            // round away from zero.
            return (int)Math.Round(point * this._dpi * cPt2Inch, MidpointRounding.AwayFromZero);
        }




        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static int PtsToPixels(double point)
        {
            // Fixed 96 DPI version that ignores any instance DPI: 9 points give 12 pixels.
            return (int)Math.Round(point * (cPixel_OneInch / cPoint_OneInch), System.MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// Convert from pixel to point
        /// </summary>
        /// <param name="pixel"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public double PixelsToPoints(double pixel)
        {
            // At 96 DPI, 12 pixels give 12 * 72 / 96 = 9 points; no rounding is applied.
            return pixel * cPoint_OneInch * this._pointsToPixels;
        }

        /// <summary>
        /// Convert from pixel to point with rounding
        /// </summary>
        /// <param name="pixel"></param>
        /// <param name="roundingDigits"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public double PixelsToPoints(double pixel, int roundingDigits)
        {
            return Math.Round(pixel * cPoint_OneInch * this._pointsToPixels, roundingDigits, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// Convert from pixel to point
        /// </summary>
        /// <param name="pixel"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]

        public static double PixelsToPts(int pixel)
        {
            // Always assumes 96 DPI, so it can differ from PixelsToPoints on an instance built
            // with another DPI.
            return pixel * (cPoint_OneInch / cPixel_OneInch);
        }

        /// <summary>
        /// Convert from pixel to character size
        /// </summary>
        /// <param name="pixel"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public double PixelsToCharacters(int pixel)
        {
            // Rounds to the nearest hundredth of a character: 64 pixels * 13.45 = 860.9, plus 0.5
            // truncates to 861, giving 8.61.
            return Math.Truncate(pixel * this._pointsToPixelsFP + 0.5) * 0.01;
        }

        /// <summary>
        /// Convert from EMUS to pixel
        /// </summary>
        /// <param name="emus"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public int EmusToPixels(long emus)
        {
            // The product is taken in long arithmetic before the double division; 9525 EMUs at 96
            // DPI give 1 pixel.
            return (int)Math.Round(emus * this._dpi / cEmu_OneInch, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// Convert from EMUS to pixel (floating point)
        /// </summary>
        /// <param name="emus"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public double EmusToPixelsFP(long emus)
        {
            return emus * this._dpi / cEmu_OneInch;
        }

        /// <summary>
        /// Convert from pixel to EMUS
        /// </summary>
        /// <param name="pixels"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public long PixelsToEmus(double pixels)
        {
            // At 96 DPI, 1 pixel gives 914400 / 96 = 9525 EMUs.
            return (long)Math.Round(pixels * cEmu_OneInch * this._pointsToPixels, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// Convert pixel to EMUs
        /// </summary>
        /// <param name="pixels"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public double PixelsToEmusFP(double pixels)
        {
            // Rounded to a whole EMU like PixelsToEmus, but returned as a double, so no long
            // conversion takes place.
            return Math.Round(pixels * cEmu_OneInch * this._pointsToPixels, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// Convert from character size to pixel
        /// </summary>
        /// <param name="characterWidth"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal int CharactersToPixels(double characterWidth)
        {
            // Inverse of PixelsToCharacters without its hundredth rounding: 8.61 * 7.433593 is
            // about 64 pixels.
            return (int)Math.Round(characterWidth * this._numPixelsInUnit, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// Convert from twips to points
        /// </summary>
        /// <param name="twips"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static double TwipsToPoints(int twips)
        {
            // A twip is 1/20 of a point, so 240 twips are 12 points.
            return twips * 0.05;
        }

        /// <summary>
        /// Convert from twips to pixels
        /// </summary>
        /// <param name="twips"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static int TwipsToPixels(ushort twips)
        {
            // Fixed 96 DPI: 1/15 pixel per twip, so 300 twips give 20 pixels.
            return (int)Math.Round(twips * 0.06666666666, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// OOXMLのサイズをポイントに変換します。
        /// </summary>
        /// <param name="value">サイズ。</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static double InchesToPoints(double value)
        {
            return value * 72;
        }

        /// <summary>
        /// OOXMLのサイズをピクセルに変換します。
        /// </summary>
        /// <param name="value">サイズ。</param>
        /// <param name="dpi">DPI。</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static double InchesToPixels(double value, int dpi = 96)
        {
            return value * dpi;
        }

        /// <summary>
        /// OOXMLのサイズをピクセルに変換します。
        /// </summary>
        /// <param name="value">サイズ。</param>
        /// <param name="dpi">DPI。</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static double MillimetersToPixels(double value, int dpi)
        {
            return InchesToPixels(value / cMMInch, dpi);
        }

        /// <summary>
         /// point単位をインチ単位に変換
         /// </summary>
         /// <param name="value"></param>
         /// <returns></returns>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static double PointsToInches(double value)
        {
            return value * cPt2Inch;
        }


        /// <summary>
        /// OOXMLのピクセルをインチに変換します。
        /// </summary>
        /// <param name="value">サイズ。</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static double PixelsToInches(double value)
        {
            return value * (1 / cPixel_OneInch);
        }

        /// <summary>
         /// OOXMLのサイズをポイントに変換します。(値 x 28.35)
         /// </summary>
         /// <param name="value">サイズ。</param>
         /// <returns></returns>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static double CentimetersToPoints(double value)
        {
            // Fixed approximate factor; one centimetre is about 28.35 points.
            return value * 28.35;
        }

        /// <summary>
        /// OOXMLのサイズをピクセルに変換します。(値 x 37.8)
        /// </summary>
        /// <param name="value">サイズ。</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static double CentimetersToPixels(double value)
        {
            // Fixed 96 DPI approximation of 96 / 2.54.
            return value * 37.8;
        }

        /// <summary>
        /// OOXMLのサイズをセンチに変換します。(値 x 1 / 37.8)
        /// </summary>
        /// <param name="value">サイズ。</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static double PixelsToCentimeters(double value)
        {
            return value * (1 / 37.8);
        }

        /// <summary>
        /// OOXMLのサイズをセンチに変換します。
        /// </summary>
        /// <param name="value">サイズ。</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static double InchsToCentimeters(double value)
        {
            // Approximate factor that is not the exact 2.54, so a round trip through
            // CentimetersToInchs does not return the input exactly.
            return value * 2.53968253968254;
        }

        /// <summary>
        /// OOXMLのサイズをインチに変換します。(値 x 0.39)
        /// </summary>
        /// <param name="value">サイズ。</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static double CentimetersToInchs(double value)
        {
            return value * 0.39375;
        }

        /// <summary>
        /// OOXMLのサイズをセンチに変換します。(値 x 0.0353)
        /// </summary>
        /// <param name="value">サイズ。</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static double PointsToCentimeters(double value)
        {
            return value * (1 / 28.35);
        }
        /// <summary>
        /// Unknown units, including pixels, leave the value unchanged.
        /// </summary>
        internal void ConvertToPixels(ref double marginLeft, string unit)
        {
            switch (unit)
            {
                case "pt":
                    marginLeft *= _dpi / 72.0;
                    break;
                case "in":
                    marginLeft *= _dpi;
                    break;
            }
        }

        internal string ConvertFromPixels(double pixels, string unit)
        {
            switch (unit)
            {
                case "pt":
                    // Writes up to two decimals with the unit suffix in invariant culture: 96
                    // pixels at 96 DPI give "72pt".
                    return (pixels / (_dpi / 72.0)).ToString("0.##\"pt\"", SpreadsheetHelper.InvariantCultureInfo);
                case "in":
                    return (pixels / _dpi).ToString("0.##\"in\"", SpreadsheetHelper.InvariantCultureInfo);
                default:
                    // Unknown units are written as a bare number with no suffix.
                    return pixels.ToString(SpreadsheetHelper.InvariantCultureInfo);
            }
        }

        
    }
}
