using System;
using System.ComponentModel;
using System.Linq.Expressions;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DataWindowControls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map
{
	/// <summary>
	/// The design-time representation of <see cref="MapViewport"/>.
	/// </summary>
	internal sealed class ViewportViewDesigner : ItemDesignerBase
	{
		/// <summary>
		/// The reference of <see cref="GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map.ViewportViewDesigner.ViewType"/>.
		/// </summary>
		public readonly PropertyDescriptor ViewTypeProperty;
		/// <summary>
		/// The reference of <see cref="GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map.ViewportViewDesigner.Zoom"/>.
		/// </summary>
		public readonly PropertyDescriptor ZoomProperty;
		/// <summary>
		/// The reference of <see cref="GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map.ViewportViewDesigner.CenterX"/>.
		/// </summary>
		public readonly PropertyDescriptor CenterXProperty;
		/// <summary>
		/// The reference of <see cref="GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map.ViewportViewDesigner.CenterY"/>.
		/// </summary>
		public readonly PropertyDescriptor CenterYProperty;
		/// <summary>
		/// The reference of <see cref="GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map.ViewportViewDesigner.LayerName"/>.
		/// </summary>
		public readonly PropertyDescriptor LayerNameProperty;

		private readonly MapViewport _mapViewPort;
		private readonly MapCustomView _customView;
		private readonly MapElementView _elementView;
		private readonly MapDataBoundView _dataBoundView;

		/// <summary>
		/// One view object of each type is kept for the life of the designer, so switching ViewType
		/// back and forth restores the settings entered earlier rather than starting from a fresh
		/// view.
		/// </summary>
		public ViewportViewDesigner(MapViewport mapViewPort)
		{
			_mapViewPort = mapViewPort;

			// Whichever view the viewport already holds is reused as-is; the other two are new, so
			// only the current type carries existing values.
			_customView = mapViewPort.MapView as MapCustomView ?? new MapCustomView();
			_elementView = mapViewPort.MapView as MapElementView ?? new MapElementView();
			_dataBoundView = mapViewPort.MapView as MapDataBoundView ?? new MapDataBoundView();
			// Copying the current zoom into all three views keeps Zoom unchanged when the user
			// switches view type.
			var zoom = mapViewPort.MapView.Zoom;
			_customView.Zoom = zoom;
			_elementView.Zoom = zoom;
			_dataBoundView.Zoom = zoom;

			ViewTypeProperty = AddProperty(this, m => m.ViewType);
			ZoomProperty = AddProperty(this, x => x.Zoom);
			// CenterX and CenterY are only browsable while the view is Custom; the lambda is
			// evaluated on each query, so visibility follows later ViewType changes.
			var customVisibilityConverter = new ConditionalBrowsableAttribitue(() => ViewType == ViewType.Custom);
			CenterXProperty = AddProperty(this, x => x.CenterX, customVisibilityConverter);
			CenterYProperty = AddProperty(this, x => x.CenterY, customVisibilityConverter);
			// The binding fields are built from _elementView, so they edit that instance's pairs
			// even while another view type is active.
			BindingFields = new BindingFieldsCollection(_elementView);
			// LayerName and BindingFields are only browsable while the view is Element.
			var elementVisibilityConverter = new ConditionalBrowsableAttribitue(() => ViewType == ViewType.Element);
			LayerNameProperty =  AddProperty(this, x => x.LayerName, new TypeConverterAttribute(typeof(MapVectorLayerListStringExpressionInfoConverter)), elementVisibilityConverter);
			AddProperty(this, x => x.BindingFields, elementVisibilityConverter);
		}

		/// <summary>
		/// Gets or sets the type of map view used to hold the spatial data.
		/// </summary>
		[DefaultValue(ViewType.Custom)]
		[RefreshProperties(RefreshProperties.All)]
		public ViewType ViewType
		{
			get
			{
				var view = _mapViewPort.MapView;
				if (view is MapCustomView)
					return ViewType.Custom;

				if (view is MapElementView)
					return ViewType.Element;

				if (view is MapDataBoundView)
					return ViewType.DataBound;
				
				// Only the three known view types are handled; any other MapView type makes the
				// getter throw.
				throw new ArgumentException("MapView has incorrect type");
			}
			set
			{
				// Setting the current type again does nothing, so the active view is not replaced
				// by the cached one.
				if (value == ViewType)
				{
					return;
				}
				switch (value)
				{
					case ViewType.Custom:
						_mapViewPort.MapView = _customView;
						break;

					case ViewType.Element:
						_mapViewPort.MapView = _elementView;
						break;

					case ViewType.DataBound:
						_mapViewPort.MapView = _dataBoundView;
						break;
				}
			}
		}

		/// <summary>
		/// Gets or sets the zoom level (a percentage value) for the map.
		/// </summary>
		[DefaultValue(100)]
		[ExpressionBaseType(typeof(double))]
		public ExpressionInfo Zoom
		{
			get => _mapViewPort.MapView.Zoom;
			set
			{
				// Equals is used so two distinct expressions with the same content count as no
				// change.
				if (Equals(value, Zoom))
				{
					return;
				}
				// All three views are updated, not just the active one, so they keep one shared
				// zoom and a later type switch keeps it.
				_customView.Zoom = value;
				_elementView.Zoom = value;
				_dataBoundView.Zoom = value;
			}
		}

		/// <summary>
		/// Gets or sets horizontal position of the map center point in percentage of the total possible map width (0-100%).
		/// </summary>
		[DefaultValue(50)]
		[ExpressionBaseType(typeof(double))]
		public ExpressionInfo CenterX
		{
			// Reads null when the active view is not Custom; writing in that state throws
			// NotSupportedException.
			get => (_mapViewPort.MapView as MapCustomView)?.CenterX;
			set => (_mapViewPort.MapView as MapCustomView ?? throw new NotSupportedException()).CenterX = value;
		}

		/// <summary>
		/// Gets or sets vertical position of the map center point in percentage of the total possible map height (0-100%)
		/// </summary>
		[DefaultValue(50)]
		[ExpressionBaseType(typeof(double))]
		public ExpressionInfo CenterY
		{
			get => (_mapViewPort.MapView as MapCustomView)?.CenterY;
			set => (_mapViewPort.MapView as MapCustomView ?? throw new NotSupportedException()).CenterY = value;
		}

		/// <summary>
		/// Gets or sets name of the vector layer that is to be shown on the map.
		/// </summary>
		[ExpressionBaseType(typeof(string))]
		public ExpressionInfo LayerName
		{
			// Reads null when the active view is not Element; writing in that state throws
			// NotSupportedException.
			get => (_mapViewPort.MapView as MapElementView)?.LayerName;
			set => (_mapViewPort.MapView as MapElementView ?? throw new NotSupportedException()).LayerName = value;
		}

		/// <summary>
		/// Gets specifies the report fields matched with the attributes of the shape files features.
		/// </summary>
		/// <remarks>Binding fields and Custom color fields combines to make the CustomColor Rule.</remarks>
		public BindingFieldsCollection BindingFields { get; private set; }

		internal class BindingFieldsCollection : DesignCollection<MapBindingFieldPair, BindingFieldDesigner>
		{
			public BindingFieldsCollection(MapElementView view) : base()
			{
				Initialize(view.MapBindingFieldPairs);
			}
			protected override MapBindingFieldPair CreateItem(Type type) => new MapBindingFieldPair();
			public override BindingFieldDesigner CreateDesigner(MapBindingFieldPair item) => new BindingFieldDesigner(item);
		}

		internal class BindingFieldDesigner : ItemDesignerBase, IItemDesigner<MapBindingFieldPair>
		{
			public readonly PropertyDescriptor FieldNameProperty;
			public readonly PropertyDescriptor BindingExpressionProperty;

			private readonly MapBindingFieldPair _item;

			public BindingFieldDesigner(MapBindingFieldPair item)
			{
				_item = item;

				FieldNameProperty = AddProperty(item, x => x.FieldName, Categories.General);
				BindingExpressionProperty = AddProperty(item, x => x.BindingExpression, Categories.General);
				AddProperty(this, x => x.Name);
			}

			public MapBindingFieldPair Component => _item;

			[Browsable(false)]
			public string Name
			{
				get
				{
					// A pair with no field name yet gets a generic label instead of the formatted
					// template.
					if (_item.FieldName == null)
						return Design.Resources.CommonResources.ViewportViewBindingField;
					return string.Format(Design.Resources.CommonResources.ViewportViewBindingFieldTemplate,
						_item.FieldName);
				}
			}
		}
	}
}
