using System;
using System.Drawing;
using System.Drawing.Design;
using GrapeCity.SpreadBuilder;
using GrapeCity.QuaveRen.SpreadBuilder.Compression;
using GrapeCity.SpreadBuilder.Cells;

namespace GrapeCity.SpreadBuilder.Imaging
{
    /// <summary>
    /// Struct defining a OLE image attributes.
    /// </summary>
    public struct ImageInfo
    {
        /// <summary>
        /// Zero based Y-coordinate (Top) of the image placement.
        /// </summary>
        public Int32 Top
        {
            get
            {
                return this._top;
            }
            set
            {
                this._top = value;
            }
        }
        private Int32 _top;

        /// <summary>
        /// Zero based X-coordinate (Left) of the image placement.
        /// </summary>
        public Int32 Left
        {
            get
            {
                return (this._left);
            }
            set
            {
                _left = value;
            }
        }
        private Int32 _left;

        /// <summary>
        /// Line width of border around image.
        /// </summary>
        public Int32 LineWidth
        {
            get
            {
                return this._lineWidth;
            }
            set
            {
                this._lineWidth = value;
            }
        }
        private Int32 _lineWidth;

        /// <summary>
        /// Width of the image to be displayed.
        /// </summary>
        public Int32 DisplayWidth
        {
            get
            {
                return this._displayWidth;
            }
            set
            {
                this._displayWidth = value;
            }
        }
        private Int32 _displayWidth;

        /// <summary>
        /// Height of the image to be displayed.
        /// </summary>
        public Int32 DisplayHeight
        {
            get
            {
                return this._displayHeight;
            }
            set
            {
                this._displayHeight = value;
            }
        }
        private Int32 _displayHeight;

        /// <summary>
        /// Percentage of full height to crop from the top of the image.
        /// </summary>
        public float CropFromTop
        {
            get
            {
                return this._cropFromTop;
            }
            set
            {
                this._cropFromTop = value;
            }
        }
        private float _cropFromTop;

        /// <summary>
        /// Percentage of full width to crop from the left of the image.
        /// </summary>
        public float CropFromLeft
        {
            get
            {
                return this._cropFromLeft;
            }
            set
            {
                this._cropFromLeft = value;
            }
        }
        internal float _cropFromLeft;

        /// <summary>
        /// Percentage of full width to crop from the right of the image.
        /// </summary>
        public float CropFromRight
        {
            get
            {
                return this._cropFromRight;
            }
            set
            {
                this._cropFromRight = value;
            }
        }
        internal float _cropFromRight;


        /// <summary>
        /// Percentage of full height to crop from the bottom of the image.
        /// </summary>
        public float CropFromBottom
        {
            get
            {
                return this._cropFromBottom;
            }
            set
            {
                this._cropFromBottom = value;
            }
        }
        internal float _cropFromBottom;

        #region v1 compatible fields
        /// <summary>
        /// True if image should move with cells
        /// </summary>
        public bool MoveWithCells
        {
            get
            {
                return this.fMove;
            }
            set
            {
                this.fMove = value;
            }
        }
        /// <summary>
        /// Mirrors the object's move-with-cells option.
        /// </summary>
        private bool fMove;//Move the object when row/column position changes

        /// <summary>
        /// Auto Sizes Image
        /// </summary>
        public bool AutoSize
        {
            get
            {
                return this.fAutoSize;
            }
            set
            {
                this.fAutoSize = value;
            }
        }
        /// <summary>
        /// Mirrors the object's size-with-cells option.
        /// </summary>
        private bool fAutoSize;//Resize object when row/col size changes

        /// <summary>
        /// Style for image object outline.
        /// </summary>
        public ImageLineStyle LineStyle
        {
            // The style is stored as a byte, so enum values above 255 lose their high bits when
            // assigned.
            get
            {
                return (ImageLineStyle)this.lns;
            }
            set
            {
                this.lns = (Byte)value;
            }
        }
        private byte lns;

        /// <summary>
        /// Width for image object outline.
        /// </summary>
        public ImageLineWeight LineWeight
        {
            // The weight is stored as a byte and is truncated in the same way as LineStyle.
            get
            {
                return (ImageLineWeight)this.lnw;
            }
            set
            {
                this.lnw = (Byte)value;
            }
        }
        private byte lnw;

        /// <summary>
        /// Automatic fill drawing 
        /// </summary>
        public bool AutoFill
        {
            get
            {
                return fAutoFill;
            }
            set
            {
                fAutoFill = value;
            }
        }
        private bool fAutoFill;


        /// <summary>
        /// Type Of Quadrant 
        /// </summary>
        public ObjectDirection QuadrantIndex
        {
            get
            {
                return this.iqu;
            }
            set
            {
                this.iqu = value;
            }
        }

        private ObjectDirection iqu;
        /// <summary>
        /// Automatic filling (Color on interior) 
        /// </summary>
        public bool FillPattern
        {
            get
            {
                return this.fls;
            }
            set
            {
                this.fls = value;
            }
        }

        private bool fls;

        #endregion
    }
}   



namespace GrapeCity.QuaveRen.SpreadBuilder.Compression
{
	internal class ShapeRecord
	{
		public ShapeId spid;

		public bool fGroup;

		public bool fChild;

		public bool fPatriarch;

		public bool fDeleted;

		public bool fOleShape;

		public bool fHaveMaster;

		public bool fFlipH;

		public bool fFlipV;

		public bool fConnector;

		public bool fHaveAnchor;

		public bool fBackground;

		public bool fHaveSpt;

		public uint reserved;
	}
}
