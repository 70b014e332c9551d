/*
 * JavaScript-style string helpers written as extension methods. localeCompare returns ordinal
 * equality, not an ordering. The Split overloads treat each character of the separator as its own
 * delimiter.
 */
using System;
namespace DataVisualization
{
	/// <summary>
	/// 字符串扩展类，主要实现字符串的一些扩展函数
	/// 实现类Javascript的字符串解析函数，简化字符串操作和转换差异
	/// </summary>
	internal static class StringExtends
	{
		/// <summary>
		/// 比较两个字符串是否相等，不考虑Locale信息
		/// </summary>
		public static bool localeCompare(this string src, string dst)
		{
			return src.Equals(dst);
		}

		public static string[] Split(this string src, string separator, int count, StringSplitOptions options = StringSplitOptions.None)
		{
			// "a,b;c".Split(",;", 2) splits on ',' or ';' and gives ["a", "b;c"].
			return src.Split(separator.ToCharArray(), count);
		}

		public static string[] Split(this string src, string separator, StringSplitOptions options = StringSplitOptions.None)
		{
			return src.Split(separator.ToCharArray());
		}
	}
}
