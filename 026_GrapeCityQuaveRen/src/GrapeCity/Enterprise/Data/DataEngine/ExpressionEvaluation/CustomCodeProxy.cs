using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation
{
	/// <summary>
	/// Represents a user-defined Code module when it is referenced by a custom running value.
	/// This object is a necessary precaution to avoid accessing an AppDomain-sensitive object
	/// from an incorrect AppDomain.
	/// </summary>
	sealed class CustomCodeProxy : MarshalByRefObject, IDynamicObject
	{
		readonly IDictionary<string, object> _instances;
		readonly IDynamicObject _instance, _module;

		public CustomCodeProxy(IDynamicObject instance, IEnumerable<KeyValuePair<string, object>> instances, IDynamicObject module)
		{
			// The "instance" is an object created using a single instance of the Code class, 
			// which can be referenced as .Consts in expressions.

			_instance = instance;

			// The "instances" are the user-defined object declarations,
			// which can be referenced as whichever Name was assigned to
			// them in the Class Name field.

			_instances = instances.ToDictionary(t => t.Key, t => ProxyObject.Wrap(t.Value));

			// The "module" contains the user-defined functions which do not pertain
			// to the class instances, and are callable directly.

			_module = module;
		}

		public object GetValue(string name)
		{
			// The "name" is whichever name was assigned to the object in the Class Name field.

			object value;
			// A declared object name takes precedence over any member of the same name on the
			// instance or the module.
			if (_instances.TryGetValue(name, out value))
				return value;

			// If the name isn't found, and an instance exists,
			// then check to see if it contains a property by that name.

			if (_instance != null)
			{
				value = _instance.GetValue(name);

				// Return the value if it was successfully resolved.

				if (value != null) return value;
			}

			// When all else fails, try to find a GetValue method in the module (Consts).
			
			return _module.GetValue(name);
		}

		public object Invoke(string name, object[] args)
		{
			// First try invoking a method on the instance.

			if (_instance != null)
			{
				var value = _instance.Invoke(name, args);

				// A method that returns null, or a void method, on the instance is
				// indistinguishable from a miss, so the module method of the same name is then
				// also invoked.
				if (value != null) return value;
			}

			// Then try invoking a method on the prototype module.

			try
			{
				return _module.Invoke(name, args);
			}
			catch (Exception)
			{
				// Any failure in the module call, including an unknown name, surfaces to the
				// expression as an exception.
				throw;
			}
		}
	}
}
