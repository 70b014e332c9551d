/*
 * Deserializes a JSON token with the given serializer, returning the supplied fallback when the
 * token itself is null.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GrapeCity.QuaveRen.PageReportModel.Json
{
    internal static class JTokenExt
	{
		public static T ToObjectOrDefault<T>(this JToken token, JsonSerializer serializer, T defval)
		{
			if (token == null)
                return defval;
			return token.ToObject<T>(serializer);
		}
	}
}
