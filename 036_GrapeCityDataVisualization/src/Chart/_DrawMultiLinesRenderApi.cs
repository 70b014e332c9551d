/*
 * Draws lines that were already measured, stacking them inside a rectangle with the requested
 * alignment, and does no wrapping or measuring itself. drawMultiLines returns early on a null list
 * and opens a render group only when clipping or a transform is supplied. _drawMultiLines then
 * places the lines. It goes top to bottom in horizontal mode, or in columns from the right edge in
 * vertical right-to-left mode. A shared static instance is provided.
 */
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart 
{
	public class _DrawMultiLinesRenderApi :
		IDrawMultiLinesRenderApi
		,IRenderApi
	{
		private string _api;

		public _DrawMultiLinesRenderApi()
		{
			api=cz.j("",63630);
		}

		private void _drawMultiLines(IRenderEngine renderEngine, List<ILineStringMetricsResult> lines, IRectangle rectangle, GrapeCity.DataVisualization.Options.HAlign alignment)
		{
			if(lines==null){return;}

			if(renderEngine.textWritingMode!=TextWritingMode.VerticalRl)
			{
				//横排从左到右

				var x=rectangle.left;

				var y=rectangle.top;

				foreach(var line in lines)
				{
					// y becomes each line's baseline after adding its height. With top 0 and
					// heights 10 and 12, the lines are drawn at y 10 and 22.
					y+=line.size.height;

					if(alignment==GrapeCity.DataVisualization.Options.HAlign.Left)
					{
						renderEngine.drawString(line.text, x, y);
					}

					if(alignment==GrapeCity.DataVisualization.Options.HAlign.Center)
					{
						renderEngine.drawString(line.text, x+(rectangle.width-line.size.width)/cy.d(16), y);
					}

					if(alignment==GrapeCity.DataVisualization.Options.HAlign.Right)
					{
						// Right alignment makes each line end at rectangle.left plus
						// rectangle.width.
						renderEngine.drawString(line.text, x+rectangle.width-line.size.width, y);
					}
				}
			}
			else
			{
				//竖排从右到左

				var x=rectangle.right;

				var y=rectangle.top;

				foreach(var line in lines)
				{
					// Each column's x is taken from the previous one minus this line's width, so
					// the columns move leftwards.
					x-=line.size.width;

					if(alignment==GrapeCity.DataVisualization.Options.HAlign.Left)
					{
						renderEngine.drawString(line.text, x-line.size.width, y);
					}

					if(alignment==GrapeCity.DataVisualization.Options.HAlign.Center)
					{
						renderEngine.drawString(line.text, x-line.size.width, y+(rectangle.height-line.size.height)/cy.d(16));
					}

					if(alignment==GrapeCity.DataVisualization.Options.HAlign.Right)
					{
						renderEngine.drawString(line.text, x-line.size.width, y+rectangle.height-line.size.height);
					}
				}
			}
		}

		public void drawMultiLines(IRenderEngine renderEngine, List<ILineStringMetricsResult> lines, IRectangle rectangle, GrapeCity.DataVisualization.Options.HAlign alignment, IRegion clipping=null, IMatrix transform=null)
		{
			if(lines==null){return;}

			{
				if(clipping!=null||transform!=null)
				{
					// The group is opened only when clipping or a transform exists, and is closed
					// right after the lines are drawn.
					renderEngine.startGroup(null, clipping, transform);

					_drawMultiLines(renderEngine, lines, rectangle, alignment);

					renderEngine.endGroup();
				}
				else
				{
					_drawMultiLines(renderEngine, lines, rectangle, alignment);
				}
			}
		}


		public string api
		{
			get
			{
				return _api;
			}

			private set
			{
				_api=value;
			}
		}

		public static readonly _DrawMultiLinesRenderApi _drawMultiLinesRenderApi=new _DrawMultiLinesRenderApi();
	}
}
