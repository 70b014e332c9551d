/*
 * Turns a property-access lambda into a compiled setter delegate, or reads the accessed member's
 * name.
 */
using System;
using System.Linq.Expressions;

namespace GrapeCity.QuaveRen.Rdl.Tools
{
	internal static class ExpressionExtensions
	{
		public static Action<TObj, TProp> ConvertToSetter<TObj, TProp>(this Expression<Func<TObj, TProp>> getter)
		{
			// The cast throws unless the body is a member access.
			var objProp = (MemberExpression)getter.Body;
			var propName = objProp.Member.Name;
			var objParm = Expression.Parameter(typeof(TObj), "obj");
			var propParm = Expression.Parameter(typeof(TProp), "prop");
			// For x => x.A.P it builds (obj, prop) => obj.A.P = prop. For x => x.P it builds obj.P
			// = prop.
			Expression objSetter =
				objProp.Expression is MemberExpression parentProp
					? Expression.Property(objParm, parentProp.Member.Name)
					: objParm;
			var setProp = Expression.Property(objSetter, propName);
			var setExp = Expression.Assign(setProp, propParm);
			var setter = Expression.Lambda<Action<TObj, TProp>>(setExp, objParm, propParm).Compile();
			return setter;
		}
		
		public static string GetPropertyName<TObject, TProperty>(this Expression<Func<TObject, TProperty>> getter)
			=> ((MemberExpression)getter.Body).Member.Name;
	}
}
