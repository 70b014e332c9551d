/*
 * Converters for axis grid entries that check typed values against limits. LabelRowCountConverter
 * turns text into a row count within an overridable range. MaxConverter and MinConverter parse
 * expressions through DoubleExpressionInfoConverter. They then reject a constant bound that
 * crosses the axis's other bound, which they read from the AxisDesigner being edited.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart.Designers;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Design.Win.Internal;
using GrapeCity.QuaveRen.Core.Rendering;
using GrapeCity.QuaveRen.PageReportModel.DV;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart
{
    internal class LabelRowCountConverter : TypeConverter
    {
        /// <summary>
        /// Inclusive bounds. Subclasses can override them to reuse the same parsing with another
        /// range.
        /// </summary>
        protected virtual int MinValue { get; } = 1;

        protected virtual int MaxValue { get; } = 10;

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            switch (value)
            {
                case string str:
                    // int.TryParse here uses the current culture, not the culture argument.
                    // Example: "3" returns 3, "0" or "11" throws ArgumentOutOfRangeException with
                    // the 1 to 10 range in its message, and "x" throws ArgumentException.
                    if (int.TryParse(str, out var rowCount))
                    {
                        if (rowCount < MinValue || rowCount > MaxValue)
                        {
                            throw new ArgumentOutOfRangeException(nameof(value),
                                string.Format(Ddr.Resources.InvalidRange, MinValue, MaxValue));
                        }

                        return rowCount;
                    }

                    throw new ArgumentException(CommonResources.InvalidIntegerValue);
            }

            // Values that are not strings are left to the base TypeConverter.
            return base.ConvertFrom(context, culture, value);
        }
    }

    internal class MaxConverter : DoubleExpressionInfoConverter
    {
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            var res =  base.ConvertFrom(context, culture,value) as ExpressionInfo;
            // An empty result returns at once, so clearing Max is always accepted.
            if (res?.IsEmptyString==true) return res;
            var minExpr = (context.Instance as AxisDesigner).Component.Min;
            // The check is skipped when Min is null or empty, when the context yields no
            // expression evaluator service, or when parsing gave no expression. context.Instance
            // must be an AxisDesigner.
            if (minExpr?.IsEmptyString != false || !(DesignerHelpers.GetServiceFromTypeDescriptorContext(typeof(IExpressionEvaluatorService), context) is IExpressionEvaluatorService service) || res==null) return res;

            // Only a constant new value is compared. With Min at 10, typing 5 throws, while 10
            // passes because the test is a strict less-than.
            if (res.IsConstant && DesignerHelpers.Evaluate<double>(service, res) < DesignerHelpers.Evaluate<double>(service, minExpr))
                throw new ArgumentOutOfRangeException();
            return res;
        }
    }
    internal class MinConverter : DoubleExpressionInfoConverter
    {
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            var res = base.ConvertFrom(context, culture, value) as ExpressionInfo;
            if (res?.IsEmptyString == true) return res;
            var maxExpr = (context.Instance as AxisDesigner).Component.Max;
            if (maxExpr?.IsEmptyString != false || !(DesignerHelpers.GetServiceFromTypeDescriptorContext(typeof(IExpressionEvaluatorService), context) is IExpressionEvaluatorService service) || res == null) return res;

            // Mirror of MaxConverter. With Max at 100, typing 150 as Min throws. Equal values
            // pass, and a non-constant Min is accepted without evaluation.
            if (res.IsConstant && DesignerHelpers.Evaluate<double>(service, maxExpr) < DesignerHelpers.Evaluate<double>(service, res))
                throw new ArgumentOutOfRangeException();
            return res;
        }
    }
}
