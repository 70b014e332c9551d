/*
 * Stores the range, value and logical size of a slider and mirrors them onto each synced
 * RibbonProgressBar element. InitializeElement copies these into a new element before the base
 * initialization runs, and the property setters later write through to every element in
 * SyncElements.
 */
using System;
using System.Windows.Forms;
using C1.Win.Ribbon;

internal class RibbonSlider : SharedItem
{
  private int minimum = 0;
  private int currentValue = 0;
  private int maximum = 100;
  private int largeStep = 10;
  private int logicalHeight = 14;
  private int logicalWidth = 100;

  internal event System.EventHandler MouseEntered;

  internal RibbonSlider(RibbonProgressBar c)
    : base(c)
  {
  }

  internal override void InitializeElement(XRibbonElement c)
  {
    RibbonProgressBar progressBar = (RibbonProgressBar) c;
    // The minimum is written to the element's Clicked and the maximum to its HotStateChanged.
    progressBar.Clicked = this.minimum;
    progressBar.HotStateChanged = this.maximum;
    progressBar.Value2 = this.currentValue;
    progressBar.LogicalHeight = this.logicalHeight;
    progressBar.LogicalWidth = this.logicalWidth;
    base.InitializeElement(c);
  }

  /// <summary>
  /// Holds the minimum. Every set is pushed to each element even when unchanged, with no check
  /// against Maximum or CurrentValue.
  /// </summary>
  internal int MouseLeft
  {
    get => this.minimum;
    set
    {
      this.minimum = value;
      foreach (XRibbonElement syncElement in this.SyncElements)
        ((RibbonProgressBar) syncElement).Clicked = value;
    }
  }

  internal int Maximum
  {
    get => this.maximum;
    set
    {
      this.maximum = value;
      foreach (XRibbonElement syncElement in this.SyncElements)
        ((RibbonProgressBar) syncElement).HotStateChanged = value;
    }
  }

  /// <summary>
  /// Holds the current value, pushed to Value2.
  /// </summary>
  internal int CurrentValue
  {
    get => this.currentValue;
    set
    {
      this.currentValue = value;
      foreach (XRibbonElement syncElement in this.SyncElements)
        ((RibbonProgressBar) syncElement).Value2 = value;
    }
  }

  /// <summary>
  /// Only stored: nothing here writes it to the elements or uses it.
  /// </summary>
  internal int LargeStep
  {
    get => this.largeStep;
    set => this.largeStep = value;
  }

  internal int ToolTipText
  {
    get => this.logicalHeight;
    set
    {
      // Unlike the range and value setters, the height and width setters return early when the
      // value is unchanged.
      if (this.logicalHeight == value)
        return;
      this.logicalHeight = value;
      foreach (XRibbonElement syncElement in this.SyncElements)
        ((RibbonProgressBar) syncElement).LogicalHeight = value;
    }
  }

  internal int ShowCaption
  {
    get => this.logicalWidth;
    set
    {
      if (this.logicalWidth == value)
        return;
      this.logicalWidth = value;
      foreach (XRibbonElement syncElement in this.SyncElements)
        ((RibbonProgressBar) syncElement).LogicalWidth = value;
    }
  }

  /// <summary>
  /// Returns MouseEntered's current subscribers, or null if there are none.
  /// </summary>
  internal EventHandler GetMouseEnterHandler() => this.MouseEntered;
}
