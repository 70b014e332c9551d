/*
 * Resolves the user name and password for a data source connection. Login data in the connection
 * string is used first, and the credentials cache service is the fallback. The user is asked only
 * when the data source has prompt text, the request is not repeated and nothing non-empty was
 * found. Each entry in the dialog is checked against the schema provider, and the dialog reopens
 * until the check passes or the user cancels. Accepted entries are written to the cache. A cancel
 * clears the cached entry and throws DataEngineException.
 */
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure.ReportData;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI;
using GrapeCity.QuaveRen.PageReportModel;
using System;
using System.Windows.Forms;
using GrapeCity.Enterprise.Data.DataEngine;
using CommonSmartPanel = GrapeCity.QuaveRen.Design.Resources.CommonSmartPanel;
using ConnectionString = GrapeCity.QuaveRen.Design.ArDesigner.Dialogs.ConnectionString;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSet.SmartPanel
{
    using DataSource = GrapeCity.QuaveRen.PageReportModel.DataSource;

    /// <summary>
    /// Helper to resolve credentials for datasource connecton.
    /// </summary>
    internal static class CredentialsResolver
    {
        /// <summary>
        /// Setting isRepeatedRequest returns whatever was found without ever showing the dialog.
        /// The cache service is optional, but the schema provider is required.
        /// </summary>
        public static Credentials GetCredentials(IServiceProvider serviceProvider, DataSource dataSource, IWin32Window owner, bool isRepeatedRequest = false)
        {
            if (serviceProvider == null)
            {
                throw new ArgumentNullException("serviceProvider");
            }

            IDataSourceSchemaProvider schemaProvider = serviceProvider.GetService(typeof(IDataSourceSchemaProvider)) as IDataSourceSchemaProvider;
            if (schemaProvider == null)
            {
                throw new InvalidOperationException("IDataSourceSchemaProvider is required!");
            }

            Credentials? credentials = null;
            ICredentialsCacheService credentialsService = serviceProvider.GetService(typeof(ICredentialsCacheService)) as ICredentialsCacheService;
            var connectionString = new ConnectionString(dataSource.ConnectionProperties.ConnectString);

            var hasLoginResult = connectionString.HasLoginInformation(dataSource.ConnectionProperties.DataProvider);
            // The connection string carries no login, so the cached credentials, or empty ones,
            // are returned and the user is not asked.
            if (hasLoginResult == HasLoginResult.False)
            {
                return credentialsService?.GetCredentials(dataSource) ?? new Credentials(string.Empty, string.Empty);
            }

            // True takes the login from the connection string. Any other result besides False
            // reads the cache, which may yield null.
            if (hasLoginResult == HasLoginResult.True)
            {
                credentials = new Credentials(connectionString.UserName, connectionString.Password);
            }
            else
            {
                credentials = credentialsService?.GetCredentials(dataSource);
            }

            string prompt = dataSource.ConnectionProperties.Prompt;
            // With no prompt text there is nothing to ask the user, so the result falls back to
            // empty credentials.
            if (string.IsNullOrEmpty(prompt) || isRepeatedRequest)
            {
                return credentials ?? new Credentials(string.Empty, string.Empty);
            }

            // Credentials that were found but are empty also trigger the prompt.
            if (!credentials.HasValue || credentials.Value.AreEmpty)
            {
                credentials = RequestCredentials(schemaProvider, dataSource, prompt, owner);

                if (!credentials.HasValue)
                {
                    // A cancel overwrites the cached value with default credentials before
                    // throwing, so a later call does not pick up the earlier entry.
                    credentialsService?.SetCredentials(dataSource, default(Credentials));
                    throw new DataEngineException(string.Format(CommonSmartPanel.MissingCredentials, dataSource.Name));
                }

                // update credentials
                credentialsService?.SetCredentials(dataSource, credentials.Value);
            }

            // Credentials found and not empty are returned here without being validated or
            // re-cached.
            return credentials.Value;
        }

        private static Credentials? RequestCredentials(IDataSourceSchemaProvider schemaProvider, DataSource dataSource, string prompt, IWin32Window owner)
        {
            using (var dlg = new CredentialsDialog(dataSource.Name, prompt))
            {
                // Looping until we get the valid credentials or operation was cancelled
                while (true)
                {
                    // Any result other than OK, including closing the dialog, counts as a cancel.
                    if (dlg.ShowDialog(owner) != DialogResult.OK)
                    {
                        return null;
                    }

                    // use the specified credentials
                    var credentials = new Credentials(dlg.UserName, dlg.Password);

                    // The same dialog instance is shown again after a failed check, once the error
                    // box has been dismissed.
                    if (!EnsureCredentialsArenvoZo(schemaProvider, dataSource, credentials))
                    {
                        continue;
                    }

                    return credentials;
                }
            }
        }

        /// <summary>
        /// Returns false on any result other than Valid, after showing the validation message in a
        /// modal error box.
        /// </summary>
        private static bool EnsureCredentialsArenvoZo(IDataSourceSchemaProvider schemaProvider, DataSource dataSource, Credentials credentials)
        {
            var validation = schemaProvider.ValidateDataSource(dataSource, credentials);
            if (validation.Result != DataSourceValidationResult.Valid)
            {
                MessageBox.Show(validation.Message, Design.Resources.CommonResources.ErrorString, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            return true;
        }
    }
}
