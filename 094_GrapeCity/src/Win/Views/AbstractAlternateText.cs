using System.Drawing;
using GrapeCity.Win.Spread.InputMan.CellType;

namespace GrapeCity.Win.Views
{
    /// <summary>
    /// Base for placeholder text. The conditions for showing it are left to subclasses.
    /// </summary>
    internal abstract class AbstractAlternateText
    {
        /// <summary>
        /// Check whether the condition to be satisfied to show this <see cref="AbstractAlternateText" />.
        /// </summary>
        /// <returns>When the condition is satisfied, returns true, otherwise false.</returns>
        public abstract bool CheckCondition();
        /// <summary>
        /// Gets or sets the text content of the <see cref="AbstractAlternateText" />.
        /// </summary>
        /// <value>The text content of the <see cref="AbstractAlternateText" />.</value>
        public virtual string Text
        {
            get { return this._text; }
            set
            {
                // Text is never null; null is stored as empty.
                if (value == null)
                    value = string.Empty;
                if (this._text != value)
                {
                    this._text = value;
                }
            }
        }
        /// <summary>
        /// Gets the text shown in <see cref="AlternateText" />.
        /// </summary>
        /// <value>The text shown in <see cref="AlternateText" />.</value>
        public virtual string DisplayText
        {
            get { return this._text; }
        }
        /// <summary>
        /// Gets or sets the color of the text of the <see cref="AbstractAlternateText" />.
        /// </summary>
        /// <value>The color of the text of the <see cref="AbstractAlternateText" /> object. The default value is <see cref="Color.Empty" />.</value>
        public virtual Color ForeColor
        {
            get { return this._foreColor; }
            set
            {
                if (this._foreColor != value)
                {
                    this._foreColor = value;
                }
            }
        }


        internal bool ShouldSerializeText()
        {
            // Empty text is the default and is not serialised.
            return this._text != string.Empty;
        }

        internal void ResetText()
        {
            this.Text = string.Empty;
        }

        public bool ShouldSerializeForeColor()
        {
            return this._foreColor != Color.Empty;
        }

        public void ResetForeColor()
        {
            this.ForeColor = Color.Empty;
        }

        private string _text = string.Empty;
        private Color _foreColor = Color.Empty;
    }
}
