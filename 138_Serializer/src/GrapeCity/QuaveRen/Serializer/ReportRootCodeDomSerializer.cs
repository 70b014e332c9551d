/*
 * Root CodeDOM serializer for report designers hosted in Visual Studio. It delegates to the
 * default root serializer for Component and adds project plumbing around it: before loading it
 * registers a CodeDomPackageService and may build the project. For web projects it swaps in a
 * ReportResourceService pointed at a .resx under App_GlobalResources during both load and save,
 * and patches the generated resources variable. After saving it reorders InitializeComponent
 * statements and, for section reports, watches the running document table so the next save strips
 * duplicate data entries from the file's dependent .resx files.
 */
using System;
using System.CodeDom;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.IO;
using System.Linq;
using EnvDTE;
using GrapeCity.QuaveRen;
using GrapeCity.QuaveRen.Design.ArDesigner;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using System.Collections.Generic;
using System.Text;
using System.Xml;

namespace GrapeCity.QuaveRen.Serializer
{
	public class ReportRootCodeDomSerializer : CodeDomSerializer
	{
		/// <summary>
		/// Keyed by the full path of the report's source file; a later Serialize of the same file
		/// replaces the entry.
		/// </summary>
		private readonly IDictionary<string, ProjectItemInfo> _projectItems = new Dictionary<string, ProjectItemInfo>();
		/// <summary>
		/// Subscribes to the running document table as soon as this serializer is created.
		/// </summary>
		private readonly DocumentEvents _documentEvents = new DocumentEvents();

		private const string AppGlobalResources = "App_GlobalResources";
		private const string AppCode = "App_Code";

		private void CloseDocument(ProjectItem projectItem, vsSaveChanges saveChanges)
		{
			if (projectItem != null && projectItem.Document != null)
				projectItem.Document.Close(saveChanges);
		}

		/// <summary>
		/// Depth-first search: a file directly under path wins, otherwise the first match in
		/// subfolders in enumeration order. Returns string.Empty when nothing is found or path does
		/// not exist.
		/// </summary>
		private static string FindFile(string path, string fileName)
		{
			string fullFileName = Path.Combine(path, fileName);
			if (File.Exists(fullFileName))
				return fullFileName;
			if (!Directory.Exists(path))
				return string.Empty;
			foreach (string subpath in Directory.GetDirectories(path))
			{
				string filename = FindFile(subpath, fileName);
				if (filename != string.Empty)
					return filename;
			}
			return string.Empty;
		}

		/// <summary>
		/// Replaces any earlier ICodeDomPackageService with one bound to this DTE and saves all
		/// open documents. It then builds when a fixed assembly file is missing from the first
		/// active project's output folder, which is the project folder combined with OutputPath.
		/// With no active project it stops after saving.
		/// </summary>
		private static void InitService(_DTE dte, IServiceContainer container)
		{
			ICodeDomPackageService svc = new CodeDomPackageService(dte);
			container.RemoveService(typeof(ICodeDomPackageService));
			container.AddService(typeof(ICodeDomPackageService), svc);
			dte.Documents.SaveAll();
			var projects = (Array)dte.ActiveSolutionProjects;
			if (projects.Length == 0)
				return;
			Project activeProject = (Project)projects.GetValue(0);
			string outPath = activeProject.ConfigurationManager.ActiveConfiguration.Properties.Item("OutputPath").Value.ToString();
			if (!File.Exists(Path.Combine(Path.Combine(activeProject.Properties.Item("FullPath").Value.ToString(), outPath), "GrapeCity.QuaveRen.dll")))
				svc.BuildProject();
		}

		/// <summary>
		/// Non-web projects are loaded directly; web projects read resources from
		/// App_GlobalResources, so the resource service is swapped for the duration of the load.
		/// </summary>
		public override object Deserialize(IDesignerSerializationManager manager, object codeObject)
		{
			var baseSerializer = GetSerializer(manager);
			if (baseSerializer == null)
				return null;
			// The DTE may be registered under either _DTE or DTE.
			var dte = (manager.GetService(typeof(_DTE)) as _DTE) ?? manager.GetService(typeof(DTE)) as _DTE;
			var container = (IServiceContainer)manager.GetService(typeof(IServiceContainer));
			ProjectItem projectItem = GetProjectItem(manager);
			try
			{
				// Errors here, including a missing DTE, are ignored so loading continues.
				InitService(dte, container);
			}
			catch { }
			object obj = null;
			if (!ProjectHelper.IsWebProject(manager))
			{
				obj = baseSerializer.Deserialize(manager, codeObject);
				try
				{
#pragma warning disable CS0618 // Type or member is obsolete
                    SectionReport sectionReport = obj as SectionReport;
#pragma warning restore CS0618 // Type or member is obsolete
                    if (sectionReport != null)
					{
						string directoryName = Path.GetDirectoryName(DTEHelper.GetFullPath(projectItem));
						// The trailing backslash makes the URI a folder, so relative resource
						// paths resolve inside it instead of beside it.
						if (!directoryName.EndsWith(@"\"))
							directoryName += @"\";
						if (Uri.TryCreate(directoryName, UriKind.RelativeOrAbsolute, out Uri baseUri))
							sectionReport.ResourceLocator.BaseUri = baseUri;
					}
				}
				catch
				{
				}
				// Ends initialization for every sited component that supports ISupportInitialize.
				if (((IComponent)obj).Site.GetService(typeof(IDesignerHost)) is IDesignerHost designerHost)
				{
					foreach (var obj2 in designerHost.Container.Components)
					{
						if (obj2 is ISupportInitialize supportInitialize)
							supportInitialize.EndInit();
					}
				}
				return obj;
			}
			CodeTypeDeclaration codeTypeDeclaration = codeObject as CodeTypeDeclaration;
			// Prefers the name in the resourceFileName variable of InitializeComponent, else the
			// source file name with a .resx extension, e.g. Report1.cs gives Report1.resx.
			string resxFileName = GetResxFileName(codeTypeDeclaration);
			if (string.IsNullOrEmpty(resxFileName))
				resxFileName = GetResxFileName(projectItem);
			var fileName = resxFileName;
			resxFileName = Path.Combine(AppGlobalResources, resxFileName);
			resxFileName = Path.Combine(DTEHelper.GetFullPath(projectItem.ContainingProject), resxFileName);
			// Looks first at App_GlobalResources\Report1.resx in the project folder, then anywhere
			// beneath App_GlobalResources; if neither exists the default resource service is used.
			if (!File.Exists(resxFileName))
			{
				string name = FindFile(Path.Combine(DTEHelper.GetFullPath(projectItem.ContainingProject), AppGlobalResources), fileName);
				if (name == string.Empty)
				{
					obj = baseSerializer.Deserialize(manager, codeObject);
					return obj;
				}
				resxFileName = name;
			}
			var resourceService = manager.GetService(typeof(IResourceService)) as IResourceService;
			container.RemoveService(typeof(IResourceService));
			// The manager is passed as service provider so the writer can reach the multitargeting
			// service.
			var reportResourceService = new ReportResourceService(resxFileName, manager);
			container.AddService(typeof(IResourceService), reportResourceService);
			// The original resource service is put back and the temporary one disposed whether or
			// not loading succeeds; a failed load returns null.
			try
			{
				obj = baseSerializer.Deserialize(manager, codeTypeDeclaration);
			}
			catch
			{
				obj = null;
			}
			finally
			{
				container.RemoveService(typeof(IResourceService));
				reportResourceService.Dispose();
				container.AddService(typeof(IResourceService), resourceService);
			}
			return obj;
		}

		private CodeMemberMethod FindInitializeMethod(CodeTypeDeclaration codeTypeDeclaration)
		{
			return codeTypeDeclaration.FindMethod("InitializeComponent");
		}

		/// <summary>
		/// Makes sure a .resx for the report exists in the project: the first item FindProjectItem
		/// returns from the top-level items, otherwise an empty file created beside the source file
		/// and added to the same collection. Its editor, if open, is closed with changes saved.
		/// </summary>
		private ProjectItem ForceResourceProjectItem(IServiceProvider serviceProvider)
		{
			var projectItem = GetProjectItem(serviceProvider);
			if (projectItem == null)
				return null;
			string fileName = GetResxFileName(projectItem);
			var resxFolderProjectItem = projectItem.ContainingProject.ProjectItems.OfType<ProjectItem>().Select(x => DTEHelper.FindProjectItem(x, fileName)).FirstOrDefault(x => x != null);
			if (resxFolderProjectItem == null)
			{
				fileName = Path.ChangeExtension(DTEHelper.GetFullPath(projectItem), "resx");
				File.Create(fileName).Close();
				resxFolderProjectItem = projectItem.Collection.AddFromFile(fileName);
			}
			CloseDocument(resxFolderProjectItem, vsSaveChanges.vsSaveChangesYes);
			return resxFolderProjectItem;
		}

		/// <summary>
		/// Web counterpart: ensures App_GlobalResources exists and holds the report's .resx,
		/// mirroring any folder path below App_Code. Example: App_Code\Reports\R1.cs gives
		/// App_GlobalResources\Reports\R1.resx, with the Reports folder created on disk if missing.
		/// The lookup for an existing item uses the bare file name before the subfolder is
		/// prefixed.
		/// </summary>
		private ProjectItem ForceWebResourceProjectItem(IServiceProvider serviceProvider)
		{
			var projectItem = GetProjectItem(serviceProvider);
			string fileName = GetResxFileName(projectItem);
			var project = projectItem.ContainingProject;
			var resxFolderProjectItem = DTEHelper.GetProjectItem(project.ProjectItems, AppGlobalResources) ?? project.ProjectItems.AddFolder(AppGlobalResources, "");
			var resxProjectItem = DTEHelper.FindProjectItem(resxFolderProjectItem, fileName);
			var base_dir = DTEHelper.GetFullPath(projectItem);
			base_dir = GetSourceFileDirectory(base_dir, DTEHelper.GetFileName(projectItem));
			var path = DTEHelper.GetFullPath(resxFolderProjectItem);

			if (!string.IsNullOrEmpty(base_dir))
			{
				var directory = Path.Combine(path, base_dir);
				if (!Directory.Exists(directory))
				{
					Directory.CreateDirectory(directory);
				}

				fileName = base_dir + fileName;
			}

			if (resxProjectItem == null)
			{
				fileName = Path.Combine(path, fileName);
				File.Create(fileName).Close();
				resxProjectItem = resxFolderProjectItem.ProjectItems.AddFromFile(fileName);
			}
			CloseDocument(resxProjectItem, vsSaveChanges.vsSaveChangesYes);
			return resxProjectItem;
		}

		private ProjectItem GetProjectItem(IServiceProvider serviceProvider)
		{
			return serviceProvider.GetService(typeof(ProjectItem)) as ProjectItem;
		}

		private string GetResxFileName(ProjectItem projectItem)
		{
			return Path.ChangeExtension(DTEHelper.GetFileName(projectItem), "resx");
		}

		/// <summary>
		/// Returns string.Empty unless InitializeComponent declares resourceFileName initialized
		/// with a string literal.
		/// </summary>
		private string GetResxFileName(CodeTypeDeclaration typeDeclaration)
		{
			CodeMemberMethod initializeMethod = FindInitializeMethod(typeDeclaration);
			if (initializeMethod == null)
				return string.Empty;
			CodeVariableDeclarationStatement variableDeclaration = initializeMethod.Statements.FindVariableDeclaration("resourceFileName");
			if (variableDeclaration == null)
				return string.Empty;
			if (!(variableDeclaration.InitExpression is CodePrimitiveExpression codePrimitiveExpression))
				return string.Empty;
			if (!(codePrimitiveExpression.Value is string))
				return string.Empty;
			return codePrimitiveExpression.Value as string;
		}

		/// <summary>
		/// Resolves the root serializer type named by the RootDesignerSerializerAttribute on
		/// Component through the designer host and creates a fresh instance; returns null if any
		/// step fails.
		/// </summary>
		private CodeDomSerializer GetSerializer(IDesignerSerializationManager manager)
		{
			var attribute = TypeDescriptor.GetAttributes(typeof(Component))[typeof(RootDesignerSerializerAttribute)] as RootDesignerSerializerAttribute;
			if (attribute == null)
				return null;
			var designerHost = manager.GetService(typeof(IDesignerHost)) as IDesignerHost;
			if (designerHost == null)
				return null;
			Type type = designerHost.GetType(attribute.SerializerTypeName);
			if (type == null)
				return null;
			return Activator.CreateInstance(type) as CodeDomSerializer;
		}

		/// <summary>
		/// Inserts a resources declaration at the top of InitializeComponent. A non-web result that
		/// already declares resources is left as is and false is returned; a web result has it
		/// replaced with a ComponentResourceManager. Example: resourceType Resources.Report1 gives
		/// new ComponentResourceManager(typeof(Resources.Report1)).
		/// </summary>
		private bool PatchResourceStatements(CodeTypeDeclaration typeDeclaration, string resourceType, bool webProject)
		{
			if (typeDeclaration == null)
				return false;
			CodeMemberMethod initializeMethod = FindInitializeMethod(typeDeclaration);
			if (initializeMethod == null)
				return false;
			CodeVariableDeclarationStatement variableDeclaration = initializeMethod.Statements.FindVariableDeclaration("resources");
			if (variableDeclaration != null)
			{
				if (webProject)
					initializeMethod.Statements.Remove(variableDeclaration);
				else
					return false;
			}
			var type = webProject ?
				"System.ComponentModel.ComponentResourceManager" :
				"System.Resources.ResourceManager";
			var declaration = new CodeVariableDeclarationStatement(type, "resources", new CodeObjectCreateExpression(type, new CodeTypeOfExpression(resourceType)));
			initializeMethod.Statements.Insert(0, declaration);
			return true;
		}

		public override object Serialize(IDesignerSerializationManager manager, object value)
		{
			return Serialize(manager, value, null);
		}

		/// <summary>
		/// converterFileName overrides the project item's file name when building the web resource
		/// type name.
		/// </summary>
		public object Serialize(IDesignerSerializationManager manager, object value, string converterFileName)
		{
			var obj = (IComponent)value;
			var service = manager.GetService(typeof(InheritanceService)) as InheritanceService;
			// Inherited components are removed so the base serializer skips them, walking
			// backwards because each removal shifts later indices; they are added back after
			// serialization.
			if (service != null && ((IComponent)value).Site != null)
			{
				for (int i = obj.Site.Container.Components.Count - 1; i >= 0; i--)
				{
					var component = obj.Site.Container.Components[i];
					if (service.GetInheritanceAttribute(component).InheritanceLevel != InheritanceLevel.NotInherited)
					{
						obj.Site.Container.Remove(component);
					}
				}
			}

			object results = null;
			var projectItem = GetProjectItem(manager);
			string codeFileName = converterFileName;
			if (string.IsNullOrEmpty(codeFileName) && projectItem != null)
				codeFileName = DTEHelper.GetFileName(projectItem);
			CodeDomSerializer serializer = GetSerializer(manager);
			if (serializer == null)
				return null;
			var wrapper = SectionReportWrapper.FromObject(value);
			bool webProject = ProjectHelper.IsWebProject(manager);
			if (!webProject)
			{
				ForceResourceProjectItem(manager);
				// IsSerializing lets ReportCodeDomSerializer add the MasterReport assignment
				// during this pass.
				wrapper.IsSerializing = true;
				results = serializer.Serialize(manager, value);
				wrapper.IsSerializing = false;
				if (wrapper != null)
				{
					CodeTypeDeclaration typeDeclaration = results as CodeTypeDeclaration;
					// Non-web resources are typed by the wrapper's Name.
					if (typeDeclaration != null)
						PatchResourceStatements(typeDeclaration, wrapper.Name, false);
				}
			}
			else
			{
				var container = manager.GetService(typeof(IServiceContainer)) as IServiceContainer;
				if (container == null)
					return null;
				var resourceService = manager.GetService(typeof(IResourceService)) as IResourceService;
				if (resourceService != null)
					container.RemoveService(typeof(IResourceService));
				// The writer targets the .resx that ForceWebResourceProjectItem ensures, so
				// resources go to App_GlobalResources.
				var reportResourceService = new ReportResourceService(DTEHelper.GetFullPath(ForceWebResourceProjectItem(manager)), manager);
				container.AddService(typeof(IResourceService), reportResourceService);
				try
				{
					wrapper.IsSerializing = true;
					results = serializer.Serialize(manager, value);
					wrapper.IsSerializing = false;
					CodeTypeDeclaration typeDeclaration = results as CodeTypeDeclaration;
					if (typeDeclaration != null)
						PatchResourceStatements(typeDeclaration, "Resources." + Path.GetFileNameWithoutExtension(codeFileName), webProject);
				}
				catch
				{
					// The flag is reset before rethrowing so later passes do not see a stale
					// value.
					wrapper.IsSerializing = false;
					throw;
				}
				finally
				{
					// The original resource service is restored only if one existed.
					container.RemoveService(typeof(IResourceService));
					reportResourceService.Dispose();
					if (resourceService != null)
						container.AddService(typeof(IResourceService), resourceService);
				}
			}
			service?.AddInheritedComponents(obj, obj.Site.Container);
			if (results != null)
			{
				// Rewrites InitializeComponent so each local declaration is followed by the
				// assignments that create its object, ahead of all other statements.
				var statements = FindInitializeMethod((CodeTypeDeclaration)results)?.Statements;
				if (statements != null)
				{
					var ordered_statements = OrderInitializeStatements(statements);
					statements.Clear();
					statements.AddRange(ordered_statements);
				}
			}
			bool isSectionReport = false;
			try { isSectionReport = IsSectionReport(value); } catch { }
			// Only section reports with an open document are tracked for the post-save .resx
			// cleanup; a failing type check counts as not a section report.
			if (projectItem?.Document != null && isSectionReport)
			{
				var filePath = DTEHelper.GetFullPath(projectItem);

				var info = _projectItems[filePath] = new ProjectItemInfo(this, projectItem);
				_documentEvents.Saved += info.OnDocumentSaved;
			}
			return results;
		}

		/// <summary>
		/// Forwards running document table save notifications as the saved document's moniker; the
		/// other callbacks only acknowledge.
		/// </summary>
		private class DocumentEvents : IVsRunningDocTableEvents
		{
			private readonly RunningDocumentTable _rdt;

			internal DocumentEvents()
			{
				_rdt = new RunningDocumentTable();
				_rdt.Advise(this);
			}

			public event Action<string> Saved;

			public int OnAfterSave(uint docCookie)
			{
				if (Saved != null)
				{
					var path = _rdt.GetDocumentInfo(docCookie).Moniker;

					Saved(path);
				}
				
				return VSConstants.S_OK;
			}
			
			#region Not needed callbacks

			public int OnAfterFirstDocumentLock(uint docCookie, uint dwRDTLockType, uint dwReadLocksRemaining, uint dwEditLocksRemaining)
			{
				return VSConstants.S_OK;
			}

			public int OnBeforeLastDocumentUnlock(uint docCookie, uint dwRDTLockType, uint dwReadLocksRemaining, uint dwEditLocksRemaining)
			{
				return VSConstants.S_OK;
			}

			public int OnAfterAttributeChange(uint docCookie, uint grfAttribs)
			{
				return VSConstants.S_OK;
			}

			public int OnBeforeDocumentWindowShow(uint docCookie, int fFirstShow, IVsWindowFrame pFrame)
			{
				return VSConstants.S_OK;
			}

			public int OnAfterDocumentWindowHide(uint docCookie, IVsWindowFrame pFrame)
			{
				return VSConstants.S_OK;
			}
			#endregion
		}

		/// <summary>
		/// Links a save notification back to this serializer's dictionary of tracked items.
		/// </summary>
		private class ProjectItemInfo
		{
			private readonly ReportRootCodeDomSerializer _serializer;
			private readonly ProjectItem _projectItem;
			
			public ProjectItemInfo(ReportRootCodeDomSerializer serializer, ProjectItem projectItem)
			{
				_serializer = serializer;
				_projectItem = projectItem;
			}

			/// <summary>
			/// Every subscribed handler reacts to a save of any registered path: it unsubscribes
			/// itself and cleans the item registered under the saved path, so each registration
			/// acts at most once.
			/// </summary>
			public void OnDocumentSaved(string filePath)
			{
				ProjectItemInfo info;
				if (_serializer._projectItems.TryGetValue(filePath, out info))
				{
					_serializer._documentEvents.Saved -= OnDocumentSaved;
					_serializer.OnDocumentSavedImpl(info._projectItem);
				}
			}
		}

		/// <summary>
		/// For each dependent .resx of the saved item, removes repeated data entries and rewrites
		/// the file only when something was removed.
		/// </summary>
		private void OnDocumentSavedImpl(EnvDTE.ProjectItem projectItem)
		{
			foreach (ProjectItem childProjectItem in projectItem.ProjectItems)
			{
				var fileName = childProjectItem.FileNames[0];
				if (!string.IsNullOrEmpty(fileName) &&
					fileName.EndsWith(".resx", StringComparison.InvariantCultureIgnoreCase) && File.Exists(fileName))
				{
					var encoding = Encoding.UTF8;
					var document = new XmlDocument();
					using (var stream = new FileStream(fileName, FileMode.Open))
					using (var reader = new StreamReader(stream, true))
					{
						// Peek forces byte-order-mark detection so CurrentEncoding reports the
						// file's encoding, which is reused when writing.
						reader.Peek();
						encoding = reader.CurrentEncoding;
						using (var xml_reader = XmlReader.Create(reader))
							document.Load(xml_reader);
					}

					if (RemoveDuplicateNodes(document, "data"))
					{
						using (var writer = XmlWriter.Create(fileName, new XmlWriterSettings
						{
							OmitXmlDeclaration = false,
							Indent = true,
							IndentChars = "  ",
							NewLineHandling = NewLineHandling.None,
							Encoding = encoding
						}))
						{
							document.Save(writer);
						}
					}
				}
			}
		}

		private static bool IsSectionReport(object value) => value is SectionReport;

		/// <summary>
		/// Keeps the first element of each name and collects later ones; elements without a
		/// non-empty name are ignored. Removal happens after the scan because the element list is
		/// live. E.g. data names a, b, a remove the third element and return true.
		/// </summary>
		private static bool RemoveDuplicateNodes(XmlDocument doc, string tagName)
		{
			var set = new HashSet<string>();
			var list = new List<XmlNode>();

			foreach (XmlNode node in doc.GetElementsByTagName(tagName))
			{
				if (node.Attributes == null)
					continue;
				var attr = node.Attributes["name"];
				if (attr == null || string.IsNullOrEmpty(attr.Value))
					continue;
				if (!set.Add(attr.Value))
				{
					list.Add(node);
				}
			}

			foreach (var node in list)
			{
				if (node.ParentNode != null)
					node.ParentNode.RemoveChild(node);
			}

			return list.Count > 0;
		}

		/// <summary>
		/// Output: for each local declaration in order, the declaration then every assignment of a
		/// new object to that variable; then the remaining statements in their original order.
		/// Example: this.x = 1; Foo v; v = new Foo(); gives Foo v; v = new Foo(); this.x = 1.
		/// </summary>
		private CodeStatementCollection OrderInitializeStatements(CodeStatementCollection col)
		{
			CodeStatementCollection codeStatementCollection = new CodeStatementCollection();
			foreach (object obj in col)
			{
				CodeVariableDeclarationStatement codeVariableDeclarationStatement = ((CodeStatement)obj) as CodeVariableDeclarationStatement;
				if (codeVariableDeclarationStatement != null)
				{
					codeStatementCollection.Add(codeVariableDeclarationStatement);
					foreach (object obj2 in col)
					{
						CodeAssignStatement codeAssignStatement = ((CodeStatement)obj2) as CodeAssignStatement;
						if (codeAssignStatement != null)
						{
							CodeVariableReferenceExpression codeVariableReferenceExpression = codeAssignStatement.Left as CodeVariableReferenceExpression;
							if (codeVariableReferenceExpression != null && codeAssignStatement.Right is CodeObjectCreateExpression && codeVariableReferenceExpression.VariableName == codeVariableDeclarationStatement.Name)
							{
								codeStatementCollection.Add(codeAssignStatement);
							}
						}
					}
				}
			}
			foreach (CodeStatement codeStatement in col)
			{
				if (!codeStatementCollection.Contains(codeStatement))
				{
					codeStatementCollection.Add(codeStatement);
				}
			}
			return codeStatementCollection;
		}

		/// <summary>
		/// Returns the part of the path after App_Code and its separator with the file name
		/// removed, e.g. C:\Site\App_Code\Reports\R1.cs with R1.cs gives Reports\; null when there
		/// is no App_Code segment.
		/// </summary>
		private string GetSourceFileDirectory(string sourceFullPath, string codeFileName)
		{
			if (sourceFullPath == null)
				return null;
			int startIndex = sourceFullPath.IndexOf(AppCode);
			if (startIndex == -1)
				return null;
			int startPath = startIndex + AppCode.Length;
			if (startPath >= sourceFullPath.Length + 1)
				return null;
			return sourceFullPath.Substring(startPath + 1).Replace(codeFileName, string.Empty);
		}
	}
}
