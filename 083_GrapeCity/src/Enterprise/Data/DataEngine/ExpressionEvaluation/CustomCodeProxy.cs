/*
 * Resolves names used by custom code against three sources in a fixed order. GetValue checks the
 * named values given at construction first, then the instance when present, then the module.
 * Invoke skips the named values, tries the instance, and falls back to the module. A null result
 * from the instance counts as not found, so lookup moves on, and any exception from the module's
 * Invoke becomes null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation
{
    internal sealed class CustomCodeProxy : MarshalByRefObject, IDynamicObject
    {
        readonly IDictionary<string, object> _instances;
        private readonly IDynamicObject _instance;
        private readonly IDynamicObject _module;

        public CustomCodeProxy(
            IDynamicObject instance, 
            IEnumerable<KeyValuePair<string, object>> instances,
            IDynamicObject module)
        {
            _instance = instance;
            // Duplicate keys make ToDictionary throw here, and each value is wrapped once, at
            // construction, rather than on every lookup.
            _instances = instances.ToDictionary(t => t.Key, t => ProxyObject.Wrap(t.Value));
            _module = module;
        }

        public object GetValue(string name)
        {
            if (_instances.TryGetValue(name, out var val))
                return val;

            if (_instance != null)
            {
                var value = _instance.GetValue(name);
                if (value != null)
                    return value;
            }

            return _module.GetValue(name);
        }

        public object Invoke(string name, object[] args)
        {
            if (_instance != null)
            {
                var value = _instance.Invoke(name, args);
                if (value != null)
                    return value;
            }

            try
            {
                return _module.Invoke(name, args);
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
