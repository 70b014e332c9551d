/*
 * Holds the horizontal and vertical grid line settings of a list cell and turns any change to them
 * into one ObjectChanged notification. A change can be a property edit inside a Line or a whole
 * Line being replaced. The constructor subscribes to the two default Line instances. Each setter
 * moves the subscription from the old Line to the new one before raising the event, so only the
 * current Lines report edits. The ShouldSerialize and Reset pairs compare against, and restore,
 * the same defaults the fields start with.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using GrapeCity.Win.Views.MVC;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    /// <summary>
    ///  ListBoxのセル線クラス
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    [Editor("GrapeCity.Win.Spread.InputMan.CellType.Design.ListGridLineEditor, GrapeCity.Win.PluginInputMan.Design, Version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457", typeof(System.Drawing.Design.UITypeEditor))]
    [MergableProperty(false)]
    public class ListGridLines : INotifyObject
    {
        /// <summary>
        /// Backing delegate for the explicitly implemented INotifyObject.ObjectChanged event,
        /// invoked only through OnObjectChanged.
        /// </summary>
        ObjectChangedEventHandler _objectChanged;
        /// <summary>
        /// Defaults are hidden horizontal lines and single vertical lines, both ControlDark. The
        /// Reset, ShouldSerialize and IsDefaule members rebuild these values, so they must stay in
        /// step.
        /// </summary>
        Line _horizontalLines = new Line(LineStyle.None, SystemColors.ControlDark);
        Line _verticalLines = new Line(LineStyle.Single, SystemColors.ControlDark);

        public ListGridLines()
        {
            // Without this subscription, edits to the default Line objects would not raise
            // ObjectChanged.
            WriteEvents();
        }

        private void WriteEvents()
        {
            if (_verticalLines != null)
            {
                _verticalLines.PropertyChanged += VerticalLines_PropertyChanged;
            }
            if (_horizontalLines != null)
            {
                _horizontalLines.PropertyChanged += HorizontalLines_PropertyChanged;
            }
        }

        void HorizontalLines_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Forwards the inner Line's property name rather than "HorizontalLines". The vertical
            // handler does the same, so the event args alone do not tell which line changed.
            OnObjectChanged(new ObjectChangedEventArgs(e.PropertyName, true));
        }

        void VerticalLines_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnObjectChanged(new ObjectChangedEventArgs(e.PropertyName, true));
        }

        /// <summary>
        /// Counterpart of WriteEvents that detaches both handlers.
        /// </summary>
        private void UnWriteEvents()
        {
            if (_verticalLines != null)
            {
                _verticalLines.PropertyChanged -= VerticalLines_PropertyChanged;
            }
            if (_horizontalLines != null)
            {
                _horizontalLines.PropertyChanged -= HorizontalLines_PropertyChanged;
            }
        }

        [
        SRCategory("Category.Appearance"),
        SRDescription("ListGridLines.HorizontalLine"),
        ]
        public Line HorizontalLines
        {
            get
            {
                return _horizontalLines;
            }
            set
            {
                // Compares references: assigning the same instance does nothing, while a distinct
                // but equal Line still swaps subscriptions and raises the event.
                if ((object)_horizontalLines != (object)value)
                {
                    if (_horizontalLines != null)
                    {
                        // Detaching from the old Line stops it from raising events on this object
                        // after it is replaced.
                        _horizontalLines.PropertyChanged -= HorizontalLines_PropertyChanged;
                    }
                    _horizontalLines = value;
                    // A null value is stored without subscribing, but the change is still
                    // reported.
                    if (value != null)
                    {
                        value.PropertyChanged += HorizontalLines_PropertyChanged;
                    }
                    OnObjectChanged(new ObjectChangedEventArgs(nameof(HorizontalLines), true));
                }
            }
        }

        [
        SRCategory("Category.Appearance"),
        SRDescription("ListGridLines.VerticalLine"),
        ]
        public Line VerticalLines
        {
            get
            {
                return _verticalLines;
            }
            set
            {
                if ((object)VerticalLines != (object)value)
                {
                    if (_verticalLines != null)
                    {
                        VerticalLines.PropertyChanged -= VerticalLines_PropertyChanged;
                    }
                    _verticalLines = value;
                    if (value != null)
                    {
                        value.PropertyChanged += VerticalLines_PropertyChanged;
                    }
                    OnObjectChanged(new ObjectChangedEventArgs(nameof(VerticalLines), true));
                }
            }
        }

        protected bool ShouldSerializeVerticalLines()
        {
            // Compares against a freshly built default single ControlDark line through
            // Line.Equals.
            return !VerticalLines.Equals((object)new Line(LineStyle.Single, SystemColors.ControlDark));
        }
        /// <summary>
        /// セルラインを初期状態にリセットします。
        /// </summary>
        public void ResetVerticalLines()
        {
            // Assigns through the setter so the subscription moves to the new Line and
            // ObjectChanged fires.
            VerticalLines = new Line(LineStyle.Single, SystemColors.ControlDark);
        }

        protected bool ShouldSerializeHorizontalLines()
        {
            return !HorizontalLines.Equals((object)new Line(LineStyle.None, SystemColors.ControlDark));
        }
        /// <summary>
        /// セルラインを初期状態にリセットします。
        /// </summary>
        public void ResetHorizontalLines()
        {
            HorizontalLines = new Line(LineStyle.None, SystemColors.ControlDark);
        }
        internal static bool IsDefaule(ListGridLines gridLines)
        {
            // Builds a fresh instance to obtain the defaults, then compares only Color and Style
            // of each line. Any other Line members are ignored.
            var line = new ListGridLines();
            if (line.HorizontalLines.Color == gridLines.HorizontalLines.Color &&
                line.HorizontalLines.Style == gridLines.HorizontalLines.Style &&
                line.VerticalLines.Color == gridLines.VerticalLines.Color &&
                line.VerticalLines.Style == gridLines.VerticalLines.Style)
            {
                return true;
            }
            return false;
        }

        event ObjectChangedEventHandler INotifyObject.ObjectChanged
        {
            // Null handlers are ignored on both add and remove.
            add { if (value != null)  _objectChanged += value; }
            remove {if (value != null) _objectChanged -= value; }
        }

        private void OnObjectChanged(ObjectChangedEventArgs e)
        {
            // With no subscribers nothing is raised; otherwise this object is passed as the
            // sender.
            if (_objectChanged != null)
            {
                _objectChanged(this, e);
            }
        }
    }
}
