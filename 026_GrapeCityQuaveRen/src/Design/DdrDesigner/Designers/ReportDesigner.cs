/*
 * Acts as the designer for a page report's root Report component. It exposes a chosen set of
 * shadow properties to the property grid and smart panel, and reacts to component-change, scale,
 * selection, save and global-unit notifications. Initialize wires services from the component's
 * site. OnComponentChanged then vetoes page-size changes, re-sites data sets, refreshes themes and
 * records undo units, while InvalidateAllDesigners repaints the section designers. Page size,
 * margin and orientation setters go to fixed-page logic that measures item extents per page.
 * Nested types map editor commands to actions and keep layer names consistent with the active
 * layer.
 */
using GrapeCity.QuaveRen.Design.ArDesigner;
using GrapeCity.QuaveRen.Design.DdrDesigner.Actions;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.FixedPage;
using GrapeCity.QuaveRen.Design.DdrDesigner.Dialogs;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Data;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure.Preferences;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.ComponentUpdate;
using GrapeCity.QuaveRen.Design.Resources;
using static GrapeCity.QuaveRen.Design.Resources.Ddr.Resources;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;
using DataDynamics.Globalization;
using GrapeCity.QuaveRen.Expressions.Remote.GlobalDataTypes;
using System;
using System.Linq;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Globalization;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using GrapeCity.QuaveRen.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
	using ReportItem = GrapeCity.QuaveRen.PageReportModel.ReportItem;
	using Globals = DataDynamics.Globalization.Globals;
	/// <summary>
	/// Implements IComponent itself so it can own property action items and raise Disposed. It has
	/// no site of its own and carries no report state beyond the Report passed to Initialize.
	/// </summary>
	[ToolboxItem(false)]
	public sealed class ReportDesigner : IDesigner, IDesignerFilter, IComponent, IWizardProvider, IMarginsDesigner
	{
		#region Fields

		/// <summary>
		/// Created in Initialize, or lazily by DesignerProperties if that is read first; holds the
		/// layer collection and the active layer name that the ActiveLayer shadow descriptor reads
		/// and writes.
		/// </summary>
		private ReportDesignerProperties _reportDesignerProperties;

		private const GridMode DefaultGridMode = GridMode.Dots;
		/// <summary>
		/// Key under which the ActiveLayer descriptor of ReportDesignerProperties is stored in
		/// ShadowProperties; ActiveLayer and UpdateActiveLayer look the descriptor up by this key.
		/// </summary>
		internal const string ActiveLayerShadowProperty = "ActiveLayerShadowProperty";

		private DesignerVerbCollection _verbs;
		private CoreNotificationService _notificationService;
		private UndoService _undoService;
		private IMasterContentService _masterContentService;
		private ITheme _themeService;
		private ISelectionService _selectionService;
		private BehaviorService _behaviorService;
		private ConversionService _conversionService;
		/// <summary>
		/// Resolved once in the constructor from GlobalServices. It supplies default grid spacing,
		/// page size, margins, header and footer heights and column spacing wherever the report
		/// leaves a value undefined.
		/// </summary>
		private readonly DesignerCultureService _cultureService;
		private IPreferenceService _preferenceService;
		private IARDesignerService _eudService;

		private GridMode _gridMode;
		private bool _dimensionLines;
		private bool drawGrid;
		private Length _gridSpacing;
		private bool snapToGrid;
		private bool snapToLines;
		/// <summary>
		/// Null until PreviewPages is first read or set; the getter then fills it with the resource
		/// default.
		/// </summary>
		private int? previewPages;
		private MeasurementUnits _rulerUnits;

		/// <summary>
		/// Shared by every ReportDesigner instance and filled on the first use of
		/// ThemePropertyDescriptor.
		/// </summary>
		private static PropertyDescriptor _themeDescriptor;

		private Actions.DesignerActionListCollection _actionLists;
		/// <summary>
		/// Set only in Initialize and returned by Component, so every member that touches the
		/// report assumes Initialize has run with a Report.
		/// </summary>
		private Report _report;
		#endregion

		/// <summary>
		/// The shadow collection must exist before InitializeShadowProperties and AddShadowProxies
		/// write into it. Without a registered DesignerCultureService, grid spacing falls back to
		/// ConversionService.DefaultGridSpacing. The static Globals.PropertyChanged subscription
		/// keeps this instance referenced until Dispose removes it.
		/// </summary>
		public ReportDesigner()
		{
			drawGrid = true;
			_gridMode = DefaultGridMode;
			snapToGrid = true;
			snapToLines = true;

			shadowProperties = new ShadowPropertyCollection();
			InitializeShadowProperties();
			AddShadowProxies();

			_cultureService = GlobalServices.Instance.GetService(typeof(DesignerCultureService)) as DesignerCultureService;
			_gridSpacing = _cultureService != null ? _cultureService.GridSpacingDefault : ConversionService.DefaultGridSpacing;

			Globals.PropertyChanged += OnGlobalsPropertyChanged;
		}

		/// <summary>
		/// Handles only notifications named RulerUnits. The field is written directly rather than
		/// through the RulerUnits setter, so Globals.DesignUnits is not written back from here.
		/// </summary>
		private void OnGlobalsPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName.Equals(nameof(RulerUnits)) && RulerUnits != Globals.DesignUnits)
			{
				_rulerUnits = Globals.DesignUnits;
			}
		}

		/// <summary>
		/// Resolved on first access and cached; requires Component.Site to be set when first read.
		/// </summary>
		internal ISelectionService SelectionService
		{
			get
			{
				if (_selectionService == null)
				{
					_selectionService = Component.Site.GetService(typeof(ISelectionService)) as ISelectionService;
				}
				return _selectionService;
			}
		}

		/// <summary>
		/// Same lazy, cached lookup through the component site as SelectionService.
		/// </summary>
		private BehaviorService BehaviorService
		{
			get
			{
				if (_behaviorService == null)
				{
					_behaviorService = Component.Site.GetService(typeof(BehaviorService)) as BehaviorService;
				}
				return _behaviorService;
			}
		}

		/// <summary>
		/// Same lazy, cached site lookup; the zoom commands read the scale through it.
		/// </summary>
		private ConversionService ConversionService
		{
			get
			{
				if (_conversionService == null)
				{
					_conversionService = Component.Site.GetService(typeof(ConversionService)) as ConversionService;
				}
				return _conversionService;
			}
		}

		internal Report Report => _report;

		/// <summary>
		/// Looked up through the host's IServiceContainer rather than the component site. It stays
		/// null when either lookup fails and is retried on the next read. The grid and snap setters
		/// call it directly, so they rely on a host that offers the service.
		/// </summary>
		internal IPreferenceService PreferenceService
		{
			get
			{
				if (_preferenceService == null)
				{
					var host = GetDesignerHost().GetService(typeof(IServiceContainer)) as IServiceContainer;
					_preferenceService = host?.GetService(typeof(IPreferenceService)) as IPreferenceService;
				}

				return _preferenceService;
			}
		}

		/// <summary>
		/// Returns null when there is no report yet or the report is unsited;
		/// InvalidateAllDesigners, FlipHeader and FlipFooter stop early on null.
		/// </summary>
		private IDesignerHost GetDesignerHost()
		{
			IDesignerHost host = null;
			if (Component != null && Component.Site != null)
			{
				host = Component.Site.GetService(typeof(IDesignerHost)) as IDesignerHost;
			}

			return host;
		}

		/// <summary>
		/// Forces a full redraw after grid, scale, theme or layer-visibility changes. For each
		/// existing body, page header and page footer section designer, it drops cached rendering
		/// objects, rebuilds visuals and clears every nested designer. It then invalidates the
		/// behavior-service overlay.
		/// </summary>
		private void InvalidateAllDesigners()
		{
			var host = GetDesignerHost();
			if (host == null)
				return;
			if (host.GetDesigner(_report.Body) is SectionDesigner bodyDesigner)
			{
				bodyDesigner.DeleteRenderingObjects();
				bodyDesigner.UpdateVisuals();
				InvalidateChildDesigners(bodyDesigner.Controls);
			}

			if (_report.PageHeader != null &&
				host.GetDesigner(_report.PageHeader) is SectionDesigner pageHeaderDesigner)
			{
				pageHeaderDesigner.DeleteRenderingObjects();
				pageHeaderDesigner.UpdateVisuals();
				InvalidateChildDesigners(pageHeaderDesigner.Controls);
			}

			if (_report.PageFooter != null &&
				host.GetDesigner(_report.PageFooter) is SectionDesigner pageFooterDesigner)
			{
				pageFooterDesigner.DeleteRenderingObjects();
				pageFooterDesigner.UpdateVisuals();
				InvalidateChildDesigners(pageFooterDesigner.Controls);
			}

			if (Component != null && Component.Site != null && BehaviorService != null)
			{
				BehaviorService.Invalidate();
			}
		}

		/// <summary>
		/// Walks the control tree depth first. Only ReportComponentDesigner controls drop rendering
		/// objects, but the walk descends through every control so designers nested inside plain
		/// containers are reached too.
		/// </summary>
		private static void InvalidateChildDesigners(Control.ControlCollection designers)
		{
			foreach (Control designer in designers)
			{
				var reportComponentDesigner = designer as ReportComponentDesigner;
				if (reportComponentDesigner != null)
				{
					reportComponentDesigner.DeleteRenderingObjects();
				}
				if (designer.Controls.Count > 0)
				{
					InvalidateChildDesigners(designer.Controls);
				}
			}
		}

		/// <summary>
		/// Resolved through the designer host and cached once it is non-null. It may stay null, and
		/// then the layout-change hooks below do nothing.
		/// </summary>
		private IARDesignerService EudService
		{
			get
			{
				return _eudService ?? (_eudService = GetDesignerHost().GetService(typeof(IARDesignerService)) as IARDesignerService);
			}
		}

		/// <summary>
		/// Asks the host-side service whether a layout change may proceed. applicable starts true,
		/// so with no service every change is allowed, and a false result makes the caller abandon
		/// the change. Every call passes SelectionType.Control and empty strings for the last two
		/// arguments.
		/// </summary>
		private bool RaiseLayoutChanging(LayoutChangeType changeType, string name, object newValue, object oldValue)
		{
			var applicable = true;
			EudService?.OnLayoutChanging(changeType, SelectionType.Control, name, newValue, oldValue, string.Empty, string.Empty, ref applicable);
			return applicable;
		}

		private void RaiseLayoutChanged(LayoutChangeType changeType)
		{
			EudService?.OnLayoutChanged(changeType);
		}

		/// <summary>
		/// Toggles the page header. With no header, one is created through the host and assigned;
		/// with a header present, null is assigned. Either way the listener may veto first. The
		/// assignment runs inside a ComponentUpdate scope for the PageHeader descriptor, and only
		/// then does RaiseLayoutChanged report the finished change.
		/// </summary>
		private void FlipHeader()
		{
			PageHeaderFooter header = null;
			var host = GetDesignerHost();
			if (host == null)
			{
				return;
			}

			LayoutChangeType changeType;
			var sectionName = CommonResources.HeaderTitle;
			if (Report.PageHeader == null)
			{
				changeType = LayoutChangeType.SectionAdd;
				if (!RaiseLayoutChanging(changeType, sectionName, null, null))
				{
					return;
				}

				// IDesignerHost.CreateComponent adds the new section to the host container under
				// the localized header title. A null result abandons the toggle even though the
				// veto check already passed.
				header = host.CreateComponent(typeof(PageHeaderFooter), sectionName) as PageHeaderFooter;

				if (header == null)
				{
					return;
				}

				// New headers take the culture default height and print on both the first and last
				// page.
				header.Height = _cultureService.PageHeaderDefaultHeight;
				header.PrintOnFirstPage = true;
				header.PrintOnLastPage = true;
			}
			else
			{
				changeType = LayoutChangeType.SectionDelete;
				if (!RaiseLayoutChanging(changeType, sectionName, null, null))
				{
					return;
				}

				// The old header's designer is detached from the default adorner before the header
				// is set to null, so the overlay stops referring to a section that is leaving the
				// report.
				if (BehaviorService != null && host.GetDesigner(Report.PageHeader) is HeaderFooterDesigner reportComponent)
				{
					BehaviorService.RemoveFromDefaultAdorner(reportComponent);
				}
			}
			using (new ComponentUpdate(Report, TypeDescriptor.GetProperties(typeof(Report))[nameof(Report.PageHeader)]))
			{
				Report.PageHeader = header;
			}

			RaiseLayoutChanged(changeType);
		}

		/// <summary>
		/// Mirrors FlipHeader for the page footer, using the footer title, the culture default
		/// footer height and the PageFooter descriptor.
		/// </summary>
		private void FlipFooter()
		{
			PageHeaderFooter footer = null;
			var host = GetDesignerHost();
			if (host == null)
			{
				return;
			}

			LayoutChangeType changeType;
			var sectionName = CommonResources.FooterTitle;
			if (Report.PageFooter == null)
			{
				changeType = LayoutChangeType.SectionAdd;

				if (!RaiseLayoutChanging(changeType, sectionName, null, null))
				{
					return;
				}

				footer = host.CreateComponent(typeof(PageHeaderFooter), sectionName) as PageHeaderFooter;

				if (footer == null)
				{
					return;
				}

				footer.Height = _cultureService.PageFooterDefaultHeight;
				footer.PrintOnFirstPage = true;
				footer.PrintOnLastPage = true;
			}
			else
			{
				changeType = LayoutChangeType.SectionDelete;

				if (!RaiseLayoutChanging(changeType, sectionName, null, null))
				{
					return;
				}

				if (BehaviorService != null && host.GetDesigner(Report.PageFooter) is HeaderFooterDesigner reportComponent)
				{
					BehaviorService.RemoveFromDefaultAdorner(reportComponent);
				}
			}
			using (new ComponentUpdate(Report, TypeDescriptor.GetProperties(typeof(Report))[nameof(Report.PageFooter)]))
			{
				Report.PageFooter = footer;
			}
			RaiseLayoutChanged(changeType);
		}

		/// <summary>
		/// Handles every component change raised by the notification service. Layer and
		/// active-layer changes re-validate the active layer. Layer visibility or transparency
		/// changes force a redraw and stop. All other changes are ignored unless the changed
		/// component is this Report.
		/// </summary>
		private void OnComponentChanged(object sender, ComponentChangedEventArgs e)
		{
			if (e == null || e.Member == null)
			{
				return;
			}

			// Fires when the layer collection changes or the active layer name is set on
			// DesignerProperties, so a deleted or renamed active layer falls back to the default
			// layer.
			if ((e.Member.Name == nameof(DesignerProperties.Layers) && e.Component == DesignerProperties.Layers) ||
				 (e.Member.Name == nameof(DesignerProperties.ActiveLayer) && e.Component == DesignerProperties))
			{
				UpdateActiveLayer();
			}

			var layer = e.Component as LayerDesigner;
			if (layer != null)
			{
				if (e.Member.Name == layer.DesignerVisibleProperty.Name || e.Member.Name == layer.DesignerTransparencyProperty.Name)
				{
					InvalidateAllDesigners();
					return;
				}
			}

			if (!ReferenceEquals(e.Component, Report))
			{
				return;
			}

			var propertyDescriptor = e.Member as PropertyDescriptor;

			// A theme change rebuilds the theme from Report.ThemeUri and repaints. With no theme
			// service the whole handler returns here, so later steps such as undo recording are
			// skipped for this change.
			if (e.Member.Name == nameof(Report.Themes))
			{
				if (_themeService == null)
				{
					return;
				}

				_themeService.CreateTheme(Report.ThemeUri);
				InvalidateAllDesigners();
			}

			// Runs only while undo or redo is replaying a change that replaced the style sheet
			// list, so the report's style sheet state is rebuilt from the restored list.
			if (e.Member.Name == nameof(Report.EmbeddedStyleSheets) && !ReferenceEquals(e.OldValue, e.NewValue) && _undoService != null && _undoService.UndoInProgress)
			{
				StyleSheetDesigner.UpdateReport(Report);
			}

			// When the DataSets collection is replaced, the data-set components are re-sited so
			// each data set in the new collection ends up in the host container under the site
			// name it had before.
			if (e.Member.Name == nameof(Report.DataSets))
			{
				if (e.OldValue is DataSetCollection oldCollection && e.NewValue is DataSetCollection newCollection)
				{
					// Maps each data set name to its current site name, captured before the
					// removals below detach the sites.
					var designers = new Dictionary<string, string>();

					foreach (var dataSet in newCollection)
					{
						if (dataSet.Site != null)
						{
							designers[dataSet.Name] = dataSet.Site.Name;
						}
					}

					// The union covers data sets in either collection, so data sets dropped from
					// the report also leave the container. Container.Remove clears a component's
					// Site, so the designer control's site is saved and put back afterwards.
					foreach (var dataSet in oldCollection.Cast<IDataSet>().Union(newCollection.Cast<IDataSet>()))
					{
						if (dataSet.Site != null)
						{
							var component = GetDesignerHost().Container.Components[dataSet.Site.Name];
							if (component != null)
							{
								var designer = GetDesignerHost().GetDesigner(component) as System.Windows.Forms.Control;
								if (designer != null)
								{
									var site = component.Site = designer.Site;
									GetDesignerHost().Container.Remove(component);
									component.Site = site;
								}
							}
						}
					}

					// Clearing Site before Add makes the container give the data set a fresh site
					// under the recorded name. Data sets with no recorded name are handled by the
					// next loop.
					foreach (var dataSetItem in newCollection)
					{
						if (designers.TryGetValue(dataSetItem.Name, out var siteName))
						{
							dataSetItem.Site = null;
							GetDesignerHost().Container.Add(dataSetItem, siteName);
						}
					}

					// In the final pass, a data set whose designer is a control takes that
					// control's site. Any other data set is added to the container without a name.
					foreach (var dataSetItem in newCollection)
					{
						if (GetDesignerHost().GetDesigner(dataSetItem) is System.Windows.Forms.Control designer)
						{
							dataSetItem.Site = designer.Site;
						}
						else
						{
							dataSetItem.Site = null;
							GetDesignerHost().Container.Add(dataSetItem);
						}
					}
				}
			}

			// Past this point only real user edits of a property with a descriptor are processed.
			// Identical references, changes during undo or redo, changes while the host is
			// loading, and a missing undo service all stop here.
			if (propertyDescriptor == null ||
				ReferenceEquals(e.OldValue, e.NewValue) ||
				_undoService == null ||
				_undoService.UndoInProgress ||
				GetDesignerHost().Loading)
			{
				return;
			}

			// A page size change can be vetoed by the layout listener. The old value is then
			// written back through the same descriptor, the fixed-page UI is refreshed, and no
			// undo unit is recorded.
			if (e.Member.Name == "PageSize")
			{
				var pageSizeChanged = RaiseLayoutChanging(LayoutChangeType.ReportSize, "Report", e.NewValue, e.OldValue);
				if (!pageSizeChanged)
				{
					propertyDescriptor.SetValue(Component, e.OldValue);
					UpdateFplUI();
					return;
				}
				RaiseLayoutChanged(LayoutChangeType.ReportSize);
			}

			// Properties holding report components or collections are not recorded as plain
			// property undo units; scalar values are.
			if (typeof(ReportComponent).IsAssignableFrom(propertyDescriptor.PropertyType) ||
				typeof(ICollection).IsAssignableFrom(propertyDescriptor.PropertyType))
			{
				return;
			}
			_undoService.AddUndoUnit(new PropertyChangeUndoUnit(
				e.Component as IComponent, e.Member, e.OldValue, e.NewValue));
		}

		/// <summary>
		/// Only fixed-page reports have a ReportDefinitionDesigner root whose UI is refreshed here.
		/// </summary>
		private void UpdateFplUI()
		{
			if (!Utils.IsFplReport(Report))
				return;

			var host = GetDesignerHost();
			if (host.GetDesigner(host.RootComponent) is ReportDefinitionDesigner rdd)
				rdd.UpdateUI();
		}

		private void OnScaleChanged(object sender, EventArgs e)
		{
			InvalidateAllDesigners();
		}

		/// <summary>
		/// On save, an absolute master report path is rewritten through the MasterReport
		/// descriptor. The new value combines the path from Utils.GetPathRelativeTo (given the
		/// master's folder and the document's folder) with the master's file name. Nothing happens
		/// when the document has no path yet, no master is set, or the master path is already
		/// relative.
		/// </summary>
		private void DocDataSaving(object sender, EventArgs e)
		{
			if (DocData == null || string.IsNullOrEmpty(DocData.Path)
				|| string.IsNullOrEmpty(MasterReport) || !Path.IsPathRooted(MasterReport))
			{
				return;
			}
			var path = Utils.GetPathRelativeTo(Path.GetDirectoryName(MasterReport), Path.GetDirectoryName(DocData.Path));
			if (MasterReportPropertyDescriptor != null)
			{
				MasterReportPropertyDescriptor.SetValue(Component, Path.Combine(path, Path.GetFileName(MasterReport)));
			}
		}

		#region Shadow properties
		/// <summary>
		/// Created in Initialize around the report's document map and given an ItemSite parented on
		/// the report.
		/// </summary>
		[ShadowProperty(ResourceKey.PropertyDocumentMap, ResourceKey.PropertyDocumentMapDescription)]
		[Category("Design")]
		internal DocumentMapDesigner DocumentMap
		{
			get;
			private set;
		}

		/// <summary>
		/// A change repaints all designers and stores the mode's name as a preference; assigning
		/// the current value does nothing.
		/// </summary>
		[Category("Design")]
		[ShadowProperty(ResourceKey.PropertyGridMode, ResourceKey.PropertyGridModeDescription)]
		internal GridMode GridMode
		{
			get { return _gridMode; }
			set
			{
				if (_gridMode == value)
					return;
				_gridMode = value;
				InvalidateAllDesigners();
                PreferenceService.SetPreferenceValue(CommonResources.PropertyGridMode, value.ToString());
			}
		}

		/// <summary>
		/// Sets or clears only the DimHelperLines flag in the global LayoutMode bitmask and leaves
		/// other flags as they were. Unlike the grid settings, this setting is not stored as a
		/// preference.
		/// </summary>
		[ShadowProperty(ResourceKey.PropertyDimensionLines, ResourceKey.PropertyDimensionLinesDescription)]
		[Category("Design")]
		internal bool DimensionLines
		{
			get { return _dimensionLines; }
			set
			{
				if (_dimensionLines == value)
					return;
				_dimensionLines = value;
				if (_dimensionLines)
				{
					Globals.LayoutMode |= LayoutMode.DimHelperLines;
				}
				else
				{
					Globals.LayoutMode &= ~(LayoutMode.DimHelperLines);
				}
			}
		}

		/// <summary>
		/// Repaints and stores the preference only on an actual change.
		/// </summary>
		[Category("Design")]
		[ShadowProperty(ResourceKey.PropertyDrawGrid, ResourceKey.PropertyDrawGridDescription)]
		internal bool DrawGrid
		{
			get { return drawGrid; }
			set
			{
				if (value == drawGrid)
					return;
				drawGrid = value;
				InvalidateAllDesigners();
                PreferenceService.SetPreferenceValue(CommonResources.PropertyDrawGrid, value);
			}
		}

		/// <summary>
		/// The range check runs before the equality check, so an out-of-range value throws even
		/// when it equals the current spacing. Valid new values repaint and are stored as an
		/// invariant-culture string, so the stored text does not depend on the user's locale.
		/// </summary>
		[Category("Design")]
		[TypeConverter(typeof(LengthConverter))]
		[ShadowProperty(ResourceKey.PropertyGridSpacing, ResourceKey.PropertyGridSpacingDescription)]
		internal Length GridSpacing
		{
			get { return _gridSpacing; }
			set
			{
				if (value < ConversionService.MinGridSpacing || value > ConversionService.MaxGridSpacing)
				{
					var message = string.Format(CommonResources.ErrorInvalidGridSpacingFormat,
						ConversionService.MinGridSpacing, ConversionService.MaxGridSpacing);
					throw new ArgumentOutOfRangeException("value", message);
				}
				if (value == _gridSpacing)
					return;
				_gridSpacing = value;
				InvalidateAllDesigners();
                PreferenceService.SetPreferenceValue(CommonResources.PropertyGridSpacing, value.ToString(CultureInfo.InvariantCulture));
			}
		}

		/// <summary>
		/// Step used when sizing: the grid spacing while snap-to-grid is on, otherwise
		/// Length.Empty.
		/// </summary>
		internal Length MinimalSizingIncrement
		{
			get { return SnapToGrid ? GridSpacing : Length.Empty; }
		}

		/// <summary>
		/// Stored and saved as a preference without a repaint; MinimalSizingIncrement reads it.
		/// </summary>
		[ShadowProperty(ResourceKey.PropertySnapToGrid, ResourceKey.PropertySnapToGridDescription)]
		[Category("Design")]
		internal bool SnapToGrid
		{
			get { return snapToGrid; }
			set
			{
				if (value == snapToGrid)
					return;
				snapToGrid = value;
                PreferenceService.SetPreferenceValue(CommonResources.PropertySnapToGrid, value);
			}
		}

		/// <summary>
		/// Stored and saved as a preference on change; this class reads it only through the getter.
		/// </summary>
		[ShadowProperty(ResourceKey.PropertySnapToLines, ResourceKey.PropertySnapToLinesDescription)]
		[Category("Design")]
		internal bool SnapToLines
		{
			get { return snapToLines; }
			set
			{
				if (value == snapToLines)
					return;
				snapToLines = value;
                PreferenceService.SetPreferenceValue(CommonResources.PropertySnapToLines, value);
			}
		}

		/// <summary>
		/// The first read fills in the resource default. Writes outside the resource minimum to
		/// maximum throw ArgumentOutOfRangeException with a formatted message. In-range values that
		/// differ from the current one are saved as a preference.
		/// </summary>
		[ShadowProperty(ResourceKey.PropertyPreviewPages, ResourceKey.PropertyPreviewPagesDescription)]
		[Category("Design")]
		internal int PreviewPages
		{
			get
			{
				if (!previewPages.HasValue)
				{
					previewPages = CommonResources.PropertyPreviewPagesDefaultValue;
				}
				return previewPages.Value;
			}
			set
			{
				var min = CommonResources.PropertyPreviewPagesMinValue;
				var max = CommonResources.PropertyPreviewPagesMaxValue;

				if (value < min || value > max)
				{
					var message = string.Format(CommonResources.ErrorInvalidPreviewPagesValue, min, max);
					throw new ArgumentOutOfRangeException("value", message);
				}

				if (previewPages.HasValue && value == previewPages)
					return;

				previewPages = value;
                PreferenceService.SetPreferenceValue(CommonResources.PropertyPreviewPages, value);
			}
		}

		/// <summary>
		/// Writing also sets the global Globals.DesignUnits. If Globals then raises a RulerUnits
		/// notification, OnGlobalsPropertyChanged finds the field already matching and leaves it.
		/// </summary>
		[TypeConverter(typeof(RulerUnitsConverter))]
		[ShadowProperty(ResourceKey.PropertyRulerUnits, ResourceKey.PropertyRulerUnitsDescription)]
		[Category("Design")]
		internal MeasurementUnits RulerUnits
		{
			get { return _rulerUnits; }
			set
			{
				if (value == _rulerUnits)
					return;

				_rulerUnits = value;
				DataDynamics.Globalization.Globals.DesignUnits = value;
			}
		}

		/// <summary>
		/// Reading puts the culture default in place of each side the report leaves undefined.
		/// Writing tries SetFplMargins first; only for non-fixed-page reports are the four values
		/// copied to the report unchanged.
		/// </summary>
		[LocalizedCategory("Layout")]
		[ShadowProperty(ResourceKey.PropertyMargins, ResourceKey.PropertyMarginsDescription)]
		[TypeConverter(typeof(DesignMarginsConverter))]
		internal DesignMargins Margins
		{
			get
			{
				var left = Report.LeftMargin;
				if (left.IsUndefined)
				{
					left = _cultureService.MarginDefault;
				}
				var right = Report.RightMargin;
				if (right.IsUndefined)
				{
					right = _cultureService.MarginDefault;
				}
				var top = Report.TopMargin;
				if (top.IsUndefined)
				{
					top = _cultureService.MarginDefault;
				}
				var bottom = Report.BottomMargin;
				if (bottom.IsUndefined)
				{
					bottom = _cultureService.MarginDefault;
				}
				return new DesignMargins(left, right, top, bottom);
			}
			set
			{
				if (!SetFplMargins(value))
				{
					Report.LeftMargin = value.Left;
					Report.RightMargin = value.Right;
					Report.TopMargin = value.Top;
					Report.BottomMargin = value.Bottom;
				}
			}
		}

		/// <summary>
		/// Routes through the registered Margins shadow descriptor instead of the property setter;
		/// when no descriptor is registered, the value is dropped.
		/// </summary>
		DesignMargins IMarginsDesigner.Margins
		{
			get
			{
				return Margins;
			}
			set
			{
				var marginsDp = ShadowProperties[nameof(Margins)];
				if (marginsDp == null)
				{
					return;
				}
				marginsDp.SetValue(Component, value);
			}
		}

		/// <summary>
		/// Margins are serialized unless all four sides equal DesignerDefaults.Margins.
		/// </summary>
		public bool ShouldSerializeMargins()
		{
			return !(DesignerDefaults.Margins.Equals(Report.LeftMargin) &&
				DesignerDefaults.Margins.Equals(Report.RightMargin) &&
				DesignerDefaults.Margins.Equals(Report.TopMargin) &&
				DesignerDefaults.Margins.Equals(Report.BottomMargin));
		}

		/// <summary>
		/// Themes is never serialized through this designer.
		/// </summary>
		public bool ShouldSerializeThemes()
		{
			return false;
		}

		/// <summary>
		/// Accepts a DesignSize or a DesignPaperSize; any other value becomes DesignSize.Empty. The
		/// paper name is kept in DesignPaperSizeName, and a plain DesignSize clears it, so later
		/// width or height edits rebuild a named size. For fixed-page reports, SetFplPageSize may
		/// throw when the content would not fit.
		/// </summary>
		[LocalizedCategory("Layout")]
		[ShadowProperty(ResourceKey.PropertyPageSize, ResourceKey.PropertyPageSizeDescription)]
		internal object PageSize
		{
			get => PageSizeInternal;
			set
			{
				var designPaperSize = value as DesignPaperSize;
				var size = DesignSize.Empty;
				if (value is DesignSize)
				{
					size = (DesignSize)value;
				}
				else if (designPaperSize != null)
				{
					size = designPaperSize.ToDesignSize();
				}

				if (!SetFplPageSize(size))
				{
					Report.PageWidth = size.Width;
					Report.PageHeight = size.Height;
				}

				DesignPaperSizeName = designPaperSize != null ? designPaperSize.Name : string.Empty;
			}
		}

		internal string DesignPaperSizeName { get; set; }

		/// <summary>
		/// Report page size with an undefined width or height replaced by the culture default. For
		/// example, an undefined width and an 11in height give the default width by 11in.
		/// </summary>
		internal DesignSize PageSizeInternal
		{
			get
			{
				var width = Report.PageWidth;
				if (width.IsUndefined)
				{
					width = _cultureService.PageDefaultWidth;
				}
				var height = Report.PageHeight;
				if (height.IsUndefined)
				{
					height = _cultureService.PageDefaultHeight;
				}
				return new DesignSize(width, height);
			}
		}

		/// <summary>
		/// Editing one dimension builds a DesignPaperSize with the stored paper name and the other
		/// dimension unchanged, then runs the full PageSize setter, including the fixed-page
		/// checks.
		/// </summary>
		[ShadowProperty(ResourceKey.PropertyPageWidth, ResourceKey.PropertyPageSizeDescription)]
		[LocalizedCategory("Layout")]
		[Browsable(false)]
		private Length PageWidth
		{
			get
			{
				if (!PageSizeInternal.Width.IsUndefined)
					return PageSizeInternal.Width;
				return _cultureService.PageDefaultWidth;
			}
			set
			{
				PageSize = new DesignPaperSize(DesignPaperSizeName, value, PageSizeInternal.Height);
			}
		}

		[Browsable(false)]
		[ShadowProperty(ResourceKey.PropertyPageHeight, ResourceKey.PropertyPageSizeDescription)]
		[LocalizedCategory("Layout")]
		private Length PageHeight
		{
			get
			{
				if (!PageSizeInternal.Height.IsUndefined)
					return PageSizeInternal.Height;
				return _cultureService.PageDefaultHeight;
			}
			set
			{
				PageSize = new DesignPaperSize(DesignPaperSizeName, PageSizeInternal.Width, value);
			}
		}

		/// <summary>
		/// Read-only shadow views of the report's page header and footer sections.
		/// </summary>
		[ShadowProperty("Header", "Header")]
		[Browsable(false)]
		private PageHeaderFooter Header => Report.PageHeader;

		[ShadowProperty("Footer", "Footer")]
		[Browsable(false)]
		private PageHeaderFooter Footer => Report.PageFooter;

		[ShadowProperty(ResourceKey.ReportCustomCode, ResourceKey.ReportCustomCodeDescription)]
		[Browsable(false)]
		private string Code
		{
			get { return Report.Code; }
			set { Report.Code = value; }
		}

		/// <summary>
		/// Proxied to the Columns shadow descriptor of the body designer. Reads return 1 when there
		/// is no body designer, no descriptor or a non-int value, and writes are dropped in the
		/// first two cases.
		/// </summary>
		[ShadowProperty(ResourceKey.PropertyColumns, ResourceKey.PropertyColumnsDescription)]
		[Browsable(false)]
		private int Columns
		{
			get
			{
				var bodyDesigner = BodyDesigner;
				if (bodyDesigner == null)
					return 1;
				var pd = bodyDesigner.ShadowProperties[nameof(Columns)];
				if (pd == null)
					return 1;
				var val = pd.GetValue(Report.Body);
				if (!(val is int))
					return 1;
				return (int)val;
			}
			set
			{
				var bodyDesigner = BodyDesigner;
				if (bodyDesigner == null)
					return;
				var pd = bodyDesigner.ShadowProperties[nameof(Columns)];
				if (pd == null)
					return;
				pd.SetValue(Report.Body, value);
			}
		}

		/// <summary>
		/// Uses the same body-designer proxy as Columns; a missing, non-Length or undefined spacing
		/// reads as the culture default.
		/// </summary>
		[ShadowProperty(ResourceKey.PropertyColumnSpacing, ResourceKey.PropertyColumnSpacingDescription)]
		[Browsable(false)]
		[TypeConverter(typeof(LengthConverter))]
		private Length ColumnSpacing
		{
			get
			{
				var bodyDesigner = BodyDesigner;
				if (bodyDesigner == null)
					return _cultureService.ColumnSpacingDefault;
				var pd = bodyDesigner.ShadowProperties[nameof(ColumnSpacing)];
				if (pd == null)
					return _cultureService.ColumnSpacingDefault;
				var val = pd.GetValue(Report.Body);
				if (!(val is Length))
					return _cultureService.ColumnSpacingDefault;
				var columnSp = (Length)val;
				if (columnSp.IsUndefined)
					return _cultureService.ColumnSpacingDefault;
				return columnSp;
			}
			set
			{
				var bodyDesigner = BodyDesigner;
				if (bodyDesigner == null)
					return;
				var pd = bodyDesigner.ShadowProperties[nameof(ColumnSpacing)];
				if (pd == null)
					return;
				pd.SetValue(Report.Body, value);
			}
		}

		/// <summary>
		/// Null when the report is unsited or the body's designer is not a BodyDesigner.
		/// </summary>
		private BodyDesigner BodyDesigner
		{
			get
			{
				var host = GetDesignerHost();
				if (host == null)
					return null;
				return host.GetDesigner(Report.Body) as BodyDesigner;
			}
		}

		/// <summary>
		/// Backed by the master content service. Without that service, reads give an empty string
		/// and writes are ignored.
		/// </summary>
		private string MasterReport
		{
			get
			{
				if (_masterContentService == null)
				{
					return string.Empty;
				}
				return _masterContentService.MasterReport;
			}
			set
			{
				if (_masterContentService != null)
				{
					_masterContentService.MasterReport = value;
				}
			}
		}

		/// <summary>
		/// Builds a new descriptor for Report.MasterReport on every access; DocDataSaving writes
		/// the rewritten path through it.
		/// </summary>
		private static PropertyDescriptor MasterReportPropertyDescriptor
		{
			get
			{
				return new ShadowProperty(TypeDescriptor.CreateProperty(typeof(Report),
					nameof(Report.MasterReport), typeof(string), Categories.Design, new DescriptionAttribute(nameof(Report.MasterReport))), nameof(Report.MasterReport), false);
			}
		}

		/// <summary>
		/// Cached in the static field on first access and then shared by all instances.
		/// </summary>
		internal static PropertyDescriptor ThemePropertyDescriptor
		{
			get
			{
				return _themeDescriptor ?? (_themeDescriptor = TypeDescriptor.GetProperties(typeof(Report))[nameof(Report.ThemeUri)]);
			}
		}

		[ShadowProperty(ResourceKey.PropertyThemes, ResourceKey.PropertyThemesDescription)]
		[Editor(typeof(Tools.SmartPanelUITypeEditors.ReportThemesUiTypeEditor), typeof(UITypeEditor))]
		internal StringCollection Themes => Report.Themes;

		/// <summary>
		/// When SetFplPaperOrientation returns false (a non-fixed-page report, or an unchanged
		/// orientation), the orientation is stored and width and height are swapped through
		/// PageSize. For example, 8.5x11in becomes 11x8.5in.
		/// </summary>
		[ShadowProperty(ResourceKey.PropertyPaperOrientation, ResourceKey.PropertyPaperOrientationDescription)]
		[DefaultValue(PaperOrientation.Portrait)]
		[LocalizedCategory("Layout")]
		internal PaperOrientation PaperOrientation
		{
			get { return Report.PaperOrientation; }
			set
			{
				if (!SetFplPaperOrientation(value))
				{
					Report.PaperOrientation = value;
					PageSize = new DesignPaperSize(DesignPaperSizeName, PageSizeInternal.Height, PageSizeInternal.Width);
				}
			}
		}

		[ShadowProperty(ResourceKey.PropertyStyleSheet, ResourceKey.PropertyStyleSheetDescription)]
		[TypeConverter(typeof(StyleSheetConverter))]
		internal StyleSheetDesigner StyleSheet { get; private set; }

		#endregion

		/// <summary>
		/// Registers descriptors that expose Report's own properties under shadow keys. Each is
		/// built with TypeDescriptor.CreateProperty against Report, so reads and writes reach the
		/// report, and each has a localized display name and description.
		/// </summary>
		private void AddShadowProxies()
		{
			var dataElementNameProperty = TypeDescriptor.CreateProperty(typeof(Report), nameof(Report.DataElementName),
				typeof(string), Categories.Data, new DescriptionAttribute(CommonResources.PropertyDataElementNameDescription));
			var dataElementName = new ShadowProperty(dataElementNameProperty, CommonResources.PropertyDataElementName, false);
			ShadowProperties[nameof(Report.DataElementName)] = dataElementName;

			var dataElementStyleProperty = TypeDescriptor.CreateProperty(typeof(Report), nameof(Report.DataElementStyle),
				typeof(DataElementStyle), Categories.Data, new DescriptionAttribute(CommonResources.PropertyDataElementStyleDescription));
			var dataElementStyle = new ShadowProperty(dataElementStyleProperty, CommonResources.PropertyDataElementStyle, false);
			ShadowProperties[nameof(Report.DataElementStyle)] = dataElementStyle;

			var dataSchemaProperty = TypeDescriptor.CreateProperty(typeof(Report), nameof(Report.DataSchema),
				typeof(string), Categories.Data, new DescriptionAttribute(CommonResources.PropertyDataSchemaDescription));
			var dataSchema = new ShadowProperty(dataSchemaProperty, CommonResources.PropertyDataSchema, false);
			ShadowProperties[nameof(Report.DataSchema)] = dataSchema;

			var dataTransformProperty = TypeDescriptor.CreateProperty(typeof(Report), nameof(Report.DataTransform),
				typeof(string), Categories.Data, new DescriptionAttribute(CommonResources.PropertyDataTransformDescription));
			var dataTransform = new ShadowProperty(dataTransformProperty, CommonResources.PropertyDataTransform, false);
			ShadowProperties[nameof(Report.DataTransform)] = dataTransform;

			var reportParameterProperty = TypeDescriptor.CreateProperty(typeof(Report), nameof(Report.ReportParameters),
				typeof(ReportParameterCollection), Categories.Data, new DescriptionAttribute(CommonResources.PropertyReportParametersDescription));
			var reportParameters = new ShadowProperty(reportParameterProperty, CommonResources.PropertyReportParameters, false);
			ShadowProperties[nameof(Report.ReportParameters)] = reportParameters;

			var authorProperty = TypeDescriptor.CreateProperty(typeof(Report), nameof(Report.Author), typeof(string), new DescriptionAttribute(CommonResources.PropertyAuthorDescription));
			var author = new ShadowProperty(authorProperty, CommonResources.PropertyAuthor, false);
			ShadowProperties[nameof(Report.Author)] = author;

			var autoRefreshProperty = TypeDescriptor.CreateProperty(typeof(Report), nameof(Report.AutoRefresh),
				typeof(int), new DescriptionAttribute(CommonResources.PropertyAutoRefreshDescription));
			var autoRefreshDp = new ShadowProperty(autoRefreshProperty, CommonResources.PropertyAutoRefresh, false);
			ShadowProperties[nameof(Report.AutoRefresh)] = autoRefreshDp;

			var classesProperty = TypeDescriptor.CreateProperty(typeof(Report), nameof(Report.Classes),
				typeof(CodeClassCollection), new DescriptionAttribute(CommonResources.PropertyClassesDescription));
			var classes = new ShadowProperty(classesProperty, CommonResources.PropertyClasses, false);
			ShadowProperties[nameof(Report.Classes)] = classes;

			var descriptionProperty = TypeDescriptor.CreateProperty(typeof(Report), nameof(Report.Description),
				typeof(string), new DescriptionAttribute(CommonResources.PropertyDescriptionDescription));
			var description = new ShadowProperty(descriptionProperty, CommonResources.PropertyDescription, false);
			ShadowProperties[nameof(Report.Description)] = description;

			var embeddedImageProperty = TypeDescriptor.CreateProperty(typeof(Report), nameof(Report.EmbeddedImages),
				typeof(EmbeddedImageCollection), new DescriptionAttribute(CommonResources.PropertyEmbeddedImagesDescription));
			var embeddedImages = new ShadowProperty(embeddedImageProperty, CommonResources.PropertyEmbeddedImages, false);
			ShadowProperties[nameof(Report.EmbeddedImages)] = embeddedImages;

			var embeddedStyleSheetProperty = TypeDescriptor.CreateProperty(typeof(Report), nameof(Report.EmbeddedStyleSheets),
				typeof(List<EmbeddedStyleSheet>), new DescriptionAttribute(CommonResources.PropertyEmbeddedStyleSheetsDescription));
			var embeddedStyleSheets = new ShadowProperty(embeddedStyleSheetProperty, string.Empty, false);
			ShadowProperties[nameof(Report.EmbeddedStyleSheets)] = embeddedStyleSheets;

			var languageProperty = TypeDescriptor.CreateProperty(typeof(Report), nameof(Report.Language),
				typeof(ExpressionInfo), new DescriptionAttribute(CommonResources.PropertyLanguageDescription));
			var language = new ShadowProperty(languageProperty, CommonResources.PropertyLanguage, false);
			ShadowProperties[nameof(Report.Language)] = language;

			// CodeModules is registered under the key References rather than under its own name.
			var codeModuleProperty = TypeDescriptor.CreateProperty(typeof(Report), nameof(Report.CodeModules), typeof(StringCollection), new DescriptionAttribute(CommonResources.PropertyCodeModulesDescription));
			var codeModules = new ShadowProperty(codeModuleProperty, CommonResources.PropertyCodeModules, false);
			ShadowProperties["References"] = codeModules;

			// The CollateBy descriptor carries FplOnlyAttribute, and the
			// ConsumeContainerWhitespace descriptor below carries CplOnlyAttribute; the other
			// proxies carry neither.
			var collateByProperty = TypeDescriptor.CreateProperty(typeof(Report), nameof(Report.CollateBy),
				typeof(CollateBy), new DescriptionAttribute(CommonResources.PropertyCollateByDescription),
				new FplOnlyAttribute());
			var collateBy = new ShadowProperty(collateByProperty, CommonResources.PropertyCollateBy, false);
			ShadowProperties[nameof(Report.CollateBy)] = collateBy;

			// StartPageNumber declares a default value of 1 on its descriptor.
			var startPageNumberProperty = TypeDescriptor.CreateProperty(typeof(Report), nameof(Report.StartPageNumber),
				typeof(int), new DefaultValueAttribute(1), new DescriptionAttribute(CommonResources.PropertyStartPageNumberDescription));
			var startPageNumber = new ShadowProperty(startPageNumberProperty, CommonResources.PropertyStartPageNumber, false);
			ShadowProperties[nameof(Report.StartPageNumber)] = startPageNumber;

			// Targets ReportDesignerProperties rather than Report and is not browsable.
			// ActiveLayer reads and writes it against DesignerProperties under
			// ActiveLayerShadowProperty.
			var activeLayerProperty = TypeDescriptor.CreateProperty(
				typeof(ReportDesignerProperties), nameof(ReportDesignerProperties.ActiveLayer),
				typeof(string), new BrowsableAttribute(false));
			var activeLayer = new ShadowProperty(activeLayerProperty, null, false);
			ShadowProperties[ActiveLayerShadowProperty] = activeLayer;

            var consumeContainerWhitespaceDescriptor = TypeDescriptor.CreateProperty(typeof(Report),
                nameof(Report.ConsumeContainerWhitespace),
                typeof(bool), new DescriptionAttribute(CommonResources.PropertyConsumeWhiteSpaceDescription), new CplOnlyAttribute());
            var consumeContainerWhitespace = new ShadowProperty(consumeContainerWhitespaceDescriptor, CommonResources.PropertyConsumeWhiteSpace, false);
            ShadowProperties[nameof(Report.ConsumeContainerWhitespace)] = consumeContainerWhitespace;
        }

        /// <summary>
        /// Exposes the report's custom property definitions. The setter ignores assignments, so
        /// edits go through the returned collection.
        /// </summary>
        [ShadowProperty(null, null)]
		[Browsable(false)]
		private CustomPropertyDefinitionCollection CustomProperties { get { return _report.CustomProperties; } set { } }

		#region IDesigner implementation

		private readonly ShadowPropertyCollection shadowProperties;

		internal ShadowPropertyCollection ShadowProperties
		{
			get { return shadowProperties; }
		}

		/// <summary>
		/// Fills the collection from this designer's own type before AddShadowProxies adds the
		/// Report proxies.
		/// </summary>
		private void InitializeShadowProperties()
		{
			shadowProperties.InferShadowProperties(GetType());
		}

		public IComponent Component
		{
			get
			{
				return _report;
			}
		}

		/// <summary>
		/// Rejects anything but a Report with ArgumentException. An unsited component, or a site
		/// without the designer action service, returns early, leaving events unsubscribed and
		/// DocumentMap, StyleSheet and the layer properties unset. Otherwise services are cached,
		/// events are hooked, and the designer-property descriptors are merged into
		/// ShadowProperties. The default layer is made active last, after the descriptors it writes
		/// through exist.
		/// </summary>
		public void Initialize(IComponent component)
		{
			_report = component as Report;
			if (_report == null)
				throw new ArgumentException("Invalid component type", "component");

			if (component.Site == null)
				return;

			var designerActionService = component.Site.GetService(typeof(Actions.DesignerActionService)) as Actions.DesignerActionService;
			if (designerActionService == null)
				return;

			_actionLists = new Actions.DesignerActionListCollection(component, designerActionService);
			_actionLists.Add(new ReportActionList(this));
			_notificationService = component.Site.GetService(typeof(CoreNotificationService)) as CoreNotificationService;
			if (_notificationService != null)
			{
				_notificationService.ComponentChanged += OnComponentChanged;
				_notificationService.ScaleChanged += OnScaleChanged;
			}

			SelectionService.SelectionChanged += SelectionServiceOnSelectionChanged;

			_undoService = component.Site.GetService(typeof(UndoService)) as UndoService;
			_masterContentService = component.Site.GetService(typeof(IMasterContentService)) as IMasterContentService;
			_themeService = component.Site.GetService(typeof(ITheme)) as ITheme;
			DocData = component.Site.GetService(typeof(IDocData)) as IDocData;
			if (DocData != null)
			{
				DocData.Saving += DocDataSaving;
			}

			// DocumentMap and StyleSheet receive ItemSite sites parented on the report, each named
			// after its property.
			DocumentMap = new DocumentMapDesigner(_report.DocumentMap);
			DocumentMap.Site = new ItemSite(_report as IComponent, DocumentMap, nameof(DocumentMap));

			StyleSheet = new StyleSheetDesigner(_report);
			StyleSheet.Site = new ItemSite(_report as IComponent, StyleSheet, nameof(StyleSheet));

			_reportDesignerProperties = new ReportDesignerProperties(_report);
			// Each descriptor replaces any shadow entry with the same name.
			foreach (var item in _reportDesignerProperties.GetProperties().OfType<PropertyDescriptor>())
			{
				ShadowProperties[item.Name] = item;
			}

			ActiveLayer = "default";
		}

		/// <summary>
		/// Selecting a report item makes that item's layer active; selecting anything else leaves
		/// the active layer unchanged.
		/// </summary>
		private void SelectionServiceOnSelectionChanged(object sender, EventArgs eventArgs)
		{
			if (SelectionService.PrimarySelection is ReportItem reportItem)
			{
				ActiveLayer = reportItem.LayerName;
			}
		}

		/// <summary>
		/// Built once and cached, so the fixed-page check runs only on first access. The order is
		/// action-method items flagged IncludeAsDesignerVerb, then the smart-panel verb, then the
		/// fixed-layout verb for fixed-page reports.
		/// </summary>
		public DesignerVerbCollection Verbs
		{
			get
			{
				if (_verbs == null)
				{
					_verbs = new DesignerVerbCollection();

					var dal = _actionLists;
					if (dal != null && dal.Count > 0)
					{
						foreach (var list in dal)
						{
							foreach (var item in ((Actions.DesignerActionList)list).GetSortedActionItems())
							{
								var actionMethodItem = item as Actions.DesignerActionMethodItem;
								if (actionMethodItem != null && actionMethodItem.IncludeAsDesignerVerb)
								{
									_verbs.Add(new DesignerVerb(actionMethodItem.DisplayName,
										actionMethodItem.Handler, actionMethodItem.CommandID));
								}
							}
						}
					}
					_verbs.Add(new DesignerVerb(CommonResources.OpenSmartPanelLinkText, delegate
					{
						OpenSmartPanel();
					}));
					if (Utils.IsFplReport(Report))
					{
						_verbs.Add(new DesignerVerb(CommonResources.ReportMenuFixedLayoutProperties, delegate
						{
							OpenFixedPageSmartDialog();
						}));
					}
				}
				return _verbs;
			}
		}

		/// <summary>
		/// Resets the panel target to the home page first; CreateWizard picks the page from
		/// SmartPanelTarget, so a page chosen by an earlier command does not carry over.
		/// </summary>
		private void OpenSmartPanel()
		{
			Services.UI.DesignerActionUIService service = null;
			if (Component != null && Component.Site != null)
			{
				service = Component.Site.GetService(typeof(Services.UI.DesignerActionUIService)) as Services.UI.DesignerActionUIService;
			}
			if (service == null)
				return;

			SmartPanelTarget = SmartPanelPage.HomePage;
			service.ShowUI(Component);
		}

		/// <summary>
		/// Temporarily makes the fixed-page definition the only selection so the Properties command
		/// acts on it, then restores the previous selection. Without the selection track service,
		/// the command still runs and the selection is left alone.
		/// </summary>
		private void OpenFixedPageSmartDialog()
		{
			var fixedPage = Utils.GetFixedPageDefinition(Component as Report);
			ICollection selectedComponents = null;
			var cots = GetDesignerHost().GetService(typeof(ICoreSelectionTrackService)) as ICoreSelectionTrackService;
			if (cots != null)
			{
				selectedComponents = cots.GetSelectedComponents();
				cots.SetSelectedComponents(new[] { fixedPage }, SelectionTypes.Replace);
			}
			PropertyItemProvider.Create(fixedPage).ExecuteCommand(
				Services.Infrastructure.DdrCommands.Properties,
				new int[1], out _);
			if (cots != null)
			{
				cots.SetSelectedComponents(selectedComponents, SelectionTypes.Replace);
			}

		}

		public void DoDefaultAction()
		{
		}

		void IDesignerFilter.PreFilterAttributes(IDictionary attributes)
		{
		}

		void IDesignerFilter.PreFilterEvents(IDictionary events)
		{
		}

		void IDesignerFilter.PostFilterAttributes(IDictionary attributes)
		{
		}

		void IDesignerFilter.PreFilterProperties(IDictionary properties)
		{
		}

		void IDesignerFilter.PostFilterEvents(IDictionary events)
		{
		}

		/// <summary>
		/// Clears the dictionary and refills it from this designer's shadow descriptors. The
		/// property grid therefore shows what ShadowProperties holds, as applied by
		/// PropertyFilterImpl with IsApplicable and the host.
		/// </summary>
		void IDesignerFilter.PostFilterProperties(IDictionary properties)
		{
			properties.Clear();
			PropertyFilterImpl.Apply(properties, ShadowProperties.Properties, IsApplicable, GetDesignerHost());
		}

		/// <summary>
		/// Accepts every property name.
		/// </summary>
		private static bool IsApplicable(string propertyName)
		{
			return true;
		}

		#endregion

		#region IComponent Members

		public event EventHandler Disposed;

		/// <summary>
		/// Reports no site and ignores assignments.
		/// </summary>
		public ISite Site
		{
			get
			{
				return null;
			}

			set
			{
			}
		}

		private bool isDisposed;

		/// <summary>
		/// Repeated calls return at once. It removes the handlers added in the constructor and
		/// Initialize, then raises Disposed before marking the instance disposed.
		/// </summary>
		public void Dispose()
		{
			if (isDisposed) return;

			if (_notificationService != null)
			{
				_notificationService.ComponentChanged -= OnComponentChanged;
				_notificationService.ScaleChanged -= OnScaleChanged;
			}

			if (_selectionService != null)
				_selectionService.SelectionChanged -= SelectionServiceOnSelectionChanged;

			Globals.PropertyChanged -= OnGlobalsPropertyChanged;

			if (DocData != null)
			{
				DocData.Saving -= DocDataSaving;
			}

			if (Disposed != null)
				Disposed(this, EventArgs.Empty);

			isDisposed = true;
		}

		#endregion

		#region IWizardProvider Members

		/// <summary>
		/// Set by OpenSmartPanel and the report-properties command; read by CreateWizard.
		/// </summary>
		private SmartPanelPage SmartPanelTarget { get; set; }

		internal IDocData DocData { get; set; }

		/// <summary>
		/// Builds the smart panel for the page chosen last; HomePage and any unmatched value get
		/// the main panel.
		/// </summary>
		IWizardNavigator IWizardProvider.CreateWizard()
		{
			switch (SmartPanelTarget)
			{
				case SmartPanelPage.ReportParametersPage:
					return ReportSmartPanelBuilder.BuildReportParametersSmartPanel(this);
				case SmartPanelPage.ResourcesPage:
					return ReportSmartPanelBuilder.BuildReportResourcesSmartPanel(this);
				case SmartPanelPage.ReferencesPage:
					return ReportSmartPanelBuilder.BuildReportReferencesSmartPanel(this);
				case SmartPanelPage.ThemesPage:
					return ReportSmartPanelBuilder.BuildReportThemesSmartPanel(this);
				default:
					return ReportSmartPanelBuilder.BuildMainSmartPanel(this);
			}
		}

		#endregion

		/// <summary>
		/// Stored on DesignerProperties through the shadow descriptor rather than in a field of
		/// this class.
		/// </summary>
		public string ActiveLayer
		{
			get { return (string)shadowProperties[ActiveLayerShadowProperty].GetValue(DesignerProperties); }
			set { shadowProperties[ActiveLayerShadowProperty].SetValue(DesignerProperties, value); }
		}

		/// <summary>
		/// Compares names ignoring case. If no layer has the active name, the layer named default
		/// (in any letter case) becomes active; if there is no such layer, the stale name stays.
		/// </summary>
		private void UpdateActiveLayer()
		{
			string currentActiveLayer = (string)shadowProperties[ActiveLayerShadowProperty].GetValue(DesignerProperties);
			var layer =
				DesignerProperties.Layers.FirstOrDefault(
					d => string.Equals(d.Name, currentActiveLayer, StringComparison.InvariantCultureIgnoreCase));
			if (layer == null)
			{
				var defaultLayerDesigner = DesignerProperties.Layers.FirstOrDefault(d => d.IsDefaultLayer);
				if (defaultLayerDesigner != null)
				{
					shadowProperties[ActiveLayerShadowProperty].SetValue(DesignerProperties, defaultLayerDesigner.Name);
				}
			}
		}

		/// <summary>
		/// Created lazily if read before Initialize builds it, so DesignerProperties is not null
		/// once a report is set.
		/// </summary>
		internal ReportDesignerProperties DesignerProperties => _reportDesignerProperties ?? (_reportDesignerProperties = new ReportDesignerProperties(_report));

		/// <summary>
		/// Returns false for non-fixed-page reports so the caller applies the margins directly.
		/// Otherwise the margins are shrunk page by page, each page starting from the previous
		/// page's result, so the content of every page fits. The result is stored on the report and
		/// the fixed-page designer re-places its children.
		/// </summary>
		private bool SetFplMargins(DesignMargins margins)
		{
			if (!Utils.IsFplReport(Report))
				return false;
			var fixedPage = Utils.GetFixedPageDefinition(Component as Report);
			foreach (var page in fixedPage.Pages)
			{
				margins = RestrictMargins(margins, page);
			}

			Report.LeftMargin = margins.Left;
			Report.RightMargin = margins.Right;
			Report.TopMargin = margins.Top;
			Report.BottomMargin = margins.Bottom;

			var fpd = GetDesignerHost().GetDesigner(fixedPage) as FixedPageDesigner;
			fpd?.UpdateChildDesignersPlacement();

			return true;
		}

		/// <summary>
		/// Throws ArgumentException for any size that RestrictSize would enlarge for some page. For
		/// example, content reaching 7in across with 1in margins needs a width of at least 9in, so
		/// an 8.5in page is refused. Accepted sizes are stored and the fixed-page designer is
		/// resynchronized.
		/// </summary>
		private bool SetFplPageSize(DesignSize size)
		{
			if (!Utils.IsFplReport(Report))
				return false;
			var fixedPage = Utils.GetFixedPageDefinition(Component as Report);
			foreach (var page in fixedPage.Pages)
			{
				var restricted = RestrictSize(size, page);
				if (restricted != size)
					throw new ArgumentException(CommonResources.CannotSwitchPaperSize);
			}

			Report.PageWidth = size.Width;
			Report.PageHeight = size.Height;

			var fpd = GetDesignerHost().GetDesigner(fixedPage) as FixedPageDesigner;
			fpd?.SynchronizeFixedPageWithPages(true, true);

			return true;
		}

		/// <summary>
		/// Checks the swapped size against every page in the same way and throws if the content
		/// would not fit in the new orientation. It then stores the orientation and applies the
		/// swapped size through PageSize, which runs SetFplPageSize again.
		/// </summary>
		private bool SetFplPaperOrientation(PaperOrientation orientation)
		{
			if (Report.PaperOrientation == orientation || !Utils.IsFplReport(Report))
				return false;

			var size = new DesignSize(PageSizeInternal.Height, PageSizeInternal.Width);
			var fp = Utils.GetFixedPageDefinition(Component as Report);
			foreach (var page in fp.Pages)
			{
				var restricted = RestrictSize(size, page);
				if (restricted != size)
					throw new ArgumentException(CommonResources.CannotSwitchOrientation);
			}

			Report.PaperOrientation = orientation;
			PageSize = new DesignPaperSize(DesignPaperSizeName, size.Width, size.Height);

			return true;
		}

		/// <summary>
		/// Shrinks margins until the printable area reaches the content's bottom-right corner. A
		/// side that differs from the current Margins counts as the edited side and takes the whole
		/// shortfall; otherwise both sides share it. Example: an 8.5in page with current 1in
		/// margins, content 7in wide, new left 1.5in and right 1in. The width of 6in is 1in short
		/// and only the left side changed, so left becomes 0.5in.
		/// </summary>
		private DesignMargins RestrictMargins(DesignMargins margins, Page page)
		{
			var left = margins.Left;
			var right = margins.Right;
			var top = margins.Top;
			var bottom = margins.Bottom;
			var bottomRight = GetBottomRight(page);
			var pageWidth = PageWidth;
			var pageHeight = PageHeight;
			var width = pageWidth - left - right;
			var height = pageHeight - top - bottom;
			if (Utils.ApproxLess(width, bottomRight.Width))
			{
				Length extraWidth = bottomRight.Width - width;
				if (!Utils.ApproxEquals(left, Margins.Left) && Utils.ApproxEquals(right, Margins.Right))
				{
					left = SubtractLength(left, extraWidth);
				}
				else if (Utils.ApproxEquals(left, Margins.Left) && !Utils.ApproxEquals(right, Margins.Right))
				{
					right = SubtractLength(right, extraWidth);
				}
				else
				{
					// Even split example: a shortfall of 0.5in is 720 twips, so each side loses
					// 360 twips, or 0.25in.
					var hw = Length.FromTwips(extraWidth.ToTwips() / 2, extraWidth.OriginalUnit);
					left = SubtractLength(left, hw);
					right = SubtractLength(right, hw);
				}
			}

			if (Utils.ApproxLess(height, bottomRight.Height))
			{
				Length extraHeight = bottomRight.Height - height;
				if (!Utils.ApproxEquals(top, Margins.Top) && Utils.ApproxEquals(bottom, Margins.Bottom))
				{
					top = SubtractLength(top, extraHeight);
				}
				else if (Utils.ApproxEquals(top, Margins.Top) && !Utils.ApproxEquals(bottom, Margins.Bottom))
				{
					bottom = SubtractLength(bottom, extraHeight);
				}
				else
				{
					Length hw = Length.FromTwips(extraHeight.ToTwips() / 2, extraHeight.OriginalUnit);
					top = SubtractLength(top, hw);
					bottom = SubtractLength(bottom, hw);
				}
			}

			return new DesignMargins(left, right, top, bottom);
		}

		/// <summary>
		/// Subtracts in twips and clamps at zero, so a margin never goes negative; the result keeps
		/// the first operand's unit.
		/// </summary>
		private static Length SubtractLength(Length l1, Length l2)
		{
			return Length.FromTwips(Math.Max(l1.ToTwips() - l2.ToTwips(), 0), l1.OriginalUnit);
		}

		/// <summary>
		/// Grows a proposed page size so that, after the current margins, it still covers the
		/// content's bottom-right corner. For example, 8.5x11in with 1in margins and content
		/// reaching 7x5in leaves a width of 6.5in, 0.5in short, so the result is 9x11in.
		/// </summary>
		private DesignSize RestrictSize(DesignSize size, Page page)
		{
			var width = size.Width;
			var height = size.Height;
			var bottomRight = GetBottomRight(page);
			var pageWidth = width - Margins.Left - Margins.Right;
			var pageHeight = height - Margins.Top - Margins.Bottom;
			if (Utils.ApproxLess(pageWidth, bottomRight.Width))
			{
				width = width + (bottomRight.Width - pageWidth);
			}
			if (Utils.ApproxLess(pageHeight, bottomRight.Height))
			{
				height = height + (bottomRight.Height - pageHeight);
			}

			return new DesignSize(width, height);
		}

		/// <summary>
		/// Finds the furthest right and bottom edges of any item on the page, using the size from
		/// Utils.GetFixedSize. An item whose fixed width or height is negative adds only its Left
		/// or Top. With no items, both values stay default(Length).
		/// </summary>
		private DesignSize GetBottomRight(Page page)
		{
			Length right = default(Length);
			Length bottom = default(Length);
			foreach (var ri in page.ReportItems)
			{
				var size = Utils.GetFixedSize(ri, new DesignSize(ri.Width, ri.Height));

				if (size.Width.ToTwips() >= 0)
				{
					if (right.IsUndefined || ri.Left + size.Width > right)
					{
						right = ri.Left + size.Width;
					}
				}
				else
				{
					if (right.IsUndefined || ri.Left > right)
					{
						right = ri.Left;
					}
				}
				if (size.Height.ToTwips() >= 0)
				{
					if (bottom.IsUndefined || ri.Top + size.Height > bottom)
					{
						bottom = ri.Top + size.Height;
					}
				}
				else
				{
					if (bottom.IsUndefined || ri.Top > bottom)
					{
						bottom = ri.Top;
					}
				}
			}

			return new DesignSize(right, bottom);

		}
		/// <summary>
		/// Page the smart panel opens on; CreateWizard switches on it.
		/// </summary>
		private enum SmartPanelPage
		{
			HomePage,
			ReportParametersPage,
			ResourcesPage,
			ReferencesPage,
			ThemesPage
		}

		#region Nested Classes

		/// <summary>
		/// Action list for the report: it supplies the smart-panel property items and the UICommand
		/// handlers with their status checks, all working through the owning designer.
		/// </summary>
		private sealed class ReportActionList : Actions.DesignerActionList
		{
			private readonly ReportDesigner _designer;

			private ICoreSelectionTrackService _selectionService;

			/// <summary>
			/// Resolved lazily from the report's site and cached once found; stays null while the
			/// report is unsited.
			/// </summary>
			private ICoreSelectionTrackService SelectionService
			{
				get
				{
					if (_selectionService == null && _designer != null && _designer.Report != null && _designer.Report.Site != null)
					{
						_selectionService = _designer.Report.Site.GetService(typeof(ICoreSelectionTrackService)) as ICoreSelectionTrackService;
					}
					return _selectionService;
				}
			}

			private PropertyDescriptor MasterReportPropertyDescriptor = TypeDescriptor.GetProperties(typeof(Report))["MasterReport"];

			/// <summary>
			/// Passing null to the base when designer is null lets the body throw
			/// ArgumentNullException, instead of failing while the base argument is computed.
			/// </summary>
			public ReportActionList(ReportDesigner designer)
				: base(designer == null ? null : designer.Component)
			{
				if (designer == null)
				{
					throw new ArgumentNullException("designer");
				}
				_designer = designer;
			}


			/// <summary>
			/// Adds the Data, Design and Layout headers, then one property item for each shadow
			/// descriptor owned by ReportDesigner or Report. Designer-owned descriptors are bound
			/// to the designer itself and report-owned ones to the Report. Command items are
			/// inferred last.
			/// </summary>
			public override Actions.DesignerActionItemCollection GetSortedActionItems()
			{
				var actions = new Actions.DesignerActionItemCollection();
				actions.Add(new Actions.DesignerActionHeaderItem("Data"));
				actions.Add(new Actions.DesignerActionHeaderItem("Design"));
				actions.Add(new Actions.DesignerActionHeaderItem("Layout"));
				foreach (PropertyDescriptor shadowProperty in _designer.ShadowProperties.PropertyDescriptors)
				{
					if (shadowProperty.ComponentType == typeof(ReportDesigner) ||
						shadowProperty.ComponentType == typeof(Report))
					{
						actions.Add(new Actions.DesignerActionPropertyItem(shadowProperty,
							shadowProperty.ComponentType == typeof(ReportDesigner) ? (IComponent)_designer : _designer.Component));
					}
				}

				InferCommandItems(this, actions);
				return actions;
			}

			/// <summary>
			/// For fixed-page reports it reports success without toggling; otherwise the header is
			/// added or removed.
			/// </summary>
			[UICommand("5A7F6AA2-6474-4897-AB24-DEAA14C3926F", 259, "PageHeaderFooterStatusCheck")]
			CommandStatus OnPageHeader(ICollection paramsIn, out ICollection paramsOut)
			{
				paramsOut = null;
				if (_designer == null || _designer.Component == null)
				{
					return CommandStatus.CreateExecutionError("Unknown error");
				}
				if (Utils.IsFplReport(_designer.Report))
					return CommandStatus.NoError;
				_designer.FlipHeader();
				return CommandStatus.NoError;
			}

			[UICommand("5A7F6AA2-6474-4897-AB24-DEAA14C3926F", 260, "PageHeaderFooterStatusCheck")]
			CommandStatus OnPageFooter(ICollection paramsIn, out ICollection paramsOut)
			{
				paramsOut = null;
				if (_designer == null)
				{
					return CommandStatus.CreateExecutionError("Unknown error");
				}
				if (Utils.IsFplReport(_designer.Report))
					return CommandStatus.NoError;
				_designer.FlipFooter();
				return CommandStatus.NoError;
			}

			/// <summary>
			/// Acts on deletes only for page header or footer sections; with the body selected or
			/// no selection service, it returns without acting. Both selection states are read
			/// before either toggle, so removing the header cannot change the footer test.
			/// Afterwards the body becomes the only selection.
			/// </summary>
			[UICommand("5efc7975-14bc-11cf-9b2b-00aa00573819", 17, "UpdateOnDelete")]
			CommandStatus OnDelete(ICollection paramsIn, out ICollection paramsOut)
			{
				paramsOut = null;
				if (SelectionService == null || SelectionService.GetComponentSelected(_designer.Report.Body))
				{
					return CommandStatus.NoError;
				}
				var header = SelectionService.GetComponentSelected(_designer.Report.PageHeader);
				var footer = SelectionService.GetComponentSelected(_designer.Report.PageFooter);
				if (header)
				{
					_designer.FlipHeader();
				}
				if (footer)
				{
					_designer.FlipFooter();
				}
				if (_designer.Report.Body != null)
				{
					SelectionService.SetSelectedComponents(new object[] { _designer.Report.Body }, SelectionTypes.Replace);
				}
				return CommandStatus.NoError;
			}

			/// <summary>
			/// Collects active items from the fixed-page designer's active page, or from header,
			/// body and footer. For a report with a master, only the children of ContentPlaceHolder
			/// custom items are kept, so items outside them are never selected.
			/// </summary>
			[UICommand("5efc7975-14bc-11cf-9b2b-00aa00573819", 31)]
			CommandStatus OnSelectAll(ICollection paramsIn, out ICollection paramsOut)
			{
				paramsOut = null;
				if (_designer == null || SelectionService == null)
					return CommandStatus.NoError;

				var items = new List<ReportItem>();
				if (Utils.IsFplReport(_designer.Report))
				{
					var fplDesigner = Utils.GetFplDesigner(_designer.Report, _designer.GetDesignerHost());
					var activePage = fplDesigner.ActivePage;
					items.AddRange(activePage.ReportItems.Where(x => Utils.IsActiveItem(x)));
				}
				else
				{
					if (_designer.Report.PageHeader != null)
					{
						items.AddRange(_designer.Report.PageHeader.ReportItems.Where(x => Utils.IsActiveItem(x)));
					}
					items.AddRange(_designer.Report.Body.ReportItems.Where(x => Utils.IsActiveItem(x)));
					if (_designer.Report.PageFooter != null)
					{
						items.AddRange(_designer.Report.PageFooter.ReportItems.Where(x => Utils.IsActiveItem(x)));
					}
				}

				if (!string.IsNullOrEmpty(_designer.Report.MasterReport))
				{
					var sourceItems = items;
					items = new List<ReportItem>();
					foreach (var item in sourceItems)
					{
						var customItem = item as CustomReportItem;
						if (customItem != null && customItem.Type == "ContentPlaceHolder")
						{
							items.AddRange(customItem.ReportItems);
						}
					}
				}
				SelectionService.SetSelectedComponents(items, SelectionTypes.Replace);

				return CommandStatus.NoError;
			}

			/// <summary>
			/// One handler serves several commands; the command being run, read with
			/// PeekExecutionContext, decides which smart panel page opens.
			/// </summary>
			[UICommand("5A7F6AA2-6474-4897-AB24-DEAA14C3926F", 528)]
			[UICommand("5A7F6AA2-6474-4897-AB24-DEAA14C3926F", 61464)]
			[UICommand("5A7F6AA2-6474-4897-AB24-DEAA14C3926F", 256)]
			[UICommand("5A7F6AA2-6474-4897-AB24-DEAA14C3926F", 257)]
			[UICommand("5efc7975-14bc-11cf-9b2b-00aa00573819", 397)]
			[UICommand("5A7F6AA2-6474-4897-AB24-DEAA14C3926F", 61465)]
			[UICommand("5A7F6AA2-6474-4897-AB24-DEAA14C3926F", 258)]
			CommandStatus OnReportProperties(ICollection paramsIn, out ICollection paramsOut)
			{
				var id = PeekExecutionContext() as CommandID;
				paramsOut = null;
				switch (id.ID)
				{
					case 257:
						_designer.SmartPanelTarget = SmartPanelPage.ResourcesPage;
						break;
					case 256:
						_designer.SmartPanelTarget = SmartPanelPage.ReportParametersPage;
						break;
					case 61464:
					case 61465:
						_designer.SmartPanelTarget = SmartPanelPage.ReferencesPage;
						break;
					case 528:
						_designer.SmartPanelTarget = SmartPanelPage.ThemesPage;
						break;
					default:
						_designer.SmartPanelTarget = SmartPanelPage.HomePage;
						break;
				}
				if (Component != null && Component.Site != null)
				{
					var service = Component.Site.GetService(typeof(Services.UI.DesignerActionUIService)) as Services.UI.DesignerActionUIService;
					service.ShowUI(Component);
				}

				return CommandStatus.NoError;
			}

			/// <summary>
			/// Shows the style sheet editor modally, then rebuilds the report's style sheet state
			/// whatever the dialog result.
			/// </summary>
			[UICommand("5A7F6AA2-6474-4897-AB24-DEAA14C3926F", 527)]
			CommandStatus OnStyleSheetEditor(ICollection paramsIn, out ICollection paramsOut)
			{
				paramsOut = null;
				var locator = Component.Site.GetService(typeof(ResourceLocator)) as ResourceLocator;
				if (locator == null)
				{
					return CommandStatus.CreateExecutionError(CommonResources.InternalError);
				}
				var service = Component.Site.GetService(typeof(IUIService)) as IUIService;
				if (service == null)
				{
					return CommandStatus.CreateExecutionError(CommonResources.InternalError);
				}
				var report = _designer.Report;
				var dlg = new StyleSheetEditorForm(report, report.StyleSheetSource, report.StyleSheetValue);
				service.ShowDialog(dlg);
				StyleSheetDesigner.UpdateReport(report);

				return CommandStatus.NoError;
			}

			[UICommand("5A7F6AA2-6474-4897-AB24-DEAA14C3926F", 373, "FixedLayoutPropertiesStatusCheck")]
			CommandStatus OnFixedLayoutProperties(ICollection paramsIn, out ICollection paramsOut)
			{
				paramsOut = null;
				_designer.OpenFixedPageSmartDialog();
				return CommandStatus.NoError;
			}

			/// <summary>
			/// Loads the export assembly by full name at run time and turns load failures into
			/// execution errors. The generator type and its GenerateTemplate(PageReport, FileInfo)
			/// method are found by reflection and invoked on a new instance, passing the host's
			/// root PageReport and the chosen file.
			/// </summary>
			[UICommand("5A7F6AA2-6474-4897-AB24-DEAA14C3926F", 364, "GenerateExcelTemplateStatusCheck")]
			CommandStatus OnGenerateExcelTemplate(ICollection paramsIn, out ICollection paramsOut)
			{
				paramsOut = null;
				Assembly rda;
				try
				{
					rda = Assembly.Load(AssemblyNameResolver.GetAssemblyFullName("GrapeCity.QuaveRen.Export.Excel"));
				}
				catch (FileNotFoundException)
				{
					return CommandStatus.CreateExecutionError(CommonResources.UnableLoadExcelRE);
				}
				catch (FileLoadException)
				{
					return CommandStatus.CreateExecutionError(CommonResources.UnableLoadExcelRE);
				}
				catch (BadImageFormatException)
				{
					return CommandStatus.CreateExecutionError(CommonResources.UnableLoadExcelRE);
				}
				var generatorType = rda.GetType("GrapeCity.QuaveRen.Export.Excel.Page.ExcelTemplateGenerator.ExcelTemplateGenerator", false);
				if (generatorType == null)
				{
					return CommandStatus.CreateExecutionError(CommonResources.UnableLoadTemplateGenerator);
				}
				SaveFileDialog saveFileDialog = new SaveFileDialog()
				{
					Filter = CommonResources.XlsFilesFilter,
					OverwritePrompt = true,
					Title = CommonResources.SaveTemplateTitle
				};
				if (saveFileDialog.ShowDialog() == DialogResult.OK)
				{
					var fileInfo = new FileInfo(saveFileDialog.FileName);
					var host = _designer.GetDesignerHost();
					if (host == null)
					{
						return CommandStatus.CreateExecutionError(CommonResources.InternalError);
					}
					var report = host.RootComponent as PageReport;
					if (report == null)
					{
						return CommandStatus.CreateExecutionError(CommonResources.InternalError);
					}
					var generateMethod = generatorType.GetMethod("GenerateTemplate", new Type[] { typeof(PageReport), typeof(FileInfo) });
					var instance = Activator.CreateInstance(generatorType);
					generateMethod.Invoke(instance, new object[] { report, fileInfo });
				}
				return CommandStatus.NoError;
			}

			/// <summary>
			/// Steps the scale up by one increment through ConversionService; the UpdateOnZoomIn
			/// check controls whether the command is enabled.
			/// </summary>
			[UICommand("5A7F6AA2-6474-4897-AB24-DEAA14C3926F", 384, "UpdateOnZoomIn")]
			CommandStatus OnZoomIn(ICollection paramsIn, out ICollection paramsOut)
			{
				paramsOut = null;
				_designer.ConversionService.IncrementScale(1f);
				return CommandStatus.NoError;
			}

			/// <summary>
			/// Steps the scale down by one increment; the UpdateOnZoomOut check controls whether
			/// the command is enabled.
			/// </summary>
			[UICommand("5A7F6AA2-6474-4897-AB24-DEAA14C3926F", 385, "UpdateOnZoomOut")]
			CommandStatus OnZoomOut(ICollection paramsIn, out ICollection paramsOut)
			{
				paramsOut = null;
				_designer.ConversionService.IncrementScale(-1f);
				return CommandStatus.NoError;
			}

			/// <summary>
			/// Works two ways. With parameters, the first string is parsed into a scale factor and
			/// applied, and a parse failure returns an error. Without parameters, the current
			/// factor is returned as a percent string in paramsOut.
			/// </summary>
			[UICommand("5A7F6AA2-6474-4897-AB24-DEAA14C3926F", 386)]
			CommandStatus OnZoomValue(ICollection paramsIn, out ICollection paramsOut)
			{
				paramsOut = null;
				float scalingFactor = _designer.ConversionService.ScalingFactor;
				if (paramsIn != null && paramsIn.Count > 0)
				{
					if (!ZoomValues.SetScaleFactor(paramsIn.OfType<string>().First(), ref scalingFactor))
					{
						return CommandStatus.CreateExecutionError(CommonResources.InvalidZoomValue);
					}
					_designer.ConversionService.ScalingFactor = scalingFactor;
				}
				else
				{
					paramsOut = new[] { ZoomValues.FloatToPercent(scalingFactor) };
				}
				return CommandStatus.NoError;
			}

			[UICommand("5A7F6AA2-6474-4897-AB24-DEAA14C3926F", 388, "UpdateOnZoomReset")]
			CommandStatus OnicmdZoomReset(ICollection paramsIn, out ICollection paramsOut)
			{
				paramsOut = null;
				_designer.ConversionService.ResetScale();
				return CommandStatus.NoError;
			}


			/// <summary>
			/// Zoom in stays enabled while the factor is below 4, zoom out while it is above 0.5,
			/// and reset whenever the factor is not exactly 1.
			/// </summary>
			private CommandState UpdateOnZoomIn(int cookie)
			{
				var commandState = _designer.ConversionService.ScalingFactor < 4;
				return new CommandState(true, commandState, false);
			}

			private CommandState UpdateOnZoomOut(int cookie)
			{
				var commandState = _designer.ConversionService.ScalingFactor > 0.5f;
				return new CommandState(true, commandState, false);
			}

			private CommandState UpdateOnZoomReset(int cookie)
			{
				var commandState = !(_designer.ConversionService.ScalingFactor == 1f);
				return new CommandState(true, commandState, false);
			}

			/// <summary>
			/// The checked state shows whether the section exists. The command is enabled only for
			/// non-fixed-page reports whose section is not protected by the master content service.
			/// Any id other than the header command's is treated as the footer.
			/// </summary>
			private CommandState PageHeaderFooterStatusCheck(int commandID)
			{
				bool headerFooterPresent;
				bool enabled;
				if (259 == commandID)
				{
					headerFooterPresent = _designer.Report.PageHeader != null;
					enabled = !Utils.IsFplReport(_designer.Report) &&
						(!Utils.IsItemProtected(_designer._masterContentService, _designer.Report.PageHeader));
				}
				else
				{
					headerFooterPresent = _designer.Report.PageFooter != null;
					enabled = !Utils.IsFplReport(_designer.Report) &&
						(!Utils.IsItemProtected(_designer._masterContentService, _designer.Report.PageFooter));
				}
				return new CommandState(true, enabled, headerFooterPresent);
			}

			/// <summary>
			/// Enabled only when something is selected and every selected object is an unprotected
			/// PageHeaderFooter.
			/// </summary>
			private CommandState UpdateOnDelete(int cookie)
			{
				var enabled = false;
				if (SelectionService != null && SelectionService.SelectionCount > 0)
				{
					enabled = true;
					foreach (var selectedObject in SelectionService.GetSelectedComponents())
					{
						if (!(selectedObject is PageHeaderFooter) || Utils.IsItemProtected(_designer._masterContentService, selectedObject as IReportComponent))
						{
							enabled = false;
							break;
						}
					}
				}
				return new CommandState(true, enabled, false);
			}

			/// <summary>
			/// Available only for fixed-page reports while the report itself is the primary
			/// selection.
			/// </summary>
			private CommandState FixedLayoutPropertiesStatusCheck(int commandID)
			{
				return new CommandState(Utils.IsFplReport(Component) && SelectionService.PrimarySelection is Report, true, false);
			}

			/// <summary>
			/// Tries the same assembly load as the command to decide whether the command is
			/// enabled; the command is always visible.
			/// </summary>
			private CommandState GenerateExcelTemplateStatusCheck(int commandID)
			{
				bool available;
				try
				{
					Assembly.Load(AssemblyNameResolver.GetAssemblyFullName("GrapeCity.QuaveRen.Export.Excel"));
					available = true;
				}
				catch (FileNotFoundException)
				{
					available = false;
				}
				catch (FileLoadException)
				{
					available = false;
				}
				catch (BadImageFormatException)
				{
					available = false;
				}
				return new CommandState(true, available, false);
			}
		}

		/// <summary>
		/// Holds the layers and the active layer name at design time; only Layers is added here as
		/// a hidden property.
		/// </summary>
		internal sealed class ReportDesignerProperties : ItemDesignerBase, IDesignTimeComponentDescriptor
		{
			public LayersCollection Layers { get; private set; }

			public string ActiveLayer { get; set; }

			public ReportDesignerProperties(Report report)
			{
				Layers = new LayersCollection(report);
				Site = report.Site;
				AddProperty(this, x => x.Layers, new BrowsableAttribute(false));
			}

			/// <summary>
			/// Marks ActiveLayer as the only design-time-only member.
			/// </summary>
			public bool IsDesignTimeOnly(MemberDescriptor memberInfo)
			{
				return memberInfo.Name == nameof(ActiveLayer);
			}
		}

		/// <summary>
		/// Wraps the report's layers in LayerDesigner items, sited like the report.
		/// </summary>
		internal sealed class LayersCollection : DesignCollection<Layer, LayerDesigner>
		{
			private readonly Report _report;

			internal LayersCollection(Report report)
			{
				_report = report;
				Site = report.Site;
				Initialize(_report.Layers);
			}

			/// <summary>
			/// A new layer gets the next free name that GetNextName finds among the existing layer
			/// names.
			/// </summary>
			protected override Layer CreateItem(Type type)
			{
				return new Layer() { Name = GetNextName(designer => designer.Component.Name) };
			}

			public override LayerDesigner CreateDesigner(Layer item)
			{
				return new LayerDesigner(this, item);
			}

			/// <summary>
			/// The default layer can never be removed.
			/// </summary>
			public override bool CanRemove(object value)
			{
				var layerDesigner = value as LayerDesigner;
				if (layerDesigner != null && layerDesigner.IsDefaultLayer)
				{
					return false;
				}
				return base.CanRemove(value);
			}
		}

		/// <summary>
		/// Converts any input to a float for DesignerTransparency, with a transparency-specific
		/// error message.
		/// </summary>
		internal class DesignerTransparencyConverter : TypeConverter
		{
			public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
			{
				return true;
			}


			/// <summary>
			/// Convert.ToSingle(object) parses strings with the current culture rather than the
			/// culture argument; any conversion error is rethrown with the transparency message.
			/// </summary>
			public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
			{
				try
				{
					return Convert.ToSingle(value);
				}
				catch (System.Exception)
				{
					throw new System.Exception(string.Format(CommonResources.ErrorInvalidTransparency, value));
				}
			}
		}

		/// <summary>
		/// Designer for one layer. Name and transparency edits are validated here, and renames are
		/// carried to every report item on the layer.
		/// </summary>
		internal sealed class LayerDesigner : ItemDesignerBase, IItemDesigner<Layer>
		{
			private readonly LayersCollection _parentCollection;

			[Browsable(false)]
			public Layer Component { get; private set; }

			/// <summary>
			/// Whether a layer is the default one depends only on its name, compared with default
			/// ignoring case.
			/// </summary>
			public bool IsDefaultLayer
			{
				get { return string.Equals(Component.Name, "default", StringComparison.InvariantCultureIgnoreCase); }
			}

			/// <summary>
			/// The Name and DesignerTransparency descriptors target this designer so their checking
			/// setters run; the others write straight to the layer.
			/// </summary>
			public LayerDesigner(LayersCollection parentCollection, Layer layer)
			{
				_parentCollection = parentCollection;
				Component = layer;
				NameProperty = AddProperty(this, l => l.Name);
				TargetDeviceProperty = AddProperty(layer, l => l.TargetDevice, new EditorAttribute(typeof(Win.FlagEnumUiEditor), typeof(UITypeEditor)));
				DesignerLockProperty = AddProperty(layer, l => l.DesignerLock);
				DesignerTransparencyProperty = AddProperty(this, l => l.DesignerTransparency);
				DesignerVisibleProperty = AddProperty(layer, l => l.DesignerVisible);
			}

			public ShadowProperty NameProperty { get; private set; }

			public ShadowProperty TargetDeviceProperty { get; private set; }

			public ShadowProperty DesignerLockProperty { get; private set; }

			public ShadowProperty DesignerTransparencyProperty { get; private set; }

			public ShadowProperty DesignerVisibleProperty { get; private set; }

			/// <summary>
			/// Checks in order: the default layer cannot be renamed, the name cannot be empty, it
			/// must be a valid identifier, and it must not match another layer's name ignoring
			/// case.
			/// </summary>
			public string Name
			{
				get { return Component.Name; }
				set
				{
					if (IsDefaultLayer)
					{
						throw new System.Exception(CommonResources.DefaultLayerCanNotBeRenamed);
					}
					if (string.IsNullOrEmpty(value))
					{
						throw new System.Exception(CommonResources.LayerNameCanNotBeEmpty);
					}
					if (!Utils.IsValidCLRIdentifier(value))
					{
						throw new System.Exception(string.Format(CommonResources.ErrorInvalidReportItemName, value));
					}
					if (_parentCollection.Any(l => string.Equals(l.Component.Name, value, StringComparison.InvariantCultureIgnoreCase) && (!ReferenceEquals(l, this))))
					{
						throw new System.Exception(string.Format(CommonResources.ErrorDuplicateName, value));
					}
					// Items are moved to the new name while Component.Name still holds the old
					// one, because the lazy Where compares against it; renaming the layer first
					// would match no items.
					var report = Utils.GetReportFromServiceProvider(_parentCollection.Site);
					foreach (var item in GetReportItems(report).Where(i => string.Equals(i.LayerName, Component.Name, StringComparison.InvariantCultureIgnoreCase)))
					{
						item.LayerName = value;
					}
					var oldLayerName = Component.Name;
					Component.Name = value;

					// If the renamed layer was active, the active name follows it, so
					// UpdateActiveLayer does not fall back to the default layer.
					var reportDefinitionDesigner = Utils.GetReportDefinitionDesigner(report);
					var reportDesigner = (reportDefinitionDesigner != null) ? reportDefinitionDesigner.ReportDesigner : null;
					if (reportDesigner != null && string.Equals(reportDesigner.ActiveLayer, oldLayerName, StringComparison.InvariantCultureIgnoreCase))
					{
						reportDesigner.ActiveLayer = value;
					}
				}
			}

			[TypeConverter(typeof(DesignerTransparencyConverter))]
			public float DesignerTransparency
			{
				get { return Component.DesignerTransparency; }
				set
				{
					// Transparency must lie between 0 and 1 inclusive.
					if (value < 0 || value > 1)
					{
						throw new System.Exception(string.Format(CommonResources.ErrorInvalidTransparency, value));
					}
					Component.DesignerTransparency = value;
				}
			}

			/// <summary>
			/// Yields report items depth first: each item itself, then items inside nested
			/// containers, then items in custom data groupings. A null container ends that branch.
			/// </summary>
			private static IEnumerable<ReportItem> GetReportItems(IReportComponentContainer container)
			{
				if (container == null)
				{
					yield break;
				}
				foreach (var component in container.Components)
				{
					var reportItem = component as ReportItem;
					if (reportItem != null)
					{
						yield return reportItem;
					}
					var reportComponentContainer = component as IReportComponentContainer;
					foreach (var reportItem2 in GetReportItems(reportComponentContainer))
					{
						yield return reportItem2;
					}
					var customReportItem = component as CustomReportItem;
					foreach (var reportItem3 in GetCustomComponentReportItems(customReportItem))
					{
						yield return reportItem3;
					}
				}
			}

			/// <summary>
			/// The union of column and row groupings drops repeated grouping references before
			/// their items are flattened.
			/// </summary>
			private static IEnumerable<ReportItem> GetCustomComponentReportItems(CustomReportItem customReportItem)
			{
				var customData = customReportItem?.CustomData;
				if (customData == null)
				{
					yield break;
				}
				var items = customData
					.DataColumnGroupings.Cast<DataGrouping>()
					.Union(customData.DataRowGroupings.Cast<DataGrouping>())
					.SelectMany(x => x.ReportItems);
				foreach (var item in items)
				{
					yield return item;
				}
			}
		}
		#endregion
	}
}
