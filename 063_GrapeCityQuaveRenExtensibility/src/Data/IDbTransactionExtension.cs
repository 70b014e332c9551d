using System;

namespace GrapeCity.QuaveRen.Extensibility.Data
{
    /// <summary>
    /// Extension of data provider transaction.
    /// </summary>
    public interface IDbTransactionExtension :  IDbTransaction, IDisposable
    {
        /// <summary>
        /// Gets a value indicating whether allow multi connection. 
        /// </summary>
        /// <value><c>true</c> if [allow multi connection]; otherwise, <c>false</c>.</value>
        bool AllowMultiConnection
        {
            // The returned flag describes whether this transaction may be used across more than
            // one connection; callers read it before sharing the transaction.
            get;
        }
    }
}
