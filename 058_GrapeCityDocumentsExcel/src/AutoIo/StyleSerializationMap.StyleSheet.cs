/*
 * Declares, through builder calls, how a set of style, chart-series and alignment types map to
 * JSON members and token types. The token-map methods tie each JSON token type to one member of
 * the target type, while the member-list methods give each member a JSON property name and
 * sometimes a converter or serializer. The maps link to each other: two of them use Configure to
 * attach another method's map to a nested member, and the list-valued members name element types
 * that other methods here describe. Each method only registers entries on the builder it is given.
 */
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
            /// <summary>
            /// Each AddToken call pairs one JSON token type with one member, here an integer token
            /// with Value and a string token with Details.
            /// </summary>
            internal void MapFillStyle(TokenMapBuilder<Styles.ValueContainer> builder)
            {
                builder.AddToken(JTokenType.Integer).Required<int?>((Expression<Func<Styles.ValueContainer, int?>>)((Styles.ValueContainer e) => e.Value));
                // Details is optional and nullable, and it is handled by EncodedJObjectGenerator
                // instead of the default serializer.
                builder.AddToken(JTokenType.String).Optional<Styles.ChartSettings>((Expression<Func<Styles.ValueContainer, Styles.ChartSettings?>>)((Styles.ValueContainer e) => e.Details)).WithSerializer(EncodedJObjectGenerator.Instance);
            }

            /// <summary>
            /// Token map for ReferencePair: an object token goes to Source and a string token to
            /// Scale.
            /// </summary>
            internal void MapStyleSheetEntry(TokenMapBuilder<Styles.ReferencePair> builder)
            {
                builder.AddToken(JTokenType.Object).Optional<Styles.ColumnSpec>((Expression<Func<Styles.ReferencePair, Styles.ColumnSpec>>)((Styles.ReferencePair e) => e.Source));
                // The ?? with assignment creates the delegate to MapNamedStyleSet only on first
                // use and stores it in the static MapNamedStyleSetAction field, so later builds
                // reuse that one delegate; Configure applies MapNamedStyleSet's map to the nested
                // StyleGroup2 value.
                builder.AddToken(JTokenType.String).Optional<Styles.StyleGroup2>((Expression<Func<Styles.ReferencePair, Styles.StyleGroup2>>)((Styles.ReferencePair e) => e.Scale)).WithSerializer(EncodedJObjectGenerator.Instance).Configure(StyleSerializationMap.DelegateCache.MapNamedStyleSetAction ?? (StyleSerializationMap.DelegateCache.MapNamedStyleSetAction = new Action<TokenMapBuilder<Styles.StyleGroup2>>(StyleSerializationMap.DelegateCache.Instance.MapNamedStyleSet)));
            }

            /// <summary>
            /// Used through the Configure call in MapStyleSheetEntry, so a StyleGroup2 here is one
            /// found inside a ReferencePair's Scale.
            /// </summary>
            internal void MapNamedStyleSet(TokenMapBuilder<Styles.StyleGroup2> builder)
            {
                // An array token fills the Entries list of CombinedStyle values, and an object
                // token fills the optional Extended member.
                builder.AddToken(JTokenType.Array).Many<Styles.CombinedStyle>((Expression<Func<Styles.StyleGroup2, IReadOnlyList<Styles.CombinedStyle>>>)((Styles.StyleGroup2 e) => e.Entries));
                builder.AddToken(JTokenType.Object).Optional<Styles.ExtendedStyle>((Expression<Func<Styles.StyleGroup2, Styles.ExtendedStyle>>)((Styles.StyleGroup2 e) => e.Extended));
            }

            /// <summary>
            /// Member-list map in which each member gets the JSON property name passed to Name, in
            /// the order registered here.
            /// </summary>
            internal void MapStyleFlags(MemberListBuilder<Styles.BorderSettings> builder)
            {
                builder.Required<int?>((Expression<Func<Styles.BorderSettings, int?>>)((Styles.BorderSettings e) => e.Thickness)).Name("n");
                // Border gets its nested map from MapWorksheetStyleEntry through the same lazily
                // created, cached delegate pattern used in MapStyleSheetEntry.
                builder.Optional<WorksheetStyles.StyleEntry>((Expression<Func<Styles.BorderSettings, WorksheetStyles.StyleEntry?>>)((Styles.BorderSettings e) => e.Border)).Name("c").Configure(StyleSerializationMap.DelegateCache.MapWorksheetStyleAction ?? (StyleSerializationMap.DelegateCache.MapWorksheetStyleAction = new Action<TokenMapBuilder<WorksheetStyles.StyleEntry>>(StyleSerializationMap.DelegateCache.Instance.MapWorksheetStyleEntry)));
                builder.Required<int?>((Expression<Func<Styles.BorderSettings, int?>>)((Styles.BorderSettings e) => e.Color)).Name("json");
            }

            /// <summary>
            /// Applied to BorderSettings.Border from MapStyleFlags: a string token supplies the
            /// required Key and an object token the optional Record.
            /// </summary>
            internal void MapWorksheetStyleEntry(TokenMapBuilder<WorksheetStyles.StyleEntry> builder)
            {
                builder.AddToken(JTokenType.String).Required<string>((Expression<Func<WorksheetStyles.StyleEntry, string>>)((WorksheetStyles.StyleEntry e) => e.Key));
                builder.AddToken(JTokenType.Object).Optional<WorksheetStyles.StyleRecord>((Expression<Func<WorksheetStyles.StyleEntry, WorksheetStyles.StyleRecord>>)((WorksheetStyles.StyleEntry e) => e.Record));
            }

            /// <summary>
            /// All four SeriesItem members are registered as Required, each under the name passed
            /// to Name.
            /// </summary>
            internal void MapFontInfo(MemberListBuilder<Styles.SeriesItem> builder)
            {
                builder.Required<string?>((Expression<Func<Styles.SeriesItem, string?>>)((Styles.SeriesItem e) => e.Name)).Name("n_");
                builder.Required<string?>((Expression<Func<Styles.SeriesItem, string?>>)((Styles.SeriesItem e) => e.Formula)).Name("type");
                builder.Required<int?>((Expression<Func<Styles.SeriesItem, int?>>)((Styles.SeriesItem e) => e.Row)).Name("");
                builder.Required<int?>((Expression<Func<Styles.SeriesItem, int?>>)((Styles.SeriesItem e) => e.Column)).Name("size");
            }

            /// <summary>
            /// SeriesDefinition holds a list of SeriesItem values under c_, so this map sits one
            /// level above the SeriesItem map in MapFontInfo.
            /// </summary>
            internal void MapPivotTableStyle(MemberListBuilder<Styles.SeriesDefinition> builder)
            {
                builder.Required<string?>((Expression<Func<Styles.SeriesDefinition, string?>>)((Styles.SeriesDefinition e) => e.Name)).Name("n_");
                builder.Many<Styles.SeriesItem>((Expression<Func<Styles.SeriesDefinition, IReadOnlyList<Styles.SeriesItem>?>>)((Styles.SeriesDefinition e) => e.Entries)).Name("c_");
                builder.Required<string?>((Expression<Func<Styles.SeriesDefinition, string?>>)((Styles.SeriesDefinition e) => e.Title)).Name("name");
                builder.Required<int?>((Expression<Func<Styles.SeriesDefinition, int?>>)((Styles.SeriesDefinition e) => e.Position)).Name("count");
                // Hidden and Enabled are bool? members but both go through StringBoolConverter,
                // with string given as the converter's other type argument.
                builder.Required<bool?>((Expression<Func<Styles.SeriesDefinition, bool?>>)((Styles.SeriesDefinition e) => e.Hidden)).Name("pivot").WithConverter<string, StringBoolConverter>();
                builder.Required<bool?>((Expression<Func<Styles.SeriesDefinition, bool?>>)((Styles.SeriesDefinition e) => e.Enabled)).Name("table").WithConverter<string, StringBoolConverter>();
            }

            /// <summary>
            /// ChartDefinition holds SeriesDefinition lists under c_, which gives the chain
            /// ChartDefinition, SeriesDefinition, SeriesItem across the three member maps.
            /// </summary>
            internal void MapTableStyleSet(MemberListBuilder<Styles.ChartDefinition> builder)
            {
                builder.Required<string?>((Expression<Func<Styles.ChartDefinition, string?>>)((Styles.ChartDefinition e) => e.Name)).Name("n_");
                builder.Many<Styles.SeriesDefinition>((Expression<Func<Styles.ChartDefinition, IReadOnlyList<Styles.SeriesDefinition>?>>)((Styles.ChartDefinition e) => e.Series)).Name("c_");
                builder.Required<string?>((Expression<Func<Styles.ChartDefinition, string?>>)((Styles.ChartDefinition e) => e.Title)).Name("defaultPivotStyle");
                builder.Required<string?>((Expression<Func<Styles.ChartDefinition, string?>>)((Styles.ChartDefinition e) => e.Subtitle)).Name("defaultTableStyle");
                builder.Required<int?>((Expression<Func<Styles.ChartDefinition, int?>>)((Styles.ChartDefinition e) => e.Position)).Name("count");
            }

            /// <summary>
            /// OfType ties this map to StyleSheetData, and Lists is excluded with Ignore, so it
            /// takes no part in this member list.
            /// </summary>
            internal void MapStyleSheet(MemberListBuilder<Styles.StyleLists> builder)
            {
                builder.OfType<Styles.StyleSheetData>();
                builder.Ignore<Styles.StyleLists>((Expression<Func<Styles.StyleLists, Styles.StyleLists?>>)((Styles.StyleLists e) => e.Lists));
                // Borders2, Numbers and Fills2 are each handled by EncodedDictionaryGenerator;
                // their element types ChartAxisOptions and Dimension are mapped by
                // MapCellAlignment and MapProtectionStyle.
                builder.Many<Styles.ChartAxisOptions>((Expression<Func<Styles.StyleLists, IReadOnlyList<Styles.ChartAxisOptions>?>>)((Styles.StyleLists e) => e.Borders2)).Name("alignments").WithSerializer(EncodedDictionaryGenerator.Instance);
                builder.Many<Styles.Dimension>((Expression<Func<Styles.StyleLists, IReadOnlyList<Styles.Dimension>?>>)((Styles.StyleLists e) => e.Numbers)).Name("protections").WithSerializer(EncodedDictionaryGenerator.Instance);
                builder.Many<Styles.ParagraphSettings>((Expression<Func<Styles.StyleLists, IReadOnlyList<Styles.ParagraphSettings>?>>)((Styles.StyleLists e) => e.Fills2)).Name("partFonts").WithSerializer(EncodedDictionaryGenerator.Instance);
                // Colors2 takes a different path from the three lists before it: its FontKey
                // values go through FontConverter, with string as the converter's other type
                // argument.
                builder.Many<Styles.FontKey>((Expression<Func<Styles.StyleLists, IReadOnlyList<Styles.FontKey>?>>)((Styles.StyleLists e) => e.Colors2)).Name("partHtmlFonts").WithConverter<string, FontConverter>();
            }

            /// <summary>
            /// Dimension has a single member, Size, registered as Required; it is the element type
            /// of the Numbers list in MapStyleSheet.
            /// </summary>
            internal void MapProtectionStyle(MemberListBuilder<Styles.Dimension> builder)
            {
                builder.Required<int?>((Expression<Func<Styles.Dimension, int?>>)((Styles.Dimension e) => e.Size)).Name("l");
            }

            /// <summary>
            /// Member map for ChartAxisOptions, the element type of the Borders2 list in
            /// MapStyleSheet.
            /// </summary>
            internal void MapCellAlignment(MemberListBuilder<Styles.ChartAxisOptions> builder)
            {
                // The two enum members are Optional and converted by NullableEnumConverter for
                // their own enum type, with int? given as the converter's other type argument.
                builder.Optional<Styles.HorizontalAlignment2?>((Expression<Func<Styles.ChartAxisOptions, Styles.HorizontalAlignment2?>>)((Styles.ChartAxisOptions e) => e.AxisType)).Name("h").WithConverter<int?, NullableEnumConverter<Styles.HorizontalAlignment2>>();
                builder.Optional<Styles.VerticalAlignment2?>((Expression<Func<Styles.ChartAxisOptions, Styles.VerticalAlignment2?>>)((Styles.ChartAxisOptions e) => e.TickStyle)).Name("v").WithConverter<int?, NullableEnumConverter<Styles.VerticalAlignment2>>();
                // The remaining four members are Required nullable numbers: two doubles under x
                // and i, and two ints under s and w.
                builder.Required<double?>((Expression<Func<Styles.ChartAxisOptions, double?>>)((Styles.ChartAxisOptions e) => e.MinimumValue)).Name("x");
                builder.Required<double?>((Expression<Func<Styles.ChartAxisOptions, double?>>)((Styles.ChartAxisOptions e) => e.MaximumValue)).Name("i");
                builder.Required<int?>((Expression<Func<Styles.ChartAxisOptions, int?>>)((Styles.ChartAxisOptions e) => e.MajorTickCount)).Name("s");
                builder.Required<int?>((Expression<Func<Styles.ChartAxisOptions, int?>>)((Styles.ChartAxisOptions e) => e.MinorTickCount)).Name("w");
            }
        }
    }
}
