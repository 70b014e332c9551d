/*
 * Keeps credentials for data sources in memory, keyed by data source name plus lowercased
 * connection string. Getting, setting and clearing all go through one dictionary under a single
 * lock. A null data source yields null on lookup but is rejected by set and clear.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Diagnostics.CodeAnalysis;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure.ReportData
{
    [SuppressMessage("Microsoft.Usage", "CA2213:DisposableFieldsShouldBeDisposed",
        MessageId = "_designerHost", Justification = "This object did not create _designerHost.")]
    internal sealed class CredentialsCacheService : ICredentialsCacheService
    {
        private IDesignerHost _designerHost;

        /// <summary>
        /// Returns null both for a null data source and for a missing entry, so callers cannot tell
        /// these cases apart.
        /// </summary>
        public Credentials? GetCredentials(DataSource dataSource)
        {
            if (dataSource == null)
                return null;
            lock (SyncRoot)
            {
                if (_credentials.TryGetValue(GetKey(dataSource), out var credentials))
                    return credentials;
            }
            return null;
        }

        /// <summary>
        /// For example, name Sales with connect string Server=A;DB=X gives Sales/server=a;db=x.
        /// Connection strings that differ only in letter case therefore share an entry, while the
        /// name keeps its case.
        /// </summary>
        private string GetKey(DataSource dataSource)
        {
            return dataSource.Name + "/" + dataSource.ConnectionProperties.ConnectString.ToString().ToLower();
        }

        /// <summary>
        /// Overwrites any existing entry with the same key.
        /// </summary>
        public void SetCredentials(DataSource dataSource, Credentials credentials)
        {
            if (dataSource == null)
                throw new ArgumentNullException(nameof(dataSource));
            lock (SyncRoot)
            {
                _credentials[GetKey(dataSource)] = credentials;
            }
        }

        /// <summary>
        /// Removing a key that is not present does nothing.
        /// </summary>
        public void ClearCredentials(DataSource dataSource)
        {
            if (dataSource == null)
                throw new ArgumentNullException(nameof(dataSource));
            lock (SyncRoot)
            {
                _credentials.Remove(GetKey(dataSource));
            }
        }

        public void Clear()
        {
            lock (SyncRoot)
            {
                _credentials.Clear();
            }
        }
        private readonly Dictionary<string, Credentials> _credentials = new Dictionary<string, Credentials>();
        /// <summary>
        /// Every read and write of _credentials takes this lock, because Dictionary does not
        /// support concurrent modification.
        /// </summary>
        private readonly object SyncRoot = new object();
    }
}
