/*
 * Rewrites the y values of a cartesian plot's points before drawing. _layout groups the plot's
 * series by value definition and detail definition, runs _stack on each group whose detail
 * definition is grouped as Stack, then runs _percentage over every series if the value axis uses a
 * percentage scale. Both passes keep per-position state keyed by each point's dimension index.
 * Because stacking runs first, percentages are computed from the stacked totals.
 */
namespace DataVisualization.models {
using System;
using System.Linq;
using System.Collections.Generic;

using DataVisualization;
using DataVisualization.core;
using static DataVisualization.core.Utils;
class _CartesianPlotLayout {
    public void _layout(_CartesianPlot plot) 
    {
       
       // Each entry collects the series whose value definition and detail definition are equal
       // under ==, with null matching null. Only series in the same entry are stacked together.
       var fieldDetailDefintions = new List<tValuedefinitionDetaildefinitionSerieslist>();
       foreach(var series in plot._seriesList()){
           var valueDefinition = series._valueDefinition();
           var detailDimension = series._detailDimension();
           var detailDefinition = detailDimension == null ? null : detailDimension._definition();
           var fieldDetailDefintion = find(fieldDetailDefintions,(item) =>item.valueDefinition == valueDefinition && item.detailDefinition==detailDefinition); 
           // A default result means no entry matched yet, so a group with an empty list is
           // created.
           if(EqualsDefaultValue(fieldDetailDefintion)){
                fieldDetailDefintion = new tValuedefinitionDetaildefinitionSerieslist{valueDefinition = valueDefinition, detailDefinition = detailDefinition,seriesList = new  List<_CartesianSeries>()};
                fieldDetailDefintions.Add(fieldDetailDefintion);
           }
           fieldDetailDefintion.seriesList.Add(series);
       }
       foreach(var fieldDetailDefintion in fieldDetailDefintions){
           // Groups without a detail dimension are never stacked.
           if(fieldDetailDefintion.detailDefinition != null && fieldDetailDefintion.detailDefinition._group() == Group.Stack){
               _stack(fieldDetailDefintion.seriesList); 
           }
       }

        // When swapAxes is set, the value axis is taken from X instead of Y.
        var axis = plot.PlotView()._option().config.swapAxes
            ? plot.PlotView()._getAxisX()
            : plot.PlotView()._getAxisY();
        if(axis.scale != null && axis.scale.type == ValueScaleType.Percentage){
            _percentage(plot._seriesList());
        }

    }
    /// <summary>
    /// Turns each point's y value into a running total per dimension index, following list order.
    /// Series A with y 3 and series B with y 5 at index 0 leave A at 3 with previous NaN, and B at
    /// 8 with previous 3. Value points and range points add to the same dictionary.
    /// </summary>
    protected virtual void _stack(List<_CartesianSeries> seriesList){
        var previousValueOfIndex = new Dictionary<double,double>();
        foreach(_CartesianSeries cartesianSeries in seriesList){
           foreach(_CartesianPoint cartesianPoint in cartesianSeries._points()){
                int index = cartesianPoint.dimension._index();   
                if(cartesianPoint is _XyValuePointData){
                    var xyValuePoint = (_XyValuePointData)cartesianPoint;
                    xyValuePoint._resetLayout();
                    // Filtered points are reset but add nothing, so later series stack only on
                    // unfiltered ones.
                    if(!(cartesianPoint.filtered > 0)){
                        double value = xyValuePoint._yValue();
                        double orginalPreviousValue = Double.NaN;
                        if(!previousValueOfIndex.ContainsKey(index)){
                            previousValueOfIndex[index] = value;
                        }
                        else{
                            orginalPreviousValue = previousValueOfIndex[index];
                            previousValueOfIndex[index] += value;
                        }
                        xyValuePoint._yPreviousValue(orginalPreviousValue);
                        xyValuePoint._yValue(previousValueOfIndex[index]);
                    }
                }
                else if(cartesianPoint is _XyRangeValuePointData rangeValuePoint){
                    rangeValuePoint._resetLayout();
                    if(cartesianPoint.filtered > 0) continue;
                    // The height is signed: lower minus upper when both bounds are negative, so
                    // lower -5 and upper -2 give -3.
                    double diffValue = Double.NaN;
                    if(rangeValuePoint._yLowerValue()<0 && rangeValuePoint._yUpperValue()<0){
                        diffValue = rangeValuePoint._yLowerValue() - rangeValuePoint._yUpperValue();
                    }
                    else{
                         diffValue = rangeValuePoint._yUpperValue() - rangeValuePoint._yLowerValue();
                    }
                    var orginalPreviousValue = Double.NaN;
                    // The first range at an index keeps its lower bound and ends at lower plus
                    // height. Later ranges start at the previous total, so 2..5 then 1..4 become
                    // 2..5 and 5..8.
                    if(!previousValueOfIndex.ContainsKey(index)){
                        previousValueOfIndex[index] = rangeValuePoint._yLowerValue() + diffValue;
                    }
                    else{
                        orginalPreviousValue = previousValueOfIndex[index];
                        previousValueOfIndex[index] += diffValue;
                    }
                    if(!Double.IsNaN(orginalPreviousValue))
                        rangeValuePoint._yLowerValue(orginalPreviousValue);
                    rangeValuePoint._yUpperValue(previousValueOfIndex[index]);

                }
            }
        }
    }

    protected virtual void _percentage(List<_CartesianSeries> seriesList){
        // Each entry holds the largest value seen at its index among unfiltered points. For a
        // range, that value is the smaller bound when both bounds are negative and the larger
        // bound otherwise. After stacking 3 and 8, the entry is 8.
        var totalDic = new Dictionary<double,double?>();
        foreach(_CartesianSeries cartesianSeries in seriesList){
           foreach(_CartesianPoint cartesianPoint in cartesianSeries._points()){
               if(!(cartesianPoint.filtered > 0)){
                    // Other point types yield NaN. A NaN stored first stays, since tempValue <
                    // value is false for NaN.
                    double value = Double.NaN;
                    if(cartesianPoint is _XyValuePointData){
                        var xyValuePoint = (_XyValuePointData)cartesianPoint;
                        value = (double)xyValuePoint._yValue();
                    }
                    else if(cartesianPoint is _XyRangeValuePointData){
                        var rangeValuePoint = (_XyRangeValuePointData)cartesianPoint;
                        if(rangeValuePoint._yLowerValue()<0 && rangeValuePoint._yUpperValue()<0){
                            value = Math.Min((double)rangeValuePoint._yUpperValue(),(double)rangeValuePoint._yLowerValue());;
                        }
                        else{
                            value = Math.Max((double)rangeValuePoint._yUpperValue(),(double)rangeValuePoint._yLowerValue());;
                        }
                    }
                    int index = cartesianPoint.dimension._index();
                    if(!totalDic.ContainsKey(index)){
                        totalDic[index] = value;
                    }
                    else{
                        var tempValue = totalDic[index];
                        if(tempValue < value){
                            totalDic[index] = value;
                        }
                    }
               }
            }
        }

        // Filtered points are divided too when their index has an entry. With divisor 8, A becomes
        // 0.375 and B gets previous 0.375 and value 1; a NaN previous stays NaN.
        foreach(_CartesianSeries cartesianSeries in seriesList){
           foreach(_CartesianPoint cartesianPoint in cartesianSeries._points()){
                int index = cartesianPoint.dimension._index();
                if(!totalDic.ContainsKey(index)) continue;
                if(cartesianPoint is _XyValuePointData){
                    var xyValuePoint = (_XyValuePointData)cartesianPoint;
                    xyValuePoint._yPreviousValue(new double[]{xyValuePoint._yPreviousValue()/totalDic[index].Value});
                    xyValuePoint._yValue(new double[]{xyValuePoint._yValue()/totalDic[index].Value});
                }
                else if(cartesianPoint is _XyRangeValuePointData rangeValuePoint){
                    rangeValuePoint._yLowerValue(new double[]{rangeValuePoint._yLowerValue()/totalDic[index].Value});
                    rangeValuePoint._yUpperValue(new double[]{rangeValuePoint._yUpperValue()/totalDic[index].Value});
                }
            }
        }
    }    
}
}
