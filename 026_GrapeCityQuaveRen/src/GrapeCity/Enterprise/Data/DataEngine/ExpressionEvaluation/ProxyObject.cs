using System;
using GrapeCity.Enterprise.Data.DataEngine.Extensions;

namespace GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation
{
    /// <devdoc>
    ///    <para>
    ///       Fields and methods in the ProxyObject class are used to proxy/wrap an object.
    ///    </para>
    /// </devdoc>
    sealed class ProxyObject : MarshalByRefObject, IDynamicObject
    {
        readonly object _instance;
        readonly string _pageReportGuid;

        /// <summary>
        /// The instance must not be null; pageReportGuid may be null, as Wrap passes it.
        /// </summary>
        public ProxyObject(object instance, string pageReportGuid)
        {
            if (instance == null)
            {
                throw new ArgumentNullException("instance");
            }

            _instance = instance;
            _pageReportGuid = pageReportGuid;
        }

        public object GetValue(string name)
        {
            try
            {
                return Wrap(DynamicDispatch.Invoke(name, _instance, null));
            }
            catch (Exception)
            {
                return null;
            }
        }

        public object Invoke(string name, object[] args)
        {
            try
            {
                // If the wrapped object exposes a writable Guid property, it is set before every
                // call so the method sees the current page report's value.
                var propInfo = _instance.GetType().GetTypeInfo().GetProperty("Guid");

                if (propInfo != null)
                {
                    propInfo.SetValue(_instance, _pageReportGuid, null);
                }

                return Wrap(DynamicDispatch.Invoke(name, _instance, args));
            }
            catch (System.Security.SecurityException)
            {
                // Security exceptions are rethrown with their stack intact; every other failure is
                // swallowed and becomes null.
                throw; // Allow the full stack trace so we know which function is called.
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Values that can cross an application domain by value are returned as is; other objects
        /// are wrapped so their members are reached through this proxy.
        /// </summary>
        public static object Wrap(object value)
        {
            if (value == null) return null;

            var type = value.GetType();

            // If the type is primitive, then simply return the value

            if (IsSerializable(type))
                return value;

            // Arrays are passed through only when their elements are by-value types; an array of
            // reference objects is wrapped as a whole.
            if (type.IsArray && IsSerializable(type.GetElementType()))
                return value;

            // Otherwise, return the object wrapped in a proxy
            // so that values and methods can be invoked
            // without crippling cross-AppDomain method calls
            // that would cause the Fields!x.y.Value syntax to crash.

            // However, a new ProxyObject cannot be created for an already proxied object, otherwise
            // the stack overflows due to the if-else being replaced by an if-if-else-else ad infinitum.

            if (value is MarshalByRefObject)
                return value;

            // Nested wrapped objects carry no page report Guid.
            return new ProxyObject(value, null);
        }

        static bool IsSerializable(Type type)
        {
            // Enums and all value types count as serializable here, so any struct, including one
            // holding references, is returned unwrapped.
            return type.GetTypeInfo().IsEnum || type.GetTypeInfo().IsValueType || DynamicDispatch.IsPrimitive(type);
        }
    }
}
