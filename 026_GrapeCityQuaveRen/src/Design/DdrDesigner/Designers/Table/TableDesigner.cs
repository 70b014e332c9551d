/*
 * Designs a table report item: it seeds a new table with one header, one detail and one footer row
 * plus three columns, and keeps column widths and row heights in step with a GridUI that draws the
 * grid and places items into cells. Initialize must run first, because it creates the GridUI,
 * registers the internal designer's cells property as a shadow property and subscribes to
 * selection and size changes. Dispose undoes those subscriptions. Adding, dropping and replacing
 * items all resolve to a grid cell rather than to a free position. MinimalSize and the
 * ComponentSize setter keep the table's size within limits that come from its cells and its
 * parent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Data;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.ComponentUpdate;
using GrapeCity.QuaveRen.Design.ReportsLibrary;
using GrapeCity.QuaveRen.Export.Xml.Section;
using GrapeCity.QuaveRen.PageReportModel;
using Table = GrapeCity.QuaveRen.PageReportModel.Table;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Table.SmartPanel;
using static GrapeCity.QuaveRen.Design.Resources.Ddr.Resources;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Table
{
	/// <summary>
	///   Table report item.
	/// </summary>
	[ToolboxItem(false)]
	public sealed partial class TableDesigner : ReportItemDesigner, IReportItemCompositeDesigner, IGridUIAdapter, IComponentUpdateProvider, IFixedSizeDesigner, IWizardProvider
	{
		/// <summary>
		/// This event occurs when a column is added to the <see cref="TableDesigner"/>.
		/// </summary>
		public event AddedColumnHandler OnAddedColumn;
		/// <summary>
		/// This event occurs when a column is removed from the <see cref="TableDesigner"/>.
		/// </summary>
		public event RemovedColumnHandler OnRemovedColumn;
		/// <summary>
		/// This event occurs when the <see cref="TableDesigner"/> is resized.
		/// </summary>
		public event ResizedTableHandler OnResized;

		/// <summary>
		/// Column widths as the grid adapter sees them; OnResized passes this list, not the new
		/// designer size, to its handlers.
		/// </summary>
		IList<Length> _columnWidths;
		/// <summary>
		/// Row heights across all sections; InitializeComponentDefaults reads its count to split
		/// the component height evenly among the rows.
		/// </summary>
		IList<Length> _rowHeights;
		/// <summary>
		/// Makes Dispose run its body once; later calls return at once.
		/// </summary>
		bool isDisposed;

		internal TableInternalDesigner InternalDesigner { get; private set; }
		internal IDesignerHost Host { get { return GetDesignerHost(); } }

		/// <summary>
		/// One array shared by every instance and handed out unchanged by StyleProperties.
		/// </summary>
		readonly static Styles[] StylesArray = new Styles[]
		{
			Styles.BackgroundColor, Styles.BackgroundImage, Styles.BorderColor, Styles.BorderStyle, Styles.BorderWidth,
			Styles.Font, Styles.Padding, Styles.Format, Styles.TextDecoration, Styles.TextAlign, Styles.VerticalAlign,
			Styles.Color, Styles.Direction, Styles.WritingMode, Styles.Language, Styles.UnicodeBiDi, Styles.Calendar,
			Styles.NumeralLanguage, Styles.NumeralVariant, Styles.StyleName
		};

		/// <summary>
		/// Created in Initialize and set to null in Dispose, so members that read it first check
		/// for null or assume an initialized, live designer.
		/// </summary>
		GridUI gridUI;
		/// <summary>
		/// Re-entrancy flag for ControlGlyph: while the GridUI builds its glyph, a nested get
		/// returns null instead of recursing.
		/// </summary>
		bool initializingDefaultGlyph;

		/// <summary>
		/// Number of columns that InitializeComponentDefaults adds to a new table.
		/// </summary>
		const int defaultColumns = 3;
		CoreNotificationService notificationService;
		Size _actualComponentSize;
		/// <summary>
		/// MinimalSize builds this and tableRows on demand when either is still null.
		/// </summary>
		internal TableColumn[] tableColumns;
		internal TableRow[] tableRows;
		IDictionary rowHeaderImages;
		TableCells cells;
		ComponentUpdate _componentUpdate;

		/// <summary>
		/// Registers the culture's default table width and height as the preferred size for this
		/// designer type; the null-conditional call skips this when the culture service is not
		/// registered.
		/// </summary>
		static TableDesigner()
		{
			var cultureSvc = GlobalServices.Instance.GetService(typeof(DesignerCultureService)) as DesignerCultureService;
			cultureSvc?.AddPreferableComponentSize(typeof(TableDesigner), new DesignSize(cultureSvc.TableDefaultWidth, cultureSvc.TableDefaultHeight));
		}

		#region IFixedSizeDesigner Members
		/// <summary>
		/// Null until Initialize has created the GridUI, and again after Dispose.
		/// </summary>
		FixedSizeGlyph IFixedSizeDesigner.FixedSizeGlyph
		{
			get
			{
				if (gridUI == null)
				{
					return null;
				}
				return gridUI.FixedSizeGlyph;
			}
		}

		DesignPoint IFixedSizeDesigner.CurrentLocation => base.CurrentLocation;
		#endregion

		#region Wizard Provider
		/// <summary>
		/// Returns the current target for Mini Tool Bar wizard.
		/// </summary>
		private SmartPanelPage SmartPanelTarget { get; set; }

		/// <summary>
		/// Gets or sets index of the table group which is currently selected
		/// </summary>
		internal int SelectedGroupIndex { get; set; }

		/// <summary>
		///   Factory method to create the <see cref = "IWizardNavigator" />.
		/// </summary>
		/// <returns>A new instance of wizard navigator.</returns>
		public IWizardNavigator CreateWizard()
		{
			// Only the three listed pages get their own builder; any other value falls back to the
			// main smart panel.
			switch (SmartPanelTarget)
			{
				case SmartPanelPage.TableGroups:
					// The groups page opens on the group at SelectedGroupIndex.
					return TableSmartPanelBuilder.BuildTableGroupsSmartPanel(this, SelectedGroupIndex);
				case SmartPanelPage.DetailGroup:
					return TableSmartPanelBuilder.BuildDetailGroupSmartPanel(this);
				case SmartPanelPage.Filters:
					return TableSmartPanelBuilder.BuildFiltersSmartPanel(this);
				default:
					return TableSmartPanelBuilder.BuildMainSmartPanel(this);
			}
		}
		#endregion

		#region IReportItemCompositeDesigner Members
		internal PageReportModel.Table ReportItem
		{
			get
			{
				return base.ReportItem as PageReportModel.Table;
			}
		}
		#endregion

		/// <summary>
		/// Returns null, with a trace message, before the GridUI exists, and also while a glyph
		/// request is already under way.
		/// </summary>
		public override Glyph ControlGlyph
		{
			get
			{
				if (gridUI == null)
				{
					Trace.TraceError("Attempt to get ControlGlyph before gridUI has been initialized");
					return null;
				}
				if (initializingDefaultGlyph)
				{
					return null;
				}
				initializingDefaultGlyph = true;
				try
				{
					return gridUI.ControlGlyph;
				}
				finally
				{
					// Resetting the flag in finally keeps a failed glyph build from blocking every
					// later request.
					initializingDefaultGlyph = false;
				}
			}
		}

		#region ReportAgent
		/// <summary>
		/// Unlike ControlGlyph, this has no null check and no re-entrancy guard, so it needs a live
		/// GridUI.
		/// </summary>
		internal Glyph GetControlGlyph()
		{
			return gridUI.GetControlGlyph();
		}
		#endregion

		/// <summary>
		/// Sums, over all columns, the largest minimal width of the cells that start in each
		/// column, and does the same over rows for the height. A column whose largest minimum is
		/// zero counts as the grid's minimal cell width. Example: cells in column 0 need 720 and
		/// 1440 twips and the cells in column 1 need 0, so the width is 1440 plus the minimal cell
		/// width. A spanning cell counts only toward its first column or row.
		/// </summary>
		protected internal override DesignSize MinimalSize
		{
			get
			{
				if (tableColumns == null || tableRows == null)
				{
					InitializeColumnsAndRows(false, false);
				}
				var table = this;
				var requiredWidth = (from cell in ((IGridUIAdapter)table).Cells
									 group cell by cell.FirstColumn into g
									 select g.Max(x => x.Designer.MinimalSize.Width.ToTwips()) into x
									 select x == 0 ? DesignerCultureService.GridUIMinCellSize.Width.ToTwips() : x).Sum();

				var requiredHeight = (from cell in ((IGridUIAdapter)table).Cells
									  group cell by cell.FirstRow into g
									  select g.Max(x => x.Designer.MinimalSize.Height.ToTwips()) into x
									  select x == 0 ? DesignerCultureService.GridUIMinCellSize.Height.ToTwips() : x).Sum();
				// Both results go back into the unit of the minimal cell height, whatever the
				// component's own unit.
				var uiMeasure = DesignerCultureService.GridUIMinCellSize.Height.OriginalUnit;
				var designSize = new DesignSize(Length.FromTwips(requiredWidth, uiMeasure),
					Length.FromTwips(requiredHeight, uiMeasure));
				// Inside a parent, the result is clamped to the parent's maximal size.
				if (Parent == null)
					return designSize;
				return Utils.RestrictAtMaxSize(designSize, Parent.MaximalSize);
			}
		}

		/// <summary>
		/// Builds the default model and then sizes it. Columns share ComponentWidth and rows share
		/// ComponentHeight evenly: a 4320-twip-wide table gives three columns of 1440 twips each,
		/// and a height of 2160 twips over three rows gives 720 twips each.
		/// </summary>
		public override void InitializeComponentDefaults()
		{
			base.InitializeComponentDefaults();
			ReportItem.Header = new PageReportModel.Header();
			ReportItem.Header.TableRows.Add(CreateDefaultRow());

			ReportItem.Details = new PageReportModel.Details();
			ReportItem.Details.TableRows.Add(CreateDefaultRow());

			ReportItem.Footer = new PageReportModel.Footer();
			ReportItem.Footer.TableRows.Add(CreateDefaultRow());
			for (int i = 0; i < defaultColumns; i++)
			{
				ReportItem.TableColumns.Add(new PageReportModel.TableColumn());
			}
			// The adapter must be built before _rowHeights is read below.
			InitializeGridAdapter();
			// With zero width, the new columns and rows keep their default sizes and the adapter
			// is not refreshed again.
			if (ComponentWidth.IsZero)
			{
				return;
			}
			var columnWidth = ComponentWidth.ToTwips() / ReportItem.TableColumns.Count;
			foreach (var column in ReportItem.TableColumns)
			{
				column.Width = Length.FromTwips(columnWidth, ComponentWidth.OriginalUnit);
			}
			if (_rowHeights.Count != 0)
			{
				var rowHeight = ComponentHeight.ToTwips() / _rowHeights.Count;
				var newRowHeight = Length.FromTwips(rowHeight, ComponentHeight.OriginalUnit);
				// Only the first row of each section is resized, matching the single row created
				// above.
				ReportItem.Header.TableRows[0].Height = newRowHeight;
				ReportItem.Details.TableRows[0].Height = newRowHeight;
				ReportItem.Footer.TableRows[0].Height = newRowHeight;
			}

			// Refreshes the adapter so the grid picks up the new widths and heights.
			UpdateGridAdapter(false);
		}

		protected override void OnComponentChanged(object sender, ComponentChangedEventArgs e)
		{
			// Only changes to this table's own component, on members that Utils.GetSynchSize
			// selects, trigger a grid refresh; the fixed-size area is invalidated for every
			// change.
			if (e != null && e.Component == Component && Utils.GetSynchSize(e.Member))
			{
				UpdateGridAdapter(false);
			}
			InvalidateFixedSizeArea(e, Component);
			base.OnComponentChanged(sender, e);
		}

		void StartTransaction()
		{
			StartTableTransaction();
		}

		/// <summary>
		/// Starts transaction for changes to <see cref="ReportItem"/>.
		/// </summary>
		internal void StartTableTransaction()
		{
			// Uses complete serialization so the whole table is captured for the transaction.
			StartTransaction(TransactionOption.CompleteSerialization);
		}

		/// <summary>
		/// Forwards container initialization to the GridUI once the control glyph exists; before
		/// Initialize there is nothing to notify.
		/// </summary>
		internal override void OnControlGlyphInitialized()
		{
			if (gridUI != null)
			{
				gridUI.OnContainerInitialized();
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="TableDesigner"/> class with default settings.
		/// </summary>
		public TableDesigner()
		{
			// Shadow proxies are set up at construction, ahead of Initialize, which adds the cells
			// shadow property.
			AddShadowProxies();
		}

		/// <summary>
		/// Needs a sited component: the site supplies the accessible name and the notification
		/// service. base.Initialize must come first, because ReportItem is read from it.
		/// </summary>
		public override void Initialize(IComponent component)
		{
			base.Initialize(component);
			AccessibleName = component.Site.Name;
			var datasetParametersDesigner = new DatasetParametersDesigner<GrapeCity.QuaveRen.PageReportModel.Table>(ReportItem);
			GrabProperties(datasetParametersDesigner);
			InternalDesigner = new TableInternalDesigner(ReportItem);
			var cellsProperty = InternalDesigner.CellsProperty;
			ShadowProperties[cellsProperty.Name] = cellsProperty;
			// subscribing to core service to proper update of the grid after changing selection
			notificationService = component.Site.GetService(typeof(CoreNotificationService)) as CoreNotificationService;
			if (notificationService != null)
			{
				notificationService.SelectionChanged += SelectionChangedCallback;
			}
			ActionLists.Add(new TableActionList(this));
			gridUI = new GridUI(this);
			SizeChanged += DesignerSizeChangedHandler;
		}

		private void DesignerSizeChangedHandler(object sender, EventArgs e)
		{
			OnResized?.Invoke(_columnWidths);
		}

		/// <summary>
		/// Acts only while the table itself is selected. It then checks cell contents, then
		/// columns, then rows, and replaces the whole selection with any part that is also
		/// selected. After the first replacement, later checks see only that part, so the first
		/// match in this order stays selected.
		/// </summary>
		private void SelectionChangedCallback(object sender, EventArgs e)
		{
			var selectService = SelectionService;
			var adapter = (IGridUIAdapter)this;
			if (!selectService.GetComponentSelected(ReportItem))
			{
				return;
			}

			foreach (var cell in adapter.Cells)
			{
				var itemDesigner = cell.Designer.Component;
				if (selectService.GetComponentSelected(itemDesigner))
				{
					selectService.SetSelectedComponents(new object[] { itemDesigner });
				}
			}
			for (var i = 0; i < adapter.ColumnWidths.Count; i++)
			{
				var component = adapter.GetComponentForColumn(i);
				if (SelectionService.GetComponentSelected(component))
				{
					selectService.SetSelectedComponents(new object[] { component });
				}
			}

			for (var i = 0; i < adapter.RowHeights.Count; i++)
			{
				var component = adapter.GetComponentForRow(i);
				if (SelectionService.GetComponentSelected(component))
				{
					selectService.SetSelectedComponents(new object[] { component });
				}
			}
		}

		/// <summary>
		/// Columns, rows and cells are destroyed only on explicit disposal and only while the table
		/// is still sited. The event handlers are removed on both paths, and base.Dispose runs even
		/// if an earlier step throws.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (isDisposed)
			{
				return;
			}
			try
			{
				if (disposing)
				{
					if (gridUI != null)
					{
						gridUI.Dispose();
						gridUI = null;
					}
					if (rowHeaderImages != null)
						rowHeaderImages.Clear();
					if (ReportItem.Site != null)
					{
						DestroyColumns();
						DestroyRows();
						DestroyCells();
					}
				}
				if (notificationService != null)
				{
					notificationService.SelectionChanged -= SelectionChangedCallback;
				}
				SizeChanged -= DesignerSizeChangedHandler;
				isDisposed = true;
			}
			finally
			{
				base.Dispose(disposing);
			}
		}

		public override void CopyReportItemProperties(ReportItem fromItem)
		{
			var table = fromItem as PageReportModel.Table;
			if (ReportItem != null)
			{
			}
		}

		/// <summary>
		/// The drop location is ignored; the item goes into the cell that GetCellForItemAdding
		/// picks. The result is false when there is no such cell.
		/// </summary>
		bool IReportItemCompositeDesigner.Add(ReportItem reportItem, DesignPoint location)
		{
			var cell = GetCellForItemAdding();
			if (cell == null)
			{
				return false;
			}
			return gridUI.AssignReportItemToCell(reportItem, cell);
		}

		/// <summary>
		/// Returns null when no cell is available or when the GridUI cannot create an item of this
		/// type; otherwise the new item is placed in that cell and returned.
		/// </summary>
		public ReportItem Add(Type type)
		{
			var activeCell = GetCellForItemAdding();
			if (activeCell == null)
			{
				return null;
			}
			var newItem = gridUI.CreateCellItem(type, activeCell);
			if (newItem == null)
			{
				return null;
			}
			gridUI.AssignReportItemToCell(newItem, activeCell);
			return newItem;
		}

		/// <summary>
		/// The location and size are ignored; placement follows the cell rules of Add(Type).
		/// </summary>
		public ReportItem Add(Type type, DesignPoint location, DesignSize size)
		{
			return Add(type);
		}

		public bool Delete(ReportItem item)
		{
			return false;
		}

		public bool Contains(ReportItemDesigner itemDesigner)
		{
			return Controls.Contains(itemDesigner);
		}

		/// <summary>
		/// Checks run in a fixed order. Null data and data holding a content placeholder are
		/// rejected first. Report items are judged by their runtime type, types directly, and
		/// library items by themselves. Navigators are judged by category, and report data is
		/// always accepted. A glyph collection is accepted only if it holds exactly one glyph that
		/// has a component.
		/// </summary>
		public CompositionCapabilities CanAccept(object data)
		{
			if (data == null || Utils.DataContainsContentPlaceHolder(GetDesignerHost(), data))
			{
				return new CompositionCapabilities(false);
			}

			if (data is ReportItem)
			{
				return new CompositionCapabilities(CanAccept(data.GetType()));
			}

			var dataType = data as Type;
			if (dataType != null)
			{
				return new CompositionCapabilities(CanAccept(dataType));
			}

			if (data is PageReportItem)
			{
				return new CompositionCapabilities(CanAccept(data as PageReportItem));
			}

			var navigator = data as DataObjectNavigator;
			if (navigator != null)
			{
				if (navigator.ObjectCategory == DataObjectNavigator.Category.ReportsLibraryReportItem)
				{
					var reportItem = (PageReportItem)navigator.SerializedData;
					return new CompositionCapabilities(CanAccept(reportItem));
				}
				if (navigator.ObjectCategory == DataObjectNavigator.Category.ReportData)
				{
					return new CompositionCapabilities(true);
				}
				if (navigator.ObjectCategory == DataObjectNavigator.Category.ReportItem)
				{
					return new CompositionCapabilities(CanAccept(navigator.ObjectType));
				}
				var glyphs = navigator.GetObject() as GlyphCollection;
				if (glyphs != null)
				{
					if (glyphs.Count > 1 || glyphs[0] == null || glyphs[0].Component == null)
					{
						return new CompositionCapabilities(false);
					}
					return new CompositionCapabilities(CanAccept(glyphs[0].Component.GetType()));
				}
			}

			return new CompositionCapabilities(false);
		}

		/// <summary>
		/// Determines whether a data can be placed at the given point of the component.
		/// </summary>
		/// <param name="point">The point to test.</param>
		/// <param name="data">Data that can be placed on the component.</param>
		/// <returns>A value indicating whether the data can be accepted by the component.</returns>
		public CompositionCapabilities CanAccept(System.Drawing.Point point, object data)
		{
			// The data must pass the general check before the GridUI tests the specific point.
			return CanAccept(data) ? new CompositionCapabilities(gridUI.CanAccept(point, data)) : new CompositionCapabilities(false);
		}

		public void ValidateBounds()
		{
		}

		public void SetBounds(DesignPoint location, DesignSize size)
		{
		}

		public void NotifyChildBoundsUpdate(ReportItem childItem, DesignPoint location, DesignSize size)
		{
			SetBounds(location, size);
		}

		public bool TransferItems(ReportItemCollection reportItems, Point offset, bool move)
		{
			return false;
		}

		public Point GetDesignerPosition(ReportItem item, out Point containerOffset)
		{
			containerOffset = Point.Empty;
			return Point.Empty;
		}

		public Point GetComponentPosition(ReportItem item, out Point containerOffset)
		{
			containerOffset = Point.Empty;
			return Point.Empty;
		}

		public void RePositionInContainer(ReportItem item, bool updateLocation, bool updateSize) { }

		/// <summary>
		/// The new instance takes the old item's cell, and the grid is then reset. A null old item
		/// is logged and ignored, and an item found in no cell is ignored without a message.
		/// </summary>
		public void ReplaceItem(ReportItem oldInstance, ReportItem newInstance)
		{
			if (oldInstance == null)
			{
				Trace.TraceError("ReplaceItem: Invalid report item to replace, ignoring");
				return;
			}
			var cell = gridUI.GetIemCell(oldInstance);
			if (cell == null)
			{
				return;
			}
			((IGridUIAdapter)this).AssignReportItemToCell(newInstance, cell);
			gridUI.Reset(false);
		}

		/// <summary>
		/// Gets the style properties supported by the container.
		/// </summary>
		/// <value>Array of style properties' types.</value>
		public override Styles[] StyleProperties
		{
			get
			{
				return StylesArray;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the Footer should always 
		/// be rendered at the bottom of every page on which the list is displayed.
		/// </summary>
		[ShadowProperty(ResourceKey.PropertyRepeatFooterOnNewPage, ResourceKey.PropertyRepeatFooterOnNewPageDescription)]
		[Category("Layout")]
		internal bool RepeatFooterOnNewPage
		{
			// Reads false when there is no Footer, but the setter needs a Footer to exist.
			get { return ReportItem.Footer != null && ReportItem.Footer.RepeatOnNewPage; }
			set { ReportItem.Footer.RepeatOnNewPage = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether the Header should
		/// be rendered at the top of every section.
		/// </summary>
		[Category("Layout")]
		[ShadowProperty(ResourceKey.PropertyRepeatHeaderOnNewPage, ResourceKey.PropertyRepeatHeaderOnNewPageDescription)]
		internal bool RepeatHeaderOnNewPage
		{
			// Reads false when there is no Header, but the setter needs a Header to exist.
			get { return ReportItem.Header != null && ReportItem.Header.RepeatOnNewPage; }
			set { ReportItem.Header.RepeatOnNewPage = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether a page break should
		/// be inserted when the grid is rendered on a section.
		/// </summary>
		[ShadowProperty(ResourceKey.PropertyNewSection, ResourceKey.PropertyNewSectionDescription)]
		[LocalizedCategory("Layout")]
		internal bool NewSection
		{
			get { return ReportItem.NewSection; }
			set { ReportItem.NewSection = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether the Footer should 
		/// always travel with the last details section on a page.
		/// </summary>
		[LocalizedCategory("Layout")]
		[ShadowProperty(ResourceKey.PropertyPreventOrphanedFooter, ResourceKey.PropertyPreventOrphanedFooterDescription)]
		internal bool PreventOrphanedFooter
		{
			get { return ReportItem.PreventOrphanedFooter; }
			set { ReportItem.PreventOrphanedFooter = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether the grid is filled with the 
		/// data.
		/// </summary>
		[FplOnly]
		[LocalizedCategory("Layout")]
		[ShadowProperty(ResourceKey.PropertyRepeatToFill, ResourceKey.PropertyRepeatToFillTableDescription)]
		bool RepeatToFill
		{
			get { return ReportItem.RepeatToFill; }
			set { ReportItem.RepeatToFill = value; }
		}

		/// <summary>
		/// Gets or sets the size of the designer, including the caption and borders.
		/// </summary>
		/// <remarks>Modifies the width and height of the list.</remarks>
		[RefreshProperties(RefreshProperties.All)]
		[LocalizedCategory("Layout")]
		[DisplayName("Size")]
		[ShadowProperty(ResourceKey.PropertySize, ResourceKey.PropertySizeDescription, true)]
		protected override DesignSize ComponentSize
		{
			get
			{
				return base.ComponentSize;
			}
			set
			{
				// The size is clamped first, and the fixed size is recomputed from the current
				// fixed width and height and the clamped size. Outside an undo it goes through the
				// shadow property "FixedSize"; while an undo is replaying it is assigned directly.
				// The base size is set last.
				value = RestrictToMinMaxSize(value);
				var newFixedSize = UpdateFixedSize(new DesignSize(ReportItem.FixedWidth, ReportItem.FixedHeight), value);
				if (!UndoService.UndoInProgress)
				{
					SetShadowProperty("FixedSize", newFixedSize);
				}
				else
				{
					FixedSize = newFixedSize;
				}
				base.ComponentSize = value;
			}
		}

		[FplOnly]
		[LocalizedCategory("Layout")]
		[ShadowProperty(ResourceKey.PropertyFixedSize, ResourceKey.PropertyFixedSizeDescription)]
		DesignSize FixedSize
		{
			get { return GetComponentFixedSize(ReportItem.FixedWidth, ReportItem.FixedHeight); }
			set
			{
				// The restricted value is written to both fixed dimensions of the model.
				value = RestrictFixedSize(value);
				ReportItem.FixedWidth = value.Width;
				ReportItem.FixedHeight = value.Height;
			}
		}

		/// <summary>
		/// Gets or sets the overflow report item name.
		/// </summary>
		[FplOnly]
		[Category("Data")]
		[ShadowProperty(ResourceKey.PropertyOverflowName, ResourceKey.PropertyOverflowNameDescription)]
		string OverflowName { get { return ReportItem.OverflowName; } set { ReportItem.OverflowName = value; } }
	}
}
