/*
 * Collects named parameters and renders them as escaped key=value pairs joined by ampersands. The
 * static helpers create a fresh instance, add either a JSON selector built by ArsJsonSelector or a
 * fixed type parameter, and call ToUri at once. The result is the query part of an HTTP GET
 * request.
 */
using System;
using System.Collections.Generic;
namespace GrapeCity.QuaveRen.ArsClient
{
    public class ArsQuery
    {
        private const string SelectorName = "selector";

        /// <summary>
        /// Keys are unique: AddParameter throws ArgumentException through Add on a repeated name,
        /// while AddSelector overwrites any earlier selector.
        /// </summary>
        private Dictionary<string, object> _params = new Dictionary<string, object>();

        /// <summary>
        /// Adds additional parameter.
        /// </summary>
        /// <param name="name">parameter name</param>
        /// <param name="value">parameter value</param>
        /// <exception cref="ArgumentException">Thrown if <paramref name="name"/> is 'selector'</exception>
        /// <returns>Updated ARS query</returns>
        public ArsQuery AddParameter(string name, object value)
        {
            // The name "selector" is reserved for AddSelector, which replaces the previous value
            // instead of failing on a duplicate.
            if (name == SelectorName)
                throw new ArgumentException("name");

            _params.Add(name, value);
            return this;
        }

        /// <summary>
        /// Adds 'selector' parameter to query
        /// </summary>
        public ArsQuery AddSelector(string selector)
        {
            _params[SelectorName] = selector;
            return this;
        }

        /// <summary>
        /// Composes full HTTP query string from given ARS parameters
        /// </summary>
        /// <returns>Full HTTP GET query string</returns>
        public string ToUri()
        {
            // Keys and values are both escaped with Uri.EscapeDataString, and a null value becomes
            // an empty string. For example, selector {"_id":"5"} becomes
            // selector=%7B%22_id%22%3A%225%22%7D. A query with no parameters yields an empty
            // string.
            return String.Join("&",
            System.Linq.Enumerable.ToArray(
                System.Linq.Enumerable.Select(_params,
					p => String.Format("{0}={1}", Uri.EscapeDataString(p.Key), Uri.EscapeDataString(p.Value != null ? p.Value.ToString() : "")))));
        }

        internal static string TagQuery()
        {
            return new ArsQuery().AddParameter("type", "personal").ToUri();
        }

        internal static string ReportQuery(string tagId, string[] types, ArsJsonSelector.FilterFlags filterFlags)
        {
            // A null or empty tagId gives an empty tags array, which TagReport still writes as
            // "Tags":[].
            string[] tags = !String.IsNullOrEmpty(tagId) ? new[] { tagId } : new string[0];
            return new ArsQuery().AddSelector(ArsJsonSelector.TagReport(tags, types, filterFlags)).ToUri();
        }

        internal static string ReportByNameQuery(string name, string[] types)
        {
            return new ArsQuery().AddSelector(ArsJsonSelector.ReportByNameAndType(name, types)).ToUri();
        }

        public static string ById(string id)
        {
            return new ArsQuery().AddSelector(ArsJsonSelector.ById(id)).ToUri();
        }

        public static string ByName(string name)
        {
            return new ArsQuery().AddSelector(ArsJsonSelector.ByName(name)).ToUri();
        }

    }
}
