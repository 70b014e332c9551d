/*
 * Base page that turns the start and end of a data source schema update into calls to virtual
 * hooks on the page's UI thread. The constructor subscribes to DataSourceSchemaUpdateService when
 * the provider supplies it, and Dispose(true) unsubscribes. Each handler drops the notification
 * while the page is disposing or has no window handle. Otherwise it queues the hook with
 * BeginInvoke.
 */
using System;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Win.Internal;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSet.SmartPanel
{
	internal class DataSetBasePageWithSchemaUpdate : DataSetBasePage
	{
		private readonly DataSourceSchemaUpdateService _dataSourceSchemaUpdateService;

		protected DataSetBasePageWithSchemaUpdate(IServiceProvider serviceProvider,
			IDataSet dataSet, string panelName) : base(serviceProvider, dataSet, panelName)
		{
			_dataSourceSchemaUpdateService =
				serviceProvider.GetService(typeof(DataSourceSchemaUpdateService)) as
					DataSourceSchemaUpdateService;
			// With no service, nothing is attached and the hooks are never called. Detach also
			// returns early in that case.
			if (_dataSourceSchemaUpdateService == null)
				return;
			AttachSchemaUpdateEvents();
		}

		#region dispose

		protected override void Dispose(bool disposing)
		{
			// Unsubscribing stops the service's event from still holding a reference to this
			// disposed page.
			if (disposing)
				DetachSchemaUpdateEvents();
			base.Dispose(disposing);
		}

		#endregion

		/// <summary>
		/// Runs asynchronously on the control's thread, queued by BeginInvoke.
		/// </summary>
		protected virtual void OnUpdateStarted()
		{
		}

		protected virtual void OnUpdateStopped()
		{
		}

		#region Attach/detach schema update events

		private void AttachSchemaUpdateEvents()
		{
			if (_dataSourceSchemaUpdateService == null)
				return;
			_dataSourceSchemaUpdateService.UpdateStarted += UpdateStarted;
			_dataSourceSchemaUpdateService.UpdateStopped += UpdateStopped;
		}

		private void UpdateStopped(object sender, SchemaUpdateEventArgs args)
		{
			if (Disposing)
				return;
			// BeginInvoke needs a created handle. It queues the hook and returns without waiting,
			// so the event may be raised from any thread.
			if (IsHandleCreated)
				BeginInvoke((MethodInvoker) (OnUpdateStopped));
		}

		private void UpdateStarted(object sender, SchemaUpdateEventArgs args)
		{
			if (Disposing)
				return;
			if (IsHandleCreated)
				BeginInvoke((MethodInvoker) (OnUpdateStarted));
		}

		private void DetachSchemaUpdateEvents()
		{
			if (_dataSourceSchemaUpdateService == null)
				return;
			_dataSourceSchemaUpdateService.UpdateStarted -= UpdateStarted;
			_dataSourceSchemaUpdateService.UpdateStopped -= UpdateStopped;
		}

		#endregion
	}
}
