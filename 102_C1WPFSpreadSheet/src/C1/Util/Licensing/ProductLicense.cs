using System;

namespace C1.Util.Licensing
{
    /// <summary>
    /// A product licence as the licence checks read it: a runtime key with its product code, and
    /// the licence installed on this machine. The key format and the licence store are not part of
    /// the code base, so no key is accepted (setting one throws, which the callers treat as
    /// unlicensed) and no licence is installed: every check takes its unlicensed path.
    /// </summary>
    internal class ProductLicense
    {
        private string _runtimeKey;

        /// <summary>The key the licence was read from; null until a key is accepted.</summary>
        internal string Key { get { return _runtimeKey; } }

        internal string RuntimeKey
        {
            get { return _runtimeKey; }
            set { throw new ArgumentException("The runtime licence key can't be validated.", "value"); }
        }

        internal string ProductCode { get; private set; }

        internal bool IsExpired { get { return true; } }

        /// <summary>The licence installed for the type's product: none here.</summary>
        internal static ProductLicense GetInstalledLicense(Type type)
        {
            return null;
        }
    }
}
