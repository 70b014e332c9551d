using System;
using System.Collections.Generic;
using System.IO;
using GrapeCity.Documents.OpenType;

namespace GrapeCity.Documents.Imaging.Exif
{
    /// <summary>
    /// The Exif metadata of an image: the TIFF-level tags the library reads and writes by name
    /// (description, make, model, orientation, resolution, software, date, artist, white point,
    /// chromaticities, copyright) and the other tags of the Exif and GPS directories, kept as
    /// read so they are written back. Written from its callers.
    /// </summary>
    public class ExifProfile
    {
        /// <summary>The known tags by name.</summary>
        internal readonly Dictionary<ExifTag, ExifValue> hr_ = new Dictionary<ExifTag, ExifValue>();

        /// <summary>Tags of the Exif, GPS and interoperability directories kept as read.</summary>
        public List<ExifValue> UnknownTags { get; } = new List<ExifValue>();

        /// <summary>The TIFF tag numbers of the named tags.</summary>
        private static readonly Dictionary<ExifTag, int> TagNumbers = new Dictionary<ExifTag, int>
        {
            { ExifTag.ImageDescription, 270 }, { ExifTag.Make, 271 }, { ExifTag.Model, 272 },
            { ExifTag.Orientation, 274 }, { ExifTag.XResolution, 282 }, { ExifTag.YResolution, 283 },
            { ExifTag.ResolutionUnit, 296 }, { ExifTag.Software, 305 }, { ExifTag.DateTime, 306 },
            { ExifTag.Artist, 315 }, { ExifTag.WhitePoint, 318 }, { ExifTag.PrimaryChromaticities, 319 },
            { ExifTag.Copyright, 33432 },
        };

        public bool HasValue(ExifTag tag) => hr_.ContainsKey(tag);

        private void Set(ExifTag tag, ExifValue value)
        {
            if (value == null)
            {
                hr_.Remove(tag);
                return;
            }
            value.TagID = TagNumbers.TryGetValue(tag, out int id) ? id : 0;
            value.Destination = ExifDestination.TiffTags;
            hr_[tag] = value;
        }

        private string GetAscii(ExifTag tag) => hr_.TryGetValue(tag, out var v) && v is ExifAscii a ? a.Value : null;
        private void SetAscii(ExifTag tag, string value) => Set(tag, value == null ? null : new ExifAscii(value));

        public string ImageDescription { get => GetAscii(ExifTag.ImageDescription); set => SetAscii(ExifTag.ImageDescription, value); }
        public string Make { get => GetAscii(ExifTag.Make); set => SetAscii(ExifTag.Make, value); }
        public string Model { get => GetAscii(ExifTag.Model); set => SetAscii(ExifTag.Model, value); }
        public string Software { get => GetAscii(ExifTag.Software); set => SetAscii(ExifTag.Software, value); }
        public string Artist { get => GetAscii(ExifTag.Artist); set => SetAscii(ExifTag.Artist, value); }
        public string Copyright { get => GetAscii(ExifTag.Copyright); set => SetAscii(ExifTag.Copyright, value); }

        /// <summary>The DateTime tag as written ("YYYY:MM:DD HH:MM:SS").</summary>
        public string DateTimeRaw { get => GetAscii(ExifTag.DateTime); set => SetAscii(ExifTag.DateTime, value); }

        public ExifOrientation Orientation
        {
            get => hr_.TryGetValue(ExifTag.Orientation, out var v) && v is ExifShortOrLong s ? (ExifOrientation)s.Value : ExifOrientation.Unknown;
            set => Set(ExifTag.Orientation, value == ExifOrientation.Unknown ? null : new ExifShortOrLong((uint)value));
        }

        public float XResolution
        {
            get => hr_.TryGetValue(ExifTag.XResolution, out var v) && v is ExifRational r ? r.Value : 0f;
            set => Set(ExifTag.XResolution, new ExifRational(value));
        }

        public float YResolution
        {
            get => hr_.TryGetValue(ExifTag.YResolution, out var v) && v is ExifRational r ? r.Value : 0f;
            set => Set(ExifTag.YResolution, new ExifRational(value));
        }

        public ExifResolutionUnit ResolutionUnit
        {
            get => hr_.TryGetValue(ExifTag.ResolutionUnit, out var v) && v is ExifShortOrLong s ? (ExifResolutionUnit)s.Value : ExifResolutionUnit.Inches;
            set => Set(ExifTag.ResolutionUnit, new ExifShortOrLong((uint)value));
        }

        public float[] WhitePoint
        {
            get => hr_.TryGetValue(ExifTag.WhitePoint, out var v) && v is ExifRational r ? r.Values : null;
            set => Set(ExifTag.WhitePoint, value == null ? null : new ExifRational(value));
        }

        public float[] PrimaryChromaticities
        {
            get => hr_.TryGetValue(ExifTag.PrimaryChromaticities, out var v) && v is ExifRational r ? r.Values : null;
            set => Set(ExifTag.PrimaryChromaticities, value == null ? null : new ExifRational(value));
        }

        /// <summary>A copy: the same values in new lists (the values themselves are not changed in place).</summary>
        public ExifProfile Clone()
        {
            var p = new ExifProfile();
            foreach (var kv in hr_)
                p.hr_[kv.Key] = kv.Value;
            p.UnknownTags.AddRange(UnknownTags);
            return p;
        }

        /// <summary>The flip and rotation that puts an image with this orientation upright (None without a profile).</summary>
        public static FlipRotateAction GetFlipRotateAction(ExifProfile profile)
        {
            if (profile == null || !profile.HasValue(ExifTag.Orientation))
                return FlipRotateAction.None;
            switch (profile.Orientation)
            {
                case ExifOrientation.TopRight: return FlipRotateAction.FlipHorizontal;
                case ExifOrientation.BottomRight: return FlipRotateAction.Rotate180;
                case ExifOrientation.BottomLeft: return FlipRotateAction.FlipVertical;
                case ExifOrientation.LeftTop: return FlipRotateAction.FlipHRotate270;
                case ExifOrientation.RightTop: return FlipRotateAction.Rotate90;
                case ExifOrientation.RightBottom: return FlipRotateAction.FlipHRotate90;
                case ExifOrientation.LeftBottom: return FlipRotateAction.Rotate270;
                default: return FlipRotateAction.None;
            }
        }

        public static FlipRotateAction GetRotationAction(ExifProfile profile) => GetFlipRotateAction(profile);
        internal static FlipRotateAction a(ExifProfile profile) => GetFlipRotateAction(profile);

        /// <summary>Reads the entries of the Exif directory at offset (relative to bias) into list and the unknown tags.</summary>
        internal void z(Stream s, BufferReader2 buffer, List<ExifValue> list, long bias, uint offset)
            => ReadDirectory(s, buffer, list, bias, offset, ExifDestination.ExifTags);

        /// <summary>Reads the entries of the GPS directory.</summary>
        internal void ab(Stream s, BufferReader2 buffer, List<ExifValue> list, long bias, uint offset)
            => ReadDirectory(s, buffer, list, bias, offset, ExifDestination.GpsTags);

        private void ReadDirectory(Stream s, BufferReader2 buffer, List<ExifValue> list, long bias, uint offset, ExifDestination destination)
        {
            if (bias + offset + 2 > s.Length)
                return;
            s.Seek(bias + offset, SeekOrigin.Begin);
            buffer.ReadFrom(s, 2);
            int count = buffer.ReadUShort();
            if (count <= 0 || bias + offset + 2 + 12L * count > s.Length)
                return;
            buffer.ReadFrom(s, 12 * count);
            for (int i = 0; i < count; i++)
            {
                int tag = buffer.ReadUShort();
                var type = (ExifDataType)buffer.ReadUShort();
                int components = (int)buffer.ReadUInt();
                // The value field: inline data (its own position) when it fits in four bytes, else an offset.
                uint fieldPosition = offset + 2 + (uint)(12 * i) + 8;
                uint field = buffer.ReadUInt();
                int size = components * TypeSize(type);
                uint dataOffset = size <= 4 ? fieldPosition : field;
                ExifValue value = Create(type, components, dataOffset);
                if (value == null || tag == 0xA005)
                    continue;
                value.TagID = tag;
                value.Destination = destination;
                list.Add(value);
                UnknownTags.Add(value);
            }
        }

        private static int TypeSize(ExifDataType type)
        {
            switch (type)
            {
                case ExifDataType.Short:
                case ExifDataType.SShort: return 2;
                case ExifDataType.Long:
                case ExifDataType.SLong:
                case ExifDataType.Float: return 4;
                case ExifDataType.Rational:
                case ExifDataType.SRational:
                case ExifDataType.Double: return 8;
                default: return 1;
            }
        }

        private static ExifValue Create(ExifDataType type, int components, uint offset)
        {
            switch (type)
            {
                case ExifDataType.Byte: return ExifByte.Create(components, offset);
                case ExifDataType.SByte: return ExifSByte.Create(components, offset);
                case ExifDataType.Ascii: return ExifAscii.Create(components, offset);
                case ExifDataType.Undefined: return ExifUndefined.Create(components, offset);
                case ExifDataType.Short: return ExifShortOrLong.CreateFromOffset(components, offset, ExifDataType.Short);
                case ExifDataType.SShort: return ExifSShort.CreateFromOffset(components, offset);
                case ExifDataType.Long: return ExifShortOrLong.CreateFromOffset(components, offset, ExifDataType.Long);
                case ExifDataType.SLong: return ExifSLong.CreateFromOffset(components, offset);
                case ExifDataType.Rational: return ExifRational.CreateFromOffset(components, offset);
                case ExifDataType.SRational: return ExifSRational.CreateFromOffset(components, offset);
                case ExifDataType.Float: return ExifFloat.CreateFromOffset(components, offset);
                case ExifDataType.Double: return ExifDouble.CreateFromOffset(components, offset);
                default: return null;
            }
        }
    }
}
