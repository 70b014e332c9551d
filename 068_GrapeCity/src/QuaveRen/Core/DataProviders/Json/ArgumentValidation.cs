/*
 * Throws ArgumentNullException carrying the given parameter name when the checked object is null,
 * and otherwise returns without effect.
 */
using System;
using GrapeCity.BI.Data.DataProviders.TextProvidersBase;
using GrapeCity.BI.Data.DataProviders;
using GrapeCity.BI.Data.DataProviders.Common;
using System.Text.Json.Serialization;

namespace GrapeCity.QuaveRen.Core.DataProviders.Json
{
	internal static class ArgumentValidation
	{
		public static void ArgumentNotNull(object a, string b)
		{
			if (a == null)
			{
				throw new ArgumentNullException(b);
			}
		}
	}
}
