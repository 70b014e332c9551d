/*
 * Drives a disposable wizard: it lists the steps, tracks the current step and index, holds an
 * always-visible page, raises StepChanged and accepts the result.
 */
using System;
using System.Collections;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI
{
	public interface IWizardNavigator : IDisposable
	{
		IList Steps { get; }
		WizardStep CurrentStep { get; }
		int CurrentStepIndex { get; set; }
		DesignerActionPage AlwaysVisiblePage { get; }
		event StepChangedEventHandler StepChanged;
		void Accept();
	}
}
