/*
 * Describes one shape property: an id, two flags and a 32-bit value. The pid setter caps the id at
 * 16383, the largest 14-bit value, and any larger id throws.
 */
using System;
using GrapeCity.QuaveRen.SpreadBuilder.Compression;

namespace GrapeCity.QuaveRen.SpreadBuilder.Compression
{
	internal struct ShapeProperty
	{
		private ushort propertyId;

		public bool fBid;

		public bool fComplex;

		public uint op;

		public ushort pid
		{
			get
			{
				return propertyId;
			}
			set
			{
				if (value > 16383)
				{
					throw new ArgumentOutOfRangeException(ResourceStrings.GetString(7005), value, GrapeCity.SpreadBuilder.Resources.LocalizedText102);
				}
				propertyId = value;
			}
		}
	}
}
