/*
 * Declares cache interfaces: a disposable client that reads results by key, and a node that also
 * exposes a data folder and stores files or streams with an expiration.
 */
using System;

namespace SelsaLor.Facade
{
    public interface ICacheClient : IDisposable
    {
        CacheApi.Result Get(CacheApi.Key key);
    }

    public interface ICacheNode : ICacheClient
    {
        System.IO.DirectoryInfo DataFolder { get; }
        void Put(CacheApi.Key key, System.IO.FileInfo file, CacheExpiration expiresAfter);
        void Put(CacheApi.Key key, System.IO.Stream data, CacheExpiration expiresAfter);
    }
}
