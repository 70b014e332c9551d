/*
 * Holds the 'maxp' maximum-profile values of a font. A new instance starts with version 0x00005000
 * and zero glyphs, and Read then overwrites the fields from a byte array.
 */
namespace DataDynamics.JaldaFen.Ttf
{
	/// <summary>
	/// The 'maxp' table: maximum profile.
	/// </summary>
	internal class MaxpTable
	{
		#region Data
		public uint version;
		public ushort numGlyphs;
		public ushort maxPoints;
		public ushort maxContours;
		public ushort maxCompositePoints;
		public ushort maxCompositeContours;
		public ushort maxZones;
		public ushort maxTwilightPoints;
		public ushort maxStorage;
		public ushort maxFunctionDefs;
		public ushort maxInstructionDefs;
		public ushort maxStackElements;
		public ushort maxSizeOfInstructions;		
		public ushort maxComponentElements;
		public ushort maxComponentDepth;
		#endregion

		#region Contructors
		/// <summary>
		/// These defaults describe a table with only a version and glyph count, and every other
		/// field stays zero until Read fills it.
		/// </summary>
		public MaxpTable()
		{
			version = 0x00005000;
			numGlyphs = 0;
		}
		#endregion

		#region Public Members
		/// <summary>
		/// Reads the version (4 bytes) and glyph count (2 bytes) for every version. The 13 limits
		/// that follow are read only when version is 0x00010000, so for any other version they keep
		/// their earlier values.
		/// </summary>
		public void Read(byte[] data,int offset)
		{
			this.version = Mot.GetULONG(data,offset);		offset += 4;
			this.numGlyphs = Mot.GetUSHORT(data,offset);		offset += 2;
			if (version == 0x00010000)
			{
				// Each limit is a 16-bit value, stored in field order starting 6 bytes into the
				// table.
				this.maxPoints = Mot.GetUSHORT(data,offset);			offset += 2;
				this.maxContours = Mot.GetUSHORT(data,offset);			offset += 2;
				this.maxCompositePoints = Mot.GetUSHORT(data,offset);	offset += 2;
				this.maxCompositeContours = Mot.GetUSHORT(data,offset);	offset += 2;
				this.maxZones = Mot.GetUSHORT(data,offset);				offset += 2;
				this.maxTwilightPoints = Mot.GetUSHORT(data,offset);	offset += 2;
				this.maxStorage = Mot.GetUSHORT(data,offset);			offset += 2;
				this.maxFunctionDefs = Mot.GetUSHORT(data,offset);		offset += 2;
				this.maxInstructionDefs = Mot.GetUSHORT(data,offset);	offset += 2;
				this.maxStackElements = Mot.GetUSHORT(data,offset);		offset += 2;
				this.maxSizeOfInstructions = Mot.GetUSHORT(data,offset);	offset += 2;
				this.maxComponentElements = Mot.GetUSHORT(data,offset);	offset += 2;
				this.maxComponentDepth = Mot.GetUSHORT(data,offset);		
			}
		}
		#endregion
	}
}
