/*
 * Two background renderers: one transforms the paint rectangle and forwards it to a chained
 * renderer, and the other packs its colors, direction and margin into a state and has the renderer
 * stored in a draw a symbol part.
 */
using System.Windows.Forms;
using System.Drawing;
using GrapeCity.Framework.Drawing;

internal abstract class TransformingRenderNode : BackgroundRenderer
{
    public BackgroundRenderer Next;

    public abstract Rectangle Transform( Rectangle bounds );

    public abstract Rectangle InverseTransform( Rectangle bounds );

    public override void Paint( Graphics graphics, Rectangle bounds )
    {
        if( Next != null )
        {
            // Next receives the transformed rectangle, not the original; when Next is null,
            // nothing is painted.
            Next.Paint( graphics, Transform(bounds) );
        }
    }

    public Padding Margin = Padding.Empty;
}

internal class SymbolRenderNode : BackgroundRenderer
{
    public SymbolRenderNode()
    {
    }

    public SymbolRenderNode( ItemRenderer renderer, BorderColors colors, SymbolDirection direction )
    {
        this.Margin = Padding.Empty;
        base.a = renderer;
        this.cbb = colors;
        this.Direction = direction;
    }

    public Padding Margin = Padding.Empty;

    public SymbolDirection Direction;

    public override void Paint( Graphics graphics, Rectangle bounds )
    {
        // Paint always draws uncentered and filled.
        this.DrawSymbol( graphics, bounds, false, true );
    }

    public void DrawSymbol( Graphics graphics, Rectangle bounds, bool isCentered, bool isFilled )
    {
        // Margin and Direction are read at each draw, so changes made after construction take
        // effect.
        PaddedState f = new PaddedState( ( ContentModel ) this.cbb, ( Alignment ) this.Direction, isCentered, isFilled, this.Margin );
        base.a.DrawPart( graphics, f, bounds );
    }
}
