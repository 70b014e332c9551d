/*
 * Adapts OWIN response and header objects to the ResponseBase and HeaderDictionaryBase types, so
 * code written against those types can set status, content type and headers and write text or
 * bytes to the OWIN response. Each member forwards directly to the wrapped OWIN object, and the
 * only state kept is a header adapter created on first use.
 */
using Microsoft.Owin;
using Newtonsoft.Json;
using System.Threading.Tasks;
internal static partial class OwinBridge {
    private class ResponseAdapter : ResponseBase {
        private readonly Microsoft.Owin.IOwinResponse response;
        private HeaderDictionaryBase headers;
        public ResponseAdapter(Microsoft.Owin.IOwinResponse response) {
            this.response = response;
        }
        public int StatusCode {
            get {
                return response.StatusCode;
            }
            set {
                response.StatusCode = value;
            }
        }
        public string ContentType {
            get {
                return response.ContentType;
            }
            set {
                response.ContentType = value;
            }
        }
        public System.IO.Stream Body {
            get {
                return response.Body;
            }
        }
        public System.Threading.Tasks.Task WriteTextAsync(string text) {
            return response.WriteAsync(text);
        }
        public HeaderDictionaryBase Headers {
            get {
                // Created lazily and cached, so repeated reads return the same adapter over the
                // same OWIN header dictionary.
                return headers ?? (headers = new OwinBridge.HeaderDictionaryAdapter(response.Headers));
            }
        }
    }
    private class HeaderDictionaryAdapter : HeaderDictionaryBase {
        private readonly Microsoft.Owin.IHeaderDictionary headers;
        public HeaderDictionaryAdapter(Microsoft.Owin.IHeaderDictionary headers) {
            this.headers = headers;
        }
        public string this[string key] {
            get {
                return headers[key];
            }
            set {
                headers[key] = value;
            }
        }
        public void Add(string key, string[] values) {
            // Appends to any values already stored under the key, whereas the indexer setter
            // replaces them.
            headers.AppendValues(key, values);
        }
    }
}
