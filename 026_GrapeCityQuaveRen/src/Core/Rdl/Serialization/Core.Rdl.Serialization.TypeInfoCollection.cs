/*
 * Translates report items between the page report model and the JSON design types during
 * serialization. ReportItemConverter hands its static TypeMap to the PolymorphicConverter base. In
 * that map, each type-name key pairs a design read type with a model write type, plus one
 * conversion delegate for each direction. The two overrides supply the handling for unknown types.
 * Reading builds a ReportItemStub from the raw JSON object and turns it into a model item through
 * CalendarConverter. Writing converts the model item through CalendarConverter and hands the
 * result to the supplied write action.
 */
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Json.Mapper;
using QuaveRen = GrapeCity.QuaveRen.Rdl.Json.Design;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
    internal sealed class ReportItemConverter : PolymorphicConverter<ReportItem>
    {
        /// <summary>
        /// Passes the one shared static map, so every converter instance works from the same
        /// entries.
        /// </summary>
        public ReportItemConverter() : base(TypeMap) { }

        /// <summary>
        /// Keys are compared with OrdinalIgnoreCase, so "TextBox", "TEXTBOX" and "textbox" all find
        /// the same entry, and the mixed-case "overflowPlaceHolder" key also matches
        /// "overflowplaceholder". Six entries (bandedlist, barcode, bullet, formattedtext,
        /// inputfield, sparkline) all read into CustomReportItem and share
        /// ReportItemConverter2.ToReportItem as their write converter, so they share one WriteType.
        /// </summary>
        internal static IDictionary<string, TypeInfo> TypeMap { get; } = new Dictionary<string, TypeInfo>(StringComparer.OrdinalIgnoreCase)
        {
            { "bandedlist", new TypeInfo { ReadType = typeof(QuaveRen::BandedList), WriteType = typeof(CustomReportItem), ReadConverter = t => BandedListMapper.ToCustomReportItem((QuaveRen::BandedList) t), WriteConverter = t => ReportItemConverter2.ToReportItem((CustomReportItem) t) } },
            {"barcode", new TypeInfo { ReadType = typeof(QuaveRen::Barcode), WriteType = typeof(CustomReportItem), ReadConverter = t => BarcodeMapper.ToCustomReportItem((QuaveRen::Barcode) t), WriteConverter = t => ReportItemConverter2.ToReportItem((CustomReportItem) t) } },
            {"bullet", new TypeInfo { ReadType = typeof(QuaveRen::Bullet), WriteType = typeof(CustomReportItem), ReadConverter = t => BulletConverter.ToCustomReportItem((QuaveRen::Bullet) t), WriteConverter = t => ReportItemConverter2.ToReportItem((CustomReportItem) t) } },
            {"checkbox", new TypeInfo { ReadType = typeof(QuaveRen::CheckBox), WriteType = typeof(CheckBox), ReadConverter = t => CheckBoxMapper.Convert((QuaveRen::CheckBox) t), WriteConverter = t => CheckBoxMapper.Convert((CheckBox) t) } },
            {"dvchart", new TypeInfo { ReadType = typeof(QuaveRen::DVChart), WriteType = typeof(PageReportModel.DV.Chart), ReadConverter = t => ChartMapper.Convert((QuaveRen::DVChart) t), WriteConverter = t => ChartMapper.Convert((PageReportModel.DV.Chart) t) } },
            {"formattedtext", new TypeInfo { ReadType = typeof(QuaveRen::FormattedText), WriteType = typeof(CustomReportItem), ReadConverter = t => FormattedTextConverter.FormattedTextToCustomReportItem((QuaveRen::FormattedText) t), WriteConverter = t => ReportItemConverter2.ToReportItem((CustomReportItem) t) } },
            {"image", new TypeInfo { ReadType = typeof(QuaveRen::Image), WriteType = typeof(Image), ReadConverter = t => ImageMapper.Convert((QuaveRen::Image) t), WriteConverter = t => ImageMapper.Convert((Image) t) } },
            {"inputfield", new TypeInfo { ReadType = typeof(QuaveRen::InputField), WriteType = typeof(CustomReportItem), ReadConverter = t => InputFieldConverter.Convert((QuaveRen::InputField) t), WriteConverter = t => ReportItemConverter2.ToReportItem((CustomReportItem) t) } },
            {"line", new TypeInfo { ReadType = typeof(QuaveRen::Line), WriteType = typeof(Line), ReadConverter = t => LineMapper.Convert((QuaveRen::Line) t), WriteConverter = t => LineMapper.Convert((Line) t) } },
            {"list", new TypeInfo { ReadType = typeof(QuaveRen::List), WriteType = typeof(List), ReadConverter = t => ListMapper.Convert((QuaveRen::List) t), WriteConverter = t => ListMapper.Convert((List) t) } },
            {"overflowPlaceHolder", (TypeInfo)typeof(OverflowPlaceHolder)},
            {"rectangle", new TypeInfo { ReadType = typeof(QuaveRen::Rectangle), WriteType = typeof(Container), ReadConverter = t => RectangleConverter.Convert((QuaveRen::Rectangle) t), WriteConverter = t => RectangleConverter.Convert((Container) t) } },
            {"shape", new TypeInfo { ReadType = typeof(QuaveRen::Shape), WriteType = typeof(Shape), ReadConverter = t => ShapeConverter2.Convert((QuaveRen::Shape) t), WriteConverter = t => ShapeConverter2.Convert((Shape) t) } },
            {"tablix", new TypeInfo { ReadType = typeof(QuaveRen::Tablix), WriteType = typeof(Tablix), ReadConverter = t => TablixConverter.Convert((QuaveRen::Tablix) t), WriteConverter = t => TablixConverter.Convert((Tablix) t) } },
            {"tableofcontents", new TypeInfo { ReadType = typeof(QuaveRen::TableOfContents), WriteType = typeof(TableOfContents), ReadConverter = t => TableOfContentsConverter.Convert((QuaveRen::TableOfContents) t), WriteConverter = t => TableOfContentsConverter.Convert((TableOfContents) t) } },
            {"textbox", new TypeInfo { ReadType = typeof(QuaveRen::TextBox), WriteType = typeof(TextBox), ReadConverter = t => TextBoxConverter.Convert((QuaveRen::TextBox) t), WriteConverter = t => TextBoxConverter.Convert((TextBox) t) } },
            {"sparkline", new TypeInfo { ReadType = typeof(QuaveRen::Sparkline), WriteType = typeof(CustomReportItem), ReadConverter = t => SparklineConverter.ToCustomReportItem((QuaveRen::Sparkline) t), WriteConverter = t => ReportItemConverter2.ToReportItem((CustomReportItem) t) } },
            {"subreport", new TypeInfo { ReadType = typeof(QuaveRen::SubReport), WriteType = typeof(Subreport), ReadConverter = t => SubReportConverter.Convert((QuaveRen::SubReport) t), WriteConverter = t => SubReportConverter.Convert((Subreport) t) } },
            {"table", new TypeInfo { ReadType = typeof(QuaveRen::Table), WriteType = typeof(Table), ReadConverter = t => ReportTableConverter.Convert((QuaveRen::Table) t), WriteConverter = t => ReportTableConverter.Convert((Table) t) } }
        };

        protected override void WriteUnknownType(JsonWriter writer, ReportItem value, JsonSerializer serializer, Action<JsonWriter, object, JsonSerializer> Action = null)
        {
            // The model item is first converted by CalendarConverter and only that result is
            // written; when no Action is passed, this method writes nothing.
            var t = CalendarConverter.Convert(value); 
            Action?.Invoke(writer, t, serializer);
        }

        protected override ReportItem ReadUnknownType(JsonReader reader, string typeName, JObject obj, JsonSerializer serializer)
        {
            // Every unknown type name is read as a ReportItemStub whatever typeName says; typeName
            // is used only in the error message further down.
            var type = typeof(QuaveRen::ReportItemStub);
            var contract = (JsonObjectContract)serializer.ContractResolver.ResolveContract(type);
            if (contract == null)
                throw new JsonSerializationException(string.Format("JSON contract for type '{0}' not found.", type.FullName));
            object item;
            // Without a parameterless creator, the creator's arguments come from the JSON object.
            // For each creator parameter, the property whose Name equals its PropertyName exactly
            // (case-sensitive) is converted to the parameter's type. First throws
            // InvalidOperationException when no such property exists.
            if (contract.DefaultCreator == null)
            {
                var args = contract.CreatorParameters
                    .Select(param => obj.Properties().First(p => p.Name == param.PropertyName).Value.ToObject(param.PropertyType))
                    .ToArray();
                item = contract.OverrideCreator(args);
            }
            else
                item = contract.DefaultCreator();
            // Populate then copies the JSON properties onto the created instance, including those
            // already passed to the creator, so both creation paths end with the same data
            // applied.
            serializer.Populate(new JTokenReader(obj), item);
            if (!(item is QuaveRen::ReportItemStub ri))
        throw new JsonSerializationException(
            string.Format("ReportItem of type '{0}' cannot be deserialized to type '{1}'.", typeName, type.FullName));
            // The stub is turned back into a model ReportItem through the same CalendarConverter
            // used on the write side.
            return CalendarConverter.Convert(ri);
        }
    }
}
