/*
 * Serializes a visibility setting as Hidden plus ToggleItem. Hidden is written as a JSON boolean
 * when the expression text parses as one, and as a string otherwise. Reading accepts either form
 * and rebuilds the expression from its text.
 */
using GrapeCity.QuaveRen.Json.Converters;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GrapeCity.QuaveRen.PageReportModel.Json
{
    internal sealed class VisibilityConverter : JsonConverter
	{
		private class Visibility
		{
			public object Hidden { get; set; }
			public string ToggleItem { get; set; }
		}

		#region JsonConverter members

		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
			var vis = (PageReportModel.Visibility)value;
			var hidden = GetHiddenValue(vis.Hidden);

			object json;
			// A missing or false Hidden is left out, so only ToggleItem is written.
			if(hidden == null || hidden is bool && !(bool)hidden)
			{
				json = new { ToggleItem = vis.ToggleItem };
			}
			else if(hidden is bool)
			{
				json = new { Hidden = (bool)hidden, ToggleItem = vis.ToggleItem };
			}
			else
			{
				json = new { Hidden = hidden.ToString(), ToggleItem = vis.ToggleItem };
			}

			var jvis = JObject.FromObject(json, serializer);
			jvis.WriteTo(writer);
		}

		private static object GetHiddenValue(ExpressionInfo expr)
		{
			if (expr == null)
				return null;

			bool result;
			// bool.TryParse ignores case and surrounding whitespace, so "True" becomes a boolean
			// while any other text stays an expression.
			if (bool.TryParse((string)expr, out result))
				return result;

			return expr;
		}

		public override object ReadJson(JsonReader reader, System.Type objectType, object existingValue, JsonSerializer serializer)
		{
			var s = serializer.Deserialize<Visibility>(reader);
			// Hidden may arrive as a JSON boolean or a string; ToString gives the expression text,
			// so true reads back as "True".
			if (s.Hidden != null)
				return new PageReportModel.Visibility { Hidden = (ExpressionInfo)s.Hidden.ToString(), ToggleItem = s.ToggleItem };
			else
				return new PageReportModel.Visibility { ToggleItem = s.ToggleItem };
		}

		public override bool CanConvert(System.Type objectType)
		{
			return objectType == typeof(PageReportModel.Visibility);
		}
		#endregion
	}
}
