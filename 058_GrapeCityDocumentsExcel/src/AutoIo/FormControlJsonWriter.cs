/*
 * Turns a ControlPropertyBag back into the JSON shape that FormControlJsonReader reads, using the
 * same property names and the same field-to-name pairs. Null fields are left out rather than
 * written as null. Strings pass through the escaper's ConvertBack, and integer-like fields are
 * written by Write.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

using GrapeCity.Documents.Excel.AutoIo.ControlProperties;

namespace GrapeCity.Documents.Excel.AutoIo
{
	class FormControlJsonWriter
	{
		/// <summary>
		/// A null bag becomes a JSON null. The reader answers that by skipping it and returning
		/// null.
		/// </summary>
		public static void WriteFormControl(JsonWriter sjsWriter, ControlPropertyBag obj)
		{
			if (obj == null)
			{
				sjsWriter.WriteNull();
				return;
			}

			sjsWriter.WriteStartObject();
			// A bag without Properties becomes {}. Reading it back leaves Properties at the bag's
			// default.
			if (obj.Properties != null)
			{
				sjsWriter.WritePropertyName("formControlPr");
				WritePropertySet(sjsWriter, obj.Properties);
			}

			sjsWriter.WriteEndObject();
		}

		/// <summary>
		/// Fields are written in a fixed order. Because only non-null fields are written, a field
		/// the reader set to null from an explicit JSON null is absent on output.
		/// </summary>
		static void WritePropertySet(JsonWriter sjsWriter, ControlPropertySet obj)
		{
			if (obj == null)
			{
				sjsWriter.WriteNull();
				return;
			}

			sjsWriter.WriteStartObject();
			if (obj.Name != null)
			{
				sjsWriter.WritePropertyName("objectType");
				sjsWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(obj.Name));
			}

			if (obj.Title != null)
			{
				sjsWriter.WritePropertyName("checked");
				sjsWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(obj.Title));
			}

			if (obj.Font != null)
			{
				sjsWriter.WritePropertyName("dropLines");
				Write(sjsWriter, obj.Font);
			}

			if (obj.Text != null)
			{
				sjsWriter.WritePropertyName("dropStyle");
				sjsWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(obj.Text));
			}

			if (obj.Border != null)
			{
				sjsWriter.WritePropertyName("dx");
				Write(sjsWriter, obj.Border);
			}

			if (obj.Tag != null)
			{
				sjsWriter.WritePropertyName("firstButton");
				sjsWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(obj.Tag));
			}

			if (obj.Label != null)
			{
				sjsWriter.WritePropertyName("fmlaLink");
				sjsWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(obj.Label));
			}

			if (obj.Formula != null)
			{
				sjsWriter.WritePropertyName("fmlaRange");
				sjsWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(obj.Formula));
			}

			if (obj.Format != null)
			{
				sjsWriter.WritePropertyName("horiz");
				sjsWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(obj.Format));
			}

			if (obj.Fill != null)
			{
				sjsWriter.WritePropertyName("inc");
				Write(sjsWriter, obj.Fill);
			}

			if (obj.Value != null)
			{
				sjsWriter.WritePropertyName("lockText");
				sjsWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(obj.Value));
			}

			if (obj.Line != null)
			{
				sjsWriter.WritePropertyName("max");
				Write(sjsWriter, obj.Line);
			}

			if (obj.Shadow != null)
			{
				sjsWriter.WritePropertyName("min");
				Write(sjsWriter, obj.Shadow);
			}

			if (obj.SelectedIndices != null)
			{
				sjsWriter.WritePropertyName("multiSel");
				// The list is written as one string value from IntListConverter, not as a JSON
				// array, because the reader skips arrays for "multiSel".
				sjsWriter.WriteValue(ValueConverter<string, List<int>, IntListConverter>.Instance.ConvertBack(obj.SelectedIndices));
			}

			if (obj.Linked != null)
			{
				sjsWriter.WritePropertyName("noThreeD");
				sjsWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(obj.Linked));
			}

			if (obj.Source != null)
			{
				sjsWriter.WritePropertyName("noThreeD2");
				sjsWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(obj.Source));
			}

			if (obj.Alignment != null)
			{
				sjsWriter.WritePropertyName("page");
				Write(sjsWriter, obj.Alignment);
			}

			if (obj.Margin != null)
			{
				sjsWriter.WritePropertyName("sel");
				Write(sjsWriter, obj.Margin);
			}

			if (obj.Placeholder != null)
			{
				sjsWriter.WritePropertyName("seltype");
				sjsWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(obj.Placeholder));
			}

			if (obj.Effects != null)
			{
				sjsWriter.WritePropertyName("val");
				Write(sjsWriter, obj.Effects);
			}

			sjsWriter.WriteEndObject();
		}

		/// <summary>
		/// A null argument only arises from direct calls, because every call site above tests for
		/// null before calling.
		/// </summary>
		static void Write(JsonWriter sjsWriter, IntegerValue obj)
		{
			if (obj == null)
			{
				sjsWriter.WriteNull();
				return;
			}

			// LongValue wins when both parts are set, so an IntegerValue holding 5 and "x" writes
			// 5.
			if (obj.LongValue.HasValue)
			{
				sjsWriter.WriteValue(obj.LongValue);
				return;
			}

			if (obj.TextValue != null)
			{
				sjsWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(obj.TextValue));
				return;
			}

			// An IntegerValue with neither part set, such as one the reader built from a skipped
			// 1.5, is written as null, and reading that back clears the field.
			sjsWriter.WriteNull();
		}
	}
}
