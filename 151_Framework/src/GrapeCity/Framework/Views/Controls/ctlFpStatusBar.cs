/*
 * Keeps an ordered list of status bar panels and mirrors each change into the owning StatusBar.
 * Every typed collection method goes through the IList view, so each insert, remove, set or clear
 * runs a pre-check hook, then the ArrayList change, then a completion hook. The completion hooks
 * set each panel's back-reference to the collection. When a StatusBar owns the collection, they
 * also add or remove element-type panel content as child elements of the bar, then re-layout and
 * refresh it. A panel reaches its bar through two links (panel to collection, collection to bar),
 * and most panel setters only re-layout or repaint when both links are set.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using TextRenderOptions = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.TextFormat;
using TextPainter = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.TextRender;
using StatusBarPanelAutoSize = System.Windows.Forms.StatusBarPanelAutoSize;
using StatusBarPanelBorderStyle = System.Windows.Forms.StatusBarPanelBorderStyle;
using StatusBarPanelContentStyle = GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.StatusBarPanelContentStyle;
using ComponentState = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.ComponentState;

namespace GrapeCity.Framework.Views.Controls
{
    /// <summary>
    /// 定义状态栏控件的一个面板集合。
    /// </summary>
    internal class StatusBarPanelCollection : IList, ICollection, IEnumerable
    {
        /// <summary>
        /// The StatusBar whose children, layout and painting the hooks update; while it is null,
        /// changes only touch the list and the panel back-references.
        /// </summary>
        StatusBar _owner;
        /// <summary>
        /// Backing store for the panels; the explicit IList members change it directly and wrap
        /// each change in the On* hooks.
        /// </summary>
        ArrayList _innerList = new ArrayList();

        public StatusBarPanelCollection()
        {
        }

        public virtual StatusBar Owner
        {
            get
            {
                return _owner;
            }
            set
            {
                if (_owner != value)
                {
                    _owner = value;
                }
            }
        }

        protected ArrayList InnerList
        {
            get
            {
                return _innerList;
            }
        }

        /// <summary>
        /// Returns this object cast to IList, so the typed members below dispatch to the explicit
        /// interface implementations and their hooks instead of reaching the ArrayList directly.
        /// </summary>
        public IList List
        {
            get
            {
                return (IList)this;
            }
        }

        /// <summary>
        /// The getter goes through the bounds-checked IList indexer, so an out-of-range index
        /// throws ArgumentOutOfRangeException. A non-panel value makes the cast give null.
        /// </summary>
        public StatusBarPanel this[int index]
        {
            get
            {
                return List[index] as StatusBarPanel;
            }
            set
            {
                List[index] = value;
            }
        }

        public int Count
        {
            get
            {
                return List.Count;
            }
        }

        public int IndexOf(StatusBarPanel value)
        {
            return List.IndexOf(value);
        }

        /// <summary>
        /// Appends at the end and returns the new index; for example, with 3 panels the new one
        /// gets index 3.
        /// </summary>
        public int Add(StatusBarPanel value)
        {
            return List.Add(value);
        }
        public void Insert(int index, StatusBarPanel value)
        {
            List.Insert(index, value);
        }

        public void Clear()
        {
            List.Clear();
        }

        public bool Contains(StatusBarPanel value)
        {
            return List.Contains(value);
        }

        public void Remove(StatusBarPanel value)
        {
            List.Remove(value);

        }

        public void RemoveAt(int index)
        {
            List.RemoveAt(index);
        }

        /// <summary>
        /// Copies another collection's items one by one through Add, so each item is type-checked
        /// and attached like a single Add.
        /// </summary>
        public void AddRange(ICollection value)
        {
            // Adding a collection to itself would change the ArrayList while it is being
            // enumerated, which makes the enumerator throw, so this case returns without doing
            // anything.
            if (value == this)
            {
                return;
            }
            IEnumerator enumerator = value.GetEnumerator();
            if (enumerator != null)
            {
                while (enumerator.MoveNext())
                {
                    List.Add(enumerator.Current);
                }
            }
        }

        #region IList interface
        bool IList.IsFixedSize
        {
            get { return _innerList.IsFixedSize; }
        }

        bool IList.IsReadOnly
        {
            get { return _innerList.IsReadOnly; }
        }

        /// <summary>
        /// OnClear runs before the list is emptied because it needs to walk the panels to detach
        /// their element content; after Clear the panels can no longer be reached.
        /// </summary>
        void IList.Clear()
        {
            OnClear();
            _innerList.Clear();
            OnClearComplete();
        }

        bool IList.Contains(object value)
        {
            return _innerList.Contains(value);
        }

        int IList.IndexOf(object value)
        {
            return _innerList.IndexOf(value);
        }

        /// <summary>
        /// Looks the panel up first so the hooks get the index the panel had before removal.
        /// </summary>
        void IList.Remove(object value)
        {
            int index = _innerList.IndexOf(value);
            // Removing a panel that is not in the list throws ArgumentException instead of
            // silently doing nothing.
            if (index < 0)
            {
                throw new ArgumentException();
            }
            OnRemove(index, value);
            _innerList.RemoveAt(index);
            OnRemoveComplete(index, value);
        }

        void IList.RemoveAt(int index)
        {
            object value = _innerList[index];
            OnRemove(index, value);
            _innerList.RemoveAt(index);
            OnRemoveComplete(index, value);
        }

        void IList.Insert(int index, object value)
        {
            OnInsert(index, value);
            _innerList.Insert(index, value);
            OnInsertComplete(index, value);
        }

        /// <summary>
        /// Implemented as an insert at Count so adding uses the same OnInsert/OnInsertComplete path
        /// as Insert.
        /// </summary>
        int IList.Add(object value)
        {
            int index = _innerList.Count;
            OnInsert(index, value);
            _innerList.Insert(index, value);
            OnInsertComplete(index, value);
            return index;
        }

        /// <summary>
        /// Both the getter and the setter reject indexes outside 0..Count-1 with
        /// ArgumentOutOfRangeException before touching the ArrayList.
        /// </summary>
        object IList.this[int index]
        {
            get
            {
                if (index < 0 || index >= _innerList.Count)
                    throw new ArgumentOutOfRangeException();
                return _innerList[index];
            }
            // The old value is captured first so OnSetComplete can detach the panel being
            // replaced.
            set
            {
                if (index < 0 || index >= _innerList.Count)
                    throw new ArgumentOutOfRangeException();
                object oldValue = _innerList[index];
                OnSet(index, oldValue, value);
                _innerList[index] = value;
                OnSetComplete(index, oldValue, value);
            }
        }
        #endregion

        #region ICollection interface
        void ICollection.CopyTo(Array array, int index)
        {
            _innerList.CopyTo(array, index);
        }

        int ICollection.Count
        {
            get { return _innerList.Count; }
        }

        bool ICollection.IsSynchronized
        {
            get { return _innerList.IsSynchronized; }
        }

        object ICollection.SyncRoot
        {
            get { return _innerList.SyncRoot; }
        }
        #endregion

        #region IEnumerable interface

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _innerList.GetEnumerator();
        }

        #endregion

        /// <summary>
        /// Rejects any replacement that is not a StatusBarPanel before the slot is overwritten, so
        /// the list only ever holds panels.
        /// </summary>
        protected virtual void OnSet(int index, object oldValue, object newValue)
        {
            if (!(newValue is StatusBarPanel))
            {
                throw new InvalidEnumArgumentException();
            }
        }

        /// <summary>
        /// Detaches the outgoing panel and attaches the incoming one, then swaps their element
        /// content among the bar's children.
        /// </summary>
        protected virtual void OnSetComplete(int index, object oldValue, object newValue)
        {
            StatusBarPanel panel = oldValue as StatusBarPanel;
            panel.Owner = null;
            panel = newValue as StatusBarPanel;
            panel.Owner = this;

            // With no owning bar there are no children to update and no layout to run, so only the
            // back-references change.
            if (Owner == null)
            {
                return;

            }
            // When the same panel is stored again, its content is already a child, so the child
            // changes and re-layout are skipped.
            if (oldValue == newValue)
            {
                return;
            }

            StatusBar statusBar = Owner;
            panel = oldValue as StatusBarPanel;
            if (panel.ContentStyle == StatusBarPanelContentStyle.ElementContent)
            {
                statusBar.Children.Remove((IElement)panel.Content);
            }
            panel = newValue as StatusBarPanel;
            if (panel.ContentStyle == StatusBarPanelContentStyle.ElementContent)
            {
                statusBar.Children.Add((IElement)panel.Content);
            }

            statusBar.PerformLayout();
            statusBar.Refresh();
        }

        /// <summary>
        /// Type gate for Insert and Add: a non-panel value throws before the ArrayList is changed.
        /// </summary>
        protected virtual void OnInsert(int index, object value)
        {
            if (!(value is StatusBarPanel))
            {
                throw new InvalidEnumArgumentException();
            }
        }

        /// <summary>
        /// Links the new panel back to this collection. If a bar owns the collection, element
        /// content becomes a child of the bar, and the bar re-lays out and repaints so the new
        /// panel gets a rectangle.
        /// </summary>
        protected virtual void OnInsertComplete(int index, object value)
        {
            StatusBarPanel panel = value as StatusBarPanel;
            panel.Owner = this;
            if (Owner == null)
            {
                return;
            }
            StatusBar statusBar = Owner;
            if (panel.ContentStyle == StatusBarPanelContentStyle.ElementContent)
            {
                statusBar.Children.Add((IElement)panel.Content);
            }
            statusBar.PerformLayout();
            statusBar.Refresh();
        }

        /// <summary>
        /// Runs while the panels are still in the list: it takes each element-type content out of
        /// the bar's children and clears each panel's back-reference.
        /// </summary>
        protected virtual void OnClear()
        {
            if (Owner == null)
            {
                return;
            }
            StatusBar statusBar = Owner;
            StatusBarPanel panel;
            for (int i = 0; i < _innerList.Count; i++)
            {
                panel = _innerList[i] as StatusBarPanel;
                if (panel.ContentStyle == StatusBarPanelContentStyle.ElementContent)
                {
                    statusBar.Children.Remove((IElement)panel.Content);
                }
                panel.Owner = null;
            }
        }

        /// <summary>
        /// Re-lays out and repaints the bar once after the whole list is emptied, instead of once
        /// per panel.
        /// </summary>
        protected virtual void OnClearComplete()
        {
            if (Owner == null)
            {
                return;

            }
            StatusBar statusBar = Owner;
            statusBar.PerformLayout();
            statusBar.Refresh();
        }

        protected virtual void OnRemove(int index, object value)
        {
        }

        /// <summary>
        /// Clears the removed panel's back-reference first, so it stops reaching the bar even when
        /// no bar owns the collection.
        /// </summary>
        protected virtual void OnRemoveComplete(int index, object value)
        {
            StatusBarPanel panel = value as StatusBarPanel;
            panel.Owner = null;
            if (Owner == null)
            {
                return;

            }
            StatusBar statusBar = Owner;
            if (panel.ContentStyle == StatusBarPanelContentStyle.ElementContent)
            {
                statusBar.Children.Remove((IElement)panel.Content);
            }
            statusBar.PerformLayout();
            statusBar.Refresh();
        }

    }
    /// <summary>
    /// One cell of the status bar. It holds either arbitrary content (drawn as text) or an IElement
    /// (hosted as a child element of the bar), plus sizing and border settings used by the bar's
    /// layout.
    /// </summary>
    [Serializable]
    internal class StatusBarPanel
    {//Panel

        /// <summary>
        /// Back-reference set by the owning collection's hooks; not serialized, so a deserialized
        /// panel starts unattached.
        /// </summary>
        [NonSerialized]
        private StatusBarPanelCollection _panelCollection;
        /// <summary>
        /// Starts true and is not serialized, so a new or deserialized panel begins marked for
        /// repaint.
        /// </summary>
        [NonSerialized]
        private bool _dirty = true;
        private StatusBarPanelAutoSize _autoSize;
        private StatusBarPanelBorderStyle _borderStyle;
        private object _content;
        private ContentAlignment _contentAlignment = ContentAlignment.MiddleLeft;
        private int _width = 100;
        private int _minWidth = 10;
        private string _toolTipText = string.Empty;

        public StatusBarPanel()
        {
        }

        public StatusBarPanel(object content)
        {
            _content = content;
        }

        /// <summary>
        /// Setting this to true, when a bar is reachable, asks the bar to repaint just this panel.
        /// Setting it to false only records the value.
        /// </summary>
        [Browsable(false)]
        protected internal bool Dirty
        {
            get
            {
                return _dirty;
            }
            set
            {
                if (_dirty != value)
                {
                    _dirty = value;
                    if (!_dirty)
                        return;
                    // A detached panel has no bar to refresh, so the flag is recorded and nothing
                    // else happens.
                    if (Owner == null || Owner.Owner == null)
                        return;
                    Owner.Owner.RefreshPanel(this);
                }
            }
        }

        public StatusBarPanelCollection Owner
        {
            get
            {
                return _panelCollection;
            }
            set
            {
                _panelCollection = value;
            }
        }



        /// <summary>
        /// Auto-size mode affects how the bar divides its width, so a change re-lays out the whole
        /// bar rather than repainting one panel.
        /// </summary>
        public StatusBarPanelAutoSize AutoSize
        {
            get
            {
                return _autoSize;
            }
            set
            {
                if (_autoSize != value)
                {
                    _autoSize = value;
                    if (Owner == null || Owner.Owner == null)
                        return;
                    Owner.Owner.PerformLayout();
                    Owner.Owner.Refresh();
                }
            }
        }

        [DefaultValue(StatusBarPanelBorderStyle.None)]
        public StatusBarPanelBorderStyle BorderStyle
        {
            get
            {
                return _borderStyle;
            }
            set
            {
                if (_borderStyle != value)
                {
                    _borderStyle = value;
                    if (Owner == null || Owner.Owner == null)
                        return;
                    Owner.Owner.PerformLayout();
                    Owner.Owner.Refresh();
                }
            }
        }
        /// <summary>
        /// Worked out from the current content each time: any IElement counts as element content,
        /// and everything else (including null) counts as object content.
        /// </summary>
        public virtual StatusBarPanelContentStyle ContentStyle
        {
            get
            {
                if (Content is IElement)
                {
                    return StatusBarPanelContentStyle.ElementContent;
                }
                return StatusBarPanelContentStyle.ObjectContent;
            }
        }
       
        /// <summary>
        /// Swapping content keeps the bar's children in step: old element content is removed and
        /// new element content is added, but only when the panel is attached to a bar.
        /// </summary>
        public object Content
        {
            get
            {
                return _content;
            }
            set
            {
                if (_content != value)
                {
                    // Checked before the assignment because ContentStyle reflects the old content
                    // at this point.
                    if (ContentStyle == StatusBarPanelContentStyle.ElementContent)
                    {
                        if (Owner != null && Owner.Owner != null)
                        {
                            Owner.Owner.Children.Remove(Content as IElement);
                        }
                    }
                    _content = value;
                    // Checked again after the assignment, so it now reflects the new content.
                    if (ContentStyle == StatusBarPanelContentStyle.ElementContent)
                    {
                        if (Owner != null && Owner.Owner != null)
                        {
                            Owner.Owner.Children.Add(Content as IElement);
                        }
                    }
                    // Positions any new element inside the panel's rectangle, then marks the panel
                    // dirty so it repaints.
                    if (Owner != null && Owner.Owner != null)
                    {
                        Layout();
                        Dirty = true;
                    }
                }
            }
        }

        [DefaultValue(ContentAlignment.MiddleLeft)]
        public ContentAlignment ContentAlignment
        {
            get
            {
                return _contentAlignment;
            }
            set
            {
                if (_contentAlignment != value)
                {
                    _contentAlignment = value;
                    Dirty = true;
                }
            }
        }

        /// <summary>
        /// A new width below MinWidth throws and leaves the old width. Equal to MinWidth is
        /// allowed. An accepted change re-lays out the bar.
        /// </summary>
        [DefaultValue(100)]
        public int Width
        {
            get
            {
                return _width;
            }
            set
            {
                if (_width != value)
                {
                    // For example, with MinWidth 10, setting Width to 9 throws ArgumentException,
                    // but 10 is accepted.
                    if (MinWidth > value)
                    {
                        throw new ArgumentException("Width must be greater than MinWith");
                    }
                    _width = value;
                    if (Owner == null || Owner.Owner == null)
                        return;
                    Owner.Owner.PerformLayout();
                    Owner.Owner.Refresh();
                }
            }
        }

        /// <summary>
        /// Raising MinWidth above the current Width also widens the panel to MinWidth. Lowering it,
        /// or raising it up to Width, only stores the value.
        /// </summary>
        [DefaultValue(10)]
        public int MinWidth
        {
            get
            {
                return _minWidth;
            }
            set
            {
                if (_minWidth != value)
                {
                    // Stored before the comparison so that the Width setter below sees the new
                    // minimum and accepts the equal value.
                    _minWidth = value;
                    if (MinWidth > Width)
                    {
                        // Example: Width 100, MinWidth set to 120 gives Width 120. The Width
                        // setter itself already re-lays out the bar, and the bar is laid out again
                        // below.
                        Width = MinWidth;
                        if (Owner == null || Owner.Owner == null)
                            return;
                        Owner.Owner.PerformLayout();
                        Owner.Owner.Refresh();
                    }
                }
            }
        }

        public string ToolTipText
        {
            get
            {
                return _toolTipText;
            }
            set
            {
                _toolTipText = value;
            }
        }

        /// <summary>
        /// The rectangle comes from the owning bar's layout; a detached panel reports
        /// Rectangle.Empty.
        /// </summary>
        public Rectangle GetBounds()
        {
            if (Owner != null && Owner.Owner != null)
            {
                return Owner.Owner.GetPanelRectangle(this);
            }
            return Rectangle.Empty;
        }

        /// <summary>
        /// Grows (dir true) or shrinks (dir false) a rectangle by the border thickness on every
        /// side: 1 pixel for Raised or Sunken, 0 for None.
        /// </summary>
        public Rectangle AdjustRectangle(Rectangle rect, bool dir)
        {
            int n8 = 0;
            switch (BorderStyle)
            {
                case StatusBarPanelBorderStyle.None:
                    n8 = 0;
                    break;
                case StatusBarPanelBorderStyle.Raised:
                    n8 = 1;
                    break;
                case StatusBarPanelBorderStyle.Sunken:
                    n8 = 1;
                    break;
            }
            // Example: a Sunken panel at (0,0,100,20) with dir false inflates by -1 and becomes
            // (1,1,98,18).
            if (!dir)
            {
                n8 = -n8;
            }
            Rectangle result = rect;
            result.Inflate(n8, n8);
            return result;
        }

        /// <summary>
        /// Draws the border or separator in the panel's bar rectangle, then, for object content,
        /// draws its ToString text inside the border. Element content is not drawn here.
        /// </summary>
        public virtual void Draw(ClipPaintEventArgs paintEventArgs)
        {
            Rectangle bounds = GetBounds();
            if (BorderStyle == StatusBarPanelBorderStyle.None && Owner != null && Owner.Owner != null)
            {
                EdgeBorderElement.OptionalRightEdgeBorderElement sep = new EdgeBorderElement.OptionalRightEdgeBorderElement(Owner.Owner.UITheme.CreateTheme(Owner.Owner), ComponentState.Normal2);
                // For the last panel, the right separator is dropped when the panel reaches the
                // bar's right edge minus its right padding.
                if (Owner != null && Owner.Owner != null && Owner.IndexOf(this) == Owner.Count - 1)
                {
                    if (bounds.Right >= Owner.Owner.ClientRectangle.Right - Owner.Owner.Padding.Right)
                    {
                        sep.ShouldDrawRightEdge = false;
                    }
                }
                sep.Draw(paintEventArgs.Context.GdiplusGraphics, bounds);
            }
            else if (BorderStyle == StatusBarPanelBorderStyle.Raised)
            {
                BoundsHelper.DrawBorder3D(paintEventArgs.Context.GdiplusGraphics, SystemColors.ControlLightLight, SystemColors.ControlDark, bounds);
            }
            else if (BorderStyle == StatusBarPanelBorderStyle.Sunken)
            {
                BoundsHelper.DrawBorder3D(paintEventArgs.Context.GdiplusGraphics, SystemColors.ControlDark, SystemColors.ControlLightLight, bounds);
            }

            // Null content or a detached panel draws no text, because the font and color come from
            // the bar.
            if (ContentStyle == StatusBarPanelContentStyle.ObjectContent)
            {
                if (Content == null)
                {
                    return;
                }
                if (Owner == null || Owner.Owner == null)
                {
                    return;
                }
                // Removes the border, then 2 more pixels on the left and right. For example, a
                // sunken (1,1,98,18) area becomes (3,1,94,18) for the text.
                Rectangle r = AdjustRectangle(bounds, false);
                r.Inflate(-2, 0);
                TextRenderOptions format = new TextRenderOptions
                {
                    WordWrap = false,
                    Multiline = true
                };
                TextPainter.Draw(paintEventArgs.Context.GdiplusGraphics, Content.ToString(), Owner.Owner.Font, r, ContentAlignment, format, Owner.Owner.ForeColor);
            }
        }

        /// <summary>
        /// Only element content is positioned: its visual gets the panel rectangle without the
        /// border. Object content needs no layout because Draw places the text each time.
        /// </summary>
        public virtual void Layout()
        {
            if (ContentStyle == StatusBarPanelContentStyle.ElementContent)
            {
                Drawing.IVisual visual = (Content as IElement).Query<Drawing.IVisual>();
                if (visual != null)
                {
                    // Example: a Raised panel at (50,0,100,20) places the element at (51,1) with
                    // size 98x18.
                    Rectangle bounds = AdjustRectangle(GetBounds(), false);
                    visual.Location = bounds.Location; 
                    visual.Size = bounds.Size;
                }
            }
        }

        /// <summary>
        /// Gives the natural size of the content: the measured text for object content when
        /// attached, the visual's current size for element content, and Size.Empty otherwise.
        /// </summary>
        public virtual Size CalculateContentSize()
        {
            if (ContentStyle == StatusBarPanelContentStyle.ObjectContent)
            {
                if (Content != null && Owner != null && Owner.Owner != null)
                {
                    TextRenderOptions format = new TextRenderOptions
                    {
                        WordWrap = false,
                        Multiline = true
                    };
                    return TextPainter.Measure(Content.ToString(), Owner.Owner.Font, format);
                }
            }
            else
            {
                Drawing.IVisual visual = (Content as IElement).Query<Drawing.IVisual>();
                if (visual != null)
                {
                    return visual.Size;
                }
                return Size.Empty;
            }
            return Size.Empty;
        }

        public virtual void ShowToolTip()
        {
        }

        public virtual void HideToolTip()
        {
        }
    }
}
