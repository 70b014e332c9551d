/*
 * Converts between the page report model and the JSON design types during System.Text.Json
 * serialization, mostly by handing each value to a mapper that turns one form into the other.
 * ReportItemConverter picks the concrete JSON type from the object's "Type" property when reading,
 * and from the model object's runtime type when writing. Both directions use one shared table that
 * this converter builds in its constructor. The parameter and report converters each make a single
 * mapping call per direction. The visibility and length converters read and write their JSON shape
 * by hand.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Serialization;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.Rdl.Json.Mapper;
using JsonDesign = GrapeCity.QuaveRen.Rdl.Json.Design;
using Report = GrapeCity.QuaveRen.PageReportModel.Report;
using ReportItem = GrapeCity.QuaveRen.PageReportModel.ReportItem;
using TypeInfo = GrapeCity.QuaveRen.Rdl.Json.Converters.TypeInfo;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	internal class ReportItemConverter : JsonConverter<ReportItem>
	{
		/// <summary>
		/// Reverse of _readingTypes, keyed by model WriteType. It is static, yet each constructor
		/// replaces it with a freshly built map of the same content.
		/// </summary>
		private static IDictionary<Type, TypeInfo> _writingTypes;

		/// <summary>
		/// Keys are the "Type" discriminator values, matched case-insensitively, so "TextBox" and
		/// "textbox" find the same entry. Six entries share the WriteType CustomReportItem, and all
		/// of them write through CustomReportItemMapper.CreateReportItem. The "overflowPlaceHolder"
		/// entry is built by casting a model Type to TypeInfo rather than by listing converters.
		/// </summary>
		private static readonly IDictionary<string, TypeInfo> _readingTypes =
			new Dictionary<string, TypeInfo>(StringComparer.OrdinalIgnoreCase)
			{
				{ "bandedlist",
					new TypeInfo
					{
						ReadType = typeof(JsonDesign.BandedList),
						WriteType = typeof(CustomReportItem),
						ReadConverter = t => BandedListConverter.ToCustomReportItem((JsonDesign.BandedList)t),
						WriteConverter = t => CustomReportItemMapper.CreateReportItem((CustomReportItem)t)
					}
				},
				{ "barcode",
					new TypeInfo
					{
						ReadType = typeof(JsonDesign.Barcode),
						WriteType = typeof(CustomReportItem),
						ReadConverter = t => BarcodeMapper.ToCustomReportItem((JsonDesign.Barcode)t),
						WriteConverter = t => CustomReportItemMapper.CreateReportItem((CustomReportItem)t)
					}
				},
				{ "bullet",
					new TypeInfo
					{
						ReadType = typeof(JsonDesign.Bullet),
						WriteType = typeof(CustomReportItem),
						ReadConverter = t => BulletMapper.ToCustomReportItem((JsonDesign.Bullet)t),
						WriteConverter = t => CustomReportItemMapper.CreateReportItem((CustomReportItem)t)
					}
				},
				{ "checkbox",
					new TypeInfo
					{
						ReadType = typeof(JsonDesign.CheckBox),
						WriteType = typeof(PageReportModel.CheckBox),
						ReadConverter = t => CheckBoxConverter.Convert((JsonDesign.CheckBox)t),
						WriteConverter = t => CheckBoxConverter.Convert((PageReportModel.CheckBox)t)
					}
				},
				{ "dvchart",
					new TypeInfo
					{
						ReadType = typeof(JsonDesign.DVChart),
						WriteType = typeof(GrapeCity.QuaveRen.PageReportModel.DV.Chart),
						ReadConverter = t => ChartMapper.Convert((JsonDesign.DVChart)t),
						WriteConverter = t => ChartMapper.Convert((GrapeCity.QuaveRen.PageReportModel.DV.Chart)t)
					}
				},
				{ "formattedtext",
					new TypeInfo
					{
						ReadType = typeof(JsonDesign.FormattedText),
						WriteType = typeof(CustomReportItem),
						ReadConverter = t => FormattedTextMapper.ToCustomReportItem((JsonDesign.FormattedText)t),
						WriteConverter = t => CustomReportItemMapper.CreateReportItem((CustomReportItem)t)
					}
				},
				{ "image",
					new TypeInfo
					{
						ReadType = typeof(GrapeCity.QuaveRen.Rdl.Json.Design.Image),
						WriteType = typeof(GrapeCity.QuaveRen.PageReportModel.Image),
						ReadConverter = t => ImageConverter.Convert((GrapeCity.QuaveRen.Rdl.Json.Design.Image)t),
						WriteConverter = t => ImageConverter.Convert((PageReportModel.Image)t)
					}
				},
				{ "inputfield",
					new TypeInfo
					{
						ReadType = typeof(JsonDesign.InputField),
						WriteType = typeof(CustomReportItem),
						ReadConverter = t => InputFieldMapper.Convert((JsonDesign.InputField)t),
						WriteConverter = t => CustomReportItemMapper.CreateReportItem((CustomReportItem)t)
					}
				},
				{ "line",
					new TypeInfo
					{
						ReadType = typeof(JsonDesign.Line),
						WriteType = typeof(PageReportModel.Line),
						ReadConverter = t => LineConverter.Convert((JsonDesign.Line)t),
						WriteConverter = t => LineConverter.Convert((PageReportModel.Line)t)
					}
				},
				{ "list",
					new TypeInfo
					{
						ReadType = typeof(JsonDesign.List),
						WriteType = typeof(PageReportModel.List),
						ReadConverter = t => ListConverter.Convert((JsonDesign.List)t),
						WriteConverter = t => ListConverter.Convert((PageReportModel.List)t)
					}
				},
				{ "overflowPlaceHolder", (TypeInfo)typeof(PageReportModel.OverflowPlaceHolder) },
				{ "rectangle",
					new TypeInfo
					{
						ReadType = typeof(JsonDesign.Rectangle),
						WriteType = typeof(PageReportModel.Container),
						ReadConverter = t => RectangleMapper.Convert((JsonDesign.Rectangle)t),
						WriteConverter = t => RectangleMapper.Convert((PageReportModel.Container)t)
					}
				},
				{ "shape",
					new TypeInfo
					{
						ReadType = typeof(JsonDesign.Shape),
						WriteType = typeof(PageReportModel.Shape),
						ReadConverter = t => ShapeConverter2.Convert((JsonDesign.Shape)t),
						WriteConverter = t => ShapeConverter2.Convert((PageReportModel.Shape)t)
					}
				},
				{ "tablix",
					new TypeInfo
					{
						ReadType = typeof(JsonDesign.Tablix),
						WriteType = typeof(PageReportModel.Tablix),
						ReadConverter = t => TablixMapper.Convert((JsonDesign.Tablix)t),
						WriteConverter = t => TablixMapper.Convert((PageReportModel.Tablix)t)
					}
				},
				{ "tableofcontents",
					new TypeInfo
					{
						ReadType = typeof(JsonDesign.TableOfContents),
						WriteType = typeof(PageReportModel.TableOfContents),
						ReadConverter = t => TableOfContentsMapper.Convert((JsonDesign.TableOfContents)t),
						WriteConverter = t => TableOfContentsMapper.Convert((PageReportModel.TableOfContents)t)
					}
				},
				{ "textbox",
					new TypeInfo
					{
						ReadType = typeof(GrapeCity.QuaveRen.Rdl.Json.Design.TextBox),
						WriteType = typeof(GrapeCity.QuaveRen.PageReportModel.TextBox),
						ReadConverter = t => TextBoxMapper.Convert((GrapeCity.QuaveRen.Rdl.Json.Design.TextBox)t),
						WriteConverter = t => TextBoxMapper.Convert((GrapeCity.QuaveRen.PageReportModel.TextBox)t)
					}
				},
				{ "sparkline",
					new TypeInfo
					{
						ReadType = typeof(JsonDesign.Sparkline),
						WriteType = typeof(CustomReportItem),
						ReadConverter = t => SparklineMapper.ToCustomReportItem((JsonDesign.Sparkline)t),
						WriteConverter = t => CustomReportItemMapper.CreateReportItem((CustomReportItem)t)
					}
				},
				{ "subreport",
					new TypeInfo
					{
						ReadType = typeof(GrapeCity.QuaveRen.Rdl.Json.Design.SubReport),
						WriteType = typeof(PageReportModel.Subreport),
						ReadConverter = t => SubReportConverter.Convert((GrapeCity.QuaveRen.Rdl.Json.Design.SubReport)t),
						WriteConverter = t => SubReportConverter.Convert((PageReportModel.Subreport)t)
					}
				},
				{ "table",
					new TypeInfo
					{
						ReadType = typeof(GrapeCity.QuaveRen.Rdl.Json.Design.Table),
						WriteType = typeof(PageReportModel.Table),
						ReadConverter = t => TableMapper.Convert((GrapeCity.QuaveRen.Rdl.Json.Design.Table)t),
						WriteConverter = t => TableMapper.Convert((PageReportModel.Table)t)
					}
				}
			};

		public ReportItemConverter()
		{
			// Builds the write map by inverting the read table on WriteType, so model objects can
			// be looked up by their runtime type.
			var writingTypes = new Dictionary<Type, TypeInfo>();
			foreach (var type in _readingTypes)
			{
				var newType = type.Value.WriteType;
				// When several keys share a WriteType, the first one enumerated wins, and skipping
				// the rest keeps Add from throwing on a duplicate key. The only shared WriteType
				// is CustomReportItem, and its entries all carry the same WriteConverter, so the
				// one kept does not change the output.
				if (writingTypes.ContainsKey(newType))
					continue;
				writingTypes.Add(newType, type.Value);
			}
			_writingTypes = writingTypes;
		}

		public override ReportItem Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
		{
			// Only an abstract requested type needs the "Type" dispatch; any other request is
			// passed back to the serializer.
			if (!typeToConvert.IsAbstract)
				return JsonSerializer.Deserialize<ReportItem>(ref reader, options);

			// ParseValue consumes the whole JSON value and moves the reader past it, which lets
			// the raw text be deserialized again below. The using block disposes the pooled
			// document.
			using (JsonDocument jsonDoc = JsonDocument.ParseValue(ref reader))
			{
				var root = jsonDoc.RootElement;
				if (!root.TryGetProperty("Type", out var typePropertyElement))
					throw new JsonException("Cannot find definition type for abstract type");
				TypeInfo readTypeInfo;
				// An unknown "Type" value maps to JsonDesign.ReportItemStub and leaves
				// readTypeInfo null.
				var readType = GetReadType(typePropertyElement.GetString(), out readTypeInfo);
				var root2 = jsonDoc.RootElement;
				// Deserializes the same JSON a second time, now into the chosen concrete design
				// type, using the caller's options.
				var content = JsonSerializer.Deserialize(root2.GetRawText(), readType, options);
				// Example: {"Type":"line",...} is read as JsonDesign.Line, and
				// LineConverter.Convert then turns it into the model Line.
				content = PostprocessResult(content, readTypeInfo);
				return (ReportItem)content;
			}
		}

		/// <summary>
		/// Applies the entry's ReadConverter when there is one. Because its result is cast with
		/// "as", a converter that returns something other than a ReportItem yields null. With no
		/// converter, a stub from an unknown type goes through ReportItemStubConverter, and any
		/// other instance comes back unchanged.
		/// </summary>
		private object PostprocessResult(object instance, TypeInfo typeInfo)
		{
			if (typeInfo?.ReadConverter != null)
			{
				return typeInfo.ReadConverter(instance) as ReportItem;
			}
			if (instance is JsonDesign.ReportItemStub stub)
				return ReportItemStubConverter.Convert(stub);

			return instance;
		}

		public override void Write(Utf8JsonWriter writer, ReportItem value, JsonSerializerOptions options)
		{
			// A null item is written as a JSON null by serializing it as object.
			if (value == null)
			{
				JsonSerializer.Serialize<object>(writer, value, options);
				return;
			}

			var obj = PrepareToWrite(value);
			JsonSerializer.Serialize(writer, obj, options);
		}

		/// <summary>
		/// The lookup matches only the exact runtime type, not base types, so a subclass of a
		/// mapped model type takes the stub path. Example: a PageReportModel.CheckBox goes through
		/// CheckBoxConverter.Convert, while an unmapped item is turned into a stub by
		/// ReportItemStubConverter.
		/// </summary>
		private object PrepareToWrite(ReportItem value)
		{
			object target = value;
			if (_writingTypes.TryGetValue(value.GetType(), out var typeInfo) && typeInfo.WriteConverter != null)
			{
				return typeInfo.WriteConverter(target);
			}

			if (target is ReportItem item)
				target = ReportItemStubConverter.Convert(item);

			return target;
		}

		/// <summary>
		/// Returns the design type to deserialize into and passes the matching table entry out
		/// through stub. For an unknown name, stub is null and the result is ReportItemStub.
		/// </summary>
		private Type GetReadType(string typeStr, out TypeInfo stub)
		{
			if (!_readingTypes.TryGetValue(typeStr, out stub))
			{
				return typeof(JsonDesign.ReportItemStub);
			}

			return stub.ReadType;
		}
	}

	/// <summary>
	/// Serializes Style through the reflective base converter, with the four listed property names
	/// passed to IgnoreProperties.
	/// </summary>
	internal class StyleConverter : ReflectiveObjectConverter<Style>
	{
		public StyleConverter()
		{
			IgnoreProperties(new string[] { "Type", "BorderWidth", "BorderStyle", "BorderColor" });
		}
	}

	/// <summary>
	/// Both directions go through ReportParameterConverter: JSON is read into the design
	/// ReportParameter and then mapped to the model one, and writing maps back the other way.
	/// </summary>
	internal class ReportParameterConverter2 : JsonConverter<ReportParameter>
	{
		public override ReportParameter Read(ref Utf8JsonReader reader, Type typeToConvert,
			JsonSerializerOptions options)
		{
			var stub = JsonSerializer.Deserialize<GrapeCity.QuaveRen.Rdl.Json.Design.ReportParameter>(ref reader, options);
			return ReportParameterConverter.ConvertReportParameter(stub);
		}

		public override void Write(Utf8JsonWriter writer, ReportParameter value, JsonSerializerOptions options)
		{
			var target = ReportParameterConverter.ConvertReportParameter(value);
			// Serializing with the mapped object's runtime type makes the serializer use that
			// type's full contract instead of the declared type's.
			JsonSerializer.Serialize(writer, target, target.GetType(), options);
		}
	}

	/// <summary>
	/// Mirrors ReportParameterConverter2 for the whole report, mapping through ReportConverter in
	/// both directions.
	/// </summary>
	internal class ReportConverter2 : JsonConverter<Report>
	{
		public override Report Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
		{
			var stub = JsonSerializer.Deserialize<GrapeCity.QuaveRen.Rdl.Json.Design.Report>(ref reader, options);
			return ReportConverter.ConvertReport(stub);
		}

		public override void Write(Utf8JsonWriter writer, Report value, JsonSerializerOptions options)
		{
			var stub = ReportConverter.ConvertReport(value);
			JsonSerializer.Serialize(writer, stub, stub.GetType(), options);
		}
	}

	internal class VisibilityConverter : JsonConverter<Visibility>
	{
		public override Visibility Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
		{
			// Hidden is carried over as its ToString text, cast to ExpressionInfo. Example: a JSON
			// true becomes "True", which PrepareHidden turns back into a boolean on write.
			var stub = JsonSerializer.Deserialize<GrapeCity.QuaveRen.Rdl.Json.Design.Visibility>(ref reader, options);
			if (stub.Hidden != null)
			{
				// When Hidden is absent, only ToggleItem is set and Hidden keeps the model's
				// default.
				return new Visibility()
				{
					Hidden = (ExpressionInfo)stub.Hidden.ToString(),
					ToggleItem = stub.ToggleItem
				};
			}

			return new Visibility()
			{
				ToggleItem = stub.ToggleItem
			};
		}

		public override void Write(Utf8JsonWriter writer, Visibility value, JsonSerializerOptions options)
		{
			// Writes Hidden only when it carries meaning. A false value is omitted, true is
			// written as a JSON boolean, and any other expression is written as a string.
			// ToggleItem is always written, and a null ToggleItem becomes a JSON null.
			var hidden = PrepareHidden(value.Hidden);

			writer.WriteStartObject();
			if (hidden != null)
			{
				if (hidden is bool hiddenBool)
				{
					if (hiddenBool)
					{
						writer.WritePropertyName("Hidden");
						writer.WriteBooleanValue(hiddenBool);
					}
				}
				else
				{
					writer.WritePropertyName("Hidden");
					writer.WriteStringValue(hidden.ToString());
				}
			}
			writer.WritePropertyName("ToggleItem");
			writer.WriteStringValue(value.ToggleItem);
			writer.WriteEndObject();
		}

		/// <summary>
		/// Returns null for a missing expression and a bool when the text parses as a boolean,
		/// which bool.TryParse does case-insensitively. Otherwise it returns the expression itself.
		/// Example: "false" gives false, while "=Fields!X.Value" stays an expression.
		/// </summary>
		private static object PrepareHidden(ExpressionInfo expr)
		{
			if (expr == null)
				return null;
			var success = bool.TryParse((string)expr, out bool boolVal);
			if (success)
				return boolVal;
			return expr;
		}
	}

	internal class LengthConverter : JsonConverter<Length>
	{
		/// <summary>
		/// Unit suffixes accepted in the object form, matched case-insensitively, so "CM" and "cm"
		/// both give Centimeters.
		/// </summary>
		public static readonly IDictionary<string, Length.Unit> Units = new Dictionary<string, Length.Unit>(StringComparer.OrdinalIgnoreCase)
		{
			{ "in", Length.Unit.Inches },
			{ "cm", Length.Unit.Centimeters },
			{ "mm", Length.Unit.Millimeters },
			{ "pt", Length.Unit.Points },
			{ "pc", Length.Unit.Picas }
		};

		/// <summary>
		/// Accepts two shapes. A string such as "2.5cm" goes to Length.TryParse, and an object
		/// carries "_value" and "_unit". Any other token, and any unparsable input, gives
		/// Length.Empty.
		/// </summary>
		public override Length Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
		{
			var val = default(double);
			var unit = string.Empty;

			if (reader.TokenType == JsonTokenType.String)
			{
				if (!Length.TryParse(reader.GetString(), out var length))
				{
					return Length.Empty;
				}

				return length;
			}

			if (reader.TokenType != JsonTokenType.StartObject)
				return Length.Empty;

			// Walks tokens until the first EndObject. After each property name the reader is moved
			// onto that property's value, and properties other than the two known ones are passed
			// over.
			while (reader.Read())
			{
				if (reader.TokenType == JsonTokenType.EndObject)
					break;

				if (reader.TokenType != JsonTokenType.PropertyName)
					continue;

				var propertyName = reader.GetString();
				reader.Read();
				switch (propertyName)
				{
					case "_value":
						// GetDouble throws when "_value" is not a JSON number.
						val = reader.GetDouble();
						break;
					case "_unit":
						unit = reader.GetString();
						break;
				}
			}

			// Example: {"_value":2.5,"_unit":"CM"} gives Length(2.5, Centimeters). A missing or
			// unknown unit, including the empty default, gives Length.Empty even when a value was
			// read.
			if (Units.TryGetValue(unit, out var lengthUnit))
			{
				return new Length(val, lengthUnit);
			}
			return Length.Empty;
		}

		public override void Write(Utf8JsonWriter writer, Length value, JsonSerializerOptions options)
		{
			// Always writes the string form, which Read accepts back through Length.TryParse. A
			// null length is written as the text of Length.Zero. Invariant culture keeps the
			// decimal point as '.' whatever the thread culture.
			var val = value == null ? Length.Zero.ToString(CultureInfo.InvariantCulture) : value.ToString(CultureInfo.InvariantCulture);
			writer.WriteStringValue(val);
		}
	}
}
