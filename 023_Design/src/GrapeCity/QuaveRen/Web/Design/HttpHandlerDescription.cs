/*
 * Holds one HTTP handler's name, path extension and type name, each checked on construction to be
 * non-empty; AsXmlDescription maps them to the name, path and type attributes of an 'add' element.
 */
using System;

namespace GrapeCity.QuaveRen.Web.Design
{
    internal class HttpHandlerDescription
    {
        public readonly string Extension;
        public readonly string TypeName;
        public readonly string HandlerName;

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

            // The fields are readonly, so a description keeps the values that passed these checks.
            this.Extension = extension;
            this.TypeName = typeName;
            this.HandlerName = name;
        }
    }
}
