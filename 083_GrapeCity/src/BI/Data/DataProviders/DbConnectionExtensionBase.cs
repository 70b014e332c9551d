namespace GrapeCity.BI.Data.DataProviders
{
    using GrapeCity.QuaveRen.Diagnostics;
    using System.Data;
    using System.Text.RegularExpressions;

    /// <summary>
    /// This provided a default implementation for <see cref="GrapeCity.QuaveRen.Extensibility.Data.IDbConnectionExtension"/>.
    /// </summary>
    internal abstract class DbConnectionExtensionBase : SysConnectionAdapter, GrapeCity.QuaveRen.Extensibility.Data.IDbConnectionExtension
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DbConnectionExtensionBase"/> class.
        /// </summary>
        /// <param name="sysConnection">The system connection to use for this extension.</param>
        /// <param name="localizedName">The name of the extension.</param>
        protected DbConnectionExtensionBase(IDbConnection sysConnection, string localizedName)
            : base(sysConnection, localizedName)
        {
        }

        /// <summary>
        /// Opens a database connection with the settings specified by the ConnectionString property of the data source connection. Overriden to process security
        /// </summary>
        public override void Open()
        {
            // The connection string with security details added is written to the core connection
            // right before opening, so those details are in place on every open.
            this.CoreConnection.ConnectionString = this.GetConnectionStringWithSecurity();
            this.CoreConnection.Open();
        }

        /// <summary>
        /// Gets or sets the windows user name to impersonate.
        /// </summary>
        /// <value>The impersonate.</value>
        public string Impersonate { get; set; }
 
        /// <summary>
        /// Gets or sets a value indicating whether to use integrated security.
        /// </summary>
        /// <value>Whether or not to use integrated security.</value>
        public bool IntegratedSecurity { get; set; }

        /// <summary>
        /// Gets or sets the name of the user.
        /// </summary>
        /// <value>The name of the user.</value>
        public string UserName { get; set; }

        /// <summary>
        /// Gets or sets the password.
        /// </summary>
        /// <value>The password.</value>
        public string Password { get; set; }

        /// <summary>
        /// Integrated security takes precedence; user name and password are added only when it is
        /// off and a user name is set.
        /// </summary>
        private string GetConnectionStringWithSecurity()
        {
            string connectionString = this.ConnectionString;

            if (this.IntegratedSecurity)
            {
                // Check for SSPI or True
                Match match = MatchIntegratedSecurityRegex.Match(connectionString);
                if (match.Success)
                {
                    string securityValue = match.Groups["value"].Value;
                    // MatchTrueOrSspi is not anchored, so any value containing true or sspi counts
                    // as already set.
                    if (!MatchTrueOrSspi.IsMatch(securityValue))
                    {
                        // Not True or SSPI - replace it with sspi - SSPI is preferred
                        DiagContext.Data.TraceVerbose("Integrated security will be added to connect string");

                        // Use raw string here - no need to slow things down with a formatter
                        connectionString = MatchIntegratedSecurityRegex.Replace(connectionString, "Integrated Security=SSPI");
                    }
                    else
                    {
                        // We have SSPI or true in the string and integrated security == true, nothing to do here
                        DiagContext.Data.TraceVerbose("Integrated security already exists in connect string.");
                    }
                }
                else
                {
                    DiagContext.Data.TraceVerbose("Integrated security not in connect string, it will be appended.");
                    // The base string is taken again here, and the result can contain doubled
                    // semicolons, for example "a=b;" becomes "a=b;;Integrated Security=SSPI;".
                    connectionString = this.ConnectionString + ";Integrated Security=SSPI;";
                }
            }
            else if (!string.IsNullOrEmpty(this.UserName))
            {
                // The pattern only detects user ids made of letters and digits, so ids with other
                // characters go undetected and a second User Id is appended.
                if (!MatchUserId.IsMatch(connectionString))
                {
                    DiagContext.Data.TraceVerbose("Using standard SQL security, adding user id to connect string");

                    // Add user name from data source to connect string
                    connectionString = connectionString + ";User Id=\"" + SafeDoubleQuoteString(this.UserName) + "\"";
                }
                else
                {
                    // An existing value in the string is kept; only an error is traced.
                    DiagContext.Data.TraceError("User id specified in connection string and DataSource.");
                }

                if (!MatchPassword.IsMatch(connectionString))
                {
                    DiagContext.Data.TraceVerbose("Using standard SQL security, adding user password to connect string");

                    // Add password from data source to connect string
                    connectionString = connectionString + ";Password=\"" + SafeDoubleQuoteString(this.Password) + "\";";
                }
                else
                {
                    DiagContext.Data.TraceError("User password specified in connection string and DataSource.");
                }
            }
            else
            {
                DiagContext.Data.TraceError("No SQL security information specified in connection string.");
            }

            return connectionString;
        }

        private static string SafeDoubleQuoteString(string str)
        {
            // Example: ab"c becomes ab""c.
            return string.IsNullOrEmpty(str) ? string.Empty : str.Replace("\"", "\"\"");
        }

        private static readonly Regex MatchIntegratedSecurityRegex = new Regex("integrated security=(?<value>[^;]+)", RegexOptions.Compiled | RegexOptions.IgnoreCase);
        private static readonly Regex MatchTrueOrSspi = new Regex("(true|sspi)", RegexOptions.Compiled | RegexOptions.IgnoreCase);
        private static readonly Regex MatchUserId = new Regex("user id=\"?[a-zA-Z0-9]+\"?", RegexOptions.Compiled | RegexOptions.IgnoreCase);
        private static readonly Regex MatchPassword = new Regex("password=\"?[a-zA-Z0-9]+\"?", RegexOptions.Compiled | RegexOptions.IgnoreCase);
    }
}
