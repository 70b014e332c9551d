namespace GrapeCity.QuaveRen.Extensibility.Rendering
{
    /// <summary>
    /// Property bag interface. Allows to retrieve arbitrary properties for a bookmark element.
    /// </summary>
    public interface IPropertyBag
    {
        /// <summary>
        /// Returns the data of a property in plain text form.
        /// </summary>
        /// <param name="name">The name of the property to retrieve.</param>
        object GetValue(string name);

        /// <summary>
        /// Returns the object corresponding to the property name. 
        /// Could be HyperlinkPropertyContent or  TextPropertyContent.
        /// </summary>
        /// <param name="name">The name of the property to retrieve</param>
        object GetPropertyContent(string name);
    }
}
