namespace GrapeCity.Documents.Excel
{
  /// <summary>
  /// Properties can be found by name or by position.
  /// </summary>
  public interface IDocumentPropertyCollection 
  {
    /// <summary>
    ///  Gets the IDocumentProperty with specific name.
    /// </summary>
    /// <param name="name">
    ///  The name of the property.
    /// </param>
    /// <returns>
    ///  An IDocumentProperty in the collection with the same name. If any,
    ///  returns the first one.
    /// </returns>
    IDocumentProperty this[string name] { get; }

    /// <summary>
    ///  Gets the IDocumentProperty at the specific index.
    /// </summary>
    /// <param name="index">
    ///  The index in the collection of the document property.
    /// </param>
    /// <returns>
    ///  An IDocumentProperty object at the specific index in the collection.
    /// </returns>
    IDocumentProperty this[int index] { get; }

    /// <summary>
    ///  Gets the number of objects in the collection. 
    /// </summary>
    int Count { get; }

    /// <summary>
    ///  Returns a boolean value identifying whether an IDocumentProperty with specific name exists in the collection.
    /// </summary>
    /// <param name="name">
    ///  The name of target document property.
    /// </param>
    /// <returns>
    ///  A boolean value indicating whether an IDocumentProperty with specific name exists in the collection.
    /// </returns>
    bool Contains(string name);

    /// <summary>
    ///  Removes all document properties from the collection.
    /// </summary>
    void Clear();

    /// <summary>
    ///  Returns the index of the IDocumentProperty with specific name.
    /// </summary>
    /// <param name="name">
    ///  The name of the IDocumentProperty.
    /// </param>
    /// <returns>
    ///  The index of the IDocumentProperty with specific name in the collection, if any. Otherwise return -1;
    /// </returns>
    int IndexOf(string name);

    /// <summary>
    ///  Removes the IDocumentProperty with specific name.
    /// </summary>
    /// <param name="name">
    ///  The name of the IDocumentProperty.
    /// </param>
    void Remove(string name);

    /// <summary>
    ///  Removes the IDocumentProperty with specific index.
    /// </summary>
    /// <param name="index">
    ///  The index of the IDocumentProperty.
    /// </param>
    void RemoveAt(int index);
  }
}
