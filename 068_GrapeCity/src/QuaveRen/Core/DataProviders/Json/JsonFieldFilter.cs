/*
 * Picks, from each input element, the values that alt.qwk pairs with a name equal to the stored
 * field name, using the ordinal, case-sensitive string equality.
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
	internal class JsonFieldFilter : alt
	{
		public JsonFieldFilter(string a)
		{
			this.fieldName = a;
		}

		/// <summary>
		/// Runs lazily, so nothing is read until the result is enumerated. Values come out in input
		/// order, one per matching pair.
		/// </summary>
		public override IEnumerable<JsonElement> __nbd7333b06d436e7cae2560e0(JsonElement a, IEnumerable<JsonElement> b, bool c)
		{
			foreach (JsonElement d in b)
			{
				foreach ((string, JsonElement) e in alt.qwk(d))
				{
					if (e.Item1 == this.fieldName)
					{
						yield return e.Item2;
					}
				}
			}
			yield break;
		}

		internal string fieldName;
	}
}
