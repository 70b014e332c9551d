/*
 * Designer serializer for report root classes in the IDE, working through EnvDTE. Deserialize
 * resolves the serializer type named by the RootDesignerSerializerAttribute registered on
 * Component and delegates to it. Before delegating, it registers an ICodeDomPackageService and
 * builds the first active project if that project's output lacks the document assembly. Non-web
 * results get EndInit on their components. Web projects get a ReportResourceService bound to the
 * resx under App_GlobalResources for the duration of the call.
 */
using EnvDTE;
using GrapeCity.QuaveRen.Design.ArDesigner;
using System;
using System.CodeDom;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.IO;
using System.Linq;
using System.Xml;

namespace GrapeCity.QuaveRen.Serializer
{
  public partial class ReportRootCodeDomSerializer : CodeDomSerializer
  {
    /// <summary>
    /// Folder under the project root where web projects keep resx files; it is searched on load and
    /// created as a project item when missing.
    /// </summary>
    private const string AppGlobalResources = "App_GlobalResources";
    /// <summary>
    /// Marker that GetSourceFileDirectory looks for in a source path to find the sub-folder that
    /// the resx path mirrors.
    /// </summary>
    private const string AppCode = "App_Code";

    /// <summary>
    /// Does nothing when the item is null or has no open document.
    /// </summary>
    private void CloseDocument(ProjectItem projectItem, vsSaveChanges saveChanges)
    {
      if (projectItem != null)
      {
        if (projectItem.Document != null)
        {
          projectItem.Document.Close(saveChanges);
        }
      }
    }

    /// <summary>
    /// Depth-first search that returns the first path found, trying the folder itself before its
    /// subfolders in the order Directory.GetDirectories lists them. An empty string means not
    /// found, including when the folder does not exist.
    /// </summary>
    private static string FindFile(string path, string fileName)
    {
      var fullPath = Path.Combine(path, fileName);
      if (File.Exists(fullPath))
        return fullPath;

      if (Directory.Exists(path))
      {
        foreach (var next in Directory.GetDirectories(path))
        {
          var nextPath = FindFile(next, fileName);
          if (nextPath != string.Empty)
            return nextPath;
        }
      }

      return string.Empty;
    }

    private static void InitService(DTE dte, IServiceContainer container)
    {
      var codeDomPackageService = new CodeDomPackageService(dte);

      // Any earlier registration is removed first so the container never holds two entries for the
      // service type.
      container.RemoveService(typeof(ICodeDomPackageService));
      container.AddService(typeof(ICodeDomPackageService), codeDomPackageService);

      // use saved data if possible
      dte.Documents.SaveAll();
      var activeSolutionProjects = (Array)dte.ActiveSolutionProjects;
      // With no active project the service stays registered and the build check is skipped.
      if (activeSolutionProjects.Length == 0)
        return;

      // Only the first active project is checked; its output path is taken relative to its
      // FullPath property.
      var ddProject = (Project)activeSolutionProjects.GetValue(0);
      var outputPath = ddProject.ConfigurationManager.ActiveConfiguration.Properties.Item("OutputPath").Value.ToString();

      if (!File.Exists(Path.Combine(Path.Combine(ddProject.Properties.Item("FullPath").Value.ToString(), outputPath), "GrapeCity.QuaveRen.Document.dll")))
      {
        codeDomPackageService.BuildProject();
      }
    }

    public override object Deserialize(IDesignerSerializationManager manager, object codeObject)
    {
      var serializer = GetSerializer(manager);
      if (serializer == null)
        return null;

      var dte = manager.GetService(typeof(DTE)) as DTE;
      var container = (IServiceContainer)manager.GetService(typeof(IServiceContainer));
      var projectItem = GetProjectItem(manager);

      // Failures here are swallowed, so deserialization still runs when the IDE objects are
      // unavailable or the build check throws.
      try
      {
        InitService(dte, container);
      }
      catch
      {}

      object obj = null;
      // Non-web projects deserialize directly, then every component in the host container that
      // implements ISupportInitialize gets EndInit.
      if (!ProjectHelper.IsWebProject(manager))
      {
        obj = serializer.Deserialize(manager, codeObject);

        var host = ((IComponent)obj).Site.GetService(typeof(IDesignerHost)) as IDesignerHost;
        if (host != null)
          foreach (var item in host.Container.Components.OfType<IComponent>().Select(x => x as ISupportInitialize).Where(x => x != null))
          {
            item.EndInit();
          }

        return obj;
      }

      // The resx name comes from the resourceFileName literal in InitializeComponent, or else from
      // the project item's file name. For example, "Report1.cs" becomes project folder, then
      // App_GlobalResources, then "Report1.resx".
      var typeDeclaration = codeObject as CodeTypeDeclaration;
      var resxFileName = GetResxFileName(typeDeclaration);
      if (string.IsNullOrEmpty(resxFileName))
        resxFileName = GetResxFileName(projectItem);
      var resx = resxFileName;
      resxFileName = Path.Combine(AppGlobalResources, resxFileName);
      resxFileName = Path.Combine(DTEHelper.GetFullPath(projectItem.ContainingProject), resxFileName);
      if (!File.Exists(resxFileName))
      {
        // If the resx is not directly in App_GlobalResources, subfolders are searched by bare file
        // name; if it is found nowhere, deserialization runs with whatever resource service is
        // already registered.
        var pathFound = FindFile(Path.Combine(DTEHelper.GetFullPath(projectItem.ContainingProject), AppGlobalResources), resx);
        if (pathFound == string.Empty)
        {
          obj = serializer.Deserialize(manager, codeObject);
          return obj;
        }
        resxFileName = pathFound;
      }
      
      // The current resource service is saved so the finally block can put it back after disposing
      // the temporary one, whether deserialization succeeds or throws; a failure yields null.
      var resourceService = manager.GetService(typeof(IResourceService)) as IResourceService;
      container.RemoveService(typeof(IResourceService));
      var service = new ReportResourceService(resxFileName, manager);
      container.AddService(typeof(IResourceService), service);
      try
      {
        obj = serializer.Deserialize(manager, typeDeclaration);
      }
      catch
      {
        obj = null;
      }
      finally
      {
        container.RemoveService(typeof(IResourceService));
        service.Dispose();
        container.AddService(typeof(IResourceService), resourceService);
      }
      return obj;
    }

    private CodeMemberMethod FindInitializeMethod(CodeTypeDeclaration codeTypeDeclaration)
    {
      const string name = "InitializeComponent";
      return codeTypeDeclaration.FindMethod(name);
    }

    /// <summary>
    /// Searches the project's items for the resx name. If none is found, it creates an empty resx
    /// beside the source file (its full path with the extension changed) and adds it next to the
    /// source item. Any open editor on the resx is then closed with changes saved.
    /// </summary>
    private ProjectItem ForceResourceProjectItem(IServiceProvider serviceProvider)
    {
      var projectItem = GetProjectItem(serviceProvider);
      var resxFileName = GetResxFileName(projectItem);
      var projectItem2 = projectItem.ContainingProject.ProjectItems.OfType<ProjectItem>().Select(x => DTEHelper.FindProjectItem(x, resxFileName)).FirstOrDefault(x => x != null);
      if (projectItem2 == null)
      {
        resxFileName = Path.ChangeExtension(DTEHelper.GetFullPath(projectItem), "resx");
        File.Create(resxFileName).Close();
        projectItem2 = projectItem.Collection.AddFromFile(resxFileName);
      }
      CloseDocument(projectItem2, vsSaveChanges.vsSaveChangesYes);
      return projectItem2;
    }

    /// <summary>
    /// Web variant: creates App_GlobalResources as a project folder when it is missing, and mirrors
    /// the source file's App_Code sub-folder inside it. For example, App_Code\Reports\R1.cs yields
    /// Reports\R1.resx, and the Reports directory is created on disk if absent.
    /// </summary>
    private ProjectItem ForceWebResourceProjectItem(IServiceProvider serviceProvider)
    {
      var projectItem = GetProjectItem(serviceProvider);
      var resxFileName = GetResxFileName(projectItem);
      var project = projectItem.ContainingProject;
      var projectItem2 = DTEHelper.GetProjectItem(project.ProjectItems, AppGlobalResources) ?? project.ProjectItems.AddFolder(AppGlobalResources, "");
      var projectItem3 = DTEHelper.FindProjectItem(projectItem2, resxFileName);

      var fullPath = DTEHelper.GetFullPath(projectItem);
      fullPath = GetSourceFileDirectory(fullPath, DTEHelper.GetFileName(projectItem));

      var src = DTEHelper.GetFullPath(projectItem2);
      if (!string.IsNullOrEmpty(fullPath))
      {
        var resultPath = Path.Combine(src, fullPath);
        if (!Directory.Exists(resultPath))
        {
          Directory.CreateDirectory(resultPath);
        }
        resxFileName = fullPath + resxFileName;
      }

      if (projectItem3 == null)
      {
        resxFileName = Path.Combine(src, resxFileName);
        File.Create(resxFileName).Close();
        projectItem3 = projectItem2.ProjectItems.AddFromFile(resxFileName);
      }

      CloseDocument(projectItem3, vsSaveChanges.vsSaveChangesYes);
      return projectItem3;
    }

    /// <summary>
    /// Returns null when the provider has no ProjectItem service.
    /// </summary>
    private ProjectItem GetProjectItem(IServiceProvider serviceProvider)
    {
      return serviceProvider.GetService(typeof(ProjectItem)) as ProjectItem;
    }

    /// <summary>
    /// Replaces only the last extension, so "Report1.cs" becomes "Report1.resx".
    /// </summary>
    private string GetResxFileName(ProjectItem projectItem)
    {
      var value = DTEHelper.GetFileName(projectItem);
      var result = Path.ChangeExtension(value, "resx");
      return result;
    }

    /// <summary>
    /// Returns an empty string when InitializeComponent, the resourceFileName variable, a literal
    /// initializer or a string value is missing; string resourceFileName = "R1.resx" yields
    /// "R1.resx".
    /// </summary>
    private string GetResxFileName(CodeTypeDeclaration typeDeclaration)
    {
      var codeMemberMethod = FindInitializeMethod(typeDeclaration);
      if (codeMemberMethod == null)
        return string.Empty;

      var codeVariableDeclarationStatement = codeMemberMethod.Statements.FindVariableDeclaration("resourceFileName");
      if (codeVariableDeclarationStatement == null)
        return string.Empty;

      var value = codeVariableDeclarationStatement.InitExpression as CodePrimitiveExpression;
      if (value == null)
        return string.Empty;

      if (!(value.Value is string))
        return string.Empty;

      return value.Value as string;
    }

    private CodeDomSerializer GetSerializer(IDesignerSerializationManager manager)
    {
      // Reads the attribute through TypeDescriptor, so attributes added at run time to Component
      // are seen as well.
      var rootDesignerSerializerAttribute = TypeDescriptor.GetAttributes(typeof(Component))[typeof(RootDesignerSerializerAttribute)] as RootDesignerSerializerAttribute;

      if (rootDesignerSerializerAttribute == null)
        return null;

      var designerHost = manager.GetService(typeof(IDesignerHost)) as IDesignerHost;

      if (designerHost == null)
        return null;

      // The type name is resolved through the designer host, then created with its parameterless
      // constructor; any failure along the way returns null and Deserialize returns null too.
      var type = designerHost.GetType(rootDesignerSerializerAttribute.SerializerTypeName);

      if (type == null)
        return null;

      return Activator.CreateInstance(type) as CodeDomSerializer;
    }

    private bool PatchResourceStatements(CodeTypeDeclaration typeDeclaration, string resourceType, bool webProject)
    {
      if (typeDeclaration == null)
        return false;

      var codeMemberMethod = FindInitializeMethod(typeDeclaration);
      if (codeMemberMethod == null)
        return false;

      // Non-web code keeps an existing resources declaration and reports false; web code replaces
      // it so the type becomes ComponentResourceManager.
      var codeVariableDeclarationStatement = codeMemberMethod.Statements.FindVariableDeclaration("resources");
      if (codeVariableDeclarationStatement != null)
      {
        if (webProject)
        {
          codeMemberMethod.Statements.Remove(codeVariableDeclarationStatement);
        }
        else
        {
          return false;
        }
      }

      var var = webProject ? "System.ComponentModel.ComponentResourceManager" : "System.Resources.ResourceManager";
      var codeVariableDeclarationStatement2 = new CodeVariableDeclarationStatement(var, "resources", new CodeObjectCreateExpression(var, new CodeExpression[]
      {
        new CodeTypeOfExpression(resourceType)
      }));
      // Inserted first so the declaration precedes every use inside InitializeComponent. Example
      // for a web project and "Report1": System.ComponentModel.ComponentResourceManager resources
      // = new System.ComponentModel.ComponentResourceManager(typeof(Report1)).
      codeMemberMethod.Statements.Insert(0, codeVariableDeclarationStatement2);

      return true;
    }

    public override object Serialize(IDesignerSerializationManager manager, object value)
    {
      // Forwards to the three-argument overload with null as the third argument.
      return Serialize(manager, value, null);
    }

    /// <summary>
    /// Keeps the first element for each non-empty name attribute in document order and removes
    /// later ones; unnamed elements stay. Removal waits for the second loop because
    /// GetElementsByTagName returns a live list. Two data elements named "a" lose the second one
    /// and the method returns true.
    /// </summary>
    private static bool RemoveDuplicateNodes(XmlDocument doc, string tagName)
    {
            var hash = new HashSet<string>();

      var nodesToDelete = new List<XmlNode>();
      foreach (XmlNode node in doc.GetElementsByTagName(tagName))
      {
                if (node.Attributes != null)
                {
                    var nameAttr = node.Attributes["name"];
                    if (nameAttr != null && !string.IsNullOrEmpty(nameAttr.Value) && !hash.Add(nameAttr.Value))
                    {
                        nodesToDelete.Add(node);
                    }
                }
            }

      foreach (var nodeToDelete in nodesToDelete)
      {
        if (nodeToDelete.ParentNode != null)
          nodeToDelete.ParentNode.RemoveChild(nodeToDelete);
      }

      return nodesToDelete.Count > 0;
    }

    /// <summary>
    /// Places each variable declaration, followed by every assignment of a new object to that
    /// variable, ahead of all other statements, which keep their relative order. Example: a(); x =
    /// new X(); X x; becomes X x; x = new X(); a();.
    /// </summary>
    private CodeStatementCollection OrderInitializeStatements(CodeStatementCollection col)
    {
      CodeStatementCollection codeStatementCollection = new CodeStatementCollection();
      foreach (object obj in col)
      {
        CodeVariableDeclarationStatement codeVariableDeclarationStatement = obj as CodeVariableDeclarationStatement;
        if (codeVariableDeclarationStatement != null)
        {
          codeStatementCollection.Add((CodeStatement)codeVariableDeclarationStatement);
          foreach (object obj2 in col)
          {
            CodeAssignStatement codeAssignStatement = obj2 as CodeAssignStatement;
            if (codeAssignStatement != null)
            {
              CodeVariableReferenceExpression codeVariableReferenceExpression = codeAssignStatement.Left as CodeVariableReferenceExpression;
              if (codeVariableReferenceExpression != null && codeAssignStatement.Right is CodeObjectCreateExpression && codeVariableReferenceExpression.VariableName == codeVariableDeclarationStatement.Name)
              {
                codeStatementCollection.Add((CodeStatement)codeAssignStatement);
              }
            }
          }
        }
      }
      foreach (CodeStatement cs in col)
      {
        if (!codeStatementCollection.Contains(cs))
        {
          codeStatementCollection.Add(cs);
        }
      }
      return codeStatementCollection;
    }

    /// <summary>
    /// Example: Site\App_Code\Reports\R1.cs with "R1.cs" skips past App_Code and its separator,
    /// leaving Reports\R1.cs, then removes the file name to give "Reports\". Returns null when
    /// App_Code is absent.
    /// </summary>
    private string GetSourceFileDirectory(string sourceFullPath, string codeFileName)
    {
      if (sourceFullPath == null)
        return null;
      int subPathIndex = sourceFullPath.IndexOf(AppCode);
      if (subPathIndex == -1)
        return null;
      int sourcePathIndex = subPathIndex + AppCode.Length;
      if (sourcePathIndex >= sourceFullPath.Length + 1)
        return null;
      return sourceFullPath.Substring(sourcePathIndex + 1).Replace(codeFileName, string.Empty);
    }
  }
}
