/*
 * Null text for a plain text-box editor view. It does not derive from DisplayAlternateText, so it
 * cannot join a DisplayAlternateTextManager's list; changes to Text or ForeColor only repaint the
 * owner. Its condition requires its own text to be set, the owner to allow alternate text, the
 * owner's text to be empty and the owner not to be editing.
 */
namespace GrapeCity.Win.Views
{
    using System;
    using System.Drawing;

    internal class TextBoxNullDisplayAlternateText : AbstractAlternateText
    {
        #region Fields

        private EditorView _owner;

        #endregion Fields

        #region Constructors

        public TextBoxNullDisplayAlternateText(EditorView owner)
        {
            if (owner == null)
            {
                throw new ArgumentNullException("owner");
            }
            _owner = owner;
        }

        #endregion Constructors

        #region Properties

        internal EditorView Owner
        {
            get { return _owner; }
        }

        #endregion Properties

        #region Public Methods

        public override string Text
        {
            get
            {
                return base.Text;
            }
            set
            {
                // Null is not normalised to empty here, unlike in DisplayAlternateText; the owner
                // is repainted only on an actual change.
                if (base.Text != value)
                {
                    base.Text = value;
                    this.Owner.Refresh();
                }
            }
        }

        public override Color ForeColor
        {
            get
            {
                // Color.Empty is the unset marker, so the owner's ForeColor applies until a colour
                // is assigned.
                if (base.ForeColor == Color.Empty)
                {
                    return this.Owner.ForeColor;
                }
                else
                {
                    return base.ForeColor;
                }
            }
            set
            {
                if (base.ForeColor != value)
                {
                    base.ForeColor = value;
                    this.Owner.Refresh();
                }
            }
        }

        public override bool CheckCondition()
        {
            if (string.IsNullOrEmpty(this.Text) == true)
            {
                return false;
            }
            if (this.Owner.CanShowAlternateText == false)
            {
                return false;
            }
            if (string.IsNullOrEmpty(this.Owner.Text) == false)
            {
                return false;
            }
            if (this.Owner.IsEditing)
            {
                return false;
            }
            return true;
        }

        #endregion Public Methods
    }
}
