namespace GrapeCity.QuaveRen.Extensibility.Data
{
    using System;

    /// <summary>
    /// Represents a <see cref="IDbCommand"/> to be made as a part of a transaction against the database.
    /// </summary>
    public interface IDbTransaction : IDisposable
    {
        /// <summary>
        /// Commits the database transaction.
        /// </summary>
        void Commit();

        /// <summary>
        /// Rolls back a transaction from a pending state.
        /// </summary>
        void Rollback();
    }
}
