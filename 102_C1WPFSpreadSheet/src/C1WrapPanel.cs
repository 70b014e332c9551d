using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Linq;

namespace C1.WPF.SpreadSheet
{
    /// <summary>
    /// Specifies where a line should be broken.
    /// </summary>
    public enum BreakLine
    {
        /// <summary>
        /// Do not break.
        /// </summary>
        None,

        /// <summary>
        /// Break before the element.
        /// </summary>
        Before,

        /// <summary>
        /// Break after the element.
        /// </summary>
        After,

        /// <summary>
        /// Break both before and after the element.
        /// </summary>
        AfterAndBefore,
    }

    /// <summary>
    /// A <see cref="C1.WPF.SpreadSheet.C1WrapPanel" />control arranges and positions child elements sequentially 
    /// on a line. Unlike the <see cref="System.Windows.Controls.StackPanel" /> element, the <see cref="C1.WPF.SpreadSheet.C1WrapPanel" />
    /// element positions items sequentially breaks them into the next line (row or column) 
    /// if the elements exceed the width of a line. Elements don't have to be
    /// of uniform size.
    /// This class is used in <see cref="SpreadSheet" /> styles.
    /// </summary>
    public class C1WrapPanel : Panel
    {
        /// <summary>
        /// Identifies the the <see cref="P:Orientation" /> dependency property.
        /// This dependency property specifies whether the orientation of the stacking panel
        /// is horizontal or vertical. When horizontal, child items align top and bottom and 
        /// are stacked left-to-right, and they flow to the second row when their total width
        /// exceeds the panel width. When vertical, child items align left and right and are
        /// stacked top-to-bottom, and they flow to the next column when their total height
        /// exceeds the panel height.
        /// </summary>
        public static readonly DependencyProperty OrientationProperty = DependencyProperty.Register(
            "Orientation",
            typeof(Orientation),
            typeof(C1WrapPanel),
            new PropertyMetadata(Orientation.Horizontal, OnOrientationPropertyChanged)
            );

        /// <summary>
        /// Identifies the the <see cref="P:ItemWidth" /> dependency property.
        /// This dependency property specifies the width of all items that are contained
        /// within the panel.
        /// </summary>
        public static readonly DependencyProperty ItemWidthProperty = DependencyProperty.Register(
            "ItemWidth",
            typeof(double),
            typeof(C1WrapPanel),
            new PropertyMetadata(double.NaN, OnItemWidthPropertyChanged));

        /// <summary>
        /// Identifies the the <see cref="P:ItemHeight" /> dependency property.
        /// This dependency property specifies the height of all items that are contained
        /// within the panel.
        /// </summary>
        public static readonly DependencyProperty ItemHeightProperty = DependencyProperty.Register(
            "ItemHeight",
            typeof(double),
            typeof(C1WrapPanel),
            new PropertyMetadata(double.NaN, OnItemHeightPropertyChanged));

        /// <summary>
        /// Identifies the BreakLineProperty attached dependency property.
        /// </summary>
        public static readonly DependencyProperty BreakLineProperty = DependencyProperty.RegisterAttached("BreakLine", typeof(BreakLine), typeof(C1WrapPanel), new PropertyMetadata(new PropertyChangedCallback(OnBreakLinePropertyChanged)));
        /// <summary>
        /// Called from the constructor, so every new panel goes through LicenseHelper.License.
        /// </summary>
        private void SetCustomDefaultValues()
        {
            C1.Util.Licensing.LicenseHelper.License(typeof(C1WrapPanel), this);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="WrapPanel"/>
        /// class.
        /// </summary>
        public C1WrapPanel()
        {
            SetCustomDefaultValues();
        }

        /// <summary>
        /// Gets or sets a value that specifies the orientation in which
        /// to stack children.
        /// </summary>
        /// <value>A member of the <see cref="System.Windows.Controls.Orientation"/> enum. The default is
        /// <c>Horizontal</c>.</value>
        public Orientation Orientation
        {
            get { return (Orientation)GetValue(OrientationProperty); }
            set { SetValue(OrientationProperty, value); }
        }

        // Callback triggered when the Orientation property is changed.
        private static void OnOrientationPropertyChanged(
            DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            C1WrapPanel panel = d as C1WrapPanel;
            Debug.Assert(panel != null);

            Orientation newValue = (Orientation)e.NewValue;
            Orientation oldValue = (Orientation)e.OldValue;

            // Line breaks depend on the orientation, so any change reruns measure and then
            // arrange.
            if (newValue != oldValue)
            {
                panel.InvalidateMeasure();
            }
        }

        /// <summary>
        /// Gets or sets the width of all items that are contained within a
        /// <see cref="WrapPanel"/>.
        /// </summary>
        /// <value>The width of all items that are contained within the
        /// <see cref="WrapPanel"/>.</value>
        public double ItemWidth
        {
            get { return (double)GetValue(ItemWidthProperty); }
            set { SetValue(ItemWidthProperty, value); }
        }

        // called when the ItemWidth is changed.
        private static void OnItemWidthPropertyChanged(
            DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            C1WrapPanel panel = d as C1WrapPanel;
            Debug.Assert(panel != null);

            double newValue = (double)e.NewValue;
            double oldValue = (double)e.OldValue;

            if (newValue != oldValue)
            {
                // NaN means unset. Switching between a number and NaN switches between fixed and
                // desired item sizes, so layout must rerun.
                panel.InvalidateMeasure();
            }
        }

        /// <summary>
        /// Gets or sets the height of all items that are contained within a
        /// <see cref="WrapPanel"/>.
        /// </summary>
        /// <value>The height of all items that are contained within the
        /// <see cref="WrapPanel"/>.</value>
        public double ItemHeight
        {
            get { return (double)GetValue(ItemHeightProperty); }
            set { SetValue(ItemHeightProperty, value); }
        }

        // called when the ItemHeight is changed.
        private static void OnItemHeightPropertyChanged(
            DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            C1WrapPanel panel = d as C1WrapPanel;
            Debug.Assert(panel != null);

            double newValue = (double)e.NewValue;
            double oldValue = (double)e.OldValue;

            if (newValue != oldValue)
            {
                panel.InvalidateMeasure();
            }
        }

        /// <summary>
        /// Measures the size in layout required for child elements and determines a size for the
        /// <see cref="T:System.Windows.Controls.Panel"/>.
        /// </summary>
        /// <param name="constraint">The maximum size that the 
        /// <see cref="T:System.Windows.Controls.Panel"/> can return.</param>
        /// <returns>
        /// The size that is required for the 
        /// <see cref="T:System.Windows.Controls.Panel"/> for the layout.
        /// </returns>
        protected override Size MeasureOverride(Size constraint)
        {
            // The measure loop works only in U/V, so one code path serves both orientations.
            UVSize curLineSize = new UVSize(Orientation);
            UVSize panelSize = new UVSize(Orientation);
            UVSize uvConstraint = new UVSize(Orientation, constraint.Width, constraint.Height);

            double itemWidth = ItemWidth;
            double itemHeight = ItemHeight;
            bool itemWidthSet = !double.IsNaN(itemWidth);
            bool itemHeightSet = !double.IsNaN(itemHeight);

            // Children are measured at the fixed item size where one is set. Otherwise they get
            // the whole panel constraint, which may be infinite, and then no width-based break
            // ever happens.
            Size childConstraint = new Size(
                itemWidthSet ? itemWidth : constraint.Width,
                itemHeightSet ? itemHeight : constraint.Height);

            // True after a child marked After or AfterAndBefore. It forces the following child to
            // start a new line.
            bool skipNextLineBreak = false;


            foreach (UIElement child in this.Children)
            {
                if (child != null)
                {

                    // Flow the next child element and determine its desired size.        
                    child.Measure(childConstraint);

                    UVSize sz = new UVSize(
                        Orientation,
                        itemWidthSet ? itemWidth : child.DesiredSize.Width,
                        itemHeightSet ? itemHeight : child.DesiredSize.Height);

                    // Break rule, kept the same as in ArrangeOverride so both passes form the same
                    // lines. A child breaks when it does not fit (line U 60 plus child 50 exceeds
                    // 100), when the previous child asked for a break after itself, or when this
                    // child asks for one before. For the first child a break only closes an empty
                    // line and adds 0 to V.
                    if (curLineSize.U + sz.U > uvConstraint.U || skipNextLineBreak ||
                        (BreakLine)child.GetValue(BreakLineProperty) == BreakLine.Before || (BreakLine)child.GetValue(BreakLineProperty) == BreakLine.AfterAndBefore)
                    {
                        // Line break necessary before the next element.   
                        panelSize.U = Math.Max(curLineSize.U, panelSize.U);
                        panelSize.V += curLineSize.V;

                        // Start a new conceptual line for our child.        
                        curLineSize = sz;

                        // If the child exceeds the width of the line, break it into
                        // even smaller "lines".
                        if (sz.U > uvConstraint.U)
                        {
                            // Update our size to reflect this additional conceptual "line".
                            panelSize.U = Math.Max(sz.U, panelSize.U);
                            panelSize.V += sz.V;

                            // We're all out of room.  Start a new "line" for any remaining elements.
                            // since our current line is already full.
                            curLineSize = new UVSize(Orientation);
                        }
                    }
                    else
                    {
                        // Put the child onto the current conceptual "line" and update that line's size.
                        curLineSize.U = curLineSize.U + sz.U;
                        // Line V is the largest cross size in the line: children with V 20 and 30
                        // give a line V of 30.
                        curLineSize.V = Math.Max(sz.V, curLineSize.V);
                    }
                    // Set after the child is placed, so it applies to the next non-null child.
                    // Null children neither read nor reset it.
                    skipNextLineBreak = (BreakLine)child.GetValue(BreakLineProperty) == BreakLine.After || (BreakLine)child.GetValue(BreakLineProperty) == BreakLine.AfterAndBefore;
                }
            }

            // The last conceptual "line" (or partial line) needs taken into account
            // in the final size of our panel.
            panelSize.U = Math.Max(curLineSize.U, panelSize.U);
            // Panel V is the sum of the line heights and U is the widest line. For example, lines
            // with V 30 and 20 give a panel V of 50.
            panelSize.V += curLineSize.V;

            return new Size(panelSize.Width, panelSize.Height);
        }

        // Position 1 conceptual "line" (or partial line) of children.
        private void ArrangeLine(double v, double lineV, int start, int end, bool useItemU, double itemU)
        {
            // Each line starts again at U 0. Every child in the line gets the same cross size,
            // lineV.
            double u = 0;
            bool isHorizontal = (Orientation == Orientation.Horizontal);
            UIElementCollection children = this.Children;

            for (int i = start; i < end; i++)
            {
                UIElement child = children[i];
                if (child != null)
                {
                    UVSize sz = new UVSize(Orientation, child.DesiredSize.Width, child.DesiredSize.Height);

                    // The width to arrange this element is determined in this way:
                    // If in a line by itself, arrange to the full finalsize size of the line
                    // an element whose desired size is bigger than the total available size
                    // gets its size limited (outside), not here.
                    // OTW, arrange to its desired size.
                    // This is the width except for the last, which extends to finalu.
                    double width = useItemU ? itemU : sz.U;
                    // Maps U/V back to X/Y. Horizontal gives (u, v, width, lineV); vertical swaps
                    // the axes, so v 40 and u 10 place the child at x 40, y 10.
                    child.Arrange(new Rect(
                        isHorizontal ? u : v,
                        isHorizontal ? v : u,
                        isHorizontal ? width : lineV,
                        isHorizontal ? lineV : width));

                    u += width;
                }
            }
        }

        /// <summary>
        /// When implemented in a derived class, positions child elements and determines
        /// a size for a <see cref="T:System.Windows.Controls.Panel"/> derived class.
        /// </summary>
        /// <param name="finalSize">The final area within the parent
        /// that this object should use to arrange itself and its children.</param>
        /// <returns>
        /// The actual size that is used after the element is arranged in layout.
        /// </returns>
        protected override Size ArrangeOverride(Size finalSize)
        {
            int firstInLine = 0;
            double itemWidth = ItemWidth;
            double itemHeight = ItemHeight;
            double accumulatedV = 0;
            // NaN when no item size is set along the orientation. It is used only when
            // itemsWidthInOrientation is true.
            double itemU = Orientation == Orientation.Horizontal ? itemWidth : itemHeight;
            UVSize curLineSize = new UVSize(Orientation);
            // Breaks are tested against finalSize, not the measure constraint. If the two differ,
            // lines may break at different children than in MeasureOverride.
            UVSize panelSize = new UVSize(Orientation, finalSize.Width, finalSize.Height);
            bool itemWidthSet = !double.IsNaN(itemWidth);
            bool itemHeightSet = !double.IsNaN(itemHeight);
            bool itemsWidthInOrientation = (Orientation == Orientation.Horizontal ? itemWidthSet : itemHeightSet);
            bool skipNextLineBreak = false;
            // Counts every slot, null children included, so the indices passed to ArrangeLine
            // match positions in Children.
            int i = 0;

            foreach (UIElement child in this.Children)
            {
                if (child != null)
                {
                    UVSize sz = new UVSize(
                        Orientation,
                        itemWidthSet ? itemWidth : child.DesiredSize.Width,
                        itemHeightSet ? itemHeight : child.DesiredSize.Height);


                    if (curLineSize.U + sz.U > panelSize.U || skipNextLineBreak ||
                        (BreakLine)child.GetValue(BreakLineProperty) == BreakLine.Before || (BreakLine)child.GetValue(BreakLineProperty) == BreakLine.AfterAndBefore)
                    {
                        // Need a new line.    
                        ArrangeLine(accumulatedV, curLineSize.V, firstInLine, i, itemsWidthInOrientation, itemU);

                        accumulatedV += curLineSize.V;
                        curLineSize = sz;

                        if (sz.U > panelSize.U)
                        {
                            // The element is wider than then line.  Give it a line by itself.
                            ArrangeLine(
                                accumulatedV,
                                sz.V,
                                i,
                                i + 1,
                                itemsWidthInOrientation,
                                itemU);

                            accumulatedV += sz.V;
                            curLineSize = new UVSize(Orientation);
                        }

                        // After an oversized child has taken a line of its own, the next line
                        // starts at i + 1; otherwise it starts at the current child.
                        firstInLine = sz.U > panelSize.U ? i + 1 : i;
                    }
                    else
                    {
                        // Continue to accumulate a line.    
                        curLineSize.U += sz.U;
                        curLineSize.V = Math.Max(sz.V, curLineSize.V);
                    }

                    skipNextLineBreak = (BreakLine)child.GetValue(BreakLineProperty) == BreakLine.After || (BreakLine)child.GetValue(BreakLineProperty) == BreakLine.AfterAndBefore;
                }
                // Kept outside the null check so i stays aligned with Children.
                i++;
            }

            // Arrange the last line, if any.
            if (firstInLine < Children.Count)
            {
                ArrangeLine(accumulatedV, curLineSize.V, firstInLine, Children.Count,
                    itemsWidthInOrientation, itemU);
            }

            return finalSize;
        }

        /// <summary>
        /// Gets the BreakLineProperty dependency property value
        /// of the specified element.
        /// </summary>
        /// <param name="element">The element of concern.</param>
        /// <returns>An instance of the <see cref="BreakLine" /> enumeration.</returns>
        public static BreakLine GetBreakLine(DependencyObject element)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            return (BreakLine)element.GetValue(BreakLineProperty);
        }

        /// <summary>
        /// Sets the BreakLineProperty dependency property value of the specified element.
        /// </summary>
        /// <param name="element">The element on which to set the BreakLineProperty value.</param>
        /// <param name="value">The value to set.</param>
        public static void SetBreakLine(DependencyObject element, BreakLine value)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            element.SetValue(BreakLineProperty, value);
        }


        // BreakLineProperty attached property changed callback.
        private static void OnBreakLinePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            FrameworkElement element = d as FrameworkElement;
            if (element != null)
            {
                // Only a direct visual parent that is a C1WrapPanel is re-measured. A change on an
                // element nested deeper, or on an element that is not a FrameworkElement, leaves
                // layout as it is until the next measure. The default value is None, the enum's
                // zero value.
                C1WrapPanel panel = VisualTreeHelper.GetParent(element) as C1WrapPanel;
                if (panel != null && !object.Equals(e.OldValue, e.NewValue))
                {
                    panel.InvalidateMeasure();
                }
            }
        }

        // Specialized version of a Size as which can be indifferently treated as a UV or XY construct.
        // U corresponds to the dimension in the orientation, V is in the other dimension. 
        // Note that other terms could be used - for example, one could refer to U as the major axis
        // throughout the C1WrapPanel, but such terms are more confusing then helpful when one considers
        // the case of an element which contines all its children in a single row despite the panel being
        // vertical. An element can be vertical with respect to a C1WrapPanel, but still have only one row
        // in general.
        private struct UVSize
        {
            /// <summary>
            /// U runs along the orientation and V across it. The orientation is fixed at
            /// construction.
            /// </summary>
            internal double U;
            internal double V;
            private Orientation _orientation;

            // Constructor.
            internal UVSize(Orientation orientation)
            {
                U = V = 0d;
                _orientation = orientation;
            }

            // Constructor with orientation property.
            internal UVSize(Orientation orientation, double width, double height)
            {
                // Both fields are zeroed first because a struct constructor must assign every
                // field before it can call the Width and Height setters. For example, vertical
                // with width 30 and height 80 gives U 80 and V 30.
                U = V = 0d;
                _orientation = orientation;
                Width = width;
                Height = height;
            }

            internal double Width
            {
                get { return this._orientation == Orientation.Horizontal ? this.U : this.V; }
                set
                {
                    if (this._orientation == Orientation.Horizontal)
                    {
                        this.U = value;
                    }
                    else
                    {
                        this.V = value;
                    }
                }
            }

            internal double Height
            {
                get { return this._orientation == Orientation.Horizontal ? this.V : this.U; }
                set
                {
                    if (this._orientation == Orientation.Horizontal)
                    {
                        this.V = value;
                    }
                    else
                    {
                        this.U = value;
                    }
                }
            }
        }
    }
}
