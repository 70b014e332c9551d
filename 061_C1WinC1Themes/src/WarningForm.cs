/*
 * Shows a modal warning dialog that the user can silence for good, keeping that choice as the
 * default value of a registry key under HKEY_CURRENT_USER. ShowWarning reads the flag, raises the
 * static ShowingDialog event, shows the form, and writes the flag back when the checkbox is
 * ticked; IsWarningDisabled only reads the flag. Two attribute classes tie localized descriptions
 * and categories to DesignStrings. In DesignStrings, each property fetches one localizable UI
 * string through StringsManager, and nested classes group the strings for the editor form and for
 * utility messages.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using Microsoft.Win32;

namespace C1.Win.C1Themes
{
    using C1.Win.Localization;

    [EndUserLocalizeOptions]
    internal class WarningForm : Form
    {
        /// <summary>
        /// Raised with a null sender just before the dialog opens, so listeners can react to the
        /// modal form appearing. It is hidden from the editor's member browser.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static event EventHandler ShowingDialog;
        private static void OnShowingDialog()
        {
            // The null check avoids invoking an event that has no subscribers.
            if (ShowingDialog != null)
            {
                ShowingDialog(null, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Shows warning unless warning was disabled by user.
        /// </summary>
        /// <param name="warningText">Text to show in warning dialog.</param>
        /// <param name="warningDisableRegistryKey">Registry subkey under HKCU where to store flag whether
        /// warning is disabled by user. If this subkey exists and contains value 1 then warning
        /// will not be shown.</param>
        public static void ShowWarning(string warningText, string warningDisableRegistryKey)
        {
            // Declared outside the try so that the key opened here can be reused after the dialog
            // closes to store the user's choice.
            RegistryKey key;
            try
            {
                // CreateSubKey opens the key for writing and creates it if it is missing, so a
                // first call leaves an empty key behind. The empty-name value is the key's default
                // value.
                key = Registry.CurrentUser.CreateSubKey(warningDisableRegistryKey);
                // The flag must be the string "1". A numeric value 1 fails the as-string cast,
                // becomes null, and does not count as disabled.
                if (key.GetValue(string.Empty, string.Empty) as string == c_DisableValue)
                {
                    return;
                }
            }
            catch
            {
                // Any registry failure skips the warning altogether rather than showing it.
                return;
            }
            using (WarningForm form = new WarningForm())
            {
                form.m_lblWarningText.Text = warningText;
                OnShowingDialog();
                // ShowDialog blocks until the OK button or Esc closes the form. The checkbox is
                // read afterwards no matter how the form was closed.
                form.ShowDialog();
                if (form.m_chkDisableWarning.Checked)
                {
                    // Written only when the box is ticked; an unticked box never clears an
                    // existing flag.
                    key.SetValue(string.Empty, c_DisableValue);
                }
            }
        }

        /// <summary>
        /// Uses OpenSubKey, which does not create the key, so a missing key returns false. Any
        /// exception returns true, the opposite default from a normal read.
        /// </summary>
        public static bool IsWarningDisabled(string warningDisableRegistryKey)
        {
            try
            {
                RegistryKey key = Registry.CurrentUser.OpenSubKey(warningDisableRegistryKey);
                return key != null && key.GetValue(string.Empty, string.Empty) as string == c_DisableValue;
            }
            catch
            {
                return true;
            }
        }

        /// <summary>
        /// Marker stored as a string value and matched exactly by both readers.
        /// </summary>
        private const string c_DisableValue = "1";

        public WarningForm()
        {
            InitializeComponent();
            // Runs after InitializeComponent so that the controls it localizes already exist.
            StringsManager.LocalizeControl(typeof(Strings), this, typeof(WarningForm));
        }

        protected override void Dispose(bool disposing)
        {
            // The designer code adds nothing to components, so it stays null and this check covers
            // that case.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_chkDisableWarning = new System.Windows.Forms.CheckBox();
            this.m_btnOk = new System.Windows.Forms.Button();
            this.m_lblWarningText = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // m_chkDisableWarning
            // 
            this.m_chkDisableWarning.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_chkDisableWarning.AutoSize = true;
            this.m_chkDisableWarning.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.m_chkDisableWarning.Location = new System.Drawing.Point(12, 131);
            this.m_chkDisableWarning.Name = "m_chkDisableWarning";
            this.m_chkDisableWarning.Size = new System.Drawing.Size(178, 18);
            this.m_chkDisableWarning.TabIndex = 0;
            this.m_chkDisableWarning.Text = "Don\'t show this message again";
            // 
            // m_btnOk
            // 
            this.m_btnOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_btnOk.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_btnOk.Location = new System.Drawing.Point(303, 128);
            this.m_btnOk.Name = "m_btnOk";
            this.m_btnOk.Size = new System.Drawing.Size(75, 23);
            this.m_btnOk.TabIndex = 1;
            this.m_btnOk.Text = "OK";
            // 
            // m_lblWarningText
            // 
            this.m_lblWarningText.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_lblWarningText.Location = new System.Drawing.Point(13, 13);
            this.m_lblWarningText.Name = "m_lblWarningText";
            this.m_lblWarningText.Size = new System.Drawing.Size(365, 100);
            this.m_lblWarningText.TabIndex = 2;
            this.m_lblWarningText.Text = "lblWarningText";
            // 
            // WarningForm
            // 
            this.AcceptButton = this.m_btnOk;
            this.CancelButton = this.m_btnOk;
            this.ClientSize = new System.Drawing.Size(390, 163);
            this.Controls.Add(this.m_lblWarningText);
            this.Controls.Add(this.m_btnOk);
            this.Controls.Add(this.m_chkDisableWarning);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "WarningForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = DesignStrings.Warning;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// These controls are protected, so a derived form can adjust them. ShowWarning writes the
        /// label text and reads the checkbox state.
        /// </summary>
        protected CheckBox m_chkDisableWarning;
        protected Button m_btnOk;
        protected Label m_lblWarningText;
    }

    /// <summary>
    /// Binds the shared localization description attribute to DesignStrings, passing it as the
    /// resource type along with the key and the English description.
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    internal class C1DescriptionAttribute : C1.Win.Localization.C1DescriptionAttribute
    {
        public C1DescriptionAttribute(string key, string description)
            : base(typeof(DesignStrings), key, description)
        {
        }
    }

    /// <summary>
    /// Does the same for categories. One constructor takes only the category name; the other also
    /// takes an explicit key.
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    internal class C1CategoryAttribute : C1.Win.Localization.C1CategoryAttribute
    {
        public C1CategoryAttribute(string categoryName)
            : base(typeof(DesignStrings), categoryName)
        { }

        public C1CategoryAttribute(string key, string categoryName)
            : base(typeof(DesignStrings), key, categoryName)
        { }
    }

    /// <summary>
    /// Every property below passes its own getter's MethodBase, together with the English text, to
    /// StringsManager.GetString, so the property itself identifies the string. Renaming a property
    /// therefore changes that identity.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public static class DesignStrings
    {
        #region sentence for runtime strings (explanation for translator and sentence id for display label)
        public static string BuiltinThemes
        {
            get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "VelteNor themes"); }
        }
        public static string UserThemes
        {
            get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "User themes"); }
        }
        public static string Warning
        {
            get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Warning"); }
        }
        public static string AboutFmt
        {
            get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "About C1ThemeController"); }
        }
        /// <summary>
        /// Placeholders: {0} is the config file and {1} is the project name.
        /// </summary>
        public static string AddAppConfigQuestion
        {
            get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "ApplicationTheme stored in application config file ({0}), add it to the project \"{1}\"?"); }
        }
        public static string AddApplicationThemeSettingQuestion
        {
            get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Add ApplicationTheme setting to the application config file ({0})?"); }
        }
        public static string AddTheme
        {
            get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Add theme..."); }
        }
        public static string AddThemeTooltip
        {
            get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Adds a theme from a .c1theme file to the current application's resources"); }
        }
        public static string ReloadThemes
        {
            get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Reload themes"); }
        }
        public static string ReloadThemesTooltip
        {
            get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Reloads all themes used by the current application"); }
        }
        public static string Edit
        {
            get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Set themes..."); }
        }
        public static string EditTooltip
        {
            get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Sets or clears themes on the available themable controls"); }
        }
        public static string AddThemeDialogTitle
        {
            get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Select theme file"); }
        }
        /// <summary>
        /// If {0} is "c1theme" and {1} is "c1themez", this becomes "All C1Theme files (*.c1theme,
        /// *.c1themez)|*.c1theme;*.c1themez|...", followed by plain-only, compressed-only and
        /// all-files pairs in the description|pattern layout that Windows Forms file dialogs use.
        /// </summary>
        public static string ThemeDialogFilter
        {
            get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "All C1Theme files (*.{0}, *.{1})|*.{0};*.{1}|C1Theme files (*.{0})|*.{0}|Compressed C1Theme files (*.{1})|*.{1}|All files (*.*)|*.*"); }
        }
        public static string CannotAddThemeStartupProject
        {
            get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Cannot add theme to the project: startup project could not be determined."); }
        }
        public static string CannotAddThemeCopyFailed
        {
            get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Cannot add theme to the project: could not copy theme file {0} to {1}."); }
        }
        /// <summary>
        /// {0} is the config file and {1} is the error text, which follows a line break.
        /// </summary>
        public static string CannotChangeValueInAppConfig
        {
            get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Cannot change C1ApplicationTheme value in application config file ({0}), error:\r\n{1}"); }
        }
        #endregion
        /// <summary>
        /// Starts null and is only stored and returned here; callers must assign it.
        /// </summary>
        private static System.Resources.ResourceManager _resMgr = null;
        /// <summary>
        /// Gets or sets the <see cref="System.Resources.ResourceManager"/> used by <see cref="DesignStrings"/>.
        /// </summary>
        public static System.Resources.ResourceManager ResourceManager
        {
            get { return DesignStrings._resMgr; }
            set { DesignStrings._resMgr = value; }
        }

        private static System.Globalization.CultureInfo _uiCulture;
        /// <summary>
        /// Gets the <see cref="System.Globalization.CultureInfo"/> used by <see cref="DesignStrings"/>.
        /// </summary>
        public static System.Globalization.CultureInfo UICulture
        {
            get
            {
                // Captured from CurrentUICulture on first read and then kept, so later changes to
                // the thread's UI culture are not seen. There is no setter to reset it.
                if (DesignStrings._uiCulture == null)
                {
                    DesignStrings._uiCulture = System.Globalization.CultureInfo.CurrentUICulture;
                }
                return DesignStrings._uiCulture;
            }
        }


        /// <summary>
        /// Strings for the theme-controller editor form, fetched the same way. ThemeLabelText fills
        /// {0} with a name placed before the word "theme:".
        /// </summary>
        public static class C1ThemeControllerEditorForm
        {
            #region sentence for runtime strings (explanation for translator and sentence id for display label)
            public static string ThemeColumnCaption
            {
                get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Theme"); }
            }
            public static string UndoActionCaption
            {
                get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Change properties of {0}"); }
            }
            public static string ThemeLabelText
            {
                get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "{0} theme:"); }
            }
            public static string SettingsText
            {
                get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Customize theme settings."); }
            }
            #endregion
        }

        /// <summary>
        /// Message templates for type lookups and XML reading errors. XmlPositionMask1 takes the
        /// line, position and local name; XmlPositionMask2 takes only the local name.
        /// </summary>
        public static class Utils
        {
            #region sentence for runtime strings (explanation for translator and sentence id for display label)
            public static string TypeNotFound
            {
                get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Type [{0}] not found."); }
            }
            public static string InvalidXmlContent
            {
                get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Invalid XML content, XML stream position:\r\n{0}"); }
            }
            public static string XmlPositionMask1
            {
                get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "LineNumber: [{0}], LinePosition: [{1}], LocalName: [{2}]"); }
            }
            public static string XmlPositionMask2
            {
                get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "LocalName: [{0}]"); }
            }
            #endregion
        }

    }
}
