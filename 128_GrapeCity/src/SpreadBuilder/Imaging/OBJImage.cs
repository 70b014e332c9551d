/*
 * Wraps one EMF or PNG image for export, holding its raw bytes, header and tail record fields,
 * placement and crop values, and a lazily computed checksum. The constructor rejects any other
 * blip type and sets default header flags and line and fill values. For EMF it also reads the
 * metafile bounds from the bytes. GetCRC hashes the image bytes on first use and caches the result
 * in pCRC; CMapCRC compares these checksums so that each distinct image is stored only once.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

using DataDynamics.ZLib;

using GrapeCity.QuaveRen.Export.Excel.AR;

namespace GrapeCity.SpreadBuilder.Imaging
{
	internal class OBJImage
	{
		public OBJhead head;
		public OBJmetafiletail tail;

		public MSOBLIPTYPE ImageType
		{
			get { return imageType; }
		}

		public OBJImage(System.Drawing.Image theImage, byte[] imageData, System.Drawing.Size size, System.Drawing.SizeF dpi, MSOBLIPTYPE imageType)
		{
			this.Width = size.Width;
			this.Height = size.Height;
			this.DpiX = dpi.Width;
			this.DpiY = dpi.Height;

			this.originalImageObject = theImage;

			// Any type other than EMF or PNG throws here, after only size, dpi and the image
			// object have been set.
			if (imageType != MSOBLIPTYPE.msoblipEMF
				&& imageType != MSOBLIPTYPE.msoblipPNG)
				throw new ArgumentOutOfRangeException("imageType", imageType.ToString(), Resources.IMAGETYPEERROR);

			this.imageType = imageType;

			// A null pCRC makes the first GetCRC call compute the checksum.
			pCRC = null;
			m_pmsofbtOPT = null;
			m_EMFextentsfilled = false;

			head = new OBJhead();
			tail = new OBJmetafiletail();
			head.OT = 8;
			head.grbit.fMove = true; //note special EXCEL interpretation
			head.grbit.fLocked = true;
			head.grbit.fVisible = true;
			head.grbit.fPrint = true;

			tail.lns = 255;
			tail.lnw = 1;	//line weight is 1/4 point
			tail.cf = 38;
			tail.icvBack = 9;
			tail.icvFore = 9;
			tail.icv = 8;
			tail.reserved = 8585244;


			if (ImageType == MSOBLIPTYPE.msoblipEMF)
			{
				using (MemoryStream ms = new MemoryStream(imageData))
				{
					// The EMF bounds come from the metafile header parsed from the raw bytes;
					// m_EMFextentsfilled records that they are valid.
					MetafileHeader header = Metafile.GetMetafileHeader(ms);
					this.m_EMFextents = header.Bounds;
					this.m_EMFextentsfilled = true;
				}

				// The caller's array is kept by reference, so later changes to it also change pmf,
				// and the checksum too if GetCRC has not run yet.
				this.pmf = imageData;
			}
			else if (ImageType == MSOBLIPTYPE.msoblipPNG)
			{
				this.pmf = imageData;
			}
			else
			{
				throw new ArgumentException(Resources.INVALIDMSOBLIPTYPE, "imageType");
			}



		}

		internal int Left;
		internal int Top;
		internal int Width { get; private set; }
		internal int Height { get; private set; }
		internal float DpiX { get; private set; }
		internal float DpiY { get; private set; }
		internal float CropFromTop;
		internal float CropFromLeft;
		internal float CropFromRight;
		internal float CropFromBottom;
		internal int LineWidth;
		internal int DisplayWidth;
		internal int DisplayHeight;
		internal AnchorType AnchorType;
		internal System.Drawing.Rectangle m_EMFextents;

		private MSOBLIPTYPE imageType;
		private byte[] m_pmsofbtOPT;
		private System.Drawing.Image originalImageObject;

		public byte[] pmf;

		public byte[] pCRC;

		public byte[] GetCRC()
		{
			//calculate and store the CRC of this thing
			if (pCRC != null)
				return pCRC;
			// The bytes are split into four quarters of Length/4 each, and an Adler-32 of each is
			// written as an int, giving 16 bytes. For example, 10 bytes give quarters of 2 bytes
			// covering offsets 0 to 7, so the trailing Length mod 4 bytes fall outside them. With
			// fewer than 4 bytes every quarter is empty.
			MemoryStream ms = new MemoryStream(16);
			BinaryWriter binOut = new BinaryWriter(ms);
			byte[] currentarray = pmf;
			int currentLength = currentarray.Length >> 2;
			Adler32 a32 = new Adler32();
			int ioffset = 0;
			for (int ii = 0; ii < 4; ii++)
			{
				long crc = a32.Calculate(0, currentarray, ioffset, currentLength);
				binOut.Write((int)crc);
				ioffset += currentLength;
			}
			// Cached, so later calls return this same array without rehashing, even if pmf changes
			// afterwards.
			pCRC = ms.ToArray();
			binOut.Close();
			return pCRC;
		}
		public string m_hyperlink;

		public ushort linecolorindex;
		public ushort backcolorindex;

		public COLORREF biff8linecolor;
		public COLORREF biff8backcolor;

		public int biff8lineweight;
		public int biff8linestyle;
		public byte[] MsofbtOPT
		{
			get { return m_pmsofbtOPT; }
			set { m_pmsofbtOPT = value; }
		}

		/// <summary>
		/// Zero while no option bytes are set.
		/// </summary>
		public int MsofbtOPTSize
		{
			get
			{
				if (m_pmsofbtOPT == null)
					return 0;
				return m_pmsofbtOPT.Length;
			}
		}

		internal System.Drawing.Image OriginalImageObject
		{
			get
			{
				return originalImageObject;
			}
		}

		/// <summary>
		/// Set to true only in the EMF branch of the constructor; while false, m_EMFextents holds
		/// its default empty rectangle.
		/// </summary>
		internal bool m_EMFextentsfilled;
	}
}
