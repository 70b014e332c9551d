/*
 * Static helpers for unsigned right shifts, invariant-culture case-insensitive string comparison,
 * and one-byte-per-char encoding.
 */
using System.Globalization;

namespace System.util
{
	/// <summary>
	/// Util class.
	/// </summary>
	internal class Util
	{
		public static int USR(int op1, int op2)
		{
			if(op2 < 1)
				return op1;
			
			// The uint cast drops sign extension: USR(-8, 1) shifts 4294967288 to 2147483644.
			return (int)((uint)op1 >> op2);
		}
		
		public static bool EqualsIgnoreCase(string s1, string s2) 
		{
			return CultureInfo.InvariantCulture.CompareInfo.Compare(s1, s2, CompareOptions.IgnoreCase) == 0;
		}
		
		public static int CompareToIgnoreCase(string s1, string s2) 
		{
			return CultureInfo.InvariantCulture.CompareInfo.Compare(s1, s2, CompareOptions.IgnoreCase);
		}
		
		internal static byte[] GetISOBytes(string text) 
		{
			if (text == null) 
				return null;
			
			int len = text.Length;
			byte[] data = new byte[len];
			for (int i = 0; i < len; i++) 
			{
				// Keeps only the low byte of each char, so chars above 255 lose their high bits.
				data[i] = (byte)text[i];
			}
			return data;
		}

	}
}
