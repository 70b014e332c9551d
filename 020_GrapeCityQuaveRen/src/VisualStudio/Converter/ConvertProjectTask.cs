/*
 * Converts a Visual Studio project that references older versions of the report library so that it
 * uses the v11 assemblies instead. Modify chooses a path by project kind. Silverlight projects get
 * their references swapped through the Silverlight map. Web site projects get v11 assemblies
 * copied into Bin and web.config rewritten. Web application projects get both of those plus
 * reference replacement, and any other project gets its references replaced together with the
 * Windows assembly set. Old names are recognised by an exact, case-insensitive dictionary lookup
 * or by the v7 to v10 regexes built in the static constructor, and the target framework is only
 * raised later, when the context raises ConversionCompleting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Globalization;
using EnvDTE;
using EnvDTE80;
using System.IO;
using System.Xml;
using System.Reflection;
using VSLangProj;
using GrapeCity.QuaveRen.Web.Design;
using GrapeCity.QuaveRen.VisualStudio.Converter.Properties;

namespace GrapeCity.QuaveRen.VisualStudio.Converter
{
	/// <summary>
	/// Each instance wraps one project and has no files of its own besides the project file. That
	/// is why CanBeSkipped is false and ChildFiles is empty.
	/// </summary>
	internal class ConvertProjectTask : IConvertableProjectItem, IDisposable
	{
		/// <summary>
		/// These are the assemblies added to every project that is neither Silverlight nor web,
		/// whether or not an old reference mapped to them. The list includes the Windows viewer and
		/// designer.
		/// </summary>
		private static readonly string[] ESSENTIAL_ASSEMBLIES_WIN = new string[]
				  {
					  "GrapeCity.QuaveRen.v11",
					  "GrapeCity.QuaveRen.Chart.v11",
					  "GrapeCity.QuaveRen.Diagnostics.v11",
					  "GrapeCity.QuaveRen.Document.v11",
					  "GrapeCity.QuaveRen.Extensibility.v11",
					  "GrapeCity.QuaveRen.Viewer.Win.v11",
					  "GrapeCity.QuaveRen.Export.Rdf.v11",
					  "GrapeCity.QuaveRen.Export.Image.v11",
					  "GrapeCity.QuaveRen.Design.Win.v11"
				  };

		/// <summary>
		/// This set is copied into Bin and referenced for web projects. Unlike the Windows list, it
		/// has the HTML, PDF and XAML exports and the web assembly, but no Windows viewer or
		/// designer.
		/// </summary>
		private static readonly string[] ESSENTIAL_ASSEMBLIES_WEB = new string[]
			  {
				  "GrapeCity.QuaveRen.v11",
				  "GrapeCity.QuaveRen.Chart.v11",
				  "GrapeCity.QuaveRen.Diagnostics.v11",
				  "GrapeCity.QuaveRen.Document.v11",
				  "GrapeCity.QuaveRen.Extensibility.v11",
				  "GrapeCity.QuaveRen.Export.Rdf.v11",
				  "GrapeCity.QuaveRen.Export.Image.v11",
				  "GrapeCity.QuaveRen.Export.Html.v11",
				  "GrapeCity.QuaveRen.Export.Pdf.v11",
				  "GrapeCity.QuaveRen.Export.Xaml.v11",
				  "GrapeCity.QuaveRen.Web.v11"
			  };

		/// <summary>
		/// Maps exact old simple names to v11 names, ignoring case. It is used for non-Silverlight
		/// references, web.config assembly entries and Bin file names.
		/// </summary>
		private static readonly IDictionary<string, string> _oldToNewRefsMap;
		/// <summary>
		/// Used only for Silverlight projects. MapAssembly still applies the version regexes before
		/// this map.
		/// </summary>
		private static readonly IDictionary<string, string> _oldToNewSlRefsMap;
		/// <summary>
		/// Keyed by the version suffix, such as ".v8". The key is the exact text MapAssembly
		/// replaces with ".v11".
		/// </summary>
		private static readonly IDictionary<string, Regex> _oldReferencePatterns;
		/// <summary>
		/// Stored in lower case because RemoveWebHandlers lowercases each handler path before
		/// testing membership.
		/// </summary>
		private static readonly HashSet<string> _oldHandlers;
		/// <summary>
		/// Old settings section names. UpdateWebConfigCustomSections renames any section listed
		/// here to the v11 name.
		/// </summary>
		private static readonly HashSet<string> _oldSections;

		private readonly Project _project;

		/// <summary>
		/// Fills the shared lookup tables once. Every instance and every static helper reads the
		/// same tables afterwards without changing them.
		/// </summary>
		static ConvertProjectTask() {
			_oldReferencePatterns = new Dictionary<string, Regex>();
			_oldHandlers = new HashSet<string>();
			_oldSections = new HashSet<string>();
			_oldToNewRefsMap = MakeOldToNewRefsMap();
			_oldToNewSlRefsMap = MakeOldToNewSlRefsMap();
			// Builds the patterns for library versions 7 to 10. For i = 9 this adds the key ".v9",
			// a regex matching names such as "GrapeCity.QuaveRen.Chart.v9" with or without
			// ".dll", the handler paths "*.ar9" and "*.ar9web", and the section name
			// "QuaveRen9". The bound stops at 10, so current v11 names never match and are
			// never treated as old.
			for (int i = 7; i < 11; i++) {
				// The invariant culture keeps the digits that go into the keys, patterns and
				// handler names independent of the current thread culture.
				var iString = i.ToString(System.Globalization.CultureInfo.InvariantCulture);
				// The "\S*" part lets any run of non-space characters sit between the library
				// prefix and the version, so nested assembly names of that version match as well
				// as the core one.
				_oldReferencePatterns.Add(".v" + iString,
					new Regex(@"^GrapeCity\.QuaveRen\.[\S]*v" + iString + @"(.dll)?$",
						RegexOptions.Compiled));
				_oldHandlers.Add("*.ar" + iString);
				_oldHandlers.Add("*.ar" + iString + "web");
				_oldSections.Add("QuaveRen" + iString);
			}
		}

		/// <summary>
		/// The project is required and never replaced, so every member can use _project without a
		/// null check.
		/// </summary>
		public ConvertProjectTask(Project project)
		{
			if (project == null)
				throw new ArgumentNullException("project");
			_project = project;
		}

		/// <summary>
		/// The display name and MainFile are both the full project file path.
		/// </summary>
		public string GetDisplayName()
		{
			return _project.FileName;
		}

		public bool CanBeSkipped { get { return false; }}
		public Project ContainingProject { get { return _project; }}
		public string MainFile { get { return _project.FileName; }}
		/// <summary>
		/// A new empty list is returned on every call, so anything a caller adds to it is not kept.
		/// </summary>
		public IList<string> ChildFiles { get { return new List<string>(); }}

		/// <summary>
		/// The body runs at most once per project per context: IsReportProcessed guards it, and
		/// RegisterProcessedProject marks the project as done. The method returns true even when
		/// references are missing, because those are reported through ShowError. An
		/// ApplicationException from ModifyWebConfig is not caught here.
		/// </summary>
		public bool Modify(IConvertationContext context)
		{
			if (!context.IsReportProcessed(_project))
			{
				// assemblies collects the v11 assemblies actually added or copied.
				// missedAssemblies collects "<name>.dll" strings that could not be added, and the
				// sets drop duplicates.
				var assemblies = new HashSet<Assembly>();
				var missedAssemblies = new HashSet<string>();
				// This is null when the automation object is not a VSProject. The reference
				// helpers below handle that null.
				var project = _project.Object as VSProject;
				if (ProjectReferenceHelper.IsSilverlightProject(_project))
				{
					// A Silverlight project
					ReplaceSlReferences(project, assemblies, missedAssemblies);
				}
				else
					if (ProjectReferenceHelper.IsWebSiteProject(_project))
					{
						// Web project
						CopyAssembliesForWeb(_project.GetFullPath(), assemblies, missedAssemblies, ESSENTIAL_ASSEMBLIES_WEB);
						// Web site projects get no reference replacement; only Bin files and
						// web.config change.
						ModifyWebConfig(_project, context.EncodingToWrite);
					}
					else
						if (ProjectReferenceHelper.IsWebApplicationProject(_project))
						{
							// Web project
							CopyAssembliesForWeb(_project.GetFullPath(), assemblies, missedAssemblies, ESSENTIAL_ASSEMBLIES_WEB);
							ModifyWebConfig(_project, context.EncodingToWrite);
							ReplaceReferences(project, assemblies, missedAssemblies, ESSENTIAL_ASSEMBLIES_WEB);
						}
						else
						{
							// Any other project
							ReplaceReferences(project, assemblies, missedAssemblies, ESSENTIAL_ASSEMBLIES_WIN);
						}

				if (missedAssemblies.Count > 0)
				{
					// The missing names are joined into one list, such as "A.dll, B.dll", and
					// inserted into the localized message together with the project's unique name.
					context.ShowError(string.Format(Resources.REPORTFAILEDTOADDREFERENCES, _project.UniqueName, String.Join(", ", new List<string>(missedAssemblies).ToArray())));
				}

				// Runs even when some references could not be added.
				UpdateProjectSettings(_project);

				// The project is marked as processed before the handler is attached. Each run of
				// this block attaches CompleteConversion once, and the handler detaches itself.
				context.RegisterProcessedProject(_project, assemblies);
				context.ConversionCompleting += CompleteConversion;

				try
				{
					// A failure while rewriting licenses.licx is only shown as a message and does
					// not stop the rest of the conversion.
					UpdateLicenseFile(_project);
				}
				catch (Exception exc)
				{
					context.ShowMessage(String.Format(Resources.FailedToUpdateLicensesLicxFile, exc.Message), Resources.ARCONVERTER);
				}
				if (ProjectReferenceHelper.IsWebSiteProject(_project) || ProjectReferenceHelper.IsWebApplicationProject(_project))
				{
					// Web projects get a further licx edit after the rewrite above, whether or not
					// that rewrite succeeded.
					LicensesLicxEditor.EditLicx(_project);
				}
			}
			return true;
		}

		/// <summary>
		/// Runs when the context raises ConversionCompleting, after all items have been modified.
		/// The sender must be the IConvertationContext, since it is cast without a check.
		/// </summary>
		private void CompleteConversion(object sender, EventArgs args) {
			if (!_project.Saved)
			{
				_project.Save("");
			}
			// The project is saved before the target framework is changed.
			UpdateTargetFramework(_project);
			var context = (IConvertationContext)sender;
			// Detaching keeps a later raise of the same event from running this handler again for
			// this project.
			context.ConversionCompleting -= CompleteConversion;
		}

		/// <summary>
		/// The task holds nothing to release, so Dispose is empty.
		/// </summary>
		public void Dispose()
		{
		}

		/// <summary>
		/// Returns true when any reference name is a key of the map chosen by project kind or
		/// matches one of the v7 to v10 patterns. Projects whose object is not a VSProject are
		/// never converted.
		/// </summary>
		public static bool IsProjectShouldBeConverted(Project project)
		{
			var vsProject = project.Object as VSProject;
			if (vsProject == null)
				return false;
			var referencesMap = ProjectReferenceHelper.IsSilverlightProject(project) ? _oldToNewSlRefsMap : _oldToNewRefsMap;
			return vsProject.References.Cast<Reference>().Any(reference => referencesMap.ContainsKey(reference.Name)
				|| _oldReferencePatterns.Any(pattern => pattern.Value.IsMatch(reference.Name)));
		}

		/// <summary>
		/// Uses the non-Silverlight map. It is also used by CopyAssembliesForWeb for Bin file
		/// names.
		/// </summary>
		internal static string MapAssembly(string name)
		{
			return MapAssembly(name, _oldToNewRefsMap);
		}

		internal static string MapSLAssembly(string name)
		{
			return MapAssembly(name, _oldToNewSlRefsMap);
		}

		/// <summary>
		/// Gets or creates web.config, loads it with the converter's reader, then runs three edits
		/// that each report whether they changed the document. The file is written back only if
		/// something changed, using the given encoding. The config and service editors run
		/// afterwards in every case.
		/// </summary>
		internal static void ModifyWebConfig(Project project, Encoding encodingToWrite)
		{
			var webConfigItem = ProjectHelper.GetOrAddNewWebConfig(project);
			var webConfigPath = String.Empty;
			if (webConfigItem != null)
			{
				webConfigPath = webConfigItem.get_FileNames(0);
			}
			if (String.IsNullOrEmpty(webConfigPath))
				throw new ApplicationException("Couldn't find or create the web.config file.");

			var doc = new XmlDocument();
			// With no resolver, the loader does not fetch external resources referenced by the
			// file.
			doc.XmlResolver = null;
			using (var stream = new FileStream(webConfigPath, FileMode.Open, FileAccess.Read, FileShare.Read))
			{
				using (var reader = ARReportConverter.CreateStreamReader(stream))
				{
					doc.Load(reader);
				}
			}

			bool isModified = RemoveWebConfigAssemblyReferences(doc);
			// The "|=" operator, unlike "||", makes all three edits run even after an earlier one
			// has already reported a change.
			isModified |= RemoveWebConfigHandlers(doc);
			isModified |= UpdateWebConfigCustomSections(doc);
			if (isModified)
			{
				// XmlWriter.Create on a path overwrites the existing file.
				using (var writer = XmlWriter.Create(webConfigPath, new XmlWriterSettings { Encoding = encodingToWrite }))
				{
					doc.Save(writer);
				}
			}
			WebConfigEditor.EditConfig(project);
			ServiceInjector.EnsureServiceExists(project);
		}

		/// <summary>
		/// Returns the name unchanged when neither a pattern nor the map matches. Callers detect an
		/// old name by comparing the result with the input.
		/// </summary>
		private static string MapAssembly(string name, IDictionary<string,string> oldToNewRefsMap)
		{
			foreach (var pattern in _oldReferencePatterns)
			{
				if (pattern.Value.IsMatch(name))
				{
					// The version-pattern check runs before the dictionary lookup. Replace swaps
					// every occurrence of the key, so "GrapeCity.QuaveRen.v9" becomes
					// "GrapeCity.QuaveRen.v11".
					return name.Replace(pattern.Key, ".v11");
				}
			}

			string fullnameMapping;
			// The lookup ignores case because the maps use InvariantCultureIgnoreCase, so an old
			// name written in lower case still maps.
			if (!oldToNewRefsMap.TryGetValue(name, out fullnameMapping))
				return name;

			return fullnameMapping;
		}

		private static IDictionary<string, string> MakeOldToNewSlRefsMap()
		{
			return new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase)
			{
				{"QuaveRen.Silverlight", "GrapeCity.QuaveRen.Viewer.Silverlight.v11"}
			};
		}

		/// <summary>
		/// Several old names share one target, such as the numbered variants of the core, viewer
		/// and designer names. ReplaceReferencesImpl therefore adds each target only once.
		/// </summary>
		private static IDictionary<string, string> MakeOldToNewRefsMap()
		{
			return new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase)
			{
				{"QuaveRen.Interop", "GrapeCity.QuaveRen.Interop.v11"},
				{"QuaveRen.Interop64", "GrapeCity.QuaveRen.Interop64.v11"},
				{"QuaveRen.Chart", "GrapeCity.QuaveRen.Chart.v11"},
				{"QuaveRen.Document", "GrapeCity.QuaveRen.Document.v11"},
				{"QuaveRen", "GrapeCity.QuaveRen.v11"},
				{"QuaveRen3", "GrapeCity.QuaveRen.v11"},
				{"QuaveRen6", "GrapeCity.QuaveRen.v11"},
				{"QuaveRen.Viewer", "GrapeCity.QuaveRen.Viewer.Win.v11"},
				{"QuaveRen.Viewer3", "GrapeCity.QuaveRen.Viewer.Win.v11"},
				{"QuaveRen.Viewer6", "GrapeCity.QuaveRen.Viewer.Win.v11"},
				{"QuaveRen.Design", "GrapeCity.QuaveRen.Design.Win.v11"},
				{"QuaveRen.Design2", "GrapeCity.QuaveRen.Design.Win.v11"},
				{"QuaveRen.Design3", "GrapeCity.QuaveRen.Design.Win.v11"},
				{"QuaveRen.Design6", "GrapeCity.QuaveRen.Design.Win.v11"},
				{"QuaveRen.PdfExport", "GrapeCity.QuaveRen.Export.Pdf.v11"},
				{"QuaveRen.HtmlExport", "GrapeCity.QuaveRen.Export.Html.v11"},
				{"QuaveRen.RtfExport", "GrapeCity.QuaveRen.Export.Word.v11"},
				{"QuaveRen.TextExport", "GrapeCity.QuaveRen.Export.Xml.v11"},
				{"QuaveRen.TiffExport", "GrapeCity.QuaveRen.Export.Image.v11"},
				{"QuaveRen.XlsExport", "GrapeCity.QuaveRen.Export.Excel.v11"},
				{"QuaveRen.Web", "GrapeCity.QuaveRen.Web.v11"},
				{"DataDynamics.Reports", "GrapeCity.QuaveRen.v11"},
				{"DataDynamics.Reports.Calendar", "GrapeCity.QuaveRen.Calendar.v11"},
				{"DataDynamics.Reports.Dashboard", "GrapeCity.QuaveRen.Dashboard.v11"},
				{"DataDynamics.Reports.Design", "GrapeCity.QuaveRen.Design.Win.v11"},
				{"DataDynamics.Reports.Diagnostics", "GrapeCity.QuaveRen.Diagnostics.v11"},
				{"DataDynamics.Reports.Extensibility", "GrapeCity.QuaveRen.Extensibility.v11"},
				{"DataDynamics.Reports.OracleClient", "GrapeCity.QuaveRen.OracleClient.v11"},
				{"DataDynamics.Reports.Rendering.Excel", "GrapeCity.QuaveRen.Export.Excel.v11"},
				{"DataDynamics.Reports.Rendering.Graphics", "GrapeCity.QuaveRen.Export.Image.v11"},
				{"DataDynamics.Reports.Rendering.Graphics.Unsafe", "GrapeCity.QuaveRen.Export.Image.Unsafe.v11"},
				{"DataDynamics.Reports.Rendering.Html", "GrapeCity.QuaveRen.Export.Html.v11"},
				{"DataDynamics.Reports.Rendering.Pdf", "GrapeCity.QuaveRen.Export.Pdf.v11"},
				{"DataDynamics.Reports.Rendering.Word", "GrapeCity.QuaveRen.Export.Word.v11"},
				{"DataDynamics.Reports.Rendering.Xml", "GrapeCity.QuaveRen.Export.Xml.v11"},
				{"DataDynamics.Reports.Web", "GrapeCity.QuaveRen.Web.v11"},
				{"DataDynamics.Reports.Windows.Forms", "GrapeCity.QuaveRen.Viewer.Win.v11"}
			};
		}

		/// <summary>
		/// Starts from an empty list, so only targets of old references are added; no essential set
		/// is forced in. With a null project or references, nothing changes and nothing is
		/// reported.
		/// </summary>
		private static void ReplaceSlReferences(VSProject project, HashSet<Assembly> assemblies, HashSet<string> missedAssemblies)
		{
			if (project == null) return;
			if (project.References == null) return;

			var newRefsList = new List<string>();

			ReplaceReferencesImpl(project, assemblies, missedAssemblies, newRefsList, _oldToNewSlRefsMap, ProjectHelper.AddSlReference);
		}

		/// <summary>
		/// With a null project or reference collection, every essential name is recorded as
		/// "&lt;name&gt;.dll" in missedAssemblies and nothing else happens.
		/// </summary>
		private static void ReplaceReferences(VSProject project, HashSet<Assembly> assemblies, HashSet<string> missedAssemblies, string[] newRefs)
		{
			if (project == null)
			{
				foreach (var a in newRefs)
				{
					var mappedReference = String.Format("{0}.dll", a);
					missedAssemblies.Add(mappedReference);
				}
				return;
			}
			if (project.References == null)
			{
				foreach (string a in newRefs)
				{
					var mappedReference = String.Format("{0}.dll", a);
					missedAssemblies.Add(mappedReference);
				}
				return;
			}

			// Seeding the list with the essential names makes them get added even when no old
			// reference mapped to them.
			var newRefsList = new List<string>(newRefs);

			ReplaceReferencesImpl(project, assemblies, missedAssemblies, newRefsList, _oldToNewRefsMap, ProjectHelper.AddReference);
		}

		/// <summary>
		/// Runs in three passes: collect the old references and their mapped names, remove the old
		/// references, then add every name in newRefsList through the supplied delegate.
		/// </summary>
		private static void ReplaceReferencesImpl(
			VSProject project, HashSet<Assembly> assemblies, HashSet<string> missedAssemblies,
			IList<string> newRefsList, IDictionary<string, string> oldToNewRefsMap, Func<VSProject, string, Assembly> addReference)
		{
			var oldList = new List<Reference>();
			foreach (Reference reference in project.References)
			{
				if (reference == null) continue;
				var mappedReference = MapAssembly(reference.Name, oldToNewRefsMap);
				// An unchanged name is not an old reference, so it stays in the project.
				if (mappedReference == reference.Name) continue;
				oldList.Add(reference);

				// A mapped name is added only once, even when several old references map to it,
				// for example "QuaveRen3" and "QuaveRen6".
				if (!String.IsNullOrEmpty(mappedReference) && !newRefsList.Contains(mappedReference))
				{
					newRefsList.Add(mappedReference);
				}
			}

			// The old references are removed after the scan finishes, not during it.
			foreach (Reference reference in oldList)
			{
				reference.Remove();
			}

			foreach (string item in newRefsList)
			{
				// An existing reference with the target name is removed first, so each target is
				// added again through addReference rather than kept as it was.
				var r = project.References.Find(item);

				if (r != null)
					r.Remove();

				// Any exception from the delegate records "<item>.dll" as missed, and the loop
				// continues with the next name.
				try
				{
					var assembly = addReference(project, item);
					// A null result is neither added to assemblies nor recorded as missed.
					if (assembly != null)
						assemblies.Add(assembly);
				}
				catch (Exception)
				{
					string mappedReference = String.Format("{0}.dll", item);
					missedAssemblies.Add(mappedReference);
				}
			}
		}

		/// <summary>
		/// Creates Bin if it is absent. It deletes each file whose name maps to a v11 name and
		/// copies the mapped assembly in its place, then copies any name from assembliesNames that
		/// was not copied in the first pass.
		/// </summary>
		private void CopyAssembliesForWeb(string webProjectDirectory, HashSet<Assembly> assemblies, HashSet<string> missedAssemblies, IList<string> assembliesNames)
		{
			if (String.IsNullOrEmpty(webProjectDirectory))
				return;

			string webProjectBin = Path.Combine(webProjectDirectory, "Bin");
			if (!Directory.Exists(webProjectBin))
			{
				Directory.CreateDirectory(webProjectBin);
			}

			// no directories in Bin folder
			var binDirectories = Directory.GetDirectories(webProjectBin);

			var copiedAssemblies = new HashSet<string>();
			// Names that do not end in ".dll" keep their extension, so they are mapped with it and
			// are left alone unless the map matches them.
			foreach (string path in Directory.GetFiles(webProjectBin))
			{
				if (binDirectories.Contains(path))
					continue;

				var assemblyName = Path.GetFileName(path);
				if (assemblyName.EndsWith(".dll", StringComparison.InvariantCultureIgnoreCase))
				{
					// The ".dll" suffix is stripped so the file name can be mapped, for example
					// "QuaveRen6.dll" becomes "QuaveRen6".
					assemblyName = assemblyName.Substring(0, assemblyName.Length - 4);
				}
				var mappedAssembly = MapAssembly(assemblyName);
				// Files whose names do not map stay in Bin untouched.
				if (mappedAssembly == assemblyName)
					continue;
				// Delete failures from I/O or access errors are ignored, and the copy of the
				// mapped assembly is still attempted.
				try // trying to remove the file, so that we will not have old stuff
				{
					File.Delete(path);
				}
				catch (IOException)
				{
				}
				catch (UnauthorizedAccessException)
				{
				}
				var mappedFileName = String.Format("{0}.dll", mappedAssembly);
				// When the copy returns null, the name is not recorded as copied. The
				// essential-name loop below will try it again if it is in assembliesNames.
				var assembly = ProjectHelper.CopyAssembly(webProjectBin, mappedAssembly, mappedFileName);
				if (assembly != null)
				{
					assemblies.Add(assembly);
					copiedAssemblies.Add(mappedFileName);
				}
			}

			// Copied files are matched by "<name>.dll". A name whose copy returns null is tried
			// once more, and only a second null puts it into missedAssemblies.
			foreach (string assemblyName in assembliesNames)
			{
				var mappedFileName = String.Format("{0}.dll", assemblyName);
				if (!copiedAssemblies.Contains(mappedFileName))
				{
					var assembly = ProjectHelper.CopyAssembly(webProjectBin, assemblyName, mappedFileName);
					if (assembly != null)
					{
						assemblies.Add(assembly);
					}
					else
					{
						assembly = ProjectHelper.CopyAssembly(webProjectBin, assemblyName, mappedFileName);
						if (assembly != null)
						{
							assemblies.Add(assembly);
						}
						else
						{
							missedAssemblies.Add(mappedFileName);
						}
					}
				}
			}
		}

		/// <summary>
		/// Raises the project's TargetFramework to Fx35 when it is lower and leaves higher values
		/// as they are. Solution folders are walked through the recursive helper.
		/// </summary>
		private static void UpdateTargetFramework(Project project)
		{
			UpdateProjectSettings(project, foundProject =>
			{
				var targetFramework = (uint)foundProject.Properties.Item("TargetFramework").Value;
				// The comparison uses the enum's numeric values, where Fx20 < Fx30 < Fx35 < Fx40.
				if (targetFramework < (uint)TargetFramework.Fx35)
					foundProject.Properties.Item("TargetFramework").Value = TargetFramework.Fx35;
			});
		}

		/// <summary>
		/// Rewrites the old samples namespace inside RootNamespace and StartupObject, keeping the
		/// rest of each value. A property that does not exist raises an ArgumentException, which is
		/// swallowed.
		/// </summary>
		private static void UpdateProjectSettings(Project project)
		{
			if (ProjectReferenceHelper.IsWebSiteProject(project))	//Web Site project does not have RootNamespace property
			{
				return;
			}
			
			UpdateProjectSettings(project, foundProject =>
			{
				try
				{
					if (foundProject.Properties.Item("RootNamespace") != null)
					{
						string rootNamespace = (string)foundProject.Properties.Item("RootNamespace").Value;
						// Only the "DataDynamics.QuaveRen.Samples" part of the value is
						// rewritten. The rest of the namespace is kept.
						if (rootNamespace.Contains("DataDynamics.QuaveRen.Samples"))
						{
							foundProject.Properties.Item("RootNamespace").Value = rootNamespace.Replace("DataDynamics.QuaveRen.Samples", "GrapeCity.QuaveRen.Samples");
						}
					}
					if (foundProject.Properties.Item("StartupObject") != null)
					{
						string startupObject = (string)foundProject.Properties.Item("StartupObject").Value;
						if (startupObject.Contains("DataDynamics.QuaveRen.Samples"))
						{
							foundProject.Properties.Item("StartupObject").Value = startupObject.Replace("DataDynamics.QuaveRen.Samples", "GrapeCity.QuaveRen.Samples");
						}
					}
				}
				catch (ArgumentException)
				{
					//Property is not exists, do nothing with that
				}
			});
		}

		/// <summary>
		/// Solution-folder kinds are not updated themselves. The recursion passes through their
		/// items' sub-projects, and items without one are skipped.
		/// </summary>
		private static void UpdateProjectSettings(Project project, Action<Project> updateAction)
		{
			// can't access properties of a Solution Folder so recursively search the folder's contents first
			if (project.Kind == "{66A26720-8FB5-11D2-AA7E-00C04F688DDE}" || project.Kind == "{66A2671D-8FB5-11D2-AA7E-00C04F688DDE}")
			{
				foreach (ProjectItem projectItem in project.ProjectItems)
				{
					if (projectItem.SubProject != null)
						UpdateProjectSettings(projectItem.SubProject, updateAction);
				}
			}
			else
			{
				updateAction(project);
			}
		}

		/// <summary>
		/// Does nothing when no licenses.licx is found. An IOException while reading is treated as
		/// an empty file, so the file is rewritten from an empty set of lines. Other exceptions
		/// reach Modify's catch.
		/// </summary>
		private void UpdateLicenseFile(Project project)
		{
			string licensesFileName = LicensesLicxEditor.FindFileInProject(project, "licenses.licx");
			if (licensesFileName != null)
			{
				string[] licensesText;
				try
				{
					licensesText = File.ReadAllLines(licensesFileName);
				}
				catch (IOException)
				{
					licensesText = new string[0];
				}
				// The converted lines are written back before the two required entries are
				// checked.
				string[] updatedLicensesText = ARReportConverter.GetUpdatedReferencesStrings(licensesText);
				File.WriteAllLines(licensesFileName, updatedLicensesText);
				// LINQ Contains on the array matches whole lines exactly, so an entry that differs
				// in spacing counts as absent and is added.
				if (!updatedLicensesText.Contains(typeof(GrapeCity.QuaveRen.Viewer.Win.Viewer).AssemblyQualifiedName))
				{
					LicensesLicxEditor.AddLicxEntry(project, licensesFileName,
						typeof(GrapeCity.QuaveRen.Viewer.Win.Viewer).Assembly.GetName().Name,
						typeof(GrapeCity.QuaveRen.Viewer.Win.Viewer).AssemblyQualifiedName, true);
				}
				if (!updatedLicensesText.Contains("GrapeCity.QuaveRen.Export.Pdf.Section.PdfExport, " + AssemblyNames.GetAssemblyFullName("GrapeCity.QuaveRen.Export.Pdf.v11")))
				{
					LicensesLicxEditor.AddLicxEntry(project, licensesFileName,
						"GrapeCity.QuaveRen.Export.Pdf.v11",
						"GrapeCity.QuaveRen.Export.Pdf.Section.PdfExport, " + AssemblyNames.GetAssemblyFullName("GrapeCity.QuaveRen.Export.Pdf.v11"), true);
				}
			}
		}

		/// <summary>
		/// Removes the assembly entries whose simple name maps to a v11 name, and returns true if
		/// any were removed.
		/// </summary>
		private static bool RemoveWebConfigAssemblyReferences(XmlDocument doc)
		{
			if (doc == null)
				throw new ArgumentNullException("doc");
			XmlNamespaceManager nsManager = null;
			bool useNS = false;
			var nsURI = doc.DocumentElement.NamespaceURI;
			// XPath 1.0 matches an unprefixed name only against elements with no namespace. When
			// the root element has one, the queries therefore use the "bs" prefix bound to it.
			if (!String.IsNullOrEmpty(nsURI))
			{
				useNS = true;
				nsManager = new XmlNamespaceManager(doc.NameTable);
				nsManager.AddNamespace("bs", nsURI);
			}

			var nodesToRemove = new List<XmlNode>();
			// Only the first matching assemblies element is examined.
			var assembliesNode = useNS ? doc.SelectSingleNode("//bs:system.web/bs:compilation/bs:assemblies", nsManager) : doc.SelectSingleNode("//system.web/compilation/assemblies", nsManager);
			if (assembliesNode != null)
			{
				var assemblyRefs = assembliesNode.ChildNodes;
				foreach (XmlNode assemblyRef in assemblyRefs)
				{
					if (assemblyRef.Attributes == null)
						continue;
					var nameAttr = assemblyRef.Attributes["assembly"];
					if (nameAttr == null || nameAttr.Value == null)
						continue;
					// Only the simple name before the first comma is mapped, so "QuaveRen6,
					// Version=..." is checked as "QuaveRen6".
					var assemblyName = nameAttr.Value.Split(new[] { ',' })[0];
					var mappedAssemblyName = MapAssembly(assemblyName, _oldToNewRefsMap);
					if (mappedAssemblyName != assemblyName)
						nodesToRemove.Add(assemblyRef);
				}
				// ChildNodes is a live list, so nodes are removed only after the scan has
				// finished.
				foreach (XmlNode assemblyRef in nodesToRemove)
				{
					assembliesNode.RemoveChild(assemblyRef);
				}
			}
			return nodesToRemove.Count > 0;
		}

		/// <summary>
		/// Checks both the system.web httpHandlers element and the system.webServer handlers
		/// element, and returns true if either lost an entry.
		/// </summary>
		private static bool RemoveWebConfigHandlers(XmlDocument doc)
		{
			if (doc == null)
				throw new ArgumentNullException("doc");
			XmlNamespaceManager nsManager = null;
			bool useNS = false;
			var nsURI = doc.DocumentElement.NamespaceURI;
			if (!String.IsNullOrEmpty(nsURI))
			{
				useNS = true;
				nsManager = new XmlNamespaceManager(doc.NameTable);
				nsManager.AddNamespace("bs", nsURI);
			}

			var httpHandlersNode = useNS ? doc.SelectSingleNode("//bs:system.web/bs:httpHandlers", nsManager) : doc.SelectSingleNode("//system.web/httpHandlers", nsManager);
			bool isRemoved = false;
			if (httpHandlersNode != null)
			{
				isRemoved = RemoveWebHandlers(httpHandlersNode);
			}
			var webServerHandlersNode = useNS ? doc.SelectSingleNode("//bs:system.webServer/bs:handlers", nsManager) : doc.SelectSingleNode("//system.webServer/handlers", nsManager);
			if (webServerHandlersNode != null)
			{
				isRemoved |= RemoveWebHandlers(webServerHandlersNode);
			}
			return isRemoved;
		}

		/// <summary>
		/// Removes handlers whose lowercased path is one of the fixed report extensions or a v7 to
		/// v10 handler path. An ".ashx" handler is removed only when its type contains the old core
		/// handler class name, and any other ".ashx" entry is kept.
		/// </summary>
		private static bool RemoveWebHandlers(XmlNode handlersNode)
		{
			var nodesToRemove = new List<XmlNode>();
			var handlerList = handlersNode.ChildNodes;
			foreach (XmlNode handlerRef in handlerList)
			{
				if (handlerRef.Attributes == null)
					continue;
				var pathAttr = handlerRef.Attributes["path"];
				if (pathAttr == null || pathAttr.Value == null)
					continue;
				var handlerPath = pathAttr.Value.ToLowerInvariant();
				if (handlerPath == "*.rpx" || handlerPath == "*.activereport" || handlerPath == "*.arcacheitem" || handlerPath == "*.rdf.rdfitem" || handlerPath == "*.rdl" || handlerPath == "*.rdlx" || handlerPath == "*.rdl,*.rdlx" || _oldHandlers.Contains(handlerPath))
				{
					nodesToRemove.Add(handlerRef);
				}
				else if (handlerPath == "*.ashx")
				{
					var typeAttr = handlerRef.Attributes["type"];
					if (typeAttr != null && typeAttr.Value != null && typeAttr.Value.Contains("DataDynamics.Reports.Web.CoreHandler"))
					{
						nodesToRemove.Add(handlerRef);
					}
				}
			}
			foreach (XmlNode handlerRef in nodesToRemove)
			{
				handlersNode.RemoveChild(handlerRef);
			}
			return nodesToRemove.Count > 0;
		}

		/// <summary>
		/// Looks only at configSections children whose type is exactly the settings section class
		/// and whose name is a v7 to v10 section name. It returns true as soon as such a name is
		/// found, even if the matching settings element does not exist.
		/// </summary>
		private static bool UpdateWebConfigCustomSections(XmlDocument doc)
		{
			if (doc == null)
				throw new ArgumentNullException("doc");
			XmlNamespaceManager nsManager = null;
			bool useNS = false;
			if (doc.DocumentElement == null)
				return false;
			var nsURI = doc.DocumentElement.NamespaceURI;
			if (!String.IsNullOrEmpty(nsURI))
			{
				useNS = true;
				nsManager = new XmlNamespaceManager(doc.NameTable);
				nsManager.AddNamespace("bs", nsURI);
			}

			var containerNode = useNS ? doc.SelectSingleNode("//bs:configuration", nsManager) : doc.SelectSingleNode("//configuration", nsManager);
			if (containerNode == null)
				return false;
			var customSectionsNode = useNS ? doc.SelectSingleNode("//bs:configuration/bs:configSections", nsManager) : doc.SelectSingleNode("//configuration/configSections", nsManager);
			if (customSectionsNode == null)
				return false;
			bool isUpdated = false;
			var customSectionList = customSectionsNode.ChildNodes;
			foreach (XmlNode customSectionRef in customSectionList)
			{
				if (customSectionRef.Attributes == null)
					continue;
				var typeAttr = customSectionRef.Attributes["type"];
				if (typeAttr == null || typeAttr.Value == null || typeAttr.Value != "GrapeCity.QuaveRen.Web.QuaveRenSettingsSection")
					continue;
				var nameAttr = customSectionRef.Attributes["name"];
				if (nameAttr != null && !String.IsNullOrEmpty(nameAttr.Value) && _oldSections.Contains(nameAttr.Value))
				{
					isUpdated = true;
					// The settings element has the same name as the section, for example
					// QuaveRen9. It is replaced by an QuaveRen11 element with the same
					// inner XML at the same position.
					var sectionSettingsNode = useNS ? doc.SelectSingleNode("//bs:configuration/bs:" + nameAttr.Value, nsManager) : doc.SelectSingleNode("//configuration/" + nameAttr.Value, nsManager);
					if (sectionSettingsNode != null)
					{
						// The new element is created in the old element's namespace, so namespaced
						// XPath queries still find it. Only the inner XML is carried over, not the
						// old element's own attributes.
						var newSectionSettingsNode = doc.CreateElement("QuaveRen11", sectionSettingsNode.NamespaceURI);
						newSectionSettingsNode.InnerXml = sectionSettingsNode.InnerXml;
						containerNode.InsertBefore(newSectionSettingsNode, sectionSettingsNode);
						containerNode.RemoveChild(sectionSettingsNode);
					}
					// The section declaration is renamed whether or not a settings element was
					// found, so declaration and element end up with the same name.
					nameAttr.Value = "QuaveRen11";
				}
			}
			return isUpdated;
		}

		/// <summary>
		/// Of these values, only Fx35 is used, as both the threshold and the new value in
		/// UpdateTargetFramework.
		/// </summary>
		private enum TargetFramework : uint
		{
			Fx40 = 262144,

			Fx35 = 196613,

			Fx30 = 196608,

			Fx20 = 131072
		}
	}
}
