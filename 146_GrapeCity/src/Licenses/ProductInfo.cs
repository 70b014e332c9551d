/*
 * Holds one product's licensing identity: vendor and package numbers, an identifier string and
 * three web addresses. All six are set in the constructor and read back through getters, and the
 * class exposes no setters. AR7BaseLicenseProvider builds one for the license dialogs.
 */
using System;
using System.Diagnostics;
namespace GrapeCity.Licenses
{
    internal sealed class ProductInfo
    {
        /// <summary>
        /// The three identity fields and every public property are hidden from debugger variable
        /// windows, while the three URL fields stay visible.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ushort _vendorID;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ushort _packageID;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _guid;
        private string _webFAQUrl;
        private string _webActivationUrl;
        private string _webShopUrl;
        /// <summary>
        /// No argument is checked, so a null string is stored as given and its getter returns null
        /// unchanged.
        /// </summary>
        public ProductInfo(ushort vendorID, ushort packageID, string guid, string webFAQUrl, string webActivationUrl, string webShopUrl)
        {
            _vendorID = vendorID;
            _packageID = packageID;
            _guid = guid;
            _webFAQUrl = webFAQUrl;
            _webActivationUrl = webActivationUrl;
            _webShopUrl = webShopUrl;
        }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public string WebFAQUrl
        {
            get
            {
                return _webFAQUrl;
            }
        }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public string WebActivationUrl
        {
            get
            {
                return _webActivationUrl;
            }
        }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public string WebShopUrl
        {
            get
            {
                return _webShopUrl;
            }
        }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public ushort VendorID
        {
            get { return _vendorID; }
        }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public ushort PackageID
        {
            get { return _packageID; }
        }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public string Guid
        {
            get { return _guid; }
        }
    }
}
