using System;

namespace GrapeCity.SpreadBuilder.Tools
{
	internal class BitTools
	{
		/// <summary>
		/// Clamps to the largest value that fits in numberOfBits bits; e.g. 3 bits caps 200 at 7.
		/// </summary>
		public static ushort TrimBits(ushort theValue, byte numberOfBits)
		{
			//trims a variable of n bits a the specified bits

			ushort maxVal = (ushort)(Math.Pow(2.0d, (double)numberOfBits) - 1);
			if (theValue > maxVal)
			{
				return maxVal;
			}
			if (theValue < 0)
			{
				return 0;
			}
			return theValue;
		}

	}
}
