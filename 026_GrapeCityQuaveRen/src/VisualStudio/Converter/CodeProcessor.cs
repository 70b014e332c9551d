/*
 * Rewrites the code of a Visual Studio project item so that references to the old DataDynamics
 * report types and namespaces point at their GrapeCity.QuaveRen replacements. ModifyCode walks the
 * item's FileCodeModel through the recursive ModifyCodeElement. That walk rewrites class text,
 * function text and parameters in place, and collects the imports to drop, the namespaces and
 * aliases to add and the variables whose type changes. ModifyCode applies those collected edits
 * after the walk. ConvertType decides every new type name from the static namespace map, probing
 * the given assemblies for a real type, and otherwise by text replacement. ModifyCodeDummy applies
 * the same text updates to a plain file without the code model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using EnvDTE;
using EnvDTE80;
using System.IO;
using System.Reflection;
using GrapeCity.QuaveRen.General;
using GrapeCity.QuaveRen.Web.Design;

namespace GrapeCity.QuaveRen.VisualStudio.Converter
{
	/// <summary>
	/// Plain event data: every member is a public mutable field and there is no logic.
	/// </summary>
	internal class ReportConverterEventArgs : EventArgs
	{
		public string ProjectName;
		public string ItemName;
		public int ItemIndex;
		public int ItemsCount;
		public Exception Error;
	}

	internal sealed class CodeProcessor
	{
		#region fields

		/// <summary>
		/// Old root namespaces. In the static constructor each maps to several new namespaces. The
		/// whole AR6 list is also imported when a samples namespace is renamed.
		/// </summary>
		public const string AR6_MAIN_NAMESPACE = "DataDynamics.QuaveRen";
		public const string DDR_MAIN_NAMESPACE = "DataDynamics.Reports";

		/// <summary>
		/// Old report class spellings, short and fully qualified. ConvertType and
		/// ModifyBaseClassNames match them only as whole, case-sensitive strings, so each spelling
		/// has to be listed.
		/// </summary>
		public const string AR1 = "ActiveReport";
		public const string AR2 = "DataDynamics.QuaveRen.ActiveReport";
		public const string AR3 = "DataDynamics.QuaveRen.ActiveReport3";
		public const string AR3_1 = "ActiveReport3";

		public const string DOCUMENT = "DataDynamics.QuaveRen.Document";
		public const string DOCUMENT_1 = "Document";

		public const string REPLACE_AR = "GrapeCity.QuaveRen.SectionReport";
		public const string REPLACE_DOCUMENT = "GrapeCity.QuaveRen.Document.SectionDocument";

		/// <summary>
		/// Matches Print as a whole word: report.Print() matches, while PrintDocument does not,
		/// because no word boundary follows the t.
		/// </summary>
		private static readonly Regex _printRegex = new Regex(@"\b(Print)\b");

		public const string PRINT_NAMESPACE = "GrapeCity.QuaveRen";
		public static readonly string[] ArClassNamesNeedConvert = new []{ AR1, AR2, AR3, AR3_1 };
		public static readonly string[] Ar7ClassNamesNeedConvert = new[] { "SectionReport", REPLACE_AR };
		public static readonly string[] DocumentClassNamesNeedConvert = new[] { DOCUMENT, DOCUMENT_1 };

		/// <summary>
		/// Maps each old namespace to its replacements, and the order of each list matters.
		/// ConvertType probes the entries in order and keeps the first type found, and an aliased
		/// import is pointed at the first entry.
		/// </summary>
		private static readonly IDictionary<string, IList<string>> _namespacesMap = new Dictionary<string, IList<string>>();

		/// <summary>
		/// Prefix put before new type names when aliases are on, chosen per language in
		/// GetAssemblyAlias.
		/// </summary>
		private const string GLOBAL_ALIAS_CS = "global::";
		private const string GLOBAL_ALIAS_VB = "Global.";
		public const string AR6_SAMPLES = "DataDynamics.QuaveRen.Samples";
		public const string REPLACE_AR6_SAMPLES = "GrapeCity.QuaveRen.Samples";
		/// <summary>
		/// Assemblies probed by ConvertType for the new type. When this is null or empty,
		/// conversion falls back to text replacement.
		/// </summary>
		private readonly HashSet<Assembly> _assemblies;
		/// <summary>
		/// When true, new type names get the language's global prefix and retyped variables get
		/// generated alias imports.
		/// </summary>
		private readonly bool _withAliases;

		#endregion

		#region static ctor

		/// <summary>
		/// Each key may be added only once. Dictionary.Add throws on a duplicate, which would fail
		/// this static constructor and make the class unusable.
		/// </summary>
		static CodeProcessor()
		{
			_namespacesMap.Add("DataDynamics.QuaveRen.Chart", new[] { "GrapeCity.QuaveRen.Chart" });
			_namespacesMap.Add(
				"DataDynamics.QuaveRen.Design.Toolbox", new[] { "GrapeCity.QuaveRen.Design.Toolbox" });
			// Document maps to two namespaces. A plain import of it becomes two imports, and an
			// aliased one points its alias at the first.
			_namespacesMap.Add(DOCUMENT, new[] { "GrapeCity.QuaveRen.Document", "GrapeCity.QuaveRen.Document.Section" });
			_namespacesMap.Add(
				"DataDynamics.QuaveRen.Document.Annotations", new[] { "GrapeCity.QuaveRen.Document.Section.Annotations" });
			_namespacesMap.Add("DataDynamics.QuaveRen.Export", new[] { "GrapeCity.QuaveRen.Export" });
			_namespacesMap.Add(
				"DataDynamics.QuaveRen.Export.Html", new[] { "GrapeCity.QuaveRen.Export.Html.Section", "GrapeCity.QuaveRen.Export.Html" });

			_namespacesMap.Add("DataDynamics.QuaveRen.Export.Pdf", new[] { "GrapeCity.QuaveRen.Export.Pdf.Section" });
			_namespacesMap.Add(
				"DataDynamics.QuaveRen.Export.Pdf.Signing", new[] { "GrapeCity.QuaveRen.Export.Pdf.Section.Signing" });
			_namespacesMap.Add("DataDynamics.QuaveRen.Export.Rtf", new[] { "GrapeCity.QuaveRen.Export.Word.Section" });
			_namespacesMap.Add("DataDynamics.QuaveRen.Export.Text", new[] { "GrapeCity.QuaveRen.Export.Xml.Section" });
			_namespacesMap.Add("DataDynamics.QuaveRen.Export.Tiff", new[] { "GrapeCity.QuaveRen.Export.Image.Tiff.Section" });
			_namespacesMap.Add("DataDynamics.QuaveRen.Viewer", new[] { "GrapeCity.QuaveRen.Viewer.Win" });
			_namespacesMap.Add("DataDynamics.QuaveRen.Toolbar", new[] { "GrapeCity.QuaveRen.Design.Toolbox" });
			_namespacesMap.Add("DataDynamics.QuaveRen.Web", new[] { "GrapeCity.QuaveRen.Web" });
			_namespacesMap.Add("DataDynamics.QuaveRen.Web.Controls", new[] { "GrapeCity.QuaveRen.Web.Controls" });
			_namespacesMap.Add("DataDynamics.QuaveRen.Web.ExportOptions", new[] { "GrapeCity.QuaveRen.Web.ExportOptions" });
			_namespacesMap.Add("DataDynamics.QuaveRen.Web.Handlers", new[] { "GrapeCity.QuaveRen.Web.Handlers" });
			_namespacesMap.Add("DataDynamics.QuaveRen.Export.Excel", new[] { "GrapeCity.QuaveRen.Export.Excel.Section" });
			//AR 6 specific
			_namespacesMap.Add(
				AR6_MAIN_NAMESPACE, new[]
			{
				PRINT_NAMESPACE,
				"GrapeCity.QuaveRen.Controls",
				"GrapeCity.QuaveRen.SectionReportModel",
				"GrapeCity.QuaveRen.Document.Section"
			});
			_namespacesMap.Add("DataDynamics.QuaveRen.DataSources", new[] { "GrapeCity.QuaveRen.Data" });
			_namespacesMap.Add(
				"DataDynamics.QuaveRen.Design", new[] { "GrapeCity.QuaveRen.SectionReportModel.Design", "GrapeCity.QuaveRen.Design" });
			_namespacesMap.Add(
				"DataDynamics.QuaveRen.GrapeCity.BarCode", new[]
			{
				"GrapeCity.QuaveRen.SectionReportModel"
			});
			_namespacesMap.Add("DataDynamics.QuaveRen.Options", new[] { "GrapeCity.QuaveRen.Options" });

			//DDR specific
			_namespacesMap.Add("DataDynamics.QuaveRen.Interop", new[] { "GrapeCity.QuaveRen.Interop" });
			_namespacesMap.Add(
				DDR_MAIN_NAMESPACE, new[] { PRINT_NAMESPACE, "GrapeCity.QuaveRen.PageReportModel" });
			_namespacesMap.Add("DataDynamics.Reports.Web", new[] { "GrapeCity.QuaveRen.Web" });
		}
		#endregion

		#region .ctor
		public CodeProcessor(HashSet<Assembly> assemblies, bool withAliases)
		{
			// The set is kept by reference, not copied.
			_assemblies = assemblies;
			_withAliases = withAliases;
		}
		#endregion

		/// <summary>
		/// Returns null when the namespace has no mapping, because TryGetValue leaves the out value
		/// at its default.
		/// </summary>
		public static IList<string> MapNamespace(string namespaceName)
		{
			IList<string> list;
			_namespacesMap.TryGetValue(namespaceName, out list);
			return list;
		}

		/// <summary>
		/// Works on the whole file text without the code model. FullUpdate runs UpdateScript and
		/// then every TextualReplace pair whose key occurs, while any other mode runs only
		/// MinTextualUpdate. The file is written back with the encoding it was read with.
		/// </summary>
		public void ModifyCodeDummy(string filePath, Encoding encoding, ProcessingMode processingMode)
		{
			var code = File.ReadAllText(filePath, encoding);
			if (processingMode == ProcessingMode.FullUpdate)
			{
				code = ScriptUpdater.UpdateScript(code);
				TextualReplace.Where(p => code.Contains(p.Key)).ForEach((p) =>
				{
					code = code.Replace(p.Key, p.Value);
				});
			}
			else
				code = ScriptUpdater.MinTextualUpdate(code);
			File.WriteAllText(filePath, code, encoding);
		}

		public void ModifyCode(ProjectItem projectItem, ProcessingMode processingMode)
		{
			ModifyCode(projectItem, true, processingMode);
		}

		public void ModifyCode(ProjectItem projectItem, bool changeText, ProcessingMode processingMode)
		{
			var codeModel = projectItem.FileCodeModel;
			if (codeModel == null)
				return;
			var fileCodeModel = codeModel as FileCodeModel2;
			// The prefix is empty when aliases are off. GetAssemblyAlias throws for languages
			// other than the two it knows.
			var assemblyAlias = _withAliases ? GetAssemblyAlias(projectItem) : string.Empty;
			// The walk fills these four collections, and imports are removed and added only after
			// it finishes. oldVariables maps each retyped variable to its enclosing class, or to
			// null when no class encloses it.
			var newImports = new HashSet<string>();
			var newAliases = new Dictionary<string, string>();
			var oldImports = new HashSet<CodeImport>();
			var oldVariables = new Dictionary<CodeVariable2, CodeClass2>();

			foreach (CodeElement codeElement in codeModel.CodeElements)
				ModifyCodeElement(codeElement, changeText, processingMode, assemblyAlias, newImports, newAliases, oldImports, oldVariables);
			
			// With changeText the import's text span is deleted; otherwise the element is removed
			// through the code model. Any exception is swallowed, so one failed removal does not
			// stop the rest.
			foreach (var oldImport in oldImports)
			{
				try
				{
					if (changeText)
					{
						var start = oldImport.StartPoint.CreateEditPoint() as EditPoint2;
						var end = oldImport.EndPoint.CreateEditPoint() as EditPoint2;
						start.ReplaceText(end, String.Empty, (int)vsEPReplaceTextOptions.vsEPReplaceTextAutoformat);
					}
					else
						fileCodeModel.Remove(oldImport);
				}
				catch (Exception)
				{ }
			}
			// Plain and aliased imports are both inserted at position 0, the top of the import
			// list.
			foreach (var ns in newImports)
				fileCodeModel.AddImport(ns, 0, string.Empty);
			foreach (var p in newAliases)
				fileCodeModel.AddImport(p.Value, 0, p.Key);

			// Names of all retyped variables, so that a generated alias never equals one of them.
			var variableNames = new HashSet<string>();
			foreach (CodeVariable2 var in oldVariables.Keys)
				variableNames.Add(var.Name);
			Dictionary<string, string> insertedNewAliasesNames = new Dictionary<string, string>();
			foreach (CodeVariable2 var in oldVariables.Keys)
			{
				// Variables with no enclosing class stay null in the map and are not retyped.
				if (oldVariables[var] != null)
				{
					var oldType = var.Type.AsString;
					var newType = ConvertType(oldType, processingMode);
					if (newType != oldType)
					{
						// Reuses an alias already taken from an aliased import whose target is
						// exactly the new type.
						string existingAlias = null;
						foreach (var p in newAliases)
						{
							if(p.Value == newType)
							{
								existingAlias = p.Key;
								break;
							}
						}
						// The alias is built from the last segment of the old type. For example,
						// DataDynamics.QuaveRen.Viewer.Viewer gives ArViewer, then ArViewer2,
						// ArViewer3 and so on if that name is already an alias or a variable. One
						// index is shared by all three loops, so the numbers only go up.
						if (_withAliases && string.IsNullOrEmpty(existingAlias) && !insertedNewAliasesNames.TryGetValue(oldType, out existingAlias))
						{
							var typeName = oldType;
							var pos = oldType.LastIndexOf('.');
							if (pos >= 0)
								typeName = oldType.Substring(pos + 1);
							existingAlias = "Ar" + typeName;
							var index = 2;
							while (insertedNewAliasesNames.Values.Contains(existingAlias))
								existingAlias = "Ar" + typeName + (index++).ToString();
							while (newAliases.ContainsKey(existingAlias))
								existingAlias = "Ar" + typeName + (index++).ToString();
							while (variableNames.Contains(existingAlias))
								existingAlias = "Ar" + typeName + (index++).ToString();
							// Keyed by old type, so a second variable of the same old type reuses
							// this alias instead of adding another import.
							insertedNewAliasesNames.Add(oldType, existingAlias);
							
							fileCodeModel.AddImport(newType, 0, existingAlias);
						}
						// Without an alias the reference is the full new type behind the global
						// prefix, e.g. global::GrapeCity.QuaveRen.SectionReport in C#. With an
						// alias it is just the alias name.
						var variableType = projectItem.ContainingProject.CodeModel.CreateCodeTypeRef(string.IsNullOrEmpty(existingAlias) ? (assemblyAlias + newType) : existingAlias);
						var.Type = variableType;
					}
				}
			}
		}

		public string GetAssemblyAlias(ProjectItem projectItem)
		{
			if (!_withAliases)
				return string.Empty;
			string alias;
			switch (ProjectHelper.GetProjectLanguage(projectItem.ContainingProject))
			{
				// The first GUID selects the C# global:: prefix and the second the VB Global.
				// prefix; any other language throws.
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

		/// <summary>
		/// Recursive step over one element. Namespaces pass the shared collections straight to
		/// their children. Classes give each child a fresh variable map and then claim its
		/// ownerless entries. Imports, variables and function parameters are checked through
		/// ConvertType.
		/// </summary>
		private void ModifyCodeElement(CodeElement codeElement, bool changeText, ProcessingMode processingMode, string assemblyAlias, HashSet<string> newImports, IDictionary<string, string> newAliases, HashSet<CodeImport> oldImports, IDictionary<CodeVariable2, CodeClass2> oldVariables)
		{
			switch (codeElement.Kind)
			{
				//old references
				case vsCMElement.vsCMElementImportStmt:
					{
						var codeImport = codeElement as CodeImport;
						var importName = codeImport.Namespace;
						// Imports from the samples namespace are renamed by substring replacement
						// and bypass the namespace map.
						if (importName.Contains(AR6_SAMPLES))
						{
							oldImports.Add(codeImport);
							newImports.Add(importName.Replace(AR6_SAMPLES, REPLACE_AR6_SAMPLES));
						}
						else
						{
							var importAlias = codeImport.Alias ?? string.Empty;
							IList<string> namespacesNeedConvert;
							if (processingMode == ProcessingMode.FullUpdate &&
								string.IsNullOrEmpty(importAlias))
							{
								// An unaliased import that is missing from the map is left as it
								// is, without trying ConvertType.
								if (!_namespacesMap.TryGetValue(importName, out namespacesNeedConvert)) break;
								oldImports.Add(codeImport);
								for (int i = 0; i < namespacesNeedConvert.Count; i++)
									newImports.Add(namespacesNeedConvert[i]);
							}
							else if (processingMode == ProcessingMode.FullUpdate && _namespacesMap.TryGetValue(importName, out namespacesNeedConvert))
							{
								oldImports.Add(codeImport);
								// An alias can name only one namespace, so it takes the first
								// mapping. With several mappings, all of them also become plain
								// imports; for an aliased Export.Html import, both Html namespaces
								// are imported and the alias points at the Section one.
								if (namespacesNeedConvert.Count == 1)
									newAliases[importAlias] = namespacesNeedConvert[0];
								else if (namespacesNeedConvert.Count > 1)
								{
									for (int i = 0; i < namespacesNeedConvert.Count; i++)
										newImports.Add(namespacesNeedConvert[i]);
									newAliases[importAlias] = namespacesNeedConvert[0];
								}
							}
							else
							{
								// Reached in ChangeTextOnly mode and for aliased FullUpdate
								// imports that are missing from the map. The import is replaced
								// only if ConvertType changes its name.
								var newImportName = ConvertType(importName, processingMode);
								
								if (newImportName != importName)
								{
									oldImports.Add(codeImport);
									if (string.IsNullOrEmpty(importAlias))
										newImports.Add(newImportName);
									else
										newAliases[importAlias] = newImportName;
								}
							}
						}
					}
					break;
				case vsCMElement.vsCMElementNamespace:
					{
						var namespaceElement = codeElement as CodeNamespace;

						if (namespaceElement.Name.Contains(AR6_SAMPLES))
						{
							// Renaming a samples namespace also imports all four namespaces mapped
							// from the AR6 root.
							namespaceElement.Name = namespaceElement.Name.Replace(AR6_SAMPLES, REPLACE_AR6_SAMPLES);
							foreach (var ns in _namespacesMap[AR6_MAIN_NAMESPACE])
								newImports.Add(ns);
						}

						foreach (CodeElement chld in codeElement.Children)
							ModifyCodeElement(chld, changeText, processingMode, assemblyAlias, newImports, newAliases, oldImports, oldVariables);
					}
					break;

				case vsCMElement.vsCMElementClass:
					{
						var classElement = codeElement as CodeClass2;

						// Class text is rewritten with one ReplaceText over the whole class span.
						// Base classes are rewritten after that, and only in FullUpdate; for a
						// partial class, every part's bases are checked.
						if (changeText)
						{
							var classElementStart = classElement.StartPoint.CreateEditPoint() as EditPoint2;
							var classElementEnd = classElement.EndPoint.CreateEditPoint() as EditPoint2;
							var replaceText = classElementStart.GetText(classElement.EndPoint);
							if (processingMode == ProcessingMode.FullUpdate)
							{
								replaceText = ScriptUpdater.UpdateScript(replaceText);
								TextualReplace.Where(p => replaceText.Contains(p.Key)).ForEach((p) =>
								{
									replaceText = replaceText.Replace(p.Key, p.Value);
								});
								classElementStart.ReplaceText(classElementEnd, replaceText, (int)vsEPReplaceTextOptions.vsEPReplaceTextAutoformat);
								if (classElement.ClassKind == vsCMClassKind.vsCMClassKindPartialClass)
								{
									foreach (CodeElement part in classElement.Parts)
									{
										ModifyBaseClassNames(part as CodeClass2, processingMode, assemblyAlias);
									}
								}
								else ModifyBaseClassNames(classElement, processingMode, assemblyAlias);
							}
							else
							{
								replaceText = ScriptUpdater.MinTextualUpdate(replaceText);
								classElementStart.ReplaceText(classElementEnd, replaceText, (int)vsEPReplaceTextOptions.vsEPReplaceTextAutoformat);
							}
						}
						// Each child gets its own variable map. Entries left null belong directly
						// to this class and get it as owner, while entries from nested classes
						// keep their own owner.
						foreach (CodeElement chld in codeElement.Children)
						{
							var subVariables = new Dictionary<CodeVariable2, CodeClass2>();
							ModifyCodeElement(chld, changeText, processingMode, assemblyAlias, newImports, newAliases, oldImports, subVariables);
							foreach (var variable in subVariables)
							{
								if (variable.Value != null)
									oldVariables.Add(variable.Key, variable.Value);
								else
									oldVariables.Add(variable.Key, classElement);
							}
						}
					}
					break;

				//variable declarations
				case vsCMElement.vsCMElementVariable:
					{
						var var = codeElement as CodeVariable2;
						var oldType = var.Type.AsString;
						var newType = ConvertType(oldType, processingMode);
						if (oldType != newType)
						{
							// Only recorded here. The new type is set later in ModifyCode, once
							// the owning class is known.
							oldVariables.Add(var, null);
						}
					}
					break;

				case vsCMElement.vsCMElementFunction:
					{
						var function = codeElement as CodeFunction2;
						Dictionary<int, CodeParameter> oldParams = new Dictionary<int, CodeParameter>();
						//update all parameters
						int index = 0;
						// Changed parameters are first collected with their zero-based index, so
						// the Parameters collection is not modified while it is being enumerated.
						foreach (CodeParameter parm in function.Parameters)
						{
							var oldType = parm.Type.AsString;
							var newType = ConvertType(oldType, processingMode);
							if (oldType != newType)
							{
								oldParams.Add(index, parm);
							}
							index++;
						}
						//replace function parameters
						foreach (var oldParam in oldParams)
						{
							CodeParameter param = oldParam.Value;
							string name = param.Name;
							var oldType = param.Type.AsString;
							var newType = ConvertType(oldType, processingMode);

							// The parameter is removed and added again with the same name, the new
							// type behind the global prefix, and the recorded index as position.
							function.RemoveParameter(oldParam.Value);
							function.AddParameter(name, assemblyAlias + newType, oldParam.Key);
						}
						if (changeText)
						{
							var classElementStart = function.StartPoint.CreateEditPoint() as EditPoint2;
							var classElementEnd = function.EndPoint.CreateEditPoint() as EditPoint2;
							var replaceText = classElementStart.GetText(function.EndPoint);

							// Function text gets only UpdateImplicitAssignments, whatever
							// processingMode is.
							replaceText = ScriptUpdater.UpdateImplicitAssignments(replaceText);

							//auto add Print reference only for winforms projects
							if (_printRegex.IsMatch(replaceText) &&
								codeElement.ProjectItem != null &&
								!ProjectReferenceHelper.IsWebSiteProject(codeElement.ProjectItem.ContainingProject) &&
								!ProjectReferenceHelper.IsWebApplicationProject(codeElement.ProjectItem.ContainingProject))
							{
								// This import is collected in every processing mode, and
								// ModifyCode adds it after the walk.
								newImports.Add(PRINT_NAMESPACE);
							}
							classElementStart.ReplaceText(classElementEnd, replaceText, (int)vsEPReplaceTextOptions.vsEPReplaceTextAutoformat);
						}
					}
					break;
			}
		}

		/// <summary>
		/// The steps run in a fixed order. First the samples rename and MinTextualUpdate are
		/// applied, and ChangeTextOnly stops there. Exact old report and document class names then
		/// map straight to their replacements, and only after that is the namespace map tried.
		/// </summary>
		private string ConvertType(string type, ProcessingMode processingMode)
		{
			type = type.Replace(AR6_SAMPLES, REPLACE_AR6_SAMPLES);
			type = ScriptUpdater.MinTextualUpdate(type);
			if (processingMode == ProcessingMode.ChangeTextOnly)
				return type;
			if (ArClassNamesNeedConvert.Contains(type))
			{
				return REPLACE_AR;
			}
			if (DocumentClassNamesNeedConvert.Contains(type))
			{
				return REPLACE_DOCUMENT;
			}
			// pos > 0 skips names without a dot and names that start with one.
			var pos = type.LastIndexOf('.');
			if (pos > 0)
			{
				var namespaceName = type.Substring(0, pos);
				IList<string> newNamespaces;
				if (_namespacesMap.TryGetValue(namespaceName, out newNamespaces))
				{
					if (_assemblies == null || _assemblies.Count == 0)
						return ConvertTypeTextReplacement(type);
					// Each mapped namespace is tried in order, and the first one with a loadable
					// type wins. For a type string DataDynamics.QuaveRen.Export.Html.HtmlExport at
					// this point, GrapeCity.QuaveRen.Export.Html.Section.HtmlExport is probed
					// before GrapeCity.QuaveRen.Export.Html.HtmlExport.
					var typeName = type.Substring(pos + 1);
					foreach (var ns in newNamespaces)
					{
						var fqn = ns + "." + typeName;
						Type t = null;
						foreach (var assembly in _assemblies)
						{
							foreach (var module in assembly.GetModules())
							{
								// The lookup is exact and case-sensitive, and it returns null
								// instead of throwing when the module lacks the type.
								t = module.GetType(fqn, throwOnError: false, ignoreCase: false);
								if (t != null)
									break;
							}
							if (t != null)
								break;
						}
						if (t != null)
							return t.FullName;
					}
				}
			}
			// Also reached for a mapped namespace when no assembly defines any candidate type.
			return ConvertTypeTextReplacement(type);
		}

		/// <summary>
		/// Substitutions tried before the general rename. ModifyCodeDummy and FullUpdate class text
		/// apply every pair as a plain substring replacement.
		/// </summary>
		private static readonly Dictionary<string, string> TextualReplace = new Dictionary<string, string>
		{
			{"DataDynamics.Reports.Web.WebReportViewer", "GrapeCity.QuaveRen.Web.WebViewer"}
		};
		/// <summary>
		/// Only the first TextualReplace key found in the type is replaced. If none occurs, the
		/// general DataDynamics rename is used.
		/// </summary>
		private string ConvertTypeTextReplacement(string type)
		{
			foreach (var p in TextualReplace)
			{
				var replaced = type.Replace(p.Key, p.Value);
				if (type != replaced)
					return replaced;
			}
			return ScriptUpdater.ReplaceDataDynamicsNames(type);
		}
		
		/// <summary>
		/// From each list, only the first old name that appears among the class's bases is
		/// replaced. The new base goes in at position 0 behind the global prefix, and a failure to
		/// remove or add is ignored.
		/// </summary>
		private void ModifyBaseClassNames(CodeClass2 codeClass, ProcessingMode processingMode, string assemblyAlias)
		{
			var baseElementNames = codeClass.Bases.Cast<CodeElement>().Select(b => b.Name).ToList();
			Action<string[], string> checkBases = (namesNeedConvert, newBaseName) =>
			{
				var existingName = namesNeedConvert.FirstOrDefault(baseElementNames.Contains);
				if (string.IsNullOrEmpty(existingName)) return;
				try
				{
					codeClass.RemoveBase(existingName);
					codeClass.AddBase(assemblyAlias + newBaseName, 0);
				}
				catch (Exception)
				{ }
			};
			checkBases(ArClassNamesNeedConvert, REPLACE_AR);
			checkBases(DocumentClassNamesNeedConvert, REPLACE_DOCUMENT);
		}
	}
}
