using System;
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

        private HighlightText _highlightText = HighlightText.None;

        /// <summary>Raised when the caret moves into a field.</summary>
        public event EventHandler<FieldEventArgs> FieldEnter;

        /// <summary>Raised when the caret leaves a field.</summary>
        public event EventHandler<FieldEventArgs> FieldLeave;

        /// <summary>Raised after a field has painted itself.</summary>
        public event EventHandler<FieldPaintEventArgs> FieldPaint;

        /// <summary>Raised when the fields editor spins its value up (spin button, keys or wheel).</summary>
        public event EventHandler SpinUp;

        /// <summary>Raised when the fields editor spins its value down.</summary>
        public event EventHandler SpinDown;

        internal override void InitializeComponents()
        {
            base.InitializeComponents();
            if (FieldsEditor != null)
            {
                FieldsEditor.SpinUp += (s, e) => OnSpinUp(e);
                FieldsEditor.SpinDown += (s, e) => OnSpinDown(e);
            }
        }

        protected virtual void OnSpinUp(EventArgs e)
        {
            SpinUp?.Invoke(this, e);
        }

        protected virtual void OnSpinDown(EventArgs e)
        {
            SpinDown?.Invoke(this, e);
        }

        internal FieldsEditor FieldsEditor
        {
            get { return TextEditor as FieldsEditor; }
        }

        /// <summary>The fields editor inside, as the side buttons spin it.</summary>
        internal FieldsEditor InnerEditor
        {
            get { return FieldsEditor; }
        }

        /// <summary>Whether the fields are empty, partly or wholly filled.</summary>
        [Browsable(false)]
        public InputStatus InputStatus
        {
            get { return FieldsEditor.InputStatus; }
        }

        /// <summary>What is selected when the control gets the focus.</summary>
        [DefaultValue(HighlightText.None)]
        public HighlightText HighlightText
        {
            get { return _highlightText; }
            set { _highlightText = value; }
        }

        internal void NotifyFieldEnter(FieldEventArgs e)
        {
            FieldEnter?.Invoke(this, e);
        }

        internal void NotifyFieldLeave(FieldEventArgs e)
        {
            FieldLeave?.Invoke(this, e);
        }

        internal void NotifyFieldPaint(FieldPaintEventArgs e)
        {
            FieldPaint?.Invoke(this, e);
        }

        /// <summary>On entering, the whole text or the active field is selected as HighlightText says.</summary>
        protected override void OnEnter(EventArgs e)
        {
            base.OnEnter(e);
            if (FieldsEditor == null)
                return;
            if (_highlightText == HighlightText.All)
                FieldsEditor.SelectAll();
            else if (_highlightText == HighlightText.Field && FieldsEditor.ActiveField != null)
            {
                Field field = FieldsEditor.ActiveField;
                FieldsEditor.Segments.Select(new GrapeCity.Win.Text.CharPosition(field.SegmentIndex, 0),
                    new GrapeCity.Win.Text.CharPosition(field.SegmentIndex, field.Segment.Length));
            }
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
