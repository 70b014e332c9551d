/*
 * Exposes any object to expression evaluation by name through DynamicDispatch. Results are
 * returned as they are or wrapped again, and failures become null.
 */
using System;
using System.Reflection;
using System.Security;
using GrapeCity.Enterprise.Data.Expressions.Evaluation;

namespace GrapeCity.QuaveRen.Core.Scripting.Remote
{
    internal sealed class ProxyObject : MarshalByRefObject, IDynamicObject
    {
        private readonly object _instance;
        private readonly string _pageReportGuid;

        public ProxyObject(object instance, string pageReportGuid)
        {
            if (instance == null)
                throw new ArgumentNullException(nameof(instance));

            _instance = instance;
            _pageReportGuid = pageReportGuid;
        }

        public object GetValue(string name)
        {
            try
            {
                return Wrap(
                  DynamicDispatch.Invoke(name, _instance, null));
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
                // Before each call, a public Guid property on the target receives the stored page
                // report Guid. That Guid is null for objects created by Wrap.
                var pi = _instance.GetType().GetTypeInfo().GetProperty("Guid");
                if (pi != null)
                    pi.SetValue(_instance, _pageReportGuid, null);

                return Wrap(DynamicDispatch.Invoke(name, _instance, args));
            }
            catch (SecurityException)
            {
                throw;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Returns enums, value types and types DynamicDispatch counts as primitive unchanged. So
        /// are arrays of those and MarshalByRefObject instances. Anything else is wrapped in a new
        /// ProxyObject with a null Guid.
        /// </summary>
        public static object Wrap(object value)
        {
            if (value == null) return null;
            var type = value.GetType();

            if (IsSerializable(type))
                return value;

            if (type.IsArray && IsSerializable(type.GetElementType()))
                return value;

            if (value is MarshalByRefObject)
                return value;

            return new ProxyObject(value, null);
        }

        private static bool IsSerializable(Type type)
        {
            return type.GetTypeInfo().IsEnum ||
              type.GetTypeInfo().IsValueType ||
              DynamicDispatch.IsPrimitive(type);
        }
    }
}
