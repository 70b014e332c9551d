/*
 * Maps the abstract ReportItem model to and from JSON through per-kind design classes. On read,
 * the JSON "Type" name picks a design class from _nameToType, the serializer fills it, and that
 * kind's ReadConverter turns it into a model item; unknown names go through ReportItemStub and the
 * generic ReportItemConverter. On write, the item's exact runtime type is looked up in
 * _typeToName, which the constructor derives from the same table, and its WriteConverter yields
 * the design object that gets serialized. PartItem bypasses both tables and uses PartItemMapping
 * with the RdlValue tree.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;
using GrapeCity.QuaveRen.PageReportModel;

using GrapeCity.QuaveRen.Rdl.Json.Mapper;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	using Design = GrapeCity.QuaveRen.Rdl.Json.Design;

	internal class ReportItemJsonConverter : JsonConverter<ReportItem>
	{
		/// <summary>
		/// Inverts _nameToType by WriteType, keeping the first entry met for each type. Several
		/// kinds share CustomReportItem, but all of them write through
		/// CustomReportItemConverter.ToReportItem, so whichever entry is kept writes the same way.
		/// </summary>
		public ReportItemJsonConverter()
		{
			var typeToName = new Dictionary<Type, TypeInfo>();
			foreach (var info in _nameToType)
			{
				var type = info.Value.WriteType;
				if (!typeToName.ContainsKey(type))
				{
					typeToName.Add(type, info.Value);
				}
			}
			_typeToName = typeToName;
		}

		/// <summary>
		/// Keys are the JSON "Type" names, matched case-insensitively, so "TextBox" finds
		/// "textbox". ReadType is the design class to deserialize and ReadConverter maps it to the
		/// model; WriteType is the model class as seen on write, and WriteConverter maps it back to
		/// a design object.
		/// </summary>
		private static readonly IDictionary<string, TypeInfo> _nameToType = new Dictionary<string, TypeInfo>(StringComparer.OrdinalIgnoreCase)
		{
			{ "bandedlist", new TypeInfo { ReadType = typeof(Design.BandedList), WriteType = typeof(CustomReportItem), ReadConverter = j => BandedListConverter.ToCustomReportItem((Design.BandedList)j), WriteConverter = p => CustomReportItemConverter.ToReportItem((CustomReportItem)p) } },
			{ "barcode", new TypeInfo { ReadType = typeof(Design.Barcode), WriteType = typeof(CustomReportItem), ReadConverter = j => BarcodeMapper.ToCustomReportItem((Design.Barcode)j), WriteConverter = p => CustomReportItemConverter.ToReportItem((CustomReportItem)p) } },
			{ "bullet", new TypeInfo { ReadType = typeof(Design.Bullet), WriteType = typeof(CustomReportItem), ReadConverter = j => BulletConverter.ToCustomReportItem((Design.Bullet)j), WriteConverter = p => CustomReportItemConverter.ToReportItem((CustomReportItem)p) } },
			{ "checkbox", new TypeInfo { ReadType = typeof(Design.CheckBox), WriteType = typeof(GrapeCity.QuaveRen.PageReportModel.CheckBox), ReadConverter = j => CheckBoxConverter.Convert((Design.CheckBox)j), WriteConverter = p => CheckBoxConverter.Convert((PageReportModel.CheckBox)p) } },
			{ "dvchart", new TypeInfo { ReadType = typeof(Design.DVChart), WriteType = typeof(PageReportModel.DV.Chart), ReadConverter = j => ChartMapper.Convert((Design.DVChart)j), WriteConverter = p => ChartMapper.Convert((PageReportModel.DV.Chart)p) } },
			{ "formattedtext", new TypeInfo { ReadType = typeof(Design.FormattedText), WriteType = typeof(CustomReportItem), ReadConverter = j => FormattedTextConverter.ToCustomReportItem((Design.FormattedText)j), WriteConverter = p => CustomReportItemConverter.ToReportItem((CustomReportItem)p) } },
			{ "image", new TypeInfo { ReadType = typeof(Design.Image), WriteType = typeof(PageReportModel.Image), ReadConverter = j => ImageConverter.Convert((Design.Image)j), WriteConverter = p => ImageConverter.Convert((PageReportModel.Image)p) } },
			{ "inputfield", new TypeInfo { ReadType = typeof(Design.InputField), WriteType = typeof(CustomReportItem), ReadConverter = j => InputFieldConverter.Convert((Design.InputField)j), WriteConverter = p => CustomReportItemConverter.ToReportItem((CustomReportItem)p) } },
			{ "line", new TypeInfo { ReadType = typeof(Design.Line), WriteType = typeof(PageReportModel.Line), ReadConverter = j => LineConverter.Convert((Design.Line)j), WriteConverter = p => LineConverter.Convert((PageReportModel.Line)p) } },
			{ "list", new TypeInfo { ReadType = typeof(Design.List), WriteType = typeof(PageReportModel.List), ReadConverter = j => ListConverter.Convert((Design.List)j), WriteConverter = p => ListConverter.Convert((PageReportModel.List)p) } },
			{ "rectangle", new TypeInfo { ReadType = typeof(Design.Rectangle), WriteType = typeof(PageReportModel.Container), ReadConverter = j => RectangleConverter.Convert((Design.Rectangle)j), WriteConverter = p => RectangleConverter.Convert((PageReportModel.Container)p) } },
			{ "shape", new TypeInfo { ReadType = typeof(Design.Shape), WriteType = typeof(PageReportModel.Shape), ReadConverter = j => ShapeMapper.Convert((Design.Shape)j), WriteConverter = p => ShapeMapper.Convert((PageReportModel.Shape)p) } },
			{ "tablix", new TypeInfo { ReadType = typeof(Design.Tablix), WriteType = typeof(PageReportModel.Tablix), ReadConverter = j => TablixConverter.Convert((Design.Tablix)j), WriteConverter = p => TablixConverter.Convert((PageReportModel.Tablix)p) } },
			{ "tableofcontents", new TypeInfo { ReadType = typeof(Design.TableOfContents), WriteType = typeof(PageReportModel.TableOfContents), ReadConverter = j => TableOfContentsConverter.Convert((Design.TableOfContents)j), WriteConverter = p => TableOfContentsConverter.Convert((PageReportModel.TableOfContents)p) } },
			{ "textbox", new TypeInfo { ReadType = typeof(Design.TextBox), WriteType = typeof(PageReportModel.TextBox), ReadConverter = j => TextBoxConverter2.Convert((Design.TextBox)j), WriteConverter = p => TextBoxConverter2.Convert((PageReportModel.TextBox)p) } },
			{ "sparkline", new TypeInfo { ReadType = typeof(Design.Sparkline), WriteType = typeof(CustomReportItem), ReadConverter = j => SparklineConverter.ToCustomReportItem((Design.Sparkline)j), WriteConverter = p => CustomReportItemConverter.ToReportItem((CustomReportItem)p) } },
			{ "subreport", new TypeInfo { ReadType = typeof(Design.SubReport), WriteType = typeof(PageReportModel.Subreport), ReadConverter = j => SubReportMapper.Convert((Design.SubReport)j), WriteConverter = p => SubReportMapper.Convert((PageReportModel.Subreport)p) } },
			{ "table", new TypeInfo { ReadType = typeof(Design.Table), WriteType = typeof(PageReportModel.Table), ReadConverter = j => TableConverter.Convert((Design.Table)j), WriteConverter = p => TableConverter.Convert((PageReportModel.Table)p) } },
			{ "overflowplaceholder", new TypeInfo { ReadType = typeof(Design.OverflowPlaceHolder), WriteType = typeof(PageReportModel.OverflowPlaceHolder), ReadConverter = j => OverflowPlaceHolderConverter.Convert((Design.OverflowPlaceHolder)j), WriteConverter = p => OverflowPlaceHolderConverter.Convert((PageReportModel.OverflowPlaceHolder)p) } },
			{ "contentplaceholder", new TypeInfo { ReadType = typeof(Design.ContentPlaceHolder), WriteType = typeof(CustomReportItem), ReadConverter = j => ContentPlaceHolderConverter.Convert((Design.ContentPlaceHolder)j), WriteConverter = p => CustomReportItemConverter.ToReportItem((CustomReportItem)p) } },
		};

		/// <summary>
		/// Static, yet rebuilt from _nameToType by each constructor call; it is keyed by exact
		/// model type.
		/// </summary>
		private static IDictionary<Type, TypeInfo> _typeToName;

		public override ReportItem Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
		{
			// Only abstract targets need the "Type" discriminator; a concrete target is handed
			// straight back to the serializer with the same options.
			if (typeToConvert.IsAbstract)
			{
				// The whole value is buffered so "Type" can be found wherever it appears among the
				// members, and the value is then deserialized again from the raw text.
				using(var jDoc = JsonDocument.ParseValue(ref reader))
				{
					if (!jDoc.RootElement.TryGetProperty("Type", out var jType))
						throw new JsonException("Cannot find definition type for abstract type");

					Type itemType = TypeInfoFromString(jType.GetString(), out var typeInfo);
					// Unlike the table lookup, this check is case-sensitive: "partitem" takes the
					// RdlValue path, while "PartItem" misses both and is read as a ReportItemStub.
					if (jType.GetString() == "partitem")
						return jDoc.RootElement.Read<PartItem>(PartItemMapping.Instance);

					// For "tablix", this deserializes a Design.Tablix, which DecodeValue then
					// passes to TablixConverter.Convert.
					var result = JsonSerializer.Deserialize(jDoc.RootElement.GetRawText(), itemType, options);
					result = DecodeValue(result, typeInfo);
					return (ReportItem)result;
				}
			}

			return JsonSerializer.Deserialize<ReportItem>(ref reader, options);;
		}

		public override void Write(Utf8JsonWriter writer, ReportItem value, JsonSerializerOptions options)
		{
			// A PartItem is encoded into an RdlValue tree and written directly, without going
			// through the serializer.
			if (value is PartItem part)
			{
				var json = PartItemMapping.Instance.Encode(part);
				json.Write(writer);
				return;
			}
			else if (value == null)
			{
				// Null goes to the serializer as an object-typed value instead of through
				// EncodeValue, which calls GetType on its argument.
				JsonSerializer.Serialize<object>(writer, value, options);
				return;
			}

			var toSerialize = EncodeValue(value);
			// toSerialize is typed as object, so the serializer writes it by its runtime design
			// type.
			JsonSerializer.Serialize(writer, toSerialize, options);
		}

		private object EncodeValue(ReportItem value)
		{
			object toSerialize = value;

			// The lookup uses GetType(), so a subclass of a listed model type is not matched; any
			// unmatched item falls through to ReportItemConverter.Convert.
			if (_typeToName.TryGetValue(value.GetType(), out TypeInfo info) && info.WriteConverter != null)
				toSerialize = info.WriteConverter(toSerialize);
			else if (toSerialize is ReportItem pageItem)
				toSerialize = ReportItemConverter.Convert(pageItem);

			return toSerialize;
		}

		private object DecodeValue(object value, TypeInfo info)
		{
			// The as cast turns a ReadConverter result that is not a ReportItem into null. Without
			// type info, a stub from an unknown name goes through ReportItemConverter.Convert, and
			// any other value is returned as is.
			if (info != null && info.ReadConverter != null)
				return info.ReadConverter(value) as ReportItem;
			else if (value is Design.ReportItemStub stub)
				return ReportItemConverter.Convert(stub);

			return value;
		}

		/// <summary>
		/// On a miss, typeInfo comes out null, which sends DecodeValue down its stub branch.
		/// </summary>
		private Type TypeInfoFromString(string name, out TypeInfo typeInfo)
		{
			//In the invalid type value case we return ReportItemStub
			if (!_nameToType.TryGetValue(name, out typeInfo))
				return typeof(Design.ReportItemStub);
			return typeInfo.ReadType;
		}
	}
}
