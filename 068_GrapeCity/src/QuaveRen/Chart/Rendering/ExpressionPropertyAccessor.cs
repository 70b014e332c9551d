/*
 * Reads a property by taking its name from a lambda such as layout => layout.Rows and looking it
 * up on the target's runtime type.
 */
using System;
using System.Linq.Expressions;
using System.Reflection;

namespace GrapeCity.QuaveRen.Chart.Rendering
{
	internal abstract class ExpressionPropertyAccessor
	{
		public static TResult GetPropertyValue<TSource, TResult>( object target, Expression<Func<TSource, TResult>> expression )
		{
			// A null target, a lambda that is not a plain property access, or a type lacking the
			// property all yield default(TResult), for example 0 for int.
			TResult result = default( TResult );
			if ( target != null )
			{
				PropertyInfo property = FindProperty<TSource, TResult>( target, expression );
				if ( property != null )
					result = (TResult)property.GetValue( target, null );
			}
			return result;
		}

		private static PropertyInfo FindProperty<TSource, TResult>( object target, Expression<Func<TSource, TResult>> expression )
		{
			var memberExpression = expression.Body as MemberExpression;
			if ( memberExpression == null )
				return null;

			PropertyInfo property = memberExpression.Member as PropertyInfo;
			if ( property == null )
				return null;

			return target.GetType().GetProperty( property.Name );
		}
	}
}
