using System;
using System.Linq;

namespace GrapeCity.QuaveRen.ReportsCore.Data.DataProviders.Json
{
    /// <summary>
    /// Represent information about json resource. Combines json data and json uri.
    /// Saved all info, which comes from outside
    /// </summary>
    internal class JsonResourceInfo
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="jsonData">Json data</param>
        /// <param name="jsonUri">Url to json data</param>
        public JsonResourceInfo(string jsonData, string jsonUri, string method = "", string headers = "", string body = "")
        {
            // Data and the request parts are stored as given; the constructor does not check them.
            Data = jsonData;
            this.Method = method;
            this.Headers = headers;
            this.Body = body;

            // A null or empty address leaves Uri null, so callers must check it before use.
            // RelativeOrAbsolute lets relative addresses through; a malformed one throws
            // UriFormatException here.
            if(!String.IsNullOrEmpty(jsonUri))
                Uri = new Uri(jsonUri, UriKind.RelativeOrAbsolute);
        }

        /// <summary>
        /// Get json data
        /// </summary>
        public string Data { get; private set; }

        /// <summary>
        /// Get json Uri
        /// </summary>
        public Uri Uri { get; private set; }

        /// <summary>
        /// Get mathod to get json
        /// </summary>
        public string Method { get; private set; }

        /// <summary>
        /// Get headers to get json
        /// </summary>
        public string Headers { get; private set; }

        /// <summary>
        /// Get body to get json
        /// </summary>
        public string Body { get; private set; }
    }

}
