/*
 * Edits the general settings of the report parameter selected on a list page: name, data type,
 * prompt, select-all value and several boolean flags. The constructor builds the editors,
 * subscribes to the list owner's selection event and calls UpdateUI, which binds every editor to
 * the selected parameter, or disables them and binds them to a blank parameter when nothing usable
 * is selected. Validating handlers for name and prompt cancel the focus change on bad input, lock
 * the other tabs through the list owner and post a user message. DoLayout computes the layout,
 * caches it until the next OnLayout clears it, and returns it as the desired size through
 * ILayoutElement.
 */
using System;
using Size = System.Drawing.Size;
using System.ComponentModel;
using System.Windows.Forms;

using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.Resources;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
  class ReportParametersGeneralPage : ReportPageBase, ILayoutElement
  {

    #region Constants, Fields, Constructors

    ChildPanelHeadingLabel _headingLabel;
    TypedValueEditor _typedValueName;
    TypedValueEditor _typedValueDataType;
    TypedValueEditor _typedValuePrompt;
    TypedValueEditor _typedValueSelectAllValue;
    TypedValueEditor _typedValueMultiValue;
    TypedValueEditor _typedValueAllowNull;

    TypedValueEditor _typedValueHidden;
    TypedValueEditor _typedValueAllowBlank;
    TypedValueEditor _typedValueMultiline;
    /// <summary>
    /// Set at the end of InitializeComponent; until then DoLayout positions nothing and leaves the
    /// cached size empty.
    /// </summary>
    bool _isInitialized;
    /// <summary>
    /// Size.Empty marks the layout as stale; OnLayout resets it so that DoLayout recomputes
    /// positions.
    /// </summary>
    Size _cachedLayoutSize = Size.Empty;

    // fields
    DesignReportParameter _activeReportParameter;
    /// <summary>
    /// Looked up once from the service provider and may be null, which OnNameChanged checks before
    /// posting.
    /// </summary>
    readonly IUserMessageProvider _userMessageProvider;
    string _currentName;

    /// <summary>
    /// Supplies the selected parameter and the name-uniqueness check, and controls whether the
    /// other tabs can be used.
    /// </summary>
    readonly ReportParametersListPage _listOwner;

    public ReportParametersGeneralPage(ReportParametersListPage listOwner, ReportDesigner reportDesigner)
      : base(reportDesigner)
    {
      // Must be assigned before InitializeComponent, which subscribes to the owner's selection
      // event; UpdateUI runs last so that the editors already exist.
      _listOwner = listOwner;
      _userMessageProvider = ServiceProvider.GetService(typeof(IUserMessageProvider)) as IUserMessageProvider;
      InitializeComponent();
      UpdateUI();
    }

    #endregion

    #region Methods

    /// <summary>
    /// Each editor starts bound to its own throwaway DesignReportParameter, so it has a component
    /// before any real parameter is selected. The string names the DesignReportParameter property
    /// it edits. The StackLayoutManager goes into ComponentsToDispose, so its lifetime follows the
    /// page.
    /// </summary>
    private void InitializeComponent()
    {
      Controls.Clear();

      _headingLabel = new ChildPanelHeadingLabel(ServiceProvider);
      _typedValueName = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, CommonSmartPanel.Name, new DesignReportParameter(), "Name");
      _typedValueDataType = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, CommonSmartPanel.DataType, new DesignReportParameter(), "DataType");
      _typedValuePrompt = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, CommonSmartPanel.Prompt, new DesignReportParameter(), "Prompt");
      _typedValueSelectAllValue = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, CommonSmartPanel.SelectAllValue, new DesignReportParameter(), "SelectAllValue");

      _typedValueAllowNull = new TypedValueEditor(ServiceProvider, LayoutStyle.NoLabel, CommonSmartPanel.AllowNullValue, new DesignReportParameter(), "Nullable");
      _typedValueHidden = new TypedValueEditor(ServiceProvider, LayoutStyle.NoLabel, CommonSmartPanel.HiddenParameter, new DesignReportParameter(), "Hidden");
      _typedValueAllowBlank = new TypedValueEditor(ServiceProvider, LayoutStyle.NoLabel, CommonSmartPanel.AllowBlankValue, new DesignReportParameter(), "AllowBlank");
      _typedValueMultiValue = new TypedValueEditor(ServiceProvider, LayoutStyle.NoLabel, CommonSmartPanel.Multivalue, new DesignReportParameter(), "MultiValue");
      _typedValueMultiline = new TypedValueEditor(ServiceProvider, LayoutStyle.NoLabel, CommonSmartPanel.Multiline, new DesignReportParameter(), "Multiline");

      using (new SuspendLayoutTransaction(this))
      {
        _headingLabel.Dock = DockStyle.Top;
        _headingLabel.TabIndex = 0;
        _headingLabel.Text = CommonSmartPanel.General;

        _typedValueName.EditControl.Control.Validating += OnNameChanged;
        _typedValuePrompt.Validating += OnPromptChanged;

        // add controls
        Controls.Add(_headingLabel);
        Controls.Add(_typedValueName);
        Controls.Add(_typedValueDataType);
        Controls.Add(_typedValuePrompt);
        Controls.Add(_typedValueSelectAllValue);
        Controls.Add(_typedValueAllowNull);
        Controls.Add(_typedValueAllowBlank);
        Controls.Add(_typedValueMultiValue);
        Controls.Add(_typedValueHidden);
        Controls.Add(_typedValueMultiline);

        _listOwner.SelectedReportParameterChanged += OnSelectedReportParameterChanged;

        // manage layout
        ComponentsToDispose.Add(new StackLayoutManager(this, this.ServiceProvider));
      }

      _isInitialized = true;
    }

    /// <summary>
    /// Unlocks the other tabs first and returns early if the name is unchanged. An invalid name,
    /// for example "1Amount" (a CLR identifier cannot start with a digit), or a name that the list
    /// owner reports as taken, locks the tabs again and cancels validation so focus stays in the
    /// field. A name that passes posts a message with MessageKind.None and empty text.
    /// </summary>
    void OnNameChanged(object sender, CancelEventArgs e)
    {
      _listOwner.SetStateOfNonactiveTabs(true);
      MessageKind kind = MessageKind.None;
      String msg = String.Empty;
      string newName = _typedValueName.Value.ToString();
      // The component is either the selected parameter or a blank placeholder, depending on the
      // last UpdateUI.
      var designParam = (_typedValueName.ComponentProperty.Component as DesignReportParameter);
      if (designParam != null && newName == designParam.Name)
        return;
      if (!IsValidName(newName))
      {
        _listOwner.SetStateOfNonactiveTabs(false);
        kind = MessageKind.Error;
        msg = CommonSmartPanel.InvalidReportParameterNameMessage;
        e.Cancel = true;
      }
      else if (!_listOwner.IsUniqueName(newName))
      {
        _listOwner.SetStateOfNonactiveTabs(false);
        kind = MessageKind.Error;
        msg = CommonSmartPanel.NonUniqueReportParameterNameMessage;
        e.Cancel = true;
      }

      if (_userMessageProvider != null)
      {
        UserMessage message = new UserMessage(kind, msg, _typedValueName, true);
        _userMessageProvider.SetMessage(message);
      }
    }

    static bool IsValidName(String name)
    {
      return Utils.IsValidCLRIdentifier(name);
    }

    /// <summary>
    /// Runs on every validation, with no unchanged-value shortcut; a null or empty prompt locks the
    /// other tabs and cancels the focus change.
    /// </summary>
    void OnPromptChanged(object sender, CancelEventArgs e)
    {
      _listOwner.SetStateOfNonactiveTabs(true);
      MessageKind kind = MessageKind.None;
      String msg = String.Empty;
      if (String.IsNullOrEmpty(_typedValuePrompt.Value.ToString()))
      {
        _listOwner.SetStateOfNonactiveTabs(false);
        e.Cancel = true;
        kind = MessageKind.Error;
        msg = CommonSmartPanel.EmptyParameterPromptMessage;
      }

      UserMessage message = new UserMessage(kind, msg, _typedValuePrompt, true);
      _userMessageProvider.SetMessage(message);
    }

    /// <summary>
    /// Any change of selection triggers a full rebind.
    /// </summary>
    void OnSelectedReportParameterChanged(object sender, EventArgs e)
    {
      UpdateUI();
    }

    /// <summary>
    /// Re-enables the other tabs before rebinding. A read-only parameter is treated the same as no
    /// selection: the editors are disabled and cleared.
    /// </summary>
    void UpdateUI()
    {
      _activeReportParameter = _listOwner.SelectedReportParameter;

      _listOwner.SetStateOfNonactiveTabs(true);
      if (_activeReportParameter == null || _activeReportParameter.IsReadonly)
      {
        SetEnabledState(false);
        ClearControls();
        return;
      }

      // Must follow the assignment of _activeReportParameter, because SetEnabledState reads its
      // DataType and MultiValue.
      SetEnabledState(true);
      this.SuspendLayout();
      _typedValueDataType.ComponentProperty = ComponentProperty.Create(_activeReportParameter, "DataType");
      _typedValueName.ComponentProperty = ComponentProperty.Create(_activeReportParameter, "Name");
      _typedValuePrompt.ComponentProperty = ComponentProperty.Create(_activeReportParameter, "Prompt");
      _typedValueSelectAllValue.ComponentProperty = ComponentProperty.Create(_activeReportParameter, "SelectAllValue");
      _typedValueAllowBlank.ComponentProperty = ComponentProperty.Create(_activeReportParameter, "AllowBlank");
      _typedValueAllowNull.ComponentProperty = ComponentProperty.Create(_activeReportParameter, "Nullable");
      _typedValueHidden.ComponentProperty = ComponentProperty.Create(_activeReportParameter, "Hidden");
      _typedValueMultiValue.ComponentProperty = ComponentProperty.Create(_activeReportParameter, "MultiValue");
      _typedValueMultiline.ComponentProperty = ComponentProperty.Create(_activeReportParameter, "Multiline");
      // ResumeLayout(false) resumes without forcing an immediate layout pass.
      this.ResumeLayout(false);
    }

    /// <summary>
    /// When enabled is false, the short-circuit &amp;&amp; never reads _activeReportParameter, so a
    /// null parameter is allowed. Example: a String parameter with MultiValue set enables
    /// SelectAllValue and disables AllowNull, Multiline and AllowBlank. The method is called only
    /// from UpdateUI, so the states reflect the values at binding time.
    /// </summary>
    void SetEnabledState(bool enabled)
    {
      var isStringType = (enabled &&
        _activeReportParameter.DataType ==
        DesignReportParameter.ConvertFromParameterDataType(ReportParameterDataType.String, false));


      _typedValueDataType.Enabled = enabled;
      _typedValueName.Enabled = enabled;
      _typedValuePrompt.Enabled = enabled;
      _typedValueSelectAllValue.Enabled = enabled && _activeReportParameter.MultiValue;
      _typedValueAllowNull.Enabled = enabled && !_activeReportParameter.MultiValue;
      _typedValueHidden.Enabled = enabled;
      _typedValueMultiValue.Enabled = enabled;

      _typedValueMultiline.Enabled = isStringType && !_activeReportParameter.MultiValue;
      _typedValueAllowBlank.Enabled = isStringType && !_activeReportParameter.MultiValue;
    }

    /// <summary>
    /// A single fresh parameter shared by all editors makes them show default values instead of the
    /// previous selection.
    /// </summary>
    void ClearControls()
    {
      this.SuspendLayout();
      DesignReportParameter designReportParameter = new DesignReportParameter();
      _typedValueDataType.ComponentProperty = ComponentProperty.Create(designReportParameter, "DataType");
      _typedValueName.ComponentProperty = ComponentProperty.Create(designReportParameter, "Name");
      _typedValuePrompt.ComponentProperty = ComponentProperty.Create(designReportParameter, "Prompt");
      _typedValueSelectAllValue.ComponentProperty = ComponentProperty.Create(designReportParameter, "SelectAllValue");
      _typedValueAllowBlank.ComponentProperty = ComponentProperty.Create(designReportParameter, "AllowBlank");
      _typedValueAllowNull.ComponentProperty = ComponentProperty.Create(designReportParameter, "Nullable");
      _typedValueHidden.ComponentProperty = ComponentProperty.Create(designReportParameter, "Hidden");
      _typedValueMultiValue.ComponentProperty = ComponentProperty.Create(designReportParameter, "MultiValue");
      _typedValueMultiline.ComponentProperty = ComponentProperty.Create(designReportParameter, "Multiline");
      this.ResumeLayout(false);
    }

    /// <summary>
    /// Clears the cache before DoLayout, so every layout pass recomputes positions.
    /// </summary>
    protected override void OnLayout(LayoutEventArgs levent)
    {
      base.OnLayout(levent);

      _cachedLayoutSize = Size.Empty;
      DoLayout();
    }

    /// <summary>
    /// Stacks the editors top to bottom, each at the previous bottom plus a gap from LayoutUtils.
    /// Only X, Y and Width are set, so each editor keeps its own height. The flag editors are
    /// placed in two-column rows.
    /// </summary>
    private Size DoLayout()
    {
      if (_isInitialized && _cachedLayoutSize.IsEmpty)
      {
        using (new SuspendLayoutTransaction(this, true))
        {
          int vertGap, indention, width;
          vertGap = LayoutUtils.GetGap(ControlRendering, _headingLabel, _typedValueName);
          int y = _headingLabel.Bottom + vertGap;
          indention = LayoutUtils.GetIndention(ControlRendering, _typedValueName);
          width = ClientSize.Width - indention;
          _typedValueName.SetBounds(indention, y, width, 0,
                                                  BoundsSpecified.X |
                                                  BoundsSpecified.Y |
                                                  BoundsSpecified.Width);

          vertGap = LayoutUtils.GetGap(ControlRendering, _typedValueName, _typedValueDataType);
          y = _typedValueName.Bottom + vertGap;
          indention = LayoutUtils.GetIndention(ControlRendering, _typedValueDataType);
          width = ClientSize.Width - indention;
          _typedValueDataType.SetBounds(indention, y, width, 0,
                                                  BoundsSpecified.X |
                                                  BoundsSpecified.Y |
                                                  BoundsSpecified.Width);

          vertGap = LayoutUtils.GetGap(ControlRendering, _typedValueDataType, _typedValuePrompt);
          y = _typedValueDataType.Bottom + vertGap;
          indention = LayoutUtils.GetIndention(ControlRendering, _typedValuePrompt);
          width = ClientSize.Width - indention;
          _typedValuePrompt.SetBounds(indention, y, width, 0,
                                                  BoundsSpecified.X |
                                                  BoundsSpecified.Y |
                                                  BoundsSpecified.Width);

          vertGap = LayoutUtils.GetGap(ControlRendering, _typedValuePrompt, _typedValueSelectAllValue);
          y = _typedValuePrompt.Bottom + vertGap;
          indention = LayoutUtils.GetIndention(ControlRendering, _typedValueSelectAllValue);
          width = ClientSize.Width - indention;
          _typedValueSelectAllValue.SetBounds(indention, y, width, 0,
                                                  BoundsSpecified.X |
                                                  BoundsSpecified.Y |
                                                  BoundsSpecified.Width);

          vertGap = LayoutUtils.GetGap(ControlRendering, _typedValueSelectAllValue, _typedValueAllowNull);
          y = _typedValueSelectAllValue.Bottom + vertGap;
          indention = LayoutUtils.GetIndention(ControlRendering, _typedValueSelectAllValue);
          int gutter = LayoutUtils.GetGutter(ControlRendering, _typedValueAllowNull, _typedValueAllowBlank);
          // Half of the remaining width minus half the gutter. Example: ClientSize.Width 300,
          // indention 10, gutter 6 gives 145 - 3 = 142. AllowBlank then starts at 10 + 142 + 6 =
          // 158 and ends at 300.
          width = ((ClientSize.Width - indention) / 2) - (gutter / 2);
          _typedValueAllowNull.SetBounds(indention, y, width, 0,
                                                  BoundsSpecified.X |
                                                  BoundsSpecified.Y |
                                                  BoundsSpecified.Width);

          _typedValueAllowBlank.SetBounds(_typedValueAllowNull.Right + gutter, y, width, 0,
                                                  BoundsSpecified.X |
                                                  BoundsSpecified.Y |
                                                  BoundsSpecified.Width);

          vertGap = LayoutUtils.GetGap(ControlRendering, _typedValueAllowNull, _typedValueMultiValue);
          y = _typedValueAllowBlank.Bottom + vertGap;
          indention = LayoutUtils.GetIndention(ControlRendering, _typedValueMultiValue);
          gutter = LayoutUtils.GetGutter(ControlRendering, _typedValueMultiValue, _typedValueHidden);
          width = ((ClientSize.Width - indention) / 2) - (gutter / 2);
          _typedValueMultiValue.SetBounds(indention, y, width, 0,
                                                  BoundsSpecified.X |
                                                  BoundsSpecified.Y |
                                                  BoundsSpecified.Width);

          _typedValueHidden.SetBounds(_typedValueMultiValue.Right + gutter, y, width, 0,
                                                  BoundsSpecified.X |
                                                  BoundsSpecified.Y |
                                                  BoundsSpecified.Width);

          // Reuses the indention, width and gap from the MultiValue row, so Multiline takes the
          // left half of a third row.
          y = _typedValueMultiValue.Bottom + vertGap;
          _typedValueMultiline.SetBounds(indention, y, width, 0,
                                                  BoundsSpecified.X |
                                                  BoundsSpecified.Y |
                                                  BoundsSpecified.Width);

          y = _typedValueMultiline.Bottom;

          // The height is the bottom of the last editor; the width is the control's current Width,
          // not its ClientSize.
          _cachedLayoutSize = new Size(Width, y);
        }
      }

      return _cachedLayoutSize;
    }
    #endregion

    #region ILayoutElement Members

    /// <summary>
    /// Ignores availableSize and returns the cached layout size, computing it first if it is stale.
    /// </summary>
    Size ILayoutElement.GetDesiredSize(Size availableSize)
    {
      return DoLayout();
    }

    #endregion
  }
}
