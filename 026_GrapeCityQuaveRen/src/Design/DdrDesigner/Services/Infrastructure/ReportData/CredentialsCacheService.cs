/*
 * Keeps credentials for report data sources in a dictionary keyed by data source name and connect
 * string, and takes every read and write under one lock. Looking up an unknown or null source
 * yields null, while setting or clearing needs a non-null source.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure.ReportData
{
    internal sealed class CredentialsCacheService : ICredentialsCacheService
    {
        private readonly Dictionary<string, Credentials> _credentials = new Dictionary<string, Credentials>();
        private readonly object SyncRoot = new object();

        private IDesignerHost _designerHost;

        public Credentials? GetCredentials(DataSource dataSource)
        {
            // A null source counts as not cached rather than as an error.
            if (dataSource == null)
                return default(Credentials?);

            lock (SyncRoot)
            {
                Credentials credentials;
                string key = GetKey(dataSource);
                if (_credentials.TryGetValue(key, out credentials))
                    return credentials;

                //source не был добавлен
                return default(Credentials?);
            }
        }

        private string GetKey(DataSource dataSource)
	    {
		    // The name keeps its case but the connect string is lower-cased. A source named Sales
		    // with Server=A gives Sales/server=a, the same key as Server=a.
		    return dataSource.Name + "/" + dataSource.ConnectionProperties.ConnectString.ToString().ToLower();
	    }

	    public void SetCredentials(DataSource dataSource, Credentials credentials)
        {
            if (dataSource == null)
                throw new ArgumentNullException("dataSource");

            lock (SyncRoot)
            {
                string key = GetKey(dataSource);
                // The indexer replaces any credentials stored earlier under the same key.
                _credentials[key] = credentials;
            }
        }

        public void ClearCredentials(DataSource dataSource)
        {
            if (dataSource == null)
                throw new ArgumentNullException("dataSource");
            lock (SyncRoot)
            {
                string key = GetKey(dataSource);
                // Removing a key that is not present changes nothing.
                _credentials.Remove(key);
            }
        }

        public void Clear()
        {
            lock (SyncRoot)
            {
                _credentials.Clear();
            }
        }
    }
}
