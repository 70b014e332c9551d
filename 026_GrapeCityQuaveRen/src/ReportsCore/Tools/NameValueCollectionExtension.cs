/*
 * Copies every key of source into target, overwriting target values that share a key and leaving
 * other target keys in place.
 */
using System.Collections.Specialized;

namespace GrapeCity.QuaveRen.ReportsCore.Tools
{
	/// <summary>
	/// Extensions for <see cref="NameValueCollection"/>
	/// </summary>
	internal static class NameValueCollectionExtension
	{
		public static void SetFrom(this NameValueCollection target, NameValueCollection source)
		{
			foreach (var key in source.Keys)
			{
				target[((string)key)] = source[(string)key];
			}
		}
	}
}
