/*
 * Holds a picture as encoded bytes in a `MemoryStream`, as a decoded `System.Drawing.Image`, or as
 * both. A picture read from the binary format keeps only its bytes until `Reload` decodes them.
 * The binary format is: an optional 4-byte marker, one format byte, an Int32 length, then the
 * encoded bytes. `Save` picks a writer from the format map by raw format. Each writer stores the
 * kept bytes as they are, or re-encodes the decoded image when there are none. `ImageHash` is
 * computed lazily and cached until `Load` or `Dispose` resets it.
 */
using System;
using System.Linq;
using GrapeCity.QuaveRen.Document;
using GrapeCity.QuaveRen.Drawing.Gdi;
using GrapeCity.QuaveRen.Rendering.Tools;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Security;
using System.Security.Permissions;

namespace GrapeCity.QuaveRen.Controls
{
    [Serializable]
    internal sealed class Image : IDisposable
    {
        /// <summary>
        /// Marker written before the format byte by `Save(Stream)` and checked by `Load` when asked
        /// to.
        /// </summary>
        static readonly byte[] _magic = new byte[] { 13, 13, 0, 4 };

        /// <summary>
        /// Encoded source bytes. GDI+ needs the stream an image was decoded from to stay open while
        /// the image is in use, which this field keeps alive.
        /// </summary>
        MemoryStream _stream;
        System.Drawing.Image _image;

        internal enum SupportedImageFormat : byte
        {
            Jpg,
            Emf,
            Png,
            Wmf,
            /// <summary>
            /// Value stored while no format is known. `Load` rejects it as an unknown type.
            /// </summary>
            NotSet = 0xFF
        }

        SupportedImageFormat _supportedImageType = SupportedImageFormat.NotSet;

        internal Image() : this(null, null)
        {
        }

        internal Image(System.Drawing.Image image)
            : this(null, image)
        {
        }

        /// <summary>
        /// Decodes the bytes immediately, with the UI permission assert.
        /// </summary>
        internal Image(MemoryStream stream)
            : this(stream, ImageFromStream(stream, true))
        {
        }

        /// <summary>
        /// Keeps the bytes undecoded and records the format as given, so size and resolution read
        /// as zero until `Reload`.
        /// </summary>
        internal Image(MemoryStream stream, SupportedImageFormat format)
            : this(stream, null)
        {
            _supportedImageType = format;
        }

        internal Image(MemoryStream stream, System.Drawing.Image image)
        {
            _stream = stream;
            _image = image;
            if (image == null) return;
            InitFormat(image);
        }

        private void InitFormat(System.Drawing.Image image)
        {
            // Any raw format other than JPEG, EMF or WMF, such as BMP or GIF, is recorded as PNG.
            _supportedImageType = SupportedImageFormat.Png;
            if (image.RawFormat.Guid == ImageFormat.Jpeg.Guid)
            {
                _supportedImageType = SupportedImageFormat.Jpg;
                return;
            }
            if (image.RawFormat.Guid == ImageFormat.Emf.Guid)
            {
                _supportedImageType = SupportedImageFormat.Emf;
                return;
            }
            if (image.RawFormat.Guid == ImageFormat.Wmf.Guid)
            {
                _supportedImageType = SupportedImageFormat.Wmf;
            }
        }

        internal void Reload()
        {
            // Does nothing when there are no bytes or the image is already decoded. Only metafile
            // types are decoded with the assert. The format is then recomputed from the decoded
            // image.
            if (_stream == null || _image != null) return;
            _image = ImageFromStream(_stream, _supportedImageType == SupportedImageFormat.Emf || _supportedImageType == SupportedImageFormat.Wmf);
            InitFormat(_image);
        }

        /// <summary>
        /// Maps a raw format to its writer. `ImageFormat` compares by GUID, so the `RawFormat` of a
        /// decoded image finds its entry.
        /// </summary>
        static readonly Dictionary<ImageFormat, Action<Image, BinaryWriter>> _formatMap;
        static Image()
        {
            _formatMap = new Dictionary<ImageFormat, Action<Image, BinaryWriter>>();
            _formatMap.Add(ImageFormat.Emf, (i, w) => i.SaveMetafile(w));
            _formatMap.Add(ImageFormat.Wmf, (i, w) => i.SaveMetafile(w));
            _formatMap.Add(ImageFormat.Png, (i, w) => i.SavePng(w));
            _formatMap.Add(ImageFormat.Jpeg, (i, w) => i.SaveJPeg(w));
        }

        public void Dispose()
        {
            _supportedImageType = SupportedImageFormat.NotSet;

            if (_image != null)
            {
                _image.Dispose();
            }
            _image = null;

            if (_stream != null)
            {
                _stream.Dispose();
            }
            _stream = null;
            _imageHash = null;
        }

        /// <summary>
        /// If the stream ends early, the rest of the array stays zero and its full length is still
        /// returned.
        /// </summary>
        static byte[] ReadFirstNBytesFromStream(Stream stream, int bytesToRead)
        {
            var data = new byte[bytesToRead];
            // Read is called until the array is full or the stream ends, since a single Read call
            // may return fewer bytes than asked for.
            var offset = 0;
            while (offset < bytesToRead)
            {
                var read = stream.Read(data, offset, bytesToRead - offset);
                if (read == 0) break;
                offset += read;
            }
            return data;
        }

        static byte[] ReadWholeStream(Stream stream)
        {
            // Reads from the current position to the end. This needs a stream that reports
            // `Length`.
            return ReadFirstNBytesFromStream(stream, (int)(stream.Length - stream.Position));
        }

        /// <summary>
        /// Copies the remaining bytes into a new `MemoryStream`, which is then decoded and kept.
        /// </summary>
        public static Image FromStream(Stream stream)
        {
            return new Image(new MemoryStream(ReadWholeStream(stream)));
        }

        public System.Drawing.Image Value
        {
            get { return _image; }
        }

        public int Height
        {
            get { return _image == null ? 0 : _image.Height; }
        }

        public int Width
        {
            get { return _image == null ? 0 : _image.Width; }
        }

        public float HorizontalResolution
        {
            get { return _image == null ? 0 : _image.HorizontalResolution; }
        }

        public float VerticalResolution
        {
            get { return _image == null ? 0 : _image.VerticalResolution; }
        }

        public ImageFormat RawFormat
        {
            get
            {
                // With no decoded image this reports PNG, so `Save` then takes the PNG path.
                return _image == null ? ImageFormat.Png : _image.RawFormat;
            }
        }

        public SupportedImageFormat SupportedImageType
        {
            get { return _supportedImageType; }
        }

        public PixelFormat PixelFormat
        {
            get { return _image == null ? PixelFormat.Undefined : _image.PixelFormat; }
        }

        public SizeF PhysicalDimension
        {
            get { return _image == null ? SizeF.Empty : _image.PhysicalDimension; }
        }

        internal MemoryStream Stream
        {
            get { return _stream; }
        }

        internal void Save(Stream stream)
        {
            // The writer is not disposed, so the caller's stream stays open.
            var writer = new BinaryWriter(stream);
            Save(writer, true);
        }

        internal void Save(BinaryWriter writer, bool writeMagic)
        {
            if (writeMagic)
            {
                writer.Write(_magic);
            }

            Action<Image, BinaryWriter> writeAction;
            // Formats missing from the map are written by the PNG writer.
            if (!_formatMap.TryGetValue(RawFormat, out writeAction))
                writeAction = _formatMap[ImageFormat.Png];
            writeAction(this, writer);
        }

        static void StoreWholeStream(MemoryStream streamToStore, BinaryWriter writer)
        {
            // `ToArray` copies the whole buffer whatever the stream's position is.
            writer.Write((Int32)streamToStore.Length);
            writer.Write(streamToStore.ToArray());
        }

        static void WriteImageAs(System.Drawing.Image image, ImageFormat format, BinaryWriter writer)
        {
            using (var direct = new MemoryStream())
            {
                image.Save(direct, format);
                StoreWholeStream(direct, writer);
            }
        }

        private void SaveJPeg(BinaryWriter writer)
        {
            writer.Write((byte)SupportedImageFormat.Jpg);

            if (_stream != null)
            {
                StoreWholeStream(_stream, writer);
                return;
            }
            WriteImageAs(_image, ImageFormat.Jpeg, writer);
        }

        private void SaveMetafile(BinaryWriter writer)
        {
            // Tagged WMF if either the recorded type or the decoded image says WMF, otherwise EMF.
            if (_supportedImageType == SupportedImageFormat.Wmf ||
                _image.RawFormat.Guid.Equals(ImageFormat.Wmf.Guid) )
            {
                writer.Write((byte)SupportedImageFormat.Wmf);
            }
            else
            {
                writer.Write((byte)SupportedImageFormat.Emf);
            }

            if (_stream != null)
            {
                StoreWholeStream(_stream, writer);
                return;
            }
            // With no kept bytes, the image is drawn into a new metafile made from a reference
            // graphics. This is done under a shared lock.
            lock (SectionDocument.MetafileLockObject)
            {
                using (var direct = new MemoryStream())
                using (var reference = SafeGraphics.CreateReferenceGraphics())
                {
                    using (var gr = Graphics.FromImage(CreateMetafile(direct, reference, _image)))
                    {
                        gr.DrawImageUnscaled(_image, Point.Empty);
                    }
                    // This releases the device context taken by `GetHdc` in `CreateMetafile`. It
                    // runs after the metafile graphics is disposed and before its bytes are
                    // stored.
                    reference.ReleaseHdc();
                    StoreWholeStream(direct, writer);
                }
            }
        }

        private Metafile CreateMetafile(Stream dataStream, Graphics g, System.Drawing.Image image)
        {
            // An EMF keeps its physical size as frame, in GDI-compatible units. Other images get a
            // pixel frame scaled from their resolution to the reference DPI. For example, 200×100
            // at 200 dpi on a 96 dpi reference gives 96×48.
            if (image.RawFormat.Guid.CompareTo(ImageFormat.Emf.Guid) == 0)
                return new Metafile(dataStream, g.GetHdc(), new RectangleF(PointF.Empty, image.PhysicalDimension),
                    MetafileFrameUnit.GdiCompatible, EmfType.EmfPlusDual);
            var srcDpiX = g.DpiX;
            var srcDpiY = g.DpiY;
            return new Metafile(dataStream, g.GetHdc(), new RectangleF(PointF.Empty, new SizeF(
                srcDpiX * image.Size.Width / image.HorizontalResolution,
                srcDpiY * image.Size.Height / image.VerticalResolution)),
                MetafileFrameUnit.Pixel, EmfType.EmfPlusDual);
        }

        private void SavePng(BinaryWriter writer)
        {
            writer.Write((byte)SupportedImageFormat.Png);

            if (_stream != null)
            {
                StoreWholeStream(_stream, writer);
                return;
            }
            WriteImageAs(_image, ImageFormat.Png, writer);
        }

        internal static Image LoadFrom(Stream stream, bool bCheckMagic)
        {
            var image = new Image();
            image.Load(stream, bCheckMagic);
            return image;
        }

        static bool IsArraysMatch(byte[] expected, byte[] tested)
        {
            if (tested.Length != expected.Length)
                return false;
            for (var i = 0; i < expected.Length; i++)
            {
                if (tested[i] != expected[i])
                    return false;
            }
            return true;
        }

        void Load(Stream stream, bool checkMagic)
        {
            if (checkMagic)
            {
                byte[] readMagic = new byte[_magic.Length];
                // Only one `Read` call is made, so a short read leaves zeros that fail the
                // comparison.
                stream.Read(readMagic, 0, _magic.Length);

                if (!IsArraysMatch(_magic, readMagic))
                {
                    // A mismatched marker throws before any image data is read.
                    throw new ApplicationException("Magic number is incorrect");
                }
            }

            var reader = new BinaryReader(stream);
            Load(reader);
        }

        internal static Image LoadFrom(BinaryReader reader)
        {
            var image = new Image();
            image.Load(reader);
            return image;
        }

        void Load(BinaryReader reader)
        {
            // The type is stored before it is validated, so a failed load still leaves it set.
            var imgType = (SupportedImageFormat)reader.ReadByte();
            _supportedImageType = imgType;
            switch (imgType)
            {
                case SupportedImageFormat.Jpg:
                case SupportedImageFormat.Emf:
                case SupportedImageFormat.Png:
                case SupportedImageFormat.Wmf:
                    var size = reader.ReadInt32();
                    // Only the bytes are kept. `Value`, `Width` and the other image properties
                    // stay empty until `Reload`.
                    _stream = new MemoryStream(reader.ReadBytes(size));
                    _imageHash = null;
                    return;
                default:
                    throw new InvalidDataException("Unknown type of image:" + imgType.ToString());
            }
        }

        byte[] _imageHash;

        internal byte[] ImageHash
        {
            get
            {
                if (_imageHash == null)
                {
                    // Kept bytes are hashed from the start, and the stream position is restored
                    // afterwards. A decoded-only image is hashed from its PNG encoding. With
                    // neither, the hash is an empty array.
                    if (_stream != null)
                    {
                        var streamPos = _stream.Position;
                        _stream.Position = 0;
                        _imageHash = HashCalculator.ComputeSimpleHash(_stream);
                        _stream.Position = streamPos;
                    }
                    else if(_image!=null)
                    {
                        using (MemoryStream newMs = new MemoryStream())
                        {
                            _image.Save(newMs, ImageFormat.Png);
                            newMs.Position = 0;
                            _imageHash = HashCalculator.ComputeSimpleHash(newMs);
                        }
                    }
                    else
                    {
                        _imageHash = new byte[0];
                    }
                }
                return _imageHash;
            }
        }

        public override string ToString()
        {
            if (_image != null)
                return "(Image)";
            if (_stream != null)
                return "(Stream)";
            return "(None)";
        }

        static System.Drawing.Image ImageFromStream(Stream stream, bool assert)
        {
            // With the assert flag, decoding runs inside `AssertionHelper.ExecuteWithAssert` with
            // a UI permission for all windows.
            if (!assert)return System.Drawing.Image.FromStream(stream);

            System.Drawing.Image img = null;
            AssertionHelper.ExecuteWithAssert(new UIPermission(UIPermissionWindow.AllWindows), 
                _ => img = System.Drawing.Image.FromStream(stream));
            return img;
        }
    }
}
