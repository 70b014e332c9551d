using System;

namespace GrapeCity.Documents.Excel
{
  /// <summary>
  /// The user-defined document properties. There is one Add overload for each value type: string,
  /// int, DateTime, bool and double.
  /// </summary>
  public interface ICustomDocumentPropertyCollection : IDocumentPropertyCollection
  {
    /// <summary>
    ///  Add an IDocumentProperty with specific name and value to the custom document property collection.
    /// </summary>
    /// <param name="name">
    ///  The name of the property.
    /// </param>
    /// <param name="value">
    ///  The string value of the property.
    /// </param>
    /// <returns>
    ///  The document property added.
    /// </returns>
    IDocumentProperty Add(string name, string value);

    /// <summary>
    ///  Add an IDocumentProperty with specific name and value to the custom document property collection.
    /// </summary>
    /// <param name="name">
    ///  The name of the property.
    /// </param>
    /// <param name="value">
    ///  The integer value of the property.
    /// </param>
    /// <returns>
    ///  The document property added.
    /// </returns>
    IDocumentProperty Add(string name, int value);
    
    /// <summary>
    ///  Add an IDocumentProperty with specific name and value to the custom document property collection.
    /// </summary>
    /// <param name="name">
    ///  The name of the property.
    /// </param>
    /// <param name="value">
    ///  The date value of the property.
    /// </param>
    /// <returns>
    ///  The document property added.
    /// </returns>
    IDocumentProperty Add(string name, DateTime value);

    /// <summary>
    ///  Add an IDocumentProperty with specific name and value to the custom document property collection.
    /// </summary>
    /// <param name="name">
    ///  The name of the property.
    /// </param>
    /// <param name="value">
    ///  The boolean value of the property.
    /// </param>
    /// <returns>
    ///  The document property added.
    /// </returns>
    IDocumentProperty Add(string name, bool value);

    /// <summary>
    ///  Add an IDocumentProperty with specific name and value to the custom document property collection.
    /// </summary>
    /// <param name="name">
    ///  The name of the property.
    /// </param>
    /// <param name="value">
    ///  The double value of the property.
    /// </param>
    /// <returns>
    ///  The document property added.
    /// </returns>
    IDocumentProperty Add(string name, double value);

    /// <summary>
    ///  Add an IDocumentProperty with specific name, value and source to the custom document property collection.
    ///  The link to content will be true for this method.
    /// </summary>
    /// <param name="name">
    ///  The name of the property.
    /// </param>
    /// <param name="source">
    ///  The source of the property.
    /// </param>
    /// <returns>
    ///  The document property added.
    /// </returns>
    IDocumentProperty AddLinkToContent(string name, string source);
  }
}
