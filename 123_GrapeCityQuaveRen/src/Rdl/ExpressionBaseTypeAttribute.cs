using System;

namespace GrapeCity.QuaveRen.Rdl
{
	/// <summary>
	/// This attribute is applied to an element so that the editor can allow for a function that is suitable for an element.
	/// </summary>
	[AttributeUsageAttribute(AttributeTargets.Property)]
	public sealed class ExpressionBaseTypeAttribute : Attribute
	{
		/// <summary>
		/// Set once in the constructor and never null afterwards.
		/// </summary>
		private readonly Type _baseType;

		/// <summary>
		/// Constructs a new instance of <see cref="ExpressionBaseTypeAttribute"/> using the specified category of function.
		/// </summary>
		/// <param name="baseType">The base type, which specify an element.</param>
		public ExpressionBaseTypeAttribute(Type baseType)
		{
			// Rejecting null here lets BaseType be read by the editor without a null check.
			if(baseType == null)
			{
				throw new ArgumentNullException("baseType");
			}
			_baseType = baseType;
		}

		/// <summary>
		/// Gets the function class that is associated with this attribute.
		/// </summary>
		public Type BaseType
		{
			get
			{
				return _baseType;
			}
		}
	}
}
