/*
 * Builds the data model for area plots. It decides how the X axis site is created and which series
 * type each value definition produces. It also supplies an X site whose default padding is zero
 * when the axis is ordinal.
 */
using DataVisualization.options;
using DataVisualization.models;
using DataVisualization.core;
using System.Collections.Generic;

namespace DataVisualization
{
	internal class _AreaPlotData: _CartesianPlot
	{
		public _AreaPlotData(_CartesianPlotView plotView, _DataSource dataSource, IPlotOption option): base(plotView,dataSource,option)
		{}
		
		/// <summary>
		/// Categorized dimensions keep the base site. Otherwise a defined X field gets an
		/// _AreaXSiteModel, and with neither the base site is used.
		/// </summary>
		public override ISiteModel _createXSite(List<object> items,double padding=0)
		{
			if(_categoriedDimensionDefinition() != null)
			{
				return base._createXSite(items,padding);
			}else if(_xFieldDefinition() != null)
			{
				return new _AreaXSiteModel(this._xFieldDefinition(),padding);
			}
			return base._createXSite(items,padding);

		}
		
			
	
		/// <summary>
		/// Aggregate and single value definitions become point series, while number and date range
		/// definitions become range series. Any other definition yields null.
		/// </summary>
		protected override _CartesianSeries _createSeries(List<object> items,_CartesianValueDefinition valueDefinition,_DetailDimension detailDimension, Group group)
		{
			if( valueDefinition is _AggregateCartesianValueDefinition)
			{
				return new _XyValueSeriesData(this,valueDefinition,detailDimension,items,group);
			}else if( valueDefinition is _SingleCartesianValueDefinition)
			{
				return new _XyValueSeriesData(this,valueDefinition,detailDimension,items,group);
			}else if( valueDefinition is _AggregateNumberRangeCartesianValueDefinition)
			{
				return new _XyRangeValueSeriesData(this,valueDefinition,detailDimension,items,group);
			}else if( valueDefinition is _AggregateDateRangeCartesianValueDefinition)
			{
				return new _XyRangeValueSeriesData(this,valueDefinition,detailDimension,items,group);
			}
			return null;
		}
	}
	internal class _AreaXSiteModel:_XSiteModel
	{
		public _AreaXSiteModel(_FieldDefinition fieldDefinition,double padding=0):base(fieldDefinition,padding)
		{}
		/// <summary>
		/// Called with no arguments this acts as a getter: an ordinal axis reports zero padding
		/// instead of the base value. Called with arguments it passes straight to the base padding.
		/// </summary>
		public override double padding(params double[] value)
		{
			if(value.Length == 0)
			{
				if(isOrdinal)
				{
					return 0;
				}else
				{
					return base.padding();
				}
			}else{
				return base.padding(value);
			}
		}
	}
}
