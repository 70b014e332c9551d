/*
 * Copies name/value extra fields onto any object through reflection: ApplyExtraFields looks up a
 * public property for each field name and, if it is writable, stores the value after ConvertToType
 * adapts it to the property's type, unwrapping Nullable<T> first.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Valtatia.SMSOrders.Data;

namespace Valtatia.SMSOrders
{
    internal class Helpers
    {

        public Helpers()
        {
        }

        /// <summary>
        /// Fields are applied in enumeration order. A name with no matching property (GetProperty
        /// is case-sensitive) or a read-only property is skipped silently, while a conversion
        /// failure throws and leaves earlier fields already written.
        /// </summary>
        internal static void ApplyExtraFields(object target, IEnumerable<SMSExtraField> extraFields)
        {
            if (target == null)
            {
                throw new ArgumentNullException("target");
            }
            if (extraFields == null)
            {
                throw new ArgumentNullException("extraFields");
            }

            Type targetType = target.GetType();
            foreach (var extraField in extraFields)
            {
                PropertyInfo property = targetType.GetProperty(extraField.FieldName);
                if (property != null && property.CanWrite)
                {
                    property.SetValue(target, ConvertToType(extraField.FieldValue, property.PropertyType));
                }
            }
        }

        private static object ConvertToType(object value, Type targetType)
        {
            bool isNullable = targetType.IsGenericType && targetType.GetGenericTypeDefinition() == typeof(Nullable<>);

            if (value == null && isNullable)
            {
                return null;
            }
            if (isNullable)
            {
                Type underlyingType = Nullable.GetUnderlyingType(targetType);
                return Convert.ChangeType(value, underlyingType);
            }
            return Convert.ChangeType(value, targetType);
        }
    }
}
