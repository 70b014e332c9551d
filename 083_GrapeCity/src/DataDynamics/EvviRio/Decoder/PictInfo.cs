/*
 * Holds the state of one picture and the properties of one document section. PictInfo keeps the
 * picture's source stream, its type, raw and goal sizes, scale, crop rectangle, mapping mode and
 * bitmap format fields. Its constructor calls Clear, so a new instance starts from the same
 * defaults that Clear restores when the object is reused. SEP only groups section fields: column
 * count, break type and page number position and format.
 */
using System.Text;
using System.IO;
using System.Drawing;

namespace DataDynamics.EvviRio.Decoder
{
	internal class PictInfo
	{
		public PictInfo()
		{
			Clear();
		}
		internal enum PictureType
		{
			None,
			EMF,
			PNG,
			JPEG,
			MACPICT,
			PMMETAFILE,
			WMETAFILE,
			DIBITMAP,
			WBITMAP
		}
		/// <summary>
		/// Mapping mode codes for mapMode; Clear resets mapMode to MM_TEXT, and the other codes are
		/// not read in this class.
		/// </summary>
		private const int MM_TEXT = 1;
		private const int MM_LOMETRIC = 2;
		private const int MM_HIMETRIC = 3;
		private const int MM_LOENGLISH = 4;
		private const int MM_HIENGLISH = 5;
		private const int MM_TWIPS = 6;
		private const int MM_ISOTROPIC = 7;
		private const int MM_ANISOTROPIC = 8;
		internal System.IO.Stream m_stream;
		internal Rectangle cropRect;
		internal long height;
		internal long width;
		internal long goalHeight;
		internal long goalWidth;
		internal long scalex;
		internal long scaley;
		internal long scaled;
		internal PictInfo.PictureType pictType;
		internal int mapMode;
		internal int bitsperpixel;
		internal int nPlanes;
		internal int widthBytes;
		internal bool picBmp;
		internal byte bitsperpixelinmeta;

		/// <summary>
		/// Resets every field. Sizes become -1, both scales become 100, scaled becomes 0 and the
		/// crop rectangle becomes empty. The stream reference is only set to null, not closed, so
		/// whoever opened it must dispose it.
		/// </summary>
		internal void Clear()
		{
			m_stream = null;
			scalex = 100L;
			scaley = 100L;
			height = -1L;
			width = -1L;
			goalHeight = -1L;
			goalWidth = -1L;
			mapMode = MM_TEXT;
			cropRect = new Rectangle(0, 0, 0, 0);
			scaled = 0L;
			pictType = PictInfo.PictureType.None;
			bitsperpixel = 0;
			nPlanes = 0;
			widthBytes = 0;
			picBmp = false;
			bitsperpixelinmeta = 0;
		}
	}

	//This holds all of the section properties.
	internal class SEP
	{
		public int cCols;		//Number of columns
		public SBK sbk;			//section break type
		public int xaPgn;		//x position of page number
		public int yaPgn;		//y position of page number
		public PGN pgnFormat;	//format of page number
	}
}
