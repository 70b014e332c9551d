/*
 * Resolves member names used by custom code across three sources: named instances first, then an
 * optional instance object, then the module. Named instance values are wrapped by ProxyObject.Wrap
 * at construction and looked up without regard to case. Deriving from MarshalByRefObject lets
 * callers in another application domain use the proxy by reference.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Enterprise.Data.Expressions.Evaluation;

namespace GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation
{
    internal sealed class CustomCodeProxy: MarshalByRefObject, IDynamicObject
    {
        private readonly IDictionary<string, object> _instances;
        private readonly IDynamicObject _instance;
        private readonly IDynamicObject _module;

        public CustomCodeProxy(IDynamicObject instance, IEnumerable<KeyValuePair<string, object>> instances, IDynamicObject module)
        {
            _instance = instance;
            _instances = instances.ToDictionary(t => t.Key, t => ProxyObject.Wrap(t.Value), StringComparer.OrdinalIgnoreCase);
            _module = module;
        }

        public object GetValue(string name)
        {
            object result;
            // A registered name wins even when its stored value is null.
            if(_instances.TryGetValue(name, out result))
                return result;
            if(_instance != null)
            {
                result = _instance.GetValue(name);
                // A null from the instance counts as not found, so a member that returns null
                // falls through to the module.
                if(result != null)
                    return result;
            }
            return _module.GetValue(name);
        }

        /// <summary>
        /// Instance methods win over module methods. Module failures are thrown.
        /// </summary>
        public object Invoke(string name, object[] args)
        {
            if(_instance != null)
            {
                var result = _instance.Invoke(name, args);
                // The same null rule as in GetValue applies: a null result passes the call on to
                // the module.
                if(result != null)
                    return result;
            }
            try
            {
                return _module.Invoke(name, args);
            }
            catch(Exception)
            {
                throw;
            }
        }
    }
}
