using System;
using GrapeCity.Documents.Excel.AutoIo.Styles;
using Newtonsoft.Json.Linq;

namespace GrapeCity.Documents.Excel.AutoIo
{
    internal partial class StyleSerializationMap
    {
        private sealed partial class DelegateCache
        {
            /// <summary>
            /// Registers the JSON key and presence rule of every editor setting on CellStyleData2;
            /// each key string is what is read and written, so renaming one changes the JSON
            /// format.
            /// </summary>
            internal void RegisterProperties(MemberListBuilder<CellStyleData2> builder)
            {
                builder.Required<double?>(e => e.ColorBlockSize).NamedAs("colorBlockSize");
                builder.Many<StyleSection>(e => e.Groups).NamedAs("groups");
                builder.Required<bool?>(e => e.ShowTime).NamedAs("showTime");
                // The enum travels in JSON as a nullable integer and NullableEnumConverter
                // converts it to and from the enum.
                builder.Optional<DatePart?>(e => e.CalendarPage).NamedAs("calendarPage").AccessorBy<int?, NullableEnumConverter<DatePart>>();
                builder.Optional<WeekStartDay?>(e => e.StartDay).NamedAs("startDay").AccessorBy<int?, NullableEnumConverter<WeekStartDay>>();
                // Each delegate is created once and kept in its field, so later registrations
                // reuse it instead of binding a new one.
                builder.Optional<StyleSize>(e => e.Max).NamedAs("max").Configure(IndexedColorsAltCallback ?? (IndexedColorsAltCallback = Instance.MapMaxValue));
                builder.Optional<StyleSize>(e => e.Min).NamedAs("min").Configure(MinSetter ?? (MinSetter = Instance.MapMinValue));
                builder.Optional<StyleSize>(e => e.Step).NamedAs("step").Configure(StepSetter ?? (StepSetter = Instance.MapStepValue));
                builder.Required<string>(e => e.FormatString).NamedAs("formatString");
                builder.Required<double?>(e => e.Height).NamedAs("height");
                builder.Required<double?>(e => e.StartYear).NamedAs("startYear");
                builder.Required<double?>(e => e.StopYear).NamedAs("stopYear");
                builder.Required<string>(e => e.Text).NamedAs("text");
                builder.Optional<StyleOptions>(e => e.Layout).NamedAs("layout");
                builder.Required<bool?>(e => e.MultiSelect).NamedAs("multiSelect");
                builder.Optional<JsonValueKind?>(e => e.ValueType).NamedAs("valueType").AccessorBy<int?, NullableEnumConverter<JsonValueKind>>();
                builder.Required<bool?>(e => e.ScaleVisible).NamedAs("scaleVisible");
                builder.Required<bool?>(e => e.TooltipVisible).NamedAs("tooltipVisible");
                builder.Required<double?>(e => e.Width).NamedAs("width");
                builder.Optional<CellTypeDirection?>(e => e.Direction).Name("direction").WithConverter<int?, NullableEnumConverter<CellTypeDirection>>();
                // Each mark may arrive as a string or a number, and MapMarks picks the member by
                // token type.
                builder.RequiredMany<DoubleOrTextValue>(e => e.Marks).NamedAs("marks").Configure(ExtensionsCallback ?? (ExtensionsCallback = Instance.MapMarks));
                builder.Many<NestedStyleItem>(e => e.Items).NamedAs("items");
                builder.Optional<StyleValueSet>(e => e.DataSource).NamedAs("dataSource").Configure(DataSourceSetter ?? (DataSourceSetter = Instance.MapDataSource));
                builder.Many<StyleDefinition>(e => e.BindingInfos).NamedAs("bindingInfos");
                builder.Required<string>(e => e.Key).NamedAs("key");
                builder.Required<int?>(e => e.DropDownDirection).NamedAs("dropDownDirection");
                builder.Required<int?>(e => e.DropDownAlignment).NamedAs("dropDownAlignment");
                builder.Required<bool?>(e => e.TextEllipsis).NamedAs("textEllipsis");
                builder.Required<bool?>(e => e.ShowDateRange).NamedAs("showDateRange");
                builder.Required<bool?>(e => e.ShowBuiltInDateRange).NamedAs("showBuiltInDateRange");
                builder.Many<EmptyOptions>(e => e.Masks).NamedAs("masks");
                builder.Required<bool?>(e => e.ShowNumberRange).NamedAs("showNumberRange");
                builder.Required<string>(e => e.ValuePath).NamedAs("valuePath");
            }

            /// <summary>
            /// A float token fills Width and an object token fills Margin, so one key accepts
            /// either shape.
            /// </summary>
            internal void MapMaxValue(TokenMapBuilder<StyleSize> builder)
            {
                builder.AddToken(JTokenType.Float).Required<double?>(e => e.Width);
                builder.AddToken(JTokenType.Object).Optional<Triplet>(e => e.Margin);
            }

            /// <summary>
            /// Same token mapping as MapMaxValue; the three stay separate so each key can diverge.
            /// </summary>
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
            /// A string token goes to TextValue and a float token to DoubleValue.
            /// </summary>
            internal void MapMarks(TokenMapBuilder<DoubleOrTextValue> builder)
            {
                builder.AddToken(JTokenType.String).Required<string>(e => e.TextValue);
                builder.AddToken(JTokenType.Float).Required<double?>(e => e.DoubleValue);
            }

            /// <summary>
            /// A string token names the source, an array supplies the values and an object supplies
            /// a rule set.
            /// </summary>
            internal void MapDataSource(TokenMapBuilder<StyleValueSet> builder)
            {
                builder.AddToken(JTokenType.String).Required<string>(e => e.Name);
                // A missing array yields an empty JArray, so readers of Values see an empty list
                // rather than null.
                builder.AddToken(JTokenType.Array).Optional<JArray>(e => e.Values).GetEmptyArrayWhenMissing();
                builder.AddToken(JTokenType.Object).Optional<StyleRuleSet>(e => e.RuleSet);
            }
        }
    }
}
