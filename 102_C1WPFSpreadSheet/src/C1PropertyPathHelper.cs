/*
 * Compiles dotted property paths such as "Lines[2].Text" into expression-tree delegates, or reads
 * a value by path. CreateSelector builds a lambda parameter and passes it to MakePropertyAccess,
 * which walks each dot-separated segment and hands bracketed ones to MakeIndexPropertyAccess. That
 * method recurses back into MakePropertyAccess for the name before the bracket. A nullCheck
 * expression is threaded by ref through all three calls and collects non-null tests for
 * intermediate steps.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Linq.Expressions;
using System.Reflection;
using Expression = System.Linq.Expressions.Expression;

namespace C1.WPF.SpreadSheet
{
	/// <summary>
	/// A helper class for property path.
	/// </summary>
	public static class C1PropertyPathHelper
	{
		#region ** Getter:

		/// <summary>
		/// Gets the value of property specified by the property path.
		/// </summary>
		/// <param name="item"></param>
		/// <param name="propertyPath"></param>
		/// <returns></returns>
		public static object GetPropertyPathValue(object item, string propertyPath)
		{
			return item.GetPropertyValue<object>(propertyPath);
		}
		#endregion

		#region ** Selector:

		/// <summary>
		/// Creates the selector specified by the property path.
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <typeparam name="X"></typeparam>
		/// <param name="path"></param>
		/// <returns></returns>
		public static Func<T, X> CreateSelector<T, X>(string path)
		{
			var param = Expression.Parameter(typeof(T), "i");
			// Starting from constant true lets each later non-null test be chained on with
			// AndAlso.
			Expression nullCheck = Expression.Constant(true, typeof(bool));
			Expression propertyAccess = MakePropertyAccess(typeof(T), param, path, ref nullCheck);

			var selectorLambda =
			Expression.Lambda<Func<T, X>>(propertyAccess, param);
			// compile it
			Func<T, X> func = selectorLambda.Compile();
			// use it
			return func;
		}

		/// <summary>
		/// Creates the selector specified by the property path.
		/// </summary>
		/// <typeparam name="X"></typeparam>
		/// <param name="type"></param>
		/// <param name="path"></param>
		/// <returns></returns>
		public static Func<object, X> CreateSelector<X>(Type type, string path)
		{
			var param = Expression.Parameter(typeof(object), "i");
			Expression nullCheck = Expression.Constant(true, typeof(bool));
			// The object parameter is cast to the given type so property names resolve against its
			// members; an argument of an incompatible runtime type fails when the delegate runs.
			Expression propertyAccess = MakePropertyAccess(type, Expression.Convert(param, type), path, ref nullCheck);

			var selectorLambda =
			Expression.Lambda<Func<object, X>>(propertyAccess, param);

			// compile it
			Func<object, X> func = selectorLambda.Compile();
			// use it
			return func;
		}

		/// <summary>
		/// Creates the expression for the given type, property path and parameter.
		/// </summary>
		/// <param name="type"></param>
		/// <param name="param"></param>
		/// <param name="propertyPath"></param>
		/// <returns></returns>
		internal static Expression MakePropertyAccess(Type type, Expression param, string propertyPath, ref Expression nullCheck)
		{
			// For example, "Address.Lines[0]" splits into "Address" and "Lines[0]".
			string[] propertyParts = propertyPath.Split(new char[] { '.', });

			Expression propertyAccess = param;

			for (int i = 0; i < propertyParts.Length; i++)
			{
				if (IsIndexedProperty(propertyParts[i]))
				{
					// An int indexer is tried first and a string indexer only if that gives null.
					// For example, "[key]" cannot be converted to int, so the string overload is
					// used.
					Expression indexProperty = MakeIndexPropertyAccess(propertyAccess.Type, propertyAccess, propertyParts[i], typeof(int), ref nullCheck);
					if (indexProperty == null)
					{
						indexProperty = MakeIndexPropertyAccess(propertyAccess.Type, propertyAccess, propertyParts[i], typeof(string), ref nullCheck);
					}

					propertyAccess = indexProperty;

				}
				else
				{
					propertyAccess = Expression.Property(propertyAccess, propertyParts[i]);
				}
				// The last segment is skipped, so for "A.B.C" only A and B get a non-null test,
				// and only if they are reference types.
				if (!propertyAccess.Type.IsValueType && i < propertyParts.Length - 1)
				{
					nullCheck = Expression.AndAlso(nullCheck, Expression.NotEqual(propertyAccess, Expression.Constant(null, typeof(object))));
				}
			}

			return propertyAccess;
		}

		internal static bool IsIndexedProperty(string propertyPath)
		{
			return propertyPath.Contains("[");
		}

		internal static Expression MakeIndexPropertyAccess(Type type, Expression currentPropertyAccess, string propertyPath, Type indexType, ref Expression nullCheck)
		{
			string propertyName;
			string index;

			Expression propertyAccess = null;

			// A segment that starts with a bracket targets the default indexer named Item, and the
			// index is the text between the brackets: "[12]" gives "12".
			if (propertyPath.StartsWith("["))
			{
				propertyName = "Item";
				index = propertyPath.Substring(1, propertyPath.IndexOf(']') - 1);

				foreach (PropertyInfo prop in type.GetProperties())
				{
					ParameterInfo[] indexParams = prop.GetIndexParameters();
					// Only an indexer with exactly one parameter of the requested type qualifies,
					// and the loop stops at the first such match.
					if (prop.Name.Equals(propertyName) && indexParams.Length == 1 && indexParams[0].ParameterType == indexType)
					{
						try
						{
							// If the index text does not convert, propertyAccess stays null, which
							// tells the caller to retry with another index type.
							var indexValue = System.Convert.ChangeType(index, indexType, null);
							propertyAccess = Expression.Call(currentPropertyAccess, prop.GetGetMethod(), Expression.Constant(indexValue));
						}
						catch
						{
						}
						break;
					}
				}
			}
			else
			{
				// "Items[2]" gives propertyName "Items" and index "[2]". The recursive call then
				// takes the leading-bracket branch on the type of Items.
				propertyName = propertyPath.Substring(0, propertyPath.IndexOf('['));
				index = propertyPath.Substring(propertyPath.IndexOf('['), propertyPath.IndexOf(']') - propertyPath.IndexOf('[') + 1);

				propertyAccess = MakePropertyAccess(type, currentPropertyAccess, propertyName, ref nullCheck);

				Type propertyType = type.GetProperty(propertyName).PropertyType;
				propertyAccess = MakeIndexPropertyAccess(propertyType, propertyAccess, index, indexType, ref nullCheck);
			}

			return propertyAccess;
		}

		internal static Expression Convert(Expression exp, Type type)
		{
			Expression targetExp = exp;
			// Matching types are returned as they are. T to T? uses a direct cast, and any other
			// pair goes through Convert.ChangeType with a null provider and is then cast. If
			// building either form throws, the original expression is returned.
			if (exp.Type != type)
			{
				try
				{
					if (type.IsNullableType() && type.GetNonNullableType() == exp.Type)
					{
						targetExp = Expression.Convert(targetExp, type);
					}
					else
					{
						MethodInfo convertMethod = typeof(System.Convert).GetMethod("ChangeType", new Type[] { typeof(object), typeof(Type), typeof(IFormatProvider) });
						targetExp = Expression.Call(convertMethod, exp, Expression.Constant(type, typeof(Type)), Expression.Constant(null, typeof(IFormatProvider)));
						targetExp = Expression.Convert(targetExp, type);
					}
				}
				catch
				{
				}
			}

			return targetExp;
		}
		#endregion
	}
}
