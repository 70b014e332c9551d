/*
 * Replaces user-visible text in Windows Forms controls, menus, tool strips, tooltips, grids and
 * dialogs with strings from per-form lookup tables. Four static hashtables are built lazily on
 * first use from StringTables for the current UI culture and shared by every later call. The form
 * entry points find the table keyed by the form's name, or by each Control base type's short name,
 * and pass it to LocalizeControl. LocalizeControl then walks the control tree recursively and
 * hands menus, strips and collections to the helper methods. Each helper swaps a text only when
 * Lookup finds its current value as a key.
 */
namespace C1.Util.Localization {
    using System;
    using System.Collections;
    using System.Windows.Forms;
    using System.Windows;
    using System.ComponentModel;
    using System.Globalization;
    using System.Reflection;

    /// <summary>
    /// This class supports direct or automatic localization of a winforms application.
    /// </summary>
    internal class C1Localizer
    {
        /// <summary>
        /// These static objects initialize once and act as lookup tables for 
        /// for serving up the string resources as required
        /// </summary>
        private static Hashtable _htDesc = null;
        /// <summary>
        /// Like _htDesc, each table starts null; a null table tells the getters that InitTables has
        /// not run yet.
        /// </summary>
        private static Hashtable _htCat = null;
        private static Hashtable _htGetStr = null;
        /// <summary>
        /// Maps a form or base-type name to a nested Hashtable, whose keys are the original texts
        /// and whose values are their replacements.
        /// </summary>
        private static Hashtable _htForms = null;

        /// <summary>
        /// This initializes the four tables for the current UI culture.
        /// </summary>
        private static void InitTables()
        {
            // The table set is chosen once, by culture name. A later change of CurrentUICulture
            // has no effect until the fields are reset.
            CultureInfo curr = CultureInfo.CurrentUICulture;

            _htDesc = new Hashtable();
            _htCat = new Hashtable();
            _htGetStr = new Hashtable();
            _htForms = new Hashtable();

            // StringTables receives all four empty tables together with the culture name, for
            // example "de-DE".
            StringTables.InitTables(_htDesc, _htCat, _htGetStr, _htForms,
                curr.Name);
        }

        /// <summary>
        /// The lookup method for designer strings
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        internal static string GetStringDescription(string key)
        {
            if (_htDesc == null)
                InitTables();
            // A key that is not in the table yields null, because the Hashtable indexer returns
            // null for a missing key.
            return (string)_htDesc[key];
        }

        /// <summary>
        /// The lookup method for designer categories
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        internal static string GetStringCategory(string key)
        {
            if (_htCat == null)
                InitTables();
            return (string)_htCat[key];
        }

        /// <summary>
        /// The Lookup method for simple strings
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        internal static string GetString(string key)
        {
            if (_htGetStr == null)
                InitTables();
            // Unlike the description and category lookups, a missing key returns the key itself,
            // so callers always get a non-null string when the key is non-null.
            return (string)_htGetStr[key] ?? key;
        }

        /// <summary>
        /// The method called by auto-generated code to localize a form.
        /// </summary>
        /// <param name="frm">The form</param>
        /// <param name="components">The container in which the various tooltips are stored.</param>
        internal static void LocalizeForm(Control frm, IContainer components)
        {
            if (_htForms == null)
            {
                InitTables();
            }

            // A form whose name has no entry is left untouched.
            if (_htForms != null && _htForms.Contains(frm.Name))
            {
                Hashtable ht = (Hashtable)_htForms[frm.Name];
                LocalizeControl(frm, components, ht);
            }
        }

        /// <summary>
        /// Applies the tables of the form and of each Control base type, so text set in an
        /// inherited designer class is also localized. miscObjects carries items outside the
        /// control tree, such as context menus or dialogs.
        /// </summary>
        internal static void LocalizeInheritedForm(Control frm, IContainer components, object[] miscObjects)
        {
            if (_htForms == null)
                InitTables();
            if (_htForms != null)
            {
                Type t = frm.GetType();
                string name = frm.Name;
                while (true)
                {
                    // Each matching level is applied in turn, most derived first. A later table
                    // therefore sees text that an earlier table has already replaced.
                    if (_htForms.Contains(name))
                    {
                        Hashtable ht = (Hashtable)_htForms[name];
                        LocalizeControl(frm, components, ht);
                        if (miscObjects != null)
                        {
                            foreach (object obj in miscObjects)
                                LocalizeMiscObject(obj, ht);
                        }
                    }
                    t = t.BaseType;
                    if (typeof(Control).IsAssignableFrom(t))
                    {
                        // Strips the namespace, so "MyApp.Forms.BaseDlg" becomes the key
                        // "BaseDlg". The walk ends at the first base type that is not a Control,
                        // such as Component.
                        name = t.FullName.Replace(t.Namespace + ".", string.Empty);
                        continue;
                    }
                    break;
                }
            }
        }

        internal static void LocalizeInheritedForm(Control frm, IContainer components)
        {
            LocalizeInheritedForm(frm, components, null);
        }

        internal static void LocalizeControl(Control ctl, IContainer components, Hashtable ht)
        {
            // The control's current text is itself the lookup key, so the designer-set text must
            // match a key exactly.
            string x = Lookup(ctl.Text, ht);
            if (x != null)
                ctl.Text = x;

            if (ctl.ContextMenu != null)
            {
                LocalizeContextMenuItems(ctl.ContextMenu.MenuItems, ht);
            }

            ToolTip tt;
            // A UserControl passed without a container may hold its ToolTip components in private
            // fields. Reflection gathers these into a new container so the tooltip step below can
            // handle them.
            if (ctl is UserControl && components == null)
            {
                // lookup tooltips held in private fields of the user control
                FieldInfo[] fields = ctl.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic);
                foreach (FieldInfo field in fields)
                {
                    if (field.FieldType == typeof(ToolTip))
                    {
                        tt = field.GetValue(ctl) as ToolTip;
                        // The container is created once, on the first ToolTip field, and reused
                        // for any later ones.
                        if (components == null)
                            components = new Container();
                        components.Add(tt);
                    }
                }
            }
            if (components != null)
            {
                foreach (IComponent comp in components.Components)
                {
                    tt = comp as ToolTip;
                    if (tt != null)
                    {
                        // The tooltip text for this control is read back and looked up like any
                        // other string.
                        x = tt.GetToolTip(ctl);
                        x = Lookup(x, ht);
                        if (x != null)
                            tt.SetToolTip(ctl, x);
                    }
                }
            }
            LinkLabel ll;
            // Link labels mark the link with angle brackets. The brackets are removed, and the
            // text between them becomes the LinkArea. If there are no brackets, the whole text is
            // the link.
            if (ctl is LinkLabel)
            {
                x = ctl.Text;
                ll = null;
                if (ctl is LinkLabel)
                    ll = (LinkLabel)ctl;
                int startIndex = x.IndexOf('<');
                int endIndex = x.IndexOf('>');
                if (startIndex > -1 && endIndex > -1 && endIndex > startIndex)
                {
                    x = x.Replace("<", "");
                    x = x.Replace(">", "");
                    ll.Text = x;
                    // Example: "Click <here> now" has '<' at 6 and '>' at 11. The text becomes
                    // "Click here now" and the LinkArea is (6, 4), which covers "here".
                    ll.LinkArea = new LinkArea(startIndex, endIndex - startIndex - 1);
                }
                else
                {
                    ll.LinkArea = new LinkArea(0, x.Length);
                }
            }

            if (ctl is ToolBar)
            {
                foreach (ToolBarButton b in ((ToolBar)ctl).Buttons)
                {
                    x = Lookup(b.Text, ht);
                    if (x != null)
                        b.Text = x;

                    x = Lookup(b.ToolTipText, ht);
                    if (x != null)
                        b.ToolTipText = x;
                    // Buttons with a drop-down menu also have their menu item texts localized.
                    if (b.DropDownMenu != null && b.DropDownMenu.MenuItems != null)
                        LocalizeContextMenuItems(b.DropDownMenu.MenuItems, ht);
                }
            }
            if (ctl is ToolStrip)
                LocalizeToolStripItems(((ToolStrip)ctl).Items, ht);
            if (ctl is StatusStrip)
                LocalizeToolStripItems(((StatusStrip)ctl).Items, ht);

            if (ctl is System.Windows.Forms.TabPage)
            {
                TabPage tp = (TabPage)ctl;
                x = Lookup(tp.ToolTipText, ht);
                if (x != null)
                    tp.ToolTipText = x;
            }

            // A form's main menu lies outside its Controls collection, so it is handled here.
            Form frm = ctl as Form;
            if (frm != null && frm.Menu != null)
                LocalizeContextMenuItems(frm.Menu.MenuItems, ht);

            DataGrid grid = ctl as DataGrid;
            if (grid != null)
                LocalizeDataGridTableStyles(grid.TableStyles, ht);

            // Children receive the same table and container, so nested controls are localized by
            // the same rules. A child UserControl skips the reflection step when components is
            // non-null.
            foreach (Control c in ctl.Controls)
            {
                LocalizeControl(c, components, ht);
            }
        }

        internal static void LocalizeContextMenuItems(Menu.MenuItemCollection items, Hashtable ht)
        {
            string x;
            foreach (MenuItem mi in items)
            {
                x = Lookup(mi.Text, ht);
                if (x != null)
                    mi.Text = x;

                // Recurses into submenus, so menus of any depth are covered.
                if (mi.MenuItems != null)
                    LocalizeContextMenuItems(mi.MenuItems, ht);
            }
        }

        private static void LocalizeMiscObject(object obj, Hashtable ht)
        {
            // ColumnHeaderCollection implements IList. It must be tested before the IList branch
            // so its headers get Text lookup rather than the generic string-list handling.
            if (obj is ContextMenu)
            {
                LocalizeContextMenuItems(((ContextMenu)obj).MenuItems, ht);
                return;
            }
            else if (obj is ListView.ColumnHeaderCollection)
            {
                LocalizeListViewColumnHeaders((ListView.ColumnHeaderCollection)obj, ht);
                return;
            }
            else if (obj is FileDialog)
            {
                LocalizeFileDialog((FileDialog)obj, ht);
                return;
            }
            else if (obj is IList)
            {
                LocalizeStringIList((IList)obj, ht);
            }
        }

        private static void LocalizeListViewColumnHeaders(ListView.ColumnHeaderCollection headers, Hashtable ht)
        {
            if (headers != null)
            {
                string x;
                foreach (ColumnHeader h in headers)
                {
                    x = Lookup(h.Text, ht);
                    if (x != null)
                        h.Text = x;
                }
            }
        }

        private static void LocalizeFileDialog(FileDialog dialog, Hashtable ht)
        {
            if (dialog != null)
            {
                string x = Lookup(dialog.Title, ht);
                if (x != null)
                    dialog.Title = x;

                // The whole Filter string, with its separators, is one key, so a translation must
                // supply a complete filter string.
                x = Lookup(dialog.Filter, ht);
                if (x != null)
                    dialog.Filter = x;
            }
        }

        /// <summary>
        /// Walks table styles down to column styles, because only column header texts are
        /// localized.
        /// </summary>
        private static void LocalizeDataGridTableStyles(GridTableStylesCollection styles, Hashtable ht)
        {
            if (styles != null)
            {
                foreach (DataGridTableStyle ts in styles)
                    LocalizeDataGridColumnStyles(ts.GridColumnStyles, ht);
            }
        }

        private static void LocalizeDataGridColumnStyles(GridColumnStylesCollection styles, Hashtable ht)
        {
            if (styles != null)
            {
                string x;
                foreach (DataGridColumnStyle s in styles)
                {
                    x = Lookup(s.HeaderText, ht);
                    if (x != null)
                        s.HeaderText = x;
                }
            }
        }

        private static void LocalizeToolStripItems(ToolStripItemCollection tsic, Hashtable ht)
        {
            if (tsic != null)
            {
                string x;
                foreach (ToolStripItem i in tsic)
                {
                    x = Lookup(i.Text, ht);
                    if (x != null)
                        i.Text = x;

                    x = Lookup(i.ToolTipText, ht);
                    if (x != null)
                        i.ToolTipText = x;

                    // Drop-down items are searched recursively, and the items of a combo box are
                    // treated as a plain string list.
                    if (i is ToolStripDropDownItem)
                        LocalizeToolStripItems(((ToolStripDropDownItem)i).DropDownItems, ht);
                    else if (i is ToolStripComboBox)
                        LocalizeStringIList(((ToolStripComboBox)i).Items, ht);
                }
            }
        }

        internal static string Lookup(string key, Hashtable ht)
        {
            // Null or empty text is never looked up. Both an empty key and a missing key return
            // null, which callers read as "leave unchanged".
            if (string.IsNullOrEmpty(key))
                return null;
            return (string)ht[key];
        }

        private static void LocalizeStringIList(IList list, Hashtable ht)
        {
            // Read-only lists are skipped because the list cannot be written back. Entries that
            // are not strings are left as they are.
            if (list != null && !list.IsReadOnly)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    string s = list[i] as string;
                    if (s != null)
                    {
                        s = Lookup(s, ht);
                        if (s != null)
                            list[i] = s;
                    }
                }
            }
        }
    }

}
