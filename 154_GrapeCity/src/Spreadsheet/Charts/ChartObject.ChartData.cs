/*
 * Snapshots chart state for restoring later, changes the chart type, works out whether series are
 * plotted by rows or by columns, and backs several IChart and IChartGroups members that change the
 * plot area and repaint. ChartStateData captures the parent frame, the associated graphic's model,
 * the drawing-name counter, the selected child shapes and any user shapes saved later.
 * ChangeChartType reuses this object in one of three ways, with PickUpChartData moving series
 * between plots, or builds a replacement ChartObject or ChartObjectEx and swaps it into the
 * worksheet drawing. GetPlotBy parses every data series' formulas into worksheet references and
 * merges adjacent ranges, and the PlotBy setter feeds their union back to SetSourceData. The text
 * helpers copy the chart area's default text format into the title, legend, data table, labels and
 * axes.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Drawing;
using GD = GrapeCity.Drawing;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Charts;
using GrapeCity.Spreadsheet.Charts.Data;
using GrapeCity.Spreadsheet.Data;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.Charts.Drawing;

#endregion

namespace GrapeCity.Spreadsheet.Charts
{
	#region ChartObject

	/// <summary>
	/// Specifies chart object.
	/// </summary>
	public partial class ChartObject : GraphicObject, IChartObject, IChart, IChartGroups
	{
		#region State

		/// <summary>
		/// Snapshot of a chart; the base Shape state is taken from the chart's parent frame, not
		/// from the chart itself.
		/// </summary>
		internal class ChartStateData : Shape.StateData
		{
			/// <summary>
			/// Keyed by each user shape's _cNvPr._id; SaveUserShapeData fills it and
			/// RestoreUserShapeData reads it.
			/// </summary>
			internal Dictionary<uint, Shape.StateData> _userShapesData;
			internal object ChartModel;

			internal uint LatestDrawingObjectNameIndex;

			internal string[] SelectedUsersShapes;

			internal ChartPaintingContext _chartPaintingContext;

			internal ChartStateData( ChartObject chart, bool isSaveEditing = false, bool skipFormula = false ) : base( (Shape)chart._parent, isSaveEditing, skipFormula )
			{
				_userShapesData = new Dictionary<uint, Shape.StateData>();

				// Null when the chart has no associated graphic.
				ChartModel = chart.associatedGraphic?.SaveState();

				// Kept so RestoreLastestChildrenIndex can put the worksheet drawing's name counter
				// back to this value.
				LatestDrawingObjectNameIndex = chart.WorksheetDrawing._latestDrawingObjectNameIndex;

				// SelectedUsersShapes stays null when GetSelectedChilds returns null; otherwise it
				// holds the selected children's names in the same order.
				Shape[] subShapes = ((ICompositeShape)chart).GetSelectedChilds();
				if ( subShapes != null )
				{
					int count = subShapes.Length;
					SelectedUsersShapes = new string[count];
					for ( int i = 0; i < count; i++ )
						SelectedUsersShapes[i] = subShapes[i].Name;
				}
			}

			/// <summary>
			/// Stores only the first snapshot for each id, so a later call for the same shape keeps
			/// the earlier state. It then saves every enclosing GroupShape, stopping at the first
			/// parent that is not a group; the recursive calls climb the same chain again, but
			/// ContainsKey skips the ids already stored.
			/// </summary>
			internal void SaveUserShapeData( Shape shape, bool isSaveEditing = false, bool skipFormula = false )
			{
				if ( !_userShapesData.ContainsKey( shape._cNvPr._id ) )
					_userShapesData.Add( shape._cNvPr._id, new Shape.StateData( shape, isSaveEditing, skipFormula ) );


				Shape parent = shape._parent as Shape;
				while ( parent is GroupShape )
				{
					SaveUserShapeData( parent, isSaveEditing, skipFormula );
					parent = parent._parent as Shape;
				}


			}

			/// <summary>
			/// Restores the shape only if it was saved, then each enclosing GroupShape up to the
			/// first non-group parent; shapes with no entry are skipped without error.
			/// </summary>
			internal void RestoreUserShapeData( WorksheetDrawing targetWorksheetDrawing, Shape userShape, bool notifyUI )
			{
				if ( _userShapesData.TryGetValue( userShape._cNvPr._id, out var userShapeData ) )
					userShapeData.Restore( targetWorksheetDrawing, userShape, notifyUI );

				Shape parent = userShape._parent as Shape;
				while ( parent is GroupShape )
				{
					RestoreUserShapeData( targetWorksheetDrawing, parent, notifyUI );
					parent = parent._parent as Shape;
				}
			}

			/// <summary>
			/// Writes the recorded counter back to the chart's worksheet drawing, undoing any name
			/// indexes used since the snapshot.
			/// </summary>
			internal void RestoreLastestChildrenIndex( ChartObject chartObject )
			{
				chartObject.WorksheetDrawing._latestDrawingObjectNameIndex = LatestDrawingObjectNameIndex;
			}
		}

		#endregion

	
		#region IChart.ChartType

		/// <summary>
		/// With one plot the type comes from that plot and its first series, or null when it has
		/// none. With two plots only the volume stock combinations are recognised. Any other plot
		/// count, zero included, gives Unspecified.
		/// </summary>
		internal ChartType GetChartType()
		{
			PlotArea plotArea = _plotArea;

			switch ( plotArea.ChartCount )
			{
				case 1:
					Chart chart = plotArea.GetChart( 0 );
					return chart.GetChartType( this, chart.Count > 0 ? chart[0] : null );

				case 2:
					if ( plotArea.IsVolumeHighLowClose() )
						return ChartType.StockVHLC;

					if ( plotArea.IsVolumeOpenHighLowClose() )
						return ChartType.StockVOHLC;

					break;
			}

			return ChartType.Unspecified;
		}

		ChartType IChart.ChartType
		{
			get
			{
				return this.GetChartType();
			}
			// Setting the current type does nothing. ChangeChartType may return this object, a
			// replacement, or null when the type cannot be applied; with null nothing is
			// repainted.
			set
			{
				ChartType oldType = this.GetChartType();
				if ( oldType != value )
				{
					ReplaceChartStyleColor();
					ChangeChartType( value, oldType )?.Repaint();
				}
			}
		}

		/// <summary>
		/// Returns null when the series count does not fit the new type. A compatible type is
		/// applied to this object: first in place, then by keeping one existing plot of that type,
		/// then by adding new plots. An incompatible type builds a new chart object that replaces
		/// this one, and that new object is returned.
		/// </summary>
		internal virtual ChartObject ChangeChartType( ChartType chartType, ChartType oldType )
		{
			Worksheet worksheet = this.Worksheet;
			Workbook workbook = worksheet.Workbook;
			PlotArea plotArea = _plotArea;
			int seriesCount = plotArea.GetSeriesCount();
			int chartCount = plotArea.ChartCount;
			if ( !ChartHelper.IsCompatibleSeriesCount( chartType, seriesCount ) )
				return null;

			if ( ChartHelper.IsCompatibleChartType( this, chartType ) )
			{
				// Axes are made visible and rebuilt for the new type only when the plot area
				// already has axes.
				if ( plotArea.GetAxisCount() != 0 )
				{
					ChartHelper.EnsureAxisVisible( this, oldType );
					ChartHelper.ReinitAxes( workbook, this, new ChartType[] { chartType } );
				}

				// プロットオーダーを保ちつつ系列を差し替え
				if ( plotArea.ChangeChartType( this, chartType, oldType ) )
				{
					// The in-place change succeeded, so any selected element may no longer exist
					// and the selection is cleared.
					this.SelectedElement = null;

					if ( View3D != null )
						this.AdjustAxisPositionsForRotation();

					return this;
				}

				#region プロット要素は１つだけ

				// Looks for a plot whose type already equals the target. chartPrimary stays null,
				// so PickUpChartData moves every other plot's series into that plot.
				Chart chartPrimary = null;
				Chart chartSecondary = null;
				bool exists = false;
				for ( int i = 0; i < chartCount; i++ )
				{
					var chart = plotArea.GetChart( i );
					if ( chart.GetChartType( this, chart.Count > 0 ? chart[0] : null ) == chartType )
					{
						chartSecondary = chart;
						exists = true;
						break;
					}
				}

				if ( exists )
				{
					PickUpChartData( this, this, worksheet, chartPrimary, chartSecondary, plotArea, 0, chartCount, seriesCount, chartType, oldType );

					// Once the series are moved, every other plot is dropped and the kept plot is
					// tied to the first axis, if there is one.
					plotArea.RemoveAllExcept( chartSecondary, true, false );
					if ( plotArea.GetAxisCount() > 0 )
						chartSecondary.SetCategoryAxis( plotArea.GetAxisByIndex( 0 ) );

					if ( View3D != null )
						this.AdjustAxisPositionsForRotation();

					ReinitializeAllSeries( chartType );
					this.SelectedElement = null;
					return this;
				}

				#endregion

				#region プロット要素の数を変える・・・AddChart で古いプロット要素を削除した後に再初期化する

				// AddChart appends new plots after the existing ones and returns 3D defaults
				// through these outputs; they are used below when the plot cannot set up the 3D
				// view itself.
				int dummyCat;
				int splitCount;
				int bubbleScale;
				bool? showNegBubbles;
				DisplayBlanksAs displayBlanksAs;
				if ( ChartHelper.AddChart( workbook, this, chartType, true, out showNegBubbles, out dummyCat, out bubbleScale, out splitCount, out displayBlanksAs ) )
				{
					// True when AddChart added two plots. The first new plot then receives the
					// first series and the second receives the rest. Example: with one old plot
					// and two added, primary is index 1 and secondary index 2, and after
					// RemoveChart(0, 1) they become 0 and 1.
					bool requestRotate = plotArea.ChartCount - chartCount == 2;
					if ( requestRotate )
					{
						chartPrimary = plotArea.GetChart( chartCount );
						chartPrimary.Initialize( this, chartType );

						chartSecondary = plotArea.GetChart( chartCount + 1 );
					}
					else
					{
						chartPrimary = null;
						chartSecondary = plotArea.GetChart( chartCount );
					}

					chartSecondary.Initialize( this, chartType );

					// The old plots, at indexes 0 to chartCount - 1, must still exist here so
					// their series can be copied; they are removed only on the next line.
					PickUpChartData( this, this, worksheet, chartPrimary, chartSecondary, plotArea, 0, chartCount, seriesCount, chartType, oldType );

					plotArea.RemoveChart( 0, chartCount, true );
					// The plot list is final at this point, so the plot area is re-attached to the
					// calculation engine.
					plotArea.AttachToCalcEngine();

					// Falls back to the defaults from AddChart when the new plot does not set up
					// the 3D view itself.
					if ( !chartSecondary.InitializeView3D( this, oldType, chartType ) )
					{
						InitializeView3D( showNegBubbles, dummyCat, bubbleScale, splitCount );
					}

					if ( View3D != null )
						this.AdjustAxisPositionsForRotation();

					ReinitializeAllSeries( chartType );
					this.SelectedElement = null;
					return this;
				}

				#endregion
			}
			else
			{
				#region 指定チャートタイプはサポート対象外・・・新規にチャート作成し置き替え

				// The target type cannot live in this object, so a ChartObjectEx is built for
				// types that IsChartEx reports and a plain ChartObject otherwise.
				bool isEx = ChartHelper.IsChartEx( chartType );

				ChartObject renew = isEx ? new ChartObjectEx() : new ChartObject();

				bool? newShowNegBubbles;
				int newDummyCat;
				int newBubbleScale;
				int newSplitCount;
				DisplayBlanksAs newDisplayBlanksAs;
				if ( ChartHelper.AddChart( workbook, renew, chartType, true, out newShowNegBubbles, out newDummyCat, out newBubbleScale, out newSplitCount, out newDisplayBlanksAs ) )
				{
					// The new object takes this one's place in the worksheet drawing before data
					// is copied; style and color style carry over.
					WorksheetDrawing.ReplaceChartObject( this, renew, false );
					renew.Style = this.Style;
					renew.ColorStyle = this.ColorStyle;

					PlotArea plotAreaNew = renew.PlotArea;
					// Two plots mean the first gets the first series and the second gets the rest,
					// matching the AddChart path above.
					bool hasChartDoublePlot = plotAreaNew.ChartCount == 2;

					Chart chartNewPrimary, chartNewSecondary;
					if ( hasChartDoublePlot )
					{
						chartNewPrimary = plotAreaNew.GetChart( 0 );
						chartNewSecondary = plotAreaNew.GetChart( 1 );
						chartNewPrimary.Initialize( renew, chartType );
					}
					else
					{
						chartNewPrimary = null;
						chartNewSecondary = plotAreaNew.GetChart( 0 );
					}
					chartNewSecondary.Initialize( renew, chartType );

					// Series are read from this chart's plot area and written into the new
					// object's plots.
					PickUpChartData( this, renew, worksheet, chartNewPrimary, chartNewSecondary, plotArea, 0, chartCount, seriesCount, chartType, oldType );

					// The new chart gets a title and legend only if this one had them.
					ChartHelper.InitializeChartObject( workbook, (GraphicFrame)_parent, renew, _title != null, _legend != null, newShowNegBubbles, newDummyCat,
						newBubbleScale, newSplitCount, newDisplayBlanksAs );

					renew.PlotArea.AttachToCalcEngine();

					renew.ReinitializeAllSeries( chartType );

					// The old object is deleted only after everything has been copied out of it;
					// the caller repaints the returned replacement.
					DeleteCore();

					// チャートのスタイルを適用
					renew.ApplyChartStyleLayout( renew.Style );


					// Category data direction is updated only for non-Ex charts.
					if ( !isEx )
						renew.PlotArea.UpdateCategoryDataDirection( renew );

					return renew;
				}

				#endregion
			}

			return null;
		}

		/// <summary>
		/// Copies the series of plots startIndex to endIndex - 1 into the destination plots. With a
		/// primary plot, the first non-empty source plot gives series 0 to primary and the rest to
		/// secondary. Because startIndex++ has already moved past that plot, the loop below does
		/// not copy it again. Example: plots A (empty) and B (3 series): A is skipped, B gives 1
		/// series to primary and 2 to secondary, and the loop resumes at index 2.
		/// </summary>
		private void PickUpChartData( ChartObject srcParent, ChartObject desParent, Worksheet ws, Chart primary, Chart secondary, PlotArea pa, int startIndex, int endIndex, int scount, ChartType newType, ChartType srcType )
		{
			if ( primary != null )
			{
				while ( startIndex < endIndex )
				{
					var chart = pa.GetChart( startIndex++ );
					int count = chart.Count;
					if ( count > 0 )
					{
						primary.PickUpFrom( srcParent, desParent, ws, chart, 0, 1, false, (ChartType)( -1 ), ChartType.Unspecified );
						secondary.PickUpFrom( srcParent, desParent, ws, chart, 1, count - 1, false, (ChartType)( -1 ), ChartType.Unspecified );
						break;
					}
				}
			}

			// Number of series secondary held before copying began; it is non-zero when secondary
			// is one of the source plots.
			int seriesReserved = secondary.Count;
			for ( int i = startIndex; i < endIndex; i++ )
			{
				var chart = pa.GetChart( i );
				// When the loop reaches secondary itself, its own series are not copied. Instead
				// the series appended from earlier plots and the reserved count go to
				// SetPlotOrder. Example: 2 reserved and 3 appended gives Count 5, length 3, so
				// SetPlotOrder(0, 3, 2).
				if ( chart == secondary )
				{
					if ( seriesReserved > 0 )
					{
						int length = chart.Count - seriesReserved;
						if ( length > 0 )
							chart.SetPlotOrder( 0, length, seriesReserved );
					}
					continue;
				}

				// ShouldPickUpDataPoint decides, for each source plot, whether per-point data is
				// copied along with the series.
				secondary.PickUpFrom( srcParent, desParent, ws, chart,
					secondary.ShouldPickUpDataPoint( newType, srcParent, chart ), newType, srcType );
			}
		}

		/// <summary>
		/// Needs View3D to be non-null; callers check this. Only left and right axes are affected:
		/// when the Y rotation is from 90 up to but not including 270, each one moves to the
		/// opposite side. Example: a rotation of 180 moves a Left axis to Right, while 270 leaves
		/// it alone.
		/// </summary>
		private void AdjustAxisPositionsForRotation()
		{
			int cnt = _plotArea.GetAxisCount();
			if ( ( cnt > 0 ) )
			{
				for ( int i = 0; i < cnt; i++ )
				{
					Axis axis = _plotArea.GetAxisByIndex( i );
					Position pos = axis.Position;
					Position revPos;
					switch ( pos )
					{
						case Position.Left:
							revPos = Position.Right;
							break;

						case Position.Right:
							revPos = Position.Left;
							break;

						default:
							continue;
					}

					if ( this.View3D._rotY >= 90 && this.View3D._rotY < 270 )
					{
						axis.Position = revPos;
					}
				}
			}
		}

		/// <summary>
		/// Rebuilds the series of every plot for the given type, one plot at a time.
		/// </summary>
		private void ReinitializeAllSeries( ChartType type )
		{
			PlotArea pa = _plotArea;
			int seriesCount = pa.GetSeriesCount();
			for ( int i = 0, s = pa.ChartCount; i < s; ++i )
			{
				pa.ReinitializeChartSeries( this, pa.GetChart( i ), type );
			}
		}

		#endregion

		#region DepthPercent

		/// <summary>
		/// Reads 0 when the chart has no 3D view. Writes are ignored when there is no view, when
		/// the value is outside 20 to 2000, or when it is unchanged.
		/// </summary>
		int IChart.DepthPercent
		{
			get
			{
				if ( this.view3D == null )
					return 0;
				else
					return this.view3D.DepthPercent;
			}
			set
			{
				if ( this.view3D == null ) return;
				if ( value < 20 || value > 2000 ) return;
				if ( value == this.view3D.DepthPercent ) return;
				this.view3D.DepthPercent = value;
				this.Repaint();
			}
		}

		#endregion

		#region Elevation

		/// <summary>
		/// Elevation is view3D._rotX; without a 3D view it reads 0.
		/// </summary>
		int IChart.Elevation
		{
			get
			{
				if ( this.view3D == null )
					return 0;
				else
					return this.view3D._rotX;
			}
			set
			{
				// Elevation outside -90 to 90 degrees is ignored. As in DepthPercent, a missing
				// view3D is checked here.
				if ( this.view3D == null ) return;
				if ( value < -90 || value > 90 )
					return;
				if ( value == this.view3D._rotX ) return;
				this.view3D._rotX = value;
				this.Repaint();
			}
		}

		#endregion

		#region PlotBy

		RowCol IChart.PlotBy
		{
			get
			{
				// The reference arrays are discarded; only the detected orientation is returned.
				return GetPlotBy( out var sourceDataReferences, out var seriesNameReferences, out var categoryReferences, out var bubbleSizeReferences );
			}
			set
			{
				var defaultPlotBy = GetPlotBy( out var sourceDataReferences, out var seriesNameReferences, out var categoryReferences, out var bubbleSizeReferences );

				// The arrays are read only when the orientation is known, because GetPlotBy leaves
				// them null when it returns Unspecified early.
				if ( defaultPlotBy != RowCol.Unspecified && defaultPlotBy != value )
				{
					int count = sourceDataReferences.Length;
					if ( count > 0 )
					{
						// Collects the data, name, category and bubble-size ranges for each index.
						// The shorter arrays simply add nothing past their own length.
						List<Reference> references = new List<Reference>();
						for ( int i = 0; i < count; i++ )
						{
							references.Add( sourceDataReferences[i].Range );

							if ( i < seriesNameReferences.Length )
								references.Add( seriesNameReferences[i].Range );

							if ( i < categoryReferences.Length )
								references.Add( categoryReferences[i].Range );

							if ( i < bubbleSizeReferences.Length )
								references.Add( bubbleSizeReferences[i].Range );
						}

						Reference[] arrRefs = references.ToArray();
						// Overlapping ranges give no single rectangle to rebuild from, so the
						// orientation is left unchanged.
						if ( Reference.IsIntersected( arrRefs ) )
							return;

						Array.Sort( arrRefs );

						// The sorted ranges are merged into one range on the worksheet of the
						// first data reference, then applied with the requested orientation.
						var range = Reference.Union( arrRefs, arrRefs.Length );

						WorksheetReference wsRef = new WorksheetReference( sourceDataReferences[0].WorksheetInternal, range );

						SetSourceData( new WorksheetReference[] { wsRef }, value );

						Repaint();
					}
				}

				return;
			}
		}

		/// <summary>
		/// Walks every data series in every plot. Returns Unspecified, with all four output arrays
		/// still null, as soon as any formula fails to parse or points to a second worksheet. It
		/// does the same when the value ranges do not continue in one direction, when categories
		/// differ between series, when series names do not step forward, or when names or
		/// categories are not placed before the values.
		/// </summary>
		internal RowCol GetPlotBy( out WorksheetReference[] sourceDataReferences, out WorksheetReference[] seriesNameReferences,
			out WorksheetReference[] categoryReferences, out WorksheetReference[] bubbleSizeReferences )
		{

			Worksheet ws = null;
			DynamicArray<WorksheetReference> wsSourceData = new DynamicArray<WorksheetReference>( 0 ),
				wsSeriesName = new DynamicArray<WorksheetReference>( 0 ),
				wsCategory = new DynamicArray<WorksheetReference>( 0 ),
				wsBubbleSize = new DynamicArray<WorksheetReference>( 0 );

			sourceDataReferences = seriesNameReferences = categoryReferences = bubbleSizeReferences = null;

			var pa = _plotArea;

			RowCol plotBy = RowCol.Unspecified;
			WorksheetReference[] yValues = null;
			var isA1Reference = Worksheet._workbook.FormulaEngine.IsA1Reference;

			// 列方向でプロットさせるために記録
			var listRefsCol = new List<Tuple<WorksheetReference[], WorksheetReference[], WorksheetReference[]>>();

			for ( int j = 0, chartCount = pa.ChartCount; j < chartCount; j++ )
			{
				var ch = pa.GetChart( j );

				int length = ch.Count;
				if ( length > 0 )
				{
					for ( int i = 0; i < length; i++ )
					{
						var s = ch[i];
						if ( s.IsDataSeries )
						{
							// A series whose Y formula gives no references makes
							// TryResolveWorksheet fail on null, so the whole result becomes
							// Unspecified.
							var y = ParseReferences( ( s.GetYValuesFormula( isA1Reference ) ) );

							if ( !TryResolveWorksheet( ref ws, y ) )
								return RowCol.Unspecified;

							if ( !TryAddReferences( ref plotBy, y, ref wsSourceData ) )
								return RowCol.Unspecified;


							// Category references are optional; a series with none skips the
							// checks below.
							var x = ParseReferences( s.GetCategoryAxisSource( null, false, false, true )?.GetFormula( isA1Reference, true ) );

							if ( x != null && x.Length > 0 )
							{
								if ( !TryResolveWorksheet( ref ws, x ) )
									return RowCol.Unspecified;

								// The first series' categories are stored; each later series must
								// match them exactly.
								if ( wsCategory._size == 0 )
								{
									wsCategory.AppendArray( x );

								}
								else
								{
									if ( !AreSeriesReferencesSame( x, wsCategory ) )
										return RowCol.Unspecified;
								}

								// For Rows, the categories must lie above the values with the same
								// column span; for Columns, to the left with the same row span.
								if ( plotBy != RowCol.Unspecified
									&& !AreReferencesAligned( x, y, plotBy ) )
									return RowCol.Unspecified;
							}

							// Recorded for every data series, including those without categories
							// or names.
							var ss = ParseReferences( s.GetSeriesNameFormula( isA1Reference ) );

							listRefsCol.Add( Tuple.Create( y, ss, x ) );

							if ( ss != null && ss.Length > 0 )
							{
								if ( !TryResolveWorksheet( ref ws, ss ) )
									return RowCol.Unspecified;

								var wsr = ss[0];
								if ( wsSeriesName._size == 0 )
								{
									wsSeriesName.Add( wsr );
								}
								else
								{
									var refss = wsr.Range;
									ref var lastWsSeriesNameRef = ref wsSeriesName._innerArray[wsSeriesName._size - 1]._range;
									// Measures the gap from the end of the last stored name range
									// in the current direction; an Unspecified direction is
									// measured by columns. Example: last name A2, new name A3,
									// Rows: offset 1, so the stored range grows to A2:A3. An
									// offset of 3 would add a separate range, and 0 or less
									// rejects the layout.
									var offset = ( plotBy == RowCol.Rows ) ? refss.Row - lastWsSeriesNameRef.Row2 : refss.Column - lastWsSeriesNameRef.Column2;
									if ( offset <= 0 )
										return RowCol.Unspecified;
									else if ( offset == 1 )
										lastWsSeriesNameRef.Union( refss );
									else
										wsSeriesName.Add( wsr );
								}

								// 系列名入力あり時のための処理
								if ( plotBy != RowCol.Unspecified
									&& !AreReferencesAligned( ss, y, ( plotBy == RowCol.Rows ) ? RowCol.Columns : RowCol.Rows ) )
									return RowCol.Unspecified;
							}

							// Bubble sizes are appended in series order with no check on
							// adjacency.
							var bubbleSeries = s as BubbleSeries;
							if ( bubbleSeries != null )
							{
								var bs = ParseReferences( bubbleSeries.GetBubbleSizeFormula( isA1Reference ) );

								if ( !TryResolveWorksheet( ref ws, bs ) )
									return RowCol.Unspecified;

								if ( wsBubbleSize._size == 0 )
								{
									wsBubbleSize.AppendArray( bs );
								}
								else
								{
									wsBubbleSize.AppendArray( bs );
								}
							}

							yValues = y;
						}
					}
				}
			}

			// プロットBy参照を返す

			sourceDataReferences = wsSourceData.ToArray();
			seriesNameReferences = wsSeriesName.ToArray();
			categoryReferences = wsCategory.ToArray();
			bubbleSizeReferences = wsBubbleSize.ToArray();

			// プロットBy参照の推測
			if ( plotBy == RowCol.Unspecified && sourceDataReferences.Length > 0 )
			{
				if ( seriesNameReferences.Length > 0 )
				{
					if ( seriesNameReferences[0].Row != sourceDataReferences[0].Row )
						return RowCol.Columns;
					else
						return RowCol.Rows;
				}
				else if ( categoryReferences.Length > 0 )
				{
					if ( categoryReferences[0].Row != sourceDataReferences[0].Row )
						return RowCol.Rows;
					else
						return RowCol.Columns;
				}
			}

			return plotBy;
		}

		/// <summary>
		/// With equal counts, each pair must have the first range strictly before the second in the
		/// given direction and share its column span (Rows) or row span (Columns). With unequal
		/// counts, every pair must share that span and order is not checked.
		/// </summary>
		private bool AreReferencesAligned( WorksheetReference[] wsRefs1, WorksheetReference[] wsRefs2, RowCol rowCol )
		{
			if ( wsRefs1.Length == wsRefs2.Length )
			{
				for ( int i = 0; i < wsRefs1.Length; i++ )
				{
					var ref1 = wsRefs1[i].Range;
					var ref2 = wsRefs2[i].Range;

					var ret = ( rowCol == RowCol.Rows )
						? ( ref1.Row < ref2.Row && ref1.Column == ref2.Column && ref1.ColumnCount == ref2.ColumnCount )
						: ( ref1.Column < ref2.Column && ref1.Row == ref2.Row && ref1.RowCount == ref2.RowCount );
					if ( !ret )
					{
						return false;
					}
				}
			}
			else
			{
				for ( int i = 0; i < wsRefs1.Length; i++ )
				{
					var ref1 = wsRefs1[i].Range;
					for ( int j = 0; j < wsRefs2.Length; j++ )
					{
						var ref2 = wsRefs2[j].Range;
						if ( rowCol == RowCol.Rows )
						{
							if ( ref1.Column != ref2.Column || ref1.ColumnCount != ref2.ColumnCount )
								return false;
						}
						else
						{
							if ( ref1.Row != ref2.Row || ref1.Row2 != ref2.Row2 )
								return false;

						}
					}
				}
			}

			return true;
		}

		/// <summary>
		/// Ranges are compared one by one only when the counts match; different counts return true.
		/// </summary>
		private bool AreSeriesReferencesSame( WorksheetReference[] wsRefs, DynamicArray<WorksheetReference> plotByTarget )
		{
			int length = wsRefs.Length;
			if ( length == plotByTarget._size )
			{
				for ( int i = 0; i < length; i++ )
				{
					if ( !wsRefs[i].Range.Equals( plotByTarget._innerArray[i].Range ) )
						return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Adds one series' value references to the stored list and fixes the orientation the first
		/// time it can be decided. A single cell takes the current orientation, a one-row range
		/// means Rows and any other range means Columns. The first reference is always accepted.
		/// Later ones must start after the last stored range in that direction with the same span:
		/// an offset of 1 merges them, a larger gap appends. Example: stored B2:E2 (Rows) and next
		/// B3:E3 give offset 1, so the entry becomes B2:E3.
		/// </summary>
		private bool TryAddReferences( ref RowCol defaultPlotBy, WorksheetReference[] wsRefs, ref DynamicArray<WorksheetReference> plotByTarget )
		{
			if ( wsRefs.Length == 1 )
			{
				var wsRef = wsRefs[0];
				var r = wsRef.Range;

				RowCol currentPlotBy;

				if ( r.RowCount == 1 && r.ColumnCount == 1 )
					currentPlotBy = defaultPlotBy;
				else
					currentPlotBy = r.RowCount == 1 ? RowCol.Rows : RowCol.Columns;

				if ( defaultPlotBy == RowCol.Unspecified && plotByTarget._size == 0 )
				{
					defaultPlotBy = currentPlotBy;
					plotByTarget.Add( wsRef );
					return true;
				}
				else if ( defaultPlotBy == currentPlotBy )
				{
					int length = plotByTarget._size;
					if ( length == 0 )
					{
						plotByTarget.Add( wsRef );
						return true;
					}

					ref var lastPlotByTarget = ref plotByTarget._innerArray[length - 1]._range;

					bool ret;

					//  一致しているかの判断部分
					// 系列名有、かつ系列値がプロットByと一致しない（プロットByが不定である）場合の結果から
					// プロットByを確定させる。その後は、定義域を拡張していくだけである。
					int offset;
					// Only single cells have been seen so far, so Rows is tried first and then
					// Columns. If neither fits, false is returned and the caller gives up on the
					// whole chart.
					if ( defaultPlotBy == RowCol.Unspecified )
					{
						defaultPlotBy = RowCol.Rows;
						offset = r.Row - lastPlotByTarget.Row2;
						ret = offset > 0 && r.Column == lastPlotByTarget.Column && r.ColumnCount == lastPlotByTarget.ColumnCount;

						if ( !ret )
						{
							defaultPlotBy = RowCol.Columns;
							offset = r.Column - lastPlotByTarget.Column2;
							ret = offset > 0 && r.Row == lastPlotByTarget.Row && r.RowCount == lastPlotByTarget.RowCount;
						}

					}
					else if ( defaultPlotBy == RowCol.Rows )
					{
						offset = r.Row - lastPlotByTarget.Row2;
						ret = offset > 0 && r.Column == lastPlotByTarget.Column && r.ColumnCount == lastPlotByTarget.ColumnCount;
					}
					else
					{
						offset = r.Column - lastPlotByTarget.Column2;
						ret = offset > 0 && r.Row == lastPlotByTarget.Row && r.RowCount == lastPlotByTarget.RowCount;
					}

					if ( ret )
					{
						if ( offset == 1 )
							lastPlotByTarget.Union( r );
						else
							plotByTarget.Add( wsRef );

						return true;
					}
				}

				return false;
			}
			else
			{
				// A multi-area formula: every area that is not a single cell must agree on one
				// orientation.
				for ( int i = 0; i < wsRefs.Length; i++ )
				{
					var wsRef = wsRefs[i];
					var r = wsRef.Range;
					RowCol currentPlotBy = r.RowCount == 1 ? RowCol.Rows : RowCol.Columns;

					if ( r.RowCount == 1 && r.ColumnCount == 1 )
						currentPlotBy = defaultPlotBy;
					else if ( defaultPlotBy == RowCol.Unspecified )
						defaultPlotBy = currentPlotBy;
					else if ( defaultPlotBy != currentPlotBy )
						return false;
				}

				int length = plotByTarget._size;

				if ( length == 0 )
					plotByTarget.AppendArray( wsRefs );
				else
				{
					int pbLength = wsRefs.Length;
					// The new areas are matched one by one with the same number of most recently
					// stored entries. Example: 4 stored and 2 new pair with entries 2 and 3.
					int startIndex = length - pbLength;
					for ( int i = 0; i < pbLength; i++ )
					{
						var r = wsRefs[i].Range;
						ref var lastPlotByTarget = ref plotByTarget._innerArray[startIndex + i]._range;

						if ( defaultPlotBy == RowCol.Rows )
						{
							if ( r.Column != lastPlotByTarget.Column || r.ColumnCount != lastPlotByTarget.ColumnCount )
								return false;

							int offset = r.Row - lastPlotByTarget.Row2;
							if ( offset == 1 )
								lastPlotByTarget.Union( r );
							else
								plotByTarget.Add( wsRefs[i] );
						}
						else
						{
							if ( r.Row != lastPlotByTarget.Row || r.RowCount != lastPlotByTarget.RowCount )
								return false;

							int offset = r.Column - lastPlotByTarget.Column2;
							if ( offset == 1 )
								lastPlotByTarget.Union( r );
							else
								plotByTarget.Add( wsRefs[i] );
						}
					}
				}
			}
			return true;
		}


		/// <summary>
		/// Every reference must be on the same worksheet as the first one seen in the walk. A null
		/// array fails, and an empty array succeeds without setting ws.
		/// </summary>
		private bool TryResolveWorksheet( ref Worksheet ws, WorksheetReference[] wsRefs )
		{
			if ( wsRefs == null )
				return false;

			for ( int i = 0; i < wsRefs.Length; i++ )
			{
				var refWs = wsRefs[i].WorksheetInternal;
				if ( ws == null )
					ws = refWs;
				else
				{
					if ( ws != refWs )
						return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Parses relative to cell (0, 0) of this chart's worksheet. Returns null for an empty
		/// formula or when no references can be taken from the expression.
		/// </summary>
		private WorksheetReference[] ParseReferences( string formula )
		{
			if ( !string.IsNullOrEmpty( formula ) )
			{
				Expression expression;
				Worksheet._workbook.FormulaEngine.Parse( formula, out expression, false );

				WorksheetReference[] nodeRefs;
				if ( UI.UIHelper.TryGetReferences(
					this.Worksheet, 0, 0, expression, out nodeRefs ) )
				{
					return nodeRefs;
				}
			}

			return null;
		}

		#endregion

		#region IChart.ChartArea

		IChartArea IChart.ChartArea
		{
			get
			{
				// A new wrapper is created on each access.
				return new ChartAreaImpl( this );
			}
		}

		#endregion

		#region IChart.PlotArea

		IPlotArea IChart.PlotArea
		{
			get
			{
				return new PlotAreaImpl( this );
			}
		}

		#endregion

		#region PlotVisibleOnly

		bool IChart.PlotVisibleOnly
		{
			get
			{
				return plotVisibleOnly;
			}
			set
			{
				// XOR is true only when the value really changes. The data point cache is
				// refreshed before repainting, because this setting changes which points are
				// plotted.
				if ( plotVisibleOnly ^ value )
				{
					plotVisibleOnly = value;

					RefreshDataPointCache();

					Repaint();
				}
			}
		}

		#endregion

		#region DisplayValueNotAvailableAsBlank

		bool IChart.DisplayValueNotAvailableAsBlank
		{
			get
			{
				return dispNaAsBlank;
			}
			set
			{
				if ( dispNaAsBlank ^ value )
				{
					dispNaAsBlank = value;

					RefreshDataPointCache();

					Repaint();
				}
			}
		}

		#endregion

		#region IChart.DisplayBlanksAs

		DisplayBlanksAs IChart.DisplayBlanksAs
		{
			get
			{
				return this.displayBlanksAs;
			}
			set
			{
				if ( this.displayBlanksAs != value )
				{
					this.displayBlanksAs = value;

					RefreshDataPointCache();

					Repaint();
				}
			}
		}

		#endregion

		#region Is3D

		public bool Is3D
		{
			get
			{
				return this.view3D != null;
			}
		}

		#endregion

		#region CategoryLabelLevel

		int IChart.CategoryLabelLevel
		{
			get
			{
				// -3 is returned when there is no plot, the first plot has no series, or that
				// series has no category source.
				int level = -3;
				if ( _plotArea.ChartCount > 0 )
				{
					var chart = _plotArea.GetChart( 0 );
					if ( chart.Count > 0 )
					{
						var list = chart[0].GetCategoryAxisSource( chart );
						if ( list != null )
							level = list.FilterLevel;
					}
				}
				return level;
			}
			set
			{
				// Only the first plot's first series is read and written; the setter does nothing
				// when that series has no category source.
				if ( _plotArea.ChartCount > 0 && ( (IChart)this ).CategoryLabelLevel != value )
				{
					var chart = _plotArea.GetChart( 0 );
					if ( chart.Count > 0 )
					{
						var list = chart[0].GetCategoryAxisSource( chart );
						if ( list != null )
						{
							list.FilterLevel = value;
							Repaint();
						}
					}
				}
			}
		}

		#endregion

		#region SeriesNameLevel

		int IChart.SeriesNameLevel
		{
			get
			{
				// Returns -3 when there is no plot or the first plot has no series, and -2 when
				// any series' level differs from the first series' level. Example: levels 1, 1, 2
				// give -2.
				var plotArea = _plotArea;
				int length = plotArea.ChartCount;
				if ( length > 0 )
				{
					var chart = plotArea.GetChart( 0 );
					if ( chart.Count > 0 )
					{
						int level = chart[0].SeriesNameLevel;
						for ( int i = 0; i < length; ++i )
						{
							var chart2 = plotArea.GetChart( i );
							for ( int j = ( chart == chart2 ) ? 1 : 0, end = chart2.Count; j < end; ++j )
							{
								if ( chart2[j].SeriesNameLevel != level )
								{
									return -2;
								}
							}
						}
						return level;
					}
				}

				return -3;
			}
			set
			{
				bool changed = false;

				var plotArea = _plotArea;
				// Every series in every plot gets the new level; a repaint happens only if at
				// least one actually changed.
				for ( int i = 0, chartCount = plotArea.ChartCount; i < chartCount; ++i )
				{
					var chart = plotArea.GetChart( i );
					for ( int j = 0, count = chart.Count; j < count; ++j )
					{
						if ( chart[j].SeriesNameLevel != value )
						{
							chart[j].SeriesNameLevel = value;
							changed = true;
						}
					}
				}

				if ( changed )
				{
					Repaint();
				}
			}
		}

		#endregion

		private void RefreshDataPointCache()
		{
			var changed = false;

			var plotArea = _plotArea;
			for ( int i = 0, chartCount = plotArea.ChartCount; i < chartCount; ++i )
			{
				// The |= operator, unlike ||, does not short-circuit, so every plot resets its
				// cache even after an earlier plot has reported a change.
				changed |= plotArea.GetChart( i ).ResetDataPointCache();
			}

			// データポイントキャッシュが更新されたならば、
			// ここに依存している場所はすべて再計算させる
			if ( changed )
			{
				Worksheet._workbookSet._calcEngine.NotifyDependencyTree( true, false );
			}
		}

		#region Fit3DCamera

		/// <summary>
		/// Puts the chart's 3D geometry and any measuring geometry into one container and computes
		/// a camera position, rotation and elevation that fit it into the layout. The preset is
		/// orthographic front with right-angle axes and perspective relaxed otherwise; charts
		/// without axes and walls use perspective front.
		/// </summary>
		private void Fit3DCamera( Rectangle layout, ChartPaintingContext context, Rectangle bounds, Base3DChartShape chartShape, out Point3D _3dFitPos, out double _3dFitRot, out double _3dFitElev )
		{
			ThreeDGeometryShape threeDGeometryShape = new ThreeDGeometryShape();
			threeDGeometryShape.AddChild( chartShape.Chart3DGeometryShape, -1 );

			ThreeDGeometryShape measureGeometryShape = chartShape.GetMeasuringGeometries( bounds, bounds );
			if ( measureGeometryShape != null )
				threeDGeometryShape.AddChild( measureGeometryShape, -1 );

			var presetCamera = view3D._rAngAx ? PresetCamera.OrthographicFront : PresetCamera.PerspectiveRelaxed;
			if ( !chartShape.ContainsAxisAndWalls )
				presetCamera = PresetCamera.PerspectiveFront; // 誤った結果 (#47797) を回避

			Chart3DHelper.Calculate3DFitCamera( threeDGeometryShape, view3D, chartShape._depth, layout,
				chartShape.ApplyRightAngleAxes, presetCamera, out _3dFitPos, out _3dFitRot, out _3dFitElev );
		}

		#endregion

		#region 作図

		internal void PrepareAutoTextDocument( TextDocument textDocument )
		{
			// Makes sure the document has body properties before it is used.
			if ( textDocument.BodyProperties == null )
				textDocument.BodyProperties = new TextBodyProperties();
		}

		/// <summary>
		/// The edited document's first paragraph must exist, because its default format becomes the
		/// area format. That format is then merged into the title, legend, data table, every data
		/// label, every trendline label and every axis.
		/// </summary>
		internal void OnUpdatedText( TextDocument textDocument )
		{
			var areaTextFormat = textDocument[0].DefaultFormat;
			textDocument.EditInPlace = false;

			if ( _title != null )
				_title.TextDocument = MergeAreaTextFormat( _title.TextDocument, areaTextFormat, ChartElement.Title );

			if ( _legend != null )
				_legend.TextDocument = MergeAreaTextFormat( _legend.TextDocument, areaTextFormat, ChartElement.Legend );

			PlotArea pa = this.PlotArea;

			DataTable dataTable = pa.DataTable;
			if ( dataTable != null )
			{
				dataTable.TextDocument = MergeAreaTextFormat( dataTable.TextDocument, areaTextFormat, ChartElement.DataTable );
			}

			for ( int i = 0, n = pa.ChartCount; i < n; i++ )
			{
				Chart chart = pa.GetChart( i );
				for ( int ii = 0, m = chart.Count; ii < m; ++ii )
				{
					var s = chart[ii];
					var dataLabels = s.DataLabels;
					if ( dataLabels != null )
					{
						dataLabels.TextDocument = MergeAreaTextFormat( dataLabels.TextDocument, areaTextFormat, ChartElement.DataLabel );

						for ( int j = 0, k = dataLabels.Count; j < k; ++j )
							dataLabels[j].TextDocument = MergeAreaTextFormat( dataLabels[j].TextDocument, areaTextFormat, ChartElement.DataLabel );
					}

					for ( int j = 0, k = s.TrendlineCount; j < k; ++j )
					{
						var trendline = s.GetTrendline( j );
						if ( trendline.TrendlineLbl != null )
						{
							trendline.TrendlineLbl.TextDocument = MergeAreaTextFormat( trendline.TrendlineLbl.TextDocument, areaTextFormat, ChartElement.TrendlineLabel );
						}
					}
				}

			}

			for ( int i = 0, axisCount = pa.GetAxisCount(); i < axisCount; ++i )
			{
				var axis = pa.GetAxisByIndex( i );
				axis.UpdateAreaTextFormat( this, areaTextFormat );
			}
		}

		/// <summary>
		/// Uses the parent GraphicFrame's first paragraph format as the area format when there is
		/// one. With no parent text, or no paragraphs, it is null and only the default text format
		/// is filled in.
		/// </summary>
		internal TextDocument MergeAreaTextFormat( TextDocument textDocument, ChartElement chartElement )
		{
			TextFormat areaTextFormat = null;

			var textDocumentPrt = ((GraphicFrame?)Parent)?.TextDocument;
			if ( textDocumentPrt != null && textDocumentPrt.ParagraphCount > 0 )
				areaTextFormat = ( (GraphicFrame)Parent ).TextDocument[0].DefaultFormat;

			return MergeAreaTextFormat( textDocument, areaTextFormat, chartElement );

		}

		internal TextDocument MergeAreaTextFormat( TextDocument textDocument, TextFormat areaTextFormat, ChartElement chartElement )
		{
			// A missing document is replaced by the style's default text format for that element.
			if ( textDocument == null )
				textDocument = Style.GetDefaultTextFormat( chartElement, Worksheet.Workbook, this );

			if ( areaTextFormat != null )
			{
				// Each element receives its own clone, so merging one element's format never
				// changes the shared area format that later elements also use.
				areaTextFormat = areaTextFormat.Clone( true );
				areaTextFormat.Merge( textDocument[0].DefaultFormat );
				textDocument[0].DefaultFormat = areaTextFormat;
			}

			if ( textDocument.BodyProperties == null )
				textDocument.BodyProperties = new TextBodyProperties();

			return textDocument;
		}

		/// <summary>
		/// Returns a new format that carries the current culture's name and has its effects array
		/// set to null; the given format is not read here.
		/// </summary>
		internal virtual TextFormat GetDefaultEndParagraphFormat( TextFormat defaultTextFormat )
		{
			TextFormat textFormat = new TextFormat();
			textFormat._locale = System.Globalization.CultureInfo.CurrentCulture.Name;
			textFormat.Effects._innerArray = null;

			return textFormat;
		}
		#endregion

		internal void ClearToMatchStyleColorStyle()
		{
			// Lets the plot area clear settings for this chart so they match the color style.
			_plotArea.ClearToMatchColorStyle( this );
		}

		#region ISheet.ChartGroups (ChartObject)


		/// <summary>
		/// Returns the ChartGroup object at a specified index.
		/// </summary>
		IChartGroup IChartGroups.this[int index]
		{
			get
			{
				// Each access wraps the plot at that index in a new group object.
				return new ChartGroupImpl( this, _plotArea.GetChart( index ) );
			}
		}

		#endregion

		#region データ初回作図抑止用

		/// <summary>
		/// Runs only when the chart has no associated object. The clipboard chart is read by
		/// position: plot i and series j are paired with the same positions there, so it needs at
		/// least as many plots and series. The plot area and title are then handled the same way.
		/// </summary>
		internal void DumpData( ChartObject chartClipboard )
		{
			if ( !HasAssociatedObject )
			{
				var plotArea = _plotArea;
				for ( int i = 0, s = plotArea.ChartCount; i < s; ++i )
				{
					var chart = plotArea.GetChart( i );
					var chartClip = chartClipboard._plotArea.GetChart( i );
					for ( int j = 0, c = chart.Count; j < c; ++j )
					{
						var series = chart[j];
						var seriesClip = chartClip[j];
						series.DumpData( seriesClip );
					}
				}
				plotArea.DumpData( chartClipboard._plotArea );

				_title?.DumpData( chartClipboard._title );
			}
		}

		#endregion
	}

	#endregion
}
