/*
 * Holds an HTTP handler's name, path extension and type name in readonly fields. The constructor
 * refuses null or empty values, so every instance has all three set. Extensions.AsXmlDescription
 * converts it into an add-element description.
 */
namespace GrapeCity.QuaveRen.Web.Design
{
    using System;

    internal class HttpHandlerDescription
    {
        public readonly string Extension;
        public readonly string TypeName;
        public readonly string HandlerName;

        /// <summary>
        /// Parameter order is name, extension, typeName, unlike the field order. Null and empty
        /// values both throw ArgumentException, not ArgumentNullException.
        /// </summary>
        public HttpHandlerDescription(string name, string extension, string typeName)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentException("handler name is null or empty");
            }
            if (string.IsNullOrEmpty(extension))
            {
                throw new ArgumentException("HTTP Handler Extension is null or empty");
            }
            if (string.IsNullOrEmpty(typeName))
            {
                throw new ArgumentException("HTTP Handler TypeName is null or empty");
            }
            Extension = extension;
            TypeName = typeName;
            HandlerName = name;
        }
    }
}
