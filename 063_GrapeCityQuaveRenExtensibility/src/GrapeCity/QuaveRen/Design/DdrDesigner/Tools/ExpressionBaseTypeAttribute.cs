using System;
using GrapeCity.QuaveRen.Extensibility.Definition;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
    /// <summary>
    /// Specifies required expression base type
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
	public sealed class ExpressionBaseTypeAttribute : Attribute
    {
		/// <summary>
		/// This is set once in the constructor, so BaseType is never null.
		/// </summary>
		private readonly Type _baseType;

		/// <summary>
		/// Gets current expression base type
		/// </summary>
		public Type BaseType { get { return _baseType; } }

        /// <summary>
        /// Initializes instance of <see cref="ExpressionBaseTypeAttribute"/>.
        /// </summary>
		/// <param name="baseType">Type of expression base type</param>
	    public ExpressionBaseTypeAttribute(Type baseType)
	    {
		    // A null type is rejected here rather than when the attribute is read.
		    if (baseType == null)
			    throw new ArgumentNullException("baseType");

		    _baseType = baseType;
	    }
    }
}
