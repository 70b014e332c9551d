using C1.Win.Themes;
using C1.Win.C1Themes;
using C1.Win.Themes.Utils;
using C1.Win.C1Themes.Utils;
using System.Windows.Forms;

partial class C1ThemeController2
{
    // This controller's own handler types: the sender is this controller (the C1.Win.C1Themes ones take
    // C1ThemeController, the other version).
    public delegate void ThemeEventHandler(C1ThemeController2 sender, ThemeEventArgs e);
    public delegate void ObjectThemeEventHandler(C1ThemeController2 sender, ObjectThemeEventArgs e);

    /// <summary>
    /// Occurs before the application theme is assigned a new value.
    /// </summary>
    public static event ApplicationThemeEventHandler ApplicationThemeChanging;
    /// <summary>
    /// Occurs after the application theme has been assigned a new value.
    /// </summary>
    public static event ApplicationThemeEventHandler ApplicationThemeChanged;

    #region AttachedControls
    /// <summary>
    /// Raised before a new theme is assigned.
    /// </summary>
    [C1Description("C1ThemeController.ThemeChanging", "Occurs before a new value is assigned to the Theme property.")]
    public event ThemeEventHandler ThemeChanging;
    /// <summary>
    /// Raised after a new theme is assigned.
    /// </summary>
    [C1Description("C1ThemeController.ThemeChanged", "Occurs after a new value has been assigned to the Theme property.")]
    public event ThemeEventHandler ThemeChanged;
    /// <summary>
    /// Raised before the theme of an object managed by the controller is changed.
    /// </summary>
    [C1Description("C1ThemeController.ObjectThemeChanging", "Occurs when a theme on an object managed by the current theme controller is about to be changed.")]
    public event ObjectThemeEventHandler ObjectThemeChanging;
    /// <summary>
    /// Raised after the theme of an object managed by the controller has been changed.
    /// </summary>
    [C1Description("C1ThemeController.ObjectThemeChanged", "Occurs after a theme on an object managed by the current theme controller has been changed.")]
    public event ObjectThemeEventHandler ObjectThemeChanged;
    /// <summary>
    /// Raised before a theme is applied to an object managed by the controller.
    /// </summary>
    [C1Description("C1ThemeController.ObjectThemeApplying", "Occurs when a theme is about to be applied to an object managed by the current theme controller.")]
    public event ObjectThemeEventHandler ObjectThemeApplying;
    /// <summary>
    /// Raised after a theme has been applied to an object managed by the controller.
    /// </summary>
    [C1Description("C1ThemeController.ObjectThemeApplied", "Occurs after a theme has been applied to an object managed by the current theme controller.")]
    public event ObjectThemeEventHandler ObjectThemeApplied;

    /// <summary>
    /// These events are raised synchronously on the calling thread, before and after the controller
    /// or an attached object changes theme.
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

    /// <summary>
    /// Raised after ApplyThemeToObject returns, whether or not the object actually accepted the
    /// theme.
    /// </summary>
    protected virtual void OnObjectThemeApplied(object obj, string themeName)
    {
        if (ObjectThemeApplied != null)
        {
            ObjectThemeApplied(this, new ObjectThemeEventArgs(obj, themeName));
        }
    }
    #endregion
}
