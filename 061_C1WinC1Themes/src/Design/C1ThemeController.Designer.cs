using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Configuration;
using System.Drawing.Design;
using System.IO;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using C1.Design;
using C1.Win.C1Themes;
using C1.Win.Localization;

namespace C1.Win.C1Themes.Design
{
  /// <summary>
  /// Designer for the <see cref="C1ThemeController"/> component.
  /// </summary>
	public class C1ThemeControllerDesigner : System.ComponentModel.Design.ComponentDesigner
	{
		private const string AppConfigFileName = "App.config";
		internal const string ThemesFolderName = "Themes";

		private bool _creatingWithProps;
		private bool _disableComponentEvents;
		private IDesignerHost _designerHost;
		private IComponentChangeService _componentChangeService;
		private IDesignerEventService _designerEventService;
		private DesignerActionListCollection _actionLists;
		private bool _unregisteredUpdating;

		private void _componentChangeService_ComponentRemoving(object sender, ComponentEventArgs e)
		{
			if (!this._disableComponentEvents &&
						this.ThemeController == e.Component) // if removing container then recreate themes and clear component cache
			{
				this.ThemeController.ResetAttachedControls();
			}
		}

		private void _componentChangeService_ComponentAdded(object sender, ComponentEventArgs e)
		{
			if (this._creatingWithProps)
			{
				if (!C1ThemeController.IsObjectThemeable(e.Component))
					return;

        if (this.ThemeController != null)
          this.ThemeController.SetTheme(e.Component, "(default)");
			}
		}

		private void _componentChangeService_ComponentRemoved(object sender, ComponentEventArgs e)
		{
			if (!this._disableComponentEvents &&
						this.ThemeController != null && C1ThemeController.IsObjectThemeable(e.Component))
				this.ThemeController.SetTheme(e.Component, null);
		}

		private void _designerHost_TransactionClosed(object sender, DesignerTransactionCloseEventArgs e)
		{
			this._creatingWithProps = false;
		}

		private void _designerHost_TransactionOpened(object sender, EventArgs e)
		{
			this._creatingWithProps = true;
		}

		private void _designerHost_LoadComplete(object sender, DesignerEventArgs e)
		{
			if (e.Designer.RootComponent == this._designerHost.RootComponent)
				this._disableComponentEvents = true;
		}

		private void _designerHost_Activated(object sender, DesignerEventArgs e)
		{
		}

		private void _designerEventService_ActiveDesignerChanged(object sender, ActiveDesignerEventArgs e)
		{
			if (!this._unregisteredUpdating && this._designerEventService.ActiveDesigner != null &&
				this._designerEventService.ActiveDesigner == this._designerHost)
			{
				C1ThemeController c1tc = this.ThemeController;
				string[] unregisteredMessages = C1ThemeController.UnregisteredThemes;

				var startupProject = GetActiveProject();
				if (!startupProject.IsValid)
					return;

				LoadProjectThemes(startupProject);

				// warn if theme is not found
				if (unregisteredMessages.Length > 0 || C1ThemeController.ApplicationTheme != null)
				{
					string[] unregisteredMessagesAfter = C1ThemeController.UnregisteredThemes;
					if (unregisteredMessagesAfter.Length == 0)
						{
							{
								// refresh updated design-time theme names
								C1ThemeController currentThemeController = c1tc;
								((ISupportInitialize)(currentThemeController)).BeginInit();
								if (unregisteredMessages.Length > 0)
								{
									string currentTheme = currentThemeController.Theme;
									currentThemeController.Theme = null;
									currentThemeController.Theme = currentTheme;
									currentThemeController.ReapplyThemes(unregisteredMessages);
								}
								((ISupportInitialize)(currentThemeController)).EndInit();
							}
						}
					else
					{ 
						WarningForm.ShowWarning(string.Format(Strings.C1ThemeController.ThemeNotFound, unregisteredMessagesAfter[0]), @"Software\VelteNor\C1Themes\ThemeCanNotBeUsedWarning");
          }
				}
			}
		}

		private void AttachDesignerEvents()
		{
			this._componentChangeService = this.GetService(typeof(IComponentChangeService)) as IComponentChangeService;
			if (this._componentChangeService != null)
			{
				this._componentChangeService.ComponentRemoving += this._componentChangeService_ComponentRemoving;
				this._componentChangeService.ComponentAdded += this._componentChangeService_ComponentAdded;
				this._componentChangeService.ComponentRemoved += this._componentChangeService_ComponentRemoved;
			}

			this._designerHost = this.GetService(typeof(IDesignerHost)) as IDesignerHost;
			if (this._designerHost != null)
			{
				this._designerHost.TransactionOpened += this._designerHost_TransactionOpened;
				this._designerHost.TransactionClosed += this._designerHost_TransactionClosed;
			}

			this._designerEventService = this.GetService(typeof(IDesignerEventService)) as IDesignerEventService;
			if (this._designerEventService != null)
			{
				this._designerEventService.ActiveDesignerChanged += this._designerEventService_ActiveDesignerChanged;
				this._designerEventService.DesignerCreated += this._designerHost_Activated;
				this._designerEventService.DesignerDisposed += this._designerHost_LoadComplete;
			}
		}

		// registers the theme files of the project and applies the theme stored in its config file
		private void LoadProjectThemes(Project project)
		{
			this._unregisteredUpdating = true;
			RegisterDesignTimeThemes(project);
			ProjectItem appConfig = this.GetAppConfigFile(project);
			if (appConfig.IsValid)
			{
				try
				{
					C1ThemeController.ApplyConfigurationTheme(ConfigurationManager.OpenMappedExeConfiguration(
						new ExeConfigurationFileMap { ExeConfigFilename = appConfig.FileName }, ConfigurationUserLevel.None), true);
				}
				catch { }
			}
		}

    private class ThemeFileInfo
    {
      public ProjectItem File;
      public string ThemeName; // from file name
    }

    // get *.c1theme/*.c1themez (visible, not D&D)
    private static void GetThemeProjectItems(ProjectItems projectItems, List<ThemeFileInfo> list)
    {
      for (int i = 1; i <= projectItems.Count; i++)
      {
        var item = projectItems[i];
        if (item.IsValid)
        {
          string ext = Path.GetExtension(item.FileName);
          if ((String.Compare(ext, ".c1theme", true) == 0 || 
            String.Compare(ext, ".c1themez", true) == 0) &&
            File.Exists(item.FileName) && (VsixNative.ProjectItemBuildActionNative)item.BuildAction == VsixNative.ProjectItemBuildActionNative.Content)
          {
            string itemThemeName = C1Theme.GetThemeName(item.FileName);
            if (String.IsNullOrEmpty(itemThemeName))
              continue;
            var ui = new ThemeFileInfo { File = item, ThemeName = itemThemeName };
            list.Add(ui);
            continue;
          }
        }
        GetThemeProjectItems(item.ProjectItems, list);
      }
    }

    private static ThemeFileInfo IsThemeInList(List<ThemeFileInfo> list, string themeName)
    {
      foreach (ThemeFileInfo l in list)
      {
        if (l.ThemeName == themeName)
          return l;
      }
      return null;
    }

		internal SourceControl GetSourceControl()
		{
			DTE dte = default(DTE);
			if (!DTE.Initialize(this, ref dte))
				return SourceControl.Empty;
			return dte.SourceControl;
		}

		internal Project GetStartupProject()
		{
			DTE dte = default(DTE);
			if (!DTE.Initialize(this, ref dte))
				return Project.Empty;
			return FindStartupProject(dte);
		}

		internal Project GetActiveProject()
		{
			DTE dte = default(DTE);
			if (!DTE.Initialize(this, ref dte))
				return Project.Empty;
			return dte.ActiveProject;
		}

    /// <summary>
    /// Updates list of themes attached by design-time, using current state of the project file system.
    /// Theme files of the project that are not registered yet are registered as design-time themes;
    /// design-time themes whose files are no longer in the project are removed.
    /// </summary>
    internal static void RegisterDesignTimeThemes(Project startupProject)
    {
      // theme-files and their names from the startup project
      List<ThemeFileInfo> list = new List<ThemeFileInfo>();
      GetThemeProjectItems(startupProject.ProjectItems, list);

      lock (C1ThemeController.ThemesLock)
      {
        foreach (ThemeFileInfo ti in list)
        {
          if (C1ThemeController.IsThemeRegistered(ti.ThemeName))
            continue;
          try
          {
            string newRegisteredTheme = C1ThemeController.RegisterTheme(ti.File.FileName);
            C1ThemeController.ThemeEntry missing;
            if (C1ThemeController.Themes.TryGetTheme(newRegisteredTheme, out missing)) 
              missing.DesignTime = true;
          }
          catch {}
        }
        for (int i = C1ThemeController.Themes.Count - 1; i >= 0; i--)
        {
          var localTheme = C1ThemeController.Themes[i];
          if (localTheme.DesignTime && (IsThemeInList(list, localTheme.ThemeName3)) == null)
          {
            // not in list - remove theme from collection
            localTheme.Unload();
            C1ThemeController.Themes.RemoveAt(i);
          }
        }
      }
    }

    internal static Project FindStartupProject(DTE dte)
		{
      if (!dte.IsValid)
        return Project.Empty;

      // get 1st listed project belong to Projects in a solution

      Array startupProjects = dte.Solution.SolutionBuild.StartupProjects as Array; 
      if (startupProjects.Length <= 0)
      return Project.Empty;

      Projects projects = dte.Solution.Projects;
      for (int i = 1, count = projects.Count; i <= count; i++)
      {
        Project project = projects[i];
        if (!project.IsValid || project.Object == null || !project.ProjectItems.IsValid)
          continue;
        string projectName = project.UniqueName;
        if (String.IsNullOrEmpty(projectName))
          continue;
        foreach (String sp in startupProjects)
        {
          if (projectName == sp)
            return project;
        }
        if (project.Object != null)
          break;
      }
			return Project.Empty;
		}

		#region Disposing Code

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (this._componentChangeService != null)
				{
					this._componentChangeService.ComponentRemoving -= this._componentChangeService_ComponentRemoving;
					this._componentChangeService.ComponentAdded -= this._componentChangeService_ComponentAdded;
					this._componentChangeService.ComponentRemoved -= this._componentChangeService_ComponentRemoved;
				}
				if (this._designerHost != null)
				{
					this._designerHost.TransactionOpened -= this._designerHost_TransactionOpened;
					this._designerHost.TransactionClosed -= this._designerHost_TransactionClosed;
				}
				this._designerEventService = this.GetService(typeof(IDesignerEventService)) as IDesignerEventService;
				if (this._designerEventService != null)
				{
					this._designerEventService.ActiveDesignerChanged -= this._designerEventService_ActiveDesignerChanged;
					this._designerEventService.DesignerCreated -= this._designerHost_Activated;
					this._designerEventService.DesignerDisposed -= this._designerHost_LoadComplete;
				}
			}
			base.Dispose(disposing);
		}

		#endregion Disposing Code

		#region Properties & Events Initialization Code
    const string AddAppConfigQuestionRegistryPath = @"Software\VelteNor\C1Themes\DisableAddAppConfigQuestion";
    const string AddApplicationThemeSettingQuestionRegistryPath = @"Software\VelteNor\C1Themes\DisableAddApplicationThemeSettingQuestion";

    protected override void PreFilterProperties(IDictionary properties)
		{
      base.PreFilterProperties(properties);

      properties["ApplicationTheme"] = TypeDescriptor.CreateProperty(typeof(C1ThemeControllerDesigner), "ApplicationTheme", typeof(string),
          DesignOnlyAttribute.Yes, new System.NonSerializedAttribute(),
          new DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden),
          new EditorAttribute(typeof(ThemePropertyEditor), typeof(UITypeEditor)),
          new C1CategoryAttribute("Themes"),
          new C1DescriptionAttribute("C1ThemeControllerDesigner.ApplicationTheme", "Gets or sets the application-wide default theme name."));
		}

    private bool QuestionYN(string message, string registryPath)
    {
      return QuestionForm.Question(message, registryPath);
    }

		public override void Initialize(IComponent component)
		{
			base.Initialize(component);
			// attach to events
			this.AttachDesignerEvents();
		}

		public override void InitializeNewComponent(IDictionary defaultValues)
		{
			base.InitializeNewComponent(defaultValues);
		  C1ThemeControllerEditorForm.DoEdit(this);
		}

    private ProjectItem GetAppConfigFile(ProjectItems items)
    {
      for (int i = 1, count = items.Count; i <= count; i++ )
      {
        ProjectItem item = items[i];
        if ((VsixNative.ProjectItemBuildActionNative)item.BuildAction == VsixNative.ProjectItemBuildActionNative.None)
        {
          string fname = item.Name.ToLower();
          if (fname.EndsWith(@".config"))
            return item;
        }
        ProjectItems childItems = item.ProjectItems;
        if (childItems.IsValid)
        {
          ProjectItem ci = GetAppConfigFile(childItems);
          if (ci.IsValid)
            return ci;
        }
      }
      return ProjectItem.Empty;
    }

    private ProjectItem GetAppConfigFile(Project project)
    {
      return GetAppConfigFile(project.ProjectItems);
    }
		#endregion Properties & Events Initialization Code

		#region Other Code

		/// <summary>
		/// Gets the list of themeable components of the designed root component.
		/// </summary>
		/// <returns>List of themeable components, or null if the designed container is not available.</returns>
		public List<object> GetListOfThemeableObjects()
		{
			if (this._designerHost == null || (this._designerHost.RootComponent == null || 
				this._designerHost.RootComponent.Site == null || this._designerHost.RootComponent.Site.Container == null))
				return null;
			
			List<object> list = new List<object>();
			IContainer container = this._designerHost.RootComponent.Site.Container;			
			for (int i = 0; i < container.Components.Count; i++)
			{
				if (C1ThemeController.IsObjectThemeable(container.Components[i]))
					list.Add(container.Components[i]);
			}
			return list;
		}

    /// <summary>
    /// Reloads the registered themes from the theme files of the active project.
    /// </summary>
    public bool ReloadDesignTimeThemes()
    {
      C1.Design.Project activeProject = this.GetActiveProject();
      if (!activeProject.IsValid)
        return false;
      List<ThemeFileInfo> themeProjectItems = new List<ThemeFileInfo>();
      GetThemeProjectItems(activeProject.ProjectItems, themeProjectItems);
      if (themeProjectItems.Count <= 0)
        return false;
      lock (C1ThemeController.ThemesLock)
      {
        foreach (ThemeFileInfo ti in themeProjectItems)
        {
          C1Theme currentTheme = C1ThemeController.GetThemeByName(ti.ThemeName, false);
          if (currentTheme != null)
          {
            C1Theme newTheme = new C1Theme();
            try
            {
              newTheme.Load(ti.File.FileName);
            }
#pragma warning disable BSL0009 // Should not use bare catch
            catch
            {
              continue;
            }
#pragma warning restore BSL0009 // Should not use bare catch

            currentTheme.AssignFrom(newTheme);
          }
        }
      }
      C1ThemeController.RefreshAttachedControls();
      return true;
    }

		// writes the setting to the config file of the active project, adding the file if needed
		private void SaveAppConfigSetting(string key, string value)
		{
			Project project = this.GetActiveProject();
			if (!project.IsValid)
				return;
			ProjectItem appConfig = this.GetAppConfigFile(project);
			bool appConfigAdded = false;
			string configFileName = null;
			if (!appConfig.IsValid)
			{
				Type type = this.GetType();
				string templateName = null;
				foreach (string resourceName in type.Assembly.GetManifestResourceNames())
				{
					if (resourceName.Contains("AppConfigTemplate.xml"))
					{
						templateName = resourceName;
						break;
					}
				}
				if (templateName == null)
					return;
				if (!this.QuestionYN(string.Format(DesignStrings.AddAppConfigQuestion, AppConfigFileName, Path.GetFileName(project.FileName)), AddAppConfigQuestionRegistryPath))
					return;
				configFileName = Path.GetDirectoryName(project.FileName) + "\\" + AppConfigFileName;
				if (!File.Exists(configFileName))
				{
					using (Stream template = type.Assembly.GetManifestResourceStream(templateName))
					{
						using (FileStream fs = new FileStream(configFileName, FileMode.Create))
						{
							byte[] buffer = new byte[template.Length];
							template.Read(buffer, 0, buffer.Length);
							fs.Write(buffer, 0, buffer.Length);
						}
					}
				}
				project.ProjectItems.AddFromFileCopy(configFileName);
				appConfigAdded = true;
			}
			else
			{
				SourceControl sourceControl = this.GetSourceControl();
				if (sourceControl.IsValid)
				{
					try
					{
						if (sourceControl.IsItemUnderSCC(appConfig.FileName) && !sourceControl.IsItemCheckedOut(appConfig.FileName))
							sourceControl.CheckOutItem(appConfig.FileName);
					}
					catch { }
				}
				configFileName = appConfig.FileName;
			}
			try
			{
				System.Configuration.Configuration config = ConfigurationManager.OpenMappedExeConfiguration(
					new ExeConfigurationFileMap { ExeConfigFilename = configFileName }, ConfigurationUserLevel.None);
				if (config != null)
				{
					KeyValueConfigurationElement setting = config.AppSettings.Settings[key];
					if (setting == null)
					{
						if (!appConfigAdded && !this.QuestionYN(string.Format(DesignStrings.AddApplicationThemeSettingQuestion, appConfig.Name), AddApplicationThemeSettingQuestionRegistryPath))
							return;
						config.AppSettings.Settings.Add(key, value);
					}
					else
					{
						setting.Value = value;
					}
					config.Save();
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(string.Format(DesignStrings.CannotChangeValueInAppConfig, appConfig.Name, ex.Message), Strings.Error,
					MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}

		public IDesignerHost DesignerHost
		{
			get { return this._designerHost; }
		}

		public IComponentChangeService ChangeService
		{
			get { return this._componentChangeService; }
		}

		public override DesignerActionListCollection ActionLists
		{
			get
			{
				if (this._actionLists == null)
				{
					this._actionLists = new DesignerActionListCollection();
					this._actionLists.Add(new C1ThemeControllerActionList(this));
					this._actionLists.Add(new C1.Util.Design.C1AboutActionList(Component, Component,
						string.Format(DesignStrings.AboutFmt, Component.GetType().Name), Component.GetType().Name));
				}
				return this._actionLists;
			}
		}

		public C1ThemeController ThemeController
		{
			get { return (C1ThemeController)Component; }
		}

		[C1Description("C1ThemeControllerDesigner.ApplicationTheme", "Gets or sets the name of default application theme.")]
		public string ApplicationTheme
		{
			get { return C1ThemeController.ApplicationTheme; }
			set
			{
				if (C1ThemeController.ApplicationTheme == value)
					return;
				if (this._designerHost.Loading)
					return;
				C1ThemeController.ApplyApplicationTheme(value, true, true);
				this.SaveAppConfigSetting("C1ApplicationTheme", value);
			}
		}

		[Browsable(false)]
		public C1ThemeSettings ApplicationThemeSettings
		{
			get { return C1ThemeController.ApplicationThemeSettings; }
			set
			{
				C1ThemeController.ApplicationThemeSettings = value;
				C1ThemeController.ApplyApplicationTheme(ApplicationTheme, true, true);
				this.SaveAppConfigSetting("C1ApplicationThemeSettings", value != null ? value.ToString() : null);
			}
		}
		#endregion Other Code
	}
}
namespace C1.Win.C1Themes.Design {
  /// <summary>
  /// Provides an action list for the <see cref="C1ThemeController"/> component.
  /// </summary>
  class C1ThemeControllerActionList : DesignerActionList
  {
    C1ThemeControllerDesigner _designer;
    public C1ThemeControllerActionList(C1ThemeControllerDesigner designer)
      : base(designer.ThemeController)
    {
      this._designer = designer;
    }

    public override DesignerActionItemCollection GetSortedActionItems()
    {
      DesignerActionItemCollection coll = new DesignerActionItemCollection();

      coll.Add(new DesignerActionMethodItem(this, "Edit", DesignStrings.Edit, string.Empty, DesignStrings.EditTooltip, true));
      coll.Add(new DesignerActionMethodItem(this, "AddTheme", DesignStrings.AddTheme, string.Empty, DesignStrings.AddThemeTooltip, true));
      coll.Add(new DesignerActionMethodItem(this, "ReloadThemes", DesignStrings.ReloadThemes, string.Empty, DesignStrings.ReloadThemesTooltip, true));

      return coll;
    }

    public void Edit()
    {
      C1ThemeControllerEditorForm.DoEdit(this._designer);
    }

    /// <summary>
    /// Add theme from *.c1theme/*.c1themez file to current project.
    /// </summary>
    public void AddTheme()
    {
      using (OpenFileDialog d = new OpenFileDialog())
      {
        d.Title = DesignStrings.AddThemeDialogTitle;
        d.DefaultExt = "c1themez";
        d.Filter = string.Format(DesignStrings.ThemeDialogFilter, "c1theme", 
          "c1themez");
        d.CheckFileExists = true;
        if (d.ShowDialog() == DialogResult.OK)
        {
          C1Theme theme = new C1Theme();
          try
          {
            theme.Load(d.FileName);
          }
          catch (Exception ex)
          {
            MessageBox.Show(string.Format(Strings.CanNotLoadTheme, d.FileName, ex.Message), Strings.Error, 
              MessageBoxButtons.OK, MessageBoxIcon.Error);
            return;
          }
          DTE dte = default(DTE);
          if (DTE.Initialize(this._designer, ref dte))
          {
            Project prj = dte.ActiveProject;
            if (prj.IsValid)
              C1ThemeControllerDesigner.RegisterDesignTimeThemes(prj);
          }
          if (C1ThemeController.IsThemeRegistered(theme.Name))
          {
            MessageBox.Show(string.Format(Strings.C1ThemeController.ThemeAlreadyRegistered, theme.Name), Strings.Error,
              MessageBoxButtons.OK, MessageBoxIcon.Hand);
            return;
          }

          // add the theme to project (from the one of themes, not from ThemeController)
          Project project = dte.ActiveProject;
          if (!project.IsValid)
          {
            MessageBox.Show(DesignStrings.CannotAddThemeStartupProject, Strings.Error,
              MessageBoxButtons.OK, MessageBoxIcon.Error);
            return;
          }

          ProjectItems pis = project.ProjectItems;
          ProjectItem targetFolder = ProjectItem.Empty;
          for (int i = 1; i <= pis.Count; i++)
          {
            ProjectItem item = pis[i];
            if (item.IsValid && String.Compare(item.Name, C1ThemeControllerDesigner.ThemesFolderName, true) == 0)
            {
              targetFolder = item;
              break;
            }
          }
          ProjectItems projectItems;
          string folder;
          if (targetFolder.IsValid)
          {
            projectItems = targetFolder.ProjectItems;
            folder = targetFolder.FileName;
          }
          else
          {
            try
            {
              targetFolder = project.ProjectItems.AddFolder(C1ThemeControllerDesigner.ThemesFolderName, null);
              projectItems = targetFolder.ProjectItems;
              folder = targetFolder.FileName;
            }
#pragma warning disable BSL0009 // Should not use bare catch
            catch
            {
              projectItems = project.ProjectItems;
              folder = targetFolder.FileName;
            }
#pragma warning restore BSL0009 // Should not use bare catch
          }
          string toCopy = Path.Combine(folder, Path.GetFileName(d.FileName));
          try
          {
            File.Copy(d.FileName, toCopy);
          }
          catch
          {
            MessageBox.Show(string.Format(DesignStrings.CannotAddThemeCopyFailed, d.FileName, folder), 
              Strings.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
            return;
          }

          ProjectItem item2 = projectItems.AddFromFileCopy(toCopy);
          if (item2.IsValid)
            item2.BuildAction = (int)VsixNative.ProjectItemBuildActionNative.Content;

          C1ThemeControllerDesigner.RegisterDesignTimeThemes(project);
        }
      }
    }

    /// <summary>
    /// Reloads the registered themes from the theme files of the active project.
    /// </summary>
    public void ReloadThemes()
    {
      this._designer.ReloadDesignTimeThemes();
    }
  }
}
