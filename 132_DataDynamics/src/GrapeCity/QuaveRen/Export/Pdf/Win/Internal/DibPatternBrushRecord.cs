/*
 * Parses an EMF CreateDIBPatternBrushPT record and rebuilds its embedded DIB as an in-memory BMP
 * bitmap. On Render, it registers a brush made from that bitmap in the device's handle table at
 * the record's brush index. The info block and pixel bits may come in either order, so the
 * constructor reads whichever comes first and skips any gap before each part. It then joins them
 * header-first behind a file header.
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using DataDynamics.GDI;
using DataDynamics.GDI.Metafiles;
using DataDynamics.GDI.Metafiles.Records;

namespace GrapeCity.QuaveRen.Export.Pdf.Win.Internal
{
	internal class DibPatternBrushRecord : EmfRecord, IDisposable
	{
		public int ihBrush;
		public int iUsage;
		public int offBmi;
		public int cbBmi;
		public int offBits;
		public int cbBits;
		public Bitmap bitmap;

		public DibPatternBrushRecord(System.IO.BinaryReader reader, EmfRecordType recordType, int recordSize)
			: base(recordType, recordSize, reader.BaseStream.Position)
		{
			if (recordType == EmfRecordType.CreateDIBPatternBrushPT)
			{
				ihBrush = reader.ReadInt32();
				iUsage = reader.ReadInt32();
				offBmi = reader.ReadInt32();
				cbBmi = reader.ReadInt32();
				offBits = reader.ReadInt32();
				cbBits = reader.ReadInt32();
				// When either size is zero the bitmap stays null, and Render later stores a null
				// brush.
				if (cbBmi > 0 && cbBits > 0)
				{
					// Sizes or offsets past the record are rejected; the long sum keeps two large
					// sizes from overflowing int.
					if ((long)cbBmi + cbBits > recordSize || offBmi > recordSize || offBits > recordSize)
					{
						throw new InvalidDataException("Bitmap sizes exceed the record size.");
					}
					int diff;
					byte[] infoBytes;
					byte[] imageBytes;
					if (offBmi < offBits)
					{
						// read information header
						diff = offBmi - 32;
						if (diff > 0)
						{
							reader.ReadBytes(diff);
						}
						infoBytes = new byte[cbBmi];
						reader.Read(infoBytes, 0, infoBytes.Length);
						// read image
						diff = offBits - (offBmi + cbBmi);
						if (diff > 0)
						{
							reader.ReadBytes(diff);
						}
						imageBytes = new byte[cbBits];
						reader.Read(imageBytes, 0, imageBytes.Length);
					}
					else
					{
						// read image
						diff = offBits - 32;
						if (diff > 0)
						{
							reader.ReadBytes(diff);
						}
						imageBytes = new byte[cbBits];
						reader.Read(imageBytes, 0, imageBytes.Length);
						// read information header
						diff = offBmi - (offBits + cbBits);
						if (diff > 0)
						{
							reader.ReadBytes(diff);
						}
						infoBytes = new byte[cbBmi];
						reader.Read(infoBytes, 0, infoBytes.Length);
					}
					MemoryStream ms = new MemoryStream(BitmapFileHeader.SizeOf + cbBmi + cbBits);
					BitmapFileHeader fh = new BitmapFileHeader()
					{
						bfSize = BitmapFileHeader.SizeOf + cbBmi + cbBits,
						bfOffBits = BitmapFileHeader.SizeOf + cbBmi - 2,
					};
					fh.WriteTo(ms);
					ms.Write(infoBytes, 0, infoBytes.Length);
					ms.Write(imageBytes, 0, imageBytes.Length);
					ms.Position = 0;
					bitmap = (Bitmap)Image.FromStream(ms);
				}
			}
			else
			{
				throw new ArgumentException("invalid recordType");
			}
		}

		private Brush CreateBrush()
		{
			if (bitmap == null)
			{
				return null;
			}
			// check for special case of a 1 bit-per-pixel image that is actually a solid fill
			if (bitmap.PixelFormat == PixelFormat.Format1bppIndexed)
			{
				ColorPalette pal = bitmap.Palette;
				// Two equal palette entries mean every pixel has the same color; for example two
				// black entries yield a black SolidBrush.
				if (pal != null && pal.Entries.Length == 2 && pal.Entries[0] == pal.Entries[1])
				{
					return new SolidBrush(pal.Entries[0]);
				}
			}

			// The brush gets its own clone, so it does not depend on the record's bitmap staying
			// alive.
			TextureBrush tb = new TextureBrush((Image)bitmap.Clone());
			return tb;
		}
		public override void Render(RenderDevice device)
		{
			// Overwrites whatever object was already stored under this index.
			device.HandleTable[this.ihBrush] = CreateBrush();
		}

		#region IDisposable Members

		public void Dispose()
		{
		}

		private void Dispose(bool disposing)
		{
			// Only the disposing path releases the bitmap; the finalizer passes false and leaves
			// managed objects alone.
			if (disposing)
			{
				if (bitmap != null)
				{
					bitmap.Dispose();
				}
			}
		}

		~DibPatternBrushRecord()
		{
			Dispose(false);
		}

		#endregion

	}
}
