namespace GrapeCity.QuaveRen.Extensibility.Data
{
    /// <summary>
    /// Adds IntegratedSecurity and Impersonation to the <see cref="IDbConnection"/> object.
    /// </summary>
    public interface IDbConnectionExtension : IDbConnection
    {
        /// <summary>
        /// When set to true secured database use Windows authentication
        /// </summary>
        bool IntegratedSecurity
        {
            // Readable, unlike the credential members below, so callers can check which
            // authentication mode is in force.
            get;
            set;
        }
        /// <summary>
        /// Credentials for authentication and authorization in case of using SQL authentication,
        /// or for authorization only when integrated security is used.
        /// </summary>
        string Impersonate
        {
            set;
        }

        /// <summary>
        /// Write-only, so the engine can pass a user name in but can never read it back through
        /// this interface.
        /// </summary>
        string UserName
        {
            set;
        }

        /// <summary>
        /// Write-only, so a password supplied here can never be read back through this interface.
        /// </summary>
        string Password
        {
            set;
        }

    }
}
