/*
 * Lets code define named, typed variables and resolve their values for an element, using the
 * element's own stored value or falling back along a chain of elements. ElementVariable.Define
 * registers each variable once in a table shared by the whole process and gives it a generated id
 * and a default value. ElementEnvironment stores one element's values keyed by that id, and null
 * means no value. Each ElementVariableGetter subclass queries an element for its environment and
 * decides what happens when no value is found: it returns the default at once, or walks up the
 * Parent chain or the Container chain until a value turns up or the chain ends.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Views {
	internal sealed class ElementVariable {
		private int _id;
		private string _name;
		private Type _type;
		private object _defaultValue;

		/// <summary>
		/// Shared by every Define call in the program, so a name can be defined only once. The
		/// Variables fields below already hold their names.
		/// </summary>
		private static IDictionary<string, ElementVariable> _variables = new Dictionary<string, ElementVariable>();
		private static IdGenerator<int> _idGenerator = new IdGenerator<int>();

		internal ElementVariable(int id, string name, Type type, object defaultValue) {
			_id = id;
			_name = name;
			_type = type;
			_defaultValue = defaultValue;
		}

		public int Id {
			get {
				return _id;
			}
		}
		public string Name {
			get {
				return _name;
			}
		}
		public Type Type {
			get {
				return _type;
			}
		}
		public object DefaultValue {
			get {
				return _defaultValue;
			}
		}
		
		public static ElementVariable Define(string name, Type type) {
			return Define(name, type, null);
		}
		/// <summary>
		/// A duplicate name throws before an id is generated, so a rejected call uses up no id.
		/// </summary>
		public static ElementVariable Define(string name, Type type, object defaultValue) {
			if (_variables.ContainsKey(name)) {
				throw new ArgumentException("A variable, that has same name, has been defined.");
			}

			int newId = _idGenerator.Generate();

			// Value types never keep a null default. For example, Define("X", typeof(int)) gets a
			// boxed 0, so the getters' (T)variable.DefaultValue cast never has to unbox null for a
			// value-type T. Reference types keep null.
			if (defaultValue == null && type.IsValueType) {
				defaultValue = Activator.CreateInstance(type);
			}

			ElementVariable variable = new ElementVariable(newId, name, type, defaultValue);
			_variables.Add(name, variable);
			return variable;
		}
	}

	internal class ElementEnvironment : IElementEnvironment {
		// static structure---------------------------------
		internal static class Variables {
			/// <summary>
			/// These fields are created together the first time Variables is used, and each takes
			/// its name in the shared table. A later Define with any of these names throws
			/// ArgumentException.
			/// </summary>
			public static readonly ElementVariable Font				= ElementVariable.Define("Font",				typeof(Font),				null);
			public static readonly ElementVariable BackColor		= ElementVariable.Define("BackColor",			typeof(Color),				Color.Empty);
			public static readonly ElementVariable ForeColor		= ElementVariable.Define("ForeColor",			typeof(Color),				Color.Empty);
			public static readonly ElementVariable UITheme			= ElementVariable.Define("UITheme",				typeof(UITheme),				GrapeCity.Framework.Spread.InputMan.CellType.Views.UITheme.Default);
			public static readonly ElementVariable FlatStyle		= ElementVariable.Define("FlatStyle",			typeof(FlatStyle),			System.Windows.Forms.FlatStyle.System);
			public static readonly ElementVariable ContextMenuStrip	= ElementVariable.Define("ContextMenuStrip",	typeof(ContextMenuStrip),	null);
			public static readonly ElementVariable Enabled			= ElementVariable.Define("Enabled",				typeof(bool),				true);
			public static readonly ElementVariable Cursor			= ElementVariable.Define("Cursor",				typeof(Cursor),				null);
			public static readonly ElementVariable RightToLeft		= ElementVariable.Define("RightToLeft",			typeof(RightToLeft),			System.Windows.Forms.RightToLeft.Inherit);
		}

		private ValueTable _values = new ValueTable();

		public ElementEnvironment() {
		}

		/// <summary>
		/// specifed ElementVariable's value.
		/// </summary>
		public virtual object this[ElementVariable variable] {
			get {
				// A null result means this environment holds no value. The getters below treat it
				// as unset and fall back instead of returning it.
				return _values[variable.Id];
			}
			set {
				_values[variable.Id] = value;
			}
		}

		/// <summary>
		/// specifed ElementVariable's value to null.
		/// </summary>
		public virtual void Reset(ElementVariable variable) {
			// Storing null makes the getters treat this variable as unset again, so the value
			// falls back to the default or to an ancestor.
			_values[variable.Id] = null;
		}
	}

	internal abstract class ElementVariableGetter {
		protected ElementVariableGetter() {
		}

		public abstract T Get<T>(IElement element, ElementVariable variable);
	}

	internal sealed class IndependencyElementVariableGetter : ElementVariableGetter {
		public IndependencyElementVariableGetter() {
		}

		public override T Get<T>(IElement element, ElementVariable variable) {
			object v = null;
			if (element != null) {
				// The explicit cast needs every non-null element to implement IChaos, or it throws
				// InvalidCastException. A null Query result counts as "no value" rather than as an
				// error.
				IElementEnvironment environment = ((IChaos)element).Query<IElementEnvironment>();
				if (environment != null) {
					v = environment[variable];
				}
			}

			// No inheritance: a missing value on the element goes straight to the variable's
			// default.
			if (v == null) {
				return (T)variable.DefaultValue;
			} else {
				return (T)v;
			}
		}
	}

	internal sealed class ParentDependencyElementVariableGetter : ElementVariableGetter {
		public ParentDependencyElementVariableGetter() {
		}

		public override T Get<T>(IElement element, ElementVariable variable) {
			object v = null;
			if (element != null) {
				IElementEnvironment environment = ((IChaos)element).Query<IElementEnvironment>();
				if (environment != null) {
					v = environment[variable];
				}
			}

			// The chain walk is done by recursion. If element A has no value and A.Parent is B
			// with a value, B's value is returned. If no element up the chain has one, the call on
			// the final null parent returns the default.
			if (v == null) {
				if (element == null) {
					return (T)variable.DefaultValue;
				} else {
					return Get<T>(element.Parent, variable);
				}
			} else {
				return (T)v;
			}
		}
	}

	internal sealed class ContainerDependencyElementVariableGetter : ElementVariableGetter {
		public ContainerDependencyElementVariableGetter() {
		}

		public override T Get<T>(IElement element, ElementVariable variable) {
			object v = null;
			if (element != null) {
				IElementEnvironment environment = ((IChaos)element).Query<IElementEnvironment>();
				if (environment != null) {
					v = environment[variable];
				}
			}

			if (v == null) {
				if (element == null) {
					return (T)variable.DefaultValue;
				} else {
					// Same walk as the parent-dependent getter, but it follows Container, which
					// must cast to IElement for the recursion to continue.
					return Get<T>((IElement)element.Container, variable);
				}
			} else {
				return (T)v;
			}
		}
	}

	internal sealed class DefaultValueParentDependencyElementVariableGetter : ElementVariableGetter {
		public DefaultValueParentDependencyElementVariableGetter() {
		}

		public override T Get<T>(IElement element, ElementVariable variable) {
			object v = null;
			if (element != null) {
				IElementEnvironment environment = ((IChaos)element).Query<IElementEnvironment>();
				if (environment != null) {
					v = environment[variable];
				}
			}

			// A stored value equal to the default is treated like no value. For example, a child
			// whose BackColor is Color.Empty still takes its parent's BackColor instead of
			// reporting Empty.
			if (v == null || object.Equals(v, variable.DefaultValue)) {
				if (element == null) {
					return (T)variable.DefaultValue;
				} else {
					return Get<T>(element.Parent, variable);
				}
			} else {
				return (T)v;
			}
		}
	}
}
