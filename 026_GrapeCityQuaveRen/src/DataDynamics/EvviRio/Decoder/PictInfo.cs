/*
 * Describes one picture: its source stream, size, goal size, scaling, cropping, format and bitmap
 * layout values. The constructor and Clear share one reset path, so a new instance and a reused
 * one start from the same defaults.
 */
namespace DataDynamics.EvviRio.Decoder
{
    using System.Drawing;
    using System.IO;

    internal class PictInfo
    {
        internal Stream m_stream;
        internal Rectangle cropRect;
        internal long height;
        /// <summary>
        /// These values follow the Windows GDI mapping-mode numbering, from MM_TEXT = 1 to
        /// MM_ANISOTROPIC = 8.
        /// </summary>
        private const int MM_ANISOTROPIC = 8;
        private const int MM_HIENGLISH = 5;
        private const int MM_HIMETRIC = 3;
        private const int MM_ISOTROPIC = 7;
        private const int MM_LOENGLISH = 4;
        private const int MM_LOMETRIC = 2;
        private const int MM_TEXT = 1;
        private const int MM_TWIPS = 6;
        internal long width;
        internal long goalHeight;
        internal long goalWidth;
        internal long scalex;
        internal long scaley;
        internal long scaled;
        internal PictureType pictType;
        internal int mapMode;
        internal int bitsperpixel;
        internal int nPlanes;
        internal int widthBytes;
        internal bool picBmp;
        internal byte bitsperpixelinmeta;

        public PictInfo()
        {
            // Sets every field to its default through Clear, so no default is written in two
            // places.
            this.Clear();
        }

        internal void Clear()
        {
            // Clear only drops the stream reference; it does not close or dispose the stream.
            this.m_stream = null;
            this.scalex = 100L;
            this.scaley = 100L;
            this.height = -1L;
            this.width = -1L;
            this.goalHeight = -1L;
            this.goalWidth = -1L;
            // 1 is the value of MM_TEXT.
            this.mapMode = 1;
            this.cropRect = new Rectangle(0, 0, 0, 0);
            this.scaled = 0L;
            this.pictType = PictureType.None;
            this.bitsperpixel = 0;
            this.nPlanes = 0;
            this.widthBytes = 0;
            this.picBmp = false;
            this.bitsperpixelinmeta = 0;
        }

        /// <summary>
        /// None is the value Clear assigns.
        /// </summary>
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
    }
}
