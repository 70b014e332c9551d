namespace GrapeCity.Documents.Word
{
    /// <summary>
    /// Specifies edit protection settings.
    /// </summary>
    public class EditProtection
    {
        /// <summary>
        /// The password is created on first read, so a null here means no caller has touched
        /// Password yet.
        /// </summary>
        private Password _password;
        private bool _limitFormattingToUnlockedStyles;
        private bool _allowAutoformatToOverrideFormatRestrictions;
        private EditProtectionMode _editMode;
        private bool _isActive;

        /// <summary>
        /// Gets or sets the password specified to enforce protection.
        /// </summary>
        public Password Password
        {
            // Lazily creates a password object constructed with false, so reading Password never
            // returns null unless null was assigned through the setter.
            get => _password ??= new Password(false);
            set => _password = value;
        }

        /// <summary>
        /// Gets or sets whether to enable unlocked sections to have unrestricted
        /// styles and style properties while protection is enforced.
        /// </summary>
        /// <remarks>
        /// This property corresponds to the "Limit formatting to permitted
        /// styles" setting in the Restrict Formatting and Styles of the Word UI.
        /// If this is true, users may use only unlocked styles in this document
        /// and limited Formatting commands. 
        /// If this is false, users may use all styles and direct formatting. 
        /// Regardless of this setting, users can still directly enter the
        /// unstylized text. 
        /// </remarks>
        public bool LimitFormattingToUnlockedStyles
        {
            get => _limitFormattingToUnlockedStyles;
            set => _limitFormattingToUnlockedStyles = value;
        }

        /// <summary>
        /// Gets or sets whether to enable autoformat to override format restrictions 
        /// while protection is enforced.
        /// </summary>
        public bool AllowAutoformatToOverrideFormatRestrictions
        {
            get => _allowAutoformatToOverrideFormatRestrictions;
            set => _allowAutoformatToOverrideFormatRestrictions = value;
        }

        /// <summary>
        /// Gets or sets the editing restrictions to apply.
        /// </summary>
        public EditProtectionMode EditMode
        {
            get => _editMode;
            set => _editMode = value;
        }

        /// <summary>
        /// Gets or sets whether edit protection is active.
        /// </summary>
        public bool IsActive 
        { 
            get => _isActive; 
            set => _isActive = value;
        }

        internal EditProtection()
        {
        }

        internal EditProtection(EditProtection src)
        {
            // Unlike DocumentProtection, this copies the source password even when it was never
            // created, so the copy receives new Password(null) in that case.
            _password = new Password(src._password);
            // Only plain values are copied below; the mode and flags carry no references shared
            // with the source.
            LimitFormattingToUnlockedStyles = src.LimitFormattingToUnlockedStyles;
            AllowAutoformatToOverrideFormatRestrictions = src.AllowAutoformatToOverrideFormatRestrictions;
            EditMode = src.EditMode;
            IsActive = src.IsActive;
        }
    }

    /// <summary>
    /// Specifies document protection settings.
    /// </summary>
    public class DocumentProtection
    {
        /// <summary>
        /// Kept so MarkAsFinal can store its state in the document properties rather than in this
        /// object.
        /// </summary>
        private readonly Settings _settings;

        private Password _writePassword;
        private EditProtection _edit;
        private bool _readOnlyRecommended;
        private bool _blockThemeOrSchemeSwitching;
        private bool _blockQuickStylesetSwitching;

        internal DocumentProtection(Settings settings)
        {
            _settings = settings;
        }

        /// <summary>
        /// Copies only what the source actually created, so HasEditProtection and HasWritePassword
        /// report the same state on the copy as on the source.
        /// </summary>
        internal DocumentProtection(Settings settings, DocumentProtection src)
        {
            _settings = settings;
            if (src._edit != null)
                _edit = new EditProtection(src.EditProtection);
            if (src._writePassword != null)
                _writePassword = new Password(src._writePassword);
            BlockQuickStylesetSwitching = src.BlockQuickStylesetSwitching;
            BlockThemeOrSchemeSwitching = src.BlockThemeOrSchemeSwitching;
            ReadOnlyRecommended = src.ReadOnlyRecommended;
        }

        /// <summary>
        /// Specifies the password used to remove read-only recommendation.
        /// </summary>
        public Password WritePassword
        {
            // Reading WritePassword creates the password, which makes HasWritePassword and
            // IsProtected return true from then on, even if the password stays empty.
            get => _writePassword ??= new Password(true);
            set => _writePassword = value;
        }

        /// <summary>
        /// Gets edit protection setting object.
        /// </summary>
        public EditProtection EditProtection => _edit ??= new EditProtection();

        /// <summary>
        /// Gets or sets whether to automatically open the document in read-only
        /// mode when it is opened by Microsoft Word.
        /// </summary>
        public bool ReadOnlyRecommended
        {
            get => _readOnlyRecommended;
            set => _readOnlyRecommended = value;
        }

        /// <summary>
        /// Specifies the document have final status or not.
        /// </summary>
        public bool MarkAsFinal
        {
            // Final status is held in the custom properties; a missing value reads as false.
            get => _settings.CustomProperties.MarkAsFinal ?? false;
            set
            {
                // Setting writes two places: the custom flag and the built-in Status, which
                // becomes "Final" or is emptied. Setting false therefore clears any other Status
                // text too.
                _settings.CustomProperties.MarkAsFinal = value;
                _settings.BuiltinProperties.Status = value ? "Final" : "";
            }
        }

        /// <summary>
        /// Gets or sets whether to disable switching to a different theme or
        /// color scheme and themed styles in this document.
        /// </summary>
        /// <remarks>
        /// This property corresponds to the "Block Theme Or Scheme Switching" 
        /// in the Read-only option of the Edit Restrictions in the UI of MS Word.
        /// </remarks>
        public bool BlockThemeOrSchemeSwitching
        {
            get => _blockThemeOrSchemeSwitching;
            set => _blockThemeOrSchemeSwitching = value;
        }

        /// <summary>
        /// Gets or sets whether to disable switching to a new quick style set 
        /// attached to a template.
        /// </summary>
        /// <remarks>
        /// This property corresponds to the "Block Quick Style set switching" 
        /// in the Read-only option of the Edit Restrictions in the UI of MS Word.
        /// </remarks>
        public bool BlockQuickStylesetSwitching
        {
            get => _blockQuickStylesetSwitching;
            set => _blockQuickStylesetSwitching = value;
        }

        /// <summary>
        /// True only after EditProtection has been read or the object was copied from a source that
        /// had one; the getter alone is enough to make this true.
        /// </summary>
        internal bool HasEditProtection()
        {
            return _edit != null;
        }

        /// <summary>
        /// Edit protection does not count here; only a created write password or the read-only
        /// recommendation does.
        /// </summary>
        internal bool IsProtected()
        {
            return HasWritePassword() || ReadOnlyRecommended;
        }

        internal bool HasWritePassword()
        {
            return _writePassword != null;
        }
    }
}
