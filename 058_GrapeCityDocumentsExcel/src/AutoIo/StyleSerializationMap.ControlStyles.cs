/*
 * Declares, inside the nested DelegateCache, how several style and control types are bound to JSON
 * through two kinds of builder. Token maps pair a Newtonsoft JTokenType with one member of the
 * target, so the kind of JSON value decides which member it fills. Member lists bind each property
 * to an explicit JSON key with Name and mark it Required, Optional or Many, sometimes with a
 * Default. Types that appear as nested values here, such as PointPair, StyleKey and RangeEntry,
 * get their own member lists in this same class, so the maps depend on one another by type.
 */
namespace GrapeCity.Documents.Excel.AutoIo
{
    using GrapeCity.Documents.Excel.AutoIo.Styles;
    using Newtonsoft.Json.Linq;
    using System;
    using System.Collections.Generic;
    using System.Linq.Expressions;
    internal partial class StyleSerializationMap : SourceGenerator
    {
        private sealed partial class DelegateCache
        {
            /// <summary>
            /// Each token type appears once. An array token fills Rows and is kept raw as a JArray,
            /// and a string token fills the required Caption.
            /// </summary>
            internal void MapDetMembers(TokenMapBuilder<JsonTableData> a)
            {
                a.AddToken(JTokenType.Array).Optional<JArray>((Expression<Func<JsonTableData, JArray>>)(e => e.Rows)).Raw();
                a.AddToken(JTokenType.String).Required<string>((Expression<Func<JsonTableData, string>>)(e => e.Caption));
            }

            /// <summary>
            /// A JSON number such as 12.5 is bound to DoubleValue, and a string such as "auto" is
            /// bound to TextValue, so the token kind picks the member.
            /// </summary>
            internal void MapStyleMetricsMembers(TokenMapBuilder<DoubleOrTextValue> a)
            {
                a.AddToken(JTokenType.Float).Required<double?>((Expression<Func<DoubleOrTextValue, double?>>)(e => e.DoubleValue));
                a.AddToken(JTokenType.String).Required<string>((Expression<Func<DoubleOrTextValue, string>>)(e => e.TextValue));
            }

            /// <summary>
            /// Five distinct token types are each bound to one member. An array yields the
            /// EmptyOptions list in Ranges, and an object yields the optional CellDetail in Rule.
            /// </summary>
            internal void MapCellStyleMembers(TokenMapBuilder<ConditionalSpec> a)
            {
                a.AddToken(JTokenType.String).Required<string>((Expression<Func<ConditionalSpec, string>>)(e => e.Name));
                a.AddToken(JTokenType.Object).Optional<CellDetail>((Expression<Func<ConditionalSpec, CellDetail>>)(e => e.Rule));
                a.AddToken(JTokenType.Array).Many<EmptyOptions>((Expression<Func<ConditionalSpec, IReadOnlyList<EmptyOptions>>>)(e => e.Ranges));
                a.AddToken(JTokenType.Boolean).Required<bool?>((Expression<Func<ConditionalSpec, bool?>>)(e => e.Flag));
                a.AddToken(JTokenType.Float).Required<double?>((Expression<Func<ConditionalSpec, double?>>)(e => e.Threshold));
            }

            /// <summary>
            /// PointPair uses the keys width and height. This is the shape CellStyleData.Fill takes
            /// under the imageSize key.
            /// </summary>
            internal void MapImageSizeMembers(MemberListBuilder<PointPair> a)
            {
                a.Required<double?>((Expression<Func<PointPair, double?>>)(e => e.Horizontal)).Name("width");
                a.Required<double?>((Expression<Func<PointPair, double?>>)(e => e.Vertical)).Name("height");
            }

            /// <summary>
            /// The JSON key comes only from the Name call and does not follow the property name;
            /// for example, FontName is bound to buttonBackColor. Renaming a property leaves the
            /// key unchanged, but editing a Name string changes the JSON format.
            /// </summary>
            internal void MapButtonStyleMembers(MemberListBuilder<CellStyleData> a)
            {
                // MapPatternRuleMembers, MapDecorationStyleMembers and MapFormControlMembers make
                // the same RegisterTypes call first, but MapInputValidationMembers does not.
                RuleExtensions.RegisterTypes<CellStyleData>(a);
                a.Required<string>((Expression<Func<CellStyleData, string>>)(e => e.FontName)).Name("buttonBackColor");
                a.Required<string>((Expression<Func<CellStyleData, string>>)(e => e.FontColor)).Name("caption");
                a.Required<string>((Expression<Func<CellStyleData, string>>)(e => e.FontFamily)).Name("command");
                a.Required<int?>((Expression<Func<CellStyleData, int?>>)(e => e.FontSize)).Name("captionAlign");
                a.Required<bool?>((Expression<Func<CellStyleData, bool?>>)(e => e.IsBold)).Name("enabled");
                a.Required<string>((Expression<Func<CellStyleData, string>>)(e => e.Pattern)).Name("hoverBackColor");
                // This is the only nested object in this list, and it is optional. Its keys are
                // the ones MapImageSizeMembers declares for PointPair.
                a.Optional<PointPair>((Expression<Func<CellStyleData, PointPair>>)(e => e.Fill)).Name("imageSize");
                a.Required<int?>((Expression<Func<CellStyleData, int?>>)(e => e.IndentLevel)).Name("imageType");
                a.Required<string>((Expression<Func<CellStyleData, string>>)(e => e.NumberFormat)).Name("imageSrc");
                a.Required<int?>((Expression<Func<CellStyleData, int?>>)(e => e.Rotation)).Name("position");
                a.Required<bool?>((Expression<Func<CellStyleData, bool?>>)(e => e.WrapText)).Name("useButtonStyle");
                a.Required<int?>((Expression<Func<CellStyleData, int?>>)(e => e.BorderWeight)).Name("visibility");
                a.Required<double?>((Expression<Func<CellStyleData, double?>>)(e => e.Opacity)).Name("width");
                a.Required<bool?>((Expression<Func<CellStyleData, bool?>>)(e => e.IsItalic)).Name("hasOverLay");
            }

            /// <summary>
            /// The keys pattern, placeholder, excludeLiteral and excludePlaceholder repeat those in
            /// MapPatternRuleMembers, and cornerFold and icons repeat those in
            /// MapDecorationStyleMembers. A key edited in one list is not changed in the others.
            /// </summary>
            internal void MapInputValidationMembers(MemberListBuilder<ExtendedStyle> a)
            {
                a.WithJObject<JObject>((Expression<Func<ExtendedStyle, JObject>>)(e => e.Extra));
                a.Required<string>((Expression<Func<ExtendedStyle, string>>)(e => e.Caption)).Name("pattern");
                a.Required<string>((Expression<Func<ExtendedStyle, string>>)(e => e.Tooltip)).Name("placeholder");
                a.Required<bool?>((Expression<Func<ExtendedStyle, bool?>>)(e => e.Visible)).Name("excludeLiteral");
                a.Required<bool?>((Expression<Func<ExtendedStyle, bool?>>)(e => e.Enabled)).Name("excludePlaceholder");
                a.Optional<StyleKey>((Expression<Func<ExtendedStyle, StyleKey>>)(e => e.FontSetting)).Name("cornerFold");
                a.Many<RangeEntry>((Expression<Func<ExtendedStyle, IReadOnlyList<RangeEntry>>>)(e => e.Items)).Name("icons");
                a.Required<string>((Expression<Func<ExtendedStyle, string>>)(e => e.Name)).Name("formatCached");
                a.Required<string>((Expression<Func<ExtendedStyle, string>>)(e => e.Type)).Name("cultureName");
                // This is the only member in this list with a Default, the empty string, bound to
                // typeName.
                a.Required<string>((Expression<Func<ExtendedStyle, string>>)(e => e.Version)).Name("typeName").Default("");
            }

            internal void MapPatternRuleMembers(MemberListBuilder<StyleFlags> a)
            {
                RuleExtensions.RegisterTypes<StyleFlags>(a);
                a.Required<string>((Expression<Func<StyleFlags, string>>)(e => e.FillColor)).Name("pattern");
                a.Required<string>((Expression<Func<StyleFlags, string>>)(e => e.PatternColor)).Name("placeholder");
                a.Required<bool?>((Expression<Func<StyleFlags, bool?>>)(e => e.IsEnabled)).Name("excludeLiteral");
                a.Required<bool?>((Expression<Func<StyleFlags, bool?>>)(e => e.IsHidden)).Name("excludePlaceholder");
            }

            internal void MapDecorationStyleMembers(MemberListBuilder<StyleRule> a)
            {
                // Named gives the type a name that differs from the class name StyleRule;
                // MapIconStyleMembers does the same for RangeEntry.
                a.Named("CT_Lossless_Decoration");
                RuleExtensions.RegisterTypes<StyleRule>(a);
                a.Optional<StyleKey>((Expression<Func<StyleRule, StyleKey>>)(e => e.Border)).Name("cornerFold");
                // Borders is a list of RangeEntry whose keys src, width, height and position come
                // from MapIconStyleMembers.
                a.Many<RangeEntry>((Expression<Func<StyleRule, IReadOnlyList<RangeEntry>>>)(e => e.Borders)).Name("icons");
            }

            internal void MapIconStyleMembers(MemberListBuilder<RangeEntry> a)
            {
                a.Named("CT_Lossless_IIcon");
                a.Required<string>((Expression<Func<RangeEntry, string>>)(e => e.Label)).Name("src");
                a.Required<double?>((Expression<Func<RangeEntry, double?>>)(e => e.Minimum)).Name("width");
                a.Required<double?>((Expression<Func<RangeEntry, double?>>)(e => e.Maximum)).Name("height");
                // position defaults to 0, boxed to object for the Default call, while src, width
                // and height have no default.
                a.Required<int?>((Expression<Func<RangeEntry, int?>>)(e => e.Order)).Name("position").Default((object)0);
            }

            /// <summary>
            /// StyleKey is written with size, color and position. It is the value for cornerFold in
            /// both the input-validation and decoration maps.
            /// </summary>
            internal void MapLineStyleMembers(MemberListBuilder<StyleKey> a)
            {
                a.Required<double?>((Expression<Func<StyleKey, double?>>)(e => e.Size)).Name("size");
                a.Required<string>((Expression<Func<StyleKey, string>>)(e => e.Name)).Name("color");
                a.Required<int?>((Expression<Func<StyleKey, int?>>)(e => e.Weight)).Name("position");
            }

            internal void MapFormControlMembers(MemberListBuilder<StyleEntry2> a)
            {
                RuleExtensions.RegisterTypes<StyleEntry2>(a);
                a.Required<int?>((Expression<Func<StyleEntry2, int?>>)(e => e.Indent)).Name("type");
                a.Required<string>((Expression<Func<StyleEntry2, string>>)(e => e.Text)).Name("submitCommand");
                // option is the only Optional member here and holds a nested CellStyleData2
                // object, while type and submitCommand are Required.
                a.Optional<CellStyleData2>((Expression<Func<StyleEntry2, CellStyleData2>>)(e => e.Alignment)).Name("option");
            }
        }
    }
}
