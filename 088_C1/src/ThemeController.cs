using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Reflection;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Configuration;
using System.IO;
using System.Windows.Forms;
using System.Drawing.Design;
using System.Data;
using C1.Util.Licensing;
using Utils = C1.Win.Themes.Utils;
using CategoryAttribute = C1.Win.Themes.C1CategoryAttribute;
using DescriptionAttribute = C1.Win.Themes.C1DescriptionAttribute;
using C1.Win.Themes;

/// <summary>
/// Represents a component used to load and apply themes to controls at design and runtime.
/// </summary>
[C1Description("C1ThemeController", "Represents a component used to load and apply themes to controls at design and runtime.")]
[ToolboxBitmap(typeof(ThemeController), "C1ThemeController.png")]
[ProvideProperty("Theme", typeof(object))]
[ProvideProperty("ThemeSettings", typeof(object))]
[Designer("C1.Win.Themes.Design.C1ThemeControllerDesigner")]
internal partial class ThemeController : Component, IExtenderProvider, ISupportInitialize
{
    #region ** Field

    /// <summary>
    /// This lock guards the list of live controllers, which Dispose and the constructor both
    /// change.
    /// </summary>
    private static object lockThemeControllers = new object();

    [EditorBrowsable(EditorBrowsableState.Never)]
    public const string RegThemeCanNotBeUsedWarning = @"Software\VelteNor\C1Themes\ThemeCanNotBeUsedWarning";
    internal const string VersionWarningKey = @"Software\VelteNor\C1Themes\VersionWarning";
    /// <summary>
    /// The pattern matches resource names ending in ".c1theme" or ".c1themez", with the extension
    /// case-insensitive.
    /// </summary>
    private const string ThemeFilesPattern = @".+\.(?i)c1themez?$";
    /// <summary>
    /// This name identifies the designer host process.
    /// </summary>
    const string strDesignToolsServer = "DesignToolsServer";
    const string strDesignToolsPublicKey = "31bf3856ad364e35";

    /// <summary>
    /// Name of the "no theme" mode.
    /// </summary>
    public const string NoTheme = "(none)";

    /// <summary>
    /// Name of the "default theme" mode.
    /// </summary>
    public const string DefaultThemeName = "(default)";

    /// <summary>
    /// Every access to s_themes must hold s_themesLock. LoadBuiltinThemes replaces the whole
    /// collection.
    /// </summary>
    private static ThemeHolderCollection s_themes;
    private static Object s_themesLock = new Object();

    /// <summary>
    /// The theme and settings used for "(default)" mode are shared by all controllers.
    /// </summary>
    private static C1Theme s_defaultApplicationTheme;
    /// <summary>
    /// Null means the theme's own default settings.
    /// </summary>
    private static C1ThemeSettings s_defaultApplicationThemeSettings;

    /// <summary>
    /// This is null until the configuration or code sets it; the constructors use null to decide
    /// whether to read the configuration.
    /// </summary>
    private static string s_applicationTheme;
    /// <summary>
    /// This maps a control type to its themer and is filled once, in the static constructor.
    /// </summary>
    private static Dictionary<Type, ControlThemer> s_baseControlProviders;

    /// <summary>
    /// Static events are shared by the whole process.
    /// </summary>
    private static ApplicationThemeEventHandler s_applicationThemeChanging;
    private static ApplicationThemeEventHandler s_applicationThemeChanged;

    /// <summary>
    /// This is true between BeginInit and EndInit; while it is set, themes are only recorded, not
    /// applied, and unknown names are tolerated.
    /// </summary>
    private bool _constructing;
    /// <summary>
    /// This is the theme resolved from _theme: null means "no theme", and for "(default)" it is the
    /// application theme at the time Theme was set.
    /// </summary>
    private C1Theme _currentTheme;
    /// <summary>
    /// This is always one of "(none)", "(default)" or a registered theme name.
    /// </summary>
    private string _theme;
    /// <summary>
    /// Instance events are raised by the On* methods below.
    /// </summary>
    private ThemeEventHandler _themeChanging;
    private ThemeEventHandler _themeChanged;
    private ObjectThemeEventHandler _objectThemeChanging;
    private ObjectThemeEventHandler _objectThemeChanged;
    private ObjectThemeEventHandler _objectThemeApplying;
    private ObjectThemeEventHandler _objectThemeApplied;

    #endregion

    #region ** Initialize

    /// <summary>
    /// Builds the themer map, loads the themes and reads the application theme.
    /// </summary>
    static ThemeController()
    {
        // These fields are re-created even though the field initializers already assigned some of
        // them. All shared state is set before the first controller registers itself.
        lockThemeControllers = new object();
        s_themesLock = new Object();
        unregisteredThemeNames = new List<string>();
        loadedConfigAssemblies = new List<string>();
        UpdateReferencesFromBuiltin = false;
        Assembly currentAssembly = null;
        lock (lockThemeControllers)
        {
            controllers = new List<ThemeController>();
        }
        // This maps standard WinForms types to the themer that handles them. GetThemeProvider
        // walks the base-type chain, so a subclass of, say, TextBox uses EditorThemer unless a
        // more specific type is registered. Each type appears once, because Dictionary.Add throws
        // on duplicates.
        s_baseControlProviders = new Dictionary<Type, ControlThemer>();
        s_baseControlProviders.Add(typeof(Panel), ContainerThemer.Instance);
        s_baseControlProviders.Add(typeof(UserControl), ContainerThemer.Instance);
        s_baseControlProviders.Add(typeof(SplitContainer), ContainerThemer.Instance);
        s_baseControlProviders.Add(typeof(Form), ContainerThemer.Instance);
        s_baseControlProviders.Add(typeof(GroupBox), ContainerThemer.Instance);
        s_baseControlProviders.Add(typeof(TextBox), EditorThemer.Instance);
        s_baseControlProviders.Add(typeof(ComboBox), EditorThemer.Instance);
        s_baseControlProviders.Add(typeof(ListBox), EditorThemer.Instance);
        s_baseControlProviders.Add(typeof(CheckedListBox), EditorThemer.Instance);
        s_baseControlProviders.Add(typeof(NumericUpDown), EditorThemer.Instance);
        s_baseControlProviders.Add(typeof(DomainUpDown), EditorThemer.Instance);
        s_baseControlProviders.Add(typeof(MaskedTextBox), EditorThemer.Instance);
        s_baseControlProviders.Add(typeof(Button), ButtonThemer.Instance);
        s_baseControlProviders.Add(typeof(CheckBox), CheckBoxThemer.Instance);
        s_baseControlProviders.Add(typeof(RadioButton), RadioButtonThemer.Instance);
        s_baseControlProviders.Add(typeof(Label), LabelThemer.Instance);
        s_baseControlProviders.Add(typeof(LinkLabel), LinkLabelThemer.Instance);
        s_baseControlProviders.Add(typeof(ListView), ListViewThemer.Instance);
        s_baseControlProviders.Add(typeof(TreeView), TreeViewThemer.Instance);
        s_baseControlProviders.Add(typeof(TrackBar), TrackBarThemer.Instance);
        s_baseControlProviders.Add(typeof(Splitter), SplitterThemer.Instance);
        s_baseControlProviders.Add(typeof(PropertyGrid), PropertyGridThemer.Instance);
        s_baseControlProviders.Add(typeof(ToolStrip), ToolStripThemer.Instance);
        s_baseControlProviders.Add(typeof(StatusStrip), StatusStripThemer.Instance);
        s_baseControlProviders.Add(typeof(DataGridView), GridThemer.Instance);

        // Built-in themes are loaded before any assembly is scanned. RegisterThemes skips names
        // already present, so a built-in theme always wins over an embedded theme with the same
        // name.
        LoadBuiltinThemes();
        currentAssembly = GetOwnAssembly();

        Assembly entryAssembly = Assembly.GetEntryAssembly();
        // With no managed entry assembly, for example under some hosts, the entry assembly is null
        // and nothing is registered from it.
        System.Reflection.AssemblyName entryName = entryAssembly != null ? entryAssembly.GetName() : null;
        // Themes embedded in the entry assembly are registered automatically, except when running
        // inside the designer host process. That host is recognized by its assembly name and
        // public key token.
        if (entryAssembly != null && entryName.Name != strDesignToolsServer && Utils.Utils.a(entryName) != strDesignToolsPublicKey)
        {
            RegisterThemes(entryAssembly);
            // When the entry assembly does not reference this assembly directly, themes are
            // registered from every loaded assembly that does. This covers plug-in or library
            // hosts, where the themed forms live outside the entry assembly.
            if (entryAssembly.GetReferencedAssemblies().FirstOrDefault(name => System.Reflection.AssemblyName.ReferenceMatchesDefinition(name, currentAssembly.GetName())) == null)
            {
                foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies().Where(asm => asm.GetReferencedAssemblies().FirstOrDefault(name => System.Reflection.AssemblyName.ReferenceMatchesDefinition(name, currentAssembly.GetName())) != null))
                {
                    RegisterThemes(assembly);
                }
            }
        }

        // The application theme is read from the executable's configuration file only if nothing
        // has set it yet. A missing or broken configuration file yields a null config, which
        // GetApplicationTheme ignores.
        if (ApplicationTheme == null)
        {
            Configuration config = null;
            try
            {
                // ConfigurationUserLevel.None opens the executable's own configuration file, not
                // the per-user one.
                config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            }
            catch (ConfigurationErrorsException) { }

            GetApplicationTheme(config, false);
        }
    }

    /// <summary>
    /// Initializes a new instance of the theme controller.
    /// </summary>
    public ThemeController()
    {
        controlEntries = new List<ControlEntry>();

        // This is called for the side effect of setting AssemblyName.
        GetOwnAssembly();
        ProviderInfo.b(typeof(ThemeController), this);

        if (ApplicationTheme == null)
        {
            var callingAssembly = Assembly.GetCallingAssembly();
            // Each calling assembly's configuration is read at most once. This avoids reopening
            // the same file for every controller that assembly creates.
            if (!loadedConfigAssemblies.Contains(callingAssembly.FullName))
            {
                loadedConfigAssemblies.Add(callingAssembly.FullName);
                Configuration config = null;
                try
                {
                    // This reads the configuration belonging to the assembly that created the
                    // controller, which may be a library rather than the executable. A load
                    // failure is swallowed and treated as "no configuration".
                    config = ConfigurationManager.OpenExeConfiguration(callingAssembly.Location);
                }
                catch (ConfigurationErrorsException) { }

                GetApplicationTheme(config, false);
            }
        }

        // The controller list is shared across threads, so it is changed only under
        // lockThemeControllers. Dispose removes the controller under the same lock.
        lock (lockThemeControllers)
        {
            controllers.Add(this);
        }

        // A new controller starts in "(default)" mode, following the application theme until Theme
        // is set.
        _theme = DefaultThemeName;
    }

    #endregion

    #region ** Protected

    /// <summary>
    /// Resets the current Theme property value to the default.
    /// Used when the control is not hosted in a designer so designer won't let resetting of the Theme property.
    /// </summary>
    protected void ResetTheme()
    {
        // The Theme setter handles the events and the refresh.
        this.Theme = DefaultThemeName;
    }

    /// <summary>
    /// Used when unsiting to serialize only if non-default value is set.
    /// </summary>
    protected bool ShouldSerializeTheme()
    {
        // The controller's own Theme is serialized only when it is not "(default)", the value set
        // by the constructor.
        return !IsDefaultTheme(_theme);
    }

    /// <summary>
    /// Checks if the passed object is a control that is Owned by the C1Preview.C1PrintPreviewControl.
    /// </summary>
    /// <param name="obj">The object to use for the check.</param>
    /// <returns>True if the passed object is a C1Preview.C1PrintPreviewControl Owned control, False otherwise.</returns>
    public static bool IsPreviewControlInsideC1PrintPreviewControl(object obj)
    {
        // Only controls can be preview panes.
        var c = obj as Control;

        if (c == null)
        {
            // Non-controls are never preview panes.
            return false;
        }

        var t = c.GetType().FullName;
        // Only these four preview panes are excluded, and only when they sit under a print preview
        // control. Matching is by full type name, so no reference to that library is needed.
        if (t != "C1.Win.C1Preview.C1PreviewPane" && t != "C1.Win.C1Preview.C1PreviewOutlineView"
            && t != "C1.Win.C1Preview.C1PreviewTextSearchPanel" && t != "C1.Win.C1Preview.C1PreviewThumbnailView")
        {
            return false;
        }
        else
        {
            // The search walks the parent chain to the top-level control.
            c = c.Parent;
            while (c != null)
            {
                if (c.GetType().FullName == "C1.Win.C1Preview.C1PrintPreviewControl")
                {
                    return true;
                }
                c = c.Parent;
            }
        }
        return false;
    }

    #endregion

    #region ** IExtenderProvider interface

    /// <summary>
    /// This member supports the .NET Framework infrastructure and is not
    /// intended to be used directly from your code.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public bool CanExtend(object extendee)
    {
        // A null object is never extended.
        if (extendee == null)
        {
            // A null object is never extended.
            return false;
        }
        //The following line is for the support of the C1PrintPreviewControl
        if (IsPreviewControlInsideC1PrintPreviewControl(extendee))
        {
            return false;
        }

        // Any object that passes the themeable check gets the extender properties.
        return IsObjectThemeable(extendee);
    }

    /// <summary>
    /// This member supports the .NET Framework infrastructure and is not
    /// intended to be used directly from your code.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public bool ShouldSerializeTheme(object control)
    {
        int index = FindControlState(control);
        // A control counts as serializable only if it has an entry whose name is not "no theme".
        // "(default)" and named themes are written out by the designer.
        return index >= 0 && !IsNoTheme(controlEntries[index].ThemeName);
    }

    /// <summary>
    /// This member supports the .NET Framework infrastructure and is not
    /// intended to be used directly from your code.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public void ResetTheme(object control)
    {
        // Resetting a control puts it back into "(default)" mode, not "(none)".
        SetStyle(control, DefaultThemeName);
    }

    /// <summary>
    /// This member supports the .NET Framework infrastructure and is not
    /// intended to be used directly from your code.
    /// </summary>
    [EditorAttribute("C1.Win.Themes.Design.ThemePropertyEditor", typeof(UITypeEditor))]
    [Category("Themes")]
    [Description("C1ThemeController.ControlTheme", "Specifies the name of the theme applied to the control.")]
    public string GetTheme(object control)
    {
        // Looks up the entry for this control.
        int index = FindControlState(control);
        if (index >= 0)
        {
            // The stored name is returned as it is, including "(default)".
            return controlEntries[index].ThemeName;
        }
        // Controls without an entry report "(none)".
        return NoTheme;
    }

    /// <summary>
    /// This member supports the .NET Framework infrastructure and is not
    /// intended to be used directly from your code.
    /// </summary>
    public void SetTheme(object control, string value)
    {
        // A null control and an unthemeable type raise different messages, so callers can tell the
        // two apart.
        if (!IsObjectThemeable(control))
        {
            if (control == null)
            {
                throw new ArgumentException(Strings.C1ThemeController.SetThemeControlIsNull);

            }
            else
            {
                throw new ArgumentException(String.Format(Strings.C1ThemeController.SetThemeControlIsNotThemeable, control.GetType().ToString()));
            }
        }

        SetStyle(control, value);
    }

    /// <summary>
    /// This member supports the .NET Framework infrastructure and is not
    /// intended to be used directly from your code.
    /// </summary>
    [Category("Themes")]
    [Description("C1ThemeController.ControlThemeSettings", "Specifies the settings of the theme applied to the control.")]
    public C1ThemeSettings GetThemeSettings(object control)
    {
        // Looks up the entry for this control.
        int index = FindControlState(control);
        if (index < 0)
        {
            // Unmanaged controls have no settings.
            return null;
        }

        ControlEntry state = controlEntries[index];
        // When no per-control settings are stored, the theme's current settings are reported
        // instead. A "(default)" entry therefore shows the settings of the controller or
        // application theme.
        return state.Settings ?? state.Theme2.GetSettings();
    }

    /// <summary>
    /// This member supports the .NET Framework infrastructure and is not
    /// intended to be used directly from your code.
    /// </summary>
    public void SetThemeSettings(object control, C1ThemeSettings value)
    {
        if (!IsObjectThemeable(control))
        {
            // An unthemeable control cannot take settings.
            throw new ArgumentException();
        }

        // Settings for a control without an entry are ignored.
        SetControlStateSettings(control, value);
    }

    /// <summary>
    /// This member supports the .NET Framework infrastructure and is not
    /// intended to be used directly from your code.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public bool ShouldSerializeThemeSettings(object control)
    {
        int index = FindControlState(control);
        // Only explicitly stored settings are serialized.
        return index >= 0 && controlEntries[index].Settings != null;
    }

    /// <summary>
    /// This member supports the .NET Framework infrastructure and is not
    /// intended to be used directly from your code.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public void ResetThemeSettings(object control)
    {
        int index = FindControlState(control);
        if (index < 0)
        {
            // A control without an entry has nothing to reset.
            return;
        }
        // Resetting assigns null, which clears any explicit settings and re-applies the theme with
        // its own settings.
        SetControlStateSettings(control, null);
    }

    /// <summary>
    /// This member supports the .NET Framework infrastructure and is not
    /// intended to be used directly from your code.
    /// 
    /// This method resets all themes on objects managed by the current theme controller.
    /// This method is designed to be called by the controller itself and is not intended
    /// to be called from developer's code.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public void ResetAttachedControls()
    {
        // The loop walks backward because SetTheme with null removes the entry at the current
        // index. A forward loop would skip the element after each removal.
        for (int i = controlEntries.Count - 1; i >= 0; i--)
        {
            SetTheme(controlEntries[i].Control, null);
        }
    }

    /// <summary>
    /// This member supports the .NET Framework infrastructure and is not
    /// intended to be used directly from your code.
    /// 
    /// This method re-applies themes to the specified set of controls.
    /// This method is designed to be called by the controller itself and is not intended
    /// to be called from developer's code.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public void ReapplyThemes(string[] themes)
    {
        // The theme names are copied into a list so that Contains can be used on each entry.
        List<string> themesList = new List<string>(themes);

        // The loop walks backward so entries that might be removed by SetTheme do not shift the
        // indices still to be visited. Settings are re-applied after the theme because SetTheme
        // replaces them with the theme's defaults.
        for (int i = controlEntries.Count - 1; i >= 0; --i)
        {
            ControlEntry state = controlEntries[i];
            // Only entries whose name is in the given list are refreshed; all others are left as
            // they are.
            if (themesList.Contains(state.ThemeName))
            {
                SetTheme(state.Control, state.ThemeName);
                if (state.Settings != null)
                {
                    SetThemeSettings(state.Control, state.Settings);
                }
            }
        }
    }

    #endregion

    #region ** Private

    /// <summary>
    /// True only when the component is sited.
    /// </summary>
    private bool IsDesignMode()
    {
        // A site is present only when the component is hosted by a designer.
        return Site != null; // DesignMode
    }

    /// <summary>
    /// Resolves a theme name, tolerating unknown names during initialization.
    /// </summary>
    private C1Theme FindTheme(string styleName)
    {
        var theme = GetThemeByName(styleName, false);
        // During initialization an unknown name yields null instead of throwing. This lets the
        // designer-generated code run before the referenced theme is registered. A null theme
        // stored for the entry is later applied as "no theme".
        if (theme == null && !_constructing)
        {
            // Outside initialization, an unknown name always throws.
            throw new Exception(String.Format(Strings.C1ThemeController.ThemeNotFound, styleName));
        }
        return theme;
    }

    /// <summary>
    /// The theme is applied between the applying and applied events, so handlers see the control
    /// before and after the change.
    /// </summary>
    private void ApplyTheme(object obj, C1Theme theme)
    {
        // The applying and applied events receive the theme name, or null when the theme is being
        // removed.
        this.OnObjectThemeApplying(obj, theme == null ? null : theme.Name);
        ApplyThemeToObject(obj, theme);
        this.OnObjectThemeApplied(obj, theme == null ? null : theme.Name);
    }

    /// <summary>
    /// Starts recording themes without applying them.
    /// </summary>
    private void BeginInitCore()
    {
        // Until EndInit, themes are only recorded.
        this._constructing = true;
    }

    /// <summary>
    /// Ends recording and refreshes the attached controls.
    /// </summary>
    private void EndInitCore()
    {
        // The flag is cleared before attached controls are themed. Otherwise the refresh would
        // again only record entries.
        this._constructing = false;
        this.i(true);
    }

    /// <summary>
    /// Lookup is by reference equality and linear. A collected control matches only a null
    /// argument.
    /// </summary>
    private int FindControlState(object control)
    {
        for (int i = 0; i < controlEntries.Count; ++i)
        {
            if (controlEntries[i].Control == control)
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Attaches, changes or detaches a control.
    /// </summary>
    private void SetStyle(object control, string style)
    {
        int index = FindControlState(control);
        ControlEntry state;

        // Removing a control drops its entry before the theme is cleared. ApplyTheme is called
        // with null so the themer resets the control's colors, images and fonts.
        if (IsNoTheme(style))
        {
            if (index < 0)
            {
                return;
            }
            object controlObject = controlEntries[index].Control;
            // The events fire around the removal, so handlers of ObjectThemeChanging still find
            // the entry and handlers of ObjectThemeChanged no longer do.
            this.OnObjectThemeChanging(controlObject, null);
            controlEntries.RemoveAt(index);
            this.OnObjectThemeChanged(controlObject, null);
            this.ApplyTheme(controlObject, null);
            UnloadUnusedThemes();
            return;
        }

        C1Theme theme;

        // There are three modes: "(none)", null or empty removes the control; "(default)" follows
        // the controller or application theme; any other name must be a registered theme.
        if (IsDefaultTheme(style))
        {
            // With no controller theme, the application theme is used with the application
            // settings applied. Otherwise the controller theme is used with the controller's
            // ThemeSettings. ApplySettings mutates the shared theme instance, so other users of
            // that instance see the same settings.
            if (_currentTheme == null)
            {
                // In both cases the same theme instance is reused across controls.
                theme = s_defaultApplicationTheme;
                if (theme != null)
                {
                    theme.ApplySettings(s_defaultApplicationThemeSettings);
                }
            }
            else
            {
                theme = _currentTheme;
                theme.ApplySettings(this.ThemeSettings);
            }
        }
        else
        {
            theme = FindTheme(style);
        }

        string oldStyle = null;

        if (index < 0)
        {
            // A new entry holds the control weakly, through ControlEntry.
            state = new ControlEntry() { Control = control };
            controlEntries.Add(state);
        }
        else
        {
            state = controlEntries[index];
            oldStyle = state.ThemeName;
        }
        // The changing and changed events fire only when the stored name differs. String.Compare
        // is ordinal-culture sensitive and case sensitive here, and a null old name, as for a new
        // entry, always counts as a change.
        if (String.Compare(oldStyle, style) != 0)
        {
            this.OnObjectThemeChanging(state.Control, style);
            state.ThemeName = style;
            // For "(default)" no per-control settings are stored. The settings then always come
            // from the controller's ThemeSettings or the application settings at apply time, so
            // later changes to those still reach this control.
            state.Settings = (IsDefaultTheme(style) || theme == null) ? null : theme.GetSettings();
            this.OnObjectThemeChanged(state.Control, style);
        }
        // The theme is re-applied only when the resolved C1Theme instance differs from the one
        // stored for this control. A rename to a name that resolves to the same instance fires the
        // change events but does not re-theme the control.
        if (!ReferenceEquals(state.Theme2, theme))
        {
            state.Theme2 = theme;
            // While ISupportInitialize is in progress, only the entry is recorded. Controls are
            // themed once in EndInitCore, after all designer-generated properties are set.
            if (!_constructing)
            {
                ApplyTheme(state.Control, theme);
            }
        }
        // Themes that no control uses any more are dropped after each change.
        UnloadUnusedThemes();
    }

    /// <summary>
    /// Sets or clears per-control settings and re-applies the theme.
    /// </summary>
    private void SetControlStateSettings(object control, C1ThemeSettings settings)
    {
        int index = FindControlState(control);
        if (index < 0)
        {
            return;
        }

        ControlEntry state = controlEntries[index];
        C1Theme theme = state.Theme2;
        // Null settings mean "go back to the theme's own settings". With no stored settings there
        // is nothing to undo, so nothing is re-applied. Otherwise the theme is resolved again by
        // name, so that ApplySettings on a fresh instance can re-apply the default values.
        if (settings == null)
        {
            if (state.Settings == null)
            {
                theme = null;
            }
            else if (IsDefaultTheme(state.ThemeName))
            {
                if (_currentTheme == null)
                {
                    theme = s_defaultApplicationTheme;
                    theme.ApplySettings(s_defaultApplicationThemeSettings);
                }
                else
                {
                    // The controller theme takes its own ThemeSettings again.
                    theme = _currentTheme;
                    theme.ApplySettings(ThemeSettings);
                }
            }
            else
            {
                theme = FindTheme(state.ThemeName);
                state.Settings = null;
            }
        }
        else
        {
            // Settings are pushed into the theme instance even for "(default)", but are only
            // remembered per control for named themes. This matches the rule in SetStyle that
            // "(default)" entries keep Settings null.
            if (theme != null)
            {
                theme.ApplySettings(settings);
            }
            if (!IsDefaultTheme(state.ThemeName))
            {
                state.Settings = settings;
            }
        }

        // A null theme leaves the entry and the control untouched.
        if (theme != null)
        {
            state.Theme2 = theme;
            if (!_constructing)
            {
                ApplyTheme(state.Control, theme);
            }
        }
    }

    /// <summary>
    /// The application-level events carry only the theme name and no sender, because they are
    /// static.
    /// </summary>
    private static void CallApplicationThemeChanging(string themeName)
    {
        if (s_applicationThemeChanging != null)
        {
            s_applicationThemeChanging(new ThemeEventArgs(themeName));
        }
    }

    private static void CallApplicationThemeChanged(string themeName)
    {
        if (s_applicationThemeChanged != null)
        {
            s_applicationThemeChanged(new ThemeEventArgs(themeName));
        }
    }

    /// <summary>
    /// Finds the control's own ThemeChanged method, if it has one.
    /// </summary>
    private static MethodInfo ThemeChangeMethodInfo(object controlObject)
    {
        // A null object has no ThemeChanged method.
        if (controlObject == null)
        {
            return null;
        }

        // The match is on the exact signature ThemeChanged(object) among instance methods.
        // Overloads with other parameter types are ignored.
        return controlObject.GetType().GetMethod("ThemeChanged", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new Type[] { typeof(object) }, null);
    }

    /// <summary>
    /// Reads the format versions declared by a control's assembly.
    /// </summary>
    private static void GetVersionInfo(Type controlType, out C1ThemeVersion minVersion, out C1ThemeVersion currentVersion)
    {
        // When the control's assembly declares no version type or no field, both versions fall
        // back to the same value.
        minVersion = C1Theme.h;
        currentVersion = C1Theme.h;

        Type versionType = controlType.Assembly.GetType("C1.Win.Themes.ControlThemeVersion", false, false);
        // Without the version type, the fallback versions stay in place.
        if (versionType == null)
        {
            return;
        }

        // A missing field keeps its fallback.
        var fi = versionType.GetField("Min");
        if (fi != null)
        {
            minVersion = C1ThemeVersion.Parse((string)fi.GetValue(null), false, C1Theme.h);
        }

        fi = versionType.GetField("Current");
        if (fi != null)
        {
            currentVersion = C1ThemeVersion.Parse((string)fi.GetValue(null), false, C1Theme.h);
        }
    }

    /// <summary>
    /// Returns the themer of the nearest registered base type, or null.
    /// </summary>
    private static ControlThemer GetThemeProvider(object obj)
    {
        if (obj == null)
        {
            return null;
        }

        Type current = obj.GetType();
        while (true)
        {
            // The walk stops at Control, object or any abstract base. Types that only share such a
            // base with a registered type get no themer.
            if (current == null || current == typeof(Control) || current == typeof(object) || current.IsAbstract)
            {
                return null;
            }
            ControlThemer p;
            if (s_baseControlProviders.TryGetValue(current, out p))
            {
                return p;
            }
            current = current.BaseType;
        }
    }

    /// <summary>
    /// Also refreshes AssemblyName.
    /// </summary>
    private static Assembly GetOwnAssembly()
    {
        var m = Assembly.GetExecutingAssembly();

        AssemblyName = m.FullName.Split(',')[0];

        return m;
    }

    #endregion

    #region ** Events

    /// <summary>
    /// Raises the <see cref="ThemeChanging"/> event.
    /// </summary>
    /// <param name="themeName">A <see cref="String"/> containing the style name we are changing to.</param>
    protected virtual void OnThemeChanging(string themeName)
    {
        // A null delegate means no subscribers, and the event is then skipped.
        if (_themeChanging != null)
        {
            _themeChanging.Invoke(this, new ThemeEventArgs(themeName));
        }
    }

    /// <summary>
    /// Raises the <see cref="ThemeChanged"/> event.
    /// </summary>
    /// <param name="themeName">A <see cref="String"/> containing the style name we have changed to.</param>
    protected virtual void OnThemeChanged(string themeName)
    {
        if (_themeChanged != null)
        {
            _themeChanged.Invoke(this, new ThemeEventArgs(themeName));
        }
    }

    /// <summary>
    /// Raises the <see cref="ObjectThemeChanging"/> event.
    /// </summary>
    /// <param name="obj">An object on which theme will be changed.</param>
    /// <param name="themeName">A <see cref="String"/> containing the style name we will change the control's style to.</param>
    protected virtual void OnObjectThemeChanging(object obj, string themeName)
    {
        if (_objectThemeChanging != null)
        {
            _objectThemeChanging.Invoke(this, new ObjectThemeEventArgs(obj, themeName));
        }
    }

    /// <summary>
    /// Raises the <see cref="ObjectThemeChanged"/> event.
    /// </summary>
    /// <param name="obj">An object for which theme has been changed.</param>
    /// <param name="themeName">A <see cref="String"/> containing the style name we have changed the control's style to.</param>
    protected virtual void OnObjectThemeChanged(object obj, string themeName)
    {
        if (_objectThemeChanged != null)
        {
            _objectThemeChanged.Invoke(this, new ObjectThemeEventArgs(obj, themeName));
        }
    }

    /// <summary>
    /// Raises the <see cref="ObjectThemeApplying"/> event.
    /// </summary>
    /// <param name="obj">An object on which theme will be applied.</param>
    /// <param name="themeName">A <see cref="String"/> containing the style name of the theme that will be applied to the control.</param>
    protected virtual void OnObjectThemeApplying(object obj, string themeName)
    {
        if (_objectThemeApplying != null)
        {
            _objectThemeApplying.Invoke(this, new ObjectThemeEventArgs(obj, themeName));
        }
    }

    /// <summary>
    /// Raises the <see cref="ObjectThemeApplied"/> event.
    /// </summary>
    /// <param name="obj">An object for which theme has been applied.</param>
    /// <param name="themeName">A <see cref="String"/> containing the style name of the theme that has been applied to the control.</param>
    protected virtual void OnObjectThemeApplied(object obj, string themeName)
    {
        if (_objectThemeApplied != null)
        {
            _objectThemeApplied.Invoke(this, new ObjectThemeEventArgs(obj, themeName));
        }
    }

    /// <summary>
    /// Releases the unmanaged resources allocated by the component and
    /// optionally releases the managed resources.
    /// </summary>
    /// <param name="disposing">
    /// True to release both managed and unmanaged resources; False to release only
    /// unmanaged resources.
    /// </param>
    protected override void Dispose(bool disposing)
    {
        // The controller is unregistered under the shared lock, so static walks over Controllers
        // never see a disposed instance added or removed mid-iteration.
        lock (lockThemeControllers)
        {
            controllers.Remove(this);
        }
        base.Dispose(disposing);
    }

    #endregion

    #region ** Internal

    /// <summary>
    /// Null, the empty string and "(none)" all mean "no theme".
    /// </summary>
    internal static bool IsNoTheme(string style)
    {
        return string.IsNullOrEmpty(style) || style == NoTheme;
    }

    /// <summary>
    /// Only the exact "(default)" string counts.
    /// </summary>
    internal static bool IsDefaultTheme(string style)
    {
        // Only the exact "(default)" string selects default mode; the comparison is
        // case-sensitive.
        return style == DefaultThemeName;
    }

    /// <summary>
    /// Loads the themes embedded in this assembly.
    /// </summary>
    internal static void LoadBuiltinThemes()
    {
        // The whole collection is replaced, so any earlier registrations are discarded. This must
        // run before RegisterThemes.
        lock (s_themesLock)
        {
            s_themes = new ThemeHolderCollection();
            Assembly thisAssembly = Assembly.GetExecutingAssembly();
            Exception previousException = null;
            foreach (string resourceName in Utils.Utils.GetResourceNames(thisAssembly, ThemeFilesPattern))
            {
                try
                {
                    // Each resource is wrapped in a holder that reads only its name at this point.
                    BuiltinThemeHolder thi = new BuiltinThemeHolder(thisAssembly, resourceName);
                    s_themes.Add(thi);
                }
                catch (Exception ex)
                {
                    // A load failure is shown only in interactive sessions, and only once per
                    // distinct message, so a systematic error does not open one dialog per
                    // resource. Failed resources are left out of the collection.
                    if (Environment.UserInteractive)
                    {
                        if (previousException == null || previousException.Message != ex.Message)
                        {
                            previousException = ex;
                            MessageBox.Show(String.Format(Strings.CanNotLoadBuiltinTheme, resourceName, ex.Message, (ex.InnerException == null ? Strings.Null : ex.InnerException.Message)), Strings.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Unloads the loaded themes that are no longer in use.
    /// </summary>
    internal static void UnloadUnusedThemes()
    {
        lock (s_themesLock)
        {
            // Only holders that can reload, and whose theme is currently cached, are candidates
            // for unloading. Instance holders report loaded but ignore UnloadTheme, so they are
            // kept.
            foreach (ThemeHolder th in s_themes)
            {
                if (th.IsThemeLoaded() && !t(th.GetTheme(false)))
                {
                    th.UnloadTheme();
                }
            }
        }
    }

    #endregion

    #region ** Public

    /// <summary>
    /// Loads the application theme and its settings from the specified configuration.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public static void GetApplicationTheme(Configuration config, bool isDesignTime)
    {
        // The configuration entry C1ApplicationTheme selects the theme. C1ApplicationThemeSettings
        // is read only when that theme was accepted. A non-empty string returned by
        // SetApplicationTheme counts as an error message; the user is warned and the settings are
        // skipped.
        if (config != null)
        {
            KeyValueConfigurationElement elem = config.AppSettings.Settings["C1ApplicationTheme"];
            if (elem != null)
            {
                string ret = SetApplicationTheme(elem.Value, isDesignTime, false);
                if (!string.IsNullOrEmpty(ret))
                {
                    // The warning carries the rejected theme name and the reason. The registry key
                    // is passed along with it.
                    WarningForm.ShowWarning(String.Format(Strings.C1ThemeController.ApplicationThemeInvalid, elem.Value, ret), ThemeController.RegThemeCanNotBeUsedWarning);
                    return;
                }
                else
                {
                    elem = config.AppSettings.Settings["C1ApplicationThemeSettings"];
                    if (elem != null)
                    {
                        // The settings text is parsed and assigned through
                        // ApplicationThemeSettings, which re-applies the application theme when
                        // the settings differ.
                        ApplicationThemeSettings = C1ThemeSettings.FromString(elem.Value);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Gets the lock object for thread safe interaction with themes.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public static Object ThemesLock
    {
        // External code that iterates Themes should hold this lock, the same one used for
        // registration and unloading.
        get { return s_themesLock; }
    }

    /// <summary>
    /// Gets a list of available "built-in" themes that can be registered and unregistered.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public static IEnumerable<string> BuiltinThemes
    {
        // Names of the built-in themes, sorted.
        get
        {
            // Holders that are not flagged DesignTime count as built-in themes.
            return Themes.Where(x => !x.DesignTime).OrderBy(x => x.Name).Select(x => x.Name);
        }
    }

    /// <summary>
    /// Gets a list of available "user-defined" (non built-in) themes that can be loaded and unloaded.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public static IEnumerable<string> UserThemes
    {
        // Names of the user themes, sorted.
        get
        {
            var themes = Themes.Where(x => x.DesignTime);
            // The query is deferred and evaluated on enumeration.
            return themes == null
                   ? null
                   : themes.OrderBy(x => x.Name).Select(x => x.Name);
        }
    }

    /// <summary>
    /// Gets a list of ThemeHolders available for theme list.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public static ThemeHolderCollection Themes
    {
        // Callers that enumerate this should hold ThemesLock.
        get { return s_themes; }
    }

    /// <summary>
    /// Gets the list of strings representing the list of names of themes referenced from the processed project.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public static string[] UnregisteredThemes
    {
        // A copy is returned, so callers cannot change the internal list.
        get { return unregisteredThemeNames.ToArray(); }
    }

    /// <summary>
    /// This exposes the controllers lock, not the themes lock.
    /// </summary>
    internal static Object ThemesLockObject
    {
        get { return lockThemeControllers; }
    }

    /// <summary>
    /// Callers must hold ThemesLockObject while iterating.
    /// </summary>
    internal static List<ThemeController> Controllers
    {
        get { return controllers; }
    }

    /// <summary>
    /// Simple name of this assembly, set by GetOwnAssembly.
    /// </summary>
    internal static string AssemblyName { get; set; }

    /// <summary>
    /// Gets or sets the name of the theme applied to the object managed by the theme controller.
    /// </summary>
    [Browsable(true)]
    [Category("Themes")]
    [Description("C1ThemeController.Theme", "Specifies the name of the default theme for all objects on the form or user control managed by the current theme controller.")]
    [EditorAttribute("C1.Win.Themes.Design.ThemePropertyEditor", typeof(UITypeEditor))]
    public string Theme
    {
        get
        {
            return _theme;
        }
        set
        {
            // Null, empty and "(none)" are all treated as one value, so switching between them is
            // a no-op and raises no events.
            if (IsNoTheme(_theme) && IsNoTheme(value))
            {
                // nothing to do
                return;
            }
            if (IsDefaultTheme(_theme) && IsDefaultTheme(value))
            {
                // nothing to do
                return;
            }
            // ThemeChanging always fires before any field is changed.
            OnThemeChanging(value);
            if (IsNoTheme(value))
            {
                _theme = value;
                // In "(none)" mode the controller has no theme to hand out.
                _currentTheme = null;
            }
            else if (IsDefaultTheme(value))
            {
                _theme = value;
                // "(default)" takes the application theme as it is at this moment.
                _currentTheme = s_defaultApplicationTheme;
            }
            else
            {
                // FindTheme runs before _theme is assigned. An unknown name therefore throws
                // outside initialization and leaves the previous value untouched, although
                // ThemeChanging has already fired.
                _currentTheme = FindTheme(value);
                _theme = value;
            }
            OnThemeChanged(value);

            // Attached controls are refreshed only outside BeginInit/EndInit. During
            // initialization EndInitCore does the refresh.
            if (!_constructing)
            {
                this.i(false);
            }

            // Unused themes are unloaded even while initialization is in progress.
            UnloadUnusedThemes();
        }
    }

    /// <summary>
    /// Gets or sets the default theme settings for all objects managed by the theme controller.
    /// </summary>
    /// <remarks>
    /// The theme settings are used for the objects it managed which theme mode is set to
    /// "Default theme".
    /// </remarks>
    [Browsable(true)]
    [Category("Themes")]
    [Description("C1ThemeController.ThemeSettings", "Gets or sets the default theme settings for all objects on the form or user control managed by the current theme controller.")]
    public C1ThemeSettings ThemeSettings { get; set; }

    /// <summary>
    /// Used when unsiting to serialize only if non-empty value is set.
    /// </summary>
    /// <remarks>
    /// This method is called automatically by IDE.
    /// </remarks>
    protected bool ShouldSerializeThemeSettings()
    {
        // Under "(default)" the settings are never serialized, because ResetThemeSettings restores
        // them from the application settings.
        return ThemeSettings != null && !IsDefaultTheme(Theme);
    }

    /// <summary>
    /// Resets the ThemeSettings property.
    /// </summary>
    /// <remarks>
    /// This method is called automatically by IDE.
    /// </remarks>
    protected void ResetThemeSettings()
    {
        // Under "(default)" a reset restores the application settings; for any other theme the
        // controller settings are cleared.
        if (IsDefaultTheme(Theme))
        {
            // The application settings are used as the controller default in "(default)" mode.
            ThemeSettings = s_defaultApplicationThemeSettings;
        }
        else
        {
            // Outside "(default)", the controller has no default settings after a reset.
            ThemeSettings = null;
        }
    }

    #endregion

    #region ** Events

    /// <summary>
    /// Occurs when application theme is being changed.
    /// </summary>
    public static event ApplicationThemeEventHandler ApplicationThemeChanging
    {
        // The add and remove accessors are not synchronized.
        add { s_applicationThemeChanging += value; }
        remove { s_applicationThemeChanging -= value; }
    }

    /// <summary>
    /// Occurs when application theme has been changed.
    /// </summary>
    public static event ApplicationThemeEventHandler ApplicationThemeChanged
    {
        add { s_applicationThemeChanged += value; }
        remove { s_applicationThemeChanged -= value; }
    }

    /// <summary>
    /// Occurs when the value of the Theme property is about to change.
    /// </summary>
    /// <remarks>
    /// This event enables handling of the specific actions you need to perform before a
    /// refreshing action is applied to the object's theme by the theme controller or before
    /// the call to the OnStyleChanging method.
    /// </remarks>
    [Description("C1ThemeController.ThemeChanging", "Occurs before a new value is assigned to the Theme property.")]
    public event ThemeEventHandler ThemeChanging
    {
        // The instance events use plain delegate fields.
        add { _themeChanging += value; }
        remove { _themeChanging -= value; }
    }

    /// <summary>
    /// Occurs when the value of the Theme property has changed.
    /// </summary>
    /// <remarks>
    /// This event enables handling of the specific actions you need to perform after the
    /// theme controller has refreshed the object's theme.
    /// </remarks>
    [Description("C1ThemeController.ThemeChanged", "Occurs after a new value has been assigned to the Theme property.")]
    public event ThemeEventHandler ThemeChanged
    {
        add { _themeChanged += value; }
        remove { _themeChanged -= value; }
    }

    /// <summary>
    /// Occurs when the theme for an attached object is about to change.
    /// </summary>
    /// <remarks>
    /// This event enables handling of the specific actions you need to perform before a
    /// refreshing action is applied to the object's theme by the theme controller or before
    /// the call to the OnStyleChanging method of an attached object.
    /// </remarks>
    [Description("C1ThemeController.ObjectThemeChanging", "Occurs when a theme on an object managed by the current theme controller is about to be changed.")]
    public event ObjectThemeEventHandler ObjectThemeChanging
    {
        add { _objectThemeChanging += value; }
        remove { _objectThemeChanging -= value; }
    }

    /// <summary>
    /// Occurs after the theme for an attached object has been changed.
    /// </summary>
    /// <remarks>
    /// This event enables handling of the specific actions you need to perform after the
    /// theme controller has applied the theme to an attached object.
    /// </remarks>
    [Description("C1ThemeController.ObjectThemeChanged", "Occurs after a theme on an object managed by the current theme controller has been changed.")]
    public event ObjectThemeEventHandler ObjectThemeChanged
    {
        add { _objectThemeChanged += value; }
        remove { _objectThemeChanged -= value; }
    }

    /// <summary>
    /// Occurs when C1ThemeController.Theme is about to be applied to an attached object.
    /// </summary>
    /// <remarks>
    /// This event enables handling of the specific actions you need to perform before applying
    /// an actual theme to an attached object.
    /// </remarks>
    [Description("C1ThemeController.ObjectThemeApplying", "Occurs when a theme is about to be applied to an object managed by the current theme controller.")]
    public event ObjectThemeEventHandler ObjectThemeApplying
    {
        add { _objectThemeApplying += value; }
        remove { _objectThemeApplying -= value; }
    }

    /// <summary>
    /// Occurs after C1ThemeController.Theme has been applied to an attached object.
    /// </summary>
    /// <remarks>
    /// This event enables handling of the specific actions you need to perform after applying
    /// an actual theme to an attached object.
    /// </remarks>
    [Description("C1ThemeController.ObjectThemeApplied", "Occurs after a theme has been applied to an object managed by the current theme controller.")]
    public event ObjectThemeEventHandler ObjectThemeApplied
    {
        add { _objectThemeApplied += value; }
        remove { _objectThemeApplied -= value; }
    }

    #endregion

    #region ** Static

    /// <summary>
    /// Gets the theme with the specified name.
    /// </summary>
    /// <param name="themeName">Name of the theme to get.</param>
    /// <param name="throwException">Set to true to trow exception when appropriate theme is not found.</param>
    /// <returns>The theme with the specified name if found; otherwise, null (Nothing in VB).</returns>
    public static C1Theme GetThemeByName(string themeName, bool throwException)
    {
        lock (s_themesLock)
        {
            ThemeHolder theme;
            // A found theme is returned even if it is loaded lazily. For a built-in holder it may
            // still be null if the resource cannot be opened.
            if (s_themes.TryGetValue(themeName, out theme))
            {
                return theme.GetTheme(ThemeController.UpdateReferencesFromBuiltin);
            }
        }

        // The lookup is done under the lock, but the miss handling below runs outside it.
        if (throwException)
        {
            throw new Exception(String.Format(Strings.C1ThemeController.ThemeNotFound, themeName));
        }

        // Names that were looked up but not found are collected, once each, for
        // UnregisteredThemes. RegisterTheme removes a name when it is registered later.
        if (!unregisteredThemeNames.Contains(themeName))
        {
            unregisteredThemeNames.Add(themeName);
        }
        return null;
    }

    /// <summary>
    /// This is passed to every theme lookup.
    /// </summary>
    internal static bool UpdateReferencesFromBuiltin { get; set; }

    /// <summary>
    /// Gets an array of names of the available themes.
    /// </summary>
    /// <returns>An array of names of the available themes.</returns>
    public static string[] GetThemes()
    {
        lock (s_themesLock)
        {
            // The names are returned sorted, independent of registration order.
            List<string> reply = new List<string>(s_themes.Count);
            for (int i = 0; i < s_themes.Count; i++)
            {
                // Names are read by index inside the lock.
                reply.Add(s_themes[i].Name);
            }
            reply.Sort();
            return reply.ToArray();
        }
    }

    /// <summary>
    /// Registers a theme from the stream containing theme data.
    /// </summary>
    /// <param name="stream">The stream containing theme data.</param>
    /// <param name="format">Theme file format.</param>
    /// <returns>The registered theme name.</returns>
    public static string RegisterTheme(System.IO.Stream stream, C1ThemeFormat format)
    {
        // The stream is read fully by Load before the name is checked, so an invalid stream fails
        // here, before anything is registered.
        C1Theme theme = new C1Theme();
        theme.Load(stream, format);

        // A theme must carry a name, because the name is the collection key. Registering the same
        // name twice throws instead of replacing the theme.
        if (string.IsNullOrEmpty(theme.Name))
        {
            throw new Exception(Strings.C1ThemeController.ThemeNameIsEmpty);
        }

        lock (s_themesLock)
        {
            // The duplicate check and the add happen inside one lock, so concurrent registrations
            // of the same name cannot both succeed.
            if (s_themes.Contains(theme.Name))
            {
                throw new Exception(String.Format(Strings.C1ThemeController.ThemeAlreadyRegistered, theme.Name));
            }
            s_themes.Add(new InstanceThemeHolder(theme));
            // A name registered late is no longer reported as unregistered.
            if (unregisteredThemeNames.Contains(theme.Name))
            {
                unregisteredThemeNames.Remove(theme.Name);
            }
        }
        return theme.Name;
    }

    /// <summary>
    /// Registers a theme form the stream containing theme data.
    /// </summary>
    /// <param name="stream">The stream containing theme data.</param>
    /// <returns>The registered theme name.</returns>
    public static string RegisterTheme(System.IO.Stream stream)
    {
        // Streams without an explicit format are read as XML.
        return RegisterTheme(stream, C1ThemeFormat.Xml);
    }

    /// <summary>
    /// Registers a theme from the specified theme file.
    /// </summary>
    /// <param name="fileName">The full name of the theme file which the theme is saved to / loaded from.</param>
    /// <returns>The registered theme name.</returns>
    public static string RegisterTheme(string fileName)
    {
        // FileShare.Read lets other readers keep the file open during the load. The format is
        // chosen from the file name.
        using (System.IO.FileStream stream = new System.IO.FileStream(fileName, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read))
        {
            // The theme is registered under its internal name, not the file name.
            return RegisterTheme(stream, Utils.Utils.GetThemeFormat(fileName));
        }
    }

    /// <summary>
    /// Registers all themes avaliable as embedded resources in the assembly (*.c1theme files).
    /// </summary>
    /// <param name="assembly">The assembly from which embedded themes will be registered.</param>
    public static string[] RegisterThemes(Assembly assembly)
    {
        lock (s_themesLock)
        {
            List<string> reply = new List<string>();
            // Each embedded theme resource is tried separately.
            foreach (string resourceName in Utils.Utils.GetResourceNames(assembly, ThemeFilesPattern))
            {
                try
                {
                    BuiltinThemeHolder th = new BuiltinThemeHolder(assembly, resourceName);
                    // An already-registered name is skipped silently, so the first registration of
                    // a name wins. Resources that fail to load are ignored.
                    if (!IsThemeRegistered(th.Name))
                    {
                        s_themes.Add(th);
                    }
                }
                catch
                {
                    // ignore any exceptions during registering themes from theme file
                }
            }

            // Newly added names are not collected into this array.
            return reply.ToArray();
        }
    }

    /// <summary>
    /// Gets a value indicating whether theme with a specified name exists.
    /// </summary>
    /// <param name="themeName">The name of the theme to get.</param>
    /// <returns>true if theme with the specified name was found, false otherwise.</returns>
    public static bool IsThemeRegistered(string themeName)
    {
        // This check takes the same lock as registration.
        lock (s_themesLock)
        {
            return s_themes.Contains(themeName);
        }
    }

    /// <summary>
    /// Gets a value indicating wether specified object suports theme changing.
    /// </summary>
    /// <param name="obj">The object to check.</param>
    /// <returns>true if the object supports theme changing, false otherwise.</returns>
    public static bool IsObjectThemeable(object obj)
    {
        // A null object is never themeable.
        if (obj == null)
        {
            // Null objects fail fast.
            return false;
        }

        // An object counts as themeable if it has an instance method ThemeChanged(object), public
        // or not. Otherwise it counts if it derives from one of the standard types in
        // s_baseControlProviders.
        if (ThemeChangeMethodInfo(obj) != null)
        {
            return true;
        }

        if (GetThemeProvider(obj) != null)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Applies a theme to the specified object.
    /// </summary>
    /// <param name="obj">The object which will have the specified theme applied.</param>
    /// <param name="theme">The theme to apply.</param>
    /// <returns>true if the object's theme was changed, false otherwise.</returns>
    public static bool ApplyThemeToObject(object obj, C1Theme theme)
    {
        if (obj == null)
        {
            // A null object is never themed.
            return false;
        }

        var ithemeable = obj as IC1Themeable;
        // Objects that do not implement IC1Themeable skip these checks entirely.
        if (ithemeable != null)
        {
            // IC1Themeable objects can refuse the theme before and after OnThemeChanging.
            // OnThemeChanging itself may switch AllowThemeChange off, which is why the flag is
            // checked a second time.
            if (!ithemeable.AllowThemeChange)
            {
                return false;
            }
            ithemeable.OnThemeChanging(theme != null ? theme.Name : null);
            if (!ithemeable.AllowThemeChange)
            {
                return false;
            }
        }

        var changeThemeMethod = ThemeChangeMethodInfo(obj);
        if (changeThemeMethod != null)
        {
            C1ThemeVersion minThemeVersion, thisAssemblyVersion;
            GetVersionInfo(changeThemeMethod.DeclaringType, out minThemeVersion, out thisAssemblyVersion);

            // The control's assembly may declare a minimum and a current theme format version
            // through a ControlThemeVersion type. If the minimum is newer than what this assembly
            // supports, or the control's current format is older by major or minor version, a
            // warning is shown and the theme is not applied. The warning key includes the control
            // type name, so the warning is tracked per type.
            if (minThemeVersion.FormatVersion > C1.Win.Themes.C1Theme.g.FormatVersion)
            {
                WarningForm.ShowWarning(String.Format(Strings.C1ThemeController.NewerC1ThemesVersionRequired, AssemblyName, "5.0", AssemblyName), ThemeController.VersionWarningKey + obj.GetType().Name);
                // Returning false reports that the theme was not applied; ObjectThemeApplied is
                // still raised by ApplyTheme.
                return false;
            }
            if (thisAssemblyVersion.FormatVersion.Major < C1.Win.Themes.C1Theme.g.FormatVersion.Major
                || thisAssemblyVersion.FormatVersion.Major == C1.Win.Themes.C1Theme.g.FormatVersion.Major
                && thisAssemblyVersion.FormatVersion.Minor < C1.Win.Themes.C1Theme.g.FormatVersion.Minor)
            {
                WarningForm.ShowWarning(String.Format(Strings.C1ThemeController.OldestC1ThemesVersionRequired, AssemblyName, "5.0", obj.GetType().Assembly.GetName().Name, thisAssemblyVersion.AssemblyVersion), ThemeController.VersionWarningKey + obj.GetType().Name);
                return false;
            }
            // The theme, or null to clear it, is passed as the single argument of the control's
            // own ThemeChanged method. Exceptions from it surface wrapped in
            // TargetInvocationException.
            changeThemeMethod.Invoke(obj, new object[] { theme });

            if (ithemeable != null)
            {
                ithemeable.OnThemeChanged(theme != null ? theme.Name : null);
            }
            // For IC1Themeable objects, OnThemeChanged is called only after a successful apply, on
            // both the method path and the themer path.
            return true;
        }

        // A control's own ThemeChanged method takes precedence. The built-in themers are used only
        // for controls without one.
        var provider = GetThemeProvider(obj);
        if (provider == null)
        {
            // Objects with neither a method nor a themer are left unchanged.
            return false;
        }

        provider.ThemeChanged(obj, theme);

        if (ithemeable != null)
        {
            ithemeable.OnThemeChanged(theme != null ? theme.Name : null);
        }
        return true;
    }

    /// <summary>
    /// Applies a theme to the specified control and its child controls.
    /// </summary>
    public static void ApplyThemeToControlTree(
        Control root, C1Theme theme, // mandatory arguments
        Predicate<Control> applyThemeToSubTree = null, bool applyToChildren = false) // optional arguments
    {
        Action<Control> applyTheme = null;
        applyTheme = (ctrl) =>
        {
            // Null children are skipped.
            if (ctrl == null)
            {
                return;
            }
            // If the predicate rejects a control, that control is left unthemed. Its children are
            // still visited only when applyToChildren is true; otherwise the whole subtree is
            // skipped.
            if (applyThemeToSubTree != null)
            {
                if (!applyThemeToSubTree(ctrl))
                {
                    if (applyToChildren)
                    {
                        foreach (Control child in ctrl.Controls)
                        {
                            applyTheme(child);
                        }
                    }
                    return;
                }
            }

            if (IsObjectThemeable(ctrl))
            {
                // Unthemeable controls are skipped, but their children are still visited.
                ApplyThemeToObject(ctrl, theme);
            }

            foreach (Control child in ctrl.Controls)
            {
                applyTheme(child);
            }
        };
        // The recursion goes depth-first from the root; a null root does nothing.
        applyTheme(root);
    }

    /// <summary>
    /// Gets or sets the default theme applied for all opened Forms.
    /// </summary>
    /// <remarks>
    /// The controller cannot get notified when Forms are opened. So you may have Forms
    /// which are opened before controller's creation. They will not have the theme applied.
    /// So at some point you should call <see cref="ApplyThemeToControlTree"/> with the
    /// application themed root control (if you have one) to apply theme to all open Forms.
    /// </remarks>
    public static string ApplicationTheme
    {
        get { return s_applicationTheme; }
        set
        {
            // The settings are cleared first, so a new application theme starts with its own
            // defaults instead of the previous theme's settings.
            s_defaultApplicationThemeSettings = null;
            // The value is applied in runtime mode, with notification enabled.
            SetApplicationTheme(value, false, true);
        }
    }

    /// <summary>
    /// Gets or sets the theme settings applied for ApplicationTheme.
    /// </summary>
    /// <remarks>
    /// The theme settings are used together with <see cref="ApplicationTheme"/>.
    /// </remarks>
    public static C1ThemeSettings ApplicationThemeSettings
    {
        // Plain read of the shared field.
        get
        {
            return s_defaultApplicationThemeSettings;
        }
        set
        {
            // The settings are applied only when they actually change. From a null start, any
            // value, including null, goes through and re-applies the application theme.
            if (s_defaultApplicationThemeSettings == null || !s_defaultApplicationThemeSettings.Equals(value))
            {
                s_defaultApplicationThemeSettings = value;
                // Re-setting the same ApplicationTheme name passes the new settings on. Under "no
                // theme" they are only stored.
                if (!IsNoTheme(ApplicationTheme))
                {
                    SetApplicationTheme(ApplicationTheme, false, true);
                }
            }
        }
    }

    #endregion

    #region ** ISupportInitialize

    /// <summary>
    /// Marks the start of designer initialization.
    /// </summary>
    void ISupportInitialize.BeginInit()
    {
        this.BeginInitCore();
    }

    /// <summary>
    /// Ends initialization and themes the attached controls.
    /// </summary>
    void ISupportInitialize.EndInit()
    {
        this.EndInitCore();
    }

    #endregion

    /// <summary>
    /// Holds a theme registered in the theme controller.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public abstract class ThemeHolder
    {
        /// <summary>
        /// Gets the name of the theme.
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// Specifies whether a theme is an embedded theme or a extra theme.
        /// </summary>
        public bool DesignTime { get; set; }
        /// <summary>
        /// Gets a value indicating whether theme is loaded.
        /// </summary>
        /// <returns>true if theme is loaded, false otherwise.</returns>
        public abstract bool IsThemeLoaded();
        /// <summary>
        /// Returns the referenced theme.
        /// </summary>
        /// <param name="updateReferencesFromBuiltin">true if all built-in theme references are to be updated with the current theme values, false otherwise.</param>
        /// <returns>The referenced theme.</returns>
        public abstract C1Theme GetTheme(bool updateReferencesFromBuiltin = false);
        /// <summary>
        /// Unloads a theme.
        /// </summary>
        public abstract void UnloadTheme();
    }

    /// <summary>
    /// Holds a theme that lives in a manifest resource.
    /// </summary>
    internal class BuiltinThemeHolder : ThemeHolder
    {
        /// <summary>
        /// Null until the first successful load.
        /// </summary>
        private C1Theme _theme;

        /// <summary>
        /// The assembly that holds the resource.
        /// </summary>
        public Assembly Assembly;
        /// <summary>
        /// The manifest resource name of the theme.
        /// </summary>
        public string ResourceName;

        /// <summary>
        /// A holder reads only the name at construction. The full theme is parsed on demand by
        /// GetTheme.
        /// </summary>
        public BuiltinThemeHolder(Assembly themeAssembly, string themeResourceName)
        {
            Assembly = themeAssembly;
            // The assembly and resource name are kept for later reloads.
            ResourceName = themeResourceName;

            Stream stream = Assembly.GetManifestResourceStream(ResourceName);
            if (stream != null)
            {
                // The theme name is read here, at construction, so the holder can be keyed in
                // ThemeHolderCollection before any theme is loaded. If the resource stream is
                // null, Name stays null.
                try
                {
                    Name = C1Theme.GetThemeName(stream, Format());
                }
                finally
                {
                    stream.Dispose();
                }
            }
        }

        /// <summary>
        /// The format is chosen from the resource name.
        /// </summary>
        private C1ThemeFormat Format()
        {
            return C1.Win.Themes.Utils.Utils.GetThemeFormat(ResourceName);
        }

        public override bool IsThemeLoaded()
        {
            // A built-in theme counts as loaded only while it is cached.
            return _theme != null;
        }

        public override C1Theme GetTheme(bool updateReferencesFromBuiltin = false)
        {
            // The theme is loaded lazily on first request and cached until UnloadTheme clears it,
            // so a built-in theme costs only its name until a control needs it. If the resource
            // stream is null, this returns null and a later call tries to load it again.
            if (_theme == null)
            {
                Stream stream = Assembly.GetManifestResourceStream(ResourceName);
                if (stream != null)
                {
                    try
                    {
                        C1Theme theme = new C1Theme();

                        theme.Load(stream, Format());
                        _theme = theme;
                    }
                    finally
                    {
                        // Disposal happens whether or not Load succeeds. On failure, _theme stays
                        // null.
                        stream.Dispose();
                    }
                }
            }
            return _theme;
        }

        public override void UnloadTheme()
        {
            // Dropping the cache makes the next GetTheme call parse the resource again.
            _theme = null;
        }
    }

    /// <summary>
    /// Holds a theme that was registered from code.
    /// </summary>
    internal class InstanceThemeHolder : ThemeHolder
    {
        /// <summary>
        /// Never null after construction.
        /// </summary>
        private C1Theme _theme;
        public InstanceThemeHolder(C1Theme theme)
        {
            _theme = theme;
            Name = _theme.Name;
        }
        /// <summary>
        /// An instance holder wraps a theme registered from a stream or file. It has no source to
        /// reload from, so it always reports itself as loaded and UnloadTheme does nothing.
        /// </summary>
        public override bool IsThemeLoaded()
        {
            return true;
        }

        public override C1Theme GetTheme(bool updateReferencesFromBuiltin = false)
        {
            return _theme;
        }

        /// <summary>
        /// This is left empty on purpose. Dropping the only reference would lose a theme that
        /// cannot be reloaded from a resource.
        /// </summary>
        public override void UnloadTheme()
        {
        }
    }

    /// <summary>
    /// Represents the collection of <see cref="ThemeHolder"/> elements.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class ThemeHolderCollection : KeyedCollection<string, ThemeHolder>
    {
        /// <summary>
        /// Gets the key for the specified theme holder.
        /// </summary>
        /// <param name="item">The <see cref="ThemeHolder"/> to get the key for.</param>
        /// <returns>The key for the specified <see cref="ThemeHolder"/>.</returns>
        protected override string GetKeyForItem(ThemeHolder item)
        {
            // The theme name is the key, so two holders with the same name cannot coexist. Add
            // throws on a duplicate.
            return item.Name;
        }

        /// <summary>
        /// Finds theme holder with the specific name.
        /// </summary>
        /// <param name="key">The name of the required theme holder.</param>
        /// <param name="value">The referenced <see cref="ThemeHolder"/> when function returns a true. 
        /// In case of failure returns null.</param>
        /// <returns>true if the <see cref="ThemeHolderCollection"/> contains an element with the specific key; otherwise, false.</returns>
        /// <exception cref="ArgumentNullException">key is null.</exception>
        public bool TryGetValue(string key, out ThemeHolder value)
        {
            // KeyedCollection creates its lookup dictionary lazily, only after the first item is
            // added. Until then Dictionary is null and every lookup reports "not found".
            if (base.Dictionary == null)
            {
                value = null;
                return false;
            }
            return base.Dictionary.TryGetValue(key, out value);
        }
    }

    /// <summary>
    /// The class holds a reference to Themeable control and some format strings to be applied to the control.
    /// </summary>
    private class ControlEntry
    {

        /// <summary>
        /// The control is held weakly, so a controller does not keep disposed forms alive. Once
        /// collected, Control returns null and the entry no longer matches any live control.
        /// </summary>
        WeakReference _controlObjectWeakReference;

        /// <summary>
        /// The control to be theme-changed.
        /// </summary>
        public object Control
        {
            get
            {
                // IsAlive and Target are read separately, so Target may still become null between
                // the two reads. Callers get null in that case too.
                return _controlObjectWeakReference.IsAlive ? _controlObjectWeakReference.Target : null;
            }
            set
            {
                // Each assignment replaces the weak reference with a new one.
                _controlObjectWeakReference = new WeakReference(value, false);
            }
        }

        /// <summary>
        /// The theme name.
        /// </summary>
        public string ThemeName { get; set; }

        /// <summary>
        /// The theme settings.
        /// </summary>
        public C1ThemeSettings Settings { get; set; }

        /// <summary>
        /// The actual theme to be applied.
        /// </summary>
        public C1Theme Theme2 { get; set; }

    }

    /// <summary>
    /// Applies theme values to a kind of standard control.
    /// </summary>
    private abstract class ControlThemer
    {
        /// <summary>
        /// Applies the theme, or clears it when theme is null.
        /// </summary>
        public abstract void ThemeChanged(object obj, C1.Win.Themes.C1Theme theme);

        /// <summary>
        /// Invokes the Reset method of the specified property, if the control has one.
        /// </summary>
        /// <param name="controlObject">The control's object.</param>
        /// <param name="methodName">The property's name.</param>
        public void ResetProperty(Control controlObject, string methodName)
        {
            // The Reset method is found by naming convention, public or not, so properties whose
            // default is not a fixed value are restored the way the designer would restore them.
            // If there is no such method, nothing happens.
            var mi = controlObject.GetType().GetMethod("Reset" + methodName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            // If the Reset method is missing, the property is left as it is.
            if (mi != null)
            {
                mi.Invoke(controlObject, null);
            }
        }

        /// <summary>
        /// Removes the control's information about themes.
        /// </summary>
        /// <param name="cont">The control from which the information about themes 
        /// will be removed.</param>
        protected virtual void ResetColors(Control cont)
        {
            // Only the colors are reset here. Themers that also set images, fonts or
            // control-specific colors extend this in their overrides.
            if (cont != null)
            {
                cont.ResetForeColor();
                cont.ResetBackColor();
            }
        }
    }

    /// <summary>
    /// This themer serves Panel, UserControl, SplitContainer, Form and GroupBox. It also keeps
    /// per-control font states so the original font can be restored later.
    /// </summary>
    private class ContainerThemer : ControlThemer
    {
        /// <summary>
        /// Absolute theme keys for containers.
        /// </summary>
        const string bgColor = @"WinForms\Containers\BackColor";
        const string fgColor = @"WinForms\Containers\ForeColor";
        const string fontKey = @"WinForms\Containers\Font";
        const string bgImage = @"WinForms\Containers\BackgroundImage";
        const string bgImgLayout = @"WinForms\Containers\BackgroundImageLayout";
        /// <summary>
        /// This list is per themer instance, which is shared by all containers.
        /// </summary>
        FontStateList fontStateList = new FontStateList();

        /// <summary>
        /// A single instance is shared, so its font list spans every container in the process.
        /// </summary>
        public static readonly ContainerThemer Instance = new ContainerThemer();

        public override void ThemeChanged(object obj, C1.Win.Themes.C1Theme theme)
        {
            Control control = obj as Control;
            // Non-Control objects are ignored.
            if (control == null)
            {
                return;
            }
            // The font state is looked up before the null-theme branch. ResetColors then restores
            // the original font from the same list.
            FontState state = fontStateList[control];

            // Only colors, images and the font are restored here.
            if (theme == null)
            {
                this.ResetColors(control);
                return;
            }

            // Each property is set in its own try block, so one failing value, such as a missing
            // image, does not stop the rest of the theme from being applied.
            try { control.BackColor = theme.GetColor(bgColor, SystemColors.Control); }
            catch { }
            // ControlText is the fallback text color.
            try { control.ForeColor = theme.GetColor(fgColor, SystemColors.ControlText); }
            catch { }
            // A missing image yields null, clearing any previous background image.
            try { control.BackgroundImage = theme.GetImage(bgImage); }
            catch { }
            // Tile is the WinForms default layout and is used whenever the theme has no value.
            try { control.BackgroundImageLayout = theme.GetEnum<ImageLayout>(bgImgLayout, ImageLayout.Tile); }
            catch { }
            try
            {
                // The original font is captured only the first time a theme font is applied, so
                // later theme switches do not record a themed font as "original". If the new theme
                // has no font, the original is restored and the record dropped.
                if (theme.HasValue(fontKey))
                {
                    if (state == null)
                    {
                        // The returned state is not needed here; it is found again through the
                        // indexer.
                        fontStateList.Add2(control);
                    }
                    // The theme font is applied only after the original font has been saved.
                    control.Font = theme.GetFont(fontKey);
                }
                else if (state != null)
                {
                    // The original font is restored when the new theme has no font.
                    fontStateList.Remove(state);
                }
            }
            catch { }
        }

        /// <summary>
        /// Background image and layout go back to the WinForms defaults, null and Tile. The font is
        /// restored, and its record dropped, if a theme font was applied.
        /// </summary>
        protected override void ResetColors(Control control)
        {
            base.ResetColors(control);
            // A null control is ignored.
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

                // The original font is restored only if a theme font was applied.
                FontState info = fontStateList[control];
                if (info != null)
                {
                    fontStateList.Remove(info);
                }
            }
        }

    }

    /// <summary>
    /// Remembers the font of a control before a theme font is applied.
    /// </summary>
    private class FontState
    {
        private WeakReference _weakReferenceControl;
        /// <summary>
        /// Stays null when the font was default.
        /// </summary>
        private Font _font = null;
        /// <summary>
        /// This is true when the font was inherited or default at capture time.
        /// </summary>
        private bool _intrinsicDefaultFont = false;

        /// <summary>
        /// Captures the current font, or just the fact that it is default.
        /// </summary>
        public FontState(Control control)
        {
            _weakReferenceControl = new WeakReference(control, false);
            // ShouldSerializeFont returning false means the font is inherited or default. It is
            // then restored with ResetFont, so it keeps following the parent, instead of being
            // pinned to a copied value.
            this.IsDefaultFont = this.HasDefaultFont(control);
            // A font that was set explicitly is saved as is.
            if (!this.IsDefaultFont)
            {
                this.OriginalFont = control.Font;
            }
        }

        /// <summary>
        /// Returns null once the control has been collected.
        /// </summary>
        public Control Control
        {
            get
            {
                if (_weakReferenceControl.IsAlive)
                {
                    return _weakReferenceControl.Target as Control;
                }
                // When the control has been collected, the saved font reference is dropped along
                // with it.
                this.OriginalFont = null;
                return null;
            }
        }

        /// <summary>
        /// The font captured before theming, or null.
        /// </summary>
        public Font OriginalFont
        {
            get { return _font; }
            set { _font = value; }
        }

        /// <summary>
        /// True when ResetFont should be used to restore the font.
        /// </summary>
        public bool IsDefaultFont
        {
            get { return _intrinsicDefaultFont; }
            set { _intrinsicDefaultFont = value; }
        }

        /// <summary>
        /// True when the font is not explicitly set.
        /// </summary>
        private bool HasDefaultFont(Control cont)
        {
            // Only non-public instance methods are searched for ShouldSerializeFont.
            var method = cont.GetType().GetMethod("ShouldSerializeFont", BindingFlags.NonPublic | BindingFlags.Instance);
            if (method != null)
            {
                // The result is cast to bool and read as the designer's "is explicitly set" flag.
                var shouldSerialize = method.Invoke(cont, null);
                if ((bool)shouldSerialize)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// If the control has already been collected, Control returns null.
        /// </summary>
        public void RestoreFont()
        {
            if (this.IsDefaultFont)
            {
                this.Control.ResetFont();
            }
            else
            {
                this.Control.Font = this.OriginalFont;
            }
            this.OriginalFont = null;
        }
    }

    /// <summary>
    /// Keeps the font states of the themed controls.
    /// </summary>
    private class FontStateList
    {
        /// <summary>
        /// Holds one state per themed control.
        /// </summary>
        private List<FontState> fontStates;

        public FontStateList()
        {
            fontStates = new List<FontState>();
        }

        /// <summary>
        /// Returns the state for a live control, or null.
        /// </summary>
        public FontState this[Control control]
        {
            get
            {
                // Entries for collected or disposed controls are purged on every lookup, so the
                // list does not grow with closed forms.
                this.RemoveDeadEntries();
                for (int i = fontStates.Count - 1; i >= 0; i--)
                {
                    // This compares against each stored control.
                    if (fontStates[i].Control.Equals(control))
                    {
                        return fontStates[i];
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Captures the current font state of the control.
        /// </summary>
        public FontState Add2(Control control)
        {
            FontState state = new FontState(control);
            // No duplicate check is done here; callers add an entry only when the indexer returned
            // null.
            fontStates.Add(state);
            return state;
        }

        /// <summary>
        /// Disposed controls are treated like collected ones and removed.
        /// </summary>
        public void RemoveDeadEntries()
        {
            for (int i = fontStates.Count - 1; i >= 0; i--)
            {
                Control cont = fontStates[i].Control;
                if (cont == null || cont.IsDisposed)
                {
                    fontStates.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// Restores the font, then forgets the state.
        /// </summary>
        public void Remove(FontState state)
        {
            // Removing an entry always restores the control's font first.
            state.RestoreFont();
            fontStates.Remove(state);
        }
    }

    /// <summary>
    /// This themer serves text, list, combo, up-down and masked editors. It themes only the
    /// background and text colors.
    /// </summary>
    private class EditorThemer : ControlThemer
    {
        /// <summary>
        /// Absolute theme keys for editors.
        /// </summary>
        const string bgColor = @"WinForms\Editors\BackColor";
        const string fgColor = @"WinForms\Editors\ForeColor";

        /// <summary>
        /// A single instance is shared by all editors.
        /// </summary>
        public static readonly EditorThemer Instance = new EditorThemer();

        public override void ThemeChanged(object obj, C1.Win.Themes.C1Theme theme)
        {
            // A non-Control object is ignored.
            Control control = obj as Control;
            if (control == null)
            {
                return;
            }

            // Clearing an editor resets its colors.
            if (theme == null)
            {
                ResetColors(control);
                return;
            }

            // BackColor is reset before comparing, so the comparison is against the control's
            // natural color rather than a previous theme color.
            control.ResetBackColor();
            if (theme.HasValue(bgColor))
            {
                // A transparent theme color is turned into Empty, which makes the control fall
                // back to its default background.
                Color backColor = Utils.Utils.EmptyIfTransparent(theme.GetColor(bgColor));
                if (control.BackColor.ToArgb() != backColor.ToArgb())
                {
                    TextBoxBase cont = obj as TextBoxBase;
                    // A read-only TextBoxBase keeps its natural read-only background when the
                    // theme color is plain Window. Assigning it explicitly would make the
                    // read-only box look editable.
                    if (cont == null || !cont.ReadOnly || SystemColors.Window.ToArgb() != backColor.ToArgb())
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
            // The foreground color falls back to WindowText when the theme lacks it, the usual
            // text color of editor controls.
            try { control.ForeColor = theme.GetColor(fgColor, SystemColors.WindowText); }
            catch { }
        }
    }

    /// <summary>
    /// Key names are joined to a per-control prefix, so one implementation serves all three button
    /// kinds.
    /// </summary>
    private abstract class ButtonThemerBase : ControlThemer
    {
        /// <summary>
        /// Relative key names; the prefix is added in ThemeChanged.
        /// </summary>
        const string useVisualStyleBackColor = @"UseVisualStyleBackColor";
        const string bgColor = @"BackColor";
        const string fgColor = @"ForeColor";
        const string bgImage = @"BackgroundImage";
        const string bgImgLayout = @"BackgroundImageLayout";
        const string flatBorderColor = @"FlatAppearance\BorderColor";
        const string flatBorderSize = @"FlatAppearance\BorderSize";
        const string flatCheckedBgColor = @"FlatAppearance\CheckedBackColor";
        const string flatMouseDownColor = @"FlatAppearance\MouseDownBackColor";
        const string flatMouseOverColor = @"FlatAppearance\MouseOverBackColor";

        /// <summary>
        /// Returns the key prefix for this button kind.
        /// </summary>
        protected abstract string GetKeyPrefix();

        public override void ThemeChanged(object obj, C1.Win.Themes.C1Theme theme)
        {
            // Only ButtonBase-derived controls are handled by this themer.
            ButtonBase control = obj as ButtonBase;
            if (control == null)
            {
                return;
            }

            // Clearing a button resets its colors and flat appearance.
            if (theme == null)
            {
                this.ResetColors(control);
                return;
            }

            string prefix = GetKeyPrefix();

            // System flat style draws through the OS and ignores the colors and flat appearance
            // set below, so it is switched to Standard first. Resetting the theme does not switch
            // it back.
            if (control.FlatStyle == FlatStyle.System)
            {
                control.FlatStyle = FlatStyle.Standard;
            }
            try { control.BackColor = theme.GetColor(prefix + bgColor, SystemColors.Control); }
            catch { }
            // UseVisualStyleBackColor is set after BackColor. Assigning BackColor clears that
            // flag, so setting it first would be undone.
            try { control.UseVisualStyleBackColor = theme.GetBool(prefix + useVisualStyleBackColor, false); }
            catch { }
            try { control.ForeColor = theme.GetColor(prefix + fgColor, SystemColors.ControlText); }
            catch { }
            // A missing image clears any previous background image.
            try { control.BackgroundImage = theme.GetImage(prefix + bgImage); }
            catch { }
            try { control.BackgroundImageLayout = theme.GetEnum<ImageLayout>(prefix + bgImgLayout, ImageLayout.Tile); }
            catch { }
            try { control.FlatAppearance.BorderColor = theme.GetColor(prefix + flatBorderColor, Color.Empty); }
            catch { }
            // A border size of 1 is used when the theme has no value, the WinForms default.
            try { control.FlatAppearance.BorderSize = theme.GetInt(prefix + flatBorderSize, 1); }
            catch { }
            try { control.FlatAppearance.CheckedBackColor = theme.GetColor(prefix + flatCheckedBgColor, Color.Empty); }
            catch { }
            try { control.FlatAppearance.MouseDownBackColor = theme.GetColor(prefix + flatMouseDownColor, Color.Empty); }
            catch { }
            try { control.FlatAppearance.MouseOverBackColor = theme.GetColor(prefix + flatMouseOverColor, Color.Empty); }
            catch { }
        }

        /// <summary>
        /// Restores the flat appearance along with the colors.
        /// </summary>
        protected override void ResetColors(Control control)
        {
            base.ResetColors(control);
            ButtonBase cont = control as ButtonBase;
            // Only ButtonBase controls have a flat appearance to reset.
            if (cont != null)
            {
                cont.BackgroundImage = null;
                cont.BackgroundImageLayout = ImageLayout.Tile;
                // The flat appearance values are restored to the same defaults that ThemeChanged
                // uses when a theme lacks a key, so clearing and applying a theme stay symmetric.
                cont.FlatAppearance.BorderColor = Color.Empty;
                cont.FlatAppearance.BorderSize = 1;
                cont.FlatAppearance.CheckedBackColor = Color.Empty;
                cont.FlatAppearance.MouseDownBackColor = Color.Empty;
                cont.FlatAppearance.MouseOverBackColor = Color.Empty;
            }
        }
    }

    /// <summary>
    /// This instance is registered for Button in s_baseControlProviders.
    /// </summary>
    private class ButtonThemer : ButtonThemerBase
    {
        protected override string GetKeyPrefix()
        {
            // The prefixes differ per button kind, so buttons, radio buttons and check boxes can
            // be styled separately while sharing one implementation.
            return @"WinForms\Buttons\Button\";
        }

        /// <summary>
        /// A single instance is shared by all buttons.
        /// </summary>
        public static readonly ButtonThemer Instance = new ButtonThemer();
    }

    /// <summary>
    /// Handles radio buttons.
    /// </summary>
    private class RadioButtonThemer : ButtonThemerBase
    {
        protected override string GetKeyPrefix()
        {
            return @"WinForms\Buttons\RadioButton\";
        }

        /// <summary>
        /// A single instance is shared by all radio buttons.
        /// </summary>
        public static readonly RadioButtonThemer Instance = new RadioButtonThemer();
    }

    /// <summary>
    /// Handles check boxes.
    /// </summary>
    private class CheckBoxThemer : ButtonThemerBase
    {
        protected override string GetKeyPrefix()
        {
            return @"WinForms\Buttons\CheckBox\";
        }

        /// <summary>
        /// A single instance is shared by all check boxes.
        /// </summary>
        public static readonly CheckBoxThemer Instance = new CheckBoxThemer();
    }

    /// <summary>
    /// Handles labels.
    /// </summary>
    private class LabelThemer : ControlThemer
    {
        /// <summary>
        /// Absolute theme keys for labels.
        /// </summary>
        const string bgColor = @"WinForms\Labels\BackColor";
        const string fgColor = @"WinForms\Labels\ForeColor";

        /// <summary>
        /// A single instance is shared by all labels.
        /// </summary>
        public static readonly LabelThemer Instance = new LabelThemer();

        public override void ThemeChanged(object obj, C1.Win.Themes.C1Theme theme)
        {
            Label control = obj as Label;
            // Only Label-derived controls are handled by this themer.
            if (control == null)
            {
                return;
            }

            // Clearing a label resets its colors to inherited values.
            if (theme == null)
            {
                this.ResetColors(control);
                return;
            }

            // Empty colors as fallbacks let labels inherit the parent's colors when the theme
            // defines none.
            try { control.BackColor = theme.GetColor(bgColor, Color.Empty); }
            catch { }
            try { control.ForeColor = theme.GetColor(fgColor, Color.Empty); }
            catch { }
        }
    }

    /// <summary>
    /// LinkLabel derives from Label, so the map entry for LinkLabel is found before Label.
    /// </summary>
    private class LinkLabelThemer : LabelThemer
    {
        /// <summary>
        /// Absolute theme keys for link colors.
        /// </summary>
        const string activeLinkColor = @"WinForms\Labels\LinkLabel\ActiveLinkColor";
        const string disabledLinkColor = @"WinForms\Labels\LinkLabel\DisabledLinkColor";
        const string linkColor = @"WinForms\Labels\LinkLabel\LinkColor";
        const string visitedLinkColor = @"WinForms\Labels\LinkLabel\VisitedLinkColor";

        /// <summary>
        /// This hides LabelThemer.Instance, so the provider map gets a LinkLabelThemer for
        /// LinkLabel instead of a plain LabelThemer.
        /// </summary>
        public static new readonly LinkLabelThemer Instance = new LinkLabelThemer();

        public override void ThemeChanged(object obj, C1.Win.Themes.C1Theme theme)
        {
            // The label colors are applied or reset by the base class first. The link colors are
            // only set when a theme is present, because a null theme has already been handled by
            // the overridden ResetColors.
            base.ThemeChanged(obj, theme);
            if (theme == null)
            {
                return;
            }

            // A plain Label gets only the base label colors.
            LinkLabel control = obj as LinkLabel;
            if (control == null)
            {
                return;
            }

            try { control.ActiveLinkColor = theme.GetColor(activeLinkColor, Color.Red); }
            catch { }
            // The fallbacks are explicit colors, so the link colors stay defined even when the
            // theme lacks them.
            try { control.DisabledLinkColor = theme.GetColor(disabledLinkColor, Color.FromArgb(0x85, 0x85, 0x85)); }
            catch { }
            try { control.LinkColor = theme.GetColor(linkColor, Color.Blue); }
            catch { }
            try { control.VisitedLinkColor = theme.GetColor(visitedLinkColor, Color.FromArgb(0x80, 0, 0x80)); }
            catch { }
        }

        /// <summary>
        /// Restores the link colors along with the label colors.
        /// </summary>
        protected override void ResetColors(Control control)
        {
            base.ResetColors(control);
            LinkLabel cont = control as LinkLabel;
            // Only LinkLabel controls have link colors to reset.
            if (cont != null)
            {
                // The link colors use the control's Reset methods instead of hard-coded colors.
                this.ResetProperty(cont, "ActiveLinkColor");
                this.ResetProperty(cont, "DisabledLinkColor");
                this.ResetProperty(cont, "LinkColor");
                this.ResetProperty(cont, "VisitedLinkColor");
            }
        }
    }

    /// <summary>
    /// Handles list views.
    /// </summary>
    private class ListViewThemer : ControlThemer
    {
        /// <summary>
        /// Absolute theme keys for list views.
        /// </summary>
        const string bgColor = @"WinForms\ListView\BackColor";
        const string fgColor = @"WinForms\ListView\ForeColor";
        const string bgImage = @"WinForms\ListView\BackgroundImage";
        const string tiled = @"WinForms\ListView\BackgroundImageTiled";

        /// <summary>
        /// A single instance is shared by all list views.
        /// </summary>
        public static readonly ListViewThemer Instance = new ListViewThemer();

        public override void ThemeChanged(object obj, C1.Win.Themes.C1Theme theme)
        {
            // Only ListView-derived controls are handled by this themer.
            ListView control = obj as ListView;
            if (control == null)
            {
                return;
            }

            // Clearing a ListView resets its colors and background image.
            if (theme == null)
            {
                this.ResetColors(control);
                return;
            }

            try { control.BackColor = Utils.Utils.EmptyIfTransparent(theme.GetColor(bgColor, SystemColors.Window)); }
            catch { }
            try { control.ForeColor = theme.GetColor(fgColor, SystemColors.WindowText); }
            catch { }
            // A missing image clears any previous background image.
            try { control.BackgroundImage = theme.GetImage(bgImage); }
            catch { }
            // Tiling defaults to off, matching the ListView default.
            try { control.BackgroundImageTiled = theme.GetBool(tiled, false); }
            catch { }
        }

        /// <summary>
        /// Restores the background image along with the colors.
        /// </summary>
        protected override void ResetColors(Control control)
        {
            base.ResetColors(control);
            ListView cont = control as ListView;
            // Only ListView controls have a background image to reset here.
            if (cont != null)
            {
                // Image and tiling go back to the ListView defaults, matching the fallbacks used
                // when the theme has no value.
                cont.BackgroundImage = null;
                cont.BackgroundImageTiled = false;
            }
        }
    }

    /// <summary>
    /// Handles tree views.
    /// </summary>
    private class TreeViewThemer : ControlThemer
    {
        /// <summary>
        /// Absolute theme keys for tree views.
        /// </summary>
        const string bgColor = @"WinForms\TreeView\BackColor";
        const string fgColor = @"WinForms\TreeView\ForeColor";
        const string lineColor = @"WinForms\TreeView\LineColor";

        /// <summary>
        /// A single instance is shared by all tree views.
        /// </summary>
        public static readonly TreeViewThemer Instance = new TreeViewThemer();

        public override void ThemeChanged(object obj, C1.Win.Themes.C1Theme theme)
        {
            // Only TreeView-derived controls are handled by this themer.
            TreeView control = obj as TreeView;
            if (control == null)
            {
                return;
            }

            // Clearing a TreeView resets its colors and line color.
            if (theme == null)
            {
                this.ResetColors(control);
                return;
            }

            try { control.BackColor = Utils.Utils.EmptyIfTransparent(theme.GetColor(bgColor, SystemColors.Window)); }
            catch { }
            try { control.ForeColor = theme.GetColor(fgColor, SystemColors.WindowText); }
            catch { }
            // The line color falls back to Black.
            try { control.LineColor = theme.GetColor(lineColor, Color.Black); }
            catch { }
        }

        /// <summary>
        /// Restores the line color along with the colors.
        /// </summary>
        protected override void ResetColors(Control control)
        {
            base.ResetColors(control);
            TreeView cont = control as TreeView;
            // Only TreeView controls have a line color to reset.
            if (cont != null)
            {
                // Black is both the default applied when the theme has no line color and the value
                // restored on reset.
                cont.LineColor = Color.Black;
            }
        }
    }

    /// <summary>
    /// Handles track bars.
    /// </summary>
    private class TrackBarThemer : ControlThemer
    {
        /// <summary>
        /// Absolute theme key for track bars.
        /// </summary>
        const string tbBackColor = @"WinForms\Misc\TrackBarBackColor";

        /// <summary>
        /// A single instance is shared by all track bars.
        /// </summary>
        public static readonly TrackBarThemer Instance = new TrackBarThemer();

        public override void ThemeChanged(object obj, C1.Win.Themes.C1Theme theme)
        {
            // Only TrackBar-derived controls are handled by this themer.
            TrackBar control = obj as TrackBar;
            if (control == null)
            {
                return;
            }

            // Clearing a TrackBar resets its colors.
            if (theme == null)
            {
                this.ResetColors(control);
                return;
            }

            // TrackBar uses a dedicated key for its background and falls back to the standard
            // control color.
            try { control.BackColor = theme.GetColor(tbBackColor, SystemColors.Control); }
            catch { }
        }
    }

    /// <summary>
    /// Handles splitters.
    /// </summary>
    private class SplitterThemer : ControlThemer
    {
        /// <summary>
        /// Absolute theme key for splitters.
        /// </summary>
        const string bgColor = @"WinForms\Misc\SplitterBackColor";

        /// <summary>
        /// A single instance is shared by all splitters.
        /// </summary>
        public static readonly SplitterThemer Instance = new SplitterThemer();

        public override void ThemeChanged(object obj, C1.Win.Themes.C1Theme theme)
        {
            // Only Splitter-derived controls are handled by this themer.
            Splitter control = obj as Splitter;
            if (control == null)
            {
                return;
            }

            // Clearing a Splitter resets its colors.
            if (theme == null)
            {
                this.ResetColors(control);
                return;
            }

            // A transparent splitter color turns into Empty, so the splitter inherits its
            // background instead.
            try { control.BackColor = Utils.Utils.EmptyIfTransparent(theme.GetColor(bgColor, SystemColors.Control)); }
            catch { }
        }
    }

    /// <summary>
    /// Handles property grids.
    /// </summary>
    private class PropertyGridThemer : ControlThemer
    {
        /// <summary>
        /// Absolute theme keys for the areas of the property grid.
        /// </summary>
        const string bgColor = @"WinForms\PropertyGrid\BackColor";
        const string categoryFgColor = @"WinForms\PropertyGrid\CategoryForeColor";
        const string lineColor = @"WinForms\PropertyGrid\LineColor";
        const string viewBgColor = @"WinForms\PropertyGrid\View\BackColor";
        const string viewFgColor = @"WinForms\PropertyGrid\View\ForeColor";
        const string commandBgColor = @"WinForms\PropertyGrid\Commands\BackColor";
        const string commandFgColor = @"WinForms\PropertyGrid\Commands\ForeColor";
        const string commandActiveLinkColor = @"WinForms\PropertyGrid\Commands\ActiveLinkColor";
        const string commandDisabledLinkColor = @"WinForms\PropertyGrid\Commands\DisabledLinkColor";
        const string commandLinkColor = @"WinForms\PropertyGrid\Commands\LinkColor";
        const string helpBgColor = @"WinForms\PropertyGrid\Help\BackColor";
        const string helpFgColor = @"WinForms\PropertyGrid\Help\ForeColor";

        /// <summary>
        /// A single instance is shared by all property grids.
        /// </summary>
        public static readonly PropertyGridThemer Instance = new PropertyGridThemer();

        public override void ThemeChanged(object obj, C1.Win.Themes.C1Theme theme)
        {
            // Only PropertyGrid-derived controls are handled by this themer.
            PropertyGrid control = obj as PropertyGrid;
            if (control == null)
            {
                return;
            }

            // Clearing a PropertyGrid resets all its area colors.
            if (theme == null)
            {
                this.ResetColors(control);
                return;
            }

            // Transparent theme colors on the main, commands, help and view areas are turned into
            // Empty, so each area keeps its inherited or default color.
            try { control.BackColor = Utils.Utils.EmptyIfTransparent(theme.GetColor(bgColor, Color.Empty)); }
            catch { }
            try { control.CategoryForeColor = theme.GetColor(categoryFgColor, SystemColors.ControlText); }
            catch { }
            try { control.CommandsActiveLinkColor = theme.GetColor(commandActiveLinkColor, Color.Red); }
            catch { }
            try { control.CommandsBackColor = Utils.Utils.EmptyIfTransparent(theme.GetColor(commandBgColor, Color.Empty)); }
            catch { }
            try { control.CommandsDisabledLinkColor = theme.GetColor(commandDisabledLinkColor, Color.FromArgb(0x85, 0x85, 0x85)); }
            catch { }
            // Fixed fallbacks are used for the commands area whenever the theme has no value.
            try { control.CommandsForeColor = theme.GetColor(commandFgColor, Color.FromArgb(30, 57, 91)); }
            catch { }
            try { control.CommandsLinkColor = theme.GetColor(commandLinkColor, Color.FromArgb(0, 0, 255)); }
            catch { }
            try { control.HelpBackColor = Utils.Utils.EmptyIfTransparent(theme.GetColor(helpBgColor, SystemColors.Control)); }
            catch { }
            try { control.HelpForeColor = theme.GetColor(helpFgColor, SystemColors.ControlText); }
            catch { }
            try { control.LineColor = theme.GetColor(lineColor, SystemColors.InactiveBorder); }
            catch { }
            try { control.ViewBackColor = Utils.Utils.EmptyIfTransparent(theme.GetColor(viewBgColor, SystemColors.Window)); }
            catch { }
            try { control.ViewForeColor = theme.GetColor(viewFgColor, SystemColors.WindowText); }
            catch { }
        }

        /// <summary>
        /// Restores all area colors.
        /// </summary>
        protected override void ResetColors(Control control)
        {
            base.ResetColors(control);
            PropertyGrid cont = control as PropertyGrid;
            // Only PropertyGrid controls have area colors to reset.
            if (cont != null)
            {
                // These PropertyGrid colors are reset to fixed system colors, which are the same
                // defaults ThemeChanged falls back to.
                cont.CategoryForeColor = SystemColors.ControlText;
                // The command colors use the control's Reset methods.
                this.ResetProperty(cont, "CommandsActiveLinkColor");
                this.ResetProperty(cont, "CommandsBackColor");
                this.ResetProperty(cont, "CommandsDisabledLinkColor");
                this.ResetProperty(cont, "CommandsForeColor");
                this.ResetProperty(cont, "CommandsLinkColor");
                cont.HelpBackColor = SystemColors.Control;
                cont.HelpForeColor = SystemColors.ControlText;
                cont.LineColor = SystemColors.InactiveBorder;
                cont.ViewBackColor = SystemColors.Window;
                cont.ViewForeColor = SystemColors.WindowText;
            }
        }
    }

    /// <summary>
    /// Handles tool strips.
    /// </summary>
    private class ToolStripThemer : ControlThemer
    {
        /// <summary>
        /// Absolute theme keys for tool strips.
        /// </summary>
        const string bgColor = @"WinForms\ToolStrip\BackColor";
        const string bgImage = @"WinForms\ToolStrip\BackgroundImage";
        const string bgImgLayout = @"WinForms\ToolStrip\BackgroundImageLayout";

        /// <summary>
        /// A single instance is shared by all tool strips.
        /// </summary>
        public static readonly ToolStripThemer Instance = new ToolStripThemer();

        public override void ThemeChanged(object obj, C1.Win.Themes.C1Theme theme)
        {
            // Only ToolStrip-derived controls are handled by this themer.
            ToolStrip control = obj as ToolStrip;
            if (control == null)
            {
                return;
            }

            // Clearing a ToolStrip resets its colors and background image.
            if (theme == null)
            {
                this.ResetColors(control);
                return;
            }

            try
            {
                // When the theme has no value, BackColor is set to Empty, so the strip goes back
                // to its renderer's default instead of keeping a previous theme's color.
                if (theme.HasValue(bgColor))
                {
                    control.BackColor = theme.GetColor(bgColor, SystemColors.Control);
                }
                else
                {
                    control.BackColor = Color.Empty;
                }
            }
            catch { }

            // A missing image clears any previous background image.
            try { control.BackgroundImage = theme.GetImage(bgImage); }
            catch { }
            try { control.BackgroundImageLayout = theme.GetEnum<ImageLayout>(bgImgLayout, ImageLayout.Tile); }
            catch { }
        }

        /// <summary>
        /// Clears the background image along with the colors.
        /// </summary>
        protected override void ResetColors(Control control)
        {
            base.ResetColors(control);
            // A null control is ignored.
            if (control != null)
            {
                control.BackgroundImage = null;
                control.BackgroundImageLayout = ImageLayout.Tile;
            }
        }
    }

    /// <summary>
    /// Handles status strips.
    /// </summary>
    private class StatusStripThemer : ControlThemer
    {
        /// <summary>
        /// The status strip reads the same theme keys as the tool strip, so both always share
        /// colors and background.
        /// </summary>
        const string bgColor = @"WinForms\ToolStrip\BackColor";
        const string bgImage = @"WinForms\ToolStrip\BackgroundImage";
        const string bgImgLayout = @"WinForms\ToolStrip\BackgroundImageLayout";

        /// <summary>
        /// A single instance is shared by all status strips.
        /// </summary>
        public static readonly StatusStripThemer Instance = new StatusStripThemer();

        public override void ThemeChanged(object obj, C1.Win.Themes.C1Theme theme)
        {
            // This cast also matches the StatusStrip entry, which is registered separately from
            // ToolStrip.
            StatusStrip control = obj as StatusStrip;
            if (control == null)
            {
                return;
            }

            // Clearing a StatusStrip resets its colors and background image.
            if (theme == null)
            {
                this.ResetColors(control);
                return;
            }

            try
            {
                if (theme.HasValue(bgColor))
                {
                    control.BackColor = theme.GetColor(bgColor, SystemColors.Control);
                }
                else
                {
                    control.BackColor = Color.Empty;
                }
            }
            catch { }

            // A missing image clears any previous background image.
            try { control.BackgroundImage = theme.GetImage(bgImage); }
            catch { }
            try { control.BackgroundImageLayout = theme.GetEnum<ImageLayout>(bgImgLayout, ImageLayout.Tile); }
            catch { }
        }

        /// <summary>
        /// Clears the background image along with the colors.
        /// </summary>
        protected override void ResetColors(Control control)
        {
            base.ResetColors(control);
            // A null control is ignored.
            if (control != null)
            {
                control.BackgroundImage = null;
                control.BackgroundImageLayout = ImageLayout.Tile;
            }
        }
    }

    /// <summary>
    /// The standard grid is themed from the theme's grid keys.
    /// </summary>
    private class GridThemer : ControlThemer
    {
        /// <summary>
        /// DataGridView borrows the grid style keys of the theme, so any theme that styles that
        /// grid also styles the standard grid.
        /// </summary>
        const string prefix = "C1FlexGrid\\Styles";
        /// <summary>
        /// This may be null if the Reset method is not found.
        /// </summary>
        MethodInfo _resetBackgroundColorMethodInfo;
        MethodInfo _resetGridColorMethodInfo;

        /// <summary>
        /// The Reset methods are looked up once, through reflection because they are not public.
        /// When they are missing, ResetColors falls back to hard-coded system colors.
        /// </summary>
        public GridThemer()
        {
            // The methods are looked up on DataGridView itself.
            var contolType = typeof(DataGridView);
            var bindingFlags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
            _resetBackgroundColorMethodInfo = contolType.GetMethod("ResetBackgroundColor", bindingFlags);
            _resetGridColorMethodInfo = contolType.GetMethod("ResetGridColor", bindingFlags);
        }

        /// <summary>
        /// The instance is created after the Reset methods are looked up in the constructor.
        /// </summary>
        public static readonly GridThemer Instance = new GridThemer();

        public override void ThemeChanged(object obj, C1.Win.Themes.C1Theme theme)
        {
            // Only DataGridView-derived controls are handled by this themer.
            DataGridView control = obj as DataGridView;
            if (control == null)
            {
                return;
            }

            // Clearing a grid resets its colors, header styles and cell styles.
            if (theme == null)
            {
                this.ResetColors(control);
                return;
            }

            // The grid background comes from the empty-area style, and grid lines from the tree
            // line color. Missing values become an empty Color.
            try { control.BackgroundColor = this.GetBackgroundColor(theme, "C1FlexGrid\\Styles\\EmptyArea\\Background"); }
            catch { }
            // A missing grid line color yields an empty Color.
            try { control.GridColor = theme.GetColor("C1FlexGrid\\Tree\\LineColor", new Color()); }
            catch { }
            // Header visual styles are turned off because, while they are on, the header cell
            // style colors set below are ignored.
            try { control.EnableHeadersVisualStyles = false; }
            catch { }
            // Flat single borders replace the raised borders, matching the theme's flat look.
            try { control.RowHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single; }
            catch { }
            try { control.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single; }
            catch { }

            // The default style and the row style use the same keys. Alternate rows use their own
            // key, and the header styles use the fixed-cell key with their selected-header
            // variants.
            this.ApplyCellStyle(control.DefaultCellStyle, theme, prefix + "\\Normal", prefix + "\\Highlight");
            this.ApplyCellStyle(control.RowsDefaultCellStyle, theme, prefix + "\\Normal", prefix + "\\Highlight");
            this.ApplyCellStyle(control.AlternatingRowsDefaultCellStyle, theme, prefix + "\\Alternate", prefix + "\\Highlight");
            this.ApplyCellStyle(control.ColumnHeadersDefaultCellStyle, theme, prefix + "\\Fixed", prefix + "\\SelectedColumnHeader");
            this.ApplyCellStyle(control.RowHeadersDefaultCellStyle, theme, prefix + "\\Fixed", prefix + "\\SelectedRowHeader");
        }

        /// <summary>
        /// Restores the grid defaults using the cached Reset methods.
        /// </summary>
        protected override void ResetColors(Control a)
        {
            // Non-grid controls are left untouched.
            DataGridView control = a as DataGridView;
            if (control == null)
            {
                return;
            }
            try 
            {
                if (_resetBackgroundColorMethodInfo != null)
                {
                    // The non-public Reset method restores the control's own default background,
                    // so any default the framework defines is respected.
                    _resetBackgroundColorMethodInfo.Invoke(a, null);
                }
                else
                {
                    // AppWorkspace is used as the background when the Reset method is not
                    // available.
                    control.BackgroundColor = SystemColors.AppWorkspace;
                }
            }
            catch { }
            try 
            {
                if (_resetGridColorMethodInfo != null)
                {
                    _resetGridColorMethodInfo.Invoke(a, null);
                }
                else
                {
                    // ControlDark is used as the grid color when the Reset method is not
                    // available.
                    control.GridColor = SystemColors.ControlDark;
                }
            }
            catch { }
            // Visual styles and raised borders are restored to the grid defaults.
            try { control.EnableHeadersVisualStyles = true; }
            catch { }
            try { control.RowHeadersBorderStyle = DataGridViewHeaderBorderStyle.Raised; }
            catch { }
            try { control.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.Raised; }
            catch { }

            // Assigning null restores each cell style to a fresh default instance, discarding
            // every themed value at once.
            control.DefaultCellStyle = null;
            control.RowsDefaultCellStyle = null;
            control.AlternatingRowsDefaultCellStyle = null;
            control.ColumnHeadersDefaultCellStyle = null;
            control.RowHeadersDefaultCellStyle = null;
        }

        /// <summary>
        /// Only a solid color can be taken from a theme background. Gradients or images are not
        /// representable in DataGridView colors.
        /// </summary>
        private Color GetBackgroundColor(C1.Win.Themes.C1Theme theme, string key)
        {
            // A null background means the theme has no value for this key.
            var cb = theme.GetBackground(key);
            if (cb != null)
            {
                var nc = cb.GetSolidColor();
                if (nc.HasValue)
                {
                    return nc.Value;
                }
            }
            // A missing background or a non-solid fill yields an empty Color, which leaves the
            // cell style to inherit its background.
            return new Color();
        }

        /// <summary>
        /// Applies the normal and selected colors and the font to one cell style.
        /// </summary>
        private void ApplyCellStyle(DataGridViewCellStyle style, C1.Win.Themes.C1Theme theme, string normalKey, string selectedKey)
        {
            // The cell background comes from the normal-state key.
            try { style.BackColor = this.GetBackgroundColor(theme, normalKey + "\\Background"); }
            catch { }
            // Each style property is guarded separately, so a missing font or color does not
            // prevent the remaining values from being applied.
            try { style.Font = theme.GetFont(normalKey + "\\Font"); }
            catch { }
            // A missing text color yields an empty Color, so the style inherits it.
            try { style.ForeColor = theme.GetColor(normalKey + "\\ForeColor", new Color()); }
            catch { }
            // Selection colors come from the selected-state key.
            try { style.SelectionBackColor = this.GetBackgroundColor(theme, selectedKey + "\\Background"); }
            catch { }
            // A missing selection text color yields an empty Color, so the style inherits it.
            try { style.SelectionForeColor = theme.GetColor(selectedKey + "\\ForeColor", new Color()); }
            catch { }
        }
    }
}
