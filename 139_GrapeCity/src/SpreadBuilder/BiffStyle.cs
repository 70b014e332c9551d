namespace GrapeCity.SpreadBuilder
{
	using System;

	/// <summary>
	/// This class represents an Excel style record.
	/// </summary>
	internal struct BiffStyle
	{
		/// <summary>
		/// Format record index this style refers to.
		/// </summary>
		public UInt16 indexXF;
		public byte builtInStyleNo;
		public byte level;
	}
}
