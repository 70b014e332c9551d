/*
 * Keeps one selected item among pressable buttons hosted in a scroll-bar panel. AttachElement22222
 * adds an item once to Items and to the content element and subscribes to its ButtonPressed. A
 * press then goes through OnItemSelected into SetSelected, which releases the old item, presses
 * the new one and raises Selected. Theme styles are cast to T1 and handed to every item together
 * with the DPI, and FinalizeUI unsubscribes the items once.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using C1;
using C1.Framework;
using C1.Win.Themes;
using C1.Win.C1Themes;

internal abstract class SelectionPanel<T0, T1> : ScrollBarPanel, IElementHost<T0>, IComponentBase, IStyleHost, IDpiStyleable, IPreservedElement
    where T0 : PressableButton<T1>, IStyleApplicable
    where T1 : BaseC1FrameworkStyle
{
    /// <summary>
    /// SetSelected is the only method that writes doy.
    /// </summary>
    private T0 doy;
    private EventHandler SelectionChanged;
    private bool dpa;
    private IList<T0> doz = new List<T0>();

    /// <summary>
    /// Out-of-range indexes are ignored. This path raises no Selected event, and it does nothing
    /// when the item is already selected.
    /// </summary>
    public void SelectAt(int a)
    {
        if (a < 0 || a >= Items.Count)
            return;
        T0 element = Items[a];
        SetSelected(element, false, false);
    }

    /// <summary>
    /// When b is true, Selected is raised after the change. When c is true, the update runs even if
    /// a is already the selection. The old item loses its hot and pressed state before the new one
    /// is pressed, and passing null clears the selection.
    /// </summary>
    protected void SetSelected(T0 a, bool b, bool c = false)
    {
        if (!c && doy == a)
            return;
        if (doy != null)
        {
            doy.IsHot = false;
            doy.IsPressed = false;
        }

        doy = a;

        if (doy != null)
            doy.IsPressed = true;

        if (b)
            OnSelectionChanged(this, System.EventArgs.Empty);
    }

    protected virtual void Subscribe222(T0 a)
    {
        a.ButtonPressed += OnItemSelected;
    }

    protected virtual void Unsubscribe222(T0 a)
    {
        a.ButtonPressed -= OnItemSelected;
    }

    protected void OnSelectionChanged(object a, EventArgs b)
    {
        SelectionChanged?.Invoke(this, b);
    }

    /// <summary>
    /// The sender must be a T0. Because the update is forced, pressing the item that is already
    /// selected still raises Selected.
    /// </summary>
    protected void OnItemSelected(object a, EventArgs b)
    {
        SetSelected((T0)a, true, true);
    }

    public event EventHandler Selected
    {
        add
        {
            EventHandler eventHandler = SelectionChanged;
            EventHandler eventHandler2;
            do
            {
                eventHandler2 = eventHandler;
                EventHandler value2 = (EventHandler)Delegate.Combine(eventHandler2, value);
                eventHandler = System.Threading.Interlocked.CompareExchange(ref SelectionChanged, value2, eventHandler2);
            }
            while (eventHandler != eventHandler2);
        }
        remove
        {
            EventHandler eventHandler = SelectionChanged;
            EventHandler eventHandler2;
            do
            {
                eventHandler2 = eventHandler;
                EventHandler value2 = (EventHandler)Delegate.Remove(eventHandler2, value);
                eventHandler = System.Threading.Interlocked.CompareExchange(ref SelectionChanged, value2, eventHandler2);
            }
            while (eventHandler != eventHandler2);
        }
    }

    /// <summary>
    /// Gives -1 when nothing is selected. Example with three items: NewValue = 5 is ignored, and
    /// NewValue = 1 selects Items[1] and raises Selected unless Items[1] is already selected.
    /// </summary>
    public int NewValue
    {
        get { return Items.IndexOf(DefaultValue); }
        set
        {
            if (value >= 0 && value < Items.Count)
                DefaultValue = Items[value];
        }
    }

    public T0 DefaultValue
    {
        get { return doy; }
        set { SetSelected(value, true); }
    }

    protected IList<T0> Items
    {
        get { return doz; }
        private set { doz = value; }
    }

    /// <summary>
    /// Duplicates are skipped, so this method never subscribes the same item twice.
    /// </summary>
    public void AttachElement22222(T0 a)
    {
        if (!Items.Contains(a))
        {
            Items.Add(a);
            ContentElement.Children.Add(a);
            Subscribe222(a);
        }
    }

    public void DetachElement()
    {
        ScrollablePanel.ScrollIntoView(DefaultValue);
    }

    protected virtual T1 GetStyle(BaseStyle a)
    {
        return a as T1;
    }

    /// <summary>
    /// b is the DPI. The theme is cast once, and every item receives the same cast style.
    /// </summary>
    public virtual void ApplyStyle(BaseStyle a, int b)
    {
        int dpi = b;
        T1 s = GetStyle(a);
        EnumerableExtensions.ForEach<T0>(Items, e => e.ApplyStyle(s, dpi));
    }

    public bool IsFinalized
    {
        get { return dpa; }
        private set { dpa = value; }
    }

    /// <summary>
    /// The flag is set before the base call, so a repeated or re-entrant call returns at once and
    /// items are unsubscribed only once.
    /// </summary>
    protected override void FinalizeUI()
    {
        if (!IsFinalized)
        {
            IsFinalized = true;
            base.FinalizeUI();
            EnumerableExtensions.ForEach<T0>(Items, Unsubscribe222);
            ElementExtensions2.ReleaseElement(this);
        }
    }

    C1.Framework.Style IStyleHost.Style2
    {
        get { return Style; }
        set { Style = value; }
    }
}
