/*
 * Compiles reflection members into expression-tree delegates over an object target and an object[]
 * of arguments. Instance members cast the target to the given type and static ones use no
 * instance. Each argument is converted to its parameter type by DynamicConvert.MakeExpression.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation
{
	internal static class DynamicMethods
	{
		/// <summary>
		/// Static properties compile with a null instance, so the target passed to the delegate may
		/// be null for them.
		/// </summary>
		public static Func<object, object> CompileGetter(Type type, PropertyInfo property)
		{
			var target = Expression.Parameter(typeof(object), "target");
			var body = Expression.Convert(Expression.Property(property.GetGetMethod().IsStatic
				? null : Expression.Convert(target, type), property), typeof(object));
			return Expression.Lambda<Func<object, object>>(body, target).Compile();
		}

		public static Func<object, object> CompileGetter(Type type, FieldInfo field)
		{
			var target = Expression.Parameter(typeof(object), "target");
			var body = Expression.Convert(Expression.Field(field.IsStatic
				? null : Expression.Convert(target, type), field), typeof(object));
			return Expression.Lambda<Func<object, object>>(body, target).Compile();
		}

		public static Func<object, object[], object> CompileMethod(Type type, MethodInfo method)
		{
			var target = Expression.Parameter(typeof(object), "target");
			var args = Expression.Parameter(typeof(object[]), "args");
			var inst = method.IsStatic ? null : Expression.Convert(target, type);
			// Arguments are read by index, so args needs at least one element per parameter;
			// DynamicDispatch.InvokeMethod pads and packs them first.
			var @params = method.GetParameters().Select((p, i) => DynamicConvert.MakeExpression(Expression.ArrayIndex(args, Expression.Constant(i)), p.ParameterType));
			var invoke = Expression.Call(inst, method, @params);
			if (method.ReturnType == typeof(void))
			{
				// for actions we need to return a value
				var action = Expression.Lambda<Action<object, object[]>>(invoke, target, args).Compile();
				return (o, a) => { action(o, a); return null; };
			}
			// Value-type results are boxed by this conversion to object.
			var body = Expression.Convert(invoke, typeof(object));
			return Expression.Lambda<Func<object, object[], object>>(body, target, args).Compile();
		}

		public static Func<object, object[], object> CompileConstructor(Type type, ConstructorInfo method)
		{
			var target = Expression.Parameter(typeof(object), "target");
			var args = Expression.Parameter(typeof(object[]), "args");
			// The target parameter is never read; the new object is boxed and returned.
			var @params = method.GetParameters().Select((p, i) => DynamicConvert.MakeExpression(Expression.ArrayIndex(args, Expression.Constant(i)), p.ParameterType));
			return Expression.Lambda<Func<object, object[], object>>(
				Expression.Convert(Expression.New(method, @params), typeof(object)), target, args).Compile();
		}
	}
}
