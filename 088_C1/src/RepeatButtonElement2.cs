/*
 * Drives the inner button of a ribbon button, either clicking once on release or, when RepeatDelay
 * is nonzero, clicking on press and then repeatedly from a WinForms timer while it is held.
 * Pressed and hot changes are copied to the parent XRibbonButton, and turning hot clears the hot
 * state of sibling buttons. Mouse enter is ignored for a short time after a value stored on the
 * enclosing drop-down pane.
 */
using System;
using System.Windows.Forms;
using C1.Framework;
using C1.Win.Ribbon;

/// <summary>
/// A RepeatDelay of 0 turns repeating off; clickPending and isTracking hold the state of one
/// left-button press.
/// </summary>
internal class RepeatButtonElement2 : C1.Framework.ButtonElement
{ private System.Windows.Forms.Timer repeatTimer = null; private DateTime pressTime = DateTime.MinValue; private int repeatInterval = 150; private int repeatDelay = 0; private bool clickPending = false; private bool isTracking = false; internal int RepeatDelay { get { return repeatDelay; } set { repeatDelay = value; }
  }
  /// <summary>
  /// A timer that is already running takes the new interval at once.
  /// </summary>
  internal int RepeatInterval { get { return repeatInterval; } set { repeatInterval = value; if (repeatTimer != null) { repeatTimer.Interval = repeatInterval; }
    }
  }
  protected override void OnClick() { ((XRibbonButton)Parent).OnClickInternal(); }
  /// <summary>
  /// Resets the layout only when the last press was a plain non-repeating press.
  /// </summary>
  public override void OnDoubleClick(EventArgs e) { if (this.clickPending && repeatDelay == 0) { ((XRibbonButton)Parent).OnLayoutReset(); } }
  /// <summary>
  /// 1,500,000 ticks is 150 ms, so an enter within that span of the pane's stored value returns
  /// before the base handler runs.
  /// </summary>
  public override void OnMouseEnter(EventArgs e) { XRibbonButton button = (XRibbonButton)Parent; if (button.IsInTabItems) { ScrollableDropDownPane parentForm = (ScrollableDropDownPane)button.GetParentOfType(typeof(ScrollableDropDownPane)); if (parentForm != null) { if ((Math.Abs(DateTime.UtcNow.Ticks - parentForm.StateToken) < 1500000)) { return; }
      }
    }
    else if (button.ActiveElement is DropDownPanel) { StackDropDownPane ribbonBar = (StackDropDownPane)button.GetParentOfType(typeof(StackDropDownPane)); if (ribbonBar != null) { if ((Math.Abs(DateTime.UtcNow.Ticks - ribbonBar.ItemsVersion) < 1500000)) { return; }
      }
    }
    else if (button.ActiveElement is GalleryPopupBehavior) { GalleryDropDownPane toolStrip = (GalleryDropDownPane)button.GetParentOfType(typeof(GalleryDropDownPane)); if (toolStrip != null) { if ((Math.Abs(DateTime.UtcNow.Ticks - toolStrip.LongState) < 1500000)) { return; }
      }
    }
    base.OnMouseEnter(e); }
  public override void OnMouseDown(System.Windows.Forms.MouseEventArgs e) { if (e.Button == MouseButtons.Right) { ((XRibbonElement)Parent).BeginMouseDown(e); }
    // With repeating off the press only marks a pending click; with repeating on it clicks at
    // once, records the time and starts the timer. Presses count only when the button is already
    // hot or sits in WindowButtonsElement.
    clickPending = false; if (IsEnabled) { if (IsHot || Parent.Parent is WindowButtonsElement) { IsHot = true; if (e.Button == MouseButtons.Left) { XRibbonButton button = (XRibbonButton)Parent; button.GetForegroundWindow(); if (repeatDelay == 0) { clickPending = true; }
          else { button.OnClickInternal(); pressTime = DateTime.UtcNow; TimerStart(); }
          isTracking = true; }
        base.OnMouseDown(e); }
    }
  }
  /// <summary>
  /// While a press is tracked, hot and pressed follow the pointer, so dragging off the button
  /// releases it visually.
  /// </summary>
  public override void OnMouseMove(System.Windows.Forms.MouseEventArgs e) { base.OnMouseMove(e); if (isTracking) { IsHot = IsPressed = RibbonHelpers.IsMouseOver(this); }
  }
  public override void OnMouseUp(System.Windows.Forms.MouseEventArgs e) { if (e.Button == MouseButtons.Left) { TimerStop(); }
    if (IsEnabled == false) { Element parent = RibbonHelpers.GetEnabledParent(this); if (parent != null) { parent.IsHot = true; }
    }
    else if (IsPressed && e.Button == MouseButtons.Left) { if (isTracking && repeatDelay == 0 && RibbonHelpers.IsMouseOver(this)) { OnClick(); }
      IsPressed = false; }
    if (e.Button == MouseButtons.Left) { isTracking = false; }
    else if (e.Button == MouseButtons.Right) { ((XRibbonElement)Parent).HandleMouseUp(e); }
  }
  public override void OnMouseLostCapture(MouseEventArgs e) { TimerStop(); IsPressed = false; isTracking = false; }
  /// <summary>
  /// == binds tighter than ^, so each test is true only when that flag differs from its previous
  /// value.
  /// </summary>
  protected override void OnStateChanged(Element.ElementFlags previous) { base.OnStateChanged(previous); XRibbonButton button = (XRibbonButton)Parent; if (button != null) { if (IsPressed ^ (previous & Element.ElementFlags.Pressed) == Element.ElementFlags.Pressed) { button.IsPressed = IsPressed; button.OnPressedChanged(); }
      if (IsHot ^ (previous & Element.ElementFlags.Hot) == Element.ElementFlags.Hot) { button.IsHot = IsHot; button.UpdateHotState(); if (IsHot) { foreach (Element elem in button.Parent.Children) { if (elem is XRibbonButton) { if (elem != button) { ((XRibbonButton)elem).Button.IsHot = false; }
              }
              else if (elem is XRibbonDropDownBase) { ((XRibbonDropDownBase)elem).CheckButton.IsHot = false; if (elem is XRibbonSplitButton) { ((XRibbonSplitButton)elem).ButtonElement.IsHot = false; }
              }
              else if (elem is CollapsibleGroupElement) { foreach (XRibbonToggleButton item in ((Element)elem).Children) { item.Button.IsHot = false; }
              }
            }
          }
        }
      } }
  /// <summary>
  /// The first repeat waits until RepeatDelay has passed since the press: with delay 400 and
  /// interval 150, ticks at 150 and 300 do nothing and the tick at 450 clicks.
  /// </summary>
  private void OnRepeatTimerTick(object sender, System.EventArgs e) { if (!IsEnabled || !IsVisible) { TimerStop(); return; }
    if (IsPressed) { if (DateTime.UtcNow.Subtract(pressTime).TotalMilliseconds > repeatDelay) { ((XRibbonButton)Parent).OnClickInternal(); }
    }
  }
  /// <summary>
  /// The timer is created lazily; turning it off and on restarts the interval count from the press.
  /// </summary>
  private void TimerStart() { if (repeatTimer == null) { repeatTimer = new System.Windows.Forms.Timer(); repeatTimer.Tick += new System.EventHandler(this.OnRepeatTimerTick); repeatTimer.Interval = repeatInterval; }
    repeatTimer.Enabled = false; repeatTimer.Enabled = true; }
  /// <summary>
  /// The timer is disposed and dropped, so the next press creates a fresh one.
  /// </summary>
  private void TimerStop() { if (repeatTimer != null) { repeatTimer.Enabled = false; repeatTimer.Dispose(); repeatTimer = null; }
  } }
