using System.ComponentModel;
using System.Globalization;
using System.Resources;
using System.Windows.Forms;

/// <summary>
/// Provides a resource manager for a new Ribbon designer.
/// </summary>
internal sealed class ControlResourceManager : FarPoint.MultilingualResourcesManager
{
    internal ControlResourceManager(System.Type type) : base(type)
    {
    }

    /// <summary>
    /// Apply resources to the specified control.
    /// </summary>
    /// <remarks>
    /// <para>
    /// This method implements the interface for the resource manager. You must not use it from your code.
    /// </para>
    /// <para>
    /// Applies resources to the child controls recursively using the prefix.
    /// </para>
    /// </remarks>
    /// <param name="value">An object to apply. </param>
    /// <param name="objectName">The name of the resources to apply. </param>
    /// <param name="culture">A <see cref="CultureInfo"/> object. </param>
    public override void ApplyResources(object value, string objectName, CultureInfo culture)
    {
        // Controls are routed through the prefixed walk; every other object falls back to the base
        // lookup by objectName.
        Control control = value as Control;
        if (control != null)
        {
            ApplyResourcesRecursive(control, objectName, culture);
            return;
        }

        base.ApplyResources(value, objectName, culture);
    }

    /// <summary>
    /// The prefix builds up as dotted container names, so a button "ok" inside a panel "main" under
    /// prefix "dlg." is looked up as "dlg.main.ok".
    /// </summary>
    internal void ApplyResourcesRecursive(Control control, string prefix, CultureInfo culture)
    {
        // Leaf controls stop the recursion and take the accumulated prefix directly, without a
        // trailing dot between it and their name.
        if (control is Button || control is Label || control is CheckBox || control is RadioButton)
        {
            base.ApplyResources(control, prefix + control.Name, culture);
            return;
        }

        // Unnamed containers add nothing to the prefix, so their children share the parent's
        // prefix and could collide on equal names.
        if (!string.IsNullOrEmpty(control.Name))
        {
            prefix += control.Name + ".";
        }
        foreach (Control child in control.Controls)
        {
            ApplyResourcesRecursive(child, prefix, culture);
        }
    }

    /// <summary>
    /// Unlike ApplyResourcesRecursive, names are not prefixed with parent names, so each control's
    /// resources are looked up by its own name alone.
    /// </summary>
    internal void ApplyFormResources(Control control, CultureInfo culture)
    {
        // Containers get their own resources applied and then fall through to their children, so a
        // form's title and its child controls' texts are both set.
        if (control is Form || control is TabPage || control is GroupBox)
        {
            base.ApplyResources(control, control.Name, culture);
        }
        else if (control is Button || control is Label || control is CheckBox || control is RadioButton)
        {
            // Leaf controls end the walk here; any child controls they hold are not visited.
            base.ApplyResources(control, control.Name, culture);
            return;
        }

        foreach (Control child in control.Controls)
        {
            ApplyFormResources(child, culture);
        }
    }
}
