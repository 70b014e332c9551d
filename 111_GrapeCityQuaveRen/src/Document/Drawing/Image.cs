/*
 * Wraps the encoded bytes of an image with its format, pixel size and resolution, without decoding
 * pixels. FromFile and the one-argument FromStream read all bytes and pass them to FromBytes,
 * which has ImageHelper detect the format from the header and, where a decoder exists, read width,
 * height and DPI. The other factories take these values from the caller instead. Equality checks
 * the metadata first and then compares hashes of the bytes, computed once and cached.
 */
using System;
using System.IO;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using GrapeCity.QuaveRen.Core.Document.Utility;
using GrapeCity.QuaveRen.Document.Drawing.Imaging;
using GrapeCity.QuaveRen.Core.Document.CanvasSerialization;

namespace GrapeCity.QuaveRen.Document.Drawing
{
    [Serializable]
    public sealed class Image
    {
        /// <summary>
        /// Filled on the first read of UniqueIdentifier and reused by later equality checks.
        /// </summary>
        private byte[] _uniqueIdentifier;

        public byte[] Data { get; }

        public ImageFormat RawFormat { get; }
        public float HorizontalResolution { get; }
        public float VerticalResolution { get; }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int Width { get; }
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int Height { get; }

        public Size Size => new Size(Width, Height);

        internal byte[] UniqueIdentifier => _uniqueIdentifier ?? (_uniqueIdentifier = Md5Hasher.ComputeSimpleHash(Data));

        Image(byte[] data, ImageFormat format, int width, int height, float dpiX, float dpiY)
        {
            Data = data;
            RawFormat = format;
            Width = width;
            Height = height;
            HorizontalResolution = dpiX;
            VerticalResolution = dpiY;
        }
        public override bool Equals(object obj)
        {
            return obj is Image image && this.EqualsImpl(image);
        }

        public override int GetHashCode()
        {
            // Hashes the byte contents structurally, so equal bytes in different arrays give equal
            // hashes, in line with EqualsImpl.
            return this.Data == null ? 0 : ((IStructuralEquatable)this.Data).GetHashCode(EqualityComparer<byte>.Default);
        }

        public static Image FromFile(string filename)
        {
            return FromBytes(File.ReadAllBytes(filename));
        }

        public static Image FromStream(Stream stream)
        {
            // Rewinds and sizes the buffer from Length, so the stream must support seeking.
            stream.Position = 0;
            byte[] data = new byte[stream.Length];
            stream.Read(data, 0, data.Length);

            return FromBytes(data);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public static Image FromStream(Stream stream, ImageFormat format, int width, int height, float dpiX = 96, float dpiY = 96)
        {
            stream.Position = 0;
            byte[] data = new byte[stream.Length];
            stream.Read(data, 0, data.Length);
            return new Image(data, format, width, height, dpiX, dpiY);
        }

        internal static Image FromBytes( byte[] data)
        {
            using (BinaryReader binaryReader = new BinaryReader(new MemoryStream(data)))
            {
                ImageHelper.ImageFormatInfo formatInfo = ImageHelper.GetImageFormatInfo(binaryReader);
                // An unrecognised header throws instead of producing an image with no format.
                if (formatInfo == null)
                    throw new NotSupportedException();
                // A format with no decoder falls back to a newly constructed result with its
                // default size and resolution values.
                ImageHelper.DecodeImageResult results = formatInfo.Decoder?.Invoke(binaryReader) ?? new ImageHelper.DecodeImageResult();

                return new Image(data, formatInfo.ImageFormat, results.Width, results.Height, results.DpiX, results.DpiY);
            }
        }

        internal static Image RdfRead(BinaryReader reader, bool checkTypeOfPersistance = false)
        {
            // The flag selects which of two stored layouts the bytes are read with; both go
            // through FromBytes, so format and size are detected again from the bytes.
            byte[] data = checkTypeOfPersistance ? BinaryExtensions.ReadData(reader) : BinaryExtensions.ReadArray(reader);
            
            return FromBytes(data);
        }

        internal static Image RdfReadMetafile(BinaryReader reader, Guid imageFormatGuid)
        {
            var data = BinaryExtensions.ReadArray(reader);
            // The bytes are not inspected: width and height are 0, both resolutions are 96, and
            // the format comes from the GUID passed in.
            return new Image(data,new ImageFormat(imageFormatGuid),0,0,96,96);
        }

        private bool EqualsImpl(Image other)
        {
            if (other== null)
                return false;
            if (ReferenceEquals(this, other))
                return true;

            // Two images sharing one array instance are equal with no further checks.
            if (Data != null && // in this case Data can be null.
                other.Data != null && 
                Data == other.Data)
                return true;

            if (RawFormat.Guid != (other.RawFormat.Guid) 
                || Width != other.Width 
                || Height != other.Height 
                || VerticalResolution != other.VerticalResolution 
                || HorizontalResolution != other.HorizontalResolution)
                return false;

            // Equal lengths are a cheap precondition before hashing both byte arrays and comparing
            // the hashes.
            if (Data.Length != other.Data.Length)
                return false;

            return UniqueIdentifier.SequenceEqual(other.UniqueIdentifier);
        }
    }
}
