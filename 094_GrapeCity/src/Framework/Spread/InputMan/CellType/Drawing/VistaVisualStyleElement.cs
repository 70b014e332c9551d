/*
 * Supplies VisualStyleElement objects for the theme parts the drawing code needs, grouped by
 * control into static nested classes. Each property takes one of two routes. It either forwards to
 * an element that the framework's own VisualStyleElement hierarchy already exposes, or it builds
 * one with VisualStyleElement.CreateElement from a theme class name, a part number and a state
 * number. A built element is stored in a private static field on first access, and the same
 * instance is returned afterwards. The nested classes share no state and need no call order, and
 * no property checks whether the active theme defines the element it returns.
 */
using System;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Drawing
{
    /// <summary>
    /// The class holds no state of its own; every element is reached through the static nested
    /// classes, so no instance is needed to use them.
    /// </summary>
    sealed class VistaVisualStyleElement
    {
        #region Constructor
        public VistaVisualStyleElement()
        {
        }
        #endregion

        #region
        internal static class TextBox
        {
            /// <summary>
            /// All four border elements use part 6 of the "Edit" class and differ only by state: 1
            /// for Normal, 2 for Hot, 3 for Focused and 4 for Disabled.
            /// </summary>
            internal static class Border
            {
                /// <summary>
                /// Each field stays null until its property is first read. The property then
                /// creates the element and keeps it for the rest of the process, so repeated
                /// painting does not allocate new elements.
                /// </summary>
                private static VisualStyleElement _normal;
                private static VisualStyleElement _hot;
                private static VisualStyleElement _focused;
                private static VisualStyleElement _disabled;
                public static VisualStyleElement Normal
                {
                    get
                    {
                        if (_normal == null)
                        {
                            // CreateElement only records the class name, part and state and does
                            // not consult the current theme, so an undefined combination shows up
                            // only when the element is tested or drawn.
                            _normal = VisualStyleElement.CreateElement("Edit", 6, 1);
                        }
                        return _normal;
                    }
                }
                public static VisualStyleElement Hot
                {
                    get
                    {
                        if (_hot == null)
                        {
                            _hot = VisualStyleElement.CreateElement("Edit", 6, 2);
                        }
                        return _hot;
                    }
                }
                /// <summary>
                /// This uses state 3, the theme's focused state, so a focused border is drawn apart
                /// from a hot one.
                /// </summary>
                public static VisualStyleElement Focused
                {
                    get
                    {
                        if (_focused == null)
                        {
                            _focused = VisualStyleElement.CreateElement("Edit", 6, 3);
                        }
                        return _focused;
                    }
                }
                public static VisualStyleElement Disabled
                {
                    get
                    {
                        if (_disabled == null)
                        {
                            // State 4 is used for a disabled border, the last of the four states
                            // in this part.
                            _disabled = VisualStyleElement.CreateElement("Edit", 6, 4);
                        }
                        return _disabled;
                    }
                }
            }
        }

        /// <summary>
        /// Mixes forwarding properties, for states the framework already defines, with elements
        /// built here for states it does not.
        /// </summary>
        internal static class ScrollBar
        {
            /// <summary>
            /// The sixteen properties combining Up, Down, Left or Right with Normal, Hot, Pressed
            /// or Disabled return the framework's ScrollBar.ArrowButton elements directly. The four
            /// Hover properties are built from part 1 of the "ScrollBar" class because the
            /// framework's ArrowButton class has no hover members.
            /// </summary>
            internal static class ArrowButton
            {
                /// <summary>
                /// Only the hover elements need fields here; the forwarded properties keep no copy
                /// in this class.
                /// </summary>
                private static VisualStyleElement _downHover;
                private static VisualStyleElement _leftHover;
                private static VisualStyleElement _rightHover;
                private static VisualStyleElement _upHover;
                public static VisualStyleElement DownDisabled
                {
                    get
                    {
                        // Reads the framework property on every call instead of caching it in this
                        // class.
                        return VisualStyleElement.ScrollBar.ArrowButton.DownDisabled;
                    }
                }
                public static VisualStyleElement DownHot
                {
                    get
                    {
                        return VisualStyleElement.ScrollBar.ArrowButton.DownHot;
                    }
                }
                public static VisualStyleElement DownNormal
                {
                    get
                    {
                        return VisualStyleElement.ScrollBar.ArrowButton.DownNormal;
                    }
                }
                public static VisualStyleElement DownPressed
                {
                    get
                    {
                        return VisualStyleElement.ScrollBar.ArrowButton.DownPressed;
                    }
                }
                /// <summary>
                /// The hover states are numbered in the order up 17, down 18, left 19, right 20.
                /// DownHover therefore uses 18 even though Down comes first in this class.
                /// </summary>
                public static VisualStyleElement DownHover
                {
                    get
                    {
                        if (_downHover == null)
                        {
                            // All four hover elements share part 1 and differ only in state.
                            _downHover = VisualStyleElement.CreateElement("ScrollBar", 1, 18);
                        }
                        return _downHover;
                    }
                }
                public static VisualStyleElement LeftDisabled
                {
                    get
                    {
                        return VisualStyleElement.ScrollBar.ArrowButton.LeftDisabled;
                    }
                }
                public static VisualStyleElement LeftHot
                {
                    get
                    {
                        return VisualStyleElement.ScrollBar.ArrowButton.LeftHot;
                    }
                }
                public static VisualStyleElement LeftNormal
                {
                    get
                    {
                        return VisualStyleElement.ScrollBar.ArrowButton.LeftNormal;
                    }
                }
                public static VisualStyleElement LeftPressed
                {
                    get
                    {
                        return VisualStyleElement.ScrollBar.ArrowButton.LeftPressed;
                    }
                }
                public static VisualStyleElement LeftHover
                {
                    get
                    {
                        if (_leftHover == null)
                        {
                            // State 19 is the left hover element, between down at 18 and right at
                            // 20.
                            _leftHover = VisualStyleElement.CreateElement("ScrollBar", 1, 19);
                        }
                        return _leftHover;
                    }
                }
                public static VisualStyleElement RightDisabled
                {
                    get
                    {
                        return VisualStyleElement.ScrollBar.ArrowButton.RightDisabled;
                    }
                }
                public static VisualStyleElement RightHot
                {
                    get
                    {
                        return VisualStyleElement.ScrollBar.ArrowButton.RightHot;
                    }
                }
                public static VisualStyleElement RightNormal
                {
                    get
                    {
                        return VisualStyleElement.ScrollBar.ArrowButton.RightNormal;
                    }
                }
                public static VisualStyleElement RightPressed
                {
                    get
                    {
                        return VisualStyleElement.ScrollBar.ArrowButton.RightPressed;
                    }
                }
                public static VisualStyleElement RightHover
                {
                    get
                    {
                        if (_rightHover == null)
                        {
                            // State 20 is the right hover element, the highest of the four hover
                            // states.
                            _rightHover = VisualStyleElement.CreateElement("ScrollBar", 1, 20);
                        }
                        return _rightHover;
                    }
                }
                public static VisualStyleElement UpDisabled
                {
                    get
                    {
                        return VisualStyleElement.ScrollBar.ArrowButton.UpDisabled;
                    }
                }
                public static VisualStyleElement UpHot
                {
                    get
                    {
                        return VisualStyleElement.ScrollBar.ArrowButton.UpHot;
                    }
                }
                public static VisualStyleElement UpNormal
                {
                    get
                    {
                        return VisualStyleElement.ScrollBar.ArrowButton.UpNormal;
                    }
                }
                public static VisualStyleElement UpPressed
                {
                    get
                    {
                        return VisualStyleElement.ScrollBar.ArrowButton.UpPressed;
                    }
                }
                public static VisualStyleElement UpHover
                {
                    get
                    {
                        if (_upHover == null)
                        {
                            // State 17 is the up hover element, the lowest of the four hover
                            // states.
                            _upHover = VisualStyleElement.CreateElement("ScrollBar", 1, 17);
                        }
                        return _upHover;
                    }
                }
            }

            /// <summary>
            /// Normal forwards to the framework element. Hot and Pressed are built from the class
            /// name and part number held in the two readonly fields, with states 2 and 3.
            /// </summary>
            internal static class GripperHorizontal
            {
                /// <summary>
                /// Part 8 is the horizontal gripper; GripperVertical uses part 9 with the same
                /// class name and states, so the two classes differ only in this number.
                /// </summary>
                private static readonly int _part = 8;
                private static readonly string _className = "SCROLLBAR";
                private static VisualStyleElement _hot;
                private static VisualStyleElement _pressed;
                public static VisualStyleElement Normal
                {
                    get
                    {
                        // The framework already exposes a normal gripper, so only the hot and
                        // pressed states are built below.
                        return VisualStyleElement.ScrollBar.GripperHorizontal.Normal;
                    }
                }
                public static VisualStyleElement Hot
                {
                    get
                    {
                        if (_hot == null)
                        {
                            // State 2 gives the hot gripper; the element is created once and then
                            // cached in _hot.
                            _hot = VisualStyleElement.CreateElement(_className, _part, 2);
                        }
                        return _hot;
                    }
                }
                public static VisualStyleElement Pressed
                {
                    get
                    {
                        if (_pressed == null)
                        {
                            // State 3 gives the pressed gripper and is cached in _pressed the same
                            // way.
                            _pressed = VisualStyleElement.CreateElement(_className, _part, 3);
                        }
                        return _pressed;
                    }
                }
            }

            internal static class GripperVertical
            {
                /// <summary>
                /// Part 9 of the same class; states 2 and 3 again give Hot and Pressed, as for the
                /// horizontal gripper.
                /// </summary>
                private static readonly int _part = 9;
                private static readonly string _className = "SCROLLBAR";
                private static VisualStyleElement _hover;
                private static VisualStyleElement _press;
                public static VisualStyleElement Normal
                {
                    get
                    {
                        return VisualStyleElement.ScrollBar.GripperVertical.Normal;
                    }
                }
                public static VisualStyleElement Hot
                {
                    get
                    {
                        if (_hover == null)
                        {
                            // Same state as the horizontal Hot property, but with part 9 read from
                            // _part, so this element is the vertical gripper's.
                            _hover = VisualStyleElement.CreateElement(_className, _part, 2);
                        }
                        return _hover;
                    }
                }
                public static VisualStyleElement Pressed
                {
                    get
                    {
                        if (_press == null)
                        {
                            _press = VisualStyleElement.CreateElement(_className, _part, 3);
                        }
                        return _press;
                    }
                }
            }
        }

        internal static class ToolTip
        {
            /// <summary>
            /// All six stems use part 6 of the "TOOLTIP" class. The up stems take states 1, 2 and 3
            /// from left to right, but the down stems run the other way: DownRight is 4, DownCenter
            /// 5 and DownLeft 6. A down state therefore cannot be found by adding 3 to the matching
            /// up state.
            /// </summary>
            internal static class BalloonStem
            {
                private static VisualStyleElement _upLeft;
                private static VisualStyleElement _upCenter;
                private static VisualStyleElement _upRight;
                private static VisualStyleElement _downLeft;
                private static VisualStyleElement _downCenter;
                private static VisualStyleElement _downRight;
                public static VisualStyleElement UpLeft
                {
                    get
                    {
                        if (_upLeft == null)
                        {
                            _upLeft = VisualStyleElement.CreateElement("TOOLTIP", 6, 1);
                        }
                        return _upLeft;
                    }
                }
                public static VisualStyleElement UpCenter
                {
                    get
                    {
                        if (_upCenter == null)
                        {
                            _upCenter = VisualStyleElement.CreateElement("TOOLTIP", 6, 2);
                        }
                        return _upCenter;
                    }
                }
                public static VisualStyleElement UpRight
                {
                    get
                    {
                        if (_upRight == null)
                        {
                            _upRight = VisualStyleElement.CreateElement("TOOLTIP", 6, 3);
                        }
                        return _upRight;
                    }
                }
                public static VisualStyleElement DownLeft
                {
                    get
                    {
                        if (_downLeft == null)
                        {
                            // DownLeft takes the highest state, 6, not 4.
                            _downLeft = VisualStyleElement.CreateElement("TOOLTIP", 6, 6);
                        }
                        return _downLeft;
                    }
                }
                public static VisualStyleElement DownCenter
                {
                    get
                    {
                        if (_downCenter == null)
                        {
                            _downCenter = VisualStyleElement.CreateElement("TOOLTIP", 6, 5);
                        }
                        return _downCenter;
                    }
                }
                public static VisualStyleElement DownRight
                {
                    get
                    {
                        if (_downRight == null)
                        {
                            // DownRight takes state 4, directly after UpRight's 3.
                            _downRight = VisualStyleElement.CreateElement("TOOLTIP", 6, 4);
                        }
                        return _downRight;
                    }
                }
            }
        }

        /// <summary>
        /// Three element groups from the "ComboBox" class, each with Normal, Hot, Pressed and
        /// Disabled states numbered 1 to 4. Only the part number differs: 5 for the read-only text
        /// box, 7 for the left drop-down button and 6 for the right one.
        /// </summary>
        internal static class ComboBox
        {
            internal static class ReadOnlyTextbox
            {
                private static VisualStyleElement _normal;
                private static VisualStyleElement _hot;
                private static VisualStyleElement _pressed;
                private static VisualStyleElement _disabled;
                public static VisualStyleElement Normal
                {
                    get
                    {
                        if (_normal == null)
                        {
                            // Part 5 is used for every read-only text box state; only the last
                            // argument changes from property to property.
                            _normal = VisualStyleElement.CreateElement("ComboBox", 5, 1);
                        }
                        return _normal;
                    }
                }
                public static VisualStyleElement Hot
                {
                    get
                    {
                        if (_hot == null)
                        {
                            _hot = VisualStyleElement.CreateElement("ComboBox", 5, 2);
                        }
                        return _hot;
                    }
                }
                public static VisualStyleElement Pressed
                {
                    get
                    {
                        if (_pressed == null)
                        {
                            _pressed = VisualStyleElement.CreateElement("ComboBox", 5, 3);
                        }
                        return _pressed;
                    }
                }
                public static VisualStyleElement Disabled
                {
                    get
                    {
                        if (_disabled == null)
                        {
                            _disabled = VisualStyleElement.CreateElement("ComboBox", 5, 4);
                        }
                        return _disabled;
                    }
                }
            }

            /// <summary>
            /// Uses part 7, one above DropDownButtonRight's part 6 although it comes first in this
            /// class.
            /// </summary>
            internal static class DropDownButtonLeft
            {
                private static VisualStyleElement _normal;
                private static VisualStyleElement _hot;
                private static VisualStyleElement _pressed;
                private static VisualStyleElement _disabled;
                public static VisualStyleElement Normal
                {
                    get
                    {
                        if (_normal == null)
                        {
                            // Part 7 with state 1; the other three properties keep part 7 and step
                            // the state up to 4.
                            _normal = VisualStyleElement.CreateElement("ComboBox", 7, 1);
                        }
                        return _normal;
                    }
                }
                public static VisualStyleElement Hot
                {
                    get
                    {
                        if (_hot == null)
                        {
                            _hot = VisualStyleElement.CreateElement("ComboBox", 7, 2);
                        }
                        return _hot;
                    }
                }
                public static VisualStyleElement Pressed
                {
                    get
                    {
                        if (_pressed == null)
                        {
                            _pressed = VisualStyleElement.CreateElement("ComboBox", 7, 3);
                        }
                        return _pressed;
                    }
                }
                public static VisualStyleElement Disabled
                {
                    get
                    {
                        if (_disabled == null)
                        {
                            _disabled = VisualStyleElement.CreateElement("ComboBox", 7, 4);
                        }
                        return _disabled;
                    }
                }
            }

            internal static class DropDownButtonRight
            {
                private static VisualStyleElement _normal;
                private static VisualStyleElement _hot;
                private static VisualStyleElement _pressed;
                private static VisualStyleElement _disabled;
                public static VisualStyleElement Normal
                {
                    get
                    {
                        if (_normal == null)
                        {
                            // Part 6 with state 1; Hot, Pressed and Disabled follow as states 2, 3
                            // and 4 of the same part.
                            _normal = VisualStyleElement.CreateElement("ComboBox", 6, 1);
                        }
                        return _normal;
                    }
                }
                public static VisualStyleElement Hot
                {
                    get
                    {
                        if (_hot == null)
                        {
                            _hot = VisualStyleElement.CreateElement("ComboBox", 6, 2);
                        }
                        return _hot;
                    }
                }
                public static VisualStyleElement Pressed
                {
                    get
                    {
                        if (_pressed == null)
                        {
                            _pressed = VisualStyleElement.CreateElement("ComboBox", 6, 3);
                        }
                        return _pressed;
                    }
                }
                public static VisualStyleElement Disabled
                {
                    get
                    {
                        if (_disabled == null)
                        {
                            _disabled = VisualStyleElement.CreateElement("ComboBox", 6, 4);
                        }
                        return _disabled;
                    }
                }
            }
        }

        /// <summary>
        /// Uses part 3 of the "DatePicker" class, with the same four-state numbering from 1 to 4 as
        /// the combo box groups.
        /// </summary>
        internal static class DateTimePicker
        {
            internal static class DropDownButton
            {
                private static VisualStyleElement _normal;
                private static VisualStyleElement _hot;
                private static VisualStyleElement _pressed;
                private static VisualStyleElement _disabled;
                public static VisualStyleElement Normal
                {
                    get
                    {
                        if (_normal == null)
                        {
                            // State 1 is the normal drop-down button; the cached instance is
                            // returned on later reads.
                            _normal = VisualStyleElement.CreateElement("DatePicker", 3, 1);
                        }
                        return _normal;
                    }
                }
                public static VisualStyleElement Hot
                {
                    get
                    {
                        if (_hot == null)
                        {
                            _hot = VisualStyleElement.CreateElement("DatePicker", 3, 2);
                        }
                        return _hot;
                    }
                }
                public static VisualStyleElement Pressed
                {
                    get
                    {
                        if (_pressed == null)
                        {
                            _pressed = VisualStyleElement.CreateElement("DatePicker", 3, 3);
                        }
                        return _pressed;
                    }
                }
                public static VisualStyleElement Disabled
                {
                    get
                    {
                        if (_disabled == null)
                        {
                            // State 4 is the disabled button, last of the four.
                            _disabled = VisualStyleElement.CreateElement("DatePicker", 3, 4);
                        }
                        return _disabled;
                    }
                }
            }
        }

        /// <summary>
        /// Six single-element classes, all from the "Progress" class and all created with state 0.
        /// Only the part number tells them apart: 5 and 6 for the horizontal and vertical fill
        /// chunk, 8 and 10 for the move overlay, 11 and 12 for the transparent bar.
        /// </summary>
        internal static class ProgressBar
        {
            /// <summary>
            /// Each progress class exposes only Normal, so one cached field is enough.
            /// </summary>
            internal static class MoveOverlay
            {
                private static VisualStyleElement _normal;
                public static VisualStyleElement Normal
                {
                    get
                    {
                        if (_normal == null)
                        {
                            // Part 8 with state 0, as for every element in ProgressBar.
                            _normal = VisualStyleElement.CreateElement("Progress", 8, 0);
                        }
                        return _normal;
                    }
                }
            }

            internal static class MoveOverlayVertical
            {
                private static VisualStyleElement _normal;
                public static VisualStyleElement Normal
                {
                    get
                    {
                        if (_normal == null)
                        {
                            // Part 10 rather than 9, so the vertical move overlay does not follow
                            // the part-plus-one pairing seen in the fill chunk and transparent bar
                            // classes.
                            _normal = VisualStyleElement.CreateElement("Progress", 10, 0);
                        }
                        return _normal;
                    }
                }
            }

            internal static class FillChunk
            {
                private static VisualStyleElement _normal;
                public static VisualStyleElement Normal
                {
                    get
                    {
                        if (_normal == null)
                        {
                            // Part 5 is the horizontal fill chunk; its vertical counterpart below
                            // uses part 6.
                            _normal = VisualStyleElement.CreateElement("Progress", 5, 0);
                        }
                        return _normal;
                    }
                }
            }

            internal static class FillChunkVertical
            {
                private static VisualStyleElement _normal;
                public static VisualStyleElement Normal
                {
                    get
                    {
                        if (_normal == null)
                        {
                            // Part 6 with state 0, one above the horizontal fill chunk's part.
                            _normal = VisualStyleElement.CreateElement("Progress", 6, 0);
                        }
                        return _normal;
                    }
                }
            }

            internal static class TransparentBar
            {
                private static VisualStyleElement _normal;
                public static VisualStyleElement Normal
                {
                    get
                    {
                        if (_normal == null)
                        {
                            // Part 11 is the horizontal transparent bar; the vertical one uses 12.
                            _normal = VisualStyleElement.CreateElement("Progress", 11, 0);
                        }
                        return _normal;
                    }
                }
            }

            internal static class TransparentBarVertical
            {
                private static VisualStyleElement _normal;
                public static VisualStyleElement Normal
                {
                    get
                    {
                        if (_normal == null)
                        {
                            // Part 12 with state 0, the highest progress part requested in this
                            // class.
                            _normal = VisualStyleElement.CreateElement("Progress", 12, 0);
                        }
                        return _normal;
                    }
                }
            }
        }
        #endregion
    }
}
