namespace Infragistics.Documents.Excel
{
    using System;
    using System.Collections.Generic;
    using System.IO;

    using Infragistics.Documents.Core;
    using Infragistics.Documents.Core.Packaging;

    /// <summary>
    /// Hands out one package per (stream, file mode) pair during a load and disposes every package
    /// it opened when it is disposed.
    /// </summary>
    internal class WorkbookLoadCache : IDisposable, IPackageFactory
    {
        #region Fields

        private readonly WorkbookLoadOptions _loadOptions;
        private Dictionary<Tuple<Stream, FileMode>, CachedLoadPackage> _loadedPackages;

        #endregion // Fields

        #region Constructor

        internal WorkbookLoadCache(WorkbookLoadOptions loadOptions)
        {
            _loadOptions = loadOptions;
        }

        #endregion // Constructor

        #region IPackageFactory Members

        public IPackage Open(Stream stream, FileMode packageMode)
        {
            // we need to use a combined key because it's legal for an app to pass
            // the same stream in with 2 different file modes (though they would get exceptions
            // later on if they did, e.g. with Truncate and Open). we don't want to create
            // separate packages for completely identical files so we'll include package mode
            var packageKey = Tuple.Create(stream, packageMode);
            // Created on first Open, so Dispose has to tolerate a null dictionary.
            if (_loadedPackages == null)
                _loadedPackages = new Dictionary<Tuple<Stream, FileMode>, CachedLoadPackage>();

            CachedLoadPackage retVal;
            // A repeated request for the same stream and mode returns the cached package instead
            // of opening the stream a second time.
            if (!_loadedPackages.TryGetValue(packageKey, out retVal))
            {
                var pkgFact = _loadOptions.PackageFactoryResolved;
                var pkg = pkgFact.Open(stream, packageMode);      
                _loadedPackages[packageKey] = retVal = new CachedLoadPackage(pkg, false);
            }

            return retVal;
        }

        #endregion // IPackageFactory Members

        #region IDisposable Members

        /// <summary>
        /// Disposes each package that Open created; if Open was never called, there is nothing to
        /// dispose.
        /// </summary>
        public void Dispose()
        {
            if (_loadedPackages != null)
            {
                foreach (var pkg in _loadedPackages.Values)
                    ((IDisposable)pkg.Package).Dispose();
            }
        }

        #endregion // IDisposable Members
    }
}
