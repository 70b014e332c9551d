using System.Collections.Generic;

namespace GrapeCity.Documents.Excel;

/// <summary>
/// Represents a collection of styles
/// </summary>
public interface IStyleCollection : IEnumerable<IStyle>
{
    /// <summary>
    /// Gets the number of styles.
    /// </summary>
    int Count { get; }

    /// <summary>
    /// Gets the style corresponding to the designated name.
    /// </summary>
    IStyle this[string name] { get; }

    /// <summary>
    /// Gets the style corresponding to the designated index number.
    /// </summary>
    IStyle this[int index] { get; }

    /// <summary>
    /// Gets whether the style with the designated name already exists in the StyleCollection.
    /// </summary>
    bool Contains(string name);

    /// <summary>
    /// Adds a style to the StyleCollection.
    /// </summary>
    /// <returns>Style created as a result.</returns>
    IStyle Add(string name, IRange baseOn = null);

    /// <summary>
    /// Adds a duplicate of the specified style to the StyleCollection.
    /// </summary>
    /// <returns>Style created as a result.</returns>
    IStyle Add(string name, IStyle baseOn);
}
