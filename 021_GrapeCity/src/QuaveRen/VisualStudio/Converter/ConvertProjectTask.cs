/*
 * Converts one Visual Studio project from older report-library assemblies to the v12 set. It
 * updates references, the web Bin folder, web.config, licenses.licx and project properties. Modify
 * chooses one path by project kind (Silverlight, web site, web application, otherwise desktop),
 * collects the assemblies it loaded and the names it could not add, reports the misses, and
 * registers the project with the conversion context. The static maps and regex patterns built once
 * in the static constructor drive every rename decision through MapAssembly, where an unchanged
 * return value means no conversion is needed. The target framework change waits for the context's
 * ConversionCompleting event, after the project has been saved.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Versioning;
using System.Text;
using System.Linq;
using System.Text.RegularExpressions;
using System.Reflection;
using System.Xml;
using System.IO;
using EnvDTE;
using GrapeCity.QuaveRen.Web.Design;
using System.Collections;

namespace GrapeCity.QuaveRen.VisualStudio.Converter
{
	/// <summary>
	/// Represents task to convert the given project.
	/// </summary>
	internal class ConvertProjectTask : IConvertableProjectItem, IDisposable
	{
		#region class TargetFramework
		/// <summary>
		/// Defines possible values for TargetFramework project option.
		/// </summary>
		private enum TargetFramework : uint
		{
			/// <summary>
			/// .NET Framework 4.5.2 
			/// </summary>
			Fx452 = 262661,
			/// <summary>
			/// .NET Framework 4.5.1 
			/// </summary>
			Fx451 = 262405,
			/// <summary>
			/// .NET Framework 4.5 
			/// </summary>
			Fx45 = 262149,
			/// <summary>
			/// .NET Framework 4.0 
			/// </summary>
			Fx40 = 262144,
			/// <summary>
			/// .NET Framework 3.5 
			/// </summary>
			Fx35 = 196613,
			/// <summary>
			/// .NET Framework 3.0 
			/// </summary>
			Fx30 = 196608,
			/// <summary>
			/// .NET Framework 2.0 
			/// </summary>
			Fx20 = 131072
		}
		#endregion

		/// <summary>
		/// Assembly names, without ".dll", that a desktop project must reference after conversion.
		/// ReplaceReferences seeds its add list with them even when no old reference maps to them.
		/// </summary>
		private static readonly string[] ESSENTIAL_ASSEMBLIES_WIN = {
																		"GrapeCity.QuaveRen.v12",
																		"GrapeCity.QuaveRen.Chart.v12",
																		"GrapeCity.QuaveRen.Diagnostics.v12",
																		"GrapeCity.QuaveRen.Document.v12",
																		"GrapeCity.QuaveRen.Extensibility.v12",
																		"GrapeCity.QuaveRen.Viewer.Win.v12",
																		"GrapeCity.QuaveRen.Export.Rdf.v12",
																		"GrapeCity.QuaveRen.Export.Image.v12",
																		"GrapeCity.QuaveRen.Design.Win.v12",
																	};

		/// <summary>
		/// The web counterpart. CopyAssembliesForWeb copies these into Bin, and for web
		/// applications they are also added as references.
		/// </summary>
		private static readonly string[] ESSENTIAL_ASSEMBLIES_WEB = {
																		"GrapeCity.QuaveRen.v12",
																		"GrapeCity.QuaveRen.Chart.v12",
																		"GrapeCity.QuaveRen.Diagnostics.v12",
																		"GrapeCity.QuaveRen.Document.v12",
																		"GrapeCity.QuaveRen.Extensibility.v12",																		
																		"GrapeCity.QuaveRen.Export.Rdf.v12",
																		"GrapeCity.QuaveRen.Export.Image.v12",
																		"GrapeCity.QuaveRen.Export.Html.v12",
																		"GrapeCity.QuaveRen.Export.Pdf.v12",
																		"GrapeCity.QuaveRen.Export.Xaml.v12",
																		"GrapeCity.QuaveRen.Web.v12",
																	};

		/// <summary>
		/// Static field initializers run before the static constructor body, so both maps exist
		/// before the patterns are filled in. Lookups ignore case under the invariant culture.
		/// </summary>
		private static readonly IDictionary<string, string> _oldToNewRefsMap = MakeOldToNewRefsMap();
		private static readonly IDictionary<string, string> _oldToNewSlRefsMap = MakeOldToNewSlRefsMap();

		/// <summary>
		/// Filled only by the static constructor. Each key is the version suffix to replace, and
		/// each value is the regex that recognises a name carrying that version.
		/// </summary>
		private static readonly IDictionary<string, Regex> _oldReferencePatterns = new Dictionary<string, Regex>();
		/// <summary>
		/// Lower-case handler paths, matched against the lower-cased path attribute in
		/// RemoveWebHandlers.
		/// </summary>
		private static readonly HashSet<string> _oldHandlers = new HashSet<string>();
		/// <summary>
		/// Old section names checked by UpdateWebConfigCustomSections, compared case-sensitively.
		/// </summary>
		private static readonly HashSet<string> _oldSections = new HashSet<string>();

		private readonly Project _project;
		
		static ConvertProjectTask()
		{
			// Builds entries for versions 7 through 11 inclusive. For i = 10 this adds the key
			// ".v10", the handler paths "*.ar10" and "*.ar10web", and a section name ending in
			// "10".
			for (int i = 7; i < 12; i++)
			{
				// to local, to avoid reassignment inside closure.
				var versionNum = i.ToString(System.Globalization.CultureInfo.InvariantCulture);
				// The key ".vN" is the exact text MapAssembly replaces with ".v12". For example,
				// "GrapeCity.QuaveRen.Chart.v10" becomes "GrapeCity.QuaveRen.Chart.v12".
				// The pattern requires at least one character after "QuaveRen." and before
				// the version.
				_oldReferencePatterns.Add(".v" + versionNum, new Regex("^GrapeCity\\.QuaveRen\\.[\\S]*v" + versionNum + "(.dll)?$",
																		RegexOptions.Compiled));
				_oldHandlers.Add("*.ar" + versionNum);
				_oldHandlers.Add("*.ar" + versionNum + "web");
				_oldSections.Add("QuaveRen" + versionNum);
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ConvertProjectTask"/> class.
		/// </summary>
		/// <param name="project">The project to convert.</param>
		public ConvertProjectTask(Project project)
		{
			if (project == null)
				throw new ArgumentNullException("project");
			_project = project;
		}

		#region IConvertableProjectItem implementation
		public string GetDisplayName()
		{
			return _project.FileName;
		}

		public bool CanBeSkipped
		{
			get { return false; }
		}

		public Project ContainingProject
		{
			get { return _project; }
		}

		public string MainFile
		{
			get { return _project.FileName; }
		}

		/// <summary>
		/// Returns a new empty list on each call, so anything a caller adds to it is lost.
		/// </summary>
		public IList<string> ChildFiles
		{
			get { return new List<string>(); }
		}

		/// <summary>
		/// Runs at most once per project per context: IsReportProcessed gates all the work, and
		/// RegisterProcessedProject marks the project afterwards. It returns true whether or not
		/// work was done or assemblies were missed.
		/// </summary>
		public bool Modify(IConvertationContext context)
		{
			if (!context.IsReportProcessed(_project))
			{
				var assemblies = new HashSet<Assembly>();
				var missedAssemblies = new HashSet<string>();

				VSLangProj.VSProject proj = _project.Object as VSLangProj.VSProject;

				// Order matters. The Silverlight test runs first, and a project that passes none
				// of the three tests is treated as a desktop project with the Windows essential
				// list.
				if (ProjectReferenceHelper.IsSilverlightProject(_project))
				{
					ReplaceSlReferences(proj, assemblies, missedAssemblies);
				}
				else if (ProjectReferenceHelper.IsWebSiteProject(_project))
				{
                    // Web site projects get their Bin folder and web.config updated, but their
                    // reference list is not changed.
                    CopyAssembliesForWeb(DTEHelper.GetFullPath(_project), assemblies, missedAssemblies, ESSENTIAL_ASSEMBLIES_WEB);
					// ModifyWebConfig throws when web.config cannot be found or created, and that
					// exception is not caught in this method.
					ModifyWebConfig(_project, context.EncodingToWrite);
				}
				else if (ProjectReferenceHelper.IsWebApplicationProject(_project))
				{
					CopyAssembliesForWeb(DTEHelper.GetFullPath(_project), assemblies, missedAssemblies, ESSENTIAL_ASSEMBLIES_WEB);
					ModifyWebConfig(_project, context.EncodingToWrite);
					ReplaceReferences(proj, assemblies, missedAssemblies, ESSENTIAL_ASSEMBLIES_WEB);
				}
				else
				{
					ReplaceReferences(proj, assemblies, missedAssemblies, ESSENTIAL_ASSEMBLIES_WIN);					
				}

				// Each missed name carries a ".dll" suffix, and the names are joined with comma
				// and space; two misses give "A.dll, B.dll".
				if (missedAssemblies.Count > 0)
				{
					context.ShowError(String.Format(Resources.REPORTFAILEDTOADDREFERENCES,
													_project.UniqueName,
													string.Join(", ", new List<string>(missedAssemblies).ToArray())));
				}

				// Runs for every project kind; the method returns early for web site projects.
				UpdateProjectSettings(_project);

				context.RegisterProcessedProject(_project, assemblies);
				// CompleteConversion unsubscribes itself, so this registration fires once.
				context.ConversionCompleting += CompleteConversion;


                try
                {
                    // A failure while updating licenses.licx is shown as a message and does not
                    // stop the conversion.
                    UpdateLicenseFile(_project);
                }
                catch (Exception e)
                {
                    context.ShowMessage(string.Format(Resources.FailedToUpdateLicensesLicxFile, e.Message),
                                        Resources.ARCONVERTER);
                }

                if (ProjectReferenceHelper.IsWebSiteProject(_project) || ProjectReferenceHelper.IsWebApplicationProject(_project))
				{
					LicensesLicxEditor.EditLicx(_project);
				}

				
			}

			return true;
		}

		/// <summary>
		/// Saves unsaved changes before changing the target framework. The sender must be the
		/// IConvertationContext that raised the event. The cast comes after the framework update,
		/// so a wrong sender fails only at the unsubscribe step.
		/// </summary>
		private void CompleteConversion(object sender, EventArgs args)
		{
			if (!_project.Saved)
			{
				_project.Save(string.Empty);
			}

			UpdateTargetFramework(_project);
			var context = (IConvertationContext)sender;
			context.ConversionCompleting -= CompleteConversion;
		}
		#endregion

		#region IDisposable implementation
		public void Dispose()
		{
		}
		#endregion

		/// <summary>
		/// Determines whether the project holds references that have to be converted.
		/// </summary>
		/// <param name="project">The project to check.</param>
		public static bool IsProjectShouldBeConverted(Project project)
		{
			// Returns false whenever the automation object is not a VSProject.
			VSLangProj.VSProject proj = project.Object as VSLangProj.VSProject;
			if (proj == null)
				return false;

			var referencesMap = ProjectReferenceHelper.IsSilverlightProject(project) ? _oldToNewSlRefsMap : _oldToNewRefsMap;

			// True when any reference name is a map key (case-insensitive) or matches a versioned
			// pattern (case-sensitive, because the regexes have no IgnoreCase option).
			return proj.References.Cast<VSLangProj.Reference>().Any(reference =>
				referencesMap.ContainsKey(reference.Name) ||
				_oldReferencePatterns.Any(pattern => pattern.Value.IsMatch(reference.Name)));
		}

		#region Replace References

		private static IDictionary<string, string> MakeOldToNewSlRefsMap()
		{
            return new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase)
                       {
						   {"QuaveRen.Silverlight", "GrapeCity.QuaveRen.Viewer.Silverlight.v12"}
                       };     
		}

		/// <summary>
		/// Several old names map to the same new name. ReplaceReferencesImpl adds each new name
		/// only once.
		/// </summary>
		private static IDictionary<string, string> MakeOldToNewRefsMap()
		{
			return new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase)
			{
				{ "QuaveRen.Interop",      "GrapeCity.QuaveRen.Interop.v12"       },
				{ "QuaveRen.Interop64",      "GrapeCity.QuaveRen.Interop64.v12"       },
				{ "QuaveRen.Chart",        "GrapeCity.QuaveRen.Chart.v12"         },
				{ "QuaveRen.Document",     "GrapeCity.QuaveRen.Document.v12"      },
				{ "QuaveRen",              "GrapeCity.QuaveRen.v12"               },
				{ "QuaveRen3",             "GrapeCity.QuaveRen.v12"               },
				{ "QuaveRen6",             "GrapeCity.QuaveRen.v12"               },
				{ "QuaveRen.Viewer",       "GrapeCity.QuaveRen.Viewer.Win.v12"    },
				{ "QuaveRen.Viewer3",      "GrapeCity.QuaveRen.Viewer.Win.v12"    },
				{ "QuaveRen.Viewer6",      "GrapeCity.QuaveRen.Viewer.Win.v12"    },
				{ "QuaveRen.Design",       "GrapeCity.QuaveRen.Design.Win.v12"    },
				{ "QuaveRen.Design2",      "GrapeCity.QuaveRen.Design.Win.v12"    },
				{ "QuaveRen.Design3",      "GrapeCity.QuaveRen.Design.Win.v12"    },
				{ "QuaveRen.Design6",      "GrapeCity.QuaveRen.Design.Win.v12"    },
				{ "QuaveRen.PdfExport",    "GrapeCity.QuaveRen.Export.Pdf.v12"    },
				{ "QuaveRen.HtmlExport",   "GrapeCity.QuaveRen.Export.Html.v12"   },
				{ "QuaveRen.RtfExport",    "GrapeCity.QuaveRen.Export.Word.v12"   },
				{ "QuaveRen.TextExport",   "GrapeCity.QuaveRen.Export.Xml.v12"    },
				{ "QuaveRen.TiffExport",   "GrapeCity.QuaveRen.Export.Image.v12"  },
				{ "QuaveRen.XlsExport",    "GrapeCity.QuaveRen.Export.Excel.v12"  },
				{ "QuaveRen.Web",          "GrapeCity.QuaveRen.Web.v12"           },
				{ "DataDynamics.Reports",       "GrapeCity.QuaveRen.v12"               },
				{ "DataDynamics.Reports.Calendar", "GrapeCity.QuaveRen.Calendar.v12"   },
				{ "DataDynamics.Reports.Dashboard", "GrapeCity.QuaveRen.Dashboard.v12" },
				{ "DataDynamics.Reports.Design", "GrapeCity.QuaveRen.Design.Win.v12"   },
				{ "DataDynamics.Reports.Diagnostics", "GrapeCity.QuaveRen.Diagnostics.v12" },
				{ "DataDynamics.Reports.Extensibility", "GrapeCity.QuaveRen.Extensibility.v12" },
				{ "DataDynamics.Reports.OracleClient", "GrapeCity.QuaveRen.OracleClient.v12" },
				{ "DataDynamics.Reports.Rendering.Excel", "GrapeCity.QuaveRen.Export.Excel.v12"  },
				{ "DataDynamics.Reports.Rendering.Graphics", "GrapeCity.QuaveRen.Export.Image.v12" },
				{ "DataDynamics.Reports.Rendering.Graphics.Unsafe", "GrapeCity.QuaveRen.Export.Image.Unsafe.v12" },
				{ "DataDynamics.Reports.Rendering.Html", "GrapeCity.QuaveRen.Export.Html.v12" },
				{ "DataDynamics.Reports.Rendering.Pdf", "GrapeCity.QuaveRen.Export.Pdf.v12"  },
				{ "DataDynamics.Reports.Rendering.Word", "GrapeCity.QuaveRen.Export.Word.v12" },
				{ "DataDynamics.Reports.Rendering.Xml", "GrapeCity.QuaveRen.Export.Xml.v12"   },
				{ "DataDynamics.Reports.Web", "GrapeCity.QuaveRen.Web.v12"   },
				{ "DataDynamics.Reports.Windows.Forms", "GrapeCity.QuaveRen.Viewer.Win.v12"   },
			};
		}

		internal static string MapAssembly(string name)
		{
			return MapAssembly(name, _oldToNewRefsMap);
		}

		internal static string MapSLAssembly(string name)
		{
			return MapAssembly(name, _oldToNewSlRefsMap);
		}

		/// <summary>
		/// Patterns are tried before the map, and the first match in enumeration order wins; its
		/// version suffix is replaced by ".v12" wherever it occurs in the name. For example, a
		/// versioned name ending in ".v9" comes back ending in ".v12", and a map key comes back as
		/// its mapped value. Any other name is returned unchanged, and callers treat "result equals
		/// input" as no conversion.
		/// </summary>
		private static string MapAssembly(string name, IDictionary<string, string> oldToNewRefsMap)
		{
			foreach (var pattern in _oldReferencePatterns)
			{
				if (pattern.Value.IsMatch(name))
				{
					return name.Replace(pattern.Key, ".v12");
				}
			}

			string newRef;

			return !oldToNewRefsMap.TryGetValue(name, out newRef) ? name : newRef;
		}

		/// <summary>
		/// Unlike ReplaceReferences, a null project or reference list records nothing as missed.
		/// The add list starts empty, so only names that existing old references map to are added.
		/// </summary>
		private static void ReplaceSlReferences(VSLangProj.VSProject project, HashSet<Assembly> assemblies, HashSet<string> missedAssemblies)
		{
			if (project == null)
				return;

			if (project.References == null)
				return;

			List<string> newRefsList = new List<string>();

			ReplaceReferencesImpl(project, assemblies, missedAssemblies, newRefsList, _oldToNewSlRefsMap, ProjectHelper.AddSlReference);
		}

		/// <summary>
		/// When the project or its reference list is missing, every essential name is recorded as
		/// missed with ".dll" appended, so the error in Modify lists them all.
		/// </summary>
		private static void ReplaceReferences(VSLangProj.VSProject project, HashSet<Assembly> assemblies, HashSet<string> missedAssemblies, string[] newRefs)
		{
			if (project == null)
			{
				foreach (var newRef in newRefs)
				{
					var dllName = string.Format("{0}.dll", newRef);
					missedAssemblies.Add(dllName);
				}
				
				return;
			}

			if (project.References == null)
			{
				foreach (var newRef in newRefs)
				{
					var dllName = string.Format("{0}.dll", newRef);
					missedAssemblies.Add(dllName);
				}

				return;
			}

			List<string> newRefsList = new List<string>(newRefs);

            ReplaceReferencesImpl(project, assemblies, missedAssemblies, newRefsList, _oldToNewRefsMap, ProjectHelper.AddReference);
		}

		/// <summary>
		/// Works in three phases: collect the references whose names map to something else, remove
		/// them, then add every name in newRefsList. Collecting first keeps Remove from altering
		/// References while it is being enumerated.
		/// </summary>
		private static void ReplaceReferencesImpl(VSLangProj.VSProject project, HashSet<Assembly> assemblies, HashSet<string> missedAssemblies, 
			IList<string> newRefsList, IDictionary<string, string> oldToNewRefsMap, Func<VSLangProj.VSProject, string, Assembly> addReference)
		{
			List<VSLangProj.Reference> oldRefs = new List<VSLangProj.Reference>();

			foreach (VSLangProj.Reference reference in project.References)
			{
				if (reference != null)
				{
					string newRef = MapAssembly(reference.Name, oldToNewRefsMap);
					if (newRef != reference.Name)
					{
						oldRefs.Add(reference);

						// Duplicate targets are added once; two old names mapping to the same new
						// name yield one entry.
						if (!string.IsNullOrEmpty(newRef) && !newRefsList.Contains(newRef))
							newRefsList.Add(newRef);
					}
				}
			}

			// remove old deprecated references
			foreach (VSLangProj.Reference reference in oldRefs)
			{
				reference.Remove();
			}

			// try to add new references
			foreach (var newRef in newRefsList)
			{
				// Removing and re-adding means an already present reference still goes through
				// addReference, so its assembly ends up in the assemblies set.
				var oldRef = project.References.Find(newRef);
				if (oldRef != null)
				{
					// oldRef of Assembly Name references can be found, because oldRef.Name in old references
					// is Version-dependant.
					oldRef.Remove();
				}

				Assembly newAssembly;

				try
				{
					// Only an exception counts as missed. A null return is ignored, and the name
					// goes into neither assemblies nor the missed set.
					newAssembly = addReference(project, newRef);

					if (newAssembly != null)
						assemblies.Add(newAssembly);
				}
				catch (Exception)
				{
					var dllName = string.Format("{0}.dll", newRef);
					missedAssemblies.Add(dllName);
				}
			}
		}

		#endregion	// Replace References

		#region Copy Assemblies for WEB

		/// <summary>
		/// Works on the files in the project's Bin folder and creates the folder if it is absent.
		/// Each file whose name maps to a new assembly is deleted, and the mapped assembly is
		/// copied in. Afterwards, each name in assembliesNames that was not already copied is
		/// copied too. Does nothing when the directory path is null or empty.
		/// </summary>
		private void CopyAssembliesForWeb(string webProjectDirectory, HashSet<Assembly> assemblies, HashSet<string> missedAssemblies,
											IList<string> assembliesNames)
		{
			if (string.IsNullOrEmpty(webProjectDirectory))
				return;

			var binDirectory = Path.Combine(webProjectDirectory, "Bin");

			if (!Directory.Exists(binDirectory))
				Directory.CreateDirectory(binDirectory);

			// Addition of elements of Directory.GetDirectories is workaround for project exported from VS2010 SP1.
			// For some reason it contains wrongly exported directory named as Bin. Directory exists, 
			// but checks for File.Exists or Directory.Exists (used in ProjectHelper.FindBinReference) fail.
			// Please, take a look at similar issue: http://stackoverflow.com/questions/1395205/better-way-to-check-if-a-path-is-a-file-or-a-directory
			// (GetAttributes fails with exception for such directories)
            var excludeDirectories = Directory.GetDirectories(binDirectory);
            // Records the dll names copied in the first pass, so the second pass does not copy
            // them again.
            var added = new HashSet<string>();
            foreach (var oldRef in Directory.GetFiles(binDirectory))
            {
                if (excludeDirectories.Contains(oldRef))
                    continue;

                // A file not ending in ".dll" is mapped by its full file name, so it is touched
                // only if that full name matches a pattern or a map key.
                var assemblyName = Path.GetFileName(oldRef);

                // The ".dll" extension is stripped so the file name matches the reference names
                // that MapAssembly expects. For example, "QuaveRen.Web.dll" maps to
                // "GrapeCity.QuaveRen.Web.v12".
                if (assemblyName.EndsWith(".dll", StringComparison.InvariantCultureIgnoreCase))
                    assemblyName = assemblyName.Substring(0, assemblyName.Length - 4);

                var newAssemblyName = MapAssembly(assemblyName);
                if (newAssemblyName != assemblyName)
                {
                    // IO and access errors on delete are ignored, so the copy of the new assembly
                    // is still attempted.
                    try
                    {
                        File.Delete(oldRef);
                    }
                    catch (IOException)
                    {
                    }
                    catch (UnauthorizedAccessException)
                    {
                    }

                    var newDllName = string.Format("{0}.dll", newAssemblyName);
                    // A null result is not recorded as missed here. If the name is also an
                    // essential name, the second pass copies and checks it again.
                    var newAssembly = ProjectHelper.CopyAssembly(binDirectory, newAssemblyName, newDllName);
                    if (newAssembly != null)
                    {
                        assemblies.Add(newAssembly);
                        added.Add(newDllName);
                    }
                }
            }

			// Skips names copied in the first pass; any name that still cannot be copied is
			// recorded with ".dll" appended.
			foreach (var assemblyName in assembliesNames)
			{
				var dllName = string.Format("{0}.dll", assemblyName);
				if (!added.Contains(dllName))
				{
					var newAssembly = ProjectHelper.CopyAssembly(binDirectory, assemblyName, dllName);
					if (newAssembly != null)
					{
						assemblies.Add(newAssembly);
					}
					else
					{
						newAssembly = ProjectHelper.CopyAssembly(binDirectory, assemblyName, dllName);
						if (newAssembly != null)
						{
							assemblies.Add(newAssembly);
						}
						else
						{
							missedAssemblies.Add(dllName);
						}
					}
				}
			}
		}

		#endregion  // Copy Assemblies

        /// <summary>
        /// Does nothing if licenses.licx is not found in the project. Otherwise it rewrites the
        /// file through the report converter's line updater, then appends entries for the viewer
        /// type and the PDF export type when their exact lines are absent. Exceptions other than
        /// the read IOException propagate to Modify, which shows them as a message.
        /// </summary>
        private void UpdateLicenseFile(Project project)
        {
            var licxLocation = LicensesLicxEditor.FindFileInProject(project, "licenses.licx");

            if (licxLocation != null)
            {
                string[] fileLines;

                try
                {
                    fileLines = File.ReadAllLines(licxLocation);
                }
                catch (IOException)
                {
                    // An unreadable file is treated as empty, so it is then overwritten with
                    // whatever lines the updater returns for no input.
                    fileLines = new string[0];
                }

                var newLines = ARReportConverter.GetUpdatedReferencesStrings(fileLines);

                System.IO.File.WriteAllLines(licxLocation, newLines);

                // The check compares whole lines exactly, so only an identical line suppresses the
                // new entry.
                if (!newLines.Contains(typeof (Viewer.Win.Viewer).AssemblyQualifiedName))
                {
                    LicensesLicxEditor.AddLicxEntry(project, licxLocation,
                        typeof (Viewer.Win.Viewer).Assembly.GetName().Name,
                        typeof (Viewer.Win.Viewer).AssemblyQualifiedName, true);
                }

                // The expected line is the export type name followed by the full assembly name
                // from AssemblyNames.
                if (!newLines.Contains("GrapeCity.QuaveRen.Export.Pdf.Section.PdfExport, " +
                    AssemblyNames.GetAssemblyFullName("GrapeCity.QuaveRen.Export.Pdf.v12")))
                {
                    LicensesLicxEditor.AddLicxEntry(project, licxLocation,
                        "GrapeCity.QuaveRen.Export.Pdf.v12",
                        "GrapeCity.QuaveRen.Export.Pdf.Section.PdfExport, " +
                        AssemblyNames.GetAssemblyFullName("GrapeCity.QuaveRen.Export.Pdf.v12"),
                        true);
                }
            }
        }

		#region Update Project Settings

		/// <summary>
		/// Sets new Target framework for project.
		/// </summary>
		/// <param name="project">Project to update settings.</param>
		private static void UpdateTargetFramework(Project project)
		{
			// Only projects whose TargetFramework value is below the 4.5 value are changed. Their
			// moniker is set from the DTE version string: "11.0" gives 4.5, "12.0" gives 4.5.1,
			// and anything else gives 4.5.2. A 4.0 project under DTE "12.0" becomes
			// ".NETFramework,Version=v4.5.1".
			UpdateProjectSettings(project, foundProject =>
			{
				uint tf = (uint) foundProject.Properties.Item("TargetFramework").Value;
				if (tf < (uint) TargetFramework.Fx45)
				{
					if (project.DTE.Version == "11.0")
					{
						foundProject.Properties.Item("TargetFrameworkMoniker").Value = 
							new FrameworkName(".NETFramework", new Version(4, 5)).FullName;
					}
					else if (project.DTE.Version == "12.0")
					{
						foundProject.Properties.Item("TargetFrameworkMoniker").Value =
							new FrameworkName(".NETFramework", new Version(4, 5, 1)).FullName;
					}
					else
					{
						foundProject.Properties.Item("TargetFrameworkMoniker").Value =
							new FrameworkName(".NETFramework", new Version(4, 5, 2)).FullName;
					}
				}
			});
		}
		
		/// <summary>
		/// Updates the project settings.
		/// </summary>
		/// <param name="project">Project to update settings.</param>
		private static void UpdateProjectSettings(Project project)
		{
			// Ignore web site projects
			if (ProjectReferenceHelper.IsWebSiteProject(project))
				return;

			// Replaces the old samples namespace prefix with the new one in RootNamespace and
			// StartupObject. An ArgumentException from any property access skips the remaining
			// updates for that project.
			UpdateProjectSettings(project, foundProject =>
			{
			    try
			    {
                    if (foundProject.Properties.Item("RootNamespace") != null)
                    {
                        string rootNamespace = (string)foundProject.Properties.Item("RootNamespace").Value;
                        if (rootNamespace.Contains("DataDynamics.QuaveRen.Samples"))
                        {
                            foundProject.Properties.Item("RootNamespace").Value =
                                rootNamespace.Replace("DataDynamics.QuaveRen.Samples", "GrapeCity.QuaveRen.Samples");
                        }
                    }

                    if (foundProject.Properties.Item("StartupObject") != null)
                    {
                        var startupObject = (string)foundProject.Properties.Item("StartupObject").Value;
                        if (startupObject.Contains("DataDynamics.QuaveRen.Samples"))
                        {
                            foundProject.Properties.Item("StartupObject").Value =
                                startupObject.Replace("DataDynamics.QuaveRen.Samples", "GrapeCity.QuaveRen.Samples");
                        }
                    }
                }
			    catch (ArgumentException)
			    {
			    }
			});
		}

		/// <summary>
		/// Projects of the two Kind values are walked recursively through their items'
		/// sub-projects, so nested projects get updateAction. Every other kind receives
		/// updateAction directly.
		/// </summary>
		private static void UpdateProjectSettings(Project project, Action<Project> updateAction)
		{
			// This kind indicates solution folder
			if (project.Kind == "{66A26720-8FB5-11D2-AA7E-00C04F688DDE}" || project.Kind ==  "{66A2671D-8FB5-11D2-AA7E-00C04F688DDE}")
			{
				foreach (ProjectItem o in project.ProjectItems)
				{
					if (o.SubProject != null)
						UpdateProjectSettings(o.SubProject, updateAction);
				}
			}
			else
			{
				updateAction(project);
			}
		}

		#endregion // Update Project Settings

		#region Modify Web.Config

		/// <summary>
		/// Locates or creates web.config, and closes any open editor with saving so the file on
		/// disk is current before loading it. It then runs three removal and rename passes and
		/// writes the file back only if something changed. WebConfigEditor and ServiceInjector are
		/// called in every case.
		/// </summary>
		internal static void ModifyWebConfig(Project project, Encoding encodingToWrite)
		{
			var o = ProjectHelper.GetOrAddNewWebConfig(project);

			string fileName = string.Empty;

			if (o != null)
			{
				if (o.get_IsOpen(Constants.vsViewKindAny) && o.Document != null)
				{
					o.Document.Close(vsSaveChanges.vsSaveChangesYes);
				}

				fileName = o.get_FileNames(0);
			}

			if (string.IsNullOrEmpty(fileName))
				throw new ApplicationException(Resources.ErrorDescriptionCouldNotFindOrCreateTheWebConfig);

			var doc = new XmlDocument();

			// For true detection of encoding to string readers/writers
			// must be used.
			using (var stream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
			using (var srdr = ARReportConverter.CreateStreamReader(stream))
			{
				doc.Load(srdr);
			}

			bool modified = RemoveWebConfigAssemblyReferences(doc);
			// The compound |= on bool evaluates both sides, so every pass runs even after an
			// earlier pass has changed the document.
			modified |= RemoveWebConfigHandlers(doc);
			modified |= UpdateWebConfigCustomSections(doc);
			
			if (modified)
			{
				// Written with the caller's encoding, which need not be the encoding detected on
				// load.
				using (var xw = XmlWriter.Create(fileName, new XmlWriterSettings() { Encoding = encodingToWrite }))
				{
					doc.Save(xw);
				}
			}

			WebConfigEditor.EditConfig(project);
			ServiceInjector.EnsureServiceExists(project);
		}

		/// <summary>
		/// When the root element has a namespace, XPath needs a prefix bound to it, because
		/// unprefixed XPath 1.0 names match only elements with no namespace. Nodes are collected
		/// first and removed afterwards.
		/// </summary>
		private static bool RemoveWebConfigAssemblyReferences(XmlDocument doc)
		{
			if (doc == null)
				throw new ArgumentNullException("doc");
			XmlNamespaceManager nsm = null;
			bool hasNamspace = false;
			string ns = doc.DocumentElement.NamespaceURI;
			if (!string.IsNullOrEmpty(ns))
			{
				hasNamspace = true;
				nsm = new XmlNamespaceManager(doc.NameTable);
				nsm.AddNamespace("bs", ns);
			}

			// Do not delete items from enumerators
			var itemsToDelete = new List<XmlNode>();

            // Only the first matching assemblies element is examined.
            var ohPost = hasNamspace ? doc.SelectSingleNode("//bs:system.web/bs:compilation/bs:assemblies", nsm) : doc.SelectSingleNode("//system.web/compilation/assemblies", nsm);
			if (ohPost != null)
			{
				XmlNodeList children = ohPost.ChildNodes;
				foreach (XmlNode node in children)
				{
					if (node.Attributes != null)
					{
						var assemblyAttribute = node.Attributes["assembly"];
						if (assemblyAttribute != null && assemblyAttribute.Value != null)
						{
							// Only the simple name before the first comma is mapped. For example,
							// "QuaveRen.Web, Version=..." becomes "QuaveRen.Web".
							var refName = assemblyAttribute.Value.Split(new []{','})[0];
							// Entries whose simple name maps to a new name are removed, and
							// unrecognised entries stay.
							var mappedName = MapAssembly(refName, _oldToNewRefsMap);
							if (mappedName != refName)
								itemsToDelete.Add(node);
						}
					}
				}

				foreach (var item in itemsToDelete)
				{
					ohPost.RemoveChild(item);
				}
			}

			return itemsToDelete.Count > 0;
		}

		/// <summary>
		/// Handles both system.web/httpHandlers and system.webServer/handlers, each optional. The
		/// result is true if either list lost an entry.
		/// </summary>
		private static bool RemoveWebConfigHandlers(XmlDocument doc)
		{
			if (doc == null)
				throw new ArgumentNullException("doc");
			XmlNamespaceManager nsm = null;
			bool hasNamspace = false;
			string ns = doc.DocumentElement.NamespaceURI;
			if (!string.IsNullOrEmpty(ns))
			{
				hasNamspace = true;
				nsm = new XmlNamespaceManager(doc.NameTable);
				nsm.AddNamespace("bs", ns);
			}

			var oldSystemWebHandlers = hasNamspace ? doc.SelectSingleNode("//bs:system.web/bs:httpHandlers", nsm) :
												doc.SelectSingleNode("//system.web/httpHandlers", nsm);
			bool modified = false;

			if (oldSystemWebHandlers != null)
			{
				modified = RemoveWebHandlers(oldSystemWebHandlers);
			}

			var oldSystemWebServerHandlers = hasNamspace ? doc.SelectSingleNode("//bs:system.webServer/bs:handlers", nsm) :
													doc.SelectSingleNode("//system.webServer/handlers", nsm);

			if (oldSystemWebServerHandlers != null)
			{
				modified |= RemoveWebHandlers(oldSystemWebServerHandlers);
			}

			return modified;
		}

		/// <summary>
		/// The path is compared lower-cased, so "*.RPX" matches "*.rpx". Removed entries are the
		/// fixed report extensions, the versioned paths in _oldHandlers, and "*.ashx" entries whose
		/// type mentions the old core handler.
		/// </summary>
		private static bool RemoveWebHandlers(XmlNode handlersNode)
		{
			var itemsToDelete = new List<XmlNode>();

			var children = handlersNode.ChildNodes;

			foreach (XmlNode node in children)
			{
				if (node.Attributes != null)
				{
					var pathAttribute = node.Attributes["path"];
					if (pathAttribute != null && pathAttribute.Value != null)
					{
						var value = pathAttribute.Value.ToLowerInvariant();

						// "*.rdl,*.rdlx" must match exactly, with no space after the comma.
						if (value == "*.rpx" || value == "*.activereport" ||
							value == "*.arcacheitem" || value == "*.rdf.rdfitem" ||
							value == "*.rdl" || value == "*.rdlx" ||
							value == "*.rdl,*.rdlx" ||
							_oldHandlers.Contains(value))
						{
							itemsToDelete.Add(node);
						}
						else if (value == "*.ashx")
						{
							var typeAttribute = node.Attributes["type"];
							if (typeAttribute != null && typeAttribute.Value != null &&
								typeAttribute.Value.Contains("DataDynamics.Reports.Web.CoreHandler"))
							{
								itemsToDelete.Add(node);
							}
						}
					}
				}
			}

			foreach (var item in itemsToDelete)
			{
				handlersNode.RemoveChild(item);
			}

			return itemsToDelete.Count > 0;
		}

		/// <summary>
		/// Finds section declarations of the settings-section type whose name is an old versioned
		/// section name. Each one is renamed to the v12 name, and the matching configuration
		/// element is replaced. Returns false early when the root, configuration or configSections
		/// element is missing.
		/// </summary>
		private static bool UpdateWebConfigCustomSections(XmlDocument doc)
		{
			if (doc == null)
				throw new ArgumentNullException("doc");
			XmlNamespaceManager nsm = null;
			bool hasNamspace = false;

			if (doc.DocumentElement == null) return false;

			string ns = doc.DocumentElement.NamespaceURI;

			if (!string.IsNullOrEmpty(ns))
			{
				hasNamspace = true;
				nsm = new XmlNamespaceManager(doc.NameTable);
				nsm.AddNamespace("bs", ns);
			}

			var coonfigNode = hasNamspace ? doc.SelectSingleNode("//bs:configuration", nsm) :
																 doc.SelectSingleNode("//configuration", nsm);
			if (coonfigNode == null) return false;

			var configSectionsNode = hasNamspace ? doc.SelectSingleNode("//bs:configuration/bs:configSections", nsm) :
													doc.SelectSingleNode("//configuration/configSections", nsm);

			if (configSectionsNode == null) return false;

			bool isModified = false;

			XmlNodeList children = configSectionsNode.ChildNodes;
			foreach (XmlNode node in children)
			{
				if (node.Attributes != null)
				{
					var typeNameAttribute = node.Attributes["type"];
					if (typeNameAttribute != null 
                        && typeNameAttribute.Value != null
                        && typeNameAttribute.Value == "GrapeCity.QuaveRen.Web.QuaveRenSettingsSection")
                    {

                        var nameAttribute = node.Attributes["name"];

						if (nameAttribute != null && !string.IsNullOrEmpty(nameAttribute.Value) &&
							_oldSections.Contains(nameAttribute.Value))
						{
							// Set even when no matching configuration element exists, because the
							// declaration itself is still renamed.
							isModified = true;

							// The element is looked up directly under configuration by the
							// declaration's old name.
							var confAllreports = hasNamspace ? doc.SelectSingleNode("//bs:configuration/bs:" + nameAttribute.Value, nsm) :
																	doc.SelectSingleNode("//configuration/" + nameAttribute.Value, nsm);

							if (confAllreports != null)
							{
								// The element is recreated with the new name in the same position,
								// because XmlNode names cannot be changed in place. It is created
								// in the old element's namespace.
								var arChild = doc.CreateElement("QuaveRen12", confAllreports.NamespaceURI);
								// Only child content is carried over through InnerXml; attributes
								// of the old element are not copied to the new one.
								arChild.InnerXml = confAllreports.InnerXml;

								// Insert new node.
								coonfigNode.InsertBefore(arChild, confAllreports);
								// Remove old node.
								coonfigNode.RemoveChild(confAllreports);
							}

							// Replace old node.
							nameAttribute.Value = "QuaveRen12";
						}
					}
				}
			}

			return isModified;
		}
		#endregion // Modify Web.Config
    }
}
