/*
 * Locates the product's installed assembly directory from the registry and uses it to copy
 * reference assemblies and their dependencies into a target folder, or to add them as project
 * references. It also creates a project's web.config from Visual Studio's item template and
 * searches project code models for classes by full name. The install directory is cached in a
 * static field after a successful registry read. Code-model searches walk project items depth
 * first and collect matches into one list shared by the whole recursion.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using EnvDTE;
using GrapeCity.QuaveRen.Web.Design;
using Microsoft.Win32;
using VSLangProj;
using Project = EnvDTE.Project;
using ProjectItem = EnvDTE.ProjectItem;

namespace GrapeCity.QuaveRen.VisualStudio
{
	/// <summary>
	/// Summary description for ProjectHelper.
	/// </summary>
	internal static class ProjectHelper
	{
		/// <summary>
		/// Holds the registry result; a null result leaves this null, so GetAssemblyDir reads the
		/// registry again on every call until the key and value exist.
		/// </summary>
		private static string installPath;
		/// <summary>
		/// Subfolder of the assembly directory that holds the 64-bit interop assembly; only that
		/// one reference name is redirected here.
		/// </summary>
		private const string InteropX64Dir = @"redist";

		/// <summary>
		/// Get installation location for references.
		/// </summary>
		public static string GetReferencesPath()
		{
			var referencesDir = GetAssemblyDir();
			return referencesDir;
		}
		/// <summary>
		/// Copies referenceDll and its .config into targetDir, loads the assembly, then copies each
		/// non-framework dependency; returns null when the reference directory is absent, the main
		/// copy fails or neither load attempt yields an assembly.
		/// </summary>
		public static Assembly CopyAssembly(string targetDir, string referenceName, string referenceDll)
		{
			var refDir = GetReferencesPath();
			// The null check comes before the Combine because Path.Combine throws on a null
			// argument.
			if (refDir != null && referenceName.Equals("GrapeCity.QuaveRen.Interop64.v12"))
			{
				refDir = Path.Combine(refDir, InteropX64Dir);
			}

			var refExists = !string.IsNullOrEmpty(refDir) && Directory.Exists(refDir);

			// Deletes and then copies rather than overwriting, and keeps the .config beside the
			// dll in step with the source: a stale target .config is removed even when the source
			// has none. A missing source returns false and leaves the target untouched, and IO or
			// access errors also return false.
			Func<string, string, bool> copyFile = (sourceFile, targetFile) =>
			{
				try
				{
					if (!File.Exists(sourceFile))
					{
						return false;
					}
					if (File.Exists(targetFile))
					{
						File.Delete(targetFile);
					}
					File.Copy(sourceFile, targetFile);
					if (File.Exists(targetFile + ".config"))
					{
						File.Delete(targetFile + ".config");
					}
					if (File.Exists(sourceFile + ".config"))
					{
						File.Copy(sourceFile + ".config", targetFile + ".config");
					}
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

			if (!refExists)
			{
				return null;
			}

			var sourceFile2 = Path.Combine(refDir, referenceDll);
			var targetFile2 = Path.Combine(targetDir, referenceDll);
			if (!copyFile(sourceFile2, targetFile2))
			{
				return null;
			}
			//isolate DOM
			if (referenceName == "GrapeCity.QuaveRen.Export.Excel.v12")
			{
				// Whether this extra copy succeeds is ignored; the export assembly is still loaded
				// and returned.
				copyFile(Path.Combine(refDir, "DocumentFormat.OpenXml.dll"), Path.Combine(targetDir, "DocumentFormat.OpenXml.dll"));
			}
			if (referenceName == "GrapeCity.QuaveRen.Export.Word.v12")
			{
				copyFile(Path.Combine(refDir, "DocumentFormat.OpenXml.dll"), Path.Combine(targetDir, "DocumentFormat.OpenXml.dll"));
			}

			// The first call passes no path, and the copied file in targetDir is tried only when
			// that returns null.
			var asm = ProjectReferenceHelper.LoadAssembly(referenceName, null) ?? ProjectReferenceHelper.LoadAssembly(referenceName, targetFile2);
			if (asm == null)
			{
				return null;
			}
			foreach (var nestRef in asm.GetReferencedAssemblies())
			{
				// A name without an 8-byte token gives an empty string, which matches none of the
				// tokens below, so that assembly is copied.
				var publicKeyToken = GetPublicKeyToken(nestRef).ToLowerInvariant();
				// Assemblies signed with these three tokens are treated as framework assemblies
				// and are not copied.
				if (publicKeyToken == "b77a5c561934e089" ||
					publicKeyToken == "b03f5f7f11d50a3a" ||
					publicKeyToken == "31bf3856ad364e35") //System.*
				{
					continue;
				}

				// Dependencies are looked up only as Name.dll in refDir, a failed copy is ignored,
				// and dependencies of dependencies are not followed.
				var name = string.Format("{0}.dll", nestRef.Name);
				copyFile(Path.Combine(refDir, name), Path.Combine(targetDir, name));
			}

			return asm;
		}

		/// <summary>
		/// Formats the 8-byte token as 16 lowercase hex digits, two per byte (byte 0xB7 becomes
		/// "b7"); a missing or differently sized token yields an empty string.
		/// </summary>
		private static string GetPublicKeyToken(AssemblyName assemblyName)
		{
			var bytes = assemblyName.GetPublicKeyToken();
			if (null == bytes || bytes.Length != 8)
			{
				return string.Empty;
			}
			var result = new StringBuilder(16);
			foreach (var b in bytes)
			{
				result.AppendFormat("{0:x2}", b);
			}
			return result.ToString();
		}

		/// <summary>
		/// Sends the 64-bit interop name to the redist subfolder, then delegates; the registry
		/// directory is passed on as it is, including null when no install path is registered.
		/// </summary>
		public static Assembly AddSlReference(VSProject project, string referenceName)
		{
			var refDir = GetAssemblyDir();
			if (referenceName.Equals("GrapeCity.QuaveRen.Interop64.v12"))
			{
				refDir = Path.Combine(refDir, InteropX64Dir);
			}

			return ProjectReferenceHelper.AddSlReference(project, refDir, referenceName);
		}

		/// <summary>
		/// Chooses the directory the same way as AddSlReference, then hands off to
		/// ProjectReferenceHelper.AddReference.
		/// </summary>
		public static Assembly AddReference(VSProject project, string referenceName)
		{
			var refDir = GetAssemblyDir();
			if (referenceName.Equals("GrapeCity.QuaveRen.Interop64.v12"))
			{
				refDir = Path.Combine(refDir, InteropX64Dir);
			}

			return ProjectReferenceHelper.AddReference(project, refDir, referenceName);
		}

		/// <summary>
		/// Tries the product key first and the Wow6432Node path only when that key is absent; a key
		/// without a string AssemblyDir value yields null.
		/// </summary>
		private static string GetAssemblyDir()
		{
			if (installPath != null)
			{
				return installPath;
			}

			var key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\GrapeCity\QuaveRen\v12") ??
				Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Wow6432Node\GrapeCity\QuaveRen\v12");

			var path = key != null ? key.GetValue("AssemblyDir") as string : null;
			installPath = path;
			return path;
		}

		/// <summary>
		/// A project with no code model whose Kind matches this GUID gets the language GUID that
		/// GetOrAddNewWebConfig maps to the CSharp template folder; any other project needs a
		/// non-null CodeModel, so callers check it first, as GetOrAddNewWebConfig does.
		/// </summary>
		public static string GetProjectLanguage(Project project)
		{
			if ((project.CodeModel == null) && (project.Kind.Equals("{E24C65DC-7377-472B-9ABA-BC803B73C61A}", StringComparison.InvariantCultureIgnoreCase)))
			{
				return "{B5E9BD34-6D3E-4B5D-925E-8A43B79820B4}";
			}
			return project.CodeModel.Language;
		}

		/// <summary>
		/// Returns an existing web.config item, otherwise adds one from a Visual Studio install's
		/// WebConfig item template; returns null when no language is found or the template folder
		/// is missing, still null when no registry key opens, and throws for an unsupported
		/// language.
		/// </summary>
		public static ProjectItem GetOrAddNewWebConfig(Project project)
		{
			var item = DTEHelper.GetProjectItem(project.ProjectItems, "web.config");
			if (item == null)
			{
				// Versions are probed in a fixed order, the Wow6432Node paths from 9.0 to 14.0
				// first and then the same versions without it, so the first key that opens wins
				// and an older install is preferred.
				RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Wow6432Node\Microsoft\VisualStudio\9.0");
				if (key == null)
				{
					key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Wow6432Node\Microsoft\VisualStudio\10.0");
				}

				if (key == null)
				{
					key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Wow6432Node\Microsoft\VisualStudio\11.0");
				}

				if (key == null)
				{
					key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Wow6432Node\Microsoft\VisualStudio\12.0");
				}

				if (key == null)
				{
					key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Wow6432Node\Microsoft\VisualStudio\14.0");
				}

				if (key == null)
				{
					key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\VisualStudio\9.0");
				}

				if (key == null)
				{
					key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\VisualStudio\10.0");
				}

				if (key == null)
				{
					key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\VisualStudio\11.0");
				}

				if (key == null)
				{
					key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\VisualStudio\12.0");
				}

				if (key == null)
				{
					key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\VisualStudio\14.0");
				}

				if (key != null)
				{
					var installDir = key.GetValue("InstallDir") as string;
					var templatePath = string.Empty;
					var langauge = string.Empty;

					if (project.CodeModel != null || project.Kind.Equals("{E24C65DC-7377-472B-9ABA-BC803B73C61A}", StringComparison.InvariantCultureIgnoreCase))
					{
						langauge = GetProjectLanguage(project);
					}

					if (string.IsNullOrEmpty(langauge))
					{
						return null;
					}

					switch (langauge)
					{
						// The language GUID picks the CSharp or the VisualBasic folder; installDir
						// is joined by plain concatenation, so it must end with a separator.
						case "{B5E9BD34-6D3E-4B5D-925E-8A43B79820B4}":
							templatePath = installDir + @"ItemTemplatesCache\Web\CSharp\";
							break;
						case "{B5E9BD33-6D3E-4B5D-925E-8A43B79820B4}":
							templatePath = installDir + @"ItemTemplatesCache\Web\VisualBasic\";
							break;
						default:
							throw new ApplicationException("Language currently not supported.");
					}

					if (!Directory.Exists(templatePath))
					{
						return null;
					}

					// For example, with LCID 1031 the result is
					// ...\Web\CSharp\1031\WebConfig.zip\WebConfig.vstemplate when that folder
					// exists, otherwise ...\1033\...; the 1033 folder itself is not checked.
					if (Directory.Exists(templatePath + CultureInfo.CurrentCulture.LCID.ToString()))
					{
						templatePath += CultureInfo.CurrentCulture.LCID.ToString();
					}
					else
					{
						templatePath += "1033"; // try English.
					}

					templatePath += @"\WebConfig.zip\WebConfig.vstemplate";
					item = project.ProjectItems.AddFromTemplate(templatePath, "web.config");
				}
			}

			return item;
		}

		/// <summary>
		/// Returns a collection of CodeType objects filtered by type.
		/// </summary>
		/// <param name="projectItem">An object that describes item in a project.</param>
		/// <param name="filterTypeName">A type name used for filtering.</param>
		/// <returns>A collection of code types.</returns>
		public static CodeType[] FindCodeElements(ProjectItem projectItem, string filterTypeName)
		{
			var arrayList = new List<CodeType>();
			PickCodeElements(projectItem, arrayList, filterTypeName);
			return arrayList.ToArray();
		}

		/// <summary>
		/// Returns a collection of CodeType objects filtered by type.
		/// </summary>
		/// <param name="projectItems">A collection of project items.</param>
		/// <param name="filterTypeName">A type name used for filtering.</param>
		/// <returns>A collection of code types.</returns>
		public static CodeType[] FindCodeElements(ProjectItems projectItems, string filterTypeName)
		{
			var arrayList = new List<CodeType>();
			PickCodeElements(projectItems, arrayList, filterTypeName);
			return arrayList.ToArray();
		}

		/// <summary>
		/// Determines whether a code type equals to type defined by filter.
		/// </summary>
		/// <param name="codeType">A code type.</param>
		/// <param name="filterTypeName">A type name used for filtering.</param>
		/// <returns>False if a code type is null.</returns>
		private static bool MatchCodeElement(CodeType codeType, string filterTypeName)
		{
			// Only classes match, so an interface or struct with the same full name is rejected;
			// the string comparison is exact and case-sensitive.
			if (codeType == null || codeType.Kind != vsCMElement.vsCMElementClass)
			{
				return false;
			}
			return object.Equals(codeType.FullName, filterTypeName);
		}

		/// <summary>
		/// Adds a CodeType element to a list if type of element is valid.
		/// </summary>
		/// <param name="projectItem">A project item.</param>
		/// <param name="elements">A list of code types.</param>
		/// <param name="filterTypeName">A type name used for filtering.</param>
		private static void PickCodeElements(ProjectItem projectItem, IList<CodeType> elements, string filterTypeName)
		{
			// Any exception from the code model is swallowed, and that item then adds nothing to
			// the list.
			try
			{
				if (projectItem != null && projectItem.FileCodeModel != null && projectItem.FileCodeModel.CodeElements != null)
					PickCodeTypeElements(projectItem.FileCodeModel.CodeElements, elements, filterTypeName);
			}
			catch
			{
			}
		}

		/// <summary>
		/// Adds CodeType elements to a list if type of an element is valid.
		/// </summary>
		/// <param name="projectItems">A collection of project items.</param>
		/// <param name="itemList">A list of code types.</param>
		/// <param name="filterTypeName">A type name used for filtering.</param>
		private static void PickCodeElements(ProjectItems projectItems, IList<CodeType> itemList, string filterTypeName)
		{
			if (projectItems != null)
			{
				// Automation collections are 1-based, so i runs from 1 to Count.
				for (int i = 1; i <= projectItems.Count; i++)
				{
					var projectItem = projectItems.Item(i);
					PickCodeElements(projectItem, itemList, filterTypeName);
					// Sub-items are searched whether or not the parent item had a code model.
					PickCodeElements(projectItem.ProjectItems, itemList, filterTypeName);
				}
			}
		}

		/// <summary>
		/// Recursive iterates through a collection of CodeType elements.
		/// </summary>
		/// <param name="codeElements">A collection of code types.</param>
		/// <param name="itemList">A list of code types.</param>
		/// <param name="filterTypeName">A type name used for filtering.</param>
		private static void PickCodeTypeElements(CodeElements codeElements, IList<CodeType> itemList, string filterTypeName)
		{
			for (int i = 1; i <= codeElements.Count; i++)
			{
				var element = codeElements.Item(i);

				// An element that is not a CodeType casts to null and fails the match, but its
				// children are still searched.
				if (MatchCodeElement(element as CodeType, filterTypeName))
				{
					itemList.Add((CodeType)element);
				}

				try
				{
					var codeNamespace = element as CodeNamespace;
					// Namespaces are descended through Members and other elements through
					// Children, so classes nested in classes are found too; an error while reading
					// one element's children skips only that subtree.
					var children = codeNamespace != null ? codeNamespace.Members : element.Children;
					if (children != null)
					{
						PickCodeTypeElements(children, itemList, filterTypeName);
					}
				}
				catch
				{
				}
			}
		}
	}
}
