namespace GrapeCity.QuaveRen.Chart.Win.Support
{
  using System;
  using GrapeCity.QuaveRen.Chart.Win.Designer.Controls;

  /// <summary>
  /// Holds one wizard step: its navigation button, the page type, the caption and the page control
  /// that is attached later.
  /// </summary>
  internal class WizardStepInfo
  {
    private WizardStepButton stepButton;
    private Type stepType;
    /// <summary>
    /// Kept in step with control by the Control setter, so it is true exactly when a non-null
    /// control is attached.
    /// </summary>
    private bool hasControl;
    private System.Windows.Forms.Control control;
    private string caption;
    private bool isOptional;

    /// <summary>
    /// Gets a value indicating whether a control has been assigned to this step.
    /// </summary>
    /// <value><c>true</c> if a control is assigned; otherwise, <c>false</c>.</value>
    public bool HasControl
    {
      get
      {
        return this.hasControl;
      }
    }

    /// <summary>
    /// Gets the WizardStepButton for this step.
    /// </summary>
    /// <value>The WizardStepButton.</value>
    public WizardStepButton StepButton
    {
      get
      {
        return this.stepButton;
      }
    }

    /// <summary>
    /// Gets the type of the page.
    /// </summary>
    /// <value>The type of the page.</value>
    public Type StepType
    {
      get
      {
        return this.stepType;
      }
    }

    /// <summary>
    /// Gets or sets the step control.
    /// </summary>
    /// <value>The step control.</value>
    public System.Windows.Forms.Control Control
    {
      get
      {
        return this.control;
      }

      set
      {
        this.control = value;
        // Setting Control to null marks the step as having no control again, so the wizard can
        // create the page anew.
        this.hasControl = value != null;
      }
    }

    /// <summary>
    /// Gets the caption of the step.
    /// </summary>
    /// <value>The caption.</value>
    public string Caption
    {
      get
      {
        return this.caption;
      }
    }

    /// <summary>
    /// Gets a value indicating whether the step is optional.
    /// </summary>
    /// <value><c>true</c> if the step is optional; otherwise, <c>false</c>.</value>
    public bool IsOptional
    {
      get
      {
        return this.isOptional;
      }
    }

    /// <summary>
    /// A new step has no control; one is assigned later through the Control property.
    /// </summary>
    public WizardStepInfo(WizardStepButton stepButton, Type stepType, bool isOptional, string caption)
    {
      this.stepButton = stepButton;
      this.stepType = stepType;
      this.hasControl = false;
      this.control = null;
      this.caption = caption;
      this.isOptional = isOptional;
    }
  }
}
