/*
 * Flattens an agent's id and string property bag into a fixed set of text fields for the REST
 * layer. The constructor reads each value once under the public key constants and passes a
 * fallback for each key. It reduces connection status to exactly one of two strings, and Activated
 * is then derived from the product key alone.
 */
namespace QuaveRen.Server.RestApi.DataContracts
{
    using System;
    using System.Collections.Generic;

    using QuaveRen.Server.Execution;
    using QuaveRen.Server.Licensing;

    using JetBrains.Annotations;

    internal sealed class AgentContract
    {
        #region Constant Fields

        /// <summary>
        /// Internal, unlike the disconnected value, so other code in the assembly can compare
        /// against it.
        /// </summary>
        internal const string ConnectionStatusConnected = "Connected";

        private const string ConnectionStatusDisconnected = "Disconnected";

        #endregion

        #region Public Constants

        public const string AgentVersionProperty = "AgentVersion";

        public const string AgentHostProperty = "AgentHost";

        public const string ProductKeyProperty = "ProductKey";

        public const string LicenseStatusProperty = "LicenseStatus";

        public const string ConnectionStatusProperty = "ConnectionStatus";

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Requires a non-null state, else ArgumentNullException. A null Properties dictionary is
        /// replaced by an empty one, so every field takes its fallback instead of failing.
        /// </summary>
        public AgentContract([NotNull] AgentState state)
        {
            if (state == null)
            {
                throw new ArgumentNullException("state");
            }
            this.Id = state.Id.ToString();
            var properties = state.Properties ?? new Dictionary<string, string>();
            // Host, version and product key fall back to empty strings; license status falls back
            // to the name of LicenseStatus.Activated.
            this.Host = properties.GetSafe(AgentHostProperty, string.Empty);
            this.Version = properties.GetSafe(AgentVersionProperty, string.Empty);
            this.ProductKey = properties.GetSafe(ProductKeyProperty, string.Empty);
            this.LicenseStatus = properties.GetSafe(LicenseStatusProperty,
                                                    QuaveRen.Server.Licensing.LicenseStatus.Activated.ToString());
            // The match is case-insensitive, and anything else, including a missing key, yields
            // Disconnected: "CONNECTED" becomes Connected, while "Online" becomes Disconnected.
            var isConnected = string.Equals(properties.GetSafe(ConnectionStatusProperty, string.Empty),
                                            ConnectionStatusConnected, StringComparison.OrdinalIgnoreCase);
            this.ConnectionStatus = isConnected ? ConnectionStatusConnected : ConnectionStatusDisconnected;
        }

        #endregion

        #region Public Properties

        public string Id { get; private set; }

        public string Host { get; private set; }

        public string Version { get; private set; }

        public string ProductKey { get; private set; }

        public string LicenseStatus { get; private set; }

        /// <summary>
        /// True whenever ProductKey is non-empty, whatever LicenseStatus says, so an agent with a
        /// key reports true even if its status text is not Activated.
        /// </summary>
        public bool Activated
        {
            get
            {
                return !string.IsNullOrEmpty(this.ProductKey);
            }
        }

        public string ConnectionStatus { get; private set; }

        #endregion
    }
}
