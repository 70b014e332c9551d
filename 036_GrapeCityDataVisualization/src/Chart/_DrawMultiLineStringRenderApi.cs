/*
 * Lays out wrapped text inside a rectangle and draws it one measured line at a time.
 * drawMultiLineString returns early when _NativeExtension._isNullOrEmptyString(s) is true. It
 * opens a render group only when clipping or a transform is given, then delegates to
 * _drawMultiLineString. That method gets a measurer and measures the text against the rectangle's
 * width, or against its height in vertical right-to-left mode. It then places each resulting line
 * according to the alignment.
 */
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart 
{
	public class _DrawMultiLineStringRenderApi :
		IDrawMultiLineStringRenderApi
		,IRenderApi
	{
		/// <summary>
		/// Passed to the builder lookup in _measureMultiLineStringRenderApi.
		/// </summary>
		PluginCollection _pluginCollection;

		private string _api;

		public _DrawMultiLineStringRenderApi(PluginCollection pluginCollection)
		{
			api=cz.j("",62212);

			_pluginCollection=pluginCollection;
		}

		/// <summary>
		/// A lookup result that is null or not an IMeasureMultiLineStringRenderApi falls back to a
		/// new _MeasureMultiLineStringRenderApi. Only that fallback uses wordWrapPolicy.
		/// </summary>
		protected IMeasureMultiLineStringRenderApi _measureMultiLineStringRenderApi(IStringWrapPolicy wordWrapPolicy)
		{
			IRenderApi renderApi=_BuildInRenderApiBuilderCollection._buildInRenderApiBuilders().renderApi(cz.j("",60849),null,_pluginCollection);

			if(renderApi!=null)
			{
				if(renderApi is IMeasureMultiLineStringRenderApi)
				{
					return renderApi as IMeasureMultiLineStringRenderApi;
				}
			}

			return new _MeasureMultiLineStringRenderApi(wordWrapPolicy);
		}

		private void _drawMultiLineString(IRenderEngine renderEngine, IStringWrapPolicy wordWrapPolicy, string s, IRectangle rectangle, GrapeCity.DataVisualization.Options.TextOverflow overflow, GrapeCity.DataVisualization.Options.HAlign alignment, List<string> seperators)
		{
			// The measurer is resolved again on every draw call.
			var measureMultiLineStringApi=_measureMultiLineStringRenderApi(wordWrapPolicy);

			//获取文本布局
			var multiLineStringMetricsResult=measureMultiLineStringApi.measureMultiLineString(renderEngine, s, renderEngine.textWritingMode!=TextWritingMode.VerticalRl?rectangle.width:rectangle.height, overflow, seperators);

			var lineMetricsResults=multiLineStringMetricsResult.lineMetricsResults;

			if(renderEngine.textWritingMode!=TextWritingMode.VerticalRl)
			{
				//横排从左到右

				var x=rectangle.left;

				var y=rectangle.top;

				foreach(var lineMetricsResult in lineMetricsResults)
				{
					// The baseline advances before each draw. With top 10 and line heights 12 and
					// 14, the lines are drawn at y 22 and 36.
					y+=lineMetricsResult.size.height;

					if(alignment==GrapeCity.DataVisualization.Options.HAlign.Left)
					{
						renderEngine.drawString(lineMetricsResult.text, x, y);
					}

					if(alignment==GrapeCity.DataVisualization.Options.HAlign.Center)
					{
						renderEngine.drawString(lineMetricsResult.text, x+(rectangle.width-lineMetricsResult.size.width)/cy.d(16), y);
					}

					if(alignment==GrapeCity.DataVisualization.Options.HAlign.Right)
					{
						// Right alignment ends each line at the rectangle's right edge: left plus
						// width minus the line's width.
						renderEngine.drawString(lineMetricsResult.text, x+rectangle.width-lineMetricsResult.size.width, y);
					}
				}
			}
			else
			{
				//竖排从右到左

				var x=rectangle.right;

				var y=rectangle.top;

				foreach(var lineMetricsResult in lineMetricsResults)
				{
					// Columns run from the right edge leftwards, with x stepping back by each
					// line's width before that line is drawn.
					x-=lineMetricsResult.size.width;

					if(alignment==GrapeCity.DataVisualization.Options.HAlign.Left)
					{
						renderEngine.drawString(lineMetricsResult.text, x-lineMetricsResult.size.width, y);
					}

					if(alignment==GrapeCity.DataVisualization.Options.HAlign.Center)
					{
						renderEngine.drawString(lineMetricsResult.text, x-lineMetricsResult.size.width, y+(rectangle.height-lineMetricsResult.size.height)/cy.d(16));
					}

					if(alignment==GrapeCity.DataVisualization.Options.HAlign.Right)
					{
						renderEngine.drawString(lineMetricsResult.text, x-lineMetricsResult.size.width, y+rectangle.height-lineMetricsResult.size.height);
					}
				}
			}
		}

		public void drawMultiLineString(IRenderEngine renderEngine, IStringWrapPolicy wordWrapPolicy, string s, IRectangle rectangle, GrapeCity.DataVisualization.Options.TextOverflow overflow, GrapeCity.DataVisualization.Options.HAlign alignment, IRegion clipping=null, IMatrix transform=null, List<string> separators=null)
		{
			if(_NativeExtension._isNullOrEmptyString(s)){return;}

			{
				if(clipping!=null||transform!=null)
				{
					// startGroup and endGroup bracket only this call, so clipping and transform
					// apply just to these lines.
					renderEngine.startGroup(null, clipping, transform);

					_drawMultiLineString(renderEngine, wordWrapPolicy, s, rectangle, overflow, alignment, separators);

					renderEngine.endGroup();
				}
				else
				{
					_drawMultiLineString(renderEngine, wordWrapPolicy, s, rectangle, overflow, alignment, separators);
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
	}
}
