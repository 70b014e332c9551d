/*
 * Declares the rendering contract for themed UI parts and the element objects that describe them.
 * A caller builds a ThemeElement subclass carrying what is needed to paint one part, such as its
 * state, direction, orientation, check state or padding, and hands it to a Theme's Draw,
 * GetEdgesSize or GetPreferredSize along with bounds or a proposed size. Nested element classes
 * name the sub-parts of a larger control, such as a scroll bar's arrows and thumb or a progress
 * bar's chunks. Element values are fixed at construction except the scroll bar
 * GripperThemeElement.State and PaneThemeElement.ShouldDrawRightEdge, which have setters.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls;
using CaptionButton = System.Windows.Forms.CaptionButton;
namespace GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Themes
{
    internal abstract class Theme
    {
        protected Theme()
        {
        }

        public abstract bool IsSupported { get; }

        /// <summary>
        /// Paints the element inside bounds; per-call data travels in the element, and the base
        /// class holds no fields, so one theme object can draw any number of elements.
        /// </summary>
        public abstract void Draw(Graphics graphics, ThemeElement element, Rectangle bounds);
        /// <summary>
        /// Returns the thickness of each side of the element's border as a Padding, from which a
        /// caller can derive the inner area of bounds.
        /// </summary>
        public abstract Padding GetEdgesSize(ThemeElement element, Rectangle bounds);
        public abstract Size GetPreferredSize(ThemeElement element, Size proposedSize);

        /// <summary>
        /// Every read constructs a new ClassicTheme, so two reads never return the same object;
        /// keep a reference when one instance is wanted.
        /// </summary>
        public static Theme Default
        {
            get
            {
                return new ClassicTheme();
            }
        }

        /// <summary>
        /// Reduces a flag combination to the single state of highest priority: Disabled, then
        /// Focused, Pressed, Hot and Hover, else Normal. So Pressed | Hot | Focused gives Focused,
        /// Hot | Hover gives Hot, and no matching flag gives Normal.
        /// </summary>
        public static ThemeState NormalizeThemeState(ThemeState state)
        {
            if ((state & ThemeState.Disabled) == ThemeState.Disabled)
            {
                return ThemeState.Disabled;
            }
            if ((state & ThemeState.Focused) == ThemeState.Focused)
            {
                return ThemeState.Focused;
            }
            if ((state & ThemeState.Pressed) == ThemeState.Pressed)
            {
                return ThemeState.Pressed;
            }
            if ((state & ThemeState.Hot) == ThemeState.Hot)
            {
                return ThemeState.Hot;
            }
            if ((state & ThemeState.Hover) == ThemeState.Hover)
            {
                return ThemeState.Hover;
            }
            return ThemeState.Normal;
        }
    }
    /// <summary>
    /// Common base with no members; it marks a type as something a Theme can be asked to draw, and
    /// the protected constructor limits creation to subclasses.
    /// </summary>
    internal abstract class ThemeElement
    {
        protected ThemeElement()
        {
        }
    }
    /// <summary>
    /// Base for parts whose look depends on one ThemeState, set once in the constructor and read
    /// through State.
    /// </summary>
    internal abstract class ButtonThemeElement : ThemeElement
    {
        private ThemeState _state;

        public ButtonThemeElement(ThemeState state)
        {
            _state = state;
        }

        public ThemeState State
        {
            get
            {
                return _state;
            }
        }
    }
    /// <summary>
    /// Push button that also records an IsDefault flag alongside its state.
    /// </summary>
    internal class PushButtonThemeElement : ButtonThemeElement
    {
        private bool _isDefault;

        public PushButtonThemeElement(ThemeState state, bool isDefault)
            : base(state)
        {
            _isDefault = isDefault;
        }

        public bool IsDefault
        {
            get
            {
                return _isDefault;
            }
        }
    }
    /// <summary>
    /// Button with both the default flag and a WinForms CheckState, which allows Checked, Unchecked
    /// and Indeterminate.
    /// </summary>
    internal class CheckButtonThemeElement : ButtonThemeElement
    {
        private bool _isDefault;
        private CheckState _checkState;

        public CheckButtonThemeElement(ThemeState state, bool isDefault, CheckState checkState)
            : base(state)
        {
            _isDefault = isDefault;
            _checkState = checkState;
        }

        public CheckState CheckState
        {
            get
            {
                return _checkState;
            }
        }
        public bool IsDefault
        {
            get
            {
                return _isDefault;
            }
        }
    }
    internal class CommandButtonThemeElement : ButtonThemeElement
    {
        public CommandButtonThemeElement(ThemeState state)
            : base(state)
        {
        }
    }
    /// <summary>
    /// Check box carrying a three-valued CheckState; unlike the check button it has no default
    /// flag.
    /// </summary>
    internal class CheckBoxThemeElement : ButtonThemeElement
    {
        private CheckState _checkState;

        public CheckBoxThemeElement(ThemeState state, CheckState checkState)
            : base(state)
        {
            _checkState = checkState;
        }

        public CheckState CheckState
        {
            get
            {
                return _checkState;
            }
        }
    }

    /// <summary>
    /// Radio button state is a plain bool, as it carries no indeterminate value.
    /// </summary>
    internal class RadioButtonThemeElement : ButtonThemeElement
    {
        private bool _checked;

        public RadioButtonThemeElement(ThemeState state, bool isChecked)
            : base(state)
        {
            _checked = isChecked;
        }

        public bool Checked
        {
            get
            {
                return _checked;
            }

        }
    }
    /// <summary>
    /// Header cell described by state and direction; the nested sort arrow is a separate element
    /// with its own state and direction, and creating one needs no header instance.
    /// </summary>
    internal class HeaderThemeElement : ThemeElement
    {
        internal class SortArrowThemeElement : ThemeElement
        {
            private ThemeState _state;
            private ThemeDirection _direction;

            public SortArrowThemeElement(ThemeState state, ThemeDirection direction)
            {
                _state = state;
                _direction = direction;
            }

            public ThemeState State
            {
                get
                {
                    return _state;
                }
            }

            public ThemeDirection Direction
            {
                get
                {
                    return _direction;
                }
            }
        }

        private ThemeState _state;
        private ThemeDirection _direction;

        public HeaderThemeElement(ThemeState state, ThemeDirection direction)
        {
            _state = state;
            _direction = direction;
        }

        public ThemeState State
        {
            get
            {
                return _state;
            }
        }

        public ThemeDirection Direction
        {
            get
            {
                return _direction;
            }
        }
    }
    /// <summary>
    /// Describes a glyph by Symbols value, facing direction and state, plus an optional colour.
    /// </summary>
    internal class SymbolThemeElement : ThemeElement
    {
        private ThemeState _state;
        private Symbols _symbol;
        private Color _color;
        private SymbolDirection _direction;

        /// <summary>
        /// Passes Color.Empty, which IsEmpty tells apart from any colour given explicitly.
        /// </summary>
        public SymbolThemeElement(ThemeState state, Symbols symbol, SymbolDirection direction)
            : this(state, symbol, direction, Color.Empty)
        {
        }

        public SymbolThemeElement(ThemeState state, Symbols symbol, SymbolDirection direction, Color color)
        {
            _state = state;
            _symbol = symbol;
            _direction = direction;
            _color = color;
        }

        public ThemeState State
        {
            get
            {
                return _state;
            }
        }

        public Symbols Symbol
        {
            get
            {
                return _symbol;
            }
        }

        public SymbolDirection Direction
        {
            get
            {
                return _direction;
            }
        }

        public Color Color
        {
            get
            {
                return _color;
            }
        }

    }
    /// <summary>
    /// Groups the scroll bar part elements as nested classes; the outer class carries no data.
    /// Arrow, thumb and both track parts derive from ButtonThemeElement and so carry a ThemeState;
    /// the gripper keeps its own settable state and the size box carries only a direction.
    /// </summary>
    internal class ScrollBarThemeElement : ThemeElement
    {
        public ScrollBarThemeElement()
        {
        }

        internal class ArrowButtonThemeElement : ButtonThemeElement
        {
            private ThemeDirection _direction;

            public ArrowButtonThemeElement(ThemeState state, ThemeDirection direction)
                : base(state)
            {
                _direction = direction;
            }

            public ThemeDirection Direction
            {
                get
                {
                    return _direction;
                }
            }
        }

        internal class ThumbButtonThemeElement : ButtonThemeElement
        {
            private ThemeOrientation _orientation;

            public ThumbButtonThemeElement(ThemeState state, ThemeOrientation orientation)
                : base(state)
            {
                _orientation = orientation;
            }

            public ThemeOrientation Orientation
            {
                get
                {
                    return _orientation;
                }
            }
        }

        internal class GripperThemeElement : ThemeElement
        {
            private ThemeState _state;
            private ThemeOrientation _orientation;

            /// <summary>
            /// Leaves State at the enum's default value until it is set through the property.
            /// </summary>
            public GripperThemeElement(ThemeOrientation orientation)
            {
                _orientation = orientation;
            }

            public GripperThemeElement(ThemeOrientation orientation, ThemeState state)
            {
                _orientation = orientation;
                _state = state;
            }
            public ThemeState State
            {
                get
                {
                    return _state;
                }
                set
                {
                    _state = value;
                }
            }
            public ThemeOrientation Orientation
            {
                get
                {
                    return _orientation;
                }
            }
        }

        /// <summary>
        /// Lower and upper tracks are separate elements, each with its own state and orientation.
        /// </summary>
        internal class LowerTrackThemeElement : ButtonThemeElement
        {
            private ThemeOrientation _orientation;

            public LowerTrackThemeElement(ThemeState state, ThemeOrientation orientation)
                : base(state)
            {
                _orientation = orientation;
            }

            public ThemeOrientation Orientation
            {
                get
                {
                    return _orientation;
                }
            }
        }

        internal class UpperTrackThemeElement : ButtonThemeElement
        {
            private ThemeOrientation _orientation;

            public UpperTrackThemeElement(ThemeState state, ThemeOrientation orientation)
                : base(state)
            {
                _orientation = orientation;
            }

            public ThemeOrientation Orientation
            {
                get
                {
                    return _orientation;
                }
            }
        }

        /// <summary>
        /// Not a ButtonThemeElement, so it has no state; only its direction varies.
        /// </summary>
        internal class SizeBoxThemeElement : ThemeElement
        {
            private ThemeDirection _direction;

            public SizeBoxThemeElement(ThemeDirection direction)
            {
                _direction = direction;
            }

            public ThemeDirection Direction
            {
                get
                {
                    return _direction;
                }
            }
        }
    }
    /// <summary>
    /// Describes the progress bar frame by state and orientation; the nested chunk element
    /// describes the filled part, drawn as Blocks or Continuous.
    /// </summary>
    internal class ProgressBarThemeElement : ThemeElement
    {
        internal enum ChunkStyle
        {
            Blocks,
            Continuous
        }
        internal enum ChunkSizeMode
        {
            Auto,
            Fixed,
            RelativeToAvailableSpace
        }
        internal class ChunkThemeElement : ThemeElement
        {
            private ThemeState _state;
            private ThemeDirection _direction;
            private ChunkStyle _style;
            private ChunkSizeMode _sizeMode;
            private int _chunkSize = 6;
            private int _chunkSpaceSize = 2;
            /// <summary>
            /// Shorthand that picks Auto sizing with chunk size 6 and gap 2, the same values the
            /// field initializers hold; both constructors end up assigning every field.
            /// </summary>
            public ChunkThemeElement(ThemeState state, ThemeDirection direction, ChunkStyle style)
                : this(state, direction, style, ChunkSizeMode.Auto, 6, 2)
            {
            }
            public ChunkThemeElement(ThemeState state, ThemeDirection direction, ChunkStyle style, ChunkSizeMode mode, int chunkSize, int chunkSpaceSize)
            {
                _state = state;
                _direction = direction;
                _style = style;
                _sizeMode = mode;
                _chunkSize = chunkSize;
                _chunkSpaceSize = chunkSpaceSize;
            }
            public ThemeState State
            {
                get
                {
                    return _state;
                }
            }

            public ThemeDirection Direction
            {
                get
                {
                    return _direction;
                }
            }

            public ChunkStyle Style
            {
                get
                {
                    return _style;
                }
            }
            public ChunkSizeMode SizeMode
            {
                get
                {
                    return _sizeMode;
                }
            }

            public int ChunkSize
            {
                get
                {
                    return _chunkSize;
                }
            }

            public int ChunkSpaceSize
            {
                get { return _chunkSpaceSize; }
            }
        }

        private ThemeState _state;
        private ThemeOrientation _orientation;

        public ProgressBarThemeElement(ThemeState state, ThemeOrientation orientation)
        {
            _state = state;
            _orientation = orientation;
        }


        public ThemeState State
        {
            get
            {
                return _state;
            }
        }


        public ThemeOrientation Orientation
        {
            get
            {
                return _orientation;
            }
        }
    }
    /// <summary>
    /// Container of status bar part elements with no data of its own; only the pane part carries a
    /// setting.
    /// </summary>
    internal class StatusBarThemeElement : ThemeElement
    {

        internal class GripperPaneThemeElement : ThemeElement
        {
            public GripperPaneThemeElement()
            {
            }
        }

        internal class PaneThemeElement : ThemeElement
        {
            public PaneThemeElement()
            {
            }
            /// <summary>
            /// Defaults to true, so a pane draws its right edge unless a caller turns it off.
            /// </summary>
            private bool _drawRightEdge = true;

            public bool ShouldDrawRightEdge
            {
                get { return _drawRightEdge; }
                set { _drawRightEdge = value; }
            }
        }

        internal class GripperThemeElement : ThemeElement
        {
            public GripperThemeElement()
            {
            }
        }

        public StatusBarThemeElement()
        {
        }
    }
    /// <summary>
    /// Holds the spin button element; the outer class has no data.
    /// </summary>
    internal class SpinThemeElement : ThemeElement
    {
        internal class SpinButtonThemeElement : ButtonThemeElement
        {
            private SpinButtonAlign _align;
            private ThemeDirection _direction;
            /// <summary>
            /// Stays Padding.Empty when the three-argument constructor is used; only the
            /// four-argument one sets it.
            /// </summary>
            private Padding _padding = Padding.Empty;
            public SpinButtonThemeElement(ThemeState state, ThemeDirection direction, SpinButtonAlign align)
                : base(state)
            {
                _direction = direction;
                _align = align;
            }
            public SpinButtonThemeElement(ThemeState state, ThemeDirection direction, SpinButtonAlign align, Padding padding)
                : base(state)
            {
                _direction = direction;
                _align = align;
                _padding = padding;
            }
            public SpinButtonAlign Align
            {
                get
                {
                    return _align;
                }
            }
            public ThemeDirection Direction
            {
                get
                {
                    return _direction;
                }
            }
            public Padding Padding
            {
                get { return _padding; }
            }
        }

        public SpinThemeElement()
        {
        }
    }
    /// <summary>
    /// Title-bar style button identified by a WinForms CaptionButton value, such as Close or
    /// Minimize, together with its state.
    /// </summary>
    internal class CaptionButtonThemeElement : ButtonThemeElement
    {
        private CaptionButton _buttonType;

        public CaptionButtonThemeElement(CaptionButton buttonType, ThemeState state)
            : base(state)
        {
            _buttonType = buttonType;
        }

        public CaptionButton ButtonType
        {
            get
            {
                return _buttonType;
            }
        }
    }
    /// <summary>
    /// The constructors chain toward the five-argument one: the two-argument form means no Vista
    /// style and right-aligned layout, and omitted padding is Padding.Empty.
    /// </summary>
    internal class DropDownButtonThemeElement : ButtonThemeElement
    {
        private ThemeDirection _direction;
        private bool _useVistaVisualStyle;
        private bool _rightAlignLayout;

        public DropDownButtonThemeElement(ThemeState state, ThemeDirection direction)
            : this(state, direction, false, true)
        {
        }

        public DropDownButtonThemeElement(ThemeState state, ThemeDirection direction, bool useVistaVisualStyle, bool rightAlignLayout)
            : this(state, direction, useVistaVisualStyle, rightAlignLayout, Padding.Empty)
        {
        }
        /// <summary>
        /// Declared between constructors but initialised before any constructor body runs; every
        /// chain still ends in the five-argument constructor, which overwrites it.
        /// </summary>
        private Padding _padding = Padding.Empty;
        public DropDownButtonThemeElement(ThemeState state, ThemeDirection direction, bool useVistaVisualStyle, bool rightAlignLayout, Padding padding)
            : base(state)
        {
            _direction = direction;
            _useVistaVisualStyle = useVistaVisualStyle;
            _rightAlignLayout = rightAlignLayout;
            _padding = padding;
        }


        public ThemeDirection Direction
        {
            get
            {
                return _direction;
            }
        }

        public bool UseVistaVisualStyle
        {
            get
            {
                return _useVistaVisualStyle;
            }
        }

        public bool RightAlignLayout
        {
            get { return _rightAlignLayout; }
        }

        public Padding Padding
        {
            get { return _padding; }
        }
    }
    /// <summary>
    /// Border described by state plus two flags; the shorter constructors default to no Vista style
    /// and ClipContent true.
    /// </summary>
    internal class BorderThemeElement : ThemeElement
    {
        private ThemeState _state;
        private bool _useVistaVisualStyle;
        private bool _clipContent;

        public BorderThemeElement(ThemeState state)
            : this(state, false, true)
        {
        }

        public BorderThemeElement(ThemeState state, bool useVistaVisualStyle)
            : this(state, useVistaVisualStyle, true)
        {
        }

        public BorderThemeElement(ThemeState state, bool useVistaVisualStyle, bool clipContent)
        {
            _state = state;
            _useVistaVisualStyle = useVistaVisualStyle;
            _clipContent = clipContent;
        }

        public ThemeState State
        {
            get
            {
                return _state;
            }
        }

        public bool UseVistaVisualStyle
        {
            get
            {
                return _useVistaVisualStyle;
            }
        }

        public bool ClipContent
        {
            get
            {
                return _clipContent;
            }
        }
    }
}
