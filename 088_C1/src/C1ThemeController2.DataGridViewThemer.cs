/*
 * Maps a theme's grid styles onto a standard DataGridView and undoes that mapping when the theme
 * is removed. ThemeChanged reads colors from the theme under C1FlexGrid key paths and turns header
 * visual styles off. It then fills each of the grid's five default cell styles through ApplyTheme.
 * ResetControl reverses these steps. Every property write sits in its own empty catch, so one
 * failing key or setter does not stop the rest.
 */
using System;
using System.Windows.Forms;
using C1.Win.Themes;
using C1.Win.C1Themes;
using System.Drawing;
using System.Reflection;

partial class C1ThemeController2
{
    class DataGridViewThemer : ControlThemer
    {
        #region ** fields

        /// <summary>
        /// Prefix of the style key paths; background keys are built by appending a style name and
        /// "\\Background".
        /// </summary>
        private const string StylesTheme = "C1FlexGrid\\Styles";

        private MethodInfo _resetBackgroundColor;
        private MethodInfo _resetGridColor;

        #endregion

        /// <summary>
        /// Looks up ResetBackgroundColor and ResetGridColor once, through reflection, including
        /// non-public methods. A field stays null when the lookup finds nothing, and ResetControl
        /// then writes a fixed system color instead.
        /// </summary>
        public DataGridViewThemer()
        {
            Type gridType = typeof(DataGridView);
            BindingFlags flags = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;
            _resetBackgroundColor = gridType.GetMethod("ResetBackgroundColor", flags);
            _resetGridColor = gridType.GetMethod("ResetGridColor", flags);
        }

        public override void ThemeChanged(object obj, C1Theme theme)
        {
            DataGridView ctrl = obj as DataGridView;
            if (ctrl == null)
                return;

            if (theme == null)
            {
                ResetControl(ctrl);
                return;
            }

            try { ctrl.BackgroundColor = GetBackgroundColor(theme, StylesTheme + "\\EmptyArea\\Background"); }
            catch { }

            try { ctrl.GridColor = theme.GetColor("C1FlexGrid\\Tree\\LineColor", new Color()); }
            catch { }

            // Header visual styles must be off, otherwise the headers are drawn by the system and
            // the themed header styles set below would not show.
            try { ctrl.EnableHeadersVisualStyles = false; }
            catch { }

            try { ctrl.RowHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single; }
            catch { }

            try { ctrl.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single; }
            catch { }

            ApplyTheme(ctrl.DefaultCellStyle, theme, "C1FlexGrid\\Styles\\Normal", "C1FlexGrid\\Styles\\Highlight");
            ApplyTheme(ctrl.RowsDefaultCellStyle, theme, "C1FlexGrid\\Styles\\Normal", "C1FlexGrid\\Styles\\Highlight");
            ApplyTheme(ctrl.AlternatingRowsDefaultCellStyle, theme, "C1FlexGrid\\Styles\\Alternate", "C1FlexGrid\\Styles\\Highlight");
            ApplyTheme(ctrl.ColumnHeadersDefaultCellStyle, theme, "C1FlexGrid\\Styles\\Fixed", "C1FlexGrid\\Styles\\SelectedColumnHeader");
            ApplyTheme(ctrl.RowHeadersDefaultCellStyle, theme, "C1FlexGrid\\Styles\\Fixed", "C1FlexGrid\\Styles\\SelectedRowHeader");
        }

        protected override void ResetControl(Control control)
        {
            DataGridView grid = control as DataGridView;
            if (grid == null)
                return;

            try
            {
                // Prefers the grid's own reset method; only when reflection found none is the
                // fixed system color written.
                if (_resetBackgroundColor != null)
                    _resetBackgroundColor.Invoke(control, null);
                else
                    grid.BackgroundColor = SystemColors.AppWorkspace;
            }
            catch { }

            try 
            { 
                if (_resetGridColor != null)
                    _resetGridColor.Invoke(control, null);
                else
                    grid.GridColor = SystemColors.ControlDark;
            }
            catch { }

            try { grid.EnableHeadersVisualStyles = true; }
            catch { }

            try { grid.RowHeadersBorderStyle = DataGridViewHeaderBorderStyle.Raised; }
            catch { }

            try { grid.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.Raised; }
            catch { }

            grid.DefaultCellStyle = null;
            grid.RowsDefaultCellStyle = null;
            grid.AlternatingRowsDefaultCellStyle = null;
            grid.ColumnHeadersDefaultCellStyle = null;
            grid.RowHeadersDefaultCellStyle = null;
        }

        /// <summary>
        /// Returns the background's solid color. It returns a default, empty Color when the theme
        /// has no background under the key or when GetSolidColor yields no value.
        /// </summary>
        private Color GetBackgroundColor(C1Theme theme, string styleName)
        {
            ThemeBackground bg = theme.GetBackground(styleName, null);
            if (bg != null)
            {
                Color? color = bg.GetSolidColor();
                if (color.HasValue)
                    return color.Value;
            }

            return new Color();
        }

        /// <summary>
        /// Normal keys supply BackColor, Font and ForeColor; highlight keys supply the two
        /// selection colors. For example, normalName "C1FlexGrid\\Styles\\Alternate" reads
        /// "C1FlexGrid\\Styles\\Alternate\\Background" for BackColor and
        /// "C1FlexGrid\\Styles\\Alternate\\ForeColor" for ForeColor.
        /// </summary>
        private void ApplyTheme(DataGridViewCellStyle toApply, C1Theme theme, string normalName, string highlightName)
        {
            try { toApply.BackColor = GetBackgroundColor(theme, normalName + "\\Background"); }
            catch { }

            try { toApply.Font = theme.GetFont(normalName + "\\Font", null); }
            catch { }

            try { toApply.ForeColor = theme.GetColor(normalName + "\\ForeColor", new Color()); }
            catch { }

            try { toApply.SelectionBackColor = GetBackgroundColor(theme, highlightName + "\\Background"); }
            catch { }

            try { toApply.SelectionForeColor = theme.GetColor(highlightName + "\\ForeColor", new Color()); }
            catch { }
        }

        public static readonly DataGridViewThemer Instance = new DataGridViewThemer();
    }
}
