/*
 * Like a single-name field filter, but yields each value whose paired name from alt.qwk equals any
 * name in the stored list, comparing ordinally and case-sensitively.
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
	internal class JsonFieldMultipleFilter : alt
	{
		public JsonFieldMultipleFilter(List<string> a)
		{
			this.fieldNames = a;
		}

		public override IEnumerable<JsonElement> __nbd7333b06d436e7cae2560e0(JsonElement a, IEnumerable<JsonElement> b, bool c)
		{
			foreach (JsonElement d in b)
			{
				foreach ((string, JsonElement) e in alt.qwk(d))
				{
					// Pairs with a null name are skipped before the list is scanned.
					if (e.Item1 != null)
					{
						// A name listed twice yields the same value twice. Output follows input
						// order first, then list order.
						foreach (string f in this.fieldNames)
						{
							if (e.Item1 == f)
							{
								yield return e.Item2;
							}
						}
					}
				}
			}
			yield break;
		}

		private List<string> fieldNames;
	}
}
