/*
 * Holds an HTTP handler's name, extension and type name as read-only fields that are set once in
 * the constructor.
 */
using System;

namespace GrapeCity.QuaveRen.Web.Design
{
    internal class HttpHandlerDescription
    {
        public readonly string Extension;
        public readonly string TypeName;

        public readonly string HandlerName;

        /// <summary>
        /// Each argument is checked for null or empty and rejected with an ArgumentException, so
        /// every instance has all three values set.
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
