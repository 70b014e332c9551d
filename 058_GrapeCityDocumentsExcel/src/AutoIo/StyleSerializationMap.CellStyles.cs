/*
 * Declares, for several style and chart option types, which property is written under which short
 * JSON key. Each Map* method gets a member builder for one type and lists its members as Required,
 * Optional or Many under a key, adding a converter when the JSON side is typed as int?. The
 * converter is NullableEnumConverter for enums and NullableBoolConverter for flags.
 * MapChartMembers hands its header member to MapJsonTokens through the cached MapJsonTokensAction
 * delegate, which is the only state these methods share.
 */
namespace GrapeCity.Documents.Excel.AutoIo
{
    using System;
    using GrapeCity.Documents.Excel.AutoIo;
    using GrapeCity.Documents.Excel.AutoIo.Styles;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    internal partial class StyleSerializationMap : SourceGenerator
    {
        private sealed partial class DelegateCache
        {
            /// <summary>
            /// Key names only need to be unique within one builder, so "c" or "f" here does not
            /// clash with the same letters in the other methods. Every key in this list is
            /// distinct, and a new member needs a key not yet used here. Renaming a key stops data
            /// written under the old key from mapping back to its member.
            /// </summary>
            internal void MapCellStyleMembers(MemberListBuilder<StyleOptions3> s)
            {
                s.Required(e => e.Indent).Name("c");
                s.Required(e => e.Rotation).Name("f");
                s.Required(e => e.Extent).Name("a");
                s.Required(e => e.Columns).Name("pf");
                // The enum members are declared Optional, and their converter works over int?, so
                // the enum is carried in its numeric form rather than as a name.
                s.Optional(e => e.Pattern).Name("h").WithConverter<int?, NullableEnumConverter<HorizontalAlignment2>>();
                s.Optional(e => e.HorizontalAlignment).Name("v").WithConverter<int?, NullableEnumConverter<VerticalAlignment2>>();
                s.Required(e => e.Padding).Name("b");
                // Flag members pass through NullableBoolConverter over int? even though they are
                // Required, so the flag is carried in the same numeric form as the enums.
                s.Required(e => e.Bold).Name("l").WithConverter<int?, NullableBoolConverter>();
                s.Required(e => e.Italic).Name("w").WithConverter<int?, NullableBoolConverter>();
                s.Required(e => e.Strikethrough).Name("se").WithConverter<int?, NullableBoolConverter>();
                s.Required(e => e.Underlined).Name("st").WithConverter<int?, NullableBoolConverter>();
                s.Required(e => e.WrapText).Name("s").WithConverter<int?, NullableBoolConverter>();
                s.Required(e => e.ShrinkToFit).Name("ts").WithConverter<int?, NullableBoolConverter>();
                s.Required(e => e.Locked).Name("q").WithConverter<int?, NullableBoolConverter>();
                s.Required(e => e.Hidden).Name("va").WithConverter<int?, NullableBoolConverter>();
                s.Required(e => e.Merged).Name("y").WithConverter<int?, NullableBoolConverter>();
                s.Required(e => e.Visible).Name("z").WithConverter<int?, NullableBoolConverter>();
                s.Required(e => e.Outline).Name("r").WithConverter<int?, NullableBoolConverter>();
                s.Required(e => e.Protect).Name("e").WithConverter<int?, NullableBoolConverter>();
                s.Required(e => e.Gradient).Name("u").WithConverter<int?, NullableBoolConverter>();
                s.Required(e => e.Hyperlink).Name("g").WithConverter<int?, NullableBoolConverter>();
                // From here on, members have no converter and map directly by key.
                s.Required(e => e.Level).Name("i");
                s.Required(e => e.Order).Name("im");
                s.Required(e => e.Weight).Name("o");
                s.Required(e => e.Count).Name("bl");
                s.Required(e => e.Scale).Name("x");
                s.Required(e => e.Start).Name("bi");
                s.Required(e => e.Gap).Name("n");
                s.Required(e => e.Step).Name("k");
                s.Required(e => e.Offset).Name("p");
                s.Required(e => e.Top).Name("tb");
                s.Required(e => e.Bottom).Name("lo");
                s.Required(e => e.Left).Name("ct");
                s.Required(e => e.Right).Name("cb");
                s.Required(e => e.Width).Name("dd");
                s.Required(e => e.Height).Name("j");
                s.Required(e => e.Depth).Name("t");
                s.Required(e => e.Margin).Name("dc");
                s.Required(e => e.Spacing).Name("ma");
                s.Required(e => e.End).Name("d");
                s.Required(e => e.Enabled).Name("hi").WithConverter<int?, NullableBoolConverter>();
            }

            /// <summary>
            /// Maps the eight GridMetrics members, each Required, to single-letter keys that are
            /// unique within this builder.
            /// </summary>
            internal void MapBorderSpacingMembers(MemberListBuilder<GridMetrics> s)
            {
                s.Required(e => e.Left).Name("l");
                s.Required(e => e.Top).Name("r");
                s.Required(e => e.Right).Name("t");
                s.Required(e => e.Bottom).Name("b");
                s.Required(e => e.MinWidth).Name("v");
                s.Required(e => e.MinHeight).Name("h");
                s.Required(e => e.MaxWidth).Name("u");
                s.Required(e => e.MaxHeight).Name("d");
            }

            internal void MapShadingMembers(MemberListBuilder<ValueKey> s)
            {
                // Category uses the same Optional int?-to-enum pattern as the cell-style enums,
                // with BorderLineStyle2 as the enum type.
                s.Optional(e => e.Category).Name("s").WithConverter<int?, NullableEnumConverter<Styles.BorderLineStyle2>>();
                s.Required(e => e.Index).Name("c");
            }

            /// <summary>
            /// Only two Required members, so any other GridSettings member is outside this mapping.
            /// </summary>
            internal void MapMarginMembers(MemberListBuilder<GridSettings> s)
            {
                s.Required(e => e.Rows).Name("a");
                s.Required(e => e.Columns).Name("f");
            }

            /// <summary>
            /// Mixes plain Required members with two Optional enum members. Justify reuses the
            /// VerticalAlignment2 converter that is also used in MapCellStyleMembers.
            /// </summary>
            internal void MapFontMembers(MemberListBuilder<ParagraphSettings> s)
            {
                s.Required(e => e.Mode).Name("f");
                s.Optional(e => e.Justify).Name("v").WithConverter<int?, NullableEnumConverter<VerticalAlignment2>>();
                s.Optional(e => e.Format).Name("d").WithConverter<int?, NullableEnumConverter<TextDecoration>>();
                s.Required(e => e.Start).Name("c");
                s.Required(e => e.Stop).Name("t");
                s.Required(e => e.Increment).Name("i");
                s.Required(e => e.Repeat).Name("b");
                s.Required(e => e.Limit).Name("s");
                s.Required(e => e.Anchor).Name("n");
            }

            internal void MapChartMembers(MemberListBuilder<ChartSettings> s)
            {
                // Many declares Items as a collection under key "s", unlike the single-value
                // Required and Optional members elsewhere.
                s.Many(e => e.Items).Name("s");
                // The delegate is created once and kept in MapJsonTokensAction, so later calls reuse
                // the same token map instead of allocating a new Action each time.
                s.Optional(e => e.Header).Name("t").Configure(MapJsonTokensAction ?? (MapJsonTokensAction = new Action<TokenMapBuilder<FontSettings>>(Instance.MapJsonTokens)));
                s.Required(e => e.Minimum).Name("l");
                s.Required(e => e.Maximum).Name("r");
                s.Required(e => e.MajorUnit).Name("a");
                s.Required(e => e.MinorUnit).Name("c");
                s.Required(e => e.CrossValue).Name("d");
                s.Required(e => e.Precision).Name("p");
                s.Required(e => e.Iteration).Name("b");
            }

            /// <summary>
            /// Selects the target member by the JSON token's type rather than by a key. A string
            /// token such as "Arial" fills Name. An integer token such as 3 fills Decoration
            /// through the BrushPattern enum converter. Adding another member here needs a token
            /// type that is not already registered, or the two registrations would compete for the
            /// same input.
            /// </summary>
            internal void MapJsonTokens(TokenMapBuilder<FontSettings> s)
            {
                s.AddToken(JTokenType.String).Required(e => e.Name);
                s.AddToken(JTokenType.Integer).Optional(e => e.Decoration).WithConverter<int?, NullableEnumConverter<BrushPattern>>();
            }

            /// <summary>
            /// Maps DataPoint's Value and Index to "p" and "c", both Required and without
            /// converters.
            /// </summary>
            internal void MapDataLabelMembers(MemberListBuilder<DataPoint> s)
            {
                s.Required(e => e.Value).Name("p");
                s.Required(e => e.Index).Name("c");
            }
        }
    }
}
