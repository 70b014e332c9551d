using System;
using System.Collections.Generic;
using System.IO;
using GrapeCity.Documents.Imaging.Exif;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.Formats;
using SixLabors.ImageSharp.Formats.Jpeg;
using SixLabors.ImageSharp.Metadata;
using SixLabors.ImageSharp.Metadata.Profiles.Icc;
using SixLabors.ImageSharp.PixelFormats;
using LocalResolutionUnit = GrapeCity.Documents.Imaging.SixLabors.Metadata.PixelResolutionUnit;
using LocalJpegColorSpace = GrapeCity.Documents.Imaging.SixLabors.Formats.Jpeg.Components.Decoder.JpegColorSpace;

namespace GrapeCity.Documents.Imaging
{
    /// <summary>
    /// Resolution, Exif and ICC data of an image as the bitmaps keep it, read from and given to
    /// the image codecs (the SixLabors.ImageSharp package decodes and encodes JPEG, PNG, WebP and
    /// BMP). Written from its callers.
    /// </summary>
    internal class ImageMetadataInfo
    {
        public double HorizontalResolution { get; set; } = 96;
        public double VerticalResolution { get; set; } = 96;
        public LocalResolutionUnit ResolutionUnits { get; set; } = LocalResolutionUnit.PixelsPerInch;
        public ExifProfile ExifProfile { get; set; }
        public byte[] IccProfileData { get; set; }

        // The short names some callers use for the properties above.
        public double j { get => HorizontalResolution; set => HorizontalResolution = value; }
        public double k { get => VerticalResolution; set => VerticalResolution = value; }
        public LocalResolutionUnit l { get => ResolutionUnits; set => ResolutionUnits = value; }
        public ExifProfile m { get => ExifProfile; set => ExifProfile = value; }
        public byte[] n { get => IccProfileData; set => IccProfileData = value; }

        /// <summary>Reads the metadata of a decoded or identified image.</summary>
        public static ImageMetadataInfo From(ImageMetadata metadata)
        {
            var info = new ImageMetadataInfo();
            if (metadata == null)
                return info;
            info.HorizontalResolution = metadata.HorizontalResolution;
            info.VerticalResolution = metadata.VerticalResolution;
            info.ResolutionUnits = (LocalResolutionUnit)(byte)metadata.ResolutionUnits;
            info.IccProfileData = metadata.IccProfile?.ToByteArray();
            var exif = metadata.ExifProfile;
            if (exif != null)
            {
                var p = new ExifProfile();
                var orientation = exif.GetValue(global::SixLabors.ImageSharp.Metadata.Profiles.Exif.ExifTag.Orientation);
                if (orientation != null)
                    p.Orientation = (ExifOrientation)(orientation.Value - 1);
                var description = exif.GetValue(global::SixLabors.ImageSharp.Metadata.Profiles.Exif.ExifTag.ImageDescription);
                if (description != null)
                    p.ImageDescription = description.Value;
                var make = exif.GetValue(global::SixLabors.ImageSharp.Metadata.Profiles.Exif.ExifTag.Make);
                if (make != null)
                    p.Make = make.Value;
                var model = exif.GetValue(global::SixLabors.ImageSharp.Metadata.Profiles.Exif.ExifTag.Model);
                if (model != null)
                    p.Model = model.Value;
                var software = exif.GetValue(global::SixLabors.ImageSharp.Metadata.Profiles.Exif.ExifTag.Software);
                if (software != null)
                    p.Software = software.Value;
                var dateTime = exif.GetValue(global::SixLabors.ImageSharp.Metadata.Profiles.Exif.ExifTag.DateTime);
                if (dateTime != null)
                    p.DateTimeRaw = dateTime.Value;
                info.ExifProfile = p;
            }
            return info;
        }

        /// <summary>Gives the metadata to an image about to be encoded.</summary>
        public void ApplyTo(Image image)
        {
            var metadata = image.Metadata;
            metadata.HorizontalResolution = HorizontalResolution;
            metadata.VerticalResolution = VerticalResolution;
            metadata.ResolutionUnits = (global::SixLabors.ImageSharp.Metadata.PixelResolutionUnit)(byte)ResolutionUnits;
            if (IccProfileData != null)
                metadata.IccProfile = new IccProfile(IccProfileData);
            if (ExifProfile != null && ExifProfile.HasValue(ExifTag.Orientation))
            {
                var exif = new global::SixLabors.ImageSharp.Metadata.Profiles.Exif.ExifProfile();
                exif.SetValue(global::SixLabors.ImageSharp.Metadata.Profiles.Exif.ExifTag.Orientation, (ushort)(ExifProfile.Orientation + 1));
                metadata.ExifProfile = exif;
            }
        }
    }

    /// <summary>The ICO format (not among the package's formats): detected by its header.</summary>
    internal sealed class IcoFormat : IImageFormat
    {
        public static readonly IcoFormat Instance = new IcoFormat();
        public string Name => "ICO";
        public string DefaultMimeType => "image/x-icon";
        public IEnumerable<string> MimeTypes => new[] { "image/x-icon", "image/vnd.microsoft.icon" };
        public IEnumerable<string> FileExtensions => new[] { "ico" };
    }

    /// <summary>The JPEG 2000 format (not among the package's formats): detected by its signature.</summary>
    internal sealed class Jpeg2000Format : IImageFormat
    {
        public static readonly Jpeg2000Format Instance = new Jpeg2000Format();
        public string Name => "JPEG2000";
        public string DefaultMimeType => "image/jp2";
        public IEnumerable<string> MimeTypes => new[] { "image/jp2", "image/jpx" };
        public IEnumerable<string> FileExtensions => new[] { "jp2", "j2k", "jpx" };
    }

    /// <summary>
    /// Finds the format of an image stream: the package's formats, then ICO and JPEG 2000 by their
    /// signatures. The stream's position is kept.
    /// </summary>
    internal static class ImageFormatDetector
    {
        public static IImageFormat DetectFormat(Configuration configuration, Stream stream)
        {
            long pos = stream.Position;
            var header = new byte[12];
            int n = stream.Read(header, 0, header.Length);
            stream.Position = pos;
            if (n >= 4 && header[0] == 0 && header[1] == 0 && (header[2] == 1 || header[2] == 2) && header[3] == 0)
                return IcoFormat.Instance;
            if (n >= 12 && header[0] == 0 && header[1] == 0 && header[2] == 0 && header[3] == 0x0C && header[4] == 0x6A && header[5] == 0x50)
                return Jpeg2000Format.Instance;
            if (n >= 4 && header[0] == 0xFF && header[1] == 0x4F && header[2] == 0xFF && header[3] == 0x51)
                return Jpeg2000Format.Instance;
            var format = Image.DetectFormat(configuration, stream);
            stream.Position = pos;
            return format;
        }

        internal static IImageFormat bv(Configuration configuration, Stream stream) => DetectFormat(configuration, stream);
    }

    /// <summary>Copies between the bitmaps' pixel buffers (BGRA, 4 bytes a pixel) and the package's images.</summary>
    internal static class ImageFrames
    {
        public static unsafe void CopyRowTo(Image<Bgra32> image, int row, int left, uint* destination, int width)
        {
            var pixels = new Bgra32[width];
            image.ProcessPixelRows(accessor => accessor.GetRowSpan(row).Slice(left, width).CopyTo(pixels));
            fixed (Bgra32* src = pixels)
                Buffer.MemoryCopy(src, destination, (long)width * 4, (long)width * 4);
        }

        public static unsafe void CopyRowFrom(Image<Bgra32> image, int row, uint* source, int width)
        {
            var pixels = new Bgra32[width];
            fixed (Bgra32* dst = pixels)
                Buffer.MemoryCopy(source, dst, (long)width * 4, (long)width * 4);
            image.ProcessPixelRows(accessor => pixels.AsSpan().CopyTo(accessor.GetRowSpan(row)));
        }

        /// <summary>Identifies a JPEG: its size and metadata, and the colour layout of its components.</summary>
        public static IImageInfo IdentifyJpeg(Configuration configuration, Stream stream, out int componentCount, out int precision, out LocalJpegColorSpace colorSpace)
        {
            var info = new JpegDecoder().Identify(configuration, stream, default);
            var jpeg = info.Metadata.GetJpegMetadata();
            precision = 8;
            switch (jpeg.ColorType)
            {
                case JpegColorType.Luminance:
                    componentCount = 1;
                    colorSpace = LocalJpegColorSpace.Grayscale;
                    break;
                case JpegColorType.Rgb:
                    componentCount = 3;
                    colorSpace = LocalJpegColorSpace.RGB;
                    break;
                case JpegColorType.Cmyk:
                    componentCount = 4;
                    colorSpace = LocalJpegColorSpace.Cmyk;
                    break;
                default:
                    componentCount = 3;
                    colorSpace = LocalJpegColorSpace.YCbCr;
                    break;
            }
            return info;
        }
    }
}
