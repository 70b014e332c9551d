/*
 * Holds the settings of a numeric up-down item (value, minimum, maximum, increment, button width,
 * repeat delay and interval, logical width and a drop-down flag) once and shares them with every
 * TrackBarElement in SyncElements. Setters either copy the new value onto matching element
 * properties or call SetDirty on each element. InitializeElement copies four of the settings onto
 * an element before the base initialization runs. The events keep their handlers in private
 * delegate fields, and the Get…Handler methods hand those delegates out so the caller can invoke
 * them.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using C1.Win.Ribbon;

/// <summary>
/// Numeric Up Down Item 
/// </summary>
internal class SpinnerSharedItem : SharedItem
{
    /// <summary>
    /// Read and written through ShowCaption and ImageRelation; neither setter compares the number
    /// against the other bounds, so any int is stored as given.
    /// </summary>
    private int _value = 0;
    private int _minimum = 0;
    /// <summary>
    /// Backing delegates for the events below. Each stays null until a handler is added, so callers
    /// of the matching Get…Handler method must check for null before invoking.
    /// </summary>
    private CancelEventHandler MinusClick = null;
    private CancelEventHandler PlusClick = null;
    private MouseEventHandler MouseUp = null;
    private EventHandler ValueChanged = null;
    private EventHandler Scroll = null;
    /// <summary>
    /// Minus according event
    /// </summary>
    internal event CancelEventHandler MouseEntered 
    { add { MinusClick = (CancelEventHandler)Delegate.Combine(MinusClick, value); } 
        // Delegate.Remove leaves the list unchanged when the handler was never added, and it
        // returns null once the last handler is removed.
        remove { MinusClick = (CancelEventHandler)Delegate.Remove(MinusClick, value); } 
    }

    /// <summary>
    /// Plus according event
    /// </summary>
    internal event CancelEventHandler MouseLeft
    {
        add { PlusClick = (CancelEventHandler)Delegate.Combine(PlusClick, value); }
        remove { PlusClick = (CancelEventHandler)Delegate.Remove(PlusClick, value); }
    }

    /// <summary>
    /// Mouse up according event
    /// </summary>
    internal event MouseEventHandler MouseReleased
    {
        add { MouseUp = (MouseEventHandler)Delegate.Combine(MouseUp, value); }
        remove { MouseUp = (MouseEventHandler)Delegate.Remove(MouseUp, value); }
    }

    /// <summary>
    /// Value changed according event
    /// </summary>
    internal event EventHandler ValueUpdated
    {
        add { ValueChanged = (EventHandler)Delegate.Combine(ValueChanged, value); }
        remove { ValueChanged = (EventHandler)Delegate.Remove(ValueChanged, value); }
    }

    /// <summary>
    /// Scroll on textbox
    /// </summary>
    internal event EventHandler Scrolled
    {
        add { Scroll = (EventHandler)Delegate.Combine(Scroll, value); }
        remove { Scroll = (EventHandler)Delegate.Remove(Scroll, value); }
    }

    /// <summary>
    /// Defaults that hold until a setter runs. Repeat delay and interval are the numbers given to
    /// each element's RepeatDelay and RepeatInterval.
    /// </summary>
    private int _maximum = 100;

    private int _increment = 5;

    private int _buttonWidth = 25;

    private int _repeatDelay = 500;

    private int _repeatInterval = 150;

    private int _logicalWidth = 120;

    private bool _dropDownAllowed = true;

    // ** ctor
    internal SpinnerSharedItem(TrackBarElement element) : base(element) { }

    /// <summary>
    /// The cast throws InvalidCastException if xe is not a TrackBarElement. Value, minimum, maximum
    /// and button width are not copied here; their setters only mark existing elements dirty.
    /// </summary>
    internal override void InitializeElement(XRibbonElement xe)
    {
        TrackBarElement up = (TrackBarElement)xe;               
        up.RepeatDelay = this._repeatDelay;
        up.RepeatInterval = this._repeatInterval;
        up.LogicalWidth = this._logicalWidth;
        up.IsDropDownAllowed = this._dropDownAllowed;
        base.InitializeElement(xe);
    }

    internal bool ToolTipText
    {
        get
        {
            return this._dropDownAllowed;
        }
        set
        {
            // Comparing first skips the loop when the flag is unchanged, so no element is touched
            // on a repeated set.
            if (this._dropDownAllowed != value)
            {
                this._dropDownAllowed = value;                
                foreach (XRibbonElement xe in SyncElements)
                {
                    xe.IsDropDownAllowed = value;
                }
            }
        }
    }

    internal int ShowCaption 
    { 
        get { return _value; } 
        set 
        {
            // There is no equality check here, so setting the same number again still marks every
            // synced element dirty.
            _value = value;
            foreach (XRibbonElement xe in SyncElements)
            {
                ((TrackBarElement)xe).SetDirty();
            }
        } 
    }

    internal int ShowImage 
    { 
        get { return _maximum; } 
        set 
        { 
            _maximum = value;
            foreach (XRibbonElement xe in SyncElements)
            {
                ((TrackBarElement)xe).SetDirty();
            }
        }
    }

    internal int ImageRelation 
    { 
        get { return _minimum; } 
        set 
        { 
            _minimum = value;
            foreach (XRibbonElement xe in SyncElements)
            {
                ((TrackBarElement)xe).SetDirty();
            }
        }
    }

    /// <summary>
    /// The setter only stores the number and does not mark elements dirty or notify them, unlike
    /// the neighbouring setters.
    /// </summary>
    internal int GroupSizing 
    { 
        get { return _increment; } 
        set { _increment = value;} 
    }

    internal int Index 
    { 
        get { return _buttonWidth; } 
        set 
        {
            _buttonWidth = value;
            foreach (XRibbonElement xe in SyncElements)
            {
                ((TrackBarElement)xe).SetDirty();
            }
        }
    }

    internal int IsChecked
    {
        get { return _repeatDelay; }
        set 
        { 
            // Example: with _repeatDelay at 500, setting 500 does nothing, while setting 300
            // stores it and sets RepeatDelay to 300 on each synced element.
            if (_repeatDelay != value)
            {
                _repeatDelay = value;
                foreach (XRibbonElement xe in SyncElements)
                {
                    ((TrackBarElement)xe).RepeatDelay = value;
                }
            }
        }
    }

    internal int IsEnabled
    {
        get { return _repeatInterval; }
        set 
        {
            // Same pattern as IsChecked, applied to RepeatInterval.
            if (_repeatInterval != value)
            {
                _repeatInterval = value;
                foreach (XRibbonElement xe in SyncElements)
                {
                    ((TrackBarElement)xe).RepeatInterval = value;
                }
            }
        }
    }

    internal int IsVisible
    {
        get { return _logicalWidth; }
        set 
        {
            // Same pattern as IsChecked, applied to LogicalWidth, which InitializeElement also
            // copies onto new elements.
            if (_logicalWidth != value)
            {
                _logicalWidth = value;
                foreach (XRibbonElement xe in SyncElements)
                {
                    ((TrackBarElement)xe).LogicalWidth = value;
                }
            }
        }
    }

    /// <summary>
    /// Minus an event for the numeric up down
    /// </summary>
    internal CancelEventHandler GetMouseEnterHandler() { return MinusClick; }

    /// <summary>
    /// Plus an event for the numeric up down
    /// </summary>
    internal CancelEventHandler GetMouseLeaveHandler() { return PlusClick; }

    /// <summary>
    /// Mouse up event for the numeric up down
    /// </summary>
    internal MouseEventHandler GetMouseReleasedHandler() { return MouseUp; }

    /// <summary>
    /// Value changed event for the numeric up down
    /// </summary>
    internal EventHandler GetValueUpdatedHandler() { return ValueChanged; }

    /// <summary>
    /// Scroll event for the numeric up down
    /// </summary>
    internal EventHandler GetScrolledHandler() { return Scroll; }
}
