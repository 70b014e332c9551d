using System;
using System.Drawing;
using GrapeCity.Win.Spread.InputMan.CellType;
using GrapeCity.Win.Text;

namespace GrapeCity.Win.Views
{
    /// <summary>
    /// AlternateText provides the feature to show diversified contents, with different condition.
    /// For example, show the content "Time of UTC" when offset is blank, and "Time of UTC +8Hr" when offset is 8Hr.
    /// </summary>
    /// <remarks>
    /// <para>The main content will be shown when there is value in <see cref="Field" />s, and AlternateText will be showed when value is null.</para>
    /// <para>AlternateText can be customized, you can modify its text and places to show.</para>
    /// </remarks>
    internal abstract class AlternateText : AbstractAlternateText
    {
        private FieldsEditor _owner;
        /// <summary>
        /// Initializes a new instance of the <see cref="AlternateText" /> class for the specified owner.
        /// </summary>
        /// <param name="owner">The <see cref="FieldsEditor" /> object that owns this <see cref="AlternateText" />.</param>
        /// <exception cref="System.ArgumentNullException">The <paramref name="owner" /> cannot be null.</exception>
        public AlternateText(FieldsEditor owner)
        {
            if (owner == null)
                throw new ArgumentNullException("owner");
            this._owner = owner;
        }
        /// <summary>
        /// Gets the <see cref="FieldsEditor" /> object that owns this <see cref="AlternateText" />.
        /// </summary>
        internal FieldsEditor Owner
        {
            get { return this._owner; }
        }
        /// <summary>
        /// Gets the <see cref="AlternateTextManager" /> object that manages this <see cref="AlternateText" />.
        /// </summary>
        public AlternateTextManager Manager
        {
            get { return this.Owner.AlternateTextManager; }
        }
        /// <summary>
        /// Try to set text value for alternate text.
        /// </summary>
        /// <param name="text">The text to set for <see cref="AlternateText" />.</param>
        /// <returns>If the <see cref="AlternateText" /> will provide tip with that text value, returns true, otherwise false.</returns>
        public abstract bool TrySetText(string text);

        /// <summary>
        /// Gets or sets the text content of the <see cref="AlternateText" />.
        /// </summary>
        /// <value>The text content of the <see cref="AlternateText" /> object. The default value is <see cref="String.Empty" />.</value>
        public override string Text
        {
            get { return base.Text; }
            set
            {
                if (value == null)
                    value = string.Empty;
                if (base.Text == value)
                    return;
                // The change runs inside one executor action, so the manager rechecks the display
                // once, when the action ends.
                OperationContext context = this.Owner.SegmentsActionExecutor.BeginExecuteAction();
                string oldText = base.Text;
                try
                {
                    base.Text = value;
                    this.ProcessTextChanged(value);
                    if (this.Manager.AlternateTextHolder.IsShowAlternateText)
                    {
                        // The default selection is reset only when this instance is the one on
                        // display.
                        if (this.Manager.CurrentAlternateText == this)
                        {
                            Segments segments = this.Manager.AlternateTextHolder as Segments;
                            if (segments != null)
                            {
                                segments.ResetDefaultSelection();
                            }
                        }
                    }
                }
                catch
                {
                    // On failure the old text and its derived state are restored, and a
                    // FormatException is thrown in place of the original error.
                    base.Text = oldText;
                    this.ProcessTextChanged(oldText);
                    throw new FormatException(SR.GetString("FormatException.ValueIsNotValid", "Text", value));
                }
                finally
                {
                    this.Owner.SegmentsActionExecutor.EndExecuteAction(context);
                }
            }
        }

        /// <summary>
        /// Gets or sets the color of the text of the <see cref="AlternateText" />.
        /// </summary>
        /// <value>The color of the text of the <see cref="AlternateText" /> object. The default value is <see cref="Color.Empty" />, which means the <see cref="AlternateText" /> use <see cref="Control.ForeColor" /> of its owner <see cref="FieldsEditor" />.</value>
        public override Color ForeColor
        {
            get
            {
                // An empty colour means the owner's ForeColor is used.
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
                    if (this.Manager.AlternateTextHolder.IsShowAlternateText)
                    {
                        if (this.Manager.CurrentAlternateText == this)
                        {
                            // Repainting is needed only when this instance is currently on
                            // display.
                            this.Owner.Refresh();
                        }
                    }
                }
            }
        }

        protected virtual void ProcessTextChanged(string text)
        {
            this.Manager.CheckConditionToShowAlternateText();
        }
    }
}
