/*
 * Rewrites the code files of a Visual Studio project so that references to the old report
 * namespaces and classes point at their replacements. ModifyCode walks a file's EnvDTE code model.
 * ModifyCodeElement recursively records which imports to drop, which imports and aliases to add,
 * and which fields change type, and it rewrites class and method text in place as it goes.
 * ModifyCode then applies those records once the walk has finished. ConvertType chooses each new
 * type name: first from exact class-name lists, then from the static namespace map checked against
 * the referenced assemblies through reflection, and finally by text replacement. ModifyCodeDummy
 * does only the text part, on a file on disk, without the code model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Reflection;
using System.Diagnostics;
using EnvDTE;
using EnvDTE80;
using GrapeCity.QuaveRen.Web.Design;
using GrapeCity.QuaveRen.General;
namespace GrapeCity.QuaveRen.VisualStudio.Converter
{
	/// <summary>
	/// Provides code processing operations.
	/// </summary>
	sealed class CodeProcessor
	{
		#region Constant Fields
		/// <summary>
		/// AR6's main namespace.
		/// </summary>
		public const string AR6_MAIN_NAMESPACE = "DataDynamics.QuaveRen";
		/// <summary>
		/// DDR's main namespace.
		/// </summary>
		public const string DDR_MAIN_NAMESPACE = "DataDynamics.Reports";
		/// <summary>
		/// Exact type names, with or without namespace, that ConvertType and ModifyBaseClassNames
		/// turn into REPLACE_AR; for example "ActiveReport3" becomes REPLACE_AR.
		/// </summary>
		public const string AR1 = "ActiveReport";
		public const string AR2 = "DataDynamics.QuaveRen.ActiveReport";
		public const string AR3 = "DataDynamics.QuaveRen.ActiveReport3";
		public const string AR3_1 = "ActiveReport3";
		/// <summary>
		/// An old document class name, matched exactly either here or as DOCUMENT_1, becomes
		/// REPLACE_DOCUMENT; this string is also a key of the namespace map.
		/// </summary>
		public const string DOCUMENT = "DataDynamics.QuaveRen.Document";

		public const string DOCUMENT_1 = "Document";
		public const string REPLACE_AR = "GrapeCity.QuaveRen.SectionReport";
		public const string REPLACE_DOCUMENT = "GrapeCity.QuaveRen.Document.SectionDocument";
		/// <summary>
		/// Imported when a method body uses the word Print outside web projects; it is also the
		/// first target of both main namespaces in the map.
		/// </summary>
		public const string PRINT_NAMESPACE = "GrapeCity.QuaveRen";
		/// <summary>
		/// Prefixed to generated type names when aliases are on, so that a C# name resolves from
		/// the global namespace and not from a nearer namespace with the same name; GLOBAL_ALIAS_VB
		/// does the same for Visual Basic.
		/// </summary>
		private const string GLOBAL_ALIAS_CS = "global::";
		private const string GLOBAL_ALIAS_VB = "Global.";

		/// <summary>
		/// Any import, namespace declaration or type name containing this string has it replaced by
		/// REPLACE_AR6_SAMPLES.
		/// </summary>
		public const string AR6_SAMPLES = "DataDynamics.QuaveRen.Samples";

		public const string REPLACE_AR6_SAMPLES = "GrapeCity.QuaveRen.Samples";
		#endregion

		#region Static Fields
		/// <summary>
		/// Matches Print only as a whole word: "report.Print()" matches, while "PrintDocument" and
		/// "Printer" do not.
		/// </summary>
		private static readonly Regex _printRegex = new Regex(@"\b(Print)\b");
		/// <summary>
		/// Array contains names of the classes need to convert.
		/// </summary>
		public static readonly string[] ArClassNamesNeedConvert = new string[] { AR1, AR2, AR3, AR3_1 };
		/// <summary>
		/// Array contains names of the Ar7 classes need to convert.
		/// </summary>
		public static readonly string[] Ar7ClassNamesNeedConvert = new string[] { "SectionReport", REPLACE_AR };
		/// <summary>
		/// Array contains names of the classes need to convert.
		/// </summary>
		public static readonly string[] DocumentClassNamesNeedConvert = new string[] { DOCUMENT, DOCUMENT_1 };
		/// <summary>
		/// Maps an old namespace to an ordered list of replacement namespaces. The order matters:
		/// ConvertType returns the first listed namespace that holds the type, and an aliased
		/// import is pointed at the first entry.
		/// </summary>
		static readonly IDictionary<string, IList<string>> _namespacesMap = new Dictionary<string, IList<string>>();
		/// <summary>
		/// Substring replacements applied to whole class text and, through
		/// ConvertTypeTextReplacement, to type names.
		/// </summary>
		static readonly Dictionary<string, string> TextualReplace = new Dictionary<string, string>
		{
			{"DataDynamics.Reports.Web.WebReportViewer", "GrapeCity.QuaveRen.Web.WebViewer"}
		};

		#endregion

		#region Fields
		/// <summary>
		/// Searched by reflection in ConvertType; when it is null or empty, every mapped type falls
		/// back to text replacement.
		/// </summary>
		private readonly HashSet<Assembly> _assemblies;
		/// <summary>
		/// When true, new type names get the global prefix and fields whose type changes get
		/// generated "Ar" aliases; when false, both are skipped.
		/// </summary>
		private readonly bool _withAliases;
		#endregion

		#region Constructors
		/// <summary>
		/// Fills the map once, before any member is used; Dictionary.Add throws on a repeated key,
		/// so each old namespace can appear only once.
		/// </summary>
		static CodeProcessor()
		{
			_namespacesMap.Add("DataDynamics.QuaveRen.Chart", new string[] { "GrapeCity.QuaveRen.Chart" });
			_namespacesMap.Add("DataDynamics.QuaveRen.Design.Toolbox", new string[] { "GrapeCity.QuaveRen.Design.Toolbox" });
			// One old namespace can fan out to several new ones; an unaliased import of it is
			// replaced by imports of all of them.
			_namespacesMap.Add(DOCUMENT, new string[] { "GrapeCity.QuaveRen.Document", "GrapeCity.QuaveRen.Document.Section" });
			_namespacesMap.Add("DataDynamics.QuaveRen.Document.Annotations", new string[] { "GrapeCity.QuaveRen.Document.Section.Annotations" });
			_namespacesMap.Add("DataDynamics.QuaveRen.Export", new string[] { "GrapeCity.QuaveRen.Export" });
			_namespacesMap.Add("DataDynamics.QuaveRen.Export.Html", new string[] { "GrapeCity.QuaveRen.Export.Html.Section", "GrapeCity.QuaveRen.Export.Html" });
			_namespacesMap.Add("DataDynamics.QuaveRen.Export.Pdf", new string[] { "GrapeCity.QuaveRen.Export.Pdf.Section" });
			_namespacesMap.Add("DataDynamics.QuaveRen.Export.Pdf.Signing", new string[] { "GrapeCity.QuaveRen.Export.Pdf.Section.Signing" });
			_namespacesMap.Add("DataDynamics.QuaveRen.Export.Rtf", new string[] { "GrapeCity.QuaveRen.Export.Word.Section" });
			_namespacesMap.Add("DataDynamics.QuaveRen.Export.Text", new string[] { "GrapeCity.QuaveRen.Export.Xml.Section" });
			_namespacesMap.Add("DataDynamics.QuaveRen.Export.Tiff", new string[] { "GrapeCity.QuaveRen.Export.Image.Tiff.Section" });
			_namespacesMap.Add("DataDynamics.QuaveRen.Viewer", new string[] { "GrapeCity.QuaveRen.Viewer.Win" });
			_namespacesMap.Add("DataDynamics.QuaveRen.Toolbar", new string[] { "GrapeCity.QuaveRen.Design.Toolbox" });
			_namespacesMap.Add("DataDynamics.QuaveRen.Web", new string[] { "GrapeCity.QuaveRen.Web" });
			_namespacesMap.Add("DataDynamics.QuaveRen.Web.Controls", new string[] { "GrapeCity.QuaveRen.Web.Controls" });
			_namespacesMap.Add("DataDynamics.QuaveRen.Web.ExportOptions", new string[] { "GrapeCity.QuaveRen.Web.ExportOptions" });
			_namespacesMap.Add("DataDynamics.QuaveRen.Web.Handlers", new string[] { "GrapeCity.QuaveRen.Web.Handlers" });
			_namespacesMap.Add("DataDynamics.QuaveRen.Export.Excel", new string[] { "GrapeCity.QuaveRen.Export.Excel.Section" });
			// Besides import mapping, this four-entry list supplies the imports added to a renamed
			// samples namespace.
			_namespacesMap.Add(AR6_MAIN_NAMESPACE, new string[] { PRINT_NAMESPACE, "GrapeCity.QuaveRen.Controls", "GrapeCity.QuaveRen.SectionReportModel", "GrapeCity.QuaveRen.Document.Section" });
			_namespacesMap.Add("DataDynamics.QuaveRen.DataSources", new string[] { "GrapeCity.QuaveRen.Data" });
			_namespacesMap.Add("DataDynamics.QuaveRen.Design", new string[] { "GrapeCity.QuaveRen.SectionReportModel.Design", "GrapeCity.QuaveRen.Design" });
			_namespacesMap.Add("DataDynamics.QuaveRen.GrapeCity.BarCode", new string[] { "GrapeCity.QuaveRen.SectionReportModel" });
			_namespacesMap.Add("DataDynamics.QuaveRen.Options", new string[] { "GrapeCity.QuaveRen.Options" });
			_namespacesMap.Add("DataDynamics.QuaveRen.Interop", new string[] { "GrapeCity.QuaveRen.Interop" });
			_namespacesMap.Add(DDR_MAIN_NAMESPACE, new string[] { PRINT_NAMESPACE, "GrapeCity.QuaveRen.PageReportModel" });
			_namespacesMap.Add("DataDynamics.Reports.Web", new string[] { "GrapeCity.QuaveRen.Web" });
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="CodeProcessor"/> class.
		/// </summary>
		/// <remarks>Have to be known all references to the assemblies in code to
		/// get their working aliases.</remarks>
		/// <param name="assemblies">The assemblies referenced by the code files.</param>
		/// <param name="withAliases">Set true to use namespaces' aliases to minimize declaration changes.</param>
		public CodeProcessor(HashSet<Assembly> assemblies, Boolean withAliases)
		{
			// ConvertType reads the assemblies on every call.
			_assemblies = assemblies;
			_withAliases = withAliases;
		}
		#endregion

		#region Public
		/// <summary>
		/// Returns the replacement list for an exact namespace name, or null when the name is not
		/// mapped, because TryGetValue leaves the out value at its default.
		/// </summary>
		public static IList<string> MapNamespace(string namespaceName)
		{
			IList<string> result;
			_namespacesMap.TryGetValue(namespaceName, out result);
			return result;
		}

		/// <summary>
		/// Works on the raw text of a file on disk: it reads the file with the given encoding,
		/// rewrites all of it and writes it back with the same encoding, so no project or code
		/// model is needed.
		/// </summary>
		public void ModifyCodeDummy(string filePath, Encoding encoding, ProcessingMode processingMode)
		{
			string code = File.ReadAllText(filePath, encoding);
			if (processingMode == ProcessingMode.FullUpdate)
			{
				code = ScriptUpdater.UpdateScript(code);

				// Where is lazy and tests each pair against the current text, so later pairs see
				// the result of earlier replacements.
				TextualReplace.Where(p => code.Contains(p.Key)).ForEach(p => code = code.Replace(p.Key, p.Value));

			}
			else
			{
				// Any mode other than FullUpdate gets only the minimal update, with no
				// TextualReplace entries.
				code = ScriptUpdater.MinTextualUpdate(code);
			}
			File.WriteAllText(filePath, code, encoding);
		}

		/// <summary>
		/// Modify the specified code file by changing the corresponding AR references.
		/// It let the generated code work with new or existing AR references.
		/// </summary>
		/// <param name="projectItem">Code file.</param>
		/// <param name="processingMode">Indicates the mode in which the conversion is processed</param>
		public void ModifyCode(ProjectItem projectItem, ProcessingMode processingMode)
		{
			// Behaves like the three-argument overload with changeText set to true.
			ModifyCode(projectItem, true, processingMode);
		}

		/// <summary>
		/// Modify the specified code file by changing the corresponding AR references.
		/// It let the generated code work with new or existing AR references.
		/// </summary>
		/// <param name="projectItem">Code file.</param>
		/// <param name="changeText">Set true to update items text.</param>
		/// <param name="processingMode">Indicates the mode in which the conversion is processed</param>
		public void ModifyCode(ProjectItem projectItem, Boolean changeText, ProcessingMode processingMode)
		{
			FileCodeModel fileCodeModel = projectItem.FileCodeModel;
			// Items without a code model are left untouched.
			if (fileCodeModel == null) return;

			var fileCodeModel2 = fileCodeModel as FileCodeModel2;
			// With aliases off the prefix is empty, so new types are written as bare full names.
			string assemblyAlias = _withAliases ? GetAssemblyAlias(projectItem) : String.Empty;
			var newImports = new HashSet<String>(); // new imports without alias
			var newAliases = new Dictionary<String, String>(); // new imports with aliases
			var oldImports = new HashSet<CodeImport>(); // old imports to be removed
			var oldVariables = new Dictionary<CodeVariable2, CodeClass2>(); // variables that is declared with types to be replaced
			// The walk only records what to change; all import and variable edits are applied
			// below, after every element has been visited.
			foreach (CodeElement child in fileCodeModel.CodeElements)
				ModifyCodeElement(child, changeText, processingMode, assemblyAlias, newImports, newAliases, oldImports, oldVariables);

			foreach (CodeImport codeImport in oldImports)
			{
				try
				{
					// Without text changes the import is removed through the code model; with them
					// its text span is blanked. An exception on one import is caught, so the
					// remaining imports are still handled.
					if (!changeText)
					{
						fileCodeModel2.Remove(codeImport);
						continue;
					}
					var editPoint = codeImport.StartPoint.CreateEditPoint() as EditPoint2;
					var endPoint = codeImport.EndPoint.CreateEditPoint() as EditPoint2;
					Debug.Assert(editPoint != null, "editPoint != null");
					editPoint.ReplaceText(endPoint, String.Empty, 8);
				}
				catch (Exception)
				{ }
			}
			// Plain imports are added first, then aliased ones; an entry whose alias key is empty
			// is added with an empty alias, which makes it a plain import.
			foreach (string newImport in newImports)
				fileCodeModel2.AddImport(newImport, 0, String.Empty);
			foreach (KeyValuePair<string, string> pair in newAliases)
				fileCodeModel2.AddImport(pair.Value, 0, pair.Key);
			{ // Adding imports and aliases for unknown AR types

				// Collects the names of the changed fields so that a generated alias never equals
				// one of them.
				var variableNames = new HashSet<String>();
				foreach (CodeVariable2 variable in oldVariables.Keys)
				{
					variableNames.Add(variable.Name);
				}
				Dictionary<String, String> importsHidden = new Dictionary<String, String>();
				foreach (CodeVariable2 variable in oldVariables.Keys)
				{
					var declaringClass = oldVariables[variable];
					// Fields not reached through a class keep a null class and are not retyped.
					if (declaringClass == null) continue;
					var fullNameOfOldType = variable.Type.AsString;
					var fullNameOfNewType = ConvertType(fullNameOfOldType, processingMode);
					if (fullNameOfOldType == fullNameOfNewType) continue;
					string alias = null;
					// Reuses an alias that already targets the new type.
					foreach (var newAlias in newAliases)
					{
						if (newAlias.Value == fullNameOfNewType)
						{
							alias = newAlias.Key;
							break;
						}
					}
					// An alias is generated only when aliases are on, no alias targets the new
					// type and none was generated earlier for the same old type; in that last case
					// TryGetValue fills alias with the earlier one.
					if (_withAliases && String.IsNullOrEmpty(alias) && !importsHidden.TryGetValue(fullNameOfOldType, out alias))
					{
						var typeName = fullNameOfOldType;
						int lastDot = fullNameOfOldType.LastIndexOf('.');
						if (lastDot >= 0)
							typeName = fullNameOfOldType.Substring(lastDot + 1);
						// Example: old type "N.Viewer" gives "ArViewer". If an earlier generated
						// alias, a new alias or a field name already uses it, the shared counter
						// gives "ArViewer2", then "ArViewer3", and the number keeps rising across
						// all three loops.
						alias = "Ar" + typeName;
						var i = 2;
						while (importsHidden.Values.Contains(alias))
							alias = "Ar" + typeName + (i++);
						while (newAliases.ContainsKey(alias))
							alias = "Ar" + typeName + (i++);
						while (variableNames.Contains(alias))
							alias = "Ar" + typeName + (i++);
						importsHidden.Add(fullNameOfOldType, alias);
						fileCodeModel2.AddImport(fullNameOfNewType, 0, alias);
					}
					// With alias "ArViewer" the field is typed "ArViewer"; without an alias it
					// gets the assembly prefix plus the full new name.
					variable.Type = projectItem.ContainingProject.CodeModel.CreateCodeTypeRef(
						String.IsNullOrEmpty(alias) ? assemblyAlias + fullNameOfNewType : alias
						);
				}
			}
		}

		/// <summary>
		/// Returns an alias depending of the ProjectLanguage GUID of the ProjectItem
		/// </summary>
		/// <returns>
		/// global:: for Visual C# Project, Global. for Visual Basic Project.
		/// If Project Language GUID is not Visual C# Project or Visual Basic Project  - string.Empty
		/// </returns>
		public string GetAssemblyAlias(ProjectItem projectItem)
		{
			// Returns empty when aliases are off, whatever the project language.
			if (!_withAliases) return string.Empty;
			string alias;
			string projectLanguage = ProjectHelper.GetProjectLanguage(projectItem.ContainingProject);
			switch (projectLanguage)
			{
				// This language identifier selects the C# prefix and the next one the Visual Basic
				// prefix; any other language throws, so ModifyCode with aliases on cannot process
				// such a project.
				case "{B5E9BD34-6D3E-4B5D-925E-8A43B79820B4}":
					alias = GLOBAL_ALIAS_CS;
					break;

				case "{B5E9BD33-6D3E-4B5D-925E-8A43B79820B4}":
					alias = GLOBAL_ALIAS_VB;
					break;
				default:
					throw new ApplicationException("Language currently not supported.");
			}
			return alias;
		}
		#endregion

		#region Private
		/// <summary>
		/// Visits one element and its children, rewriting class and method text in place and adding
		/// to the four collections that ModifyCode applies afterward; it handles only imports,
		/// namespaces, classes, variables and functions and ignores every other kind.
		/// </summary>
		private void ModifyCodeElement(CodeElement codeElement, Boolean changeText, ProcessingMode processingMode,
			 string assemblyAlias, HashSet<string> newImports, IDictionary<string, string> newAliases,
			 HashSet<CodeImport> oldImports, IDictionary<CodeVariable2, CodeClass2> oldVariables)
		{
			switch (codeElement.Kind)
			{
			case vsCMElement.vsCMElementImportStmt:
				var import = codeElement as CodeImport;

				var fullNameOfTheImportedNamespace = import.Namespace;
				// Sample namespaces are renamed in every mode, before the alias and mode checks.
				if (fullNameOfTheImportedNamespace.Contains(AR6_SAMPLES))
				{
					oldImports.Add(import);
					newImports.Add(fullNameOfTheImportedNamespace.Replace(AR6_SAMPLES, REPLACE_AR6_SAMPLES));
					break;
				}
				var alias = import.Alias ?? string.Empty;
				IList<string> arNamespacesForReplace;
				// An unaliased import in full update that is mapped is dropped and all its
				// replacements are imported; if it is not mapped, nothing changes and ConvertType
				// is not tried.
				if (processingMode == ProcessingMode.FullUpdate && string.IsNullOrEmpty(alias))
				{
					if (!_namespacesMap.TryGetValue(fullNameOfTheImportedNamespace, out arNamespacesForReplace))
						break;
					oldImports.Add(import);
					for (int i = 0; i < arNamespacesForReplace.Count; i++)
					{
						newImports.Add(arNamespacesForReplace[i]);
					}
					break;
				}
				// For an aliased, mapped import in full update, the alias is kept and pointed at
				// the first replacement. With several replacements, all of them are also imported
				// plainly, and an empty list only drops the old import.
				if (processingMode == ProcessingMode.FullUpdate
					&& _namespacesMap.TryGetValue(fullNameOfTheImportedNamespace, out arNamespacesForReplace))
				{
					oldImports.Add(import);
				    if (arNamespacesForReplace.Count == 1)
				    {
				        newAliases[alias] = arNamespacesForReplace[0];
				        break;
				    }
				    if (arNamespacesForReplace.Count > 1)
					{
						for (int i = 0; i < arNamespacesForReplace.Count; i++)
						{
							newImports.Add(arNamespacesForReplace[i]);
						}
						newAliases[alias] = arNamespacesForReplace[0];
						break;
					}
					break;
				}
				// The remaining cases, meaning other modes or unmapped aliased imports, go through
				// ConvertType. An unaliased import is stored under the empty key, and a later
				// import with the same alias overwrites the earlier target.
				var convertedType = ConvertType(fullNameOfTheImportedNamespace, processingMode);
				if (convertedType == fullNameOfTheImportedNamespace)
					break;
				oldImports.Add(import);
				newAliases[alias] = convertedType;
				break;
			case vsCMElement.vsCMElementNamespace:
				CodeNamespace codeNamespace = (CodeNamespace) codeElement;
				// A renamed samples namespace also gets imports of every replacement of
				// AR6_MAIN_NAMESPACE.
				if (codeNamespace.Name.Contains(AR6_SAMPLES))
				{
					codeNamespace.Name = codeNamespace.Name.Replace(AR6_SAMPLES, REPLACE_AR6_SAMPLES);
					foreach (string ns in _namespacesMap[AR6_MAIN_NAMESPACE])
					{
						newImports.Add(ns);
					}
				}
				foreach (CodeElement child in codeElement.Children)
					ModifyCodeElement(child, changeText, processingMode, assemblyAlias, newImports, newAliases, oldImports, oldVariables);
				break;
			case vsCMElement.vsCMElementClass:
				CodeClass2 codeClass = codeElement as CodeClass2;
				// The class text from start point to end point, members included, is replaced as
				// one block before the children are visited.
				if (changeText)
				{
					var editPoint = codeClass.StartPoint.CreateEditPoint() as EditPoint2;
					var endPoint = codeClass.EndPoint.CreateEditPoint() as EditPoint2;
					Debug.Assert(editPoint != null, "editPoint != null");
					Debug.Assert(endPoint != null, "endPoint != null");
					var code = editPoint.GetText(codeClass.EndPoint);
					if (processingMode == ProcessingMode.FullUpdate)
					{
						code = ScriptUpdater.UpdateScript(code);

						TextualReplace.Where(p => code.Contains(p.Key)).ForEach(p => code = code.Replace(p.Key, p.Value));

						editPoint.ReplaceText(endPoint, code, 8);

						// For a partial class the bases of every part are changed; otherwise only
						// this class's bases are changed.
						if (codeClass.ClassKind == vsCMClassKind.vsCMClassKindPartialClass)
						{
							foreach (CodeClass2 codePart in codeClass.Parts)
							{
								ModifyBaseClassNames(codePart, processingMode, assemblyAlias);
							}
						}
						else
						{
							ModifyBaseClassNames(codeClass, processingMode, assemblyAlias);
						}
					}
					else
					{
						code = ScriptUpdater.MinTextualUpdate(code);
						editPoint.ReplaceText(endPoint, code, 8);
					}
				}
				foreach (CodeElement child in codeElement.Children)
				{
					// Each child gets a fresh dictionary so that fields found directly in this
					// class, recorded with a null class, can be tagged with it; entries from
					// nested classes already carry their own class. Example: field f in class C
					// arrives as (f, null) and is stored as (f, C).
					var tempOldVariables = new Dictionary<CodeVariable2, CodeClass2>();
					ModifyCodeElement(child, changeText, processingMode, assemblyAlias, newImports, newAliases, oldImports, tempOldVariables);
				    foreach (var variable in tempOldVariables)
				    {
				        if (variable.Value != null)
				            oldVariables.Add(variable.Key, variable.Value);
                        else
                            oldVariables.Add(variable.Key, codeClass);
				    }
				}
				break;
			case vsCMElement.vsCMElementVariable:
				CodeVariable2 variable2 = (CodeVariable2) codeElement;
				var variableType = variable2.Type.AsString;
				var convertedVariableType = ConvertType(variableType, processingMode);
				if (variableType == convertedVariableType)
					break;
				// The class is left null here and filled in by the enclosing class case.
				oldVariables.Add(variable2, null);
				break;
			case vsCMElement.vsCMElementFunction:
				CodeFunction2 function = (CodeFunction2) codeElement;
				// Each changed parameter's position is kept so it is put back at the same index;
				// removal and re-adding happen after the scan, not while enumerating it.
				var oldParameters = new Dictionary<int, CodeParameter>();
				var index = 0;
				foreach (CodeElement element in function.Parameters)
				{
					CodeParameter parameter = element as CodeParameter;
					var parameterType = parameter.Type.AsString;
					var convertedParameterType = ConvertType(parameterType, processingMode);
					if (parameterType != convertedParameterType)
					{
						oldParameters.Add(index, parameter);
					}
					index++;
				}
				foreach (KeyValuePair<int, CodeParameter> parameter in oldParameters)
				{
					var codeParameter = parameter.Value;
					var oldTypeName = codeParameter.Type.AsString;
					var newTypeName = ConvertType(oldTypeName, processingMode);
					var parameterName = codeParameter.Name;
					function.RemoveParameter(parameter.Value);
					// The parameter keeps its name, and its new type carries the assembly prefix.
					function.AddParameter(parameterName, assemblyAlias + newTypeName, parameter.Key);
				}
				if (changeText)
				{
					var editPoint = function.StartPoint.CreateEditPoint() as EditPoint2;
					var endPoint = function.EndPoint.CreateEditPoint() as EditPoint2;
					Debug.Assert(editPoint != null, "editPoint != null");
					Debug.Assert(endPoint != null, "endPoint != null");
					var code = editPoint.GetText(function.EndPoint);
					// The body text is rewritten even when no parameter changed.
					code = ScriptUpdater.UpdateImplicitAssignments(code);
					// The print namespace is imported only for a whole-word Print in a function of
					// a project that is neither a web site nor a web application; a function
					// without a project item never adds it.
					if (_printRegex.IsMatch(code) &&
					    codeElement.ProjectItem != null &&
					    !ProjectReferenceHelper.IsWebSiteProject(codeElement.ProjectItem.ContainingProject) &&
					    !ProjectReferenceHelper.IsWebApplicationProject(codeElement.ProjectItem.ContainingProject))
					{
						newImports.Add(PRINT_NAMESPACE);
					}
					editPoint.ReplaceText(endPoint, code, 8);
				}
				break;
			}
		}

		/// <summary>
		/// In the reports-only mode the name gets only the samples replacement and the minimal
		/// update; otherwise exact old report and document names take priority, then the namespace
		/// map, then text replacement.
		/// </summary>
		private string ConvertType(string type, ProcessingMode processingMode)
		{
			type = type.Replace(AR6_SAMPLES, REPLACE_AR6_SAMPLES);
			type = ScriptUpdater.MinTextualUpdate(type);

			if (processingMode == ProcessingMode.DataDynamicsReportsOnly) return type;
			
			if (ArClassNamesNeedConvert.Contains(type)) return REPLACE_AR;
			
			if (DocumentClassNamesNeedConvert.Contains(type)) return REPLACE_DOCUMENT;

			// A name whose last dot is missing (-1) or comes first (0) has no namespace part and
			// goes straight to text replacement; "Viewer" gives -1.
			int dot = type.LastIndexOf('.');
			if (dot <= 0)
			{
				return ConvertTypeTextReplacement(type);
			}
			string fullNamesptace = type.Substring(0, dot);
			IList<string> names_to_search;
			// Example: for "N.T" with N mapped to [A, B], "A.T" is looked up in every module of
			// every assembly, then "B.T", and the first type found gives its full name. If no
			// listed namespace holds the type, text replacement is used instead.
			if (_namespacesMap.TryGetValue(fullNamesptace, out names_to_search))
			{
				if (_assemblies == null || _assemblies.Count == 0)
				{
					return ConvertTypeTextReplacement(type);
				}
				var tailOfFullTypeName = type.Substring(dot + 1);
				foreach (var ns in names_to_search)
				{
					var fullTypeName = ns + "." + tailOfFullTypeName;
					Type dotNetType = null;
					foreach (var assembly in _assemblies)
					{
						foreach (var module in assembly.GetModules())
						{
							// The lookup is case-sensitive and returns null, without throwing,
							// when the type is missing.
							dotNetType = module.GetType(fullTypeName, false, false);
							if (dotNetType != null)
								break;
						}
						if (dotNetType != null)
							break;
					}
					if (dotNetType != null)
						return dotNetType.FullName;
				}
			}
			return ConvertTypeTextReplacement(type);
		}

		/// <summary>
		/// The first TextualReplace key found in the name decides the result; otherwise the
		/// ScriptUpdater name replacement does.
		/// </summary>
		private string ConvertTypeTextReplacement(string type)
		{
			foreach (var replace in TextualReplace)
			{
				var replacedType = type.Replace(replace.Key, replace.Value);
				if (type != replacedType)
					return replacedType;
			}
			return ScriptUpdater.ReplaceDataDynamicsNames(type);
		}

		/// <summary>
		/// Swaps known old report and document base classes for the new ones through the code
		/// model, adding each at the first position with the assembly prefix.
		/// </summary>
		private void ModifyBaseClassNames(CodeClass2 codeClass, ProcessingMode processingMode, string assemblyAlias)
		{
			var baseElementNames = codeClass.Bases
				.Cast<CodeElement>()
				.Select(b => b.Name)
				.ToList();
			// Only the first name in the given list that appears among the bases is swapped; an
			// exception from the remove or add call is caught.
			Action<string[], string> replace = (namesNeedConvert, newBaseName) =>
			{
				var theName = namesNeedConvert.FirstOrDefault(baseElementNames.Contains);
				if (string.IsNullOrEmpty(theName))
				{
					return;
				}
				try
				{
					codeClass.RemoveBase(theName);
					codeClass.AddBase(assemblyAlias + newBaseName, 0);
				}
				catch (Exception)
				{ }
			};
			// Report bases are handled before document bases, and both checks use the base names
			// read before either change.
			replace(ArClassNamesNeedConvert, REPLACE_AR);
			replace(DocumentClassNamesNeedConvert, REPLACE_DOCUMENT);
			var newBases = new Dictionary<string, string>();
			foreach (CodeElement element in codeClass.Bases)
			{
				var oldType = element.Name;
				var newType = ConvertType(oldType, processingMode);
				if (oldType != newType)
				{
					newBases.Add(oldType, assemblyAlias + newType);
				}
			}
		}
		#endregion
	}
}
