using System;
using System.Linq;

namespace GrapeCity.QuaveRen.Chart.Designer
{
    /// <summary>
    /// Represents Locate Credentil event args which are passed to LocateCredentialHander event.
    /// </summary>
    public sealed class LocateCredentialsEventArgs : EventArgs
    {
        /// <summary>
        /// The fields set by the constructor are readonly; only UserName and Password can be
        /// changed by a handler after the event is raised.
        /// </summary>
        private readonly object _dataSource;
        private readonly string _reportPath;
        private string _userName;
        private string _password;
        private readonly string _promptText;
        private readonly string _name;
        /// <summary>
        /// Gets Data Source of choosed Report.
        /// </summary>
        public object DataSource => _dataSource;

        /// <summary>
        /// Gets Report Path of choosed Report.
        /// </summary>
        public string ReportPath => _reportPath;

        /// <summary>
        /// Gets or sets user name which will be passed to Report Viewer.
        /// </summary>
        public string UserName
        {
            // Returns whatever a handler assigned, or null if no handler set it.
            get { return _userName; }
            set { _userName = value; }
        }

        /// <summary>
        /// Gets or sets password which will be passed to Report Viewer.
        /// </summary>
        public string Password
        {
            // Stored and returned as a plain string with no transformation; a handler's value is
            // passed on unchanged.
            get { return _password; }
            set { _password = value; }
        }

        /// <summary>
        /// Gets Prompt Text of Report.
        /// </summary>
        public string PromptText => _promptText;

        /// <summary>
        /// Gets Name of Report.
        /// </summary>
        public string Name => _name;

        /// <summary>
        /// Initializes a new instance of the LocateCredentialsEventArgs class from a specified data source,
        /// report path, prompt text, and report name.
        /// </summary>
        /// <param name="dataSource">Data source of report.</param>
        /// <param name="reportPath">Report path of report.</param>
        /// <param name="promptText">Prompt text of report.</param>
        /// <param name="name">Name of report</param>
        public LocateCredentialsEventArgs(object dataSource, string reportPath, string promptText, string name = null)
        {
            // Each argument is stored as given with no null check; name defaults to null when
            // omitted.
            this._dataSource = dataSource;
            this._reportPath = reportPath;
            this._promptText = promptText;
            this._name = name;
        }
    }
}
