using System;
using System.Collections;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI
{
    /// <summary>Wizard navigation provider</summary>
    /// <remarks>
    /// <para>The navigator is the model of the wizard container, and provides services
    /// and an interface for the navigation bar.</para>
    /// <para>You can use it to create your own wizard navigation UI.</para>
    /// </remarks>
    public interface IWizardNavigator : IDisposable
    {
        /// <summary>
        /// Used by wizard designer actions to get at information about the wizard steps.  If the wizard
        /// designer actions modify the step collection, then you must call EnsureWizardStepsRebuilt be
        /// sure to call EnsureWizardStepsRebuilt after modifying the step collection.
        /// </summary>
        IList Steps { get; }

        /// <summary>
        /// The current wizard step.
        /// </summary>
        WizardStep CurrentStep { get; }

        /// <summary>
        /// The index of the current step.  Setting this directly has the same effect as setting the step object.
        /// </summary>
        int CurrentStepIndex { get; set; }

        /// <summary>
        /// The always-visible page.
        /// </summary>
        DesignerActionPage AlwaysVisiblePage { get; }

        /// <summary>
        /// Used to let the driving component know that the step has changed.
        /// </summary>
        event StepChangedEventHandler StepChanged;

        /// <summary>
        /// Driven by the "Final" step, this accepts the smart panel.
        /// </summary>
        void Accept();
    }

    /// <summary>
    /// Provides a wizard navigator.
    /// </summary>
    public interface IWizardProvider
    {
        /// <summary>
        /// Access to creating a step tracking instance.
        /// </summary>
        IWizardNavigator CreateWizard();
    }
}
