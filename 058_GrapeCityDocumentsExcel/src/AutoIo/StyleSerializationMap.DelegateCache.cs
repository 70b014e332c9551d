/*
 * Declares, for each style-related type, which members are written to and read from JSON, under
 * which JSON property name, and whether each is required, optional or a list. Each
 * Configure*Properties method and ConfigureListItem fill a MemberListBuilder for one object type.
 * The Configure*Value methods and ConfigureColorList instead fill a TokenMapBuilder that picks a
 * member by the JSON token type it meets. Those token maps are passed to Configure as Action
 * delegates built from Instance on first use and stored in a field, so later calls reuse the same
 * delegate. PropertyOf builds accessor expressions by reflection for getters looked up on a given
 * declaring type.
 */
namespace GrapeCity.Documents.Excel.AutoIo
{
    using System;
    using System.Collections.Generic;
    using System.Linq.Expressions;
    using Newtonsoft.Json.Linq;
    using GrapeCity.Documents.Excel.AutoIo.Styles;
    internal partial class StyleSerializationMap : SourceGenerator
    {
        private sealed partial class DelegateCache
        {
            /// <summary>
            /// Builds the lambda e =&gt; e.propertyName over a TSource parameter by finding the
            /// parameterless getter named "get_" plus propertyName on declaringType, which need not
            /// be TSource itself. For example, PropertyOf&lt;StyleItem,
            /// string&gt;(typeof(ValueFormat), "Name") reads ValueFormat's Name getter off a
            /// StyleItem.
            /// </summary>
            private static Expression<Func<TSource, TValue>> PropertyOf<TSource, TValue>(Type declaringType, string propertyName)
            {
                ParameterExpression e = Expression.Parameter(typeof(TSource), "e");
                // If no such getter exists, GetMethod returns null and Expression.Property throws.
                // It also throws when the getter cannot be called on a TSource, so declaringType
                // must be TSource or a type TSource derives from or implements.
                return Expression.Lambda<Func<TSource, TValue>>(Expression.Property(e, declaringType.GetMethod("get_" + propertyName, new Type[0])), e);
            }

            internal void ConfigureStyleProperties(MemberListBuilder<NestedStyleItem> a)
            {
                // The callback field is filled on first use with a delegate bound to
                // Instance.ConfigureTransitionValue, and later calls reuse it. Configure attaches
                // that token map to the list's DoubleOrTextValue elements.
                a.Many<DoubleOrTextValue>(PropertyOf<NestedStyleItem, IReadOnlyList<DoubleOrTextValue>>(typeof(NestedStyleItem), nameof(NestedStyleItem.Name))).Name("transitions").Configure(ConfigureTransitionValueCallback ?? (ConfigureTransitionValueCallback = new Action<TokenMapBuilder<DoubleOrTextValue>>(Instance.ConfigureTransitionValue)));
                a.Required<string>(PropertyOf<NestedStyleItem, string>(typeof(StyleItem), nameof(StyleItem.Level))).Name("value");
                a.Required<string>(PropertyOf<NestedStyleItem, string>(typeof(StyleItem), nameof(StyleItem.Key))).Name("icon");
                a.Required<string>(PropertyOf<NestedStyleItem, string>(typeof(ValueFormat), nameof(ValueFormat.Name))).Name("text");
                a.Required<string>(PropertyOf<NestedStyleItem, string>(typeof(StyleItem), nameof(StyleItem.Value))).Name("id");
                a.Optional<StyleOptions>(PropertyOf<NestedStyleItem, StyleOptions>(typeof(ValueFormat), nameof(ValueFormat.Border))).Name("layout");
                a.Required<bool?>(PropertyOf<NestedStyleItem, bool?>(typeof(ValueFormat), nameof(ValueFormat.Flag))).Name("multiSelect");
                // WithConverter pairs the nullable enum with an int? representation handled by
                // NullableEnumConverter<JsonValueKind>.
                a.Optional<JsonValueKind?>(PropertyOf<NestedStyleItem, JsonValueKind?>(typeof(ValueFormat), nameof(ValueFormat.Level))).Name("valueType").WithConverter<int?, NullableEnumConverter<JsonValueKind>>();
                a.Many<StyleItem>(PropertyOf<NestedStyleItem, IReadOnlyList<StyleItem>>(typeof(ValueFormat), nameof(ValueFormat.Children))).Name("items");
            }

            internal void ConfigureTransitionValue(TokenMapBuilder<DoubleOrTextValue> a)
            {
                // A JSON float such as 1.5 fills DoubleValue, and a JSON string such as "auto"
                // fills TextValue, so one DoubleOrTextValue holds either form depending on the
                // token type met.
                a.AddToken(JTokenType.Float).Required<double?>((Expression<Func<DoubleOrTextValue, double?>>) (e => e.DoubleValue));
                a.AddToken(JTokenType.String).Required<string>((Expression<Func<DoubleOrTextValue, string>>) (e => e.TextValue));
            }

            /// <summary>
            /// Uses the same JSON names and getters as ConfigureStyleProperties, minus transitions,
            /// so list items and nested style items share one shape.
            /// </summary>
            internal void ConfigureListItem(MemberListBuilder<StyleItem> a)
            {
                a.Required<string>(PropertyOf<StyleItem, string>(typeof(StyleItem), nameof(StyleItem.Level))).Name("value");
                a.Required<string>(PropertyOf<StyleItem, string>(typeof(StyleItem), nameof(StyleItem.Key))).Name("icon");
                a.Required<string>(PropertyOf<StyleItem, string>(typeof(ValueFormat), nameof(ValueFormat.Name))).Name("text");
                a.Required<string>(PropertyOf<StyleItem, string>(typeof(StyleItem), nameof(StyleItem.Value))).Name("id");
                a.Optional<StyleOptions>(PropertyOf<StyleItem, StyleOptions>(typeof(ValueFormat), nameof(ValueFormat.Border))).Name("layout");
                a.Required<bool?>(PropertyOf<StyleItem, bool?>(typeof(ValueFormat), nameof(ValueFormat.Flag))).Name("multiSelect");
                a.Optional<JsonValueKind?>(PropertyOf<StyleItem, JsonValueKind?>(typeof(ValueFormat), nameof(ValueFormat.Level))).Name("valueType").WithConverter<int?, NullableEnumConverter<JsonValueKind>>();
                // Each entry of items is itself a StyleItem, so item lists can nest inside items.
                a.Many<StyleItem>(PropertyOf<StyleItem, IReadOnlyList<StyleItem>>(typeof(ValueFormat), nameof(ValueFormat.Children))).Name("items");
            }

            /// <summary>
            /// Uses direct lambdas rather than PropertyOf, so the compiler checks each property
            /// against StyleDefinition.
            /// </summary>
            internal void ConfigureColumnProperties(MemberListBuilder<StyleDefinition> a)
            {
                a.Required<string>((Expression<Func<StyleDefinition, string>>) (e => e.Title)).Name("name");
                a.Required<string>((Expression<Func<StyleDefinition, string>>) (e => e.Subtitle)).Name("displayName");
                a.Required<string>((Expression<Func<StyleDefinition, string>>) (e => e.Footer)).Name("formatter");
                // The size value can be a number or a string; its token map comes from
                // ConfigureSizeValue through a callback cached the same way as the transitions
                // one.
                a.Optional<DoubleOrTextValue>((Expression<Func<StyleDefinition, DoubleOrTextValue>>) (e => e.Format)).Name("size").Configure(ConfigureSizeValueCallback ?? (ConfigureSizeValueCallback = new Action<TokenMapBuilder<DoubleOrTextValue>>(Instance.ConfigureSizeValue)));
                a.Required<bool?>((Expression<Func<StyleDefinition, bool?>>) (e => e.Visible)).Name("visible");
            }

            internal void ConfigureSizeValue(TokenMapBuilder<DoubleOrTextValue> a)
            {
                a.AddToken(JTokenType.Float).Required<double?>((Expression<Func<DoubleOrTextValue, double?>>) (e => e.DoubleValue));
                a.AddToken(JTokenType.String).Required<string>((Expression<Func<DoubleOrTextValue, string>>) (e => e.TextValue));
            }

            internal void ConfigureColorSchemeProperties(MemberListBuilder<StyleSection> a)
            {
                a.Required<string>(PropertyOf<StyleSection, string>(typeof(StyleSection), nameof(StyleSection.Name))).Name("name");
                // Each colors element is a StringCollectionData whose token map comes from
                // ConfigureColorList, making colors a list of string arrays such as
                // [["red","blue"]].
                a.Many<StringCollectionData>(PropertyOf<StyleSection, IReadOnlyList<StringCollectionData>>(typeof(StyleSection), nameof(StyleSection.Items))).Name("colors").Configure(ConfigureColorListAction ?? (ConfigureColorListAction = new Action<TokenMapBuilder<StringCollectionData>>(Instance.ConfigureColorList)));
                a.Required<bool?>(PropertyOf<StyleSection, bool?>(typeof(StyleSection), nameof(StyleSection.Visible))).Name("needScaleColor");
            }

            internal void ConfigureColorList(TokenMapBuilder<StringCollectionData> a)
            {
                // Only the array token type is registered here, and the array's strings fill
                // Items.
                a.AddToken(JTokenType.Array).Many<string>((Expression<Func<StringCollectionData, IReadOnlyList<string>>>) (e => e.Items));
            }

            internal void ConfigureLayoutProperties(MemberListBuilder<StyleOptions> a)
            {
                // Both enums go through an int? representation via NullableEnumConverter, as
                // valueType does.
                a.Optional<TextOrientation?>((Expression<Func<StyleOptions, TextOrientation?>>) (e => e.Horizontal)).Name("direction").WithConverter<int?, NullableEnumConverter<TextOrientation>>();
                a.Optional<ContainerDisplayMode?>((Expression<Func<StyleOptions, ContainerDisplayMode?>>) (e => e.Vertical)).Name("displayAs").WithConverter<int?, NullableEnumConverter<ContainerDisplayMode>>();
                a.Required<bool?>((Expression<Func<StyleOptions, bool?>>) (e => e.Wrapped)).Name("collapsible");
            }

            /// <summary>
            /// First, Second and Third map to hour, minute and second, so
            /// {"hour":9,"minute":30,"second":0} gives First 9, Second 30 and Third 0.
            /// </summary>
            internal void ConfigureTimeProperties(MemberListBuilder<Triplet> a)
            {
                a.Required<int?>((Expression<Func<Triplet, int?>>) (e => e.First)).Name("hour");
                a.Required<int?>((Expression<Func<Triplet, int?>>) (e => e.Second)).Name("minute");
                a.Required<int?>((Expression<Func<Triplet, int?>>) (e => e.Third)).Name("second");
            }

            internal void ConfigureOptionProperties(MemberListBuilder<CellDetail> a)
            {
                a.Required<string>((Expression<Func<CellDetail, string>>) (e => e.Text)).Name("text");
                // An option's value may be a number or a string, resolved by ConfigureItemValue
                // through its own cached callback.
                a.Optional<DoubleOrTextValue>((Expression<Func<CellDetail, DoubleOrTextValue>>) (e => e.Value)).Name("value").Configure(ConfigureItemValueCallback ?? (ConfigureItemValueCallback = new Action<TokenMapBuilder<DoubleOrTextValue>>(Instance.ConfigureItemValue)));
            }

            internal void ConfigureItemValue(TokenMapBuilder<DoubleOrTextValue> a)
            {
                a.AddToken(JTokenType.Float).Required<double?>((Expression<Func<DoubleOrTextValue, double?>>) (e => e.DoubleValue));
                a.AddToken(JTokenType.String).Required<string>((Expression<Func<DoubleOrTextValue, string>>) (e => e.TextValue));
            }

            /// <summary>
            /// Width maps to horizontal and Height to vertical, so {"horizontal":4,"vertical":2}
            /// gives Width 4 and Height 2.
            /// </summary>
            internal void ConfigureOffsetProperties(MemberListBuilder<MarginSize> a)
            {
                a.Required<double?>((Expression<Func<MarginSize, double?>>) (e => e.Width)).Name("horizontal");
                a.Required<double?>((Expression<Func<MarginSize, double?>>) (e => e.Height)).Name("vertical");
            }
        }
    }
}
