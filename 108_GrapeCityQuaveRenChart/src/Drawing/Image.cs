using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using GrapeCity.QuaveRen.Chart.Drawing.Imaging;
using GrapeCity.QuaveRen.Chart.Rendering;

namespace GrapeCity.QuaveRen.Chart.Drawing
{
	/// <summary>
	/// Represents a GDI+ image as stored in RDF-file.
	/// </summary>
	[Serializable]
	public sealed class Image : IDisposable, ICloneable
	{
		/// <summary>
		/// Creates image from stream
		/// </summary>
		/// <param name="stream"></param>
		/// <returns></returns>
		public static Image FromStream(Stream stream)
		{
			// The buffer runs from the current position to the end, so the stream must be seekable
			// and positioned at the image start. Everything after that point becomes Data.
			byte[] buf = new byte[stream.Length - stream.Position];
			stream.Read(buf, 0, buf.Length);
			// Parsing works on a separate copy of the bytes, so the caller's stream stays at its
			// end. Unrecognised signatures throw NotSupportedException.
			var info = ImageHeaderReader.ReadImageInfo(new BinaryReader(new MemoryStream(buf)));
			return new Image(buf, info.Format, info.Width, info.Height, info.HorizontalResolution, info.VerticalResolution);
		}

		/// <summary>
		/// Image data
		/// </summary>
		public byte[] Data { get; }

		private Image(byte[] data, ImageFormat format, int width, int height, float horizontalResolution,
			float verticalResolution)
		{
			Data = data;
			RawFormat = format;
			Width = width;
			Height = height;
			HorizontalResolution = horizontalResolution;
			VerticalResolution = verticalResolution;
		}

		/// <summary>
		/// Saves image to stream
		/// </summary>
		/// <param name="stream"></param>
		/// <param name="format"></param>
		public void Save(Stream stream, ImageFormat format)
		{
			// Formats are compared by Guid. Any mismatch goes through the registered converter,
			// while a match writes the stored bytes unchanged.
			if (format.Guid.ToString() != RawFormat.Guid.ToString())
			{
				ImageConverterFactory.ConvertImage(Data, stream, format);
				return;
			}

			stream.Write(Data, 0, Data.Length);
		}

		/// <inheritdoc />
		public void Dispose()
		{
		}

		/// <inheritdoc />
		public object Clone()
		{
			// Returns this same instance rather than a copy. The properties have no setters, but
			// the Data array is shared by every holder.
			return this;
		}

		/// <summary>
		/// Image format stored in image
		/// </summary>
		public ImageFormat RawFormat { get; }

		/// <summary>
		/// Horizontal resolution in dpi
		/// </summary>
		public float HorizontalResolution { get; }

		/// <summary>
		/// Vertical resolution in dpi
		/// </summary>
		public float VerticalResolution { get; }

		/// <summary>
		/// Image width
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int Width { get; }

		/// <summary>
		/// Image height
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int Height { get; }

		/// <summary>
		/// Image size
		/// </summary>
		public System.Drawing.Size Size => new System.Drawing.Size(Width, Height);
	}
}
