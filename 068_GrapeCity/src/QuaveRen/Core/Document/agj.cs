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

namespace GrapeCity.QuaveRen.Core.Document.Support
{
    using GrapeCity.QuaveRen.Core.Document.ResourceStorage;
    using System;
    using System.IO;

    internal static class VariableLengthCodec
    {
        /// <summary>
        /// Header layout: low 7 bits hold the command or 0x7F, bit 7 flags an extra count word, the
        /// high byte holds the low count byte.
        /// </summary>
        public static void WriteVariableLength(BinaryWriter writer, uint command, int count)
        {
            if (command > 0xffff)
            {
                throw new ArgumentException(ResourceStrings.GetString(34974), ResourceStrings.GetString(35052));
            }
            // The count must fit in 24 bits: 8 in the first word and 16 in the extension word.
            if ((count < 0) || (count >= 0x1000000))
            {
                throw new ArgumentException(ResourceStrings.GetString(35047), ResourceStrings.GetString(35028));
            }
            // Commands below 0x40 carry no count; the reader reports -1 for them.
            int length = (command >= 0x40) ? count : 0;
            bool hasExtendedCount = length > 0xff;
            // Command 0x7F itself must also be escaped, since 0x7F in the low bits marks an
            // extended command.
            bool hasExtendedCommand = command >= 0x7f;
            // E.g. command 0x50 with count 0x1234 writes 0x3450 | 0x80 = 0x34D0, then 0x0012.
            writer.Write((ushort)((!hasExtendedCommand ? (ulong)command : 0x7fUL) | (hasExtendedCount ? 0x80UL : 0UL) | (ulong)((length & 0xff) << 8)));
            if (hasExtendedCommand)
            {
                // The extended command word comes before the extended count word; the reader
                // expects this order.
                writer.Write((ushort)command);
            }
            if (hasExtendedCount)
            {
                writer.Write((ushort)(length >> 8));
            }
        }

        public static void ReadVariableLength(BinaryReader reader, out uint command, out int count)
        {
            ushort num = reader.ReadUInt16();
            command = (uint) (num & 0x7f);
            // Only commands at or above 0x40 have a count byte and count extension.
            if (command >= 0x40)
            {
                bool flag = (num & 0x80) != 0;
                count = (num & 0xff00) >> 8;
                if (command == 0x7f)
                {
                    command = reader.ReadUInt16();
                }
                if (flag)
                {
                    // The extension word supplies bits 8 to 23 of the count.
                    count += reader.ReadUInt16() << 8;
                }
            }
            else
            {
                count = -1;
            }
        }
    }

    internal static class DocumentCacheExtensions
    {
        public static ResourceStorageOptions GetResourceStorageOptions<T>(this IDocument<T> document) where T: Page, new()
        {
            if (document != null)
            {
                // Disk caching uses the default options with the document cache location; any
                // other case, including a null document, uses the no-cache options.
                if (document.CacheToDiskEnabled)
                {
                    ResourceStorageOptions defaultOptions = ResourceStorageOptions.DefaultOptions;
                    defaultOptions.CacheDirectory = document.CacheToDiskLocation;
                    return defaultOptions;
                }
            }
            return ResourceStorageOptions.DefaultOptionsNoCache;
        }
    }
}
