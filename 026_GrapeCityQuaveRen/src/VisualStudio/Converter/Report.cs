/*
 * Converts one report project item to the SectionReport-based form and rewrites its resources; the
 * item is either an RPX layout with its code-behind or a code-only report class. A set of static
 * checks uses the Visual Studio code model to decide whether an item needs converting at all.
 * CreateReport picks the C# or VB subclass from the project language. Modify then closes open
 * editors and calls ModifyImpl, which either edits a code-based report in place or reads the
 * code-behind, regenerates its InitializeComponent, replaces or updates the RPX and adds the
 * produced .resx. The main item and code item are kept in fields that ReplaceRpxReport swaps, so
 * the later code processor pass runs on the new code file; defining NUNIT here keeps the Log
 * calls, which write to the console.
 */
#define NUNIT

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using DesignerHost = GrapeCity.QuaveRen.Design.DesignerHost.DesignerHost;
using System.ComponentModel.Design.Serialization;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Resources;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Xml;
using EnvDTE;
using EnvDTE80;
using GrapeCity.QuaveRen.General;
using GrapeCity.QuaveRen.Web.Design;
using VSLangProj;

namespace GrapeCity.QuaveRen.VisualStudio.Converter
{
	/// <summary>
	/// There is one instance per report item; it is disposable, but Dispose does nothing and all
	/// per-item state lives in the private fields near the end.
	/// </summary>
	internal abstract class Report : IConvertableProjectItem, IDisposable
	{
		#region Factory methods

		/// <summary>
		/// Chooses the subclass by the project's language identifier: the first GUID yields
		/// CSharpReport and the second VBReport. Any other language throws ApplicationException
		/// before any work starts.
		/// </summary>
		public static Report CreateReport(ProjectItem rpxItem, bool replaceRpxReports,
			ServiceContainer svc, IUIService uiService, Encoding encodingToWrite)
		{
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
		/// Builds the report as above, then overrides the code item the constructor took from the
		/// rpx item's first child with the one passed in, which may be null.
		/// </summary>
		public static Report CreateReport(ProjectItem rpxItem, bool replaceRpxReports, ProjectItem codeItem,
			ServiceContainer svc, IUIService uiService, Encoding encodingToWrite)
		{
			var report = CreateReport(rpxItem, replaceRpxReports, svc, uiService, encodingToWrite);
			report._codeItem = codeItem;
			if (codeItem != null)
			{
				// Only the item's first file name is used as the code path.
				report._codeFileName = codeItem.FileNames[0];
				// Recomputed now that the code path is known; OR-ing means a true set by the
				// caller or by the constructor is never turned off.
				report._replaceRpxReports |= report.ForceReportReplacement();
			}
			return report;
		}

		#endregion

		#region Protected fields and properties

		/// <summary>
		/// Handed to the DesignerHost that UpdateRpx creates to load the RPX layout.
		/// </summary>
		protected ServiceContainer ServiceContainer
		{
			get { return _serviceContainer; }
		}

		#endregion

		#region Abstract methods

		/// <summary>
		/// Implemented per language; UpdateCodeBehind passes getMemberVariables true only when no
		/// private field was found, and reads back the generated resource stream and
		/// member-variable text.
		/// </summary>
		protected abstract string GetInintializedComponentText(Encoding encodingToWrite, string rpxFileName, string codeFileName, bool hasDataSource, string dsTypeName, bool getMemberVariables, out MemoryStream resxMemoryStream, out string memberVariables);

		/// <summary>
		/// Used by UpdateCodeBehind to splice the generated InitializeComponent text into the
		/// existing code under the project's assembly alias.
		/// </summary>
		protected abstract string ReplaceClassNamesInFunctionText(string code, string replaceText, string assemblyAlias);

		protected abstract string ReplaceClassName(string code, string className);

		/// <summary>
		/// Returns string.Empty when no class is found; UpdateCodeBehind then skips
		/// ReplaceClassName.
		/// </summary>
		protected abstract string FindClassName(string code);

		protected abstract string GetInintializedComponentInnerText(string text);

		/// <summary>
		/// Called only when the RPX has no code file and replacement is on; returns the new code
		/// file's path and outputs its contents.
		/// </summary>
		protected abstract string GenDefaultCodeFile(Encoding encoding, string rpxFileName, string nameSpace, out string code);

		protected abstract string FindEventsInOldCode(string oldCode);

		#endregion //Abstract methods

		#region class constructors

		/// <summary>
		/// Calls are kept only where NUNIT is defined, as it is at the top of this file, so these
		/// trace lines go to standard output.
		/// </summary>
		[Conditional("NUNIT")]
		private static void Log(string message)
		{
			Console.WriteLine(message);
		}

		/// <summary>
		/// indicates whether converter needs to convert any resource in the projectItem
		/// </summary>
		/// <param name="projectItem"></param>
		/// <returns></returns>
		internal static bool ContainsResourceToConvert(ProjectItem projectItem)
		{
			// Items without children have no resource files to check.
			if (projectItem.ProjectItems == null)
				return false;

			foreach (ProjectItem currentItem in projectItem.ProjectItems)
			{
				var fileName = currentItem.FileNames[0];
				// Only .resx children are inspected, matched by extension case-insensitively.
				if (!fileName.EndsWith(".RESX", StringComparison.InvariantCultureIgnoreCase))
					continue;

				var xmlDoc = new XmlDocument();
				using (var fs = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
				using (var sr = ARReportConverter.CreateStreamReader(fs))
				{
					xmlDoc.Load(sr);
					var root = xmlDoc.DocumentElement;
					// A document without a root element counts as nothing to convert.
					if (root == null)
						return false;
					// The answer comes from the first .resx child alone, because the method
					// returns inside the loop after loading it. It is true when a data entry's
					// type, or an assembly entry's alias, contains the product namespace.
					return (root.SelectSingleNode("//data[contains(@type,'GrapeCity.QuaveRen')]") != null)
						|| (root.SelectSingleNode("//assembly[contains(@alias,'GrapeCity.QuaveRen')]") != null);
				}
			}
			return false;
		}

		/// <summary>
		/// indicates whether this projectItem has the CodeModel that's need for the converter.
		/// </summary>
		/// <param name="projectItem"></param>
		/// <returns></returns>
		internal static bool IsCodeBased(ProjectItem projectItem)
		{
			// HasCodeModel may take two attempts; an item without a code model cannot be checked
			// and counts as not code-based.
			if (!HasCodeModel(projectItem))
				return false;

			// Only the first top-level class or namespace decides the answer, and other element
			// kinds such as using directives are passed over. A namespace counts if any of its
			// direct children is a class deriving from a name in the Ar7 list.
			foreach (CodeElement codeElement in projectItem.FileCodeModel.CodeElements)
			{
				switch (codeElement.Kind)
				{
					case vsCMElement.vsCMElementClass:
						return ContainsReportNameToConvert(codeElement as CodeClass2, true,
							CodeProcessor.Ar7ClassNamesNeedConvert);
					case vsCMElement.vsCMElementNamespace:
						return codeElement.Children.Cast<CodeElement>().Any(x => ContainsReportNameToConvert(x as CodeClass2, true,
							CodeProcessor.Ar7ClassNamesNeedConvert));
				}
			}

			return false;
		}

		/// <returns>
		/// Whether this codeElement meets the standard that we want to convert
		/// </returns>
		internal static bool ContainsReportToConvert(ProjectItem projectItem)
		{
			Log("Enter ContainsReportToConvert(CRTC): " + projectItem.Name);
			if (!HasCodeModel(projectItem))
			{
				Log("CRTC HasCodeModel returned false");
				return false;
			}

			// Unlike IsCodeBased, this keeps searching past a class or namespace that doesn't
			// match and returns true at the first matching class.
			foreach (CodeElement codeElement in projectItem.FileCodeModel.CodeElements)
			{
				switch (codeElement.Kind)
				{
					case vsCMElement.vsCMElementClass:
						if (ContainsReportToConvert(codeElement as CodeClass2))
						{
							Log("CTTC succeeded");
							return true;
						}
						break;
					case vsCMElement.vsCMElementNamespace:
						foreach (CodeElement element in codeElement.Children)
						{
							if (ContainsReportToConvert(element as CodeClass2))
							{
								Log("CTTC succeeded");
								return true;
							}
						}
						break;
				}
			}
			Log("CRTC Failed to locate code element");
			return false;
		}

		/// <summary>
		/// A class qualifies at once if it derives from a name in ArClassNamesNeedConvert. One
		/// deriving from a name in Ar7ClassNamesNeedConvert qualifies only when its files also
		/// contain implicit SectionReport assignments or the text ImageData.
		/// </summary>
		private static bool ContainsReportToConvert(CodeClass2 codeClass)
		{
			if (codeClass == null)
				return false;

			if (ContainsReportNameToConvert(codeClass, true, CodeProcessor.ArClassNamesNeedConvert))
				return true;

			if (ContainsReportNameToConvert(codeClass, true, CodeProcessor.Ar7ClassNamesNeedConvert))
			{
				if (ContainsReportImplicitAssignments(codeClass) ||
					ContainsImageData(codeClass))
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Looks for a base-type name in names, case-insensitively. With checkBaseClass true it
		/// also looks one level further, at the bases of each base class and of each nested class,
		/// calling itself with false so the recursion stops there.
		/// </summary>
		private static bool ContainsReportNameToConvert(CodeClass2 codeClass, bool checkBaseClass, string[] names)
		{
			if (codeClass == null)
				return false;

			foreach (CodeElement baseType in codeClass.Bases)
			{
				if (IsReportClassName(baseType.Name, names))
					return true;

				if (checkBaseClass && ContainsReportNameToConvert(baseType as CodeClass2, false, names))
					return true;
			}

			if (checkBaseClass)
			{
				foreach (CodeElement member in codeClass.Children)
				{
					if (ContainsReportNameToConvert(member as CodeClass2, false, names))
						return true;
				}
			}

			//Hack for vb
			ProjectItem projectItem = null;
			// Any exception from reading ProjectItem is treated as no match.
			try
			{
				projectItem = codeClass.ProjectItem;
			}
			catch (Exception)
			{
				return false;
			}

			if (projectItem != null)
			{
				// The line-by-line Inherits search runs only when the containing project's Kind
				// equals the identifier shown. COM, security and IO errors during it are written
				// to debug output, and the class is treated as not matching.
				try
				{
					//The CodeClass returns empty 'Inherits' information when reading .VB.
					if (projectItem.ContainingProject.Kind == "{F184B08F-C81C-45F6-A57F-5ABD9991F28F}" && ContainsReportToConvertVbWorkaround(codeClass))
						return true;
				}
				catch (COMException ex)
				{
					Debug.WriteLine(ex.Message);
				}
				catch (System.Security.SecurityException ex)
				{
					Debug.WriteLine(ex.Message);
				}
				catch (IOException ex)
				{
					Debug.WriteLine(ex.Message);
				}
			}
			return false;
		}

		/// <summary>
		/// Reads every part of a possibly partial class from disk and returns true if any file
		/// contains the text ImageData anywhere; files that throw IOException are skipped.
		/// </summary>
		private static bool ContainsImageData(CodeClass2 codeClass)
		{
			foreach (var cext in codeClass.Parts.OfType<CodeElement>().Where(p => p.ProjectItem != null))
			{
				var filename = cext.ProjectItem.FileNames[0];
				string code;
				try
				{
					code = File.ReadAllText(filename, ARReportConverter.GetEncodingForFile(filename, false));
				}
				catch (IOException)
				{
					continue;
				}
				if (code.Contains("ImageData"))
				{
					return true;
				}
			}
			return false;
		}

		private static bool ContainsReportImplicitAssignments(CodeClass2 codeClass)
		{
			const string dataDynamics = "DataDynamics.QuaveRen";
			// Each part of the class is read as plain text with its detected encoding; an
			// IOException skips that file.
			foreach (var cext in codeClass.Parts.OfType<CodeElement>().Where(p => p.ProjectItem != null))
			{
				var filename = cext.ProjectItem.FileNames[0];
				string code;
				try
				{
					code = File.ReadAllText(filename, ARReportConverter.GetEncodingForFile(filename, false));
				}
				catch (IOException)
				{
					continue;
				}
				// Any match of the corner-radius implicit-assignment patterns is enough.
				foreach (var r in ScriptUpdater.RegexToMatchCornersRadiusImplicitAssignment)
				{
					if (r.Key.Matches(code).Count > 0)
						return true;
				}
				// Otherwise walks occurrences of the old namespace text. After each one, ScanType
				// looks for the SectionReport type name and gives the index after it, or -1.
				var firstEnter = 0;
				do
				{
					var start = code.IndexOf(dataDynamics, firstEnter, StringComparison.Ordinal);
					if (start == -1)
						break;
					start += dataDynamics.Length;
					if (start >= code.Length)
						break;
					var index = GcReportConverter.ScanType(typeof(GrapeCity.QuaveRen.SectionReport), code, start);
					if (index == -1)
						break;
					var braceStart = code.IndexOfFirstNonWhiteSpace(index);
					if (braceStart == -1 || braceStart >= code.Length)
						break;
					// A brace after the type starts an initializer block, and the text of each
					// brace pair is tested for implicit assignments.
					if (code[braceStart] == '{')
					{
						var bracePairs = code.GetCurlyBracePairs(braceStart);
						if (bracePairs.Count > 0)
						{
							foreach (var item in bracePairs)
							{
								// item.Key is the start index and item.Value the length passed to
								// Substring.
								var strFirstPair = code.Substring(item.Key, item.Value);
								if (GcReportConverter.ContainsImplicitAssignment(strFirstPair, true))
									return true;
							}
						}
					}
					else if (code[braceStart] == ';')
					{
						// A semicolon ends a plain declaration, so the search resumes just past
						// this match to find the next occurrence.
						firstEnter = index + 1;
						continue;
					}
					// Any other character, or a brace block without an implicit assignment, ends
					// the walk for this file; later occurrences in it are not examined.
					break;
				} while (true);
			}
			return false;
		}

		private static bool ContainsReportToConvertVbWorkaround(CodeClass2 codeClass)
		{
			// Builds one alternation from the names with their dots escaped. For example, names
			// A.B and C give \bInherits\s+(A\.B|C), which matches an Inherits clause naming either
			// one.
			var regex = new Regex(@"\bInherits\s+(" + string.Join("|", CodeProcessor.ArClassNamesNeedConvert).Replace(".", "\\.") + ")");
			foreach (var cext in codeClass.Parts.OfType<CodeElement>().Where(p => p.ProjectItem != null))
			{
				var filename = cext.ProjectItem.FileNames[0];
				string[] lines;
				try
				{
					lines = File.ReadAllLines(filename, ARReportConverter.GetEncodingForFile(filename, false));
				}
				catch (IOException)
				{
					continue;
				}

				// Only the lines inside the part's span are tested, and the loop stops at the end
				// of the file's lines.
				var startLine = cext.StartPoint.Line;
				var endLine = cext.EndPoint.Line;

				for (var i = startLine; i <= endLine && i < lines.Length; i++)
				{
					if (regex.Matches(lines[i]).Count > 0)
						return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Calls func up to times times; after a COMException it sleeps 150 ms and pumps messages
		/// before the next try. Other exceptions propagate. If every try fails it returns
		/// default(T), e.g. false from HasCodeModel after two failures and about 300 ms.
		/// </summary>
		private static T WithRetries<T>(int times, Func<T> func)
		{
			for (int i = 0; i < times; i++)
			{
				try
				{
					return func.Invoke();
				}
				catch (COMException)
				{
					//nothing here intentionally
				}

				System.Threading.Thread.Sleep(150);
				// Lets the UI thread process pending messages between attempts.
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
			return WithRetries(2, () => projectItem.FileCodeModel != null);
		}

		/// <summary>
		/// Uses the current culture's case-insensitive comparison; an empty names array matches
		/// nothing.
		/// </summary>
		private static bool IsReportClassName(string className, string[] names)
		{
			foreach (var name in names)
			{
				if (name.Equals(className, StringComparison.CurrentCultureIgnoreCase))
					return true;
			}
			return false;
		}

		#endregion

		#region Private methods

		/// <summary>
		/// Modifies a code based report (no RPX).
		/// </summary>
		private void ModifyCodeBasedReport(CodeProcessor codeProcessor, ProcessingMode processingMode)
		{
			// Without a code model there are no elements to rewrite, so the item is left
			// untouched.
			if (_rpxItem.FileCodeModel == null)
				return;

			// The alias is computed once and reused for the picture-property pass at the end.
			var asAlias = codeProcessor.GetAssemblyAlias(_rpxItem);
			foreach (CodeElement element in _rpxItem.FileCodeModel.CodeElements)
			{
				// The first pass rewrites every function body in the main file with the AR3
				// patterns, before the code processor runs its own update on the same item.
				ModifyCodeElement(element, asAlias, ScriptUpdater.RegexToMatchAR3);
			}

			codeProcessor.ModifyCode(_rpxItem, processingMode);
			if (_rpxItem.ProjectItems != null)
			{
				// Collects old-to-new ImageData property names from every .resx child, so the code
				// files can be updated in one pass afterwards.
				var replacedPictureProperties = new Dictionary<string, string>();
				foreach (ProjectItem item in _rpxItem.ProjectItems)
				{
					var fileName = item.FileNames[0];
					if (fileName.EndsWith(".RESX", StringComparison.InvariantCultureIgnoreCase))
					{
						var doc = new XmlDocument();
						// Kept per file: prefixes bound to the XML namespace URI are collected as
						// nodes are visited. Attributes with such a prefix, on this node and on
						// later ones, are then renamed to the reserved xml prefix.
						var badXMLPrefix = new HashSet<string>();
						using (var fs = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
						using (var sr = ARReportConverter.CreateStreamReader(fs))
						{
							doc.Load(sr);
							foreach (XmlNode root in doc.ChildNodes)
							{
								foreach (XmlNode node in root.ChildNodes)
								{
									if (node.Attributes != null)
									{
										var namespaceAttr = node.Attributes.Cast<XmlAttribute>()
											.FirstOrDefault(attr => attr.Value == "http://www.w3.org/XML/1998/namespace");
										// Removes the xmlns declaration that binds the XML
										// namespace URI to another prefix.
										if (namespaceAttr?.Prefix == "xmlns")
										{
											badXMLPrefix.Add(namespaceAttr.LocalName);
											node.Attributes.Remove(namespaceAttr);
										}
										node.Attributes.Cast<XmlAttribute>()
											.Where(x => badXMLPrefix.Contains(x.Prefix))
											.ToList()
											.ForEach(x => x.Prefix = "xml");
									}
									if (node.Name == "data" && node.Attributes != null && node.Attributes["name"] != null
									  && node.Attributes["name"].Value == "$this.Script")
									{
										// The report script stored in the resources is rewritten
										// by ScriptUpdater.
										node.InnerText = ScriptUpdater.UpdateScript(node.InnerText);
									}
									if (node.Name == "data" && node.Attributes != null && node.Attributes["name"] != null
										&& node.Attributes["name"].Value != null && node.Attributes["name"].Value.EndsWith(".ImageData"))
									{
										var oldImageDataPropName = node.Attributes["name"].Value;

										// The entry itself becomes a byte-array ImageBytes entry,
										// and the rename is recorded for the code pass.
										ReplacePictureImageDataInResx(node, doc, oldImageDataPropName);

										replacedPictureProperties[oldImageDataPropName] =
											oldImageDataPropName.Replace(".ImageData", ".ImageBytes");
									}
									if (node.Name == "assembly" && node.Attributes != null && node.Attributes["alias"] != null)
									{
										// Maps the old assembly alias to the new one. It then sets
										// name to the GAC full name when found, creating the
										// attribute if it is absent.
										node.Attributes["alias"].Value = ConvertProjectTask.MapAssembly(node.Attributes["alias"].Value);
										if (node.Attributes["name"] == null)
											node.Attributes.Append(doc.CreateAttribute("name"));
										node.Attributes["name"].Value = GetFullName(node.Attributes["alias"].Value);
									}
									if (node.Name == "data" && node.Attributes != null && node.Attributes["type"] != null)
									{
										// Only a type string with exactly one comma is remapped;
										// e.g. 'Ns.Type, OldAsm' becomes 'Ns.Type, ' plus the
										// mapped assembly. Strings with version parts have more
										// commas and stay as they are.
										var typeAssembly = node.Attributes["type"].Value.Split(',');
										if (typeAssembly.Length == 2)
										{
											var newAssembly = ConvertProjectTask.MapAssembly(typeAssembly[1].Trim());
											node.Attributes["type"].Value = $"{typeAssembly[0].Trim()}, {newAssembly}";
										}
									}
								}
							}
						}
						// The file is reopened for writing only after the reading stream is
						// closed, since FileMode.Create truncates it.
						using (var fs = new FileStream(fileName, FileMode.Create, FileAccess.Write, FileShare.Read))
						using (var xmlWriter = XmlWriter.Create(fs, new XmlWriterSettings()
						{
							Indent = true,
							NewLineHandling = NewLineHandling.Entitize,
							Encoding = _encodingToWrite
						}))
						{
							doc.Save(xmlWriter);
						}
						// Resource files are not passed to the code processor.
						continue;
					}
					// Every non-resx child gets the code processor's update.
					codeProcessor.ModifyCode(item, processingMode);
				}

				// replace StandardPictureImageProperties that had been converted in resx
				if (replacedPictureProperties.Count > 0)
				{
					// Runs after all .resx files are processed, so the rename map is complete.
					ReplacePictureImageDataInCode(asAlias, replacedPictureProperties);
				}
			}
		}

		/// <summary>
		/// Expects the entry's first child to hold base64 text of a serialized MemoryStream;
		/// whitespace from line wrapping is stripped before decoding.
		/// </summary>
		private static void ReplacePictureImageDataInResx(XmlNode elem, XmlDocument doc, string oldName)
		{
			var imageBase64 = elem.FirstChild.InnerText
				.Replace(" ", string.Empty)
				.Replace("\t", string.Empty)
				.Replace("\n", string.Empty)
				.Replace("\r", string.Empty);
			// The binder lets the formatter bind only to MemoryStream. Any other type name in the
			// payload raises SerializationException, which propagates out of this method.
			var formatter = new BinaryFormatter { Binder = new MemoryStreamOnlyBinder() };
			var buffer = (MemoryStream)formatter.Deserialize(
				new MemoryStream(Convert.FromBase64String(imageBase64)));
			// All old attributes are dropped, so only the new name and type remain.
			foreach (var attr in elem.Attributes.Cast<XmlAttribute>().ToList())
			{
				elem.Attributes.Remove(attr);
			}
			var newName = doc.CreateAttribute("name");
			newName.Value = oldName.Replace(".ImageData", ".ImageBytes");
			elem.Attributes.Append(newName);

			var newType = doc.CreateAttribute("type");
			newType.Value = "System.Byte[], mscorlib";
			elem.Attributes.Append(newType);

			// Writes the stream's bytes from offset 5 onward as line-wrapped base64 framed by
			// CRLFs; e.g. a 105-byte stream yields the base64 of its last 100 bytes.
			elem.FirstChild.InnerText = "\r\n" + Convert.ToBase64String(buffer.ToArray(), 5, (int)buffer.Length - 5, Base64FormattingOptions.InsertLineBreaks) + "\r\n";
		}

		/// <summary>
		/// Allows only a serialized <see cref="MemoryStream"/> to be read from resources.
		/// </summary>
		private sealed class MemoryStreamOnlyBinder : SerializationBinder
		{
			/// <summary>
			/// Compares the full type name only; the assembly name is ignored.
			/// </summary>
			public override Type BindToType(string assemblyName, string typeName)
			{
				if (typeName == typeof(MemoryStream).FullName)
					return typeof(MemoryStream);
				throw new SerializationException("Unexpected type in image data: " + typeName);
			}
		}

		/// <summary>
		/// Builds a C# pattern and a VB pattern per renamed property and applies them to every
		/// function of each child code file. For picture1.ImageData, the C# assignment becomes
		/// this.picture1.ImageBytes =
		/// ((System.Byte[])(resources.GetObject("picture1.ImageBytes")));
		/// </summary>
		private void ReplacePictureImageDataInCode(string codeAlias,
			IDictionary<string, string> replacedPictureProperties)
		{
			var regexes = new Dictionary<Regex, string>();
			foreach (var p in replacedPictureProperties)
			{
				// Matching ignores case, and the extra parenthesis groups allow additional
				// wrapping parentheses around the cast and the call.
				var regexAssignImageData = new Regex(
					"this." + p.Key +
					@"(\s*)(=)(\s*)(\()(\(*)(System.IO.Stream)(\))(\)*)(\(*)(resources.GetObject)(\()(\"")" + p.Key + @"(\"")(\))(\)*)(\;)",
					RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.CultureInvariant);
				regexes.Add(
					regexAssignImageData,
					"this." + p.Value + " = ((System.Byte[])(resources.GetObject(\"" + p.Value + "\")));");

				var regexAssignImageDataVb = new Regex(
					"Me." + p.Key +
					@"(\s*)(=)(\s*)(\(*)(CType)(\()(resources.GetObject)(\()(\"")" + p.Key + @"(\"")(\))(\s*)(\,)(\s*)(System.IO.Stream)(\))(\)*)",
					RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.CultureInvariant);
				regexes.Add(
					regexAssignImageDataVb,
					"Me." + p.Value + " = CType(resources.GetObject(\"" + p.Value + "\"), System.Byte())");
			}

			// Children without a code model, such as the .resx files, are skipped.
			foreach (ProjectItem item in _rpxItem.ProjectItems)
			{
				var fileCodeModel = item.FileCodeModel;
				if (fileCodeModel != null)
				{
					foreach (CodeElement element in fileCodeModel.CodeElements)
					{
						ModifyCodeElement(element, codeAlias, regexes);
					}
				}
			}
		}

		/// <summary>
		/// Gets the full name of a referenced assembly from the GAC
		/// </summary>
		/// <param name="referenceName">name of the reference assembly</param>
		/// <returns></returns>
		private static string GetFullName(string referenceName)
		{
			// Returns the full name only when the assembly loads from the GAC; otherwise, or if
			// reading FullName throws, the alias comes back unchanged.
			var ar = ProjectReferenceHelper.LoadAssembly(referenceName, null);
			if (ar != null && ar.GlobalAssemblyCache)
				try
				{
					return ar.FullName;
				}
				catch
				{ }
			return referenceName;
		}

		/// <summary>
		/// Modifies the code element.
		/// </summary>
		/// <param name="codeElement">The code element.</param>
		/// <param name="assemblyAlias">The assembly alias.</param>
		/// <param name="regexes"></param>
		private static void ModifyCodeElement(CodeElement codeElement, string assemblyAlias,
			IDictionary<Regex, string> regexes)
		{
			// Recurses through namespaces and classes so nested classes are reached; only
			// functions are rewritten, and variables, properties and other kinds are left alone.
			switch (codeElement.Kind)
			{
				case vsCMElement.vsCMElementNamespace:
					foreach (CodeElement child in codeElement.Children)
					{
						ModifyCodeElement(child, assemblyAlias, regexes);
					}
					break;
				case vsCMElement.vsCMElementClass:
					foreach (CodeElement child in codeElement.Children)
					{
						ModifyCodeElement(child, assemblyAlias, regexes);
					}
					break;
				case vsCMElement.vsCMElementFunction:
					ModifyCodeFunction(codeElement as CodeFunction2, assemblyAlias, regexes);
					break;
				case vsCMElement.vsCMElementVariable:
					break;
				case vsCMElement.vsCMElementProperty:
					break;
			}
		}

		/// <summary>
		/// Modifies the code function.
		/// </summary>
		/// <param name="codeFunction">The code function.</param>
		/// <param name="assemblyAlias">The assembly alias.</param>
		/// <param name="regexes"></param>
		private static void ModifyCodeFunction(CodeFunction2 codeFunction, string assemblyAlias, IDictionary<Regex, string> regexes)
		{
			// Edits in place through the editor: the whole function text, signature included, is
			// read between the two points, rewritten and put back.
			var startPoint = codeFunction.StartPoint.CreateEditPoint() as EditPoint2;
			var endPoint = codeFunction.EndPoint.CreateEditPoint() as EditPoint2;

			var text = startPoint.GetText(codeFunction.EndPoint);

			// The plain replacement of the old base type name runs before the regex pass.
			text = text.Replace("DataDynamics.QuaveRen.ActiveReport3", "GrapeCity.QuaveRen.SectionReport");

			text = ScriptUpdater.RegexMatchAndReplace(text, regexes, null);

			// Autoformat re-indents the replaced block.
			startPoint.ReplaceText(endPoint, text, (int)vsEPReplaceTextOptions.vsEPReplaceTextAutoformat);
		}
		#endregion //Private methods

		/// <summary>
		/// Uses the rpx item's first file name as the main file, and its first child item, if any,
		/// as the code file.
		/// </summary>
		internal Report(ProjectItem rpxItem, bool replaceRpxReports, ServiceContainer serviceContainer,
			IUIService uiService, Encoding encodingToWrite)
		{
			_rpxItem = rpxItem;
			_rpxFileName = _rpxItem.FileNames[0];
			_vsWebProject = ProjectReferenceHelper.IsWebSiteProject(rpxItem);
			_project = _rpxItem.ContainingProject;
			_encodingToWrite = encodingToWrite;
			_uiService = uiService;
			_serviceContainer = serviceContainer;
			if (_rpxItem.ProjectItems != null)
				foreach (ProjectItem item in _rpxItem.ProjectItems)
				{
					_codeFileName = item.FileNames[0];
					_codeItem = item;
					break;
				}
			// Replacement is forced, even when the caller did not ask for it, once an .rpx file
			// and its .cs or .vb code file both exist.
			_replaceRpxReports = replaceRpxReports || ForceReportReplacement();
		}

		/// <summary>
		/// RPX reports that have a C# or VB code file are forced to be replaced
		/// </summary>
		private bool ForceReportReplacement()
		{
			// Both checks compare extensions case-insensitively. With no code file, File.Exists
			// receives null and returns false, so nothing is forced.
			var fileExists = File.Exists(_rpxFileName) && _rpxFileName.EndsWith(".RPX", StringComparison.InvariantCultureIgnoreCase);
			var codeExists = File.Exists(_codeFileName) && (_codeFileName.EndsWith(".CS", StringComparison.InvariantCultureIgnoreCase) ||
				_codeFileName.EndsWith(".VB", StringComparison.InvariantCultureIgnoreCase));
			return fileExists && codeExists;
		}

		#region IConvertableProjectItem members

		public void Dispose()
		{
		}

		public Project ContainingProject => _project;

		public string MainFile => _rpxFileName;

		public IList<string> ChildFiles
		{
			get
			{
				// Empty when there is no code file, or when the code file is the main file itself.
				if (_rpxFileName == _codeFileName || String.IsNullOrEmpty(_codeFileName))
					return new string[] { };
				else
					return new string[] { _codeFileName };
			}
		}

		/// <summary>
		/// Returns false and changes nothing when the context has no code processor for this
		/// project. Open editors for both files are closed first, with a save prompt, because the
		/// conversion then rewrites the files on disk.
		/// </summary>
		public bool Modify(IConvertationContext context)
		{
			var processor = context.FindCodeProcessor(ContainingProject);
			if (processor == null)
				return false;

			if (_rpxItem.Document != null)
				_rpxItem.Document.Close(vsSaveChanges.vsSaveChangesPrompt);
			if (_codeItem != null && _codeItem.Document != null)
				_codeItem.Document.Close(vsSaveChanges.vsSaveChangesPrompt);
			ModifyImpl(processor, ProcessingMode.FullUpdate);

			return true;
		}

		#endregion

		#region Object members

		public override string ToString()
		{
			return _rpxFileName;
		}

		#endregion

		#region IConvertableProjectItem members


		public string GetDisplayName()
		{
			return _rpxFileName;
		}

		/// <summary>
		/// Report items are always part of the conversion.
		/// </summary>
		public bool CanBeSkipped => false;

		#endregion //IConvertableProjectItem members

		#region ModifyImpl and ModifyReport

		private void ModifyImpl(CodeProcessor codeProcessor, ProcessingMode processingMode)
		{
			// Non-RPX main files take the code-based path and return early.
			if (!_rpxFileName.EndsWith(".RPX", StringComparison.InvariantCultureIgnoreCase))
			{
				ModifyCodeBasedReport(codeProcessor, processingMode);
				return;
			}

			string codeFile;
			// The code may be null here: with no code file and no replacement it stays null, and
			// UpdateCodeBehind is skipped.
			var code = GetCodeBehind(out codeFile);
			MemoryStream resx = null;
			if (!String.IsNullOrEmpty(code))
				UpdateCodeBehind(codeProcessor, codeFile, ref code, ref resx);

			// Replacement turns the code file into the main item; otherwise the RPX layout is
			// rewritten in place.
			if (_replaceRpxReports)
				ReplaceRpxReport(codeFile, code);
			else
				UpdateRpx();

			// Runs after replacement, so the .resx is added under the new main item.
			AddResourcesFile(resx, codeFile);

			// After ReplaceRpxReport, _codeItem is null and _rpxFileName is the code file, so the
			// else branch sends the new item to the code processor. Without replacement, the
			// code-behind item is the one processed.
			if (_codeItem != null)
				codeProcessor.ModifyCode(_codeItem, processingMode);
			else if (!_rpxFileName.EndsWith(".RPX", StringComparison.InvariantCultureIgnoreCase))
				codeProcessor.ModifyCode(_rpxItem, processingMode);
		}

		private string GetCodeBehind(out string codeFile)
		{
			codeFile = _codeFileName;
			string code = null;
			if (String.IsNullOrEmpty(codeFile))
			{
				// The project's DefaultNamespace names the namespace of a generated file, with
				// Default used when the property can't be read.
				var nameSpace = "Default";
				try
				{
					var nsProp = _project.Properties.Item("DefaultNamespace");
					if (nsProp != null)
						nameSpace = nsProp.Value as string;
				}
				catch
				{ }
				// Without replacement no code is generated, so both code and codeFile stay empty.
				if (_replaceRpxReports)
					codeFile = GenDefaultCodeFile(_encodingToWrite, _rpxFileName, nameSpace, out code);
			}
			else
			{
				using (var fs = new FileStream(_codeFileName, FileMode.Open, FileAccess.Read, FileShare.Read))
				using (var sr = ARReportConverter.CreateStreamReader(fs))
				{
					code = sr.ReadToEnd();
				}
			}

			return code;
		}

		/// <summary>
		/// Writes the stream to a .resx beside the code file and adds it to the project, under
		/// App_GlobalResources for website projects. Any exception is swallowed, so a failure here
		/// leaves the report converted without its resources.
		/// </summary>
		private void AddResourcesFile(MemoryStream resourceFile, string codeFile)
		{
			try
			{
				if (resourceFile != null)
				{
					var rfile = GetResourceFile(codeFile, resourceFile);
					if (rfile != string.Empty)
					{
						if (_vsWebProject)
						{
							var appGlobalResItem = DTEHelper.GetProjectItem(_project.ProjectItems, "App_GlobalResources");
							if (appGlobalResItem != null)
								appGlobalResItem.ProjectItems.AddFromFile(rfile);
						}
						else
						{
							_rpxItem.ProjectItems.AddFromFile(rfile);
						}
					}
					// The stream is closed only on the success path, after the add.
					resourceFile.Close();
				}
			}
			catch (Exception)
			{ }
		}

		/// <summary>
		/// Loads the RPX with a designer host. Any loader error becomes one ApplicationException
		/// listing the errors on separate lines, thrown before anything is written.
		/// </summary>
		private void UpdateRpx()
		{
			var loader = new ConverterDesignerLoader(_rpxFileName);
			var svcContainer = ServiceContainer;
			var host = new DesignerHost(svcContainer);
			host.LoadDocument(loader);

			if (loader.Errors.Count > 0)
			{
				var errors = new StringBuilder();
				foreach (string error in loader.Errors)
				{
					errors.AppendFormat("{0}\r\n", error);
				}
				throw new ApplicationException(errors.ToString());
			}
			var report = host.RootComponent as SectionReport;
			// A root component that isn't a SectionReport is reported with the file name.
			if (report == null)
				throw new ApplicationException(string.Format(Resources.CouldNotParseRpxFile, _rpxFileName));

			report.Script = ScriptUpdater.UpdateScript(report.Script);

			// Overwrites the same RPX file with the updated script and layout.
			using (var xmlWriter = XmlWriter.Create(_rpxFileName, new XmlWriterSettings()
			{
				Indent = true,
				NewLineHandling = NewLineHandling.Entitize,
				Encoding = _encodingToWrite
			}))
			{
				report.SaveLayout(xmlWriter);
			}
		}

		/// <summary>
		/// Order matters: Delete removes each item from the project and from disk. The code is
		/// therefore written afterwards, recreating the file at a path that may equal the deleted
		/// code file's, and only then added back as the new main item.
		/// </summary>
		private void ReplaceRpxReport(string codeFile, string code)
		{
			if (_codeItem != null)
			{
				_codeItem.Delete();
				_codeItem = null;
				// Clearing these lets ModifyImpl process the new item instead of a deleted one.
				_codeFileName = null;
			}
			_rpxItem.Delete();

			if (!String.IsNullOrEmpty(code))
				using (var fs = new FileStream(codeFile, FileMode.Create, FileAccess.Write, FileShare.Read))
				using (var writer = new StreamWriter(fs, _encodingToWrite))
				{
					writer.Write(code);
				}

			_rpxItem = _project.ProjectItems.AddFromFile(codeFile);
			_rpxFileName = codeFile;
		}

		/// <summary>
		/// Reads facts from the existing code with regexes, asks the subclass for a new
		/// InitializeComponent, splices it in and renames the class. Only CSharpReport and VBReport
		/// get regexes; for any other subclass the code is left unchanged and resourceFile stays
		/// null.
		/// </summary>
		private void UpdateCodeBehind(CodeProcessor codeProcessor, string codeFile, ref string code, ref MemoryStream resourceFile)
		{
			var typeName = string.Empty;
			var hasDataSource = false;

			Regex regex = null;
			if (this is CSharpReport)
			{
				// Matches e.g. public MyDataSet ds = null; and captures MyDataSet as the data
				// source type.
				regex = new Regex(@"(public)\s+(?<TypeName>\S+)\s*ds\s*=\s*null;");
				//DataSource variable name is assumed to be "ds" always regardless of its visibility "public/protected/internal/private"
			}
			else if (this is VBReport)
			{
				regex = new Regex(@"(Public)\s+ds\s*As\s*(?<TypeName>\S+)\s*=\s*Nothing");
			}

			if (regex != null)
			{
				var match = regex.Match(code);
				if (match.Success)
				{
					if (match.Groups["TypeName"].Success)
					{
						typeName = match.Groups["TypeName"].Value;
						hasDataSource = true;
					}
				}
			}

			var declareMemberVariables = false;

			Regex regexForMemberVariables = null;
			if (this is CSharpReport)
			{
				// An initialized private field, e.g. private TextBox textBox1 = null;, is taken as
				// a sign that member variables already exist.
				regexForMemberVariables = new Regex(@"(private)\s+(?<TypeName>\S+)\s*(?<MemberVariable>\S+)\s*=\s*null;");
			}
			else if (this is VBReport)
			{
				regexForMemberVariables = new Regex(@"(Private)\s+(WithEvents)\s+(?<MemberVariable>\S+)\s*As\s*(?<TypeName>\S+)\s*=\s*Nothing");
			}

			if (regexForMemberVariables != null)
			{
				var match = regexForMemberVariables.Match(code);
				string mv;
				if (match.Success)
				{
					//assume we have member variables if both MV declaration and initialization code are available
					declareMemberVariables = true;
				}
				else
				{
					//try to find declaration only
					Regex regexFindMemberVariablesDeclaration = null;
					if (this is CSharpReport)
					{
						regexFindMemberVariablesDeclaration = new Regex(@"(private)\s+(?<TypeName>\S+)\s*(?<MemberVariable>\S+);");
					}
					else if (this is VBReport)
					{
						regexFindMemberVariablesDeclaration = new Regex(@"(Private)\s+(?<MemberVariable>\S+)\s*As\s*(?<TypeName>\S+)");
					}
					if (regexFindMemberVariablesDeclaration != null)
					{
						match = regexFindMemberVariablesDeclaration.Match(code);
						// assume we have (initially named) member variables that should be marked for conversion if variable declaration is available
						if (match.Success)
						{
							declareMemberVariables = true;
						}
					}
				}

				// getMemberVariables is true only when no private field was found, in which case
				// the generator returns the declarations in mv.
				var initializedComponentText = GetInintializedComponentText(_encodingToWrite, _rpxFileName, codeFile,
					hasDataSource, typeName, !declareMemberVariables, out resourceFile, out mv);

				code = ReplaceClassNamesInFunctionText(code, initializedComponentText, codeProcessor.GetAssemblyAlias(_rpxItem));

				// Those declarations are inserted just after the class's opening brace in C#, or
				// after the designer region directive in VB, followed by a blank line and two
				// tabs. If the anchor isn't found, they are not inserted.
				if (!declareMemberVariables)
				{
					Regex regexFindInitializedComponent = null;
					if (this is CSharpReport)
					{
						regexFindInitializedComponent = new Regex(@"(class)\s+(?<ClassName>\w+)\s*:\s*(?<BaseClass>\S+)\s*({)\s*");
					}
					else if (this is VBReport)
					{
						regexFindInitializedComponent = new Regex(@"(#Region ""QuaveRen Designer generated code"")\s*");
					}
					if (regexFindInitializedComponent != null)
					{
						match = regexFindInitializedComponent.Match(code);
						if (match.Success)
							code = code.Insert(match.Index + match.Length, mv + "\r\n\r\n\t\t");
					}
				}

				// The class is renamed last, after the InitializeComponent replacement.
				var className = FindClassName(code);
				if (className != string.Empty)
					code = ReplaceClassName(code, className);
			}
		}

		/// <summary>
		/// Writes the stream's contents to a .resx named after the code file and returns its path,
		/// e.g. C:\p\Report1.cs gives C:\p\Report1.resx. Returns string.Empty when the stream is
		/// null or empty or when writing fails.
		/// </summary>
		protected string GetResourceFile(string codeFileName, MemoryStream mms)
		{
			if (mms == null)
				return string.Empty;

			// GetBuffer can be longer than the data, so only the first Length bytes are written.
			var buffer = mms.GetBuffer();
			var length = (int)mms.Length;

			if (length == 0)
				return string.Empty;

			var path = Path.GetDirectoryName(codeFileName);
			var resFileName = Path.GetFileNameWithoutExtension(codeFileName);

			if (path == null)
				path = string.Empty;
			resFileName = Path.Combine(path, resFileName + ".resx");

			try
			{
				// Website projects put the file in App_GlobalResources, creating the folder if
				// missing. The path becomes the project FileName followed by App_GlobalResources
				// and the original \Report1.resx tail.
				if (_vsWebProject)
				{
					//App_GlobalResources
					var appGlobalResItem = DTEHelper.GetProjectItem(_project.ProjectItems, "App_GlobalResources");
					if (appGlobalResItem == null)
						appGlobalResItem = _project.ProjectItems.AddFolder("App_GlobalResources", "");
					if (appGlobalResItem == null)
						return resFileName;

					var lastIndexOf = resFileName.LastIndexOf('\\');
					if (lastIndexOf < 0)
						return resFileName;

					resFileName = _project.FileName + @"App_GlobalResources" +
						resFileName.Substring(lastIndexOf, resFileName.Length - lastIndexOf);
				}

				// An existing file is truncated rather than appended to.
				using (var fs = new FileStream(resFileName, File.Exists(resFileName) ? FileMode.Truncate : FileMode.Create, FileAccess.Write, FileShare.Read))
				using (var sw = new BinaryWriter(fs, _encodingToWrite))
				{
					sw.Write(buffer, 0, length);
				}
			}
			catch (Exception)
			{
				resFileName = string.Empty;
			}

			return resFileName;
		}

		/// <summary>
		/// Walks backwards from the end of the code counting closing braces and returns the index
		/// of the third-to-last one, taken as the end of InitializeComponent. Index 0 is never
		/// examined, and fewer than three braces give 0.
		/// </summary>
		protected static int FindEndOfInitializeComponent(string code, int startIndex)
		{
			var end = 0;
			var eventSubscribeCounter = 0;

			for (var i = code.Length - 1; i > 0; i--)
			{
				if (code[i] == '}')
					eventSubscribeCounter++; //Occurs "}" but it is not guarantee that it the end of InitializeComponent procedure.

				if (eventSubscribeCounter != 3)
					continue;
				end = i; //Occurs safety "}" which is the end of InitializeComponent procedure (suppose that).
				break;
			}
			return end;
		}
		#endregion //ModifyImpl and ModifyReport

		#region Private fields and properties

		private readonly Project _project;

		private readonly Encoding _encodingToWrite;
		/// <summary>
		/// Not readonly, because the factory may OR in the forced-replacement result.
		/// </summary>
		private bool _replaceRpxReports;

		/// <summary>
		/// Replaced by ReplaceRpxReport with the newly added code item, together with _rpxFileName.
		/// </summary>
		private ProjectItem _rpxItem;
		private string _rpxFileName;

		/// <summary>
		/// Set by the constructor from the first child, possibly overridden by the factory
		/// overload, and cleared when the RPX is replaced.
		/// </summary>
		private ProjectItem _codeItem;
		private string _codeFileName;

		private readonly ServiceContainer _serviceContainer;
		private readonly IUIService _uiService;
		/// <summary>
		/// Set once from the rpx item; decides whether resources go to App_GlobalResources.
		/// </summary>
		private readonly bool _vsWebProject;
		#endregion

		#region Debug helpers

		/// <summary>
		/// Kept only in DEBUG builds, and does nothing without a UI service.
		/// </summary>
		[Conditional("DEBUG")]
		private void ShowMessageBox(string text, string caption)
		{
			if (_uiService != null)
				_uiService.ShowMessage(text, caption);
		}

		#endregion

	}
}
