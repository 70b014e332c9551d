/*
 * Converts report model objects to and from their JSON design form for System.Text.Json. The
 * dataset and page converters go through an intermediate design type: reading deserializes that
 * type with the same options and then maps it to the model, and writing maps the model back first.
 * The expression converter reads either a plain string or an object with a value and a unit.
 */
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.Expressions;
using System;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	class DataSetJsonConverter : JsonConverter<DataSet>
	{
		public override DataSet Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
		{
			var obj = JsonSerializer.Deserialize<GrapeCity.QuaveRen.Rdl.Json.Design.DataSet>(ref reader, options);
			return DataSetConverter.ConvertDataSet(obj);
		}

		public override void Write(Utf8JsonWriter writer, DataSet value, JsonSerializerOptions options)
		{
			var obj = DataSetConverter.ConvertDataSet(value);
			// Passing the runtime type rather than the declared one makes members of a derived
			// design type get written too.
			JsonSerializer.Serialize(writer, obj, obj.GetType(), options);
		}
	}

	class ExpressionInfoJsonConverter : JsonConverter<ExpressionInfo>
	{
        public override bool CanConvert(Type typeToConvert)
        {
            return typeof(ExpressionInfo).IsAssignableFrom(typeToConvert);
        }

        public override ExpressionInfo Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
		{
            double val = 0;
            var unit = string.Empty;
            if (reader.TokenType == JsonTokenType.StartObject)
			{
                // Starts on StartObject and reads token by token until EndObject; property names
                // other than the two matched below are ignored.
                while (reader.TokenType != JsonTokenType.EndObject)
                {
                    if (reader.TokenType == JsonTokenType.PropertyName)
                    {
                        var propertyName = reader.GetString();
                        reader.Read();
                        switch (propertyName)
                        {
                            case "_value":
                                val = reader.GetDouble();
                                break;
                            case "_unit":
                                unit = reader.GetString();
                                break;
                        }
                    }

                    if (!reader.Read())
                        break;
                }
                // If the unit is absent or not in the lookup table, no expression is produced and
                // null is returned.
                if (!LengthJsonConverter.Units.TryGetValue(unit, out var lengthUnit))
                    return null;
                // The number and unit are recombined into a length and stored as its string form.
                return (ExpressionInfo)new Length(val, lengthUnit).ToString();
            }

			// Any token that is not an object must be a string, and it is parsed as an expression.
			return ExpressionInfo.FromString(reader.GetString());
		}

		public override void Write(Utf8JsonWriter writer, ExpressionInfo value, JsonSerializerOptions options)
		{
			if (value == null)
			{
				writer.WriteNullValue();
				return;
			}
			writer.WriteStringValue((string)value);
		}
	}
	class PageJsonConverter : JsonConverter<GrapeCity.QuaveRen.PageReportModel.Page>
	{
		public override GrapeCity.QuaveRen.PageReportModel.Page Read(ref Utf8JsonReader reader,
			Type typeToConvert,
			JsonSerializerOptions options)
		{
			var dObj = JsonSerializer.Deserialize<GrapeCity.QuaveRen.Rdl.Json.Design.FixedPageItem>(ref reader, options);

			// A missing style or flag falls back to an empty style and false.
			var result = new GrapeCity.QuaveRen.PageReportModel.Page()
			{
				Style = dObj.Style ?? new Style(),
                ThrowIfPlaceHoldersEmpty = dObj.ThrowIfPlaceHoldersEmpty ?? false
            };
			// A null item list leaves the page empty rather than failing.
			result.ReportItems.AddRange(dObj.ReportItems ?? Enumerable.Empty<ReportItem>());
			return result;
		}

		public override void Write(Utf8JsonWriter writer,
			GrapeCity.QuaveRen.PageReportModel.Page value,
			JsonSerializerOptions options)
		{
			var fObj = new GrapeCity.QuaveRen.Rdl.Json.Design.FixedPageItem
			{
				Style = value.Style,
				ReportItems = value.ReportItems.ToArray(),
				ThrowIfPlaceHoldersEmpty = value.ThrowIfPlaceHoldersEmpty
			};


			JsonSerializer.Serialize(writer, fObj, fObj.GetType(), options);
		}
	}

}
