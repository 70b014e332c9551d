/*
 * Event data holding only the description of a transaction being opened, returned unchanged by
 * TransactionDesctiption.
 */
using System;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure
{
	internal sealed class CoreTransactionOpenEventArgs : EventArgs
	{
		private readonly string transactionDescription;

		public CoreTransactionOpenEventArgs(string transactionDescription)
		{
			this.transactionDescription = transactionDescription;
		}

		public string TransactionDesctiption
		{
			get { return transactionDescription; }
		}
	}
}
