/*
 * Hashes strings with 32-bit FNV-1a over UTF-16 chars; null gives zero.
 */
using System;

internal sealed class StringHasher2
{
	internal static uint ComputeStringHash(String s)
	{
		uint num = 0;
		if (s != null)
		{
			num = 2166136261U;
			for (int i = 0; i < s.Length; i++)
				num = (s[i] ^ num) * 16777619U;
		}
		return num;
	}
}
