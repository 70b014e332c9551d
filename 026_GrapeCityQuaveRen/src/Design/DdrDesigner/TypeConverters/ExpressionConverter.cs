/*
 * Expression converter that maps named standard expressions, declared through
 * StandardExpressionsAttribute on the property, to and from their display names. Text that is not
 * one of the names is parsed by the base converter. Constant results are then checked against the
 * property's ValidatorAttribute by evaluating them with the design-time
 * IExpressionEvaluatorService.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;
using R = GrapeCity.QuaveRen.Design.Resources.CommonResources;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.TypeConverters
{
    class ExpressionConverter : ExpressionInfoConverterBase
    {
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture,
            object value, Type destinationType)
        {
            if (context != null && value is ExpressionInfo && destinationType == typeof(string))
            {
                var attr = context.PropertyDescriptor.Attributes[typeof(StandardExpressionsAttribute)] as StandardExpressionsAttribute;
                if (attr != null)
                {
                    // Finds the name whose mapped expression equals the value. When none matches,
                    // FirstOrDefault yields a default pair with a null key, and the base
                    // conversion is used.
                    var pair = attr.Map.FirstOrDefault(x => Equals(x.Value, value));
                    if (!string.IsNullOrEmpty(pair.Key))
                        return pair.Key;
                }
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            ExpressionInfo expressionInfo;

            // Unlike ConvertTo, this dereferences the context and its property descriptor without
            // checking them for null.
            var attr = context.PropertyDescriptor.Attributes[typeof(StandardExpressionsAttribute)] as StandardExpressionsAttribute;
            if (!(value is string && attr != null && attr.Map.TryGetValue((string)value, out expressionInfo)))
                expressionInfo = base.ConvertFrom(context, culture, value) as ExpressionInfo;

            // Null results and non-constant expressions are returned without validation.
            if (expressionInfo == null || !expressionInfo.IsConstant)
                return expressionInfo;

            var validatorAttr = context.PropertyDescriptor.Attributes[typeof(ValidatorAttribute)] as ValidatorAttribute;
            if (validatorAttr != null)
            {
                var service = context.GetDesignService<IExpressionEvaluatorService>();
                // Validation is skipped when no evaluator service is found; a constant whose
                // evaluated value fails the validator raises an ArgumentException.
                if (service != null)
                {
                    var valueToValidate = service.Evaluate(expressionInfo);
                    if (!validatorAttr.Validate(valueToValidate))
                        throw new ArgumentException(R.InvalidExpressionFormat);
                }
            }

            return expressionInfo;
        }

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            var attr = context.PropertyDescriptor.Attributes[typeof(StandardExpressionsAttribute)] as StandardExpressionsAttribute;
            if (attr == null)
                return base.GetStandardValuesSupported(context);

            // An empty map turns the list off instead of deferring to the base converter.
            return attr.Map.Count > 0;
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            var attr = context.PropertyDescriptor.Attributes[typeof(StandardExpressionsAttribute)] as StandardExpressionsAttribute;
            if (attr == null)
                return base.GetStandardValues(context);

            // Offers the mapped expressions themselves; ConvertTo turns each one back into its
            // name for display.
            return new StandardValuesCollection(attr.Map.Values.ToArray());
        }
    }
}
