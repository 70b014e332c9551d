using System;
using System.Reflection;

/// <summary>
/// The state of a product licence.
/// </summary>
internal enum LicenseState
{
    /// <summary>
    /// No key was given, or the key could not be verified.
    /// </summary>
    Unlicensed,

    /// <summary>
    /// An evaluation key.
    /// </summary>
    Evaluation,

    /// <summary>
    /// A product key.
    /// </summary>
    Licensed,
}

namespace GrapeCity.Documents.Core
{
    /// <summary>
    /// The licence of a document: its state and, for an evaluation key, whether the evaluation
    /// period is over.
    /// </summary>
    internal sealed class LicenseStatus
    {
        internal LicenseStatus(LicenseState state, bool expired)
        {
            State = state;
            IsExpired = expired;
        }

        internal LicenseState State { get; }

        internal bool IsExpired { get; }
    }

    /// <summary>
    /// Base of a product's licence notice. A key is checked against the product's public keys; no
    /// verification data ships with this build, so any key is refused and the product runs
    /// unlicensed, with the notice and limits its subclass defines.
    /// </summary>
    internal abstract class LicenseBase
    {
        private readonly string _evaluationUserId;

        protected LicenseBase(string evaluationUserId, string licenseKey, bool validate)
        {
            _evaluationUserId = evaluationUserId;
            LicenseKey = licenseKey;
            Info = Verify(licenseKey);
        }

        protected abstract string ProductName { get; }

        protected abstract (string publicKey, string userId)[] VersionKeys { get; }

        internal string LicenseKey { get; }

        internal LicenseStatus Info { get; }

        /// <summary>
        /// True for a product key or an evaluation key whose period is not over.
        /// </summary>
        internal bool IsValid => Info.State == LicenseState.Licensed || Info.State == LicenseState.Evaluation && !Info.IsExpired;

        /// <summary>
        /// Gives the notice to put into documents, or null when none is needed.
        /// </summary>
        public abstract string GetLicenseMessage(out bool display);

        /// <summary>
        /// Without the vendor's public keys a key cannot be verified, so every key is refused.
        /// </summary>
        private LicenseStatus Verify(string licenseKey)
        {
            return new LicenseStatus(LicenseState.Unlicensed, false);
        }
    }

    /// <summary>
    /// Checks where a licence key comes from and whether it can be used.
    /// </summary>
    internal static class LicenseValidator
    {
        /// <summary>
        /// Tells whether the assembly is client code, not this library.
        /// </summary>
        internal static bool IsClientAssembly(Assembly assembly, bool allowNull)
        {
            if (assembly == null)
                return allowNull;
            return assembly != typeof(LicenseValidator).Assembly;
        }

        /// <summary>
        /// A key that is set must not be blank.
        /// </summary>
        internal static void Verify(bool isClientCode, string licenseKey, bool throwOnError)
        {
            if (licenseKey != null && string.IsNullOrWhiteSpace(licenseKey) && throwOnError)
                throw new ArgumentException(nameof(licenseKey));
        }
    }
}
