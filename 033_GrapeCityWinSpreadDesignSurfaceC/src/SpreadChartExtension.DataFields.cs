/*
 * Copies the data bindings of one chart series onto another, where the two series may be of
 * different chart types. The single method works in two phases. It first reads the source series
 * into shared slot variables: up to five DataField names, up to five DataSource objects, and the
 * inline value collections that have no DataSource. It then writes those same slots into whichever
 * member of the destination type sits in the matching position. The slots are ordered by position,
 * not by meaning. So a HighValues field on one type can end up in OpenValues on another, and an X
 * field can end up in CategoryNames.
 */
using System;

using FarPoint.Win.Chart;
using FarPoint.Win.Spread.DesignTime;

namespace GrapeCity.Win.Spread.Design.Surface.Core 
{
    internal partial class SpreadChartExtension
    {
        #region method

        /// <summary>
        /// Moves DataField names, and unless onlyDataField is set also DataSource objects and
        /// unbound collections, from sourceSeries to destinationSeries. When check is true, it
        /// first requires both series types to report the same GetDataRowCount. Source and
        /// destination are each matched against one if/else chain by runtime type. Only the first
        /// matching branch runs in each phase. A series type that matches none of the branches
        /// contributes nothing on the source side and receives nothing on the destination side.
        /// </summary>
        private void CopyDataFieldAndDataSource(Series sourceSeries, Series destinationSeries, bool check, bool onlyDataField)
        {
            // The check is optional, so callers that have already matched the types can skip it.
            // GetDataRowCount is called with the two runtime types, not with the series instances.
            if ( check )
            {
                int row  = GetDataRowCount( sourceSeries.GetType() );
                int row2 = GetDataRowCount( destinationSeries.GetType() );
				// A mismatch stops the copy before anything on the destination has been touched.
				// For example, if the source type reports 3 and the destination type reports 2,
				// the method throws and the destination keeps all its old bindings.
				if ( row != row2 )
					throw new ArgumentException( ExceptionStrings.RalraNo_Series_DataFieldCountMismatch );
            }

			// Positional DataField slots. categoryField holds CategoryNames or XValues,
			// valuesField holds the first value member, and third to fifth hold the later members.
			// Slots that the source type does not fill stay null, and null is then written into
			// the destination's matching DataField.
			string categoryField = null ;
			string valuesField   = null ;
			string thirdField    = null ;
			string fourthField   = null ;
			string fifthField    = null ;
			
			// DataSource slots in the same order as the field slots. They stay null when
			// onlyDataField is true, because they are only read in the !onlyDataField blocks.
			// Their null state is also what decides which collections are captured and later
			// copied.
			object categorySource = null ;
			object valuesSource   = null ;
			object thirdSource    = null ;
			object fourthSource   = null ;
			object fifthSource    = null ;

			// Collection slots, which are filled only for members whose DataSource is null.
			// Category-based types put their labels in categoryCollection and their value members
			// in first, second and so on. XY, XYZ and polar types have no string labels, so X goes
			// to firstCollection and Y to secondCollection. As a result, collection slot n pairs
			// with field slot n for those types, but with field slot n+1 for category-based types.
			StringCollection  categoryCollection = null ;
			DoubleCollection  firstCollection    = null ;
			DoubleCollection  secondCollection   = null ;
			DoubleCollection  thirdCollection    = null ;
			DoubleCollection  fourthCollection   = null ;
			DoubleCollection  fifthCollection    = null ;


			// Source phase. Line, point, bar, area, pie and radar series all expose CategoryNames
			// and Values, so each fills only the category and first-value slots.
			if ( sourceSeries is LineSeries )
			{
				LineSeries lineSeries = (LineSeries)sourceSeries ;

				categoryField = lineSeries.CategoryNames.DataField ;
				valuesField   = lineSeries.Values.DataField ;

				// With onlyDataField set, only the DataField names are gathered. The DataSource
				// and collection slots stay null, and the destination phase later ignores them
				// anyway.
				if (! onlyDataField )
				{
					categorySource = lineSeries.CategoryNames.DataSource ;
					valuesSource   = lineSeries.Values.DataSource ;
					
					// A collection is captured only when its member has no DataSource, which means
					// the member's data lives in the collection itself rather than coming from a
					// bound source.
					if ( categorySource == null ) categoryCollection = lineSeries.CategoryNames ;
					if ( valuesSource == null )firstCollection = lineSeries.Values ;
				}
			}
			else if ( sourceSeries is PointSeries )
			{
				PointSeries pointSeries = (PointSeries)sourceSeries ;

				categoryField = pointSeries.CategoryNames.DataField ;
				valuesField   = pointSeries.Values.DataField ;

				if (! onlyDataField ) 
				{
					categorySource = pointSeries.CategoryNames.DataSource ;
					valuesSource   = pointSeries.Values.DataSource ;
					
					if ( categorySource == null ) categoryCollection = pointSeries.CategoryNames ;
					if ( valuesSource == null )firstCollection = pointSeries.Values ;
				}
			}
			else  if ( sourceSeries is BarSeries )
			{
				BarSeries barSeries = (BarSeries)sourceSeries ;

				categoryField = barSeries.CategoryNames.DataField ;
				valuesField   = barSeries.Values.DataField ;

				if (! onlyDataField )
				{
					categorySource = barSeries.CategoryNames.DataSource ;
					valuesSource   = barSeries.Values.DataSource ;
					
					if ( categorySource == null )categoryCollection = barSeries.CategoryNames ;
					if ( valuesSource == null ) firstCollection = barSeries.Values ;
				}
			}
			else if ( sourceSeries is HighLowBarSeries )
			{
				// High goes to the values slot and Low to the third slot. Their collections go to
				// firstCollection and secondCollection, one position lower than the field slots
				// because CategoryNames uses categoryCollection.
				HighLowBarSeries highLowBarSeries = (HighLowBarSeries)sourceSeries ;

				categoryField = highLowBarSeries.CategoryNames.DataField ;
				valuesField   = highLowBarSeries.HighValues.DataField ;
				thirdField    = highLowBarSeries.LowValues.DataField ;

				if (! onlyDataField )
				{
					categorySource = highLowBarSeries.CategoryNames.DataSource ;
					valuesSource   = highLowBarSeries.HighValues.DataSource ;
					thirdSource    = highLowBarSeries.LowValues.DataSource ;
					
					if ( categorySource == null )categoryCollection = highLowBarSeries.CategoryNames ;
					if ( valuesSource == null ) firstCollection = highLowBarSeries.HighValues ;
					if ( thirdSource == null ) secondCollection = highLowBarSeries.LowValues ;
				}
			}
			else if ( sourceSeries is HighLowCloseSeries )
			{
				// Adds Close in the fourth field slot, with its collection in thirdCollection.
				HighLowCloseSeries highLowCloseSeries = (HighLowCloseSeries)sourceSeries ;

				categoryField = highLowCloseSeries.CategoryNames.DataField ;
				valuesField   = highLowCloseSeries.HighValues.DataField ;
				thirdField    = highLowCloseSeries.LowValues.DataField ;
				fourthField   = highLowCloseSeries.CloseValues.DataField ;

				if (! onlyDataField )
				{
					categorySource = highLowCloseSeries.CategoryNames.DataSource ;
					valuesSource   = highLowCloseSeries.HighValues.DataSource ;
					thirdSource    = highLowCloseSeries.LowValues.DataSource ;
					fourthSource   = highLowCloseSeries.CloseValues.DataSource ;

					if ( categorySource == null )categoryCollection = highLowCloseSeries.CategoryNames ;
					if ( valuesSource == null ) firstCollection = highLowCloseSeries.HighValues ;
					if ( thirdSource == null ) secondCollection = highLowCloseSeries.LowValues ;
					if ( fourthSource == null ) thirdCollection = highLowCloseSeries.CloseValues ;
				}
			}
			else if ( sourceSeries is OpenHighLowCloseSeries )
			{
				// Open takes the values slot, so High, Low and Close each shift one slot later
				// than in the high-low-close layout. A copy from HighLowCloseSeries to
				// OpenHighLowCloseSeries therefore places High into OpenValues, Low into
				// HighValues, and so on.
				OpenHighLowCloseSeries openHighLowCloseSeries = (OpenHighLowCloseSeries)sourceSeries ;

				categoryField = openHighLowCloseSeries.CategoryNames.DataField ;
				valuesField   = openHighLowCloseSeries.OpenValues.DataField ;
				thirdField    = openHighLowCloseSeries.HighValues.DataField ;
				fourthField   = openHighLowCloseSeries.LowValues.DataField ;
				fifthField    = openHighLowCloseSeries.CloseValues.DataField ;

				if (! onlyDataField )
				{
					categorySource = openHighLowCloseSeries.CategoryNames.DataSource ;
					valuesSource   = openHighLowCloseSeries.OpenValues.DataSource ;
					thirdSource    = openHighLowCloseSeries.HighValues.DataSource ;
					fourthSource   = openHighLowCloseSeries.LowValues.DataSource ;
					fifthSource    = openHighLowCloseSeries.CloseValues.DataSource ;

					if ( categorySource == null ) categoryCollection = openHighLowCloseSeries.CategoryNames ;
					if ( valuesSource == null )   firstCollection  = openHighLowCloseSeries.OpenValues ;
					if ( thirdSource == null )    secondCollection = openHighLowCloseSeries.HighValues ;
					if ( fourthSource == null )   thirdCollection  = openHighLowCloseSeries.LowValues ;
					if ( fifthSource == null )    fourthCollection = openHighLowCloseSeries.CloseValues ;
				}
			}
			else if ( sourceSeries is CandlestickSeries )
			{
				// Uses the same slot layout as OpenHighLowCloseSeries, so copying between these
				// two types maps every member onto the member of the same name.
				CandlestickSeries candlestickSeries = (CandlestickSeries)sourceSeries ;

				categoryField = candlestickSeries.CategoryNames.DataField ;
				valuesField   = candlestickSeries.OpenValues.DataField ;
				thirdField    = candlestickSeries.HighValues.DataField ;
				fourthField   = candlestickSeries.LowValues.DataField ;
				fifthField    = candlestickSeries.CloseValues.DataField ;

				if (! onlyDataField )
				{
					categorySource = candlestickSeries.CategoryNames.DataSource ;
					valuesSource   = candlestickSeries.OpenValues.DataSource ;
					thirdSource    = candlestickSeries.HighValues.DataSource ;
					fourthSource   = candlestickSeries.LowValues.DataSource ;
					fifthSource    = candlestickSeries.CloseValues.DataSource ;

					if ( categorySource == null ) categoryCollection = candlestickSeries.CategoryNames ;
					if ( valuesSource == null )   firstCollection  = candlestickSeries.OpenValues ;
					if ( thirdSource == null )    secondCollection = candlestickSeries.HighValues ;
					if ( fourthSource == null )   thirdCollection  = candlestickSeries.LowValues ;
					if ( fifthSource == null )    fourthCollection = candlestickSeries.CloseValues ;
				}
			}
			else if ( sourceSeries is AreaSeries )
			{
				// Same two-slot layout as the line, point and bar branches.
				AreaSeries areaSeries = (AreaSeries)sourceSeries ;

				categoryField = areaSeries.CategoryNames.DataField ;
				valuesField   = areaSeries.Values.DataField ;

				if (! onlyDataField )
				{
					categorySource = areaSeries.CategoryNames.DataSource ;
					valuesSource   = areaSeries.Values.DataSource ;

					if ( categorySource == null ) categoryCollection = areaSeries.CategoryNames ;
					if ( valuesSource == null )   firstCollection = areaSeries.Values ;
				}
			}
			else if ( sourceSeries is HighLowAreaSeries )
			{
				// Same slot layout as HighLowBarSeries, so the two interchange member for member.
				HighLowAreaSeries highLowAreaSeries = (HighLowAreaSeries)sourceSeries ;

				categoryField = highLowAreaSeries.CategoryNames.DataField ;
				valuesField   = highLowAreaSeries.HighValues.DataField ;
				thirdField    = highLowAreaSeries.LowValues.DataField ;

				if (! onlyDataField )
				{
					categorySource = highLowAreaSeries.CategoryNames.DataSource ;
					valuesSource   = highLowAreaSeries.HighValues.DataSource ;
					thirdSource    = highLowAreaSeries.LowValues.DataSource ;

					if ( categorySource == null ) categoryCollection = highLowAreaSeries.CategoryNames ;
					if ( valuesSource == null )   firstCollection = highLowAreaSeries.HighValues ;
					if ( thirdSource == null )    secondCollection = highLowAreaSeries.LowValues ;
				}
			}
			else if ( sourceSeries is XYLineSeries )
			{
				// XValues is placed in the category field slot so it lines up with CategoryNames
				// on category-based destinations. Its collection, however, is a DoubleCollection,
				// so it goes to firstCollection and YValues goes to secondCollection.
				XYLineSeries xyLineSeries = (XYLineSeries)sourceSeries ;

				categoryField = xyLineSeries.XValues.DataField ;
				valuesField   = xyLineSeries.YValues.DataField ;

				if (! onlyDataField )
				{
					categorySource = xyLineSeries.XValues.DataSource ;
					valuesSource   = xyLineSeries.YValues.DataSource ;

					if ( categorySource == null ) firstCollection = xyLineSeries.XValues ;
					if ( valuesSource == null ) secondCollection = xyLineSeries.YValues ;
				}
			}
			else if ( sourceSeries is XYPointSeries )
			{
				XYPointSeries xyPointSeries = (XYPointSeries)sourceSeries ;

				categoryField = xyPointSeries.XValues.DataField ;
				valuesField   = xyPointSeries.YValues.DataField ;

				if (! onlyDataField )
				{
					categorySource = xyPointSeries.XValues.DataSource ;
					valuesSource   = xyPointSeries.YValues.DataSource ;
					
					if ( categorySource == null ) firstCollection = xyPointSeries.XValues ;
					if ( valuesSource == null ) secondCollection = xyPointSeries.YValues ;

				}
			}
			else if ( sourceSeries is XYBubbleSeries )
			{
				// SizeValues fills the third field slot and thirdCollection, next to X and Y.
				XYBubbleSeries xyBubbleSeries = (XYBubbleSeries)sourceSeries ;

				categoryField = xyBubbleSeries.XValues.DataField ;
				valuesField   = xyBubbleSeries.YValues.DataField ;
				thirdField    = xyBubbleSeries.SizeValues.DataField ;

				if (! onlyDataField )
				{
					categorySource = xyBubbleSeries.XValues.DataSource ;
					valuesSource   = xyBubbleSeries.YValues.DataSource ;
					thirdSource    = xyBubbleSeries.SizeValues.DataSource ;

					if ( categorySource == null ) firstCollection = xyBubbleSeries.XValues ;
					if ( valuesSource == null )   secondCollection = xyBubbleSeries.YValues ;
					if ( thirdSource == null )    thirdCollection = xyBubbleSeries.SizeValues ;
				}
			}
			else if ( sourceSeries is XYZLineSeries )
			{
				// ZValues fills the third field slot and thirdCollection. This is the same layout
				// as XYZPointSeries and the bubble series, so these types exchange X, Y and the
				// third member positionally.
				XYZLineSeries xyzLineSeries = (XYZLineSeries)sourceSeries ;

				categoryField = xyzLineSeries.XValues.DataField ;
				valuesField   = xyzLineSeries.YValues.DataField ;
				thirdField    = xyzLineSeries.ZValues.DataField ;

				if (! onlyDataField )
				{
					categorySource = xyzLineSeries.XValues.DataSource ;
					valuesSource   = xyzLineSeries.YValues.DataSource ;
					thirdSource    = xyzLineSeries.ZValues.DataSource ;

					if ( categorySource == null ) firstCollection = xyzLineSeries.XValues ;
					if ( valuesSource == null )   secondCollection = xyzLineSeries.YValues ;
					if ( thirdSource == null )    thirdCollection = xyzLineSeries.ZValues ;
				}
			}
			else if ( sourceSeries is XYZPointSeries )
			{
				XYZPointSeries xyzPointSeries = (XYZPointSeries)sourceSeries ;

				categoryField = xyzPointSeries.XValues.DataField ;
				valuesField   = xyzPointSeries.YValues.DataField ;
				thirdField    = xyzPointSeries.ZValues.DataField ;

				if (! onlyDataField )
				{
					categorySource = xyzPointSeries.XValues.DataSource ;
					valuesSource   = xyzPointSeries.YValues.DataSource ;
					thirdSource    = xyzPointSeries.ZValues.DataSource ;

					if ( categorySource == null ) firstCollection = xyzPointSeries.XValues ;
					if ( valuesSource == null )   secondCollection = xyzPointSeries.YValues ;
					if ( thirdSource == null )    thirdCollection = xyzPointSeries.ZValues ;
				}
			}
			else if ( sourceSeries is XYZSurfaceSeries )
			{
				// A surface series keeps a list of DoubleCollections. The nested checks walk at
				// most its first five entries, stopping at the first index that is not present.
				// With Values.Count == 3, entries 0 to 2 fill the category, values and third field
				// slots and the first three collection slots. With Count == 7, entries 5 and 6 are
				// not read. With Count == 0, every slot stays null.
				XYZSurfaceSeries xyzSurfaceSeries = (XYZSurfaceSeries)sourceSeries;
				if (xyzSurfaceSeries.Values.Count > 0)
				{
					categoryField = xyzSurfaceSeries.Values[0].DataField;
					if (!onlyDataField)
					{
						categorySource = xyzSurfaceSeries.Values[0].DataSource;
					}
					// Unlike the other branches, this test sits outside the onlyDataField guard.
					// When onlyDataField is true, categorySource stays null and the collection is
					// captured anyway. The destination phase still copies collections only when
					// onlyDataField is false, so the extra capture has no effect.
					if (categorySource == null)
					{
						firstCollection = xyzSurfaceSeries.Values[0];
					}					
					// Each deeper level is entered only when the list has an element at that
					// index, so Values[n] is never read past Count - 1.
					if (xyzSurfaceSeries.Values.Count > 1)
					{
						valuesField = xyzSurfaceSeries.Values[1].DataField;
						if (!onlyDataField)
						{
							valuesSource = xyzSurfaceSeries.Values[1].DataSource;
						}
						if (valuesSource == null)
						{
							secondCollection = xyzSurfaceSeries.Values[1];
						}
						if (xyzSurfaceSeries.Values.Count > 2)
						{
							thirdField = xyzSurfaceSeries.Values[2].DataField;
							if (!onlyDataField)
							{
								thirdSource = xyzSurfaceSeries.Values[2].DataSource;
							}
							if (thirdSource == null)
							{
								thirdCollection = xyzSurfaceSeries.Values[2];
							}
							if (xyzSurfaceSeries.Values.Count > 3)
							{
								fourthField = xyzSurfaceSeries.Values[3].DataField;
								if (!onlyDataField)
								{
									fourthSource = xyzSurfaceSeries.Values[3].DataSource;
								}
								if (fourthSource == null)
								{
									fourthCollection = xyzSurfaceSeries.Values[3];
								}
								if (xyzSurfaceSeries.Values.Count > 4)
								{
									fifthField = xyzSurfaceSeries.Values[4].DataField;
									if (!onlyDataField)
									{
										fifthSource = xyzSurfaceSeries.Values[4].DataSource;
									}
									if (fifthSource == null)
									{
										fifthCollection = xyzSurfaceSeries.Values[4];
									}
								}
							}
						}
					}  					
				}
			}
			else if ( sourceSeries is PieSeries)
			{
				// Pie series use the same category-and-values layout as the line family.
				PieSeries pieSeries = (PieSeries)sourceSeries ;

				categoryField = pieSeries.CategoryNames.DataField ;
				valuesField   = pieSeries.Values.DataField ;

				if (! onlyDataField )
				{
					categorySource = pieSeries.CategoryNames.DataSource ;
					valuesSource   = pieSeries.Values.DataSource ;
					
					if ( categorySource == null ) categoryCollection = pieSeries.CategoryNames ;
					if ( valuesSource == null ) firstCollection = pieSeries.Values ;
				}
			}
			else if ( sourceSeries is PolarLineSeries )
			{
				// Polar series expose XValues and YValues as number collections, so they follow
				// the XY layout: the category field slot plus firstCollection for X, and
				// secondCollection for Y.
				PolarLineSeries polarLineSeries = (PolarLineSeries)sourceSeries ;

				categoryField = polarLineSeries.XValues.DataField ;
				valuesField   = polarLineSeries.YValues.DataField ;

				if (! onlyDataField )
				{
					categorySource = polarLineSeries.XValues.DataSource ;
					valuesSource   = polarLineSeries.YValues.DataSource ;
					
					if ( categorySource == null ) firstCollection = polarLineSeries.XValues ;
					if ( valuesSource == null ) secondCollection = polarLineSeries.YValues ;
				}
			}
			else if ( sourceSeries is PolarPointSeries )
			{
				PolarPointSeries polarPointSeries = (PolarPointSeries)sourceSeries ;

				categoryField = polarPointSeries.XValues.DataField ;
				valuesField   = polarPointSeries.YValues.DataField ;

				if (! onlyDataField )
				{
					categorySource = polarPointSeries.XValues.DataSource ;
					valuesSource   = polarPointSeries.YValues.DataSource ;
					
					if ( categorySource == null ) firstCollection = polarPointSeries.XValues ;
					if ( valuesSource == null ) secondCollection = polarPointSeries.YValues ;
				}
			}
			else if ( sourceSeries is PolarAreaSeries)
			{
				PolarAreaSeries polarAreaSeries = (PolarAreaSeries)sourceSeries ;

				categoryField = polarAreaSeries.XValues.DataField ;
				valuesField   = polarAreaSeries.YValues.DataField ;

				if (! onlyDataField )
				{
					categorySource = polarAreaSeries.XValues.DataSource ;
					valuesSource   = polarAreaSeries.YValues.DataSource ;
					
					if ( categorySource == null ) firstCollection = polarAreaSeries.XValues ;
					if ( valuesSource == null ) secondCollection = polarAreaSeries.YValues ;
				}
			}
			else if ( sourceSeries is RadarLineSeries)
			{
				// The three radar types use the category-based layout, so they exchange bindings
				// with line, bar, area and pie series slot for slot.
				RadarLineSeries radarLineSeries = (RadarLineSeries)sourceSeries ;

				categoryField = radarLineSeries.CategoryNames.DataField ;
				valuesField   = radarLineSeries.Values.DataField ;

				if (! onlyDataField )
				{
					categorySource = radarLineSeries.CategoryNames.DataSource ;
					valuesSource   = radarLineSeries.Values.DataSource ;
					
					if ( categorySource == null ) categoryCollection = radarLineSeries.CategoryNames ;
					if ( valuesSource == null ) firstCollection = radarLineSeries.Values ;
				}

			}
			else if ( sourceSeries is RadarPointSeries)
			{
				RadarPointSeries radarPointSeries = (RadarPointSeries)sourceSeries ;

				categoryField = radarPointSeries.CategoryNames.DataField ;
				valuesField   = radarPointSeries.Values.DataField ;

				if (! onlyDataField )
				{
					categorySource = radarPointSeries.CategoryNames.DataSource ;
					valuesSource   = radarPointSeries.Values.DataSource ;
					
					if ( categorySource == null ) categoryCollection = radarPointSeries.CategoryNames ;
					if ( valuesSource == null ) firstCollection = radarPointSeries.Values ;
				}
			}
			else if ( sourceSeries is RadarAreaSeries)
			{
				RadarAreaSeries radarAreaSeries = (RadarAreaSeries)sourceSeries ;

				categoryField = radarAreaSeries.CategoryNames.DataField ;
				valuesField   = radarAreaSeries.Values.DataField ;

				if (! onlyDataField )
				{
					categorySource = radarAreaSeries.CategoryNames.DataSource ;
					valuesSource   = radarAreaSeries.Values.DataSource ;
					
					if ( categorySource == null ) categoryCollection = radarAreaSeries.CategoryNames ;
					if ( valuesSource == null ) firstCollection = radarAreaSeries.Values ;
				}
			}
			

			// Destination phase. Each branch writes the shared slots back in the same positional
			// order used to read them. DataField is always assigned, even when the slot is null.
			// DataSource and the collection copies happen only when onlyDataField is false.
			if ( destinationSeries is LineSeries )
			{
				LineSeries lineSeries = (LineSeries)destinationSeries ;

				lineSeries.CategoryNames.DataField = categoryField ;
				lineSeries.Values.DataField   = valuesField ;

				// The DataSource assignments overwrite whatever binding the destination had,
				// including with null. This is what makes the member's own collection the one that
				// counts afterwards.
				if (! onlyDataField  )
				{
					lineSeries.CategoryNames.DataSource = categorySource ;
					lineSeries.Values.DataSource   = valuesSource ;
					
					// CopyCollection is called only for members whose source DataSource was null,
					// passing the captured collection from the slot with the same meaning and the
					// destination's member. Bound members get their DataSource instead.
					if ( categorySource == null ) CopyCollection( categoryCollection , lineSeries.CategoryNames) ;
					if ( valuesSource == null )  CopyCollection( firstCollection , lineSeries.Values) ;
				}
			}
			else if ( destinationSeries is PointSeries )
			{
				PointSeries pointSeries = (PointSeries)destinationSeries ;

				pointSeries.CategoryNames.DataField = categoryField ;
				pointSeries.Values.DataField   = valuesField ;

				if (! onlyDataField  )
				{
					pointSeries.CategoryNames.DataSource = categorySource ;
					pointSeries.Values.DataSource   = valuesSource ;
					
					if ( categorySource == null ) CopyCollection( categoryCollection , pointSeries.CategoryNames) ;
					if ( valuesSource == null )  CopyCollection( firstCollection , pointSeries.Values) ;
				}
			}
			else  if ( destinationSeries is BarSeries )
			{
				BarSeries barSeries = (BarSeries)destinationSeries ;

				barSeries.CategoryNames.DataField = categoryField ;
				barSeries.Values.DataField   = valuesField ;

				if (! onlyDataField   )
				{
					barSeries.CategoryNames.DataSource = categorySource ;
					barSeries.Values.DataSource   = valuesSource ;
					
					if ( categorySource == null ) CopyCollection( categoryCollection , barSeries.CategoryNames) ;
					if ( valuesSource == null )  CopyCollection( firstCollection , barSeries.Values) ;
				}
			}
			else if ( destinationSeries is HighLowBarSeries )
			{
				// The third field slot and its DataSource feed LowValues, while the collection
				// comes from secondCollection, mirroring the offset used when a high-low bar
				// series is read.
				HighLowBarSeries highLowBarSeries = (HighLowBarSeries)destinationSeries ;

				highLowBarSeries.CategoryNames.DataField = categoryField ;
				highLowBarSeries.HighValues.DataField    = valuesField ;
				highLowBarSeries.LowValues.DataField     = thirdField ;

				if (! onlyDataField )
				{
					highLowBarSeries.CategoryNames.DataSource = categorySource ;
					highLowBarSeries.HighValues.DataSource   = valuesSource ;
					highLowBarSeries.LowValues.DataSource     = thirdSource ;
					
					if ( categorySource == null ) CopyCollection( categoryCollection , highLowBarSeries.CategoryNames) ;
					if ( valuesSource == null )  CopyCollection( firstCollection , highLowBarSeries.HighValues ) ;
					if ( thirdSource == null )CopyCollection( secondCollection , highLowBarSeries.LowValues ) ;
				}
			}
			else if ( destinationSeries is HighLowCloseSeries )
			{
				// Close is written from the fourth field slot. A three-value source such as
				// HighLowBarSeries leaves that slot null, so CloseValues gets a null DataField.
				HighLowCloseSeries highLowCloseSeries = (HighLowCloseSeries)destinationSeries ;

				highLowCloseSeries.CategoryNames.DataField = categoryField ;
				highLowCloseSeries.HighValues.DataField = valuesField ;
				highLowCloseSeries.LowValues.DataField = thirdField ;
				highLowCloseSeries.CloseValues.DataField = fourthField ;

				if (! onlyDataField  )
				{
					highLowCloseSeries.CategoryNames.DataSource = categorySource ;
					highLowCloseSeries.HighValues.DataSource   = valuesSource ;
					highLowCloseSeries.LowValues.DataSource    = thirdSource ;
					highLowCloseSeries.CloseValues.DataSource  = fourthSource ;

					if ( categorySource == null ) CopyCollection( categoryCollection , highLowCloseSeries.CategoryNames ) ;
					if ( valuesSource == null )   CopyCollection( firstCollection , highLowCloseSeries.HighValues ) ;
					if ( thirdSource == null )    CopyCollection( secondCollection , highLowCloseSeries.LowValues) ;
					if ( fourthSource == null )   CopyCollection( thirdCollection , highLowCloseSeries.CloseValues) ;
				}
			}
			else if ( destinationSeries is OpenHighLowCloseSeries )
			{
				// Five slots map in order to CategoryNames, Open, High, Low and Close. Collections
				// use categoryCollection and first to fourth, each one position behind the field
				// slots.
				OpenHighLowCloseSeries openHighLowCloseSeries = (OpenHighLowCloseSeries)destinationSeries ;

				openHighLowCloseSeries.CategoryNames.DataField = categoryField ;
				openHighLowCloseSeries.OpenValues.DataField    = valuesField ;
				openHighLowCloseSeries.HighValues.DataField    = thirdField ;
				openHighLowCloseSeries.LowValues.DataField     = fourthField ;
				openHighLowCloseSeries.CloseValues.DataField   = fifthField ;

				if (! onlyDataField )
				{
					openHighLowCloseSeries.CategoryNames.DataSource = categorySource ;
					openHighLowCloseSeries.OpenValues.DataSource = valuesSource ;
					openHighLowCloseSeries.HighValues.DataSource = thirdSource ;
					openHighLowCloseSeries.LowValues.DataSource = fourthSource ;
					openHighLowCloseSeries.CloseValues.DataSource = fifthSource ;

					if ( categorySource == null ) CopyCollection( categoryCollection , openHighLowCloseSeries.CategoryNames) ;
					if ( valuesSource == null ) CopyCollection( firstCollection , openHighLowCloseSeries.OpenValues ) ;
					if ( thirdSource == null ) CopyCollection( secondCollection , openHighLowCloseSeries.HighValues ) ;
					if ( fourthSource == null ) CopyCollection( thirdCollection , openHighLowCloseSeries.LowValues ) ;
					if ( fifthSource == null ) CopyCollection( fourthCollection , openHighLowCloseSeries.CloseValues ) ;
				}
			}
			else if ( destinationSeries is CandlestickSeries )
			{
				// Same positional writes as the open-high-low-close branch, so data read from
				// either type lands in the same members here.
				CandlestickSeries candlestickSeries = (CandlestickSeries)destinationSeries ;

				candlestickSeries.CategoryNames.DataField = categoryField ;
				candlestickSeries.OpenValues.DataField    = valuesField ;
				candlestickSeries.HighValues.DataField    = thirdField ;
				candlestickSeries.LowValues.DataField     = fourthField ;
				candlestickSeries.CloseValues.DataField   = fifthField ;

				if (! onlyDataField )
				{
					candlestickSeries.CategoryNames.DataSource = categorySource ;
					candlestickSeries.OpenValues.DataSource = valuesSource ;
					candlestickSeries.HighValues.DataSource = thirdSource ;
					candlestickSeries.LowValues.DataSource = fourthSource ;
					candlestickSeries.CloseValues.DataSource = fifthSource ;

					if ( categorySource == null ) CopyCollection( categoryCollection , candlestickSeries.CategoryNames) ;
					if ( valuesSource == null ) CopyCollection( firstCollection , candlestickSeries.OpenValues ) ;
					if ( thirdSource == null ) CopyCollection( secondCollection , candlestickSeries.HighValues ) ;
					if ( fourthSource == null ) CopyCollection( thirdCollection , candlestickSeries.LowValues ) ;
					if ( fifthSource == null ) CopyCollection( fourthCollection , candlestickSeries.CloseValues ) ;
				}
			}
			else if ( destinationSeries is AreaSeries )
			{
				// Only the category and first-value slots are used, so the third to fifth slots
				// gathered from a richer source are dropped.
				AreaSeries areaSeries = (AreaSeries)destinationSeries ;

				areaSeries.CategoryNames.DataField = categoryField ;
				areaSeries.Values.DataField    = valuesField ;

				if (! onlyDataField )
				{
					areaSeries.CategoryNames.DataSource = categorySource ;
					areaSeries.Values.DataSource   = valuesSource ;

					if ( categorySource == null ) CopyCollection( categoryCollection , areaSeries.CategoryNames) ;
					if ( valuesSource == null )   CopyCollection( firstCollection , areaSeries.Values ) ;
				}
			}
			else if ( destinationSeries is HighLowAreaSeries )
			{
				// Writes the same three slots as the high-low bar branch.
				HighLowAreaSeries highLowAreaSeries = (HighLowAreaSeries)destinationSeries ;

				highLowAreaSeries.CategoryNames.DataField = categoryField ;
				highLowAreaSeries.HighValues.DataField    = valuesField ;
				highLowAreaSeries.LowValues.DataField     = thirdField ;

				if (! onlyDataField )
				{
					highLowAreaSeries.CategoryNames.DataSource = categorySource ;
					highLowAreaSeries.HighValues.DataSource   = valuesSource ;
					highLowAreaSeries.LowValues.DataSource    = thirdSource ;

					if ( categorySource == null ) CopyCollection( categoryCollection , highLowAreaSeries.CategoryNames ) ;
					if ( valuesSource == null )   CopyCollection( firstCollection , highLowAreaSeries.HighValues ) ;
					if ( thirdSource == null )    CopyCollection( secondCollection , highLowAreaSeries.LowValues ) ;
				}
			}
			else if ( destinationSeries is XYLineSeries )
			{
				// XValues takes firstCollection, not categoryCollection. A category-based source
				// leaves its values in firstCollection, so those values become the X collection
				// here, while the category field name still lands in XValues.DataField.
				XYLineSeries xyLineSeries = (XYLineSeries)destinationSeries ;

				xyLineSeries.XValues.DataField = categoryField ;
				xyLineSeries.YValues.DataField = valuesField ;

				if (! onlyDataField )
				{
					xyLineSeries.XValues.DataSource = categorySource ;
					xyLineSeries.YValues.DataSource = valuesSource ;

					if ( categorySource == null ) CopyCollection( firstCollection , xyLineSeries.XValues ) ;
					if ( valuesSource == null )   CopyCollection( secondCollection , xyLineSeries.YValues ) ;
				}
			}
			else if ( destinationSeries is XYPointSeries )
			{
				XYPointSeries xyPointSeries = (XYPointSeries)destinationSeries ;

				xyPointSeries.XValues.DataField = categoryField ;
				xyPointSeries.YValues.DataField = valuesField ;

				if (! onlyDataField )
				{
					xyPointSeries.XValues.DataSource = categorySource ;
					xyPointSeries.YValues.DataSource = valuesSource ;
					
					if ( categorySource == null ) CopyCollection( firstCollection , xyPointSeries.XValues ) ;
					if ( valuesSource == null )   CopyCollection( secondCollection , xyPointSeries.YValues ) ;
				}
			}
			else if ( destinationSeries is XYBubbleSeries )
			{
				// SizeValues takes the third field and DataSource slots together with
				// thirdCollection. For XY-layout sources, these are the same position they were
				// read from.
				XYBubbleSeries xyBubbleSeries = (XYBubbleSeries)destinationSeries ;

				xyBubbleSeries.XValues.DataField         = categoryField ;
				xyBubbleSeries.YValues.DataField         = valuesField ;
				xyBubbleSeries.SizeValues.DataField      = thirdField ;

				if (! onlyDataField )
				{
					xyBubbleSeries.XValues.DataSource         = categorySource ;
					xyBubbleSeries.YValues.DataSource         = valuesSource ;
					xyBubbleSeries.SizeValues.DataSource      = thirdSource ;

					if ( categorySource == null ) CopyCollection( firstCollection , xyBubbleSeries.XValues ) ;
					if ( valuesSource == null )   CopyCollection( secondCollection , xyBubbleSeries.YValues ) ;
					if ( thirdSource == null )    CopyCollection( thirdCollection , xyBubbleSeries.SizeValues ) ;
				}
			}
			else if ( destinationSeries is XYZLineSeries )
			{
				// The third slot set feeds ZValues. This matches the XYZ and bubble reading
				// branches, so a bubble series' SizeValues becomes ZValues here.
				XYZLineSeries xyzLineSeries = (XYZLineSeries)destinationSeries ;

				xyzLineSeries.XValues.DataField = categoryField ;
				xyzLineSeries.YValues.DataField = valuesField ;
				xyzLineSeries.ZValues.DataField = thirdField ;

				if (! onlyDataField )
				{
					xyzLineSeries.XValues.DataSource = categorySource ;
					xyzLineSeries.YValues.DataSource = valuesSource ;
					xyzLineSeries.ZValues.DataSource = thirdSource ;

					if ( categorySource == null ) CopyCollection( firstCollection , xyzLineSeries.XValues ) ;
					if ( valuesSource == null )   CopyCollection( secondCollection , xyzLineSeries.YValues ) ;
					if ( thirdSource == null )    CopyCollection( thirdCollection , xyzLineSeries.ZValues ) ;
				}
			}
			else if ( destinationSeries is XYZPointSeries )
			{
				XYZPointSeries xyzPointSeries = (XYZPointSeries)destinationSeries ;

				xyzPointSeries.XValues.DataField = categoryField ;
				xyzPointSeries.YValues.DataField = valuesField ;
				xyzPointSeries.ZValues.DataField = thirdField ;

				if (! onlyDataField )
				{
					xyzPointSeries.XValues.DataSource = categorySource ;
					xyzPointSeries.YValues.DataSource = valuesSource ;
					xyzPointSeries.ZValues.DataSource = thirdSource ;

					if ( categorySource == null ) CopyCollection( firstCollection , xyzPointSeries.XValues ) ;
					if ( valuesSource == null )   CopyCollection( secondCollection , xyzPointSeries.YValues ) ;
					if ( thirdSource == null )    CopyCollection( thirdCollection , xyzPointSeries.ZValues ) ;
				}
			}
			else if ( destinationSeries is XYZSurfaceSeries)
			{
				// Reads Values directly from the source cast to XYZSurfaceSeries, so this branch
				// needs a surface series on both sides. The slot variables are not used, no
				// DataField or DataSource is set, and nothing changes when onlyDataField is true.
				XYZSurfaceSeries xyzSurfaceSeries = (XYZSurfaceSeries)destinationSeries;
				if (!onlyDataField)
				{
					// The list is cleared first so that the destination ends up with exactly as
					// many entries as the source, rather than appending after its old entries.
					xyzSurfaceSeries.Values.Clear();
					foreach (DoubleCollection doubleCollection in ((XYZSurfaceSeries)sourceSeries).Values)
					{
						// Each destination entry is a new DoubleCollection built from the source
						// entry, so the destination list never holds the source's own collection
						// objects.
						xyzSurfaceSeries.Values.Add(new DoubleCollection(doubleCollection));
					}
				}
			}
			else if ( destinationSeries is PieSeries)
			{
				// Pie destinations take the category-based layout, so any slots beyond the values
				// slot are not written.
				PieSeries pieSeries = (PieSeries)destinationSeries ;

				pieSeries.CategoryNames.DataField = categoryField ;
				pieSeries.Values.DataField   = valuesField ;

				if (! onlyDataField)
				{
					pieSeries.CategoryNames.DataSource = categorySource ;
					pieSeries.Values.DataSource = valuesSource ;

					if ( categorySource == null ) CopyCollection( categoryCollection, pieSeries.CategoryNames ) ;
					if ( valuesSource == null )   CopyCollection( firstCollection , pieSeries.Values ) ;
				}
			}
			else if ( destinationSeries is PolarLineSeries )
			{
				// Polar destinations use the XY layout: the category slot for X with
				// firstCollection, and the values slot for Y with secondCollection.
				PolarLineSeries polarLineSeries = (PolarLineSeries)destinationSeries ;

				polarLineSeries.XValues.DataField = categoryField ;
				polarLineSeries.YValues.DataField = valuesField ;

				if (! onlyDataField )
				{
					polarLineSeries.XValues.DataSource = categorySource ;
					polarLineSeries.YValues.DataSource = valuesSource ;
					
					if ( categorySource == null ) CopyCollection( firstCollection , polarLineSeries.XValues ) ;
					if ( valuesSource == null )   CopyCollection( secondCollection , polarLineSeries.YValues ) ;
				}
			}
			else if ( destinationSeries is PolarPointSeries )
			{
				// Same writes as the polar line branch.
				PolarPointSeries polarPointSeries = (PolarPointSeries)destinationSeries ;

				polarPointSeries.XValues.DataField = categoryField ;
				polarPointSeries.YValues.DataField = valuesField ;

				if (! onlyDataField )
				{
					polarPointSeries.XValues.DataSource = categorySource ;
					polarPointSeries.YValues.DataSource = valuesSource ;
					
					if ( categorySource == null ) CopyCollection( firstCollection , polarPointSeries.XValues ) ;
					if ( valuesSource == null )   CopyCollection( secondCollection , polarPointSeries.YValues ) ;
				}
			}
			else if ( destinationSeries is PolarAreaSeries)
			{
				// Same writes as the other polar branches. Polar, XY line and XY point types
				// therefore exchange X and Y bindings unchanged.
				PolarAreaSeries polarAreaSeries = (PolarAreaSeries)destinationSeries ;

				polarAreaSeries.XValues.DataField = categoryField ;
				polarAreaSeries.YValues.DataField = valuesField ;

				if (! onlyDataField )
				{
					polarAreaSeries.XValues.DataSource = categorySource ;
					polarAreaSeries.YValues.DataSource = valuesSource ;
					
					if ( categorySource == null ) CopyCollection( firstCollection , polarAreaSeries.XValues ) ;
					if ( valuesSource == null )   CopyCollection( secondCollection , polarAreaSeries.YValues ) ;
				}
			}
			else if ( destinationSeries is RadarLineSeries)
			{
				// The radar branches write the same two category-based slots as the line family.
				RadarLineSeries radarLineSeries = (RadarLineSeries)destinationSeries ;

				radarLineSeries.CategoryNames.DataField = categoryField ;
				radarLineSeries.Values.DataField = valuesField ;

				if (! onlyDataField )
				{
					radarLineSeries.CategoryNames.DataSource = categorySource ;
					radarLineSeries.Values.DataSource = valuesSource ;
					
					if ( categorySource == null ) CopyCollection( categoryCollection , radarLineSeries.CategoryNames ) ;
					if ( valuesSource == null )   CopyCollection( firstCollection , radarLineSeries.Values ) ;
				}
			}
			else if ( destinationSeries is RadarPointSeries)
			{
				RadarPointSeries radarPointSeries = (RadarPointSeries)destinationSeries ;

				radarPointSeries.CategoryNames.DataField = categoryField ;
				radarPointSeries.Values.DataField = valuesField ;

				if (! onlyDataField )
				{
					radarPointSeries.CategoryNames.DataSource = categorySource ;
					radarPointSeries.Values.DataSource = valuesSource ;
					
					if ( categorySource == null ) CopyCollection( categoryCollection , radarPointSeries.CategoryNames ) ;
					if ( valuesSource == null )   CopyCollection( firstCollection , radarPointSeries.Values ) ;
				}
			}
			else if ( destinationSeries is RadarAreaSeries)
			{
				// This is the last destination branch. A destination type not listed in this chain
				// keeps its bindings unchanged, although the row-count check may already have run.
				RadarAreaSeries radarAreaSeries = (RadarAreaSeries)destinationSeries ;

				radarAreaSeries.CategoryNames.DataField = categoryField ;
				radarAreaSeries.Values.DataField = valuesField ;

				if (! onlyDataField )
				{
					radarAreaSeries.CategoryNames.DataSource = categorySource ;
					radarAreaSeries.Values.DataSource = valuesSource ;
					
					if ( categorySource == null ) CopyCollection( categoryCollection , radarAreaSeries.CategoryNames ) ;
					if ( valuesSource == null )   CopyCollection( firstCollection , radarAreaSeries.Values ) ;
				}
			}
		}

		#endregion
    }
}
