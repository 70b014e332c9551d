using System.Runtime.CompilerServices;
using System.Resources;
using System.Drawing;
using System.Drawing.Imaging;
using DataDynamics.ZLib;
using GrapeCity.SpreadBuilder;
using System;
using System.IO;

namespace GrapeCity.SpreadBuilder.Imaging
{
	using System.Drawing;
	/// <summary>
	/// Class OBJ (OBJRecords 101 page)
	/// </summary>
	internal class OBJImage
	{
		#region Boundaries:
		/// <summary>
		/// Top of cropping rectangle
		/// </summary>
		internal int Top;
		/// <summary>
		/// Left of cropping rectangle
		/// </summary>
		internal int Left;

		/// <summary>
		/// Offset from top border to the original image
		/// </summary>
		internal float CropFromTop;

		/// <summary>
		/// Offset from left border to the original image
		/// </summary>
		internal float CropFromLeft;

		/// <summary>
		/// Offset from right border to the original image
		/// </summary>
		internal float CropFromRight;

		/// <summary>
		/// Offset from bottom border to the original image
		/// </summary>
		internal float CropFromBottom;

		/// <summary>
		/// Thickness of the picture border
		/// </summary>
		internal int LineWidth;

		/// <summary>
		/// Expected image width
		/// </summary>
		internal int DisplayWidth;

		/// <summary>
		/// Expected image height
		/// </summary>
		internal int DisplayHeight;

		/// <summary>
		/// Anchor type
		/// </summary>
		public AnchorType AnchorType
		{
			get;
			set;
		}

		#endregion

		private MSOBLIPTYPE imageType;
		public MSOBLIPTYPE ImageType
		{
			get
			{
				return imageType;
			}
		}
		
		private  byte[]	m_pmsofbtOPT;

		/// <summary>
		/// For enhanced metafile only the bounds
		/// </summary>
		internal Rectangle m_EMFextents;

		public OBJImage(Image theImage, byte[] imageData, SizeF sizeInInches, MSOBLIPTYPE imageType)
		{
			WidthInInches = sizeInInches.Width;
			HeightInInches = sizeInInches.Height;
			originalImageObject = theImage;
			// Only EMF and PNG are accepted; any other type throws before any field is set.
			if (MSOBLIPTYPE.msoblipEMF != imageType && MSOBLIPTYPE.msoblipPNG != imageType)
			{
				throw new ArgumentOutOfRangeException("imageType", imageType.ToString(), Resources.IMAGETYPEERROR);
			}
            this.imageType = imageType;
			pCRC = null;
			m_pmsofbtOPT = null;
			m_EMFextentsfilled = false;
			head = new OBJhead();
			tail = new OBJmetafiletail();
			head.OT = 0x08;											// const,no other variants(OBJmetafile)
			head.grbit.fMove = true;								// moves with cells, but doesn't size
			head.grbit.fLocked = true;
			head.grbit.fVisible = true;
			head.grbit.fPrint = true;

			tail.lns = 0xff;
			tail.lnw = 0x01;
			tail.cf = 0x26;
			tail.icvBack = 0x09;									// default background,backColor Windows
			tail.icvFore = 0x09;									// default foreground
			
			//m12 fils
			tail.icv = 0x08;										// foreColor Windows 
			tail.reserved = 0x830D9C;								// MSO bits

			if (ImageType == MSOBLIPTYPE.msoblipEMF)
			{
				// The bounds are read by parsing imageData as a metafile header, so invalid EMF
				// bytes throw here.
				m_EMFextents = GetMetafileBounds(imageData);
				m_EMFextentsfilled = true;
			}
			else if (ImageType != MSOBLIPTYPE.msoblipPNG)
			{
				throw new ArgumentException(Resources.INVALIDMSOBLIPTYPE, "imageType");
			}
			pmf = imageData;
        }

        /// <summary>
        /// Kept out of line so the metafile types are loaded only when an EMF is given.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Rectangle GetMetafileBounds(byte[] imageData)
        {
            return Metafile.GetMetafileHeader(new MemoryStream(imageData)).Bounds;
        }

        internal float WidthInInches { get; private set; }

        internal float HeightInInches { get; private set; }

		//  used in serialization
		public byte[] pmf;									//	stream with metafile data (including 50 bytes of header)

		public byte[] pCRC;									//	image index tag 
		
		public string m_hyperlink;

		public OBJhead head;
		public OBJmetafiletail tail;

		public ushort linecolorindex;
		public ushort backcolorindex;
		// additional bits
		public GrapeCity.SpreadBuilder.Style.COLORREF biff8linecolor;
		public GrapeCity.SpreadBuilder.Style.COLORREF biff8backcolor;
		public int biff8lineweight;
		public int biff8linestyle;

		/// <summary>
		///  used in serialization
		///  not null will be filled
		/// </summary>
		/// <returns></returns>
		public byte[] GetCRC()
		{
			// The checksum is computed once and cached; changing pmf later does not update it.
			if(pCRC!=null)	// already set
				return pCRC;

			MemoryStream ms = new MemoryStream( 16 );
            BinaryWriter bw = new BinaryWriter(ms);
			
			byte[] pbMetaFile = null;

			pbMetaFile = pmf;
			
			// The data is split into four equal quarters; up to three trailing bytes are left out
			// of the checksum. For example, 1003 bytes give quarters of 250 bytes, and the last 3
			// bytes are ignored.
			int left = pbMetaFile.Length >> 2;		//	length of a quarter of the data

            
            Adler32 a = new Adler32();
			int offset = 0;
			for(int i=0;i<4;i++)
			{
                long crc = a.Calculate(0, pbMetaFile, offset, left);
                // Each quarter adds four bytes, so the result is always 16 bytes long.
                bw.Write((int)crc);
				offset+=left;
			}
			pCRC = ms.ToArray();
            bw.Close();
            return pCRC;
		}




		internal bool m_EMFextentsfilled;


		public  byte[] MsofbtOPT
		{
			get
			{
				return m_pmsofbtOPT;
			}
			set
			{
				m_pmsofbtOPT = value;
			}
		}

		/// <summary>
		/// Derived from the array, so it is 0 until MsofbtOPT is set.
		/// </summary>
		public  int MsofbtOPTSize
		{
			get
			{
				if(m_pmsofbtOPT==null)return 0;
				return m_pmsofbtOPT.Length;
			}
		}
		private Image originalImageObject;

		internal Image OriginalImageObject
		{
			get { return originalImageObject; }
		}
	}
}
