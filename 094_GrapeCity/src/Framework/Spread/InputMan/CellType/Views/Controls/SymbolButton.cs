/*
 * A push button that paints a themed face and then a glyph, chosen by Symbol and SymbolDirection,
 * inside the face's content area in the foreground color. Painting converts the inherited button
 * state into a component state that drives both the button renderer and the symbol renderer. It
 * can also nudge the glyph by one pixel while the button is pressed. Property setters only
 * repaint, and the accessible object reports the control as a push button.
 */
using System.Drawing;
using System.Windows.Forms;

using GrapeCity.Framework.Spread.InputMan.CellType.Drawing;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Themes;

using PaintEventArgs = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.PaintEventArgs;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls
{
    internal class SymbolButton : ButtonBase
    {
        #region Fields

        /// <summary>
        /// The default constructor sets None and Left; _useContentOffset starts false in both
        /// constructors.
        /// </summary>
        private Symbols _symbol;
        private SymbolDirection _symbolDirection;
        private bool _useContentOffset;

        #endregion

        #region Methods

        protected override AccessibleObject CreateAccessibleInstance()
        {
            return new SymbolButtonAccessibleObject(this);
        }

        #endregion

        #region Constructors

        public SymbolButton()
        {
            _symbol = Symbols.None;
            _symbolDirection = SymbolDirection.Left;
        }

        public SymbolButton(Symbols symbol, SymbolDirection symbolDirection)
        {
            _symbol = symbol;
            _symbolDirection = symbolDirection;
        }

        #endregion

        #region Properties

        /// <summary>
        /// When true, the glyph shifts one pixel right and down while the button is pressed.
        /// </summary>
        public virtual bool UseContentOffset
        {
            get
            {
                return _useContentOffset;
            }
            set
            {
                if (_useContentOffset != value)
                {
                    _useContentOffset = value;
                    Refresh();
                }
            }
        }

        public virtual Symbols Symbol
        {
            get
            {
                return _symbol;
            }
            set
            {
                if (_symbol != value)
                {
                    _symbol = value;
                    Refresh();
                }
            }
        }

        public virtual SymbolDirection SymbolDirection
        {
            get
            {
                return _symbolDirection;
            }
            set
            {
                if (_symbolDirection != value)
                {
                    _symbolDirection = value;
                    Refresh();
                }
            }
        }

        #endregion

        #region Event Handlers

        protected override void OnPaintControl(PaintEventArgs e)
        {
            // The state is computed once and shared by ButtonRender and SymbolRender, so the face
            // and the glyph show the same state.
            ComponentState state = ConvertToComponentState(ButtonState);
            Theme theme = UITheme.CreateTheme(this);

            // draw button
            Rectangle bounds = ClientRectangle;

            ButtonRender buttonRender = new ButtonRender(theme, state, Focused, false);
            // Padding is set before both Draw and BoundsComponentToContent, so both calls see it.
            buttonRender.Padding = Padding;
            buttonRender.Draw(e.Context.GdiplusGraphics, bounds);

            // From here on, bounds is the content area the renderer places inside the button face.
            bounds = buttonRender.BoundsComponentToContent(bounds);

            // draw background image
            ImageRender.Draw(e.Context.GdiplusGraphics, BackgroundImage, bounds, BackgroundImageLayout);

            // A flag test, since state can carry other bits alongside Pressed. The offset is
            // applied after the background image is drawn, so only the symbol moves.
            if ((state & ComponentState.Pressed) == ComponentState.Pressed && UseContentOffset)
            {
                bounds.Offset(1, 1);
            }

            // When ComponentRender.IsValidBounds rejects the content area, painting stops after
            // the face and image.
            if (!ComponentRender.IsValidBounds(bounds))
            {
                return;
            }

            SymbolRender symbolRender = new SymbolRender(theme, state, Symbol, SymbolDirection);
            symbolRender.Draw(e.Context.GdiplusGraphics, bounds, GetRenderedForeColor());
        }

        #endregion

        /// <summary>
        /// Reports the button with the PushButton role and a default action named "Press".
        /// </summary>
        internal class SymbolButtonAccessibleObject : ButtonBaseAccessibleObject
        {
            public SymbolButtonAccessibleObject(SymbolButton owner)
                : base(owner)
            {
            }

            public override AccessibleRole Role
            {
                get
                {
                    return AccessibleRole.PushButton;
                }
            }

            public override string DefaultAction
            {
                get
                {
                    return "Press";
                }
            }
        }
    }
}
