using System;

namespace GrapeCity.QuaveRen.Rdl
{
    /// <summary>
    /// Specifies the type used to store design-time expressions.
    /// </summary>
    /// <remarks>
    /// This attribute has no effect in run-time if applied to an element in the report definition: in run-time those
    /// properties declared as ExpressionInfo are always interpreted as expressions, while those
    /// declared as System.String are always interpreted as constants, no matter what the actual value of their
    /// ExpressionInfo.Type property is.
    /// <para>
    /// This attribute allows the specification of an alternate report element, typically of the System.String type,
    /// that will be used by the designer to store bare expression text.
    /// </para>
    /// </remarks>   
    /// <example>
    /// <para>
    /// Example:
    /// </para>
    /// <code>
    /// class Example
    /// {
    ///     private ExpressionInfo _ei;
    ///     // Specifies how to store the expression's text when saving to disk
    ///     [ExpressionBaseType(typeof(string))]
    ///     ExpressionInfo ExpressionInfoValue
    ///     {
    ///         get { return _ei; }
    ///         set
    ///         {
    ///             _ei = value;
    ///             // Also store the text as a System.String property
    ///             _ExpressionInfoValue = value.ToString();
    ///         }
    ///     }
    ///     // Text to be used when storing the expression to disk
    ///     string _ExpressionInfoValue;
    /// }
    /// </code>
    /// </example>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class ExpressionBaseTypeAttribute : Attribute
    {
        private readonly Type _baseType;

        /// <summary>
        /// A null type throws ArgumentNullException, so BaseType is never null.
        /// </summary>
        public ExpressionBaseTypeAttribute(Type baseType)
        {
            if (baseType == null)
                throw new ArgumentNullException(nameof(baseType));
            _baseType = baseType;
        }

        public Type BaseType => _baseType;
    }
}
