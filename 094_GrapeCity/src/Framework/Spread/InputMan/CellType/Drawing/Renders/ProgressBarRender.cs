/*
 * Draws a progress bar frame and its filled chunk through a Theme. The theme orientation comes
 * from FillDirection: LeftToRight and RightToLeft give Horizontal, and any other value gives
 * Vertical. BoundsComponentToContent and BoundsContentToComponent shrink or grow a rectangle by
 * the theme's edge padding to move between the outer frame and the fill area. The nested
 * ChunkRender holds a back-reference to its owning bar and reads the owner's FillDirection and,
 * when it has no theme of its own, the owner's Theme.
 */
namespace GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders
{
    using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Themes;
    using System.Drawing;
    using System.Runtime.CompilerServices;
    using System.Windows.Forms;

    internal class ProgressBarRender : ContentComponentRender
    {
        /// <summary>
        /// Selects both the frame orientation here and the chunk's theme direction in
        /// ChunkRender.Draw, so changing it changes both at the next draw.
        /// </summary>
        public ProgressBarFillDirection FillDirection;
        /// <summary>
        /// Created with the parameterless ChunkRender constructor, which does not set Owner, so
        /// both bar constructors assign Owner right after field initialisation.
        /// </summary>
        public ProgressBarRender.ChunkRender Chunk = new ProgressBarRender.ChunkRender();

        public ProgressBarRender()
        {
            this.Chunk.Owner = this;
        }

        public ProgressBarRender(Theme theme, ComponentState state, ProgressBarFillDirection fillDirection)
        {
            base.Theme = theme;
            base.State = state;
            this.FillDirection = fillDirection;
            this.Chunk.Owner = this;
        }

        public override Rectangle BoundsComponentToContent(Rectangle bounds)
        {
            // The padding is measured on the rectangle passed in, which here is the outer bounds,
            // and is then removed from every side to leave the fill area.
            Padding edgesSize = base.Theme.GetEdgesSize(new ProgressBarThemeElement((ThemeState) base.State, ((this.FillDirection == ProgressBarFillDirection.LeftToRight) || (this.FillDirection == ProgressBarFillDirection.RightToLeft)) ? ThemeOrientation.Horizontal : ThemeOrientation.Vertical), bounds);
            return Alignmentor.DeflateRectangle(bounds, edgesSize);
        }

        public override Rectangle BoundsContentToComponent(Rectangle bounds)
        {
            // Here the padding is measured on the content rectangle before being added back, so if
            // the theme's edge size depends on the rectangle, a round trip through both methods
            // need not return the starting bounds.
            Padding edgesSize = base.Theme.GetEdgesSize(new ProgressBarThemeElement((ThemeState) base.State, ((this.FillDirection == ProgressBarFillDirection.LeftToRight) || (this.FillDirection == ProgressBarFillDirection.RightToLeft)) ? ThemeOrientation.Horizontal : ThemeOrientation.Vertical), bounds);
            return Alignmentor.InflateRectangle(bounds, edgesSize);
        }

        public override void Draw(Graphics graphics, Rectangle bounds)
        {
            base.Theme.Draw(graphics, new ProgressBarThemeElement((ThemeState) base.State, (this.FillDirection == ProgressBarFillDirection.LeftToRight) || (this.FillDirection == ProgressBarFillDirection.RightToLeft) ? ThemeOrientation.Horizontal : ThemeOrientation.Vertical), bounds);
        }

        /// <summary>
        /// Draws only the filled portion; the caller picks the bounds, so the chunk's extent is
        /// decided outside this class.
        /// </summary>
        internal class ChunkRender : ComponentRender
        {
            public ProgressBarRender.ChunkStyle Style;
            public ProgressBarRender Owner;
            public ProgressBarRender.ChunkSizeMode SizeMode;
            /// <summary>
            /// The default chunk length is 6 passed through DpiHelper.ScaleX, while the gap default
            /// of 2 below is used unscaled.
            /// </summary>
            public int ChunkSize = GrapeCity.Framework.Spread.InputMan.CellType.Views.DpiHelper.ScaleX(6);
            public int ChunkSpaceSize = 2;

            public ChunkRender()
            {
                // A null Theme makes Draw use the owner's Theme, so Owner must be set before
                // drawing.
                base.Theme = null;
            }

            public ChunkRender(ProgressBarRender owner, Theme theme, ComponentState state, ProgressBarRender.ChunkStyle style)
            {
                this.Owner = owner;
                base.Theme = theme;
                base.State = state;
                this.Style = style;
            }

            public override void Draw(Graphics graphics, Rectangle bounds)
            {
                // Right is kept for any FillDirection value not matched by a case, so an unknown
                // value draws like LeftToRight.
                ThemeDirection direction = ThemeDirection.Right;
                switch (this.Owner.FillDirection)
                {
                    case ProgressBarFillDirection.LeftToRight:
                        direction = ThemeDirection.Right;
                        break;

                    case ProgressBarFillDirection.RightToLeft:
                        direction = ThemeDirection.Left;
                        break;

                    case ProgressBarFillDirection.DownToUp:
                        direction = ThemeDirection.Up;
                        break;

                    case ProgressBarFillDirection.UpToDown:
                        direction = ThemeDirection.Down;
                        break;
                }
                ((base.Theme == null) ? this.Owner.Theme : base.Theme).Draw(graphics, new ProgressBarThemeElement.ChunkThemeElement((ThemeState) base.State, direction, (ProgressBarThemeElement.ChunkStyle) this.Style, (ProgressBarThemeElement.ChunkSizeMode) this.SizeMode, this.ChunkSize, this.ChunkSpaceSize), bounds);
            }
        }

        /// <summary>
        /// Cast by numeric value to ProgressBarThemeElement.ChunkSizeMode in ChunkRender.Draw, so
        /// member order must stay aligned with that enum.
        /// </summary>
        internal enum ChunkSizeMode
        {
            Auto,
            Fixed,
            RelativeToAvailableSpace
        }

        /// <summary>
        /// Cast by numeric value to ProgressBarThemeElement.ChunkStyle, so reordering members here
        /// changes which theme style is drawn.
        /// </summary>
        internal enum ChunkStyle
        {
            Blocks,
            Continuous,
            FullWidth
        }
    }
}
