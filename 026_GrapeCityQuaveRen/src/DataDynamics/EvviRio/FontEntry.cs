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

		#region ICloneable Members
		public object Clone()
		{
			return MemberwiseClone();
		}
		#endregion
	}
}
