/*
 * Builds the JSON member maps for several style and shape types by passing each builder a series
 * of lambdas that each select one member, followed by a Name call that gives the JSON key.
 * MapSheetProperties describes ShapeData and hands its cellStyleList elements to
 * MapCellStyleProperties through a delegate stored on first use. That token map sends array tokens
 * to a list of CellAppearance, whose members MapCellSpanProperties lists. The Insets behind its
 * span key are listed by MapSpanOffsetProperties, and MapRowColumnSizeProperties lists
 * CellPadding, the element type of ShapeData's rowSize and colSize lists.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using Newtonsoft.Json.Linq;
using GrapeCity.Documents.Excel.AutoIo.Styles;
using GrapeCity.Documents.Excel.AutoIo.WorksheetStyles;

namespace GrapeCity.Documents.Excel.AutoIo
{
    internal partial class StyleSerializationMap : SourceGenerator
    {
        private sealed partial class DelegateCache
        {
            /// <summary>
            /// Registers CombinedStyle members under button-related JSON keys. Each key comes from
            /// the Name call and not from the selected member, so FontName is bound to
            /// buttonBackColor and FontColor to caption. Scalar members use Required, nested
            /// objects use Optional, and the Borders list uses Many.
            /// </summary>
            internal void MapButtonProperties(MemberListBuilder<GrapeCity.Documents.Excel.AutoIo.Styles.CombinedStyle> a)
            {
                a.Required<string>((System.Linq.Expressions.Expression<System.Func<GrapeCity.Documents.Excel.AutoIo.Styles.CombinedStyle, string>>)(e => e.FontName)).Name("buttonBackColor");
                a.Required<string>((System.Linq.Expressions.Expression<System.Func<GrapeCity.Documents.Excel.AutoIo.Styles.CombinedStyle, string>>)(e => e.FontColor)).Name("caption");
                a.Required<string>((System.Linq.Expressions.Expression<System.Func<GrapeCity.Documents.Excel.AutoIo.Styles.CombinedStyle, string>>)(e => e.FontFamily)).Name("command");
                a.Required<int?>((System.Linq.Expressions.Expression<System.Func<GrapeCity.Documents.Excel.AutoIo.Styles.CombinedStyle, int?>>)(e => e.FontSize)).Name("captionAlign");
                a.Required<bool?>((System.Linq.Expressions.Expression<System.Func<GrapeCity.Documents.Excel.AutoIo.Styles.CombinedStyle, bool?>>)(e => e.IsBold)).Name("enabled");
                a.Required<string>((System.Linq.Expressions.Expression<System.Func<GrapeCity.Documents.Excel.AutoIo.Styles.CombinedStyle, string>>)(e => e.Pattern)).Name("hoverBackColor");
                // Fill is a PointPair object rather than a nullable scalar, so it is registered
                // with Optional under imageSize, unlike the Required scalars around it.
                a.Optional<GrapeCity.Documents.Excel.AutoIo.Styles.PointPair>((System.Linq.Expressions.Expression<System.Func<GrapeCity.Documents.Excel.AutoIo.Styles.CombinedStyle, GrapeCity.Documents.Excel.AutoIo.Styles.PointPair>>)(e => e.Fill)).Name("imageSize");
                a.Required<int?>((System.Linq.Expressions.Expression<System.Func<GrapeCity.Documents.Excel.AutoIo.Styles.CombinedStyle, int?>>)(e => e.IndentLevel)).Name("imageType");
                a.Required<string>((System.Linq.Expressions.Expression<System.Func<GrapeCity.Documents.Excel.AutoIo.Styles.CombinedStyle, string>>)(e => e.NumberFormat)).Name("imageSrc");
                a.Required<int?>((System.Linq.Expressions.Expression<System.Func<GrapeCity.Documents.Excel.AutoIo.Styles.CombinedStyle, int?>>)(e => e.Rotation)).Name("position");
                a.Required<bool?>((System.Linq.Expressions.Expression<System.Func<GrapeCity.Documents.Excel.AutoIo.Styles.CombinedStyle, bool?>>)(e => e.WrapText)).Name("useButtonStyle");
                a.Required<int?>((System.Linq.Expressions.Expression<System.Func<GrapeCity.Documents.Excel.AutoIo.Styles.CombinedStyle, int?>>)(e => e.BorderWeight)).Name("visibility");
                a.Required<double?>((System.Linq.Expressions.Expression<System.Func<GrapeCity.Documents.Excel.AutoIo.Styles.CombinedStyle, double?>>)(e => e.Opacity)).Name("width");
                a.Required<bool?>((System.Linq.Expressions.Expression<System.Func<GrapeCity.Documents.Excel.AutoIo.Styles.CombinedStyle, bool?>>)(e => e.IsItalic)).Name("hasOverLay");
                a.Required<int?>((System.Linq.Expressions.Expression<System.Func<GrapeCity.Documents.Excel.AutoIo.Styles.CombinedStyle, int?>>)(e => e.Indent)).Name("type");
                a.Required<string>((System.Linq.Expressions.Expression<System.Func<GrapeCity.Documents.Excel.AutoIo.Styles.CombinedStyle, string>>)(e => e.Text)).Name("submitCommand");
                // Alignment and Border are nested objects (CellStyleData2 and StyleKey), so both
                // go through Optional and are bound to the option and cornerFold keys.
                a.Optional<GrapeCity.Documents.Excel.AutoIo.Styles.CellStyleData2>((System.Linq.Expressions.Expression<System.Func<GrapeCity.Documents.Excel.AutoIo.Styles.CombinedStyle, GrapeCity.Documents.Excel.AutoIo.Styles.CellStyleData2>>)(e => e.Alignment)).Name("option");
                a.Optional<GrapeCity.Documents.Excel.AutoIo.Styles.StyleKey>((System.Linq.Expressions.Expression<System.Func<GrapeCity.Documents.Excel.AutoIo.Styles.CombinedStyle, GrapeCity.Documents.Excel.AutoIo.Styles.StyleKey>>)(e => e.Border)).Name("cornerFold");
                // Many takes the element type RangeEntry while the lambda returns IReadOnlyList of
                // it, so the icons key is bound to a list of RangeEntry values.
                a.Many<GrapeCity.Documents.Excel.AutoIo.Styles.RangeEntry>((System.Linq.Expressions.Expression<System.Func<GrapeCity.Documents.Excel.AutoIo.Styles.CombinedStyle, System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Styles.RangeEntry>>>)(e => e.Borders)).Name("icons");
                a.Required<string>((System.Linq.Expressions.Expression<System.Func<GrapeCity.Documents.Excel.AutoIo.Styles.CombinedStyle, string>>)(e => e.FillColor)).Name("pattern");
                a.Required<string>((System.Linq.Expressions.Expression<System.Func<GrapeCity.Documents.Excel.AutoIo.Styles.CombinedStyle, string>>)(e => e.PatternColor)).Name("placeholder");
                a.Required<bool?>((System.Linq.Expressions.Expression<System.Func<GrapeCity.Documents.Excel.AutoIo.Styles.CombinedStyle, bool?>>)(e => e.IsEnabled)).Name("excludeLiteral");
                a.Required<bool?>((System.Linq.Expressions.Expression<System.Func<GrapeCity.Documents.Excel.AutoIo.Styles.CombinedStyle, bool?>>)(e => e.IsHidden)).Name("excludePlaceholder");
            }
            /// <summary>
            /// Maps ShapeData, the sheet-level shape: counts, size lists, a nested cell-style list,
            /// a raw sparklines token and two totals.
            /// </summary>
            internal void MapSheetProperties(MemberListBuilder<GrapeCity.Documents.Excel.AutoIo.Styles.ShapeData> a)
            {
                // Rows and Columns are nullable ints bound to rowCount and colCount;
                // MapSpanOffsetProperties reuses these same two key names on Insets, and they stay
                // apart because each builder is tied to its own type.
                a.Required<int?>((System.Linq.Expressions.Expression<System.Func<GrapeCity.Documents.Excel.AutoIo.Styles.ShapeData, int?>>)(e => e.Rows)).Name("rowCount");
                a.Required<int?>((System.Linq.Expressions.Expression<System.Func<GrapeCity.Documents.Excel.AutoIo.Styles.ShapeData, int?>>)(e => e.Columns)).Name("colCount");
                // Headers and Footers are both lists of CellPadding, so the rowSize and colSize
                // entries share one element type, whose members MapRowColumnSizeProperties lists.
                a.Many<GrapeCity.Documents.Excel.AutoIo.Styles.CellPadding>((System.Linq.Expressions.Expression<System.Func<GrapeCity.Documents.Excel.AutoIo.Styles.ShapeData, System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Styles.CellPadding>>>)(e => e.Headers)).Name("rowSize");
                a.Many<GrapeCity.Documents.Excel.AutoIo.Styles.CellPadding>((System.Linq.Expressions.Expression<System.Func<GrapeCity.Documents.Excel.AutoIo.Styles.ShapeData, System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Styles.CellPadding>>>)(e => e.Footers)).Name("colSize");
                // The handler is created from Instance.MapCellStyleProperties only while
                // CellStyleListHandler is null and stored there, so later calls reuse that one
                // Action instead of allocating a new delegate. Configure then applies
                // MapCellStyleProperties to each ItemCollection element of cellStyleList.
                a.Many<GrapeCity.Documents.Excel.AutoIo.Styles.ItemCollection>((System.Linq.Expressions.Expression<System.Func<GrapeCity.Documents.Excel.AutoIo.Styles.ShapeData, System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Styles.ItemCollection>>>)(e => e.Cells)).Name("cellStyleList").Configure(CellStyleListHandler ?? (CellStyleListHandler = new System.Action<TokenMapBuilder<GrapeCity.Documents.Excel.AutoIo.Styles.ItemCollection>>(Instance.MapCellStyleProperties)));
                // Data is typed as a Newtonsoft JToken, so the sparklines value is kept as a JSON
                // token and is not mapped onto a typed model; Raw is chained only on this member.
                a.Optional<Newtonsoft.Json.Linq.JToken>((System.Linq.Expressions.Expression<System.Func<GrapeCity.Documents.Excel.AutoIo.Styles.ShapeData, Newtonsoft.Json.Linq.JToken>>)(e => e.Data)).Name("sparklines").Raw();
                // MinValue and MaxValue are bound to totalWidth and totalHeight, both as nullable
                // doubles.
                a.Required<double?>((System.Linq.Expressions.Expression<System.Func<GrapeCity.Documents.Excel.AutoIo.Styles.ShapeData, double?>>)(e => e.MinValue)).Name("totalWidth");
                a.Required<double?>((System.Linq.Expressions.Expression<System.Func<GrapeCity.Documents.Excel.AutoIo.Styles.ShapeData, double?>>)(e => e.MaxValue)).Name("totalHeight");
            }
            /// <summary>
            /// ItemCollection uses a token map rather than a member list, so an element is matched
            /// by its JSON token type and not by keys.
            /// </summary>
            internal void MapCellStyleProperties(TokenMapBuilder<GrapeCity.Documents.Excel.AutoIo.Styles.ItemCollection> a)
            {
                // Registers the Array token type and binds it to Entries. For example, a
                // cellStyleList element written as an array of three objects fills Entries with
                // three CellAppearance values, whose members MapCellSpanProperties lists.
                a.AddToken(JTokenType.Array).Many<GrapeCity.Documents.Excel.AutoIo.Styles.CellAppearance>((System.Linq.Expressions.Expression<System.Func<GrapeCity.Documents.Excel.AutoIo.Styles.ItemCollection, System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Styles.CellAppearance>>>)(e => e.Entries));
            }
            /// <summary>
            /// Lists the two members of CellPadding, the element type of the rowSize and colSize
            /// lists.
            /// </summary>
            internal void MapRowColumnSizeProperties(MemberListBuilder<GrapeCity.Documents.Excel.AutoIo.Styles.CellPadding> a)
            {
                // Horizontal is bound to start and Vertical to size, both as nullable doubles.
                a.Required<double?>((System.Linq.Expressions.Expression<System.Func<GrapeCity.Documents.Excel.AutoIo.Styles.CellPadding, double?>>)(e => e.Horizontal)).Name("start");
                a.Required<double?>((System.Linq.Expressions.Expression<System.Func<GrapeCity.Documents.Excel.AutoIo.Styles.CellPadding, double?>>)(e => e.Vertical)).Name("size");
            }
            /// <summary>
            /// Lists CellAppearance, the element type of ItemCollection.Entries: a nested format,
            /// two span extents, a flag and a nested Insets.
            /// </summary>
            internal void MapCellSpanProperties(MemberListBuilder<GrapeCity.Documents.Excel.AutoIo.Styles.CellAppearance> a)
            {
                // Font is a CellFormat from the WorksheetStyles namespace, registered with
                // Optional under the style key.
                a.Optional<GrapeCity.Documents.Excel.AutoIo.WorksheetStyles.CellFormat>((System.Linq.Expressions.Expression<System.Func<GrapeCity.Documents.Excel.AutoIo.Styles.CellAppearance, GrapeCity.Documents.Excel.AutoIo.WorksheetStyles.CellFormat>>)(e => e.Font)).Name("style");
                a.Required<double?>((System.Linq.Expressions.Expression<System.Func<GrapeCity.Documents.Excel.AutoIo.Styles.CellAppearance, double?>>)(e => e.Size)).Name("spanWidth");
                a.Required<double?>((System.Linq.Expressions.Expression<System.Func<GrapeCity.Documents.Excel.AutoIo.Styles.CellAppearance, double?>>)(e => e.Spacing)).Name("spanHeight");
                a.Required<bool?>((System.Linq.Expressions.Expression<System.Func<GrapeCity.Documents.Excel.AutoIo.Styles.CellAppearance, bool?>>)(e => e.Bold)).Name("isSpan");
                // Border is an Insets object bound to span, and MapSpanOffsetProperties lists its
                // members.
                a.Optional<GrapeCity.Documents.Excel.AutoIo.Styles.Insets>((System.Linq.Expressions.Expression<System.Func<GrapeCity.Documents.Excel.AutoIo.Styles.CellAppearance, GrapeCity.Documents.Excel.AutoIo.Styles.Insets>>)(e => e.Border)).Name("span");
            }
            /// <summary>
            /// Lists the four double members of Insets under offset and count keys.
            /// </summary>
            internal void MapSpanOffsetProperties(MemberListBuilder<GrapeCity.Documents.Excel.AutoIo.Styles.Insets> a)
            {
                a.Required<double?>((System.Linq.Expressions.Expression<System.Func<GrapeCity.Documents.Excel.AutoIo.Styles.Insets, double?>>)(e => e.Leading)).Name("rowOffset");
                a.Required<double?>((System.Linq.Expressions.Expression<System.Func<GrapeCity.Documents.Excel.AutoIo.Styles.Insets, double?>>)(e => e.Trailing)).Name("colOffset");
                // Upper and Lower are nullable doubles here, while the rowCount and colCount keys
                // on ShapeData are bound to nullable ints.
                a.Required<double?>((System.Linq.Expressions.Expression<System.Func<GrapeCity.Documents.Excel.AutoIo.Styles.Insets, double?>>)(e => e.Upper)).Name("rowCount");
                a.Required<double?>((System.Linq.Expressions.Expression<System.Func<GrapeCity.Documents.Excel.AutoIo.Styles.Insets, double?>>)(e => e.Lower)).Name("colCount");
            }
        }
    }
}
