using System;

namespace DataDynamics.JaldaFen.Ttf
{
	/// <summary>
	/// From microsoft TrueType 1.0 spec.
	/// The 'head' table has the font header information.
	/// </summary>
	internal class HeadTable
	{
		#region Data
		/// <summary>
		/// current version of table
		/// </summary>
		public uint tableVersion;

		/// <summary>
		/// font revision
		/// </summary>
		public uint fontRevision;

		/// <summary>
		/// Used to calculate if a font file has changed since creation.
		/// </summary>
		public uint checkSumAdjustment;

		/// <summary>
		/// 0x5F0F3CF5 Set to 0x5F0F3CF5
		/// </summary>
		public uint magicNumber;

		/// <summary>
		/// Flags
		///	0 Baseline for font at y=0.
		///	1 The x position of the left side of the leftmost character must be at x=0 (The most negative value of the per character lsb value = 0).
		///	2 Instructions may depend upon point size.
		///	3 Font may be optimized for clear type.
		///	4 Font may be optimized for point size.
		///	5 Font data is 'lossless' specially compressed.
		///	6 Font data is 'converted' from another font format.
		///	11-15 Reserved and must be zero.
		/// </summary>
		public ushort flags;

		/// <summary>
		/// default units per em
		/// </summary>
		public ushort unitsPerEm;

		/// <summary>
		/// number of seconds since 12:00 midnight, January 1, 1904 The format is a signed long.
		/// </summary>
		public ulong creationDate;

		/// <summary>
		/// number of seconds since 12:00 midnight, January 1, 1904 The format is a signed long.
		/// </summary>
		public ulong modifiedDate;

		/// <summary>
		/// unified bounding for all chars
		/// </summary>
		public short xMin;

		/// <summary>
		/// unified bounding for all chars
		/// </summary>
		public short yMin;

		/// <summary>
		/// unified bounding for all chars
		/// </summary>
		public short xMax;

		/// <summary>
		/// unified bounding for all chars
		/// </summary>
		public short yMax;

		/// <summary>
		/// macstyle flags
		///	0 Bold (if set to 1);
		///	1 Italic (if set to 1)
		///	2 Underline (if set to 1)
		///	3 Outline (if set to 1)
		///	4 Shadow (if set to 1)
		///	5 Condensed (if set to 1)
		///	6 Extended (if set to 1)
		///	7-15 Reserved (set to 0).
		/// </summary>
		public ushort macStyle;

		/// <summary>
		/// smallest PPEM a glyph would be readable
		/// </summary>
		public ushort lowestRecPPEM;

		/// <summary>
		/// Deprecated:
		///	Font Direction Hints
		///	0 Mixed directional glyphs
		///	2 Only strongly left-to-right
		///	1 Only strongly left-to-right; also contains neutrals
		///	-1 Only strongly right-to-left
		///	-2 Only strongly right-to-left;also contains neutrals
		/// </summary>
		public short fontDirectionHint;

		/// <summary>
		/// 0 for short offsets
		///	1 for long
		/// </summary>
		public short indexToLocFormat;

		/// <summary>
		/// 0 for current format.
		/// </summary>
		public short glyphDataFormat;

		#endregion

		#region Constructors
		public HeadTable(byte[] data, int offset)
		{
			this.tableVersion = Mot.GetULONG(data,offset); offset += 4;
			this.fontRevision = Mot.GetULONG(data,offset); offset += 4;

			this.checkSumAdjustment = Mot.GetULONG(data,offset);	offset += 4;
			this.magicNumber = Mot.GetULONG(data,offset);			offset += 4;

			this.flags = Mot.GetUSHORT(data,offset);				offset += 2;
			this.unitsPerEm = Mot.GetUSHORT(data,offset);			offset += 2;
			this.creationDate = Mot.GetUINT64(data,offset);			offset += 8;
			this.modifiedDate = Mot.GetUINT64(data,offset);			offset += 8;
			this.xMin = Mot.GetSHORT(data,offset);					offset += 2;
			this.yMin = Mot.GetSHORT(data,offset);					offset += 2;
			this.xMax = Mot.GetSHORT(data,offset);					offset += 2;
			this.yMax = Mot.GetSHORT(data,offset);					offset += 2;
			this.macStyle = Mot.GetUSHORT(data,offset);				offset += 2;
			this.lowestRecPPEM = Mot.GetUSHORT(data,offset);		offset += 2;
			this.fontDirectionHint = Mot.GetSHORT(data,offset);		offset += 2;
			this.indexToLocFormat = Mot.GetSHORT(data,offset);		offset += 2;
			this.glyphDataFormat = Mot.GetSHORT(data,offset);
		}
		#endregion
	}
}
