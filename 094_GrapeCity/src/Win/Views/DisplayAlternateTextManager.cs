/*
 * Chooses which registered alternate text the display panel shows for a fields editor.
 * AlternateTexts works as a priority list: CheckConditionToShowAlternateText hands the panel the
 * first entry whose condition holds, or hides the alternate text if none does. It reruns after
 * each successful segment action that changed or announced a text change. When the editor is not
 * editing, it then shows or hides the panel depending on whether the panel is empty.
 */
namespace GrapeCity.Win.Views
{
	using System;
    using GrapeCity.Win.Spread.InputMan.CellType;
    using GrapeCity.Win.Text;

    internal class DisplayAlternateTextManager
    {
        #region Fields

        private FieldsEditor _owner;

        private DisplayPanel _alternateTextHolder;
        /// <summary>
        /// Order decides priority: when several conditions hold at once, the entry added earliest
        /// is the one shown.
        /// </summary>
        private CollectionBase<DisplayAlternateText> _alternateTexts = new CollectionBase<DisplayAlternateText>();

        #endregion Fields

        #region Constructors

        public DisplayAlternateTextManager(FieldsEditor owner, DisplayPanel alternateTextHolder)
        {
            if (owner == null)
            {
                throw new ArgumentNullException("owner");
            }
            if (alternateTextHolder == null)
            {
                throw new ArgumentNullException("alternateTextHolder");
            }

            _owner = owner;
            _alternateTextHolder = alternateTextHolder;

            // Ties re-evaluation to every action run by the owner's segment executor; the handler
            // below filters which actions count.
            _owner.SegmentsActionExecutor.AfterExecuteAction += new EventHandler<OperationEventArgs>(SegmentsActionExecutor_AfterExecuteAction);
        }

        #endregion Constructors

        #region Properties

        public FieldsEditor Owner
        {
            get { return _owner; }
        }

        public AbstractAlternateText CurrentAlternateText
        {
            get { return AlternateTextHolder.AlternateText; }
        }

        public DisplayPanel AlternateTextHolder
        {
            get { return _alternateTextHolder; }
        }

        public CollectionBase<DisplayAlternateText> AlternateTexts
        {
            get { return _alternateTexts; }
        }

        #endregion Properties

        #region Private Methods

        public void CheckConditionToShowAlternateText()
        {
            foreach (DisplayAlternateText alternateText in this.AlternateTexts)
            {
                if (alternateText.CheckCondition())
                {
                    this.AlternateTextHolder.ShowAlternateText(alternateText);
                    // Stop at the first match so later entries are not consulted.
                    return;
                }
            }
            this.AlternateTextHolder.HideAlternateText();
        }


        private void SegmentsActionExecutor_AfterExecuteAction(object sender, OperationEventArgs e)
        {
            // Canceled operations and results carrying the Fail flag leave the display untouched.
            if (e.OperationContext.Canceled == false && (e.OperationContext.OperationResult & OperationResult.Fail) != OperationResult.Fail)
            {
                // Re-evaluate only when the operation asked for a text-change notification or the
                // segments' text now differs from OriginalText, e.g. OriginalText "" and current
                // text "5".
                if (e.OperationContext.NotifyTextChanging || (e.OperationContext.OriginalText != this.Owner.Segments.Text))
                {
                    this.CheckConditionToShowAlternateText();

                    if (this.Owner.IsEditing == false)
                    {
                        if (this.AlternateTextHolder.IsEmpty == false)
                        {
                            this.AlternateTextHolder.Show();
                        }
                        else
                        {
                            this.AlternateTextHolder.Hide();
                        }
                    }
                }
            }
        }
        #endregion Private Methods
    }
}
