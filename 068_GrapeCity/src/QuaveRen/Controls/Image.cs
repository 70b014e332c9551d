/*
 * Holds an image as a decoded System.Drawing image, as its encoded bytes, or as both, and reads
 * and writes it in a compact binary record. Loading reads a format byte, an Int32 length and that
 * many bytes into the stream field, and leaves the decoded image null until Reload decodes it
 * through the persistence service. Saving optionally writes the marker bytes, then chooses a
 * writer by RawFormat, falling back to PNG. It writes the format byte and then length-prefixed
 * bytes, copying the stored bytes when present and otherwise re-encoding through the service. The
 * hash is computed lazily and cleared by Load and Dispose.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Imaging;
using System.IO;
using GrapeCity.QuaveRen.Core.Document;
using GrapeCity.QuaveRen.Rendering.Tools;

namespace GrapeCity.QuaveRen.Controls
{
	[Serializable]
	internal sealed class Image : IDisposable
	{
		/// <summary>
		/// Marker bytes written by Save(Stream) ahead of the record. Load compares against them
		/// when checkMagic is set.
		/// </summary>
		private static readonly byte[] _magic = new byte[]
		{
			13,
			13,
			0,
			4
		};

		/// <summary>
		/// Encoded bytes as loaded or supplied. When present, every writer copies them verbatim
		/// instead of re-encoding the decoded image.
		/// </summary>
		private MemoryStream _stream;

		private System.Drawing.Image _image;

		private SupportedImageFormat _supportedImageType = SupportedImageFormat.NotSet;

		/// <summary>
		/// Cached result of ImageHash. Null means it has not been computed yet.
		/// </summary>
		private byte[] _imageHash;

		private readonly IImagePersistenceService _imagePersistenceService;

		/// <summary>
		/// Looked up by the image's RawFormat. Emf and Wmf share one writer, and any other format,
		/// such as Gif or Bmp, is saved through the Png entry.
		/// </summary>
		private static readonly Dictionary<ImageFormat, Action<Image, BinaryWriter>> _formatMap = new Dictionary<ImageFormat, Action<Image, BinaryWriter>>
		{
			{
				ImageFormat.Emf,
				delegate(Image i, BinaryWriter w)
				{
					i.SaveMetafile(w);
				}
			},
			{
				ImageFormat.Wmf,
				delegate(Image i, BinaryWriter w)
				{
					i.SaveMetafile(w);
				}
			},
			{
				ImageFormat.Png,
				delegate(Image i, BinaryWriter w)
				{
					i.SavePng(w);
				}
			},
			{
				ImageFormat.Jpeg,
				delegate(Image i, BinaryWriter w)
				{
					i.SaveJPeg(w);
				}
			}
		};

		internal Image(IImagePersistenceService imagePersistenceService)
			: this(imagePersistenceService, (MemoryStream)null, (System.Drawing.Image)null)
		{
		}

		internal Image(IImagePersistenceService imagePersistenceService, System.Drawing.Image image)
			: this(imagePersistenceService, (MemoryStream)null, image)
		{
		}

		/// <summary>
		/// Decodes the bytes immediately, so both forms are held from the start.
		/// </summary>
		internal Image(IImagePersistenceService imagePersistenceService, MemoryStream stream)
			: this(imagePersistenceService, stream, imagePersistenceService.ImageFromStream(stream))
		{
		}

		/// <summary>
		/// Keeps the bytes undecoded with a format chosen by the caller. The decoded image stays
		/// null until Reload.
		/// </summary>
		internal Image(IImagePersistenceService imagePersistenceService, MemoryStream stream, SupportedImageFormat format)
			: this(imagePersistenceService, stream, (System.Drawing.Image)null)
		{
			_supportedImageType = format;
			_imagePersistenceService = imagePersistenceService;
		}

		internal Image(IImagePersistenceService imagePersistenceService, MemoryStream stream, System.Drawing.Image image)
		{
			_stream = stream;
			_image = image;
			_imagePersistenceService = imagePersistenceService;
			// Without a decoded image, the format is left as it was, NotSet unless the constructor
			// at 341 sets it.
			if (image == null)
			{
				return;
			}
			InitFormat(image);
		}

		/// <summary>
		/// Anything that is not JPEG, EMF or WMF, for example a BMP, is recorded as Png.
		/// </summary>
		private void InitFormat(System.Drawing.Image image)
		{
			_supportedImageType = SupportedImageFormat.Png;
			if (image.RawFormat.Guid == ImageFormat.Jpeg.Guid)
			{
				_supportedImageType = SupportedImageFormat.Jpg;
			}
			else if (image.RawFormat.Guid == ImageFormat.Emf.Guid)
			{
				_supportedImageType = SupportedImageFormat.Emf;
			}
			else if (image.RawFormat.Guid == ImageFormat.Wmf.Guid)
			{
				_supportedImageType = SupportedImageFormat.Wmf;
			}
		}

		/// <summary>
		/// Decodes only when bytes exist and nothing is decoded yet, so repeated calls do nothing.
		/// </summary>
		internal void Reload()
		{
			if (_stream != null && _image == null)
			{
				_image = _imagePersistenceService.ImageFromStream(_stream);
				InitFormat(_image);
			}
		}

		/// <summary>
		/// After disposal, every property reports its no-image default, and ToString returns
		/// "(None)".
		/// </summary>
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
		/// Read is called until the array is full or the stream ends, since a single Read call may
		/// return fewer bytes than asked for.
		/// </summary>
		private static byte[] ReadFirstNBytesFromStream(Stream stream, int bytesToRead)
		{
			byte[] array = new byte[bytesToRead];
			var offset = 0;
			while (offset < bytesToRead)
			{
				var read = stream.Read(array, offset, bytesToRead - offset);
				if (read == 0) break;
				offset += read;
			}
			// If the stream ends early, the array keeps its full length and its unread tail stays
			// zero.
			return array;
		}

		/// <summary>
		/// Reads from the current position to the end of the stream.
		/// </summary>
		private static byte[] ReadWholeStream(Stream stream)
		{
			// Needs a stream that reports Length. A 10-byte stream at position 4 yields 6 bytes.
			return ReadFirstNBytesFromStream(stream, (int)(stream.Length - stream.Position));
		}

		public static Image FromStream(IImagePersistenceService imagePersistenceService, Stream stream)
		{
			// Copies the remaining bytes into a new MemoryStream, so the wrapper no longer depends
			// on the caller's stream, and then decodes them.
			return new Image(imagePersistenceService, new MemoryStream(ReadWholeStream(stream)));
		}

		public System.Drawing.Image Value
		{
			get
			{
				return _image;
			}
		}

		public int Height
		{
			get
			{
				// Like the other size and resolution properties, this returns a zero or empty
				// default whenever nothing is decoded, including after Load before Reload.
				if (_image == null)
				{
					return 0;
				}
				return _image.Height;
			}
		}

		public int Width
		{
			get
			{
				if (_image == null)
				{
					return 0;
				}
				return _image.Width;
			}
		}

		public float HorizontalResolution
		{
			get
			{
				if (_image == null)
				{
					return 0f;
				}
				return _image.HorizontalResolution;
			}
		}

		public float VerticalResolution
		{
			get
			{
				if (_image == null)
				{
					return 0f;
				}
				return _image.VerticalResolution;
			}
		}

		public ImageFormat RawFormat
		{
			get
			{
				if (_image == null)
				{
					// The Png default makes Save choose the Png writer when nothing is decoded.
					return ImageFormat.Png;
				}
				return _image.RawFormat;
			}
		}

		public SupportedImageFormat SupportedImageType
		{
			get
			{
				return _supportedImageType;
			}
		}

		public PixelFormat PixelFormat
		{
			get
			{
				if (_image == null)
				{
					return PixelFormat.Undefined;
				}
				return _image.PixelFormat;
			}
		}

		public SizeF PhysicalDimension
		{
			get
			{
				if (_image == null)
				{
					return SizeF.Empty;
				}
				return _image.PhysicalDimension;
			}
		}

		internal MemoryStream Stream
		{
			get
			{
				return _stream;
			}
		}

		internal void Save(Stream stream)
		{
			BinaryWriter writer = new BinaryWriter(stream);
			// Save(Stream) always writes the marker. Save(BinaryWriter, false) lets a caller embed
			// the record without it.
			Save(writer, true);
		}

		internal void Save(BinaryWriter writer, bool writeMagic)
		{
			if (writeMagic)
			{
				writer.Write(Image._magic);
			}
			if (!_formatMap.TryGetValue(RawFormat, out var action))
			{
				action = _formatMap[ImageFormat.Png];
			}
			action(this, writer);
		}

		private static void StoreWholeStream(MemoryStream streamToStore, BinaryWriter writer)
		{
			// The record is an Int32 length followed by the bytes. ToArray copies the whole buffer
			// regardless of the stream's Position.
			writer.Write((int)streamToStore.Length);
			writer.Write(streamToStore.ToArray());
		}

		private void WriteImageAs(System.Drawing.Image image, ImageFormat format, BinaryWriter writer)
		{
			using (MemoryStream memoryStream = new MemoryStream())
			{
				_imagePersistenceService.ImageToStream(image, format, memoryStream);
				Image.StoreWholeStream(memoryStream, writer);
			}
		}

		private void SaveJPeg(BinaryWriter writer)
		{
			// Writes the format byte first, then either the stored bytes or a fresh JPEG encoding
			// of the decoded image.
			writer.Write((byte)SupportedImageFormat.Jpg);
			if (_stream != null)
			{
				Image.StoreWholeStream(_stream, writer);
				return;
			}
			WriteImageAs(_image, ImageFormat.Jpeg, writer);
		}

		private void SaveMetafile(BinaryWriter writer)
		{
			// Tags the record as Wmf if either the recorded format or the decoded format is WMF,
			// and as Emf otherwise.
			if (_supportedImageType == SupportedImageFormat.Wmf || _image.RawFormat.Guid.Equals(ImageFormat.Wmf.Guid))
			{
				writer.Write((byte)SupportedImageFormat.Wmf);
			}
			else
			{
				writer.Write((byte)SupportedImageFormat.Emf);
			}
			if (_stream != null)
			{
				Image.StoreWholeStream(_stream, writer);
				return;
			}
			MemoryStream memoryStream = new MemoryStream();
			_imagePersistenceService.ImageToStream(_image, (_supportedImageType == SupportedImageFormat.Wmf) ? ImageFormat.Wmf : ImageFormat.Emf, memoryStream);
			Image.StoreWholeStream(memoryStream, writer);
		}

		private void SavePng(BinaryWriter writer)
		{
			// Writes the format byte first, then either the stored bytes or a fresh PNG encoding
			// of the decoded image.
			writer.Write((byte)SupportedImageFormat.Png);
			if (_stream != null)
			{
				Image.StoreWholeStream(_stream, writer);
				return;
			}
			WriteImageAs(_image, ImageFormat.Png, writer);
		}

		internal static Image LoadFrom(IImagePersistenceService imagePersistenceService, Stream stream, bool bCheckMagic)
		{
			// The result holds only bytes and a format. Reload must be called before Value or the
			// size properties return real data.
			Image image = new Image(imagePersistenceService);
			image.Load(stream, bCheckMagic);
			return image;
		}

		private static bool IsArraysMatch(byte[] expected, byte[] tested)
		{
			if (tested.Length != expected.Length)
			{
				return false;
			}
			for (int i = 0; i < expected.Length; i++)
			{
				if (tested[i] != expected[i])
				{
					return false;
				}
			}
			return true;
		}

		private void Load(Stream stream, bool checkMagic)
		{
			if (checkMagic)
			{
				byte[] array = new byte[Image._magic.Length];
				// Reads the four marker bytes with a single Read before the BinaryReader takes
				// over. A mismatch throws ApplicationException.
				stream.Read(array, 0, Image._magic.Length);
				if (!Image.IsArraysMatch(Image._magic, array))
				{
					throw new ApplicationException("Magic number is incorrect");
				}
			}
			// The reader is not disposed here, so the caller's stream stays open.
			BinaryReader reader = new BinaryReader(stream);
			Load(reader);
		}

		internal static Image LoadFrom(IImagePersistenceService imagePersistenceService, BinaryReader reader)
		{
			Image image = new Image(imagePersistenceService);
			image.Load(reader);
			return image;
		}

		private void Load(BinaryReader reader)
		{
			SupportedImageFormat supportedImageFormat = (SupportedImageFormat)reader.ReadByte();
			_supportedImageType = supportedImageFormat;
			// Values 0 to 3 are Jpg, Emf, Png and Wmf. Any other byte, including 255 (NotSet),
			// throws InvalidDataException.
			if ((byte)supportedImageFormat <= 3u)
			{
				int count = reader.ReadInt32();
				_stream = new MemoryStream(reader.ReadBytes(count));
				// The stored bytes have changed, so any cached hash is dropped.
				_imageHash = null;
				return;
			}
			throw new InvalidDataException("Unknown type of image:" + supportedImageFormat.ToString());
		}

		/// <summary>
		/// Prefers the stored bytes, hashing them from position 0 and then restoring the caller's
		/// position. Otherwise it hashes a PNG encoding of the decoded image, or uses an empty
		/// array when neither form exists.
		/// </summary>
		internal byte[] ImageHash
		{
			get
			{
				if (_imageHash == null)
				{
					if (_stream != null)
					{
						long position = _stream.Position;
						_stream.Position = 0L;
						_imageHash = HashCalculator.ComputeSimpleHash(_stream);
						_stream.Position = position;
					}
					else if (_image != null)
					{
						using (Stream stream = new MemoryStream())
						{
							_image.Save(stream, ImageFormat.Png);
							stream.Position = 0L;
							_imageHash = HashCalculator.ComputeSimpleHash(stream);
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
		/// Reports which form is held and checks the decoded image first.
		/// </summary>
		public override string ToString()
		{
			if (_image != null)
			{
				return "(Image)";
			}
			if (_stream != null)
			{
				return "(Stream)";
			}
			return "(None)";
		}

		/// <summary>
		/// These values are written as the record's format byte, so renumbering them changes what
		/// Load accepts.
		/// </summary>
		internal enum SupportedImageFormat : byte
		{
			Jpg,
			Emf,
			Png,
			Wmf,
			NotSet = byte.MaxValue
		}
	}
}
