using System;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen
{
    /// <summary>
    /// Base provider for resource management.
    /// </summary>
    public abstract class ResourceLocator
    {
        private Uri _baseUri;

        /// <summary>
        /// Gets a resource. The resource may be Stream, simple string or other stuff depended from ResourceLocator implementation.
        /// </summary>
        /// <param name="resourceInfo">Information about resource being requested.</param>
        /// <returns>Resource.</returns>
        public abstract Resource GetResource(ResourceInfo resourceInfo);

        /// <summary>
        /// Gets or sets current service provider.
        /// </summary>
        public IServiceProvider ServiceProvider { get; set; }

        /// <summary>
        /// Gets or sets BaseUri for Resource locator.
        /// </summary>
        public Uri BaseUri
        {
            get
            {
                return _baseUri;
            }

            set
            {
                if (value == null)
                {
                    throw new ArgumentException("Base Uri can not be null", nameof(value));
                }

                _baseUri = value;
            }
        }

        /// <summary>
        /// Forks the instance of the resource locator used when rendering a subreport within the parent report.
        /// </summary>
        /// <param name="subreportName">Name of subreport.</param>
        /// <returns>Instance of a <see cref="ResourceLocator"/> class for a subreport.</returns>
        public virtual ResourceLocator Fork(string subreportName)
        {
            return this;
        }

        /// <summary>
        /// Forks the instance of the resource locator used when rendering a subreport within the parent report.
        /// </summary>
        /// <param name="uri">Uri of subreport.</param>
        /// <returns>Instance of a <see cref="ResourceLocator"/> class for a subreport.</returns>
        public virtual ResourceLocator Fork(Uri uri)
        {
            return this;
        }

        /// <summary>
        /// Gets a resource. The resource may be stream, simple string or other stuff depended from ResourceLocator implementation.
        /// </summary>
        /// <param name="resourceInfo">Information about resource being requested.</param>
        /// <param name="serviceProvider">IServiceProvider to use with this call.</param>
        /// <returns>Resource.</returns>
        public virtual Resource GetResource(ResourceInfo resourceInfo, IServiceProvider serviceProvider)
        {
            Resource resource;
            lock (this)
            {
                var storedServiceProvider = ServiceProvider;
                ServiceProvider = serviceProvider;
                try
                {
                    resource = GetResource(resourceInfo);
                }
                finally
                {
                    ServiceProvider = storedServiceProvider;
                }
            }

            return resource;
        }
    }
}
