/*
 * Wraps an arbitrary object so expression code can reach its members by name through
 * DynamicDispatch. Results pass back through Wrap. Wrap returns values of enum, value or primitive
 * type, arrays of those, and MarshalByRefObject instances unchanged, and wraps anything else in a
 * new proxy.
 */
using System;
using System.Reflection;
using System.Security;
using GrapeCity.Enterprise.Data.Expressions.Evaluation;

namespace GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation
{
    internal sealed class ProxyObject: MarshalByRefObject, IDynamicObject
    {
        private readonly object _instance;
        private readonly string _pageReportGuid;

        public ProxyObject(object instance, string pageReportGuid)
        {
            if(instance == null)
                throw new ArgumentNullException("instance");
            _instance = instance;
            _pageReportGuid = pageReportGuid;
        }

        public object GetValue(string name)
        {
            try
            {
                // A member read passes no arguments, and any failure is reported as null.
                return Wrap(DynamicDispatch.Invoke(name, _instance, null));
            }
            catch(Exception)
            {
                return null;
            }
        }

        public object Invoke(string name, object[] args)
        {
            try
            {
                // If the wrapped type has a public Guid property, it is set to the stored report
                // guid before every call; proxies created by Wrap store null here.
                var guidProp = _instance.GetType().GetTypeInfo().GetProperty("Guid");
                if(guidProp != null)
                {
                    guidProp.SetValue(_instance, _pageReportGuid, null);
                }
                return Wrap(DynamicDispatch.Invoke(name, _instance, args));
            }
            catch(SecurityException)
            {
                throw;
            }
            catch(Exception)
            {
                return null;
            }
        }

        public static object Wrap(object value)
        {
            if(value == null)
                return null;
            var t = value.GetType();
            if(IsSerializable(t))
                return value;
            if(t.IsArray && IsSerializable(t.GetElementType()))
                return value;
            if(value is MarshalByRefObject)
                return value;
            return new ProxyObject(value, null);
        }

        private static bool IsSerializable(Type type)
        {
            return type.GetTypeInfo().IsEnum || type.GetTypeInfo().IsValueType || DynamicDispatch.IsPrimitive(type);
        }
    }
}
