/*
 * Builds the model of a map plot from a data source. The constructor analyses the plot's encodings
 * together with the plot area's legend options. It keeps the color, shape and size legend
 * definitions and the text and tooltip lists. It keeps the first value and first detail
 * definitions only when they have the expected concrete type. When a detail definition is kept,
 * rows are grouped by its field, and each group becomes a _BaseMapPoint located by the group's
 * name. The accessors return the stored lists themselves, so callers share them.
 */
using System.Collections.Generic;
using System.Linq;

using DataVisualization.models;
using DataVisualization.core.collections;

namespace DataVisualization.Map.models
{
	class _BaseMapPlot : _PlotData
	{
		_AggregateValueDefinition ___valueDefinition = null;
		_FieldDetailDefinition ___detailDefinition = null;
		_LegendDefinition ___colorDefinition = null;
		_LegendDefinition ___shapeDefinition = null;
		_LegendDefinition ___sizeDefinition = null;
		List<_ContentDefinition> ___textDefinitions = new List<_ContentDefinition>();
		List<_ContentDefinition> ___tooltipDefinitions = new List<_ContentDefinition>();
		List<_BaseMapPoint> ___points = new List<_BaseMapPoint>();

		public _BaseMapPlot(_BaseMapPlotView plotView, _DataSource dataSource, DataVisualization.options.IPlotOption option):base(plotView, dataSource, option)
		{
			// _createEncodingsAnalyser is virtual and called from this constructor. An override
			// therefore runs before the derived constructor body, and fields set only in that body
			// are not yet assigned.
			var Analysis = this._createEncodingsAnalyser(dataSource)._analyse(option.encodings, this._plotView()._plotAreaView()._option().legends);

			___colorDefinition = Analysis.colorDefinition;
			___shapeDefinition = Analysis.shapeDefinition;
			___sizeDefinition = Analysis.sizeDefinition;

			// Only the first value definition is considered. Anything other than an
			// _AggregateValueDefinition leaves ___valueDefinition null.
			if(Analysis.valueDefinitions.Count > 0 )
			{
				var def = Analysis.valueDefinitions[0] as _AggregateValueDefinition;
				if(def != null)
				{
					___valueDefinition = def;
				}
			}

			___textDefinitions = Analysis.textDefinitions;
			___tooltipDefinitions = Analysis.tooltipDefinitions;

			// Points are built only from a first detail definition of type _FieldDetailDefinition.
			// Otherwise ___points stays an empty list.
			if ( Analysis.detailDefinitions.Count > 0 )
			{
				var def = Analysis.detailDefinitions[0] as _FieldDetailDefinition;
				if ( def != null )
				{
					___detailDefinition = def;
					___points = this._createPoints(def);
				}
			}
		}

		override public List<DataVisualization.models.IPointModel> points
		{
			get
			{
				// Builds a new list on each read. Points and _points return the stored list.
				return ___points.Select(i => (DataVisualization.models.IPointModel)i).ToList();
			}
		}

		public List<_BaseMapPoint> Points
		{
			get
			{
				return ___points;
			}
		}

		override public _PlotView _plotView()
		{
			return this.PlotView();
		}

		public _BaseMapPlotView PlotView()
		{
			// Null when the view is not a _BaseMapPlotView.
			return base._plotView() as _BaseMapPlotView;
		}

		virtual public List<_BaseMapPoint> _points()
		{
			return ___points;
		}

		public _AggregateValueDefinition _valueDefinition()
		{
			return ___valueDefinition;
		}

		public _FieldDetailDefinition _detailDefinition()
		{
			return ___detailDefinition;
		}

		public _LegendDefinition _colorDefinition()
		{
			return ___colorDefinition;
		}

		public _LegendDefinition _shapeDefinition()
		{
			return ___shapeDefinition;
		}

		public _LegendDefinition _sizeDefinition()
		{
			return ___sizeDefinition;
		}

		public List<_ContentDefinition> _textDefinitions()
		{
			return ___textDefinitions;
		}

		public List<_ContentDefinition> _tooltipDefinitions()
		{
			return ___tooltipDefinitions;
		}

		virtual public _EncodingsAnalyser _createEncodingsAnalyser(_DataSource dataSource )
		{
			return new _BaseMapEncodingsAnalyser(dataSource._fields());
		}

		protected List<_BaseMapPoint> _createPoints(_FieldDetailDefinition detailDefinition)
		{
			List<_BaseMapPoint> Ret = new List<_BaseMapPoint>();

			if(detailDefinition != null )
			{
				// Groups the plot's items by the detail field, and each group becomes one point.
				// For example, two rows with "Texas" and one with "Ohio" give two points, the
				// first holding two items.
				var collectionView = new CollectionView(this.items, null);
				var groupDescription = new _FieldDefinitionGroupDescription(detailDefinition._fieldDefinition);
				collectionView.groupDescriptions.Add(groupDescription);

				foreach (var collectionViewGroup in collectionView.groups)
				{
					var item = this._createPoint(collectionViewGroup.items, collectionViewGroup.name.ToString());
					if(item != null)
					{
						Ret.Add(item);
					}
				}
			}

			return Ret;
		}

		virtual public _BaseMapPoint _createPoint(List<object>items, string key)
		{
			_IdentifyGeographicalLocation location = null;

			// A null key leaves the location null, but the point is still created.
			if( key != null)
			{
				location = new _IdentifyGeographicalLocation(this.PlotView()._coordinateSystemView(), key);
			}

			return new _BaseMapPoint(this, location, items);
		}

		protected IValueDefinition _createValueDefinition(DataVisualization.options.IValueAggregateEncodingOption option)
		{
			return null;
		}
	}
}
