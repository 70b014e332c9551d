using GrapeCity.QuaveRen.Configuration;
using System;
using System.Collections;
using System.Collections.Specialized;
using System.IO;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI
{
    /// <summary>
    /// Provides access to report resources, such as images in the current path.
    /// </summary>
    internal sealed class ReportResourceProvider : IReportResourceProvider
    {
        private const string DefaultWorkingDirectoryKey = "DefaultWorkingDirectory";
        private readonly string _defaultCurrentDir = null;
        
        /// <summary>
        /// Reads DefaultWorkingDirectory from IConfigurationManager. When only an
        /// IConfigurationProvider is registered, it builds a ReportingConfiguration from that
        /// provider instead.
        /// </summary>
        public ReportResourceProvider()
        {
            var settingsService = GlobalServices.Instance.GetService(typeof(IConfigurationManager)) as IConfigurationManager;
            if (settingsService == null)
            {
                var provider = GlobalServices.Instance.GetService(typeof(IConfigurationProvider))
                    as IConfigurationProvider;
                if (provider != null)
                    settingsService = new ReportingConfiguration(provider);
            }
            var defaultDir = string.Empty;
            if (settingsService != null)
            {
                defaultDir = settingsService.Settings[DefaultWorkingDirectoryKey];
            }
                
            // Only an existing directory is used. SetCurrentDirectory changes the current
            // directory for the whole process, so relative paths resolved anywhere else in the
            // process change too.
            if (!string.IsNullOrEmpty(defaultDir) && Directory.Exists(defaultDir))
            {
                Directory.SetCurrentDirectory(defaultDir);
                // Once set, this directory takes precedence over any baseUri passed to
                // GetResources.
                _defaultCurrentDir = defaultDir;
            }
        }

        /// <summary>
        /// Returns the collection of report resource from the current path.
        /// </summary>
        /// <returns>
        /// The report resource collection from the current path.
        /// </returns>
        public ICollection GetResources(params string[ ] fileExtensionFilter)
        {
            return GetResources(null, fileExtensionFilter);
        }

        /// <summary>
        /// Returns the collection of report resource from the specified path (baseUri).
        /// </summary>
        /// <param name="baseUri">
        /// The path that is used to retrieve the images.
        /// </param>
        /// <returns>
        /// The report resource collection from the specified path (baseUri).
        /// </returns>
        public ICollection GetResources(Uri baseUri, params string[ ] fileExtensionFilter)
        {
            // A null filter becomes an empty one, which matches every file.
            return SearchPath(baseUri, fileExtensionFilter ?? new string[0]);
        }

        /// <summary>
        /// Searches the path for the report resource.
        /// </summary>
        /// <param name="baseUri">
        /// The path that is used to search the report resource.
        /// </param>
        /// <param name="includedExtensions">
        /// The list of included extensions.
        /// </param>
        /// <returns>
        /// The collection of report items.
        /// </returns>
        private ICollection SearchPath(Uri baseUri, string[ ] includedExtensions)
        {
            // Precedence: the configured directory, then baseUri.LocalPath, then the current
            // directory. A directory that does not exist falls back to the current one.
            var dirInfo = new DirectoryInfo(_defaultCurrentDir ?? (baseUri != null ? baseUri.LocalPath : Environment.CurrentDirectory));
            if (!dirInfo.Exists)
            {
                dirInfo = new DirectoryInfo(Environment.CurrentDirectory);
            }

            // Only the top level is listed. Subfolders are not searched.
            var fileInfos = dirInfo.GetFiles();
            //set up a search table with the included Extensions
            var searchDictionary = new HybridDictionary(includedExtensions.Length, true);
            foreach (var ext in includedExtensions)
            {
                searchDictionary[ext] = ext;
            }

            var rptDataItemList = new ArrayList();
            foreach (var info in fileInfos)
            {
                if (searchDictionary.Count <= 0 || searchDictionary[info.Extension] != null)
                {
                    // For "Logo.png", Name is "Logo" and Path is the full file path.
                    var name = Path.GetFileNameWithoutExtension(info.Name);
                    rptDataItemList.Add(new ReportResource(name, info.FullName));
                }
            }

            return rptDataItemList.ToArray();
        }
	}
}
