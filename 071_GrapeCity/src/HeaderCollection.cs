/*
 * Wraps a NameValueCollection as an IHeaderCollection; reads and writes by key go straight to that
 * collection.
 */
using System.Collections.Specialized;

internal partial class HeaderCollection : IHeaderCollection {
    public HeaderCollection(NameValueCollection e) {
        ch = e;
    }
    [System.Runtime.CompilerServices.IndexerName("of")]
    public string this[string key] {
        get {
            return ch[key];
        }
        set {
            ch[key] = value;
        }
    }
    public void __n5af0acca57065538ce20fc86(string e, string[] @as) {
        // Several values become one semicolon-separated string, replacing any earlier value for
        // the name.
        ch[e] = string.Join(";", @as);
    }
}
