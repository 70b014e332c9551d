/*
 * Lists the files in one directory as ReportResource entries, optionally filtered by extension.
 * When the configured default working directory exists, the constructor makes it the process
 * current directory. It also becomes the search folder, overriding any base URI passed later.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.IO;
using GrapeCity.QuaveRen.Design.Tools;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI
{

	internal sealed class ReportResourceProvider : IReportResourceProvider
	{
		private const string DefaultWorkingDirectoryKey = "DefaultWorkingDirectory";

		private readonly string _defaultCurrentDir;

		public ReportResourceProvider()
		{
			// A missing, empty or nonexistent setting leaves _defaultCurrentDir null, so searches
			// use the base URI or current directory instead.
			string defaultDirectory = GlobalServices.Instance.EnsureConfigurationManager(null).Settings[DefaultWorkingDirectoryKey];
			if (!string.IsNullOrEmpty(defaultDirectory) && Directory.Exists(defaultDirectory))
			{
				Directory.SetCurrentDirectory(defaultDirectory);

				_defaultCurrentDir = defaultDirectory;
			}
		}

		public ICollection GetResources(params string[] fileExtensionFilter)
		{
			return GetResources(null, fileExtensionFilter);
		}

		public ICollection GetResources(Uri baseUri, params string[] fileExtensionFilter)
		{
			// A null filter becomes an empty one, which later means every file is included.
			return SearchPath(baseUri, fileExtensionFilter ?? new string[0]);
		}

		private ICollection SearchPath(Uri baseUri, string[] includedExtensions)
		{
			string dirPath;
			if (_defaultCurrentDir != null)
			{
				dirPath = _defaultCurrentDir;
			}
			else
			{
				dirPath = baseUri != null ? baseUri.LocalPath : Environment.CurrentDirectory;
			}
			var currentDir = new DirectoryInfo(dirPath);
			// A path that does not exist falls back to the process current directory.
			if (!currentDir.Exists)
			{
				currentDir = new DirectoryInfo(Environment.CurrentDirectory);
			}

			FileInfo[] fileInfos = currentDir.GetFiles();
			// The dictionary ignores case, and keys are compared with FileInfo.Extension, which
			// includes the dot. A filter ".rdlx" therefore matches "A.RDLX", while "rdlx" matches
			// nothing.
			var extensionsHybridDic = new HybridDictionary(includedExtensions.Length, true);
			foreach (var extension in includedExtensions)
			{
				extensionsHybridDic[extension] = extension;
			}

			var arrayList = new ArrayList();
			foreach (var fileInfo in fileInfos)
			{
				// An empty filter set keeps every file.
				if (extensionsHybridDic.Count > 0 && extensionsHybridDic[fileInfo.Extension] == null)
					continue;

				// For "Sales.rdlx" the name is "Sales" and the path is the full file path.
				string fileName = Path.GetFileNameWithoutExtension(fileInfo.Name);
				arrayList.Add(new ReportResource(fileName, fileInfo.FullName));
			}

			// Only the top directory is read, because GetFiles is called without a search option.
			return arrayList.ToArray();
		}
	}
}
