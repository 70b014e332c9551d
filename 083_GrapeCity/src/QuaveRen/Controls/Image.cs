/*
 * Holds a picture as raw encoded bytes, as a decoded System.Drawing.Image, or both, and reads and
 * writes it in a tagged binary form: an optional four-byte marker, a one-byte format code, an
 * Int32 length, then the bytes. Save picks a writer through a static map keyed by the decoded
 * picture's RawFormat and falls back to the PNG writer. Each writer copies the held bytes
 * unchanged when a stream is present, and otherwise re-encodes the picture. Load restores only the
 * code and the bytes, so Reload must run before Value and the size and resolution properties
 * return anything but defaults.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Security;
using System.Security.Permissions;
using DataDynamics.QuaveRen;
using GrapeCity.QuaveRen.Document.Section;
using System.Runtime.Serialization;
using GrapeCity.QuaveRen.Document;
using SmartAssembly.Attributes;

namespace GrapeCity.QuaveRen.Controls
{
	[Serializable]
    internal sealed class Image : IDisposable, ISerializable
	{
        /// <summary>
        /// The byte values are the format codes the Save methods write and Load accepts; NotSet is
        /// never written, and Load rejects it.
        /// </summary>
        [DoNotObfuscateTypeAttribute]
        internal enum SupportedImageFormat : byte
        {
            Jpg = 0x00,
            Emf = 0x01,
            Png = 0x02,
            Wmf = 0x03,
            NotSet = 0xFF
        }

        /// <summary>
        /// Written before the format code by Save(Stream), and compared by Load when checkMagic is
        /// true.
        /// </summary>
        private readonly static byte[] _magic = { 0x0D, 0x0D, 0x00, 0x04 };
        /// <summary>
        /// Encoded bytes; when present they are stored and hashed in preference to re-encoding
        /// _image, and Dispose disposes them.
        /// </summary>
        private MemoryStream _stream;
        private System.Drawing.Image _image;
        private byte[] _imageHash;

        /// <summary>
        /// Stays NotSet until a picture, a format or loaded data supplies a code.
        /// </summary>
        private SupportedImageFormat _supportedImageType = SupportedImageFormat.NotSet;

        internal Image()
			: this((MemoryStream)null, (System.Drawing.Image)null)
		{
		}

        internal Image(System.Drawing.Image image)
            : this((MemoryStream)null, image)
        {
        }

		/// <summary>
		/// Decodes at once, so bytes that are not a readable image make this constructor throw; the
		/// stream is kept as the instance's own.
		/// </summary>
		internal Image(MemoryStream stream)
			:this(stream, ImageFromStream(stream, true))
		{
		}

        /// <summary>
        /// Keeps the bytes undecoded; Reload decodes them later.
        /// </summary>
        internal Image(MemoryStream stream, SupportedImageFormat format)
            : this(stream, (System.Drawing.Image)null)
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

        /// <summary>
        /// Any format other than JPEG, EMF or WMF, for example BMP or GIF, is recorded as Png, in
        /// line with Save's fallback to the PNG writer.
        /// </summary>
        private void InitFormat(System.Drawing.Image image)
        {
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
                _supportedImageType = SupportedImageFormat.Wmf;
            
        }

        /// <summary>
        /// Does nothing when there are no bytes or a picture is already decoded. Only metafile
        /// codes decode with the asserted permission, and InitFormat then replaces the stored code
        /// with one derived from the decoded RawFormat.
        /// </summary>
        internal void Reload()
        {
            if (_stream == null || _image!=null) return;
            _image = ImageFromStream(_stream, _supportedImageType == SupportedImageFormat.Emf || _supportedImageType == SupportedImageFormat.Wmf);
            InitFormat(_image);
        }

        /// <summary>
        /// Takes any non-null entry named "Data", compared case-insensitively, as the encoded bytes
        /// and decodes them. The format code stays NotSet because InitFormat is not called, but
        /// Save still dispatches on RawFormat.
        /// </summary>
        internal Image(SerializationInfo info, StreamingContext context)
	    {
            var enumerator = info.GetEnumerator();

            while (enumerator.MoveNext())
                if ("Data".Equals(enumerator.Name, StringComparison.InvariantCultureIgnoreCase) &&
                    enumerator.Value != null)
                {
                    _stream = new MemoryStream((byte[])enumerator.Value);
                    _image = ImageFromStream(_stream, true);
                }
        }

        void ISerializable.GetObjectData(SerializationInfo si, StreamingContext context)
        {
            
                // The original bytes are serialized when held; an instance built from a picture
                // alone has no stream here, so the picture is encoded as PNG.
                if (_stream != null)
                    si.AddValue("Data", _stream.ToArray(), typeof(byte[]));
                else if (_image != null)
                    using (var s = new MemoryStream())
                    {
                        _image.Save(s, ImageFormat.Png);
                        si.AddValue("Data", s.ToArray(), typeof(byte[]));
                    }
        }

		/// <summary>
		/// Returns the instance to its empty state, so the properties report their defaults
		/// afterwards.
		/// </summary>
		public void Dispose()
		{
			_supportedImageType = SupportedImageFormat.NotSet;
			if(_image != null) _image.Dispose();
			_image = null;
			if(_stream != null) _stream.Dispose();
			_stream = null;
			_imageHash = null;
		}
		
		
		/// <summary>
		/// The result always has bytesToRead elements. Asking for 10 bytes from a stream with 6
		/// left gives 6 data bytes followed by 4 zeros.
		/// </summary>
		private static byte[] ReadFirstNBytesFromStream(Stream stream, int bytesToRead)
		{
			byte[] imageBytes = new byte[bytesToRead];
			// Read is called until the array is full or the stream ends, since a single Read call
			// may return fewer bytes than requested.
			var offset = 0;
			while (offset < bytesToRead)
			{
				var read = stream.Read(imageBytes, offset, bytesToRead - offset);
				if (read == 0) break;
				offset += read;
			}
			return imageBytes;
		}

		private static byte[] ReadWholeStream(Stream stream)
		{
			// Reads from the current position to the end; streams longer than int range overflow
			// the cast.
			return ReadFirstNBytesFromStream(stream, (int)(stream.Length - stream.Position));
		}

    	/// <summary>
    	/// Copies the rest of the caller's stream into a new MemoryStream, so the caller's stream
    	/// is not kept, and the copy is decoded immediately.
    	/// </summary>
    	public static Image FromStream(Stream stream)
    	{
    		return new Image(new MemoryStream(ReadWholeStream(stream)));
    	}

    	/// <summary>
    	/// Null after Load until Reload decodes the held bytes.
    	/// </summary>
    	public System.Drawing.Image Value	{	get { return _image;	}	}
		public int Height {
			get { return _image == null ? 0 : _image.Height; }
		}

    	public int Width {
    		get { return _image == null ?  0 : _image.Width; }
    	}

    	public float HorizontalResolution {
    		get { return _image == null ? 0 : _image.HorizontalResolution; }
    	}

    	public float VerticalResolution {
    		get { return _image == null ? 0 : _image.VerticalResolution; }
    	}


    	/// <summary>
    	/// Reporting PNG for an empty instance steers Save to the PNG writer.
    	/// </summary>
    	public ImageFormat RawFormat {
    		get { return _image == null ? ImageFormat.Png : _image.RawFormat; }
    	}

        public SupportedImageFormat SupportedImageType
        {
            get { return _supportedImageType; }
        }

        public PixelFormat PixelFormat {
    		get { return _image == null ? PixelFormat.Undefined : _image.PixelFormat; }
    	}

    	public SizeF PhysicalDimension {
			get { return _image == null ? SizeF.Empty : _image.PhysicalDimension; }
    	}

    	internal MemoryStream Stream {
			get { return _stream; }
    	}

    	internal void Save(Stream stream)
        {
			var writer = new BinaryWriter(stream);
			Save(writer, true);
		}

		/// <summary>
		/// ImageFormat equality compares GUIDs, so the RawFormat instance a decoded picture returns
		/// still finds its map entry. A GIF picture built without bytes has no entry, so it is
		/// re-encoded and tagged as PNG.
		/// </summary>
		internal void Save(BinaryWriter writer, bool writeMagic)
		{
			if(writeMagic)
				writer.Write(_magic);
      
			Action<Image, BinaryWriter> write;
			if (!_formatMap.TryGetValue(RawFormat, out write))
				write = _formatMap[ImageFormat.Png];

			write(this, writer);
		}

    	/// <summary>
    	/// ToArray copies the whole buffer whatever the current Position, and the Int32 length
    	/// prefix lets Load read back exactly that many bytes.
    	/// </summary>
    	private static void StoreWholeStream(MemoryStream streamToStore, BinaryWriter writer)
        {
			writer.Write((int) streamToStore.Length);
            writer.Write(streamToStore.ToArray());
        }

        private static void WriteImageAs(System.Drawing.Image image, ImageFormat format, BinaryWriter writer)
        {
            using (var memoryStream = new MemoryStream())
            {
                image.Save(memoryStream, format);
                StoreWholeStream(memoryStream, writer);
            }
        }
        private void SaveJPeg(BinaryWriter writer)
        {
            writer.Write((byte) SupportedImageFormat.Jpg);
            if (_stream != null)
                StoreWholeStream(_stream, writer);
            else WriteImageAs(_image, ImageFormat.Jpeg, writer);
        }
        /// <summary>
        /// Only reached through the EMF and WMF map entries, which need a decoded picture, so
        /// _image is non-null here. Without held bytes, the picture is redrawn into a new dual EMF+
        /// recording under the shared metafile lock.
        /// </summary>
        private void SaveMetafile(BinaryWriter writer)
        {
            if (_supportedImageType == SupportedImageFormat.Wmf ||
                _image.RawFormat.Guid.Equals(ImageFormat.Wmf.Guid))
                writer.Write((byte) SupportedImageFormat.Wmf);
            else writer.Write((byte)SupportedImageFormat.Emf);

            if (_stream != null)
                StoreWholeStream(_stream, writer);
            else
            {
                lock (SectionDocument.MetafileLockObject)
                {
                    using (var dataStream = new MemoryStream())
                    {
                        using (Graphics g = SafeGraphics.CreateReferenceGraphics())
                        {
                            Metafile metafile = CreateMetafile(dataStream, g, _image);
                            using (Graphics gMetafile = Graphics.FromImage(metafile))
                            {
                                // The metafile Graphics is disposed before the bytes are stored,
                                // so the recording is complete when dataStream is copied.
                                gMetafile.DrawImageUnscaled(_image, Point.Empty);
                            }
                            // Balances the GetHdc call made inside CreateMetafile on the reference
                            // Graphics.
                            g.ReleaseHdc();
                          
                            StoreWholeStream(dataStream, writer);

                        }

                    }
                }
            }
        }

        /// <summary>
        /// An EMF source keeps its PhysicalDimension as a GDI-compatible frame. Any other picture
        /// gets a pixel frame rescaled from its own DPI to the reference device's DPI: 300 px at
        /// 150 dpi on a 96 dpi reference gives 96 × 300 / 150 = 192.
        /// </summary>
        private Metafile CreateMetafile(Stream dataStream, Graphics g, System.Drawing.Image image)
        {
            if (image.RawFormat.Guid.CompareTo(ImageFormat.Emf.Guid) == 0)
                return new Metafile(dataStream, g.GetHdc(), 
                    new RectangleF(PointF.Empty, image.PhysicalDimension), MetafileFrameUnit.GdiCompatible, EmfType.EmfPlusDual);
            float dpix = g.DpiX;
            float dpiy = g.DpiY;
            return new Metafile(dataStream, g.GetHdc(),
                new RectangleF(PointF.Empty, 
                    new SizeF(
                    dpix * image.Size.Width / image.HorizontalResolution, 
                    dpiy * image.Size.Height / image.VerticalResolution
                    )), MetafileFrameUnit.Pixel, EmfType.EmfPlusDual);
        }

        private void SavePng(BinaryWriter writer)
        {
            writer.Write((byte)SupportedImageFormat.Png);

            if (_stream != null)
                StoreWholeStream(_stream, writer);
            else WriteImageAs(_image, ImageFormat.Png, writer);
        }



        /// <summary>
        /// The result holds only bytes and a format code; call Reload to decode it.
        /// </summary>
        internal static Image LoadFrom(Stream stream, bool bCheckMagic)
        {
            Image pic = new Image();
            pic.Load(stream, bCheckMagic);
            return pic;
        }


    	/// <summary>
    	/// Requires equal lengths and then compares element by element.
    	/// </summary>
    	private static bool IsArraysMatch(byte[] expected, byte[] tested)
    	{
    		if (tested.Length != expected.Length) return false;
    		for (int i = 0; i < expected.Length; i++)
    			if (tested[i] != expected[i])
    				return false;
    		return true;
    	}

        /// <summary>
        /// A marker mismatch throws ApplicationException before any further bytes are read.
        /// </summary>
        private void Load(Stream stream, bool checkMagic)
        {
            if (checkMagic)
            {
                var readMagic = new byte[_magic.Length];
                stream.Read(readMagic, 0, _magic.Length);
                if (!IsArraysMatch(_magic, readMagic))
                    throw new ApplicationException("Magic number is incorrect");
            }
			var reader = new BinaryReader(stream);
			Load(reader);
        }

     
        internal static Image LoadFrom(BinaryReader reader)
        {
            Image pic = new Image();
            pic.Load(reader);
            return pic;
        }

        private static readonly Dictionary<ImageFormat, Action<Image, BinaryWriter>> _formatMap = new Dictionary<ImageFormat, Action<Image, BinaryWriter>>()
		{
            {ImageFormat.Emf, (i, w) => i.SaveMetafile(w)},
            {ImageFormat.Wmf, (i, w) => i.SaveMetafile(w)},
            {ImageFormat.Png, (i, w) => i.SavePng(w)},
            {ImageFormat.Jpeg, (i, w) => i.SaveJPeg(w)}
        };

        /// <summary>
        /// Reads the code, then the Int32 length, then that many bytes, and clears the cached hash.
        /// Nothing is decoded here. Unknown codes, NotSet included, throw InvalidDataException.
        /// </summary>
        private void Load(BinaryReader reader)
        {
            SupportedImageFormat type = (SupportedImageFormat)reader.ReadByte();
            _supportedImageType = type;
            switch (type)
            {
                case SupportedImageFormat.Jpg:
                case SupportedImageFormat.Emf:
                case SupportedImageFormat.Png:
                case SupportedImageFormat.Wmf:
                    var length = reader.ReadInt32();
                    _stream = new MemoryStream(reader.ReadBytes(length));
                    _imageHash = null;
                    break;
                default:
                    throw new InvalidDataException("Unknown type of image:" + type);
            }

        }

    	/// <summary>
    	/// Computed once and cached. The held bytes are hashed from position 0 and the previous
    	/// Position is restored, so other readers of Stream are not disturbed. A picture without
    	/// bytes is hashed through a PNG encoding, and an empty instance caches an empty array.
    	/// </summary>
    	internal byte[] ImageHash {
    		get {
    			if (_imageHash == null)
    			{
    				if (_stream != null)
    				{
    					long old = _stream.Position;
    					_stream.Position = 0;
    					_imageHash = HashCalculator.ComputeSimpleHash(_stream);
    					_stream.Position = old;
    				}
    				else if (_image != null)
    				{
    					using (Stream s = new MemoryStream())
    					{
    						_image.Save(s, ImageFormat.Png);
    						s.Position = 0;
    						_imageHash = HashCalculator.ComputeSimpleHash(s);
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

       
		/// <summary>
		/// Reports the decoded picture ahead of the stream.
		/// </summary>
		public override string ToString() {
			if (_image != null)
	            return "(Image)";
			if (_stream != null)
				return "(Stream)";
			return "(None)";
		}

        /// <summary>
        /// With assert set, decoding runs inside AssertionHelper.ExecuteWithAssert with a
        /// UIPermission for all windows, and the lambda captures the decoded picture in img.
        /// </summary>
        private static System.Drawing.Image ImageFromStream(System.IO.Stream stream, bool assert)
        {
            if (assert)
            {
                System.Drawing.Image img = null;
                
                AssertionHelper.ExecuteWithAssert(new UIPermission(UIPermissionWindow.AllWindows),  a=> img = System.Drawing.Image.FromStream(stream));
                return img;
            }
            return System.Drawing.Image.FromStream(stream);
        }
	}
}
