/*
 * Binds the members of CellStyleData2 to the JSON property names of the cell editor options,
 * inside the nested DelegateCache of StyleSerializationMap. RegisterProperties makes one builder
 * call per member. Each call gives a JSON name and, where needed, an int?-based enum converter or
 * a configuration callback. The callbacks are the Map methods below. Each is turned into a
 * delegate on first use, kept in a field and reused on later registrations. Each Map method binds
 * the members of a nested value type to Newtonsoft JTokenType kinds.
 */
using System;
using GrapeCity.Documents.Excel.AutoIo.Styles;
using Newtonsoft.Json.Linq;

namespace GrapeCity.Documents.Excel.AutoIo
{
    internal partial class StyleSerializationMap
    {
        private sealed partial class DelegateCache
        {
            internal void RegisterProperties(MemberListBuilder<CellStyleData2> builder)
            {
                // Each call pairs its member with its JSON name on its own. For example, FontSize
                // is registered as colorBlockSize and Italic as showTime, so the C# member name
                // says nothing about the JSON name.
                builder.Required<double?>(e => e.FontSize).Name("colorBlockSize");
                // Many registers a collection member, here TabStops as a list of StyleSection
                // under groups.
                builder.Many<StyleSection>(e => e.TabStops).Name("groups");
                builder.Required<bool?>(e => e.Italic).Name("showTime");
                // Enum members go through WithConverter with an int? first type argument, so
                // NullableEnumConverter maps between int? and the nullable enum.
                builder.Optional<DatePart?>(e => e.HorizontalAlignment).Name("calendarPage").WithConverter<int?, NullableEnumConverter<DatePart>>();
                builder.Optional<WeekStartDay?>(e => e.VerticalAlignment).Name("startDay").WithConverter<int?, NullableEnumConverter<WeekStartDay>>();
                // The ?? assignment creates the delegate from Instance.MapMaxValue only while the
                // field is null, then reuses the stored delegate. The min and step lines follow
                // the same pattern with their own fields.
                builder.Optional<StyleSize>(e => e.LeftBorder).Name("max").Configure(MapMaxValueCallback ?? (MapMaxValueCallback = Instance.MapMaxValue));
                builder.Optional<StyleSize>(e => e.RightBorder).Name("min").Configure(MapMinValueSetter ?? (MapMinValueSetter = Instance.MapMinValue));
                builder.Optional<StyleSize>(e => e.TopBorder).Name("step").Configure(MapStepValueSetter ?? (MapStepValueSetter = Instance.MapStepValue));
                builder.Required<string>(e => e.NumberFormat).Name("formatString");
                builder.Required<double?>(e => e.Rotation).Name("height");
                builder.Required<double?>(e => e.MarginLeft).Name("startYear");
                builder.Required<double?>(e => e.MarginRight).Name("stopYear");
                builder.Required<string>(e => e.Prefix).Name("text");
                builder.Optional<StyleOptions>(e => e.Color).Name("layout");
                builder.Required<bool?>(e => e.Locked).Name("multiSelect");
                builder.Optional<JsonValueKind?>(e => e.Wrap).Name("valueType").WithConverter<int?, NullableEnumConverter<JsonValueKind>>();
                builder.Required<bool?>(e => e.Merged).Name("scaleVisible");
                builder.Required<bool?>(e => e.Shrink).Name("tooltipVisible");
                builder.Required<double?>(e => e.Indentation).Name("width");
                builder.Optional<CellTypeDirection?>(e => e.Direction).Name("direction").WithConverter<int?, NullableEnumConverter<CellTypeDirection>>();
                // Unlike the Many calls, marks uses RequiredMany, and its elements are configured
                // by MapMarks.
                builder.RequiredMany<DoubleOrTextValue>(e => e.Conditions).Name("marks").Configure(MapMarksCallback ?? (MapMarksCallback = Instance.MapMarks));
                builder.Many<NestedStyleItem>(e => e.Fragments).Name("items");
                // DataSourceSetter caches the delegate for MapDataSource the same way the
                // StyleSize callbacks do.
                builder.Optional<StyleValueSet>(e => e.Drawing).Name("dataSource").Configure(DataSourceSetter ?? (DataSourceSetter = Instance.MapDataSource));
                builder.Many<Styles.StyleDefinition>(e => e.Images).Name("bindingInfos");
                builder.Required<string>(e => e.Hyperlink).Name("key");
                builder.Required<int?>(e => e.OutlineLevel).Name("dropDownDirection");
                builder.Required<int?>(e => e.RowSpan).Name("dropDownAlignment");
                builder.Required<bool?>(e => e.IsHidden).Name("textEllipsis");
                builder.Required<bool?>(e => e.Bold).Name("showDateRange");
                builder.Required<bool?>(e => e.Underline).Name("showBuiltInDateRange");
                builder.Many<EmptyOptions>(e => e.Extras).Name("masks");
                builder.Required<bool?>(e => e.Wrapped).Name("showNumberRange");
                builder.Required<string>(e => e.Comment).Name("valuePath");
            }

            /// <summary>
            /// Binds Width to a Float token and Margin to an Object token. MapMinValue and
            /// MapStepValue register the same pairs, so a change meant for all three must be made
            /// in each.
            /// </summary>
            internal void MapMaxValue(TokenMapBuilder<StyleSize> builder)
            {
                builder.AddToken(JTokenType.Float).Required<double?>(e => e.Width);
                builder.AddToken(JTokenType.Object).Optional<Triplet>(e => e.Margin);
            }

            internal void MapMinValue(TokenMapBuilder<StyleSize> builder)
            {
                builder.AddToken(JTokenType.Float).Required<double?>(e => e.Width);
                builder.AddToken(JTokenType.Object).Optional<Triplet>(e => e.Margin);
            }

            internal void MapStepValue(TokenMapBuilder<StyleSize> builder)
            {
                builder.AddToken(JTokenType.Float).Required<double?>(e => e.Width);
                builder.AddToken(JTokenType.Object).Optional<Triplet>(e => e.Margin);
            }

            /// <summary>
            /// Both members are required, TextValue keyed to String tokens and DoubleValue keyed to
            /// Float tokens.
            /// </summary>
            internal void MapMarks(TokenMapBuilder<DoubleOrTextValue> builder)
            {
                builder.AddToken(JTokenType.String).Required<string>(e => e.TextValue);
                builder.AddToken(JTokenType.Float).Required<double?>(e => e.DoubleValue);
            }

            /// <summary>
            /// Binds three token kinds: String to Name, Array to Values and Object to RuleSet. Only
            /// Name is registered as required.
            /// </summary>
            internal void MapDataSource(TokenMapBuilder<StyleValueSet> builder)
            {
                builder.AddToken(JTokenType.String).Required<string>(e => e.Name);
                builder.AddToken(JTokenType.Array).Optional<JArray>(e => e.Values).GetEmptyArrayWhenMissing();
                builder.AddToken(JTokenType.Object).Optional<StyleRuleSet>(e => e.RuleSet);
            }
        }
    }
}
