/*
 * Shows one editor for the data set's name and validates it when the editor loses focus. A name
 * must be a valid CLR identifier and must not match, ignoring case, any other data set in the
 * report. The report is reached through the designer host's root component. Every check posts its
 * outcome to UserMessageProvider, and a failed check cancels validation so focus stays in the
 * editor.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.PageReportModel;
using DataSet = GrapeCity.QuaveRen.PageReportModel.DataSet;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSet.SmartPanel
{
    internal sealed class DataSetGeneralPage : DataSetBasePage
    {
        private TypedValueEditor _dataSetNameEditor;

        #region .ctors
        public DataSetGeneralPage(IServiceProvider serviceProvider, IDataSet dataSet)
            : base(serviceProvider, dataSet, "General_Panel")
        {
            InitializeComponents();
        }
        #endregion

        private void InitializeComponents()
        {
            // Bound by property name to ComponentName on the data set, with the shared Name label.
            _dataSetNameEditor = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove,
                CommonSmartPanel.Name, DataSet, "ComponentName");
            _dataSetNameEditor.Validating += _dataSetNameEditor_Validating;
            Controls.Add(_dataSetNameEditor);
        }

        /// <summary>
        /// The handler is detached only on explicit disposal, before base disposal tears down child
        /// controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _dataSetNameEditor.Validating -= _dataSetNameEditor_Validating;
            }
            base.Dispose(disposing);
        }

        #region Help Methods
        /// <summary>
        /// Returns at the first failure, and the finally block posts a message on every path. On
        /// success it posts MessageKind.None with an empty text, which clears an earlier error on
        /// the editor. For example, renaming to "sales" while another data set is named "Sales"
        /// posts the duplicate error. Changing only the case of this data set's own name passes,
        /// because ReferenceEquals skips it.
        /// </summary>
        private bool IsDataSetNameValid()
        {
            var messageKind = MessageKind.None;
            string message = string.Empty;
            var dsName = _dataSetNameEditor.Value.ToString();

            try
            {
                if (!Utils.IsValidCLRIdentifier(dsName))
                {
                    messageKind = MessageKind.Error;
                    message = CommonResources.ErrorInvalidDataSetName;
                    return false;
                }

                foreach (PageReportModel.DataSet ds in GetReport().DataSets)
                {
                    // case insensitive
                    if (!ReferenceEquals(DataSet, ds) &&
                        string.Equals(dsName, ds.Name, StringComparison.InvariantCultureIgnoreCase))
                    {
                        messageKind = MessageKind.Error;
                        message = CommonResources.ErrorDuplicateDataSetName;
                        return false;
                    }
                }
                return true;
            }
            finally
            {
                var msg = new UserMessage(messageKind, message, _dataSetNameEditor, true);
                UserMessageProvider.SetMessage(msg);
            }
        }

        /// <summary>
        /// Cancelling keeps the invalid name in the editor instead of letting focus move on.
        /// </summary>
        private void _dataSetNameEditor_Validating(object sender, CancelEventArgs e)
        {
            e.Cancel = !IsDataSetNameValid();
        }

        /// <summary>
        /// Null when no PageReport root can be found.
        /// </summary>
        private Report GetReport()
        {
            var reportDef = GetReportDefinition();
            if (reportDef != null)
            {
                return reportDef.Report;
            }
            return null;
        }

        /// <summary>
        /// Asks the service provider for the designer host; returns null if there is none or its
        /// root component is not a PageReport.
        /// </summary>
        private PageReport GetReportDefinition()
        {
            var host = ServiceProvider.GetService(typeof(IDesignerHost)) as IDesignerHost;
            if (host == null)
            {
                return null;
            }
            var reportDef = host.RootComponent as PageReport;
            if (reportDef == null)
            {
                return null;
            }
            return reportDef;
        }
        #endregion

        /// <summary>
        /// Help context identifier for this page.
        /// </summary>
        public override Guid UserContext
        {
            get
            {
                return SmartPanelHelpConstants.DatasetSPGeneralContext;
            }
        }
    }
}
