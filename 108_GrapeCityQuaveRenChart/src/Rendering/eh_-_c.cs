/*
 * Reads a property from any object through reflection, using the selector lambda only to get a
 * property name, which is then looked up on the object's runtime type. A null source, a selector
 * that is not a plain property access, or a runtime type without that name all give default(T1).
 */
using System;
using System.Linq.Expressions;
using System.Reflection;

namespace GrapeCity.QuaveRen.Chart.Rendering
{
    [AttributeUsage(AttributeTargets.Property)]
    internal sealed class InternalPropertyAttribute : Attribute
    {
    } 
    
    internal abstract class ExpressionQueryBase
    {
        public static T1 GetPropertyValue<T0, T1>(object source, Expression<Func<T0, T1>> propertySelector)
        {
            if (source == null)
            {
                return default(T1);
            }

            var property = FindProperty<T0, T1>(source, propertySelector);
            if (property != null)
            {
                return (T1)property.GetValue(source);
            }
            return default(T1);
        }

        private static PropertyInfo FindProperty<T0, T1>(object source, Expression<Func<T0, T1>> propertySelector)
        {
            // A value-type property chosen as object, such as x => (object)x.Count, has a Convert
            // node as its body, so it gives null here.
            var memberExpression = propertySelector.Body as MemberExpression;
            if (memberExpression == null)
            {
                return null;
            }

            var propertyInfo = memberExpression.Member as PropertyInfo;
            if (propertyInfo == null)
            {
                return null;
            }

            // The lookup is by name on the runtime type, not on T0.
            return source.GetType().GetProperty(propertyInfo.Name);
        }
    }
}
