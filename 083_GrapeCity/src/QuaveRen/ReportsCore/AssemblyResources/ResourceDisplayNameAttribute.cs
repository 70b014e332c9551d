namespace GrapeCity.QuaveRen.ReportsCore.AssemblyResources
{
    using System;
    using System.ComponentModel;

    /// <summary>
    /// Supplies a display name read from the string resource
    /// identified by a resource key.
    /// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    internal sealed class ResourceDisplayNameAttribute : DisplayNameAttribute
    {
        #region private fields

        /// <summary>
        /// The key is stored rather than the resolved text, so the name is looked up each time it
        /// is read.
        /// </summary>
        private readonly DdrResources.ResourceKey _resourceKey;
        #endregion

        /// <summary>
        /// Initializes a new instance of the ResourceDisplayNameAttribute with the
        /// ResourceKey value indicated.
        /// </summary>
        /// <param name="resourceKey">The key of the display name string.</param>
        public ResourceDisplayNameAttribute(DdrResources.ResourceKey resourceKey)
        {
            _resourceKey = resourceKey;
        }

        /// <summary>
        /// Each read resolves in the current UI culture, so a culture change takes effect without
        /// recreating the attribute. The empty base display name is never used. A missing key gives
        /// null.
        /// </summary>
        public override string DisplayName
        {
            get
            {
                return DdrResources.GetString(_resourceKey);
            }
        }
    }
}
