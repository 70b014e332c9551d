/*
 * Models a value that refers to an element id, a bitmap, an embedded SVG document, a URI or
 * nothing, packing the kind and several boolean options into one flags integer. Parse turns
 * attribute text into an instance and hands data URIs to CreateFromDataUri. That method parses
 * embedded SVG at once, but keeps base64 bitmap text so the Bitmap getter can decode it on first
 * use. ToString writes the value back, re-encoding bitmaps and documents as base64 data URIs when
 * no original text is kept. Dispose releases the bitmap or document only when the instance owns
 * it.
 */
using System;
using System.Linq;
using System.Text;
using Source = GrapeCity.Documents.Svg;

namespace GrapeCity.Documents.Svg
{
	using System;
	using System.Drawing;
	using System.IO;
	using System.Xml;
	using BitmapSource = Imaging.GcBitmap;
	using NumberFormatter = OpenType.NumberFormatter;

	/// <summary>
	/// Represents references to parts of a SVG documents.
	/// </summary>
	public class SvgReference : IEquatable<SvgReference>, IDisposable
	{
		/// <summary>
		/// 'none'.
		/// </summary>
		public static readonly SvgReference None = new SvgReference();

		/// <summary>
		/// The low four bits hold the reference kind, one of the Is* constants; higher bits hold
		/// the ownership, format and disposed flags, so the kind must always be read through
		/// ReferenceTypeMask.
		/// </summary>
		int _flags;

		/// <summary>
		/// Holds the id string, bitmap, document or Uri, depending on the kind; for bitmaps built
		/// from a data URI it stays null until the Bitmap getter decodes and caches the image.
		/// </summary>
		object _ref;

		/// <summary>
		/// The whole data URI text kept for lazily decoded bitmaps; ToString returns it unchanged,
		/// so such a bitmap is written back without re-encoding.
		/// </summary>
		readonly string _originalImageSrc;

		/// <summary>
		/// Position of the first character after the comma in _originalImageSrc, where the base64
		/// payload starts.
		/// </summary>
		readonly int _indexOfData;

		// SvgReferenceType.None
		const int IsNone = 0;
		// SvgReferenceType.ID
		const int IsID = 1;
		// SvgReferenceType.EmbeddedBitmap,Image/*
		const int IsImage = 2;
		// SvgReferenceType.EmbeddedSvg
		const int IsSvgDocument = 3;
		// SvgReferenceType.URI
		const int IsURI = 4;

		const int ReferenceTypeMask = 0x0F; // IsNone ~ IsSvgDocument | Source.SvgReferenceType mask

		/// <summary>
		/// Dispose frees the referenced bitmap or document only when this bit is set.
		/// </summary>
		const int OwnDataMask = 0x10; // can dispose
		/// <summary>
		/// When set, ToString re-encodes a supplied bitmap as JPEG instead of PNG, and Equals
		/// compares it as part of the value.
		/// </summary>
		const int InJpegFormatMask = 0x100;
		/// <summary>
		/// When set, ToString writes the document through ToSvgz rather than as plain XML.
		/// </summary>
		const int InSvgzFormatMask = 0x200;

		const int DisposedMask = 0x1000;

		SvgReference()
		{
			_flags = IsNone;
		}

		/// <summary>
		/// existing element
		/// </summary>
		/// <param name="id"></param>
		public SvgReference(string id)
		{
			// An empty id is rejected with the same exception as null.
			if (string.IsNullOrEmpty(id))
			{
				throw new ArgumentNullException(nameof(id));
			}
			_ref = id;
			_flags = IsID;
		}

		public SvgReference(BitmapSource bitmap, bool ownData)
		{
			if (bitmap == null)
			{
				throw new ArgumentNullException(nameof(bitmap));
			}
			_ref = bitmap;
			_flags = IsImage;
			if (ownData)
			{
				_flags |= OwnDataMask;
			}
		}

		/// <summary>
		/// Used for base64 bitmaps from data URIs: no bitmap exists yet, so _ref stays null, and
		/// the instance owns whatever the Bitmap getter later creates.
		/// </summary>
		SvgReference(string imageSrc, int indexOfData)
		{
			this._originalImageSrc = imageSrc;
			this._indexOfData = indexOfData;
			_flags = IsImage | OwnDataMask;
		}

		public SvgReference(GcSvgDocument svgDocument, bool ownData)
		{
			if (svgDocument == null)
			{
				throw new ArgumentNullException(nameof(svgDocument));
			}
			_ref = svgDocument;
			_flags = IsSvgDocument;
			if (ownData)
			{
				_flags |= OwnDataMask;
			}
		}
		public SvgReference(Uri uri)
		{
			if (uri == null)
			{
				throw new ArgumentNullException(nameof(uri));
			}
			_ref = uri;
			_flags = IsURI;
		}

		public void Dispose()
		{
			// The disposed bit is written back before any data is freed, so a second call returns
			// without disposing again.
			int flags = _flags;
			if ((flags & DisposedMask) == 0)
			{
				flags |= DisposedMask;
				_flags = flags;
				if((flags & OwnDataMask)!=0)
				{
					switch (flags & ReferenceTypeMask)
					{
						// The null-conditional covers a lazily loaded bitmap that was never
						// decoded.
						case IsImage:
							((BitmapSource)_ref)?.Dispose();
							break;
						case IsSvgDocument:
							((GcSvgDocument)_ref).Dispose();
							break;
					}
				}
				GC.SuppressFinalize(this);
			}
		}

		public bool IsDisposed => (_flags & DisposedMask) != 0;

		/// <summary>
		/// Casts the low bits directly, so the Is* constants must match the SvgReferenceType
		/// values.
		/// </summary>
		public SvgReferenceType ReferenceType => (SvgReferenceType)(_flags & ReferenceTypeMask);

		public string ID => (_flags & ReferenceTypeMask) == IsID ? (string)_ref : null;

		public Uri Uri => (_flags & ReferenceTypeMask) == IsURI ? (Uri)_ref : null;

		public BitmapSource Bitmap
		{
			get
			{
				BitmapSource bitmap = null;
				// On first access, the payload after the comma is base64-decoded and cached in
				// _ref, so later reads return the same bitmap; malformed base64 throws here, not
				// at parse time.
				if ((_flags & ReferenceTypeMask) == IsImage)
				{
					bitmap = (BitmapSource)_ref;
					if(bitmap == null)
					{
						var dataString = _originalImageSrc.Substring(_indexOfData);
						var imageData = Convert.FromBase64String(dataString);
						bitmap = new BitmapSource(imageData, 0, null, false);

						this._ref = bitmap;
					}
				}
				return bitmap;
			}
		}

		public GcSvgDocument Svg => (_flags & ReferenceTypeMask) == IsSvgDocument ? (GcSvgDocument)_ref : null;

		public bool OwnData => (_flags & OwnDataMask) != 0;

		public bool InJpegFormat
		{
			get => (_flags & InJpegFormatMask) != 0;
			set
			{
				if (value)
				{
					_flags |= InJpegFormatMask;
				}
				else
				{
					_flags &= ~InJpegFormatMask;
				}
			}
		}

		public bool InSvgzFormat
		{
			get => (_flags & InSvgzFormatMask) != 0;
			set
			{
				if (value)
				{
					_flags |= InSvgzFormatMask;
				}
				else
				{
					_flags &= ~InSvgzFormatMask;
				}
			}
		}

		/// <summary>
		/// Trimmed empty text or 'none' in any letter case gives the shared None. With
		/// allowJavaScript, the text must pass NumberFormatter.s, whose output replaces it and is
		/// checked again. Text accepted by NumberFormatter.r becomes an id reference. Otherwise,
		/// without allowJavaScript, 'data:' text goes to CreateFromDataUri and the rest becomes a
		/// relative-or-absolute Uri; with allowJavaScript, the result is null.
		/// </summary>
		internal static Source.SvgReference Parse(string value, bool allowJavaScript)
		{
			value = value.Trim();
			if (value.Length == 0 || value.Equals("none", StringComparison.OrdinalIgnoreCase))
			{
				return None;
			}
			string id;
			if (allowJavaScript)
			{
				if (!NumberFormatter.s(value, out var imageUri))
				{
					return None;
				}
				if (imageUri.Length == 0 || imageUri.Equals("none", StringComparison.OrdinalIgnoreCase))
				{
					return None;
				}
				value = imageUri;
			}
			if (NumberFormatter.r(value, out id))
			{
				return new SvgReference(id);
			}
			if (!allowJavaScript)
			{
				if (value.StartsWith("data:", StringComparison.OrdinalIgnoreCase))
				{
					// Data URI.
					return CreateFromDataUri(value);
				}
				// Absolute URI or URI references relative to a base URI.
				return new SvgReference(new Uri(value, UriKind.RelativeOrAbsolute));
			}
			return null;
		}

		/// <summary>
		/// For 'data:image/png;base64,AAAA', the comma is at index 21 and the header is
		/// 'image/png;base64', lowercased. Once the trailing base64 part is removed, the media part
		/// becomes 'png', and the result is a lazily decoded bitmap whose payload starts at index
		/// 22.
		/// </summary>
		static SvgReference CreateFromDataUri(string value)
		{
			// data:[<mediatype>][;base64],<data>
			int index = value.IndexOf(',', 5);
			// No comma, or a comma directly after 'data:', leaves no media type to act on.
			if (index < 0 || index == 5)
			{
				throw SvgException.UnsupportedDataUri(value);
			}

			// The header lies between the "data:" prefix and the first ",".
			string header = value.Substring(5, index - 5).ToLowerInvariant();

			// [base64]
			string[] parts = NumberFormatter.m(header);
			int partsCount = parts.Length;
			if (partsCount == 0)
			{
				throw SvgException.UnsupportedDataUri(value);
			}
			bool isBase64 = false;
			if (parts[partsCount - 1].Trim() == "base64")
			{
				isBase64 = true;
				--partsCount;
			}

			string charset = string.Empty;
			// Starts at 1 because part 0 is the media type; the check of at least 7 leaves room
			// for 'charset' before '=', and only the first match is used.
			for (int i = 1; i < partsCount; i++)
			{
				header = parts[i];
				int splitterIndex = header.IndexOf('=');
				if (splitterIndex >= 7 && header.Substring(0, splitterIndex).Trim() == "charset")
				{
					charset = header.Substring(splitterIndex + 1).Trim();
					break;
				}
			}

			// Both 'image/' and 'img/' prefixes are accepted and anything else fails; the
			// remaining subtype picks the branch below.
			header = parts[0].Trim();
			if (header.StartsWith("image/"))
			{
				header = header.Substring(6).Trim();
			}
			else if (header.StartsWith("img/"))  // invalid format.
			{
				header = header.Substring(4).Trim();
			}
			else
			{
				throw SvgException.UnsupportedDataUri(value);
			}

			// [,<data>]
			int indexOfData = index + 1;
			if (header == "svg+xml")
			{
				GcSvgDocument svg = null;
				string svgText = value.Substring(indexOfData);
				bool isSvgz = false;
				if (isBase64)
				{
					byte[] imageBytes = Convert.FromBase64String(svgText);
					// A base64 payload over 14 bytes that starts with the gzip signature is loaded
					// as compressed SVG; other bytes are decoded as text in the declared charset,
					// UTF-8 by default.
					if (imageBytes.Length > 14 && imageBytes[0] == 0x1F && imageBytes[1] == 0x8B && imageBytes[2] == 8)
					{
						// SVGZ 
						svg = GcSvgDocument.FromSvgz(imageBytes);
						isSvgz = true;
					}
					else
					{
						int dataOffset = 0;
						int dataCount = imageBytes.Length;
						Encoding encoding = charset.Length == 0 ? UTF8Encoding.UTF8 : Encoding.GetEncoding(charset);

						// handle UTF8 BOM
						byte[] preamble = encoding.GetPreamble();
						int preambleCount = preamble.Length;
						// A leading byte-order mark matching the encoding's preamble is skipped;
						// for UTF-8, bytes EF BB BF move dataOffset to 3 and shrink dataCount by
						// 3.
						if (preambleCount > 0 && dataCount >= preambleCount)
						{
							bool hasPreamble = true;
							for (int i = 0; i < preambleCount; i++)
							{
								if (imageBytes[i] != preamble[i])
								{
									hasPreamble = false;
									break;
								}
							}
							if (hasPreamble)
							{
								dataOffset = preambleCount;
								dataCount -= preambleCount;
							}
						}
						svgText = encoding.GetString(imageBytes, dataOffset, dataCount);
					}
				}
				// A payload that isn't base64 is parsed as the raw text after the comma.
				if (!isSvgz)
				{
					svg = GcSvgDocument.FromString(svgText);
				}
				// The new document is owned, so disposing this reference disposes it; the svgz
				// flag makes ToString write it back compressed.
				return new SvgReference(svg, true) { InSvgzFormat = isSvgz };
			}
			else if (isBase64)
			{
				// JPEG, WebP and JPEG 2000 get the JPEG flag, while the listed lossless types keep
				// the PNG default; bitmap data that isn't base64 falls through to the exception.
				if (header == "jpeg" || header == "webp" || header=="jp2")
				{
					return new SvgReference(value, indexOfData) { InJpegFormat = true };
				}
				else if(
					header == "png" || header == "tiff" || header == "gif" || header == "bmp" || header == "x-icon")
				{
					return new SvgReference(value, indexOfData);
				}
			}
			throw SvgException.UnsupportedDataUri(value);
		}



		/// <summary>
		/// For images this decodes the bitmap if it isn't loaded yet, so a bad payload can throw
		/// here; None has no object and gets a fixed constant.
		/// </summary>
		public override int GetHashCode()
		{
			if ((_flags & ReferenceTypeMask) == IsImage)
			{
				return Bitmap.GetHashCode();
			}
			if (_ref != null)
			{
				return _ref.GetHashCode();
			}
			return 0x6EB34503;
		}

		/// <summary>
		/// Kinds must match; images also compare the JPEG flag and force both bitmaps to load,
		/// while the svgz and ownership flags are never compared.
		/// </summary>
		public bool Equals(SvgReference other)
		{
			int type = _flags & ReferenceTypeMask;
			if (other != null && type == (other._flags & ReferenceTypeMask))
			{
				switch (type)
				{
					case IsID:
						return ((string)_ref).Equals((string)other._ref);
					case IsImage:
						return InJpegFormat == other.InJpegFormat && Bitmap.Equals(other.Bitmap);
					case IsSvgDocument:
						return ((GcSvgDocument)_ref).Equals((GcSvgDocument)other._ref);
					case IsURI:
						return ((Uri)_ref).Equals((Uri)other._ref);
					case IsNone:
						return true;
				}
			}
			return false;
		}

		public override bool Equals(object value)
		{
			return Equals(value as SvgReference);
		}

		public override string ToString()
		{
			// Ids are written with a leading '#', URIs through their own ToString, and None as
			// 'none'.
			switch (_flags & ReferenceTypeMask)
			{
				case IsID:
					return '#' + (string)_ref;
				case IsImage:
					// Bitmaps parsed from a data URI return their original text; bitmaps supplied
					// directly are re-encoded as JPEG or PNG according to the JPEG flag.
					if (_originalImageSrc != null)
					{
						return _originalImageSrc;
					}
					else
					{
						BitmapSource bitmap = (BitmapSource)_ref;
						string headerText;
						byte[] imageBytes;
						using (var stream = new MemoryStream())
						{
							if ((_flags & InJpegFormatMask) != 0)
							{
								headerText = "data:image/jpeg;base64,";
								bitmap.SaveAsJpeg(stream, null, 95);
							}
							else
							{
								headerText = "data:image/png;base64,";
								bitmap.SaveAsPng(stream, null);
							}

							imageBytes = stream.ToArray();
						}
						return headerText + Convert.ToBase64String(imageBytes);
					}
				case IsSvgDocument:
					string text;
					// Both branches produce a base64 data URI; the plain XML form is UTF-8 without
					// a byte-order mark or an XML declaration.
					if ((_flags & InSvgzFormatMask) != 0)
					{
						text = Convert.ToBase64String(((GcSvgDocument)_ref).ToSvgz());
					}
					else
					{
						using (var stream = new MemoryStream())
						{
							var settings = new XmlWriterSettings { Encoding = new UTF8Encoding(false), OmitXmlDeclaration = true, CloseOutput = true };
							((GcSvgDocument)_ref).Save(stream, settings);
							text = Convert.ToBase64String(stream.ToArray());
						}
					}
					return "data:image/svg+xml;base64," + text;
				case IsURI:
					return ((Uri)_ref).ToString();
				default:
					return "none";
			}
		}

	}
}
