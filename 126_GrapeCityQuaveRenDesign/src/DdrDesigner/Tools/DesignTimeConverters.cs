/*
 * Orders and fills choices in the property grid. OrderedExpandableObjectConverter expands a value
 * into its properties, sorted by OrderIndexAttribute; properties without the attribute rank as
 * index 0. UprightTextModeExpressionInfoConverter gives its base enum-expression converter three
 * fixed names and a default expression.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.PageReportModel.DV;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{

    internal class OrderedExpandableObjectConverter : ExpandableObjectConverter
    {
        public override bool GetPropertiesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context,
            object value, Attribute[] attributes)
        {
            // The descriptors are sorted again on each call, using the shared comparer below.
            return TypeDescriptor.GetProperties(value, attributes)
                .Sort(PropertyOrderComparer.Instance);
        }

        private class PropertyOrderComparer : IComparer
        {
            public static readonly PropertyOrderComparer Instance = new PropertyOrderComparer();

            public int Compare(object x, object y)
            {
                // Items that are not property descriptors compare as equal, so the comparer gives
                // them no rank.
                if (!(x is PropertyDescriptor a)
                    || !(y is PropertyDescriptor b))
                {
                    return 0;
                }

                // If several OrderIndexAttributes are present, the last one wins; with none, the
                // index is 0. For example, indexes 3 and 1 give 3 - 1 = 2, so the index-1 property
                // comes first.
                var orderIndex1 = a.Attributes.OfType<OrderIndexAttribute>().LastOrDefault();
                var i1 = orderIndex1 != null ? orderIndex1.Index : 0;
                var orderIndex2 = b.Attributes.OfType<OrderIndexAttribute>().LastOrDefault();
                var i2 = orderIndex2 != null ? orderIndex2.Index : 0;
                return i1 - i2;
            }
        }
    }

    /// <summary>
    /// Sets a property's place in OrderedExpandableObjectConverter's list; a lower index comes
    /// first.
    /// </summary>
    internal class OrderIndexAttribute : Attribute
    {
        public OrderIndexAttribute(int index) { Index = index; }

        public int Index { get; private set; }
    }

    internal sealed class UprightTextModeExpressionInfoConverter : ExtendedEnumExpressionInfoConverter
    {
        /// <summary>
        /// These names are the fixed choices; the base converter reads them through GetPseudoEnums.
        /// </summary>
        private static string[] _pseudoEnumValues = {"None", "Digits", "DigitsAndLatinLetters"};
        protected override string[] GetPseudoEnums()
        {
            return _pseudoEnumValues;
        }

        protected override ExpressionInfo GetDefaultExpression(ITypeDescriptorContext context)
        {
            return DesignerDefaults.UprightInVerticalText;
        }
    }
}
