using System;
using System.ComponentModel;
using System.Linq.Expressions;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.QuaveRen.PageReportModel.MapVectorFile.Structure;
using System.Linq;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map
{
	/// <summary>
	/// Provides functionality to edit <see cref="MapViewport"/> properties
	/// </summary>
	internal sealed class ViewportViewDesigner : ItemDesignerBase
	{
		/// <summary>
		/// Properties <see cref="ViewType"/>
		/// </summary>
		public readonly PropertyDescriptor ViewTypeProperty;

		/// <summary>
		/// Properties <see cref="Zoom"/>
		/// </summary>
		public readonly PropertyDescriptor ZoomProperty;

		/// <summary>
		/// Properties <see cref="_customView"/> filtered by view type
		/// </summary>
		public readonly PropertyDescriptor CenterXProperty;

		/// <summary>
		/// Properties <see cref="_customView"/> filtered by view type
		/// </summary>
		public readonly PropertyDescriptor CenterYProperty;

		/// <summary>
		/// Properties <see cref="_elementView"/> filtered by view type
		/// </summary>
		public readonly PropertyDescriptor LayerNameProperty;

		private readonly MapViewport _mapViewPort;
		private readonly MapCustomView _customView;
		private readonly MapElementView _elementView;
		private readonly MapDataBoundView _dataBoundView;

		public ViewportViewDesigner(MapViewport mapViewPort)
		{
			_mapViewPort = mapViewPort;
			// Only the view already attached to the viewport is kept. The other two kinds start as
			// new instances, so switching back within this designer restores edits made to any of
			// them.
			_customView =  mapViewPort.MapView as MapCustomView ?? new MapCustomView();
			_elementView =  mapViewPort.MapView as MapElementView ?? new MapElementView();
			_dataBoundView =  mapViewPort.MapView as MapDataBoundView ?? new MapDataBoundView();
			// The zoom is copied into all three views, so changing ViewType keeps the same zoom.
			// This reads MapView.Zoom, so MapView must not be null here.
			var zoom = mapViewPort.MapView.Zoom;
			_customView.Zoom = zoom;
			_elementView.Zoom = zoom;
			_dataBoundView.Zoom = zoom;
			ViewTypeProperty = AddProperty(this, m => m.ViewType);
			ZoomProperty = AddProperty(this, x => x.Zoom);
			// The condition is checked each time the grid asks, and RefreshProperties.All on
			// ViewType makes the grid ask again after a switch.
			var condition = new ConditionalBrowsableAttribitue(() => ViewType == ViewType.Custom);
			CenterXProperty = AddProperty(this, x => x.CenterX, condition);
			CenterYProperty = AddProperty(this, x => x.CenterY, condition);
			// The collection is bound to the cached element view even while another view is
			// active, so binding edits survive until Element is chosen.
			BindingFields = new BindingFieldsCollection(_elementView);
			var condition1 = new ConditionalBrowsableAttribitue(() => ViewType == ViewType.Element);
			LayerNameProperty = AddProperty(this, x => x.LayerName,
									new TypeConverterAttribute(typeof(MapVectorLayerListStringExpressionInfoConverter)),
									condition1);
			AddProperty(this, x => x.BindingFields, condition1);
		}

		/// <summary>
		/// Gets and sets the type of view of the viewport.
		/// Can one of: <see cref="ViewType.Custom"/>, <see cref="ViewType.Element"/>, <see cref="ViewType.DataBound"/>
		/// </summary>
		[RefreshProperties(RefreshProperties.All)]
		[DefaultValue(ViewType.Custom)]
		public ViewType ViewType
		{
			// Any other MapView type, or null, matches the discard and throws.
			get => _mapViewPort.MapView switch
			{
				MapCustomView _ => ViewType.Custom,
				MapElementView _ => ViewType.Element,
				MapDataBoundView _ => ViewType.DataBound,
				_ => throw new ArgumentException("MapView has incorrect type")
			};
			set
			{
				// Returning early keeps the current view instance attached when the same type is
				// picked again.
				if (value == ViewType)
					return;
				// There is no default branch, so a value outside the three leaves MapView
				// unchanged.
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
		/// Gets and sets the zoom of the viewport.
		/// </summary>
		[DefaultValue(100)]
		[ExpressionBaseType(typeof(double))]
		public ExpressionInfo Zoom
		{
			get => _mapViewPort.MapView.Zoom;
			set
			{
				if(Equals(value, Zoom))
					return;
				// Every cached view is written, not just MapView. The active view is always one of
				// these three, so the viewport sees the change, and a later view switch carries it
				// along.
				_customView.Zoom = value;
				_elementView.Zoom = value;
				_dataBoundView.Zoom = value;
			}
		}

		/// <summary>
		/// Gets and sets the center X of the viewport.
		/// This property is only available when <see cref="ViewType"/> is <see cref="ViewType.Custom"/>
		/// </summary>
		[ExpressionBaseType(typeof(double))]
		[DefaultValue(50)]
		public ExpressionInfo CenterX
		{
			get => (_mapViewPort.MapView as MapCustomView)?.CenterX;
			set
			{
				// The condition hides this property outside the custom view. A direct set in
				// another view throws, and the getter returns null.
				if (!(_mapViewPort.MapView is MapCustomView view))
					throw new NotSupportedException();
				view.CenterX = value;
			}
		}

		/// <summary>
		/// Gets and sets the center Y of the viewport.
		/// This property is only available when <see cref="ViewType"/> is <see cref="ViewType.Custom"/>
		/// </summary>
		[ExpressionBaseType(typeof(double))]
		[DefaultValue(50)]
		public ExpressionInfo CenterY
		{
			get => (_mapViewPort.MapView as MapCustomView)?.CenterY;
			set
			{
				if (!(_mapViewPort.MapView is MapCustomView view))
					throw new NotSupportedException();
				view.CenterY = value;
			}
		}

		/// <summary>
		/// Gets and sets the layer name of element view
		/// This property is only available when <see cref="ViewType"/> is <see cref="ViewType.Element"/>
		/// </summary>
		[ExpressionBaseType(typeof(string))]
		public ExpressionInfo LayerName
		{
			get => (_mapViewPort.MapView as MapElementView)?.LayerName;
			set
			{
				if (!(_mapViewPort.MapView is MapElementView view))
					throw new NotSupportedException();
				view.LayerName = value;
			}
		}

		/// <summary>
		/// Gets the binding field pairs of element view.
		/// This property is only available when <see cref="ViewType"/> is <see cref="ViewType.Element"/>.
		/// </summary>
		public BindingFieldsCollection BindingFields { get; private set; }

		internal class BindingFieldsCollection : DesignCollection<MapBindingFieldPair, BindingFieldDesigner>
		{
			public BindingFieldsCollection(MapElementView view)
			{
				Initialize(view.MapBindingFieldPairs);
			}

			protected override MapBindingFieldPair CreateItem(Type type)
			{
				return new MapBindingFieldPair();
			}

			public override BindingFieldDesigner CreateDesigner(MapBindingFieldPair item)
			{
				return new BindingFieldDesigner(item);
			}
		}

		internal class BindingFieldDesigner: ItemDesignerBase, IItemDesigner<MapBindingFieldPair>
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

			/// <summary>
			/// While FieldName is null, the plain label is shown instead of the template.
			/// </summary>
			[Browsable(false)]
			public string Name => _item.FieldName == null ? CommonResources.ViewportViewBindingField :
				string.Format(CommonResources.ViewportViewBindingFieldTemplate, _item.FieldName);
		}
	}
}
