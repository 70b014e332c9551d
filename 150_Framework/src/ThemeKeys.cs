/*
 * Stores an element's environment values by each variable's numeric Id and defines the shared
 * variables for font, colors, theme, flat style, context menu, enabled state, cursor and
 * right-to-left.
 */
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.Framework.Views;

/// <summary>
/// 元素环境
/// </summary>
internal class ThemeKeys : IElementEnvironment
{
    // 存放值
    private ValueStore _values = new ValueStore();

    /// <summary>
    /// Values are keyed by Id, not by name, so each variable defined through EnvironmentVariable
    /// gets its own slot.
    /// </summary>
    public virtual object this[EnvironmentVariable variable]
    {
        get
        {
            return _values[variable.Id];
        }
        set
        {
            _values[variable.Id] = value;
        }
    }

    /// <summary>
    /// 重置属性值
    /// </summary>
    public virtual void Reset(EnvironmentVariable a)
    {
        // Null is what the resolvers read as unset, so after Reset a PropertyReader lookup moves
        // on to the parent.
        _values[a.Id] = null;
    }

    /// <summary>
    /// Each field calls Define when the class is first used; since names are global, defining
    /// another variable named e.g. Font elsewhere would throw.
    /// </summary>
    internal static class ColorKeys
    {
        /// <summary>
        /// Font, ContextMenuStrip and Cursor are reference types with no default, so they default
        /// to null.
        /// </summary>
        public static readonly EnvironmentVariable Font = EnvironmentVariable.Define("Font", typeof(Font));
        public static readonly EnvironmentVariable BackColor = EnvironmentVariable.DefineWithDefault("BackColor", typeof(Color), Color.Empty);
        public static readonly EnvironmentVariable ForeColor = EnvironmentVariable.DefineWithDefault("ForeColor", typeof(Color), Color.Empty);
        public static readonly EnvironmentVariable Theme = EnvironmentVariable.DefineWithDefault("UITheme", typeof(PainterFactory), PainterFactory.Default);
        public static readonly EnvironmentVariable FlatStyle = EnvironmentVariable.DefineWithDefault("FlatStyle", typeof(FlatStyle), System.Windows.Forms.FlatStyle.System);
        public static readonly EnvironmentVariable ContextMenuStrip = EnvironmentVariable.Define("ContextMenuStrip", typeof(ContextMenuStrip));
        /// <summary>
        /// Defaults to true rather than the false that bool would get without a given default.
        /// </summary>
        public static readonly EnvironmentVariable Enabled = EnvironmentVariable.DefineWithDefault("Enabled", typeof(bool), true);
        public static readonly EnvironmentVariable Cursor = EnvironmentVariable.Define("Cursor", typeof(Cursor));
        public static readonly EnvironmentVariable RightToLeft = EnvironmentVariable.DefineWithDefault("RightToLeft", typeof(RightToLeft), System.Windows.Forms.RightToLeft.Inherit);
    }
}
