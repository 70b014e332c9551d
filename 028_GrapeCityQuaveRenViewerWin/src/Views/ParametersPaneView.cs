/*
 * Builds the report-parameter pane: one value-editing control per parameter view model, stacked
 * above a command panel whose button runs the model's refresh-report command. The model's
 * parameter list is bound to the parameter panel, so each new list rebuilds all editors. Each
 * editor also watches its parameter's visual representation and is swapped in place when that
 * representation needs a different control type. `_subscribes` holds those watches; it is cleared
 * on every rebuild and when the pane is disposed. Theming reaches the editors through the
 * colorable-element methods and the `ReApplyColors` callback, which runs after each rebuild or
 * swap.
 */
namespace GrapeCity.QuaveRen.Viewer.Win.Views
{
  using System;
  using System.Collections.Generic;
  using System.Drawing;
  using System.Linq;
  using System.Windows.Forms;
  using GrapeCity.QuaveRen.Viewer.Win.Controls;
  using GrapeCity.QuaveRen.Viewer.Win.Theming;
  using GrapeCity.QuaveRen.Viewer.Win.Views.ParameterViews;
  using GrapeCity.QuaveRen.Viewer.Common.Internal;
  using GrapeCity.Viewer.Common;
  using GrapeCity.Viewer.Common.Model;
  using GrapeCity.Viewer.Common.ViewModel;

  internal sealed class ParametersPaneView : UserControl, IColorableControl
  {
    /// <summary>
    /// One representation-change subscription per displayed parameter; a key's presence also marks
    /// the parameter as still shown, which `ReplaceControl` checks.
    /// </summary>
    private readonly Dictionary<ParameterViewModel, IDisposable> _subscribes;

    private System.ComponentModel.IContainer components;
    private Panel panelParameters;
    private Panel panelCommands;
    private ModernUIButton buttonExecute;

    /// <summary>
    /// Starts at WhiteBlue, so a `SetMode(UITheme.WhiteBlue)` call before any other mode does
    /// nothing.
    /// </summary>
    private UITheme _mode = UITheme.WhiteBlue;

    public ParametersPaneView(ParametersViewModel model)
    {
      _subscribes = new Dictionary<ParameterViewModel, IDisposable>();
      InitializeComponent();

      // Every new `Params` value rebuilds the whole editor stack inside `panelParameters`.
      model.Bind(m => m.Params, panelParameters, PopulateParametersControls);

      buttonExecute.Click += (a, b) =>
      {
        var command = model.RefreshReport;
        if (command.CanExecute(null))
          command.Execute(null);
      };

      // The pane's own strip is pushed into the model and then bound back, so later model changes
      // replace it; a non-`ContextMenuStrip` value sets it to null.
      model.ContextMenu = ContextMenuStrip;
      model.Bind(m => m.ContextMenu, this, (c, menu) => c.ContextMenuStrip = menu as ContextMenuStrip);
      model.Bind(m => m.Text, this, (c, text) => c.Text = text);

      // Releases the per-parameter subscriptions, which hold callbacks into this pane.
      Disposed += (a, _) => this.UnSubscribe();
    }

    public IEnumerable<ColorableElement> GetElements()
    {
      return new[]
      {
        new ColorableElement { ControlType = ControlType.Panel, ElementType = ElementType.Background, ApplyColor = color => this.BackColor = color },
        new ColorableElement { ControlType = ControlType.Panel, ElementType = ElementType.Text, ApplyColor = color => this.ForeColor = color },
      }
      .Concat(buttonExecute.GetComponentElements())
      .Concat(panelParameters.GetComponentElements())
      .Concat(panelCommands.GetComponentElements());
    }

    /// <summary>
    /// Only controls directly inside `panelParameters` that implement `IColorableControl` are
    /// reported, so `panelCommands` counts only if it does.
    /// </summary>
    public IEnumerable<IColorableControl> GetChildControls()
    {
      return panelParameters.Controls.OfType<IColorableControl>();
    }

    public Action<IColorableControl> ReApplyColors { get; set; }

    public void SetMode(UITheme mode)
    {
      // Only the execute button gets the new mode here; the other children are themed through
      // `GetElements` and `ReApplyColors`.
      if (_mode != mode)
      {
        SuspendLayout();
        _mode = mode;
        buttonExecute.SetMode(mode);
        ResumeLayout(false);
      }
    }

    private void UnSubscribe()
    {
      if (_subscribes.Count == 0)
        return;
      foreach (var subscribe in _subscribes.Values)
      {
        subscribe.Dispose();
      }
      _subscribes.Clear();
    }

    private void PopulateParametersControls(Control contentHolder, IList<ParameterViewModel> parameters)
    {
      // A null list is treated as empty, so the old editors are still removed and disposed.
      if (parameters == null)
      {
        this.PopulateParametersControls(contentHolder, new ParameterViewModel[] { });
        return;
      }
      UnSubscribe();

      // Snapshot taken before removal so the old controls can be disposed once the new layout is
      // in place.
      var previousContentControls =
        contentHolder.Controls.Cast<Control>().ToList();

      contentHolder.SuspendLayout();

      foreach (Control ctrl in this.panelParameters.Controls)
      {
        if (ctrl != panelCommands)
        {
          this.panelParameters.Controls.Remove(ctrl);
        }
      }
      foreach (var pvm in parameters)
      {
        var valueControl = CreateValueControl(pvm);
        // Keyed by parameter, so a duplicate in the list overwrites the earlier subscription
        // without disposing it.
        this._subscribes[pvm] = pvm
          .Bind(
            p => p.RepresentedWith,
            this,
            (ParametersPaneView view, VisualRepresentation representation) =>
            {
              // `BeginInvoke` needs a created handle, so changes arriving before the handle exists
              // or after disposal are dropped instead of posted.
              if (!contentHolder.IsDisposed && contentHolder.IsHandleCreated)
              {
                contentHolder.BeginInvoke(new MethodInvoker(() => this.ReplaceControl(pvm, valueControl)));
              }
            });
          valueControl.Dock = DockStyle.Top;
          contentHolder.Controls.Add(valueControl);
          // Docked controls later in the collection dock first, so bringing each new editor to the
          // front places it below the previous one: list order becomes top-to-bottom order.
          valueControl.BringToFront();
      }
      panelCommands.Dock = DockStyle.Top;
      // Done last so the execute button sits below every parameter editor.
      panelCommands.BringToFront();
      contentHolder.ResumeLayout();

      foreach (var previousContentControl in previousContentControls)
      {
        if (previousContentControl != panelCommands)
          previousContentControl.Dispose();
      }

      // New editors start unthemed; the host uses this to recolor them.
      ReApplyColors?.Invoke(this);
    }

    internal void ReplaceControl(ParameterViewModel pvm, Control oldControl)
    {
      // A rebuild posted before the parameter list was replaced targets a control that is gone.
      if (oldControl.IsDisposed || !this._subscribes.ContainsKey(pvm))
        return;

      // A posted change whose representation still maps to the current control type is a no-op.
      if (!RequiredNewValueControl(pvm, oldControl))
        return;

      var newControl = CreateValueControl(pvm);
      // Keeps keyboard navigation order unchanged across the swap.
      newControl.TabIndex = oldControl.TabIndex;

      // Records current order with the new control in the old one's slot; re-adding with
      // `BringToFront` reproduces that top-to-bottom order.
      var orderedControls = new List<Control>();
      foreach (Control ctrl in this.panelParameters.Controls)
      {
        if (ctrl != panelCommands)
        {
          orderedControls.Add(ctrl == oldControl ? newControl : ctrl);
        }
      }

      this.panelParameters.SuspendLayout();
      foreach (Control ctrl in this.panelParameters.Controls)
      {
        if (ctrl != panelCommands)
        {
          this.panelParameters.Controls.Remove(ctrl);
        }
      }
      foreach (var ctrl in orderedControls)
      {
        ctrl.Dock = DockStyle.Top;
        this.panelParameters.Controls.Add(ctrl);
        ctrl.BringToFront();
      }
      panelCommands.Dock = DockStyle.Top;
      panelCommands.BringToFront();
      this.panelParameters.ResumeLayout();

      // The old subscription captured `oldControl`; rebinding makes later changes compare against
      // and replace `newControl`.
      this._subscribes[pvm].Dispose();
      this._subscribes[pvm] = pvm
        .Bind(
          p => p.RepresentedWith,
          this,
          (ParametersPaneView view, VisualRepresentation representation) =>
          {
            if (!this.panelParameters.IsDisposed && this.panelParameters.IsHandleCreated)
            {
              this.panelParameters.BeginInvoke(new MethodInvoker(() => this.ReplaceControl(pvm, newControl)));
            }
          });

      // Disposed only after removal and rebinding, so the disposed check above rejects any change
      // still queued for it.
      oldControl.Dispose();

      ReApplyColors?.Invoke(this);
    }

    /// <summary>
    /// Must stay in step with `RequiredNewValueControl`, or swaps would loop or never happen;
    /// NoValue shares the single-value editors.
    /// </summary>
    private static Control CreateValueControl(ParameterViewModel parameter)
    {
      switch (parameter.RepresentedWith)
      {
        case VisualRepresentation.MultiValue:
          return new MultivalueParameterControl(parameter);
        case VisualRepresentation.ChooseValue:
          return new ChooseOneParameterControl(parameter);
        case VisualRepresentation.NoValue:
        case VisualRepresentation.SingleValue:
          return CreateSingleValueControl(parameter);
        default:
          throw new ArgumentOutOfRangeException("unknown representation: " + parameter.RepresentedWith.ToString());
      }
    }

    private static Control CreateSingleValueControl(ParameterViewModel parameter)
    {
      switch (parameter.ParameterType)
      {
        case ReportParameterType.Boolean:
          return new BoolParameterControl(parameter);
        case ReportParameterType.DateTime:
          return new DateTimeParameterControl(parameter);
        case ReportParameterType.Float:
        case ReportParameterType.Integer:
        case ReportParameterType.String:
          return new TextParameterControl(parameter);
        default:
          throw new ArgumentOutOfRangeException("Unknown parameter type:" + parameter.ParameterType.ToString());
      }
    }

    /// <summary>
    /// Compares exact runtime types, so a subclass of the expected control still counts as needing
    /// replacement.
    /// </summary>
    private bool RequiredNewValueControl(ParameterViewModel parameter, Control oldControl)
    {
      switch (parameter.RepresentedWith)
      {
        case VisualRepresentation.MultiValue:
          return oldControl.GetType() != typeof(MultivalueParameterControl);
        case VisualRepresentation.ChooseValue:
          return oldControl.GetType() != typeof(ChooseOneParameterControl);
        case VisualRepresentation.NoValue:
        case VisualRepresentation.SingleValue:
          return RequiredNewSingleValueControl(parameter, oldControl);
        default:
          throw new ArgumentOutOfRangeException("unknown representation: " + parameter.RepresentedWith.ToString());
      }
    }

    private bool RequiredNewSingleValueControl(ParameterViewModel parameter, Control oldControl)
    {
      switch (parameter.ParameterType)
      {
        case ReportParameterType.Boolean:
          return oldControl.GetType() != typeof(BoolParameterControl);
        case ReportParameterType.DateTime:
          return oldControl.GetType() != typeof(DateTimeParameterControl);
        case ReportParameterType.Float:
        case ReportParameterType.Integer:
        case ReportParameterType.String:
          return oldControl.GetType() != typeof(TextParameterControl);
        default:
          throw new ArgumentOutOfRangeException("Unknown parameter type:" + parameter.ParameterType.ToString());
      }
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// `panelCommands` is nested inside `panelParameters` and holds the button; sizes and docking
    /// come from the resource file.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ParametersPaneView));
      this.panelParameters = new Panel();
      this.panelCommands = new Panel();
      this.buttonExecute = new ModernUIButton();
      this.panelParameters.SuspendLayout();
      this.panelCommands.SuspendLayout();
      this.SuspendLayout();
      // 
      // panelParameters
      // 
      resources.ApplyResources(this.panelParameters, "panelParameters");
      this.panelParameters.Controls.Add(this.panelCommands);
      this.panelParameters.Name = "panelParameters";
      // 
      // panelCommands
      // 
      this.panelCommands.Controls.Add(this.buttonExecute);
      resources.ApplyResources(this.panelCommands, "panelCommands");
      this.panelCommands.Name = "panelCommands";
      // 
      // buttonExecute
      // 
      resources.ApplyResources(this.buttonExecute, "buttonExecute");
      this.buttonExecute.Name = "buttonExecute";
      this.buttonExecute.UseVisualStyleBackColor = true;
      // 
      // ParametersPaneView
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = AutoScaleMode.Font;
      this.Controls.Add(this.panelParameters);
      this.Name = "ParametersPaneView";
      this.panelParameters.ResumeLayout(false);
      this.panelCommands.ResumeLayout(false);
      this.ResumeLayout(false);
    }
  }
}
