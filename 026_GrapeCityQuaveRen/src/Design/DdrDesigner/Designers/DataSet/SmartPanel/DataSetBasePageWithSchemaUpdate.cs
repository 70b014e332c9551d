/*
 * Extends the data set base page so that subclasses can react to schema updates of the data
 * source. It subscribes to the schema update service's start and stop events. Each event is
 * forwarded to the UI thread, where it calls an empty virtual hook that subclasses override.
 * Without the service nothing is subscribed and the hooks never run. Disposal unsubscribes, so the
 * service does not keep calling into a disposed page.
 */
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure.ReportData;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.PageReportModel;
using System;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSet.SmartPanel
{
    internal class DataSetBasePageWithSchemaUpdate : DataSetBasePage
    {
        private readonly IDataSourceSchemaUpdateService _dataSourceSchemaUpdateService;

        protected DataSetBasePageWithSchemaUpdate(IServiceProvider serviceProvider, IDataSet dataSet, string panelName) 
            : base(serviceProvider, dataSet, panelName)
        {
            _dataSourceSchemaUpdateService = serviceProvider.GetService(
                typeof(IDataSourceSchemaUpdateService)) as IDataSourceSchemaUpdateService;
            // The service is optional; a missing one leaves the page working without update
            // notifications.
            if (_dataSourceSchemaUpdateService == null)
            {
                return;
            }

            AttachSchemaUpdateEvents();
        }

        /// <summary>
        /// Unsubscribing only on explicit disposal removes the service's references to this page's
        /// handlers.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                DetachSchemaUpdateEvents();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Runs on the UI thread through BeginInvoke, so subclasses can touch controls directly.
        /// </summary>
        protected virtual void OnUpdateStarted()
        {
        }

        protected virtual void OnUpdateStopped()
        {
        }

        private void AttachSchemaUpdateEvents()
        {
            if (_dataSourceSchemaUpdateService == null)
            {
                return;
            }

            _dataSourceSchemaUpdateService.UpdateStarted += UpdateStarted;
            _dataSourceSchemaUpdateService.UpdateStopped += UpdateStopped;
        }

        /// <summary>
        /// The event may arrive on any thread, so it is posted asynchronously with BeginInvoke.
        /// Events that arrive while disposing or before the handle exists are dropped, because
        /// BeginInvoke needs a window handle.
        /// </summary>
        private void UpdateStopped(object sender, DataSourceSchemaUpdateEventArgs args)
        {
            if (!Disposing && IsHandleCreated)
            {
                BeginInvoke(new MethodInvoker(() => { OnUpdateStopped(); }));
            }
        }

        private void UpdateStarted(object sender, DataSourceSchemaUpdateEventArgs args)
        {
            if (!Disposing && IsHandleCreated)
            {
                BeginInvoke(new MethodInvoker(() => { OnUpdateStarted(); }));
            }
        }

        /// <summary>
        /// Mirrors AttachSchemaUpdateEvents. Removing a handler that was never added is harmless,
        /// so this is safe to call at any time.
        /// </summary>
        private void DetachSchemaUpdateEvents()
        {
            if (_dataSourceSchemaUpdateService == null)
            {
                return;
            }

            _dataSourceSchemaUpdateService.UpdateStarted -= UpdateStarted;
            _dataSourceSchemaUpdateService.UpdateStopped -= UpdateStopped;
        }
    }
}
