/// <summary>
/// Supplies theme elements for edit boxes, scroll bars, tooltips, combo boxes, date pickers and
/// progress bars, grouped into nested static classes by control and part. Some properties return an
/// element straight from one of VisualStyleElement's own nested classes. The others build one with
/// VisualStyleElement.CreateElement from a theme class name, a part number and a state number, and
/// keep it in a private static field on first read. No property depends on another, so they can be
/// read in any order.
/// </summary>
internal sealed class VisualStyleElements
{
    /// <summary>
    /// Elements of the "Edit" theme class. All use part 6, with states 1 to 4 in the order Normal,
    /// Hot, Focused, Disabled.
    /// </summary>
    internal static class EditStyles
    {
        internal static class EditElements
        {
            /// <summary>
            /// Backing caches for the four properties below. Each field stays null until its
            /// property is first read, and from then on it holds the element for every later read.
            /// </summary>
            private static System.Windows.Forms.VisualStyles.VisualStyleElement normal;
            private static System.Windows.Forms.VisualStyles.VisualStyleElement hot;
            private static System.Windows.Forms.VisualStyles.VisualStyleElement focused;
            private static System.Windows.Forms.VisualStyles.VisualStyleElement disabled;
            /// <summary>
            /// The first read builds the element and stores it, and later reads return that same
            /// instance. The null check takes no lock, so two threads racing on the first read can
            /// each create an element; the field then keeps whichever was assigned last, and both
            /// have the same class, part and state.
            /// </summary>
            public static System.Windows.Forms.VisualStyles.VisualStyleElement Normal { get { if (normal == null) normal = System.Windows.Forms.VisualStyles.VisualStyleElement.CreateElement("Edit", 6, 1); return normal; } }
            public static System.Windows.Forms.VisualStyles.VisualStyleElement Hot { get { if (hot == null) hot = System.Windows.Forms.VisualStyles.VisualStyleElement.CreateElement("Edit", 6, 2); return hot; } }
            public static System.Windows.Forms.VisualStyles.VisualStyleElement Focused { get { if (focused == null) focused = System.Windows.Forms.VisualStyles.VisualStyleElement.CreateElement("Edit", 6, 3); return focused; } }
            /// <summary>
            /// CreateElement only records the class, part and state. VisualStyleRenderer's
            /// constructor throws for an element the active theme does not define, so
            /// VisualStyleRenderer.IsElementDefined can be tested before drawing with any of these.
            /// </summary>
            public static System.Windows.Forms.VisualStyles.VisualStyleElement Disabled { get { if (disabled == null) disabled = System.Windows.Forms.VisualStyles.VisualStyleElement.CreateElement("Edit", 6, 4); return disabled; } }
        }
    }

    /// <summary>
    /// Scroll-bar elements: arrow buttons in four directions, and the horizontal and vertical
    /// grippers.
    /// </summary>
    internal static class ScrollBarStyles
    {
        /// <summary>
        /// The library's ScrollBar.ArrowButton class offers Normal, Hot, Pressed and Disabled for
        /// each direction, and those properties here simply forward to it. Only the four hover
        /// states are built in this class.
        /// </summary>
        internal static class ScrollBarArrowStyles
        {
            /// <summary>
            /// Caches for the four hover elements only. The other properties in this class return
            /// the library's own element and store nothing here.
            /// </summary>
            private static System.Windows.Forms.VisualStyles.VisualStyleElement downHover;
            private static System.Windows.Forms.VisualStyles.VisualStyleElement leftHover;
            private static System.Windows.Forms.VisualStyles.VisualStyleElement rightHover;
            private static System.Windows.Forms.VisualStyles.VisualStyleElement upHover;
            /// <summary>
            /// Forwards the library's static property each time. The library builds that element
            /// itself, so this class adds no caching for it.
            /// </summary>
            public static System.Windows.Forms.VisualStyles.VisualStyleElement DownDisabled { get { return System.Windows.Forms.VisualStyles.VisualStyleElement.ScrollBar.ArrowButton.DownDisabled; } }
            public static System.Windows.Forms.VisualStyles.VisualStyleElement DownHot { get { return System.Windows.Forms.VisualStyles.VisualStyleElement.ScrollBar.ArrowButton.DownHot; } }
            public static System.Windows.Forms.VisualStyles.VisualStyleElement DownNormal { get { return System.Windows.Forms.VisualStyles.VisualStyleElement.ScrollBar.ArrowButton.DownNormal; } }
            public static System.Windows.Forms.VisualStyles.VisualStyleElement DownPressed { get { return System.Windows.Forms.VisualStyles.VisualStyleElement.ScrollBar.ArrowButton.DownPressed; } }
            /// <summary>
            /// Hover elements all use class "ScrollBar" and part 1, with states 17 to 20: Up takes
            /// 17, Down 18, Left 19 and Right 20.
            /// </summary>
            public static System.Windows.Forms.VisualStyles.VisualStyleElement DownHover { get { if (downHover == null) downHover = System.Windows.Forms.VisualStyles.VisualStyleElement.CreateElement("ScrollBar", 1, 18); return downHover; } }
            public static System.Windows.Forms.VisualStyles.VisualStyleElement LeftDisabled { get { return System.Windows.Forms.VisualStyles.VisualStyleElement.ScrollBar.ArrowButton.LeftDisabled; } }
            public static System.Windows.Forms.VisualStyles.VisualStyleElement LeftHot { get { return System.Windows.Forms.VisualStyles.VisualStyleElement.ScrollBar.ArrowButton.LeftHot; } }
            public static System.Windows.Forms.VisualStyles.VisualStyleElement LeftNormal { get { return System.Windows.Forms.VisualStyles.VisualStyleElement.ScrollBar.ArrowButton.LeftNormal; } }
            public static System.Windows.Forms.VisualStyles.VisualStyleElement LeftPressed { get { return System.Windows.Forms.VisualStyles.VisualStyleElement.ScrollBar.ArrowButton.LeftPressed; } }
            /// <summary>
            /// Same lazy build as DownHover, using state 19, one above Down's 18.
            /// </summary>
            public static System.Windows.Forms.VisualStyles.VisualStyleElement LeftHover { get { if (leftHover == null) leftHover = System.Windows.Forms.VisualStyles.VisualStyleElement.CreateElement("ScrollBar", 1, 19); return leftHover; } }
            public static System.Windows.Forms.VisualStyles.VisualStyleElement RightDisabled { get { return System.Windows.Forms.VisualStyles.VisualStyleElement.ScrollBar.ArrowButton.RightDisabled; } }
            public static System.Windows.Forms.VisualStyles.VisualStyleElement RightHot { get { return System.Windows.Forms.VisualStyles.VisualStyleElement.ScrollBar.ArrowButton.RightHot; } }
            public static System.Windows.Forms.VisualStyles.VisualStyleElement RightNormal { get { return System.Windows.Forms.VisualStyles.VisualStyleElement.ScrollBar.ArrowButton.RightNormal; } }
            public static System.Windows.Forms.VisualStyles.VisualStyleElement RightPressed { get { return System.Windows.Forms.VisualStyles.VisualStyleElement.ScrollBar.ArrowButton.RightPressed; } }
            /// <summary>
            /// Right takes state 20, the highest of the four hover states.
            /// </summary>
            public static System.Windows.Forms.VisualStyles.VisualStyleElement RightHover { get { if (rightHover == null) rightHover = System.Windows.Forms.VisualStyles.VisualStyleElement.CreateElement("ScrollBar", 1, 20); return rightHover; } }
            public static System.Windows.Forms.VisualStyles.VisualStyleElement UpDisabled { get { return System.Windows.Forms.VisualStyles.VisualStyleElement.ScrollBar.ArrowButton.UpDisabled; } }
            public static System.Windows.Forms.VisualStyles.VisualStyleElement UpHot { get { return System.Windows.Forms.VisualStyles.VisualStyleElement.ScrollBar.ArrowButton.UpHot; } }
            public static System.Windows.Forms.VisualStyles.VisualStyleElement UpNormal { get { return System.Windows.Forms.VisualStyles.VisualStyleElement.ScrollBar.ArrowButton.UpNormal; } }
            public static System.Windows.Forms.VisualStyles.VisualStyleElement UpPressed { get { return System.Windows.Forms.VisualStyles.VisualStyleElement.ScrollBar.ArrowButton.UpPressed; } }
            /// <summary>
            /// Up takes state 17, the lowest hover state, even though it comes last in this list.
            /// </summary>
            public static System.Windows.Forms.VisualStyles.VisualStyleElement UpHover { get { if (upHover == null) upHover = System.Windows.Forms.VisualStyles.VisualStyleElement.CreateElement("ScrollBar", 1, 17); return upHover; } }
        }

        /// <summary>
        /// Normal forwards the library's GripperHorizontal.Normal. Hot and Pressed are built from
        /// the className and part fields below, and differ only in state (2 and 3).
        /// </summary>
        internal static class HorizontalGripperStyles
        {
            /// <summary>
            /// These caches belong to this nested class alone. VerticalGripperStyles has its own
            /// hot and pressed fields, so the two grippers never share an element.
            /// </summary>
            private static System.Windows.Forms.VisualStyles.VisualStyleElement hot;
            private static System.Windows.Forms.VisualStyles.VisualStyleElement pressed;
            public static System.Windows.Forms.VisualStyles.VisualStyleElement Normal { get { return System.Windows.Forms.VisualStyles.VisualStyleElement.ScrollBar.GripperHorizontal.Normal; } }
            /// <summary>
            /// part and className are read here although they are declared further down. This works
            /// because static readonly initializers run in the type initializer, which finishes
            /// before any static property body runs.
            /// </summary>
            public static System.Windows.Forms.VisualStyles.VisualStyleElement Hot { get { if (hot == null) hot = System.Windows.Forms.VisualStyles.VisualStyleElement.CreateElement(className, part, 2); return hot; } }
            public static System.Windows.Forms.VisualStyles.VisualStyleElement Pressed { get { if (pressed == null) pressed = System.Windows.Forms.VisualStyles.VisualStyleElement.CreateElement(className, part, 3); return pressed; } }
            /// <summary>
            /// Hot and Pressed share this field, so they always name the same theme part; changing
            /// it moves both elements. The vertical class uses 9 instead.
            /// </summary>
            private static readonly int part = 8;
            private static readonly string className = "SCROLLBAR";
        }

        /// <summary>
        /// Vertical counterpart of HorizontalGripperStyles, with the same layout. Normal comes from
        /// the library's GripperVertical, and Hot and Pressed use part 9.
        /// </summary>
        internal static class VerticalGripperStyles
        {
            private static System.Windows.Forms.VisualStyles.VisualStyleElement hot;
            private static System.Windows.Forms.VisualStyles.VisualStyleElement pressed;
            /// <summary>
            /// Forwarded uncached, like the horizontal Normal. Only Hot and Pressed go through
            /// CreateElement.
            /// </summary>
            public static System.Windows.Forms.VisualStyles.VisualStyleElement Normal { get { return System.Windows.Forms.VisualStyles.VisualStyleElement.ScrollBar.GripperVertical.Normal; } }
            public static System.Windows.Forms.VisualStyles.VisualStyleElement Hot { get { if (hot == null) hot = System.Windows.Forms.VisualStyles.VisualStyleElement.CreateElement(className, part, 2); return hot; } }
            public static System.Windows.Forms.VisualStyles.VisualStyleElement Pressed { get { if (pressed == null) pressed = System.Windows.Forms.VisualStyles.VisualStyleElement.CreateElement(className, part, 3); return pressed; } }
            /// <summary>
            /// This is the only value that differs from HorizontalGripperStyles; the class name is
            /// the same "SCROLLBAR" string.
            /// </summary>
            private static readonly int part = 9;
            private static readonly string className = "SCROLLBAR";
        }
    }

    /// <summary>
    /// Tooltip elements, built only through CreateElement because this code takes none of them from
    /// the library.
    /// </summary>
    internal static class ToolTipStyles
    {
        /// <summary>
        /// Six border pieces of class "TOOLTIP", part 6: three for the top edge and three for the
        /// bottom edge.
        /// </summary>
        internal static class ToolTipBorders
        {
            /// <summary>
            /// Lazy caches, one per border piece. Each is filled by the first read of its matching
            /// property.
            /// </summary>
            private static System.Windows.Forms.VisualStyles.VisualStyleElement upLeft;
            private static System.Windows.Forms.VisualStyles.VisualStyleElement upCenter;
            private static System.Windows.Forms.VisualStyles.VisualStyleElement upRight;
            private static System.Windows.Forms.VisualStyles.VisualStyleElement downLeft;
            private static System.Windows.Forms.VisualStyles.VisualStyleElement downCenter;
            private static System.Windows.Forms.VisualStyles.VisualStyleElement downRight;
            /// <summary>
            /// The top row uses states 1, 2 and 3 from left to right.
            /// </summary>
            public static System.Windows.Forms.VisualStyles.VisualStyleElement UpLeft { get { if (upLeft == null) upLeft = System.Windows.Forms.VisualStyles.VisualStyleElement.CreateElement("TOOLTIP", 6, 1); return upLeft; } }
            public static System.Windows.Forms.VisualStyles.VisualStyleElement UpCenter { get { if (upCenter == null) upCenter = System.Windows.Forms.VisualStyles.VisualStyleElement.CreateElement("TOOLTIP", 6, 2); return upCenter; } }
            public static System.Windows.Forms.VisualStyles.VisualStyleElement UpRight { get { if (upRight == null) upRight = System.Windows.Forms.VisualStyles.VisualStyleElement.CreateElement("TOOLTIP", 6, 3); return upRight; } }
            /// <summary>
            /// The bottom row runs the other way: DownLeft takes state 6, DownCenter 5 and
            /// DownRight 4, so the state number falls from left to right.
            /// </summary>
            public static System.Windows.Forms.VisualStyles.VisualStyleElement DownLeft { get { if (downLeft == null) downLeft = System.Windows.Forms.VisualStyles.VisualStyleElement.CreateElement("TOOLTIP", 6, 6); return downLeft; } }
            public static System.Windows.Forms.VisualStyles.VisualStyleElement DownCenter { get { if (downCenter == null) downCenter = System.Windows.Forms.VisualStyles.VisualStyleElement.CreateElement("TOOLTIP", 6, 5); return downCenter; } }
            public static System.Windows.Forms.VisualStyles.VisualStyleElement DownRight { get { if (downRight == null) downRight = System.Windows.Forms.VisualStyles.VisualStyleElement.CreateElement("TOOLTIP", 6, 4); return downRight; } }
        }
    }

    /// <summary>
    /// Combo-box elements of class "ComboBox". The three nested classes differ only in part; each
    /// uses states 1 to 4 in the order Normal, Hot, Pressed, Disabled.
    /// </summary>
    internal static class ComboBoxStyles
    {
        /// <summary>
        /// Button elements use part 5.
        /// </summary>
        internal static class ComboBoxButtonStyles
        {
            private static System.Windows.Forms.VisualStyles.VisualStyleElement normal;
            private static System.Windows.Forms.VisualStyles.VisualStyleElement hot;
            private static System.Windows.Forms.VisualStyles.VisualStyleElement pressed;
            private static System.Windows.Forms.VisualStyles.VisualStyleElement disabled;
            /// <summary>
            /// Same build-once pattern as the Edit elements. Each property has its own field, so
            /// reading Normal does not fill Hot, Pressed or Disabled.
            /// </summary>
            public static System.Windows.Forms.VisualStyles.VisualStyleElement Normal { get { if (normal == null) normal = System.Windows.Forms.VisualStyles.VisualStyleElement.CreateElement("ComboBox", 5, 1); return normal; } }
            public static System.Windows.Forms.VisualStyles.VisualStyleElement Hot { get { if (hot == null) hot = System.Windows.Forms.VisualStyles.VisualStyleElement.CreateElement("ComboBox", 5, 2); return hot; } }
            public static System.Windows.Forms.VisualStyles.VisualStyleElement Pressed { get { if (pressed == null) pressed = System.Windows.Forms.VisualStyles.VisualStyleElement.CreateElement("ComboBox", 5, 3); return pressed; } }
            public static System.Windows.Forms.VisualStyles.VisualStyleElement Disabled { get { if (disabled == null) disabled = System.Windows.Forms.VisualStyles.VisualStyleElement.CreateElement("ComboBox", 5, 4); return disabled; } }
        }

        /// <summary>
        /// Drop-down elements use part 7.
        /// </summary>
        internal static class ComboBoxDropDownStyles
        {
            private static System.Windows.Forms.VisualStyles.VisualStyleElement normal;
            private static System.Windows.Forms.VisualStyles.VisualStyleElement hot;
            private static System.Windows.Forms.VisualStyles.VisualStyleElement pressed;
            private static System.Windows.Forms.VisualStyles.VisualStyleElement disabled;
            /// <summary>
            /// Built lazily like the button set. Only the part number 7 separates these from the
            /// button and border elements.
            /// </summary>
            public static System.Windows.Forms.VisualStyles.VisualStyleElement Normal { get { if (normal == null) normal = System.Windows.Forms.VisualStyles.VisualStyleElement.CreateElement("ComboBox", 7, 1); return normal; } }
            public static System.Windows.Forms.VisualStyles.VisualStyleElement Hot { get { if (hot == null) hot = System.Windows.Forms.VisualStyles.VisualStyleElement.CreateElement("ComboBox", 7, 2); return hot; } }
            public static System.Windows.Forms.VisualStyles.VisualStyleElement Pressed { get { if (pressed == null) pressed = System.Windows.Forms.VisualStyles.VisualStyleElement.CreateElement("ComboBox", 7, 3); return pressed; } }
            public static System.Windows.Forms.VisualStyles.VisualStyleElement Disabled { get { if (disabled == null) disabled = System.Windows.Forms.VisualStyles.VisualStyleElement.CreateElement("ComboBox", 7, 4); return disabled; } }
        }

        /// <summary>
        /// Border elements use part 6, which lies between the button's 5 and the drop-down's 7 even
        /// though this class is listed last.
        /// </summary>
        internal static class ComboBoxBorderStyles
        {
            private static System.Windows.Forms.VisualStyles.VisualStyleElement normal;
            private static System.Windows.Forms.VisualStyles.VisualStyleElement hot;
            private static System.Windows.Forms.VisualStyles.VisualStyleElement pressed;
            private static System.Windows.Forms.VisualStyles.VisualStyleElement disabled;
            /// <summary>
            /// The states follow the same order as the other two combo-box classes, so a control
            /// state maps to the same property name in each.
            /// </summary>
            public static System.Windows.Forms.VisualStyles.VisualStyleElement Normal { get { if (normal == null) normal = System.Windows.Forms.VisualStyles.VisualStyleElement.CreateElement("ComboBox", 6, 1); return normal; } }
            public static System.Windows.Forms.VisualStyles.VisualStyleElement Hot { get { if (hot == null) hot = System.Windows.Forms.VisualStyles.VisualStyleElement.CreateElement("ComboBox", 6, 2); return hot; } }
            public static System.Windows.Forms.VisualStyles.VisualStyleElement Pressed { get { if (pressed == null) pressed = System.Windows.Forms.VisualStyles.VisualStyleElement.CreateElement("ComboBox", 6, 3); return pressed; } }
            public static System.Windows.Forms.VisualStyles.VisualStyleElement Disabled { get { if (disabled == null) disabled = System.Windows.Forms.VisualStyles.VisualStyleElement.CreateElement("ComboBox", 6, 4); return disabled; } }
        }
    }

    /// <summary>
    /// Date-picker elements of class "DatePicker".
    /// </summary>
    internal static class DatePickerStyles
    {
        /// <summary>
        /// Button elements, part 3, with states 1 to 4 in the same Normal, Hot, Pressed, Disabled
        /// order used by the combo-box classes.
        /// </summary>
        internal static class DatePickerButtonStyles
        {
            private static System.Windows.Forms.VisualStyles.VisualStyleElement normal;
            private static System.Windows.Forms.VisualStyles.VisualStyleElement hot;
            private static System.Windows.Forms.VisualStyles.VisualStyleElement pressed;
            private static System.Windows.Forms.VisualStyles.VisualStyleElement disabled;
            /// <summary>
            /// Built on first read and cached in the matching field above; later reads return that
            /// cached element.
            /// </summary>
            public static System.Windows.Forms.VisualStyles.VisualStyleElement Normal { get { if (normal == null) normal = System.Windows.Forms.VisualStyles.VisualStyleElement.CreateElement("DatePicker", 3, 1); return normal; } }
            public static System.Windows.Forms.VisualStyles.VisualStyleElement Hot { get { if (hot == null) hot = System.Windows.Forms.VisualStyles.VisualStyleElement.CreateElement("DatePicker", 3, 2); return hot; } }
            public static System.Windows.Forms.VisualStyles.VisualStyleElement Pressed { get { if (pressed == null) pressed = System.Windows.Forms.VisualStyles.VisualStyleElement.CreateElement("DatePicker", 3, 3); return pressed; } }
            public static System.Windows.Forms.VisualStyles.VisualStyleElement Disabled { get { if (disabled == null) disabled = System.Windows.Forms.VisualStyles.VisualStyleElement.CreateElement("DatePicker", 3, 4); return disabled; } }
        }
    }

    /// <summary>
    /// Progress-bar elements of class "Progress". Each nested class holds a single element built
    /// with state 0, and they differ only in part.
    /// </summary>
    internal static class ProgressBarStyles
    {
        /// <summary>
        /// Horizontal track, part 8.
        /// </summary>
        internal static class ProgressTrackStyles
        {
            private static System.Windows.Forms.VisualStyles.VisualStyleElement normal;
            /// <summary>
            /// State 0 is passed rather than a positive state, as in every progress element in this
            /// class.
            /// </summary>
            public static System.Windows.Forms.VisualStyles.VisualStyleElement Normal { get { if (normal == null) normal = System.Windows.Forms.VisualStyles.VisualStyleElement.CreateElement("Progress", 8, 0); return normal; } }
        }

        /// <summary>
        /// Horizontal chunk, part 10.
        /// </summary>
        internal static class ProgressChunkStyles
        {
            private static System.Windows.Forms.VisualStyles.VisualStyleElement normal;
            public static System.Windows.Forms.VisualStyles.VisualStyleElement Normal { get { if (normal == null) normal = System.Windows.Forms.VisualStyles.VisualStyleElement.CreateElement("Progress", 10, 0); return normal; } }
        }

        /// <summary>
        /// Vertical track, part 5, the vertical counterpart of ProgressTrackStyles.
        /// </summary>
        internal static class ProgressVerticalTrackStyles
        {
            private static System.Windows.Forms.VisualStyles.VisualStyleElement normal;
            public static System.Windows.Forms.VisualStyles.VisualStyleElement Normal { get { if (normal == null) normal = System.Windows.Forms.VisualStyles.VisualStyleElement.CreateElement("Progress", 5, 0); return normal; } }
        }

        /// <summary>
        /// Vertical chunk, part 6, the vertical counterpart of ProgressChunkStyles.
        /// </summary>
        internal static class ProgressVerticalChunkStyles
        {
            private static System.Windows.Forms.VisualStyles.VisualStyleElement normal;
            public static System.Windows.Forms.VisualStyles.VisualStyleElement Normal { get { if (normal == null) normal = System.Windows.Forms.VisualStyles.VisualStyleElement.CreateElement("Progress", 6, 0); return normal; } }
        }

        /// <summary>
        /// Part 11, cached like the others in its own static field.
        /// </summary>
        internal static class ProgressPulseStyles
        {
            private static System.Windows.Forms.VisualStyles.VisualStyleElement normal;
            public static System.Windows.Forms.VisualStyles.VisualStyleElement Normal { get { if (normal == null) normal = System.Windows.Forms.VisualStyles.VisualStyleElement.CreateElement("Progress", 11, 0); return normal; } }
        }

        /// <summary>
        /// Part 12, one above ProgressPulseStyles, in a separate class with its own cache.
        /// </summary>
        internal static class ProgressBarPulseStyles
        {
            private static System.Windows.Forms.VisualStyles.VisualStyleElement normal;
            /// <summary>
            /// Same lazy pattern as every other created element: built once on first read and never
            /// rebuilt or cleared afterwards.
            /// </summary>
            public static System.Windows.Forms.VisualStyles.VisualStyleElement Normal { get { if (normal == null) normal = System.Windows.Forms.VisualStyles.VisualStyleElement.CreateElement("Progress", 12, 0); return normal; } }
        }
    }
}
