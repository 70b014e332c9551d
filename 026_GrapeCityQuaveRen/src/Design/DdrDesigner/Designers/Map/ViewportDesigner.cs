/*
 * Builds the design-time property surface for a map viewport: the constructor wraps the
 * MapViewport and its gridlines, limits, view and location in designer objects and registers their
 * properties under Layout, Elements and View categories plus a fixed set of border and background
 * styles. Switching the coordinate system to planar saves the current projection, forces an
 * equirectangular projection, locks it and swaps the gridline label formats; switching back
 * restores the saved projection. The Docked flag moves the viewport location between the model and
 * a saved copy, then refreshes the location designer's read-only state and the auto-size flag.
 * CreateWizard assembles the smart-panel steps from these designers.
 */
using System.ComponentModel;
using System.ComponentModel.Design;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using static GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map.SmartPanel.ViewportPages;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl;
using Categories = GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Categories;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map
{
	/// <summary>
	/// Represents the Viewport item designer.
	/// </summary>
	internal sealed class ViewportDesigner : SubItemDesigner, IWizardProvider
	{
		#region fields
		/// <summary>
		/// The model object every property here reads and writes.
		/// </summary>
		private readonly MapViewport _viewport;
		/// <summary>
		/// Location kept while the viewport is docked, so undocking can put it back; it starts as a
		/// new MapLocation when the model has none.
		/// </summary>
		private MapLocation _viewportLocation;

		public readonly PropertyDescriptor CoordinateSystem;
		public readonly ShadowProperty ProjectionProperty;
		public readonly PropertyDescriptor MinZoomProperty;
		public readonly PropertyDescriptor MaxZoomProperty;
		public readonly PropertyDescriptor ResolutionProperty;
		public readonly PropertyDescriptor CenterXProperty;
		public readonly PropertyDescriptor CenterYProperty;
		public readonly PropertyDescriptor ShowGridLinesBelowProperty;

		/// <summary>
		/// Shared converter applied to the double-valued properties of this designer and of
		/// LimitsDesigner and GridLinesDesigner.
		/// </summary>
		public static readonly TypeConverterAttribute DoubleConverter = new TypeConverterAttribute(typeof(DoubleWithAutoExpressionInfoConverter));

		/// <summary>
		/// Holds the location designer's Update method so that Docked can refresh it after the
		/// model's MapLocation changes.
		/// </summary>
		private readonly System.Action _dockedChanged;
		#endregion

		#region ctor
		/// <summary>
		/// Size is handed to the base class as a SizeDesigner over the same viewport.
		/// </summary>
		public ViewportDesigner(MapViewport viewport) : base(viewport, new SizeDesigner(viewport, false))
		{
			_viewport = viewport;
			_viewportLocation = viewport.MapLocation ?? new MapLocation();

			// Sub-designers are created before the AddProperty calls below, because those calls
			// expose them as properties.
			Meridians = new GridLinesDesigner(viewport.MapMeridians, Designers.Map.SmartPanel.ViewportPages.GridLineTypes.Meridians);
			Parallels = new GridLinesDesigner(viewport.MapParallels, Designers.Map.SmartPanel.ViewportPages.GridLineTypes.Paralells);
			Limits = new LimitsDesigner(viewport.MapLimits);
			View = new ViewportViewDesigner(viewport);
			var location = new LocationDesigner(viewport);
			Location = location;

			// Sets the size used when the viewport is auto-sized; Docked later toggles Size.Auto.
			Size.SetAutoSize("100", "100");
			// Captured from the concrete LocationDesigner, since the Location property is typed
			// only as ItemDesignerBase.
			_dockedChanged = location.Update;

			// layout
			AddProperty(this, x => x.Size, Categories.Layout);
			AddProperty(this, x => x.Location, Categories.Layout);
			AddProperty(this, x => x.Docked, Categories.Layout);
			// elements
			ShowGridLinesBelowProperty = AddProperty(viewport, m => m.GridUnderContent, Categories.Elements);
			AddProperty(this, m => m.Meridians, Categories.Elements);
			AddProperty(this, m => m.Parallels, Categories.Elements);
			// layout
			AddProperty(viewport, m => m.ContentMargin, Categories.Layout);
			// view
			CenterXProperty = AddProperty(viewport, m => m.ProjectionCenterX, Categories.View, DoubleConverter);
			CenterYProperty = AddProperty(viewport, m => m.ProjectionCenterY, Categories.View, DoubleConverter);
			// Registered on this designer, not on the model, so that the MapCoordinateSystem
			// setter below runs its projection and format logic.
			CoordinateSystem = AddProperty(this, m => m.MapCoordinateSystem, Categories.View);
			ProjectionProperty = AddProperty(viewport, m => m.MapProjection, Categories.View);
			MinZoomProperty = AddProperty(viewport, m => m.MinimumZoom, Categories.View);
			MaxZoomProperty = AddProperty(viewport, m => m.MaximumZoom, Categories.View);
			ResolutionProperty = AddProperty(viewport, m => m.SimplificationResolution, Categories.View);
			AddProperties(this, Categories.View, m => m.Limits, m => m.View);
			// style
			Style.SetBordersNotExpandableTypeConverters();
			RegisterStyles(this, Style,
				Styles.BorderStyle, Styles.BorderWidth, Styles.BorderColor,
				Styles.BackgroundColor, Styles.BackgroundGradientType, Styles.BackgroundGradientEndColor,
				Styles.ShadowOffset);
			// Removes the ZIndex property from those registered on this designer.
			RemoveProperty("ZIndex");
		}

		#endregion

		#region Properties
		/// <summary>
		/// Projection saved when switching to planar mode; restored and cleared on the next switch
		/// to a non-planar value. It stays null if no planar switch has happened.
		/// </summary>
		private GrapeCity.Enterprise.Data.Expressions.ExpressionInfo _geoViewportProjection;

		[DefaultValue(GrapeCity.QuaveRen.PageReportModel.MapCoordinateSystem.Planar)]
		[ExpressionBaseType(typeof(MapCoordinateSystem))]
		public GrapeCity.Enterprise.Data.Expressions.ExpressionInfo MapCoordinateSystem
		{
			get { return _viewport.MapCoordinateSystem; }
			set
			{
				_viewport.MapCoordinateSystem = value;
				// Only a constant expression whose text equals Planar counts; an expression-based
				// value is treated as non-planar.
				var planar = value.IsConstant && value.ToString() == GrapeCity.QuaveRen.PageReportModel.MapCoordinateSystem.Planar.ToString();
				if (planar)
				{
					// Must be read before the next line overwrites it, otherwise the geographic
					// projection would be lost.
					_geoViewportProjection = ProjectionProperty.GetValue(this) as GrapeCity.Enterprise.Data.Expressions.ExpressionInfo;
					ProjectionProperty.SetValue(this, GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.FromString(MapProjection.Equirectangular.ToString()));
				}
				else
				{
					// With nothing saved, the current projection is left untouched.
					if (_geoViewportProjection != null)
					{
						ProjectionProperty.SetValue(this, _geoViewportProjection);
						_geoViewportProjection = null;
					}
				}

				// Runs on every set, planar or not, so the label formats follow the mode.
				UpdateGridLinesFormat(planar);

				// The projection stays locked while planar, because it was forced to
				// equirectangular above.
				ProjectionProperty.SetReadonly(planar);
			}
		}

		/// <summary>
		/// Replaces a gridline format only when it still holds the other mode's default. For
		/// example, switching to planar turns a meridian format of "#°E;#°W;0°" into "#;#;0", while
		/// any other format is kept.
		/// </summary>
		private void UpdateGridLinesFormat(bool forPlanarMode)
		{
			var fLongitude = GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.FromString(forPlanarMode ? "#;#;0" : "#°E;#°W;0°");
			var flatitude = GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.FromString(forPlanarMode ? "#;#;0" : "#°N;#°S;0°");
			var flongitudePlanar = GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.FromString(forPlanarMode ? "#°E;#°W;0°" : "#;#;0");
			var flatitudePlanar = GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.FromString(forPlanarMode ? "#°N;#°S;0°" : "#;#;0");

			// Formats are compared with ==, so a format that differs from the other mode's default
			// is not replaced.
			if (Meridians.Style.FormatProperty.GetValue(Meridians.Style) as GrapeCity.Enterprise.Data.Expressions.ExpressionInfo == flongitudePlanar) Meridians.Style.FormatProperty.SetValue(Meridians.Style, fLongitude);
			if (Parallels.Style.FormatProperty.GetValue(Parallels.Style) as GrapeCity.Enterprise.Data.Expressions.ExpressionInfo == flatitudePlanar) Parallels.Style.FormatProperty.SetValue(Parallels.Style, flatitude);
		}

		/// <summary>
		/// Gets meridians designer.
		/// </summary>
		public GridLinesDesigner Meridians { get; private set; }

		/// <summary>
		/// Get parallels designer.
		/// </summary>
		public GridLinesDesigner Parallels { get; private set; }

		/// <summary>
		/// Gets or sets limits designer.
		/// </summary>
		public LimitsDesigner Limits { get; private set; }

		/// <summary>
		/// Gets or sets view designer.
		/// </summary>
		public ViewportViewDesigner View { get; private set; }

		/// <summary>
		/// Gets or sets location designer.
		/// </summary>
		public ItemDesignerBase Location { get; private set; }
		/// <summary>
		/// Gets or sets value indicating whether the viewport docked.
		/// </summary>
		[DefaultValue(true), RefreshProperties(RefreshProperties.All)]
		public bool Docked
		{
			// Docked means the model has neither a location nor a size.
			get { return _viewport.MapLocation == null && _viewport.MapSize == null; }
			set
			{
				if (value)
				{
					// Saves a location only when one exists, so a second docking doesn't overwrite
					// the saved copy with null.
					if (_viewport.MapLocation != null)
						_viewportLocation = _viewport.MapLocation;
					_viewport.MapLocation = null;
				}
				else
					_viewport.MapLocation = _viewportLocation;
				// Refreshes the location designer after MapLocation changes so its fields show as
				// read-only when docked.
				_dockedChanged();
				// Docking turns auto-size on; undocking turns it off.
				Size.Auto = value;
			}
		}
		#endregion

		#region Wizard
		/// <summary>
		/// Builds five steps in this order: general, meridians, parallels, view, appearance, all
		/// under the viewport pages title.
		/// </summary>
		public IWizardNavigator CreateWizard()
		{
			var smartTagPanelName = Resources.MapSmartPanel.ViewportPagesTitle;

			// Each page is attached to the designer that owns its properties; the meridian and
			// parallel pages get their own GridLinesDesigner.
			var group = new WizardGroup(null, null, Site);

			var panel = new SmartPanel.ViewportPages.GeneralPage(Site).Attach(this);
			group.AddStep(panel,
				smartTagPanelName,
				Resources.MapSmartPanel.StepGeneral,
				Resources.MapSmartPanel.General_16);

			panel = new SmartPanel.ViewportPages.GridLinesPage(Site, GridLineTypes.Meridians).Attach(Meridians);
			group.AddStep(panel,
				smartTagPanelName,
				Resources.MapSmartPanel.StepMeridians,
				Resources.MapSmartPanel.Meridians_16);

			panel = new SmartPanel.ViewportPages.GridLinesPage(Site, GridLineTypes.Paralells).Attach(Parallels);
			group.AddStep(panel,
				smartTagPanelName,
				Resources.MapSmartPanel.StepParallels,
				Resources.MapSmartPanel.Parallels_16);

			panel = new SmartPanel.ViewportPages.ViewPage(Site).Attach(View);
			group.AddStep(panel,
				smartTagPanelName,
				Resources.MapSmartPanel.StepView,
				Resources.MapSmartPanel.View_16);

			panel = new SmartPanel.SubitemPages.AppearancePage(Site).Attach(this);
			group.AddStep(panel,
				smartTagPanelName,
				Resources.MapSmartPanel.StepAppearance,
				Resources.MapSmartPanel.Appearance_16);

			return group;
		}
		#endregion

		#region internal classes

		/// <summary>
		/// Exposes the four limit values of MapLimits, each with the double converter.
		/// </summary>
		internal sealed class LimitsDesigner : ItemDesignerBase
		{
			public readonly PropertyDescriptor XMaxProperty, XMinProperty, YMaxProperty, YMinProperty;

			public LimitsDesigner(MapLimits mapLimits)
			{
				XMaxProperty = AddProperty(mapLimits, m => m.MaximumX, DoubleConverter);
				XMinProperty = AddProperty(mapLimits, m => m.MinimumX, DoubleConverter);
				YMaxProperty = AddProperty(mapLimits, m => m.MaximumY, DoubleConverter);
				YMinProperty = AddProperty(mapLimits, m => m.MinimumY, DoubleConverter);
			}
		}

		/// <summary>
		/// Designer for one gridline set; the gridline type picks the page variant and step title
		/// used by its own wizard.
		/// </summary>
		internal sealed class GridLinesDesigner : ItemDesignerBase, IWizardProvider
		{
			private readonly MapGridLines _gridlines;
			private readonly GridLineTypes _gridLineType;

			public readonly PropertyDescriptor HiddenProperty, IntervalProperty, ShowLabelsProperty, LabelPositionProperty;
			private readonly string _stepTitle;

			public readonly StyleDesigner Style;

			public GridLinesDesigner(MapGridLines gridlines, GridLineTypes gridLineType)
			{
				_gridlines = gridlines;
				_gridLineType = gridLineType;
				IntervalProperty = AddProperty(gridlines, m => m.Interval, DoubleConverter);
				HiddenProperty = AddProperty(gridlines, m => m.Hidden);
				ShowLabelsProperty = AddProperty(gridlines, m => m.ShowLabels);
				LabelPositionProperty = AddProperty(gridlines, m => m.LabelPosition);
				// Creates and assigns a Style on the model when it has none, so the style designer
				// always has an object to edit.
				Style = new StyleDesigner(gridlines.Style ?? (gridlines.Style = new Style()));
				Style.SetBordersNotExpandableTypeConverters();
				Style.SetRdl2008();
				RegisterStyles(this, Style, Styles.Font, Styles.TextDecoration, Styles.Color, Styles.BorderStyle, Styles.BorderWidth, Styles.BorderColor, Styles.Format);
			}

			public IWizardNavigator CreateWizard()
			{
				var group = new WizardGroup(null, null, Site);

				// Any type other than Meridians gets the parallels title.
				var stepTitle = _gridLineType == GridLineTypes.Meridians
					? Resources.MapSmartPanel.StepMeridians
					: Resources.MapSmartPanel.StepParallels;

				var panel = new SmartPanel.ViewportPages.GridLinesPage(Site, _gridLineType).Attach(this);
				group.AddStep(panel, Resources.MapSmartPanel.ViewportPagesTitle, stepTitle, Resources.MapSmartPanel.Meridians_16);

				return group;
			}
		}

		#endregion

		/// <summary>
		/// Exposes Top, Left and Unit of the viewport location, re-registered each time Update
		/// runs.
		/// </summary>
		private sealed class LocationDesigner : ItemDesignerBase
		{
			private readonly MapViewport _viewport;
			public LocationDesigner(MapViewport viewport)
			{
				_viewport = viewport;
				Update();
			}

			public void Update()
			{
				// The fields are read-only exactly when the viewport has no location, which is the
				// docked state.
				var readonlyAttribute = new ReadOnlyAttribute(_viewport.MapLocation == null);
				// A throwaway MapLocation supplies values to show when docked; edits to it never
				// reach the model.
				var location = _viewport.MapLocation ?? new MapLocation();
				AddProperty(location, x => x.Top, readonlyAttribute);
				AddProperty(location, x => x.Left, readonlyAttribute);
				AddProperty(location, x => x.Unit, readonlyAttribute);
			}
		}
	}
}
