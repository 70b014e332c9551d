/*
 * Joins the compiled Code instance, the named class instances and the module functions into one
 * IDynamicObject. It resolves each name in a fixed order. Named instances are wrapped by
 * ProxyObject.Wrap, so most plain objects are reached by reference.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using GrapeCity.Enterprise.Data.Expressions.Evaluation;

namespace GrapeCity.QuaveRen.Core.Scripting.Remote
{
    internal sealed class CustomCodeProxy : MarshalByRefObject, IDynamicObject
    {
        private readonly IDictionary<string, object> _instances;
        private readonly IDynamicObject _instance;
        private readonly IDynamicObject _module;

        public static IDynamicObject CreateCustomCodeModule(
          object instance,
          IDictionary<string, object> instances,
          IEnumerable<Assembly> assemblies)
        {
            var module = FrameworkInvoke.LoadModule(assemblies);
            // The code instance gets an empty string as its page report Guid. ProxyObject writes
            // it into any Guid property before each call.
            return new CustomCodeProxy(
              instance != null
                ? new ProxyObject(instance, string.Empty)
                : null, instances, module);
        }

        public CustomCodeProxy(
          IDynamicObject instance,
          IEnumerable<KeyValuePair<string, object>> instances,
          IDynamicObject module)
        {
            _instance = instance;
            _instances = instances.ToDictionary(t => t.Key, t => ProxyObject.Wrap(t.Value), StringComparer.OrdinalIgnoreCase);
            _module = module;
        }

        /// <summary>
        /// The order is named instances, then a non-null value from the code instance, then the
        /// modules. An instance named like a property of Code hides that property.
        /// </summary>
        public object GetValue(string name)
        {
            if (_instances.TryGetValue(name, out var value))
                return value;

            if (_instance != null)
            {
                value = _instance.GetValue(name);
                if (value != null)
                    return value;
            }

            return _module.GetValue(name);
        }

        /// <summary>
        /// Named instances are not consulted here. A null result from the code instance falls
        /// through to the modules, and any exception there becomes null.
        /// </summary>
        public object Invoke(string name, object[] args)
        {
            if (_instance != null)
            {
                var result = _instance.Invoke(name, args);
                if (result != null)
                    return result;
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
