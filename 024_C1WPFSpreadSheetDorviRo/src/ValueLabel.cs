using System;
using System.Windows;
using System.Windows.Controls;

namespace C1.WPF.SpreadSheet.DorviRo
{
    /// <summary>
    /// A label that has <see cref="Value"/> property and 
    /// has transform automatically updated (when <see cref="AxisPlane"/>.AnnoTransform is updated).
    /// </summary>
    internal class ValueLabel : FrameworkElement
    {
        private string _text = "";
        private UIElement _elem = null;
        private Viewbox _vb = null;
        private AxisPlane _axis = null;
        private int _index = -1;

        internal ValueLabel(double val, object s, AxisPlane axis, int index)
        {
            _axis = axis;
            _index = index;
            // CreateAnno may return null; then no Viewbox is made and the label has no visual,
            // with Element and Viewbox both null.
            _elem = axis.CreateAnno(val, s);

            if (_elem != null)
            {
                _vb = new Viewbox();
                _vb.RenderTransformOrigin = new Point(0.5, 0.5);
                // The Viewbox shares the axis AnnoTransform, so changing that transform turns
                // every label together; the origin above keeps the turn centred on the label.
                _vb.RenderTransform = _axis.AnnoTransform.Transform;
                // The Viewbox is added to the axis children before its child is set, so the label
                // shows on the axis plane and not inside this element.
                _axis.Children.Add(_vb);

                _vb.Child = _elem;
            }
        }

        /// <summary>
        /// Gets or sets the value of this annotation.
        /// </summary>
        public double Value
        {
            get { return (double)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }
        public static readonly DependencyProperty ValueProperty =
                   DependencyProperty.Register("Value", typeof(double), typeof(ValueLabel),
                       new FrameworkPropertyMetadata(double.NaN, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Gets or sets the Text of this annotation.
        /// </summary>
        public string Text
        {
            get { return _text; }
            set { _text = value; }
        }

        /// <summary>
        /// Gets Text when the index of this label is not odd.
        /// Odd: 1st, 3rd, 5th, 7th
        /// </summary>
        public string Text1
        {
            // With the default index of -1, the remainder is -1, so neither Text1 nor Text2
            // returns the text.
            get { if (_index % 2 == 0) return _text; else return ""; }
        }

        /// <summary>
        /// Gets Text when the index of this label is odd.
        /// Odd: 2nd, 4th, 6th, 8th
        /// </summary>
        public string Text2
        {
            get { if (_index % 2 == 1) return _text; else return ""; }
        }

        /// <summary>
        /// Gets the DateTime represented by the <see cref="Value"/>.
        /// </summary>
        public System.DateTime DateTime
        {
            get
            {
                // Value is read as an OLE Automation date, for example 1.5 gives noon on 31
                // December 1899; the default NaN is not a valid date.
                return System.DateTime.FromOADate(Value);
            }
        }

        internal System.Windows.UIElement Element
        {
            get { return _elem; }
        }

        internal Viewbox Viewbox
        {
            get { return _vb; }
        }

        /// <summary>
        /// Returns the size of the label when measured.
        /// </summary>
        /// <returns></returns>
        internal System.Windows.Size GetSize()
        {
            // The Viewbox is arranged into a fixed 100x100 box before the child is measured, so
            // the Viewbox has a render size; measuring the child alone would not give it one.
            if (_vb != null)
                _vb.Arrange(new Rect(0, 0, 100, 100));   //arrange is required for viewbox RenderSize..
            if (_elem != null)
            {
                // The child is measured against a 1000x1000 limit, so a label larger than that
                // reports a size capped at those bounds.
                _elem.Measure(new Size(1000, 1000));
                return _elem.RenderSize;
            }
            else
            {
                // Returns Size.Empty when CreateAnno gave no element, so callers must handle an
                // empty size rather than zero.
                return Size.Empty;
            }
        }

        /// <summary>
        /// Invalidates the Measure when the value is changed.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            // Every property change, not only Value, invalidates the child measure.
            if (_elem != null)
                _elem.InvalidateMeasure();
        }
    }

    /// <summary>
    /// Event arguments for Annotation events.
    /// </summary>
    public class AnnoCreatedEventArgs : System.ComponentModel.CancelEventArgs
    {
        internal AnnoCreatedEventArgs(System.Windows.Controls.Canvas canvas, System.Windows.UIElement label, int index, double value)
        {
            Canvas = canvas;
            Label = label;
            Index = index;
            Value = value;
        }

        /// <summary>
        /// Gets the Canvas object.
        /// </summary>
        public System.Windows.Controls.Canvas Canvas { get; internal set; }

        /// <summary>
        /// Gets the annotation that was created.
        /// </summary>
        public System.Windows.UIElement Label { get; set; }

        /// <summary>
        /// Gets the index of the <see cref="Anno"/>.
        /// </summary>
        public int Index { get; internal set; }

        /// <summary>
        /// Gets the value of the annotation.
        /// </summary>
        public double Value { get; internal set; }
    }
}
