/*
 * Base for editor panels that show their content as an ordered collection of display fields. A
 * subclass supplies the collection through CreateDisplayFieldCollection. DisplayFields creates it
 * on first access and subscribes to its changes, and any later change lays out a shown panel
 * again. Text, emptiness and simple mode come from the fields unless alternate text is shown. Font
 * changes go to every field before the base handles them.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Text;
using System.ComponentModel;
using System.Windows.Forms;

namespace GrapeCity.Win.Views
{
    abstract class DisplayFieldPanel : DisplayPanel
    {
        public DisplayFieldPanel(FieldsEditor owner)
            : base(owner)
        {
        }

        protected abstract DisplayFieldCollection CreateDisplayFieldCollection();

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (disposing && _displayFields != null)
            {
                _displayFields.CollectionChanged -= DisplayFields_CollectionChanged;
            }
        }

        public override bool IsSimpleMode
        {
            get
            {
                // Reading DisplayFields here creates the collection if it does not exist yet, so
                // with no fields this returns true.
                return IsShowAlternateText || DisplayFields.Count <= 0;
            }
        }

        public DisplayFieldCollection DisplayFields
        {
            get
            {
                if (_displayFields == null)
                {
                    _displayFields = CreateDisplayFieldCollection();
                    if (_displayFields == null)
                    {
                        // A subclass that returns null is rejected here, before any handler is
                        // attached to a collection.
                        throw new ArgumentException("The display fields can't be created.");
                    }
                    _displayFields.CollectionChanged += new CollectionChangeEventHandler(DisplayFields_CollectionChanged);
                }
                return _displayFields;
            }
        }

        public override bool IsEmpty
        {
            get
            {
                // Reads the field directly so that checking emptiness never creates the
                // collection; with no fields the base decides.
                if (_displayFields != null && _displayFields.Count > 0)
                {
                    return false;
                }
                return base.IsEmpty;
            }
        }

        public override string DisplayText
        {
            get
            {
                if (IsShowAlternateText)
                {
                    return AlternateText.DisplayText;
                }

                if (_displayFields != null && _displayFields.Count > 0)
                {
                    StringBuilder sb = new StringBuilder();
                    for (int i = 0; i < _displayFields.Count; i++)
                    {
                        // Field texts are joined in collection order with no separator, so fields
                        // showing 12, : and 30 give 12:30.
                        sb.Append(_displayFields[i].Text);
                    }
                    return sb.ToString();
                }

                return string.Empty;
            }
        }

        protected virtual void DisplayFields_CollectionChanged(object sender, CollectionChangeEventArgs e)
        {
            if (IsShow)
            {
                PerformLayout();
            }
        }

        protected override void OnFontChanged(EventArgs e)
        {
            // Going through DisplayFields creates the collection if needed, so every field hears
            // of the font before the base raises its own handling.
            foreach (DisplayField displayField in DisplayFields)
            {
                displayField.OnParentFontChanged(e);
            }
            base.OnFontChanged(e);
        }

        private DisplayFieldCollection _displayFields;
    }
}
