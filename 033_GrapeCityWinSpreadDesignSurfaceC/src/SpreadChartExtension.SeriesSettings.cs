/*
 * Copies the look and label settings of one chart series onto another, even when the two series
 * are of different kinds. CopySeriesSetting first reads the source's kind-specific properties into
 * local slots that several series kinds share. It then copies the common label properties, and
 * then writes the slots into whichever properties the target's kind exposes. If asked, it repeats
 * the copy for the child series of a composite target. A slot the source kind does not fill keeps
 * its starting value, and the target receives that value; bar shape and point markers move only
 * when allowChangeShape is true.
 */
using System;
using System.Collections.Generic;
using FarPoint.Win.Chart;

namespace GrapeCity.Win.Spread.Design.Surface.Core
{
	/// <summary>
	/// スプレッド<see cref="FarPoint.Win.Chart"/>が保持する拡張メソッドを集めたクラスです。
	/// </summary>
	internal partial class SpreadChartExtension
	{
		#region SeriesをコピーするUtlityクラス
		/// <summary>
		/// Seriesの設定を同種のシリーズにコピーします。
		/// </summary>
		/// <param name="sourceSeries">コピー元のSeries</param>
		/// <param name="targetSeries">コピー先のSeries</param>
		/// <param name="copyInnerSeries">シリーズの子にシリーズがあればそのシリーズもコピーしますか？</param>
		/// <param name="allowChangeShape">デザイン上の設定変更を許可しますか？</param>
		/// <remarks>
		/// <para>Visible,EmptyCellStyle,IdealRangeは対象外です</para>
		/// </remarks>
		public void CopySeriesSetting(Series sourceSeries, Series targetSeries, bool copyInnerSeries, bool allowChangeShape)
		{
			#region 初期値
			// YSeries,RadarSeries
			bool labelContainsCategoryName = false;
			// AreaSeries
			Line areaBorder = null;
			// These locals are neutral slots shared by every series kind, not fields of one kind.
			// areaBorder/areaBorders/areaFill/areaFills hold the main border and fill: area, bar,
			// pie, the up side of candlestick and open-high-low-close, the line of line kinds, the
			// positive side of bubbles, and the point look of point kinds. A target reads the same
			// slot back into its own equivalent property.
			LineCollection areaBorders = null;
			Fill areaFill = null;
			FillCollection areaFills = null;
			// Each starting value here is what the target receives when the source kind never
			// assigns that slot. For example, autoOrigin is set only by Area, Bar and ClusteredBar
			// sources, so copying a LineSeries onto an AreaSeries sets AutoOrigin to true. origin
			// keeps 0.0 under the same conditions.
			bool autoOrigin = true;
			Line dropLinesLine = null;
			bool dropLinesVisible = false;
			// Sources without a GapDepth branch leave this at 1.5. Examples are HighLowClose,
			// OpenHighLowClose, Pie, XYZLine, XYZPoint and XYZSurface. Copying a
			// HighLowCloseSeries onto an AreaSeries therefore writes GapDepth = 1.5 regardless of
			// the target's previous value.
			float gapDepth = 1.5f;
			// labelContainsValue is the first value flag of whatever kind is involved. It holds
			// the plain value flag, the High flag of candlestick and high-low kinds, or the X flag
			// of polar and XY kinds. A candlestick's LabelContainsHighValue therefore lands in a
			// BarSeries target's LabelContainsValue.
			bool labelContainsValue = false;
			bool labelContainsPercentage = false;
			double origin = 0.0;
			bool smoothedLine = false;
			// BarSeries
			BarShape barShape = default(BarShape);
			// Bevel slots are filled only by Bar, HighLowBar and Pie sources, and are written only
			// to Bar, HighLowBar and Pie targets. Any other source leaves them null, so such a
			// target has its bevel set to null and its bevel collections refilled from a null
			// source.
			Bevel bottomBevel = null;
			BevelCollection bottomBevels = null;
			float gapWidth = 1.5f;
			Bevel topBevel = null;
			BevelCollection topBevels = null;
			bool varyColors = false;
			// CandlestickSeries
			Line downLine = null;
			// The down slots hold the second border/fill pair of a kind. That is the down side of
			// candlestick and open-high-low-close, the point look of line kinds, or the negative
			// side of bubbles. Line targets read their point look from here unless the source is a
			// point kind.
			LineCollection downLines = null;
			Fill downFill = null;
			FillCollection downFills = null;
			bool labelContainsOpenValue = false;
			// labelContainsLowValue doubles as the Y flag of polar, XY and bubble kinds.
			// labelContainsCloseValue doubles as the Z flag of XYZ kinds and the size flag of
			// bubbles. So an XYBubble's LabelContainsSizeValue becomes an XYZPoint target's
			// LabelContainsZValue.
			bool labelContainsLowValue = false;
			bool labelContainsCloseValue = false;
			// ClusteredBarSeries
			float overlap = 0.0f;
			// LineSeries PointSeries
			Marker pointMarker = null;
			// Markers are read only when allowChangeShape is true, and targets write them back
			// under the same condition. With allowChangeShape false these stay null but are never
			// written, so the target keeps its own markers.
			MarkerCollection pointMarkers = null;
			// StackedAreaSeries StackedBarSeries StackedLineSeries StackedPointSeries
			bool percent = false;
			// PolarAreaSeries PolarLineSeries RadarAreaSeries RadarLineSeries
			bool closeContour = false;
			// XYBubbleSeries
			float bubbleSize = 0.25f;
			// Only an XYBubble source fills these three slots, and only an XYBubble target
			// consumes them. Any other source gives a bubble target a BubbleSize of 0.25,
			// NegativeVisible false and SizeRepresentsArea true.
			bool negativeVisible = false;
			bool sizeRepresentsArea = true;
			#endregion

			#region シリーズからデータを抽出
			if (targetSeries is StackedAreaSeries)
			{
				StackedAreaSeries targetSeries2 = (StackedAreaSeries)targetSeries;
				percent = targetSeries2.Percent;
			}
			else if (targetSeries is StackedBarSeries)
			{
				StackedBarSeries targetSeries2 = (StackedBarSeries)targetSeries;
				percent = targetSeries2.Percent;
			}
			else if (targetSeries is StackedLineSeries)
			{
				StackedLineSeries targetSeries2 = (StackedLineSeries)targetSeries;
				percent = targetSeries2.Percent;
			}
			else if (targetSeries is StackedPointSeries)
			{
				StackedPointSeries targetSeries2 = (StackedPointSeries)targetSeries;
				percent = targetSeries2.Percent;
			}

			// Only Y and Radar series expose LabelContainsCategoryName through their shared base.
			// Other sources leave the flag false unless the Pie branch below sets it.
			if (sourceSeries is YSeries)
			{
				YSeries ySeries = (YSeries)sourceSeries;
				labelContainsCategoryName = ySeries.LabelContainsCategoryName;
			}
			else if (sourceSeries is RadarSeries)
			{
				RadarSeries radarSeries = (RadarSeries)sourceSeries;
				labelContainsCategoryName = radarSeries.LabelContainsCategoryName;
			}

			// This chain decides which slots the source fills. Only the first branch whose type
			// test passes runs. A source matching none of the tests, including a null source,
			// leaves every slot at its starting value.
			if (sourceSeries is AreaSeries)
			{
				AreaSeries areaSeries = (AreaSeries)sourceSeries;
				areaBorder = areaSeries.AreaBorder;
				areaBorders = areaSeries.AreaBorders;
				areaFill = areaSeries.AreaFill;
				areaFills = areaSeries.AreaFills;
				autoOrigin = areaSeries.AutoOrigin;
				dropLinesLine = areaSeries.DropLinesLine;
				dropLinesVisible = areaSeries.DropLinesVisible;
				gapDepth = areaSeries.GapDepth;
				labelContainsValue = areaSeries.LabelContainsValue;
				origin = areaSeries.Origin;
				smoothedLine = areaSeries.SmoothedLine;
			}
			else if (sourceSeries is BarSeries)
			{
				BarSeries barSeries = (BarSeries)sourceSeries;
				autoOrigin = barSeries.AutoOrigin;
				areaBorder = barSeries.BarBorder;
				areaBorders = barSeries.BarBorders;
				areaFill = barSeries.BarFill;
				areaFills = barSeries.BarFills;
				// BarShape is read only when shape changes are allowed. The target writes it back
				// under the same test, so the default(BarShape) starting value is never written.
				if (allowChangeShape)
					barShape = barSeries.BarShape;
				bottomBevel = barSeries.BottomBevel;
				bottomBevels = barSeries.BottomBevels;
				gapDepth = barSeries.GapDepth;
				gapWidth = barSeries.GapWidth;
				labelContainsValue = barSeries.LabelContainsValue;
				origin = barSeries.Origin;
				topBevel = barSeries.TopBevel;
				topBevels = barSeries.TopBevels;
				varyColors = barSeries.VaryColors;
			}
			else if (sourceSeries is CandlestickSeries)
			{
				CandlestickSeries candlestickSeries = (CandlestickSeries)sourceSeries;
				// A candlestick's down look goes into the down slots and its up look into the main
				// slots further below. A candlestick copied onto a BarSeries therefore gives the
				// bars its up border and fill, and the down look is dropped.
				downLine = candlestickSeries.DownBorder;
				downLines = candlestickSeries.DownBorders;
				downFill = candlestickSeries.DownFill;
				downFills = candlestickSeries.DownFills;
				gapDepth = candlestickSeries.GapDepth;
				gapWidth = candlestickSeries.GapWidth;
				labelContainsOpenValue = candlestickSeries.LabelContainsOpenValue;
				// The High flag is stored in the shared first-value slot so that it can reach a
				// plain LabelContainsValue or an X flag on other targets.
				labelContainsValue = candlestickSeries.LabelContainsHighValue;
				labelContainsLowValue = candlestickSeries.LabelContainsLowValue;
				labelContainsCloseValue = candlestickSeries.LabelContainsCloseValue;
				areaBorder = candlestickSeries.UpBorder;
				areaBorders = candlestickSeries.UpBorders;
				areaFill = candlestickSeries.UpFill;
				areaFills = candlestickSeries.UpFills;
			}
			else if (sourceSeries is ClusteredBarSeries)
			{
				// A clustered bar source fills no border, fill or bevel slot. A target that has
				// those properties gets null borders and fills and collections rebuilt from null
				// sources.
				ClusteredBarSeries clusteredBarSeries = (ClusteredBarSeries)sourceSeries;
				autoOrigin = clusteredBarSeries.AutoOrigin;
				gapDepth = clusteredBarSeries.GapDepth;
				gapWidth = clusteredBarSeries.GapWidth;
				origin = clusteredBarSeries.Origin;
				overlap = clusteredBarSeries.Overlap;
			}
			else if (sourceSeries is HighLowAreaSeries)
			{
				HighLowAreaSeries highLowAreaSeries = (HighLowAreaSeries)sourceSeries;
				areaBorder = highLowAreaSeries.AreaBorder;
				areaBorders = highLowAreaSeries.AreaBorders;
				areaFill = highLowAreaSeries.AreaFill;
				areaFills = highLowAreaSeries.AreaFills;
				dropLinesLine = highLowAreaSeries.DropLinesLine;
				dropLinesVisible = highLowAreaSeries.DropLinesVisible;
				gapDepth = highLowAreaSeries.GapDepth;
				// High goes to the first-value slot and Low to the second, matching how
				// candlestick and high-low-close sources store them.
				labelContainsValue = highLowAreaSeries.LabelContainsHighValue;
				labelContainsLowValue = highLowAreaSeries.LabelContainsLowValue;
			}
			else if (sourceSeries is HighLowBarSeries)
			{
				HighLowBarSeries highLowBarSeries = (HighLowBarSeries)sourceSeries;
				areaBorder = highLowBarSeries.BarBorder;
				areaBorders = highLowBarSeries.BarBorders;
				areaFill = highLowBarSeries.BarFill;
				areaFills = highLowBarSeries.BarFills;
				if (allowChangeShape)
					barShape = highLowBarSeries.BarShape;
				bottomBevel = highLowBarSeries.BottomBevel;
				bottomBevels = highLowBarSeries.BottomBevels;
				gapDepth = highLowBarSeries.GapDepth;
				gapWidth = highLowBarSeries.GapWidth;
				labelContainsValue = highLowBarSeries.LabelContainsHighValue;
				labelContainsLowValue = highLowBarSeries.LabelContainsLowValue;
				topBevel = highLowBarSeries.TopBevel;
				topBevels = highLowBarSeries.TopBevels;
				varyColors = highLowBarSeries.VaryColors;
			}
			else if (sourceSeries is HighLowCloseSeries)
			{
				HighLowCloseSeries highLowCloseSeries = (HighLowCloseSeries)sourceSeries;
				gapWidth = highLowCloseSeries.GapWidth;
				labelContainsValue = highLowCloseSeries.LabelContainsHighValue;
				labelContainsLowValue = highLowCloseSeries.LabelContainsLowValue;
				labelContainsCloseValue = highLowCloseSeries.LabelContainsCloseValue;
				// The single Line of a high-low-close series takes the main border slot. It has no
				// fill, so areaFill stays null for targets that read it.
				areaBorder = highLowCloseSeries.Line;
				areaBorders = highLowCloseSeries.Lines;
			}
			else if (sourceSeries is LineSeries)
			{
				LineSeries lineSeries = (LineSeries)sourceSeries;
				// Line kinds split their look: the line's border and fill go to the main slots and
				// the point border and fill go to the down slots.
				dropLinesLine = lineSeries.DropLinesLine;
				dropLinesVisible = lineSeries.DropLinesVisible;
				gapDepth = lineSeries.GapDepth;
				labelContainsValue = lineSeries.LabelContainsValue;
				areaBorder = lineSeries.LineBorder;
				areaBorders = lineSeries.LineBorders;
				areaFill = lineSeries.LineFill;
				areaFills = lineSeries.LineFills;
				// The point look is parked in the down slots. This keeps the main slots free for
				// the line itself when the target is another line kind.
				downLine = lineSeries.PointBorder;
				downLines = lineSeries.PointBorders;
				downFill = lineSeries.PointFill;
				downFills = lineSeries.PointFills;
				if (allowChangeShape)
				{
					pointMarker = lineSeries.PointMarker;
					pointMarkers = lineSeries.PointMarkers;
				}
				smoothedLine = lineSeries.SmoothedLine;
				varyColors = lineSeries.VaryColors;
			}
			else if (sourceSeries is OpenHighLowCloseSeries)
			{
				OpenHighLowCloseSeries openHighLowCloseSeries = (OpenHighLowCloseSeries)sourceSeries;
				downLine = openHighLowCloseSeries.DownLine;
				downLines = openHighLowCloseSeries.DownLines;
				gapWidth = openHighLowCloseSeries.GapWidth;
				labelContainsValue = openHighLowCloseSeries.LabelContainsHighValue;
				labelContainsCloseValue = openHighLowCloseSeries.LabelContainsCloseValue;
				labelContainsLowValue = openHighLowCloseSeries.LabelContainsLowValue;
				labelContainsOpenValue = openHighLowCloseSeries.LabelContainsOpenValue;
				// The up line goes to the main border slot and the down line, read above, to the
				// down slot, mirroring candlestick.
				areaBorder = openHighLowCloseSeries.UpLine;
				areaBorders = openHighLowCloseSeries.UpLines;
			}
			else if (sourceSeries is PieSeries)
			{
				PieSeries pieSeries = (PieSeries)sourceSeries;
				bottomBevel = pieSeries.BottomBevel;
				bottomBevels = pieSeries.BottomBevels;
				// A pie source sets the category-name flag itself because it is not covered by the
				// Y/Radar test above.
				labelContainsCategoryName = pieSeries.LabelContainsCategoryName;
				labelContainsValue = pieSeries.LabelContainsValue;
				labelContainsPercentage = pieSeries.LabelContainsPercentage;
				areaBorder = pieSeries.PieBorder;
				areaBorders = pieSeries.PieBorders;
				areaFill = pieSeries.PieFill;
				areaFills = pieSeries.PieFills;
				topBevel = pieSeries.TopBevel;
				topBevels = pieSeries.TopBevels;
				varyColors = pieSeries.VaryColors;
			}
			else if (sourceSeries is PointSeries)
			{
				PointSeries pointSeries = (PointSeries)sourceSeries;
				dropLinesLine = pointSeries.DropLinesLine;
				dropLinesVisible = pointSeries.DropLinesVisible;
				gapDepth = pointSeries.GapDepth;
				labelContainsValue = pointSeries.LabelContainsValue;
				// Point kinds store their point look in the main slots, not the down slots. This
				// is why line targets further down test for point sources and reroute these slots
				// into their Point properties.
				areaBorder = pointSeries.PointBorder;
				areaBorders = pointSeries.PointBorders;
				areaFill = pointSeries.PointFill;
				areaFills = pointSeries.PointFills;
				if (allowChangeShape)
				{
					pointMarker = pointSeries.PointMarker;
					pointMarkers = pointSeries.PointMarkers;
				}
				varyColors = pointSeries.VaryColors;
			}
			else if (sourceSeries is PolarAreaSeries)
			{
				PolarAreaSeries polarAreaSeries = (PolarAreaSeries)sourceSeries;
				areaBorder = polarAreaSeries.AreaBorder;
				areaBorders = polarAreaSeries.AreaBorders;
				areaFill = polarAreaSeries.AreaFill;
				areaFills = polarAreaSeries.AreaFills;
				closeContour = polarAreaSeries.CloseContour;
				gapDepth = polarAreaSeries.GapDepth;
				// Polar and XY kinds store the X flag in the first-value slot and the Y flag in
				// the low slot. PolarPoint-to-XYPoint copies therefore keep X as X and Y as Y.
				labelContainsValue = polarAreaSeries.LabelContainsXValue;
				labelContainsLowValue = polarAreaSeries.LabelContainsYValue;
			}
			else if (sourceSeries is PolarLineSeries)
			{
				PolarLineSeries polarLineSeries = (PolarLineSeries)sourceSeries;
				closeContour = polarLineSeries.CloseContour;
				gapDepth = polarLineSeries.GapDepth;
				labelContainsValue = polarLineSeries.LabelContainsXValue;
				labelContainsLowValue = polarLineSeries.LabelContainsYValue;
				areaBorder = polarLineSeries.LineBorder;
				areaBorders = polarLineSeries.LineBorders;
				areaFill = polarLineSeries.LineFill;
				areaFills = polarLineSeries.LineFills;
				downLine = polarLineSeries.PointBorder;
				downLines = polarLineSeries.PointBorders;
				downFill = polarLineSeries.PointFill;
				downFills = polarLineSeries.PointFills;
				if (allowChangeShape)
				{
					pointMarker = polarLineSeries.PointMarker;
					pointMarkers = polarLineSeries.PointMarkers;
				}
				varyColors = polarLineSeries.VaryColors;
			}
			else if (sourceSeries is PolarPointSeries)
			{
				PolarPointSeries polarPointSeries = (PolarPointSeries)sourceSeries;
				gapDepth = polarPointSeries.GapDepth;
				labelContainsValue = polarPointSeries.LabelContainsXValue;
				labelContainsLowValue = polarPointSeries.LabelContainsYValue;
				areaBorder = polarPointSeries.PointBorder;
				areaBorders = polarPointSeries.PointBorders;
				areaFill = polarPointSeries.PointFill;
				areaFills = polarPointSeries.PointFills;
				if (allowChangeShape)
				{
					pointMarker = polarPointSeries.PointMarker;
					pointMarkers = polarPointSeries.PointMarkers;
				}
				varyColors = polarPointSeries.VaryColors;
			}
			else if (sourceSeries is RadarAreaSeries)
			{
				RadarAreaSeries radarAreaSeries = (RadarAreaSeries)sourceSeries;
				areaBorder = radarAreaSeries.AreaBorder;
				areaBorders = radarAreaSeries.AreaBorders;
				areaFill = radarAreaSeries.AreaFill;
				areaFills = radarAreaSeries.AreaFills;
				closeContour = radarAreaSeries.CloseContour;
				gapDepth = radarAreaSeries.GapDepth;
				// Radar kinds carry a single value flag, so only the first-value slot is filled
				// here.
				labelContainsValue = radarAreaSeries.LabelContainsValue;
			}
			else if (sourceSeries is RadarLineSeries)
			{
				RadarLineSeries radarLineSeries = (RadarLineSeries)sourceSeries;
				closeContour = radarLineSeries.CloseContour;
				gapDepth = radarLineSeries.GapDepth;
				labelContainsValue = radarLineSeries.LabelContainsValue;
				areaBorder = radarLineSeries.LineBorder;
				areaBorders = radarLineSeries.LineBorders;
				areaFill = radarLineSeries.LineFill;
				areaFills = radarLineSeries.LineFills;
				downLine = radarLineSeries.PointBorder;
				downLines = radarLineSeries.PointBorders;
				downFill = radarLineSeries.PointFill;
				downFills = radarLineSeries.PointFills;
				if (allowChangeShape)
				{
					pointMarker = radarLineSeries.PointMarker;
					pointMarkers = radarLineSeries.PointMarkers;
				}
				varyColors = radarLineSeries.VaryColors;
			}
			else if (sourceSeries is RadarPointSeries)
			{
				RadarPointSeries radarPointSeries = (RadarPointSeries)sourceSeries;
				gapDepth = radarPointSeries.GapDepth;
				labelContainsValue = radarPointSeries.LabelContainsValue;
				areaBorder = radarPointSeries.PointBorder;
				areaBorders = radarPointSeries.PointBorders;
				areaFill = radarPointSeries.PointFill;
				areaFills = radarPointSeries.PointFills;
				if (allowChangeShape)
				{
					pointMarker = radarPointSeries.PointMarker;
					pointMarkers = radarPointSeries.PointMarkers;
				}
				varyColors = radarPointSeries.VaryColors;
			}
			else if (sourceSeries is StackedAreaSeries)
			{
				StackedAreaSeries stackedAreaSeries = (StackedAreaSeries)sourceSeries;
				gapDepth = stackedAreaSeries.GapDepth;
				// Stacked sources contribute only GapDepth, plus GapWidth for bars. Their borders
				// and fills are not read, so targets receiving them get null looks.
				percent = stackedAreaSeries.Percent;
			}
			else if (sourceSeries is StackedBarSeries)
			{
				StackedBarSeries stackedBarSeries = (StackedBarSeries)sourceSeries;
				gapDepth = stackedBarSeries.GapDepth;
				gapWidth = stackedBarSeries.GapWidth;
				percent = stackedBarSeries.Percent;
			}
			else if (sourceSeries is StackedLineSeries)
			{
				StackedLineSeries stackedLineSeries = (StackedLineSeries)sourceSeries;
				gapDepth = stackedLineSeries.GapDepth;
				percent = stackedLineSeries.Percent;
			}
			else if (sourceSeries is StackedPointSeries)
			{
				StackedPointSeries stackedPointSeries = (StackedPointSeries)sourceSeries;
				gapDepth = stackedPointSeries.GapDepth;
				percent = stackedPointSeries.Percent;
			}
			else if (sourceSeries is XYBubbleSeries)
			{
				XYBubbleSeries xYBubbleSeries = (XYBubbleSeries)sourceSeries;
				// Bubbles use both pairs: the negative look goes to the down slots and the
				// positive look to the main slots.
				bubbleSize = xYBubbleSeries.BubbleSize;
				gapDepth = xYBubbleSeries.GapDepth;
				labelContainsValue = xYBubbleSeries.LabelContainsXValue;
				labelContainsLowValue = xYBubbleSeries.LabelContainsYValue;
				// The size flag takes the third value slot, which XYZ targets read as their Z
				// flag.
				labelContainsCloseValue = xYBubbleSeries.LabelContainsSizeValue;
				downLine = xYBubbleSeries.NegativeBorder;
				downLines = xYBubbleSeries.NegativeBorders;
				downFill = xYBubbleSeries.NegativeFill;
				downFills = xYBubbleSeries.NegativeFills;
				areaBorder = xYBubbleSeries.PositiveBorder;
				areaBorders = xYBubbleSeries.PositiveBorders;
				areaFill = xYBubbleSeries.PositiveFill;
				areaFills = xYBubbleSeries.PositiveFills;
				negativeVisible = xYBubbleSeries.NegativeVisible;
				sizeRepresentsArea = xYBubbleSeries.SizeRepresentsArea;
				varyColors = xYBubbleSeries.VaryColors;
			}
			else if (sourceSeries is XYLineSeries)
			{
				XYLineSeries xYLineSeries = (XYLineSeries)sourceSeries;
				gapDepth = xYLineSeries.GapDepth;
				labelContainsValue = xYLineSeries.LabelContainsXValue;
				labelContainsLowValue = xYLineSeries.LabelContainsYValue;
				// As with LineSeries, the points go to the down slots and the line to the main
				// slots.
				downLine = xYLineSeries.PointBorder;
				downLines = xYLineSeries.PointBorders;
				downFill = xYLineSeries.PointFill;
				downFills = xYLineSeries.PointFills;
				areaBorder = xYLineSeries.LineBorder;
				areaBorders = xYLineSeries.LineBorders;
				areaFill = xYLineSeries.LineFill;
				areaFills = xYLineSeries.LineFills;
				if (allowChangeShape)
				{
					pointMarker = xYLineSeries.PointMarker;
					pointMarkers = xYLineSeries.PointMarkers;
				}
				smoothedLine = xYLineSeries.SmoothedLine;
				varyColors = xYLineSeries.VaryColors;
			}
			else if (sourceSeries is XYPointSeries)
			{
				XYPointSeries xYPointSeries = (XYPointSeries)sourceSeries;
				gapDepth = xYPointSeries.GapDepth;
				labelContainsValue = xYPointSeries.LabelContainsXValue;
				labelContainsLowValue = xYPointSeries.LabelContainsYValue;
				areaBorder = xYPointSeries.PointBorder;
				areaBorders = xYPointSeries.PointBorders;
				areaFill = xYPointSeries.PointFill;
				areaFills = xYPointSeries.PointFills;
				if (allowChangeShape)
				{
					pointMarker = xYPointSeries.PointMarker;
					pointMarkers = xYPointSeries.PointMarkers;
				}
				varyColors = xYPointSeries.VaryColors;
			}
			else if (sourceSeries is XYZLineSeries)
			{
				XYZLineSeries xYZLineSeries = (XYZLineSeries)sourceSeries;
				// XYZ line kinds fill X, Y and Z flags but no GapDepth or line fill, so those
				// slots keep their starting values.
				labelContainsValue = xYZLineSeries.LabelContainsXValue;
				labelContainsLowValue = xYZLineSeries.LabelContainsYValue;
				labelContainsCloseValue = xYZLineSeries.LabelContainsZValue;
				downLine = xYZLineSeries.PointBorder;
				downLines = xYZLineSeries.PointBorders;
				downFill = xYZLineSeries.PointFill;
				downFills = xYZLineSeries.PointFills;
				areaBorder = xYZLineSeries.LineBorder;
				areaBorders = xYZLineSeries.LineBorders;
				if (allowChangeShape)
				{
					pointMarker = xYZLineSeries.PointMarker;
					pointMarkers = xYZLineSeries.PointMarkers;
				}
				smoothedLine = xYZLineSeries.SmoothedLine;
				varyColors = xYZLineSeries.VaryColors;
			}
			else if (sourceSeries is XYZPointSeries)
			{
				XYZPointSeries xYZPointSeries = (XYZPointSeries)sourceSeries;
				labelContainsValue = xYZPointSeries.LabelContainsXValue;
				labelContainsLowValue = xYZPointSeries.LabelContainsYValue;
				labelContainsCloseValue = xYZPointSeries.LabelContainsZValue;
				areaBorder = xYZPointSeries.PointBorder;
				areaBorders = xYZPointSeries.PointBorders;
				areaFill = xYZPointSeries.PointFill;
				areaFills = xYZPointSeries.PointFills;
				if (allowChangeShape)
				{
					pointMarker = xYZPointSeries.PointMarker;
					pointMarkers = xYZPointSeries.PointMarkers;
				}
				varyColors = xYZPointSeries.VaryColors;
			}
			else if (sourceSeries is XYZSurfaceSeries)
			{
				XYZSurfaceSeries xYZSurfaceSeries = (XYZSurfaceSeries)sourceSeries;
				// A surface fills only one fill and one line; its collections stay null.
				areaFill = xYZSurfaceSeries.SurfaceFill;
				areaBorder = xYZSurfaceSeries.SurfaceLine;
			}
			#endregion

			#region 共通の設定をコピー
			// These label properties sit on the base Series and are copied for every pair of
			// kinds. A null source or target throws here, because the type tests above are simply
			// false for null.
			targetSeries.LabelBorder = sourceSeries.LabelBorder;
			targetSeries.LabelContainsSeriesName = sourceSeries.LabelContainsSeriesName;
			targetSeries.LabelFill = sourceSeries.LabelFill;
			targetSeries.LabelNumberFormat = sourceSeries.LabelNumberFormat;
			targetSeries.LabelSeparator = sourceSeries.LabelSeparator;
			targetSeries.LabelTextFill = sourceSeries.LabelTextFill;
			targetSeries.LabelTextFont = sourceSeries.LabelTextFont;
			targetSeries.LabelVisible = sourceSeries.LabelVisible;

			#region 別々の値じゃないと,アクセスできないプロパティ
			// YSeries,RadarSeries
			if (targetSeries is YSeries)
			{
				YSeries targetSeries2 = (YSeries)targetSeries;
				// A Y or Radar target receives the category-name flag found in the source, or
				// false if the source does not carry one.
				targetSeries2.LabelContainsCategoryName = labelContainsCategoryName;
			}
			else if (targetSeries is RadarSeries)
			{
				RadarSeries targetSeries2 = (RadarSeries)targetSeries;
				targetSeries2.LabelContainsCategoryName = labelContainsCategoryName;
			}
			#endregion
			#endregion

			#region あるクラス個別の設定
			// This second chain writes the slots into the target. As with the source chain, only
			// the first branch whose type test passes runs. A target of a kind with no branch
			// receives only the label settings copied above.
			if (targetSeries is AreaSeries)
			{
				AreaSeries targetSeries2 = (AreaSeries)targetSeries;
				targetSeries2.AreaBorder = areaBorder;
				// Each collection is cleared before AddRange so that the target's earlier entries
				// do not remain next to the copied ones. The target's existing collection object
				// is refilled rather than replaced.
				targetSeries2.AreaBorders.Clear();
				targetSeries2.AreaBorders.AddRange(CreateArray(areaBorders));
				targetSeries2.AreaFill = areaFill;
				targetSeries2.AreaFills.Clear();
				targetSeries2.AreaFills.AddRange(CreateArray(areaFills));
				// AutoOrigin and Origin come from the slots, so non-area, non-bar sources reset
				// them to true and 0.0.
				targetSeries2.AutoOrigin = autoOrigin;
				targetSeries2.DropLinesLine = dropLinesLine;
				targetSeries2.DropLinesVisible = dropLinesVisible;
				targetSeries2.GapDepth = gapDepth;
				targetSeries2.LabelContainsValue = labelContainsValue;
				targetSeries2.Origin = origin;
				targetSeries2.SmoothedLine = smoothedLine;
			}
			else if (targetSeries is BarSeries)
			{
				BarSeries targetSeries2 = (BarSeries)targetSeries;
				targetSeries2.AutoOrigin = autoOrigin;
				targetSeries2.BarBorder = areaBorder;
				targetSeries2.BarBorders.Clear();
				targetSeries2.BarBorders.AddRange(CreateArray(areaBorders));
				targetSeries2.BarFill = areaFill;
				targetSeries2.BarFills.Clear();
				targetSeries2.BarFills.AddRange(CreateArray(areaFills));
				// With shape changes disallowed the target keeps its own BarShape, even when the
				// source is another bar kind.
				if (allowChangeShape)
					targetSeries2.BarShape = barShape;
				targetSeries2.BottomBevel = bottomBevel;
				targetSeries2.BottomBevels.Clear();
				targetSeries2.BottomBevels.AddRange(CreateArray(bottomBevels));
				targetSeries2.GapDepth = gapDepth;
				targetSeries2.GapWidth = gapWidth;
				targetSeries2.LabelContainsValue = labelContainsValue;
				targetSeries2.Origin = origin;
				targetSeries2.TopBevel = topBevel;
				targetSeries2.TopBevels.Clear();
				targetSeries2.TopBevels.AddRange(CreateArray(topBevels));
				// VaryColors is not copied from a pie source onto non-pie targets, so a pie's
				// per-slice colouring does not spread to them. The same guard repeats in every
				// non-pie target branch below.
				if (!(sourceSeries is PieSeries))
					targetSeries2.VaryColors = varyColors;
			}
			else if (targetSeries is CandlestickSeries)
			{
				CandlestickSeries targetSeries2 = (CandlestickSeries)targetSeries;
				// The down slots become the candlestick's down look and the main slots its up
				// look. A LineSeries source therefore gives the line look to the up side and the
				// point look to the down side.
				targetSeries2.DownBorder = downLine;
				targetSeries2.DownBorders.Clear();
				targetSeries2.DownBorders.AddRange(CreateArray(downLines));
				targetSeries2.DownFill = downFill;
				targetSeries2.DownFills.Clear();
				targetSeries2.DownFills.AddRange(CreateArray(downFills));
				targetSeries2.GapDepth = gapDepth;
				targetSeries2.GapWidth = gapWidth;
				targetSeries2.LabelContainsOpenValue = labelContainsOpenValue;
				targetSeries2.LabelContainsHighValue = labelContainsValue;
				targetSeries2.LabelContainsLowValue = labelContainsLowValue;
				targetSeries2.LabelContainsCloseValue = labelContainsCloseValue;
				targetSeries2.UpBorder = areaBorder;
				targetSeries2.UpBorders.Clear();
				targetSeries2.UpBorders.AddRange(CreateArray(areaBorders));
				targetSeries2.UpFill = areaFill;
				targetSeries2.UpFills.Clear();
				targetSeries2.UpFills.AddRange(CreateArray(areaFills));
			}
			else if (targetSeries is ClusteredBarSeries)
			{
				ClusteredBarSeries targetSeries2 = (ClusteredBarSeries)targetSeries;
				targetSeries2.AutoOrigin = autoOrigin;
				targetSeries2.GapDepth = gapDepth;
				targetSeries2.GapWidth = gapWidth;
				targetSeries2.Origin = origin;
				// Overlap is filled only by a clustered bar source; any other source sets it to 0.
				targetSeries2.Overlap = overlap;
			}
			else if (targetSeries is HighLowAreaSeries)
			{
				HighLowAreaSeries targetSeries2 = (HighLowAreaSeries)targetSeries;
				targetSeries2.AreaBorder = areaBorder;
				targetSeries2.AreaBorders.Clear();
				targetSeries2.AreaBorders.AddRange(CreateArray(areaBorders));
				targetSeries2.AreaFill = areaFill;
				targetSeries2.AreaFills.Clear();
				targetSeries2.AreaFills.AddRange(CreateArray(areaFills));
				targetSeries2.DropLinesLine = dropLinesLine;
				targetSeries2.DropLinesVisible = dropLinesVisible;
				targetSeries2.GapDepth = gapDepth;
				// High maps back from the first-value slot and Low from the second. This pairs
				// with how the high-low source branches stored them.
				targetSeries2.LabelContainsHighValue = labelContainsValue;
				targetSeries2.LabelContainsLowValue = labelContainsLowValue;
			}
			else if (targetSeries is HighLowBarSeries)
			{
				HighLowBarSeries targetSeries2 = (HighLowBarSeries)targetSeries;
				targetSeries2.BarBorder = areaBorder;
				targetSeries2.BarBorders.Clear();
				targetSeries2.BarBorders.AddRange(CreateArray(areaBorders));
				targetSeries2.BarFill = areaFill;
				targetSeries2.BarFills.Clear();
				targetSeries2.BarFills.AddRange(CreateArray(areaFills));
				if (allowChangeShape)
					targetSeries2.BarShape = barShape;
				targetSeries2.BottomBevel = bottomBevel;
				targetSeries2.BottomBevels.Clear();
				targetSeries2.BottomBevels.AddRange(CreateArray(bottomBevels));
				targetSeries2.GapDepth = gapDepth;
				targetSeries2.GapWidth = gapWidth;
				targetSeries2.LabelContainsHighValue = labelContainsValue;
				targetSeries2.LabelContainsLowValue = labelContainsLowValue;
				targetSeries2.TopBevel = topBevel;
				targetSeries2.TopBevels.Clear();
				targetSeries2.TopBevels.AddRange(CreateArray(topBevels));
				if (!(sourceSeries is PieSeries))
					targetSeries2.VaryColors = varyColors;
			}
			else if (targetSeries is HighLowCloseSeries)
			{
				HighLowCloseSeries targetSeries2 = (HighLowCloseSeries)targetSeries;
				targetSeries2.GapWidth = gapWidth;
				targetSeries2.LabelContainsHighValue = labelContainsValue;
				targetSeries2.LabelContainsLowValue = labelContainsLowValue;
				targetSeries2.LabelContainsCloseValue = labelContainsCloseValue;
				// The main border slot becomes the high-low-close Line. A bar source's bar
				// borders, for example, end up as this line.
				targetSeries2.Line = areaBorder;
				targetSeries2.Lines.Clear();
				targetSeries2.Lines.AddRange(CreateArray(areaBorders));
			}
			else if (targetSeries is LineSeries)
			{
				LineSeries targetSeries2 = (LineSeries)targetSeries;
				targetSeries2.DropLinesLine = dropLinesLine;
				targetSeries2.DropLinesVisible = dropLinesVisible;
				targetSeries2.GapDepth = gapDepth;
				targetSeries2.LabelContainsValue = labelContainsValue;
				// For point-kind sources the main slots hold the point look, not a line. The
				// branch routes them into the Point properties and gives the line no border or
				// fill. Copying a PointSeries onto a LineSeries therefore shows the points as they
				// were, with an empty line look.
				if (sourceSeries is PointSeries || sourceSeries is XYPointSeries ||
						sourceSeries is XYZPointSeries || sourceSeries is RadarPointSeries ||
						sourceSeries is PolarPointSeries)
				{
					targetSeries2.LineBorder = null;
					targetSeries2.LineBorders.Clear();
					// The cast gives the null a type, so the call can pick the CreateArray that
					// takes a LineCollection.
					targetSeries2.LineBorders.AddRange(CreateArray((LineCollection)null));
					targetSeries2.LineFill = null;
					targetSeries2.LineFills.Clear();
					targetSeries2.LineFills.AddRange(CreateArray((FillCollection)null));
					targetSeries2.PointBorder = areaBorder;
					targetSeries2.PointBorders.Clear();
					targetSeries2.PointBorders.AddRange(CreateArray(areaBorders));
					targetSeries2.PointFill = areaFill;
					targetSeries2.PointFills.Clear();
					targetSeries2.PointFills.AddRange(CreateArray(areaFills));
				}
				else
				{
					// For every other source the main slots hold the line look and the down slots
					// hold the point look, as stored by the line-kind source branches.
					targetSeries2.LineBorder = areaBorder;
					targetSeries2.LineBorders.Clear();
					targetSeries2.LineBorders.AddRange(CreateArray(areaBorders));
					targetSeries2.LineFill = areaFill;
					targetSeries2.LineFills.Clear();
					targetSeries2.LineFills.AddRange(CreateArray(areaFills));
					targetSeries2.PointBorder = downLine;
					targetSeries2.PointBorders.Clear();
					targetSeries2.PointBorders.AddRange(CreateArray(downLines));
					targetSeries2.PointFill = downFill;
					targetSeries2.PointFills.Clear();
					targetSeries2.PointFills.AddRange(CreateArray(downFills));
				}
				// Markers move only when shape changes are allowed. Otherwise the target keeps its
				// own point markers.
				if (allowChangeShape)
				{
					targetSeries2.PointMarker = pointMarker;
					targetSeries2.PointMarkers.Clear();
					targetSeries2.PointMarkers.AddRange(CreateArray(pointMarkers));
				}
				// SmoothedLine is filled only by Area, Line, XYLine and XYZLine sources, so any
				// other source turns smoothing off.
				targetSeries2.SmoothedLine = smoothedLine;
				if (!(sourceSeries is PieSeries))
					targetSeries2.VaryColors = varyColors;
			}
			else if (targetSeries is OpenHighLowCloseSeries)
			{
				OpenHighLowCloseSeries targetSeries2 = (OpenHighLowCloseSeries)targetSeries;
				targetSeries2.DownLine = downLine;
				targetSeries2.DownLines.Clear();
				targetSeries2.DownLines.AddRange(CreateArray(downLines));
				targetSeries2.GapWidth = gapWidth;
				// The four value flags come from the same slots the candlestick target uses, so
				// copying between candlestick and open-high-low-close keeps each flag on its own
				// value.
				targetSeries2.LabelContainsHighValue = labelContainsValue;
				targetSeries2.LabelContainsCloseValue = labelContainsCloseValue;
				targetSeries2.LabelContainsLowValue = labelContainsLowValue;
				targetSeries2.LabelContainsOpenValue = labelContainsOpenValue;
				targetSeries2.UpLine = areaBorder;
				targetSeries2.UpLines.Clear();
				targetSeries2.UpLines.AddRange(CreateArray(areaBorders));
			}
			else if (targetSeries is PieSeries)
			{
				PieSeries targetSeries2 = (PieSeries)targetSeries;
				targetSeries2.BottomBevel = bottomBevel;
				targetSeries2.BottomBevels.Clear();
				targetSeries2.BottomBevels.AddRange(CreateArray(bottomBevels));
				// Pie targets also receive the category-name flag, which a Y/Radar or Pie source
				// filled.
				targetSeries2.LabelContainsCategoryName = labelContainsCategoryName;
				targetSeries2.LabelContainsValue = labelContainsValue;
				targetSeries2.LabelContainsPercentage = labelContainsPercentage;
				targetSeries2.PieBorder = areaBorder;
				targetSeries2.PieBorders.Clear();
				targetSeries2.PieBorders.AddRange(CreateArray(areaBorders));
				targetSeries2.PieFill = areaFill;
				targetSeries2.PieFills.Clear();
				targetSeries2.PieFills.AddRange(CreateArray(areaFills));
				targetSeries2.TopBevel = topBevel;
				targetSeries2.TopBevels.Clear();
				targetSeries2.TopBevels.AddRange(CreateArray(topBevels));
				// The pie target's VaryColors is written only when the source is also a pie, which
				// is the reverse of the guard on non-pie targets.
				if (sourceSeries is PieSeries)
					targetSeries2.VaryColors = varyColors;
			}
			else if (targetSeries is PointSeries)
			{
				PointSeries targetSeries2 = (PointSeries)targetSeries;
				targetSeries2.DropLinesLine = dropLinesLine;
				targetSeries2.DropLinesVisible = dropLinesVisible;
				targetSeries2.GapDepth = gapDepth;
				targetSeries2.LabelContainsValue = labelContainsValue;
				// Point targets take their look from the main slots. A LineSeries source therefore
				// gives its line border and fill to the points, not its point look.
				targetSeries2.PointBorder = areaBorder;
				targetSeries2.PointBorders.Clear();
				targetSeries2.PointBorders.AddRange(CreateArray(areaBorders));
				targetSeries2.PointFill = areaFill;
				targetSeries2.PointFills.Clear();
				targetSeries2.PointFills.AddRange(CreateArray(areaFills));
				if (allowChangeShape)
				{
					targetSeries2.PointMarker = pointMarker;
					targetSeries2.PointMarkers.Clear();
					targetSeries2.PointMarkers.AddRange(CreateArray(pointMarkers));
				}
				if (!(sourceSeries is PieSeries))
					targetSeries2.VaryColors = varyColors;
			}
			else if (targetSeries is PolarAreaSeries)
			{
				PolarAreaSeries targetSeries2 = (PolarAreaSeries)targetSeries;
				targetSeries2.AreaBorder = areaBorder;
				targetSeries2.AreaBorders.Clear();
				targetSeries2.AreaBorders.AddRange(CreateArray(areaBorders));
				targetSeries2.AreaFill = areaFill;
				targetSeries2.AreaFills.Clear();
				targetSeries2.AreaFills.AddRange(CreateArray(areaFills));
				// CloseContour is filled only by the polar and radar area and line sources, so any
				// other source writes false.
				targetSeries2.CloseContour = closeContour;
				targetSeries2.GapDepth = gapDepth;
				targetSeries2.LabelContainsXValue = labelContainsValue;
				targetSeries2.LabelContainsYValue = labelContainsLowValue;
			}
			else if (targetSeries is PolarLineSeries)
			{
				PolarLineSeries targetSeries2 = (PolarLineSeries)targetSeries;
				targetSeries2.CloseContour = closeContour;
				targetSeries2.GapDepth = gapDepth;
				targetSeries2.LabelContainsXValue = labelContainsValue;
				targetSeries2.LabelContainsYValue = labelContainsLowValue;
				// The same point-source rerouting as for LineSeries applies to polar line targets.
				if (sourceSeries is PointSeries || sourceSeries is XYPointSeries ||
						sourceSeries is XYZPointSeries || sourceSeries is RadarPointSeries ||
						sourceSeries is PolarPointSeries)
				{
					targetSeries2.LineBorder = null;
					targetSeries2.LineBorders.Clear();
					targetSeries2.LineBorders.AddRange(CreateArray((LineCollection)null));
					targetSeries2.LineFill = null;
					targetSeries2.LineFills.Clear();
					targetSeries2.LineFills.AddRange(CreateArray((FillCollection)null));
					targetSeries2.PointBorder = areaBorder;
					targetSeries2.PointBorders.Clear();
					targetSeries2.PointBorders.AddRange(CreateArray(areaBorders));
					targetSeries2.PointFill = areaFill;
					targetSeries2.PointFills.Clear();
					targetSeries2.PointFills.AddRange(CreateArray(areaFills));
				}
				else
				{
					targetSeries2.LineBorder = areaBorder;
					targetSeries2.LineBorders.Clear();
					targetSeries2.LineBorders.AddRange(CreateArray(areaBorders));
					targetSeries2.LineFill = areaFill;
					targetSeries2.LineFills.Clear();
					targetSeries2.LineFills.AddRange(CreateArray(areaFills));
					targetSeries2.PointBorder = downLine;
					targetSeries2.PointBorders.Clear();
					targetSeries2.PointBorders.AddRange(CreateArray(downLines));
					targetSeries2.PointFill = downFill;
					targetSeries2.PointFills.Clear();
					targetSeries2.PointFills.AddRange(CreateArray(downFills));
				}
				if (allowChangeShape)
				{
					targetSeries2.PointMarker = pointMarker;
					targetSeries2.PointMarkers.Clear();
					targetSeries2.PointMarkers.AddRange(CreateArray(pointMarkers));
				}
				if (!(sourceSeries is PieSeries))
					targetSeries2.VaryColors = varyColors;
			}
			else if (targetSeries is PolarPointSeries)
			{
				PolarPointSeries targetSeries2 = (PolarPointSeries)targetSeries;
				targetSeries2.GapDepth = gapDepth;
				targetSeries2.LabelContainsXValue = labelContainsValue;
				targetSeries2.LabelContainsYValue = labelContainsLowValue;
				targetSeries2.PointBorder = areaBorder;
				targetSeries2.PointBorders.Clear();
				targetSeries2.PointBorders.AddRange(CreateArray(areaBorders));
				targetSeries2.PointFill = areaFill;
				targetSeries2.PointFills.Clear();
				targetSeries2.PointFills.AddRange(CreateArray(areaFills));
				if (allowChangeShape)
				{
					targetSeries2.PointMarker = pointMarker;
					targetSeries2.PointMarkers.Clear();
					targetSeries2.PointMarkers.AddRange(CreateArray(pointMarkers));
				}
				if (!(sourceSeries is PieSeries))
					targetSeries2.VaryColors = varyColors;
			}
			else if (targetSeries is RadarAreaSeries)
			{
				RadarAreaSeries targetSeries2 = (RadarAreaSeries)targetSeries;
				targetSeries2.AreaBorder = areaBorder;
				targetSeries2.AreaBorders.Clear();
				targetSeries2.AreaBorders.AddRange(CreateArray(areaBorders));
				targetSeries2.AreaFill = areaFill;
				targetSeries2.AreaFills.Clear();
				targetSeries2.AreaFills.AddRange(CreateArray(areaFills));
				targetSeries2.CloseContour = closeContour;
				targetSeries2.GapDepth = gapDepth;
				targetSeries2.LabelContainsValue = labelContainsValue;
			}
			else if (targetSeries is RadarLineSeries)
			{
				RadarLineSeries targetSeries2 = (RadarLineSeries)targetSeries;
				targetSeries2.CloseContour = closeContour;
				targetSeries2.GapDepth = gapDepth;
				targetSeries2.LabelContainsValue = labelContainsValue;
				// The same point-source rerouting applies to radar line targets.
				if (sourceSeries is PointSeries || sourceSeries is XYPointSeries ||
						sourceSeries is XYZPointSeries || sourceSeries is RadarPointSeries ||
						sourceSeries is PolarPointSeries)
				{
					targetSeries2.LineBorder = null;
					targetSeries2.LineBorders.Clear();
					targetSeries2.LineBorders.AddRange(CreateArray((LineCollection)null));
					targetSeries2.LineFill = null;
					targetSeries2.LineFills.Clear();
					targetSeries2.LineFills.AddRange(CreateArray((FillCollection)null));
					targetSeries2.PointBorder = areaBorder;
					targetSeries2.PointBorders.Clear();
					targetSeries2.PointBorders.AddRange(CreateArray(areaBorders));
					targetSeries2.PointFill = areaFill;
					targetSeries2.PointFills.Clear();
					targetSeries2.PointFills.AddRange(CreateArray(areaFills));
				}
				else
				{
					targetSeries2.LineBorder = areaBorder;
					targetSeries2.LineBorders.Clear();
					targetSeries2.LineBorders.AddRange(CreateArray(areaBorders));
					targetSeries2.LineFill = areaFill;
					targetSeries2.LineFills.Clear();
					targetSeries2.LineFills.AddRange(CreateArray(areaFills));
					targetSeries2.PointBorder = downLine;
					targetSeries2.PointBorders.Clear();
					targetSeries2.PointBorders.AddRange(CreateArray(downLines));
					targetSeries2.PointFill = downFill;
					targetSeries2.PointFills.Clear();
					targetSeries2.PointFills.AddRange(CreateArray(downFills));
				}
				if (allowChangeShape)
				{
					targetSeries2.PointMarker = pointMarker;
					targetSeries2.PointMarkers.Clear();
					targetSeries2.PointMarkers.AddRange(CreateArray(pointMarkers));
				}
				if (!(sourceSeries is PieSeries))
					targetSeries2.VaryColors = varyColors;
			}
			else if (targetSeries is RadarPointSeries)
			{
				RadarPointSeries targetSeries2 = (RadarPointSeries)targetSeries;
				targetSeries2.GapDepth = gapDepth;
				targetSeries2.LabelContainsValue = labelContainsValue;
				targetSeries2.PointBorder = areaBorder;
				targetSeries2.PointBorders.Clear();
				targetSeries2.PointBorders.AddRange(CreateArray(areaBorders));
				targetSeries2.PointFill = areaFill;
				targetSeries2.PointFills.Clear();
				targetSeries2.PointFills.AddRange(CreateArray(areaFills));
				if (allowChangeShape)
				{
					targetSeries2.PointMarker = pointMarker;
					targetSeries2.PointMarkers.Clear();
					targetSeries2.PointMarkers.AddRange(CreateArray(pointMarkers));
				}
				if (!(sourceSeries is PieSeries))
					targetSeries2.VaryColors = varyColors;
			}
			else if (targetSeries is StackedAreaSeries)
			{
				StackedAreaSeries targetSeries2 = (StackedAreaSeries)targetSeries;
				// Stacked targets receive only GapDepth, and GapWidth for bars, beyond the common
				// label settings.
				targetSeries2.GapDepth = gapDepth;
			}
			else if (targetSeries is StackedBarSeries)
			{
				StackedBarSeries targetSeries2 = (StackedBarSeries)targetSeries;
				targetSeries2.GapDepth = gapDepth;
				targetSeries2.GapWidth = gapWidth;
			}
			else if (targetSeries is StackedLineSeries)
			{
				StackedLineSeries targetSeries2 = (StackedLineSeries)targetSeries;
				targetSeries2.GapDepth = gapDepth;
			}
			else if (targetSeries is StackedPointSeries)
			{
				StackedPointSeries targetSeries2 = (StackedPointSeries)targetSeries;
				targetSeries2.GapDepth = gapDepth;
			}
			else if (targetSeries is XYBubbleSeries)
			{
				XYBubbleSeries targetSeries2 = (XYBubbleSeries)targetSeries;
				// BubbleSize, NegativeVisible and SizeRepresentsArea keep their starting values
				// unless the source was also a bubble series.
				targetSeries2.BubbleSize = bubbleSize;
				targetSeries2.GapDepth = gapDepth;
				targetSeries2.LabelContainsXValue = labelContainsValue;
				targetSeries2.LabelContainsYValue = labelContainsLowValue;
				// The third value slot becomes the size flag, so an XYZ source's Z flag turns into
				// the bubble's size flag.
				targetSeries2.LabelContainsSizeValue = labelContainsCloseValue;
				targetSeries2.NegativeBorder = downLine;
				targetSeries2.NegativeBorders.Clear();
				targetSeries2.NegativeBorders.AddRange(CreateArray(downLines));
				targetSeries2.NegativeFill = downFill;
				targetSeries2.NegativeFills.Clear();
				targetSeries2.NegativeFills.AddRange(CreateArray(downFills));
				targetSeries2.PositiveBorder = areaBorder;
				targetSeries2.PositiveBorders.Clear();
				targetSeries2.PositiveBorders.AddRange(CreateArray(areaBorders));
				targetSeries2.PositiveFill = areaFill;
				targetSeries2.PositiveFills.Clear();
				targetSeries2.PositiveFills.AddRange(CreateArray(areaFills));
				targetSeries2.NegativeVisible = negativeVisible;
				targetSeries2.SizeRepresentsArea = sizeRepresentsArea;
				if (!(sourceSeries is PieSeries))
					targetSeries2.VaryColors = varyColors;
			}
			else if (targetSeries is XYLineSeries)
			{
				XYLineSeries targetSeries2 = (XYLineSeries)targetSeries;
				targetSeries2.GapDepth = gapDepth;
				targetSeries2.LabelContainsXValue = labelContainsValue;
				targetSeries2.LabelContainsYValue = labelContainsLowValue;
				// The same point-source rerouting applies here. In the other case this branch
				// writes the point properties before the line properties, the reverse of the
				// LineSeries branch, but the values are identical.
				if (sourceSeries is PointSeries || sourceSeries is XYPointSeries ||
						sourceSeries is XYZPointSeries || sourceSeries is RadarPointSeries ||
						sourceSeries is PolarPointSeries)
				{
					targetSeries2.LineBorder = null;
					targetSeries2.LineBorders.Clear();
					targetSeries2.LineBorders.AddRange(CreateArray((LineCollection)null));
					targetSeries2.LineFill = null;
					targetSeries2.LineFills.Clear();
					targetSeries2.LineFills.AddRange(CreateArray((FillCollection)null));
					targetSeries2.PointBorder = areaBorder;
					targetSeries2.PointBorders.Clear();
					targetSeries2.PointBorders.AddRange(CreateArray(areaBorders));
					targetSeries2.PointFill = areaFill;
					targetSeries2.PointFills.Clear();
					targetSeries2.PointFills.AddRange(CreateArray(areaFills));
				}
				else
				{
					targetSeries2.PointBorder = downLine;
					targetSeries2.PointBorders.Clear();
					targetSeries2.PointBorders.AddRange(CreateArray(downLines));
					targetSeries2.PointFill = downFill;
					targetSeries2.PointFills.Clear();
					targetSeries2.PointFills.AddRange(CreateArray(downFills));
					targetSeries2.LineBorder = areaBorder;
					targetSeries2.LineBorders.Clear();
					targetSeries2.LineBorders.AddRange(CreateArray(areaBorders));
					targetSeries2.LineFill = areaFill;
					targetSeries2.LineFills.Clear();
					targetSeries2.LineFills.AddRange(CreateArray(areaFills));
				}
				if (allowChangeShape)
				{
					targetSeries2.PointMarker = pointMarker;
					targetSeries2.PointMarkers.Clear();
					targetSeries2.PointMarkers.AddRange(CreateArray(pointMarkers));
				}
				targetSeries2.SmoothedLine = smoothedLine;
				if (!(sourceSeries is PieSeries))
					targetSeries2.VaryColors = varyColors;
			}
			else if (targetSeries is XYPointSeries)
			{
				XYPointSeries targetSeries2 = (XYPointSeries)targetSeries;
				targetSeries2.GapDepth = gapDepth;
				targetSeries2.LabelContainsXValue = labelContainsValue;
				targetSeries2.LabelContainsYValue = labelContainsLowValue;
				targetSeries2.PointBorder = areaBorder;
				targetSeries2.PointBorders.Clear();
				targetSeries2.PointBorders.AddRange(CreateArray(areaBorders));
				targetSeries2.PointFill = areaFill;
				targetSeries2.PointFills.Clear();
				targetSeries2.PointFills.AddRange(CreateArray(areaFills));
				if (allowChangeShape)
				{
					targetSeries2.PointMarker = pointMarker;
					targetSeries2.PointMarkers.Clear();
					targetSeries2.PointMarkers.AddRange(CreateArray(pointMarkers));
				}
				if (!(sourceSeries is PieSeries))
					targetSeries2.VaryColors = varyColors;
			}
			else if (targetSeries is XYZLineSeries)
			{
				XYZLineSeries targetSeries2 = (XYZLineSeries)targetSeries;
				targetSeries2.LabelContainsXValue = labelContainsValue;
				targetSeries2.LabelContainsYValue = labelContainsLowValue;
				targetSeries2.LabelContainsZValue = labelContainsCloseValue;
				if (sourceSeries is PointSeries || sourceSeries is XYPointSeries ||
						sourceSeries is XYZPointSeries || sourceSeries is RadarPointSeries ||
						sourceSeries is PolarPointSeries)
				{
					// The XYZ line target has no line fill handled here. The point-source branch
					// only empties its line border before taking the point look from the main
					// slots.
					targetSeries2.LineBorder = null;
					targetSeries2.LineBorders.Clear();
					targetSeries2.LineBorders.AddRange(CreateArray((LineCollection)null));
					targetSeries2.PointBorder = areaBorder;
					targetSeries2.PointBorders.Clear();
					targetSeries2.PointBorders.AddRange(CreateArray(areaBorders));
					targetSeries2.PointFill = areaFill;
					targetSeries2.PointFills.Clear();
					targetSeries2.PointFills.AddRange(CreateArray(areaFills));
				}
				else
				{
					// For non-point sources the down slots feed the points and the main border
					// slot feeds the line; the main fill slot is not used by this target.
					targetSeries2.PointBorder = downLine;
					targetSeries2.PointBorders.Clear();
					targetSeries2.PointBorders.AddRange(CreateArray(downLines));
					targetSeries2.PointFill = downFill;
					targetSeries2.PointFills.Clear();
					targetSeries2.PointFills.AddRange(CreateArray(downFills));
					targetSeries2.LineBorder = areaBorder;
					targetSeries2.LineBorders.Clear();
					targetSeries2.LineBorders.AddRange(CreateArray(areaBorders));
				}
				if (allowChangeShape)
				{
					targetSeries2.PointMarker = pointMarker;
					targetSeries2.PointMarkers.Clear();
					targetSeries2.PointMarkers.AddRange(CreateArray(pointMarkers));
				}
				targetSeries2.SmoothedLine = smoothedLine;
				if (!(sourceSeries is PieSeries))
					targetSeries2.VaryColors = varyColors;
			}
			else if (targetSeries is XYZPointSeries)
			{
				XYZPointSeries targetSeries2 = (XYZPointSeries)targetSeries;
				targetSeries2.LabelContainsXValue = labelContainsValue;
				targetSeries2.LabelContainsYValue = labelContainsLowValue;
				targetSeries2.LabelContainsZValue = labelContainsCloseValue;
				targetSeries2.PointBorder = areaBorder;
				targetSeries2.PointBorders.Clear();
				targetSeries2.PointBorders.AddRange(CreateArray(areaBorders));
				targetSeries2.PointFill = areaFill;
				targetSeries2.PointFills.Clear();
				targetSeries2.PointFills.AddRange(CreateArray(areaFills));
				if (allowChangeShape)
				{
					targetSeries2.PointMarker = pointMarker;
					targetSeries2.PointMarkers.Clear();
					targetSeries2.PointMarkers.AddRange(CreateArray(pointMarkers));
				}
				if (!(sourceSeries is PieSeries))
					targetSeries2.VaryColors = varyColors;
			}
			else if (targetSeries is XYZSurfaceSeries)
			{
				XYZSurfaceSeries targetSeries2 = (XYZSurfaceSeries)targetSeries;
				// A surface takes only the main fill and border. Its collections are not touched.
				targetSeries2.SurfaceFill = areaFill;
				targetSeries2.SurfaceLine = areaBorder;
			}
			#endregion

			// The composite target itself has already received its own settings above. This step
			// then copies into its children, and only when the caller asked for it.
			if (copyInnerSeries && (targetSeries is ICompositeSeries))
			{
				ICompositeSeries targetCompositeSeries = (ICompositeSeries)targetSeries;
				if (sourceSeries is ICompositeSeries)
				{
					ICompositeSeries sourceCompositeSeries = (ICompositeSeries)sourceSeries;
					// Children are paired by index up to the shorter list. With 3 source children
					// and 5 target children, target children 0 to 2 are copied and 3 and 4 keep
					// their settings. The inner calls pass false, so only one level of children is
					// visited.
					int max = Math.Min(sourceCompositeSeries.Series.Count, targetCompositeSeries.Series.Count);
					for (int i = 0; i < max; ++i)
						CopySeriesSetting(sourceCompositeSeries.Series[i], targetCompositeSeries.Series[i], false, allowChangeShape);
				}
				else
				{
					// When the source is not composite, its single set of settings is applied to
					// every child of the target, again one level deep.
					foreach (Series item in targetCompositeSeries.Series)
					{
						// allowChangeShape is passed through, so children follow the same shape
						// rule as the parent.
						CopySeriesSetting(sourceSeries, item, false, allowChangeShape);
					}
				}
			}
		}
		#endregion
	}
}
