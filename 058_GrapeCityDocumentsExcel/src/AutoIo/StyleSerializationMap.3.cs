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
            /// The short keys are the stored format, so renaming or reusing one breaks loading of
            /// styles saved earlier. Each key must be unique within this list; other lists reuse
            /// the same letters freely.
            /// </summary>
            internal void MapCellStyleMembers(MemberListBuilder<StyleOptions3> s)
            {
                s.Required(e => e.Indent).As("c");
                s.Required(e => e.Rotation).As("f");
                s.Required(e => e.Extent).As("a");
                s.Required(e => e.Columns).As("pf");
                // Optional members with an enum converter are written as numbers, per the
                // overview.
                s.Optional(e => e.Pattern).As("h").WithConverter<int?, NullableEnumConverter<HorizontalAlignment2>>();
                s.Optional(e => e.HorizontalAlignment).As("v").WithConverter<int?, NullableEnumConverter<VerticalAlignment2>>();
                s.Required(e => e.Padding).As("b");
                // Flags are stored as a nullable int through NullableBoolConverter rather than as
                // JSON true or false, to keep the output compact.
                s.Required(e => e.Bold).As("l").WithConverter<int?, NullableBoolConverter>();
                s.Required(e => e.Italic).As("w").WithConverter<int?, NullableBoolConverter>();
                s.Required(e => e.Strikethrough).As("se").WithConverter<int?, NullableBoolConverter>();
                s.Required(e => e.Underlined).As("st").WithConverter<int?, NullableBoolConverter>();
                s.Required(e => e.WrapText).As("s").WithConverter<int?, NullableBoolConverter>();
                s.Required(e => e.ShrinkToFit).As("ts").WithConverter<int?, NullableBoolConverter>();
                s.Required(e => e.Locked).As("q").WithConverter<int?, NullableBoolConverter>();
                s.Required(e => e.Hidden).As("va").WithConverter<int?, NullableBoolConverter>();
                s.Required(e => e.Merged).As("y").WithConverter<int?, NullableBoolConverter>();
                s.Required(e => e.Visible).As("z").WithConverter<int?, NullableBoolConverter>();
                s.Required(e => e.Outline).As("r").WithConverter<int?, NullableBoolConverter>();
                s.Required(e => e.Protect).As("e").WithConverter<int?, NullableBoolConverter>();
                s.Required(e => e.Gradient).As("u").WithConverter<int?, NullableBoolConverter>();
                s.Required(e => e.Hyperlink).As("g").WithConverter<int?, NullableBoolConverter>();
                s.Required(e => e.Level).As("i");
                s.Required(e => e.Order).As("im");
                s.Required(e => e.Weight).As("o");
                s.Required(e => e.Count).As("bl");
                s.Required(e => e.Scale).As("x");
                s.Required(e => e.Start).As("bi");
                s.Required(e => e.Gap).As("n");
                s.Required(e => e.Step).As("k");
                s.Required(e => e.Offset).As("p");
                s.Required(e => e.Top).As("tb");
                s.Required(e => e.Bottom).As("lo");
                s.Required(e => e.Left).As("ct");
                s.Required(e => e.Right).As("cb");
                s.Required(e => e.Width).As("dd");
                s.Required(e => e.Height).As("j");
                s.Required(e => e.Depth).As("t");
                s.Required(e => e.Margin).As("dc");
                s.Required(e => e.Spacing).As("ma");
                s.Required(e => e.End).As("d");
                s.Required(e => e.Enabled).As("hi").WithConverter<int?, NullableBoolConverter>();
            }

            /// <summary>
            /// Keys here only need to be unique within GridMetrics; "l" and "b" mean something else
            /// in the cell style list.
            /// </summary>
            internal void MapBorderSpacingMembers(MemberListBuilder<GridMetrics> s)
            {
                s.Required(e => e.Left).As("l");
                s.Required(e => e.Top).As("r");
                s.Required(e => e.Right).As("t");
                s.Required(e => e.Bottom).As("b");
                s.Required(e => e.MinWidth).As("v");
                s.Required(e => e.MinHeight).As("h");
                s.Required(e => e.MaxWidth).As("u");
                s.Required(e => e.MaxHeight).As("d");
            }

            /// <summary>
            /// Category is optional and its enum is written as a number; Index is always written.
            /// </summary>
            internal void MapShadingMembers(MemberListBuilder<ValueKey> s)
            {
                s.Optional(e => e.Category).As("s").WithConverter<int?, NullableEnumConverter<BorderLineStyle2>>();
                s.Required(e => e.Index).As("c");
            }

            internal void MapMarginMembers(MemberListBuilder<GridSettings> s)
            {
                s.Required(e => e.Rows).As("a");
                s.Required(e => e.Columns).As("f");
            }

            internal void MapFontMembers(MemberListBuilder<ParagraphSettings> s)
            {
                s.Required(e => e.Mode).As("f");
                s.Optional(e => e.Justify).As("v").WithConverter<int?, NullableEnumConverter<VerticalAlignment2>>();
                s.Optional(e => e.Format).As("d").WithConverter<int?, NullableEnumConverter<TextDecoration>>();
                s.Required(e => e.Start).As("c");
                s.Required(e => e.Stop).As("t");
                s.Required(e => e.Increment).As("i");
                s.Required(e => e.Repeat).As("b");
                s.Required(e => e.Limit).As("s");
                s.Required(e => e.Anchor).As("n");
            }

            /// <summary>
            /// Items is a collection under one key, while the header uses the token map below
            /// instead of a nested object.
            /// </summary>
            internal void MapChartMembers(MemberListBuilder<ChartSettings> s)
            {
                s.Many(e => e.Items).As("s");
                // The delegate is created once and kept in ConverterAction, so later calls reuse
                // the same token map instead of allocating a new Action each time.
                s.Optional(e => e.Header).As("t").WithTokens(ConverterAction ?? (ConverterAction = new Action<TokenMapBuilder<FontSettings>>(Instance.MapJsonTokens)));
                s.Required(e => e.Minimum).As("l");
                s.Required(e => e.Maximum).As("r");
                s.Required(e => e.MajorUnit).As("a");
                s.Required(e => e.MinorUnit).As("c");
                s.Required(e => e.CrossValue).As("d");
                s.Required(e => e.Precision).As("p");
                s.Required(e => e.Iteration).As("b");
            }

            /// <summary>
            /// The header is read by its JSON token type rather than a key: a string token fills
            /// Name and an integer token fills Decoration, so the two types must stay distinct.
            /// </summary>
            internal void MapJsonTokens(TokenMapBuilder<FontSettings> s)
            {
                s.AddToken(JTokenType.String).Required(e => e.Name);
                // Decoration travels as an integer, so the enum converter turns the stored number
                // back into a BrushPattern.
                s.AddToken(JTokenType.Integer).Optional(e => e.Decoration).WithConverter<int?, NullableEnumConverter<BrushPattern>>();
            }

            /// <summary>
            /// Each data point is stored as a small pair of its value and its index.
            /// </summary>
            internal void MapDataLabelMembers(MemberListBuilder<DataPoint> s)
            {
                s.Required(e => e.Value).As("p");
                s.Required(e => e.Index).As("c");
            }
        }
    }
}
