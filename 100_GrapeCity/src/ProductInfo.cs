/// <summary>
/// Holder of one product's licensing identifiers and web addresses, filled once by the constructor
/// and exposed only through getters, so it cannot change after construction. Every property, and
/// every field except the three URL fields, is marked to stay hidden from the debugger's variable
/// windows.
/// </summary>
internal sealed class ProductInfo {
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    private ushort _vendorID;
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    private ushort _packageID;
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    private string _guid;
    private string _webFAQUrl;
    private string _webActivationUrl;
    private string _webShopUrl;
    /// <summary>
    /// Arguments are stored exactly as given with no validation, so a null guid or a null URL
    /// passes straight through to the getters.
    /// </summary>
    public ProductInfo(ushort vendorID, ushort packageID, string guid, string webFAQUrl, string webActivationUrl, string webShopUrl) {
        _vendorID = vendorID;
        _packageID = packageID;
        _guid = guid;
        _webFAQUrl = webFAQUrl;
        _webActivationUrl = webActivationUrl;
        _webShopUrl = webShopUrl;
    }
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    public string WebFAQUrl {
        get {
            return _webFAQUrl;
        }
    }
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    public string WebActivationUrl {
        get {
            return _webActivationUrl;
        }
    }
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    public string WebShopUrl {
        get {
            return _webShopUrl;
        }
    }
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    public ushort VendorID {
        get {
            return _vendorID;
        }
    }
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    public ushort PackageID {
        get {
            return _packageID;
        }
    }
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    public string Guid {
        get {
            return _guid;
        }
    }
}
