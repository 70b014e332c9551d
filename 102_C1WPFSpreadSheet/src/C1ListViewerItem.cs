/*
 * Maps two independent inputs of a list viewer item onto two visual state groups. The State
 * property chooses Full or Preview, and IsEnabled chooses Normal or Disabled. Both groups are
 * applied without transitions on Loaded and after a template is applied, and with transitions when
 * State or IsEnabled later changes. PreviewContent and PreviewContentTemplate only store values
 * here.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace C1.WPF.SpreadSheet
{
  /// <summary>
  /// Represents a <see cref="C1ListViewer"/> item control with states management.
  /// </summary>
  [TemplateVisualState(Name = "Full",    GroupName = "PreviewStates")]
  [TemplateVisualState(Name = "Preview", GroupName = "PreviewStates")]
  [TemplateVisualState(Name = "Normal",   GroupName = "CommonStates")]
  [TemplateVisualState(Name = "Disabled", GroupName = "CommonStates")]

  public class C1ListViewerItem : ContentControl
  {
    #region Constructors

    public C1ListViewerItem()
    {
      DefaultStyleKey = typeof(C1ListViewerItem);

      // On load both groups are set without animation, so the item appears directly in its final
      // states.
      Loaded += (param0, param1) =>
        {
          ChangeVisualStatePreview(false);
          ChangeVisualStateCommon(false);
        };

      // Enabling or disabling animates only the common group; the preview group is left as it is.
      IsEnabledChanged += (s, a) =>
        {
          ChangeVisualStateCommon(true);
        };
    }

    #endregion

    #region Visual States

    bool _isIsPrepared = false;
    internal bool IsPrepared { get { return _isIsPrepared; } set { _isIsPrepared = value; } }


    /// <summary>
    /// Each State value maps to one named state; any other value leaves the preview group
    /// unchanged.
    /// </summary>
    protected void ChangeVisualStatePreview(bool useTransitions)
    {
      if (State == C1ListBoxItemState.Full)
      {
        VisualStateHelper.GoToState(this, "Full", useTransitions);
      }

      if (State == C1ListBoxItemState.Preview)
      {
        VisualStateHelper.GoToState(this, "Preview", useTransitions);
      }
    }

    /// <summary>
    /// Exactly one branch runs, since IsEnabled does not change between the two checks.
    /// </summary>
    protected void ChangeVisualStateCommon(bool useTransitions)
    {
      if (!IsEnabled)
      {
        VisualStateHelper.GoToState(this, "Disabled", useTransitions);
      }
      if (IsEnabled)
      {
        VisualStateHelper.GoToState(this, "Normal", useTransitions);
      }
    }

    #endregion

    #region Properties

    #region Control State Properties

    #region State

    /// <summary>
    /// Identifies the <see cref="State"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty StateProperty = DependencyProperty.Register(
      "State", typeof(C1ListBoxItemState),
      typeof(C1ListViewerItem),
      new PropertyMetadata(C1ListBoxItemState.Full, OnStatePropertyChanged));

    /// <summary>
    /// Gets or sets the current state of the <see cref="C1ListViewerItem"/> control.
    /// </summary>
    public C1ListBoxItemState State
    {
      get { return (C1ListBoxItemState)GetValue(StateProperty); }
      set { SetValue(StateProperty, value); }
    }

    private static void OnStatePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      var listViewerItem = d as C1ListViewerItem;
      Debug.Assert(listViewerItem != null);

      // A State change animates only the preview group; the common group keeps its current state.
      listViewerItem.ChangeVisualStatePreview(true);
    }
    #endregion

    #region PreviewContent

    /// <summary>
    /// Identifies the <see cref="PreviewContent"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty PreviewContentProperty =
    DependencyProperty.Register(
      "PreviewContent",
      typeof(object),
      typeof(C1ListViewerItem), null);

    /// <summary>
    /// Gets or sets the object for the preview content.
    /// </summary>
    public object PreviewContent
    {
      get { return GetValue(PreviewContentProperty); }
      set { SetValue(PreviewContentProperty, value); }
    }

    #endregion

    #region PreviewContentTemplate

    /// <summary>
    /// Identifies the <see cref="PreviewContentTemplate"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty PreviewContentTemplateProperty =
      DependencyProperty.Register(
      "PreviewContentTemplate",
      typeof(DataTemplate),
      typeof(C1ListViewerItem), null);

    /// <summary>
    /// Gets or sets the <see cref="DataTemplate"/> for the preview content.
    /// </summary>
    public DataTemplate PreviewContentTemplate
    {
      get { return (DataTemplate)GetValue(PreviewContentTemplateProperty); }
      set { SetValue(PreviewContentTemplateProperty, value); }
    }

    #endregion


    #endregion

    #endregion

    #region Methods

    #region Overrides

    /// <summary>
    /// Builds the visual tree for the <see cref="C1ListViewerItem"/> control 
    /// when a new template is applied.
    /// </summary>
    public override void OnApplyTemplate()
    {
      string errors = string.Empty;

      base.OnApplyTemplate();

      _isLoaded = true;
      if (!string.IsNullOrEmpty(errors))
      {
        _isLoaded = false;
        if (Template == null) return;

        if (!PlatformIndependent.IsInDesignMode(this))
        {
          throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture,
              "Template cannot be applied to C1ListViewerItem.\nDetails: {0}", errors));
        }
      }
      else
      {
        // A newly applied template starts from its own default states, so both groups are set
        // again without transitions.
        ChangeVisualStatePreview(false);
        ChangeVisualStateCommon(false);
      }
    }
    #endregion

    #endregion

    internal bool _isLoaded;
  }

}
