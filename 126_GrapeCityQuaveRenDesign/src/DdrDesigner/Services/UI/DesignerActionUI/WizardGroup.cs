using System;
using System.Collections;
using System.ComponentModel.Design;
using System.Drawing;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI
{
    /// <summary>
    /// Group (list) of steps of wizard-style designer actions (tasks).		
    /// </summary>
    /// <remarks>
    /// This class allows navigation between actions<br />
    ///		<b>Example:</b>
    ///		Let us consider some data source wizard that allows to <br />
    ///		- create new data source.				<br />
    ///		- copy existing data source.				<br />
    ///		- change type of data source. 				<br />	
    ///
    ///		All these actions might be realized as separate tasks but			 
    ///		they have some common part (Connect/Query Builder/Result Schema) .
    ///		So it is possible to combine these as steps of one group and then 
    ///		go from one step to another using "Next" and "Back" buttons
    /// </remarks>
    internal class WizardGroup : IWizardNavigator, IDisposable
    {
        /// <summary>
        /// List of steps
        /// </summary>
        private readonly WizardStepCollection _steps;

        /// <summary>
        /// Page which is visible everytime
        /// </summary>
        private readonly DesignerActionPage _alwaysVisiblePage;

        /// <summary>
        /// Required ServiceProvider
        /// </summary>
        private readonly IServiceProvider _serviceProvider;

        /// <summary>
        /// Index of current step
        /// </summary>
        private int _currentStepIndex;

        public WizardGroup(WizardStep parentStep, DesignerActionPage alwaysVisiblePage, IServiceProvider serviceProvider)
        {
            // Only the service provider is required. The always-visible page may be null, which
            // Dispose allows for.
            if (serviceProvider == null)
                throw new ArgumentNullException("serviceProvider");

            _serviceProvider = serviceProvider;
            _steps = new WizardStepCollection();
            _alwaysVisiblePage = alwaysVisiblePage;
            // Nothing is activated here. Index 0 only refers to a step once one has been added.
            _currentStepIndex = 0;

            _steps.OnCollectionChanged +=
                new WizardStepCollection.WizardStepCollectionHandler(OnCollectionChangedMethod);
        }

        private void OnCollectionChangedMethod(WizardStepCollection collection,
                                              WizardStepCollection.WizardStepCollectionArgs args)
        {
            // Collection changes are passed on with the collection, not the group, as sender.
            OnCollectionChanged?.Invoke(collection, args);
        }

        /// <summary>
        /// OnCollectionChanged.
        /// </summary>
        public WizardStepCollection.WizardStepCollectionHandler OnCollectionChanged;

        #region IDisposable Members
        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Dispose
        /// </summary>
        /// <param name="isDisposing"></param>
        protected virtual void Dispose(bool isDisposing)
        {
            if (isDisposing)
            {
                if (OnCollectionChanged != null)
                {
                    OnCollectionChanged -=
                        new WizardStepCollection.WizardStepCollectionHandler(OnCollectionChangedMethod);
                }
                // The group owns the always-visible page and every step, and disposes them all.
                if (AlwaysVisiblePage != null)
                    AlwaysVisiblePage.Dispose();

                foreach (WizardStep step in Steps)
                    step.Dispose();
            }
        }
        #endregion

        /// <summary>
        /// List of steps
        /// </summary>
        public WizardStepCollection Steps
        {
            get { return _steps; }
        }

        /// <summary>
        /// Exposes the same collection, so changes made through IList reach the same listeners.
        /// </summary>
        IList IWizardNavigator.Steps
        {
            get { return this.Steps; }
        }

        /// <summary>
        /// Activate current step if it is not yet active
        /// </summary>
        private void ActivateCurrentStep()
        {
            /* activate current step if it is not yet active */
            if (CurrentStep != null && !CurrentStep.IsActive)
            {
                CurrentStep.IsActive = true;
            }
        }

        /// <summary>
        /// Deactivate current step if it is active
        /// </summary>
        private void DeactivateCurrentStep()
        {
            /* Deactivate current step if active */
            if (CurrentStep != null && CurrentStep.IsActive)
            {
                CurrentStep.IsActive = false;
            }
        }

        /// <summary>
        /// This page is visible all time
        /// </summary>
        public DesignerActionPage AlwaysVisiblePage
        {
            get { return _alwaysVisiblePage; }
        }

        private StepChangedEventHandler _stepChanged;

        /// <summary>
        /// Fires when step is changed
        /// </summary>
        public event StepChangedEventHandler StepChanged
        {
            add { _stepChanged += value; }
            remove { _stepChanged -= value; }
        }

        /// <summary>
        /// For navigator pages
        /// </summary>
        public virtual void Accept()
        {
        }

        /// <summary>
        /// Call to notify listeners of changes
        /// </summary>
        public virtual void OnChanged(StepChangedEventArgs args)
        {
            if (_stepChanged != null)
                _stepChanged(this, args);
        }

        /// <summary>
        /// Index of current step
        /// </summary>
        public int CurrentStepIndex
        {
            get { return _currentStepIndex; }
            set
            {
                // Values equal to the current index, or outside 0..Count-1, change nothing and
                // raise no StepChanged event.
                if (_currentStepIndex != value)
                {
                    /* Check correctness */
                    if (value >= Steps.Count || value < 0)
                        return;

                    /* Save previous step */
                    WizardStep prevStep = CurrentStep;

                    // Deactivate before changing the index, because both helpers act on whichever
                    // step CurrentStep resolves from the index.
                    DeactivateCurrentStep();
                    _currentStepIndex = value;
                    ActivateCurrentStep();

                    /* Fire event */
                    OnChanged(new StepChangedEventArgs(prevStep, CurrentStep));
                }
            }
        }

        /// <summary>
        /// Current step
        /// </summary>
        public virtual WizardStep CurrentStep
        {
            get
            {
                // With no steps the index stays 0 but falls outside the range, so this returns
                // null and the activate and deactivate helpers do nothing.
                if (CurrentStepIndex >= 0 && CurrentStepIndex < Steps.Count)
                    return Steps[CurrentStepIndex];

                return null;
            }
            set
            {
                // IndexOf gives -1 for a step not in Steps, and the index setter then ignores it.
                // Because the current step is deactivated first, setting an unlisted step or the
                // current step again leaves the index unchanged and only turns the current step
                // off and back on below.
                int index = Steps.IndexOf(value);
                DeactivateCurrentStep();
                CurrentStepIndex = index;

                ActivateCurrentStep();
            }
        }

        public IServiceProvider ServiceProvider
        {
            get { return _serviceProvider; }
        }

        public void AddStep(DesignerActionPage page, string mainCaption, string stepCaption, Image image)
        {
            // For example, "Data Source" and "Query" give "Data Source - Query". A null or empty
            // step caption gives the main caption alone.
            string caption = string.IsNullOrEmpty(stepCaption)
                ? mainCaption
                : (mainCaption + " - " + stepCaption);

            Steps.Add(new WizardStep(this, page, caption, stepCaption, image));
        }
    }
}
