/*
 * Holds one font table entry's charset, family, face name, id and pitch; Clone makes a memberwise
 * copy.
 */
using System;

namespace DataDynamics.EvviRio
{
	internal sealed class FontEntry : ICloneable
	{
		internal int charSet;
		internal int fontfamily;
		internal string m_faceName;
		internal int m_id;
		internal int pitch;

		#region ICloneable Members
				
		public object Clone()
		{
			return this.MemberwiseClone();
		}		
		#endregion
	}
}
