using System;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders;
using GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls;

namespace GrapeCity.Win.Views
{
    using PaintEventArgs = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.PaintEventArgs;

    /// <summary>
    /// The border around an input editor (and around drop-down lists): the framework's normal
    /// border with a colour of its own for the single-line style, and an "active" state that the
    /// owner sets while its editor is focused so the border shows hot.
    /// </summary>
    internal class ControlBorder : NormalBorder
    {
        private Color _singleBorderColor = SystemColors.WindowFrame;
        private bool _isActivedState;

        /// <summary>The colour of a FixedSingle border.</summary>
        public virtual Color SingleBorderColor
        {
            get { return _singleBorderColor; }
            set
            {
                if (_singleBorderColor != value)
                {
                    _singleBorderColor = value;
                    Refresh();
                }
            }
        }

        /// <summary>Whether the owner counts as active (focused), which draws the border hot.</summary>
        public bool IsActivedState
        {
            get { return _isActivedState; }
            set
            {
                if (_isActivedState != value)
                {
                    _isActivedState = value;
                    Refresh();
                }
            }
        }

        /// <summary>The state the border is drawn in.</summary>
        internal ComponentState InternalBorderState
        {
            get { return GetBorderState(); }
        }

        protected override ComponentState GetBorderState()
        {
            ComponentState state = base.GetBorderState();
            if (_isActivedState && Enabled)
                state |= ComponentState.Hot;
            return state;
        }

        protected override Color GetRenderedForeColor()
        {
            return BorderStyle == BorderStyle.FixedSingle ? _singleBorderColor : base.GetRenderedForeColor();
        }
    }
}
