/*
 * Provides a postal-code view built on MaskView with a PostalEditor as its inner editor. A lazily
 * created AutoCompleteAssistant, set to a custom source, receives key, mouse-wheel, focus-leave
 * and element messages. While its suggestion dialog is open, it takes over keys and wheel input.
 */
using System.Windows.Forms;
using GrapeCity.Framework.Spread.InputMan.CellType.Views;
using GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls;
using GrapeCity.Win.Spread.InputMan.CellType;

namespace GrapeCity.Win.Views
{
    /// <summary>
    /// Implements the inputing view on the selected content, which contains a fixed number of fields and allows entering the postal code.
    /// </summary>
    internal class PostalView : MaskView, IElementMessageProcessor
    {
        private AutoCompleteAssistant _autoCompleteAssistant;
        /// <summary>
        /// Set by CreateInnerEditor and returned by Editor, which is therefore null until the base
        /// has created the inner editor.
        /// </summary>
        private PostalEditor _postalEditor;

        /// <inheritdoc />
        public override MaskEditor Editor
        {
            get { return _postalEditor; }
        }

        internal AutoCompleteAssistant AutoCompleteAssistant
        {
            get
            {
                if (_autoCompleteAssistant == null)
                {
                    // Built from Editor, so the first access must come after CreateInnerEditor has
                    // run.
                    _autoCompleteAssistant = new AutoCompleteAssistant(
                        Editor,
                        Editor.Query<IAutoCompleteEditor>());

                    _autoCompleteAssistant.AutoCompleteSource = AutoCompleteSource.CustomSource;
                }

                return _autoCompleteAssistant;
            }
        }

        internal PostalAutoComplete AutoCompleteSettings
        {
            get
            {
                // Yields null if the assistant's settings are not a PostalAutoComplete.
                return this.AutoCompleteAssistant.AutoCompleteSettings
                    as PostalAutoComplete;
            }
        }

        /// <inheritdoc/>
        protected override GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.Control CreateInnerEditor()
        {
            _postalEditor = new PostalEditor();

            return _postalEditor;
        }

        /// <inheritdoc/>
        protected override void OnPreviewKeyDown(KeyEventArgs e, ElementMessageContext context)
        {
            if (this.AutoCompleteAssistant.IsSuggestionDialogDropped)
            {
                // The assistant's answer replaces context.Handled, including setting it back to
                // false. The base still runs in either case.
                context.Handled = this.AutoCompleteAssistant.ProcessPreviewKey(e);
            }

            base.OnPreviewKeyDown(e, context);
        }

        /// <inheritdoc/>
        protected override void OnPreviewMouseWheel(MouseEventArgs e, ElementMessageContext context)
        {
            if (context.Handled)
            {
                return;
            }

            bool needHandled = false;

            // Wheel input goes to the open suggestion dialog and is marked handled both on the
            // event args (when they support it) and on the context.
            if (this.AutoCompleteAssistant.IsSuggestionDialogDropped)
            {
                this.AutoCompleteAssistant.SuggestionDialogHolder.Notify(
                    MouseDevice.MouseWheelMessage,
                    e,
                    true);

                needHandled = true;
            }

            if (needHandled)
            {
                if (e is HandledMouseEventArgs)
                {
                    ((HandledMouseEventArgs)e).Handled = true;
                }

                context.Handled = true;
            }

            base.OnPreviewMouseWheel(e, context);
        }

        internal void ProcessControlLeaveEvent()
        {
            // Aborts any pending completion before hiding an open suggestion dialog.
            this.AutoCompleteAssistant.Abort();

            if (this.AutoCompleteAssistant.IsSuggestionDialogDropped)
            {
                this.AutoCompleteAssistant.HideSuggestionDialog();
            }
        }

        void IElementMessageProcessor.Process(GrapeCity.Framework.Spread.InputMan.CellType.Views.ElementMessage message, object arguments, ElementMessageContext context)
        {
            // The assistant sees every message first, and translation to the view's handlers
            // happens only while the view is enabled.
            this.AutoCompleteAssistant.ProcessMessage(context);

            if (this.Enabled)
            {
                message.DefaultTranslator.Translate(new DispatchingElementMessage(message, arguments, context), this);
            }
        }
    }
}
