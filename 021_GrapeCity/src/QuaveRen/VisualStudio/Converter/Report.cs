/*
 * Converts report project items inside a Visual Studio project through the EnvDTE automation
 * model. The static ContainsResourceToConvert and ContainsReportToConvert checks inspect .resx
 * XML, the code model and source text to decide whether an item needs converting. CreateReport
 * picks a language-specific subclass, and Modify then runs ModifyImpl. Items whose main file is
 * not an .rpx have their code, scripts and .resx files rewritten in place. For .rpx items the
 * code-behind's InitializeComponent is regenerated, and the .rpx is either re-saved through a
 * designer host or replaced by its code file. Any generated resources are added back to the
 * project.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using System.ComponentModel.Design;
using System.Windows.Forms.Design;
using EnvDTE;
using EnvDTE80;

using GrapeCity.QuaveRen.Design.Designers;
using GrapeCity.QuaveRen.Design.Loader;
using GrapeCity.QuaveRen.Web.Design;
using GrapeCity.QuaveRen.Design;
using GrapeCity.QuaveRen;
using System.Reflection;

namespace GrapeCity.QuaveRen.VisualStudio.Converter
{
	/// <summary>
	/// Base for the C# and VB report converters. Subclasses supply the language-specific text
	/// generation and regex rewriting; this class drives the order of the steps. Instances hold
	/// mutable state: after ReplaceRpxReport, _rpxItem and _rpxFileName point at the code file
	/// instead of the .rpx.
	/// </summary>
	internal abstract class Report : IConvertableProjectItem, IDisposable
	{
		/// <summary>
		/// Containing project of the original .rpx item. It is used for the default namespace, web
		/// resource folders and adding replacement items.
		/// </summary>
		private readonly Project _project;
		/// <summary>
		/// Encoding used for every file this class writes: code, .rpx layout, .resx XML and
		/// resource bytes.
		/// </summary>
		private readonly Encoding _encodingToWrite;
		/// <summary>
		/// When true, the .rpx is deleted and its code file becomes the report; otherwise the .rpx
		/// is re-saved in place. It is forced on by ForceReportReplacement.
		/// </summary>
		private bool _replaceRpxReports;

		/// <summary>
		/// The report's main project item. ReplaceRpxReport reassigns it to the item added from the
		/// code file.
		/// </summary>
		private ProjectItem _rpxItem;
		private string _rpxFileName;

		/// <summary>
		/// Code-behind item. The constructor sets it to the .rpx's first child, the second
		/// CreateReport overload can override it, and ReplaceRpxReport clears it.
		/// </summary>
		private ProjectItem _codeItem;
		private string _codeFileName;

		private readonly ServiceContainer _serviceContainer;
		private readonly IUIService _uiService;
		/// <summary>
		/// Set once from the item at construction. It routes generated .resx files into
		/// App_GlobalResources instead of under the report item.
		/// </summary>
		private readonly bool _vsWebProject;

		/// <summary>
		/// Called by UpdateCodeBehind to build the new InitializeComponent text. It returns any
		/// generated resources through resxMemoryStream, and the member declarations through
		/// memberVariables when getMemberVariables is true.
		/// </summary>
		protected abstract string GetInintializedComponentText(Encoding encodingToWrite, string rpxFileName, string codeFileName, bool hasDataSource, string dsTypeName, bool getMemberVariables, out MemoryStream resxMemoryStream, out string memberVariables);
		protected abstract string ReplaceClassNamesInFunctionText(string code, string replaceText, string assemblyAlias);
		protected abstract string ReplaceClassName(string code, string className);
		protected abstract string FindClassName(string code);
		protected abstract string GetInintializedComponentInnerText(string text);
		/// <summary>
		/// Called by GetCodeBehind when an .rpx has no code file and replacement is on. It returns
		/// the path of the code file to create, with its text in code.
		/// </summary>
		protected abstract string GenDefaultCodeFile(Encoding encoding, string rpxFileName, string nameSpace, out string code);

		/// <summary>
		/// Finds all events for controls place in InitializeComponent function.
		/// </summary>
		/// <param name="oldCode">The old code.</param>
		/// <returns>A new InitializeComponent code</returns>
		protected abstract string FindEventsInOldCode(string oldCode);

		/// <summary>
		/// Calls are compiled away unless the NUNIT symbol is defined, so logging has no cost in
		/// normal builds.
		/// </summary>
		[Conditional("NUNIT")]
		private static void Log(string message)
		{
			Console.WriteLine(message);
		}

        /// <summary>
        /// Only the first .resx child is examined: it decides the result, or ends the search with
        /// false if it has no root element. Items without children return false.
        /// </summary>
        internal static bool ContainsResourceToConvert(ProjectItem projectItem)
        {
            if (projectItem.ProjectItems == null)
            {
                return false;
            }

            foreach (ProjectItem item in projectItem.ProjectItems)
            {
                string fileName = item.get_FileNames(0);

                if (fileName.EndsWith(".RESX", StringComparison.InvariantCultureIgnoreCase))
                {
                    XmlDocument doc = new XmlDocument();
                    // No XmlResolver, so loading does not resolve external DTDs or entities
                    // referenced by the file.
                    doc.XmlResolver = null;
                    using (FileStream fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
                    {
                        using (StreamReader sr = ARReportConverter.CreateStreamReader(fileStream))
                            doc.Load(sr);
                    }

                    XmlElement xmlDocumentElementRoot = doc.DocumentElement;
                    if (xmlDocumentElementRoot == null)
                    {
                        break;
                    }

                    // The resource needs converting if any data entry's type or any assembly alias
                    // still names the GrapeCity.QuaveRen assemblies.
                    return xmlDocumentElementRoot.SelectSingleNode("//data[contains(@type,'GrapeCity.QuaveRen')]") != null ||
                        xmlDocumentElementRoot.SelectSingleNode("//assembly[contains(@alias,'GrapeCity.QuaveRen')]") != null;


                }
            }

            return false;
        }

        /// <summary>
        /// Searches top-level classes and classes declared directly inside a top-level namespace.
        /// Namespace children that are not classes cast to null and are rejected by the CodeClass2
        /// overload.
        /// </summary>
        internal static bool ContainsReportToConvert(ProjectItem projectItem)
        {
            if (!HasCodeModel(projectItem))
            {
                return false;
            }

            foreach (CodeElement codeElement in projectItem.FileCodeModel.CodeElements)
            {
                switch (codeElement.Kind)
                {
                    case vsCMElement.vsCMElementClass:
                        if (ContainsReportToConvert(codeElement as CodeClass2))
                        {
                            return true;
                        }
                        break;
                    case vsCMElement.vsCMElementNamespace:
                        foreach (CodeElement codeElement2 in codeElement.Children)
                        {
                            if (ContainsReportToConvert(codeElement2 as CodeClass2))
                            {
                                return true;
                            }
                        }
                        break;
                }
            }

            return false;
        }

		/// <summary>
		/// A class matches a name in the first list outright. A match against the second list
		/// counts only if the source also contains an implicit corner-radius assignment, so
		/// templates that already use those classes are not flagged.
		/// </summary>
		private static bool ContainsReportToConvert(CodeClass2 codeClass)
		{
			if (codeClass == null)
			{
				return false;
			}

			// Check for versions 3, 4 to 5 and V5.
			if (ContainsReportNameToConvert(codeClass, true, CodeProcessor.ArClassNamesNeedConvert))
			{
				return true;
			}

			// Check for version 7 enhanced classes only
			// This check will cause clutter on adding new items using default template 
			// for AR.V5-code projects (V7 enhanced classes datinamics.quaveren.report)
			if (ContainsReportNameToConvert(codeClass, true, CodeProcessor.Ar7ClassNamesNeedConvert))
			{
				if (ContainsReportImplicitAssignments(codeClass))
				{
					return true;
				}
			}

			return false;
		}

		// returns true if c# has using, or imports vb
		private static bool ContainsReportNameToConvert(CodeClass2 codeClass, bool checkBaseClass, string[] names)
		{
			if (codeClass == null)
			{
				return false;
			}

			// class childClass : dd.ar.report
			// base is ds.ar.report, children list only contains the class signature (for childClass)
			foreach (CodeElement baseClass in codeClass.Bases)
			{
				if (IsReportClassName(baseClass.Name, names))
				{
					return true;
				}

				if (checkBaseClass && ContainsReportNameToConvert(baseClass as CodeClass2, false, names))
				{
					return true;
				}
			}

			if (checkBaseClass)
			{
				foreach (CodeElement child in codeClass.Children)
				{
					if (ContainsReportNameToConvert(child as CodeClass2, false, names))
					{
						return true;
					}
				}
			}

            //EnvDTE80.CodeClass2 child names will return 'Report1' for both the case of the Report1.rpx and the vbproj[0].
            //Workaround is to find 'Inherits datadynamics.quaveren.report' string,
            //however we'd also need to watch out for commented things.
			ProjectItem cpItem = null;
			// Reading ProjectItem on the code model can throw for some classes; such classes are
			// treated as not matching.
			try
			{
				cpItem = codeClass.ProjectItem;
			}
			catch (Exception)
			{
				return false;
			}
			if (cpItem != null)
			{
				try
				{
                    // This text scan runs only for projects of this kind GUID. COM, security and
                    // IO failures during it are swallowed, and the method falls through to false.
                    if (cpItem.ContainingProject.Kind == "{F184B08F-C81C-45F6-A57F-5ABD9991F28F}" && ContainsReportToConvertVbWorkaround(codeClass))
                        return true;
				}
                
                catch (System.Runtime.InteropServices.COMException)
                {
                    // ignore an issue with RDLC projects that don't provide the underlying project
                }
                catch (System.Security.SecurityException)
                {
                }
                catch (IOException)
                {
                }
			}

			return false;
		}

		/// <summary>
		/// Reads every partial part that has a project item. A file that cannot be read is skipped.
		/// The first regex key with at least one match returns true.
		/// </summary>
		private static bool ContainsReportImplicitAssignments(CodeClass2 codeClass)
		{
			var parts = from p in codeClass.Parts.OfType<CodeElement>()
						where p.ProjectItem != null
						select p;
			foreach (var part in parts)
			{
				string codeFile = part.ProjectItem.get_FileNames(0);

				string code;

				try
				{
					code = File.ReadAllText(codeFile, ARReportConverter.GetEncodingForFile(codeFile, false));
				}
				catch (IOException)
				{
					continue;
				}

				foreach (var reg in GrapeCity.QuaveRen.General.ScriptUpdater.RegexToMatchCornersRadiusImplicitAssignment)
				{
					if (null != reg.Key.Matches(code)
							&& reg.Key.Matches(code).Count > 0)
						return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Builds an alternation of all class names with dots escaped. For example, the names A.B
		/// and C.D give \bInherits\s+(A\.B|C\.D). The match is case-sensitive, and only lines
		/// within each part's start and end lines are tested.
		/// </summary>
		private static bool ContainsReportToConvertVbWorkaround(CodeClass2 codeClass)
		{
            String pattern = @"\bInherits\s+(" + (String.Join("|", CodeProcessor.ArClassNamesNeedConvert)).Replace(".", @"\.") + ")";
            Regex regex = new Regex(pattern);

            var parts = from p in codeClass.Parts.OfType<CodeElement>()
                        where p.ProjectItem != null
                        select p;

            foreach (var part in parts)
            {
                string file = part.ProjectItem.get_FileNames(0);

                string[] lines;

                try
                {
                    lines = File.ReadAllLines(file, ARReportConverter.GetEncodingForFile(file, false));
                }
                catch (IOException)
                {
                    continue;
                }

                int startPoint = part.StartPoint.Line;
                int endPoint = part.EndPoint.Line;

                // The upper bound is checked against lines.Length, so a part end beyond the file
                // read from disk does not index past the array.
                for (int i = startPoint; i <= endPoint && i < lines.Length; i++)
                {
                    if (regex.Matches(lines[i]).Count > 0) return true;
                }
            }

            return false;
        }

        // ref: http://support.microsoft.com/kb/317256
        private static T WithRetries<T>(int times, Func<T> func)
        {
            const int DELAY= 150;

            for (int i = 0; i < times; i++)
            {
                try
                {
                    return func();
                }
                catch(System.Runtime.InteropServices.COMException)
                { }

                Thread.Sleep(DELAY);
                Application.DoEvents();
            }

            return default(T);
        }

        private static bool HasCodeModel(ProjectItem projectItem)
        {
            if (projectItem == null)
            {
                return false;
            }

            return projectItem.FileCodeModel != null;
        }

        /// <summary>
        /// Needs an exact match of the whole name, ignoring case under the current culture. A base
        /// named B.Report1 does not match Report1.
        /// </summary>
        private static bool IsReportClassName(string className, string[] names)
        {
            foreach (string name in names)
            {
                if (name.Equals(className, StringComparison.CurrentCultureIgnoreCase))
                {
                    return true;
                }
            }

            return false;
        }

		/// <summary>
		/// Path for reports that are not .rpx files. It rewrites every function body and runs the
		/// code processor on the item. Each .resx child is repaired and re-saved, and every other
		/// child goes back through the code processor.
		/// </summary>
		private void ModifyCodeBasedReport(CodeProcessor codeProcessor, ProcessingMode processingMode)
		{
			if (_rpxItem.FileCodeModel == null)
			{
				return;
			}

			foreach (CodeElement codeElement in _rpxItem.FileCodeModel.CodeElements)
			{
				// The assembly alias is computed per element, but ModifyCodeElement does not use
				// it in its own rewriting.
				ModifyCodeElement(codeElement, codeProcessor.GetAssemblyAlias(_rpxItem));
			}
			codeProcessor.ModifyCode(_rpxItem, processingMode);

			if (_rpxItem.ProjectItems != null)
			{
				foreach (ProjectItem p in _rpxItem.ProjectItems)
				{
					string fileName = p.get_FileNames((short)0);
					if (fileName.EndsWith(".RESX", StringComparison.InvariantCultureIgnoreCase))
					{
						XmlDocument doc = new XmlDocument();
						doc.XmlResolver = null;
						// Collects prefixes that were declared as aliases of the XML namespace. It
						// is shared across all children of this file, so a prefix found on one
						// element is also renamed on later siblings.
						HashSet<string> badXMLPrefixes = new HashSet<string>();

                        using (FileStream fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
                        {
                            using (StreamReader sr = ARReportConverter.CreateStreamReader(fileStream))
                                doc.Load(sr);

                        }

                        foreach (XmlNode xmlNode in doc.ChildNodes)
						{
							foreach (XmlNode child in xmlNode.ChildNodes)
							{
								if (child.Attributes != null)
								{
									var attr = child.Attributes.Cast<XmlAttribute>().FirstOrDefault(attribute => (string)attribute.Value == "http://www.w3.org/XML/1998/namespace");
									// Removes an explicit xmlns declaration that binds a prefix to
									// the reserved XML namespace, then renames attributes using
									// that prefix to the standard xml prefix.
									if (attr != null && attr.Prefix == "xmlns")
									{
										badXMLPrefixes.Add(attr.LocalName);
										child.Attributes.Remove(attr);
									}
									child.Attributes.Cast<XmlAttribute>().Where(x => badXMLPrefixes.Contains(x.Prefix)).ToList()
										.ForEach(x => x.Prefix = "xml");
								}

								if (child.Name == "data" && child.Attributes != null && child.Attributes["name"] != null &&
									child.Attributes["name"].Value == "$this.Script")
								{
									child.InnerText = GrapeCity.QuaveRen.General.ScriptUpdater.UpdateScript(child.InnerText);
								}

								if (child.Name == "assembly" && child.Attributes != null && child.Attributes["alias"] != null)
								{
									// The alias is remapped, and a name attribute is created if
									// missing. The name is filled with the GAC full name when one
									// can be resolved, else the alias itself.
									child.Attributes["alias"].Value = ConvertProjectTask.MapAssembly(child.Attributes["alias"].Value);
									if (child.Attributes["name"] == null)
										child.Attributes.Append(doc.CreateAttribute("name"));
									child.Attributes["name"].Value = GetFullName(child.Attributes["alias"].Value);
								}

								if (child.Name == "data" && child.Attributes != null && child.Attributes["type"] != null)
								{
									string[] typeValues = child.Attributes["type"].Value.Split(',');
									// Only a "Type, Assembly" value with exactly two parts is
									// rewritten. For example, "Ns.Pic, OldAsm" becomes "Ns.Pic, "
									// + MapAssembly("OldAsm"). Values carrying version or culture
									// parts have more commas and are left unchanged.
									if (typeValues.Length == 2)
									{
										String assemblyAlias = ConvertProjectTask.MapAssembly(typeValues[1].Trim());
										child.Attributes["type"].Value = typeValues[0].Trim() + ", " + assemblyAlias;
									}
								}

							}
						}
						// FileMode.Create overwrites the original .resx. The XML is re-indented,
						// and newlines inside values are written as entities so they survive a
						// reload.
						using (FileStream fs = new FileStream(fileName, FileMode.Create, FileAccess.Write, FileShare.Read))
						using (XmlWriter writer = XmlWriter.Create(fs, new XmlWriterSettings { Indent = true, NewLineHandling = NewLineHandling.Entitize, Encoding = _encodingToWrite }))
							doc.Save(writer);
					}
					else
					{
						codeProcessor.ModifyCode(p, processingMode);
					}
				}
			}
		}

		/// <summary>
		/// Returns the assembly's full display name only if it loads and comes from the GAC.
		/// Otherwise, or if FullName throws, the reference name passed in is returned unchanged.
		/// </summary>
		private static string GetFullName(string referenceName)
		{
			Assembly assembly = ProjectReferenceHelper.LoadAssembly(referenceName, null);
			if (assembly != null && assembly.GlobalAssemblyCache)
			{
				try
				{
					return assembly.FullName;
				}
				catch { }
			}
			return referenceName;
		}

        /// <summary>
        /// Recurses through classes and namespaces. Each function's complete text, from its start
        /// to its end point, is read, run through the type-name replacement and regex replacements,
        /// and written back with autoformatting.
        /// </summary>
        private static void ModifyCodeElement(CodeElement codeElement, string assemblyAlias)
        {
            switch (codeElement.Kind)
            {
                case vsCMElement.vsCMElementClass:

                    foreach (CodeElement elem in codeElement.Children)
                    {
                        ModifyCodeElement(elem, assemblyAlias);
                    }
                    break;

                case vsCMElement.vsCMElementNamespace:
                    foreach (CodeElement elem in codeElement.Children)
                    {
                        ModifyCodeElement(elem, assemblyAlias);
                    }
                    break;

                case vsCMElement.vsCMElementFunction:
                    {
                        CodeFunction2 codeFunction = codeElement as CodeFunction2;
                        EditPoint2 editPointStart = codeFunction.StartPoint.CreateEditPoint() as EditPoint2;
                        EditPoint2 editPointEnd = codeFunction.EndPoint.CreateEditPoint() as EditPoint2;

                        string functionBody = editPointStart.GetText(codeFunction.EndPoint);

                        // GrapeCity.QuaveRen v7
                        functionBody = functionBody.Replace("DataDynamics.QuaveRen.ActiveReport3", "GrapeCity.QuaveRen.SectionReport");

                        // Replace matching regexes with values from the dictionary
                        functionBody = GrapeCity.QuaveRen.General.ScriptUpdater.RegexMatchAndReplace(functionBody, GrapeCity.QuaveRen.General.ScriptUpdater.RegexToMatchAR3, null);

                        editPointStart.ReplaceText(editPointEnd, functionBody, (int)vsEPReplaceTextOptions.vsEPReplaceTextAutoformat);

                        break;
                    }
            }
        }

		public static Report CreateReport(ProjectItem rpxItem,
			bool replaceRpxReports,
			ServiceContainer svc,
			IUIService uiService, Encoding encodingToWrite)
		{
			// The project's language GUID selects the subclass. Any language other than these two
			// throws, so callers get no Report for it.
			switch (ProjectHelper.GetProjectLanguage(rpxItem.ContainingProject))
			{
				case "{B5E9BD34-6D3E-4B5D-925E-8A43B79820B4}":
					return new CSharpReport(rpxItem, replaceRpxReports, svc, uiService, encodingToWrite);

				case "{B5E9BD33-6D3E-4B5D-925E-8A43B79820B4}":
					return new VBReport(rpxItem, replaceRpxReports, svc, uiService, encodingToWrite);

				default:
					throw new ApplicationException("Language currently not supported.");
			}
		}

		/// <summary>
		/// An explicit codeItem replaces the child the constructor picked up. Replacement is
		/// re-evaluated with the new file name and ORed in, so it can be turned on but never off
		/// here. A null codeItem clears the code item but keeps the constructor's file name.
		/// </summary>
		public static Report CreateReport(ProjectItem rpxItem,
			bool replaceRpxReports,
			ProjectItem codeItem,
			ServiceContainer svc,
			IUIService uiService, Encoding encodingToWrite)
		{
			Report report = CreateReport(rpxItem, replaceRpxReports, svc, uiService, encodingToWrite);

			report._codeItem = codeItem;
			if (codeItem != null)
			{
				report._codeFileName = codeItem.get_FileNames(0);
				report._replaceRpxReports |= report.ForceReportReplacement();
			}

			return report;
		}

		internal Report(ProjectItem rpxItem, bool replaceRpxReports, ServiceContainer serviceContainer,
			IUIService uiService, Encoding encodingToWrite)
		{
			_rpxItem = rpxItem;
			_rpxFileName = _rpxItem.get_FileNames(0);
			// Evaluated once here; later reassignment of _rpxItem does not change it.
			_vsWebProject = ProjectReferenceHelper.IsWebSiteProject(rpxItem);

			_project = _rpxItem.ContainingProject;
			_encodingToWrite = encodingToWrite;
			_uiService = uiService;
			_serviceContainer = serviceContainer;

			// Takes the first child as the code-behind and ignores any others.
			if (_rpxItem.ProjectItems != null)
			{
				foreach (ProjectItem item in _rpxItem.ProjectItems)
				{
					_codeFileName = item.get_FileNames(0);
					_codeItem = item;
					//there must be at most one child item
					break;
				}
			}
			_replaceRpxReports = replaceRpxReports || ForceReportReplacement();
		}

		/// <summary>
		/// True only when the main file is an existing .rpx and the code file is an existing .cs or
		/// .vb file. A null or missing code file therefore gives false.
		/// </summary>
		private bool ForceReportReplacement()
		{
			bool rpxExists = File.Exists(_rpxFileName) && _rpxFileName.EndsWith(".RPX", StringComparison.InvariantCultureIgnoreCase);
			bool codeExists = File.Exists(_codeFileName) && (_codeFileName.EndsWith(".CS", StringComparison.InvariantCultureIgnoreCase) || _codeFileName.EndsWith(".VB", StringComparison.InvariantCultureIgnoreCase));

			//in some cases the rpx file will be added as a project item but have another file type (*.rdlc for instance) as source
			//the older converter wouldn't handle this, so we must force replacement
			if (rpxExists && codeExists)
				return true;
			return false;
		}

		#region IConvertableProjectItem

		public void Dispose()
		{
		}

		public Project ContainingProject
		{
			get { return _project; }
		}

		/// <summary>
		/// Gets a list of files that convert scripts consider as "root"
		/// i.e. .rpx or report creation code
		/// According to this list actual converter instance be created
		/// </summary>
		public string MainFile
		{
			get { return _rpxFileName; }
		}

		/// <summary>
		/// Gets a list of files which convert scripts consider as logically depended
		/// </summary>
		public IList<string> ChildFiles
		{
			// Empty when there is no code file or the code file is the main file itself, as it is
			// after ReplaceRpxReport.
			get
			{
				if (_rpxFileName == _codeFileName || string.IsNullOrEmpty(_codeFileName))
					return new string[0];

				return new[] { _codeFileName };
			}
		}

		/// <summary>
		/// Returns false, changing nothing, if the context has no code processor for the project.
		/// Open editor windows for both items are closed first, prompting to save, so the files on
		/// disk are current before they are rewritten.
		/// </summary>
		public bool Modify(IConvertationContext context)
		{
			CodeProcessor processor = context.FindCodeProcessor(ContainingProject);
			if (processor == null)
			{
				return false;
			}

			if (_rpxItem.Document != null)
				_rpxItem.Document.Close(vsSaveChanges.vsSaveChangesPrompt);

			if (_codeItem != null && _codeItem.Document != null)
				_codeItem.Document.Close(vsSaveChanges.vsSaveChangesPrompt);

			ModifyImpl(processor, ProcessingMode.FullUpdate);

			return true;
		}

		public override string ToString()
		{
			return _rpxFileName;
		}

		#endregion

		#region ICheckableConvertItem
		public string GetDisplayName()
		{
			return _rpxFileName;
		}

		public bool CanBeSkipped
		{
			get { return false; }
		}
		#endregion

		protected ServiceContainer ServiceContainer
		{
			get { return _serviceContainer; }
		}

		/// <summary>
		/// The outcome depends on the file names. A non-.rpx main file goes to
		/// ModifyCodeBasedReport. For an .rpx, the code-behind is regenerated first, because
		/// ReplaceRpxReport writes that regenerated code, and any InitializeComponent resources are
		/// saved afterwards.
		/// </summary>
		private void ModifyImpl(CodeProcessor codeProcessor, ProcessingMode processingMode)
		{
			// rpx based report always contains code behind
			if (!_rpxFileName.EndsWith(".RPX", StringComparison.InvariantCultureIgnoreCase))
			{
				ModifyCodeBasedReport(codeProcessor, processingMode);
				return;
			}

			string codeFile;
			string code = GetCodeBehind(out codeFile);

			MemoryStream resourceFile = null;

			if (!string.IsNullOrEmpty(code))
			{
				UpdateCodeBehind(codeProcessor, codeFile, ref code, ref resourceFile);
			}

			if (_replaceRpxReports)
			{
				ReplaceRpxReport(codeFile, code);
			}
			else
			{
				UpdateRpx();
			}

			// if resource has script file 
			// 10.19.2010 - need to add original name of resource file to project
			AddResourcesFile(resourceFile, codeFile);

			// After ReplaceRpxReport, _codeItem is null and _rpxFileName is the code file. The
			// else branch then runs the processor on the newly added item. A non-replaced .rpx
			// without a code file skips this step.
			if (_codeItem != null)
			{
				codeProcessor.ModifyCode(_codeItem, processingMode);
			}
			else
			{
				// if codefile for .rpx not exists, .rpx will be modified
				if (!_rpxFileName.EndsWith(".RPX", StringComparison.InvariantCultureIgnoreCase))
				{
					codeProcessor.ModifyCode(_rpxItem, processingMode);
				}
			}
		}

		/// <summary>
		/// With no code file and replacement off, this returns null code and an empty codeFile, so
		/// ModifyImpl skips UpdateCodeBehind.
		/// </summary>
		private string GetCodeBehind(out string codeFile)
		{
			codeFile = _codeFileName;
			string code = null;

			if (String.IsNullOrEmpty(codeFile))
			{
				// Falls back to "Default" if reading the DefaultNamespace property throws.
				string defaultNamespace = "Default";

				try
				{
					Property prop = _project.Properties.Item("DefaultNamespace");
					if (prop != null) defaultNamespace = prop.Value as string;
				}
				catch
				{
				}

				if (_replaceRpxReports)
					codeFile = GenDefaultCodeFile(_encodingToWrite, _rpxFileName, defaultNamespace, out code);
			}
			else
			{
				using (FileStream fs = new FileStream(_codeFileName, FileMode.Open, FileAccess.Read, FileShare.Read))
				{
					using (StreamReader sr = ARReportConverter.CreateStreamReader(fs))
						code = sr.ReadToEnd();
				}
			}
			return code;
		}

		/// <summary>
		/// Saves the resource stream next to the code file and adds it to the project, under
		/// App_GlobalResources for web projects. All exceptions are swallowed, so a resource
		/// failure never stops the conversion.
		/// </summary>
		private void AddResourcesFile(MemoryStream resourceFile, string codeFile)
		{
			try
			{
				if (resourceFile != null)
				{
					string resFile = GetResourceFile(codeFile, resourceFile);
					if (resFile != string.Empty)
					{
						if (_vsWebProject)
						{
							ProjectItem projectAppResourceGlobal = DTEHelper.GetProjectItem(_project.ProjectItems, "App_GlobalResources");
							if (projectAppResourceGlobal != null)
								projectAppResourceGlobal.ProjectItems.AddFromFile(resFile);
						}
						else
						{
							_rpxItem.ProjectItems.AddFromFile(resFile);
						}
					}
					resourceFile.Close();
				}
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// If the designer loader reports errors, or the root component is not a SectionReport,
		/// this throws before the .rpx is written. On success the script text is updated and the
		/// whole layout is written back over the .rpx.
		/// </summary>
		private void UpdateRpx()
		{
			// load the rpx file & re-save it all in one go (allowing the visual designer to
			// update itself during the load)

			ConverterDesignerLoader writer = new ConverterDesignerLoader(_rpxFileName);
			DesignerHost host = new DesignerHost(ServiceContainer);

			host.LoadDocument(writer);

			if (writer.Errors.Count > 0)
			{
				StringBuilder sb = new StringBuilder();
				foreach (string s in writer.Errors)
				{
					sb.AppendFormat("{0}\r\n", s);
				}
				throw new ApplicationException(sb.ToString());
			}

			SectionReport report = host.RootComponent as SectionReport;
			if (report == null)
			{
				throw new ApplicationException(String.Format(Resources.CouldNotParseRpxFile, _rpxFileName));
			}
			report.Script = GrapeCity.QuaveRen.General.ScriptUpdater.UpdateScript(report.Script);
			using (XmlWriter fswriter = XmlWriter.Create(_rpxFileName, new XmlWriterSettings { Indent = true, NewLineHandling = NewLineHandling.Entitize, Encoding = _encodingToWrite }))
				report.SaveLayout(fswriter);
		}

		/// <summary>
		/// Removes both the code and .rpx items from the project, writes the regenerated code to
		/// codeFile if there is any, and adds that file back as the report's main item. From then
		/// on MainFile reports the code file.
		/// </summary>
		private void ReplaceRpxReport(string codeFile, string code)
		{
			if (_codeItem != null)
			{
				_codeItem.Delete();
				_codeItem = null;
				_codeFileName = null;
			}

			_rpxItem.Delete();

			if (!String.IsNullOrEmpty(code))
			{
				using (FileStream fs = new FileStream(codeFile, FileMode.Create, FileAccess.Write, FileShare.Read))
				{
					using (TextWriter tw = new StreamWriter(fs, _encodingToWrite))
						tw.Write(code);
				}
			}

			_rpxItem = _project.ProjectItems.AddFromFile(codeFile);

			_rpxFileName = codeFile;
		}

		/// <summary>
		/// Finds an optional public ds field and whether designer member fields already exist, both
		/// by regex. It then asks the subclass for new InitializeComponent text and splices it in.
		/// Anything other than CSharpReport or VBReport leaves code untouched, since every regex
		/// stays null.
		/// </summary>
		private void UpdateCodeBehind(CodeProcessor codeProcessor, string codeFile, ref string code, ref MemoryStream resourceFile)
		{
			// contains report
			// reports already have an initialize component function
			// not a typed report
			// check for datasoure
			string dsTypeName = string.Empty;
			bool hasDataSource = false;

			Regex regex = null;
			if (this is CSharpReport)
			{
				// For example, "public MyDataSet ds = null;" sets dsTypeName to "MyDataSet" and
				// hasDataSource to true.
				regex = new Regex("(public)\\s+(?<TypeName>\\S+)\\s*ds\\s*=\\s*null;");
			}
			else if (this is VBReport)
			{
				regex = new Regex("(Public)\\s+ds\\s*As\\s*(?<TypeName>\\S+)\\s*=\\s*Nothing");
			}
			if (regex != null)
			{
				Match match = regex.Match(code);
				if (match.Success && match.Groups["TypeName"].Success)
				{
					dsTypeName = match.Groups["TypeName"].Value;
					hasDataSource = true;
				}
			}

			//replace initializecomponent
			//check for implement memebervariables
			bool hasMemeberVariables = false;

			// A private field initialised to null/Nothing counts as existing member variables.
			// Failing that, a plain private declaration such as "private TextBox txt;" also
			// counts.
			Regex r1 = null;
			if (this is CSharpReport)
			{
				r1 = new Regex("(private)\\s+(?<TypeName>\\S+)\\s*(?<MemberVariable>\\S+)\\s*=\\s*null;");
			}
			else if (this is VBReport)
			{
				r1 = new Regex("(Private)\\s+(WithEvents)\\s+(?<MemberVariable>\\S+)\\s*As\\s*(?<TypeName>\\S+)\\s*=\\s*Nothing");
			}
			if (r1 != null)
			{
				Match match = r1.Match(code);
				if (match.Success)
				{
					hasMemeberVariables = true;
				}
				else
				{
					Regex r2 = null;
					if (this is CSharpReport)
					{
						r2 = new Regex("(private)\\s+(?<TypeName>\\S+)\\s*(?<MemberVariable>\\S+);");
					}
					else if (this is VBReport)
					{
						r2 = new Regex("(Private)\\s+(?<MemberVariable>\\S+)\\s*As\\s*(?<TypeName>\\S+)");
					}
					if (r2 != null)
					{
						match = r2.Match(code);
						if (match.Success)
						{
							hasMemeberVariables = true;
						}
					}
				}

				string memberVar;
				// Member declarations are requested only when none were found, so existing fields
				// are not duplicated.
				string text = GetInintializedComponentText(_encodingToWrite,
					_rpxFileName, codeFile, hasDataSource, dsTypeName, !hasMemeberVariables, out resourceFile, out memberVar);

				code = ReplaceClassNamesInFunctionText(code, text, codeProcessor.GetAssemblyAlias(_rpxItem));

				// The generated declarations go right after the C# class's opening brace, or after
				// the VB designer region line. If neither pattern matches, they are dropped.
				if (!hasMemeberVariables)
				{
					Regex r = null;
					if (this is CSharpReport)
					{
						r = new Regex("(class)\\s+(?<ClassName>\\w+)\\s*:\\s*(?<BaseClass>\\S+)\\s*({)\\s*");
					}
					else if (this is VBReport)
					{
						r = new Regex("(#Region \"QuaveRen Designer generated code\")\\s*");
					}
					if (r != null)
					{
						match = r.Match(code);

						if (match.Success)
						{
							code = code.Insert(match.Index + match.Length, memberVar + "\r\n\r\n\t\t");
						}
					}
				}

				string className = FindClassName(code);

				if (className != string.Empty)
				{
					code = ReplaceClassName(code, className);
				}
			}


		}

		/// <summary>
		/// Writes the stream's bytes, from 0 to Length, to a .resx named after the code file. For
		/// example, C:\p\Report1.cs gives C:\p\Report1.resx. Returns an empty string for a null or
		/// empty stream or any write failure.
		/// </summary>
		protected string GetResourceFile(string codeFileName, MemoryStream mms)
		{
			// returns the path to the resource file
			// Else it will return "" 
			if (mms == null)
				return String.Empty;

			byte[] buffer = mms.GetBuffer();
			int size = (int)mms.Length;

			if (size <= 0)
				return String.Empty;

			string directory = Path.GetDirectoryName(codeFileName);
			string filename = Path.GetFileNameWithoutExtension(codeFileName);

			filename = Path.Combine(directory ?? String.Empty, filename + ".resx");
			try
			{
				if (_vsWebProject)
				{
					ProjectItem projectAppResourceGlobal = DTEHelper.GetProjectItem(_project.ProjectItems, "App_GlobalResources");
					if (projectAppResourceGlobal == null)
						projectAppResourceGlobal = _project.ProjectItems.AddFolder("App_GlobalResources", "");
					if (projectAppResourceGlobal == null)
						return filename;
					int index = filename.LastIndexOf('\\');
					if (index < 0)
						return filename;
					// For web projects the file goes to the project's App_GlobalResources folder.
					// The folder is created if absent, and the name keeps its leading backslash,
					// so Report1.resx becomes _project.FileName +
					// "App_GlobalResources\Report1.resx".
					filename = _project.FileName + "App_GlobalResources" + filename.Substring(index, filename.Length - index);
				}

				// An existing file is truncated and otherwise created, so a stale longer file
				// leaves no trailing bytes.
				using (FileStream fs = new FileStream(filename, File.Exists(filename) ? FileMode.Truncate : FileMode.CreateNew, FileAccess.Write, FileShare.Read))
				using (BinaryWriter writer = new BinaryWriter(fs, _encodingToWrite))
					writer.Write(buffer, 0, size);
			}
			catch (Exception)
			{
				filename = string.Empty;
			}
			return filename;
		}


		/// <summary>
		/// Finds the end of InitializeComponent function
		/// </summary>
		/// <param name="code">The code of the codeFile</param>
		/// <param name="startIndex">The start index of InitializeComponent function</param>
		/// <returns></returns>
		protected static int FindEndOfInitializeComponent(string code, int startIndex)
		{
			// do not use startIndex yet: right now we can not skip comments and 
			// do not use regular expressions due the perforamnce
			// so start search from the end
			int endIndex = 0;
			int cntClosing = 0;
			int len = code.Length;
			for (int i = len - 1; i > 0; i--)
			{
				if (code[i] == '}')
					cntClosing++;

				if (cntClosing == 3)
				{
					endIndex = i;
					break;
				}
			}
			return endIndex;
		}

		/// <summary>
		/// Compiled away unless DEBUG is defined, and it does nothing without a UI service.
		/// </summary>
		[Conditional("DEBUG")]
		private void ShowMessageBox(string text, string caption)
		{
			if (_uiService != null)
				_uiService.ShowMessage(text, caption);
		}
	}
}
