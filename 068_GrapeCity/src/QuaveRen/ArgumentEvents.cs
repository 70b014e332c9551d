using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.DataEngine.DataProcessing;
using System;
using System.Collections.Generic;

namespace GrapeCity.QuaveRen
{
    /// <summary>
    /// Encapsulates the arguments for the <see cref="PageReport.LocateCredentials"/> event.
    /// </summary>
    public sealed class LocateCredentialsEventArgs : EventArgs
    {
        /// <summary>
        /// Gets a <see cref="DataSource"/> that specifies the data connection intended for receiving credentials.
        /// </summary>
        public DataSource DataSource { get; }
        /// <summary>
        /// Gets a relative URI of the report being processed.
        /// </summary>
        public string ReportPath { get; }
        /// <summary>
        /// When used with an event handler, gets or sets a user name. 
        /// </summary>
        public string UserName { get; set; }
        /// <summary>
        /// When used with an event handler, gets or sets a password. 
        /// </summary>
        public string Password { get; set; }
        /// <summary>
        /// Gets an optional message for the user to display with the credential prompt.
        /// </summary>
        public string PromptText { get; }

        /// <summary>
        /// Initializes a new instance of the LocateCredentialsEventArgs class for using as event argument in <see cref="PageReport.LocateCredentials"/> handlers.
        /// </summary>
        /// <param name="dataSource">A <see cref="DataSource"/> that specifies the data connection intended for receiving credentials.</param>
        /// <param name="reportPath">A relative URI of the report being processed.</param>
        /// <param name="promptText">An optional message for the user to display with the credential prompt.</param>
        public LocateCredentialsEventArgs(DataSource dataSource, string reportPath, string promptText)
        {
            // The credential fields start null; handlers fill UserName and Password, while the
            // data source, path and prompt stay fixed for the event.
            DataSource = dataSource;
            ReportPath = reportPath;
            PromptText = promptText;
        }
    }

    /// <summary>
    /// Encapsulates the arguments for the <see cref="PageReport.LocateDataSource"/> event.
    /// </summary>
    public sealed class LocateDataSourceEventArgs : EventArgs
    {
        /// <summary>
        /// When used with an event handler, gets or sets an <see cref="object"/> that contains requested data.
        /// </summary>
        public object Data { get; set; }
        /// <summary>
        /// Gets a <see cref="IDataSet"/> instance that specifies the source of the requested data,
        /// </summary>
        public IDataSet DataSet { get; }
        /// <summary>
        /// Gets a reference to a report that requests data.
        /// </summary>
        public Report Report { get; }
        /// <summary>
        /// Gets a collection of parameters for the data request.
        /// </summary>
        public IReadOnlyList<DataParameter> Parameters { get; }

        /// <summary>
        /// Only this assembly creates these arguments; handlers can only set Data, and the dataset,
        /// report and parameters stay as given.
        /// </summary>
        internal LocateDataSourceEventArgs(Report report, IDataSet dataSet, IReadOnlyList<DataParameter> parameters)
        {
            DataSet = dataSet;
            Report = report;
            Parameters = parameters;
        }
    }

}
