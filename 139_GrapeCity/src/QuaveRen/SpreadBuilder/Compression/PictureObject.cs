/*
 * Holds an EMF or PNG image together with its placement, border settings, and an anchor record and
 * style record prefilled with defaults. The constructor checks the image type, reads the bounds
 * from the header for EMF, and keeps a reference to the given byte array. GetCRC derives a 16-byte
 * checksum from those bytes and caches it. MsofbtOPT carries optional raw bytes, and MsofbtOPTSize
 * reports their length.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.CompilerServices;

using GrapeCity.SpreadBuilder.Imaging;
using GrapeCity.QuaveRen.SpreadBuilder.Compression;

namespace GrapeCity.QuaveRen.SpreadBuilder.Compression
{
	internal class PictureObject
	{
		internal int OffsetX;

		internal int OffsetY;

		internal float ScaleX;

		internal float ScaleY;

		internal float CropTop;

		internal float CropBottom;

		internal int FirstRow;

		internal int LastRow;

		internal int ObjectIndex;

		private AnchorType anchorType;

		private MSOBLIPTYPE blipType;

		private byte[] optData;

		internal Rectangle bounds;

		public byte[] imageData;

		public byte[] crc;

		public string m_hyperlink;

		public ushort linecolorindex;

		public ushort backcolorindex;

		public BorderColor biff8linecolor;

		public BorderColor biff8backcolor;

		public int biff8lineweight;

		public int biff8linestyle;

		internal bool usesEmfBounds;

		public ObjectAnchor head;

		public ShapeStyle tail;

		public AnchorType AnchorType
		{
			get
			{
				return anchorType;
			}
			set
			{
				anchorType = value;
			}
		}

		public MSOBLIPTYPE ImageType => blipType;

		public PictureObject(byte[] imageData, MSOBLIPTYPE imageType)
		{
			// Only EMF and PNG pass; any other type throws before any field is assigned.
			if (imageType != MSOBLIPTYPE.msoblipEMF && imageType != MSOBLIPTYPE.msoblipPNG)
			{
				throw new ArgumentOutOfRangeException(ResourceStrings.GetString(6796), imageType.ToString(), GrapeCity.SpreadBuilder.Resources.LocalizedText67);
			}
			blipType = imageType;
			crc = null;
			optData = null;
			usesEmfBounds = false;
			head = new ObjectAnchor();
			tail = new ShapeStyle();
			head.OT = 8;
			head.grbit.fMove = true;
			head.grbit.fLocked = true;
			head.grbit.fVisible = true;
			head.grbit.fPrint = true;
			tail.lns = 255;
			tail.lnw = 1;
			tail.cf = 38;
			tail.icvBack = 9;
			tail.icvFore = 9;
			tail.icv = 8;
			tail.reserved = 8585244;
			// For EMF, bounds comes from the metafile header and usesEmfBounds is set; for PNG,
			// bounds stays at its default empty rectangle.
			if (ImageType == MSOBLIPTYPE.msoblipEMF)
			{
				bounds = GetMetafileBounds(imageData);
				usesEmfBounds = true;
			}
			else if (ImageType != MSOBLIPTYPE.msoblipPNG)
			{
                throw new ArgumentException(GrapeCity.SpreadBuilder.Resources.LocalizedText71, ResourceStrings.GetString(6796));
			}
			this.imageData = imageData;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static Rectangle GetMetafileBounds(byte[] data)
		{
			return Metafile.GetMetafileHeader(new MemoryStream(data)).Bounds;
		}

		public byte[] GetCRC()
		{
			if (crc == null)
			{
				MemoryStream memoryStream = new MemoryStream(16);
				BinaryWriter binaryWriter = new BinaryWriter(memoryStream);
				byte[] data = imageData;
				// Splits the data into four equal chunks and writes one Adler32 value per chunk,
				// each calculated from 0 and cast to an int, which gives 16 bytes. For 10 bytes,
				// chunkLength is 2, the chunks start at 0, 2, 4 and 6, and bytes 8 and 9 are not
				// included. The result is kept in crc and reused while crc is not null.
				int chunkLength = data.Length >> 2;
				DataDynamics.ZLib.Adler32 checksum = new DataDynamics.ZLib.Adler32();
				int offset = 0;
				for (int i = 0; i < 4; i++)
				{
					long value = checksum.Calculate(0L, data, offset, chunkLength);
					binaryWriter.Write((int)value);
					offset += chunkLength;
				}
				crc = memoryStream.ToArray();
				binaryWriter.Close();
			}
			return crc;
		}

		public byte[] MsofbtOPT
		{
			get
			{
				return optData;
			}
			set
			{
				optData = value;
			}
		}

		public int MsofbtOPTSize
		{
			get
			{
				if (optData != null)
				{
					return optData.Length;
				}
				return 0;
			}
		}
	}
}
