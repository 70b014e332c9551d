/*
 * Describes one wizard step: the WizardStepButton that labels it, the type of control to create
 * for it, its title and whether a preview is offered. The step's control is created later and
 * assigned through Form, and IsCreated reflects whether a control is currently assigned.
 */
using System;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Chart.Designer
{
    internal class StepData
    {
        WizardStepButton labelControl;
        Type formType;
        bool isCreated = false;
        Control form = null;
        string title;
        bool isPreviewAvailable;
        public bool IsCreated { get { return this.isCreated; } }

        public WizardStepButton LabelControl { get { return this.labelControl; } }

        public Type FormType { get { return this.formType; } }

        public Control Form
        {
            set {
                this.form = value;
                // Assigning null marks the step as not created again, so it can be rebuilt.
                this.isCreated = (value != null); }
            get { return this.form; }
        }
        /// <summary>
        /// Returns the title passed to the constructor.
        /// </summary>
        public string Description { get { return this.title; } }
        public bool IsPreviewAvailable { get { return this.isPreviewAvailable; } }

        public StepData(WizardStepButton labelControl, Type formType, bool isPreviewAvailable, string title)
        {
            this.labelControl = labelControl;
            this.formType = formType;
            this.isCreated = false;
            this.form = null;
            this.title = title;
            this.isPreviewAvailable = isPreviewAvailable;
        }
    }
}
