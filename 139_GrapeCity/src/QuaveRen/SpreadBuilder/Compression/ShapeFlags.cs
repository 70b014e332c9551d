/*
 * Plain holder of shape flags: reserved has a range-checked setter, and bid can only be read,
 * through Bid.
 */
using System;
using GrapeCity.QuaveRen.SpreadBuilder.Compression;

namespace GrapeCity.QuaveRen.SpreadBuilder.Compression
{
	internal class ShapeFlags
	{
		public bool fAutoPict;

		public bool fDde;

		public bool fIcon;

		private byte reservedValue;

		private byte bid;

		internal byte Bid => bid;

		public byte reserved
		{
			get
			{
				return reservedValue;
			}
			set
			{
				// Values above 31, the largest five-bit value, throw ArgumentOutOfRangeException.
				if (value > 31)
				{
					throw new ArgumentOutOfRangeException(ResourceStrings.GetString(6810), value, GrapeCity.SpreadBuilder.Resources.LocalizedText81);
				}
				reservedValue = 0;
			}
		}
	}
}
