/*
 * Shared serializer settings: property names match regardless of case, and the expression and enum
 * converters are registered.
 */
using System.Text.Json;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Aspnetcore.Designer.Licensing
{
	internal static class JsonOptions
	{
		public static readonly JsonSerializerOptions JsonSerializerOptions = new JsonSerializerOptions()
		{
			PropertyNameCaseInsensitive = true,
			Converters =
			{
				new ExpressionInfoConverter(),
				new EnumStringConverterFactory()
			}
		};
	}
}
