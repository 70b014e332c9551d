namespace DataDynamics.EvviRio
{
	using System;

	/// <summary>
	/// A shallow copy is a full copy here because every field is a value type or an immutable
	/// string.
	/// </summary>
	internal sealed class FontEntry: ICloneable
	{
		internal int charSet;
		internal int fontfamily;
		internal string m_faceName;
		internal int m_id;
		internal int pitch;

		/// <summary>
		/// Font family numbers of the RTF font table (\fnil, \froman, ...), in the order the RTF
		/// encoder writes them back.
		/// </summary>
		internal static class FontFamily
		{
			internal const int ffnil = 0;
			internal const int ffroman = 1;
			internal const int ffswiss = 2;
			internal const int ffmodern = 3;
			internal const int ffscript = 4;
			internal const int ffdecor = 5;
			internal const int fftech = 6;
			internal const int ffbidi = 7;
		}

		#region ICloneable Members
		public object Clone()
		{
			return MemberwiseClone();
		}
		#endregion
	}
}
