// Stand-in for the Microsoft.Owin context types: views over the OWIN environment dictionary
// (keys "owin.Request*", "owin.Response*" and "server.*" of the OWIN specification).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace Microsoft.Owin
{
    public interface IOwinContext
    {
        IOwinRequest Request { get; }
        IOwinResponse Response { get; }
        IDictionary<string, object> Environment { get; }
        T Get<T>(string key);
        IOwinContext Set<T>(string key, T value);
    }

    public interface IOwinRequest
    {
        string Method { get; set; }
        string Scheme { get; }
        PathString PathBase { get; set; }
        PathString Path { get; set; }
        QueryString QueryString { get; set; }
        IReadableStringCollection Query { get; }
        IHeaderDictionary Headers { get; }
        RequestCookieCollection Cookies { get; }
        Stream Body { get; set; }
        string ContentType { get; }
        string Accept { get; }
        Uri Uri { get; }
        string RemoteIpAddress { get; }
        string LocalIpAddress { get; }
    }

    public interface IOwinResponse
    {
        int StatusCode { get; set; }
        string ContentType { get; set; }
        IHeaderDictionary Headers { get; }
        Stream Body { get; set; }
        void Redirect(string location);
        void Write(string text);
        void Write(byte[] data);
        Task WriteAsync(string text);
        Task WriteAsync(byte[] data);
    }

    public interface IReadableStringCollection : IEnumerable<KeyValuePair<string, string[]>>
    {
        /// <summary>The values of the key joined with commas, or null.</summary>
        string this[string key] { get; }
        string Get(string key);
        IList<string> GetValues(string key);
    }

    public interface IHeaderDictionary : IReadableStringCollection, IDictionary<string, string[]>
    {
        new string this[string key] { get; set; }
        void Append(string key, string value);
        void Set(string key, string value);
    }

    public abstract class OwinMiddleware
    {
        protected OwinMiddleware(OwinMiddleware next)
        {
            Next = next;
        }

        protected OwinMiddleware Next { get; set; }

        public abstract Task Invoke(IOwinContext context);
    }

    public class OwinContext : IOwinContext
    {
        public OwinContext(IDictionary<string, object> environment)
        {
            Environment = environment;
            Request = new OwinRequest(environment);
            Response = new OwinResponse(environment);
        }

        public IOwinRequest Request { get; }
        public IOwinResponse Response { get; }
        public IDictionary<string, object> Environment { get; }

        public T Get<T>(string key)
        {
            object value;
            return Environment.TryGetValue(key, out value) ? (T)value : default(T);
        }

        public IOwinContext Set<T>(string key, T value)
        {
            Environment[key] = value;
            return this;
        }
    }

    public class OwinRequest : IOwinRequest
    {
        readonly IDictionary<string, object> _env;

        public OwinRequest(IDictionary<string, object> environment)
        {
            _env = environment;
        }

        T Get<T>(string key) => _env.TryGetValue(key, out var value) ? (T)value : default(T);

        public string Method { get => Get<string>("owin.RequestMethod"); set => _env["owin.RequestMethod"] = value; }
        public string Scheme => Get<string>("owin.RequestScheme");
        public PathString PathBase { get => new PathString(Get<string>("owin.RequestPathBase")); set => _env["owin.RequestPathBase"] = value.Value ?? ""; }
        public PathString Path { get => new PathString(Get<string>("owin.RequestPath")); set => _env["owin.RequestPath"] = value.Value ?? ""; }
        public QueryString QueryString { get => new QueryString(Get<string>("owin.RequestQueryString")); set => _env["owin.RequestQueryString"] = value.Value ?? ""; }
        public IReadableStringCollection Query => new ReadableStringCollection(QueryString.Parse());
        public IHeaderDictionary Headers => new HeaderDictionary(Get<IDictionary<string, string[]>>("owin.RequestHeaders"));
        public RequestCookieCollection Cookies => new RequestCookieCollection(Headers["Cookie"]);
        public Stream Body { get => Get<Stream>("owin.RequestBody"); set => _env["owin.RequestBody"] = value; }
        public string ContentType => Headers["Content-Type"];
        public string Accept => Headers["Accept"];
        public string RemoteIpAddress => Get<string>("server.RemoteIpAddress");
        public string LocalIpAddress => Get<string>("server.LocalIpAddress");

        public Uri Uri
        {
            get
            {
                var query = QueryString.Value;
                return new Uri(Scheme + "://" + Headers["Host"] + PathBase.Value + Path.Value + (string.IsNullOrEmpty(query) ? "" : "?" + query));
            }
        }
    }

    public class OwinResponse : IOwinResponse
    {
        readonly IDictionary<string, object> _env;

        public OwinResponse(IDictionary<string, object> environment)
        {
            _env = environment;
        }

        public int StatusCode
        {
            get => _env.TryGetValue("owin.ResponseStatusCode", out var code) ? (int)code : 200;
            set => _env["owin.ResponseStatusCode"] = value;
        }

        public IHeaderDictionary Headers => new HeaderDictionary((IDictionary<string, string[]>)_env["owin.ResponseHeaders"]);
        public string ContentType { get => Headers["Content-Type"]; set => Headers.Set("Content-Type", value); }
        public Stream Body { get => (Stream)_env["owin.ResponseBody"]; set => _env["owin.ResponseBody"] = value; }

        public void Redirect(string location)
        {
            StatusCode = 302;
            Headers.Set("Location", location);
        }

        public void Write(string text) => Write(Encoding.UTF8.GetBytes(text));
        public void Write(byte[] data) => Body.Write(data, 0, data.Length);
        public Task WriteAsync(string text) => WriteAsync(Encoding.UTF8.GetBytes(text));
        public Task WriteAsync(byte[] data) => Body.WriteAsync(data, 0, data.Length);
    }

    public class ReadableStringCollection : IReadableStringCollection
    {
        protected readonly IDictionary<string, string[]> Store;

        public ReadableStringCollection(IDictionary<string, string[]> store)
        {
            Store = store;
        }

        public string this[string key] => Get(key);
        public string Get(string key) => Store.TryGetValue(key, out var values) ? string.Join(",", values) : null;
        public IList<string> GetValues(string key) => Store.TryGetValue(key, out var values) ? values : null;
        public IEnumerator<KeyValuePair<string, string[]>> GetEnumerator() => Store.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class HeaderDictionary : ReadableStringCollection, IHeaderDictionary
    {
        public HeaderDictionary(IDictionary<string, string[]> store) : base(store) { }

        public new string this[string key] { get => Get(key); set => Set(key, value); }
        string[] IDictionary<string, string[]>.this[string key] { get => Store[key]; set => Store[key] = value; }
        public void Set(string key, string value) => Store[key] = new[] { value };
        public void Append(string key, string value) => Store[key] = (GetValues(key) ?? new string[0]).Concat(new[] { value }).ToArray();

        public ICollection<string> Keys => Store.Keys;
        public ICollection<string[]> Values => Store.Values;
        public int Count => Store.Count;
        public bool IsReadOnly => false;
        public void Add(string key, string[] value) => Store.Add(key, value);
        public bool ContainsKey(string key) => Store.ContainsKey(key);
        public bool Remove(string key) => Store.Remove(key);
        public bool TryGetValue(string key, out string[] value) => Store.TryGetValue(key, out value);
        public void Add(KeyValuePair<string, string[]> item) => Store.Add(item);
        public void Clear() => Store.Clear();
        public bool Contains(KeyValuePair<string, string[]> item) => Store.Contains(item);
        public void CopyTo(KeyValuePair<string, string[]>[] array, int arrayIndex) => Store.CopyTo(array, arrayIndex);
        public bool Remove(KeyValuePair<string, string[]> item) => Store.Remove(item);
    }

    public class RequestCookieCollection : IEnumerable<KeyValuePair<string, string>>
    {
        readonly Dictionary<string, string> _cookies = new Dictionary<string, string>(StringComparer.Ordinal);

        public RequestCookieCollection(string cookieHeader)
        {
            foreach (var pair in (cookieHeader ?? "").Split(new[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var eq = pair.IndexOf('=');
                if (eq > 0)
                    _cookies[pair.Substring(0, eq).Trim()] = Uri.UnescapeDataString(pair.Substring(eq + 1).Trim());
            }
        }

        public string this[string key] => _cookies.TryGetValue(key, out var value) ? value : null;
        public IEnumerator<KeyValuePair<string, string>> GetEnumerator() => _cookies.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public struct PathString
    {
        public PathString(string value)
        {
            Value = string.IsNullOrEmpty(value) ? null : value;
        }

        public string Value { get; }
        public bool HasValue => !string.IsNullOrEmpty(Value);

        /// <summary>True when this path starts with whole segments of other; remaining gets the rest.</summary>
        public bool StartsWithSegments(PathString other, out PathString remaining)
        {
            var value = Value ?? "";
            var prefix = other.Value ?? "";
            if (value.StartsWith(prefix, StringComparison.OrdinalIgnoreCase) && (value.Length == prefix.Length || value[prefix.Length] == '/'))
            {
                remaining = new PathString(value.Substring(prefix.Length));
                return true;
            }
            remaining = new PathString();
            return false;
        }

        public PathString Add(PathString other) => new PathString(Value + other.Value);
        public override string ToString() => Value ?? "";
        public static implicit operator string(PathString path) => path.ToString();
    }

    public struct QueryString
    {
        public QueryString(string value)
        {
            Value = string.IsNullOrEmpty(value) ? null : value;
        }

        public string Value { get; }
        public bool HasValue => !string.IsNullOrEmpty(Value);
        public override string ToString() => HasValue ? "?" + Value : "";

        internal IDictionary<string, string[]> Parse()
        {
            return (Value ?? "").Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(p => p.Split(new[] { '=' }, 2))
                .GroupBy(p => Decode(p[0]), p => p.Length > 1 ? Decode(p[1]) : "", StringComparer.OrdinalIgnoreCase)
                .ToDictionary(g => g.Key, g => g.ToArray(), StringComparer.OrdinalIgnoreCase);
        }

        static string Decode(string s) => Uri.UnescapeDataString(s.Replace('+', ' '));
    }
}
