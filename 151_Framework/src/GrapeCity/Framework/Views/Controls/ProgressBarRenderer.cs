using System.Drawing;
using System.Windows.Forms;
using ProgressBarElement = GrapeCity.Framework.Drawing.Themes.ProgressBarElement;

namespace GrapeCity.Framework.Views.Controls
{
    /// <summary>The direction a progress bar's chunk grows in; ProgressBarControl casts its FillDirection to it.</summary>
    internal enum ChunkFillDirection
    {
    	LeftToRight,
    	RightToLeft,
    	BottomToTop,
    	TopToBottom,
    }

    /// <summary>
    /// Draws a progress bar with the theme: the bar (horizontal or vertical by FillDirection) and,
    /// through Chunk, its filled part growing toward FillDirection. Written from ProgressBarControl.
    /// </summary>
    internal class ProgressBarRenderer : BoundsHelper
    {
    	/// <summary>How the filled part is drawn: in blocks, or as one continuous bar.</summary>
    	internal enum ChunkStyle
    	{
    		Blocks,
    		Continuous,
    	}

    	private ChunkRenderer chunk;

    	public ChunkFillDirection FillDirection;

    	/// <summary>The painter of the filled part; it draws with this renderer's theme.</summary>
    	public ChunkRenderer Chunk
    	{
    		get { return chunk ?? (chunk = new ChunkRenderer(this)); }
    	}

    	private bool Vertical
    	{
    		get { return FillDirection == ChunkFillDirection.BottomToTop || FillDirection == ChunkFillDirection.TopToBottom; }
    	}

    	private RenderElement CreateRenderElement()
    	{
    		return new ProgressBarElement(Vertical ? ProgressBarOrientation.Vertical : ProgressBarOrientation.Horizontal);
    	}

    	public override void Draw(Graphics graphics, Rectangle bounds)
    	{
    		if (IsValidBounds(bounds))
    		{
    			Theme.Draw(graphics, CreateRenderElement(), bounds);
    		}
    	}

    	/// <summary>The area inside the bar's frame, where the chunk goes.</summary>
    	public Rectangle BoundsComponentToContent(Rectangle bounds)
    	{
    		return AlignmentHelper.DeflateRectangle(bounds, Theme.GetEdgesSize(CreateRenderElement(), bounds));
    	}

    	/// <summary>Draws the filled part of a progress bar.</summary>
    	internal sealed class ChunkRenderer : BoundsHelper
    	{
    		private readonly ProgressBarRenderer owner;

    		public ChunkStyle Style;

    		public ChunkRenderer(ProgressBarRenderer owner)
    		{
    			this.owner = owner;
    		}

    		public override void Draw(Graphics graphics, Rectangle bounds)
    		{
    			if (!IsValidBounds(bounds))
    			{
    				return;
    			}
    			ArrowDirection direction;
    			switch (owner.FillDirection)
    			{
    				case ChunkFillDirection.RightToLeft: direction = ArrowDirection.Left; break;
    				case ChunkFillDirection.BottomToTop: direction = ArrowDirection.Up; break;
    				case ChunkFillDirection.TopToBottom: direction = ArrowDirection.Down; break;
    				default: direction = ArrowDirection.Right; break;
    			}
    			ProgressBarElement.ProgressBarChunkStyle style = Style == ChunkStyle.Continuous ? ProgressBarElement.ProgressBarChunkStyle.Continuous : ProgressBarElement.ProgressBarChunkStyle.Blocks;
    			owner.Theme.Draw(graphics, new ProgressBarElement.ProgressBarChunkElement(direction, style, ProgressBarChunkSizeMode.Automatic, 0, 0), bounds);
    		}
    	}
    }
}
