namespace SemanticModelDataProvider.ModelDataProvider
{
    using GrapeCity.QuaveRen.Extensibility.Data;
    using System;

    /// <summary>
    /// The adapter class to adapt the behaviors of the IDbTransaction interface beteen GrapeCity and
    /// New Semantic Model
    /// </summary>
    public sealed class NewSemanticModelTransactionAdapter : IDbTransaction
    {
        /// <summary>
        /// New Semantic Model Transaction.
        /// </summary>
        private readonly QuaveRen.DataModel.SemanticModeling.Data.IDbTransaction _transaction;

        /// <summary>
        /// Initializes a new instance of the <see cref="NewSemanticModelTransactionAdapter" /> class.
        /// </summary>
        /// <param name="transaction">New Semantic Model Transaction</param>
        public NewSemanticModelTransactionAdapter(QuaveRen.DataModel.SemanticModeling.Data.IDbTransaction transaction)
        {
            // A transaction is required; a command without one therefore throws when the adapter
            // is built.
            if (transaction == null)
            {
                throw new ArgumentNullException("transaction");
            }

            this._transaction = transaction;
        }

        /// <summary>
        /// Gets New Semantic Model Transaction.
        /// </summary>
        internal QuaveRen.DataModel.SemanticModeling.Data.IDbTransaction Transaction
        {
            get 
            { 
                return _transaction; 
            }
        }

        /// <summary>
        /// Commits the database transaction.
        /// </summary>
        public void Commit()
        {
            this._transaction.Commit();
        }

        /// <summary>
        /// Rolls back a transaction from a pending state.
        /// </summary>
        public void Rollback()
        {
            this._transaction.Rollback();
        }

        /// <summary>
        /// Disposes this object.
        /// </summary>
        public void Dispose()
        {
            // Disposing the adapter also disposes the transaction it wraps.
            this._transaction.Dispose();
        }
    }
}
