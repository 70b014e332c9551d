using System;

namespace C1.Framework.Drawing.Gdi
{
	/// <summary>
	/// an abstract complex shape applied to an widget.
	/// </summary>
	sealed class RegionData
	{
		#region Fields

		private byte[] m_byteData;

		#endregion

		#region Ctors

		internal RegionData(byte[] data)
		{
			// Both null and empty data are rejected with ArgumentNullException.
			if (data == null || data.Length == 0)
			{
				throw new ArgumentNullException();
			}
			// The array is stored without copying, so later changes by the caller show through
			// Data.
			m_byteData = data;
		}

		#endregion

		#region Internal Properties

		internal byte[] Data
		{
			get
			{
				return m_byteData;
			}
		}

		#endregion
	}
}
