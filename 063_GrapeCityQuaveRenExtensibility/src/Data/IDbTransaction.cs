using System;

namespace GrapeCity.QuaveRen.Extensibility.Data
{
    /// <summary>
    /// Represents a data provider transaction.
    /// </summary>
    public interface IDbTransaction : IDisposable
    {
        /// <summary>
        /// Commits this transaction.
        /// </summary>
        void Commit();

        /// <summary>
        /// Rollbacks this transaction.
        /// </summary>
        void Rollback();
    }
}
