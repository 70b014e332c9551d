using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace DataDynamics.JaldaFen.DDExpression
{
	/// <summary>
	/// The evaluator behind <see cref="Expression"/>: the parser pushes operations in postfix order
	/// and <see cref="Execute"/> runs them on a value stack. Names the parser resolves to named
	/// items are fetched through <see cref="GetNamedValue"/> (or the named values given to
	/// Execute) and listed in <see cref="Params"/>. A failure is returned as the exception.
	/// </summary>
	internal sealed class DDEval
	{
		internal delegate void GetNamedValueHandler(string name, out object value);
		internal event GetNamedValueHandler GetNamedValue;

		private sealed class Op
		{
			public Opcodes Code;
			public object Arg;
			public int Count;
		}

		/// <summary>A type on the stack as the target of static members.</summary>
		private sealed class ClassRef
		{
			public Type Type;
		}

		/// <summary>A value that a member chain (name, member, index, call) produced.</summary>
		private sealed class ChainValue
		{
			public object Value;
		}

		private readonly ArrayList m_ops = new ArrayList();
		private readonly ArrayList m_params = new ArrayList();

		internal ArrayList Params => m_params;

		private void Add(Opcodes code, object arg = null, int count = 0)
		{
			m_ops.Add(new Op { Code = code, Arg = arg, Count = count });
		}

		public void PushOp(Opcodes code) => Add(code);
		public void PushValue(object value) => Add(Opcodes.Value, value);
		public void PushCast(Type type) => Add(Opcodes.Cast, type);
		public void PushTypeName(Type type) => Add(Opcodes.TypeName, type);
		public void PushTypeOf(Type type) => Add(Opcodes.TypeOf, type);
		public void PushArrayAccess(int count) => Add(Opcodes.ArrayAccess, null, count);
		public void PushInvoke(string name, int count) => Add(Opcodes.Invoke, name, count);
		public void PushClassName(Type type) => Add(Opcodes.Class, type);
		public void PushGetMember(string name) => Add(Opcodes.GetMember, name);
		public void PushCreateObject(int count) => Add(Opcodes.CreateObject, null, count);

		public void PushNamedItem(string name)
		{
			m_params.Add(name);
			Add(Opcodes.NamedItem, name);
		}

		public object Execute(object thisObject, ArrayList namedItems, ArrayList namedValues)
		{
			try
			{
				var stack = new Stack();
				foreach (Op op in m_ops)
					Run(op, stack, thisObject, namedItems, namedValues);
				return stack.Count == 0 ? null : Unwrap(stack.Pop());
			}
			catch (TargetInvocationException e)
			{
				return e.InnerException ?? e;
			}
			catch (Exception e)
			{
				return e;
			}
		}

		private static object Unwrap(object value)
		{
			var chain = value as ChainValue;
			if (chain != null)
				return chain.Value;
			if (value is ClassRef)
				throw new InvalidOperationException("A type name is not a value: " + ((ClassRef)value).Type);
			return value;
		}

		private static object[] PopArgs(Stack stack, int count)
		{
			var args = new object[count];
			for (int i = count - 1; i >= 0; i--)
				args[i] = Unwrap(stack.Pop());
			return args;
		}

		private void Run(Op op, Stack stack, object thisObject, ArrayList namedItems, ArrayList namedValues)
		{
			switch (op.Code)
			{
				case Opcodes.Value:
				case Opcodes.TypeName:
				case Opcodes.TypeOf:
					stack.Push(op.Arg);
					return;
				case Opcodes.This:
					stack.Push(new ChainValue { Value = thisObject });
					return;
				case Opcodes.Class:
					stack.Push(new ClassRef { Type = (Type)op.Arg });
					return;
				case Opcodes.NamedItem:
					stack.Push(new ChainValue { Value = FetchNamed((string)op.Arg, namedItems, namedValues) });
					return;
				case Opcodes.GetMember:
					stack.Push(new ChainValue { Value = GetMember(stack.Pop(), (string)op.Arg) });
					return;
				case Opcodes.ArrayAccess:
				{
					object[] indexes = PopArgs(stack, op.Count);
					stack.Push(new ChainValue { Value = Index(Unwrap(stack.Pop()), indexes) });
					return;
				}
				case Opcodes.Invoke:
				{
					object[] args = PopArgs(stack, op.Count);
					stack.Push(new ChainValue { Value = Invoke(stack, thisObject, (string)op.Arg, args) });
					return;
				}
				case Opcodes.CreateObject:
				{
					var type = (Type)stack.Pop();
					object[] args = PopArgs(stack, op.Count);
					stack.Push(Activator.CreateInstance(type, args));
					return;
				}
				case Opcodes.Cast:
					stack.Push(Cast(Unwrap(stack.Pop()), (Type)op.Arg));
					return;
				case Opcodes.ReverseSign:
					stack.Push(Arithmetic(Opcodes.Sub, 0, Unwrap(stack.Pop())));
					return;
				case Opcodes.Cond_Not:
					stack.Push(!Convert.ToBoolean(Unwrap(stack.Pop()), CultureInfo.InvariantCulture));
					return;
				case Opcodes.BitwiseComplement:
					stack.Push(~Convert.ToInt64(Unwrap(stack.Pop()), CultureInfo.InvariantCulture));
					return;
				case Opcodes.IfTrue:
				{
					object whenFalse = Unwrap(stack.Pop());
					object whenTrue = Unwrap(stack.Pop());
					stack.Push(Convert.ToBoolean(Unwrap(stack.Pop()), CultureInfo.InvariantCulture) ? whenTrue : whenFalse);
					return;
				}
				case Opcodes.Is:
				case Opcodes.As:
				{
					var type = (Type)stack.Pop();
					object value = Unwrap(stack.Pop());
					bool isType = value != null && type.IsInstanceOfType(value);
					stack.Push(op.Code == Opcodes.Is ? (object)isType : (isType ? value : null));
					return;
				}
				default:
				{
					object right = Unwrap(stack.Pop());
					object left = Unwrap(stack.Pop());
					stack.Push(Binary(op.Code, left, right));
					return;
				}
			}
		}

		private object FetchNamed(string name, ArrayList namedItems, ArrayList namedValues)
		{
			if (namedItems != null)
			{
				int index = namedItems.IndexOf(name);
				if (index >= 0)
					return namedValues[index];
			}
			if (GetNamedValue == null)
				throw new InvalidOperationException(GrapeCity.QuaveRen.Resources.DDExpressionException1);
			object value;
			GetNamedValue(name, out value);
			return value;
		}

		private static object GetMember(object target, string name)
		{
			const BindingFlags flags = BindingFlags.Public | BindingFlags.IgnoreCase;
			var classRef = target as ClassRef;
			Type type = classRef != null ? classRef.Type : Unwrap(target)?.GetType();
			object instance = classRef != null ? null : Unwrap(target);
			if (type == null)
				throw new NullReferenceException(name);
			BindingFlags kind = classRef != null ? BindingFlags.Static : BindingFlags.Instance;
			PropertyInfo property = type.GetProperties(flags | kind).FirstOrDefault(p => string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase) && p.GetIndexParameters().Length == 0);
			if (property != null)
				return property.GetValue(instance, null);
			FieldInfo field = type.GetField(name, flags | kind);
			if (field != null)
				return field.GetValue(instance);
			throw new MissingMemberException(type.FullName, name);
		}

		private static object Index(object target, object[] indexes)
		{
			if (target == null)
				throw new NullReferenceException();
			var array = target as Array;
			if (array != null)
				return array.GetValue(indexes.Select(i => Convert.ToInt64(i, CultureInfo.InvariantCulture)).ToArray());
			var text = target as string;
			if (text != null && indexes.Length == 1)
				return text[Convert.ToInt32(indexes[0], CultureInfo.InvariantCulture)];
			return Call(target.GetType(), target, "get_Item", indexes);
		}

		/// <summary>
		/// A call takes the value below its arguments as its target when that value came from a
		/// member chain and has such a method; a bare call goes to the this object.
		/// </summary>
		private static object Invoke(Stack stack, object thisObject, string name, object[] args)
		{
			if (stack.Count > 0)
			{
				object below = stack.Peek();
				var classRef = below as ClassRef;
				if (classRef != null)
				{
					stack.Pop();
					return Call(classRef.Type, null, name, args);
				}
				var chain = below as ChainValue;
				if (chain != null && chain.Value != null && FindMethod(chain.Value.GetType(), name, args, BindingFlags.Instance) != null)
				{
					stack.Pop();
					return Call(chain.Value.GetType(), chain.Value, name, args);
				}
			}
			if (thisObject == null)
				throw new MissingMethodException(name);
			return Call(thisObject.GetType(), thisObject, name, args);
		}

		private static MethodInfo FindMethod(Type type, string name, object[] args, BindingFlags kind)
		{
			return type.GetMethods(BindingFlags.Public | kind)
				.Where(m => string.Equals(m.Name, name, StringComparison.OrdinalIgnoreCase) && m.GetParameters().Length == args.Length)
				.OrderByDescending(m => m.GetParameters().Select((p, i) => args[i] != null && p.ParameterType.IsInstanceOfType(args[i]) ? 1 : 0).Sum())
				.FirstOrDefault();
		}

		private static object Call(Type type, object instance, string name, object[] args)
		{
			MethodInfo method = FindMethod(type, name, args, instance == null ? BindingFlags.Static : BindingFlags.Instance);
			if (method == null)
				throw new MissingMethodException(type.FullName, name);
			ParameterInfo[] parameters = method.GetParameters();
			var converted = new object[args.Length];
			for (int i = 0; i < args.Length; i++)
				converted[i] = Cast(args[i], parameters[i].ParameterType);
			return method.Invoke(instance, converted);
		}

		private static object Cast(object value, Type type)
		{
			if (value == null || type.IsInstanceOfType(value))
				return value;
			Type target = Nullable.GetUnderlyingType(type) ?? type;
			if (target.IsEnum)
				return Enum.ToObject(target, value);
			return Convert.ChangeType(value, target, CultureInfo.InvariantCulture);
		}

		private static bool IsNumber(object value)
		{
			return value is byte || value is sbyte || value is short || value is ushort || value is int || value is uint
				|| value is long || value is ulong || value is float || value is double || value is decimal || value is char;
		}

		private static object Binary(Opcodes code, object left, object right)
		{
			switch (code)
			{
				case Opcodes.Cond_And:
					return Convert.ToBoolean(left, CultureInfo.InvariantCulture) && Convert.ToBoolean(right, CultureInfo.InvariantCulture);
				case Opcodes.Cond_Or:
					return Convert.ToBoolean(left, CultureInfo.InvariantCulture) || Convert.ToBoolean(right, CultureInfo.InvariantCulture);
				case Opcodes.Equal:
					return AreEqual(left, right);
				case Opcodes.NotEqual:
					return !AreEqual(left, right);
				case Opcodes.Less:
					return Compare(left, right) < 0;
				case Opcodes.LessEqual:
					return Compare(left, right) <= 0;
				case Opcodes.Greater:
					return Compare(left, right) > 0;
				case Opcodes.GreaterEqual:
					return Compare(left, right) >= 0;
				case Opcodes.And:
				case Opcodes.Or:
				case Opcodes.Xor:
					if (left is bool && right is bool)
						return code == Opcodes.And ? (bool)left & (bool)right : code == Opcodes.Or ? (bool)left | (bool)right : (bool)left ^ (bool)right;
					long a = Convert.ToInt64(left, CultureInfo.InvariantCulture), b = Convert.ToInt64(right, CultureInfo.InvariantCulture);
					return code == Opcodes.And ? a & b : code == Opcodes.Or ? a | b : a ^ b;
				case Opcodes.ShiftLeft:
					return Convert.ToInt64(left, CultureInfo.InvariantCulture) << Convert.ToInt32(right, CultureInfo.InvariantCulture);
				case Opcodes.ShiftRight:
					return Convert.ToInt64(left, CultureInfo.InvariantCulture) >> Convert.ToInt32(right, CultureInfo.InvariantCulture);
				default:
					return Arithmetic(code, left, right);
			}
		}

		private static object Arithmetic(Opcodes code, object left, object right)
		{
			if (code == Opcodes.Add && (left is string || right is string))
				return Convert.ToString(left, CultureInfo.CurrentCulture) + Convert.ToString(right, CultureInfo.CurrentCulture);
			if (left is DateTime && right is TimeSpan)
				return code == Opcodes.Add ? (DateTime)left + (TimeSpan)right : (DateTime)left - (TimeSpan)right;
			if (left is DateTime && right is DateTime && code == Opcodes.Sub)
				return (DateTime)left - (DateTime)right;
			if (!IsNumber(left) || !IsNumber(right))
				throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, "Operator {0} cannot be applied to '{1}' and '{2}'", code, left, right));
			if (left is double || right is double || left is float || right is float)
			{
				double a = Convert.ToDouble(left, CultureInfo.InvariantCulture), b = Convert.ToDouble(right, CultureInfo.InvariantCulture);
				switch (code)
				{
					case Opcodes.Add: return a + b;
					case Opcodes.Sub: return a - b;
					case Opcodes.Multiply: return a * b;
					case Opcodes.Divide: return a / b;
					case Opcodes.Mod: return a % b;
				}
			}
			else if (left is decimal || right is decimal)
			{
				decimal a = Convert.ToDecimal(left, CultureInfo.InvariantCulture), b = Convert.ToDecimal(right, CultureInfo.InvariantCulture);
				switch (code)
				{
					case Opcodes.Add: return a + b;
					case Opcodes.Sub: return a - b;
					case Opcodes.Multiply: return a * b;
					case Opcodes.Divide: return a / b;
					case Opcodes.Mod: return a % b;
				}
			}
			else
			{
				long a = Convert.ToInt64(left, CultureInfo.InvariantCulture), b = Convert.ToInt64(right, CultureInfo.InvariantCulture);
				long result;
				switch (code)
				{
					case Opcodes.Add: result = a + b; break;
					case Opcodes.Sub: result = a - b; break;
					case Opcodes.Multiply: result = a * b; break;
					case Opcodes.Divide: result = a / b; break;
					case Opcodes.Mod: result = a % b; break;
					default: throw new NotSupportedException(code.ToString());
				}
				if (result >= int.MinValue && result <= int.MaxValue && !(left is long) && !(right is long))
					return (int)result;
				return result;
			}
			throw new NotSupportedException(code.ToString());
		}

		private static bool AreEqual(object left, object right)
		{
			if (left == null || right == null)
				return left == null && right == null;
			if (IsNumber(left) && IsNumber(right))
				return Compare(left, right) == 0;
			return left.Equals(right);
		}

		private static int Compare(object left, object right)
		{
			if (IsNumber(left) && IsNumber(right))
				return Convert.ToDecimal(left, CultureInfo.InvariantCulture).CompareTo(Convert.ToDecimal(right, CultureInfo.InvariantCulture));
			if (left is string || right is string)
				return string.Compare(Convert.ToString(left, CultureInfo.CurrentCulture), Convert.ToString(right, CultureInfo.CurrentCulture), StringComparison.CurrentCulture);
			return Comparer.Default.Compare(left, right);
		}
	}
}
