/*
 * One shared set of serializer options with case-insensitive property names plus the expression
 * and enum converters.
 */
using System.Text.Json;
using System.Text.Json.Serialization;

namespace GrapeCity.QuaveRen.Aspnet.Designer.Internal
{
	internal static class JsonDefaults
	{
		public static readonly JsonSerializerOptions JsonSerializerOptions = new JsonSerializerOptions
		{
			PropertyNameCaseInsensitive = true,
			Converters = { new ExpressionInfoConverter(), new ExcludingEnumConverterFactory() }
		};
	}
}
