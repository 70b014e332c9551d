using System;

namespace GrapeCity.QuaveRen
{
    /// <summary>
    /// Provides data for a <see cref="ReportDocument.LocateCredentials"/> event.
    /// </summary>
    public sealed class LocateCredentialsEventArgs : EventArgs
    {
        /// <summary>
        /// Only the user name and password can be set after construction; the other three values
        /// are fixed by the constructor.
        /// </summary>
        private string _dataSourceName;
        private string _reportPath;
        private string _promptText;
        private string _userName;
        private string _password;

        /// <summary>
        /// Gets name of the data source that may need credentials for access. If this is null or empty,
        /// credentials may be required for API access.
        /// </summary>
        /// <overloads>Proivides data for the <see cref="ReportDocument.LocateCredentials"/> event.</overloads>
        public string DataSourceName
        {
            // A null or empty name means the credentials are requested for API access rather than
            // for a named data source.
            get { return _dataSourceName; }
        }

        /// <summary>
        /// Gets path to the report that contains reference to the data source.
        /// </summary>
        public string ReportPath
        {
            get { return _reportPath; }
        }

        /// <summary>
        /// Gets text from report, or default text, that should be shown to user to prompt for credentials.
        /// </summary>
        public string PromptText
        {
            get { return _promptText; }
        }

        /// <summary>
        /// Gets or sets user name supplied by the handler.
        /// </summary>
        public string UserName
        {
            get { return _userName; }
            // The handler sets this value for the raiser to read back after the event; it stays
            // null if no handler sets it.
            set { _userName = value; }
        }

        /// <summary>
        /// Gets or sets password supplied by the handler.
        /// </summary>
        public string Password
        {
            get { return _password; }
            set { _password = value; }
        }

        /// <summary>
        /// Constructs an instance  of LocateCredentialsEventArgs class.
        /// </summary>
        /// <param name="dataSourceName">Name of data source for which credentials are required.</param>
        /// <param name="reportPath">Path to report that needs credentials for a data source.</param>
        /// <param name="promptText">Text that may be shown to user to prompt for credentials.</param>
        public LocateCredentialsEventArgs(string dataSourceName, string reportPath, string promptText)
        {
            _dataSourceName = dataSourceName;
            _reportPath = reportPath;
            _promptText = promptText;
        }
    }
}
