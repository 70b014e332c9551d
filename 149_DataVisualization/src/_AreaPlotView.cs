/*
 * Plot view for area charts. It creates _AreaPlotData, lays out area series views and handles
 * series-level selection. _createPolygon walks a series' points into an upper line (the values)
 * and a lower line (the previous value, the range lower bound, or a baseline). In Gaps mode it
 * splits these at null values, then reshapes them by line aspect and optional spline. Finally it
 * maps both lines to screen coordinates, swapping axes or mapping them radially as configured. The
 * returned list alternates upper and lower lines, and layoutSeries consumes it in pairs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;

using DataVisualization.options;
using DataVisualization.models;
using DataVisualization.core;

namespace DataVisualization
{
	
	internal class _AreaPlotView: _CartesianPlotView
	{
		public _AreaPlotView(_LayoutView layoutView,IPlotOption option): base(layoutView,option)
		{}
		/// <summary>
		/// Area series draw no point markers.
		/// </summary>
		protected override bool symbols {
			get{
				return false;
			}
		}
		protected LineAspect lineAspect
		{
			get{
				return _option().config.lineAspect;
			}
		}
		
		public override _LegendSymbol _legendSymbol()
		{
			return new _AreaLegendSymbol();
		}
		protected override _PlotData _createData(_DataSource dataSource)
		{
			return new _AreaPlotData(this,dataSource,_option());
		}		
		protected _CartesianPlot CreateData(_DataSource dataSource)
		{
			return _createData(dataSource) as _AreaPlotData;
		}
		/// <summary>
		/// Only cartesian points are forwarded; any other data kind is ignored.
		/// </summary>
		public override void setSelected( _BaseData dataPoint ,SelectionMode selectionMode)
		{
			_CartesianPoint p = dataPoint as _CartesianPoint;
			if(p != null)
			{
				SetSelected(p,selectionMode);
			}
		}
		/// <summary>
		/// A null model clears selection through the base, and a point goes to the base selection.
		/// For a series, every series and point is first cleared unless the mode is Points. Then,
		/// for Points, Group or the point mode without ctrl, the series and all its points are
		/// marked selected.
		/// </summary>
		public void SetSelected(MultiType model,SelectionMode selectionMode)
		{
			if(model == null)
			{
				base.setSelected(null,selectionMode);
				return;
			}
			if(model.IsType<_CartesianPoint>())
			{
				base.setSelected(model.GetValue<_CartesianPoint>(),selectionMode);
			}else if(model.IsType<_CartesianSeries>()){
				foreach(_CartesianSeries ser in Data()._seriesList())
				    {
				        if(selectionMode != SelectionMode.Points)
				        {
				            ser._selected(false);
				            foreach ( _CartesianPoint p in ser._points())
				            {
				                p._selected(false);
				            }
				        }
				    }
				    if(selectionMode == SelectionMode.Points || selectionMode== SelectionMode.Group || selectionMode == (SelectionMode)Utils.___PointS_WITHOUT_CTRL)
				    {
				        model.GetValue<_CartesianSeries>()._selected(true);
				        foreach ( _CartesianPoint p in model.GetValue<_CartesianSeries>()._points())
				        {
				            p._selected(true);
				        }
				    }
			}
		
		}
		/// <summary>
		/// Each non-empty series produces one area view per upper/lower pair; the child views are
		/// added before the base layout runs.
		/// </summary>
		public override void layoutSeries(IRender engine, RectangleF rect)
		{
			foreach(_CartesianSeries s in Data()._seriesList())
			{

				if(s != null && s._points().Count >0 )
				{
					List<tXsYs> lines = _createPolygon(s);
                    // Lines come in upper/lower pairs, so the index steps by two: li is the top
                    // edge and li+1 the bottom edge.
                    for(int li=0;li< lines.Count;li+=2)
                    {
						_AreaSeriesView sView =new _AreaSeriesView(this,s,lines[li].xs,lines[li].ys,lines[li+1].xs,lines[li+1].ys);
						sView._rectangle(_rectangle());
						sView.refresh();
					
						this._children.Add(sView);
                    }
				}
			}
			base.layoutSeries(engine, rect);
		}
		
		/// <summary>
		/// A date minimum is turned into its numeric value so it can be compared with plain
		/// numbers.
		/// </summary>
		private double _actualMinValue(_BaseAxisView axis)
		{
			core.DateTime date = axis.actualMin as core.DateTime;
			return date != null ? date.valueOf() : (double)axis.actualMin;
		}
		
		private List<tXsYs> _createPolygon(_CartesianSeries dataSeries)
		{
			// Empty series return null; layoutSeries only calls this for series with points.
			if(dataSeries._points() == null || dataSeries._points().Count <=0) return null;
			
			bool swapAxes = _option().config.swapAxes;
			_BaseAxisView axisX = _getAxisX();
			_BaseAxisView axisY = _getAxisY();
			
			tXsYs line = new tXsYs{
				xs = new List<double>(),
				ys = new List<double>(),
			};
			tXsYs subLine = new tXsYs{
				xs = new List<double>(),
				ys = new List<double>(),
			};
			List<tXsYs> listLine = new List<tXsYs>();
			foreach(_CartesianPoint point in dataSeries._points())
			{
				// Points whose X position comes out as NaN are skipped entirely.
				double value = (double)_getAxisXValue(point.dimension);
				if(!double.IsNaN(value))
				{ 
					_XyValuePointData xyPoint = point as _XyValuePointData;
					if(xyPoint != null)
					{
						// In Gaps mode a null Y closes the current segment, smooths it and starts
						// a new pair. For example, Y values 3, NaN, 5 give two pairs, one on each
						// side of the gap.
						if(showNulls == ShowNulls.Gaps)
						{
							if(!double.IsNaN(xyPoint._yValue()))
							{
								line.xs.Add(value);
								line.ys.Add(xyPoint._yValue());
								
								subLine.xs.Add(value);
								// Without a previous value the lower edge falls back to the value
								// axis minimum, clamped to at least zero; with swapped axes that
								// is the X axis. For example, an axis minimum of -5 gives 0, and a
								// minimum of 10 gives 10.
								subLine.ys.Add(double.IsNaN(xyPoint._yPreviousValue())? (swapAxes?Math.Max(_actualMinValue(axisX),0):Math.Max(_actualMinValue(axisY),0)):xyPoint._yPreviousValue());
							}else
							{
								line =  _convertByLineAspect(line);
								subLine = _convertByLineAspect(subLine);
								
								if(this.lineAspect == LineAspect.Spline)
								{
									line = _convertBySpline(line);
									subLine = _convertBySpline(subLine);                                                  
								}
								listLine.Add(line);
								listLine.Add(subLine);
								
								line =  new tXsYs{
									xs = new List<double>(),
									ys = new List<double>(),
								};
								subLine = new tXsYs{
									xs = new List<double>(),
									ys = new List<double>(),
								};
							}
						}else if(showNulls == ShowNulls.Zeros){
							line.xs.Add(value);
							line.ys.Add(double.IsNaN(xyPoint._yValue())?0:xyPoint._yValue());
								
							subLine.xs.Add(value);
							subLine.ys.Add(double.IsNaN(xyPoint._yPreviousValue())? (swapAxes?Math.Max(_actualMinValue(axisX),0):Math.Max(_actualMinValue(axisY),0)):xyPoint._yPreviousValue());
						}else{
							// Other modes leave null Y points out of the upper line but keep them
							// in the lower one, so the two lines can differ in length.
							if( !double.IsNaN( xyPoint._yValue())){
								line.xs.Add(value);
								line.ys.Add( xyPoint._yValue());
							}
							subLine.xs.Add(value);
							subLine.ys.Add(double.IsNaN(xyPoint._yPreviousValue())? (swapAxes?Math.Max(_actualMinValue(axisX),0):Math.Max(_actualMinValue(axisY),0)):xyPoint._yPreviousValue());
						}
						
					}else{
						
						// Range points use their upper and lower bounds as the two edges; a NaN in
						// either bound drops the point.
						_XyRangeValuePointData xyRangePoint = point as _XyRangeValuePointData;
						if(xyRangePoint != null && !double.IsNaN(xyRangePoint._yUpperValue()) && !double.IsNaN(xyRangePoint._yLowerValue())){
							line.xs.Add(value);
							line.ys.Add( xyRangePoint._yUpperValue());
							
							subLine.xs.Add(value);
							subLine.ys.Add( xyRangePoint._yLowerValue());
						}
					}
				}
			}

			// The last open segment is reshaped and appended after the loop, so the list always
			// ends with one more pair, which may be empty.
			line =  _convertByLineAspect(line);
			subLine = _convertByLineAspect(subLine);
			
			if(this.lineAspect == LineAspect.Spline)
			{
				line = _convertBySpline(line);
				subLine = _convertBySpline(subLine);
			}    
			
			// With swapped axes, X data is converted through the Y axis and Y data through the X
			// axis, and the results are swapped back into screen x and y.
			if(swapAxes)
			{
				listLine.Add(line);
                listLine.Add(subLine);
				foreach(tXsYs l in listLine)
				{
					// The loop condition skips any line whose lists differ in length, leaving that
					// line in data units.
					for( int i =0;l.xs.Count ==l.ys.Count && i< l.xs.Count; i++)
					{
						double x = axisY.convert(l.xs[i], double.NaN, double.NaN);
						double y = axisX.convert(l.ys[i], double.NaN, double.NaN);
						// In radial mode the converted coordinates are treated as angle and radius
						// and mapped with cos/sin around the plot centre.
						if(_option().config.radial)
						{
							var a = Math.Cos(x) * y +_cx();
							var _b = Math.Sin(x) * y + _cy();
							l.xs[i] = a;
							l.ys[i] = _b;
						}else{
							l.xs[i] = y;
							l.ys[i] = x;
						}
						
					}
				}
			}else{
				listLine.Add(line);
                listLine.Add(subLine);
				foreach(tXsYs l in  listLine)
				{
					for( int i =0;l.xs.Count ==l.ys.Count && i< l.xs.Count; i++)
					{
						double x = axisX.convert(l.xs[i], double.NaN, double.NaN);
						double y = axisY.convert(l.ys[i], double.NaN, double.NaN);
						if(_option().config.radial)
						{
							var x1 = Math.Cos(y) * x +_cx();
							var y1 = Math.Sin(y) * x + _cy();
							l.xs[i] = x1;
							l.ys[i] = y1;
						}else{
							l.xs[i] = x;
							l.ys[i] = y;
						}
					}
				}
			}
			return listLine;
		}
		/// <summary>
		/// The line round-trips through PointF, which narrows values to float. The converter,
		/// configured with the current line aspect, may change the number of points.
		/// </summary>
		private tXsYs _convertByLineAspect(tXsYs line)
		{
			List<PointF> points = new List<PointF>();
			for( int i =0;i< Math.Min(line.xs.Count,line.ys.Count); i++)
			{
				points.Add(new PointF((float)line.xs[i],(float)line.ys[i]));
			}
			
			var converter = new _LineAspectConverter(false, this.lineAspect);
			points =converter.convert(points);
			tXsYs l = new tXsYs{
				xs = new List<double>(),
				ys = new List<double>(),
			};
			for(int i =0;i< points.Count;i++)
			{
				l.xs.Add(points[i].X);
				l.ys.Add(points[i].Y);
			}
			
			return l;
		}
		private tXsYs _convertBySpline(tXsYs line)
		{
			_Spline spline = new _Spline(line.xs,line.ys);
			// The spline is resampled with arguments 1 and 1, and its output lists replace the
			// input line.
			tXsYs l =spline.calculate(1, 1);
			return new tXsYs{
				xs = l.xs,
				ys = l.ys,
			};
		}
	}
}
