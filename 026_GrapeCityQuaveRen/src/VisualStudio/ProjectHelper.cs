/*
 * Works against the Visual Studio automation model to open project files in designer view, copy
 * and reference assemblies, add a web.config, and collect classes by full name. CopyAssembly and
 * AddReference take their source files from the directory this assembly was loaded from, as given
 * by GetReferencesPath. GetOrAddNewWebConfig reuses DTEHelper's item lookup and GetProjectLanguage
 * to pick a template path, and the FindCodeElements pair recurse through project items and then
 * each file's code model. Many failures are swallowed and surface as null or an empty result.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using EnvDTE;
using EnvDTE80;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.Win32;
using Microsoft.VisualStudio.Shell;
using ProjectItem = EnvDTE.ProjectItem;
using GrapeCity.QuaveRen.Web.Design;

namespace GrapeCity.QuaveRen.VisualStudio
{
	internal static class ProjectHelper
	{
		/// <summary>
		/// For each project, opens in designer view the first top-level physical file not already
		/// open in code view and activates it; break stops after one file per project. The try
		/// wraps the whole loop, so one exception silently ends processing of all remaining
		/// projects.
		/// </summary>
		public static void PrepareVS(DTE dte, IEnumerable<Project> projects)
		{
			try
			{
				
				foreach (var p in projects)
				{
					var e = p.ProjectItems.GetEnumerator();
					while (e.MoveNext())
					{
						var pi = (ProjectItem) e.Current;
						if (!pi.get_IsOpen(EnvDTE.Constants.vsViewKindCode) // isn't open in IDE
						    && pi.Kind == VSConstants.ItemTypeGuid.PhysicalFile_string)
						{
							var window = pi.Open(EnvDTE.Constants.vsViewKindDesigner);
							//there is a bug that happans with visual studio 2003 that when
							//we show the designer when it is unloaded, nobody will fell it 
							//until after vs load it, so we will use activate to load in vs2003
							window.Activate();
							break;
						}
					}
				}
			}
			catch (Exception)
			{
			}
		}
		public static string GetReferencesPath()
		{
			// EscapedCodeBase is a file URI with escaped characters; going through Uri.LocalPath
			// turns it into a plain path, so %20 becomes a space, before the directory part is
			// taken.
			var baseDir = Path.GetDirectoryName(new Uri(typeof(ProjectHelper).Assembly.EscapedCodeBase).LocalPath);
			return baseDir;
		}

		public static Assembly CopyAssembly(string targetDir, string referenceName, string referenceDll)
		{
			var referencesPath = GetReferencesPath();
			var fileExistsToCopy = !string.IsNullOrEmpty(referencesPath) && Directory.Exists(referencesPath);
			// переноса в папку проекта сборок, хотя они есть в Program Files, 
			// так как для Web проектов они переносятся вручную в папку Bin
			Func<string, string, bool> copyAssembly = (sourceFile, targetFile) =>
			{
				// Returns false if the source is absent or an I/O or access error occurs; it
				// replaces any existing target, always deletes an old target .config, and copies
				// the source's .config only if one exists. An exception after the DLL copy still
				// returns false with the new DLL left in place.
				try
				{
					if (!File.Exists(sourceFile))
						return false;

					if (File.Exists(targetFile))
						File.Delete(targetFile);
					File.Copy(sourceFile, targetFile);
					if (File.Exists(targetFile + ".config"))
						File.Delete(targetFile + ".config");
					if (File.Exists(sourceFile + ".config"))
						File.Copy(sourceFile + ".config", targetFile + ".config");
				}
				catch (IOException)
				{
					return false;
				}
				catch (UnauthorizedAccessException)
				{
					return false;
				}
				return true;
			};

			if (!fileExistsToCopy)
			{
				return null;
			}

			var sourceAssembly = Path.Combine(referencesPath, referenceDll);
			var targetAssembly = Path.Combine(targetDir, referenceDll);
			if (!copyAssembly(sourceAssembly, targetAssembly))
				return null;
			// These two export assemblies get one extra dependency copied; its result is ignored,
			// so a missing file doesn't fail the call.
			if (referenceName == "GrapeCity.QuaveRen.Export.Excel" || referenceName == "GrapeCity.QuaveRen.Export.Word")
			{
				copyAssembly(Path.Combine(referencesPath, "DocumentFormat.OpenXml.dll"), Path.Combine(targetDir, "DocumentFormat.OpenXml.dll"));
			}

            var assembly = ProjectReferenceHelper.LoadAssembly(referenceName, null) // loads GAC dependency
                ?? ProjectReferenceHelper.LoadAssembly(referenceName, targetAssembly); // otherwise, load from bin
            if (assembly == null)
				return null;
			// Only direct references are examined; each whose token isn't one of the three listed
			// is copied as "<Name>.dll" with the result ignored, and an unsigned reference has an
			// empty token, so it is tried too.
			foreach (AssemblyName reference in assembly.GetReferencedAssemblies())
			{
				var token = GetPublicKeyToken(reference).ToLowerInvariant();
				if (token != "b77a5c561934e089" // mscorlib
					&& token != "b03f5f7f11d50a3a" // System.dll
					&& token != "31bf3856ad364e35")// Microsoft
				{
					var referenceSource = string.Format("{0}.dll", reference.Name);
					copyAssembly(Path.Combine(referencesPath, referenceSource), Path.Combine(targetDir, referenceSource));
				}
			}
			return assembly;
		}

		/// <summary>
		/// Formats a token of exactly 8 bytes as 16 lowercase hex digits, two per byte, so byte
		/// 0x0A becomes "0a"; a null or other-length token gives an empty string.
		/// </summary>
		private static string GetPublicKeyToken(AssemblyName assemblyName)
		{
			byte[] tokenBytes = assemblyName.GetPublicKeyToken();
			if (tokenBytes == null || tokenBytes.Length != 8)
				return string.Empty;

			StringBuilder builder = new StringBuilder(16);
			foreach (byte b in tokenBytes)
			{
				builder.AppendFormat("{0:x2}", b);
			}

			return builder.ToString();
		}

		public static Assembly AddReference(VSLangProj.VSProject project, string referenceName)
		{
			var referencesPath = GetReferencesPath();
            return ProjectReferenceHelper.AddReference(project, referencesPath, referenceName);
		}

	    public static string GetProjectLanguage(Project project)
		{
			// Only a project with no code model whose Kind equals this GUID, ignoring case, gets
			// the fixed language GUID; for every other project CodeModel must be non-null, which
			// GetOrAddNewWebConfig checks before calling.
			if ((project.CodeModel == null) && project.Kind.Equals("{E24C65DC-7377-472B-9ABA-BC803B73C61A}", StringComparison.InvariantCultureIgnoreCase))
				return "{B5E9BD34-6D3E-4B5D-925E-8A43B79820B4}";
			return project.CodeModel.Language;
		}

		/// <summary>
		/// Returns the project's web.config if Item finds one; otherwise adds one from the
		/// WebConfig item template under the first install directory found in the registry, or by
		/// template name alone when no key exists.
		/// </summary>
		public static ProjectItem GetOrAddNewWebConfig(Project project)
		{
			var webConfig = DTEHelper.GetProjectItem(project.ProjectItems, "web.config");
			if (webConfig == null)
			{
				// OpenSubKey returns null for an absent key, so ?? keeps the first one present:
				// the Wow6432Node keys from 9.0 to 14.0, then the same versions without
				// Wow6432Node.
				RegistryKey installInfo = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Wow6432Node\Microsoft\VisualStudio\9.0")
											?? Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Wow6432Node\Microsoft\VisualStudio\10.0")
                                            ?? Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Wow6432Node\Microsoft\VisualStudio\11.0")
                                            ?? Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Wow6432Node\Microsoft\VisualStudio\12.0")
                                            ?? Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Wow6432Node\Microsoft\VisualStudio\14.0")
											?? Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\VisualStudio\9.0")
											?? Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\VisualStudio\10.0")
                                            ?? Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\VisualStudio\11.0")
                                            ?? Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\VisualStudio\12.0")
                                            ?? Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\VisualStudio\14.0");
				if (installInfo != null)
				{
					// the Web.Config template is taken from the VS installation

					string templatesPath = installInfo.GetValue("InstallDir") as string;
					var templateFilePath = string.Empty;

					var languageGuid = string.Empty;
					// A web site without a code model is treated as C# by GetProjectLanguage.
					if (project.CodeModel != null || project.Kind.Equals("{E24C65DC-7377-472B-9ABA-BC803B73C61A}", StringComparison.InvariantCultureIgnoreCase))
						languageGuid = ProjectHelper.GetProjectLanguage(project);
					if (string.IsNullOrEmpty(languageGuid))
					{
						return null;
					}
					switch (languageGuid)
					{
						case "{B5E9BD34-6D3E-4B5D-925E-8A43B79820B4}":
							templateFilePath = templatesPath + @"ItemTemplatesCache\Web\CSharp\";
							break;
						case "{B5E9BD33-6D3E-4B5D-925E-8A43B79820B4}":
							templateFilePath = templatesPath + @"ItemTemplatesCache\Web\VisualBasic\";
							break;
						// Any language other than the two with template folders above throws
						// instead of returning null, so unsupported languages reach the caller as
						// an exception.
						default:
							throw new ApplicationException("Language currently not supported.");
					}
					if (!Directory.Exists(templateFilePath))
					{
						return null;
					}

					// The current culture's LCID subfolder is preferred; an LCID with no matching
					// folder falls back to the 1033 folder.
					if (Directory.Exists(templateFilePath + CultureInfo.CurrentCulture.LCID))
					{
						templateFilePath += CultureInfo.CurrentCulture.LCID;
					}
					else
					{
						templateFilePath += 1033;
					}
					templateFilePath += @"\WebConfig.zip\WebConfig.vstemplate";

					// A failed add leaves webConfig null and null is returned; the name-only
					// fallback below runs only when no registry key was found.
					try
					{
						webConfig = project.ProjectItems.AddFromTemplate(templateFilePath, "web.config");
					}
					catch (Exception)
					{
					}
					return webConfig;
				}

				// last chance method, let's call visual studio to add this guy to us...
				// could work or not. This works more inside solutions than inside websites
				try
				{
					webConfig = project.ProjectItems.AddFromTemplate(
						@"WebConfig.vstemplate",
						"web.config");
				}
				catch (Exception)
				{
				}
			}
			return webConfig;
		}
		#region Public methods for CodeType

		/// <summary>
		/// Find and pick up all code elements(type is CodeType) of project item
		/// </summary>
		/// <param name="projectItem">project item</param>
		/// <param name="filterTypeName">the name of code type</param>
		/// <returns>array of code type</returns>
		public static CodeType[] FindCodeElements(ProjectItem projectItem, string filterTypeName)
		{
			var codeTypeList = new List<CodeType>();
			PickCodeElements(projectItem, codeTypeList, filterTypeName);
			return codeTypeList.ToArray();
		}

		/// <summary>
		/// Find and pick up all code elements(type is CodeType) of project item collection
		/// </summary>
		/// <param name="projectItems">project item collection</param>
		/// <param name="filterTypeName">the name of code type</param>
		/// <returns>array of code type</returns>
		public static CodeType[] FindCodeElements(ProjectItems projectItems, string filterTypeName)
		{
			var codeTypeList = new List<CodeType>();
			PickCodeElements(projectItems, codeTypeList, filterTypeName);
			return codeTypeList.ToArray();
		}

		/// <summary>
		/// Only classes match, and only by exact, case-sensitive full name; null elements and other
		/// kinds such as interfaces never match.
		/// </summary>
		private static bool MatchCodeElement(CodeType codeType, string filterTypeName)
		{
			if ((codeType == null) || (codeType.Kind != vsCMElement.vsCMElementClass))
				return false;
			return Equals(codeType.FullName, filterTypeName);
		}
		#endregion
		#region Private methods
		private static void PickCodeElements(ProjectItem projectItem, IList<CodeType> elements, string filterTypeName)
		{
			try
			{
				// Items without a file code model are skipped, and any exception while reading one
				// is swallowed so the walk continues with the next item.
				if ((projectItem != null) && (projectItem.FileCodeModel != null) && (projectItem.FileCodeModel.CodeElements != null))
				{
					PickCodeTypeElements(projectItem.FileCodeModel.CodeElements, elements, filterTypeName);
				}
			}
			catch
			{
			}
		}

		private static void PickCodeElements(ProjectItems projectItems, IList<CodeType> itemList, string filterTypeName)
		{
			if (projectItems == null)
				return;

			// DTE collections are 1-based, so indexes run from 1 to Count inclusive.
			for (int i = 1; i <= projectItems.Count; i++)
			{
				EnvDTE.ProjectItem projectItem = projectItems.Item(i);
				PickCodeElements(projectItem, itemList, filterTypeName);
				PickCodeElements(projectItem.ProjectItems, itemList, filterTypeName);
			}
		}

		private static void PickCodeTypeElements(CodeElements codeElements, IList<CodeType> itemList, string filterTypeName)
		{
			for (int i = 1; i <= codeElements.Count; i++)
			{
				var codeElement = codeElements.Item(i);

				// A match is added before its children are searched, so a nested class appears
				// after the class that contains it.
				if (MatchCodeElement(codeElement as CodeType, filterTypeName))
					itemList.Add((CodeType)codeElement);

				try
				{
					var codeNs = codeElement as CodeNamespace;
					// Namespaces list their contents in Members and other elements in Children; if
					// reading either throws, that element's subtree is skipped and the loop goes
					// on.
					var childCodeElements = codeNs != null ? codeNs.Members : codeElement.Children;
					if (childCodeElements != null)
					{
						PickCodeTypeElements(childCodeElements, itemList, filterTypeName);
					}
				}
				catch
				{
				}
			}
		}
		#endregion
	}
}
