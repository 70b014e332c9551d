namespace Infragistics.Documents.Excel
{
    using System;
    using Infragistics.Documents.Core.Packaging;

    /// <summary>
    /// Used to indicate options for workbook loading or saving.
    /// </summary>
    /// <seealso cref="WorkbookLoadOptions"/>
    /// <seealso cref="WorkbookSaveOptions"/>
    public abstract class WorkbookOptionsBase
    {
        #region Fields

        private IPackageFactory _packageFactory;
        private IPackageFactory _packageFactoryResolved;
        /// <summary>
        /// Used only when no PackageFactory was given. Because it is static, replacing it affects
        /// every options object whose factory has not yet been resolved.
        /// </summary>
        internal static Func<IPackageFactory> _CreatePackageFactoryFunc = 
            delegate()
            {
                return new PackageFactory();
            };

        #endregion // Fields

        #region Constructors

        internal WorkbookOptionsBase(IPackageFactory packageFactory)
        {
            this.PackageFactory = packageFactory;
        }

        #endregion // Constructors

        #region Properties

        #region Public

        /// <summary>
        /// Gets/sets the package factory used to create packages for the associated workbook. If not specified, the default package factory will be used.
        /// </summary>
        public IPackageFactory PackageFactory
        {
            get { return _packageFactory; }
            set
            {
                if (_packageFactory == value)
                    return;

                _packageFactory = value;
                // Clearing the cached result makes PackageFactoryResolved resolve against the new
                // value. Assigning the same value keeps the cached result.
                _packageFactoryResolved = null;
            }
        }

        #endregion // Public

        #region Internal

        internal IPackageFactory PackageFactoryResolved
        {
            get
            {
                // An explicit factory wins; otherwise the static delegate creates one. If both are
                // null, the result stays null and resolution is retried on every get.
                if (_packageFactoryResolved == null)
                {
                    _packageFactoryResolved = this.PackageFactory;
                    
                    var modeFact = _CreatePackageFactoryFunc;
                    if (_packageFactoryResolved == null && modeFact != null)
                        _packageFactoryResolved = modeFact();
                }

                return _packageFactoryResolved;
            }
        }

        #endregion // Internal

        #endregion // Properties
    }
}
