/*
 * Ignores the input sequence and yields only the root element, exactly once, per enumeration; it
 * is reached through the shared Instance because the constructor is private.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.BI.Data.DataProviders.TextProvidersBase;
using GrapeCity.BI.Data.DataProviders;
using GrapeCity.BI.Data.DataProviders.Common;
using System.Text.Json.Serialization;

namespace GrapeCity.QuaveRen.Core.DataProviders.Json
{
	internal class JsonRootFilter : alt
	{
		private JsonRootFilter()
		{
		}

		public override IEnumerable<JsonElement> __nbd7333b06d436e7cae2560e0(JsonElement a, IEnumerable<JsonElement> b, bool c)
		{
			yield return a;
			yield break;
		}

		public static readonly JsonRootFilter Instance = new JsonRootFilter();
	}
}
