using System;

namespace GrapeCity.Enterprise.Data.Expressions
{
    /// <summary>
    /// Defines expression type.
    /// </summary>
    public enum ExpressionResultType
    {
        /// <summary>
        /// Expression is string.
        /// </summary>
        String, // System.String
        /// <summary>
        /// Expression is boolean.
        /// </summary>
        Boolean,// System.Boolean
        /// <summary>
        /// Expression is integer 32-bit signed.
        /// </summary>
        Integer,// System.Int32
        /// <summary>
        /// Expression is DateTime.
        /// </summary>
        DateTime,// System.DateTime
        /// <summary>
        /// Expression is 64-bit float.
        /// </summary>
        Float,// System.Double
        /// <summary>
        /// Expression is byte array.
        /// </summary>
        Binary,// System.Byte[]
        /// <summary>
        /// Expression is variant.
        /// </summary>
        Variant,
        /// <summary>
        /// Expression is variant array.
        /// </summary>
        VariantArray,
        /// <summary>
        /// Expression is error.
        /// </summary>
        Error,
        Auto,
        /// <summary>
        /// Expression is text shown as it is (formats, labels); a constant is kept as a string.
        /// </summary>
        Text,
        /// <summary>
        /// Expression evaluates to a string (prompts).
        /// </summary>
        StringEvaluation,
        /// <summary>
        /// Expression is a number of any kind.
        /// </summary>
        Numeric,
        /// <summary>
        /// Expression is the name of an enumeration value.
        /// </summary>
        Enum,
        Number = Float,
    }
}
