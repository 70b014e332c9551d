using System;
using GrapeCity.Win.Spread.InputMan.CellType;
using GrapeCity.Win.Text;

namespace GrapeCity.Win.Views
{
    /// <summary>
    /// The manager for AlternateText, it is also a helper for IAlternateTextHolder and AlternateText.
    /// </summary>
    internal class AlternateTextManager
    {
        private FieldsEditor _owner;
        private IAlternateTextHolder _alternateTextHolder;
        /// <summary>
        /// The alternate text collection, it holds all alternate text supported by the <see cref="AlternateTextHolder" />.
        /// </summary>
        private CollectionBase<AlternateText> _alternateTexts = new CollectionBase<AlternateText>();
        /// <summary>
        /// Initializes a new instance of the <see cref="AlternateTextManager" /> class for the specified owner and <see cref="IAlternateTextHolder" />.
        /// </summary>
        /// <param name="owner">The <see cref="FieldsEditor" /> object that owns this <see cref="AlternateTextManager" />.</param>
        /// <param name="alternateTextHolder">The <see cref="IAlternateTextHolder" /> object that holds this <see cref="AlternateTextManager" />.</param>
        /// <exception cref="System.ArgumentNullException">
        /// <para>The <paramref name="owner" /> cannot be null.</para>
        /// <para>-or-</para>
        /// <para>The <paramref name="alternateTextHolder" /> cannot be null.</para>
        /// </exception>
        public AlternateTextManager(FieldsEditor owner, IAlternateTextHolder alternateTextHolder)
        {
            if (owner == null)
                throw new ArgumentNullException("owner");
            if (alternateTextHolder == null)
                throw new ArgumentNullException("alternateTextHolder");
            this._owner = owner;
            this._alternateTextHolder = alternateTextHolder;
            // Every completed segment action rechecks which alternate text to show.
            this._owner.SegmentsActionExecutor.ActionExecuted += new EventHandler<GrapeCity.Win.Text.OperationEventArgs>(SegmentsActionExecutor_ActionExecuted);
        }
        /// <summary>
        /// Gets the <see cref="FieldsEditor" /> object that owns this <see cref="AlternateTextManager" />.
        /// </summary>
        public FieldsEditor Owner
        {
            get { return this._owner; }
        }
        /// <summary>
        /// Gets the <see cref="AlternateText" /> that is showing as alternate text currently.
        /// </summary>
        public AbstractAlternateText CurrentAlternateText
        {
            get { return this.AlternateTextHolder.AlternateText; }
        }
        /// <summary>
        /// Gets the <see cref="IAlternateTextHolder" /> object that holds this <see cref="AlternateTextManager" />.
        /// </summary>
        public IAlternateTextHolder AlternateTextHolder
        {
            get { return this._alternateTextHolder; }
        }
        /// <summary>
        /// Gets the <see cref="AlternateText" /> collection, it holds all alternate text supported by the <see cref="AlternateTextHolder" />.
        /// </summary>
        public CollectionBase<AlternateText> AlternateTexts
        {
            get { return this._alternateTexts; }
        }
        /// <summary>
        /// Try to set the text for <see cref="AlternateText" />.
        /// </summary>
        /// <param name="text">The text to set for <see cref="AlternateText" />.</param>
        /// <returns>if supports and supported the text for any <see cref="AlternateText" />, returns true, otherwise false.</returns>
        public bool TrySetText(string text)
        {
            // Empty text counts as handled without touching any alternate text.
            if (string.IsNullOrEmpty(text))
                return true;
            // The first alternate text that accepts the text wins, so the order of the collection
            // sets the priority.
            foreach (AlternateText alterntateText in this.AlternateTexts)
            {
                if (alterntateText.TrySetText(text))
                {
                    this.CheckConditionToShowAlternateText();
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Check the condition to show <see cref="AlternateText" />.
        /// </summary>
        public void CheckConditionToShowAlternateText()
        {
            // The first alternate text whose condition holds is shown; if none holds, the holder
            // hides its alternate text.
            foreach (AlternateText alterntateText in this.AlternateTexts)
            {
                if (alterntateText.CheckCondition())
                {
                    this.AlternateTextHolder.ShowAlternateText(alterntateText);
                    return;
                }
            }
            this.AlternateTextHolder.HideAlternateText();
        }

        private void SegmentsActionExecutor_ActionExecuted(object sender, OperationEventArgs e)
        {
            // Cancelled or failed actions never change what is displayed.
            if (e.OperationContext.Canceled || (e.OperationContext.OperationResult & OperationResult.Fail) == OperationResult.Fail)
                return;
            // Only actions that changed, or announced a change to, the segment text matter.
            if (e.OperationContext.NotifyTextChanging || e.OperationContext.OriginalText != this.Owner.Segments.Text)
            {
                // While the user is editing with focus, alternate text may be hidden but is never
                // newly shown. Showing is left until editing or focus ends.
                if (this.Owner.IsEditing && this.Owner.ContainsFocus)
                {
                    if (this.AlternateTextHolder.IsShowAlternateText)
                    {
                        if (!this.AlternateTextHolder.AlternateText.CheckCondition())
                            this.AlternateTextHolder.HideAlternateText();
                    }
                    return;
                }
                this.CheckConditionToShowAlternateText();
            }
        }
    }
}
