namespace C1.Win.C1Themes
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.ComponentModel.Design;
	using System.Drawing.Design;
	using System.IO;
	using System.Windows.Forms;
	using C1.Win.C1Themes.Design;
	using System.Reflection;

	public partial class C1ThemeController
	{
		#region Properties

		/// <summary>
		/// Gets or sets the name of the default theme for all objects managed by the current theme controller.
		/// </summary>
		[C1Category("Themes")]
		[Editor("C1.Win.C1Themes.Design.ThemePropertyEditor", typeof(UITypeEditor))]
		[C1Description("C1ThemeController.Theme", "Specifies the name of the default theme for all objects on the form or user control managed by the current theme controller.")]
		[Browsable(true)]
		public string Theme
		{
			get
			{
				return m_theme;
			}
			set
			{
				// Assigning "(none)" over "(none)", or "(default)" over "(default)", does nothing
				// and raises no events.
				if (IsNoThemeName(m_theme) && IsNoThemeName(value))
					return;

				if (IsDefaultThemeName(m_theme) && IsDefaultThemeName(value))
					return;

				OnThemeChanging(value);
				if (IsNoThemeName(value))
				{
					m_theme = value;
					m_controllerTheme = null;
				}
				else if (IsDefaultThemeName(value))
				{
					m_theme = value;
					m_controllerTheme = m_appTheme;
				}
				else
				{
					// The lookup runs before m_theme changes, so an unknown name throws and leaves
					// the controller on its previous theme; during deferred initialization it
					// stores null instead.
					m_controllerTheme = GetThemeInternal(value);
					m_theme = value;
				}

				OnThemeChanged(value);

				// During deferred initialization controls are refreshed at EndInit.
				if (!DeferredInitialization)
					ApplyThemeToAttachedControls(false);
				ReleaseUnusedThemes();
			}
		}

		/// <summary>
		/// Gets or sets the default theme settings for all objects managed by the current theme controller.
		/// </summary>
		[C1Description("C1ThemeController.ThemeSettings", "Gets or sets the default theme settings for all objects on the form or user control managed by the current theme controller.")]
		[C1Category("Themes")]
		[Browsable(true)]
		public C1ThemeSettings ThemeSettings
		{
			get { return m_themeSettings; }
			set { m_themeSettings = value; }
		}

		protected bool ShouldSerializeThemeSettings()
		{
			// Settings are serialized only for a named theme; on "(default)" they come from the
			// application.
			return ThemeSettings != null && !IsDefaultThemeName(Theme);
		}

		protected void ResetThemeSettings()
		{
			// On "(default)" the reset restores the application settings rather than clearing
			// them.
			if (IsDefaultThemeName(Theme))
				this.ThemeSettings = m_appThemeSettings;
			else
				this.ThemeSettings = null;
		}

		#endregion
	}

	public partial class C1ThemeController
	{
		/// <summary>
		/// Gets or sets the name of the application theme used by all instances of <see cref="C1ThemeController"/>
		/// whose theme is set to <see cref="F:C1.Win.C1Themes.C1ThemeController.DefaultThemeName"/>.
		/// </summary>
		public static string ApplicationTheme
		{
			get { return m_appProperty; }
			// The settings are cleared before the change so the new theme's own settings are
			// adopted. Throws for "(default)" or an unregistered name.
			set
			{
				m_appThemeSettings = null;
				ApplyApplicationTheme(value, false, true);
			}
		}

		/// <summary>
		/// Gets or sets an application theme settings applied to all created instances of <see cref="C1ThemeController"/>.
		/// </summary>
		public static C1ThemeSettings ApplicationThemeSettings
		{
			get { return m_appThemeSettings; }
			set
			{
				// A value equal to the current one is ignored; assigning null while the settings
				// are null is applied again.
				if (m_appThemeSettings == null || !m_appThemeSettings.Equals(value))
				{
					m_appThemeSettings = value;

					// theme must be reloaded to apply new settings
					if (!IsNoThemeName(ApplicationTheme))
						ApplyApplicationTheme(ApplicationTheme, false, true);
				}
			}
		}
	}


	public partial class C1ThemeController
	{
		#region ApplicationTheme changes propagation

		/// <summary>
		/// Occurs before the application theme changes.
		/// </summary>
		/// <remarks>Use the ApplicationThemeChanging and ApplicationThemeChanged events 
		/// to propagate ApplicationTheme changes throughout your application,
		/// particularly if you do not use C1ThemeController objects.
		/// <para>For additional information, please see <see href="00213a7c-e3c0-43f8-9d87-9e9d3327c959.htm"> Managing Infrastructure Static Settings</see>.</para>
		/// </remarks>
		public static event ApplicationThemeEventHandler ApplicationThemeChanging;

		/// <summary>
		/// Occurs after the application theme has changed.
		/// </summary>
		/// <remarks>Use the ApplicationThemeChanging and ApplicationThemeChanged events 
		/// to propagate ApplicationTheme changes throughout your application,
		/// particularly if you do not use C1ThemeController objects.
		/// <para>For additional information, please see <see href="00213a7c-e3c0-43f8-9d87-9e9d3327c959.htm"> Managing Infrastructure Static Settings</see>.</para>
		/// </remarks>
		public static event ApplicationThemeEventHandler ApplicationThemeChanged;

		#endregion

		#region events

		/// <summary>
		/// Occurs before a new value is assigned to the <see cref="C1ThemeController.Theme">Theme</see> property.
		/// </summary>
		/// <remarks>
		/// Use the ThemeChanging and ThemeChanged events to 
		/// propagate changes to all C1ThemeController objects within an application.
		/// For additional information, please see
		/// <see href="cbad82db-9c57-41d2-8486-1bf87dc737fe.htm">
		/// Managing Infrastructure Static Settings</see>.
		/// </remarks>
		[C1Description("C1ThemeController.ThemeChanging", "Occurs before a new value is assigned to the Theme property.")]
		public event ThemeEventHandler ThemeChanging;

		/// <summary>
		/// Occurs after a new value has been assigned to the <see cref="C1ThemeController.Theme">Theme</see> property.
		/// </summary>
		/// <remarks>
		/// Use the ThemeChanging and ThemeChanged events to 
		/// propagate changes to all C1ThemeController objects within an application.
		/// For additional information, please see
		/// <see href="cbad82db-9c57-41d2-8486-1bf87dc737fe.htm">
		/// Managing Infrastructure Static Settings</see>.
		/// </remarks>
		[C1Description("C1ThemeController.ThemeChanged", "Occurs after a new value has been assigned to the Theme property.")]
		public event ThemeEventHandler ThemeChanged;

		#endregion
	}

	public partial class C1ThemeController
	{
		#region events

		/// <summary>
		/// Occurs when a theme on an object managed by the current <see cref="C1ThemeController"/> is about to be changed.
		/// </summary>
		/// <remarks>
		/// Occurrence of the event leads to triggering the <see cref="E:ObjectThemeApplying"/> event when a theme is applied to the object.
		/// </remarks>
		[C1Description("C1ThemeController.ObjectThemeChanging", "Occurs when a theme on an object managed by the current theme controller is about to be changed.")]
		public event ObjectThemeEventHandler ObjectThemeChanging;

		/// <summary>
		/// Occurs after a theme on an object managed by the current <see cref="C1ThemeController"/> has been changed.
		/// </summary>
		/// <remarks>
		/// Occurrence of the event follows the <see cref="E:ObjectThemeApplied"/> event when a theme is applied to the object.
		/// </remarks>
		[C1Description("C1ThemeController.ObjectThemeChanged", "Occurs after a theme on an object managed by the current theme controller has been changed.")]
		public event ObjectThemeEventHandler ObjectThemeChanged;

		/// <summary>
		/// Occurs when a theme is about to be applied to an object managed by the current <see cref="C1ThemeController"/>.
		/// </summary>
		/// <remarks>
		/// Occurrence of the event follows the <see cref="E:ObjectThemeChanging"/> event when a theme is changed for the object.
		/// </remarks>
		[C1Description("C1ThemeController.ObjectThemeApplying", "Occurs when a theme is about to be applied to an object managed by the current theme controller.")]
		public event ObjectThemeEventHandler ObjectThemeApplying;

		/// <summary>
		/// Occurs after a theme has been applied to an object managed by the current <see cref="C1ThemeController"/>.
		/// </summary>
		/// <remarks>
		/// Occurrence of the event leads to triggering the <see cref="E:ObjectThemeChanged"/> event when a theme is changed for the object.
		/// </remarks>
		[C1Description("C1ThemeController.ObjectThemeApplied", "Occurs after a theme has been applied to an object managed by the current theme controller.")]
		public event ObjectThemeEventHandler ObjectThemeApplied;

		#endregion
	}

	public partial class C1ThemeController
	{
		#region get theme

		/// <summary>
		/// Gets a theme object by its name.
		/// </summary>
		/// <param name="themeName">The specified theme name.</param>
		/// <param name="throwException">True if to throw an <see cref="Exception"/>, if the theme is not found.</param>
		/// <returns>C1Theme with specified family name (can return null, if the theme is not found and throwException is false).</returns>
		public static C1Theme GetThemeByName(string themeName, bool throwException)
		{
			// Only the registry lookup holds the lock; m_unregisteredThemes is updated below
			// outside it.
			lock (ThemesLock)
			{
				ThemeEntry wrapper;
				if (m_themes.TryGetTheme(themeName, out wrapper))
				{
					return wrapper.GetTheme2();
				}
			}

			if (throwException)
			{
				throw new Exception(string.Format(Strings.C1ThemeController.ThemeNotFound, themeName));
			}

			if (!m_unregisteredThemes.Contains(themeName))
			{
				m_unregisteredThemes.Add(themeName);
			}

			return null;
		}

		#endregion

		/// <summary>
		/// Names are returned sorted, not in registration order.
		/// </summary>
		public static string[] GetThemes()
		{
			lock (ThemesLock)
			{
				List<string> list = new List<string>(m_themes.Count);
				for (int i = 0; i < m_themes.Count; i++)
				{
					list.Add(m_themes[i].ThemeName3);
				}
				list.Sort();
				return list.ToArray();
			}
		}

		#region Theme registration

		/// <summary>
		/// Validates and registers a theme.
		/// </summary>
		/// <param name="stream">A stream that contains a theme.</param>
		/// <param name="format">A format to read theme from.</param>
		/// <returns>A theme name.</returns>
		public static string RegisterTheme(Stream stream, C1ThemeFormat format)
		{
			// The theme is fully loaded before the name check, so a stream that fails to load
			// throws before anything is registered.
			var theme = new C1Theme();
			theme.Load(stream, format);
			if (string.IsNullOrEmpty(theme.Name))
			{
				throw new Exception(Strings.C1ThemeController.ThemeNameIsEmpty);
			}

			lock (ThemesLock)
			{
				// Duplicate names are rejected here, unlike RegisterThemes, which silently skips
				// them.
				if (m_themes.Contains(theme.Name))
				{
					throw new Exception(string.Format(Strings.C1ThemeController.ThemeAlreadyRegistered, theme.Name));
				}

				// Stored in memory, so the theme stays loaded for the life of the registration.
				m_themes.Add(new MemoryThemeEntry(theme));
				if (m_unregisteredThemes.Contains(theme.Name))
				{
					m_unregisteredThemes.Remove(theme.Name);
				}
				return theme.Name;
			}
		}

		/// <summary>
		/// Validates and registers a theme stored in the <see cref="F:C1.Win.C1Themes.C1ThemeFormat.Xml"/> format.
		/// </summary>
		/// <param name="stream">A stream that contains a theme.</param>
		/// <returns>A theme name.</returns>
		public static string RegisterTheme(Stream stream)
		{
			return RegisterTheme(stream, C1ThemeFormat.Xml);
		}

		/// <summary>
		/// Validates and registers a theme.
		/// </summary>
		/// <param name="fileName">A theme file name.</param>
		/// <returns>A theme name.</returns>
		public static string RegisterTheme(string fileName)
		{
		    // The format is taken from the file name extension.
		    using (var stream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
		    {
				return RegisterTheme(stream, Utils.Utils.GetThemeFormat(fileName));
			}
		}

		/// <summary>
		/// Registers themes of specified assembly.
		/// </summary>
		/// <param name="assembly">Assembly that contains themes.</param>
		/// <returns>A collection of registered theme names.</returns>
		public static string[] RegisterThemes(Assembly assembly)
		{
			// Themes whose names are already registered, and resources that fail to read, are
			// skipped without error; only newly added names are returned.
			lock (ThemesLock)
			{
				List<string> list = new List<string>();
				foreach (var resourceName in Utils.Utils.GetResourceNames(assembly, ThemeFileFilter))
				{
					try
					{
						var wrapper = new AssemblyThemeEntry(assembly, resourceName);
						if (!IsThemeRegistered(wrapper.ThemeName3))
						{
							m_themes.Add(wrapper);
							list.Add(wrapper.ThemeName3);
						}
					}
					catch
					{
					}
				}
				return list.ToArray();
			}
		}

		/// <summary>
		/// Unregisters a theme.
		/// </summary>
		/// <param name="themeName">The theme name to unregister.</param>
		/// <remarks>A theme that is in use by the application or by a theme controller cannot be unregistered.</remarks>
		public static void UnregisterTheme(string themeName)
		{
			lock (ThemesLock)
			{
				ThemeEntry wrapper;
				if (!m_themes.TryGetTheme(themeName, out wrapper))
				{
					return;
				}

				// A theme that is not loaded cannot be in use, since users hold loaded instances,
				// so it is removed without the usage check.
				if (wrapper.IsLoaded())
				{
					if (wrapper.GetTheme2() == C1ThemeController.m_appTheme)
					{
						throw new Exception(string.Format(Strings.C1ThemeController.ThemeIsUsed, themeName));
					}

					// ControllersLock is taken inside ThemesLock, the same order as in
					// ReleaseUnusedThemes.
					lock (ControllersLock)
					{
						foreach (var controller in m_controllers)
						{
							if (controller.IsThemeUsed(wrapper.GetTheme2()))
							{
								throw new Exception(string.Format(Strings.C1ThemeController.ThemeIsUsed, themeName));
							}
						}
					}

					wrapper.Unload();
				}

				m_themes.Remove(themeName);
			}
		}

		/// <summary>
		/// Determines whether the specified theme is registered.
		/// </summary>
		/// <param name="themeName">The theme name.</param>
		/// <returns>True if specified theme is registered, otherwise false.</returns>
		public static bool IsThemeRegistered(string themeName)
		{
			lock (ThemesLock)
			{
				return m_themes.Contains(themeName);
			}
		}

		#endregion

		#region apply theme to object

		/// <summary>
		/// Determines whether a specific object can be themed by the <see cref="C1ThemeController"/>.
		/// </summary>
		/// <param name="obj">The object to check.</param>
		/// <returns>True if object is themeable, otherwise false.</returns>
		public static bool IsObjectThemeable(object obj)
		{
			// An object is themeable when it declares ThemeChanged(object) or its type, or a base
			// type, has a built-in themer.
			if(obj == null)
				return false;

			if (GetApplyThemeMethodInfo(obj) != null)
			{
				return true;
			}

			if (GetProcessor(obj) != null)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Applies specified theme to an object.
		/// </summary>
		/// <param name="obj">The specified object (must be themeable and not null).</param>
		/// <param name="theme">The theme to apply (null to clear settings).</param>
		/// <returns>Value True, if the theme was successfully applied, otherwise value False.</returns>
		public static bool ApplyThemeToObject(object obj, C1Theme theme)
		{
			if (obj == null)
				return false;

			// IC1Themeable objects can veto the change both before and after OnThemeChanging; a
			// veto returns false without applying anything.
			var themeSupport = obj as IC1Themeable;
			if (themeSupport != null)
			{
				if (!themeSupport.AllowThemeChange)
					return false;

				themeSupport.OnThemeChanging(theme==null ? null : theme.Name);

				if (!themeSupport.AllowThemeChange)
					return false;
			}

			MethodInfo mi = GetApplyThemeMethodInfo(obj);
			if (mi != null)
			{
				// check version
				C1ThemeVersion min, curr;
				GetControllerVersions(mi.DeclaringType, out min, out curr);
				// Refuses the control when it needs a newer theme format than this assembly
				// provides; the warning key includes the control's type name so it can be
				// suppressed per type.
				if (min.FormatVersion > C1Theme.CurrentVersion.FormatVersion)
				{
					WarningForm.ShowWarning(
						string.Format(Strings.C1ThemeController.NewerC1ThemesVersionRequired, CurrentAssemblyName, @"4.5", CurrentAssemblyName),
						VersionWarningKey + obj.GetType().Name);
					return false;
				}
				// Refuses a control built against an older format, comparing major then minor: a
				// control at 4.2 with this assembly at 4.5 is rejected, 4.5 against 4.5 is
				// accepted.
				if (curr.FormatVersion.Major < C1Theme.CurrentVersion.FormatVersion.Major ||
					(
						curr.FormatVersion.Major == C1Theme.CurrentVersion.FormatVersion.Major &&
						curr.FormatVersion.Minor < C1Theme.CurrentVersion.FormatVersion.Minor
					))
				{
					WarningForm.ShowWarning(
						string.Format(Strings.C1ThemeController.OldestC1ThemesVersionRequired, CurrentAssemblyName, @"4.5", obj.GetType().Assembly.GetName().Name, curr.AssemblyVersion),
						VersionWarningKey + obj.GetType().Name);
					return false;
				}

				mi.Invoke(obj, new object[] { theme });
				if (themeSupport != null)
					themeSupport.OnThemeChanged(theme == null ? null : theme.Name);
				return true;
			}

			// Built-in themers are used only when the object has no ThemeChanged method of its
			// own.
			var processor = GetProcessor(obj);
			if (processor == null)
			{
				return false;
			}

			processor.ApplyTheme(obj, theme);
			if (themeSupport != null)
				themeSupport.OnThemeChanged(theme == null ? null : theme.Name);
			return true;
		}

		/// <summary>
		/// Applies specified theme to control and its children.
		/// </summary>
		/// <param name="root">The root.</param>
		/// <param name="theme">The theme.</param>
		/// <param name="applyThemeToSubTree">A method to select which subtree should be themed, if null the whole tree starting from root will be themed.</param>
		/// <param name="applyToChildren">True to continue into the children of controls rejected by applyThemeToSubTree, otherwise their subtrees are skipped.</param>
		public static void ApplyThemeToControlTree(Control root, C1Theme theme, Predicate<Control> applyThemeToSubTree = null, bool applyToChildren = false)
		{
			// Declared before assignment so the delegate can call itself recursively.
			Action<Control> apply = null;
			apply = delegate(Control control)
			{
				if (control == null)
				{
					return;
				}

				// A rejected control is not themed; its children are visited only when
				// applyToChildren is true.
				if (applyThemeToSubTree != null && !applyThemeToSubTree(control))
				{
					if (applyToChildren)
					{
						foreach (Control child in control.Controls)
						{
							apply(child);
						}
					}
					return;
				}

				// Controls that cannot be themed are skipped, but their children are still
				// visited.
				if (IsObjectThemeable(control))
				{
					ApplyThemeToObject(control, theme);
				}

				foreach (Control child in control.Controls)
				{
					apply(child);
				}
			};
			apply(root);
		}

		#endregion
	}
}
