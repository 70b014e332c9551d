using System.ComponentModel;
using System.Drawing;
using GrapeCity.Win.Views;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    /// <summary>
    /// The base of the input controls whose text is made of fields (number, date/time, mask, IP
    /// address): the prompt character, the literals, the Tab action, what the clipboard gets and
    /// the alignment go to the fields editor inside.
    /// </summary>
    [ToolboxItem(false)]
    public abstract class FieldsEditorControl : EditBase
    {
        protected FieldsEditorControl()
        {
        }

        protected FieldsEditorControl(IContainer container)
            : base(container)
        {
        }

        internal FieldsEditor FieldsEditor
        {
            get { return TextEditor as FieldsEditor; }
        }

        /// <summary>The character shown in an input field's empty places.</summary>
        [DefaultValue('_')]
        public virtual char PromptChar
        {
            get { return FieldsEditor.PromptChar; }
            set { FieldsEditor.PromptChar = value; }
        }

        /// <summary>Whether the literals are shown always or only around input.</summary>
        [DefaultValue(ShowLiterals.Always)]
        public ShowLiterals ShowLiterals
        {
            get { return FieldsEditor.ShowLiterals; }
            set { FieldsEditor.ShowLiterals = value; }
        }

        /// <summary>Whether Tab moves between the fields or to the next control.</summary>
        [DefaultValue(TabAction.Control)]
        public TabAction TabAction
        {
            get { return FieldsEditor.TabAction; }
            set { FieldsEditor.TabAction = value; }
        }

        /// <summary>Whether copied text keeps the literals.</summary>
        [DefaultValue(ClipContent.IncludeLiterals)]
        public ClipContent ClipContent
        {
            get { return FieldsEditor.ClipContent; }
            set { FieldsEditor.ClipContent = value; }
        }

        /// <summary>Where the fields stand in the control.</summary>
        [DefaultValue(ContentAlignment.MiddleLeft)]
        public virtual ContentAlignment ContentAlignment
        {
            get { return TextEditor.ContentAlignment; }
            set { TextEditor.ContentAlignment = value; }
        }

        internal override bool ProcessTabKeyForIsInputKeyMethod(System.Windows.Forms.Keys modifierKeys)
        {
            return TabAction == TabAction.Field && FieldsEditor != null && FieldsEditor.CanMoveFieldByTab(modifierKeys);
        }
    }
}
