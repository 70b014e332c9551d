/*
 * Base for renderers whose X axis is made of category indexes. Draw counts the series and the
 * longest one, clips that count to the X axis range to set the protected item window, and only
 * then calls the subclass's DrawLayer.
 */
using System;
using System.Collections;
using System.Drawing.Drawing2D;
using GrapeCity.QuaveRen.Chart.Interfaces;
using GrapeCity.QuaveRen.Chart.Graphics;
using GrapeCity.QuaveRen.Chart.Graphics.Shapes;
using GrapeCity.QuaveRen.Chart.Core.Layouts;
using GrapeCity.QuaveRen.Chart.Core.Objects;
using GrapeCity.QuaveRen.Chart.Core.CoreClasses;
using GrapeCity.QuaveRen.Chart.Markers;

namespace GrapeCity.QuaveRen.Chart.Core.Draw
{
	/// <summary>
	/// CategoryRenderer base class.
	/// </summary>
	internal abstract class CategoryBasedRenderer : Renderer
	{
		protected CategoryBasedRenderer( ChartLayer layer )
            : base(layer)
		{
		}

		public override void Draw( Device device, ref LayerDrawContext layerDrawContext )
		{
			int itemCount = 0;

			IEnumerable seriesViews = GetFilteredSeriesColl();
			_seriesCount = 0;

			// 0. get total series number and the maximum point count value for all series views
			//    we need this data to create the suitably sized MarkerLayer
			foreach ( SeriesView sv in seriesViews )
			{
				_seriesCount++;
				itemCount = Math.Max( itemCount, sv.Series.Count );
			}

			if ( _seriesCount == 0 ) return;

			Axis xaxis = Layer.AxisX;
			// The window starts at the truncated axis minimum and ends at the smaller of the
			// truncated maximum and the longest series. Example: Min 2, Max 10 and a longest
			// series of 8 points give _firstDataItem 2 and _itemCount 6.
			_firstDataItem = (int)xaxis.Min;
			_itemCount = Math.Min( (int)xaxis.Max, itemCount ) - _firstDataItem;

			// index limits and world limits should be checked
			if ( ( _itemCount <= 0 ) || ( xaxis.Max <= xaxis.Min ) ) return;

			DrawLayer( device, ref layerDrawContext );
		}

        public override int SeriesIndex(SeriesIndexes idx)
        {
            int index = -1;
            // A Count of 1 means one data series; Value and YValue both read series 0, and other
            // roles give -1.
            switch (idx)
            {
                case SeriesIndexes.Count:
                    index = 1;
                    break;
                case SeriesIndexes.Value:
                case SeriesIndexes.YValue:
                    index = 0;
                    break;
            }
            return index;
        }

        protected int _firstDataItem = 0;
        protected int _itemCount = 0;
        protected int _seriesCount = 0;

        protected abstract void DrawLayer( Device device, ref LayerDrawContext layerDrawContext );
	}
}
