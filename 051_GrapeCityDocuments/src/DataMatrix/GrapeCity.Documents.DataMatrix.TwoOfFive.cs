namespace GrapeCity.Documents.DataMatrix
{
	internal struct CheckDigit
	{
		public const char FourPerEmSpace = '\x2005';
		public const char ThreePerEmSpace = '\x2004';
		public const char EnQuad = '\x2000';
		public const char EmQuad = '\x2001';

		/// <summary>
		/// Weights digits ...,1,3,1,3 ending with 3 at the rightmost digit and returns the amount that
		/// brings the sum to a multiple of 10.
		/// </summary>
		public static char ComputeCheckDigit(string str)
		{
			// Leading zeros are removed so the weighting starts at the first significant digit; an
			// all-zero or empty string yields '0'.
			str = str.TrimStart('0');
			bool bCode = str.Length % 2 == 1;
			int val = 0;
			foreach (var c in str)
			{
				val += (bCode ? 3 : 1) * (c - '0');
				bCode = !bCode;
			}
			// Example "123": 3*1 + 1*2 + 3*3 = 14, remainder 4, check digit 6.
			int res = val % 10;
			if (res != 0)
				res = 10 - res;
			return (char)('0' + res);
		}
	}
}
