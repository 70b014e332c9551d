using System;
using GrapeCity.Enterprise.Data.Expressions.Parser;
using System.Diagnostics.CodeAnalysis;

namespace GrapeCity.Enterprise.Data.Expressions.Evaluation {
    /// <summary>
    /// Provides an interface to the dynamically typed language.
    /// </summary>
    public interface IDynamicObject {
        /// <summary>
        /// Gets the value of an unknown property.
        /// </summary>
        /// <param name="name">The name of the property.</param>
        object GetValue(string name);

        /// <summary>
        /// Invokes an unknown method.
        /// </summary>
        /// <param name="name">The name of the method.</param>
        /// <param name="args">The parameters to pass to the method.</param>
        object Invoke(string name, object[] args);
    }

    /// <summary>
    /// Specifies the type of a <see cref="Variant"/>.
    /// </summary>
    public enum VariantType {
        /// <summary>
        /// Specifies a null value (Nothing).
        /// </summary>
        Null = 0,
        /// <summary>
        /// Specifies a <see cref="Boolean"/> value.
        /// </summary>
        Bool = 1,
        /// <summary>
        /// Specifies an <see cref="Int32"/> value.
        /// </summary>
        Int32 = 2,
        /// <summary>
        /// Specifies an <see cref="Int64"/> value.
        /// </summary>
        Int64 = 3,
        /// <summary>
        /// Specifies a <see cref="UInt64"/> value.
        /// </summary>
        UInt64 = 4,
        /// <summary>
        /// Specifies an <see cref="Int32"/>-based enumeration value.
        /// </summary>
        Enum = 5,
        /// <summary>
        /// Specifies a <see cref="Single"/> value.
        /// </summary>
        Float = 6,
        /// <summary>
        /// Specifies a <see cref="Double"/> value.
        /// </summary>
        Double = 7,
        /// <summary>
        /// Specifies a <see cref="Decimal"/> value.
        /// </summary>
        Decimal = 8,
        /// <summary>
        /// Specifies a <see cref="TimeSpan"/> value.
        /// </summary>
        TimeSpan = 9,
        /// <summary>
        /// Specifies a <see cref="DateTime"/> value.
        /// </summary>
        Date = 10,
        /// <summary>
        /// Specifies an <see cref="Object"/> reference value.
        /// </summary>
        Object = 11,
        /// <summary>
        /// Specifies a <see cref="String"/> value.
        /// </summary>
        String = 12,
        /// <summary>
        /// Specifies an <see cref="Array"/> reference value.
        /// </summary>
        Array = 13,
    }
}
