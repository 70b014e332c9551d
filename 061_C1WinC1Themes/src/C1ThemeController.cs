namespace C1.Win.C1Themes
{
	using System;
	using System.Collections.Generic;
	using System.Configuration;
	using System.ComponentModel;
	using System.ComponentModel.Design;
	using System.Collections.ObjectModel;
	using System.Drawing;
	using System.Drawing.Design;
	using System.IO;
	using System.Linq;
	using System.Windows.Forms;
	using C1.Win.C1Themes.Design;
	using System.Reflection;
	using C1.Win.C1Themes.Utils;

	/// <summary>
	/// Signature of the controller-level theme events; the sender is the controller raising them
	/// and the arguments carry the theme name.
	/// </summary>
	public delegate void ThemeEventHandler(C1ThemeController sender, ThemeEventArgs e);
	public delegate void ObjectThemeEventHandler(C1ThemeController sender, ObjectThemeEventArgs e);

	/// <summary>
	/// Represents a component used to load and apply themes to controls at design and runtime.
	/// </summary>
	[ProvideProperty("Theme",typeof(object))]
	[ProvideProperty("ThemeSettings",typeof(object))]
	[C1Description("C1ThemeController", "Represents a component used to load and apply themes to controls at design and runtime.")]
	[Designer("C1.Win.C1Themes.Design.C1ThemeControllerDesigner")] // by name, as 088's ThemeController names its editors (Design/C1ThemeController.Designer.cs)
	[ToolboxBitmap(typeof(C1ThemeController), "C1ThemeController.png")]
	[LicenseProvider]
	public partial class C1ThemeController : Component, IExtenderProvider, System.ComponentModel.ISupportInitialize
	{
		#region declarations
		/// <summary>
		/// Theme registry keyed by each entry's `ThemeName3`; as a `KeyedCollection`, adding a
		/// second entry under an existing name throws, which the registration code relies on or
		/// checks for beforehand.
		/// </summary>
		internal class ThemeCollection2 : KeyedCollection<string, ThemeEntry>
		{
			protected override string GetKeyForItem(ThemeEntry item)
			{
				return item.ThemeName3;
			}

			public bool TryGetTheme(string key, out ThemeEntry wrapper)
			{
				// `KeyedCollection` creates its lookup dictionary only once an item is added, so
				// on an empty registry this returns false instead of dereferencing null.
				if (this.Dictionary == null)
				{
					wrapper = null;
					return false;
				}
				return this.Dictionary.TryGetValue(key, out wrapper);
			}
		}

		/// <summary>
		/// Registry entry that separates being registered from being loaded: `ThemeName3` is the
		/// registry key, and `IsLoaded`, `GetTheme2` and `Unload` let `ReleaseUnusedThemes` drop
		/// the theme object while the name stays registered.
		/// </summary>
		internal abstract class ThemeEntry
		{
			public string ThemeName3;

		    private bool m_designTime;

		    public bool DesignTime
		    {
                get { return this.m_designTime; }
                set { this.m_designTime = value; }
            }

		    public abstract bool IsLoaded();

			public abstract C1Theme GetTheme2();

			public abstract void Unload();
		}

		/// <summary>
		/// Entry backed by a manifest resource. The constructor opens the resource only to read the
		/// theme name. The full theme is parsed on the first `GetTheme2` call, and after `Unload`
		/// the next `GetTheme2` parses it again from the resource.
		/// </summary>
		internal class AssemblyThemeEntry : ThemeEntry
		{
			private C1Theme m_theme;
			public Assembly ResourceAssembly;
			public string ResourceName;

			public AssemblyThemeEntry(Assembly assembly, string resourceName)
			{
				this.ResourceAssembly = assembly;
				this.ResourceName = resourceName;
				Stream stream = this.ResourceAssembly.GetManifestResourceStream(this.ResourceName);
				// When the resource cannot be opened, `ThemeName3` stays null and the entry has no
				// usable key.
				if (stream != null)
				{
					try
					{
						this.ThemeName3 = C1Theme.GetThemeName(stream, GetFormat());
					}
					finally
					{
						stream.Dispose();
					}
				}
			}

			/// <summary>
			/// The format is derived from the resource name by `Utils.GetThemeFormat`, the same way
			/// `RegisterTheme(string)` derives it from a file name.
			/// </summary>
			private C1ThemeFormat GetFormat()
			{
				return Utils.Utils.GetThemeFormat(this.ResourceName);
			}

			public override bool IsLoaded()
			{
				return m_theme != null;
			}

			/// <summary>
			/// Lazily parses and caches the theme; if the resource stream is unavailable nothing is
			/// cached and every call returns null.
			/// </summary>
			public override C1Theme GetTheme2()
			{
				if (m_theme == null)
				{
					Stream stream = this.ResourceAssembly.GetManifestResourceStream(this.ResourceName);
					if (stream != null)
					{
						try
						{
							C1Theme theme = new C1Theme();
							theme.Load(stream, GetFormat());
							this.m_theme = theme;
						}
						finally
						{
							stream.Dispose();
						}
					}
				}

				return m_theme;
			}

			/// <summary>
			/// Only drops the cached object; the assembly and resource name are kept so the theme
			/// can be reloaded on demand.
			/// </summary>
			public override void Unload()
			{
				m_theme = null;
			}
		}

		/// <summary>
		/// Entry for a theme registered from a stream. `IsLoaded` is always true and `Unload` does
		/// nothing, so `ReleaseUnusedThemes` never frees it; only `UnregisterTheme` removes it.
		/// </summary>
		internal class MemoryThemeEntry : ThemeEntry
		{
			private C1Theme m_theme;

			public MemoryThemeEntry(C1Theme theme)
			{
				this.m_theme = theme;
				this.ThemeName3 = theme.Name;
			}

			public override bool IsLoaded()
			{
				return true;
			}

			public override C1Theme GetTheme2()
			{
				return m_theme;
			}

			public override void Unload()
			{
				// nothing
			}
		}

		/// <summary>
		/// Per-object record held by a controller. `ThemeName` is the requested name, possibly
		/// "(default)". `Theme` is the resolved theme last stored for the object, and
		/// `ThemeSettings` is a per-object settings override. The object itself is held weakly so
		/// the controller does not keep it alive.
		/// </summary>
		private class AttachedControl
		{
			private WeakReference m_control;
			private string m_themeName;
            private C1ThemeSettings m_themeSettings;
		    private C1Theme m_theme;

		    public Object Control
			{
				// Returns null once the object has been collected, so a dead record never matches
				// a live object in `GetControllerInfoIndex`, and `ApplyThemeToAttachedControls`
				// purges it.
				get
				{
					if (m_control.IsAlive)
						return m_control.Target;
					else
						return null;
				}
				set
				{
					// Assigning replaces the weak reference; `trackResurrection` is false, so the
					// target is lost as soon as it is finalized.
					m_control = new WeakReference(value, false);
				}
			}

			public string ThemeName
			{
				get { return this.m_themeName; }
                set { this.m_themeName = value; }
			}

		    public C1ThemeSettings ThemeSettings
		    {
                get { return this.m_themeSettings; }
                set { this.m_themeSettings = value; }
            }

		    public C1Theme Theme
		    {
                get { return this.m_theme; }
                set { this.m_theme = value; }
		    }
		}
		#endregion

		#region const and static

		// paths used to warn about theme compatibility issues, therefore will never be localized
		internal const string ThemeCanNotBeUsedWarningKey = @"Software\VelteNor\C1Themes\ThemeCanNotBeUsedWarning";
		/// <summary>
		/// Passed, with the object's type name appended, to `WarningForm.ShowWarning` when a themed
		/// type's version does not fit this theme format version.
		/// </summary>
		internal const string VersionWarningKey = @"Software\VelteNor\C1Themes\VersionWarning";

		private static object m_controllersLock = new Object();
		/// <summary>
		/// Every live controller, guarded by `ControllersLock`; `ApplyApplicationTheme`,
		/// `UnregisterTheme`, `ReleaseUnusedThemes` and `RefreshAttachedControls` iterate it.
		/// </summary>
		private static List<C1ThemeController> m_controllers;
		private static object m_themesLock = new Object();
		/// <summary>
		/// Guarded by `ThemesLock`; the whole collection is replaced by `LoadBuiltInThemes`, which
		/// must run before any registration or earlier registrations are lost.
		/// </summary>
		private static ThemeCollection2 m_themes;
		/// <summary>
		/// Names that were requested but not found, added by `GetThemeByName` and
		/// `ApplyApplicationTheme` and removed by `RegisterTheme` once a theme with that name is
		/// registered.
		/// </summary>
		private static List<string> m_unregisteredThemes = new List<string>();
		/// <summary>
		/// Full names of calling assemblies whose configuration the instance constructor has
		/// already read, so each assembly's exe configuration is read at most once.
		/// </summary>
		private static List<string> m_unknownTargets = new List<string>();

		private static C1Theme m_appTheme;
		private static C1ThemeSettings m_appThemeSettings;
		/// <summary>
		/// Name reported by `ApplicationTheme`; it stays null until an application theme is
		/// applied, and that null state is what triggers configuration reading in both
		/// constructors.
		/// </summary>
		private static string m_appProperty;

		static private string m_currentAssemblyName;

		public const string DefaultThemeName = "(default)";
		/// <summary>
		/// `IsNoThemeName` also treats null and the empty string as this value.
		/// </summary>
		public const string NoTheme = "(none)";

		/// <summary>
		/// Regular expression passed to `Utils.GetResourceNames`; the `(?i)` makes the extension
		/// case-insensitive, so both "Blue.c1theme" and "Blue.C1ThemeZ" match, while "Blue.xml"
		/// does not.
		/// </summary>
		private const string ThemeFileFilter = @".+\.(?i)c1themez?$";

		/// <summary>
		/// Maps an exact control type to its themer; `GetProcessor` walks base types, so a subclass
		/// of a listed type uses that type's themer.
		/// </summary>
		private static Dictionary<Type, ControlThemer> ThemableControlProcessors;

		#endregion

		#region static ctor

		/// <summary>
		/// Runs once per AppDomain before any static member is used; later steps depend on the
		/// order shown, for example registration needs the collection that `LoadBuiltInThemes`
		/// creates.
		/// </summary>
		static C1ThemeController()
		{
			lock (ControllersLock)
			{
				m_controllers = new List<C1ThemeController>();
			}

			ThemableControlProcessors = new Dictionary<Type, ControlThemer>();
			ThemableControlProcessors.Add(typeof (Panel), ContainerThemer.Instance);
			ThemableControlProcessors.Add(typeof (UserControl), ContainerThemer.Instance);
			ThemableControlProcessors.Add(typeof(SplitContainer), ContainerThemer.Instance);
			ThemableControlProcessors.Add(typeof(Form), ContainerThemer.Instance);
			ThemableControlProcessors.Add(typeof(GroupBox), ContainerThemer.Instance);
			ThemableControlProcessors.Add(typeof (TextBox), EditorThemer.Instance);
			ThemableControlProcessors.Add(typeof (ComboBox), EditorThemer.Instance);
			ThemableControlProcessors.Add(typeof (ListBox), EditorThemer.Instance);
			ThemableControlProcessors.Add(typeof(CheckedListBox), EditorThemer.Instance);
			ThemableControlProcessors.Add(typeof(NumericUpDown), EditorThemer.Instance);
			ThemableControlProcessors.Add(typeof(DomainUpDown), EditorThemer.Instance);
			ThemableControlProcessors.Add(typeof(MaskedTextBox), EditorThemer.Instance);
			ThemableControlProcessors.Add(typeof (Button), ButtonThemer.Instance);
			ThemableControlProcessors.Add(typeof(CheckBox), CheckBoxThemer.Instance);
			ThemableControlProcessors.Add(typeof (RadioButton), RadioButtonThemer.Instance);
            ThemableControlProcessors.Add(typeof(Label), LabelThemer.Instance);
			ThemableControlProcessors.Add(typeof(LinkLabel), LinkLabelThemer.Instance2);
			ThemableControlProcessors.Add(typeof (ListView), ListViewThemer.Instance);
			ThemableControlProcessors.Add(typeof (TreeView), TreeViewThemer.Instance);
			ThemableControlProcessors.Add(typeof (TrackBar), TrackBarThemer.Instance);
			ThemableControlProcessors.Add(typeof (Splitter), SplitterThemer.Instance);
			ThemableControlProcessors.Add(typeof (PropertyGrid), PropertyGridThemer.Instance);
			ThemableControlProcessors.Add(typeof (ToolStrip), ToolStripThemer.Instance);
			ThemableControlProcessors.Add(typeof (StatusStrip), StatusStripThemer.Instance);
			ThemableControlProcessors.Add(typeof (DataGridView), DataGridViewThemer.Instance);
			// Creates the registry and fills it with this assembly's own theme resources.
			LoadBuiltInThemes();

			// Kept to recognize assemblies that reference this one by comparing their references
			// with its name.
			Assembly thisAssembly = SetCurrentAssemblyName();

			{
                // `GetEntryAssembly` returns null when the process has no managed entry point, and
                // then only the built-in themes and the configuration step apply.
                var assembly = Assembly.GetEntryAssembly();
                if (assembly != null)
                {
                    RegisterThemes(assembly);

                    // register themes for all loaded assemblies that reference C1Themes
                    if (assembly.GetReferencedAssemblies().FirstOrDefault(asmName => AssemblyName.ReferenceMatchesDefinition(asmName, thisAssembly.GetName())) == null)
                    {
                        foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies().Where(asm => asm.GetReferencedAssemblies().FirstOrDefault(asmName => AssemblyName.ReferenceMatchesDefinition(asmName, thisAssembly.GetName())) != null))
                        {
                            RegisterThemes(asm);
                        }
                    }
                }

                // No application theme set yet, so the exe configuration may supply one; if
                // opening it throws `ConfigurationErrorsException`, configuration stays null and
                // `ApplyConfigurationTheme` does nothing.
                if (ApplicationTheme == null)
				{
					Configuration configuration = null;
					try
					{
						configuration = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
					}
					catch (ConfigurationErrorsException)
					{ }
					ApplyConfigurationTheme(configuration, false);
				}
		    }
        }

		/// <summary>
		/// Rebuilds the registry from this assembly's resources. A resource that fails, including
		/// one whose name duplicates an earlier key, is reported in a message box only in
		/// interactive sessions, and a message is shown only if it differs from the last one shown.
		/// For example, failures A, A, B, B produce two boxes.
		/// </summary>
		internal static void LoadBuiltInThemes()
		{
			lock (ThemesLock)
			{
				m_themes = new ThemeCollection2();

				var asm = Assembly.GetExecutingAssembly();

				Exception lastException = null;

				foreach (string resourceName in Utils.Utils.GetResourceNames(asm, ThemeFileFilter))
				{
					try
					{
						var wrapper = new AssemblyThemeEntry(asm, resourceName);
						m_themes.Add(wrapper);
					}
					catch (Exception ex)
					{
						if (Environment.UserInteractive)
						{
							if (lastException == null || lastException.Message != ex.Message)
							{
                                lastException = ex;
								MessageBox.Show(
									string.Format(Strings.CanNotLoadBuiltinTheme,
										resourceName, ex.Message, (ex.InnerException == null ? Strings.Null : ex.InnerException.Message)),
									Strings.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
							}
						}
					}
				}
			}
		}
		#endregion

		#region static properties internal

		internal static object ThemesLock
		{
			get { return m_themesLock; }
		}

		/// <summary>
		/// Themes available to theme controller components.
		/// </summary>
		internal static ThemeCollection2 Themes
		{
			get { return m_themes; }
		}

		/// <summary>
		/// Returns a copy, so callers cannot change the internal list.
		/// </summary>
		internal static string[] UnregisteredThemes
		{
			get { return m_unregisteredThemes.ToArray(); }
		}

		internal static object ControllersLock
		{
			get { return m_controllersLock; }
		}

		/// <summary>
		/// Gets the created theme controllers.
		/// </summary>
		internal static List<C1ThemeController> Controllers
		{
			get { return m_controllers; }
		}

		internal static string CurrentAssemblyName
		{
			get { return m_currentAssemblyName; }
			set { m_currentAssemblyName = value; }
		}

		#endregion

		#region ctor

		/// <summary>
		/// Records for every object this controller themes, in attach order; searched linearly by
		/// `GetControllerInfoIndex`.
		/// </summary>
		private readonly List<AttachedControl> m_controlleInfo = new List<AttachedControl>();
		/// <summary>
		/// True between `BeginInit` and `EndInit`. While set, themes are resolved and stored but
		/// not applied, and `GetThemeInternal` returns null for an unknown name instead of
		/// throwing.
		/// </summary>
		private bool DeferredInitialization;
		/// <summary>
		/// Resolved theme for this controller's `Theme` property; null means objects with the
		/// "(default)" theme fall back to the application theme in `SetThemeInternal` and
		/// `ApplyThemeToAttachedControls`.
		/// </summary>
		private C1Theme m_controllerTheme;
		/// <summary>
		/// Starts as "(default)" (set at the end of the constructor), so a new controller follows
		/// the application theme.
		/// </summary>
		private string m_theme;
		private C1ThemeSettings m_themeSettings;

		/// <summary>
		/// Initializes a new instance of the <see cref="C1ThemeController"/> class.
		/// </summary>
		public C1ThemeController()
		{
			SetCurrentAssemblyName();

			C1.Util.Licensing.ProviderInfo.GetLicenseInteractive(typeof(C1ThemeController), this);

			// The calling assembly is the code that constructs the controller, so its own exe
			// configuration may name an application theme when none has been set yet.
			if (ApplicationTheme == null)
			{
				Assembly calling = Assembly.GetCallingAssembly();
				if (!m_unknownTargets.Contains(calling.FullName))
				{
					m_unknownTargets.Add(calling.FullName);
					Configuration configuration = null;
					try
					{
                        configuration = ConfigurationManager.OpenExeConfiguration(calling.Location);
					}
					catch (ConfigurationErrorsException)
					{ }
					ApplyConfigurationTheme(configuration, false);
				}
			}

			// Registering here lets application theme changes and the themes-in-use checks reach
			// this controller until Dispose removes it.
			lock (ControllersLock)
			{
				m_controllers.Add(this);
			}

			// Assigned to the field, not the property, so no events fire and nothing is applied
			// during construction.
			m_theme = C1ThemeController.DefaultThemeName;
		}

		#endregion

		#region design-time properties, serialization, component methods

		/// <summary>
		/// Designer reset; going through the property raises the theme events and reapplies to
		/// attached objects.
		/// </summary>
		protected void ResetTheme()
		{
			this.Theme = DefaultThemeName;
		}

		/// <summary>
		/// "(default)" is the initial value, so only other names are written to designer code.
		/// </summary>
		protected bool ShouldSerializeTheme()
		{
			return !IsDefaultThemeName(this.m_theme);
		}

		/// <summary>
		/// Determines whether the specified control is inside control derived from C1PrintPreviewControl.
		/// </summary>
		public static bool IsPreviewControlInsideC1PrintPreviewControl(object obj)
		{
			var control = obj as Control;
			if (control == null)
			{
				return false;
			}

			// Only these four preview pane types are considered, and they are compared by full
			// type name, so the preview types need not be loadable here. The loop then walks up
			// the parent chain looking for the print preview control.
			string extenderName = control.GetType().FullName;
			if (extenderName != "C1.Win.C1Preview.C1PreviewPane" && extenderName != "C1.Win.C1Preview.C1PreviewOutlineView" &&
												   extenderName != "C1.Win.C1Preview.C1PreviewTextSearchPanel" && extenderName != "C1.Win.C1Preview.C1PreviewThumbnailView")
			{
				return false;
			}

			// traverse tree to find parent print preview control
			control = control.Parent;
			while (control != null)
			{
				if (control.GetType().FullName == "C1.Win.C1Preview.C1PrintPreviewControl")
				{
					return true;
				}
				control = control.Parent;
			}
			return false;
		}

		/// <summary>
		/// Extender check: objects accepted here get the `Theme` and `ThemeSettings` properties in
		/// the designer. The preview panes inside a print preview control are refused.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool CanExtend(object extendee)
		{
			if (extendee == null)
			{
				return false;
			}

			if (IsPreviewControlInsideC1PrintPreviewControl(extendee))
			{
				return false;
			}

			return IsObjectThemeable(extendee);
		}

		/// <summary>
		/// Determines whether the Theme property value for the control differs from its default value.
		/// </summary>
		/// <param name="control">The specified control (required for ISupportExtenders).</param>
		/// <returns>True if the Theme property value differs from its default value (required for ISupportExtenders).</returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool ShouldSerializeTheme(object control)
		{
			// True for any attached object whose name is not a no-theme name, so "(default)" is
			// serialized per object as well.
			int index = this.GetControllerInfoIndex(control);
			return index >= 0 && !IsNoThemeName(this.m_controlleInfo[index].ThemeName);
		}

		/// <summary>
		/// Resets the Theme property to its default value.
		/// </summary>
		/// <param name="control">The specified control (required for ISupportExtenders).</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetTheme(object control)
		{
			// This attaches the object with "(default)" if it was not attached yet.
			this.SetThemeInternal(control, DefaultThemeName);
		}

		/// <summary>
		/// Gets the name of the theme applied to the specified control.
		/// </summary>
		/// <param name="control">The specified control.</param>
		/// <returns>The name of the control theme.</returns>
		[Editor("C1.Win.C1Themes.Design.ThemePropertyEditor", typeof(UITypeEditor))]
		[C1Description("C1ThemeController.ControlTheme", "Specifies the name of the theme applied to the control.")]
		[C1Category("Themes")]
		public string GetTheme(object control)
		{
			// An object the controller does not track reports "(none)".
			int index = this.GetControllerInfoIndex(control);
			return (index >= 0) ? (this.m_controlleInfo[index]).ThemeName : NoTheme;
		}

		/// <summary>
		/// Specifies the name of the theme applied to the specified control.
		/// </summary>
		/// <param name="control">The specified control.</param>
		/// <param name="value">The control theme name.</param>
		public void SetTheme(object control, string value)
		{
			// `IsObjectThemeable` is false for null, so a null control throws `ArgumentException`
			// here as well.
			if (!IsObjectThemeable(control))
			{
				throw new ArgumentException();
			}
			this.SetThemeInternal(control, value);
		}

		[C1Description("C1ThemeController.ControlThemeSettings", "Specifies the settings of the theme applied to the control.")]
		[C1Category("Themes")]
		public C1ThemeSettings GetThemeSettings(object control)
		{
			// An explicit override wins; otherwise the settings come from the resolved theme
			// through `C1ThemeExtension.GetSettings`. Untracked objects get null.
			int index = GetControllerInfoIndex(control);
			if (index < 0)
			{
				return null;
			}

			AttachedControl info = m_controlleInfo[index];
			if (info.ThemeSettings != null)
			{
				return info.ThemeSettings;
			}

			return C1ThemeExtension.GetSettings(info.Theme);
		}

		public void SetThemeSettings(object control, C1ThemeSettings value)
		{
			if (!IsObjectThemeable(control))
			{
				throw new ArgumentException();
			}
			this.SetThemeSettingsInternal(control, value);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool ShouldSerializeThemeSettings(object control)
		{
			// Only explicit per-object overrides are serialized; settings inherited from the theme
			// are not.
			int index = GetControllerInfoIndex(control);
			return index >= 0 && m_controlleInfo[index].ThemeSettings != null;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetThemeSettings(object control)
		{
			// An untracked object has nothing to reset.
			int index = GetControllerInfoIndex(control);
			if (index < 0)
			{
				return;
			}

			// Resetting passes null, which clears the per-control overrides and reapplies the theme.
			this.SetThemeSettingsInternal(control, null);
		}

#endregion

		internal void ResetAttachedControls()
		{
			// Walks backwards because `SetTheme(..., null)` removes the record at the current
			// index. With three records, index 2 is removed first, then 1, then 0, and no
			// remaining index shifts.
			for (int i = m_controlleInfo.Count - 1; i >= 0; i--)
			{
				AttachedControl info = m_controlleInfo[i];
				this.SetTheme(info.Control, null);
			}
		}

		internal void ReapplyThemes(string[] themesToRemove)
		{
			List<string> themesList = new List<string>(themesToRemove);
			for (int i = m_controlleInfo.Count - 1; i >= 0; i--)
			{
				AttachedControl info = m_controlleInfo[i];
				// Only records using one of the listed theme names are touched; names are compared
				// case-sensitively by `List.Contains`.
				if(themesList.Contains(info.ThemeName))
				{
				    // The name is unchanged, so no change events fire. The theme is re-resolved by
				    // name and applied only if the resolved object differs from the stored one.
				    // The stored override settings are then reapplied.
				    SetTheme(info.Control, info.ThemeName);
					if (info.ThemeSettings != null)
						SetThemeSettings(info.Control, info.ThemeSettings);
				}
			}
		}

		private bool IsSited
		{
			get { return this.Site != null; }
		}

		/// <summary>
		/// Outside deferred initialization an unknown name throws. Inside it, null is returned and
		/// `GetThemeByName` records the name as unregistered.
		/// </summary>
		private C1Theme GetThemeInternal(string themeName)
		{
			C1Theme theme = GetThemeByName(themeName, false);
			if (theme == null && !DeferredInitialization)
			{
				throw new Exception(string.Format(Strings.C1ThemeController.ThemeNotFound, themeName));
			}
			return theme;
		}

		private void ApplyThemeToObjectInternal(object obj, C1Theme theme)
		{
			// The Applied event fires even when `ApplyThemeToObject` returns false, for example
			// when the object refuses the change.
			OnObjectThemeApplying(obj, theme == null ? null : theme.Name);
			C1ThemeController.ApplyThemeToObject(obj, theme);
			OnObjectThemeApplied(obj, theme == null ? null : theme.Name);
		}

		private void BeginInit()
		{
			DeferredInitialization = true;
		}

		private void EndInit()
		{
			DeferredInitialization = false;
            // `updateBeforeApply` true makes every attached object receive its theme, including
            // those whose stored theme already matches, because nothing was applied while
            // deferred.
            ApplyThemeToAttachedControls(true);
        }

		void System.ComponentModel.ISupportInitialize.BeginInit()
		{
			BeginInit();
		}

		void System.ComponentModel.ISupportInitialize.EndInit()
		{
			EndInit();
		}

		/// <summary>
		/// Uses reference comparison of objects; a collected record yields null and never matches a
		/// non-null argument.
		/// </summary>
		private int GetControllerInfoIndex(object control)
		{
			for (int i = 0; i < m_controlleInfo.Count; i++)
			{
				if (m_controlleInfo[i].Control == control)
				{
					return i;
				}
			}
			return -1;
		}

		private void SetThemeInternal(object control, string themeName)
		{
			int index = GetControllerInfoIndex(control);
			// A no-theme name detaches the object. The record is removed between the changing and
			// changed events and before the theme is cleared from the object, so
			// `ReleaseUnusedThemes` no longer counts its theme as in use.
			if (IsNoThemeName(themeName))
			{
				if (index < 0)
					return;
				object obj = m_controlleInfo[index].Control;
				this.OnObjectThemeChanging(obj, null);
				m_controlleInfo.RemoveAt(index);
				this.OnObjectThemeChanged(obj, null);
                ApplyThemeToObjectInternal(obj, null);
				ReleaseUnusedThemes();
				return;
			}

			C1Theme theme;

			// "(default)" resolves to the controller theme with the controller settings, or, when
			// the controller has no theme, to the application theme with the application settings;
			// the settings are pushed onto that theme object before use.
			if (IsDefaultThemeName(themeName))
			{
				if (m_controllerTheme == null)
				{
					theme = m_appTheme;
					C1ThemeExtension.ApplySettings(theme, m_appThemeSettings);
				}
				else
				{
					theme = m_controllerTheme;
					C1ThemeExtension.ApplySettings(theme, this.ThemeSettings);
				}
			}
			else
			{
				// May throw for an unknown name; this happens before any record is created, so a
				// failure leaves the list unchanged.
				theme = this.GetThemeInternal(themeName);
			}

			string oldName = null;


			AttachedControl controllerInfo;
			if (index < 0)
			{
				controllerInfo = new AttachedControl {Control = control};
				this.m_controlleInfo.Add(controllerInfo);
			}
			else
			{
				controllerInfo = this.m_controlleInfo[index];
				oldName = controllerInfo.ThemeName;
			}

			// A new record has a null old name, so attaching always raises the change events. The
			// comparison is case-sensitive: "Blue" to "blue" also counts as a change.
			if (string.Compare(oldName, themeName) != 0)
			{
				this.OnObjectThemeChanging(controllerInfo.Control, themeName);
				controllerInfo.ThemeName = themeName;
				// A named theme starts with its own settings as the override; "(default)" keeps
				// none, so it follows the controller or application settings.
				controllerInfo.ThemeSettings = IsDefaultThemeName(themeName) ? null : C1ThemeExtension.GetSettings(theme);
				this.OnObjectThemeChanged(controllerInfo.Control, themeName);
			}

			// Nothing is applied when the resolved object is unchanged. While deferred, the theme
			// is stored and applied later by `EndInit`.
			if (controllerInfo.Theme != theme)
			{
				controllerInfo.Theme = theme;
				if (!DeferredInitialization)
					ApplyThemeToObjectInternal(controllerInfo.Control, theme);
			}

			ReleaseUnusedThemes();
		}

		private void SetThemeSettingsInternal(object control, C1ThemeSettings value)
		{
			int index = GetControllerInfoIndex(control);
			if (index < 0)
			{
				return;
			}

			AttachedControl info = this.m_controlleInfo[index];
			C1Theme theme = info.Theme;

			// Clearing the override. If there is none, theme becomes null and nothing is
			// reapplied. For "(default)" the controller or application theme is re-resolved with
			// its settings. For a named theme the theme is looked up again by name and the
			// override dropped.
			if (value == null)
			{
				if (info.ThemeSettings == null)
				{
					theme = null;
				}
				else if (IsDefaultThemeName(info.ThemeName))
				{
					if (m_controllerTheme == null)
					{
						theme = m_appTheme;
						C1ThemeExtension.ApplySettings(theme, m_appThemeSettings);
					}
					else
					{
						theme = m_controllerTheme;
						C1ThemeExtension.ApplySettings(theme, this.ThemeSettings);
					}
				}
				else
				{
					theme = this.GetThemeInternal(info.ThemeName);
					info.ThemeSettings = null;
				}
			}
			else
			{
				// Setting an override: it is pushed onto the record's current theme. It is stored
				// only for named themes, so a "(default)" object keeps following controller and
				// application settings on the next refresh.
				if (theme != null)
				{
					C1ThemeExtension.ApplySettings(theme, value);
				}

				if (!IsDefaultThemeName(info.ThemeName))
				{
					info.ThemeSettings = value;
				}
			}

			if (theme != null)
			{
				info.Theme = theme;
				if (!DeferredInitialization)
					ApplyThemeToObjectInternal(info.Control, theme);
			}
		}

        private void ApplyThemeToAttachedControls(bool updateBeforeApply)
        {
            // First pass removes records whose object was collected or is a disposed control; it
            // runs backwards so removals do not skip entries.
            for (int i = m_controlleInfo.Count - 1; i >= 0; i--)
            {
                var info = m_controlleInfo[i];
                if (info.Control == null || (info.Control is Control && ((Control)info.Control).IsDisposed))
                {
                    m_controlleInfo.Remove(info);
                }
            }

            foreach (var info in m_controlleInfo)
            {
                if (info.Control != null)
                {
                    // "(default)" records are re-resolved each time and reapplied when forced or
                    // when the resolved theme changed. For example, after `Theme` changes from
                    // "(default)" to "Blue", these records now resolve to Blue and are reapplied,
                    // while records naming "Green" are left as they are.
                    if (IsDefaultThemeName(info.ThemeName))
                    {
                        C1Theme theme;
                        if (m_controllerTheme == null)
                        {
                            theme = m_appTheme;
                            C1ThemeExtension.ApplySettings(theme, m_appThemeSettings);
                        }
                        else
                        {
                            theme = m_controllerTheme;
                            C1ThemeExtension.ApplySettings(theme, this.ThemeSettings);
                        }

                        if (updateBeforeApply || info.Theme != theme)
                        {
                            info.Theme = theme;
                            ApplyThemeToObjectInternal(info.Control, info.Theme);
                        }
                    }
                    else if (updateBeforeApply)
                    {
                        C1Theme theme = info.Theme;
                        if (info.ThemeSettings != null)
                        {
                            C1ThemeExtension.ApplySettings(theme, info.ThemeSettings);
                        }
                        ApplyThemeToObjectInternal(info.Control, theme);
                    }
                }
            }
        }

        /// <summary>
        /// Compares by reference against the controller theme and every record's resolved theme;
        /// `UnregisterTheme` and `ReleaseUnusedThemes` rely on this through
        /// `IsThemeInUseByControllers`.
        /// </summary>
        private bool IsThemeUsed(C1Theme theme)
		{
			if (m_controllerTheme == theme)
			{
				return true;
			}

			foreach (AttachedControl info in this.m_controlleInfo)
			{
				if (info.Theme == theme)
				{
					return true;
				}
			}

			return false;
		}

		private static void OnApplicationThemeChangedInternal(string themeName)
		{
			if (ApplicationThemeChanged != null)
			{
				ApplicationThemeChanged(new ThemeEventArgs(themeName));
			}
		}

		private static void OnApplicationThemeChangingInternal(string themeName)
		{
			if (ApplicationThemeChanging != null)
			{
                ApplicationThemeChanging(new ThemeEventArgs(themeName));
			}
		}

		private static MethodInfo GetApplyThemeMethodInfo(object obj)
		{
			if (obj == null)
				return null;

			// Finds an instance method named `ThemeChanged`, public or not, declared with one
			// parameter of type object; objects that have one are themed by invoking it rather
			// than through the processor table.
			return obj.GetType().GetMethod("ThemeChanged", BindingFlags.Instance |
				BindingFlags.Public | BindingFlags.NonPublic,
				null,
				new[] { typeof(object) },
				null);
		}

		private static void GetControllerVersions(Type type, out C1ThemeVersion minVersion, out C1ThemeVersion currentVersion)
		{
			// Both versions start at `C1Theme.DefaultVersion` and stay there if the type or a
			// field is missing or does not parse.
			minVersion = C1Theme.DefaultVersion;
			currentVersion = C1Theme.DefaultVersion;

			// Looks for a type with this exact name in the themed type's own assembly; `GetType`
			// is asked not to throw and to match case.
			Type t = type.Assembly.GetType(@"C1.Win.C1Themes.ControlThemeVersion", false, false);
			if (t == null)
			{
				return;
			}
			// `Min` and `Current` are read as static string fields.
			FieldInfo fi = t.GetField("Min");
			if (fi != null)
			{
				minVersion = C1ThemeVersion.Parse((string)fi.GetValue(null), false, C1Theme.DefaultVersion);
			}

			fi = t.GetField("Current");
			if (fi != null)
			{
				currentVersion = C1ThemeVersion.Parse((string)fi.GetValue(null), false, C1Theme.DefaultVersion);
			}
		}

		private static ControlThemer GetProcessor(object obj)
		{
			if (obj == null)
			{
				return null;
			}

			// Walks from the object's exact type towards its base types and stops without a match
			// at Control, Object, null or any abstract type. A LinkLabel finds its own entry
			// before Label's, and a subclass of TextBox reaches TextBox and gets the editor
			// themer. A class derived directly from the abstract `TextBoxBase` gets null.
			Type type = obj.GetType();
			while (true)
			{
				if (type == null || type == typeof(Control) || type == typeof(Object) || type.IsAbstract)
				{
					return null;
				}

				ControlThemer processor;
				if (ThemableControlProcessors.TryGetValue(type, out processor))
				{
					return processor;
				}

				type = type.BaseType;
			}
		}

		private static Assembly SetCurrentAssemblyName()
		{
			var asm = Assembly.GetExecutingAssembly();
			// `FullName` has the form "Name, Version=..., Culture=..., PublicKeyToken=...", so the
			// text before the first comma is the simple assembly name used in warning messages.
			CurrentAssemblyName = asm.FullName.Split(',')[0];
			return asm;
		}

		#region Events

		/// <summary>
		/// The raisers below are virtual so derived controllers can extend them; each raises its
		/// event only when a handler is attached.
		/// </summary>
		protected virtual void OnThemeChanging(string themeName)
		{
			if (ThemeChanging != null)
			{
				ThemeChanging(this, new ThemeEventArgs(themeName));
			}
		}

		protected virtual void OnThemeChanged(string themeName)
		{
			if (ThemeChanged != null)
			{
				ThemeChanged(this, new ThemeEventArgs(themeName));
			}
		}

		protected virtual void OnObjectThemeChanging(object obj, string themeName)
		{
			if (ObjectThemeChanging != null)
			{
				ObjectThemeChanging(this, new ObjectThemeEventArgs(obj, themeName));
			}
		}

		protected virtual void OnObjectThemeChanged(object obj, string themeName)
		{
			if (ObjectThemeChanged != null)
			{
				ObjectThemeChanged(this, new ObjectThemeEventArgs(obj, themeName));
			}
		}

		protected virtual void OnObjectThemeApplying(object obj, string themeName)
		{
			if (ObjectThemeApplying != null)
			{
				ObjectThemeApplying(this, new ObjectThemeEventArgs(obj, themeName));
			}
		}

		protected virtual void OnObjectThemeApplied(object obj, string themeName)
		{
			if (ObjectThemeApplied != null)
			{
				ObjectThemeApplied(this, new ObjectThemeEventArgs(obj, themeName));
			}
		}

		#endregion

		#region Dispose

		/// <summary>
		/// Removing the controller from the static list stops application theme pushes to it and
		/// stops its themes counting as in use; its attached records are left as they are.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			lock (ControllersLock)
			{
				m_controllers.Remove(this);
			}

			base.Dispose(disposing);
		}

		#endregion

		#region Static internal methods

		internal static bool IsNoThemeName(string themeName)
		{
			// Null, the empty string and "(none)" all mean no theme.
			return string.IsNullOrEmpty(themeName) || themeName == NoTheme;
		}

		internal static bool IsDefaultThemeName(string themeName)
		{
			// Exact, case-sensitive match, so "(Default)" is treated as a theme name.
			return themeName == DefaultThemeName;
		}

		internal static void ReleaseUnusedThemes()
		{
			// Takes `ThemesLock` and then `ControllersLock` inside `IsThemeInUseByControllers`,
			// the same order `UnregisterTheme` uses. Only loaded entries are checked, and a memory
			// entry ignores `Unload`.
			lock (ThemesLock)
			{
				foreach (ThemeEntry wrapper in m_themes)
				{
					if (wrapper.IsLoaded() && !IsThemeInUseByControllers(wrapper.GetTheme2()))
					{
						wrapper.Unload();
					}
				}
			}
		}

		internal static string ApplyApplicationTheme(string themeName, bool persist, bool throwException)
		{
			// Returns null on success or an error message; with `throwException` true, it throws
			// instead. "(default)" is rejected because it is defined as following the application
			// theme.
			if (IsDefaultThemeName(themeName))
			{
				if (throwException)
				{
					throw new Exception(Strings.C1ThemeController.ApplicationThemeCanNotBeDefault);
				}

				return Strings.C1ThemeController.ApplicationThemeCanNotBeDefault;
			}


			bool isChanged = false;

			// No-theme clears the application theme and its settings; the changing event fires
			// before the state changes.
			if (IsNoThemeName(themeName))
			{
				OnApplicationThemeChangingInternal(themeName);
				isChanged = true;
				m_appProperty = themeName;
				m_appTheme = null;
				m_appThemeSettings = null;
			}
			else
			{
				lock (ThemesLock)
				{
					ThemeEntry wrapper;
					if (m_themes.TryGetTheme(themeName, out wrapper))
					{
						OnApplicationThemeChangingInternal(themeName);
						isChanged = true;
						m_appProperty = themeName;
						// Parses a resource-backed theme on first use.
						m_appTheme = wrapper.GetTheme2();
						C1ThemeSettings settings = C1ThemeExtension.GetSettings(m_appTheme);
						// The theme's own settings replace the current application settings unless
						// both share a `ThemeFamily`, in which case customized values are kept.
						// Families A and A keep the current settings; A and B take the theme's.
						// The `ApplicationTheme` setter clears the settings first, so it always
						// takes the theme's.
						if (settings == null)
						{
							m_appThemeSettings = null;
						}
						else if (m_appThemeSettings == null ||
						         settings.ThemeFamily != m_appThemeSettings.ThemeFamily)
						{
							m_appThemeSettings = settings;
						}
					}
					else
					{
						if (throwException)
						{
							throw new Exception(string.Format(Strings.C1ThemeController.ThemeNotFound, themeName));
						}

						// An unknown name is remembered as unregistered and reported as the return
						// value.
						if (!m_unregisteredThemes.Contains(themeName))
						{
							m_unregisteredThemes.Add(themeName);
						}

						return string.Format(Strings.C1ThemeController.ThemeNotFound, themeName);
					}
				}
			}

			lock (ControllersLock)
			{
				foreach (C1ThemeController controller in m_controllers)
				{
					// Only controllers whose theme is "(default)" follow the application theme;
					// their `ThemeSettings` is overwritten too, and changed objects are reapplied.
					if (IsDefaultThemeName(controller.m_theme))
					{
						controller.m_controllerTheme = m_appTheme;
						controller.ThemeSettings = m_appThemeSettings;
						controller.ApplyThemeToAttachedControls(false);
					}
				}
			}

			if (isChanged)
			{
                OnApplicationThemeChangedInternal(themeName);
			}

			// The previous application theme may now be unused and can be unloaded.
			ReleaseUnusedThemes();
			return null;
		}

		/// <summary>
		/// Reapplies each tracked object's stored theme without re-resolving names; useful after a
		/// theme object's content changed in place.
		/// </summary>
		internal static void RefreshAttachedControls()
		{
			lock (ControllersLock)
			{
				foreach (var controller in m_controllers)
				{
					foreach (var info in controller.m_controlleInfo)
					{
						if (info.Control != null && info.Theme != null)
						{
							controller.ApplyThemeToObjectInternal(info.Control, info.Theme);
						}
					}
				}
			}
		}

		internal static bool IsThemeInUseByControllers(C1Theme theme)
		{
			// The application theme counts as in use even if no controller references it.
			if (m_appTheme == theme)
			{
				return true;
			}

			lock (ControllersLock)
			{
				foreach (var controller in m_controllers)
				{
					if (controller.IsThemeUsed(theme))
					{
						return true;
					}
				}
			}

			return false;
		}

		internal static void ApplyConfigurationTheme(Configuration configuration, bool persist)
		{
            if (configuration != null)
            {
                // Reads the `C1ApplicationTheme` app setting. An invalid name shows a warning and
                // skips the settings. Otherwise the optional `C1ApplicationThemeSettings` value is
                // parsed and assigned through the property, which reloads the theme with it.
                KeyValueConfigurationElement element = configuration.AppSettings.Settings["C1ApplicationTheme"];
                if (element != null)
                {
                    string errorMessage = ApplyApplicationTheme(element.Value, persist, false);
                    if (!string.IsNullOrEmpty(errorMessage))
                    {
                        WarningForm.ShowWarning(string.Format(Strings.C1ThemeController.ApplicationThemeInvalid, element.Value, errorMessage),
                            ThemeCanNotBeUsedWarningKey);
                        return;
                    }

                    element = configuration.AppSettings.Settings["C1ApplicationThemeSettings"];
                    if (element != null)
                    {
                        ApplicationThemeSettings = C1ThemeSettings.FromString(element.Value);
                    }
                }
            }
        }

		#endregion

		#region theme processors

		/// <summary>
		/// Base of the per-type themers held as shared singletons in the processor table;
		/// `ApplyTheme` with a null theme restores the control's defaults through `ResetControl`.
		/// </summary>
		private abstract class ControlThemer
		{
			public abstract void ApplyTheme(object obj, C1Theme theme);

			public void ResetThemeProperty(Control control, string propertyName)
			{
				// Calls `Reset<Name>` by reflection, public or not, when the control has one;
				// otherwise nothing happens.
				MethodInfo method = control.GetType().GetMethod("Reset" + propertyName,
					BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if (method != null)
				{
					method.Invoke(control, null);
				}
			}

			protected virtual void ResetControl(Control control)
			{
				if (control != null)
				{
					control.ResetForeColor();
					control.ResetBackColor();
				}
			}
		}

		/// <summary>
		/// Themes panels, forms, user controls, split containers and group boxes. Each property is
		/// set in its own try block so one failure does not stop the rest. The instance is shared,
		/// so its font records cover every container themed through it.
		/// </summary>
		private class ContainerThemer : ControlThemer
		{
			private const string BackColorKey = @"WinForms\Containers\BackColor";
			private const string ForeColorKey = @"WinForms\Containers\ForeColor";
			private const string FontKey = @"WinForms\Containers\Font";
			private const string BackgroundImageKey = @"WinForms\Containers\BackgroundImage";
			private const string BackgroundImageLayoutKey = @"WinForms\Containers\BackgroundImageLayout";

			private FontStateList m_fontStates = new FontStateList();

			public static readonly ContainerThemer Instance = new ContainerThemer();

			public override void ApplyTheme(object obj, C1Theme theme)
			{
				Control control = obj as Control;
				if (control == null)
				{
					return;
				}

				// Looked up before the null-theme branch; the lookup also purges records of dead
				// controls.
				FontState fontState = m_fontStates.FindFontState(control);
				if (theme == null)
				{
					ResetControl(control);
					return;
				}

				try
				{
					control.BackColor = theme.GetColor(BackColorKey, SystemColors.Control);
				}
				catch
				{
				}
				try
				{
					control.ForeColor = theme.GetColor(ForeColorKey, SystemColors.ControlText);
				}
				catch
				{
				}
				try
				{
					control.BackgroundImage = theme.GetImage(BackgroundImageKey, (Image)null);
				}
				catch
				{
				}
				try
				{
					control.BackgroundImageLayout = theme.GetEnum<ImageLayout>(BackgroundImageLayoutKey, ImageLayout.Tile);
				}
				catch
				{
				}
				try
				{
					// When the theme defines a font, the control's original font is recorded only
					// on the first themed font, so later themes do not overwrite it. When a later
					// theme lacks the font key, the original is restored and the record dropped.
					if (theme.HasValue(FontKey))
					{
						if (fontState == null)
						{
							m_fontStates.AddFontState(control);
						}
						control.Font = theme.GetFont(FontKey);
					}
					else if (fontState != null)
					{
						m_fontStates.RemoveFontState(fontState);
					}
				}
				catch
				{
				}
			}

			protected override void ResetControl(Control control)
			{
				base.ResetControl(control);
				if (control != null)
				{
					try
					{
						control.BackgroundImage = null;
						control.BackgroundImageLayout = ImageLayout.Tile;
					}
					catch (Exception)
					{
					}

					FontState fontState = m_fontStates.FindFontState(control);
					if (fontState != null)
					{
						m_fontStates.RemoveFontState(fontState);
					}
				}
			}
		}

		/// <summary>
		/// Remembers how to undo a themed font. If the control had no explicitly set font,
		/// restoring calls `ResetFont` so it inherits again; otherwise the saved Font object is
		/// reassigned.
		/// </summary>
		private class FontState
		{
			private WeakReference m_control;
			private Font m_savedFont;
			private bool m_fontSaved;

			public FontState(Control control)
			{
				m_control = new WeakReference(control, false);
				SetFontSaved(UsesDefaultFont(control));
				if (!IsFontSaved())
				{
					SetSavedFont(control.Font);
				}
			}

			/// <summary>
			/// When the control has been collected, the saved font is released and null is
			/// returned.
			/// </summary>
			public Control GetControl()
			{
				if (m_control.IsAlive)
				{
					return m_control.Target as Control;
				}
				SetSavedFont(null);
				return null;
			}

			public Font GetSavedFont()
			{
				return m_savedFont;
			}

			public void SetSavedFont(Font font)
			{
				m_savedFont = font;
			}

			public bool IsFontSaved()
			{
				return m_fontSaved;
			}

			public void SetFontSaved(bool value)
			{
				m_fontSaved = value;
			}

			private bool UsesDefaultFont(Control control)
			{
				// Looks up the non-public `ShouldSerializeFont`; a missing method or a false
				// result counts as using the default font.
				MethodInfo method = control.GetType().GetMethod("ShouldSerializeFont", BindingFlags.Instance | BindingFlags.NonPublic);
				if (method != null && (bool)method.Invoke(control, null))
				{
					return false;
				}
				return true;
			}

			public void RestoreFont()
			{
				if (IsFontSaved())
				{
					GetControl().ResetFont();
				}
				else
				{
					GetControl().Font = GetSavedFont();
				}
				SetSavedFont(null);
			}
		}

		private class FontStateList
		{
			private List<FontState> m_states = new List<FontState>();

			/// <summary>
			/// Purges dead records first so the remaining ones have a live control; the search runs
			/// newest first.
			/// </summary>
			public FontState FindFontState(Control control)
			{
				PurgeDeadStates();
				for (int i = m_states.Count - 1; i >= 0; i--)
				{
					if (m_states[i].GetControl().Equals(control))
					{
						return m_states[i];
					}
				}
				return null;
			}

			public FontState AddFontState(Control control)
			{
				FontState state = new FontState(control);
				m_states.Add(state);
				return state;
			}

			public void PurgeDeadStates()
			{
				// Runs backwards because entries are removed during the loop.
				for (int i = m_states.Count - 1; i >= 0; i--)
				{
					Control control = m_states[i].GetControl();
					if (control == null || control.IsDisposed)
					{
						m_states.RemoveAt(i);
					}
				}
			}

			public void RemoveFontState(FontState state)
			{
				// The font is restored before the record is forgotten.
				state.RestoreFont();
				m_states.Remove(state);
			}
		}

		/// <summary>
		/// Themes text boxes, combo and list boxes, up-down controls and masked text boxes.
		/// </summary>
		private class EditorThemer : ControlThemer
		{
			private const string BackColorKey = @"WinForms\Editors\BackColor";
			private const string ForeColorKey = @"WinForms\Editors\ForeColor";

			public static readonly EditorThemer Instance = new EditorThemer();

			public override void ApplyTheme(object obj, C1Theme theme)
			{
				Control control = obj as Control;
				if (control == null)
				{
					return;
				}

				if (theme == null)
				{
					ResetControl(control);
					return;
				}

				// The back color is reset first, and the theme color is assigned only when it
				// differs in ARGB from the reset value. A read-only text box is left at the reset
				// color when the theme color equals the system Window color.
				control.ResetBackColor();
				if (theme.HasValue(BackColorKey))
				{
					Color backColor = Utils.Utils.EmptyIfTransparent(theme.GetColor(BackColorKey));
					if (control.BackColor.ToArgb() != backColor.ToArgb())
					{
						TextBoxBase textBox = obj as TextBoxBase;
						if (textBox == null || !textBox.ReadOnly || SystemColors.Window.ToArgb() != backColor.ToArgb())
						{
							try
							{
								control.BackColor = backColor;
							}
							catch
							{
							}
						}
					}
				}

				try
				{
					control.ForeColor = theme.GetColor(ForeColorKey, SystemColors.WindowText);
				}
				catch
				{
				}
			}
		}

		/// <summary>
		/// Shared logic for buttons, check boxes and radio buttons; each subclass supplies the key
		/// prefix, so "BackColor" becomes, for example, "WinForms\Buttons\Button\BackColor".
		/// </summary>
		private abstract class ButtonThemerBase : ControlThemer
		{
			private const string UseVisualStyleBackColorKey = "UseVisualStyleBackColor";
			private const string BackColorKey = "BackColor";
			private const string ForeColorKey = "ForeColor";
			private const string BackgroundImageKey = "BackgroundImage";
			private const string BackgroundImageLayoutKey = "BackgroundImageLayout";
			private const string BorderColorKey = @"FlatAppearance\BorderColor";
			private const string BorderSizeKey = @"FlatAppearance\BorderSize";
			private const string CheckedBackColorKey = @"FlatAppearance\CheckedBackColor";
			private const string MouseDownBackColorKey = @"FlatAppearance\MouseDownBackColor";
			private const string MouseOverBackColorKey = @"FlatAppearance\MouseOverBackColor";

			protected abstract string GetKeyPrefix();

			public override void ApplyTheme(object obj, C1Theme theme)
			{
				ButtonBase button = obj as ButtonBase;
				if (button == null)
				{
					return;
				}

				if (theme == null)
				{
					ResetControl(button);
					return;
				}

				string prefix = GetKeyPrefix();
				// With `FlatStyle.System` the operating system draws the button and ignores these
				// colors, so the style is switched to Standard.
				if (button.FlatStyle == FlatStyle.System)
				{
					button.FlatStyle = FlatStyle.Standard;
				}

				try
				{
					button.BackColor = theme.GetColor(prefix + BackColorKey, SystemColors.Control);
				}
				catch
				{
				}
				try
				{
					// Assigned after `BackColor`, so the theme's value (default true) is what
					// remains for this flag.
					button.UseVisualStyleBackColor = theme.GetBool(prefix + UseVisualStyleBackColorKey, true);
				}
				catch
				{
				}
				try
				{
					button.ForeColor = theme.GetColor(prefix + ForeColorKey, SystemColors.ControlText);
				}
				catch
				{
				}
				try
				{
					button.BackgroundImage = theme.GetImage(prefix + BackgroundImageKey, (Image)null);
				}
				catch
				{
				}
				try
				{
					button.BackgroundImageLayout = theme.GetEnum<ImageLayout>(prefix + BackgroundImageLayoutKey, ImageLayout.Tile);
				}
				catch
				{
				}
				try
				{
					// The `FlatAppearance` values default to `Color.Empty` and a border size of 1,
					// the same values `ResetControl` restores.
					button.FlatAppearance.BorderColor = theme.GetColor(prefix + BorderColorKey, Color.Empty);
				}
				catch
				{
				}
				try
				{
					button.FlatAppearance.BorderSize = theme.GetInt(prefix + BorderSizeKey, 1);
				}
				catch
				{
				}
				try
				{
					button.FlatAppearance.CheckedBackColor = theme.GetColor(prefix + CheckedBackColorKey, Color.Empty);
				}
				catch
				{
				}
				try
				{
					button.FlatAppearance.MouseDownBackColor = theme.GetColor(prefix + MouseDownBackColorKey, Color.Empty);
				}
				catch
				{
				}
				try
				{
					button.FlatAppearance.MouseOverBackColor = theme.GetColor(prefix + MouseOverBackColorKey, Color.Empty);
				}
				catch
				{
				}
			}

			protected override void ResetControl(Control control)
			{
				base.ResetControl(control);
				ButtonBase button = control as ButtonBase;
				if (button != null)
				{
					button.BackgroundImage = null;
					button.BackgroundImageLayout = ImageLayout.Tile;
					button.FlatAppearance.BorderColor = Color.Empty;
					button.FlatAppearance.BorderSize = 1;
					button.FlatAppearance.CheckedBackColor = Color.Empty;
					button.FlatAppearance.MouseDownBackColor = Color.Empty;
					button.FlatAppearance.MouseOverBackColor = Color.Empty;
				}
			}
		}

		private class ButtonThemer : ButtonThemerBase
		{
			public static readonly ButtonThemer Instance = new ButtonThemer();

			protected override string GetKeyPrefix()
			{
				return @"WinForms\Buttons\Button\";
			}
		}

		private class RadioButtonThemer : ButtonThemerBase
		{
			public static readonly RadioButtonThemer Instance = new RadioButtonThemer();

			protected override string GetKeyPrefix()
			{
				return @"WinForms\Buttons\RadioButton\";
			}
		}

		private class CheckBoxThemer : ButtonThemerBase
		{
			public static readonly CheckBoxThemer Instance = new CheckBoxThemer();

			protected override string GetKeyPrefix()
			{
				return @"WinForms\Buttons\CheckBox\";
			}
		}

		/// <summary>
		/// `Color.Empty` as the fallback makes a label without theme colors take its colors from
		/// its parent again.
		/// </summary>
		private class LabelThemer : ControlThemer
		{
			private const string BackColorKey = @"WinForms\Labels\BackColor";
			private const string ForeColorKey = @"WinForms\Labels\ForeColor";

			public static readonly LabelThemer Instance = new LabelThemer();

			public override void ApplyTheme(object obj, C1Theme theme)
			{
				Label label = obj as Label;
				if (label == null)
				{
					return;
				}

				if (theme == null)
				{
					ResetControl(label);
					return;
				}

				try
				{
					label.BackColor = theme.GetColor(BackColorKey, Color.Empty);
				}
				catch
				{
				}
				try
				{
					label.ForeColor = theme.GetColor(ForeColorKey, Color.Empty);
				}
				catch
				{
				}
			}
		}

		private class LinkLabelThemer : LabelThemer
		{
			private const string ActiveLinkColorKey = @"WinForms\Labels\LinkLabel\ActiveLinkColor";
			private const string DisabledLinkColorKey = @"WinForms\Labels\LinkLabel\DisabledLinkColor";
			private const string LinkColorKey = @"WinForms\Labels\LinkLabel\LinkColor";
			private const string VisitedLinkColorKey = @"WinForms\Labels\LinkLabel\VisitedLinkColor";

			public static readonly LinkLabelThemer Instance2 = new LinkLabelThemer();

			/// <summary>
			/// The base call already handles a null theme by calling the virtual `ResetControl`,
			/// which is this class's override, so link colors are reset there and this method just
			/// returns.
			/// </summary>
			public override void ApplyTheme(object obj, C1Theme theme)
			{
				base.ApplyTheme(obj, theme);
				if (theme == null)
				{
					return;
				}

				LinkLabel label = obj as LinkLabel;
				if (label == null)
				{
					return;
				}

				try
				{
					label.ActiveLinkColor = theme.GetColor(ActiveLinkColorKey, Color.Red);
				}
				catch
				{
				}
				try
				{
					label.DisabledLinkColor = theme.GetColor(DisabledLinkColorKey, Color.FromArgb(133, 133, 133));
				}
				catch
				{
				}
				try
				{
					label.LinkColor = theme.GetColor(LinkColorKey, Color.Blue);
				}
				catch
				{
				}
				try
				{
					label.VisitedLinkColor = theme.GetColor(VisitedLinkColorKey, Color.FromArgb(128, 0, 128));
				}
				catch
				{
				}
			}

			protected override void ResetControl(Control control)
			{
				base.ResetControl(control);
				LinkLabel label = control as LinkLabel;
				if (label != null)
				{
					ResetThemeProperty(label, "ActiveLinkColor");
					ResetThemeProperty(label, "DisabledLinkColor");
					ResetThemeProperty(label, "LinkColor");
					ResetThemeProperty(label, "VisitedLinkColor");
				}
			}
		}

		/// <summary>
		/// Themes list views; the back color passes through `Utils.EmptyIfTransparent` before being
		/// assigned.
		/// </summary>
		private class ListViewThemer : ControlThemer
		{
			private const string BackColorKey = @"WinForms\ListView\BackColor";
			private const string ForeColorKey = @"WinForms\ListView\ForeColor";
			private const string BackgroundImageKey = @"WinForms\ListView\BackgroundImage";
			private const string BackgroundImageTiledKey = @"WinForms\ListView\BackgroundImageTiled";

			public static readonly ListViewThemer Instance = new ListViewThemer();

			public override void ApplyTheme(object obj, C1Theme theme)
			{
				ListView listView = obj as ListView;
				if (listView == null)
				{
					return;
				}

				if (theme == null)
				{
					ResetControl(listView);
					return;
				}

				try
				{
					listView.BackColor = Utils.Utils.EmptyIfTransparent(theme.GetColor(BackColorKey, SystemColors.Window));
				}
				catch
				{
				}
				try
				{
					listView.ForeColor = theme.GetColor(ForeColorKey, SystemColors.WindowText);
				}
				catch
				{
				}
				try
				{
					listView.BackgroundImage = theme.GetImage(BackgroundImageKey, (Image)null);
				}
				catch
				{
				}
				try
				{
					listView.BackgroundImageTiled = theme.GetBool(BackgroundImageTiledKey, false);
				}
				catch
				{
				}
			}

			protected override void ResetControl(Control control)
			{
				base.ResetControl(control);
				ListView listView = control as ListView;
				if (listView != null)
				{
					listView.BackgroundImage = null;
					listView.BackgroundImageTiled = false;
				}
			}
		}

		/// <summary>
		/// Line color falls back to black, the value `ResetControl` also restores.
		/// </summary>
		private class TreeViewThemer : ControlThemer
		{
			private const string BackColorKey = @"WinForms\TreeView\BackColor";
			private const string ForeColorKey = @"WinForms\TreeView\ForeColor";
			private const string LineColorKey = @"WinForms\TreeView\LineColor";

			public static readonly TreeViewThemer Instance = new TreeViewThemer();

			public override void ApplyTheme(object obj, C1Theme theme)
			{
				TreeView treeView = obj as TreeView;
				if (treeView == null)
				{
					return;
				}

				if (theme == null)
				{
					ResetControl(treeView);
					return;
				}

				try
				{
					treeView.BackColor = Utils.Utils.EmptyIfTransparent(theme.GetColor(BackColorKey, SystemColors.Window));
				}
				catch
				{
				}
				try
				{
					treeView.ForeColor = theme.GetColor(ForeColorKey, SystemColors.WindowText);
				}
				catch
				{
				}
				try
				{
					treeView.LineColor = theme.GetColor(LineColorKey, Color.Black);
				}
				catch
				{
				}
			}

			protected override void ResetControl(Control control)
			{
				base.ResetControl(control);
				TreeView treeView = control as TreeView;
				if (treeView != null)
				{
					treeView.LineColor = Color.Black;
				}
			}
		}

		/// <summary>
		/// Only the back color is themed; reset uses the base fore and back color reset.
		/// </summary>
		private class TrackBarThemer : ControlThemer
		{
			private const string BackColorKey = @"WinForms\Misc\TrackBarBackColor";

			public static readonly TrackBarThemer Instance = new TrackBarThemer();

			public override void ApplyTheme(object obj, C1Theme theme)
			{
				TrackBar trackBar = obj as TrackBar;
				if (trackBar == null)
				{
					return;
				}

				if (theme == null)
				{
					ResetControl(trackBar);
					return;
				}

				try
				{
					trackBar.BackColor = theme.GetColor(BackColorKey, SystemColors.Control);
				}
				catch
				{
				}
			}
		}

		/// <summary>
		/// Only the back color is themed, passed through `Utils.EmptyIfTransparent`.
		/// </summary>
		private class SplitterThemer : ControlThemer
		{
			private const string BackColorKey = @"WinForms\Misc\SplitterBackColor";

			public static readonly SplitterThemer Instance = new SplitterThemer();

			public override void ApplyTheme(object obj, C1Theme theme)
			{
				Splitter splitter = obj as Splitter;
				if (splitter == null)
				{
					return;
				}

				if (theme == null)
				{
					ResetControl(splitter);
					return;
				}

				try
				{
					splitter.BackColor = Utils.Utils.EmptyIfTransparent(theme.GetColor(BackColorKey, SystemColors.Control));
				}
				catch
				{
				}
			}
		}

		/// <summary>
		/// Themes the grid body, category text, the commands pane and the help pane. The reset
		/// assigns fixed system colors for most properties and uses `Reset&lt;Name&gt;` by
		/// reflection for the Commands colors.
		/// </summary>
		private class PropertyGridThemer : ControlThemer
		{
			private const string BackColorKey = @"WinForms\PropertyGrid\BackColor";
			private const string CategoryForeColorKey = @"WinForms\PropertyGrid\CategoryForeColor";
			private const string LineColorKey = @"WinForms\PropertyGrid\LineColor";
			private const string ViewBackColorKey = @"WinForms\PropertyGrid\View\BackColor";
			private const string ViewForeColorKey = @"WinForms\PropertyGrid\View\ForeColor";
			private const string CommandsBackColorKey = @"WinForms\PropertyGrid\Commands\BackColor";
			private const string CommandsForeColorKey = @"WinForms\PropertyGrid\Commands\ForeColor";
			private const string CommandsActiveLinkColorKey = @"WinForms\PropertyGrid\Commands\ActiveLinkColor";
			private const string CommandsDisabledLinkColorKey = @"WinForms\PropertyGrid\Commands\DisabledLinkColor";
			private const string CommandsLinkColorKey = @"WinForms\PropertyGrid\Commands\LinkColor";
			private const string HelpBackColorKey = @"WinForms\PropertyGrid\Help\BackColor";
			private const string HelpForeColorKey = @"WinForms\PropertyGrid\Help\ForeColor";

			public static readonly PropertyGridThemer Instance = new PropertyGridThemer();

			public override void ApplyTheme(object obj, C1Theme theme)
			{
				PropertyGrid grid = obj as PropertyGrid;
				if (grid == null)
				{
					return;
				}

				if (theme == null)
				{
					ResetControl(grid);
					return;
				}

				try
				{
					grid.BackColor = Utils.Utils.EmptyIfTransparent(theme.GetColor(BackColorKey, Color.Empty));
				}
				catch
				{
				}
				try
				{
					grid.CategoryForeColor = theme.GetColor(CategoryForeColorKey, SystemColors.ControlText);
				}
				catch
				{
				}
				try
				{
					grid.CommandsActiveLinkColor = theme.GetColor(CommandsActiveLinkColorKey, Color.Red);
				}
				catch
				{
				}
				try
				{
					grid.CommandsBackColor = Utils.Utils.EmptyIfTransparent(theme.GetColor(CommandsBackColorKey, Color.Empty));
				}
				catch
				{
				}
				try
				{
					grid.CommandsDisabledLinkColor = theme.GetColor(CommandsDisabledLinkColorKey, Color.FromArgb(133, 133, 133));
				}
				catch
				{
				}
				try
				{
					grid.CommandsForeColor = theme.GetColor(CommandsForeColorKey, Color.FromArgb(30, 57, 91));
				}
				catch
				{
				}
				try
				{
					grid.CommandsLinkColor = theme.GetColor(CommandsLinkColorKey, Color.FromArgb(0, 0, 255));
				}
				catch
				{
				}
				try
				{
					grid.HelpBackColor = Utils.Utils.EmptyIfTransparent(theme.GetColor(HelpBackColorKey, SystemColors.Control));
				}
				catch
				{
				}
				try
				{
					grid.HelpForeColor = theme.GetColor(HelpForeColorKey, SystemColors.ControlText);
				}
				catch
				{
				}
				try
				{
					grid.LineColor = theme.GetColor(LineColorKey, SystemColors.InactiveBorder);
				}
				catch
				{
				}
				try
				{
					grid.ViewBackColor = Utils.Utils.EmptyIfTransparent(theme.GetColor(ViewBackColorKey, SystemColors.Window));
				}
				catch
				{
				}
				try
				{
					grid.ViewForeColor = theme.GetColor(ViewForeColorKey, SystemColors.WindowText);
				}
				catch
				{
				}
			}

			protected override void ResetControl(Control control)
			{
				base.ResetControl(control);
				PropertyGrid grid = control as PropertyGrid;
				if (grid != null)
				{
					grid.CategoryForeColor = SystemColors.ControlText;
					ResetThemeProperty(grid, "CommandsActiveLinkColor");
					ResetThemeProperty(grid, "CommandsBackColor");
					ResetThemeProperty(grid, "CommandsDisabledLinkColor");
					ResetThemeProperty(grid, "CommandsForeColor");
					ResetThemeProperty(grid, "CommandsLinkColor");
					grid.HelpBackColor = SystemColors.Control;
					grid.HelpForeColor = SystemColors.ControlText;
					grid.LineColor = SystemColors.InactiveBorder;
					grid.ViewBackColor = SystemColors.Window;
					grid.ViewForeColor = SystemColors.WindowText;
				}
			}
		}

		private class ToolStripThemer : ControlThemer
		{
			private const string BackColorKey = @"WinForms\ToolStrip\BackColor";
			private const string BackgroundImageKey = @"WinForms\ToolStrip\BackgroundImage";
			private const string BackgroundImageLayoutKey = @"WinForms\ToolStrip\BackgroundImageLayout";

			public static readonly ToolStripThemer Instance = new ToolStripThemer();

			public override void ApplyTheme(object obj, C1Theme theme)
			{
				ToolStrip toolStrip = obj as ToolStrip;
				if (toolStrip == null)
				{
					return;
				}

				if (theme == null)
				{
					ResetControl(toolStrip);
					return;
				}

				try
				{
					// Without a theme color the strip gets `Color.Empty`, so it returns to its
					// default color instead of keeping a previous theme's.
					if (theme.HasValue(BackColorKey))
					{
						toolStrip.BackColor = theme.GetColor(BackColorKey, SystemColors.Control);
					}
					else
					{
						toolStrip.BackColor = Color.Empty;
					}
				}
				catch
				{
				}
				try
				{
					toolStrip.BackgroundImage = theme.GetImage(BackgroundImageKey, (Image)null);
				}
				catch
				{
				}
				try
				{
					toolStrip.BackgroundImageLayout = theme.GetEnum<ImageLayout>(BackgroundImageLayoutKey, ImageLayout.Tile);
				}
				catch
				{
				}
			}

			protected override void ResetControl(Control control)
			{
				base.ResetControl(control);
				if (control != null)
				{
					control.BackgroundImage = null;
					control.BackgroundImageLayout = ImageLayout.Tile;
				}
			}
		}

		/// <summary>
		/// Reads the same ToolStrip keys; it has its own table entry, and `GetProcessor` checks the
		/// exact type first, so status strips resolve here.
		/// </summary>
		private class StatusStripThemer : ControlThemer
		{
			private const string BackColorKey = @"WinForms\ToolStrip\BackColor";
			private const string BackgroundImageKey = @"WinForms\ToolStrip\BackgroundImage";
			private const string BackgroundImageLayoutKey = @"WinForms\ToolStrip\BackgroundImageLayout";

			public static readonly StatusStripThemer Instance = new StatusStripThemer();

			public override void ApplyTheme(object obj, C1Theme theme)
			{
				StatusStrip statusStrip = obj as StatusStrip;
				if (statusStrip == null)
				{
					return;
				}

				if (theme == null)
				{
					ResetControl(statusStrip);
					return;
				}

				try
				{
					if (theme.HasValue(BackColorKey))
					{
						statusStrip.BackColor = theme.GetColor(BackColorKey, SystemColors.Control);
					}
					else
					{
						statusStrip.BackColor = Color.Empty;
					}
				}
				catch
				{
				}
				try
				{
					statusStrip.BackgroundImage = theme.GetImage(BackgroundImageKey, (Image)null);
				}
				catch
				{
				}
				try
				{
					statusStrip.BackgroundImageLayout = theme.GetEnum<ImageLayout>(BackgroundImageLayoutKey, ImageLayout.Tile);
				}
				catch
				{
				}
			}

			protected override void ResetControl(Control control)
			{
				base.ResetControl(control);
				if (control != null)
				{
					control.BackgroundImage = null;
					control.BackgroundImageLayout = ImageLayout.Tile;
				}
			}
		}

		/// <summary>
		/// Themes `DataGridView` from the FlexGrid sections of a theme. The reset methods are
		/// looked up once by reflection; when one is missing, the reset falls back to the system
		/// colors shown in `ResetControl`.
		/// </summary>
		private class DataGridViewThemer : ControlThemer
		{
			private MethodInfo m_resetBackgroundColor;
			private MethodInfo m_resetGridColor;

			public static readonly DataGridViewThemer Instance = new DataGridViewThemer();

			public DataGridViewThemer()
			{
				Type type = typeof(DataGridView);
				BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
				m_resetBackgroundColor = type.GetMethod("ResetBackgroundColor", flags);
				m_resetGridColor = type.GetMethod("ResetGridColor", flags);
			}

			public override void ApplyTheme(object obj, C1Theme theme)
			{
				DataGridView grid = obj as DataGridView;
				if (grid == null)
				{
					return;
				}

				if (theme == null)
				{
					ResetControl(grid);
					return;
				}

				try
				{
					// A non-solid or missing background yields `Color.Empty`; `DataGridView`
					// refuses an empty color by throwing, and the catch leaves the previous color.
					grid.BackgroundColor = GetSolidBackColor(theme, @"C1FlexGrid\Styles\EmptyArea\Background");
				}
				catch
				{
				}
				try
				{
					grid.GridColor = theme.GetColor(@"C1FlexGrid\Tree\LineColor", Color.Empty);
				}
				catch
				{
				}
				try
				{
					// Header cell style colors only show when header visual styles are off.
					grid.EnableHeadersVisualStyles = false;
				}
				catch
				{
				}
				try
				{
					grid.RowHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
				}
				catch
				{
				}
				try
				{
					grid.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
				}
				catch
				{
				}

				// Normal styles feed the default and row styles, Alternate feeds alternating rows,
				// and Fixed feeds both headers, each with its own selection section.
				ApplyCellStyle(grid.DefaultCellStyle, theme, @"C1FlexGrid\Styles\Normal", @"C1FlexGrid\Styles\Highlight");
				ApplyCellStyle(grid.RowsDefaultCellStyle, theme, @"C1FlexGrid\Styles\Normal", @"C1FlexGrid\Styles\Highlight");
				ApplyCellStyle(grid.AlternatingRowsDefaultCellStyle, theme, @"C1FlexGrid\Styles\Alternate", @"C1FlexGrid\Styles\Highlight");
				ApplyCellStyle(grid.ColumnHeadersDefaultCellStyle, theme, @"C1FlexGrid\Styles\Fixed", @"C1FlexGrid\Styles\SelectedColumnHeader");
				ApplyCellStyle(grid.RowHeadersDefaultCellStyle, theme, @"C1FlexGrid\Styles\Fixed", @"C1FlexGrid\Styles\SelectedRowHeader");
			}

			protected override void ResetControl(Control control)
			{
				DataGridView grid = control as DataGridView;
				if (grid == null)
				{
					return;
				}

				try
				{
					if (m_resetBackgroundColor != null)
					{
						m_resetBackgroundColor.Invoke(control, null);
					}
					else
					{
						grid.BackgroundColor = SystemColors.AppWorkspace;
					}
				}
				catch
				{
				}
				try
				{
					if (m_resetGridColor != null)
					{
						m_resetGridColor.Invoke(control, null);
					}
					else
					{
						grid.GridColor = SystemColors.ControlDark;
					}
				}
				catch
				{
				}
				try
				{
					grid.EnableHeadersVisualStyles = true;
				}
				catch
				{
				}
				try
				{
					grid.RowHeadersBorderStyle = DataGridViewHeaderBorderStyle.Raised;
				}
				catch
				{
				}
				try
				{
					grid.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.Raised;
				}
				catch
				{
				}

				// Clears the five cell styles that `ApplyCellStyle` filled.
				grid.DefaultCellStyle = null;
				grid.RowsDefaultCellStyle = null;
				grid.AlternatingRowsDefaultCellStyle = null;
				grid.ColumnHeadersDefaultCellStyle = null;
				grid.RowHeadersDefaultCellStyle = null;
			}

			private Color GetSolidBackColor(C1Theme theme, string key)
			{
				// Only a background that reduces to a single solid color is used; anything else
				// gives `Color.Empty`.
				ThemeBackground background = theme.GetBackground(key, (ThemeBackground)null);
				if (background != null)
				{
					Color? color = background.GetSolidColor();
					if (color.HasValue)
					{
						return color.Value;
					}
				}
				return Color.Empty;
			}

			/// <summary>
			/// Keys are formed by suffixing the section path, for example
			/// "C1FlexGrid\Styles\Normal\ForeColor". Each property has its own try block, so one
			/// bad entry does not stop the others.
			/// </summary>
			private void ApplyCellStyle(DataGridViewCellStyle style, C1Theme theme, string normalKey, string selectedKey)
			{
				try
				{
					style.BackColor = GetSolidBackColor(theme, normalKey + @"\Background");
				}
				catch
				{
				}
				try
				{
					style.Font = theme.GetFont(normalKey + @"\Font", (Font)null);
				}
				catch
				{
				}
				try
				{
					style.ForeColor = theme.GetColor(normalKey + @"\ForeColor", Color.Empty);
				}
				catch
				{
				}
				try
				{
					style.SelectionBackColor = GetSolidBackColor(theme, selectedKey + @"\Background");
				}
				catch
				{
				}
				try
				{
					style.SelectionForeColor = theme.GetColor(selectedKey + @"\ForeColor", Color.Empty);
				}
				catch
				{
				}
			}
		}

		#endregion
	}

	// C1Theme's members that hand on to the controller; they build with it.
	public partial class C1Theme
	{
    /// <summary>
    /// Applies this theme directly; no controller is involved, so no controller events fire and
    /// nothing is tracked for later reapplication.
    /// </summary>
    public bool ApplyThemeToObject(object obj)
    {
      return C1ThemeController.ApplyThemeToObject(obj, this);
    }

    public void ApplyThemeToControlTree(Control root, Predicate<Control> applyThemeToSubTree = null)
    {
      // `applyToChildren` is always false here, so the children of a control rejected by the
      // predicate are skipped too.
      C1ThemeController.ApplyThemeToControlTree(root, this, applyThemeToSubTree, false);
    }
	}
}
