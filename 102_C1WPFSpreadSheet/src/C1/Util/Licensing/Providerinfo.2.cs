using System;
using System.Diagnostics;
using System.Reflection;

namespace C1.Util.Licensing
{
    /// <summary>
    /// Marks an assembly or a class with the AboutName indicating the name to use when showing the About dialog.
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    [AttributeUsage(AttributeTargets.All, Inherited = false)]
    internal class C1AboutNameAttribute : Attribute
    {
        /// <summary>
        /// This is returned as given, including null.
        /// </summary>
        private string _aboutName;

        /// <summary>
        /// Constructor for C1AboutName attribute.
        /// </summary>
        /// <param name="aboutName">Name of the about box to show</param>
        public C1AboutNameAttribute(string aboutName)
        {
            _aboutName = aboutName;
        }

        /// <summary>
        /// Gets the AboutName property.
        /// </summary>
        public string AboutName
        {
            get
            {
                return _aboutName;
            }
        }
    }

    /// <summary>
    /// Marks an assembly or a class with the ProductCode indicating the code of the product associated with the component.
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    [AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Class, Inherited = false, AllowMultiple = true)]
    internal class C1ProductInfoAttribute : Attribute
    {
        /// <summary>
        /// This is compared by ProviderInfo.Validate against the product code of a runtime key.
        /// </summary>
        private string _productCode;
        private string _productGUID;

        /// <summary>
        /// Constructor for C1ProductInfo attribute.
        /// </summary>
        /// <param name="productCode">Two-character product code.</param>
        /// <param name="productGUID">Product GUID.</param>
        public C1ProductInfoAttribute(string productCode, string productGUID)
        {
            // A null product code is allowed; otherwise exactly two characters are expected,
            // checked in debug builds only.
            Debug.Assert(productCode == null || productCode.Length == 2, "Invalid productCode");
            // A null GUID throws here in debug builds; 36 characters is the hyphenated GUID form.
            Debug.Assert(productGUID.Length == 36, "Invalid productGUID");
            _productCode = productCode;
            _productGUID = productGUID;
        }

        /// <summary>
        /// Gets the ProductID property.
        /// </summary>
        public string ProductCode
        {
            get
            {
                return _productCode;
            }
        }
        /// <summary>
        /// Gets the ProductGUID property.
        /// </summary>
        public string ProductGUID
        {
            get
            {
                return _productGUID;
            }
        }
    }
}
