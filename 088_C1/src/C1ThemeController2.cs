/*
 * Implements a component that registers themes in a process-wide table and applies them to
 * controls. As an extender provider it adds Theme and ThemeSettings to each themeable object, and
 * it also carries its own Theme. Static state holds the registered ThemeHolders, the application
 * theme and every live controller; _themesLock guards the table and _register the controller list.
 * Each controller keeps ControlEntry records: DoSetTheme and DoSetThemeSettings update them, and
 * ApplyTheme pushes a theme through ApplyThemeToObject. That method prefers the object's own
 * ThemeChanged(object) method and otherwise uses a ControlThemer chosen by type. Theme assignments
 * end with UnloadUnusedThemes, which drops loaded themes nothing still references.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using System.Linq;
using System.ComponentModel;
using System.IO;
using System.Collections.ObjectModel;
using C1.Util.Licensing;
using C1.Win.Themes;
using C1.Win.C1Themes;
using C1.Win.Themes.Utils;
using C1.Win.C1Themes.Utils;

/// <summary>
/// Represents a component used to load and apply themes to controls at design and runtime.
/// </summary>
[C1Description("C1ThemeController", "Represents a component used to load and apply themes to controls at design and runtime.")]
[ToolboxBitmap(typeof(C1ThemeController2), "C1ThemeController.png")]
[ProvideProperty("Theme", typeof(object))]
[ProvideProperty("ThemeSettings", typeof(object))]
[Designer("C1.Win.Themes.Design.C1ThemeControllerDesigner")]
internal partial class C1ThemeController2 : Component, IExtenderProvider, ISupportInitialize
{
    /// <summary>
    /// The static constructor registers themes from the entry assembly only when its name differs
    /// from this name and its public key token differs from this token; a match on either skips it.
    /// </summary>
    private const string designToolsAssemblyName = "DesignToolsServer";
    private const string designToolsPublicKey = "31bf3856ad364e35";

    [EditorBrowsable(EditorBrowsableState.Never)]
    public const string RegThemeCanNotBeUsedWarning = @"Software\VelteNor\C1Themes\ThemeCanNotBeUsedWarning";
    /// <summary>
    /// Keys handed to WarningForm.ShowWarning. VersionWarningKey is suffixed with the object's type
    /// name, so each control type gets its own key.
    /// </summary>
    internal const string VersionWarningKey = @"Software\VelteNor\C1Themes\VersionWarning";  
    
    /// <summary>
    /// Regular expression applied to resource names: a name ending in ".c1theme" or ".c1themez",
    /// with the extension matched case-insensitively because of the (?i).
    /// </summary>
    private const string ThemeFileFilter = ".+\\.(?i)c1themez?$";

    /// <summary>
    /// Sentinel names: "(default)" means follow the controller's or the application theme.
    /// "(none)", null and the empty string all mean no theme, as IsNoTheme checks.
    /// </summary>
    public const string DefaultThemeName = "(default)";
    public const string NoTheme = "(none)";

    /// <summary>
    /// True between BeginInit and EndInit. While it is set, theme changes are recorded but not
    /// pushed to controls, and GetTheme returns null for an unknown name instead of throwing.
    /// </summary>
    private bool _initializing;
    /// <summary>
    /// This controller's resolved theme: null for no theme, the application theme when Theme is
    /// "(default)", otherwise the named theme.
    /// </summary>
    private C1Theme _appTheme;

    /// <summary>
    /// Lock for _allAttached. UnloadUnusedThemes and UnregisterTheme take it while already holding
    /// _themesLock.
    /// </summary>
    private static object _register = new object();
    private static object _themesLock = new object();

    /// <summary>
    /// Every constructed controller until it is disposed. SetApplicationTheme walks this list to
    /// refresh controllers on "(default)", and unloading checks it for references.
    /// </summary>
    private static List<C1ThemeController2> _allAttached = new List<C1ThemeController2>();

    private static ThemeHolderCollection _themes;
    /// <summary>
    /// Names that were asked for but not found; RegisterTheme removes a name here once that name is
    /// registered.
    /// </summary>
    private static List<string> _unregisteredThemes = new List<string>();
    /// <summary>
    /// Calling assemblies whose configuration a constructor has already read, so each assembly's
    /// configuration is read at most once.
    /// </summary>
    private static List<string> _registeredAssemblies = new List<string>();

    private static C1Theme _appC1Theme;
    private static C1ThemeSettings _appThemeSettings;
    private static string _appThemeName;
    /// <summary>
    /// Map from exact type to themer. GetThemer also walks base types, so a subclass of a listed
    /// control uses the nearest listed ancestor's themer.
    /// </summary>
    private static Dictionary<Type, ControlThemer> _themeableControls;

    private static string _assemblyName;
    /// <summary>
    /// Passed to ThemeHolder.GetTheme by GetThemeByName; both holder types shown here ignore the
    /// flag.
    /// </summary>
    private static bool _updateReferences = false;

    private string _themeName;

    /// <summary>
    /// Entries can outlive their controls; a collected control reads as null until
    /// ApplyThemeToAllControls prunes the entry.
    /// </summary>
    private List<ControlEntry> _attachedControls = new List<ControlEntry>();

    /// <summary>
    /// Runs once before first use. It builds the type map, loads the themes embedded in this
    /// assembly and registers themes embedded in the application. It then reads the application
    /// theme from the executable's configuration if none is set yet.
    /// </summary>
    static C1ThemeController2()
    {
        _themeableControls = new Dictionary<Type, ControlThemer>();
        _themeableControls.Add(typeof(Panel), ContainerThemer.Instance);
        _themeableControls.Add(typeof(UserControl), ContainerThemer.Instance);
        _themeableControls.Add(typeof(SplitContainer), ContainerThemer.Instance);
        _themeableControls.Add(typeof(Form), ContainerThemer.Instance);
        _themeableControls.Add(typeof(GroupBox), ContainerThemer.Instance);
        _themeableControls.Add(typeof(TextBox), EditorThemer.Instance);
        _themeableControls.Add(typeof(ComboBox), EditorThemer.Instance);
        _themeableControls.Add(typeof(ListBox), EditorThemer.Instance);
        _themeableControls.Add(typeof(CheckedListBox), EditorThemer.Instance);
        _themeableControls.Add(typeof(NumericUpDown), EditorThemer.Instance);
        _themeableControls.Add(typeof(DomainUpDown), EditorThemer.Instance);
        _themeableControls.Add(typeof(MaskedTextBox), EditorThemer.Instance);
        _themeableControls.Add(typeof(Button), ButtonThemer.Instance);
        _themeableControls.Add(typeof(CheckBox), CheckBoxThemer.Instance);
        _themeableControls.Add(typeof(RadioButton), RadioButtonThemer.Instance);
        _themeableControls.Add(typeof(Label), LabelThemer.Instance);
        _themeableControls.Add(typeof(LinkLabel), LinkLabelThemer.Instance);
        _themeableControls.Add(typeof(ListView), ListViewThemer.Instance);
        _themeableControls.Add(typeof(TreeView), TreeViewThemer.Instance);
        _themeableControls.Add(typeof(TrackBar), TrackBarThemer.Instance);
        _themeableControls.Add(typeof(Splitter), SplitterThemer.Instance);
        _themeableControls.Add(typeof(PropertyGrid), PropertyGridThemer.Instance);
        _themeableControls.Add(typeof(ToolStrip), ToolStripThemer.Instance);
        _themeableControls.Add(typeof(StatusStrip), StatusStripThemer.Instance);
        _themeableControls.Add(typeof(DataGridView), DataGridViewThemer.Instance);

        // LoadBuiltinThemes must come first because it creates the _themes collection that
        // RegisterThemes and SetApplicationTheme use.
        LoadBuiltinThemes();
        Assembly currentAssembly = InitializeAssemblyName();

        Assembly entryAssembly = Assembly.GetEntryAssembly();
        AssemblyName entryName = entryAssembly != null ? entryAssembly.GetName() : null;
        if (entryAssembly != null && entryName.Name != designToolsAssemblyName && Utils.PublicKeyTokenToString(entryName) != designToolsPublicKey)
        {
            RegisterThemes(entryAssembly);

            Func<AssemblyName, bool> referencesCurrentAssembly = name => System.Reflection.AssemblyName.ReferenceMatchesDefinition(name, currentAssembly.GetName());
            // When the entry assembly does not reference this assembly directly, themes are
            // registered from every loaded assembly that does reference it.
            if (entryAssembly.GetReferencedAssemblies().FirstOrDefault(referencesCurrentAssembly) == null)
            {
                foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies().Where(asm => asm.GetReferencedAssemblies().FirstOrDefault(referencesCurrentAssembly) != null))
                {
                    RegisterThemes(assembly);
                }
            }
        }

        if (ApplicationTheme == null)
        {
            // Opening the configuration can fail; config then stays null and GetApplicationTheme
            // returns without doing anything.
            Configuration config = null;
            try
            {
                config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            }
            catch (ConfigurationErrorsException)
            {
            }
            GetApplicationTheme(config, false);
        }
    }

    #region RegisteredThemesController

    /// <summary>
    /// Gets or sets the application theme.
    /// </summary>
    public static string ApplicationTheme
    {
        get
        {
            return _appThemeName;
        }
        // Explicit settings are cleared first, so SetApplicationTheme adopts the new theme's own
        // settings. The true flag makes an unknown name or "(default)" throw.
        set
        {
            _appThemeSettings = null;
            SetApplicationTheme(value, false, true);
        }
    }

    /// <summary>
    /// Gets or sets settings of the application theme.
    /// </summary>
    public static C1ThemeSettings ApplicationThemeSettings
    {
        get
        {
            return _appThemeSettings;
        }
        set
        {
            // Acts only on a change. With an application theme set, that theme is reapplied.
            // SetApplicationTheme keeps these settings only when the theme has its own settings of
            // the same ThemeFamily; otherwise they are replaced or cleared.
            if (_appThemeSettings == null || !_appThemeSettings.Equals(value))
            {
                _appThemeSettings = value;
                if (!IsNoTheme(ApplicationTheme))
                {
                    SetApplicationTheme(ApplicationTheme, false, true);
                }
            }
        }
    }

    /// <summary>
    /// Sets the application theme.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public static string SetApplicationTheme(string themeName, bool designTime, bool throwException)
    {
        // Returns an error message, or null on success; throwException chooses whether errors
        // throw instead of being returned.
        if (IsDefaultTheme(themeName))
        {
            if (throwException)
                throw new Exception(Strings.C1ThemeController.ApplicationThemeCanNotBeDefault);
            else
                return Strings.C1ThemeController.ApplicationThemeCanNotBeDefault;
        }

        bool raiseApplicationThemeChanged = false;
        // For no theme, the Changing event fires before any state changes, then the name, theme
        // and settings are cleared together.
        if (IsNoTheme(themeName))
        {
            OnApplicationThemeChanging(themeName);
            raiseApplicationThemeChanged = true;
            _appThemeName = themeName;
            _appC1Theme = null;
            _appThemeSettings = null;
        }
        else
        {
            lock (_themesLock)
            {
                ThemeHolder themeHolder;
                // The holder may load the theme from its resource here, on first use, while
                // _themesLock is held.
                if (_themes.TryGetValue(themeName, out themeHolder))
                {
                    OnApplicationThemeChanging(themeName);
                    raiseApplicationThemeChanged = true;
                    _appThemeName = themeName;
                    _appC1Theme = themeHolder.GetTheme();

                    // The theme's own settings replace the current ones when there are none yet or
                    // when their ThemeFamily differs. A theme without settings clears them.
                    C1ThemeSettings appThemeSettings = _appC1Theme.GetSettings();
                    if (appThemeSettings == null)
                    {
                        _appThemeSettings = null;
                    }
                    else if (_appThemeSettings == null || appThemeSettings.ThemeFamily != _appThemeSettings.ThemeFamily)
                    {
                        _appThemeSettings = appThemeSettings;
                    }
                }
                else
                {
                    if (throwException)
                    {
                        throw new Exception(string.Format(Strings.C1ThemeController.ThemeNotFound, themeName));
                    }
                    else
                    {
                        // Unknown names are remembered so that UnregisteredThemes can report them.
                        if (!_unregisteredThemes.Contains(themeName))
                            _unregisteredThemes.Add(themeName);

                        return string.Format(Strings.C1ThemeController.ThemeNotFound, themeName);
                    }
                }
            }
        }

        // Pushes the new application theme into every controller whose Theme is "(default)". Its
        // resolved theme and ThemeSettings are replaced, then all of its controls are reapplied.
        lock (_register)
        {
            foreach (var instance in _allAttached)
            {
                if (instance._themeName == DefaultThemeName)
                {
                    instance._appTheme = _appC1Theme;
                    instance.ThemeSettings = _appThemeSettings;
                    instance.ApplyThemeToAllControls();
                }
            }
        }

        if (raiseApplicationThemeChanged)
        {
            OnApplicationThemeChanged(themeName);
        }

        // Runs after the switch, so the previous application theme is unloaded once nothing else
        // references it.
        UnloadUnusedThemes();

        return null;
    }

    /// <summary>
    /// Gets the object used to synchronize access to the registered themes.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public static object ThemesLock
    {
        get
        {
            return _themesLock;
        }
    }

    /// <summary>
    /// Gets all builtin themes names.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public static IEnumerable<string> BuiltinThemes
    {
        get
        {
            // Lists holders whose DesignTime flag is false, ordered by name; UserThemes lists
            // those whose flag is true.
            return Themes.Where(x => !x.DesignTime).OrderBy(x => x.Name).Select(x => x.Name);
        }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public static IEnumerable<string> UserThemes
    {
        get
        {
            var userThemes = Themes.Where(x => x.DesignTime);
            if (userThemes == null)
                return null;
            return userThemes.OrderBy(x => x.Name).Select(x => x.Name);
        }
    }

    /// <summary>
    /// Gets the structure specifying all registered themes.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public static ThemeHolderCollection Themes
    {
        get
        {
            return _themes;
        }
    }

    /// <summary>
    /// Gets the list of theme names that weren't registered by the <see cref="C1ThemeController2.RegisterTheme(string)" /> method.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public static string[] UnregisteredThemes
    {
        get
        {
            // ToArray returns a copy, so callers cannot change the internal list.
            return _unregisteredThemes.ToArray();
        }
    }

    #endregion

    #region RegisteredThemeController

    internal static object ControllersLockHandle
    {
        get
        {
            return _register;
        }
    }

    internal static List<C1ThemeController2> ActiveControllersList
    {
        get
        {
            return _allAttached;
        }
    }

    internal static string AssemblyName
    {
        get
        {
            return _assemblyName;
        }
        set
        {
            _assemblyName = value;
        }
    }

    internal static bool UpdateReferences
    {
        get
        {
            return _updateReferences;
        }
        set
        {
            _updateReferences = value;
        }
    }

    /// <summary>
    /// Gets or sets the name of the default theme for all objects on the specified form or user control managed by the current theme controller.
    /// </summary>
    /// <value>
    /// The name of the theme(s) applied to all standard .NET <see cref="System.Windows.Forms.Control" />s and C1 controls.
    /// </value>
    [Browsable(true)]
    [C1Category("Themes")]
    [C1Description("C1ThemeController.Theme", "Specifies the name of the default theme for all objects on the form or user control managed by the current theme controller.")]
    [Editor("C1.Win.Themes.Design.ThemePropertyEditor", typeof(System.Drawing.Design.UITypeEditor))]
    public string Theme
    {
        get 
        { 
            return _themeName; 
        }
        set
        {
            // Switching between two spellings of no theme (null, empty or "(none)"), or from
            // "(default)" to "(default)", is ignored without raising events.
            if (IsNoTheme(_themeName) && IsNoTheme(value))
                return;

            if (IsDefaultTheme(_themeName) && IsDefaultTheme(value))
                return;

            // ThemeChanging fires before anything is stored. For a named theme, GetTheme runs
            // before _themeName changes, so an unknown name throws outside initialization and
            // leaves the old name and theme in place.
            OnThemeChanging(value);

            if (IsNoTheme(value))
            {
                _themeName = value;
                _appTheme = null;
            }
            else if (IsDefaultTheme(value))
            {
                _themeName = value;
                _appTheme = _appC1Theme;
            }
            else
            {
                _appTheme = GetTheme(value);
                _themeName = value;
            }

            OnThemeChanged(value);

            // During initialization the controls are themed later, by EndInit.
            if (!_initializing)
            {
                ApplyThemeToAllControls();
            }

            UnloadUnusedThemes();
        }
    }

    /// <summary>
    /// Gets or sets the default theme settings for all objects on the specified form or user control managed by the current theme controller.
    /// </summary>
    [Browsable(true)]
    [C1Category("Themes")]
    [C1Description("C1ThemeController.ThemeSettings", "Gets or sets the default theme settings for all objects on the form or user control managed by the current theme controller.")]
    public C1ThemeSettings ThemeSettings 
    { 
        // Assigning this applies nothing by itself. The value is read whenever a theme is resolved
        // for default-themed controls.
        get; set; 
    }

    protected bool ShouldSerializeThemeSettings()
    {
        // Settings are serialized only for a named theme; under "(default)" they come from the
        // application theme.
        return ThemeSettings != null && !IsDefaultTheme(Theme);
    }

    protected void ResetThemeSettings()
    {
        // Follows the same rule as serialization: the application settings under "(default)",
        // otherwise null.
        if (IsDefaultTheme(Theme))
        {
            ThemeSettings = _appThemeSettings;
        }
        else
        {
            ThemeSettings = null;
        }
    }

    protected void ResetTheme()
    {
        // Resetting sets the default sentinel, not no theme; ShouldSerializeTheme treats
        // "(default)" as the unsaved value.
        Theme = DefaultThemeName;
    }

    protected bool ShouldSerializeTheme()
    {
        return !IsDefaultTheme(_themeName);
    }

    /// <summary>
    /// Returns true only for the four preview part types, matched by full type name, and only when
    /// some ancestor is a C1PrintPreviewControl. CanExtend uses this to withhold the extender
    /// properties from those inner parts.
    /// </summary>
    public static bool IsPreviewControlInsideC1PrintPreviewControl(object obj)
    {
        Control ctrl = obj as Control;
        if (ctrl == null)
            return false;

        string controlName = ctrl.GetType().FullName;
        if (controlName != "C1.Win.C1Preview.C1PreviewPane" &&
            controlName != "C1.Win.C1Preview.C1PreviewOutlineView" &&
            controlName != "C1.Win.C1Preview.C1PreviewTextSearchPanel" &&
            controlName != "C1.Win.C1Preview.C1PreviewThumbnailView")
            return false;

        ctrl = ctrl.Parent;
        while(ctrl != null)
        {
            if (ctrl.GetType().FullName == "C1.Win.C1Preview.C1PrintPreviewControl")
            {
                return true;
            }
            ctrl = ctrl.Parent;
        }
        return false;
    }

    #region IExtenderProvider

    [EditorBrowsable(EditorBrowsableState.Never)]
    public bool CanExtend(object extendee)
    {
        if (extendee == null)
            return false;

        if (IsPreviewControlInsideC1PrintPreviewControl(extendee))
            return false;

        return IsObjectThemeable(extendee);
    }

    #endregion

    #region AttachedControls

    /// <summary>
    /// Determines whether the theme on a specified object should be serialized at design time.
    /// </summary>
    /// <param name="control">
    /// An item for which the property will be set.
    /// </param>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public bool ShouldSerializeTheme(object control)
    {
        // An attached control is serialized unless its theme name means no theme; objects that
        // were never attached return false.
        var index = FindControlIndex(control);
        return index >= 0 && (!IsNoTheme(_attachedControls[index].ThemeName));
    }

    /// <summary>
    /// Sets the theme on the specified object to the default value defined for the current theme controller.
    /// </summary>
    /// <param name="control">
    /// An item for which the property will be set.
    /// </param>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public void ResetTheme(object control)
    {
        // Assigning "(default)" attaches the object if it was not attached yet.
        DoSetTheme(control, DefaultThemeName);
    }

    /// <summary>
    /// Gets the name of the theme applied to the specified object.
    /// </summary>
    /// <param name="control">
    /// An item for which the property will be returned.
    /// </param>
    [Editor("C1.Win.Themes.Design.ThemePropertyEditor", typeof(System.Drawing.Design.UITypeEditor))]
    [C1Category("Themes")]
    [C1Description("C1ThemeController.ControlTheme", "Specifies the name of the theme applied to the control.")]
    public string GetTheme(object control)
    {
        var index = FindControlIndex(control);
        if (index >= 0)
            return _attachedControls[index].ThemeName;
        // Unattached objects report "(none)", the value that keeps them unattached when written
        // back.
        return NoTheme;
    }

    /// <summary>
    /// Sets the theme applied to the specified object.
    /// </summary>
    /// <param name="control">
    /// An item for which the property will be set.
    /// </param>
    /// <param name="value">
    /// The property value. Allowed values are: An empty string - the default theme is applied to the object, The name of a String - the registered theme is applied to the object.
    /// </param>
    public void SetTheme(object control, string value)
    {
        // Null or unthemeable objects throw; a value of null, empty or "(none)" detaches the
        // object in DoSetTheme.
        if (!IsObjectThemeable(control))
        {
            if (control == null)
                throw new ArgumentException(Strings.C1ThemeController.SetThemeControlIsNull);
            else
                throw new ArgumentException(string.Format(Strings.C1ThemeController.SetThemeControlIsNotThemeable, control.GetType().ToString()));
        }

        DoSetTheme(control, value);
    }

    /// <summary>
    /// Gets the theme settings applied to the specified object.
    /// </summary>
    /// <param name="control">
    /// An item for which the property will be returned.
    /// </param>
    [C1Category("Themes")]
    [C1Description("C1ThemeController.ControlThemeSettings", "Specifies the settings of the theme applied to the control.")]
    public C1ThemeSettings GetThemeSettings(object control)
    {
        int idx = FindControlIndex(control);
        if (idx == -1)
            return null;
        // Explicit per-control settings take precedence, otherwise the applied theme's own
        // settings are used. This returns null if the entry has no applied theme yet, for example
        // while initialization is still under way.
        return _attachedControls[idx].Settings ?? _attachedControls[idx].Theme3?.GetSettings();
    }

    /// <summary>
    /// Sets the theme settings applied to the specified object.
    /// </summary>
    /// <param name="control">
    /// An item for which the property will be set.
    /// </param>
    /// <param name="value">
    /// The property value. Allowed values are: The C1ThemeSettings instance with different than default theme family.
    /// </param>
    public void SetThemeSettings(object control, C1ThemeSettings value)
    {
        if (!IsObjectThemeable(control))
            throw new ArgumentException();

        DoSetThemeSettings(control, value);
    }

    /// <summary>
    /// Determines whether the theme settings applied to the specified object should be serialized at design time.
    /// </summary>
    /// <param name="control">
    /// An item for which the property will be set.
    /// </param>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public bool ShouldSerializeThemeSettings(object control)
    {
        int idx = FindControlIndex(control);
        return idx >= 0 && _attachedControls[idx].Settings != null;
    }

    /// <summary>
    /// Resets the theme settings applied to the specified object to default values.
    /// </summary>
    /// <param name="control">
    /// An item for which the property will be returned.
    /// </param>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public void ResetThemeSettings(object control)
    {
        // Does nothing for unattached objects. Otherwise, passing null to DoSetThemeSettings
        // reverts to the theme's own settings.
        int idx = FindControlIndex(control);
        if (idx == -1)
            return;
        DoSetThemeSettings(control, null);
    }

    #endregion

    [EditorBrowsable(EditorBrowsableState.Never)]
    public void ResetAttachedControls()
    {
        // Runs backwards because detaching with a null theme removes the entry at i.
        for (int i = _attachedControls.Count - 1; i >= 0; --i)
        {
            SetTheme(_attachedControls[i].Control, null);
        }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public void ReapplyThemes(string[] themes)
    {
        // Each entry whose theme name is listed is set again by name, so GetTheme returns the
        // currently registered object. If that object differs from the stored one it is applied,
        // and any explicit settings are then reapplied.
        List<string> themesList = new List<string>(themes);

        for (int i = _attachedControls.Count - 1; i >= 0; --i)
        {
            ControlEntry ci = _attachedControls[i];
            if (!themesList.Contains(ci.ThemeName))
                continue;
            SetTheme(ci.Control, ci.ThemeName);
            if (ci.Settings != null)
                SetThemeSettings(ci.Control, ci.Settings);
        }
    }

    #region ISupportInitialize

    void ISupportInitialize.BeginInit()
    {
        BeginInit();
    }

    void ISupportInitialize.EndInit()
    {
        EndInit();
    }

    #endregion

    /// <summary>
    /// Unlike GetThemeByName called with false, this throws for an unknown name. While initializing
    /// it instead returns null, and the name is stored as unregistered.
    /// </summary>
    C1Theme GetTheme(string theme)
    {
        C1Theme t = GetThemeByName(theme, false);
        if (t == null && !_initializing)
            throw new Exception(string.Format(Strings.C1ThemeController.ThemeNotFound, theme));

        return t;
    }

    /// <summary>
    /// Wraps ApplyThemeToObject in the applying and applied events; the event's theme name is null
    /// when the theme is being removed.
    /// </summary>
    void ApplyTheme(object obj, C1Theme theme)
    {
        OnObjectThemeApplying(obj, theme == null ? null : theme.Name);
        ApplyThemeToObject(obj, theme);
        OnObjectThemeApplied(obj, theme == null ? null : theme.Name);
    }

    void BeginInit()
    {
        _initializing = true;
    }

    /// <summary>
    /// Clears the flag before applying, then forces every attached control to be themed, because
    /// setters skipped that step during initialization.
    /// </summary>
    void EndInit()
    {
        _initializing = false;
        ApplyThemeToAllControls(true);
    }

    /// <summary>
    /// Compares by reference against the weakly held control. A collected entry reads as null, so
    /// passing null can match such an entry.
    /// </summary>
    int FindControlIndex(object obj)
    {
        for (int i = 0; i < _attachedControls.Count; ++i)
        {
            if (_attachedControls[i].Control == obj)
                return i;
        }
        return -1;
    }
    
    void DoSetTheme(object obj, string theme)
    {
        int idx = FindControlIndex(obj);

        C1Theme t;
        ControlEntry ci;
        string oldName;
        // No theme detaches the object: Changing fires before removal and Changed after, then
        // ApplyTheme with null resets the object to its defaults.
        if (IsNoTheme(theme))
        {
            if (idx < 0)
                return;

            object removed = _attachedControls[idx].Control;
            OnObjectThemeChanging(removed, null);
            _attachedControls.RemoveAt(idx);
            OnObjectThemeChanged(removed, null);
            ApplyTheme(removed, null);
            UnloadUnusedThemes();
            return;
        }

        if (IsDefaultTheme(theme))
        {
            // default: use the controller's theme, or the application theme if none is set.
            if (_appTheme == null)
            {
                t = _appC1Theme;
                // Each theme is paired with its own settings source through
                // C1ThemeExtension.ApplySettings before being stored.
                C1ThemeExtension.ApplySettings(t, _appThemeSettings);
            }
            else
            {
                t = _appTheme;
                C1ThemeExtension.ApplySettings(t, ThemeSettings);
            }
        }
        else
        {
            t = GetTheme(theme);
        }
        oldName = null;
        if (idx >= 0)
        {
            ci = _attachedControls[idx];
            oldName = ci.ThemeName;
        }
        else
        {
            ci = new ControlEntry {
                Control = obj
            };
            _attachedControls.Add(ci);
        }
        // Events and the stored name change only when the name differs; string.Compare treats a
        // null old name (a new entry) as different from any name. Named themes copy their own
        // settings into the entry, while "(default)" and unresolved themes leave it null.
        if (string.Compare(oldName, theme) != 0)
        {
            OnObjectThemeChanging(ci.Control, theme);
            ci.ThemeName = theme;
            ci.Settings = IsDefaultTheme(theme) || t == null ? null : t.GetSettings();
            OnObjectThemeChanged(ci.Control, theme);
        }

        // The object is re-themed only when the resolved theme object changed, so setting the same
        // name again does nothing visible unless the theme was reloaded in between.
        if (ci.Theme3 != t)
        {
            ci.Theme3 = t;
            if (!_initializing)
            {
                ApplyTheme(ci.Control, t);
            }
        }
        UnloadUnusedThemes();
    }

    void DoSetThemeSettings(object control, C1ThemeSettings settings)
    {
        int idx = FindControlIndex(control);
        if (idx < 0)
            return;

        ControlEntry ci = _attachedControls[idx];
        C1Theme theme = ci.Theme3;
        // With null settings and no explicit settings recorded, there is nothing to revert and
        // nothing is reapplied. Otherwise the theme is resolved again as in DoSetTheme and then
        // applied.
        if (settings == null)
        {
            if(ci.Settings == null)
            {
                theme = null;
            }
            //default theme
            else if (IsDefaultTheme(ci.ThemeName))
            {
                if (_appTheme == null)
                {
                    theme = _appC1Theme;
                    C1ThemeExtension.ApplySettings(theme, _appThemeSettings);
                }
                else
                {
                    theme = _appTheme;
                    C1ThemeExtension.ApplySettings(theme, ThemeSettings);
                }
            }
            else
            {
                theme = GetTheme(ci.ThemeName);
                ci.Settings = null;
            }
        }
        else
        {
            // Non-null settings are applied to the entry's current theme. They are recorded only
            // for a named theme, since default-themed entries take their settings from the
            // controller or the application.
            if (theme != null)
                C1ThemeExtension.ApplySettings(theme, settings);

            if(!IsDefaultTheme(ci.ThemeName))
                ci.Settings = settings;
        }

        if(theme != null)
        {
            ci.Theme3 = theme;
            if (!_initializing)
            {
                ApplyTheme(ci.Control, theme);
            }
        }
    }

    void ApplyThemeToAllControls(bool force = false)
    {
        // Prunes entries whose control was collected or disposed before any theming starts.
        var toRemove = _attachedControls.Where(x => (x.Control == null) || ((x.Control != null) && (x.Control is Control) && (((Control)(x.Control)).IsDisposed))).ToList();
        foreach (var item in toRemove)
        {
            _attachedControls.Remove(item);
        }

        foreach (var ci in _attachedControls)
        {
            if (ci.Control == null)
                continue;

            if (IsDefaultTheme(ci.ThemeName))
            {
                C1Theme t;

                if (_appTheme == null)
                {
                    t = _appC1Theme;
                    C1ThemeExtension.ApplySettings(t, _appThemeSettings);
                }
                else
                {
                    t = _appTheme;
                    C1ThemeExtension.ApplySettings(t, ThemeSettings);
                }

                // Default-themed entries follow the controller or application theme and are
                // reapplied when that theme object changed or force is set. Named entries are
                // reapplied only when force is set, as EndInit does, with their explicit settings
                // applied first.
                if (force || ci.Theme3 != t)
                {
                    ci.Theme3 = t;
                    ApplyTheme(ci.Control, ci.Theme3);
                }
            }
            else
            {
                if (force)
                {
                    C1Theme t = ci.Theme3;
                    if (ci.Settings != null)
                    {
                        C1ThemeExtension.ApplySettings(t, ci.Settings);
                    }

                    ApplyTheme(ci.Control, t);
                }
            }
        }
    }

    /// <summary>
    /// True when the given theme object is this controller's theme or the theme of any of its
    /// attached controls; comparison is by reference.
    /// </summary>
    private bool IsAppTheme(C1Theme theme)
    {
        if (_appTheme == theme)
            return true;

        foreach (var ci in _attachedControls)
        {
            if (ci.Theme3 == theme)
                return true;
        }

        return false;
    }

    /// <summary>
    /// Compares by reference against the application theme and against every live controller's
    /// themes.
    /// </summary>
    internal static bool IsThemeInUseAnywhere(C1Theme theme)
    {
        if (_appC1Theme == theme)
            return true;

        lock (_register)
        {
            foreach (var ctrl in _allAttached)
            {
                if (ctrl.IsAppTheme(theme))
                    return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Holds _themesLock, while IsThemeInUseAnywhere takes _register inside it. InstanceThemeHolder
    /// always reports its theme as loaded and ignores unloading, so only resource themes are
    /// dropped; they are read again from the resource on next use.
    /// </summary>
    internal static void UnloadUnusedThemes()
    {
        lock (_themesLock)
        {
            foreach (var themeHolder in _themes)
            {
                if (themeHolder.IsThemeLoaded() && !IsThemeInUseAnywhere(themeHolder.GetTheme(false)))
                {
                    themeHolder.UnloadTheme();
                }
            }
        }
    }

    #endregion

    #region RegisteredThemesController

    static void OnApplicationThemeChanging(string name)
    {
        // The event is copied to a local first, so a handler removed between the check and the
        // call cannot leave a null delegate to invoke.
        var evnt = ApplicationThemeChanging;
        if (evnt != null)
        {
            evnt(new ThemeEventArgs(name));
        }
    }

    static void OnApplicationThemeChanged(string name)
    {
        var evnt = ApplicationThemeChanged;
        if (evnt != null)
        {
            evnt(new ThemeEventArgs(name));
        }
    }

    /// <summary>
    /// Looks for an instance method ThemeChanged taking exactly one object parameter, public or
    /// not; objects that have one theme themselves.
    /// </summary>
    static MethodInfo GetThemeChangedMethod(object obj)
    {
        if (obj == null)
            return null;

        return obj.GetType().GetMethod("ThemeChanged", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new Type[] { typeof(object) }, null);
    }

    /// <summary>
    /// Reads the static fields Min and Current, as strings, from a type named
    /// C1.Win.Themes.ControlThemeVersion in the given type's assembly. A missing type or field
    /// leaves EmptyVersion.
    /// </summary>
    static void GetControlThemeVersions(Type type, out C1ThemeVersion minVersion, out C1ThemeVersion currentVersion)
    {
        minVersion = C1Theme.EmptyVersion;
        currentVersion = C1Theme.EmptyVersion;

        Type versionType = type.Assembly.GetType("C1.Win.Themes.ControlThemeVersion", false, false);
        if (versionType == null)
            return;

        FieldInfo field = versionType.GetField("Min");
        if (field != null)
            minVersion = C1ThemeVersion.Parse((string)field.GetValue(null), false, C1Theme.EmptyVersion);

        field = versionType.GetField("Current");
        if (field != null)
            currentVersion = C1ThemeVersion.Parse((string)field.GetValue(null), false, C1Theme.EmptyVersion);
    }

    static ControlThemer GetThemer(object obj)
    {
        if (obj == null)
            return null;

        Type type = obj.GetType();
        // Stops at Control, object or any abstract type, so none of these is matched. For example,
        // a class derived from TextBox finds EditorThemer at its TextBox base.
        while (type != null && type != typeof(Control) && type != typeof(object) && !type.IsAbstract)
        {
            ControlThemer themer;
            if (_themeableControls.TryGetValue(type, out themer))
                return themer;

            type = type.BaseType;
        }
        return null;
    }

    static Assembly InitializeAssemblyName()
    {
        Assembly asm = Assembly.GetExecutingAssembly();
        // Keeps only the simple name, the text before the first comma of the full name.
        AssemblyName = asm.FullName.Split(',')[0];
        return asm;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="C1ThemeController2" /> class.
    /// </summary>
    public C1ThemeController2()
    {
        InitializeAssemblyName();
        ProviderInfo.GetLicenseInteractive(typeof(C1ThemeController2), this);
        // Reads the calling assembly's configuration once per assembly, and only while no
        // application theme is set.
        if (ApplicationTheme == null)
        {
            var app = Assembly.GetCallingAssembly();
            if (!_registeredAssemblies.Contains(app.FullName))
            {
                _registeredAssemblies.Add(app.FullName);
                Configuration config = null;
                try
                {
                    config = ConfigurationManager.OpenExeConfiguration(app.Location);
                }
                catch (ConfigurationErrorsException)
                {
                }
                GetApplicationTheme(config, false);
            }
        }

        lock (_register)
        {
            _allAttached.Add(this);
        }

        // New controllers start on "(default)" and so follow the application theme.
        _themeName = DefaultThemeName;
    }

    protected override void Dispose(bool disposing)
    {
        lock (_register)
        {
            // Once removed, later UnloadUnusedThemes calls no longer count this controller's
            // themes as in use.
            _allAttached.Remove(this);
        }

        base.Dispose(disposing);
    }

    internal static bool IsNoTheme(string themeName)
    {
        // Null, the empty string and "(none)" all count as no theme.
        return string.IsNullOrEmpty(themeName) || themeName == NoTheme;
    }

    internal static bool IsDefaultTheme(string themeName)
    {
        return themeName == DefaultThemeName;
    }

    internal static void LoadBuiltinThemes()
    {
        lock (_themesLock)
        {
            // Replaces the whole collection, so calling this again drops every theme registered
            // before.
            _themes = new ThemeHolderCollection();

            Assembly asmObj = Assembly.GetExecutingAssembly();
            Exception outputException = null;
            foreach (string resourceName in Utils.GetResourceNames(asmObj, ThemeFileFilter))
            {
                try
                {
                    var holder = new ResourceThemeHolder(asmObj, resourceName);
                    _themes.Add(holder);
                }
                catch (Exception ex)
                {
                    // Failures appear in a message box only in interactive sessions, and the same
                    // message is not shown twice in a row.
                    if (Environment.UserInteractive)
                    {
                        if (outputException == null || outputException.Message != ex.Message)
                        {
                            outputException = ex;
                            MessageBox.Show(string.Format(Strings.CanNotLoadBuiltinTheme, resourceName, ex.Message, ex.InnerException == null ? Strings.Null : ex.InnerException.Message), Strings.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                    }
                }
            }
        }
    }

    #endregion

    #region RegisteredThemeController

    [EditorBrowsable(EditorBrowsableState.Never)]
    public static void UpdateAllAttachedControls()
    {
        // Reapplies each attached control's stored theme in every controller without resolving
        // names again.
        lock (_register)
        {
            foreach (C1ThemeController2 controller in _allAttached)
            {
                foreach (var ci in controller._attachedControls)
                {
                    if (ci.Control != null && ci.Theme3 != null)
                    {
                        controller.ApplyTheme(ci.Control, ci.Theme3);
                    }
                }
            }
        }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public static void GetApplicationTheme(Configuration config, bool isDesignTime)
    {
        if (config == null)
        {
            return;
        }

        // Reads the app setting C1ApplicationTheme. Only when that theme was set successfully is
        // C1ApplicationThemeSettings read; a failure shows a warning keyed by
        // RegThemeCanNotBeUsedWarning.
        var origThemeSettings = config.AppSettings.Settings["C1ApplicationTheme"];
        if (origThemeSettings != null)
        {
            string res = SetApplicationTheme(origThemeSettings.Value, isDesignTime, false);
            if (!string.IsNullOrEmpty(res))
            {
                WarningForm.ShowWarning(string.Format(Strings.C1ThemeController.ApplicationThemeInvalid, origThemeSettings.Value, res), RegThemeCanNotBeUsedWarning);
            }
            else
            {
                origThemeSettings = config.AppSettings.Settings["C1ApplicationThemeSettings"];
                if (origThemeSettings != null)
                {
                    ApplicationThemeSettings = C1ThemeSettings.FromString(origThemeSettings.Value);
                }
            }
        }
    }

    /// <summary>
    /// Gets the registered theme with the specified name.
    /// </summary>
    public static C1Theme GetThemeByName(string themeName, bool throwException)
    {
        lock (_themesLock)
        {
            ThemeHolder themeHolder;
            if (_themes.TryGetValue(themeName, out themeHolder))
            {
                // The lock also covers loading the theme. An unknown name either throws or is
                // recorded as unregistered before null is returned.
                return themeHolder.GetTheme(UpdateReferences);
            }
        }

        if (throwException)
            throw new Exception(string.Format(Strings.C1ThemeController.ThemeNotFound, themeName));

        if (!_unregisteredThemes.Contains(themeName))
            _unregisteredThemes.Add(themeName);

        return null;
    }

    /// <summary>
    /// Gets the sorted names of all registered themes.
    /// </summary>
    public static string[] GetThemes()
    {
        lock (_themesLock)
        {
            List<string> names = new List<string>(_themes.Count);
            for (int i = 0; i < _themes.Count; i++)
            {
                names.Add(_themes[i].Name);
            }
            names.Sort();
            return names.ToArray();
        }
    }

    /// <summary>
    /// Loads a theme from the stream in the specified format and registers it.
    /// </summary>
    public static string RegisterTheme(Stream stream, C1ThemeFormat format)
    {
        C1Theme theme = new C1Theme();
        theme.Load(stream, format);
        if (string.IsNullOrEmpty(theme.Name))
            throw new Exception(Strings.C1ThemeController.ThemeNameIsEmpty);

        lock (_themesLock)
        {
            // Names must be unique: a duplicate throws and the existing registration stays. A
            // newly registered name is taken off the unregistered list.
            if (_themes.Contains(theme.Name))
                throw new Exception(string.Format(Strings.C1ThemeController.ThemeAlreadyRegistered, theme.Name));

            _themes.Add(new InstanceThemeHolder(theme));
            if (_unregisteredThemes.Contains(theme.Name))
                _unregisteredThemes.Remove(theme.Name);
        }
        return theme.Name;
    }

    /// <summary>
    /// Loads an XML theme from the stream and registers it.
    /// </summary>
    public static string RegisterTheme(Stream stream)
    {
        return RegisterTheme(stream, C1ThemeFormat.Xml);
    }

    /// <summary>
    /// Loads a theme from the file and registers it.
    /// </summary>
    public static string RegisterTheme(string fileName)
    {
        using (FileStream stream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
        {
            // The format is chosen from the file name.
            return RegisterTheme(stream, Utils.GetThemeFormat(fileName));
        }
    }

    /// <summary>
    /// Registers all themes embedded as resources in the specified assembly.
    /// </summary>
    public static string[] RegisterThemes(Assembly assembly)
    {
        lock (_themesLock)
        {
            List<string> names = new List<string>();
            // Resources whose theme name cannot be read are skipped silently, and names already
            // registered are not replaced; only newly added names are returned.
            foreach (string resourceName in Utils.GetResourceNames(assembly, ThemeFileFilter))
            {
                try
                {
                    ResourceThemeHolder holder = new ResourceThemeHolder(assembly, resourceName);
                    if (!IsThemeRegistered(holder.Name))
                    {
                        _themes.Add(holder);
                        names.Add(holder.Name);
                    }
                }
                catch
                {
                }
            }
            return names.ToArray();
        }
    }

    /// <summary>
    /// Removes the theme with the specified name from the registered themes.
    /// </summary>
    public static void UnregisterTheme(string themeName)
    {
        lock (_themesLock)
        {
            ThemeHolder themeHolder;
            if (!_themes.TryGetValue(themeName, out themeHolder))
                return;

            // A loaded theme that is still the application theme or used by any controller blocks
            // unregistering; a theme that is not loaded is simply removed.
            if (themeHolder.IsThemeLoaded())
            {
                if (themeHolder.GetTheme(false) == _appC1Theme)
                    throw new Exception(string.Format(Strings.C1ThemeController.ThemeIsUsed, themeName));

                lock (_register)
                {
                    foreach (C1ThemeController2 controller in _allAttached)
                    {
                        if (controller.IsAppTheme(themeHolder.GetTheme(false)))
                            throw new Exception(string.Format(Strings.C1ThemeController.ThemeIsUsed, themeName));
                    }
                }
                themeHolder.UnloadTheme();
            }
            _themes.Remove(themeName);
        }
    }

    /// <summary>
    /// Determines whether a theme with the specified name is registered.
    /// </summary>
    public static bool IsThemeRegistered(string themeName)
    {
        lock (_themesLock)
        {
            return _themes.Contains(themeName);
        }
    }

    /// <summary>
    /// Determines whether a theme can be applied to the specified object.
    /// </summary>
    public static bool IsObjectThemeable(object obj)
    {
        if (obj == null)
            return false;

        // An object with its own ThemeChanged(object) counts as themeable even when no themer is
        // mapped for its type.
        if (GetThemeChangedMethod(obj) != null)
            return true;

        return GetThemer(obj) != null;
    }

    /// <summary>
    /// Applies the theme to the specified object.
    /// </summary>
    public static bool ApplyThemeToObject(object obj, C1Theme theme)
    {
        if (obj == null)
            return false;

        // IC1Themeable objects can refuse. AllowThemeChange is checked before OnThemeChanging and
        // again after it, so code run there can still refuse.
        IC1Themeable themeable = obj as IC1Themeable;
        if (themeable != null)
        {
            if (!themeable.AllowThemeChange)
                return false;

            themeable.OnThemeChanging(theme?.Name);
            if (!themeable.AllowThemeChange)
                return false;
        }

        MethodInfo method = GetThemeChangedMethod(obj);
        if (method != null)
        {
            C1ThemeVersion minVersion, currentVersion;
            GetControlThemeVersions(method.DeclaringType, out minVersion, out currentVersion);
            // Refuses, with a warning, a control whose minimum format is newer than this
            // library's, or one whose current format has a lower major.minor. For example, a
            // control Current of 2.1 against a library format of 2.3 is refused, while 2.3 or 2.4
            // passes. An empty Current skips the second check.
            if (minVersion.FormatVersion > C1Theme.CurrentVersion.FormatVersion)
            {
                WarningForm.ShowWarning(string.Format(Strings.C1ThemeController.NewerC1ThemesVersionRequired, AssemblyName, "5.0", AssemblyName), VersionWarningKey + obj.GetType().Name);
                return false;
            }
            if (currentVersion.FormatVersion != C1Theme.EmptyVersion.FormatVersion &&
                (currentVersion.FormatVersion.Major < C1Theme.CurrentVersion.FormatVersion.Major ||
                (currentVersion.FormatVersion.Major == C1Theme.CurrentVersion.FormatVersion.Major && currentVersion.FormatVersion.Minor < C1Theme.CurrentVersion.FormatVersion.Minor)))
            {
                WarningForm.ShowWarning(string.Format(Strings.C1ThemeController.OldestC1ThemesVersionRequired, AssemblyName, "5.0", obj.GetType().Assembly.GetName().Name, currentVersion.AssemblyVersion), VersionWarningKey + obj.GetType().Name);
                return false;
            }

            // The theme, which may be null, is passed as the single argument.
            method.Invoke(obj, new object[] { theme });
            if (themeable != null)
                themeable.OnThemeChanged(theme?.Name);
            return true;
        }

        ControlThemer themer = GetThemer(obj);
        if (themer == null)
            return false;

        themer.ThemeChanged(obj, theme);
        if (themeable != null)
            themeable.OnThemeChanged(theme?.Name);
        return true;
    }

    /// <summary>
    /// Applies the theme to the control and its child controls.
    /// </summary>
    public static void ApplyThemeToControlTree(Control root, C1Theme theme, Predicate<Control> applyThemeToSubTree = null, bool applyToChildren = false)
    {
        // The recursive lambda must be declared as null first so its body can refer to itself.
        // When the predicate rejects a control, that control is not themed, and its children are
        // visited only if applyToChildren is true.
        Action<Control> applyTheme = null;
        applyTheme = ctrl =>
        {
            if (ctrl == null)
                return;

            if (applyThemeToSubTree != null && !applyThemeToSubTree(ctrl))
            {
                if (applyToChildren)
                {
                    foreach (Control child in ctrl.Controls)
                        applyTheme(child);
                }
                return;
            }

            if (IsObjectThemeable(ctrl))
                ApplyThemeToObject(ctrl, theme);

            foreach (Control child in ctrl.Controls)
                applyTheme(child);
        };
        applyTheme(root);
    }

    #endregion

    #region ThemeHolders

    /// <summary>
    /// Holds a registered theme.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public abstract class ThemeHolder
    {
        public abstract bool IsThemeLoaded();

        public abstract C1Theme GetTheme(bool updateReferencesFromBuiltin = false);

        public abstract void UnloadTheme();

        public string Name
        {
            get; set;
        }

        public bool DesignTime
        {
            get; set;
        }
    }

    internal class ResourceThemeHolder : ThemeHolder
    {
        private C1Theme _theme;
        public Assembly ResourceAssembly;
        public string ResourceName;

        /// <summary>
        /// Only the theme's name is read at construction; the theme itself is loaded on the first
        /// GetTheme call. A missing resource stream leaves Name null.
        /// </summary>
        public ResourceThemeHolder(Assembly assembly, string resourceName)
        {
            ResourceAssembly = assembly;
            ResourceName = resourceName;
            Stream stream = ResourceAssembly.GetManifestResourceStream(ResourceName);
            if (stream != null)
            {
                try
                {
                    Name = C1Theme.GetThemeName(stream, GetThemeFormat());
                }
                finally
                {
                    stream.Dispose();
                }
            }
        }

        private C1ThemeFormat GetThemeFormat()
        {
            return Utils.GetThemeFormat(ResourceName);
        }

        public override bool IsThemeLoaded()
        {
            return _theme != null;
        }

        /// <summary>
        /// Loads and caches the theme on first call. After UnloadTheme, the next call loads a new
        /// object from the resource, which no longer equals references held to the old one.
        /// </summary>
        public override C1Theme GetTheme(bool updateReferencesFromBuiltin = false)
        {
            if (_theme == null)
            {
                Stream stream = ResourceAssembly.GetManifestResourceStream(ResourceName);
                if (stream != null)
                {
                    try
                    {
                        C1Theme theme = new C1Theme();
                        theme.Load(stream, GetThemeFormat());
                        _theme = theme;
                    }
                    finally
                    {
                        stream.Dispose();
                    }
                }
            }
            return _theme;
        }

        public override void UnloadTheme()
        {
            _theme = null;
        }
    }

    internal class InstanceThemeHolder : ThemeHolder
    {
        private C1Theme _theme;

        public InstanceThemeHolder(C1Theme theme)
        {
            _theme = theme;
            Name = _theme.Name;
        }

        /// <summary>
        /// A theme registered from a stream stays in memory: it always reports loaded, and
        /// UnloadTheme does nothing.
        /// </summary>
        public override bool IsThemeLoaded()
        {
            return true;
        }

        public override C1Theme GetTheme(bool updateReferencesFromBuiltin = false)
        {
            return _theme;
        }

        public override void UnloadTheme()
        {
        }
    }

    /// <summary>
    /// Collection of registered themes keyed by theme name.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class ThemeHolderCollection : KeyedCollection<string, ThemeHolder>
    {
        /// <summary>
        /// Holders are keyed by Name, so two holders with the same name cannot be added.
        /// </summary>
        protected override string GetKeyForItem(ThemeHolder item)
        {
            return item.Name;
        }

        public bool TryGetValue(string key, out ThemeHolder value)
        {
            // KeyedCollection creates its lookup dictionary only when items are added, so the
            // dictionary is null for a collection that never held any item.
            if (Dictionary == null)
            {
                value = null;
                return false;
            }
            return Dictionary.TryGetValue(key, out value);
        }
    }

    #endregion
}
