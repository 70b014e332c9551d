namespace GrapeCity.Documents.Common
{
    /// <summary>
    /// Represents a method that performs an action on the structure passed
    /// by reference and updates the value in place.
    /// </summary>
    /// <typeparam name="T">
    /// The struct type of the object that this delegate encapsulates.
    /// </typeparam>
    /// <param name="item">The struct that is the target of this method.</param>
    internal delegate void StructAction<T>(ref T item) where T : struct;

    /// <summary>
    /// Represents a method that compares two objects of the same type and
    /// returns an integer that indicates their relative position in the sort order.
    /// </summary>
    /// <typeparam name="T">The type to compare.</typeparam>
    /// <param name="x">The first object to compare.</param>
    /// <param name="y">The second object to compare.</param>
    /// <returns>An integer that indicates the relative order of the objects compared.</returns>
    internal delegate int StructComparison<T>(in T x, in T y) where T : struct;

    /// <summary>
    /// Represents a method that converts an object of input type to another type.
    /// </summary>
    /// <typeparam name="TInput">A struct type to convert from.</typeparam>
    /// <typeparam name="TOutput">A struct type to convert to.</typeparam>
    /// <param name="input">An input struct.</param>
    /// <param name="output">A converted struct.</param>
    internal delegate void StructConverter<TInput, TOutput>(in TInput input, out TOutput output) where TInput : struct where TOutput : struct;

    /// <summary>
    ///  Represents the method that defines a set of criteria and determines whether the specified
    ///  struct meets those criteria.
    /// </summary>
    /// <typeparam name="T">The struct type of the argument of this method.</typeparam>
    /// <param name="item">The struct that is the target of the predicate.</param>
    /// <returns><see langword="true"/> if item meets criteria, or <see langword="false"/> otherwise.</returns>
    internal delegate bool StructPredicate<T>(in T item) where T : struct;
}
