/*
 * Turns report-definition items into renderable report items for the native renderer. Create
 * checks the definition's type. Data regions, including custom items flagged as data regions, get
 * a scope looked up by item name and a program from the rendering context. Other items get a
 * program bound to the enclosing scope, except Map and Subreport, which use their named region.
 * Custom items go through CreateCri, then CreateCustomReportItem (build by type name, then
 * Initialize), then WrapCustomReportItem. Unknown custom types fall back to a replacement item,
 * which is sent back into Create. Static text boxes and images can reuse one instance stored on
 * their program, and banner and error texts come from the overridable GetResource.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.FormattedText;
using GrapeCity.QuaveRen.Core.Rendering.Charts;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Components.BandedList;
using GrapeCity.QuaveRen.Rendering.Components.Barcode;
using GrapeCity.QuaveRen.Rendering.Components.Bullet;
using GrapeCity.QuaveRen.Rendering.Components.Chart;
using GrapeCity.QuaveRen.Rendering.Components.Interfaces;
using GrapeCity.QuaveRen.Rendering.Components.Map;
using GrapeCity.QuaveRen.Rendering.Components.Matrix;
using GrapeCity.QuaveRen.Rendering.Components.Sparkline;
using GrapeCity.QuaveRen.Rendering.Components.Table;
using GrapeCity.QuaveRen.Rendering.Properties;
using GrapeCity.QuaveRen.Rendering.Tools;
using GrapeCity.QuaveRen.Rendering.Tools.Image;
using GrapeCity.QuaveRen.ReportsCore.DataBuilder;
using GrapeCity.QuaveRen.ReportsCore.Rendering;
using GrapeCity.QuaveRen.ReportsCore.Rendering.Components.Tablix;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using Image = GrapeCity.QuaveRen.Rendering.Components.Image;
using DataRegion = GrapeCity.QuaveRen.PageReportModel.DataRegion;
using Container = GrapeCity.QuaveRen.PageReportModel.Container;

namespace GrapeCity.QuaveRen.Rendering.Components
{
	// GrapeCity.QuaveRen.Resources (the section engine's table) would hide the renderer's messages.
	using Resources = GrapeCity.QuaveRen.Rendering.Properties.Resources;

	/// <summary>
	/// IReportItem factory for the native renderer.
	/// </summary>
	public class RenderReportItemFactory : IRenderReportItemFactory
	{
#pragma warning disable 0618
#pragma warning disable 0169
#pragma warning disable 0649
        /// <summary>
		/// Instance property to access this class.
		/// </summary>
		public static readonly RenderReportItemFactory Instance = new RenderReportItemFactory();
#pragma warning restore 0649
#pragma warning restore 0169
		/// <summary>
		/// Disables Mono optimizer from deleting bean members.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Obsolete("Don't use this", true)]
		public static void ForceSpecialBehavior()
		{
		}
        #pragma warning restore 0618

        /// <summary>
        /// Creates reportItem's propertyBag.
        /// </summary>
        /// <param name="reportItemDefinition"></param>
        /// <param name="renderingContext"></param>
        /// <param name="dataScope"></param>
        /// <param name="program"></param>
        /// <returns></returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
		protected IPropertyBag CreatePropertiesBag(ReportItem reportItemDefinition, IReportRenderingContext renderingContext, IDataScopeInternal dataScope, IReportItemProgram<ReportItem> program)
		{
			// Bundles the definition, context, scope and program into a ReportItemPropertyBag.
			// CreateCustomReportItem builds the same kind of bag directly rather than calling this
			// method.
			return new ReportItemPropertyBag(reportItemDefinition, renderingContext, dataScope, program);
		}

		/// <summary>
		/// Overridable search for renderer resources.
		/// </summary>
		/// <param name="resourceType">Known resource type.</param>
		/// <returns>Resource text for the known resource type.</returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected virtual string GetResource(ResourceType resourceType)
		{
			// Both banners insert Resources.ArVersion into their format string. Any value not
			// listed, such as an integer outside 0 to 2 cast to ResourceType, throws
			// ArgumentOutOfRangeException.
			switch (resourceType)
			{
				case ResourceType.TocLicenseBanner:
					return String.Format(Resources.TocLicenseBanner, Resources.ArVersion);
				case ResourceType.MapLicenseBanner:
					return String.Format(Resources.MapLicenseBanner, Resources.ArVersion);
				case ResourceType.BarcodeFitError:
					return Resources.ErrBarcodeFit;
				default:
					throw new ArgumentOutOfRangeException(nameof(resourceType));
			}
		}

		/// <summary>
		/// Called only internally
		/// </summary>
		/// <param name="reportRenderingContext"></param>
		/// <param name="rdlItem"></param>
		/// <param name="currentDataContext"></param>
		/// <returns></returns>
		public virtual IReportItem Create(IReportRenderingContext reportRenderingContext, ReportItem rdlItem, IDataScopeInternal currentDataContext)
		{
			// These checks exist only in debug builds, so release builds do not validate the
			// arguments here.
			Debug.Assert(reportRenderingContext != null);
			Debug.Assert(rdlItem != null);
			Debug.Assert(currentDataContext != null);

			IReportItem reportItem;

			// A custom item with IsDataRegion set takes this path, so it gets its own named scope
			// instead of the enclosing one.
			if (rdlItem is DataRegion || (rdlItem is CustomReportItem && ((CustomReportItem)rdlItem).IsDataRegion))
			{
				// The region scope is found by the item's name, and a missing one is an error
				// rather than a null result.
				var dataRegion = currentDataContext.GetRegion(rdlItem.Name);
				if (dataRegion == null)
					throw new InvalidOperationException($"Cannot find region '{rdlItem.Name}'");

				// The tablix definition is replaced before the program is requested. The program
				// is then built from the toggle-totals version returned by ReportBuilder, and the
				// type checks below test that returned item.
				if (rdlItem is PageReportModel.Tablix) // Update RdlItem if TOGGLE in static group header
				{
                    rdlItem = ReportBuilder.GetTablixWithToggleTotals(reportRenderingContext.ReportStore, (PageReportModel.Tablix)rdlItem, RomUtils.GetReportFromComponent(rdlItem));
				}
				var program = reportRenderingContext.GetProgram(rdlItem, dataRegion);

				// The first matching branch wins. Each branch casts the program or scope to the
				// concrete type its component needs, such as TableComponent or TablixDataScope,
				// and a mismatch throws InvalidCastException.
				if (rdlItem is PageReportModel.Table)
				{
					reportItem = new GrapeCity.QuaveRen.Rendering.Components.Table.Table((TableComponent)program, dataRegion);
				}
				else if (rdlItem is PageReportModel.List)
				{
					reportItem = new GrapeCity.QuaveRen.Rendering.Components.List(program, dataRegion);
				}
				else if (rdlItem is PageReportModel.Chart)
				{
					reportItem = new GrapeCity.QuaveRen.Rendering.Components.Chart.Chart(program, (TablixDataScope)dataRegion);
				}
                else if (rdlItem is PageReportModel.DV.Chart)
                {
                    reportItem = new ChartRenderComponent(program, dataRegion);
                }
                else if (rdlItem is PageReportModel.Matrix)
				{
					reportItem = new Matrix.Matrix(program, (TablixDataScope)dataRegion);
				}
				else if (rdlItem is PageReportModel.Tablix)
				{
					reportItem = new ReportsCore.Rendering.Components.Tablix.Tablix(program, (TablixDataScope)dataRegion);
				}
				else if (rdlItem is PageReportModel.FixedPage)
				{
					reportItem = new FixedPage((FixedPage.ProgramImpl)program, dataRegion);
				}
				else if (rdlItem is CustomReportItem)
				{
					reportItem = CreateCri(reportRenderingContext, rdlItem, dataRegion, program);
				}
				else
				{
					reportItem = null;
				}

				// An unrecognised region type does not throw. The error is traced and null is
				// returned, so callers must handle a null item.
				if (reportItem == null)
				{
					Trace.TraceError("DataRegion '{0}' not handled.", rdlItem);
				}
				return reportItem;
			}

			// Map and Subreport programs are bound to the region named after the item, and all
			// others to the enclosing scope. This lookup is not null-checked, but CreateSubreport
			// repeats it and throws when the region is missing.
			var program1 = (rdlItem is PageReportModel.Map || rdlItem is PageReportModel.Subreport) ?
				reportRenderingContext.GetProgram(rdlItem, currentDataContext.GetRegion(rdlItem.Name)) :
				reportRenderingContext.GetProgram(rdlItem, currentDataContext);

			if (rdlItem is TableOfContents)
			{
				// The table of contents receives the formatted license banner from GetResource, so
				// an override can change that text.
				reportItem = new TableOfContentsRenderItem(program1, currentDataContext,
					GetResource(ResourceType.TocLicenseBanner));
			}
			else if (rdlItem is PageReportModel.TextBox)
			{
				reportItem = CrateTextBox(reportRenderingContext, rdlItem, currentDataContext, program1);
			}
			else if (rdlItem is PageReportModel.Map)
			{
				reportItem = CreateMap(program1, currentDataContext, (PageReportModel.Map)rdlItem, GetResource(ResourceType.MapLicenseBanner));
			}
			else if (rdlItem is PageReportModel.CheckBox)
			{
				// The check box needs a CheckBoxProgram, and any other program type throws
				// InvalidCastException here.
				reportItem = new CheckBox((ReportsCore.Rendering.Components.CheckBoxProgram)program1, currentDataContext);
			}
			else if (rdlItem is PageReportModel.Image)
			{
				reportItem = CreateImage(rdlItem, currentDataContext, program1);
			}
			else if (rdlItem is PageReportModel.Line)
			{
				reportItem = new Line(program1, currentDataContext);
			}
			else if (rdlItem is PageReportModel.Shape)
			{
				reportItem = new Shape(program1, currentDataContext);
			}
			else if (rdlItem is Container)
			{
				// Any Container definition, including the fallback container built in
				// CreateCustomReportItem, renders as a Rectangle with a ContainerProgram.
				reportItem = new Rectangle((ContainerProgram)program1, currentDataContext);
			}
			else if (rdlItem is PageReportModel.OverflowPlaceHolder)
			{
				reportItem = new OverflowPlaceHolder(program1, currentDataContext);
			}
			else if (rdlItem is CustomReportItem)
			{
				// Custom items that are not data regions are built against the enclosing scope and
				// their program from that scope.
				reportItem = CreateCri(reportRenderingContext, rdlItem, currentDataContext, program1);
			}
			else if (rdlItem is PageReportModel.Subreport)
			{
				reportItem = CreateSubreport(rdlItem, currentDataContext, program1);
			}
			else
			{
				reportItem = null;
			}

			// As with data regions, an unknown item is traced and returned as null instead of
			// throwing.
			if (reportItem == null)
			{
				Trace.TraceError("Unhandled ReportItem '{0}'", rdlItem);
			}
			return reportItem;
		}

		private static IReportItem CreateSubreport(ReportItem rdlItem, IDataScopeInternal currentDataContext, IReportItemProgram<ReportItem> program)
		{
			// The localized "SubreportErrorMessage" text is used when the service exists and
			// returns a non-empty string. Otherwise the renderer's own resource text is passed to
			// the Subreport.
			string errorText = null;
			var service = (ILocalizedTextService)program.RenderingContext.GetService(typeof(ILocalizedTextService));
			if (service != null)
				errorText = service.GetLocalizedText("SubreportErrorMessage");
			// The subreport scope is looked up again here and cast to SubreportDataScope, so an
			// unexpected scope type throws InvalidCastException.
			var subreportDataSope = currentDataContext.GetRegion(rdlItem.Name);
			if (subreportDataSope == null)
				throw new InvalidOperationException($"Cannot find region '{rdlItem.Name}'");

			return new Subreport(
				(SubreportProgram)program,
                (SubreportDataScope)subreportDataSope,
                String.IsNullOrEmpty(errorText) ? Resources.SubreportErrorMessage : errorText);
		}

		private static IReportItem CreateImage(ReportItem rdlItem, IDataScopeInternal currentDataContext, IReportItemProgram<ReportItem> program)
		{
			var image = (ReportsCore.Rendering.Components.ImageProgram)program;

			// Have to cache image in this case. Otherwise resources in Image cache will be doubled.
			if (image.IsStatic && !image.HasDrillthroughAction && !NotInTableOrIsInLabeledTableGrouping(rdlItem))
			{
				// One shared image is used when the image is static, has no drillthrough action,
				// and its nearest TableGroup ancestor has a constant label. It is created with a
				// null scope on first use and stored in StaticInstance, and later calls return
				// that stored object.
				return image.StaticInstance ?? (image.StaticInstance = new Image(image, null));
			}
			// Every other image gets a new instance bound to the current scope on each call.
			return new Image(image, currentDataContext);
		}

		private static IReportItem CrateTextBox(IReportRenderingContext reportRenderingContext, ReportItem rdlItem, IDataScopeInternal currentDataContext, IReportItemProgram<ReportItem> program)
		{
			var textBox = (ReportsCore.Rendering.Components.TextBoxProgram)program;

			// Have to cache textbox in this case. Otherwise resources in TextBox cache will be doubled.
			if (textBox.IsStatic && !reportRenderingContext.ReportStore.ToggleMap.IsToggle(rdlItem as PageReportModel.TextBox)
                && !textBox.HasDrillthroughAction && !NotInTableOrIsInLabeledTableGrouping(rdlItem))
			{
				// The shared text box follows the same rules as images, with one more exclusion:
				// text boxes listed as toggles in the report's ToggleMap. For example, a constant
				// text box repeated per row of a table group with a constant label yields a single
				// TextBox.
				return textBox.StaticInstance ?? (textBox.StaticInstance = new TextBox(textBox, null));
			}
			return new TextBox(textBox, currentDataContext);
		}

		/// <summary>
		/// Creates a custom report item and wraps it for rendering.
		/// </summary>
		/// <param name="context"></param>
		/// <param name="rdlItem"></param>
		/// <param name="data"></param>
		/// <param name="program"></param>
		private IReportItem CreateCri(IReportRenderingContext context, ReportItem rdlItem, IDataScopeInternal data, IReportItemProgram<ReportItem> program)
		{
			// The direct cast means only CustomReportItem definitions may reach this method.
			var rdlCri = (CustomReportItem)rdlItem;

			// The result may be an ordinary item built from the fallback path. In that case cri is
			// null and WrapCustomReportItem returns the item unwrapped.
			var criReportItem = CreateCustomReportItem(context, rdlCri, data, program);

			var reportItem = criReportItem;
			if (reportItem == null)
				return null;
			var cri = reportItem as ICustomReportItem;

			return WrapCustomReportItem(context, rdlItem, cri, reportItem, data, program);
		}

		///<Summary>
		///Returns a map of all built in Cri types.
		///</Summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static IDictionary<string, Type> GetBuildInCustomReportItemTypes()
		{
			// A new dictionary is built on each call, so changes by one caller do not affect
			// another. The keys match the Type strings tested in CreateCustomReportItem.
			// InputField maps to InputFieldBase, although creation picks TextField or
			// CheckBoxField.
			return new Dictionary<string, Type>()
			{
				{ "BandedList", typeof(BandedList.BandedList) },
				{ "ContentPlaceHolder", typeof(ContentPlaceHolder) },
				{ "Barcode", typeof(Barcode.Barcode) },
				{ "Bullet", typeof(BulletChart) },
				{ "Sparkline", typeof(SparklineChart) },
				{ "FormattedText", typeof(FormattedTextReportItem) },
				{ "InputField", typeof(InputFieldBase) }
			};
		}


		/// <summary>
		/// Instantiates a CustomReportItem or the alternative ReportItem if the CRI cannot be found.
		/// </summary>
		/// <param name="context"></param>
		/// <param name="definition"></param>
		/// <param name="dataContext"></param>
		/// <param name="program"></param>
		/// <returns></returns>
		public virtual IReportItem CreateCustomReportItem(IReportRenderingContext context, CustomReportItem definition, IDataScopeInternal dataContext, IReportItemProgram<ReportItem> program)
		{
			IReportItem reportItem = null;
			// Type is compared by exact, case-sensitive string equality, and an unknown name
			// leaves reportItem null. Bullet and Sparkline are built without program or scope
			// arguments.
			if (definition.Type == "BandedList")
			{
				var bandedList = new BandedList.BandedList(program, dataContext);
				reportItem = bandedList;
			}
			else if (definition.Type == "ContentPlaceHolder")
			{
				var contentPlaceHolder = new ContentPlaceHolder(program, dataContext);
				reportItem = contentPlaceHolder;
			}
			else if (definition.Type == "Barcode")
			{
				var barcode = new Barcode.Barcode(program, dataContext) { ErrorText = GetResource(ResourceType.BarcodeFitError) };
				reportItem = barcode;
			}
			else if (definition.Type == "Bullet")
			{
				var bulletChart = new BulletChart();
				reportItem = bulletChart;
			}
			else if (definition.Type == "Sparkline")
			{
				var sparklineChart = new SparklineChart();
				reportItem = sparklineChart;
			}
			else if (definition.Type == "FormattedText")
			{
				var formattedText = new FormattedTextReportItem(program, dataContext);
				reportItem = formattedText;
			}
			else if (definition.Type == "InputField")
			{
				// An InputType other than Text or CheckBox yields null, which sends the item down
				// the fallback path below.
				reportItem = CreateInputField(definition, program, dataContext);
			}
			var cri = reportItem as ICustomReportItem;


			// Initialize gets the custom data adapted to the scope when CustomData is defined, and
			// the raw scope otherwise. The property bag serves as the item's rendering context.
			if (cri != null)
			{
				var renderingContext = new ReportItemPropertyBag(definition, context, dataContext, program);

				if (definition.CustomData != null)
					cri.Initialize(CustomDataAdapter.AsCustomData(dataContext, definition), renderingContext);
				else
					cri.Initialize(dataContext, renderingContext);
			}

			if (reportItem != null)
                return reportItem;
            
			// For an unknown type, the item's AltReportItem is used if present. Otherwise an empty
			// Container with the same name and bounds is used. Either one is dispatched by Create,
			// so a Container becomes a Rectangle.
			var reportItemToCreate = definition.AltReportItem ??
				new Container
				{
					Name = definition.Name,
					Top = definition.Top,
					Left = definition.Left,
					Width = definition.Width,
					Height = definition.Height
				};
			return Create(context, reportItemToCreate, dataContext);
		}

		private IInputField CreateInputField(CustomReportItem definition, IReportItemProgram<ReportItem> program, IDataScopeInternal dataContext)
		{
			// The "InputType" custom property chooses the field type, with Text as the default
			// when it is absent.
			InputType type = definition.GetCustomPropertyAsEnum<InputType>("InputType", InputType.Text);
			switch (type)
			{
				case InputType.Text:
					return new TextField(program, dataContext);
				case InputType.CheckBox:
					return new CheckBoxField(program, dataContext);
				default:
					return null;
			}
		}

		/// <summary>
		/// Walks up the parent chain. It returns true when no TableGroup is found before a null
		/// parent or a parent that is not a ReportComponent. Otherwise it stops at the nearest
		/// TableGroup and returns true only when that group's label is not constant. For example, a
		/// text box in a group labelled by a field expression gives true, which disables instance
		/// sharing.
		/// </summary>
		private static bool NotInTableOrIsInLabeledTableGrouping(ReportComponent item)
		{
			var parent = item != null ? item.Parent : null;
			if (parent == null)
				return true; // not in table
			var tableGroup = parent as TableGroup;
			if (tableGroup != null)
			{
				return !tableGroup.Grouping.Label.IsConstant;
			}

			return NotInTableOrIsInLabeledTableGrouping(parent as ReportComponent);
		}

		private static IReportItem WrapCustomReportItem(IReportRenderingContext reportRenderingContext, ReportItem rdlItem, ICustomReportItem customReportItem, IReportItem reportItem, IDataScopeInternal newContext, IReportItemProgram<ReportItem> program)
		{
			// Items that do not implement ICustomReportItem are returned unchanged. An
			// ExpressionItem is also returned as is, and a fixed-size data region gets
			// FixedSizeDataRegionAdapter. Every other custom item, including a fixed-size one that
			// is not a data region, gets CustomReportItemAdapter.
			if (customReportItem != null)
			{
				if (reportItem is ExpressionItem)
				{
					return reportItem;
				}
				if (reportItem is IFixedSizeItem)
				{
					if (reportItem is IDataRegion)
						return new FixedSizeDataRegionAdapter(customReportItem, reportRenderingContext, rdlItem, newContext, program);
				}
				return new CustomReportItemAdapter(customReportItem, reportRenderingContext, rdlItem, newContext, program);
			}
			return reportItem;
		}

		private static Map.Map CreateMap(IReportItemProgram<ReportItem> program, IDataScopeInternal currentDataContext, PageReportModel.Map mapDef, string mapLicenseBanner)
		{
			// Keeps only vector layers whose spatial data is a MapSpatialDataSet with a non-empty
			// DataSetName.
			var allDataSets = mapDef.MapLayers
				.OfType<PageReportModel.MapVectorLayer>()
				.Select(t => new { t.Name, DataSet = t.MapSpatialData as MapSpatialDataSet })
				.Where(t => t.DataSet != null && !string.IsNullOrEmpty((string)t.DataSet.DataSetName))
				.ToArray();

			// Scopes are looked up under names prefixed with the map name, but stored without it.
			// For a map "M", layer "L" and dataset "DS", the lookup is "M.L.DS" and the key is
			// "L.DS". Add throws ArgumentException if two entries produce the same key.
			var regionToContext = new Dictionary<string, IDataScopeInternal>();

			foreach (var region in mapDef.MapDataRegions)
			{
				var dataContext = currentDataContext.GetRegion(mapDef.Name + "." + region.Name);
				if (dataContext != null)
				{
					regionToContext.Add(region.Name, dataContext);
				}
			}
			foreach (var item in allDataSets)
			{
				var dataContext = currentDataContext.GetRegion(mapDef.Name + "." + item.Name + "." + (string)item.DataSet.DataSetName);
				if (dataContext != null)
				{
					regionToContext.Add(item.Name + "." + (string)item.DataSet.DataSetName, dataContext);
				}
			}

			// The map's own scope is passed without a null check. The image locator receives null
			// when the report has no service of the requested type that is an
			// IImageLocatorService.
			return new Map.Map(program,
				currentDataContext.GetRegion(mapDef.Name),
				new MapImageLocator(program.Report.GetService(typeof(IImageLocatorService)) as IImageLocatorService),
				regionToContext,
				mapLicenseBanner);
		}

		/// <summary>
		/// Known renderer resource types.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected enum ResourceType
		{
			/// <summary>
			/// The values are explicit, and GetResource handles exactly these three.
			/// </summary>
			TocLicenseBanner = 0,
			MapLicenseBanner = 1,
			BarcodeFitError = 2,
		}
	}
}
