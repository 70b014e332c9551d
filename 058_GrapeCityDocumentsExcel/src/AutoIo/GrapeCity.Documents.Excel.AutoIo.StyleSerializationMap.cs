#nullable enable
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Newtonsoft.Json.Linq;
#pragma warning disable 1591

namespace GrapeCity.Documents.Excel.AutoIo
{
    internal partial class StyleSerializationMap : SourceGenerator
    {
        private sealed partial class DelegateCache
        {
            internal void MapFillStyle(TokenMapBuilder<Styles.ValueContainer> builder)
            {
                builder.AddToken(JTokenType.Integer).Required<int?>((Expression<Func<Styles.ValueContainer, int?>>)((Styles.ValueContainer e) => e.Value));
                builder.AddToken(JTokenType.String).Optional<Styles.ChartSettings>((Expression<Func<Styles.ValueContainer, Styles.ChartSettings?>>)((Styles.ValueContainer e) => e.Details)).h(EncodedJObjectGenerator.Instance);
            }

            internal void MapStyleSheetEntry(TokenMapBuilder<Styles.ReferencePair> builder)
            {
                builder.AddToken(JTokenType.Object).Optional<Styles.ColumnSpec>((Expression<Func<Styles.ReferencePair, Styles.ColumnSpec>>)((Styles.ReferencePair e) => e.Source));
                builder.AddToken(JTokenType.String).Optional<Styles.StyleGroup2>((Expression<Func<Styles.ReferencePair, Styles.StyleGroup2>>)((Styles.ReferencePair e) => e.Scale)).h(EncodedJObjectGenerator.Instance).f(StyleSerializationMap.DelegateCache.MapNamedStyleSetAction ?? (StyleSerializationMap.DelegateCache.MapNamedStyleSetAction = new Action<TokenMapBuilder<Styles.StyleGroup2>>(StyleSerializationMap.DelegateCache.Instance.MapNamedStyleSet)));
            }

            internal void MapNamedStyleSet(TokenMapBuilder<Styles.StyleGroup2> builder)
            {
                builder.AddToken(JTokenType.Array).Many<Styles.CombinedStyle>((Expression<Func<Styles.StyleGroup2, IReadOnlyList<Styles.CombinedStyle>>>)((Styles.StyleGroup2 e) => e.Entries));
                builder.AddToken(JTokenType.Object).Optional<Styles.ExtendedStyle>((Expression<Func<Styles.StyleGroup2, Styles.ExtendedStyle>>)((Styles.StyleGroup2 e) => e.Extended));
            }

            internal void MapStyleFlags(MemberListBuilder<Styles.BorderSettings> builder)
            {
                builder.Required<int?>((Expression<Func<Styles.BorderSettings, int?>>)((Styles.BorderSettings e) => e.Thickness)).a("n");
                builder.Optional<WorksheetStyles.StyleEntry>((Expression<Func<Styles.BorderSettings, WorksheetStyles.StyleEntry?>>)((Styles.BorderSettings e) => e.Border)).a("c").f(StyleSerializationMap.DelegateCache.MapWorksheetStyleAction ?? (StyleSerializationMap.DelegateCache.MapWorksheetStyleAction = new Action<TokenMapBuilder<WorksheetStyles.StyleEntry>>(StyleSerializationMap.DelegateCache.Instance.MapWorksheetStyleEntry)));
                builder.Required<int?>((Expression<Func<Styles.BorderSettings, int?>>)((Styles.BorderSettings e) => e.Color)).a("json");
            }

            internal void MapWorksheetStyleEntry(TokenMapBuilder<WorksheetStyles.StyleEntry> builder)
            {
                builder.AddToken(JTokenType.String).Required<string>((Expression<Func<WorksheetStyles.StyleEntry, string>>)((WorksheetStyles.StyleEntry e) => e.Key));
                builder.AddToken(JTokenType.Object).Optional<WorksheetStyles.StyleRecord>((Expression<Func<WorksheetStyles.StyleEntry, WorksheetStyles.StyleRecord>>)((WorksheetStyles.StyleEntry e) => e.Record));
            }

            internal void MapFontInfo(MemberListBuilder<Styles.SeriesItem> builder)
            {
                builder.Required<string?>((Expression<Func<Styles.SeriesItem, string?>>)((Styles.SeriesItem e) => e.Name)).a("n_");
                builder.Required<string?>((Expression<Func<Styles.SeriesItem, string?>>)((Styles.SeriesItem e) => e.Formula)).a("type");
                builder.Required<int?>((Expression<Func<Styles.SeriesItem, int?>>)((Styles.SeriesItem e) => e.Row)).a("");
                builder.Required<int?>((Expression<Func<Styles.SeriesItem, int?>>)((Styles.SeriesItem e) => e.Column)).a("size");
            }

            internal void MapPivotTableStyle(MemberListBuilder<Styles.SeriesDefinition> builder)
            {
                builder.Required<string?>((Expression<Func<Styles.SeriesDefinition, string?>>)((Styles.SeriesDefinition e) => e.Name)).a("n_");
                builder.Many<Styles.SeriesItem>((Expression<Func<Styles.SeriesDefinition, IReadOnlyList<Styles.SeriesItem>?>>)((Styles.SeriesDefinition e) => e.Entries)).a("c_");
                builder.Required<string?>((Expression<Func<Styles.SeriesDefinition, string?>>)((Styles.SeriesDefinition e) => e.Title)).a("name");
                builder.Required<int?>((Expression<Func<Styles.SeriesDefinition, int?>>)((Styles.SeriesDefinition e) => e.Position)).a("count");
                builder.Required<bool?>((Expression<Func<Styles.SeriesDefinition, bool?>>)((Styles.SeriesDefinition e) => e.Hidden)).a("pivot").g<string, StringBoolConverter>();
                builder.Required<bool?>((Expression<Func<Styles.SeriesDefinition, bool?>>)((Styles.SeriesDefinition e) => e.Enabled)).a("table").g<string, StringBoolConverter>();
            }

            internal void MapTableStyleSet(MemberListBuilder<Styles.ChartDefinition> builder)
            {
                builder.Required<string?>((Expression<Func<Styles.ChartDefinition, string?>>)((Styles.ChartDefinition e) => e.Name)).a("n_");
                builder.Many<Styles.SeriesDefinition>((Expression<Func<Styles.ChartDefinition, IReadOnlyList<Styles.SeriesDefinition>?>>)((Styles.ChartDefinition e) => e.Series)).a("c_");
                builder.Required<string?>((Expression<Func<Styles.ChartDefinition, string?>>)((Styles.ChartDefinition e) => e.Title)).a("defaultPivotStyle");
                builder.Required<string?>((Expression<Func<Styles.ChartDefinition, string?>>)((Styles.ChartDefinition e) => e.Subtitle)).a("defaultTableStyle");
                builder.Required<int?>((Expression<Func<Styles.ChartDefinition, int?>>)((Styles.ChartDefinition e) => e.Position)).a("count");
            }

            internal void MapStyleSheet(MemberListBuilder<Styles.StyleLists> builder)
            {
                builder.OfType<Styles.StyleSheetData>();
                builder.Ignore<Styles.StyleLists>((Expression<Func<Styles.StyleLists, Styles.StyleLists?>>)((Styles.StyleLists e) => e.ag));
                builder.Many<Styles.ChartAxisOptions>((Expression<Func<Styles.StyleLists, IReadOnlyList<Styles.ChartAxisOptions>?>>)((Styles.StyleLists e) => e.Borders2)).a("alignments").h(EncodedDictionaryGenerator.Instance);
                builder.Many<Styles.Dimension>((Expression<Func<Styles.StyleLists, IReadOnlyList<Styles.Dimension>?>>)((Styles.StyleLists e) => e.Numbers)).a("protections").h(EncodedDictionaryGenerator.Instance);
                builder.Many<Styles.ParagraphSettings>((Expression<Func<Styles.StyleLists, IReadOnlyList<Styles.ParagraphSettings>?>>)((Styles.StyleLists e) => e.Fills2)).a("partFonts").h(EncodedDictionaryGenerator.Instance);
                builder.Many<Styles.FontKey>((Expression<Func<Styles.StyleLists, IReadOnlyList<Styles.FontKey>?>>)((Styles.StyleLists e) => e.Colors2)).a("partHtmlFonts").g<string, FontConverter>();
            }

            internal void MapProtectionStyle(MemberListBuilder<Styles.Dimension> builder)
            {
                builder.Required<int?>((Expression<Func<Styles.Dimension, int?>>)((Styles.Dimension e) => e.Size)).a("l");
            }

            internal void MapCellAlignment(MemberListBuilder<Styles.ChartAxisOptions> builder)
            {
                builder.Optional<Styles.HorizontalAlignment2?>((Expression<Func<Styles.ChartAxisOptions, Styles.HorizontalAlignment2?>>)((Styles.ChartAxisOptions e) => e.AxisType)).a("h").g<int?, NullableEnumConverter<Styles.HorizontalAlignment2>>();
                builder.Optional<Styles.VerticalAlignment2?>((Expression<Func<Styles.ChartAxisOptions, Styles.VerticalAlignment2?>>)((Styles.ChartAxisOptions e) => e.TickStyle)).a("v").g<int?, NullableEnumConverter<Styles.VerticalAlignment2>>();
                builder.Required<double?>((Expression<Func<Styles.ChartAxisOptions, double?>>)((Styles.ChartAxisOptions e) => e.MinimumValue)).a("x");
                builder.Required<double?>((Expression<Func<Styles.ChartAxisOptions, double?>>)((Styles.ChartAxisOptions e) => e.MaximumValue)).a("i");
                builder.Required<int?>((Expression<Func<Styles.ChartAxisOptions, int?>>)((Styles.ChartAxisOptions e) => e.MajorTickCount)).a("s");
                builder.Required<int?>((Expression<Func<Styles.ChartAxisOptions, int?>>)((Styles.ChartAxisOptions e) => e.MinorTickCount)).a("w");
            }
        }
    }
}
