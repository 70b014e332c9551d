/*
 * Holds the per-type themers that copy values from a theme onto standard Windows Forms controls.
 * Each themer derives from ControlThemer and implements ThemeChanged(obj, theme). A null theme
 * routes to ResetControl, which returns the touched properties to their defaults. A non-null theme
 * has each value read by a fixed key path and written to the matching property inside its own
 * empty catch. Each concrete themer is a singleton exposed through Instance. Of these themers only
 * ContainerThemer keeps per-control state, a FontStateList, so that a font it overrides can be put
 * back later.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Reflection;
using C1.Win.Themes;
using C1.Win.C1Themes;
using C1.Win.Themes.Utils;
using C1.Win.C1Themes.Utils;
using System.ComponentModel;

partial class C1ThemeController2
{
    abstract class ControlThemer
    {
        /// <summary>
        /// Finds a method named "Reset" plus the property name, public or not, on the control's
        /// runtime type and calls it; when no such method exists nothing happens. For example, prop
        /// "LinkColor" invokes ResetLinkColor.
        /// </summary>
        public void ResetProperty( Control c, string prop )
        {
            MethodInfo m = c.GetType().GetMethod( "Reset" + prop, BindingFlags.Public | BindingFlags.Instance | BindingFlags.NonPublic );
            if ( m != null )
                m.Invoke( c, null );
        }

        /// <summary>
        /// The base reset restores only ForeColor and BackColor. Overrides call it first and then
        /// undo the extra properties their ThemeChanged sets.
        /// </summary>
        protected virtual void ResetControl(Control control)
        {
            if (control != null)
            {
                control.ResetForeColor();
                control.ResetBackColor();
            }
        }

        /// <summary>
        /// Receives a null theme when theming is removed. Because obj is untyped, each override
        /// casts it and silently returns for objects of the wrong type.
        /// </summary>
        public abstract void ThemeChanged( object obj, C1Theme theme );
    }

    class ContainerThemer : ControlThemer
    {
        /// <summary>
        /// Container key paths; every value except the font is written on each theme change,
        /// whether the theme has it or not, using the fallback passed to the getter.
        /// </summary>
        const string BackColorTheme = "WinForms\\Containers\\BackColor";
        const string ForeColorTheme = "WinForms\\Containers\\ForeColor";
        const string FontTheme = "WinForms\\Containers\\Font";
        const string BackgroundImageTheme = "WinForms\\Containers\\BackgroundImage";
        const string BackgroundImageLayoutTheme = "WinForms\\Containers\\BackgroundImageLayout";

        /// <summary>
        /// Remembers, per control, the font in use before a theme font was first applied, so it can
        /// be put back when a later theme has no font or the theme is removed.
        /// </summary>
        private FontStateList _fonts = new FontStateList();

        public override void ThemeChanged(object obj, C1Theme theme)
        {
            Control ctrl = obj as Control;
            if (ctrl == null)
                return;

            // The indexer also prunes records whose control was collected or disposed, before the
            // lookup.
            FontState fi = _fonts[ctrl];

            if (theme == null)
            {
                ResetControl(ctrl);

                return;
            }

            // Fallbacks are the system control colors, the same values ResetControl ends up
            // restoring through ResetBackColor and ResetForeColor.
            try { ctrl.BackColor = theme.GetColor(BackColorTheme, System.Drawing.SystemColors.Control); }
            catch { }

            try { ctrl.ForeColor = theme.GetColor(ForeColorTheme, System.Drawing.SystemColors.ControlText); }
            catch { }

            // The null fallback passed here means a theme without an image clears any image an
            // earlier theme set.
            try { ctrl.BackgroundImage = theme.GetImage(BackgroundImageTheme, null); }
            catch { }

            try { ctrl.BackgroundImageLayout = theme.GetEnum(BackgroundImageLayoutTheme, ImageLayout.Tile); }
            catch { }

            try
            {
                // Only the first themed font is recorded. If fi already exists, a switch between
                // themes must not overwrite the saved original with the previous theme's font.
                // When the new theme has no font entry, the saved font is restored and its record
                // dropped.
                if (theme.HasValue(FontTheme))
                {
                    if (fi == null)
                        _fonts.Add(ctrl);

                    ctrl.Font = theme.GetFont(FontTheme);
                }
                else if (fi != null)
                {
                    _fonts.RestoreAndRemove(fi);
                }
            }
            catch { }
        }

        /// <summary>
        /// Clears the background image and layout, then restores any font recorded by ThemeChanged
        /// and removes its record.
        /// </summary>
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

                FontState fi = _fonts[control];
                if (fi != null)
                    _fonts.RestoreAndRemove(fi);
            }
        }

        public static readonly ContainerThemer Instance = new ContainerThemer();
    }

    /// <summary>
    /// Snapshot of a control's font, taken before a theme font replaces it. The control is held
    /// weakly, so a record left in the list does not keep the control alive.
    /// </summary>
    class FontState
    {
        private WeakReference _control;
        private Font _font;
        private bool _usesDefaultFont;

        public FontState(Control control)
        {
            _control = new WeakReference(control, false);
            // A font that was not set explicitly is not stored. Restoring then calls ResetFont, so
            // the control goes back to inheriting its parent's font instead of keeping a fixed
            // copy.
            UsesDefaultFont = IsDefaultFont(control);
            if (!UsesDefaultFont)
                Font = control.Font;
        }

        public Control Control
        {
            get
            {
                if (_control.IsAlive)
                    return _control.Target as Control;

                // Once the control has been collected, the stored font is released as well.
                Font = null;
                return null;
            }
        }

        public Font Font
        {
            get
            {
                return _font;
            }
            set
            {
                _font = value;
            }
        }

        public bool UsesDefaultFont
        {
            get
            {
                return _usesDefaultFont;
            }
            set
            {
                _usesDefaultFont = value;
            }
        }

        private bool IsDefaultFont(Control control)
        {
            // The control's non-public ShouldSerializeFont returning true means the font was set
            // explicitly, so it is not the default. If the method is missing, the font is treated
            // as default.
            MethodInfo m = control.GetType().GetMethod("ShouldSerializeFont", BindingFlags.Instance | BindingFlags.NonPublic);
            if (m != null && (bool)m.Invoke(control, null))
                return false;

            return true;
        }

        public void RestoreFont()
        {
            if (UsesDefaultFont)
                Control.ResetFont();
            else
                Control.Font = Font;

            // The stored font is cleared after restoring; RestoreAndRemove then drops the record
            // from the list.
            Font = null;
        }
    }

    class FontStateList
    {
        private List<FontState> _items = new List<FontState>();

        /// <summary>
        /// Prunes dead records first, then scans from the end, so the most recently added record
        /// for a control is returned. Returns null when the control has no record.
        /// </summary>
        public FontState this[Control control]
        {
            get
            {
                RemoveDisposed();
                for (int i = _items.Count - 1; i >= 0; i--)
                {
                    if (_items[i].Control.Equals(control))
                        return _items[i];
                }
                return null;
            }
        }

        public FontState Add(Control control)
        {
            FontState state = new FontState(control);
            _items.Add(state);
            return state;
        }

        /// <summary>
        /// Walks backwards so that RemoveAt does not shift entries that are still to be visited.
        /// </summary>
        public void RemoveDisposed()
        {
            for (int i = _items.Count - 1; i >= 0; i--)
            {
                Control control = _items[i].Control;
                if (control == null || control.IsDisposed)
                    _items.RemoveAt(i);
            }
        }

        /// <summary>
        /// Restoring must come first, while the record still reaches its control through the weak
        /// reference.
        /// </summary>
        public void RestoreAndRemove(FontState state)
        {
            state.RestoreFont();
            _items.Remove(state);
        }
    }

    /// <summary>
    /// Has no ResetControl override, so removing the theme only resets ForeColor and BackColor.
    /// </summary>
    class EditorThemer : ControlThemer
    {
        public static readonly EditorThemer Instance = new EditorThemer();

        private const string BackColorTheme = "WinForms\\Editors\\BackColor";
        private const string ForeColorTheme = "WinForms\\Editors\\ForeColor";

        public override void ThemeChanged(object obj, C1Theme theme)
        {
            Control ctrl = obj as Control;
            if (ctrl == null)
                return;

            if (theme == null)
            {
                ResetControl(ctrl);
                return;
            }

            // BackColor is reset first, so ctrl.BackColor then holds the control's default. The
            // theme color is written only when its ARGB value differs from that default.
            ctrl.ResetBackColor();
            if (theme.HasValue(BackColorTheme))
            {
                // Comparing ToArgb values ignores color names, so a named system color and an
                // equal ARGB color count as the same.
                Color setterColor = theme.GetColor(BackColorTheme).EmptyIfTransparent();
                if (ctrl.BackColor.ToArgb() != setterColor.ToArgb())
                {
                    // A read-only text box keeps its own back color when the theme asks for the plain window color.
                    TextBoxBase txt = ctrl as TextBoxBase;
                    if ((txt == null) || (!txt.ReadOnly) || (SystemColors.Window.ToArgb() != setterColor.ToArgb()))
                        try { ctrl.BackColor = setterColor; }
                        catch { }
                }
            }

            try { ctrl.ForeColor = theme.GetColor(ForeColorTheme, System.Drawing.SystemColors.WindowText); }
            catch { }
        }
    }

    /// <summary>
    /// Shared body for push buttons, check boxes and radio buttons. Each key is the subclass prefix
    /// followed by a short suffix, for example "WinForms\\Buttons\\CheckBox\\" +
    /// "FlatAppearance\\BorderSize".
    /// </summary>
    abstract class ButtonThemerBase : ControlThemer
    {
        private const string UseVisualStyleBackColor = "UseVisualStyleBackColor";
        private const string BackColorTheme = "BackColor";
        private const string ForeColorTheme = "ForeColor";
        private const string BackgroundImageTheme = "BackgroundImage";
        private const string BackgroundImageLayoutTheme = "BackgroundImageLayout";
        private const string BorderColorTheme = "FlatAppearance\\BorderColor";
        private const string BorderSizeTheme = "FlatAppearance\\BorderSize";
        private const string CheckedBackColorTheme = "FlatAppearance\\CheckedBackColor";
        private const string MouseDownBackColorTheme = "FlatAppearance\\MouseDownBackColor";
        private const string MouseOverBackColorTheme = "FlatAppearance\\MouseOverBackColor";

        /// <summary>
        /// Must return a prefix ending in a backslash, since the suffixes are appended without a
        /// separator.
        /// </summary>
        protected abstract string GetKeyPrefix();

        public override void ThemeChanged(object obj, C1Theme theme)
        {
            ButtonBase ctrl = obj as ButtonBase;
            if (ctrl == null)
                return;

            if (theme == null)
            {
                ResetControl(ctrl);
                return;
            }

            // For example, ButtonThemer's prefix makes the back color key
            // "WinForms\\Buttons\\Button\\BackColor".
            string typeName = GetKeyPrefix();

            // With FlatStyle.System the operating system draws the button and ignores the colors
            // and images set below, so the style is switched to Standard.
            if (ctrl.FlatStyle == FlatStyle.System)
                ctrl.FlatStyle = FlatStyle.Standard;

            try { ctrl.BackColor = theme.GetColor(typeName + BackColorTheme, System.Drawing.SystemColors.Control); }
            catch { }

            try { ctrl.UseVisualStyleBackColor = theme.GetBool(typeName + UseVisualStyleBackColor, false); }
            catch { }

            try { ctrl.ForeColor = theme.GetColor(typeName + ForeColorTheme, System.Drawing.SystemColors.ControlText); }
            catch { }

            try { ctrl.BackgroundImage = theme.GetImage(typeName + BackgroundImageTheme, null); }
            catch { }

            try { ctrl.BackgroundImageLayout = theme.GetEnum(typeName + BackgroundImageLayoutTheme, ImageLayout.Tile); }
            catch { }

            try { ctrl.FlatAppearance.BorderColor = theme.GetColor(typeName + BorderColorTheme, System.Drawing.Color.Empty); }
            catch { }

            // The fallback 1 matches the border size ResetControl writes. The FlatAppearance
            // colors fall back to Empty, as they do on reset.
            try { ctrl.FlatAppearance.BorderSize = theme.GetInt(typeName + BorderSizeTheme, 1); }
            catch { }

            try { ctrl.FlatAppearance.CheckedBackColor = theme.GetColor(typeName + CheckedBackColorTheme, System.Drawing.Color.Empty); }
            catch { }

            try { ctrl.FlatAppearance.MouseDownBackColor = theme.GetColor(typeName + MouseDownBackColorTheme, System.Drawing.Color.Empty); }
            catch { }

            try { ctrl.FlatAppearance.MouseOverBackColor = theme.GetColor(typeName + MouseOverBackColorTheme, System.Drawing.Color.Empty); }
            catch { }
        }

        /// <summary>
        /// Resets the background image and the FlatAppearance values to the same fallbacks
        /// ThemeChanged uses. FlatStyle and UseVisualStyleBackColor are left as ThemeChanged set
        /// them.
        /// </summary>
        protected override void ResetControl(Control control)
        {
            base.ResetControl(control);

            ButtonBase button = control as ButtonBase;
            if (button != null)
            {
                button.BackgroundImage = null;
                button.BackgroundImageLayout = ImageLayout.Tile;
                button.FlatAppearance.BorderColor = System.Drawing.Color.Empty;
                button.FlatAppearance.BorderSize = 1;
                button.FlatAppearance.CheckedBackColor = System.Drawing.Color.Empty;
                button.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Empty;
                button.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Empty;
            }
        }
    }

    class ButtonThemer : ButtonThemerBase
    {
        protected override string GetKeyPrefix()
        {
            return "WinForms\\Buttons\\Button\\";
        }

        public static readonly ButtonThemer Instance = new ButtonThemer();
    }

    class RadioButtonThemer : ButtonThemerBase
    {
        protected override string GetKeyPrefix()
        {
            return "WinForms\\Buttons\\RadioButton\\";
        }

        public static readonly RadioButtonThemer Instance = new RadioButtonThemer();
    }

    class CheckBoxThemer : ButtonThemerBase
    {
        protected override string GetKeyPrefix()
        {
            return "WinForms\\Buttons\\CheckBox\\";
        }

        public static readonly CheckBoxThemer Instance = new CheckBoxThemer();
    }

    class LabelThemer : ControlThemer
    {
        private const string BackColorTheme = "WinForms\\Labels\\BackColor";
        private const string ForeColorTheme = "WinForms\\Labels\\ForeColor";

        public override void ThemeChanged(object obj, C1Theme theme)
        {
            // Only Label and its subclasses are handled; LinkLabel is mapped to its own subclass
            // themer in the type table.
            Label ctrl = obj as Label;
            if (ctrl == null)
                return;

            if (theme == null)
            {
                ResetControl(ctrl);
                return;
            }

            // Both colors fall back to Color.Empty. For a control's BackColor or ForeColor, Empty
            // means the value is not set locally and comes from the parent.
            try { ctrl.BackColor = theme.GetColor(BackColorTheme, System.Drawing.Color.Empty); }
            catch { }

            try { ctrl.ForeColor = theme.GetColor(ForeColorTheme, System.Drawing.Color.Empty); }
            catch { }
        }

        public static readonly LabelThemer Instance = new LabelThemer();
    }

    class LinkLabelThemer : LabelThemer
    {
        private const string ActiveLinkColorTheme = "WinForms\\Labels\\LinkLabel\\ActiveLinkColor";
        private const string DisabledLinkColorTheme = "WinForms\\Labels\\LinkLabel\\DisabledLinkColor";
        private const string LinkColorTheme = "WinForms\\Labels\\LinkLabel\\LinkColor";
        private const string VisitedLinkColorTheme = "WinForms\\Labels\\LinkLabel\\VisitedLinkColor";

        public override void ThemeChanged(object obj, C1Theme theme)
        {
            // The label logic runs first. For a null theme it calls this class's ResetControl
            // override, which already resets the link colors, so the method then returns early.
            base.ThemeChanged(obj, theme);

            if (theme == null)
                return;

            LinkLabel ctrl = obj as LinkLabel;
            if (ctrl == null)
                return;

            try { ctrl.ActiveLinkColor = theme.GetColor(ActiveLinkColorTheme, System.Drawing.Color.Red); }
            catch { }

            try { ctrl.DisabledLinkColor = theme.GetColor(DisabledLinkColorTheme, System.Drawing.Color.FromArgb(133, 133, 133)); }
            catch { }

            try { ctrl.LinkColor = theme.GetColor(LinkColorTheme, System.Drawing.Color.Blue); }
            catch { }

            try { ctrl.VisitedLinkColor = theme.GetColor(VisitedLinkColorTheme, System.Drawing.Color.FromArgb(128, 0, 128)); }
            catch { }
        }

        protected override void ResetControl(Control control)
        {
            base.ResetControl(control);

            LinkLabel link = control as LinkLabel;
            if (link != null)
            {
                // The four link colors are reset by name through ResetProperty, using whatever
                // reset methods reflection finds on the LinkLabel type.
                ResetProperty(link, "ActiveLinkColor");
                ResetProperty(link, "DisabledLinkColor");
                ResetProperty(link, "LinkColor");
                ResetProperty(link, "VisitedLinkColor");
            }
        }

        /// <summary>
        /// The new modifier hides LabelThemer.Instance, so LinkLabelThemer.Instance yields this
        /// subclass.
        /// </summary>
        public new static readonly LinkLabelThemer Instance = new LinkLabelThemer();
    }

    class ListViewThemer : ControlThemer
    {
        private const string BackColorTheme = "WinForms\\ListView\\BackColor";
        private const string ForeColorTheme = "WinForms\\ListView\\ForeColor";
        private const string BackgroundImageTheme = "WinForms\\ListView\\BackgroundImage";
        private const string BackgroundImageTiledTheme = "WinForms\\ListView\\BackgroundImageTiled";

        public override void ThemeChanged(object obj, C1Theme theme)
        {
            ListView ctrl = obj as ListView;
            if (ctrl == null)
                return;

            if (theme == null)
            {
                ResetControl(ctrl);
                return;
            }

            try { ctrl.BackColor = theme.GetColor(BackColorTheme, System.Drawing.SystemColors.Window).EmptyIfTransparent(); }
            catch { }

            try { ctrl.ForeColor = theme.GetColor(ForeColorTheme, System.Drawing.SystemColors.WindowText); }
            catch { }

            try { ctrl.BackgroundImage = theme.GetImage(BackgroundImageTheme, null); }
            catch { }

            // ListView exposes BackgroundImageTiled instead of an ImageLayout, so a bool key with
            // false as fallback is read, matching ResetControl.
            try { ctrl.BackgroundImageTiled = theme.GetBool(BackgroundImageTiledTheme, false); }
            catch { }
        }

        protected override void ResetControl(Control control)
        {
            base.ResetControl(control);

            ListView lv = control as ListView;
            if (lv != null)
            {
                lv.BackgroundImage = null;
                lv.BackgroundImageTiled = false;
            }
        }

        public static readonly ListViewThemer Instance = new ListViewThemer();
    }

    class TreeViewThemer : ControlThemer
    {
        private const string BackColorTheme = "WinForms\\TreeView\\BackColor";
        private const string ForeColorTheme = "WinForms\\TreeView\\ForeColor";
        private const string LineColorTheme = "WinForms\\TreeView\\LineColor";

        public override void ThemeChanged(object obj, C1Theme theme)
        {
            TreeView ctrl = obj as TreeView;
            if (ctrl == null)
                return;

            if (theme == null)
            {
                ResetControl(ctrl);
                return;
            }

            try { ctrl.BackColor = theme.GetColor(BackColorTheme, System.Drawing.SystemColors.Window).EmptyIfTransparent(); }
            catch { }

            try { ctrl.ForeColor = theme.GetColor(ForeColorTheme, System.Drawing.SystemColors.WindowText); }
            catch { }

            // The fallback Black equals the value ResetControl writes, since the base reset does
            // not cover LineColor.
            try { ctrl.LineColor = theme.GetColor(LineColorTheme, System.Drawing.Color.Black); }
            catch { }
        }

        protected override void ResetControl(Control control)
        {
            base.ResetControl(control);

            TreeView tree = control as TreeView;
            if (tree != null)
            {
                tree.LineColor = System.Drawing.Color.Black;
            }
        }

        public static readonly TreeViewThemer Instance = new TreeViewThemer();
    }

    class TrackBarThemer : ControlThemer
    {
        /// <summary>
        /// TrackBarThemer and SplitterThemer set only BackColor; their keys live under
        /// "WinForms\\Misc".
        /// </summary>
        private const string BackColorTheme = "WinForms\\Misc\\TrackBarBackColor";

        public override void ThemeChanged(object obj, C1Theme theme)
        {
            TrackBar ctrl = obj as TrackBar;
            if (ctrl == null)
                return;

            if (theme == null)
            {
                ResetControl(ctrl);
                return;
            }

            try { ctrl.BackColor = theme.GetColor(BackColorTheme, System.Drawing.SystemColors.Control); }
            catch { }
        }

        public static readonly TrackBarThemer Instance = new TrackBarThemer();
    }

    class SplitterThemer : ControlThemer
    {
        private const string BackColorTheme = "WinForms\\Misc\\SplitterBackColor";

        public override void ThemeChanged(object obj, C1Theme theme)
        {
            Splitter ctrl = obj as Splitter;
            if (ctrl == null)
                return;

            if (theme == null)
            {
                ResetControl(ctrl);
                return;
            }

            try { ctrl.BackColor = theme.GetColor(BackColorTheme, System.Drawing.SystemColors.Control).EmptyIfTransparent(); }
            catch { }
        }

        public static readonly SplitterThemer Instance = new SplitterThemer();
    }

    class PropertyGridThemer : ControlThemer
    {
        private const string BackColorTheme = "WinForms\\PropertyGrid\\BackColor";
        private const string CategoryForeColorTheme = "WinForms\\PropertyGrid\\CategoryForeColor";
        private const string LineColorTheme = "WinForms\\PropertyGrid\\LineColor";
        private const string ViewBackColorTheme = "WinForms\\PropertyGrid\\View\\BackColor";
        private const string ViewForeColorTheme = "WinForms\\PropertyGrid\\View\\ForeColor";
        private const string CommandsBackColorTheme = "WinForms\\PropertyGrid\\Commands\\BackColor";
        private const string CommandsForeColorTheme = "WinForms\\PropertyGrid\\Commands\\ForeColor";
        private const string CommandsActiveLinkColorTheme = "WinForms\\PropertyGrid\\Commands\\ActiveLinkColor";
        private const string CommandsDisabledLinkColorTheme = "WinForms\\PropertyGrid\\Commands\\DisabledLinkColor";
        private const string CommandsLinkColorTheme = "WinForms\\PropertyGrid\\Commands\\LinkColor";
        private const string HelpBackColorTheme = "WinForms\\PropertyGrid\\Help\\BackColor";
        private const string HelpForeColorTheme = "WinForms\\PropertyGrid\\Help\\ForeColor";

        public override void ThemeChanged(object obj, C1Theme theme)
        {
            PropertyGrid ctrl = obj as PropertyGrid;
            if (ctrl == null)
                return;

            if (theme == null)
            {
                ResetControl(ctrl);
                return;
            }

            // The grid's own BackColor and the Commands back color fall back to Empty, while the
            // Help and View back colors fall back to system colors.
            try { ctrl.BackColor = theme.GetColor(BackColorTheme, System.Drawing.Color.Empty).EmptyIfTransparent(); }
            catch { }

            try { ctrl.CategoryForeColor = theme.GetColor(CategoryForeColorTheme, System.Drawing.SystemColors.ControlText); }
            catch { }

            try { ctrl.CommandsActiveLinkColor = theme.GetColor(CommandsActiveLinkColorTheme, System.Drawing.Color.Red); }
            catch { }

            try { ctrl.CommandsBackColor = theme.GetColor(CommandsBackColorTheme, System.Drawing.Color.Empty).EmptyIfTransparent(); }
            catch { }

            try { ctrl.CommandsDisabledLinkColor = theme.GetColor(CommandsDisabledLinkColorTheme, System.Drawing.Color.FromArgb(133, 133, 133)); }
            catch { }

            try { ctrl.CommandsForeColor = theme.GetColor(CommandsForeColorTheme, System.Drawing.Color.FromArgb(30, 57, 91)); }
            catch { }

            try { ctrl.CommandsLinkColor = theme.GetColor(CommandsLinkColorTheme, System.Drawing.Color.FromArgb(0, 0, 255)); }
            catch { }

            try { ctrl.HelpBackColor = theme.GetColor(HelpBackColorTheme, System.Drawing.SystemColors.Control).EmptyIfTransparent(); }
            catch { }

            try { ctrl.HelpForeColor = theme.GetColor(HelpForeColorTheme, System.Drawing.SystemColors.ControlText); }
            catch { }

            try { ctrl.LineColor = theme.GetColor(LineColorTheme, System.Drawing.SystemColors.InactiveBorder); }
            catch { }

            try { ctrl.ViewBackColor = theme.GetColor(ViewBackColorTheme, System.Drawing.SystemColors.Window).EmptyIfTransparent(); }
            catch { }

            try { ctrl.ViewForeColor = theme.GetColor(ViewForeColorTheme, System.Drawing.SystemColors.WindowText); }
            catch { }
        }

        /// <summary>
        /// CategoryForeColor and the Help, Line and View colors are reset to fixed system colors,
        /// matching their fallbacks in ThemeChanged. The Commands colors use the reset methods
        /// ResetProperty finds on the grid.
        /// </summary>
        protected override void ResetControl(Control control)
        {
            base.ResetControl(control);

            PropertyGrid prp = control as PropertyGrid;
            if (prp != null)
            {
                prp.CategoryForeColor = System.Drawing.SystemColors.ControlText;
                ResetProperty(prp, "CommandsActiveLinkColor");
                ResetProperty(prp, "CommandsBackColor");
                ResetProperty(prp, "CommandsDisabledLinkColor");
                ResetProperty(prp, "CommandsForeColor");
                ResetProperty(prp, "CommandsLinkColor");
                prp.HelpBackColor = System.Drawing.SystemColors.Control;
                prp.HelpForeColor = System.Drawing.SystemColors.ControlText;
                prp.LineColor = System.Drawing.SystemColors.InactiveBorder;
                prp.ViewBackColor = System.Drawing.SystemColors.Window;
                prp.ViewForeColor = System.Drawing.SystemColors.WindowText;
            }
        }

        public static readonly PropertyGridThemer Instance = new PropertyGridThemer();
    }

    class ToolStripThemer : ControlThemer
    {
        private const string BackColorTheme = "WinForms\\ToolStrip\\BackColor";
        private const string BackgroundImageTheme = "WinForms\\ToolStrip\\BackgroundImage";
        private const string BackgroundImageLayoutTheme = "WinForms\\ToolStrip\\BackgroundImageLayout";

        public override void ThemeChanged(object obj, C1Theme theme)
        {
            ToolStrip ctrl = obj as ToolStrip;
            if (ctrl == null)
                return;

            if (theme == null)
            {
                ResetControl(ctrl);
                return;
            }

            try
            {
                // When the theme has no back color, Empty is written, so the strip drops any color
                // an earlier theme gave it instead of keeping it.
                if (theme.HasValue(BackColorTheme))
                {
                    ctrl.BackColor = theme.GetColor(BackColorTheme, System.Drawing.SystemColors.Control);
                }
                else
                {
                    ctrl.BackColor = System.Drawing.Color.Empty;
                }
            }
            catch { }

            // The background image and layout are handled as for containers and are cleared again
            // by ResetControl.
            try { ctrl.BackgroundImage = theme.GetImage(BackgroundImageTheme, null); }
            catch { }

            try { ctrl.BackgroundImageLayout = theme.GetEnum(BackgroundImageLayoutTheme, ImageLayout.Tile); }
            catch { }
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

        public static readonly ToolStripThemer Instance = new ToolStripThemer();
    }

    class StatusStripThemer : ControlThemer
    {
        /// <summary>
        /// Reads the same ToolStrip keys as ToolStripThemer. It is registered for StatusStrip,
        /// which GetThemer reaches before the ToolStrip entry.
        /// </summary>
        private const string BackColorTheme = "WinForms\\ToolStrip\\BackColor";
        private const string BackgroundImageTheme = "WinForms\\ToolStrip\\BackgroundImage";
        private const string BackgroundImageLayoutTheme = "WinForms\\ToolStrip\\BackgroundImageLayout";

        public override void ThemeChanged(object obj, C1Theme theme)
        {
            StatusStrip ctrl = obj as StatusStrip;
            if (ctrl == null)
                return;

            if (theme == null)
            {
                ResetControl(ctrl);
                return;
            }

            try
            {
                if (theme.HasValue(BackColorTheme))
                {
                    ctrl.BackColor = theme.GetColor(BackColorTheme, System.Drawing.SystemColors.Control);
                }
                else
                {
                    ctrl.BackColor = System.Drawing.Color.Empty;
                }
            }
            catch { }

            try { ctrl.BackgroundImage = theme.GetImage(BackgroundImageTheme, null); }
            catch { }

            try { ctrl.BackgroundImageLayout = theme.GetEnum(BackgroundImageLayoutTheme, ImageLayout.Tile); }
            catch { }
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

        public static readonly StatusStripThemer Instance = new StatusStripThemer();
    }
}
