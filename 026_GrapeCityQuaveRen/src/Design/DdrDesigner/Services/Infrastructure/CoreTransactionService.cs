using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure
{
	internal sealed partial class CoreTransactionService
	{
		private readonly IDesignerHost _host;

		private readonly List<IComponent> _componentsUnderTransactions;

		/// <summary>
		/// Initializes a new instance of the CoreTransactionService class.
		/// </summary>
		/// <param name="serviceProvider">The service provider.</param>
		public CoreTransactionService(IServiceProvider serviceProvider)
		{
			if (serviceProvider == null)
				throw new ArgumentNullException("serviceProvider");

			_host = serviceProvider.GetService(typeof (IDesignerHost)) as IDesignerHost;
			_componentsUnderTransactions = new List<IComponent>();
		}

		/// <summary>
		/// Transaction that is not bound to a component.
		/// </summary>
		/// <param name="description">A description for the created transaction.</param>
		/// <returns>The <see cref="DesignerTransaction"/> object.</returns>
		public DesignerTransaction CreateTransaction(string description)
		{
			return CreateTransaction(description, null);
		}

		/// <summary>
		/// Creates a transaction for the specified component.
		/// </summary>
		/// <param name="description">A description for the created transaction. The description can be any string, and is typically
		/// used to populate at least some portion of undo and redo strings, and is available externally for any purpose.</param>
		/// <param name="component">
		/// The component involved in the transaction.
		/// </param>
		/// <returns>
		/// A <see cref="T:System.ComponentModel.Design.DesignerTransaction"/> describing the created transaction.
		/// </returns>
		public DesignerTransaction CreateTransaction(string description, IComponent component)
		{
			// At most one open transaction per component: a second request for the same component
			// returns null, so callers must handle null. A null component is never recorded, so
			// unbound transactions are not limited.
			if (_componentsUnderTransactions.Contains(component))
				return null;
			if (component != null)
				_componentsUnderTransactions.Add(component);
			return new ReportDesignerTransaction(this, description, component);
		}

		/// <summary>
		/// Unnamed Transaction
		/// </summary>
		/// <returns>The <see cref="DesignerTransaction"/> object.</returns>
		public DesignerTransaction CreateTransaction()
		{
			return CreateTransaction(null, null);
		}

		public event CoreTransactionCloseEventHandler TransactionClosed;
		public event CoreTransactionCloseEventHandler TransactionClosing;

		/// <summary>
		/// Closing is raised before Closed.
		/// </summary>
		private void OnCloseTransaction(CoreTransactionCloseEventArgs tce)
		{
			if (TransactionClosing != null)
				TransactionClosing(this, tce);
			if (TransactionClosed != null)
				TransactionClosed(this, tce);
			// The component is released only after both events have run, so a handler that asks
			// for a new transaction on it still gets null.
			if (_componentsUnderTransactions.Contains(tce.Component))
				_componentsUnderTransactions.Remove(tce.Component);
		}

		#region Nested type: ReportDesignerTransaction

		private partial class ReportDesignerTransaction : DesignerTransaction
		{
			private bool isDisposed;

			#region Fields

			private readonly CoreTransactionService transactionService;
			private readonly DesignerTransaction transaction;
			private readonly IComponent _component;

			#endregion

			/// <summary>
			/// Opens the host's own transaction under the same description; it carries the changes
			/// and their undo unit, and is committed or cancelled with this one.
			/// </summary>
			public ReportDesignerTransaction(CoreTransactionService transactionService, string description, IComponent component)
				: base(description)
			{
				this.transactionService = transactionService;
				_component = component;
				transaction = transactionService._host.CreateTransaction(description);
			}

			#region Overrides

			protected override void OnCommit()
			{
				// The wrapped transaction commits before subscribers hear of the close.
				transaction.Commit();
				transactionService.OnCloseTransaction(new CoreTransactionCloseEventArgs(Description, _component, true));
			}

			protected override void OnCancel()
			{
				// isDisposed is set before base.Dispose runs, so a cancel reached from that call
				// returns here without closing or releasing the component.
				if (isDisposed)
					return;

				transaction.Cancel();
				transactionService.OnCloseTransaction(new CoreTransactionCloseEventArgs(Description, _component, false));
			}

			protected override void Dispose(bool disposing)
			{
				if (isDisposed)
					return;
				// The inner transaction is disposed only on explicit disposal, not from a
				// finalizer.
				if (disposing && transaction != null)
					((IDisposable)transaction).Dispose();
				isDisposed = true;
				base.Dispose(disposing);
			}

			#endregion
		}

		#endregion
	}
}
