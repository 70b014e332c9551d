/*
 * Design-time support for a List report item. Initialize registers the action list, creates a
 * fixed-size glyph and subscribes to selection changes, so the glyph is shown only while the list
 * is the sole selection. Shadow properties expose List settings in the property grid, and the
 * ComponentSize setter keeps the item's fixed size in step with its size. The smart-panel command
 * handler sets _smartPanelTarget, shows the designer action UI and then resets the target to
 * HomePage. CreateWizard reads that field to choose between the home wizard and the filters
 * wizard.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Linq;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.Actions;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using static GrapeCity.QuaveRen.Design.Resources.Ddr.Resources;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.SmartPanelUITypeEditors;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.Resources;
using DesignerActionItemCollection = GrapeCity.QuaveRen.Design.DdrDesigner.Actions.DesignerActionItemCollection;
using DesignerActionHeaderItem = GrapeCity.QuaveRen.Design.DdrDesigner.Actions.DesignerActionHeaderItem;
using DesignerActionPropertyItem = GrapeCity.QuaveRen.Design.DdrDesigner.Actions.DesignerActionPropertyItem;
using DesignerActionUIService = GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUIService;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
	/// <summary>
	/// Designer for <see cref="PageReportModel.List"/>.
	/// </summary>
	[ToolboxItem(false)]
	public sealed class ListDesigner : ReportItemContainerDesigner, IFixedSizeDesigner, IWizardProvider
	{
		/// <summary>
		/// Starts as HomePage, the enum's first value. It moves to FiltersPage only for the span of
		/// OnReportProperties.
		/// </summary>
		private SmartPanelPage _smartPanelTarget;

		void SetSmartPanelTarget(SmartPanelPage smartPanelTarget)
		{
			_smartPanelTarget = smartPanelTarget;
		}

		/// <summary>
		/// Returns null for any target value other than the two pages handled below.
		/// </summary>
		public IWizardNavigator CreateWizard()
		{
			switch (_smartPanelTarget)
			{
				case SmartPanelPage.HomePage:
					return ListWizard.CreateHomePageWizard(this);
				case SmartPanelPage.FiltersPage:
					return ListWizard.CreateFiltersPageWizard(this);
				default:
					return null;
			}
		}

		FixedSizeGlyph IFixedSizeDesigner.FixedSizeGlyph
		{
			get { return _fixedSizeGlyph; }
		}

		/// <inheritdoc />
		DesignPoint IFixedSizeDesigner.CurrentLocation
		{
			get { return CurrentLocation; }
		}

		public IDesignerHost Host
		{
			get { return GetDesignerHost(); }
		}

		/// <summary>
		/// Creates a new list designer instance.
		/// </summary>
		public ListDesigner()
		{
			AddShadowProxies();
		}

		/// <summary>
		/// Sets <see cref="ShadowProperty{T}"/> value for <see cref="ReportItem.Width"/>
		/// </summary>
		/// <param name="width">New width value.</param>
		internal void SetWidth(Length width)
		{
			// Writes through the ComponentSize shadow property by name and keeps the current
			// height. SetHeight does the same and keeps the current width.
			SetShadowProperty("ComponentSize", new DesignSize(width, ComponentHeight));
		}

		/// <summary>
		/// Sets <see cref="ShadowProperty{T}"/> value for <see cref="PageReportModel.ReportItem.Height"/>
		/// </summary>
		/// <param name="height">New height value.</param>
		internal void SetHeight(Length height)
		{
			SetShadowProperty("ComponentSize", new DesignSize(ComponentWidth, height));
		}

		private FixedSizeGlyph _fixedSizeGlyph;
		private bool _disposed;
		
		/// <inheritdoc />
		protected override void Dispose(bool disposing)
		{
			// A second Dispose call returns here without calling base.Dispose again.
			if (_disposed)
			{
				return;
			}
			try
			{
				// The selection handler and the fixed-size glyph are detached only when disposing
				// and when Utils.IsFplReport accepts the component.
				if (disposing && Utils.IsFplReport(Component))
				{
					NotificationService.SelectionChanged -= SelectionChangedHandler;
					BehaviorService.RemoveGlyph(_fixedSizeGlyph);
				}
				// _disposed is set only if the detach steps did not throw. The finally block still
				// runs base.Dispose in either case.
				_disposed = true;
			}
			finally
			{
				base.Dispose(disposing);
			}
		}

		/// <summary>
		/// Hides the base property with an as-cast, so it is null when the component is not a List.
		/// </summary>
		internal List ReportItem
		{
			get { return base.ReportItem as List; }
		}

		/// <inheritdoc />
		public override void Initialize(IComponent component)
		{
			base.Initialize(component);
			// Reads Site.Name, so the component must already be sited when Initialize runs.
			AccessibleName = component.Site.Name;
			var datasetParametersDesigner = new DatasetParametersDesigner<List>(ReportItem);
			GrabProperties(datasetParametersDesigner);
			ActionLists.Add(new ListActionList(this));
			// The glyph exists before the selection handler is attached, so the handler never
			// works with a null glyph.
			_fixedSizeGlyph = new FixedSizeGlyph(BehaviorService, this,
				FixedSizeGlyphBehavior.AdjustWidthAndHeight);
			NotificationService.SelectionChanged += SelectionChangedHandler;
		}

		private void SelectionChangedHandler(object sender, EventArgs e)
		{
			// For example, if this list and a textbox are both selected, SelectionCount is 2 and
			// the glyph is removed. Invalidate repaints in both branches.
			if (IsComponentSelected && SelectionService.SelectionCount == 1)
			{
				BehaviorService.AddToDefaultAdorner(_fixedSizeGlyph);
			}
			else
			{
				BehaviorService.RemoveGlyph(_fixedSizeGlyph);
			}
			BehaviorService.Invalidate();
		}

		private ListBodyGlyph _controlGlyph;

		/// <inheritdoc />
		public override Glyph ControlGlyph
		{
			get
			{
				// The glyph is created once on first access and added to the default adorner only
				// at that time.
				if (_controlGlyph != null)
				{
					return _controlGlyph;
				}
				_controlGlyph = new ListBodyGlyph(this);
				BehaviorService.AddToDefaultAdorner(_controlGlyph);
				return _controlGlyph;
			}
		}

		/// <summary>
		/// Returns the UI Context for the container designer
		/// </summary>
		public Guid GetUIContext()
		{
			return CommandConstants.ListUIContext;
		}

		/// <inheritdoc/>
		public override void CopyReportItemProperties(ReportItem fromItem)
		{
			// Does nothing unless both this item and fromItem are Lists.
			List list = fromItem as List;
			if (ReportItem == null || list == null)
			{
				return;
			}
			ReportItem.DataInstanceElementOutput = list.DataInstanceElementOutput;
			ReportItem.DataInstanceName = list.DataInstanceName;
			// Filters and Sorting are appended with AddRange, so entries already on this item
			// remain. The other properties are overwritten by assignment.
			ReportItem.Filters.AddRange(list.Filters);
			ReportItem.DataSetName = list.DataSetName;
			ReportItem.Grouping = list.Grouping;
			ReportItem.Sorting.AddRange(list.Sorting);
			ReportItem.KeepTogether = list.KeepTogether;
			ReportItem.NoRows = list.NoRows;
			ReportItem.PageBreakAtEnd = list.PageBreakAtEnd;
			ReportItem.PageBreakAtStart = list.PageBreakAtStart;
		}
		
		/// <inheritdoc/>
		protected override bool IsApplicable(string propertyName)
		{
			// RepeatWith is hidden for lists, whatever the base class decides.
			if (propertyName == "RepeatWith")
			{
				return false;
			}
			return base.IsApplicable(propertyName);
		}

		/// <inheritdoc />
		public override CompositionCapabilities CanAccept(object data)
		{
			// Rejects any drop whose data contains a content placeholder before the base rules are
			// checked.
			if (Utils.DataContainsContentPlaceHolder(GetDesignerHost(), data))
			{
				return new CompositionCapabilities(false);
			}
			return base.CanAccept(data);
		}

		/// <summary>
		/// See <see cref="ReportComponentDesigner.CanAcceptType"/> for details.
		/// </summary>
		/// <param name="typeName">Type name.</param>
		/// <returns>True if hosted type is acceptable, false otherwise.</returns>
		internal override bool CanAcceptType(string typeName)
		{
			// Only TableOfContents is refused, matched by type name. Every other type name is
			// accepted.
			return typeName != typeof(TableOfContents).Name;
		}

		/// <summary>
		/// Recreates each child component of <see cref="ContainerReportItem"/> with new names.
		/// </summary>
		public void ReinitializeReportItems()
		{
			// For each child, the existing design-time registration is destroyed, the child is
			// added back to the host container under its current name, re-sited, re-parented to
			// this list, and its TypeDescriptor cache is refreshed.
			foreach (var reportItem in ReportItem.ReportItems)
			{
				Utils.DestroyRecursively(Host, reportItem, null, true);
				Host.Container.Add(reportItem, reportItem.Name);
				Utils.SiteReportComponent(Host, reportItem);
				reportItem.Parent = ReportItem;
				TypeDescriptor.Refresh(reportItem);
			}
		}

		/// <inheritdoc />
		protected override void OnComponentChanged(object sender, ComponentChangedEventArgs e)
		{
			// The fixed-size area is invalidated before base change handling runs.
			InvalidateFixedSizeArea(e, Component);
			base.OnComponentChanged(sender, e);
		}

		/// <summary>
		/// Gets styles array.
		/// </summary>
		public override Styles[] StyleProperties
		{
			get { return StylesArray; }
		}

		/// <summary>
		/// One static array is shared by every ListDesigner, and StyleProperties returns that same
		/// instance each time.
		/// </summary>
		private static readonly Styles[] StylesArray = new[]
		{
			Styles.BackgroundColor,
			Styles.BackgroundImage,
			Styles.BorderColor,
			Styles.BorderStyle,
			Styles.BorderWidth,
			Styles.Color,
			Styles.Font,
			Styles.Format,
			Styles.Padding,
			Styles.TextAlign,
			Styles.TextDecoration,
			Styles.VerticalAlign,
			Styles.Calendar,
			Styles.Direction,
			Styles.Language,
			Styles.NumeralLanguage,
			Styles.NumeralVariant,
			Styles.UnicodeBiDi,
			Styles.WritingMode,
			Styles.StyleName,
		};

		internal sealed class ListBodyGlyph : ContainerReportItemBodyGlyph
		{
			private readonly ListDesigner _designer;
			public ListBodyGlyph(ListDesigner designer) : base(designer)
			{
				_designer = designer;
			}
			public override Guid UIContext
			{
				get { return _designer.GetUIContext(); }
			}
			public override Rectangle ClipBounds
			{
				get
				{
					// Widens the clip by one pixel on the right and bottom. For example, control
					// bounds of 100 by 40 give a clip of 101 by 41.
					var bounds = ControlBounds;
					bounds.Width += 1;
					bounds.Height += 1;
					return bounds;
				}
			}

			public override Rectangle Bounds
			{
				get
				{
					// When a fixed-size glyph exists, the glyph's bounds are the fixed-size area.
					// ControlBounds still returns base.Bounds, so ClipBounds follows the item's
					// own area.
					if (_designer != null && _designer._fixedSizeGlyph != null)
					{
						return _designer._fixedSizeGlyph.GetFixedSizeBounds();
					}
					return base.Bounds;
				}
			}

			protected internal override Rectangle ControlBounds
			{
				get { return base.Bounds; }
			}

			public override void Paint(PaintEventArgs pe)
			{
				if (_designer._fixedSizeGlyph != null)
				{
					// The fixed-size frame is drawn first, so the base painting draws over it.
					_designer._fixedSizeGlyph.RenderFixedSizeFrame(pe.Graphics);
				}
				base.Paint(pe);
			}
		}

		#region Shadow properties

		/// <summary>
		/// Gets or sets value indicating whether new pages should be started before processing this item.
		/// </summary>
		[ShadowProperty(ResourceKey.PropertyNewSection, ResourceKey.PropertyNewSectionDescription)]
		[LocalizedCategory("Layout")]
		internal bool NewSection
		{
			get { return ReportItem.NewSection; }
			set { ReportItem.NewSection = value; }
		}

		[ShadowProperty(ResourceKey.PropertySize, ResourceKey.PropertySizeDescription, true)]
		[DisplayName("Size")]
		[LocalizedCategory("Layout")]
		[RefreshProperties(RefreshProperties.All)]
		protected override DesignSize ComponentSize
		{
			get { return base.ComponentSize; }
			set
			{
				// The new size is clamped first. The fixed size is then recomputed from the
				// current FixedWidth and FixedHeight and the clamped size, and it is stored before
				// base.ComponentSize changes.
				value = RestrictToMinMaxSize(value); 
				var fixedSize = UpdateFixedSize(new DesignSize(ReportItem.FixedWidth, ReportItem.FixedHeight), value);
				// Outside undo the fixed size goes through the FixedSize shadow property. While
				// undo is in progress it is assigned directly to the FixedSize property.
				if (!UndoService.UndoInProgress)
				{
					SetShadowProperty("FixedSize", fixedSize);
				}
				else
				{
					FixedSize = fixedSize;
				}
				base.ComponentSize = value;
			}
		}

		/// <summary>
		/// Gets or sets the size of the report item.
		/// </summary>
		[LocalizedCategory("Layout")]
		[FplOnly]
		[ShadowProperty(ResourceKey.PropertyFixedSize, ResourceKey.PropertyFixedSizeDescription)]
		private DesignSize FixedSize
		{
			get { return GetComponentFixedSize(ReportItem.FixedWidth, ReportItem.FixedHeight); }
			set
			{
				// The value is restricted before both model dimensions are written, so FixedWidth
				// and FixedHeight always receive the restricted pair.
				value = RestrictFixedSize(value);
				ReportItem.FixedWidth = value.Width;
				ReportItem.FixedHeight = value.Height;
			}
		}

		/// <summary>
		/// Gets or sets the name of the overflow.
		/// </summary>
		[ShadowProperty(ResourceKey.PropertyOverflowName, ResourceKey.PropertyOverflowNameDescription)]
		[Category("Data")]
		[FplOnly]
		private string OverflowName
		{
			get { return ReportItem.OverflowName; }
			set { ReportItem.OverflowName = value; }
		}

		private void AddShadowProxies()
		{
			// A fresh List serves as the template for the proxied properties. Filters starts as a
			// new List<Filter> copied from that template.
			var shadowItem = new List();
			Filters = shadowItem.Filters.ToList();
			this.AddProperty(shadowItem, x => x.KeepTogether,
				 Categories.Layout, new DescriptionAttribute(CommonResources.PropertyKeepTogetherDescription),
				 new DisplayNameAttribute(CommonResources.PropertyKeepTogether));
			this.AddProperty(shadowItem, x => x.PageBreakAtStart,
				 Categories.Layout,
				 new DescriptionAttribute(CommonResources.PropertyPageBreakAtGroupStartDescription),
				 new DisplayNameAttribute(CommonResources.PropertyPageBreakAtGroupStart));
			this.AddProperty(shadowItem, x => x.PageBreakAtEnd,
				 Categories.Layout, new DescriptionAttribute(CommonResources.PropertyPageBreakAtGroupEndDescription),
				 new DisplayNameAttribute(CommonResources.PropertyPageBreakAtGroupEnd));
			this.AddProperty(shadowItem, x => x.NoRows,
				 Categories.Data, new DescriptionAttribute(CommonResources.PropertyNoRowsDescription),
				 new DisplayNameAttribute(CommonResources.PropertyNoRows));
			// Unlike the other entries, Filters is proxied on the designer itself and edited with
			// the filters UI type editor.
			this.AddProperty(this, x => x.Filters,
				Categories.Data, new EditorAttribute(typeof(FiltersUiTypeEditor<ReportItem>), typeof(UITypeEditor)),
				 new DescriptionAttribute(CommonResources.PropertyFiltersDescription),
				 new DisplayNameAttribute(CommonResources.PropertyFilters));
			this.AddProperty(shadowItem, x => x.DataSetName,
				 Categories.Data, new DescriptionAttribute(CommonResources.PropertyDataSetNameDescription),
				 new DisplayNameAttribute(CommonResources.PropertyDataSetName));
			this.AddProperty(shadowItem, x => x.DataInstanceName,
				Categories.Data, new DescriptionAttribute(CommonResources.PropertyDataInstanceNameDescription),
				 new DisplayNameAttribute(CommonResources.PropertyDataInstanceName));
			this.AddProperty(shadowItem, x => x.DataInstanceElementOutput,
				Categories.Data,
				new DescriptionAttribute(CommonResources.PropertyDataInstanceElementOutputDescription),
				 new DisplayNameAttribute(CommonResources.PropertyDataInstanceElementOutput));
			// Grouping is registered but hidden from the property grid by BrowsableAttribute.No.
			this.AddProperty(shadowItem, x => x.Grouping,
				Categories.Data,
				BrowsableAttribute.No,
				new DescriptionAttribute(CommonResources.PropertyGroupingDescription),
				 new DisplayNameAttribute(CommonResources.PropertyGrouping));
			// ConsumeWhiteSpace carries CplOnlyAttribute.
			this.AddProperty(shadowItem, x => x.ConsumeWhiteSpace,
				Categories.Appearance,
				new DescriptionAttribute(CommonResources.PropertyConsumeWhiteSpaceDescription),
				 new DisplayNameAttribute(CommonResources.PropertyConsumeWhiteSpace),
				new CplOnlyAttribute());
		}

		/// <summary>
		/// Gets the filters shown in the property grid.
		/// </summary>
		public List<Filter> Filters { get; private set; }

		internal override bool IsTransparent
		{
			get { return IsTransparentItem(); }
		}

		internal override bool IsTransparentParent
		{
			get { return IsParentsTransparent(); }
		}

		private sealed class ListActionList : ContainerActionList
		{
			private readonly List list;

			private readonly ListDesigner designer;

			public ListActionList(ListDesigner designer) : base(designer)
			{
				// A null designer leaves both fields null without throwing. A designer whose item
				// is not a List throws ArgumentException.
				if (designer == null)
				{
					return;
				}
				this.designer = designer;
				list = designer.ReportItem;
				if (list == null)
				{
					throw new ArgumentException("designer");
				}
			}

			/// <summary>
			/// Provides the smart-panel items sorted according to the order of the name property.
			/// </summary>
			public override DesignerActionItemCollection GetSortedActionItems()
			{
				// The Appearance and Data headers come first, ahead of the property and command
				// items.
				var items = new DesignerActionItemCollection
				{
					new DesignerActionHeaderItem("Appearance"),
					new DesignerActionHeaderItem("Data"),
				};
				foreach (PropertyDescriptor propertyDescriptor in designer.ShadowProperties.PropertyDescriptors)
				{
					if (IsDesignerProperty(propertyDescriptor, typeof(List)))
					{
						// Each item is bound to the designer when its descriptor's ComponentType
						// is ListDesigner, and to the List otherwise.
						items.Add(new DesignerActionPropertyItem(propertyDescriptor, propertyDescriptor.ComponentType == typeof(ListDesigner) ? (IComponent)designer : designer.ReportItem));
					}
				}
				InferCommandItems(this, items);
				return items;
			}

			#region Commands

			/// <summary>
			/// Handles the properties and filters commands by opening the matching smart-panel page.
			/// </summary>
			/// <param name="paramsIn">The params in.</param>
			/// <param name="paramsOut">The params out.</param>
			[UICommand("5efc7975-14bc-11cf-9b2b-00aa00573819", 397)]
			[UICommand("5A7F6AA2-6474-4897-AB24-DEAA14C3926F", 61463, "UpdateGridItemsPropertiesStatus")]
			private CommandStatus OnReportProperties(ICollection paramsIn, out ICollection paramsOut)
			{
				paramsOut = null;
				// Without a CommandID in the execution context, the command is reported as
				// unsupported and no UI is shown.
				CommandID commandID = PeekExecutionContext() as CommandID;
				if (commandID == null)
				{
					return CommandStatus.UnsupportedCommand;
				}
				// Command IDs 397 and 28 choose the home page, and 61463 chooses the filters page.
				// Any other ID leaves the current target unchanged.
				if (commandID.ID == 397 || commandID.ID == 28)
				{
					designer.SetSmartPanelTarget(SmartPanelPage.HomePage);
				}
				else if (commandID.ID == 61463)
				{
					designer.SetSmartPanelTarget(SmartPanelPage.FiltersPage);
				}
				if (Component != null && Component.Site != null)
				{
					var designerActionUiService =
						Component.Site.GetService(typeof(DesignerActionUIService)) as DesignerActionUIService;
					designerActionUiService?.ShowUI(Component);
				}
				// The target is reset after ShowUI, so a filters choice lasts only for this one
				// showing, and later CreateWizard calls get the home wizard.
				designer.SetSmartPanelTarget(SmartPanelPage.HomePage);
				return CommandStatus.NoError;
			}

			#endregion
		}

		private enum SmartPanelPage
		{
			HomePage,
			FiltersPage,
		}

		#endregion
	}
}
