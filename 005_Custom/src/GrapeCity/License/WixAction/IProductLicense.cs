namespace GrapeCity.License.WixAction
{
    using System;

    /// <summary>
    /// Operation status in registry.
    /// </summary>
    internal enum RegistryStatus
    {
        /// <summary>
        /// Successfully finished.
        /// </summary>
        Success,

        /// <summary>
        /// Failed due to the registry key was not found.
        /// </summary>
        NotExist,

        /// <summary>
        /// Failed due to some keys were nor found.
        /// </summary>
        Damaged,
    }

    /// <summary>
    /// Interface definition for accessing product key and
    /// authentication number.
    /// </summary>
    internal interface IProductLicenseKey
    {
        /// <summary>
        /// Product key for activation.
        /// This value is hashed.
        /// </summary>
        /// <permission nostatement="" />
        string ProductKey { get; set; }

        /// <summary>
        /// Authentication number for activation.
        /// This value is hashed.
        /// </summary>
        /// <permission nostatement="" />
        string AuthenticationNumber { get; set; }

        /// <summary>
        /// License key to activate products.
        /// This value is not hashed.
        /// </summary>
        /// <permission nostatement="" />
        string LicenseKey { get; set; }

        /// <summary>
        /// Authentication date value.
        /// Only for IO file.
        /// </summary>
        /// <permission nostatement="" />
        DateTime AuthenticationDate { get; set; }
    }
}
