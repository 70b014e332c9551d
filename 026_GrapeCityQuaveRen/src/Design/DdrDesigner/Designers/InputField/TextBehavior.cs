using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.InputField
{
	internal class TextBehavior : FieldSelectorBehavior, IDisposable
    {
        /// <summary>
        /// These keys, and any chord with only Control held, go to the base behavior and do not
        /// start in-place editing.
        /// </summary>
        private static readonly ICollection<Keys> PassthroughKeys = new[]
            { Keys.Delete, Keys.ControlKey, Keys.ShiftKey, Keys.Right, Keys.Left, Keys.Up, Keys.Down, Keys.Apps, Keys.LWin, Keys.RWin, Keys.Escape };

        private readonly ReportItemDesigner _designer;
        private TooltipForm _tooltipForm;
        private bool _disposed;

        /// <summary>
        /// Creates a new instance of <see cref="TextBehavior"/>.
        /// </summary>
        /// <param name="designer">Designer to use.</param>
        public TextBehavior(ReportItemDesigner designer) : base(designer)
        {
            // If the designer or its component is null, _designer stays null, so TextEditor
            // returns null.
            if (designer?.Component == null)
            {
                return;
            }
            _designer = designer;
        }
        /// <summary>
        /// Returns the default cursor of the report or the default cursor.
        /// </summary>       
        /// <returns>The default cursor of the report or the default cursor</returns>
        public override Cursor Cursor
        {
            get
            {
                // While the editor has focus, the default cursor replaces the designer's move
                // cursor.
                if (TextEditor.Active && TextEditor.Focused)
                {
                    return Cursors.Default;
                }

                return base.Cursor;
            }
        }

        private TextEditorController TextEditor => (_designer as ITextEditorDesigner)?.TextEditor;

        /// <summary>
        /// Processes mouse double click.
        /// </summary>
        /// <param name="g">Current glyph.</param>
        /// <param name="button">The button is pressed.</param>
        /// <param name="mouseLoc">Mouse coordinates.</param>
        public override bool OnMouseDoubleClick(Glyph g, MouseButtons button, Point mouseLoc)
        {
            var glyph = g as TextGlyph;
            var isFieldSelectorClick = glyph != null
                && glyph.FieldSelectorBounds.Contains(mouseLoc)
                && button == MouseButtons.Left
                && ((IFieldSelectorDesigner)_designer).ShowFieldSelector;

            // Editing starts only on a non-right-button double click inside the glyph on a
            // focused, selected component that is not on the field selector icon.
            if (isFieldSelectorClick == false && //do not enter edit mode on field selector click
                button != MouseButtons.Right && //do not enter edit mode on context menu activation
                _designer.Focused && _designer.IsComponentSelected && //enter edit
                g.Bounds.Contains(mouseLoc))
            {
                ((IFieldSelectorDesigner)_designer).ShowFieldSelector = false;
                TextEditor.ActivateEditor(false);//show cursor
                // The click is sent again so the caret lands where the user clicked.
                Utils.ReSendInput(button, mouseLoc);//show caret in the textbox at the point
            }

            return base.OnMouseDoubleClick(g, button, mouseLoc);
        }

        /// <summary>
        /// Processes key down.
        /// </summary>
        /// <param name="glyph">A glyph that currently processed.</param>
        /// <param name="e">Event arguments.</param>
        public override void OnKeyDown(Glyph glyph, KeyEventArgs e)
        {
            if (PassthroughKeys.Contains(e.KeyCode) || e.Modifiers == Keys.Control)
            {
                base.OnKeyDown(glyph, e); //handle other keys
                return;
            }

            //enter edit mode on any keypress
            if (!TextEditor.Active && !TextEditor.Focused)
            {
                ((IFieldSelectorDesigner)_designer).ShowFieldSelector = false;//remove field selector to get glyph size
                TextEditor.ActivateEditor(true);//show cursor
                // Enter and F2 only activate the editor and are not re-sent, because the command
                // service already handles them.
                if (e.KeyCode != Keys.Enter && e.KeyCode != Keys.F2) //while F2 and Enter is handled by the command service - still we need to activate editor
                {
                    Utils.ReSendInput(e);//send keycode to textbox
                }
                // Marking the key handled stops it from also reaching the base behavior.
                e.Handled = true;
            }
        }

        /// <summary>
        /// Processes the begin drag.
        /// </summary>
        /// <param name="g">A glyph that currently processed.</param>
        /// <param name="e">Event arguments.</param>
        internal override void OnBeginDrag(Glyph g, EventArgs e)
        {
            // Focus is taken back from the editor before a drag or resize starts, so the selection
            // glyph receives the mouse input.
            GrabFocus();
            base.OnBeginDrag(g, e);
        }

        ///  <summary>
        ///  Processes mouse capture.
        ///  </summary>
        ///  <param name="glyph">A glyph that currently processed.</param>
        ///  <param name="eventArgs">Event arguments.</param>
        internal override void OnMouseSizeCapture(Glyph glyph, MouseSizeCaptureEventArgs eventArgs)
        {
            GrabFocus();
            base.OnMouseSizeCapture(glyph, eventArgs);
        }

        private void GrabFocus()
        {
            if (!TextEditor.Active || !TextEditor.Focused)
            {
                return;
            }
            //grab focus for text selector glyph since editor has captured the focus
            _designer.Focus();
            _designer.BehaviorService.Update();
        }

        public void Dispose()
        {
            // Repeated Dispose calls do nothing.
            if (_disposed)
            {
                return;
            }

            if (_tooltipForm != null)
            {
                _tooltipForm.Dispose();
                _tooltipForm = null;
            }
            _disposed = true;
        }
	}
}
