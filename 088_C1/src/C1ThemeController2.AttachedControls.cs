/*
 * Keeps one record for each control attached to a theme controller. The record holds the control
 * through a weak reference, so it does not keep the control alive. It also holds the theme name
 * chosen for the control, any explicit settings, and the theme object currently applied.
 */
using System;
using C1.Win.Themes;
using C1.Win.C1Themes;

partial class C1ThemeController2
{
    class ControlEntry
    {
        private WeakReference _control;
        string _themeName;
        C1ThemeSettings _settings;
        C1Theme _appliedTheme;

        public object Control
        {
            get
            {
                // Once the control has been collected this returns null. FindControlIndex and
                // ApplyThemeToAllControls rely on that null to match or prune dead records.
                if (_control.IsAlive)
                    return _control.Target;

                return null;
            }
            set
            {
                _control = new WeakReference(value, false);
            }
        }

        public string ThemeName
        {
            get
            {
                return _themeName;
            }
            set
            {
                _themeName = value;
            }
        }

        public C1ThemeSettings Settings
        {
            get
            {
                return _settings;
            }
            set
            {
                _settings = value;
            }
        }

        public C1Theme Theme3
        {
            get
            {
                return _appliedTheme;
            }
            set
            {
                _appliedTheme = value;
            }
        }
    }
}
