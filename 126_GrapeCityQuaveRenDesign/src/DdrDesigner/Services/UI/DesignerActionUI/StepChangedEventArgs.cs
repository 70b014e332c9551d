using System;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI
{
    /// <summary>
    /// Provides data for a change of the current wizard step.
    /// </summary>
    public sealed class StepChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Both steps are fixed at construction, so every listener of one change sees the same
        /// pair.
        /// </summary>
        private readonly WizardStep _oldStep;
        private readonly WizardStep _newStep;

        /// <summary>
        /// Initializes a new instance of <see cref="StepChangedEventArgs"/>.
        /// </summary>
        /// <param name="oldStep">The old step.</param>
        /// <param name="newStep">The new step.</param>
        public StepChangedEventArgs(WizardStep oldStep, WizardStep newStep)
        {
            // Stored as passed without any check; the old and new step are not compared, so the
            // raiser decides whether they may be equal.
            _oldStep = oldStep;
            _newStep = newStep;
        }

        /// <summary>
        /// Gets the old step.
        /// </summary>
        public WizardStep OldStep => _oldStep;

        /// <summary>
        /// Gets the new step.
        /// </summary>
        public WizardStep NewStep => _newStep;
    }
}
