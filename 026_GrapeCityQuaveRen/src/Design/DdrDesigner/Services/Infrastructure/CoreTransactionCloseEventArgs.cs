/*
 * Event data for a closing transaction: its description, its component and whether it committed.
 */
using System.ComponentModel;
using System.ComponentModel.Design;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure
{
	internal sealed class CoreTransactionCloseEventArgs : DesignerTransactionCloseEventArgs
	{
		private readonly string transactionDescription;
		private readonly IComponent _component;

		/// <summary>
		/// The base receives false as its second argument, so LastTransaction always reads false
		/// for these arguments.
		/// </summary>
		public CoreTransactionCloseEventArgs(string transactionDescription, IComponent component, bool commit)
			: base(commit, false)
		{
			this.transactionDescription = transactionDescription;
			_component = component;
		}

		public string TransactionDesctiption
		{
			get { return transactionDescription; }
		}

		public IComponent Component
		{
			get { return _component; }
		}
	}
}
