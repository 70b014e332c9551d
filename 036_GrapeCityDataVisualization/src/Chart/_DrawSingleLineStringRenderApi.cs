/*
 * Draws one string at a given point. It returns without drawing when
 * _NativeExtension._isNullOrEmptyString(s) is true, and otherwise passes position, clipping and
 * transform straight to the render engine. A shared static instance is available.
 */
namespace GrapeCity.DataVisualization.Chart 
{
	public class _DrawSingleLineStringRenderApi :
		IDrawSingleLineStringRenderApi
		,IRenderApi
	{
		private string _api;

		public _DrawSingleLineStringRenderApi()
		{
			api=cz.j("",58510);
		}

		public void drawSingleLineString(IRenderEngine renderEngine, string s, double x, double y, IRegion clipping=null, IMatrix transform=null)
		{
			if(_NativeExtension._isNullOrEmptyString(s)){return;}

			renderEngine.drawString(s, x, y, clipping:clipping, transform:transform);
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

		public static readonly _DrawSingleLineStringRenderApi _drawSingleLineStringRenderApi=new _DrawSingleLineStringRenderApi();
	}
}
