/*
 * Bundles an icon set expression and five boolean-style value expressions into one object whose
 * properties a designer property grid can show and edit. A new instance starts with the icon set
 * "GrayArrows", Value1 as the true string and Value2 through Value5 as the false string. Each
 * property carries a type converter and the shared expression editor. The icon set property uses
 * the nested converter, which offers a fixed drop-down of icon set names that it builds once and
 * then reuses.
 */
using System;
using System.ComponentModel;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
#nullable enable
    internal sealed class IconSetWrapper
    {
        /// <summary>
        /// Backing fields for the six properties; the constructor fills every one of them, so none
        /// start null under the nullable context.
        /// </summary>
        private ExpressionInfo _iconSet, _value1, _value2, _value3, _value4, _value5;

        internal IconSetWrapper()
        {
            // The default icon set is one of the names the nested converter lists, so the starting
            // value matches an entry in its drop-down.
            _iconSet = ExpressionInfo.FromString("GrayArrows");
            // Only Value1 starts true; Value2 to Value5 start false, using the "True" and "False"
            // strings from bool.TrueString and bool.FalseString.
            _value1 = ExpressionInfo.FromString(bool.TrueString);
            _value2 = ExpressionInfo.FromString(bool.FalseString);
            _value3 = ExpressionInfo.FromString(bool.FalseString);
            _value4 = ExpressionInfo.FromString(bool.FalseString);
            _value5 = ExpressionInfo.FromString(bool.FalseString);
        }

        [TypeConverter(typeof(IconSetExpressionInfoConverter))]
        [Editor(typeof(ExpressionInfoUITypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public ExpressionInfo IconSet { get => _iconSet; set => _iconSet = value; }

        [TypeConverter(typeof(BooleanExpressionInfoConverter))]
        [Editor(typeof(ExpressionInfoUITypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public ExpressionInfo Value1 { get => _value1; set => _value1 = value; }

        [TypeConverter(typeof(BooleanExpressionInfoConverter))]
        [Editor(typeof(ExpressionInfoUITypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public ExpressionInfo Value2 { get => _value2; set => _value2 = value; }

        [TypeConverter(typeof(BooleanExpressionInfoConverter))]
        [Editor(typeof(ExpressionInfoUITypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public ExpressionInfo Value3 { get => _value3; set => _value3 = value; }

        [TypeConverter(typeof(BooleanExpressionInfoConverter))]
        [Editor(typeof(ExpressionInfoUITypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public ExpressionInfo Value4 { get => _value4; set => _value4 = value; }

        [TypeConverter(typeof(BooleanExpressionInfoConverter))]
        [Editor(typeof(ExpressionInfoUITypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public ExpressionInfo Value5 { get => _value5; set => _value5 = value; }

        /// <summary>
        /// Supplies the icon set drop-down: GetStandardValuesSupported turns the list on, and
        /// GetStandardValues passes each name in the array through this converter's
        /// ConvertFromString to produce the offered values.
        /// </summary>
        internal sealed class IconSetExpressionInfoConverter : ExpressionInfoConverterBase
        {
            private StandardValuesCollection? _standardValues;
            public override bool GetStandardValuesSupported(ITypeDescriptorContext? context) => true;

            public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext? context)
            {
                // The collection is built on the first call only and cached in the field, so later
                // calls return the same collection in array order; for example, the 13 names give
                // 13 entries.
                if (_standardValues == null)
                {
                    var list = new object[_standardValuesStrings.Length];
                    int index = 0;
                    foreach (var item in _standardValuesStrings)
                    {
                        list[index++] = ConvertFromString(item);
                    }
                    _standardValues = new StandardValuesCollection(list);
                }

                return _standardValues;
            }

            /// <summary>
            /// Instance field initializers run before any method, so the array is ready when
            /// GetStandardValues first reads it; a name added here shows up in any converter
            /// instance that has not yet cached its list.
            /// </summary>
            private readonly string[] _standardValuesStrings = new[]
            {
                "Checkbox",
                "3TrafficLights",
                "Arrows",
                "Blank",
                "Flags",
                "GrayArrows",
                "Quarters",
                "Ratings",
                "RedToBlack",
                "Signs",
                "Symbols1",
                "Symbols2",
                "TrafficLights",
            };
        }
    }
#nullable restore
}
