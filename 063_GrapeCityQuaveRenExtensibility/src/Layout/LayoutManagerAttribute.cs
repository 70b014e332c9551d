/*
 * Marks a class with the type of its layout manager; repeated use names several, and subclasses
 * inherit the marking. A null type is rejected at construction with ArgumentNullException.
 */
using System;

namespace GrapeCity.QuaveRen.Extensibility.Layout
{
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public sealed class LayoutManagerAttribute : Attribute
	{
		private Type _layoutManagerType;

		public LayoutManagerAttribute( Type layoutManagerType )
		{
			if( layoutManagerType == null )
				throw new ArgumentNullException( "layoutManagerType" );
			_layoutManagerType = layoutManagerType;
		}

		public Type LayoutManagerType
		{
			get
			{
				return _layoutManagerType;
			}
		}
	}
}
