/*
 * Holds an ordered list of wizard steps and tracks which one is current by index. Moving the index
 * deactivates the old step, activates the new one and raises StepChanged with both, which is how a
 * hosting panel learns to swap pages. AddStep creates each step with this group as its navigator.
 * Disposing the group disposes the always-visible page and every step.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Drawing;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI
{
	internal class WizardGroup : IWizardNavigator
	{
		#region Fields (2)

	   private readonly WizardStepCollection _steps;
		private readonly DesignerActionPage _alwaysVisiblePage;
		private readonly IServiceProvider _serviceProvider;
		/// <summary>
		/// Starts at 0, so the first added step becomes current without a change event.
		/// </summary>
		private int _currentStepIndex;
		#endregion Fields

		#region Constructors (1)

		public WizardGroup(WizardStep parentStep, DesignerActionPage alwaysVisiblePage, IServiceProvider serviceProvider)
		{
			if (serviceProvider == null)
			{
				throw new ArgumentNullException("serviceProvider");
			}
			_serviceProvider = serviceProvider;

			_steps = new WizardStepCollection();
			_alwaysVisiblePage = alwaysVisiblePage;
			_currentStepIndex = 0;
		}

		#endregion Constructors

		#region IDisposable Interface

		public void Dispose()
		{
			Dispose(true);
		}

		protected virtual void Dispose(bool isDisposing)
		{
			if (isDisposing)
			{
				if (AlwaysVisiblePage != null)
				{
					AlwaysVisiblePage.Dispose();
				}

				foreach (WizardStep step in Steps)
				{
					step.Dispose();
				}
			}
		}

		#endregion

		#region Properties (2)

		public WizardStepCollection Steps
		{
			get { return _steps; }
		}

		IList IWizardNavigator.Steps
		{
			get
			{
				return _steps;
			}
		}

		private void ActivateCurrentStep()
		{
			if (CurrentStep != null && !CurrentStep.IsActive)
			{
				CurrentStep.IsActive = true;
			}
		}

		private void DeactivateCurrentStep()
		{
			if (CurrentStep != null && CurrentStep.IsActive)
			{
				CurrentStep.IsActive = false;
			}
		}

		public DesignerActionPage AlwaysVisiblePage
		{
			get { return _alwaysVisiblePage; }
		}

		public event StepChangedEventHandler StepChanged;

		public virtual void Accept()
		{
		}

		public virtual void OnChanged(StepChangedEventArgs args)
		{
			if (StepChanged != null)
			{
				StepChanged(this, args);
			}
		}

		public int CurrentStepIndex
		{
			get
			{
				return _currentStepIndex;
			}
			set
			{
				// Only a different, in-range index takes effect; an out-of-range value is traced
				// as an error and ignored. StepChanged is raised after the new step is active and
				// carries the previous and new steps.
				if (value != _currentStepIndex)
				{

					// check that the value passed is a valid index:


					if ((value >= 0) && (value < _steps.Count))
					{

						WizardStep oldStep = CurrentStep;
						DeactivateCurrentStep();
						_currentStepIndex = value;
						ActivateCurrentStep();
						OnChanged(new StepChangedEventArgs(oldStep, CurrentStep));
					}
					else
					{
						Trace.TraceError("Attempt to set invalid step index");
					}
				}
			}
		}

		/// <summary>
		/// Returns null, with a trace message, while the index lies outside the steps, as it does
		/// before any step is added.
		/// </summary>
		public virtual WizardStep CurrentStep
		{
			get
			{
				// try to get the currently selected step:
				if ((CurrentStepIndex >= 0) && (CurrentStepIndex < _steps.Count))
				{
					return _steps[CurrentStepIndex];
				}
				else
				{
					Trace.TraceInformation("No current step");
					return null;
				}
			}
			set
			{
				// A step not in the collection gives -1, which the index setter rejects; the
				// current step is then deactivated and activated again and stays current.
				int index = _steps.IndexOf(value);
				DeactivateCurrentStep();
				CurrentStepIndex = index;
				ActivateCurrentStep();

			}
		}

		public IServiceProvider ServiceProvider
		{
			get { return _serviceProvider; }
		}

		#endregion Properties

		#region Methods (1)


		/// <summary>
		/// The step's title joins both captions, and its name is the step caption alone. For
		/// example, "Layout" and "Columns" give the title "Layout - Columns", while an empty step
		/// caption gives just "Layout".
		/// </summary>
		public void AddStep(DesignerActionPage page, string mainCaption, string stepCaption, Image image)
		{

			// construct name for the step: main caption - steo caption.
			string stepText = string.IsNullOrEmpty(stepCaption) ?
				mainCaption : mainCaption + " - " + stepCaption;
			_steps.Add(new WizardStep(this, page, stepText, stepCaption, image));
		}
		#endregion Methods
	}
}
