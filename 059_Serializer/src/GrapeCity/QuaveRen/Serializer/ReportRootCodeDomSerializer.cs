namespace GrapeCity.QuaveRen.Serializer
{
	using System;
	using System.Resources;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.ComponentModel.Design;
	using System.ComponentModel.Design.Serialization;
	using System.CodeDom;
	using System.IO;
	using EnvDTE;
	using System.Xml;

	public partial class ReportRootCodeDomSerializer : CodeDomSerializer
	{
		/// <summary>
		/// Web projects read resources from this folder.
		/// </summary>
		private const string AppGlobalResources = "App_GlobalResources";
		private const string AppCode = "App_Code";

		private void CloseDocument(ProjectItem projectItem, vsSaveChanges saveChanges)
		{
			if (projectItem != null && projectItem.Document != null)
			{
				projectItem.Document.Close(saveChanges);
			}
		}

		/// <summary>
		/// Depth-first file search under path; returns an empty string, never null, when nothing
		/// matches or path does not exist.
		/// </summary>
		private static string FindFile(string path, string fileName)
		{
			string file = Path.Combine(path, fileName);
			if(File.Exists(file))
				return file;
			else
			{
				if(Directory.Exists(path))
				{
					foreach(string dir in Directory.GetDirectories(path))
					{
						string result = FindFile(dir, fileName);
						if(result != string.Empty)
							return result;
					}
				}
			}

			return string.Empty;
		}

		// if it is a web project, we need to figure out what the file name of the resource is.
		//
		// the file name is taken from the resourceFileName variable in InitializeComponent, or
		// derived just the same as w/ windows forms projects (frmPopups.resx)
		// 
		// web apps * require * the resx files to be in App_GlobalResources, so while deserializing
		// an alternate resource service is added that reads the resource strings from that resx file.
		public override object Deserialize(IDesignerSerializationManager manager, object codeObject)
		{
			CodeDomSerializer serializer = GetSerializer(manager);
			if (serializer == null)
				return null;

			object instance = null;

			// cast the code object to a type declaration
			CodeTypeDeclaration typeDeclaration = codeObject as CodeTypeDeclaration;

			// Windows projects use the normal resource service; only web projects are redirected
			// to the global resource file.
			if (!ProjectHelper.IsWebProject(manager))
			{
				// windows project (do it similar to before)
				instance = serializer.Deserialize(manager, typeDeclaration);

				// we need to call endInit on any components that were created during this initial create phase.
				IDesignerHost host = (((IComponent)instance).Site).GetService(typeof(IDesignerHost)) as IDesignerHost;
				// EndInit is called on every component in the container, not only the ones created
				// by this load.
				foreach (IComponent component in host.Container.Components)
				{
					if (component is ISupportInitialize)
					{
						(component as ISupportInitialize).EndInit();
					}
				}

				return instance;
			}
			else
			{
				// get the project item
				ProjectItem projectItem = GetProjectItem(manager);

				// now try to find the resource file name from within the codeobject
				string resourceFileName = GetResxFileName(typeDeclaration);

				// Falls back to the source file name with a .resx extension, e.g. Report1.cs gives
				// Report1.resx.
				if (resourceFileName == null || resourceFileName.Length == 0)
					resourceFileName = GetResxFileName(projectItem);

				string tempResourceFileName = resourceFileName;
				resourceFileName = Path.Combine(AppGlobalResources, resourceFileName);
				// The result is <project>\App_GlobalResources\<name>.resx.
				resourceFileName = Path.Combine(DTEHelper.GetFullPath(projectItem.ContainingProject), resourceFileName);

				// in some cases the resx may be placed without the App_GlobalResources folder
				// we need to find the file
				if (!File.Exists(resourceFileName))
				{
					string appGlobalPath = Path.Combine(DTEHelper.GetFullPath(projectItem.ContainingProject), AppGlobalResources);
					string file = FindFile(appGlobalPath, tempResourceFileName);
					// With no resource file found anywhere, deserialization goes ahead with the
					// default resource service.
					if(file == string.Empty)
						return serializer.Deserialize(manager, typeDeclaration);
					else
						resourceFileName = file;
				}

				// setup the alternate resource service
				IResourceService oldResourceService = manager.GetService(typeof(IResourceService)) as IResourceService;
				IServiceContainer serviceContainer = manager.GetService(typeof(IServiceContainer)) as IServiceContainer;
				// The resource service is swapped for the time of the load; the old one is put
				// back afterwards, even when the load fails.
				serviceContainer.RemoveService(typeof(IResourceService));

				ReportResourceService newResourceService = new ReportResourceService(resourceFileName, manager);
				serviceContainer.AddService(typeof(IResourceService), newResourceService);

				// deserialize
				try
				{
					instance = serializer.Deserialize(manager, typeDeclaration);
				}
				catch
				{
					// A failed load is swallowed and yields null so that the service swap is
					// always undone.
					instance = null;
				}

				// restore the old resource service
				serviceContainer.RemoveService(typeof(IResourceService));
				newResourceService.Dispose();
				serviceContainer.AddService(typeof(IResourceService), oldResourceService);

				return instance;
			}
		}

		private CodeMemberMethod FindInitializeMethod(CodeTypeDeclaration codeTypeDeclaration)
		{
			return FindMethod(codeTypeDeclaration, "InitializeComponent");
		}

		private CodeMemberMethod FindMethod(CodeTypeDeclaration codeTypeDeclaration, string methodName)
		{
			foreach (CodeTypeMember member in codeTypeDeclaration.Members)
			{
				if (member is CodeMemberMethod && member.Name == methodName)
					return member as CodeMemberMethod;
			}

			return null;
		}

		private CodeStatement FindVariableDeclaration(CodeStatementCollection statementCollection, string varName)
		{
			for (int inx = 0; inx < statementCollection.Count; inx++)
			{
				if (statementCollection[inx] is CodeVariableDeclarationStatement && (statementCollection[inx] as CodeVariableDeclarationStatement).Name == varName)
				{
					return statementCollection[inx];
				}
			}

			return null;
		}

		/// <summary>
		/// Finds or creates the App_GlobalResources folder and the report's resx in the project,
		/// and returns that project item.
		/// </summary>
		private ProjectItem ForceResourceProjectItem(IServiceProvider serviceProvider)
		{
			ProjectItem projectItem = GetProjectItem(serviceProvider);
			string resourceFileName = GetResxFileName(projectItem);
			Project project = projectItem.ContainingProject;

			// we need to make sure there is an App_GlobalResources folder
			// first make sure the folder exists
			ProjectItem folderProjectItem = DTEHelper.GetProjectItem(project.ProjectItems, AppGlobalResources);
			if (folderProjectItem == null)
				folderProjectItem = project.ProjectItems.AddFolder(AppGlobalResources, Constants.vsProjectItemKindPhysicalFolder);

			ProjectItem resourceProjectItem = DTEHelper.FindProjectItem(folderProjectItem, resourceFileName);

			// Setup the name to be the FULL source file path with extension replaced
			// with resx and the root of the project Path.Combined with it
			string sourceFullPath = DTEHelper.GetPropertyValue(projectItem, "FullPath");
			string sourceFileDirectory = GetSourceFileDirectory(sourceFullPath, DTEHelper.GetFileName(projectItem));
			string globalResourcePath = DTEHelper.GetFullPath(folderProjectItem);
			if (sourceFileDirectory != null && string.Empty != sourceFileDirectory)
			{
				string fullPathResourceCreation = Path.Combine(globalResourcePath, sourceFileDirectory);
				if (!Directory.Exists(fullPathResourceCreation))
				{
					Directory.CreateDirectory(fullPathResourceCreation);
				}
				resourceFileName = sourceFileDirectory + resourceFileName;
			}

			// if the project item is null, we have to create a file from scratch
			if (resourceProjectItem == null)
			{
				resourceFileName = Path.Combine(globalResourcePath, resourceFileName);

				// create the file
				FileStream fs = File.Create(resourceFileName);
				fs.Close();

				// add the project item
				resourceProjectItem = folderProjectItem.ProjectItems.AddFromFile(resourceFileName);
			}

			// close the document so we do not have locks
			CloseDocument(resourceProjectItem, vsSaveChanges.vsSaveChangesNo);

			// return the resource file name and project item for the use downstream
			return resourceProjectItem;
		}

		// retrieve the project item from the service provider handed to the serializer
		private ProjectItem GetProjectItem(IServiceProvider serviceProvider)
		{
			return serviceProvider.GetService(typeof(ProjectItem)) as ProjectItem;
		}

		// given the projectItem, find out what the resx file name is
		private string GetResxFileName(ProjectItem projectItem)
		{
			string fileName = DTEHelper.GetFileName(projectItem);
			return Path.ChangeExtension(fileName, "resx");
		}

		private string GetResxFileName(CodeTypeDeclaration typeDeclaration)
		{
			// find the initialize method
			CodeMemberMethod method = this.FindInitializeMethod(typeDeclaration);
			if (method == null)
				return string.Empty;

			// find the resourceFileName variable declaration
			CodeVariableDeclarationStatement resourceFileNameVar = this.FindVariableDeclaration(method.Statements, "resourceFileName") as CodeVariableDeclarationStatement;
			if (resourceFileNameVar == null)
				return string.Empty;

			// get the file name out of the variable declaration
			CodePrimitiveExpression fileName = resourceFileNameVar.InitExpression as CodePrimitiveExpression;
			if (fileName == null)
				return string.Empty;

			//  down to the last chance here. We have a code primitive expression so we have a chance to get the file name...
			if (!(fileName.Value is string))
				return string.Empty;

			// we are finally there, return the file name!
			return fileName.Value as string;
		}

		/// <summary>
		/// The serializer type named by Component's root serializer attribute is resolved through
		/// the designer host, so it loads from the designer's context.
		/// </summary>
		private CodeDomSerializer GetSerializer(IDesignerSerializationManager manager)
		{
			// get the type descriptor
			RootDesignerSerializerAttribute serializerAttribute = TypeDescriptor.GetAttributes(typeof(Component))[typeof(RootDesignerSerializerAttribute)] as RootDesignerSerializerAttribute;
			if (serializerAttribute == null)
				return null;

			// get the designer host
			IDesignerHost host = manager.GetService(typeof(IDesignerHost)) as IDesignerHost;
			if (host == null)
				return null;

			// using the designer host get the serializer
			Type serializerType = host.GetType(serializerAttribute.SerializerTypeName);
			if (serializerType == null)
				return null;

			return Activator.CreateInstance(serializerType) as CodeDomSerializer;
		}

		/// <summary>
		/// Inserts a "resources" declaration at the top of InitializeComponent; returns false when
		/// nothing was changed.
		/// </summary>
		private bool PatchResourceStatements(CodeTypeDeclaration typeDeclaration, string resourceType, bool webProject)
		{
			if (typeDeclaration == null)
				return false;

			// find the initalize method
			CodeMemberMethod method = this.FindInitializeMethod(typeDeclaration);
			if (method == null)
				return false;

			// find the resources variable declaration statement
			CodeVariableDeclarationStatement resourcesVar = this.FindVariableDeclaration(method.Statements, "resources") as CodeVariableDeclarationStatement;
			// In a non-web project an existing declaration is kept and nothing is inserted.
			if (resourcesVar != null)
			{
				// if this is a web project, remove the existing initialization and declaration statements
				// to be replaced with a generic ComponentResourceManager in the logic below
				if (webProject)
				{
					method.Statements.Remove(resourcesVar);
				}
				else
				{
					// this is not a web project, so early out of this method
					return false;
				}
			}

			// create the resource sttatement and insert it at the beginning of the statement collection
			const string realResourceManager = "System.Resources.ResourceManager";
			const string webResourceManager = "System.ComponentModel.ComponentResourceManager";
			CodeVariableDeclarationStatement resourcesStatement = new CodeVariableDeclarationStatement(
				webProject ? webResourceManager : realResourceManager,
				"resources",
				new CodeObjectCreateExpression(
					webProject ? webResourceManager : realResourceManager,
					new CodeTypeOfExpression(resourceType)
				)
			);
			method.Statements.Insert(0, resourcesStatement);
			return true;
		}

		public override object Serialize(IDesignerSerializationManager manager, object value)
		{
			// this method calls a private overload
			return this.Serialize(manager, value, null);
		}

		/// <summary>
		/// Keeps the first node for each non-empty name attribute and removes later ones; returns
		/// true when the file changed and needs saving.
		/// </summary>
		private static bool RemoveDuplicateNodes(XmlDocument doc, string tagName)
		{
			// Remove duplicate nodes. This is not a general cleanup of compiler
			// error, just of items that the user could not remove with the main API
			HashSet<string> attributes = new HashSet<string>();
			List<XmlNode> removedNodes = new List<XmlNode>();
			XmlNodeList nodes = doc.GetElementsByTagName(tagName);
			foreach (XmlNode n in nodes)
			{
				if (n.Attributes != null)
				{
					XmlAttribute att = n.Attributes["name"];
					if (att != null && !string.IsNullOrEmpty(att.Value))
					{
						if (!attributes.Add(att.Value))
						{
							removedNodes.Add(n);
						}
					}
				}
			}

			foreach (XmlNode n in removedNodes)
			{
				if (n.ParentNode != null)
				{
					n.ParentNode.RemoveChild(n);
				}
			}

			// Do we need to save the resx file?
			return (removedNodes.Count > 0);
		}

		/// <summary>
		/// Places each declaration straight before the new-object assignments to it; the remaining
		/// statements follow in their original order.
		/// </summary>
		private CodeStatementCollection OrderInitializeStatements(CodeStatementCollection col)
		{
			CodeStatementCollection newList = new CodeStatementCollection();

			foreach (CodeStatement s in col)
			{
				var decl = s as CodeVariableDeclarationStatement;
				if (decl != null)
				{
					// found a variable declaration, search for an assignment that relies on it
					newList.Add(decl);
					foreach (CodeStatement v in col)
					{
						var assign = v as CodeAssignStatement;
						if (assign != null &&
							assign.Left is CodeVariableReferenceExpression &&
							assign.Right is CodeObjectCreateExpression &&
							((CodeVariableReferenceExpression)assign.Left).VariableName == decl.Name)
						{
							newList.Add(assign);
						}
					}
				}
			}

			// The leftover statements are added at the end because we cannot
			// easily distinguish between items that rely on variable names
			foreach (CodeStatement s in col)
			{
				if (!newList.Contains(s))
				{
					newList.Add(s);
				}
			}

			return newList;
		}

		private string GetSourceFileDirectory(string sourceFullPath, string codeFileName)
		{
			// User does not appear to be using the web site project...
			if (sourceFullPath == null)
			{
				return null;
			}

			// User is using Web Site Projects!
			// Look for the App_Code section of the string, we want the result
			// of the substring to extract relative pathing from the raw source file path
			// That means that the final source file directory should always be based off
			// the rules within App_Code
			int appCodeEndIndex = -1;
			// The search is case-sensitive and takes the first occurrence anywhere in the path.
			int inx = sourceFullPath.IndexOf(AppCode);
			if (inx == -1)
			{
				// user does not have a structure with App_Code, but might have steup up global
				return null;
			}

			// Get the starting point to skip App_Code + the next character set
			// we do not want the leading path '\' or '/'
			appCodeEndIndex = inx + AppCode.Length;

			// We want the substring after the App_code/
			if (appCodeEndIndex >= sourceFullPath.Length + 1)
			{
				return null;
			}

			// Get the substring
			string substring = sourceFullPath.Substring(appCodeEndIndex + 1);

			// Make sure the substring ens with whatever code file is being serialized
			// Eliminate the code file name from the path.
			substring = substring.Replace(codeFileName, string.Empty);

			// Return the relative path to App_Code
			return substring;
		}
	}
}
