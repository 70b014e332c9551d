/*
 * Implements the text-editing part of an image-capable combo box cell. It draws an optional image
 * column beside the text, blocks editing commands while the editor is not editable, and reports
 * edits made by the user or by method calls through OperatedTextByUIOperationOrMethod. Each
 * editing entry point (clipboard methods, key handlers, autocomplete, Process* overrides) first
 * stores the current text in _oldText, the operation kind and the modified flag, then calls the
 * base editor. The report is raised either by FireOperatedTextByUIOrMethodEvent, by OnTextChanged,
 * or by the Executed hook that Execute attaches to text input commands. Layout, painting and input
 * filtering look up the nearest ComboPlusElement ancestor for its drop-down style, selected index,
 * flat style and dropped state.
 */
using System;
using System.Drawing;
using System.Drawing.Design;
using System.Globalization;
using System.Windows.Forms;

using GcColor = System.Drawing.Color;
using GrapeCity.Win.Spread.InputMan.CellType;
using GrapeCity.Win.Views.Documents;
using GrapeCity.Framework.Spread.InputMan.CellType.Views;
using GrapeCity.Framework.Spread.InputMan.CellType.Views.Windows;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Themes;
using GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls;
using Point = System.Drawing.Point;
using Size = System.Drawing.Size;
using Rectangle = System.Drawing.Rectangle;
using PaintEventArgs = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.PaintEventArgs;
using ControlStyles = GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.ControlStyles;

namespace GrapeCity.Win.Views
{
    using TextChangingEventArgs = GrapeCity.Win.Spread.InputMan.CellType.TextChangingEventArgs;
    using HorizontalAlignment = System.Windows.Forms.HorizontalAlignment;
    using ElementMessage = GrapeCity.Framework.Spread.InputMan.CellType.Views.ElementMessage;
    /// <summary>
    /// Serves as the combo's text editor through IComboBoxTextEditor, and as an
    /// IElementMessageProcessor so that it can pass on only a reduced set of routed messages while
    /// Enabled reports false.
    /// </summary>
    internal class ComboPlusEditorView : EditorView, IElementMessageProcessor, ComboBaseElement.IComboBoxTextEditor
    {
        #region fields
        private ImageList _imageList;
        private object _image;
        private HorizontalAlignment _imageAlign;
        private TextBoxStyle _textBoxStyle;
        /// <summary>
        /// Pending-report flag. Each editing entry point sets it before the base edit runs. It is
        /// cleared when FireOperatedTextByUIOrMethodEvent finds the editor non-editable or
        /// read-only or the text unchanged, by OnTextChanged, by Execute after every command, and
        /// by a combo selected-index change.
        /// </summary>
        private bool _modifiedTextByUIOperationOrMethod;
        private bool _hover;
        /// <summary>
        /// Kind of the most recently recorded operation, passed with _oldText in the event args.
        /// </summary>
        private UIOrMethodOperationType _uiOrMethodOperationType;
        #endregion
        #region methods and properties
        public void UpdateAlternateState()
        {
        }

        public void DisableHighLightTextFeature()
        {
            HighlightText = false;
        }

        /// <summary>
        /// Forwards to InnerSetText, which may filter the text and always collapses the selection
        /// and refreshes the caret and display.
        /// </summary>
        public void InnerSyncSetTextWithCanCanelOperation(string text, bool canCancel)
        {
            this.InnerSetText(text, canCancel);
        }

        /// <summary>
        /// Forwards to the base SetText without recording _oldText or an operation kind beforehand.
        /// </summary>
        public void SyncSetTextWithFireInvalidEventOperation(string text, bool fireInvalidEvent)
        {
            this.SetText(text, fireInvalidEvent);
        }

        public event EventHandler<EventArgs> EditableChanged;
        /// <summary>
        /// Raised by the Editable setter after the new value is stored and before the repaint.
        /// </summary>
        protected virtual void OnEditableChanged(object sender, EventArgs e)
        {
            if (EditableChanged != null)
            {
                EditableChanged(sender, e);
            }
        }

        public event EventHandler<OperatedTextByUIOrMethodEventArgs> OperatedTextByUIOperationOrMethod;
        protected virtual void OnOperatedTextByUIOperationOrMethod(object sender, OperatedTextByUIOrMethodEventArgs e)
        {
            if (OperatedTextByUIOperationOrMethod != null)
            {
                OperatedTextByUIOperationOrMethod(sender, e);
            }
        }

        /// <summary>
        /// Reports only when the modified flag is set and the editor is editable and not read-only;
        /// in the non-editable or read-only case the flag is dropped. When the text still equals
        /// _oldText the flag is cleared but the event is still raised once. Example: an edit that
        /// leaves "abc" as "abc" raises the event with old and new both "abc" and resets the flag.
        /// </summary>
        private void FireOperatedTextByUIOrMethodEvent()
        {
            // Dropping the flag here also keeps a later OnTextChanged from reporting this
            // operation.
            if (!Editable || ReadOnly)
            {
                ModifiedTextByUIOperationOrMethod = false;
                return;
            }

            string text = this.Text;
            OperatedTextByUIOrMethodEventArgs args = new OperatedTextByUIOrMethodEventArgs(_oldText, text, _uiOrMethodOperationType);
            if (ModifiedTextByUIOperationOrMethod)
            {
                // Clearing the flag for unchanged text stops OnTextChanged from reporting the same
                // operation again; when the text did change, the flag stays set.
                if (_oldText == text)
                {
                    ModifiedTextByUIOperationOrMethod = false;
                }

                this.OnOperatedTextByUIOperationOrMethod(this, args);
            }
        }

        /// <summary>
        /// -1 means no unselected image. GetUnSelectedImage only uses values from 0 to
        /// ImageList.Images.Count - 1.
        /// </summary>
        private int _unselectedImage = -1;
        /// <summary>
        /// Width in pixels of the image column. It is added to the left padding for every style
        /// except TextOnly.
        /// </summary>
        private int _imageWidth = 16;
        private bool _editable = true;
        /// <summary>
        /// Text captured just before the most recently recorded operation. It becomes the old value
        /// in the event args.
        /// </summary>
        private string _oldText = string.Empty;
        /// <summary>
        /// Backing value for NeedEraseBackground. It starts true, matching the EraseBackground
        /// style that DrawText restores after each paint.
        /// </summary>
        private bool _needEraseBackground = true;
        #endregion
        #region public methods and properties
        /// <summary>
        /// Initializes new instance of the ComboPlusEditorView type.
        /// </summary>
        public ComboPlusEditorView()
        {
            // Keeps the combo editor to one line, and Return and Tab are not accepted as input.
            MultiLine = false;
            AcceptsReturn = false;
            AcceptsTab = false;
        }

        /// <summary>
        /// Gets or sets the ImageList to use to display icons and images on the combo box items.
        /// </summary>
        public ImageList ImageList
        {
            get
            {
                return _imageList;
            }
            set
            {
                // Uses reference comparison, so assigning the same ImageList instance again does
                // not repaint.
                if (!object.ReferenceEquals(value, _imageList))
                {
                    _imageList = value;
                    this.Refresh();
                }
            }
        }

        /// <summary>
        /// Gets or sets combobox's cell image.
        /// </summary>
        public object Image
        {
            get
            {
                return _image;
            }
            set
            {
                // Both operands are typed object, so this compares references. A new boxed index
                // such as a second boxed 3 counts as a change and repaints.
                if (value != _image)
                {
                    _image = value;
                    this.Refresh();
                }
            }
        }

        /// <summary>
        /// Gets or sets index of the unselected image.
        /// </summary>
        public int UnSelectedImage
        {
            get
            {
                return _unselectedImage;
            }
            set
            {
                if (_unselectedImage != value)
                {
                    _unselectedImage = value;
                    // The unselected image is drawn only while the ancestor combo has
                    // SelectedIndex -1, so a repaint is needed only in that state.
                    ComboPlusElement element = this.FindSpecifiedParent(typeof(ComboPlusElement)) as ComboPlusElement;
                    if (element != null && element.SelectedIndex == -1)
                    {
                        this.Refresh();
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets current value used to indicate how to display combo box's cell.
        /// </summary>
        public TextBoxStyle TextBoxStyle
        {
            get
            {
                return _textBoxStyle;
            }
            set
            {
                if (value != _textBoxStyle)
                {
                    _textBoxStyle = value;
                    // The style decides whether the image column is added to Padding, so layout is
                    // redone before the repaint.
                    this.PerformLayout();
                    this.Refresh();
                }
            }
        }

        /// <summary>
        /// Gets or sets width of the image display area.
        /// </summary>
        public int ImageWidth
        {
            get
            {
                return _imageWidth;
            }
            set
            {
                if (value != _imageWidth)
                {
                    _imageWidth = value;
                    // ImageWidth feeds the left padding and the image box width, so layout must be
                    // redone before the repaint.
                    this.PerformLayout();
                    this.Refresh();
                }
            }
        }

        /// <summary>
        /// Gets or sets horizontal alignment of the image.
        /// </summary>
        public HorizontalAlignment ImageAlign
        {
            get
            {
                return _imageAlign;
            }
            set
            {
                if (value != _imageAlign)
                {
                    _imageAlign = value;
                    this.Refresh();
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the combox box's cell is editable.
        /// </summary>
        public bool Editable
        {
            get
            {
                return _editable;
            }
            set
            {
                if (value != _editable)
                {
                    _editable = value;
                    // Listeners are notified before the repaint, with the new value already
                    // stored.
                    OnEditableChanged(this, EventArgs.Empty);
                    this.Refresh();
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the combox box's cell is enabled.
        /// </summary>
        public override bool Enabled
        {
            get
            {
                // Reports disabled whenever the editor is not editable or shows only the image,
                // even if the underlying control is enabled. base.Enabled and ComboEditorEnabled
                // still give the real state, and IElementMessageProcessor.Process uses the
                // difference to filter input.
                if (!Editable
                    || TextBoxStyle == TextBoxStyle.ImageOnly)
                {
                    return false;
                }

                return base.Enabled;
            }
            set
            {
                base.Enabled = value;
            }
        }

        /// <summary>
        /// Gets or sets hover state.
        /// </summary>
        public bool Hover
        {
            get
            {
                return _hover;
            }
            set
            {
                if (value != _hover)
                {
                    _hover = value;
                    this.Refresh();
                }
            }
        }

        /// <summary>
        /// The padding as stored, without the drop-down-list inset or the image column.
        /// OnPaintControl uses it for the text bounds.
        /// </summary>
        private Padding ActualPadding
        {
            get
            {
                return base.Padding;
            }
        }

        /// <summary>
        /// Base padding plus the drop-down-list inset, without the image column. DrawImage places
        /// the image at its left edge, which is where the extra left space in Padding begins.
        /// </summary>
        private Padding PaddingForImage
        {
            get
            {
                Padding extralPadding
                    = base.Padding;

                extralPadding += this.GetExtralPaddingForDropDownList();
                return extralPadding;
            }
        }

        /// <summary>
        /// Gets or sets padding used by the combox box's cell.
        /// </summary>
        public override Padding Padding
        {
            get
            {
                // The getter returns more than the setter stored, so writing a read value back
                // adds the extras a second time.
                Padding extralPadding
                    = base.Padding;

                extralPadding += this.GetExtralPaddingForDropDownList();
                // Example: stored padding (2,2,2,2), DropDownList style, ImageWidth 16 and style
                // Both give (3,3,3,3) after the inset, then (19,3,3,3).
                extralPadding += this.GetExtralPaddingForImage();

                return extralPadding;
            }
            set
            {
                // Each side must be zero or more; a negative side throws before anything is
                // stored.
                if (value.Left < 0
                    || value.Right < 0
                    || value.Top < 0
                    || value.Bottom < 0)
                {
                    throw new ArgumentOutOfRangeException(
                        "Padding"
                        , SR.GetString(
                            "ArgumentOutOfRangeException.InvalidLowBoundArgument"
                            , "Padding"
                            , value.ToString()
                            , "(0,0,0,0)"
                            )
                        );
                }

                // Only the caller's own padding is stored; the insets are added again on every
                // read.
                base.Padding = value;
            }
        }

        /// <summary>
        /// Gets or sets whether the combox box's cell is enable.
        /// </summary>
        public bool ComboEditorEnabled
        {
            // Exposes the real enabled state, bypassing the Editable and ImageOnly rules of the
            // Enabled getter.
            get
            {
                return base.Enabled;
            }
            set
            {
                base.Enabled = value;
            }
        }

        /// <summary>
        /// Gets or sets the selected text in the typing zone without firing text changing event.
        /// </summary>
        public override string SelectedText
        {
            get
            {
                return base.SelectedText;
            }

            set
            {
                // Reports only when the selected text actually changes. _oldText is captured
                // before the base replaces the selection.
                if (base.SelectedText != value)
                {
                    ModifiedTextByUIOperationOrMethod = true;
                    _oldText = this.Text;
                    _uiOrMethodOperationType = UIOrMethodOperationType.SelectedText;
                    base.SelectedText = value;
                    FireOperatedTextByUIOrMethodEvent();
                }
            }
        }

        internal bool ModifiedTextByUIOperationOrMethod
        {
            get
            {
                return _modifiedTextByUIOperationOrMethod;
            }
            private set
            {
                _modifiedTextByUIOperationOrMethod = value;
            }
        }

        void ComboBaseElement.IComboBoxTextEditor.OnComboSelectedIndexChanged()
        {
            // Drops any pending flag, so the next text change is not reported as a UI or method
            // operation.
            ModifiedTextByUIOperationOrMethod = false;
        }
        #endregion

        public override bool CanShowAlternateText
        {
            get
            {
                // Alternate text is suppressed under the same conditions that make Enabled report
                // false.
                if (!Editable
                    || TextBoxStyle == TextBoxStyle.ImageOnly)
                {
                    return false;
                }

                return base.CanShowAlternateText;
            }
        }

        protected override bool CanShowRecommendedValue
        {
            get
            {
                // Recommended values are suppressed under the same non-editable or image-only
                // conditions.
                if (!Editable
                    || TextBoxStyle == TextBoxStyle.ImageOnly)
                {
                    return false;
                }

                return base.CanShowRecommendedValue;
            }
        }

        #region TextBox member functions
        public void DeselectAll()
        {
            // Collapses the selection at position 0. Because Select is overridden, this does
            // nothing while not editable.
            Select(0, 0);
        }

        public override void Copy()
        {
            // Copy is blocked while not editable, like every other editing method in this region.
            if (!Editable)
            {
                return;
            }

            base.Copy();
        }

        public override void Paste()
        {
            if (!Editable)
            {
                return;
            }

            // The recording pattern shared by the editing methods: set the flag, capture the old
            // text and the operation kind, run the base operation, then call
            // FireOperatedTextByUIOrMethodEvent.
            ModifiedTextByUIOperationOrMethod = true;
            _oldText = this.Text;
            _uiOrMethodOperationType = UIOrMethodOperationType.Paste;
            base.Paste();
            FireOperatedTextByUIOrMethodEvent();
        }

        public override void Clear()
        {
            if (!Editable)
            {
                return;
            }

            ModifiedTextByUIOperationOrMethod = true;
            _oldText = this.Text;
            // Both Clear and ShortcutClear are reported with the Clear operation kind.
            _uiOrMethodOperationType = UIOrMethodOperationType.Clear;
            base.Clear();
            FireOperatedTextByUIOrMethodEvent();
        }

        public override void Cut()
        {
            if (!Editable)
            {
                return;
            }

            ModifiedTextByUIOperationOrMethod = true;
            _oldText = this.Text;
            _uiOrMethodOperationType = UIOrMethodOperationType.Cut;
            base.Cut();
            FireOperatedTextByUIOrMethodEvent();
        }

        public override void Select(int start, int length)
        {
            if (!Editable)
            {
                return;
            }

            base.Select(start, length);
        }

        public override void SelectAll()
        {
            if (!Editable)
            {
                return;
            }

            base.SelectAll();
        }

        public override void AppendText(string text)
        {
            if (!Editable)
            {
                return;
            }

            ModifiedTextByUIOperationOrMethod = true;
            _oldText = this.Text;
            _uiOrMethodOperationType = UIOrMethodOperationType.AppendText;

            base.AppendText(text);
            FireOperatedTextByUIOrMethodEvent();

            // After appending, a focused editor asks the ancestor combo to re-run its filtering
            // against the new text.
            if (Focused)
            {
                ComboPlusElement element = this.FindSpecifiedParent(typeof(ComboPlusElement)) as ComboPlusElement;
                element.ProcessUIInputForFilter();
            }
        }

        public override void ClearUndo()
        {
            if (!Editable)
            {
                return;
            }

            base.ClearUndo();
        }

        public override void Undo()
        {
            if (!Editable)
            {
                return;
            }

            // Undo here only checks Editable. The Undo operation kind is recorded in ProcessUndo
            // instead.
            base.Undo();
        }

        public override void ShortcutClear()
        {
            if (!Editable)
            {
                return;
            }

            ModifiedTextByUIOperationOrMethod = true;
            _oldText = this.Text;
            // Shortcut clearing is reported with the same Clear kind as the Clear method.
            _uiOrMethodOperationType = UIOrMethodOperationType.Clear;
            base.ShortcutClear();
            FireOperatedTextByUIOrMethodEvent();
        }
        #endregion

        /// <summary>
        /// Records an AutoCompleteInput operation, then sets the text through SetText with true.
        /// Unlike the public editing methods it does not check Editable. It never calls
        /// FireOperatedTextByUIOrMethodEvent, so any report depends on OnTextChanged seeing the
        /// flag.
        /// </summary>
        internal void UpdateTextForAutoComplete(string text)
        {
            ModifiedTextByUIOperationOrMethod = true;
            _oldText = this.Text;
            _uiOrMethodOperationType = UIOrMethodOperationType.AutoCompleteInput;
            SetText(text, true);
        }

        /// <summary>
        /// Null or empty text, and any text when there is no Format and AllowSpace is Both, goes to
        /// the document unchanged. Other text goes through FilterText, but only if it differs from
        /// the current text; identical text is not set again. In every case the selection collapses
        /// to 0 and the caret and display are refreshed.
        /// </summary>
        internal void InnerSetText(string text, bool canCancel)
        {
            if (string.IsNullOrEmpty(text))
            {
                Document.SetText(text, canCancel);
            }
            else if (string.IsNullOrEmpty(this.Format)
                && this.AllowSpace == AllowSpace.Both)
            {
                Document.SetText(text, canCancel);
            }
            else if (base.Text != text)
            {
                bool textFiltered;
                // Only the filtered string is used; the textFiltered result is ignored.
                string filteredText = FilterText(text, out textFiltered);
                Document.SetText(filteredText, canCancel);
            }

            // Collapsing the selection to 0 happens on all three paths, including the path that
            // sets no text.
            Document.Select(0, 0, false);

            UpdateCaret();
            Refresh();
        }

        /// <summary>
        /// DropDownList style gets a one-pixel inset on every side; other drop-down styles get
        /// none.
        /// </summary>
        private Padding GetExtralPaddingForDropDownList()
        {
            Padding extralPadding
                = Padding.Empty;

            ComboPlusElement comboElement = this.FindSpecifiedParent(typeof(ComboPlusElement)) as ComboPlusElement;
            if (comboElement.DropDownStyle == ComboBoxStyle.DropDownList)
            {
                extralPadding = new Padding(1);
            }

            return extralPadding;
        }

        protected override Size GetPreferredSize(Size proposedSize)
        {
            Size preferredSize = base.GetPreferredSize(proposedSize);

            // Styles other than DropDownList are made two pixels taller. Example: a base preferred
            // height of 20 becomes 22.
            ComboPlusElement comboElement = this.FindSpecifiedParent(typeof(ComboPlusElement)) as ComboPlusElement;
            if (comboElement.DropDownStyle != ComboBoxStyle.DropDownList)
            {
                preferredSize = new Size(
                    preferredSize.Width
                    , preferredSize.Height + 2
                    );
            }

            return preferredSize;
        }

        /// <summary>
        /// Any style other than TextOnly reserves ImageWidth pixels on the left only; the other
        /// sides stay 0.
        /// </summary>
        private Padding GetExtralPaddingForImage()
        {
            Padding extralPadding
                = Padding.Empty;

            if (TextBoxStyle != TextBoxStyle.TextOnly)
            {
                extralPadding += new Padding(ImageWidth, 0, 0, 0);
            }

            return extralPadding;
        }

        #region inside functions to implement the drawing.

        /// <summary>
        /// The ellipsis is shown whenever the editor is unfocused, and at all times while it is not
        /// editable.
        /// </summary>
        protected override bool CanShowEllipsis()
        {
            return !Focused
                || (!Editable);
        }

        /// <summary>
        /// The component state is Disabled when the underlying control is disabled, and Pressed
        /// when the container has keyboard focus or a hot element. Outside the disabled state,
        /// ActiveBackColor is chosen while focus is inside, then ReadOnlyBackColor when read-only,
        /// otherwise BackColor; empty colors are skipped. The theme helper makes the final choice
        /// and also receives DisabledBackColor.
        /// </summary>
        protected override Color GetRenderedBackColor()
        {
            Office2007Theme theme = UITheme.CreateTheme(this) as Office2007Theme;
            ComponentState componentState
                = !base.Enabled ? ComponentState.Disabled :
                Container.Keyboard.Focused || Container.Mouse.HotElement != null ? ComponentState.Pressed : 0;

            Color renderedBackColor = this.BackColor;

            if (componentState != ComponentState.Disabled)
            {
                renderedBackColor = this.BackColor;

                if (ContainsFocus
                    && !ActiveBackColor.IsEmpty)
                {
                    renderedBackColor = this.ActiveBackColor;
                }
                else if (ReadOnly
                    && !this.ReadOnlyBackColor.IsEmpty)
                {
                    renderedBackColor = this.ReadOnlyBackColor;
                }
            }

            return Office2007ThemeHelper.GetEditBackColor(theme, componentState, renderedBackColor, DisabledBackColor);
        }

        /// <summary>
        /// Three cases are handled: enabled but not editable, disabled, and editable.
        /// </summary>
        protected override Color GetRenderedForeColor()
        {
            ComboPlusElement comboElement;
            if (!Editable && base.Enabled)
            {
                comboElement = this.FindSpecifiedParent(
                    typeof(ComboPlusElement)) as ComboPlusElement;

#pragma warning disable
                // Under visual styles with System or Standard flat style, the text uses
                // HighlightText only in compatible drawing for an unopened, focused drop-down
                // list. Otherwise it uses ForeColor in compatible mode and WindowText outside it.
                if (VistaVisualStyleRender.IsSupported
                    && comboElement != null)
                {
                    if (comboElement.FlatStyle == FlatStyleEx.System
                        || comboElement.FlatStyle == FlatStyleEx.Standard)
                    {
                        if (comboElement.UseCompatibleDrawing
                            && comboElement.DropDownStyle == ComboBoxStyle.DropDownList
                            && !comboElement.IsDropped
                            && Focused)
                        {
                            return SystemColors.HighlightText;
                        }

                        return comboElement.UseCompatibleDrawing ? this.ForeColor : SystemColors.WindowText;
                    }
                }
#pragma warning restore

                // In the remaining non-editable cases, hover uses HighlightText to stand out
                // against the Highlight fill that DrawText paints.
                if (Hover)
                {
                    return SystemColors.HighlightText;
                }

                return this.ForeColor;
            }
            else if (!base.Enabled)
            {
                return DisabledForeColor;
            }

            // For the editable case, ActiveForeColor is chosen while focus is inside, then
            // ReadOnlyForeColor when read-only, and empty values fall back to ForeColor.
            Color renderedForeColor = this.ForeColor;
            if (ContainsFocus
                && !this.ActiveForeColor.IsEmpty)
            {
                renderedForeColor = this.ActiveForeColor;
            }
            else if (ReadOnly
                && !this.ReadOnlyForeColor.IsEmpty)
            {
                renderedForeColor = this.ReadOnlyForeColor;
            }

#pragma warning disable
            // A Win32 color value has no alpha, so the round trip turns Transparent (white with
            // alpha 0) into opaque white and the text stays visible.
            if (renderedForeColor == GcColor.Transparent)
            {
                return ColorTranslator.FromWin32(ColorTranslator.ToWin32(renderedForeColor));
            }
#pragma warning restore

            return renderedForeColor;
        }
        #endregion

        #region Draw Calculation

        /// <summary>
        /// Paints in this order: background, text, image, then focus rectangle, so the image and
        /// the inverted rectangle are drawn over the text. The bounds come from ActualPadding, not
        /// from the widened Padding.
        /// </summary>
        protected override void OnPaintControl(PaintEventArgs e)
        {
            DrawBackground(e);

            Padding padding = this.ActualPadding;
            Rectangle boundsExcludePadding = new Rectangle(
                padding.Left
                , padding.Top
                , this.Width - padding.Horizontal
                , this.Height - padding.Vertical);

            DrawText(e, boundsExcludePadding);

            if (TextBoxStyle == TextBoxStyle.Both
                || TextBoxStyle == TextBoxStyle.ImageOnly)
            {
                DrawImage(e, boundsExcludePadding);
            }

            this.DrawFocusRactangleForDropDownListStyle(e, boundsExcludePadding);
        }

        private void DrawText(PaintEventArgs e, Rectangle boundsExcludePadding)
        {
            // A hovered, enabled, non-editable editor gets a Highlight fill. This is skipped while
            // the combo is handling a mouse-down with its list dropped. Under visual styles with
            // Standard or System flat style, the fill is drawn only when UseCompatibleDrawing is
            // set.
            if (!Editable
                && Hover
                && base.Enabled
                && !boundsExcludePadding.IsEmpty)
            {
                ComboPlusElement comboElement = this.FindSpecifiedParent(
                    typeof(ComboPlusElement)) as ComboPlusElement;

                if (comboElement == null
                    || !comboElement.ProcessingMouseDown
                    || !comboElement.IsDropped)
                {
#pragma warning disable
                    if (!VistaVisualStyleRender.IsSupported
                        || (VistaVisualStyleRender.IsSupported
                            && comboElement.FlatStyle != FlatStyleEx.Standard
                            && comboElement.FlatStyle != FlatStyleEx.System)
                        || (VistaVisualStyleRender.IsSupported
                            && (comboElement.FlatStyle == FlatStyleEx.Standard || comboElement.FlatStyle == FlatStyleEx.System)
                            && comboElement.UseCompatibleDrawing))
#pragma warning restore
                    {
                        ComponentRender.FillRectangle(e.Context.GdiplusGraphics, SystemColors.Highlight, boundsExcludePadding);
                    }
                }
            }

            // EraseBackground is switched off while the base text paint runs, so the base does not
            // erase the background and Highlight fill already drawn, then switched back on.
            SetStyle(ControlStyles.EraseBackground, false);

            // Image-only style skips the base text paint entirely.
            if (TextBoxStyle != TextBoxStyle.ImageOnly)
            {
                base.OnPaintControl(e);
            }

            SetStyle(ControlStyles.EraseBackground, true);
        }

        /// <summary>
        /// Skipped when EraseBackground is off, which NeedEraseBackground controls. Otherwise fills
        /// the client area with the rendered back color, then draws any background image over it.
        /// </summary>
        private void DrawBackground(PaintEventArgs e)
        {
            if (!GetStyle(ControlStyles.EraseBackground))
            {
                return;
            }

            ComponentRender.FillRectangle(e.Context.GdiplusGraphics, this.GetRenderedBackColor(), this.ClientRectangle);
            if (this.BackgroundImage != null)
            {
                ImageRender.Draw(e.Context.GdiplusGraphics, this.BackgroundImage, this.ClientRectangle, this.BackgroundImageLayout);
            }
        }

        private void DrawFocusRactangleForDropDownListStyle(PaintEventArgs e, Rectangle boundsExcludePadding)
        {
            // The inverted focus rectangle marks hover on a non-editable editor. Unlike the
            // Highlight fill, it does not depend on the enabled state.
            bool showFocusRectangle
                = !Editable
                && Hover
                && !boundsExcludePadding.IsEmpty;

            if (!showFocusRectangle)
            {
                return;
            }

            FocusRectangleRender focusRectangleRender
                = new FocusRectangleRender();

            focusRectangleRender.DrawInvert(e.Context.GdiplusGraphics, boundsExcludePadding);
        }

        /// <summary>
        /// Uses the unselected image while the combo has no selection; otherwise the Image value is
        /// converted to an image. A disabled editor gets a grayed copy. Example: height 24, stored
        /// padding 2 on each side, DropDownList style and ImageWidth 16 give PaddingForImage
        /// (3,3,3,3) and an image box of (3,3,16,18).
        /// </summary>
        private void DrawImage(PaintEventArgs e, Rectangle boundsExcludePadding)
        {
            if (TextBoxStyle == Spread.InputMan.CellType.TextBoxStyle.TextOnly)
            {
                return;
            }

            Image image = null;
            ComboPlusElement comboElement = this.FindSpecifiedParent(
                    typeof(ComboPlusElement)) as ComboPlusElement;
            if (comboElement.SelectedIndex == -1)
            {
                image = this.GetUnSelectedImage();
            }
            else
            {
                image = ConvertObjectToImage(this.Image, this.ImageList);
            }

            if (image != null)
            {
                ContentAlignment imageAlignment = ConvertImageAlign(this.ImageAlign);

                if (!base.Enabled)
                {
                    image = ImageRender.GrayImage(image);
                }

                Rectangle boundsExcludedPaddng
                    = Rectangle.Empty;
                Padding paddingTemp
                    = this.PaddingForImage;

                boundsExcludedPaddng
                    = new Rectangle(paddingTemp.Left, paddingTemp.Top, this.ImageWidth, this.Height - paddingTemp.Vertical);

                // A negative height (padding taller than the control) or a negative ImageWidth
                // skips drawing instead of passing an invalid box.
                if (boundsExcludedPaddng.Height < 0
                    || this.ImageWidth < 0)
                {
                    return;
                }

                ImageRender.Draw(e.Context.GdiplusGraphics, image, boundsExcludedPaddng, imageAlignment, ImageSizeMode.Shrink | ImageSizeMode.Scale);
            }
        }

        /// <summary>
        /// Returns null when there is no image list or the UnSelectedImage index is outside 0 to
        /// Images.Count - 1.
        /// </summary>
        private Image GetUnSelectedImage()
        {
            if (ImageList == null)
            {
                return null;
            }

            Image image = null;
            int index = UnSelectedImage;
            if (index > -1 && index < ImageList.Images.Count)
            {
                image = ImageList.Images[index];
            }

            return image;
        }

        /// <summary>
        /// Walks up the Parent chain, starting above this editor, and returns the first ancestor
        /// that is an instance of the type (subclasses included), or null if none is found.
        /// </summary>
        private IElement FindSpecifiedParent(Type type)
        {
            IElement parentElement = Parent;

            while (parentElement != null)
            {
                if (type.IsInstanceOfType(parentElement))
                {
                    break;
                }

                parentElement = parentElement.Parent;
            }

            return parentElement;
        }
        #endregion

        #region IElementMessageProcessor

        /// <summary>
        /// Keeps the flag and the EraseBackground control style in step.
        /// </summary>
        public bool NeedEraseBackground
        {
            get
            {
                return _needEraseBackground;
            }
            set
            {
                _needEraseBackground = value;
                SetStyle(ControlStyles.EraseBackground, value);
            }
        }

        protected override void OnGotFocus(EventArgs e)
        {
            // The caret is updated before the base focus handling runs.
            UpdateCaret();
            base.OnGotFocus(e);
        }

        protected override Rectangle GetCaretRectangle()
        {
            // With no caret rectangle, a non-editable editor shows no caret.
            if (!Editable)
            {
                return Rectangle.Empty;
            }
            return base.GetCaretRectangle();
        }

        protected override void OnTextChanging(TextChangingEventArgs e)
        {
            ComboPlusElement comboPlusElement
                = this.FindSpecifiedParent(
                    typeof(ComboPlusElement)) as ComboPlusElement;
            // During a UI selection in DropDownList style, the base TextChanging processing, and
            // with it the TextChanging notification, is skipped.
            if (comboPlusElement.DropDownStyle == ComboBoxStyle.DropDownList
                && comboPlusElement.IsSelectingByUIOperation)
            {
                return;
            }

            base.OnTextChanging(e);
        }

        protected override void OnTextChanged(EventArgs e)
        {
            ComboPlusElement comboPlusElement
    = this.FindSpecifiedParent(
        typeof(ComboPlusElement)) as ComboPlusElement;
            // Base TextChanged runs first in every case. During a DropDownList UI selection, no
            // report is raised and the flag is left unchanged.
            base.OnTextChanged(e);
            if (comboPlusElement.DropDownStyle == ComboBoxStyle.DropDownList
                && comboPlusElement.IsSelectingByUIOperation)
            {
                return;
            }

            // Otherwise a pending operation is reported with the captured old text and the current
            // text, and the flag is then cleared whether or not it was set.
            if (ModifiedTextByUIOperationOrMethod)
            {
                OperatedTextByUIOrMethodEventArgs args = new OperatedTextByUIOrMethodEventArgs(_oldText, this.Text, _uiOrMethodOperationType);

                OnOperatedTextByUIOperationOrMethod(this, args);
            }

            ModifiedTextByUIOperationOrMethod = false;
        }

        protected override TextDocumentCommand ProcessMouseDown(LinePosition position)
        {
            ComboPlusElement comboPlusElement
                = this.FindSpecifiedParent(
                    typeof(ComboPlusElement)) as ComboPlusElement;

            // When the list is dropped, focus came from a left click, and PreventMouseSelection
            // has been called, this single mouse-down is swallowed as a NoneCommand. The request
            // is used up, so the next mouse-down is processed normally.
            if (comboPlusElement != null && comboPlusElement.IsDropped
                && this.__gotFocusByLeftButtonClick
                && this.CeaseMouseSelection)
            {
                CeaseMouseSelection = false;
                return new NoneCommand();
            }

            return base.ProcessMouseDown(position);
        }

        internal void PreventMouseSelection()
        {
            this.CeaseMouseSelection = true; 
        }
        #endregion

        #region Input
        protected override void OnContextMenuPopup(ContextMenuPopupEventArgs e)
        {
            // The base popup handling runs only when ShowContextMenu is set; e.Handled is set
            // either way.
            if (ShowContextMenu)
            {
                base.OnContextMenuPopup(e);
            }

            e.Handled = true;
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Shift+Insert is reported as Paste before the base handles the key. At that point the
            // text still equals _oldText, so the report carries equal values and the flag is
            // cleared.
            if (e.KeyCode == Keys.Insert
                && e.Shift
                && !e.Alt
                && !e.Control)
            {
                ModifiedTextByUIOperationOrMethod = true;
                _oldText = this.Text;
                _uiOrMethodOperationType = UIOrMethodOperationType.Paste;
                FireOperatedTextByUIOrMethodEvent();
            }

            base.OnKeyDown(e);
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            char keyChar = e.KeyChar;

            // Character code 22 is recorded and reported as Paste in the same way as Shift+Insert,
            // before the base handles it.
            if (keyChar == (char)22)
            {
                ModifiedTextByUIOperationOrMethod = true;
                _oldText = this.Text;
                _uiOrMethodOperationType = UIOrMethodOperationType.Paste;
                FireOperatedTextByUIOrMethodEvent();
            }

            base.OnKeyPress(e);
        }

        protected override TextDocumentCommand ProcessCharKey(string inputStream, ref int index)
        {
            bool textFiltered;
            char key = inputStream[index];
            // FilterText runs only to set the flag: a character the filter removes yields an empty
            // string, so nothing is marked for reporting. The base still processes the original
            // input.
            string filteredText = this.FilterText(key.ToString(), out textFiltered);

            ModifiedTextByUIOperationOrMethod = filteredText != string.Empty;
            _oldText = this.Text;
            _uiOrMethodOperationType = UIOrMethodOperationType.Char;
            TextDocumentCommand command = base.ProcessCharKey(inputStream, ref index);

            return command;
        }

        protected override TextDocumentCommand ProcessUndo()
        {
            // Undo, Cut, Paste, BackSpace and Delete keys only record the operation here. The
            // report comes later from the Executed hook added in Execute or from OnTextChanged.
            ModifiedTextByUIOperationOrMethod = true;
            _oldText = this.Text;
            _uiOrMethodOperationType = UIOrMethodOperationType.UnDo;
            TextDocumentCommand command = base.ProcessUndo();

            return command;
        }

        protected override TextDocumentCommand ProcessCutKey()
        {
            ModifiedTextByUIOperationOrMethod = true;
            _oldText = this.Text;
            _uiOrMethodOperationType = UIOrMethodOperationType.Cut;
            TextDocumentCommand command = base.ProcessCutKey();

            return command;
        }

        protected override TextDocumentCommand ProcessPasteKey(object value)
        {
            // The pasted value is not inspected here; the paste is always flagged.
            ModifiedTextByUIOperationOrMethod = true;
            _oldText = this.Text;
            _uiOrMethodOperationType = UIOrMethodOperationType.Paste;
            TextDocumentCommand command = base.ProcessPasteKey(value);

            return command;
        }

        protected override TextDocumentCommand ProcessBackSpaceKey()
        {
            // BackSpace is flagged even when there is nothing to delete.
            ModifiedTextByUIOperationOrMethod = true;
            _oldText = this.Text;
            _uiOrMethodOperationType = UIOrMethodOperationType.BackSpace;
            TextDocumentCommand command = base.ProcessBackSpaceKey();

            return command;
        }

        protected override TextDocumentCommand ProcessDeleteKey()
        {
            ModifiedTextByUIOperationOrMethod = true;
            _oldText = this.Text;
            _uiOrMethodOperationType = UIOrMethodOperationType.Delete;
            TextDocumentCommand command = base.ProcessDeleteKey();

            return command;
        }

        protected internal override void Execute(TextDocumentCommand command)
        {
            // Text input commands get an Executed handler that reports the pending operation after
            // the command has been applied.
            if (command is TextInputCommand)
            {
                command.Executed += (a, b) =>
                    {
                        FireOperatedTextByUIOrMethodEvent();
                    };
            }

            base.Execute(command);
            // The flag is cleared after every command, so an operation recorded by a Process*
            // method is not carried into the next command.
            this.ModifiedTextByUIOperationOrMethod = false;
        }

        #endregion

        /// <summary>Determines whether show the overflow tip.</summary>
        /// <returns>true if show the overflow tip; otherwise, false.</returns>
        protected override bool CheckShowOverflowTipState()
        {
            // Image-only never shows the tip. A non-editable editor shows it when ShowOverflowTip
            // is set and the editor is single-line. An editable editor leaves the decision to the
            // base.
            if (this.TextBoxStyle == TextBoxStyle.ImageOnly)
            {
                return false;
            }

            if (this.Editable)
            {
                return base.CheckShowOverflowTipState();
            }
            else
            {
                return this.ShowOverflowTip && !this.MultiLine;
            }
        }

        #region Helper functions for render.

        /// <summary>
        /// Maps to vertically centered alignment. Any value outside Left, Center and Right keeps
        /// the MiddleLeft default.
        /// </summary>
        internal static ContentAlignment ConvertImageAlign(HorizontalAlignment alignHorizontal)
        {
            ContentAlignment imageAlignment = ContentAlignment.MiddleLeft;

            switch (alignHorizontal)
            {
                case HorizontalAlignment.Left:
                    imageAlignment = ContentAlignment.MiddleLeft;
                    break;
                case HorizontalAlignment.Center:
                    imageAlignment = ContentAlignment.MiddleCenter;
                    break;
                case HorizontalAlignment.Right:
                    imageAlignment = ContentAlignment.MiddleRight;
                    break;
            }

            return imageAlignment;
        }

        /// <summary>
        /// Accepts an Image as is, converts an Icon through its handle, and first tries to turn a
        /// byte array into an image. Any other value is read as an integer index into imageList.
        /// Example: "2" with three images returns the third image; "5" or "x" returns null.
        /// </summary>
        internal static Image ConvertObjectToImage(object obj, ImageList imageList)
        {
            Image image = null;
            if (obj == null)
            {
                image = null;
            }
            else
            {
                // If the byte array cannot be converted, the exception is swallowed and the array
                // falls through to the index branch. There Convert.ToInt32 throws and that
                // exception is swallowed too, so null is returned.
                if (obj is byte[])
                {
                    try
                    {
                        ImageConverter converter = new ImageConverter();
                        obj = converter.ConvertFrom(obj);
                    }
                    catch { }
                }

                if (obj is Image)
                {
                    image = obj as Image;
                }
                else if (obj is Icon)
                {
                    image = Bitmap.FromHicon((obj as Icon).Handle);
                }
                else if (imageList != null)
                {
                    try
                    {
                        int index = Convert.ToInt32(obj, CultureInfo.CurrentCulture);

                        if (index >= 0 && index < imageList.Images.Count)
                        {
                            image = imageList.Images[index];
                        }
                    }
                    catch { }
                }
            }

            return image;
        }
        #endregion

        #region IMessageProcessor Members

        /// <summary>
        /// When the underlying control is disabled, only mouse moves addressed here are handled,
        /// and they reset the cursor to Default. When Enabled is true, every message goes to the
        /// default translator. In the enabled-but-not-Enabled state, only unhandled messages
        /// addressed here are acted on: mouse move and leave are translated, and focus gain or loss
        /// calls OnFocusIn or OnFocusOut directly. Keyboard and other input are dropped.
        /// </summary>
        void IElementMessageProcessor.Process(ElementMessage message,
            object arguments, ElementMessageContext context)
        {
            if (base.Enabled)
            {
                if (this.Enabled)
                {
                    message.DefaultTranslator.Translate(
                        new DispatchingElementMessage(message, arguments, context), this);
                }
                else
                {
                    if (!context.Handled
                        && context.Destination == this)
                    {
                        if (message == MouseDevice.MouseMoveMessage)
                        {
                            message.DefaultTranslator.Translate(
                                new DispatchingElementMessage(message, arguments, context), this);

                            // Mouse moves adopt the ancestor combo's cursor instead of the text
                            // editor's cursor.
                            Container.Mouse.Cursor = (this.FindSpecifiedParent(typeof(ComboPlusElement)) as ComboPlusElement).Cursor;
                        }
                        else if (message == MouseDevice.MouseLeaveMessage)
                        {
                            message.DefaultTranslator.Translate(
                                new DispatchingElementMessage(message, arguments, context), this);
                        }
                        else if (message == KeyboardDevice.GotFocusMessage)
                        {
                            this.OnFocusIn(EventArgs.Empty);
                        }
                        else if (message == KeyboardDevice.LostFocusMessage)
                        {
                            this.OnFocusOut(EventArgs.Empty);
                        }
                    }
                }
            }
            else
            {
                if (message == MouseDevice.MouseMoveMessage
                    && context.Destination == this)
                {
                    Container.Mouse.Cursor = Cursors.Default;
                }
            }
        }
        #endregion

        #region Event for element to listen.
        /// <summary>
        /// Key object for this event's handler entry in the Events list.
        /// </summary>
        private static readonly object EventLeaveEditingState = new object();
        public event EventHandler LeaveEditingState
        {
            add
            {
                this.Events.AddHandler(EventLeaveEditingState, value);
            }
            remove
            {
                this.Events.RemoveHandler(EventLeaveEditingState, value);
            }
        }

        protected virtual void OnLeaveEditingState(EventArgs e)
        {
            EventHandler handler = this.Events[EventLeaveEditingState] as EventHandler;
            if (handler != null)
            {
                handler(this, e);
            }
        }
        #endregion

        #region Auto complete support.
        public override void NotifyValidated()
        {
            base.NotifyValidated();
            // LeaveEditingState is raised after validation only when the editor is no longer in
            // editing mode.
            if (!IsEditing)
            {
                OnLeaveEditingState(EventArgs.Empty);
            }
        }

        public event EventHandler AutoCompleteConfirmInput;
        /// <summary>
        /// Raises AutoCompleteConfirmInput with this editor as the sender.
        /// </summary>
        protected override void OnAutoCompleteConfirmInput(EventArgs e)
        {
            if (AutoCompleteConfirmInput != null)
            {
                AutoCompleteConfirmInput(this, e);
            }
        }

        protected override bool IsHolderDroppedDown()
        {
            // True when the container is a GcComboBox whose list is dropped down; otherwise the
            // base decides.
            GcComboBox combox = Container as GcComboBox;
            if (combox != null && combox.DroppedDown)
            {
                return true;
            }

            return base.IsHolderDroppedDown();
        }

        #endregion
    }
}
