/*
 * Hands out VisualStyleElement descriptors for edit borders, scroll bar arrows and grippers,
 * tooltips, combo box buttons, date picker borders and progress bar pieces, grouped in nested
 * static classes by control. Most properties build their element on first read with
 * VisualStyleElement.CreateElement from a class name, part and state, keep it in a private static
 * field and return that same instance afterwards. The rest forward to the framework's predefined
 * VisualStyleElement.ScrollBar members. Nothing here checks that the active theme defines an
 * element, and a VisualStyleRenderer constructed from an element the theme lacks throws, so
 * VisualStyleRenderer.IsElementDefined is the check to make first.
 */
using System;
using System.Windows.Forms.VisualStyles;

/// <summary>
/// Serves only as a container for the nested static classes; it holds no state of its own.
/// </summary>
internal sealed class VisualStyleElements
{
    /// <summary>
    /// An instance created here carries nothing, because every element is reached through the
    /// static nested classes rather than through an object.
    /// </summary>
    public VisualStyleElements()
    {
    }

    internal static class EditStyles
    {
        /// <summary>
        /// Four Edit border elements, each built from part 6 and stored in its own field after
        /// first use.
        /// </summary>
        internal static class EditBorders
        {
            /// <summary>
            /// Each field stays null until its property is first read, then holds the element for
            /// the rest of the process, so repeated reads return the same reference.
            /// </summary>
            private static VisualStyleElement borderNormal;
            private static VisualStyleElement borderHot;
            private static VisualStyleElement borderHighlighted;
            private static VisualStyleElement borderDisabled;

            /// <summary>
            /// The first read creates the Edit element for part 6, state 1. Later reads skip
            /// CreateElement and return the stored object.
            /// </summary>
            public static VisualStyleElement BorderNormal
            {
                get
                {
                    // The object cast makes this a plain reference test, independent of any
                    // equality operator on VisualStyleElement.
                    if ((object) borderNormal == null)
                    {
                        borderNormal = VisualStyleElement.CreateElement("Edit", 6, 1);
                    }
                    return borderNormal;
                }
            }

            public static VisualStyleElement BorderHot
            {
                get
                {
                    if ((object) borderHot == null)
                    {
                        borderHot = VisualStyleElement.CreateElement("Edit", 6, 2);
                    }
                    return borderHot;
                }
            }

            public static VisualStyleElement BorderHighlighted
            {
                get
                {
                    if ((object) borderHighlighted == null)
                    {
                        borderHighlighted = VisualStyleElement.CreateElement("Edit", 6, 2);
                    }
                    return borderHighlighted;
                }
            }

            /// <summary>
            /// Part 6, state 4; like its siblings, it is created only if a caller actually asks for
            /// it.
            /// </summary>
            public static VisualStyleElement BorderDisabled
            {
                get
                {
                    if ((object) borderDisabled == null)
                    {
                        borderDisabled = VisualStyleElement.CreateElement("Edit", 6, 4);
                    }
                    return borderDisabled;
                }
            }
        }
    }

    /// <summary>
    /// Scroll bar elements: arrow buttons plus the grippers for both orientations.
    /// </summary>
    internal static class ScrollBarStyles
    {
        /// <summary>
        /// Mixes two sources. Arrow states are forwarded from
        /// VisualStyleElement.ScrollBar.ArrowButton, and four extra elements of ScrollBar part 1
        /// are built here with states 17 to 20.
        /// </summary>
        internal static class ScrollBarArrows
        {
            /// <summary>
            /// Backing fields for ScrollBarPart17 to ScrollBarPart20. The number in each name
            /// equals the state passed to CreateElement, while the part is 1 for all four.
            /// </summary>
            private static VisualStyleElement part18;

            private static VisualStyleElement part19;

            private static VisualStyleElement part20;

            private static VisualStyleElement part17;

            /// <summary>
            /// Forwarders like this keep no field of their own; each read goes straight to the
            /// framework's static property for the predefined element.
            /// </summary>
            public static VisualStyleElement ArrowDownDisabled
            {
                get
                {
                    return VisualStyleElement.ScrollBar.ArrowButton.DownDisabled;
                }
            }

            public static VisualStyleElement ArrowDownHot
            {
                get
                {
                    return VisualStyleElement.ScrollBar.ArrowButton.DownHot;
                }
            }

            public static VisualStyleElement ArrowDownNormal
            {
                get
                {
                    return VisualStyleElement.ScrollBar.ArrowButton.DownNormal;
                }
            }

            public static VisualStyleElement ArrowDownPressed
            {
                get
                {
                    return VisualStyleElement.ScrollBar.ArrowButton.DownPressed;
                }
            }

            /// <summary>
            /// Built on the first read from ScrollBar part 1, state 18, and reused on every later
            /// read.
            /// </summary>
            public static VisualStyleElement ScrollBarPart18
            {
                get
                {
                    if ((object)part18 == null)
                    {
                        part18 = VisualStyleElement.CreateElement("ScrollBar", 1, 18);
                    }
                    return part18;
                }
            }

            /// <summary>
            /// The left, right and up groups below repeat the pattern of the down group: four
            /// forwarded states followed by one locally built element.
            /// </summary>
            public static VisualStyleElement ArrowLeftDisabled
            {
                get
                {
                    return VisualStyleElement.ScrollBar.ArrowButton.LeftDisabled;
                }
            }

            public static VisualStyleElement ArrowLeftHot
            {
                get
                {
                    return VisualStyleElement.ScrollBar.ArrowButton.LeftHot;
                }
            }

            public static VisualStyleElement ArrowLeftNormal
            {
                get
                {
                    return VisualStyleElement.ScrollBar.ArrowButton.LeftNormal;
                }
            }

            public static VisualStyleElement ArrowLeftPressed
            {
                get
                {
                    return VisualStyleElement.ScrollBar.ArrowButton.LeftPressed;
                }
            }

            /// <summary>
            /// Part 1, state 19, created once and then returned from part19.
            /// </summary>
            public static VisualStyleElement ScrollBarPart19
            {
                get
                {
                    if ((object)part19 == null)
                    {
                        part19 = VisualStyleElement.CreateElement("ScrollBar", 1, 19);
                    }
                    return part19;
                }
            }

            public static VisualStyleElement ArrowRightDisabled
            {
                get
                {
                    return VisualStyleElement.ScrollBar.ArrowButton.RightDisabled;
                }
            }

            public static VisualStyleElement ArrowRightHot
            {
                get
                {
                    return VisualStyleElement.ScrollBar.ArrowButton.RightHot;
                }
            }

            public static VisualStyleElement ArrowRightNormal
            {
                get
                {
                    return VisualStyleElement.ScrollBar.ArrowButton.RightNormal;
                }
            }

            public static VisualStyleElement ArrowRightPressed
            {
                get
                {
                    return VisualStyleElement.ScrollBar.ArrowButton.RightPressed;
                }
            }

            /// <summary>
            /// Part 1, state 20, created once and then returned from part20.
            /// </summary>
            public static VisualStyleElement ScrollBarPart20
            {
                get
                {
                    if ((object)part20 == null)
                    {
                        part20 = VisualStyleElement.CreateElement("ScrollBar", 1, 20);
                    }
                    return part20;
                }
            }

            public static VisualStyleElement ArrowUpDisabled
            {
                get
                {
                    return VisualStyleElement.ScrollBar.ArrowButton.UpDisabled;
                }
            }

            public static VisualStyleElement ArrowUpHot
            {
                get
                {
                    return VisualStyleElement.ScrollBar.ArrowButton.UpHot;
                }
            }

            public static VisualStyleElement ArrowUpNormal
            {
                get
                {
                    return VisualStyleElement.ScrollBar.ArrowButton.UpNormal;
                }
            }

            public static VisualStyleElement ArrowUpPressed
            {
                get
                {
                    return VisualStyleElement.ScrollBar.ArrowButton.UpPressed;
                }
            }

            /// <summary>
            /// Part 1, state 17, although it is declared last in the group; it is cached like the
            /// other three.
            /// </summary>
            public static VisualStyleElement ScrollBarPart17
            {
                get
                {
                    if ((object)part17 == null)
                    {
                        part17 = VisualStyleElement.CreateElement("ScrollBar", 1, 17);
                    }
                    return part17;
                }
            }

        }

        /// <summary>
        /// The horizontal gripper's normal state is forwarded from the framework, while hot and
        /// pressed are built from the shared class name and part 8.
        /// </summary>
        internal static class HorizontalScrollBarGrippers {
            /// <summary>
            /// Both lazy getters read partId and className, so changing either one changes both
            /// elements together. Static field initialisers run before any getter in this class, so
            /// the values are always set when CreateElement is called.
            /// </summary>
            private static readonly int partId = 8;
            private static readonly string className = "SCROLLBAR";
            private static VisualStyleElement gripperHot;
            private static VisualStyleElement gripperPressed;

            /// <summary>
            /// No caching here: each read returns the framework's predefined horizontal gripper
            /// element.
            /// </summary>
            public static VisualStyleElement GripperHorizontalNormal {
                get {
                    return (VisualStyleElement.ScrollBar.GripperHorizontal.Normal);
                }
            }

            /// <summary>
            /// Combines the shared class and part with state 2, created once and then reused.
            /// </summary>
            public static VisualStyleElement GripperHorizontalHot {
                get {
                    if ((gripperHot == null)) {
                        gripperHot = VisualStyleElement.CreateElement(className, partId, 2);
                    }
                    return gripperHot;
                }
            }

            /// <summary>
            /// State 3 of the same part, kept apart from gripperHot so each state has its own
            /// cached element.
            /// </summary>
            public static VisualStyleElement GripperHorizontalPressed {
                get {
                    if ((gripperPressed == null)) {
                        gripperPressed = VisualStyleElement.CreateElement(className, partId, 3);
                    }
                    return gripperPressed;
                }
            }
        }

        /// <summary>
        /// Vertical counterpart of the horizontal gripper class. Only partId differs, 9 instead of
        /// 8, so the two classes build states 2 and 3 for different parts.
        /// </summary>
        internal static class VerticalScrollBarGrippers
        {
            private static readonly int partId = 9;

            private static readonly string className = "SCROLLBAR";

            private static VisualStyleElement gripperHot;

            private static VisualStyleElement gripperPressed;

            public static VisualStyleElement GripperVerticalNormal
            {
                get
                {
                    // Forwarded like the horizontal normal state, with no local field.
                    return VisualStyleElement.ScrollBar.GripperVertical.Normal;
                }
            }

            public static VisualStyleElement GripperVerticalHot
            {
                get
                {
                    // Uses the same reference-test pattern as the Edit borders, but with the class
                    // constants declared above.
                    if ((object)gripperHot == null)
                    {
                        gripperHot = VisualStyleElement.CreateElement(className, partId, 2);
                    }
                    return gripperHot;
                }
            }

            public static VisualStyleElement GripperVerticalPressed
            {
                get
                {
                    if ((object)gripperPressed == null)
                    {
                        gripperPressed = VisualStyleElement.CreateElement(className, partId, 3);
                    }
                    return gripperPressed;
                }
            }

        }
    }

    /// <summary>
    /// Tooltip elements, all taken from the TOOLTIP class and built lazily.
    /// </summary>
    internal static class ToolTipStyles
    {
        /// <summary>
        /// All six properties pass part 6 and use each of states 1 through 6 once, though not in
        /// declaration order: the stem takes 6, close takes 5 and the balloon title takes 4.
        /// </summary>
        internal static class ToolTipElements
        {
            private static VisualStyleElement standard;
            private static VisualStyleElement standardTitle;
            private static VisualStyleElement balloon;
            private static VisualStyleElement balloonStem;
            private static VisualStyleElement close;
            private static VisualStyleElement balloonTitle;

            /// <summary>
            /// Part 6, state 1, the first tooltip element created on demand.
            /// </summary>
            public static VisualStyleElement StandardToolTip
            {
                get
                {
                    if ((object)standard == null)
                    {
                        standard = VisualStyleElement.CreateElement("TOOLTIP", 6, 1);
                    }
                    return standard;
                }
            }

            public static VisualStyleElement StandardTitleToolTip
            {
                get
                {
                    if ((object)standardTitle == null)
                    {
                        standardTitle = VisualStyleElement.CreateElement("TOOLTIP", 6, 2);
                    }
                    return standardTitle;
                }
            }

            /// <summary>
            /// Part 6, state 3; the two balloon-related properties below it pick states 6 and 4.
            /// </summary>
            public static VisualStyleElement BalloonToolTip
            {
                get
                {
                    if ((object)balloon == null)
                    {
                        balloon = VisualStyleElement.CreateElement("TOOLTIP", 6, 3);
                    }
                    return balloon;
                }
            }

            /// <summary>
            /// State 6, the highest state used in this group.
            /// </summary>
            public static VisualStyleElement BalloonStemToolTip
            {
                get
                {
                    if ((object)balloonStem == null)
                    {
                        balloonStem = VisualStyleElement.CreateElement("TOOLTIP", 6, 6);
                    }
                    return balloonStem;
                }
            }

            public static VisualStyleElement CloseToolTip
            {
                get
                {
                    if ((object)close == null)
                    {
                        close = VisualStyleElement.CreateElement("TOOLTIP", 6, 5);
                    }
                    return close;
                }
            }

            /// <summary>
            /// State 4, declared last but numbered between the balloon and close states.
            /// </summary>
            public static VisualStyleElement BalloonTitleToolTip
            {
                get
                {
                    if ((object)balloonTitle == null)
                    {
                        balloonTitle = VisualStyleElement.CreateElement("TOOLTIP", 6, 4);
                    }
                    return balloonTitle;
                }
            }

        }

    }

    /// <summary>
    /// Combo box elements for the read-only face and for drop-down buttons on either side.
    /// </summary>
    internal static class ComboBoxStyles
    {
        /// <summary>
        /// Uses ComboBox part 5; the state argument of the four properties runs from 1 to 4 in
        /// declaration order.
        /// </summary>
        internal static class ComboBoxReadOnly
        {
            private static VisualStyleElement readOnlyNormal;

            private static VisualStyleElement readOnlyHot;

            private static VisualStyleElement readOnlyPressed;

            private static VisualStyleElement readOnlyDisabled;

            /// <summary>
            /// Created on the first read with state 1 and kept in readOnlyNormal from then on.
            /// </summary>
            public static VisualStyleElement ReadOnlyNormal
            {
                get
                {
                    if ((object)readOnlyNormal == null)
                    {
                        readOnlyNormal = VisualStyleElement.CreateElement("ComboBox", 5, 1);
                    }
                    return readOnlyNormal;
                }
            }

            public static VisualStyleElement ReadOnlyHot
            {
                get
                {
                    if ((object)readOnlyHot == null)
                    {
                        readOnlyHot = VisualStyleElement.CreateElement("ComboBox", 5, 2);
                    }
                    return readOnlyHot;
                }
            }

            public static VisualStyleElement ReadOnlyPressed
            {
                get
                {
                    if ((object)readOnlyPressed == null)
                    {
                        readOnlyPressed = VisualStyleElement.CreateElement("ComboBox", 5, 3);
                    }
                    return readOnlyPressed;
                }
            }

            public static VisualStyleElement ReadOnlyDisabled
            {
                get
                {
                    if ((object)readOnlyDisabled == null)
                    {
                        // State 4, the last of the four read-only elements.
                        readOnlyDisabled = VisualStyleElement.CreateElement("ComboBox", 5, 4);
                    }
                    return readOnlyDisabled;
                }
            }

        }

        /// <summary>
        /// The left-side buttons use part 7 and the right-side class below uses part 6. Both take
        /// states 1 to 4 in the same order, so the two sets line up state by state.
        /// </summary>
        internal static class ComboBoxLeftDropDownButtons
        {
            private static VisualStyleElement leftDropDownNormal;

            private static VisualStyleElement leftDropDownHot;

            private static VisualStyleElement leftDropDownPressed;

            private static VisualStyleElement leftDropDownDisabled;

            public static VisualStyleElement LeftDropDownNormal
            {
                get
                {
                    if ((object)leftDropDownNormal == null)
                    {
                        // Part 7, state 1, built once and cached in leftDropDownNormal.
                        leftDropDownNormal = VisualStyleElement.CreateElement("ComboBox", 7, 1);
                    }
                    return leftDropDownNormal;
                }
            }

            public static VisualStyleElement LeftDropDownHot
            {
                get
                {
                    if ((object)leftDropDownHot == null)
                    {
                        leftDropDownHot = VisualStyleElement.CreateElement("ComboBox", 7, 2);
                    }
                    return leftDropDownHot;
                }
            }

            public static VisualStyleElement LeftDropDownPressed
            {
                get
                {
                    if ((object)leftDropDownPressed == null)
                    {
                        leftDropDownPressed = VisualStyleElement.CreateElement("ComboBox", 7, 3);
                    }
                    return leftDropDownPressed;
                }
            }

            public static VisualStyleElement LeftDropDownDisabled
            {
                get
                {
                    if ((object)leftDropDownDisabled == null)
                    {
                        leftDropDownDisabled = VisualStyleElement.CreateElement("ComboBox", 7, 4);
                    }
                    return leftDropDownDisabled;
                }
            }

        }

        /// <summary>
        /// Same four states as the left-side buttons, but drawn from part 6.
        /// </summary>
        internal static class ComboBoxRightDropDownButtons
        {
            private static VisualStyleElement rightDropDownNormal;

            private static VisualStyleElement rightDropDownHot;

            private static VisualStyleElement rightDropDownPressed;

            private static VisualStyleElement rightDropDownDisabled;

            public static VisualStyleElement RightDropDownNormal
            {
                get
                {
                    if ((object)rightDropDownNormal == null)
                    {
                        // Part 6, state 1; the other right-side properties differ only in the
                        // state argument.
                        rightDropDownNormal = VisualStyleElement.CreateElement("ComboBox", 6, 1);
                    }
                    return rightDropDownNormal;
                }
            }

            public static VisualStyleElement RightDropDownHot
            {
                get
                {
                    if ((object)rightDropDownHot == null)
                    {
                        rightDropDownHot = VisualStyleElement.CreateElement("ComboBox", 6, 2);
                    }
                    return rightDropDownHot;
                }
            }

            public static VisualStyleElement RightDropDownPressed
            {
                get
                {
                    if ((object)rightDropDownPressed == null)
                    {
                        rightDropDownPressed = VisualStyleElement.CreateElement("ComboBox", 6, 3);
                    }
                    return rightDropDownPressed;
                }
            }

            public static VisualStyleElement RightDropDownDisabled
            {
                get
                {
                    if ((object)rightDropDownDisabled == null)
                    {
                        rightDropDownDisabled = VisualStyleElement.CreateElement("ComboBox", 6, 4);
                    }
                    return rightDropDownDisabled;
                }
            }
        }

    }

    /// <summary>
    /// Date picker border elements.
    /// </summary>
    internal static class DatePickerStyles
    {
        /// <summary>
        /// All four properties use DatePicker part 3 with states 1 to 4 in declaration order.
        /// </summary>
        internal static class DatePickerBorders
        {
            private static VisualStyleElement borderNormal;

            private static VisualStyleElement borderHot;

            private static VisualStyleElement borderSelected;

            private static VisualStyleElement borderDisabled;

            public static VisualStyleElement BorderNormal
            {
                get
                {
                    if ((object)borderNormal == null)
                    {
                        borderNormal = VisualStyleElement.CreateElement("DatePicker", 3, 1);
                    }
                    return borderNormal;
                }
            }

            public static VisualStyleElement BorderHot
            {
                get
                {
                    if ((object)borderHot == null)
                    {
                        borderHot = VisualStyleElement.CreateElement("DatePicker", 3, 2);
                    }
                    return borderHot;
                }
            }

            public static VisualStyleElement BorderSelected
            {
                get
                {
                    if ((object)borderSelected == null)
                    {
                        // State 3 is used for the selected border, between hot and disabled.
                        borderSelected = VisualStyleElement.CreateElement("DatePicker", 3, 3);
                    }
                    return borderSelected;
                }
            }

            public static VisualStyleElement BorderDisabled
            {
                get
                {
                    if ((object)borderDisabled == null)
                    {
                        borderDisabled = VisualStyleElement.CreateElement("DatePicker", 3, 4);
                    }
                    return borderDisabled;
                }
            }

        }
    }

    /// <summary>
    /// Progress bar elements, with one nested class for each element and a single lazily built
    /// field in each.
    /// </summary>
    internal static class ProgressStyles
    {
        internal static class ProgressMoveOverlays
        {
            private static VisualStyleElement moveOverlay;

            public static VisualStyleElement MoveOverlay
            {
                get
                {
                    if ((object)moveOverlay == null)
                    {
                        // Passes state 0, as every Progress element here does, so only the part
                        // number tells the six apart: 8 and 10 for the overlays, 5 and 6 for the
                        // fills, 11 and 12 for the tracks.
                        moveOverlay = VisualStyleElement.CreateElement("Progress", 8, 0);
                    }
                    return moveOverlay;
                }
            }

        }

        /// <summary>
        /// Vertical overlay, using part 10 instead of the horizontal part 8.
        /// </summary>
        internal static class ProgressVerticalMoveOverlays
        {
            private static VisualStyleElement moveOverlayVertical;

            public static VisualStyleElement MoveOverlayVertical
            {
                get
                {
                    if ((object)moveOverlayVertical == null)
                    {
                        moveOverlayVertical = VisualStyleElement.CreateElement("Progress", 10, 0);
                    }
                    return moveOverlayVertical;
                }
            }

        }

        /// <summary>
        /// Horizontal fill, built from part 5.
        /// </summary>
        internal static class ProgressFills
        {
            private static VisualStyleElement fill;

            public static VisualStyleElement Fill
            {
                get
                {
                    if ((object)fill == null)
                    {
                        fill = VisualStyleElement.CreateElement("Progress", 5, 0);
                    }
                    return fill;
                }
            }
        }

        /// <summary>
        /// Vertical fill, one part above the horizontal fill.
        /// </summary>
        internal static class ProgressVerticalFills
        {
            private static VisualStyleElement fillVertical;

            public static VisualStyleElement FillVertical
            {
                get
                {
                    if ((object)fillVertical == null)
                    {
                        fillVertical = VisualStyleElement.CreateElement("Progress", 6, 0);
                    }
                    return fillVertical;
                }
            }

        }

        /// <summary>
        /// Horizontal track, built from part 11.
        /// </summary>
        internal static class ProgressTracks
        {
            private static VisualStyleElement track;

            public static VisualStyleElement Track
            {
                get
                {
                    if ((object)track == null)
                    {
                        track = VisualStyleElement.CreateElement("Progress", 11, 0);
                    }
                    return track;
                }
            }
        }

        /// <summary>
        /// Vertical track, part 12, cached in its own field like the other progress elements.
        /// </summary>
        internal static class ProgressVerticalTracks {
            private static VisualStyleElement trackVertical;

            public static VisualStyleElement TrackVertical {
                get {
                    if ((trackVertical == null)) {
                        trackVertical = VisualStyleElement.CreateElement("Progress", 12, 0);
                    }
                    return trackVertical;
                }
            }
        }
    }
}
