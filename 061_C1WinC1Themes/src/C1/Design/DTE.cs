/*
 * Wraps Visual Studio automation objects from EnvDTE and the VSLangProj assemblies in small
 * structs, binding every member by reflection at run time instead of through compile-time
 * references. DTE.Initialize loads the five assemblies and then has each wrapper resolve its type
 * and the PropertyInfo, MethodInfo or FieldInfo it needs into static fields shared by all
 * instances. Each wrapper holds one automation object and forwards calls through those cached
 * members, returning further wrappers, so a caller walks from DTE to Solution, Projects, Project,
 * ProjectItems and onward. Setup must succeed before any accessor is used, since accessors use the
 * cached members unchecked.
 */
using System;
using System.ComponentModel.Design;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace C1.Design
{
	/// <summary>
	/// Top-level wrapper: its static fields hold the loaded assemblies and reflected members that
	/// the other structs read, and its instance field holds the one IDE object obtained from a
	/// service provider.
	/// </summary>
	public struct DTE
	{
		/// <summary>
		/// The object this instance forwards to; it stays null until a public Initialize overload
		/// fills it, which is what IsValid reports.
		/// </summary>
		object _obj;
		/// <summary>
		/// Public so the other wrappers can resolve their types from these assemblies; they are
		/// null until Initialize has run.
		/// </summary>
		public static Assembly EnvDTE;
		public static Assembly EnvDTE80;
		public static Assembly VSLangProj;
		public static Assembly VSLangProj2;
		public static Assembly VSLangProj80;
		static Type _dteType;
		static Type _docType;
		static Type _prjRefType;
		static PropertyInfo _solutionProp;
		static PropertyInfo _sourceControlProp;

		public DTE( object obj )
		{
			_obj = obj;
		}

		/// <summary>
		/// Returns null instead of throwing when the assembly cannot be loaded, so Initialize can
		/// simply report false when the IDE assemblies are absent.
		/// </summary>
		static Assembly LoadAssembly(string name)
		{
			try
			{
				return Assembly.Load(name);
			}
			catch
			{
				return null;
			}
		}

		/// <summary>
		/// Assemblies are loaded first because every later GetType call, including those inside
		/// each wrapper's Initialize, reads these static assembly fields. It stops at the first
		/// missing piece and returns false, leaving whatever was resolved before that point in
		/// place.
		/// </summary>
		static bool Initialize()
		{
			EnvDTE = LoadAssembly("EnvDTE");
			if (EnvDTE == null)
				return false;
			EnvDTE80 = LoadAssembly("EnvDTE80");
			if (EnvDTE80 == null)
				return false;
			VSLangProj = LoadAssembly("VSLangProj");
			if (VSLangProj == null)
				return false;
			VSLangProj2 = LoadAssembly("VSLangProj2");
			if (VSLangProj2 == null)
				return false;
			VSLangProj80 = LoadAssembly("VSLangProj80");
			if (VSLangProj80 == null)
				return false;

			// Prefers the _DTE interface but falls back to DTE when _DTE is missing or declares no
			// members; the Solution and SourceControl lookups below run against whichever type is
			// kept.
			_dteType = GetType(EnvDTE, "EnvDTE._DTE");
			if (_dteType == null || _dteType.GetTypeInfo().DeclaredMembers.Count() == 0)
				_dteType = GetType(EnvDTE, "EnvDTE.DTE");
			if (_dteType == null)
				return false;

			_docType = GetType(EnvDTE, "EnvDTE.Document");
			if (_docType == null)
				return false;

			_prjRefType = GetType(VSLangProj, "VSLangProj.prjReferenceType");
			if (_prjRefType == null)
				return false;

			_solutionProp = GetPropertyInfo(_dteType, "Solution");
			if (_solutionProp == null)
				return false;

			_sourceControlProp = GetPropertyInfo(_dteType, "SourceControl");
			if (_sourceControlProp == null)
				return false;

			// Its result is ignored, so a failed source-control lookup does not fail the whole
			// setup; the SourceControl getter checks SourceControl.Initialized and hands back
			// Empty instead.
			SourceControl.Initialize();
			if (!Project.Initialize())
				return false;
			if (!Solution.Initialize())
				return false;
			if (!ProjectItems.Initialize())
				return false;
			if (!ProjectItem.Initialize())
				return false;
			if (!Reference.Initialize())
				return false;
			if (!PrjKind.Initialize())
				return false;
			if (!PrjKind2.Initialize())
				return false;
			if (!Projects.Initialize())
				return false;
			if (!References.Initialize())
				return false;
			if (!SolutionBuild.Initialize())
				return false;
			if (!Properties.Initialize())
				return false;
			if (!Property.Initialize())
				return false;
			return true;
		}

		/// <summary>
		/// Returns false without touching dte when setup fails, and leaves dte holding null, so
		/// IsValid is false, when the provider has no service of the resolved DTE type.
		/// </summary>
		public static bool Initialize( IServiceProvider serviceProvider, ref DTE dte )
		{
			if (!Initialize())
				return false;

			dte._obj = serviceProvider.GetService(_dteType);
			if (dte._obj == null)
				return false;
			return true;
		}


		/// <summary>
		/// ComponentDesigner.GetService is protected, so it is found by reflection with NonPublic
		/// included and invoked on the designer with the resolved DTE type as the requested service
		/// type.
		/// </summary>
		public static bool Initialize( ComponentDesigner componentDesigner, ref DTE dte )
		{
			if (!Initialize())
				return false;

			MethodInfo gs = componentDesigner.GetType().GetMethod("GetService", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (gs == null)
				return false;

			dte._obj = gs.Invoke(componentDesigner, new object[] { _dteType });
			if (dte._obj == null)
				return false;
			return true;
		}

		/// <summary>
		/// Passing false for throwOnError makes an unknown type name yield null, which every
		/// Initialize method tests for.
		/// </summary>
		public static Type GetType( Assembly assembly, string typeName )
		{
			return assembly.GetType(typeName, false);
		}

		public static PropertyInfo GetPropertyInfo( Type type, string propertyName )
		{
			return type.GetProperty(propertyName);
		}

		public static FieldInfo GetFieldInfo( Type type, string fieldName )
		{
			return type.GetField(fieldName);
		}

		public static MethodInfo GetMethodInfo( Type type, string methodName )
		{
			return type.GetMethod(methodName);
		}

		/// <summary>
		/// Parses the member name into a boxed value of the reflected prjReferenceType enum, giving
		/// a value of that enum without a compile-time reference to it.
		/// </summary>
		public static object prjReferenceTypeAssembly
		{
			get
			{
				return Enum.Parse(_prjRefType, "prjReferenceTypeAssembly");
			}
		}

		/// <summary>
		/// Tries three sources in order: the containing project of the active document's project
		/// item, then the first entry of ActiveSolutionProjects, then a solution project whose
		/// unique name matches a startup project. Returns Project.Empty when none applies.
		/// </summary>
		public Project ActiveProject
		{
			get
			{
				PropertyInfo activeDocumentPropertyInfo = GetPropertyInfo(_dteType, "ActiveDocument");
				object activeDocument = activeDocumentPropertyInfo.GetValue(_obj, null);
				if (activeDocument != null)
				{
					PropertyInfo projectItemPropertyInfo = GetPropertyInfo(_docType, "ProjectItem");
					ProjectItem projectItem = new ProjectItem(projectItemPropertyInfo.GetValue(activeDocument, null));
					return projectItem.ContainingProject;
				}

				PropertyInfo activeSolutionProjectsPropertyInfo = GetPropertyInfo(_dteType, "ActiveSolutionProjects");
				Array projectsInActiveSolution = (Array)activeSolutionProjectsPropertyInfo.GetValue(_obj, null);
				if (projectsInActiveSolution != null && projectsInActiveSolution.Length > 0)
					return new Project(projectsInActiveSolution.GetValue(0));

				// StartupProjects comes back as object and is treated as an array of unique-name
				// strings, as the foreach below casts each element to string.
				Array startupProjects = Solution.SolutionBuild.StartupProjects as Array;
				if (startupProjects.Length <= 0)
					return Project.Empty;

				Projects projects = Solution.Projects;
				int projectCount = projects.Count;
				// The reflected Item method is called with 1-based indices, so i runs from 1 to
				// Count inclusive; for three projects Item receives 1, 2 and 3.
				for (int i = 1; i <= projectCount; i++)
				{
					Project p = projects[i];
					if (p.IsValid && p.Object != null)
					{
						if (p.ProjectItems.IsValid)
						{
							string uniqueName = p.UniqueName;
							if (!string.IsNullOrEmpty(uniqueName))
							{
								foreach (string startupProject in startupProjects)
								{
									if (uniqueName == startupProject)
										return p;
								}
								if (p.Object != null)
									break;
							}
						}
					}
				}
				return Project.Empty;
			}
		}

		public Solution Solution
		{
			get
			{
				return new Solution( _solutionProp.GetValue( _obj, null ) );
			}
		}

		public bool IsValid
		{
			get
			{
				return _obj != null;
			}
		}

		/// <summary>
		/// Returns SourceControl.Empty when not all reflected source-control members were found, so
		/// callers can test IsValid before calling CheckOutItem or the query methods.
		/// </summary>
		public SourceControl SourceControl
		{
			get
			{
				if (!SourceControl.Initialized)
					return SourceControl.Empty;

				return new SourceControl(_sourceControlProp.GetValue(_obj, null));
			}
		}
	}

	/// <summary>
	/// Wraps the IDE source-control object; its three method infos are needed together, and
	/// Initialized reports whether all of them were found.
	/// </summary>
	public struct SourceControl
	{
		/// <summary>
		/// Default value with a null object, handed out by DTE.SourceControl when setup did not
		/// find every member.
		/// </summary>
		public static readonly SourceControl Empty;

		static Type _sourceControlType;

		private static MethodInfo CheckOutItemMethodInfo;

		private static MethodInfo IsItemCheckedOutMethodInfo;

		private static MethodInfo IsItemUnderSCCMethodInfo;

		private static object _obj;

		public SourceControl(object obj)
		{
			_obj = obj;
		}

		/// <summary>
		/// Called from DTE.Initialize after EnvDTE is loaded, because it resolves its type from
		/// DTE.EnvDTE.
		/// </summary>
		public static bool Initialize()
		{
			_sourceControlType = DTE.GetType(DTE.EnvDTE, "EnvDTE.SourceControl");
			if (_sourceControlType == null)
				return false;

			CheckOutItemMethodInfo = DTE.GetMethodInfo(_sourceControlType, "CheckOutItem");
			if (CheckOutItemMethodInfo == null)
				return false;

			IsItemCheckedOutMethodInfo = DTE.GetMethodInfo(_sourceControlType, "IsItemCheckedOut");
			if (IsItemCheckedOutMethodInfo == null)
				return false;

			IsItemUnderSCCMethodInfo = DTE.GetMethodInfo(_sourceControlType, "IsItemUnderSCC");
			if (IsItemUnderSCCMethodInfo == null)
				return false;

			return true;
		}

		public static bool Initialized
		{
			get
			{
				return _sourceControlType != null &&
					SourceControl.CheckOutItemMethodInfo != null &&
					SourceControl.IsItemCheckedOutMethodInfo != null &&
					SourceControl.IsItemUnderSCCMethodInfo != null;
			}
		}

		public void Dispose()
		{
			_obj = null;
		}

		/// <summary>
		/// Each of these calls forwards the item name as the only argument; the two queries unbox
		/// the returned object to bool.
		/// </summary>
		public void CheckOutItem( string itemName )
		{
			CheckOutItemMethodInfo.Invoke( _obj, new object[] { itemName } );
		}

		public bool IsItemCheckedOut( string itemName )
		{
			return (bool)IsItemCheckedOutMethodInfo.Invoke( _obj, new object[] { itemName } );
		}

		public bool IsItemUnderSCC( string itemName )
		{
			return (bool)IsItemUnderSCCMethodInfo.Invoke( _obj, new object[] { itemName } );
		}

		public bool IsValid
		{
			get
			{
				return _obj != null;
			}
		}
	}

	/// <summary>
	/// Wraps the solution object, exposing its full name, its build settings and its project
	/// collection.
	/// </summary>
	public struct Solution
	{
		static Type _solutionType;
		static PropertyInfo FullNamePropertyInfo;
		static PropertyInfo SolutionBuildPropertyInfo;
		static PropertyInfo ProjectsPropertyInfo;
		object _obj;

		public Solution( object obj )
		{
			_obj = obj;
		}

		public static bool Initialize()
		{
			// Resolved from the _Solution interface name, and the property infos below are read
			// from that type.
			_solutionType = DTE.GetType( DTE.EnvDTE, "EnvDTE._Solution" );
			if (_solutionType == null)
				return false;

			FullNamePropertyInfo = DTE.GetPropertyInfo( _solutionType, "FullName" );
			if (FullNamePropertyInfo == null)
				return false;

			SolutionBuildPropertyInfo = DTE.GetPropertyInfo( _solutionType, "SolutionBuild" );
			if (SolutionBuildPropertyInfo == null)
				return false;

			ProjectsPropertyInfo = DTE.GetPropertyInfo( _solutionType, "Projects" );
			if (ProjectsPropertyInfo == null)
				return false;

			return true;
		}

		public string FullName
		{
			get
			{
				// The as cast gives null rather than throwing when the value is not a string.
				return FullNamePropertyInfo.GetValue( _obj, null ) as string;
			}
		}

		public SolutionBuild SolutionBuild
		{
			get
			{
				return new SolutionBuild( SolutionBuildPropertyInfo.GetValue( _obj, null ) );
			}
		}

		public Projects Projects
		{
			get
			{
				return new Projects( ProjectsPropertyInfo.GetValue( _obj, null ) );
			}
		}

		public bool IsValid
		{
			get
			{
				return _obj != null;
			}
		}
	}

	/// <summary>
	/// Exposes only StartupProjects, which DTE.ActiveProject uses for its last fallback.
	/// </summary>
	public struct SolutionBuild
	{
		static Type _solutionBuildType;
		static PropertyInfo StartupProjectsPropertyInfo;
		object _obj;

		public SolutionBuild( object obj )
		{
			_obj = obj;
		}

		public static bool Initialize()
		{
			_solutionBuildType = DTE.GetType( DTE.EnvDTE, "EnvDTE.SolutionBuild" );
			if (_solutionBuildType == null)
				return false;

			StartupProjectsPropertyInfo = DTE.GetPropertyInfo( _solutionBuildType, "StartupProjects" );
			if (StartupProjectsPropertyInfo == null)
				return false;

			return true;
		}

		public Object StartupProjects
		{
			get
			{
				return StartupProjectsPropertyInfo.GetValue( _obj, null );
			}
		}

		public bool IsValid
		{
			get
			{
				return _obj != null;
			}
		}
	}

	/// <summary>
	/// Wraps one project; Empty is the default value with a null object, and IsValid tells it apart
	/// from a real project.
	/// </summary>
	public struct Project
	{
		public static readonly Project Empty;
		static Type _projectType;
		static Type _vsProject2Type;
		static PropertyInfo ProjectItemsPropertyInfo;
		static PropertyInfo UniqueNamePropertyInfo;
		static PropertyInfo ObjectPropertyInfo;
		static PropertyInfo KindPropertyInfo;
		static PropertyInfo ReferencesPropertyInfo;
		static PropertyInfo FileNamePropertyInfo;
		static MethodInfo SaveMethodInfo;
		object _obj;

		public Project( object obj )
		{
			_obj = obj;
		}

		public static bool Initialize()
		{
			_projectType = DTE.GetType( DTE.EnvDTE, "EnvDTE.Project" );
			if (_projectType == null)
				return false;

			ProjectItemsPropertyInfo = DTE.GetPropertyInfo( _projectType, "ProjectItems" );
			if (ProjectItemsPropertyInfo == null)
				return false;

			UniqueNamePropertyInfo = DTE.GetPropertyInfo( _projectType, "UniqueName" );
			if (UniqueNamePropertyInfo == null)
				return false;

			ObjectPropertyInfo = DTE.GetPropertyInfo( _projectType, "Object" );
			if (ObjectPropertyInfo == null)
				return false;

			_vsProject2Type = DTE.GetType( DTE.VSLangProj80, "VSLangProj80.VSProject2" );
			if (_vsProject2Type == null)
				return false;

			KindPropertyInfo = DTE.GetPropertyInfo( _projectType, "Kind" );
			if (KindPropertyInfo == null)
				return false;

			// Taken from VSProject2 rather than from Project, so the References getter reads it
			// from the value of Object, not from the project wrapper's own object.
			ReferencesPropertyInfo = DTE.GetPropertyInfo( _vsProject2Type, "References" );
			if (ReferencesPropertyInfo == null)
				return false;

			FileNamePropertyInfo = DTE.GetPropertyInfo( _projectType, "FileName" );
			if (FileNamePropertyInfo == null)
				return false;

			SaveMethodInfo = DTE.GetMethodInfo( _projectType, "Save" );
			if (SaveMethodInfo == null)
				return false;

			return true;
		}

		public void Dispose()
		{
			_obj = null;
		}

		public void Save()
		{
			// Invoke gets one null argument because the reflected Save takes one parameter; an
			// empty argument list would throw a parameter-count error.
			SaveMethodInfo.Invoke( _obj, new object[] { null } );
		}

		public ProjectItems ProjectItems
		{
			get
			{
				return new ProjectItems( ProjectItemsPropertyInfo.GetValue( _obj, null ) );
			}
		}

		public string UniqueName
		{
			get
			{
				// Any exception from the reflected read becomes null, which ActiveProject treats
				// like an empty name and skips.
				try
				{
					return (string)UniqueNamePropertyInfo.GetValue( _obj, null );
				}
				catch
				{
					return null;
				}
			}
		}

		public object Object
		{
			get
			{
				return ObjectPropertyInfo.GetValue( _obj, null );
			}
		}

		public bool IsLangProject
		{
			get
			{
				// A project counts as a language project when its kind string equals one of the
				// three constants read from PrjKind and PrjKind2.
				string kind = Kind;
				return kind == PrjKind.prjKindCSharpProject || kind == PrjKind.prjKindVBProject || kind == PrjKind2.prjKindVJSharpProject;
			}
		}

		public string Kind
		{
			get
			{
				return (string)KindPropertyInfo.GetValue( _obj, null );
			}
		}

		public References References
		{
			get
			{
				object obj = Object;
				return new References(ReferencesPropertyInfo.GetValue(obj, null));
			}
		}

		public string FileName
		{
			get
			{
				return FileNamePropertyInfo.GetValue( _obj, null ) as string;
			}
		}

		public bool IsValid
		{
			get
			{
				return _obj != null;
			}
		}
	}

	/// <summary>
	/// Wraps a project's item collection with counting, indexed access and adding folders or copied
	/// files.
	/// </summary>
	public struct ProjectItems
	{
		static Type _projectItemsType;
		static PropertyInfo CountPropertyInfo;
		static MethodInfo ItemMethodInfo;
		static MethodInfo AddFolderMethodInfo;
		static MethodInfo AddFromFileCopyMethodInfo;
		object _obj;

		public ProjectItems( object obj )
		{
			_obj = obj;
		}

		public static bool Initialize()
		{
			_projectItemsType = DTE.GetType( DTE.EnvDTE, "EnvDTE.ProjectItems" );
			if (_projectItemsType == null)
				return false;

			CountPropertyInfo = DTE.GetPropertyInfo( _projectItemsType, "Count" );
			if (CountPropertyInfo == null)
				return false;

			ItemMethodInfo = DTE.GetMethodInfo( _projectItemsType, "Item" );
			if (ItemMethodInfo == null)
				return false;

			AddFolderMethodInfo = DTE.GetMethodInfo( _projectItemsType, "AddFolder" );
			if (AddFolderMethodInfo == null)
				return false;

			AddFromFileCopyMethodInfo = DTE.GetMethodInfo( _projectItemsType, "AddFromFileCopy" );
			if (AddFromFileCopyMethodInfo == null)
				return false;

			return true;
		}

		public int Count
		{
			get
			{
				return (int)CountPropertyInfo.GetValue( _obj, null );
			}
		}

		public ProjectItem this[int index]
		{
			get
			{
				// The index is boxed and passed to the reflected Item method; the result is
				// wrapped even when null, so IsValid should be checked.
				return new ProjectItem( ItemMethodInfo.Invoke( _obj, new object[] { index } ) );
			}
		}

		public bool IsValid
		{
			get
			{
				return _obj != null;
			}
		}

		public ProjectItem AddFolder( string name, string kind )
		{
			// Name and kind are passed unchanged to AddFolder, and the new item comes back
			// wrapped.
			return new ProjectItem( AddFolderMethodInfo.Invoke( _obj, new object[] { name, kind } ) );
		}

		public ProjectItem AddFromFileCopy( string fileName )
		{
			return new ProjectItem( AddFromFileCopyMethodInfo.Invoke( _obj, new object[] { fileName } ) );
		}
	}

	/// <summary>
	/// Wraps the solution's project collection, which DTE.ActiveProject scans for a startup
	/// project.
	/// </summary>
	public struct Projects
	{
		static Type _projectsType;
		static PropertyInfo CountPropertyInfo;
		static MethodInfo ItemMethodInfo;
		object _obj;

		public Projects( object obj )
		{
			_obj = obj;
		}

		public static bool Initialize()
		{
			_projectsType = DTE.GetType( DTE.EnvDTE, "EnvDTE.Projects" );
			if (_projectsType == null)
				return false;

			CountPropertyInfo = DTE.GetPropertyInfo( _projectsType, "Count" );
			if (CountPropertyInfo == null)
				return false;

			ItemMethodInfo = DTE.GetMethodInfo( _projectsType, "Item" );
			if (ItemMethodInfo == null)
				return false;

			return true;
		}

		public int Count
		{
			get
			{
				return (int)CountPropertyInfo.GetValue( _obj, null );
			}
		}

		public Project this[int index]
		{
			get
			{
				return new Project( ItemMethodInfo.Invoke( _obj, new object[] { index } ) );
			}
		}

		public bool IsValid
		{
			get
			{
				return _obj != null;
			}
		}
	}

	/// <summary>
	/// Wraps a single project item; besides name and file access it finds and edits the BuildAction
	/// entry among the item's properties.
	/// </summary>
	public struct ProjectItem
	{
		public static readonly ProjectItem Empty;
		static Type _projectItemType;
		static PropertyInfo ProjectItemsPropertyInfo;
		static PropertyInfo NamePropertyInfo;
		static PropertyInfo FileCountPropertyInfo;
		static MethodInfo FileNamesMethodInfo;
		static MethodInfo RemoveMethodInfo;
		static PropertyInfo PropertiesPropertyInfo;
		static PropertyInfo ContainingProjectPropertyInfo;
		object _obj;

		public ProjectItem( object obj )
		{
			_obj = obj;
		}

		/// <summary>
		/// Linear scan by name with 1-based indices, reading Count again through reflection on each
		/// pass. Returns Property.Empty, whose IsValid is false, when the properties are missing or
		/// no entry is named BuildAction.
		/// </summary>
		Property GetBuildActionProperty()
		{
			Properties properties = Properties;
			if (!properties.IsValid)
				return Property.Empty;

			for (int i = 1; i <= properties.Count; i++)
			{
				Property p = properties[i];
				if (p.IsValid && p.Name == "BuildAction")
					return p;
			}
			return Property.Empty;
		}

		public static bool Initialize()
		{
			_projectItemType = DTE.GetType( DTE.EnvDTE, "EnvDTE.ProjectItem" );
			if (_projectItemType == null)
				return false;

			ProjectItemsPropertyInfo = DTE.GetPropertyInfo( _projectItemType, "ProjectItems" );
			if (ProjectItemsPropertyInfo == null)
				return false;

			NamePropertyInfo = DTE.GetPropertyInfo( _projectItemType, "Name" );
			if (NamePropertyInfo == null)
				return false;

			FileCountPropertyInfo = DTE.GetPropertyInfo( _projectItemType, "FileCount" );
			if (FileCountPropertyInfo == null)
				return false;

			// Bound as the get_FileNames accessor method because that property takes an index
			// argument, which FileName supplies.
			FileNamesMethodInfo = DTE.GetMethodInfo( _projectItemType, "get_FileNames" );
			if (FileNamesMethodInfo == null)
				return false;

			RemoveMethodInfo = DTE.GetMethodInfo( _projectItemType, "Remove" );
			if (RemoveMethodInfo == null)
				return false;

			PropertiesPropertyInfo = DTE.GetPropertyInfo( _projectItemType, "Properties" );
			if (PropertiesPropertyInfo == null)
				return false;

			ContainingProjectPropertyInfo = DTE.GetPropertyInfo( _projectItemType, "ContainingProject" );
			if (ContainingProjectPropertyInfo == null)
				return false;
			return true;
		}

		public void Dispose()
		{
			_obj = null;
		}

		/// <summary>
		/// Clears the object after removal so this copy reports IsValid false; other copies of the
		/// struct still hold the removed item.
		/// </summary>
		public void Remove()
		{
			RemoveMethodInfo.Invoke( _obj, null );
			_obj = null;
		}

		public ProjectItems ProjectItems
		{
			get
			{
				return new ProjectItems( ProjectItemsPropertyInfo.GetValue( _obj, null ) );
			}
		}

		public string Name
		{
			get
			{
				return (string)NamePropertyInfo.GetValue( _obj, null );
			}
		}

		public int FileCount
		{
			get
			{
				// The value arrives boxed as Int16 and must be unboxed to that exact type before
				// widening to int; unboxing straight to int would throw InvalidCastException.
				return (Int16)FileCountPropertyInfo.GetValue( _obj, null );
			}
		}

		public string FileName
		{
			get
			{
				// An item with no files yields null without calling the accessor; otherwise the
				// name at index 0 is requested, passed as Int16 to match the accessor's parameter.
				if (FileCount <= 0)
					return null;

				return (string)FileNamesMethodInfo.Invoke( _obj, new object[] { (Int16)0 } );
			}
		}

		public Properties Properties
		{
			get
			{
				return new Properties( PropertiesPropertyInfo.GetValue( _obj, null ) );
			}
		}

		/// <summary>
		/// Returns -1 when the item has no BuildAction property or its value is not a boxed int;
		/// the setter does nothing in the missing case, so such writes are dropped.
		/// </summary>
		public int BuildAction
		{
			get
			{
				Property p = GetBuildActionProperty();
				if (!p.IsValid)
					return -1;

				object value = p.Value;
				if (value is int)
					return (int)value;
				return -1;
			}
			set
			{
				Property p = GetBuildActionProperty();
				if( p.IsValid )
					p.Value = value;
			}
		}

		public bool IsValid
		{
			get
			{
				return _obj != null;
			}
		}

		public Project ContainingProject
		{
			get
			{
				return new Project( ContainingProjectPropertyInfo.GetValue( _obj, null ) );
			}
		}
	}

	/// <summary>
	/// Wraps an item's property collection, which ProjectItem scans to find BuildAction.
	/// </summary>
	public struct Properties
	{
		static Type _propertiesType;
		static PropertyInfo CountPropertyInfo;
		static MethodInfo ItemMethodInfo;
		object _obj;

		public Properties( object obj )
		{
			_obj = obj;
		}

		public static bool Initialize()
		{
			_propertiesType = DTE.GetType( DTE.EnvDTE, "EnvDTE.Properties" );
			if (_propertiesType == null)
				return false;

			CountPropertyInfo = DTE.GetPropertyInfo( _propertiesType, "Count" );
			if (CountPropertyInfo == null)
				return false;

			ItemMethodInfo = DTE.GetMethodInfo( _propertiesType, "Item" );
			if (ItemMethodInfo == null)
				return false;

			return true;
		}

		public int Count
		{
			get
			{
				return (int)CountPropertyInfo.GetValue( _obj, null );
			}
		}

		public Property this[int index]
		{
			get
			{
				return new Property( ItemMethodInfo.Invoke( _obj, new object[] { index } ) );
			}
		}

		public bool IsValid
		{
			get
			{
				return _obj != null;
			}
		}
	}

	/// <summary>
	/// Wraps one property entry: Name goes through the get_Name accessor method, and Value through
	/// the reflected Value property for both reading and writing.
	/// </summary>
	public struct Property
	{
		public static readonly Property Empty;

		static Type _propertyType;
		static MethodInfo NameMethodInfo;
		static PropertyInfo ValuePropertyInfo;

		object _obj;

		public Property( object obj )
		{
			_obj = obj;
		}

		public static bool Initialize()
		{
			_propertyType = DTE.GetType( DTE.EnvDTE, "EnvDTE.Property" );
			if (_propertyType == null)
				return false;

			NameMethodInfo = DTE.GetMethodInfo(_propertyType, "get_Name");
			if (NameMethodInfo == null)
				return false;

			ValuePropertyInfo = DTE.GetPropertyInfo( _propertyType, "Value" );
			if( ValuePropertyInfo == null )
				return false;

			return true;
		}

		public void Dispose()
		{
			_obj = null;
		}

		public string Name
		{
			get
			{
				// The as cast yields null for a non-string result, so comparing it with a name is
				// simply false.
				return NameMethodInfo.Invoke( _obj, null ) as string;
			}
		}

		public object Value
		{
			get
			{
				return ValuePropertyInfo.GetValue( _obj, null );
			}
			set
			{
				// The value is passed as object; for BuildAction the caller hands over a boxed
				// int.
				ValuePropertyInfo.SetValue( _obj, value, null );
			}
		}

		public bool IsValid
		{
			get
			{
				return _obj != null;
			}
		}
	}

	/// <summary>
	/// Wraps a project reference from VSLangProj, exposing its kind as a boxed enum value and its
	/// file path.
	/// </summary>
	public struct Reference
	{
		static Type _referenceType;
		static PropertyInfo TypePropertyInfo;
		static PropertyInfo PathPropertyInfo;
		object _obj;

		public Reference( object obj )
		{
			_obj = obj;
		}

		public static bool Initialize()
		{
			_referenceType = DTE.GetType( DTE.VSLangProj, "VSLangProj.Reference" );
			if (_referenceType == null)
				return false;

			TypePropertyInfo = DTE.GetPropertyInfo( _referenceType, "Type" );
			if (TypePropertyInfo == null)
				return false;

			PathPropertyInfo = DTE.GetPropertyInfo( _referenceType, "Path" );
			if (PathPropertyInfo == null)
				return false;

			return true;
		}

		public void Dispose()
		{
			_obj = null;
		}

		public object Type
		{
			get
			{
				// Returned as the boxed enum value, so it can be compared with
				// DTE.prjReferenceTypeAssembly through Equals rather than ==.
				return TypePropertyInfo.GetValue( _obj, null );
			}
		}

		public string Path
		{
			get
			{
				return (string)PathPropertyInfo.GetValue( _obj, null );
			}
		}

		public bool IsValid
		{
			get
			{
				return _obj != null;
			}
		}
	}

	/// <summary>
	/// Reads project kind strings from static fields of the reflected PrjKind type instead of
	/// compiling them in.
	/// </summary>
	public struct PrjKind
	{
		static Type _prjKindType;
		static FieldInfo prjKindCSharpProjectFieldInfo;
		static FieldInfo prjKindVBProjectFieldInfo;
		static FieldInfo prjKindVSAProjectFieldInfo;

		public static bool Initialize()
		{
			_prjKindType = DTE.GetType( DTE.VSLangProj, "VSLangProj.PrjKind" );
			if (_prjKindType == null)
				return false;

			prjKindCSharpProjectFieldInfo = DTE.GetFieldInfo( _prjKindType, "prjKindCSharpProject" );
			if (prjKindCSharpProjectFieldInfo == null)
				return false;

			prjKindVBProjectFieldInfo = DTE.GetFieldInfo( _prjKindType, "prjKindVBProject" );
			if (prjKindVBProjectFieldInfo == null)
				return false;

			prjKindVSAProjectFieldInfo = DTE.GetFieldInfo( _prjKindType, "prjKindVSAProject" );
			if (prjKindVSAProjectFieldInfo == null)
				return false;

			return true;
		}

		public static string prjKindCSharpProject
		{
			get
			{
				// GetValue with a null target reads a static field; these getters assume
				// Initialize succeeded.
				return (string)prjKindCSharpProjectFieldInfo.GetValue( null );
			}
		}

		public static string prjKindVBProject
		{
			get
			{
				return (string)prjKindVBProjectFieldInfo.GetValue( null );
			}
		}

		public static string prjKindVSAProject
		{
			get
			{
				return (string)prjKindVSAProjectFieldInfo.GetValue( null );
			}
		}
	}

	/// <summary>
	/// Same pattern as PrjKind for the single kind constant taken from VSLangProj2, used by
	/// Project.IsLangProject.
	/// </summary>
	public struct PrjKind2
	{
		static Type _prjKind2Type;
		static FieldInfo prjKindVJSharpProjectFieldInfo;

		public static bool Initialize()
		{
			_prjKind2Type = DTE.GetType( DTE.VSLangProj2, "VSLangProj2.PrjKind2" );
			if (_prjKind2Type == null)
				return false;

			prjKindVJSharpProjectFieldInfo = DTE.GetFieldInfo( _prjKind2Type, "prjKindVJSharpProject" );
			if (prjKindVJSharpProjectFieldInfo == null)
				return false;

			return true;
		}

		public static string prjKindVJSharpProject
		{
			get
			{
				return (string)prjKindVJSharpProjectFieldInfo.GetValue( null );
			}
		}
	}
}
