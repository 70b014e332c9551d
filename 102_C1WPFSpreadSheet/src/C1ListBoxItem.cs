using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Input;

namespace C1.WPF.SpreadSheet
{
  /// <summary>
  /// Represents a <see cref="C1ListBox"/> control item with selection and bring-to-front capabilities.
  /// </summary>
  [TemplatePart(Name = "HintingCheckMark", Type = typeof(FrameworkElement))]
  [TemplatePart(Name = "Hinting", Type = typeof(FrameworkElement))]
  public class C1ListBoxItem : C1ListViewerItem
  {
    #region Public API

    #region Appearance
    /// <summary>
    /// Identifies the <see cref="SelectedBackground"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty SelectedBackgroundProperty =
      DependencyProperty.Register("SelectedBackground", typeof(Brush), typeof(C1ListBoxItem), null);

    /// <summary>
    /// Gets or sets the background brush used when the item is selected.
    /// </summary>
    public Brush SelectedBackground
    {
      get { return (Brush)GetValue(SelectedBackgroundProperty); }
      set { SetValue(SelectedBackgroundProperty, value); }
    }
    #endregion

    #region Mouse over brush

    /// <summary>
    /// Identifies the <see cref="MouseOverBrush"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty MouseOverBrushProperty =
      DependencyProperty.Register("MouseOverBrush", typeof(Brush), typeof(C1ListBoxItem), null);

    /// <summary>
    /// Gets or sets the brush used when the mouse is over the item.
    /// </summary>
    public Brush MouseOverBrush
    {
      get { return (Brush)GetValue(MouseOverBrushProperty); }
      set { SetValue(MouseOverBrushProperty, value); }
    }
    #endregion

    #region Selection
    /// <summary>
    /// Only the owning list sets this, so it is a plain field rather than a dependency property and
    /// can't be bound or styled.
    /// </summary>
    bool _isSelected = false;
    /// <summary>
    /// Gets or sets a value indicating whether the item is currently selected.
    /// </summary>
    public bool IsSelected
    {
      get { return _isSelected; }
      internal set
      {
        // Avoids restarting the visual transition when the value doesn't change.
        if (_isSelected != value)
        {
          _isSelected = value;
          UpdateSelectionStates();
        }
      }
    }

    private void UpdateSelectionStates(bool useTransitions = true)
    {
      if (IsSelected)
      {
        VisualStateHelper.GoToState(this, "Selected", useTransitions);
      }
      else
      {
        VisualStateHelper.GoToState(this, "NotSelected", useTransitions);
      }
    }
    #endregion
    #endregion

    #region Construction

    public C1ListBoxItem()
    {
      DefaultStyleKey = typeof(C1ListBoxItem);
    }

    #endregion

    #region Template builder

    /// <summary>
    /// Builds the visual tree for the <see cref="C1ListBoxItem"/> control 
    /// when a new template is applied.
    /// </summary>
    public override void OnApplyTemplate()
    {
      string errors = string.Empty;

      base.OnApplyTemplate();

      _isLoaded = true;

      // Both hinting parts are required; if either is missing, the item throws at run time and
      // stays unloaded in the designer.
      _elementHinting = GetTemplateChild<FrameworkElement>(HintingElementName, true, ref errors);
      _elementHintingCheckMark = GetTemplateChild<FrameworkElement>(HintingCheckMarkElementName, true, ref errors);

      if (!string.IsNullOrEmpty(errors))
      {
        _isLoaded = false;
        if (Template == null) return;

        if (!PlatformIndependent.IsInDesignMode(this))
        {
          throw new System.InvalidOperationException(string.Format(System.Globalization.CultureInfo.InvariantCulture,
              "Template cannot be applied to C1ListBoxItem.\nDetails: {0}", errors));
        }
      }
      else
      {
        // Selection state is applied without transitions, so a recycled or freshly templated
        // container shows its state at once rather than animating into it.
        OnAfterApplyTemplate();
      }
    }

    private void OnAfterApplyTemplate()
    {
      UpdateSelectionStates(false);
    }

    /// <summary>
    /// Returns the named template element of the expected type,
    /// or null if it wasn't found and the element is not required.
    /// </summary>
    private T GetTemplateChild<T>(string childName, bool required, ref string errors) where T : class
    {
      DependencyObject child = GetTemplateChild(childName);
      ApplyTemplateHelper.VerifyTemplateChild(typeof(T), "template part", childName, child, required, ref errors);
      return child as T;
    }

    /// <summary>
    /// Returns the named template element resource of the expected type,
    /// or null if it wasn't found and the element is not required.
    /// </summary>
    private static T GetTemplateChildResource<T>(FrameworkElement root, string resourceName, bool required, ref string errors) where T : class
    {
      object instance = root.Resources[resourceName];
      ApplyTemplateHelper.VerifyTemplateChild(typeof(T), "resource", resourceName, instance, required, ref errors);
      return instance as T;
    }

    private static Storyboard GetTemplateChildResource(FrameworkElement root, string resourceName, bool required, ref string errors)
    {
      return GetTemplateChildResource<Storyboard>(root, resourceName, required, ref errors);
    }
    #endregion


    #region Interaction

    internal const string HintingElementName = "Hinting";
    internal const string HintingCheckMarkElementName = "HintingCheckMark";
    internal bool _isLoaded;
    internal FrameworkElement _elementHinting;
    internal FrameworkElement _elementHintingCheckMark;

    internal void Hinting(Orientation orientation, double offset)
    {
      // Movement follows the finger up to the threshold and then stops at it, keeping the sign:
      // with the threshold at 20, an offset of -35 gives -20 and 12 gives 12.
      double newOffset = 0;
      if (System.Math.Abs(offset) < C1ListBox.HINTING_THRESHOLD)
      {
        newOffset = offset;
      }
      else
        newOffset = C1ListBox.HINTING_THRESHOLD * System.Math.Sign(offset);


      TranslateTransform transform = GetHintingTransform();

      if (orientation == Orientation.Vertical)
        transform.Y = newOffset;
      else
        transform.X = newOffset;

      // The check mark shows from the first move, whatever the distance, and hides again only in
      // StopHinting.
      _elementHintingCheckMark.Opacity = 1;
    }

    internal void StopHinting()
    {
      TranslateTransform transform = GetHintingTransform();

      transform.X = 0;
      transform.Y = 0;

      _elementHintingCheckMark.Opacity = 0;
    }

    /// <summary>
    /// Reuses the element's TranslateTransform when it has one; any other render transform is
    /// replaced by a new one.
    /// </summary>
    private TranslateTransform GetHintingTransform()
    {
      var transform = _elementHinting.RenderTransform as TranslateTransform;

      if (transform == null)
      {
        transform = new TranslateTransform();
        _elementHinting.RenderTransform = transform;
      }

      return transform;
    }
    #endregion

    protected override void OnMouseEnter(MouseEventArgs e)
    {
      base.OnMouseEnter(e);
      // PointerOver and Normal are set without looking at IsEnabled, so on leave the common group
      // returns to Normal even on a disabled item.
      VisualStateHelper.GoToState(this, "PointerOver", true);
    }

    protected override void OnMouseLeave(MouseEventArgs e)
    {
      base.OnMouseLeave(e);
      VisualStateHelper.GoToState(this, "Normal", true);
    }
  }
}
