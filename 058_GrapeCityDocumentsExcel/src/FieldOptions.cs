/*
 * Extends ElementStyle with form-field settings: a label, required, read-only, multiline and
 * password flags, placeholder, prefix, suffix and unit text, row and column counts, and title,
 * description and footer strings. Everything is a plain get/set with no validation, so Rows and
 * Columns accept zero or negative values and start at zero. Checked and Focusable start true; the
 * other flags start false. Several subclasses redeclare Label or Required with other types.
 */
namespace GrapeCity.Documents.Excel
{
    internal class FieldOptions:ElementStyle
    {
        /// <summary>
        /// IndexOptions, WidthOptions and PaddingOptions each declare their own Label with a
        /// different type; a FieldOptions reference reads this string, a subclass reference reads
        /// theirs.
        /// </summary>
        public string Label
        {
            get { return label; }
            set { label = value; }
        }
        private string label;

        /// <summary>
        /// PaddingOptions hides this bool with an int Required, so which value is seen depends on
        /// the static type of the reference.
        /// </summary>
        public bool Required
        {
            get { return required; }
            set { required = value; }
        }
        private bool required;

        public bool ReadOnly
        {
            get { return readOnly; }
            set { readOnly = value; }
        }
        private bool readOnly;

        public bool Multiline
        {
            get { return multiline; }
            set { multiline = value; }
        }
        private bool multiline;

        public bool Password
        {
            get { return password; }
            set { password = value; }
        }
        private bool password;

        public string Placeholder
        {
            get { return placeholder; }
            set { placeholder = value; }
        }
        private string placeholder;

        public bool Checked
        {
            get { return isChecked; }
            set { isChecked = value; }
        }
        private bool isChecked = true;

        public bool Focusable
        {
            get { return focusable; }
            set { focusable = value; }
        }
        private bool focusable = true;

        public bool Expanded
        {
            get { return expanded; }
            set { expanded = value; }
        }
        private bool expanded;

        public bool Selected
        {
            get { return selected; }
            set { selected = value; }
        }
        private bool selected;

        /// <summary>
        /// Typed TextAlignment2 and starts at that type's default value.
        /// </summary>
        public TextAlignment2 Border
        {
            get { return border; }
            set { border = value; }
        }
        private TextAlignment2 border;

        public bool Wrap
        {
            get
            {
                return this.wrap;
            }
            set { this.wrap = value; }
        }
        private bool wrap;

        public string Prefix
        {
            get { return this.prefix; }
            set { this.prefix = value; }
        }
        private string prefix;

        public string Suffix
        {
            get { return this.suffix; }
            set { this.suffix = value; }
        }
        private string suffix;

        public string Unit
        {
            get { return this.unit; }
            set { this.unit = value; }
        }
        private string unit;

        public int Rows
        {
            get { return this.rows; }
            set { this.rows = value; }
        }
        private int rows;

        public int Columns
        {
            get { return this.columns; }
            set { this.columns = value; }
        }
        private int columns;

        /// <summary>
        /// This string Content hides ElementStyle's object Content: the two are separate fields, so
        /// setting one through an ElementStyle reference leaves this one unchanged, and the
        /// reverse.
        /// </summary>
        public string Content
        {
            get { return content; }
            set { content = value; }
        }
        private string content;

        public string Title
        {
            get { return this.title; }
            set { this.title = value; }
        }
        private string title;

        public string Description
        {
            get { return this.description; }
            set { this.description = value; }
        }
        private string description;

        public string Footer
        {
            get { return this.footer; }
            set { this.footer = value; }
        }
        private string footer;

        public bool Compact
        {
            get { return this.compact; }
            set { this.compact = value; }
        }
        private bool compact;
    }
}
