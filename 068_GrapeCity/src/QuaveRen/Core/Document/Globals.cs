namespace GrapeCity.QuaveRen.Core.Document
{
    using GrapeCity.QuaveRen;
    using GrapeCity.QuaveRen.Core.Document.ResourceStorage;
    using GrapeCity.QuaveRen.Core.Document.Support;
    using System;
    using System.IO;

    public static class Globals
    {
        public const short DocumentVersion = 13;
        public const short DocumentVersionAR63 = 12;
        public const short DocumentVersionAR20 = 2;
        internal const short FontRecordVersion = 0xa1;

        /// <summary>
        /// Document units are 300 per inch, e.g. 600 units is 2 inches.
        /// </summary>
        internal static float DocumentUnitsToInches(float value) =>
            (value / 300f);

        internal static float InchesToDocumentUnits(float value) =>
            (value * 300f);

        internal static float CentimetersToInches(float value) =>
            (value / 2.54f);

        internal static float InchesToCentimeters(float value) =>
            (value * 2.54f);

        /// <summary>
        /// Scales the edges rather than position and size, so right and bottom move with the scale
        /// factors.
        /// </summary>
        internal static System.Drawing.RectangleF ScaleRectangle(System.Drawing.RectangleF rect, float scaleX, float scaleY) =>
            System.Drawing.RectangleF.FromLTRB(rect.X * scaleX, rect.Y * scaleY, rect.Right * scaleX, rect.Bottom * scaleY);

        internal static float InchesToPixels(float inches, float dpi) =>
            (inches * dpi);

        internal static float ScaleValue(float value, float scale) =>
            (value * scale);

        /// <summary>
        /// One inch is 1440 twips, rounded to the nearest whole twip, e.g. 0.5 inch gives 720.
        /// </summary>
        internal static int InchesToTwips(float inches) =>
            (int)Math.Round((double)(inches * 1440f));

        internal static int RoundedInchesToTwips(float inches) =>
            (int)Math.Round((double)(inches * 1440f));

        internal static float PixelsToInches(float pixels, float dpi) =>
            (pixels / dpi);

        internal static float PixelsToInchesVertical(float pixels, float dpi) =>
            (pixels / dpi);

        /// <summary>
        /// Rounded to four decimals, e.g. 100 twips gives 0.0694 inch.
        /// </summary>
        internal static float TwipsToInches(float twips) =>
            (float)Math.Round((double)(twips / 1440f), 4);

        internal static float RoundedTwipsToInches(float twips) =>
            (float)Math.Round((double)(twips / 1440f), 4);

        internal static float TwipsToPixels(float twips, float dpi) =>
            ((twips * dpi) / 1440f);

        internal static float ScaledTwipsToPixels(float twips, float dpi) =>
            ((twips * dpi) / 1440f);

        /// <summary>
        /// Adds 0.5 before truncating to round to the nearest pixel, e.g. 1440 twips at 96 dpi
        /// gives 96.
        /// </summary>
        internal static int RoundTwipsToPixels(uint twips, float dpi) =>
            (int)((((double)twips * (double)dpi) / 1440.0) + 0.5);

        internal static int RoundTwipsToPixelsCopy(uint twips, float dpi) =>
            (int)((((double)twips * (double)dpi) / 1440.0) + 0.5);
    }

    public struct DeviceInfo
    {
        private float pageScale;
        private float dpiX;
        private float dpiY;
        public float PageScale
        {
            get => 
                this.pageScale;
            private set => 
                this.pageScale = value;
        }

        public float DpiX
        {
            get => 
                this.dpiX;
            private set => 
                this.dpiX = value;
        }
        public float DpiY
        {
            get => 
                this.dpiY;
            private set => 
                this.dpiY = value;
        }
        public DeviceInfo(float dpiX, float dpiY, float pageScale) : this()
        {
            this.DpiX = dpiX;
            this.DpiY = dpiY;
            this.PageScale = pageScale;
        }

        /// <summary>
        /// 96 dpi and page scale 1 are the defaults used when no Graphics is available.
        /// </summary>
        public static readonly DeviceInfo Default = new DeviceInfo(96f, 96f, 1f);
        public static DeviceInfo FromGraphics(System.Drawing.Graphics graphics) => 
            new DeviceInfo(graphics.DpiX, graphics.DpiY, graphics.PageScale);

        /// <summary>
        /// Unit values not listed here are returned unchanged, treating them as inches already.
        /// </summary>
        internal float ToInchesX(GrapeCity.QuaveRen.Document.Section.Units units, float value)
        {
            switch (units)
            {
                case GrapeCity.QuaveRen.Document.Section.Units.Centimeters:
                    return Globals.CentimetersToInches(value);

                case GrapeCity.QuaveRen.Document.Section.Units.Document:
                    return Globals.DocumentUnitsToInches(value);

                case GrapeCity.QuaveRen.Document.Section.Units.Pixels:
                    // Horizontal conversions use DpiX; the Y methods use DpiY, which matters on
                    // devices with unequal resolutions.
                    return Globals.PixelsToInches(value, this.DpiX);
            }
            return value;
        }

        internal float FromInchesX(GrapeCity.QuaveRen.Document.Section.Units units, float value)
        {
            switch (units)
            {
                case GrapeCity.QuaveRen.Document.Section.Units.Centimeters:
                    return Globals.InchesToCentimeters(value);

                case GrapeCity.QuaveRen.Document.Section.Units.Document:
                    return Globals.InchesToDocumentUnits(value);

                case GrapeCity.QuaveRen.Document.Section.Units.Pixels:
                    return Globals.InchesToPixels(value, this.DpiX);
            }
            return value;
        }

        /// <summary>
        /// Same table as ToInchesX except pixels use the vertical resolution.
        /// </summary>
        internal float ToInchesY(GrapeCity.QuaveRen.Document.Section.Units units, float value)
        {
            switch (units)
            {
                case GrapeCity.QuaveRen.Document.Section.Units.Centimeters:
                    return Globals.CentimetersToInches(value);

                case GrapeCity.QuaveRen.Document.Section.Units.Document:
                    return Globals.DocumentUnitsToInches(value);

                case GrapeCity.QuaveRen.Document.Section.Units.Pixels:
                    return Globals.PixelsToInchesVertical(value, this.DpiY);
            }
            return value;
        }

        internal float FromInchesY(GrapeCity.QuaveRen.Document.Section.Units units, float value)
        {
            switch (units)
            {
                case GrapeCity.QuaveRen.Document.Section.Units.Centimeters:
                    return Globals.InchesToCentimeters(value);

                case GrapeCity.QuaveRen.Document.Section.Units.Document:
                    return Globals.InchesToDocumentUnits(value);

                case GrapeCity.QuaveRen.Document.Section.Units.Pixels:
                    return Globals.InchesToPixels(value, this.DpiY);
            }
            return value;
        }
    }
}
