using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace GrapeCity.QuaveRen.Configuration
{
	/// <summary>
	/// A wrapper around the extension configuration attributes
	/// </summary>
	public class RenderingExtensionInfo
	{
	    private readonly string _assemblyName;
        private readonly string _menuName;
        private readonly string _extensionTypeName;
        private readonly ReadOnlyCollection<PropertyElement> _settings;

        /// <summary>
        /// MenuName is never null or empty, since the constructor rejects both.
        /// </summary>
        public string MenuName { get {return _menuName;} }

	    /// <summary>
		/// Id of the Assembly or included resource 
		/// for the extension
		/// </summary>
		public string AssemblyName
	    {
	        get { return _assemblyName; }
	    }

		/// <summary>
		/// Typename of the extension
		/// </summary>
		public string TypeName
	    {
	        get { return _extensionTypeName; }
	    }

        /// <summary>
        /// Contains extension settings.
        /// </summary>
        public ReadOnlyCollection<PropertyElement> Settings { get { return _settings; } }

		/// <summary>
  		/// Constructor.
		/// </summary>
		public RenderingExtensionInfo(string assemblyName, string extensionTypeName, string menuName, IEnumerable<PropertyElement> settings)
		{
		    // An empty string is rejected the same way as null, both raising
		    // ArgumentNullException.
		    if ( String.IsNullOrEmpty(assemblyName) ) throw new ArgumentNullException("assemblyName");
            if ( String.IsNullOrEmpty(extensionTypeName) )throw new ArgumentNullException("extensionTypeName");
		    if ( String.IsNullOrEmpty(menuName) ) throw new ArgumentNullException("menuName");

            // Assignment happens only after all three name checks pass, so a rejected call leaves
            // no partly built instance.
            _menuName = menuName;
            _assemblyName = assemblyName;
		    _extensionTypeName = extensionTypeName;
            // Copies the settings into a new list so later changes to the source sequence are not
            // seen; a null settings argument throws here.
            _settings = settings.ToList().AsReadOnly();
        }
	}
}
