/*
 * Throws ArgumentNullException, naming the given parameter, when a required argument is null.
 */
using System;

namespace GrapeCity.QuaveRen.Core.DataProviders.Compression
{
	internal static class ArgumentGuard
	{
		public static void ThrowIfNull(object obj, string paramName)
		{
			if (obj == null)
			{
				throw new System.ArgumentNullException(paramName);
			}
		}
	}
}
