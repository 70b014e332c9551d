/*
 * Defines a disposable transaction with commit and rollback, plus an extension that reports
 * multi-connection support.
 */
using System;

namespace GrapeCity.QuaveRen.Extensibility.Data
{
    public interface IDbTransaction : IDisposable
    {
        void Commit();
        void Rollback();
    }

    public interface IDbTransactionExtension : IDbTransaction
    {
        bool AllowMultiConnection { get; }
    }
}
