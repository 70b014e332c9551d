/*
 * Applies named visual presets and sample rows to three InputMan list-style controls: GcListBox,
 * GcComboBox and GcMaskedComboBox. LoadPattern picks a loader by the control's runtime type. Each
 * loader opens an update batch and restores the control's list appearance to defaults. It then
 * finds, by reflection, a private static method named after the ListPattern member plus a
 * control-specific suffix ("List", "Combo" or "MaskedComboBox") and invokes it. Pattern methods
 * build their look from three helpers per control type, and all rely on the reset leaving exactly
 * one fresh item template at index 0.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using GrapeCity.Win.Spread.InputMan.CellType;
using System.Reflection;

namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
    internal static class ListPatterns
    {
        /// <summary>
        /// Reads the sample table from localized resources through SR.GetString. Nothing is cached:
        /// each getter re-reads its resource on every access, and Items builds new ListItem objects
        /// each time it is read.
        /// </summary>
        private class DataProvider
        {
            /// <summary>
            /// The six caption getters fetch one resource key each; InitializeSampleData adds them
            /// as columns in the order Code, CompanyName, PostalCode, Address1, Address2, TEL.
            /// </summary>
            public static string Code { get { return SR.GetString("ListPatterns.Code"); } }
            public static string CompanyName { get { return SR.GetString("ListPatterns.CompanyName"); } }
            public static string PostalCode { get { return SR.GetString("ListPatterns.PostalCode"); } }
            public static string Address1 { get { return SR.GetString("ListPatterns.Address1"); } }
            public static string Address2 { get { return SR.GetString("ListPatterns.Address2"); } }
            public static string TEL { get { return SR.GetString("ListPatterns.TEL"); } }
            /// <summary>
            /// Parses the "ListPatterns.TemplateItems" resource as rows separated by ';' with
            /// fields separated by ','. Each row becomes one ListItem built from its field array.
            /// </summary>
            public static ListItem[] Items
            {
                get
                {
                    // Example: a resource of "a,b;c,d;" splits into "a,b", "c,d" and a trailing
                    // empty entry. The loop below turns that into two items.
                    string[] itemStrings = SR.GetString("ListPatterns.TemplateItems").Split(new char[] { ';' });
                    var list = new List<ListItem>();
                    // The loop stops at the first empty entry, not just at the end of the array. A
                    // trailing ';' is therefore harmless, but an empty entry in the middle drops
                    // every row after it. Line breaks are removed from each row before the comma
                    // split, so a resource laid out one row per line does not leak "\r\n" into the
                    // first field.
                    for (int i = 0; i < itemStrings.Length && !string.IsNullOrEmpty(itemStrings[i]); i++)
                        list.Add(new ListItem(itemStrings[i].Replace("\r\n", "").Split(new char[] { ',' })));
                    return list.ToArray();
                }
            }
        }

        /// <summary>
        /// Every member except Default must have a matching private static method for each control
        /// type, named member name + "List", + "Combo" and + "MaskedComboBox". The lookup uses
        /// ToString, so renaming a member without renaming its methods silently makes that pattern
        /// do nothing beyond the reset.
        /// </summary>
        internal enum ListPattern
        {
            /// <summary>
            /// Default has no pattern methods; the loaders skip the reflection lookup for it, so
            /// selecting it only resets the control.
            /// </summary>
            Default,
            Simple1,
            Simple2,
            Simple3,
            Simple4,
            Simple5,
            Gradation1,
            Gradation2,
            Gradation3,
            Gradation4,
            Gradation5,
            Gradation6,
            Classic1,
            Classic2,
            Classic3,
            Classic4
        }

        /// <summary>
        /// Replaces all columns and rows of the list box with the resource-driven sample table,
        /// inside one BeginUpdate/EndUpdate batch. It does not touch the appearance that
        /// LoadListPattern sets, so the two can be called in either order.
        /// </summary>
        internal static void InitializeSampleData(GcListBox list)
        {
            list.BeginUpdate();
            // Columns are cleared before adding, so repeated calls rebuild the same six columns
            // instead of appending duplicates.
            list.Columns.Clear();
            list.Columns.Add(DataProvider.Code);
            list.Columns.Add(DataProvider.CompanyName);
            list.Columns.Add(DataProvider.PostalCode);
            list.Columns.Add(DataProvider.Address1);
            list.Columns.Add(DataProvider.Address2);
            list.Columns.Add(DataProvider.TEL);
            // Items are cleared for the same reason. The next line reads DataProvider.Items, which
            // parses the resource again and yields fresh ListItem instances.
            list.Items.Clear();
            list.Items.AddRange(DataProvider.Items);
            list.EndUpdate();
        }

        /// <summary>
        /// Routes to the loader for the control's runtime type. An object of any other type, or
        /// null, matches none of the checks and is left untouched without error.
        /// </summary>
        internal static void LoadPattern(object obj, ListPattern pattern)
        {
            if (obj is GcListBox)
            {
                LoadListPattern(obj as GcListBox, pattern);
            }
            else if (obj is GcComboBox)
            {
                LoadComboPattern(obj as GcComboBox, pattern);
            }
            else if (obj is GcMaskedComboBox)
            {
                // The cast gives the argument the static type GcMaskedComboBox, so overload
                // resolution picks the LoadComboPattern overload that uses ResetMaskedComboBox and
                // the "MaskedComboBox" suffix.
                LoadComboPattern(obj as GcMaskedComboBox, pattern);
            }
        }

        /// <summary>
        /// Resets the list box and, for any pattern but Default, invokes the matching
        /// "&lt;Pattern&gt;List" method, all between BeginUpdate and EndUpdate.
        /// </summary>
        internal static void LoadListPattern(GcListBox list, ListPattern pattern)
        {
            list.BeginUpdate();
            // The reset must come first: pattern methods set only what they change and index
            // ItemTemplates[0] directly, so they depend on defaults and on exactly one template
            // being present.
            ResetList(list);
            if (pattern != ListPattern.Default)
            {
                // Example: ListPattern.Classic3 yields the name "Classic3List". The flags restrict
                // the search to non-public static methods, so the pattern methods must stay
                // private static. Adding a second method with the same name would make GetMethod
                // throw AmbiguousMatchException.
                MethodInfo info = typeof(ListPatterns).
                    GetMethod(pattern.ToString() + "List", BindingFlags.NonPublic | BindingFlags.Static);
                // When no method matches, the control keeps its reset state. Exceptions thrown
                // inside an invoked method surface wrapped in TargetInvocationException.
                if (info != null)
                    info.Invoke(null, new object[] { list });
            }
            list.EndUpdate();
        }

        /// <summary>
        /// Two alternating row back colors, a selection color pair, dotted grid lines in both
        /// directions, and a flat header back color.
        /// </summary>
        private static void Simple1List(GcListBox list)
        {
            // After the reset there is one template. Two values grow ItemTemplates to two:
            // template 0 gets the first color and template 1 the second.
            FillAlternateProperty(list, "BackColor", Color.FromArgb(242, 244, 236), Color.FromArgb(221, 231, 234));
            list.SelectedItemStyle.BackColor = Color.FromArgb(221, 215, 188);
            list.SelectedItemStyle.ForeColor = Color.Black;
            // Grid lines and header color share the same RGB value here, so lines and header
            // match.
            SetBothLine(list, Color.FromArgb(216, 209, 170), LineStyle.Dot);
            SetHeaderProperty(list, "BackColor", Color.FromArgb(216, 209, 170));
        }

        /// <summary>
        /// Same structure as Simple1List, but the selected-item ForeColor is not set and keeps its
        /// reset value.
        /// </summary>
        private static void Simple2List(GcListBox list)
        {
            FillAlternateProperty(list, "BackColor", Color.FromArgb(242, 244, 236), Color.FromArgb(248, 249, 173));
            list.SelectedItemStyle.BackColor = Color.FromArgb(144, 167, 62);
            SetBothLine(list, Color.FromArgb(172, 197, 180), LineStyle.Dot);
            SetHeaderProperty(list, "BackColor", Color.FromArgb(211, 226, 216));
        }

        /// <summary>
        /// Same structure as Simple2List with a different palette; the selected ForeColor stays at
        /// its reset value.
        /// </summary>
        private static void Simple3List(GcListBox list)
        {
            FillAlternateProperty(list, "BackColor", Color.FromArgb(223, 240, 163), Color.FromArgb(242, 244, 236));
            list.SelectedItemStyle.BackColor = Color.FromArgb(159, 201, 207);
            SetBothLine(list, Color.FromArgb(162, 194, 102), LineStyle.Dot);
            SetHeaderProperty(list, "BackColor", Color.FromArgb(180, 214, 115));
        }

        /// <summary>
        /// Same structure as Simple2List with a warm palette; only row back colors, selection back
        /// color, lines and header color change.
        /// </summary>
        private static void Simple4List(GcListBox list)
        {
            FillAlternateProperty(list, "BackColor", Color.FromArgb(251, 236, 208), Color.FromArgb(253, 248, 236));
            list.SelectedItemStyle.BackColor = Color.FromArgb(231, 167, 103);
            SetBothLine(list, Color.FromArgb(240, 177, 94), LineStyle.Dot);
            SetHeaderProperty(list, "BackColor", Color.FromArgb(248, 204, 124));
        }

        /// <summary>
        /// Row, selection and line settings are identical to Simple1List. The header gets a
        /// vertical axial gradient instead of a flat back color.
        /// </summary>
        private static void Simple5List(GcListBox list)
        {
            FillAlternateProperty(list, "BackColor", Color.FromArgb(242, 244, 236), Color.FromArgb(221, 231, 234));
            list.SelectedItemStyle.BackColor = Color.FromArgb(221, 215, 188);
            list.SelectedItemStyle.ForeColor = Color.Black;
            SetBothLine(list, Color.FromArgb(216, 209, 170), LineStyle.Dot);
            SetHeaderProperty(list, "GradientEffect",
                new GradientEffect(GradientStyle.Axial,GradientDirection.Vertical,Color.FromArgb(221,236,254),Color.FromArgb(132,171,228)));
        }

        /// <summary>
        /// Alternates two gradients across the two item templates, gives the selection a diagonal
        /// gradient from the system highlight color, and applies a vertical header gradient.
        /// </summary>
        private static void Gradation1List(GcListBox list)
        {
            FillAlternateProperty(list, "GradientEffect",
                new GradientEffect(GradientStyle.Axial, GradientDirection.RightDiagonal, Color.FromArgb(242, 236, 215), Color.White),
                new GradientEffect(GradientStyle.Axial, GradientDirection.Vertical, Color.FromArgb(230, 216, 174), Color.GhostWhite));
            // The selection back color is set to transparent together with the gradient that
            // follows.
            list.SelectedItemStyle.BackColor = Color.Transparent;
            list.SelectedItemStyle.GradientEffect = new GradientEffect(GradientStyle.Axial,
                GradientDirection.LeftDiagonal, Color.FromKnownColor(KnownColor.Highlight), Color.GhostWhite);
            // The header is set before the grid lines here, but the order does not matter:
            // SetHeaderProperty and SetBothLine touch disjoint objects.
            SetHeaderProperty(list, "GradientEffect",
                new GradientEffect(GradientStyle.Axial, GradientDirection.Vertical, Color.FromArgb(243, 244, 250), Color.FromArgb(154, 153, 182)));
            SetBothLine(list, Color.FromArgb(230, 216, 174), LineStyle.Dot);
        }

        /// <summary>
        /// Like Gradation1List with another palette, but no header property is set, so the header
        /// stays at its reset state.
        /// </summary>
        private static void Gradation2List(GcListBox list)
        {
            FillAlternateProperty(list, "GradientEffect",
                new GradientEffect(GradientStyle.Axial, GradientDirection.RightDiagonal, Color.FromArgb(234, 230, 221), Color.White),
                new GradientEffect(GradientStyle.Axial, GradientDirection.Vertical, Color.FromArgb(213, 204, 187), Color.GhostWhite));
            list.SelectedItemStyle.BackColor = Color.Transparent;
            list.SelectedItemStyle.GradientEffect = new GradientEffect(GradientStyle.Axial,
                GradientDirection.LeftDiagonal, Color.FromKnownColor(KnownColor.Highlight), Color.GhostWhite);
            SetBothLine(list, Color.FromArgb(213, 204, 187), LineStyle.Dot);
        }

        /// <summary>
        /// Uses Round-style gradients for the two alternating templates and an upward-diagonal
        /// header gradient.
        /// </summary>
        private static void Gradation3List(GcListBox list)
        {
            FillAlternateProperty(list, "GradientEffect",
                new GradientEffect(GradientStyle.Round, GradientDirection.RightDiagonal, Color.FromArgb(200, 216, 216), Color.White),
                new GradientEffect(GradientStyle.Round, GradientDirection.Vertical, Color.FromArgb(200, 216, 216), Color.GhostWhite));
            SetHeaderProperty(list, "GradientEffect",
                new GradientEffect(GradientStyle.Axial, GradientDirection.UpwardDiagonal, Color.White, Color.LightGray));
            list.SelectedItemStyle.BackColor = Color.Transparent;
            list.SelectedItemStyle.GradientEffect = new GradientEffect(GradientStyle.Axial,
                GradientDirection.LeftDiagonal, Color.FromKnownColor(KnownColor.Highlight), Color.GhostWhite);
            SetBothLine(list, Color.FromArgb(144, 176, 168), LineStyle.Dot);
        }

        /// <summary>
        /// Paints one gradient across the whole list through list.GradientEffect rather than per
        /// template, with solid grid lines and an embossed brown header text.
        /// </summary>
        private static void Gradation4List(GcListBox list)
        {
            // Index 0 exists only because the reset added exactly one template.
            list.ItemTemplates[0].Height = 20;
            list.GradientEffect = new GradientEffect(GradientStyle.Axial, GradientDirection.Vertical, Color.Wheat, Color.SandyBrown);
            SetBothLine(list, SystemColors.ControlDark, LineStyle.Solid);
            SetHeaderProperty(list, "GradientEffect",
                new GradientEffect(GradientStyle.Axial, GradientDirection.UpwardDiagonal, Color.Wheat, Color.Chocolate));
            // Header height is set directly on the pane. SetHeaderProperty is used only for the
            // gradient, which it applies to both the pane and the default column header.
            list.ListHeaderPane.Height = 20;
            list.DefaultColumn.Header.TextEffect = TextEffect.Emboss;
            list.DefaultColumn.Header.ForeColor = Color.Brown;
        }

        /// <summary>
        /// Whole-list rectangle gradient with light row text. Only the horizontal grid lines are
        /// restyled, so the vertical lines keep the values the reset gave them.
        /// </summary>
        private static void Gradation5List(GcListBox list)
        {
            list.ItemTemplates[0].Height = 20;
            list.ItemTemplates[0].ForeColor = Color.Bisque;
            list.GradientEffect = new GradientEffect(GradientStyle.Rectangle, GradientDirection.Vertical, Color.MidnightBlue, Color.DarkGray);
            list.GridLines.HorizontalLines.Style = LineStyle.Dot;
            list.GridLines.HorizontalLines.Color = SystemColors.ControlLight;
            SetHeaderProperty(list, "GradientEffect",
                new GradientEffect(GradientStyle.Axial, GradientDirection.UpwardDiagonal, Color.LightBlue, Color.Blue));
            list.ListHeaderPane.Height = 20;
            list.DefaultColumn.Header.TextEffect = TextEffect.Emboss;
            list.DefaultColumn.Header.ForeColor = Color.Purple;
        }

        /// <summary>
        /// Two alternating templates for both back and fore colors, a taller second row, a flat
        /// dark-gray header (a gradient with equal end colors), and goldenrod selection.
        /// </summary>
        private static void Classic1List(GcListBox list)
        {
            FillAlternateProperty(list, "BackColor", Color.Silver, Color.DimGray);
            // The ForeColor fill finds two templates already present, so it adds none and assigns
            // one value to each.
            FillAlternateProperty(list, "ForeColor", SystemColors.MenuHighlight, SystemColors.HighlightText);
            // Index 1 exists only because the BackColor fill above grew the collection to two
            // templates. Moving this line before that fill would throw
            // ArgumentOutOfRangeException, given a List-like indexer.
            list.ItemTemplates[1].Height = 20;
            SetHeaderProperty(list, "GradientEffect",
                new GradientEffect(GradientStyle.Axial, GradientDirection.Vertical, Color.DarkGray, Color.DarkGray));
            list.ListHeaderPane.Height = 20;
            list.SelectedItemStyle.BackColor = Color.Goldenrod;
            list.SelectedItemStyle.ForeColor = Color.DarkBlue;
        }

        /// <summary>
        /// One Round-gradient template, 25-pixel rows and header, a centered header caption, and
        /// white dot-dash-dot horizontal lines. Vertical lines keep their reset values.
        /// </summary>
        private static void Gradation6List(GcListBox list)
        {
            list.ItemTemplates[0].GradientEffect =
                new GradientEffect(GradientStyle.Round, GradientDirection.Vertical, Color.LightGray, Color.Wheat);
            list.ItemTemplates[0].Height = 25;
            SetHeaderProperty(list, "GradientEffect",
                new GradientEffect(GradientStyle.Axial, GradientDirection.UpwardDiagonal, Color.LightGray, Color.DarkGray));
            list.ListHeaderPane.Height = 25;
            list.DefaultColumn.Header.ContentAlignment = ContentAlignment.MiddleCenter;
            list.GridLines.HorizontalLines.Style = LineStyle.DotDashDot;
            list.GridLines.HorizontalLines.Color = Color.White;
        }

        /// <summary>
        /// Sets horizontal and vertical lines separately rather than through SetBothLine, because
        /// the two directions get different styles and colors.
        /// </summary>
        private static void Classic2List(GcListBox list)
        {
            list.ItemTemplates[0].BackColor = Color.LightCyan;
            list.ItemTemplates[0].Height = 25;
            SetHeaderProperty(list, "GradientEffect",
                new GradientEffect(GradientStyle.Axial, GradientDirection.Vertical, Color.CadetBlue, Color.CadetBlue));
            list.ListHeaderPane.Height = 25;
            list.DefaultColumn.Header.ForeColor = Color.WhiteSmoke;
            list.DefaultColumn.Header.ContentAlignment = ContentAlignment.MiddleCenter;
            list.GridLines.HorizontalLines.Style = LineStyle.Dot;
            list.GridLines.HorizontalLines.Color = Color.MediumSpringGreen;
            list.GridLines.VerticalLines.Style = LineStyle.Double;
            list.GridLines.VerticalLines.Color = Color.DarkGray;
        }

        /// <summary>
        /// Cycles three back colors and then one height across the templates.
        /// </summary>
        private static void Classic3List(GcListBox list)
        {
            FillAlternateProperty(list, "BackColor", Color.RosyBrown, Color.MediumSeaGreen, Color.BurlyWood);
            // Example: the BackColor fill grew the collection to three templates. With one value,
            // i % 1 is always 0, so all three get Height 25 and no template is added.
            FillAlternateProperty(list, "Height", 25);
            SetHeaderProperty(list, "GradientEffect",
                new GradientEffect(GradientStyle.Axial, GradientDirection.Vertical, Color.SkyBlue, Color.SkyBlue));
            list.ListHeaderPane.Height = 25;
            list.DefaultColumn.Header.ContentAlignment = ContentAlignment.MiddleCenter;
            // ThickDashDot lines in the system dark-dark color are applied to both directions.
            SetBothLine(list, SystemColors.ControlDarkDark, LineStyle.ThickDashDot);
        }

        /// <summary>
        /// Same header and grid-line settings as Classic2List, but the single template keeps its
        /// reset back color and the header text is dark blue.
        /// </summary>
        private static void Classic4List(GcListBox list)
        {
            list.ItemTemplates[0].Height = 25;
            SetHeaderProperty(list, "GradientEffect",
                new GradientEffect(GradientStyle.Axial, GradientDirection.Vertical, Color.CornflowerBlue, Color.CornflowerBlue));
            list.ListHeaderPane.Height = 25;
            list.DefaultColumn.Header.ForeColor = Color.DarkBlue;
            list.DefaultColumn.Header.ContentAlignment = ContentAlignment.MiddleCenter;
            list.GridLines.HorizontalLines.Style = LineStyle.Dot;
            list.GridLines.HorizontalLines.Color = Color.MediumSpringGreen;
            list.GridLines.VerticalLines.Style = LineStyle.Double;
            list.GridLines.VerticalLines.Color = Color.DarkGray;
        }

        /// <summary>
        /// Sets the named ItemTemplate property on every template, cycling through the given
        /// values. The collection first grows until there are at least as many templates as values;
        /// templates beyond that count reuse values by index modulo the value count.
        /// </summary>
        private static void FillAlternateProperty(GcListBox list, string proeprty, params object[] parameters)
        {
            // Only grows, never shrinks. A later call with fewer values still writes to every
            // existing template.
            while (list.ItemTemplates.Count < parameters.Length)
                list.ItemTemplates.Add(new ItemTemplate());
            // The name is resolved as a public instance property of ItemTemplate. If it is not
            // found, nothing is set, but any templates added above remain.
            PropertyInfo pro = typeof(ItemTemplate).GetProperty(proeprty);
            // Example: three templates and values (a, b) give template 0 = a, 1 = b, 2 = a.
            // Passing no values would make i % 0 throw DivideByZeroException, because the reset
            // always leaves at least one template. Each value must be assignable to the property's
            // type, or SetValue throws ArgumentException.
            if (pro != null)
                for (int i = 0; i < list.ItemTemplates.Count; i++)
                    pro.SetValue(list.ItemTemplates[i], parameters[i % parameters.Length], null);
        }

        /// <summary>
        /// Gives horizontal and vertical grid lines the same color and style. The horizontal lines
        /// are configured first, and then the vertical lines are assigned from them.
        /// </summary>
        private static void SetBothLine(GcListBox list, Color color, LineStyle style)
        {
            list.GridLines.HorizontalLines.Color = color;
            list.GridLines.HorizontalLines.Style = style;
            // This must come after the two horizontal assignments so the vertical lines receive
            // the finished color and style.
            list.GridLines.VerticalLines = list.GridLines.HorizontalLines;
        }

        /// <summary>
        /// Writes one value by name to both the header pane and the default column's header. Each
        /// type is checked on its own: a property present on only one of them affects only that
        /// object, and a name present on neither does nothing.
        /// </summary>
        private static void SetHeaderProperty(GcListBox list, string property, object value)
        {
            PropertyInfo pro = typeof(ListHeaderPane).GetProperty(property);
            if (pro != null)
                pro.SetValue(list.ListHeaderPane, value, null);
            // The second lookup reuses the variable, so the pane result has no effect on whether
            // the column header is set.
            pro = typeof(ListHeader).GetProperty(property);
            if (pro != null)
                pro.SetValue(list.DefaultColumn.Header, value, null);
        }

        /// <summary>
        /// Returns every appearance setting a list pattern may change to its default: default
        /// column, selected-item style, header pane, item templates, grid lines and the whole-list
        /// gradient.
        /// </summary>
        private static void ResetList(GcListBox list)
        {
            list.ResetDefaultColumn();
            // AutoWidth is turned on again right after the default column reset, so every pattern
            // starts with auto-sized columns.
            list.DefaultColumn.AutoWidth = true;
            list.ResetSelectedItemStyle();
            list.ResetListHeaderPane();
            // Templates are cleared rather than reset, then exactly one new template is added
            // below. Every pattern method's ItemTemplates[0] access and FillAlternateProperty's
            // growth count depend on this.
            list.ItemTemplates.Clear();
            list.ResetGridLines();
            // Clearing the whole-list gradient keeps a previous Gradation4 or Gradation5 gradient
            // from showing through a pattern that sets none.
            list.GradientEffect = null;
            list.ItemTemplates.Add(new ItemTemplate());
            list.ItemTemplates[0].Image = null;
        }

        /// <summary>
        /// Mirrors LoadListPattern for GcComboBox. It looks up "&lt;Pattern&gt;Combo" methods, and
        /// those methods act on the List-prefixed members of the combo box (ListItemTemplates,
        /// ListGridLines, ListDefaultColumn and so on).
        /// </summary>
        internal static void LoadComboPattern(GcComboBox list, ListPattern pattern)
        {
            list.BeginUpdate();
            // Overload resolution picks ResetList(GcComboBox) from the static type, which resets
            // the List-prefixed members.
            ResetList(list);
            if (pattern != ListPattern.Default)
            {
                // Example: ListPattern.Gradation6 yields "Gradation6Combo". The same private
                // static naming rule and ambiguity risk as for the list box apply.
                MethodInfo info = typeof(ListPatterns).
                    GetMethod(pattern.ToString() + "Combo", BindingFlags.NonPublic | BindingFlags.Static);
                if (info != null)
                    info.Invoke(null, new object[] { list });
            }
            list.EndUpdate();
        }

        /// <summary>
        /// Same settings as Simple1List, applied to the combo box's drop-down list through
        /// ListSelectedItemStyle and the combo overloads of the helpers.
        /// </summary>
        private static void Simple1Combo(GcComboBox list)
        {
            FillAlternateProperty(list, "BackColor", Color.FromArgb(242, 244, 236), Color.FromArgb(221, 231, 234));
            list.ListSelectedItemStyle.BackColor = Color.FromArgb(221, 215, 188);
            list.ListSelectedItemStyle.ForeColor = Color.Black;
            SetBothLine(list, Color.FromArgb(216, 209, 170), LineStyle.Dot);
            SetHeaderProperty(list, "BackColor", Color.FromArgb(216, 209, 170));
        }

        private static void Simple2Combo(GcComboBox list)
        {
            FillAlternateProperty(list, "BackColor", Color.FromArgb(242, 244, 236), Color.FromArgb(248, 249, 173));
            list.ListSelectedItemStyle.BackColor = Color.FromArgb(144, 167, 62);
            SetBothLine(list, Color.FromArgb(172, 197, 180), LineStyle.Dot);
            SetHeaderProperty(list, "BackColor", Color.FromArgb(211, 226, 216));
        }

        private static void Simple3Combo(GcComboBox list)
        {
            FillAlternateProperty(list, "BackColor", Color.FromArgb(223, 240, 163), Color.FromArgb(242, 244, 236));
            list.ListSelectedItemStyle.BackColor = Color.FromArgb(159, 201, 207);
            SetBothLine(list, Color.FromArgb(162, 194, 102), LineStyle.Dot);
            SetHeaderProperty(list, "BackColor", Color.FromArgb(180, 214, 115));
        }

        private static void Simple4Combo(GcComboBox list)
        {
            FillAlternateProperty(list, "BackColor", Color.FromArgb(251, 236, 208), Color.FromArgb(253, 248, 236));
            list.ListSelectedItemStyle.BackColor = Color.FromArgb(231, 167, 103);
            SetBothLine(list, Color.FromArgb(240, 177, 94), LineStyle.Dot);
            SetHeaderProperty(list, "BackColor", Color.FromArgb(248, 204, 124));
        }

        private static void Simple5Combo(GcComboBox list)
        {
            FillAlternateProperty(list, "BackColor", Color.FromArgb(242, 244, 236), Color.FromArgb(221, 231, 234));
            list.ListSelectedItemStyle.BackColor = Color.FromArgb(221, 215, 188);
            list.ListSelectedItemStyle.ForeColor = Color.Black;
            SetBothLine(list, Color.FromArgb(216, 209, 170), LineStyle.Dot);
            SetHeaderProperty(list, "GradientEffect",
                new GradientEffect(GradientStyle.Axial, GradientDirection.Vertical, Color.FromArgb(221, 236, 254), Color.FromArgb(132, 171, 228)));
        }

        /// <summary>
        /// Same gradients, selection and lines as Gradation1List, applied to the drop-down list.
        /// </summary>
        private static void Gradation1Combo(GcComboBox list)
        {
            FillAlternateProperty(list, "GradientEffect",
                new GradientEffect(GradientStyle.Axial, GradientDirection.RightDiagonal, Color.FromArgb(242, 236, 215), Color.White),
                new GradientEffect(GradientStyle.Axial, GradientDirection.Vertical, Color.FromArgb(230, 216, 174), Color.GhostWhite));
            list.ListSelectedItemStyle.BackColor = Color.Transparent;
            list.ListSelectedItemStyle.GradientEffect = new GradientEffect(GradientStyle.Axial,
                GradientDirection.LeftDiagonal, Color.FromKnownColor(KnownColor.Highlight), Color.GhostWhite);
            SetHeaderProperty(list, "GradientEffect",
                new GradientEffect(GradientStyle.Axial, GradientDirection.Vertical, Color.FromArgb(243, 244, 250), Color.FromArgb(154, 153, 182)));
            SetBothLine(list, Color.FromArgb(230, 216, 174), LineStyle.Dot);
        }

        private static void Gradation2Combo(GcComboBox list)
        {
            FillAlternateProperty(list, "GradientEffect",
                new GradientEffect(GradientStyle.Axial, GradientDirection.RightDiagonal, Color.FromArgb(234, 230, 221), Color.White),
                new GradientEffect(GradientStyle.Axial, GradientDirection.Vertical, Color.FromArgb(213, 204, 187), Color.GhostWhite));
            list.ListSelectedItemStyle.BackColor = Color.Transparent;
            list.ListSelectedItemStyle.GradientEffect = new GradientEffect(GradientStyle.Axial,
                GradientDirection.LeftDiagonal, Color.FromKnownColor(KnownColor.Highlight), Color.GhostWhite);
            SetBothLine(list, Color.FromArgb(213, 204, 187), LineStyle.Dot);
        }

        private static void Gradation3Combo(GcComboBox list)
        {
            FillAlternateProperty(list, "GradientEffect",
                new GradientEffect(GradientStyle.Round, GradientDirection.RightDiagonal, Color.FromArgb(200, 216, 216), Color.White),
                new GradientEffect(GradientStyle.Round, GradientDirection.Vertical, Color.FromArgb(200, 216, 216), Color.GhostWhite));
            SetHeaderProperty(list, "GradientEffect",
                new GradientEffect(GradientStyle.Axial, GradientDirection.UpwardDiagonal, Color.White, Color.LightGray));
            list.ListSelectedItemStyle.BackColor = Color.Transparent;
            list.ListSelectedItemStyle.GradientEffect = new GradientEffect(GradientStyle.Axial,
                GradientDirection.LeftDiagonal, Color.FromKnownColor(KnownColor.Highlight), Color.GhostWhite);
            SetBothLine(list, Color.FromArgb(144, 176, 168), LineStyle.Dot);
        }

        /// <summary>
        /// Sets the drop-down's whole-list gradient through ListGradientEffect.
        /// ResetList(GcComboBox) clears that gradient before any pattern runs.
        /// </summary>
        private static void Gradation4Combo(GcComboBox list)
        {
            list.ListItemTemplates[0].Height = 20;
            list.ListGradientEffect = new GradientEffect(GradientStyle.Axial, GradientDirection.Vertical, Color.Wheat, Color.SandyBrown);
            SetBothLine(list, SystemColors.ControlDark, LineStyle.Solid);
            SetHeaderProperty(list, "GradientEffect",
                new GradientEffect(GradientStyle.Axial, GradientDirection.UpwardDiagonal, Color.Wheat, Color.Chocolate));
            list.ListHeaderPane.Height = 20;
            list.ListDefaultColumn.Header.TextEffect = TextEffect.Emboss;
            list.ListDefaultColumn.Header.ForeColor = Color.Brown;
        }

        private static void Gradation5Combo(GcComboBox list)
        {
            list.ListItemTemplates[0].Height = 20;
            list.ListItemTemplates[0].ForeColor = Color.Bisque;
            list.ListGradientEffect = new GradientEffect(GradientStyle.Rectangle, GradientDirection.Vertical, Color.MidnightBlue, Color.DarkGray);
            list.ListGridLines.HorizontalLines.Style = LineStyle.Dot;
            list.ListGridLines.HorizontalLines.Color = SystemColors.ControlLight;
            SetHeaderProperty(list, "GradientEffect",
                new GradientEffect(GradientStyle.Axial, GradientDirection.UpwardDiagonal, Color.LightBlue, Color.Blue));
            list.ListHeaderPane.Height = 20;
            list.ListDefaultColumn.Header.TextEffect = TextEffect.Emboss;
            list.ListDefaultColumn.Header.ForeColor = Color.Purple;
        }

        /// <summary>
        /// Same as Classic1List for the drop-down list. The order dependency holds here too.
        /// </summary>
        private static void Classic1Combo(GcComboBox list)
        {
            FillAlternateProperty(list, "BackColor", Color.Silver, Color.DimGray);
            FillAlternateProperty(list, "ForeColor", SystemColors.MenuHighlight, SystemColors.HighlightText);
            // ListItemTemplates[1] exists only because the two-value BackColor fill grew the
            // collection to two entries.
            list.ListItemTemplates[1].Height = 20;
            SetHeaderProperty(list, "GradientEffect",
                new GradientEffect(GradientStyle.Axial, GradientDirection.Vertical, Color.DarkGray, Color.DarkGray));
            list.ListHeaderPane.Height = 20;
            list.ListSelectedItemStyle.BackColor = Color.Goldenrod;
            list.ListSelectedItemStyle.ForeColor = Color.DarkBlue;
        }

        private static void Gradation6Combo(GcComboBox list)
        {
            list.ListItemTemplates[0].GradientEffect =
                new GradientEffect(GradientStyle.Round, GradientDirection.Vertical, Color.LightGray, Color.Wheat);
            list.ListItemTemplates[0].Height = 25;
            SetHeaderProperty(list, "GradientEffect",
                new GradientEffect(GradientStyle.Axial, GradientDirection.UpwardDiagonal, Color.LightGray, Color.DarkGray));
            list.ListHeaderPane.Height = 25;
            list.ListDefaultColumn.Header.ContentAlignment = ContentAlignment.MiddleCenter;
            list.ListGridLines.HorizontalLines.Style = LineStyle.DotDashDot;
            list.ListGridLines.HorizontalLines.Color = Color.White;
        }

        /// <summary>
        /// Horizontal and vertical drop-down lines are set separately here because their styles and
        /// colors differ.
        /// </summary>
        private static void Classic2Combo(GcComboBox list)
        {
            list.ListItemTemplates[0].BackColor = Color.LightCyan;
            list.ListItemTemplates[0].Height = 25;
            SetHeaderProperty(list, "GradientEffect",
                new GradientEffect(GradientStyle.Axial, GradientDirection.Vertical, Color.CadetBlue, Color.CadetBlue));
            list.ListHeaderPane.Height = 25;
            list.ListDefaultColumn.Header.ForeColor = Color.WhiteSmoke;
            list.ListDefaultColumn.Header.ContentAlignment = ContentAlignment.MiddleCenter;
            list.ListGridLines.HorizontalLines.Style = LineStyle.Dot;
            list.ListGridLines.HorizontalLines.Color = Color.MediumSpringGreen;
            list.ListGridLines.VerticalLines.Style = LineStyle.Double;
            list.ListGridLines.VerticalLines.Color = Color.DarkGray;
        }

        /// <summary>
        /// Three rotating back colors create three templates; the single-value Height fill then
        /// sets all three to 25.
        /// </summary>
        private static void Classic3Combo(GcComboBox list)
        {
            FillAlternateProperty(list, "BackColor", Color.RosyBrown, Color.MediumSeaGreen, Color.BurlyWood);
            FillAlternateProperty(list, "Height", 25);
            SetHeaderProperty(list, "GradientEffect",
                new GradientEffect(GradientStyle.Axial, GradientDirection.Vertical, Color.SkyBlue, Color.SkyBlue));
            list.ListHeaderPane.Height = 25;
            list.ListDefaultColumn.Header.ContentAlignment = ContentAlignment.MiddleCenter;
            SetBothLine(list, SystemColors.ControlDarkDark, LineStyle.ThickDashDot);
        }

        private static void Classic4Combo(GcComboBox list)
        {
            list.ListItemTemplates[0].Height = 25;
            SetHeaderProperty(list, "GradientEffect",
                new GradientEffect(GradientStyle.Axial, GradientDirection.Vertical, Color.CornflowerBlue, Color.CornflowerBlue));
            list.ListHeaderPane.Height = 25;
            list.ListDefaultColumn.Header.ForeColor = Color.DarkBlue;
            list.ListDefaultColumn.Header.ContentAlignment = ContentAlignment.MiddleCenter;
            list.ListGridLines.HorizontalLines.Style = LineStyle.Dot;
            list.ListGridLines.HorizontalLines.Color = Color.MediumSpringGreen;
            list.ListGridLines.VerticalLines.Style = LineStyle.Double;
            list.ListGridLines.VerticalLines.Color = Color.DarkGray;
        }

        /// <summary>
        /// Combo box counterpart of the list box FillAlternateProperty. It grows ListItemTemplates
        /// to the value count, then cycles the values by index modulo that count, and the same
        /// non-empty and type-compatibility rules apply.
        /// </summary>
        private static void FillAlternateProperty(GcComboBox list, string proeprty, params object[] parameters)
        {
            while (list.ListItemTemplates.Count < parameters.Length)
                list.ListItemTemplates.Add(new ItemTemplate());
            PropertyInfo pro = typeof(ItemTemplate).GetProperty(proeprty);
            // If the property name is not found, nothing is assigned, but any templates added
            // above stay.
            if (pro != null)
                for (int i = 0; i < list.ListItemTemplates.Count; i++)
                    pro.SetValue(list.ListItemTemplates[i], parameters[i % parameters.Length], null);
        }

        /// <summary>
        /// Copies the horizontal drop-down line color and style to the vertical lines by assignment
        /// after both horizontal values are set.
        /// </summary>
        private static void SetBothLine(GcComboBox list, Color color, LineStyle style)
        {
            list.ListGridLines.HorizontalLines.Color = color;
            list.ListGridLines.HorizontalLines.Style = style;
            list.ListGridLines.VerticalLines = list.ListGridLines.HorizontalLines;
        }

        /// <summary>
        /// Applies one named value to both the drop-down's header pane and its default column
        /// header, each only if that type has the property.
        /// </summary>
        private static void SetHeaderProperty(GcComboBox list, string property, object value)
        {
            PropertyInfo pro = typeof(ListHeaderPane).GetProperty(property);
            if (pro != null)
                pro.SetValue(list.ListHeaderPane, value, null);
            pro = typeof(ListHeader).GetProperty(property);
            if (pro != null)
                pro.SetValue(list.ListDefaultColumn.Header, value, null);
        }

        /// <summary>
        /// Restores the combo box's drop-down list appearance to defaults, re-enables AutoWidth,
        /// and leaves exactly one fresh template at ListItemTemplates[0] for the pattern methods to
        /// index.
        /// </summary>
        private static void ResetList(GcComboBox list)
        {
            list.ResetListDefaultColumn();
            list.ListDefaultColumn.AutoWidth = true;
            list.ResetListSelectedItemStyle();
            list.ResetListHeaderPane();
            list.ListItemTemplates.Clear();
            list.ResetListGridLines();
            // Clears any whole-list gradient left by an earlier pattern.
            list.ListGradientEffect = null;
            list.ListItemTemplates.Add(new ItemTemplate());
            list.ListItemTemplates[0].Image = null;
        }

        /// <summary>
        /// Same flow as the other two loaders for GcMaskedComboBox, with ResetMaskedComboBox as the
        /// reset and "MaskedComboBox" as the method-name suffix.
        /// </summary>
        internal static void LoadComboPattern(GcMaskedComboBox list, ListPattern pattern)
        {
            list.BeginUpdate();
            ResetMaskedComboBox(list);
            if (pattern != ListPattern.Default)
            {
                // Example: ListPattern.Simple4 yields "Simple4MaskedComboBox". A missing method
                // leaves the control in its reset state.
                MethodInfo info = typeof(ListPatterns).
                    GetMethod(pattern.ToString() + "MaskedComboBox", BindingFlags.NonPublic | BindingFlags.Static);
                if (info != null)
                    info.Invoke(null, new object[] { list });
            }
            list.EndUpdate();
        }

        /// <summary>
        /// Same settings as Simple1List, applied to the masked combo box's drop-down list.
        /// </summary>
        private static void Simple1MaskedComboBox(GcMaskedComboBox list)
        {
            FillAlternateProperty(list, "BackColor", Color.FromArgb(242, 244, 236), Color.FromArgb(221, 231, 234));
            list.ListSelectedItemStyle.BackColor = Color.FromArgb(221, 215, 188);
            list.ListSelectedItemStyle.ForeColor = Color.Black;
            SetBothLine(list, Color.FromArgb(216, 209, 170), LineStyle.Dot);
            SetHeaderProperty(list, "BackColor", Color.FromArgb(216, 209, 170));
        }

        private static void Simple2MaskedComboBox(GcMaskedComboBox list)
        {
            FillAlternateProperty(list, "BackColor", Color.FromArgb(242, 244, 236), Color.FromArgb(248, 249, 173));
            list.ListSelectedItemStyle.BackColor = Color.FromArgb(144, 167, 62);
            SetBothLine(list, Color.FromArgb(172, 197, 180), LineStyle.Dot);
            SetHeaderProperty(list, "BackColor", Color.FromArgb(211, 226, 216));
        }

        private static void Simple3MaskedComboBox(GcMaskedComboBox list)
        {
            FillAlternateProperty(list, "BackColor", Color.FromArgb(223, 240, 163), Color.FromArgb(242, 244, 236));
            list.ListSelectedItemStyle.BackColor = Color.FromArgb(159, 201, 207);
            SetBothLine(list, Color.FromArgb(162, 194, 102), LineStyle.Dot);
            SetHeaderProperty(list, "BackColor", Color.FromArgb(180, 214, 115));
        }

        private static void Simple4MaskedComboBox(GcMaskedComboBox list)
        {
            FillAlternateProperty(list, "BackColor", Color.FromArgb(251, 236, 208), Color.FromArgb(253, 248, 236));
            list.ListSelectedItemStyle.BackColor = Color.FromArgb(231, 167, 103);
            SetBothLine(list, Color.FromArgb(240, 177, 94), LineStyle.Dot);
            SetHeaderProperty(list, "BackColor", Color.FromArgb(248, 204, 124));
        }

        private static void Simple5MaskedComboBox(GcMaskedComboBox list)
        {
            FillAlternateProperty(list, "BackColor", Color.FromArgb(242, 244, 236), Color.FromArgb(221, 231, 234));
            list.ListSelectedItemStyle.BackColor = Color.FromArgb(221, 215, 188);
            list.ListSelectedItemStyle.ForeColor = Color.Black;
            SetBothLine(list, Color.FromArgb(216, 209, 170), LineStyle.Dot);
            SetHeaderProperty(list, "GradientEffect",
                new GradientEffect(GradientStyle.Axial, GradientDirection.Vertical, Color.FromArgb(221, 236, 254), Color.FromArgb(132, 171, 228)));
        }

        /// <summary>
        /// Alternating gradients, a highlight-based selection gradient, a vertical header gradient,
        /// and dotted lines, as in Gradation1List.
        /// </summary>
        private static void Gradation1MaskedComboBox(GcMaskedComboBox list)
        {
            FillAlternateProperty(list, "GradientEffect",
                new GradientEffect(GradientStyle.Axial, GradientDirection.RightDiagonal, Color.FromArgb(242, 236, 215), Color.White),
                new GradientEffect(GradientStyle.Axial, GradientDirection.Vertical, Color.FromArgb(230, 216, 174), Color.GhostWhite));
            list.ListSelectedItemStyle.BackColor = Color.Transparent;
            list.ListSelectedItemStyle.GradientEffect = new GradientEffect(GradientStyle.Axial,
                GradientDirection.LeftDiagonal, Color.FromKnownColor(KnownColor.Highlight), Color.GhostWhite);
            SetHeaderProperty(list, "GradientEffect",
                new GradientEffect(GradientStyle.Axial, GradientDirection.Vertical, Color.FromArgb(243, 244, 250), Color.FromArgb(154, 153, 182)));
            SetBothLine(list, Color.FromArgb(230, 216, 174), LineStyle.Dot);
        }

        private static void Gradation2MaskedComboBox(GcMaskedComboBox list)
        {
            FillAlternateProperty(list, "GradientEffect",
                new GradientEffect(GradientStyle.Axial, GradientDirection.RightDiagonal, Color.FromArgb(234, 230, 221), Color.White),
                new GradientEffect(GradientStyle.Axial, GradientDirection.Vertical, Color.FromArgb(213, 204, 187), Color.GhostWhite));
            list.ListSelectedItemStyle.BackColor = Color.Transparent;
            list.ListSelectedItemStyle.GradientEffect = new GradientEffect(GradientStyle.Axial,
                GradientDirection.LeftDiagonal, Color.FromKnownColor(KnownColor.Highlight), Color.GhostWhite);
            SetBothLine(list, Color.FromArgb(213, 204, 187), LineStyle.Dot);
        }

        private static void Gradation3MaskedComboBox(GcMaskedComboBox list)
        {
            FillAlternateProperty(list, "GradientEffect",
                new GradientEffect(GradientStyle.Round, GradientDirection.RightDiagonal, Color.FromArgb(200, 216, 216), Color.White),
                new GradientEffect(GradientStyle.Round, GradientDirection.Vertical, Color.FromArgb(200, 216, 216), Color.GhostWhite));
            SetHeaderProperty(list, "GradientEffect",
                new GradientEffect(GradientStyle.Axial, GradientDirection.UpwardDiagonal, Color.White, Color.LightGray));
            list.ListSelectedItemStyle.BackColor = Color.Transparent;
            list.ListSelectedItemStyle.GradientEffect = new GradientEffect(GradientStyle.Axial,
                GradientDirection.LeftDiagonal, Color.FromKnownColor(KnownColor.Highlight), Color.GhostWhite);
            SetBothLine(list, Color.FromArgb(144, 176, 168), LineStyle.Dot);
        }

        /// <summary>
        /// Whole-list gradient for the drop-down; index 0 exists because ResetMaskedComboBox added
        /// one template.
        /// </summary>
        private static void Gradation4MaskedComboBox(GcMaskedComboBox list)
        {
            list.ListItemTemplates[0].Height = 20;
            list.ListGradientEffect = new GradientEffect(GradientStyle.Axial, GradientDirection.Vertical, Color.Wheat, Color.SandyBrown);
            SetBothLine(list, SystemColors.ControlDark, LineStyle.Solid);
            SetHeaderProperty(list, "GradientEffect",
                new GradientEffect(GradientStyle.Axial, GradientDirection.UpwardDiagonal, Color.Wheat, Color.Chocolate));
            list.ListHeaderPane.Height = 20;
            list.ListDefaultColumn.Header.TextEffect = TextEffect.Emboss;
            list.ListDefaultColumn.Header.ForeColor = Color.Brown;
        }

        private static void Gradation5MaskedComboBox(GcMaskedComboBox list)
        {
            list.ListItemTemplates[0].Height = 20;
            list.ListItemTemplates[0].ForeColor = Color.Bisque;
            list.ListGradientEffect = new GradientEffect(GradientStyle.Rectangle, GradientDirection.Vertical, Color.MidnightBlue, Color.DarkGray);
            list.ListGridLines.HorizontalLines.Style = LineStyle.Dot;
            list.ListGridLines.HorizontalLines.Color = SystemColors.ControlLight;
            SetHeaderProperty(list, "GradientEffect",
                new GradientEffect(GradientStyle.Axial, GradientDirection.UpwardDiagonal, Color.LightBlue, Color.Blue));
            list.ListHeaderPane.Height = 20;
            list.ListDefaultColumn.Header.TextEffect = TextEffect.Emboss;
            list.ListDefaultColumn.Header.ForeColor = Color.Purple;
        }

        /// <summary>
        /// Two alternating back and fore colors with a taller second row and goldenrod selection.
        /// </summary>
        private static void Classic1MaskedComboBox(GcMaskedComboBox list)
        {
            FillAlternateProperty(list, "BackColor", Color.Silver, Color.DimGray);
            FillAlternateProperty(list, "ForeColor", SystemColors.MenuHighlight, SystemColors.HighlightText);
            // Depends on the preceding BackColor fill having grown ListItemTemplates to two
            // entries.
            list.ListItemTemplates[1].Height = 20;
            SetHeaderProperty(list, "GradientEffect",
                new GradientEffect(GradientStyle.Axial, GradientDirection.Vertical, Color.DarkGray, Color.DarkGray));
            list.ListHeaderPane.Height = 20;
            list.ListSelectedItemStyle.BackColor = Color.Goldenrod;
            list.ListSelectedItemStyle.ForeColor = Color.DarkBlue;
        }

        private static void Gradation6MaskedComboBox(GcMaskedComboBox list)
        {
            list.ListItemTemplates[0].GradientEffect =
                new GradientEffect(GradientStyle.Round, GradientDirection.Vertical, Color.LightGray, Color.Wheat);
            list.ListItemTemplates[0].Height = 25;
            SetHeaderProperty(list, "GradientEffect",
                new GradientEffect(GradientStyle.Axial, GradientDirection.UpwardDiagonal, Color.LightGray, Color.DarkGray));
            list.ListHeaderPane.Height = 25;
            list.ListDefaultColumn.Header.ContentAlignment = ContentAlignment.MiddleCenter;
            list.ListGridLines.HorizontalLines.Style = LineStyle.DotDashDot;
            list.ListGridLines.HorizontalLines.Color = Color.White;
        }

        /// <summary>
        /// Horizontal and vertical lines get different styles and colors, so they are set one by
        /// one instead of through SetBothLine.
        /// </summary>
        private static void Classic2MaskedComboBox(GcMaskedComboBox list)
        {
            list.ListItemTemplates[0].BackColor = Color.LightCyan;
            list.ListItemTemplates[0].Height = 25;
            SetHeaderProperty(list, "GradientEffect",
                new GradientEffect(GradientStyle.Axial, GradientDirection.Vertical, Color.CadetBlue, Color.CadetBlue));
            list.ListHeaderPane.Height = 25;
            list.ListDefaultColumn.Header.ForeColor = Color.WhiteSmoke;
            list.ListDefaultColumn.Header.ContentAlignment = ContentAlignment.MiddleCenter;
            list.ListGridLines.HorizontalLines.Style = LineStyle.Dot;
            list.ListGridLines.HorizontalLines.Color = Color.MediumSpringGreen;
            list.ListGridLines.VerticalLines.Style = LineStyle.Double;
            list.ListGridLines.VerticalLines.Color = Color.DarkGray;
        }

        /// <summary>
        /// Three rotating back colors and a uniform height of 25 across the resulting three
        /// templates.
        /// </summary>
        private static void Classic3MaskedComboBox(GcMaskedComboBox list)
        {
            FillAlternateProperty(list, "BackColor", Color.RosyBrown, Color.MediumSeaGreen, Color.BurlyWood);
            FillAlternateProperty(list, "Height", 25);
            SetHeaderProperty(list, "GradientEffect",
                new GradientEffect(GradientStyle.Axial, GradientDirection.Vertical, Color.SkyBlue, Color.SkyBlue));
            list.ListHeaderPane.Height = 25;
            list.ListDefaultColumn.Header.ContentAlignment = ContentAlignment.MiddleCenter;
            SetBothLine(list, SystemColors.ControlDarkDark, LineStyle.ThickDashDot);
        }

        /// <summary>
        /// Same as Classic4List for the drop-down: one 25-pixel template, a flat cornflower-blue
        /// header, and separately styled horizontal and vertical lines.
        /// </summary>
        private static void Classic4MaskedComboBox(GcMaskedComboBox list)
        {
            list.ListItemTemplates[0].Height = 25;
            SetHeaderProperty(list, "GradientEffect",
                new GradientEffect(GradientStyle.Axial, GradientDirection.Vertical, Color.CornflowerBlue, Color.CornflowerBlue));
            list.ListHeaderPane.Height = 25;
            list.ListDefaultColumn.Header.ForeColor = Color.DarkBlue;
            list.ListDefaultColumn.Header.ContentAlignment = ContentAlignment.MiddleCenter;
            list.ListGridLines.HorizontalLines.Style = LineStyle.Dot;
            list.ListGridLines.HorizontalLines.Color = Color.MediumSpringGreen;
            list.ListGridLines.VerticalLines.Style = LineStyle.Double;
            list.ListGridLines.VerticalLines.Color = Color.DarkGray;
        }

        /// <summary>
        /// Masked combo box counterpart of FillAlternateProperty. It grows ListItemTemplates to the
        /// value count and assigns values cyclically; with three templates and values (a, b),
        /// template 2 receives a.
        /// </summary>
        private static void FillAlternateProperty(GcMaskedComboBox list, string proeprty, params object[] parameters)
        {
            while (list.ListItemTemplates.Count < parameters.Length)
                list.ListItemTemplates.Add(new ItemTemplate());
            PropertyInfo pro = typeof(ItemTemplate).GetProperty(proeprty);
            if (pro != null)
                for (int i = 0; i < list.ListItemTemplates.Count; i++)
                    pro.SetValue(list.ListItemTemplates[i], parameters[i % parameters.Length], null);
        }

        /// <summary>
        /// Gives the drop-down's vertical lines the horizontal lines' color and style; the vertical
        /// assignment must stay last.
        /// </summary>
        private static void SetBothLine(GcMaskedComboBox list, Color color, LineStyle style)
        {
            list.ListGridLines.HorizontalLines.Color = color;
            list.ListGridLines.HorizontalLines.Style = style;
            list.ListGridLines.VerticalLines = list.ListGridLines.HorizontalLines;
        }

        /// <summary>
        /// Writes one value by name to both the header pane and the default column header of the
        /// drop-down, each only if its type defines that property.
        /// </summary>
        private static void SetHeaderProperty(GcMaskedComboBox list, string property, object value)
        {
            PropertyInfo pro = typeof(ListHeaderPane).GetProperty(property);
            if (pro != null)
                pro.SetValue(list.ListHeaderPane, value, null);
            pro = typeof(ListHeader).GetProperty(property);
            if (pro != null)
                pro.SetValue(list.ListDefaultColumn.Header, value, null);
        }

        /// <summary>
        /// Same reset steps as ResetList(GcComboBox), on the masked combo box's List-prefixed
        /// members.
        /// </summary>
        private static void ResetMaskedComboBox(GcMaskedComboBox list)
        {
            list.ResetListDefaultColumn();
            list.ListDefaultColumn.AutoWidth = true;
            list.ResetListSelectedItemStyle();
            list.ResetListHeaderPane();
            list.ListItemTemplates.Clear();
            list.ResetListGridLines();
            list.ListGradientEffect = null;
            // The single template added after the clear is what every MaskedComboBox pattern
            // method indexes at position 0.
            list.ListItemTemplates.Add(new ItemTemplate());
            list.ListItemTemplates[0].Image = null;
        }
    }
}
