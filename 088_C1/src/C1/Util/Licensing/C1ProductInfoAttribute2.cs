/*
 * Defines an attribute that pairs a product code with a product GUID, which can be applied to the
 * assembly or its classes and read back from the assembly.
 */
using System;
using System.Reflection;

namespace C1.Util.Licensing
{
    /// <summary>
    /// AllowMultiple lets one assembly carry several code and GUID pairs.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Class, Inherited = false, AllowMultiple = true)]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    internal class C1ProductInfoAttribute2 : Attribute
    {
        string _productCode;
        string _productGUID;

        public C1ProductInfoAttribute2(string productCode, string productGUID)
        {
            _productCode = productCode;
            _productGUID = productGUID;
        }

        public string ProductCode
        {
            get { return _productCode; }
        }

        public string ProductGUID
        {
            get { return _productGUID; }
        }

        static public C1ProductInfoAttribute2[] GetProductInfoAttributes()
        {
            // Reads only attributes applied to the assembly holding this class, not to its
            // classes; the result is empty when none are applied.
            return Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(C1ProductInfoAttribute2), false) as C1ProductInfoAttribute2[];
        }

    }
}
