/*
 * Yields, lazily and in input order, every value from the pairs alt.qwk produces for each input
 * element when the stored query accepts it; the paired names play no part.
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
	internal class JsonQueryFilter : alt
	{
		public JsonQueryFilter(alv a)
		{
			this.query = a;
		}

		public override IEnumerable<JsonElement> __nbd7333b06d436e7cae2560e0(JsonElement a, IEnumerable<JsonElement> b, bool c)
		{
			foreach (JsonElement d in b)
			{
				foreach ((string, JsonElement) e in alt.qwk(d))
				{
					// The root element a is passed along with each candidate value, so the query
					// can evaluate against the whole document.
					if (this.query.__n54f6c2c8befae0d0c8ac7725(a, e.Item2))
					{
						yield return e.Item2;
					}
				}
			}
			yield break;
		}

		internal alv query;
	}
}
