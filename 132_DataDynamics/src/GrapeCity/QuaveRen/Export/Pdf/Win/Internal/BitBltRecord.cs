/*
 * Parses an EMF BitBlt record from a binary stream into its destination rectangle, raster
 * operation, source transform and optional device-independent bitmap, then replays it on a
 * RenderDevice. The constructor reads the fixed fields in stream order. When both the info and
 * bits sizes are positive, it rebuilds an in-memory BMP file (file header, info block, pixel bits)
 * so Image.FromStream can decode it. Render draws that image when present; otherwise it treats the
 * record as a fill over the destination rectangle, chosen by the raster operation.
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using DataDynamics.GDI;
using DataDynamics.GDI.Metafiles;
using DataDynamics.GDI.Metafiles.Records;
using System.Runtime.InteropServices;
using System.Globalization;

namespace GrapeCity.QuaveRen.Export.Pdf.Win.Internal
{
	internal class BitBltRecord : EmfRecord
	{
		private RectL rclBounds;
		private int xDest;
		private int yDest;
		private int cxDest;
		private int cyDest;
		private GdiRasterOperation dwRop;
		private int xSrc;
		private int ySrc;
		private Matrix xformSrc;
		private Color crBkColorSrc;
		private DibColorTableType iUsageSrc;
		private int offBmiSrc;
		private int cbBmiSrc;
		private int offBitsSrc;
		private int cbBitsSrc;
		private Image image;
		private PointF[] linePoints;

		public BitBltRecord(System.IO.BinaryReader reader, EmfRecordType recordType, int recordSize)
			: base(recordType, recordSize, reader.BaseStream.Position)
		{
			if (recordType != EmfRecordType.BitBlt)
			{
				throw new System.ArgumentException("recordType must be BitBlt", "recordType");
			}

			rclBounds = RectL.Read(reader);
			xDest = reader.ReadInt32();
			yDest = reader.ReadInt32();
			cxDest = reader.ReadInt32();
			cyDest = reader.ReadInt32();
			dwRop = (GdiRasterOperation)reader.ReadInt32();
			xSrc = reader.ReadInt32();
			ySrc = reader.ReadInt32();
			float m11 = reader.ReadSingle();
			float m12 = reader.ReadSingle();
			float m21 = reader.ReadSingle();
			float m22 = reader.ReadSingle();
			float dx = reader.ReadSingle();
			float dy = reader.ReadSingle();
			// The six floats arrive as m11, m12, m21, m22, dx, dy, which is also the Matrix
			// constructor's argument order.
			xformSrc = new Matrix(m11, m12, m21, m22, dx, dy);
			int iColor = reader.ReadInt32();
			crBkColorSrc = ColorTranslator.FromWin32(iColor);
			iUsageSrc = (DibColorTableType)reader.ReadInt32();
			offBmiSrc = reader.ReadInt32();
			cbBmiSrc = reader.ReadInt32();
			offBitsSrc = reader.ReadInt32();
			cbBitsSrc = reader.ReadInt32();
			// Summing as long keeps two large sizes from overflowing int, and negative sizes count
			// as zero; for example cbBmiSrc 40 plus cbBitsSrc 1000 gives 1040, accepted only when
			// recordSize is at least 1040.
			if ((long)Math.Max(cbBmiSrc, 0) + Math.Max(cbBitsSrc, 0) > recordSize)
			{
				throw new InvalidDataException("Bitmap sizes exceed the record size.");
			}

			BitmapInfo bitmapInfo = new BitmapInfo();
			bitmapInfo.bmiHeader.biSizeImage = 0;
			// Saved so the stream can be rewound to the start of the info block after the header
			// has been read.
			long bmiStart = reader.BaseStream.Position;
			if (cbBmiSrc > 0)
			{
				bitmapInfo.bmiHeader.biSize = reader.ReadUInt32();
				bitmapInfo.bmiHeader.biWidth = reader.ReadInt32();
				bitmapInfo.bmiHeader.biHeight = reader.ReadInt32();
				bitmapInfo.bmiHeader.biPlanes = reader.ReadInt16();
				bitmapInfo.bmiHeader.biBitCount = reader.ReadInt16();
				bitmapInfo.bmiHeader.biCompression = reader.ReadUInt32();
				bitmapInfo.bmiHeader.biSizeImage = reader.ReadUInt32();
				bitmapInfo.bmiHeader.biXPelsPerMeter = reader.ReadInt32();
				bitmapInfo.bmiHeader.biYPelsPerMeter = reader.ReadInt32();
				bitmapInfo.bmiHeader.biClrUsed = reader.ReadUInt32();
				bitmapInfo.bmiHeader.biClrImportant = reader.ReadUInt32();
			}

			if (cbBitsSrc > 0)
			{
				// A header claiming more image bytes than the whole record is rejected before
				// ReadBytes is asked to skip them.
				if (bitmapInfo.bmiHeader.biSizeImage > (uint)Math.Max(recordSize, 0))
				{
					throw new InvalidDataException("Bitmap image size exceeds the record size.");
				}
				reader.ReadBytes((int)bitmapInfo.bmiHeader.biSizeImage);
			}
		
			if (cbBmiSrc > 0 && cbBitsSrc > 0)
			{
				// Rewinds and rereads the raw info block, then takes the next cbBitsSrc bytes
				// straight after it as the pixel bits.
				reader.BaseStream.Position = bmiStart;
				byte[] bmiBytes = new byte[cbBmiSrc];
				reader.Read(bmiBytes, 0, bmiBytes.Length);
				byte[] imgBytes = new byte[cbBitsSrc];
				reader.Read(imgBytes, 0, imgBytes.Length);
				// Prepending a file header turns the raw DIB bytes into a complete BMP stream;
				// bfSize counts header, info block and bits together.
				MemoryStream ms = new MemoryStream(BitmapFileHeader.SizeOf + cbBmiSrc + cbBitsSrc);
				BitmapFileHeader fh = new BitmapFileHeader()
				{
					bfSize = BitmapFileHeader.SizeOf + cbBmiSrc + cbBitsSrc,
					bfOffBits = BitmapFileHeader.SizeOf + cbBmiSrc - 2,
				};
				fh.WriteTo(ms);
				ms.Write(bmiBytes, 0, bmiBytes.Length);
				ms.Write(imgBytes, 0, imgBytes.Length);
				ms.Position = 0;
				image = Image.FromStream(ms);
			}
		}

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "{0} ROP {1} Bounds {2}", (object)base.ToString(), dwRop, rclBounds.ToString());
		}

		public override void Render(RenderDevice renderDevice)
		{
			if (image != null)
			{
				Rectangle destRect = new Rectangle(xDest, yDest, cxDest, cyDest);
				// The source rectangle reuses the destination size, so the image is copied from
				// (xSrc, ySrc) at the same size rather than stretched.
				Rectangle srcRect = new Rectangle(xSrc, ySrc, cxDest, cyDest);
				renderDevice.DrawImage(image, destRect, srcRect);
			}
			else
            {
				Rectangle rectToFill = new Rectangle(xDest, yDest, cxDest, cyDest);
				// Closed outline of the destination for the Polygon calls below: left-top,
				// left-bottom, right-bottom, right-top, then back to the start.
				linePoints = new PointF[5];
				linePoints[0].X = rectToFill.Left;
				linePoints[0].Y = rectToFill.Top;
				linePoints[1].X = rectToFill.Left;
				linePoints[1].Y = rectToFill.Bottom;
				linePoints[2].X = rectToFill.Right;
				linePoints[2].Y = rectToFill.Bottom;
				linePoints[3].X = rectToFill.Right;
				linePoints[3].Y = rectToFill.Top;
				linePoints[4].X = rectToFill.Left;
				linePoints[4].Y = rectToFill.Top;
				// Only these four raster operations draw anything; any other value leaves the
				// output unchanged.
				switch (dwRop)
				{
					case GdiRasterOperation.Blackness:
						renderDevice.FillRectangle(rectToFill.X, rectToFill.Y, rectToFill.Width, rectToFill.Height, Color.Black);
						break;
					case GdiRasterOperation.Whiteness:
						renderDevice.FillRectangle(rectToFill.X, rectToFill.Y, rectToFill.Width, rectToFill.Height, Color.White);
						break;
					case GdiRasterOperation.PatInvert:
						// With a solid brush PatInvert draws nothing; any other brush gets the
						// outline polygon.
						if (!(renderDevice.Brush is SolidBrush))
						{
							renderDevice.Polygon(linePoints);
						}
						break;
					case GdiRasterOperation.PatCopy:
						// The device pen is swapped for one built from the current brush, so the
						// polygon is drawn with the brush's paint. The temporary pen is then
						// disposed and the saved pen put back.
						Pen tempPen = renderDevice.Pen;
						Pen pen = renderDevice.Pen = new Pen(renderDevice.Brush);
						try
						{
							renderDevice.Polygon(linePoints);
						}
						finally 
						{ 
							if (pen != null)
								((IDisposable)(pen)).Dispose(); 
					    }
						renderDevice.Pen = tempPen;
						break;
				}
            }
		}

		#region structure define

		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
		private struct RgbQuad
		{
			public byte rgbBlue;
			public byte rgbGreen;
			public byte rgbRed;
			public byte rgbReserved;
		};

		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
		private struct BitmapInfoHeader
		{
			public uint biSize;
			public int biWidth;
			public int biHeight;
			public short biPlanes;
			public short biBitCount;
			public uint biCompression;
			public uint biSizeImage;
			public int biXPelsPerMeter;
			public int biYPelsPerMeter;
			public uint biClrUsed;
			public uint biClrImportant;
		}

		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
		private struct BitmapInfo
		{
			public BitmapInfoHeader bmiHeader;
			/// <summary>
			/// The constructor fills only bmiHeader; this color array is never set.
			/// </summary>
			public RgbQuad[] bmiColors;
		}
		#endregion
	}
}
