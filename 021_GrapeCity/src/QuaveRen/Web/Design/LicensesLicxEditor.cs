using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using EnvDTE;
using System.Reflection;
using VSLangProj;
using VsWebSite;

namespace GrapeCity.QuaveRen.Web.Design
{
	/// <summary>
	/// This class provides method for editing "licenses.licx" file.
	/// </summary>
	internal static class LicensesLicxEditor
	{
		#region Public methods
		/// <summary>
		/// Ensures that "licenses.licx" file exists in the specified project and contains entries for web viewer and web report assemblies.
		/// </summary>
		/// <param name="project">QuaveRen web report project.</param>
		public static void EditLicx(Project project)
		{
			EditLicx(project, true);
		}

		/// <summary>
		/// Ensures that "licenses.licx" file exists in the specified project and contains entries for web viewer and web report assemblies.
		/// </summary>
		/// <param name="project">QuaveRen project.</param>
		/// <param name="checkReferences"></param>
		internal static void EditLicx(Project project, bool checkReferences)
		{
			try
			{
				// The match is by file-name suffix, so the first item whose path ends with this
				// name wins, in any folder.
				string licFilePath = FindFileInProject(project, "licenses.licx");

				if (string.IsNullOrEmpty(licFilePath))
				{
					var projectPath = project.Properties.GetPropertyValueSafe("FullPath");
					// An empty FullPath becomes a relative DirectoryInfo; the check stops the file
					// from being created when the project folder cannot be found.
					if (!new DirectoryInfo(projectPath).Exists)
					{
						return;
					}
					licFilePath = Path.Combine(projectPath, "licenses.licx");
					try
					{
						// Dispose releases the handle at once, so the file can be added to the
						// project and then read below.
						File.Create(licFilePath).Dispose();
						project.ProjectItems.AddFromFile(licFilePath);
					}
					catch (Exception exception)
					{
						project.ReportError("QuaveRen could not add a new licenses.licx file. Additional Information:\n" + exception.Message);
						return;
					}
				}

				if (string.IsNullOrEmpty(licFilePath))
				{
					return;
				}
				string[] references;
				try
				{
					references = File.ReadAllLines(licFilePath);
				}
				catch (IOException)
				{
					// A file that cannot be read is treated as empty, and the expected entries are
					// then appended to it.
					references = new string[0];
				}
				// The keys are license type names and the values are full assembly names; each
				// licx line has the form "Type, AssemblyFullName".
				IDictionary<string, string> typeAssemblyNames = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase)
																{
																	{typeof(SectionReport).FullName, typeof(SectionReport).Assembly.FullName},
																	{typeof(PageReport).FullName, typeof(PageReport).Assembly.FullName},
																	{
																		"GrapeCity.QuaveRen.Export.Pdf.Section.PdfExport", AssemblyNames.GetAssemblyFullName("GrapeCity.QuaveRen.Export.Pdf.v12")
																	},
																	{
																		"GrapeCity.QuaveRen.Web.WebViewer", AssemblyNames.GetAssemblyFullName("GrapeCity.QuaveRen.Web.v12")
																	}
																};
				//Take for sure. If someone ehh...tweaked licx file, transform it to the normal form.
				string[] updatedReferences = GetUpdatedReferencesStrings(references, typeAssemblyNames);
				// The file is rewritten first, so the appends below add only the entries still
				// missing after normalising.
				File.WriteAllLines(licFilePath, updatedReferences);
				var badReferences = from pair in typeAssemblyNames
									let combined = pair.Key + ", " + pair.Value
									where !updatedReferences.Contains(combined)
									select pair;
				foreach (var pair in badReferences)
				{
					string comboLicx = pair.Key + ", " + pair.Value;
					// The simple assembly name is the text before the first comma, for example
					// "GrapeCity.QuaveRen.Web.v12".
					var assemblyName = pair.Value.Split(',')[0].Trim();
					AddLicxEntry(project, licFilePath, assemblyName, comboLicx, checkReferences);
				}
			}
			catch (Exception exception)
			{
				project.ReportError("QuaveRen could not edit your licenses.licx file. Additional Information:\n" + exception.Message);
			}
		}
		#endregion

		#region Private methods
		/// <summary>
		/// Removes the duplicate licx references and replaces a wrong assembly names with valid ones.
		/// </summary>
		/// <param name="oldRefs">The old references.</param>
		/// <param name="typeAssemblyNames">The valid type/asembly name pairs.</param>
		/// <returns></returns>
		private static string[] GetUpdatedReferencesStrings(string[] oldRefs, IDictionary<string, string> typeAssemblyNames)
		{
			// The HashSet drops duplicates that arise after rewriting, but it does not keep the
			// original line order.
			var refs = new HashSet<string>();
			foreach (var str in oldRefs)
			{
				if (str.Trim().Length == 0) continue;
				refs.Add(GetUpdatedReferenceString(str, typeAssemblyNames));
			}
			return refs.ToArray();
		}

		/// <summary>
		/// Safely replace a wrong assembly name with a valid one.
		/// </summary>
		/// <param name="originalString">The original string.</param>
		/// <param name="typeAssemblyNames">The type assembly names dictionary.</param>
		/// <returns></returns>
		private static string GetUpdatedReferenceString(string originalString, IDictionary<string, string> typeAssemblyNames)
		{
			// The type is the text before the first comma; lines with no comma are used whole.
			var type = originalString.Split(',')[0].Trim();
			string correctAssemblyName;

			if (typeAssemblyNames.TryGetValue(type, out correctAssemblyName))
			{
				// A known type is rewritten with its current assembly name, so lines from older
				// versions are updated in place.
				return type + ", " + correctAssemblyName;
			}
			return originalString;
		}

		/// <summary>
		/// Adds the given licx entry to the specified licFilePath
		/// </summary>
		/// <param name="project">QuaveRen web report project.</param>
		/// <param name="licFilePath">The licenses.licx path</param>
		/// <param name="assemblyName">The name of the project assembly</param>
		/// <param name="licxEntry">The licx entry</param>
		/// <param name="checkReference">check if reference exists in project</param>
		internal static void AddLicxEntry(Project project, string licFilePath, string assemblyName, string licxEntry, bool checkReference)
		{
			try
			{
				// A web site project is tried first; a false result means another project kind, or
				// a missing reference that is required.
				if (AddLicxEntryToWebSite(project, licFilePath, assemblyName, licxEntry, checkReference))
				{
					return;
				}
			}
			catch (FileNotFoundException)
			{
				// Browser client and web services projects cause FileNotFoundException
			}

			// This step is reached for non-website projects, and also for a website whose
			// reference check failed, since VSWebSite is then not a VSProject.
			var vsProject = project.Object as VSProject;
			if (vsProject == null || vsProject.References == null)
			{
				return;
			}
			//Add reference only in case if target project already references the needed assembly.
			if (checkReference && vsProject.References.Cast<Reference>().All(reference => reference.Name != assemblyName))
			{
				return;
			}

			//Append licx entry to the file
			using (var fileStream = new FileStream(licFilePath, FileMode.Append))
			using (var licxWriter = new StreamWriter(fileStream))
			{
				licxWriter.WriteLine(licxEntry);
			}
		}

		/// <summary>
		/// Adds the licx entry to the website project.
		/// </summary>
		/// <param name="project">The project.</param>
		/// <param name="licFilePath">The licx file path.</param>
		/// <param name="assemblyName">The name of the project assembly.</param>
		/// <param name="licxEntry">The licx entry.</param>
		/// <param name="checkReference">check if reference exists in project</param>
		/// <returns>True, if the project is a website one and the entry was written.</returns>
		private static bool AddLicxEntryToWebSite(Project project, string licFilePath, string assemblyName, string licxEntry, bool checkReference)
		{
			var webSiteProject = project.Object as VSWebSite;
			if (webSiteProject == null || webSiteProject.References == null)
			{
				return false;
			}
			//Add reference only in case if target project already references the needed assembly.
			if (checkReference
				&& webSiteProject.References.Cast<AssemblyReference>().All(reference => reference.Name != assemblyName))
			{
				return false;
			}

			// The website is allowed to finish any pending work before the licx file is written.
			webSiteProject.WaitUntilReady();

			using (var fileStream = new FileStream(licFilePath, FileMode.Append))
			using (var licxWriter = new StreamWriter(fileStream))
			{
				licxWriter.WriteLine(licxEntry);
			}
			return true;
		}

		/// <summary>
		/// Finds the file in project.
		/// </summary>
		/// <param name="project">The project.</param>
		/// <param name="fileName">Name of the file to find.</param>
		/// <returns></returns>
		internal static string FindFileInProject(Project project, string fileName)
		{
			string result = null;
			VisitAllNonFolderProjectItems(project , item =>
							{
								// FileNames is indexed from 1 in the automation model; it is
								// indexed from 0 here, and this works for the project kinds it is
								// used on.
								string path = item.FileNames[0];
								if (path.EndsWith(fileName, StringComparison.InvariantCultureIgnoreCase))
								{
									result = path;
									// Returning false stops the whole traversal, so only the first
									// match is reported.
									return false;
								}
								return true;
							});
			return result;
		}

		private delegate bool ProjectItemsVisitor(ProjectItem item);

		private static void VisitAllNonFolderProjectItems(Project projectToVisit, ProjectItemsVisitor visitor)
		{
			bool stopTraversal = false;
			VisitAllNonFolderProjectItems(projectToVisit.ProjectItems, visitor, ref stopTraversal);
		}

		private static bool IsFolderKind(string itemKind)
		{
			//This GUIDs do not change in versions
			//Constants are copied from VisualStudio SDK constants
			//PhysicalFolder:Project item is a real directory ( Folder ) that has a corresponding directory in the file system.
			const string physicalFolderGuidString = "{6BB5F8EF-4483-11D3-8BCF-00C04F8EC28C}";
			//VirtualFolder:Project item is a logical folder ( Folder ) that is not represented by a directory in the file system.
			const string virtualFolderGuidString = "{6BB5F8F0-4483-11D3-8BCF-00C04F8EC28C}";
			return itemKind == physicalFolderGuidString || itemKind == virtualFolderGuidString;
		}

		/// <summary>
		/// Only folder items are descended into; the child items of files are never visited.
		/// </summary>
		private static void VisitAllNonFolderProjectItems(ProjectItems projectItems, ProjectItemsVisitor visitor, ref bool stopTraversal)
		{
			if (projectItems == null)
			{
				return;
			}
			foreach (ProjectItem item in projectItems)
			{
				if (stopTraversal)
				{
					return;
				}
				//no properties - probably WIP object; skip it
				if (item.Properties == null)
				{
					continue;
				}
				if (IsFolderKind(item.Kind))
				{
					VisitAllNonFolderProjectItems(item.ProjectItems, visitor, ref stopTraversal);
				}
				else
				{
					if (!visitor(item))
					{
						stopTraversal = true;
					}
				}
			}
		}
		#endregion
	}
}
