using System;
using System.Collections;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using GrapeCity.QuaveRen.Design.DdrDesigner;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Tablix;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Data;
using GrapeCity.QuaveRen.PageReportModel;
using System.Globalization;
using System.Text;
using System.Collections.Generic;
using GrapeCity.QuaveRen.Extensions;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;
using System.ComponentModel.Design;
using System.ComponentModel;
using GrapeCity.QuaveRen.Design.Tools;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure.ReportData;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;

namespace GrapeCity.QuaveRen.Design
{
	using Chart = GrapeCity.QuaveRen.PageReportModel.Chart;

	internal static partial class Utils
	{
		public static Guid GetUserContextForComponent(object selection, IDesignerHost host)
		{
			if (null == selection || null == host)
				return CommandConstants.DefaultUIContext;

			if (selection is Report)
				return CommandConstants.ReportUIContext;

			if (selection is PageHeaderFooter)
				return CommandConstants.HeaderFooterUIContext;

			if (selection is Body)
				return CommandConstants.BodyUIContext;

			if (selection is PageReportModel.Container)
				return CommandConstants.RectangleUIContext;

			if (selection is Image)
				return CommandConstants.ImageUIContext;

			if (selection is Line)
				return CommandConstants.LineUIContext;

			if (selection is List)
				return CommandConstants.ListUIContext;

			if (selection is Subreport)
				return CommandConstants.SubreportUIContext;

			if(selection is CustomReportItem)
			{
				var cri = selection as CustomReportItem;
				if(IsBandedList(cri))
					return CommandConstants.BandedListUIContext;
				// Type comparisons ignore case under invariant culture. A custom item of any other
				// type falls through to the designer-supplied context.
				if(String.Compare(cri.Type, "formattedtext", true, System.Globalization.CultureInfo.InvariantCulture) == 0)
					return CommandConstants.FormattedTextUIContext;
				if (string.Compare(cri.Type, "barcode", true, CultureInfo.InvariantCulture) == 0)
					return CommandConstants.BarcodeUIContext;
			}

			var objGuid = CommandConstants.DefaultUIContext;
			var reportItem = selection as ReportItem;

			if (null == reportItem)
			{
				// A child element maps to its owning report item, so it gets that item's designer
				// context.
				var child = selection as IReportItemChild;

				if (null != child)
					reportItem = child.Parent;
			}

			if (null == reportItem)
			{
				Trace.TraceWarning("Using default context for currently selected item");
			}
			else
			{
				var designer = host.GetDesigner(reportItem) as ReportComponentDesigner;
				if (null != designer)
				{
					// Falls back to the default context whenever no designer of the expected type
					// is registered for the item.
					objGuid = designer.ControlGlyph.UIContext;
				}
				else
				{
					Trace.TraceWarning("Failed to obtain item designer, using default context for currently selected item");
				}
			}

			return objGuid;
		}

		internal static IDesignerHost GetDesignerHostFromContextParent(ITypeDescriptorContext context)
		{
			// Reads Parent and Container through reflection, because they are not on the
			// interface. This throws if either property is missing or Parent is null.
			object parent = context.GetType().GetProperty("Parent").GetValue(context, null);
			return parent.GetType().GetProperty("Container").GetValue(parent, null) as IDesignerHost;
		}

		/// <summary>
		/// Gets target glyph for the DragEventArgs
		/// </summary>
		/// <param name="glyph">The Glyph.</param>
		/// <param name="e">The DragEventArgs to get target glyph for.</param>
		/// <returns>Glyph for the DragEventArgs.</returns>
		public static Glyph GetDragTargetGlyph(Glyph glyph, DragEventArgs e)
		{
			if (glyph == null)
			{
				return null;
			}

			// Target is ChartDesigner and Chart needs to be bound, check if we should return current glyph.
			var outerControl = glyph.ComponentDesigner;
			// Charts accept a dropped navigator themselves. Without drag data, for example from
			// the overload below, this step is skipped.
			if (e?.Data != null)
			{
				var mapNavigator = e.Data.GetData(typeof(DataObjectNavigator));
				if (mapNavigator != null && outerControl is GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Chart.ChartDesigner)
					return glyph;
				if (mapNavigator != null && outerControl is GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart.DvChartDesigner)
					return glyph;
			}

			// Target is TocDesigner, return current glyph.
			if (outerControl is DdrDesigner.Designers.ToC.TocDesigner)
			{
				return glyph;
			}

			// For control compositions return current control as target.
			if (outerControl is IReportItemCompositeDesigner)
			{
				return glyph;
			}

			var outerComponentDesigner = outerControl as ReportComponentDesigner;
			// return current control if there is no designer (e.g. page header).
			if (outerComponentDesigner == null)
			{
				return glyph;
			}

			// Target control/designer is not within container, return current control as target.
			var container = outerComponentDesigner.Parent;
			if (container == null)
			{
				return glyph;
			}

			// Target designer is within BandedList, target shoud be calculated
			var outerDesignerAsBandedList = container as DdrDesigner.Designers.BandedList.BandedListDesigner;
			// Items inside a banded list drop into their band. Items inside a fixed page drop into
			// the active page, not the container glyph.
			if (outerDesignerAsBandedList != null)
			{
				return outerDesignerAsBandedList.GetParentBandGlyph(glyph);
			}

			// Target designer is within FixedPage, target shoud be calculated
			var outerDesignerAsFixedPage = container as DdrDesigner.Designers.FixedPage.FixedPageDesigner;
			if (outerDesignerAsFixedPage != null)
			{
				return outerDesignerAsFixedPage.ActivePageGlyph;
			}

			// Drag target is the target container designer
			return container.ControlGlyph;
		}

		/// <summary>
		/// Gets target glyph for the glyph
		/// </summary>
		/// <param name="glyph">The Glyph.</param>
		/// <returns>Target glyph for the passed in glyph.</returns>
		public static Glyph GetDragTargetGlyph(Glyph glyph)
		{
			return GetDragTargetGlyph(glyph, null);
		}

		/// <summary>
		/// Gets the container (in banded list or fixed page designer) for the passed-in glyph.
		/// </summary>
		/// <param name="glyph">The Glyph.</param>
		/// <param name="parentDesigner">Parent designer to the item to get Glyph for.</param>
		/// <returns>Container glyph for the passed in glyph.</returns>
		public static Glyph GetContainerGlyph(Glyph glyph, ReportComponentDesigner parentDesigner)
		{
			// Null input returns the glyph unchanged. Otherwise this follows the same band, page
			// and container order as the drag target lookup.
			if (glyph == null || parentDesigner == null)
			{
				return glyph;
			}

			var parentAsBandedList = parentDesigner as DdrDesigner.Designers.BandedList.BandedListDesigner;
			if (parentAsBandedList != null)
			{
				return parentAsBandedList.GetParentBandGlyph(glyph);
			}

			var parentAsFixedPage = parentDesigner as DdrDesigner.Designers.FixedPage.FixedPageDesigner;
			if (parentAsFixedPage != null)
			{
				return parentAsFixedPage.ActivePageGlyph;
			}

			return parentDesigner.ControlGlyph;
		}

		/// <summary>
		/// Gets a value indicating whether the report item on the specified container can accept the format in data object.
		/// </summary>
		/// <param name="glyph">The glyph of container.</param>
		/// <param name="dataObjectNavigator">Current item selected on the container.</param>
		/// <param name="location">Point in item coordinates to insert the child item.</param>
		/// <param name="checkLocation">Whether item placement location should be taken into account when determining compatibility.</param>
		/// <returns>Whether the report item can accept the format in data object</returns>
		public static bool CanContainerAccept(Glyph glyph, DataObjectNavigator dataObjectNavigator, System.Drawing.Point location, bool checkLocation)
		{
			if(null == glyph)
				return false;
			if (dataObjectNavigator == null)
				return false;

			var compositeDesigner = glyph.ComponentDesigner as IReportItemCompositeDesigner;

			if (null == compositeDesigner)
				return (glyph.Component is ReportItem) && (DataObjectNavigator.Category.ReportData == dataObjectNavigator.ObjectCategory);

			var capabilities = checkLocation ? compositeDesigner.CanAccept(location, dataObjectNavigator) : compositeDesigner.CanAccept(dataObjectNavigator);

			// When the navigator is not accepted directly but other formats are supported, the
			// underlying object is offered too, using the same location rule.
			if (capabilities || capabilities.SupportsOtherFormats && (checkLocation ? compositeDesigner.CanAccept(location, dataObjectNavigator.GetObject()) : compositeDesigner.CanAccept(dataObjectNavigator.GetObject())))
				return true;

			return false;
		}

		private static bool IsIntrinsicReportItem(Type reportItemType)
		{
			if (reportItemType == null)
				return false;

			return typeof(ReportItem).IsAssignableFrom(reportItemType);
		}

		/// <summary>
		/// Returns the CustomType name for a CustomReportItem type that corresponds to an IReportItemDesigner.
		/// </summary>
		/// <param name="reportItemType">Type of the report item</param>
		/// <returns>Name of the corresponding CustomType for the report item type if there's one, otherwise null or empty string.</returns>
		public static string GetCustomItemTypeName(Type reportItemType)
		{
			var designConfiguration = GlobalServices.Instance.EnsureDesignConfiguration();
			// With no design configuration, this returns an empty string and never null.
			if(null == designConfiguration)
				return string.Empty;

			return designConfiguration.CustomItemDesigners.GetCustomTypeNameForDesigner(reportItemType);
		}

		/// <summary>
		/// Gets the report item style defaults 
		/// </summary>
		/// <param name="reportItemType">Type of the report item</param>
		/// <returns>A name-value paired collection of the report item style defaults</returns>
		private static IEnumerable<KeyValuePair<string, ExpressionInfo>> GetCustomItemStyleDefaults(Type reportItemType)
		{
			var designConfiguration = GlobalServices.Instance.EnsureDesignConfiguration();
			if (null == designConfiguration)
				return null;

			return designConfiguration.CustomItemDesigners.GetStyleDefaultsForDesigner(reportItemType);
		}

		/// <summary>
		/// Gets the closest data region's name from the report item's containment
		/// </summary>
		/// <param name="container">The component container</param>
		/// <returns>The closest data region's name or string.empty</returns>
		internal static string GetBoundDataSetName(IReportComponentContainer container)
		{
			while (null != container)
			{
				var region = container as DataRegion;
				if (null != region)
				{
					return region.DataSetName;
				}

				// Custom report items flagged as data regions also end the search, using the
				// dataset name from their custom data.
				if((container as CustomReportItem)?.IsDataRegion == true)
				{
					return ((CustomReportItem)container).CustomData.DataSetName;
				}

				container = container.Parent;
			}

			// Returns an empty string, not null, when no data region encloses the container.
			return string.Empty;
		}

		/// <summary>
		/// Retrieve the report object from the ServiceProvider.
		/// </summary>
		/// <param name="serviceProvider">The current ServiceProvider.</param>
		/// <returns>Current Report</returns>
		public static Report GetReportFromServiceProvider(IServiceProvider serviceProvider)
		{
			if (null == serviceProvider)
			{
				Trace.TraceWarning("Unable to get a report. The ServiceProvider is null.");
				return null;
			}
			IDesignerHost designerHost = serviceProvider as IDesignerHost ??
										 serviceProvider.GetService(typeof(IDesignerHost)) as IDesignerHost;
			if (designerHost == null)
			{
				Trace.TraceWarning("Unable to get a report. Expected to be able to get a designer host");
				return null;
			}

			PageReport root = designerHost.RootComponent as PageReport;
			if (root == null)
			{
				Trace.TraceWarning("Unable to get a report. Unable to get locate a report.");
				return null;
			}

			return root.Report;
		}

		internal static StringCollection GetFieldsForParentComponentsDataSet(IServiceProvider serviceProvider)
		{
			Report report = Utils.GetReportFromServiceProvider(serviceProvider);
			if (null == report)
			{
				Trace.TraceWarning("Unable to get field for selected component. Unable to get a report from the service provider");
				return EmptyStringCollection;
			}

			IReportComponent currentComponent = Utils.GetDataRegionComponent(Utils.GetPrimarySelection(serviceProvider));
			if (null == currentComponent)
			{
				Trace.TraceWarning("Unable to get field for selected component. Expected selected control to either be a data region or contained inside a data region.");
				return EmptyStringCollection;
			}

			// Uses the nearest enclosing data region of the selected region. If there is none, the
			// selected region itself is used.
			IReportComponent parent = GetParentComponent(currentComponent) ?? currentComponent;
			string datasetName = GetDataSetName(parent);

			return GetDataSetFields(report, datasetName);
		}

		/// <summary>
		/// Retrieve the Fields off of the selected item.
		/// </summary>
		/// <param name="serviceProvider">The current ServiceProvider.</param>
		/// <returns>List of Fields.</returns>
		internal static StringCollection GetFieldsForSelectedComponentsDataSet(IServiceProvider serviceProvider)
		{
			Report report = Utils.GetReportFromServiceProvider(serviceProvider);
			if (null == report)
			{
				Trace.TraceWarning("Unable to get field for selected component. Unable to get a report from the service provider");
				return EmptyStringCollection;
			}

			IReportComponent component = Utils.GetDataRegionComponent(Utils.GetPrimarySelection(serviceProvider));
			if (null == component)
			{
				Trace.TraceWarning("Unable to get field for selected component. Expected selected control to either be a data region or contained inside a data region.");
				return EmptyStringCollection;
			}

			string datasetName = GetDataSetName(component);

			return GetDataSetFields(report, datasetName);
		}

		private static string GetDataSetName(object component)
		{
			CustomReportItem item = component as CustomReportItem;
			// Custom data-region items are checked first. This returns null when the item is
			// neither kind of data region.
			if (item != null && item.IsDataRegion && item.CustomData != null)
			{
				return item.CustomData.DataSetName;
			}

			DataRegion region = component as DataRegion;
			if (null == region)
			{
				return null;
			}

			return region.DataSetName;
		}

		private static StringCollection GetDataSetFields(Report report, string dataSetName)
		{
			StringCollection stringCollection = new StringCollection();
			// Matching on the dataset name ignores case. Fields from every dataset with that name
			// are concatenated, each as "=" plus its value expression.
			stringCollection.AddRange(report.DataSets.Where(x => string.Equals(dataSetName, x.Name, StringComparison.InvariantCultureIgnoreCase)).SelectMany(x => x.Fields).Select(x => String.Format("={0}", GenerateFieldValueExpression(x.Name))).ToArray());
			return stringCollection;
		}

		private static IReportComponent GetDataRegionComponent(object item)
		{
			if (null == item)
			{
				return null;
			}

			TxMemberDesigner memberDesigner = item as TxMemberDesigner;
			if (null != memberDesigner)
			{
				// A tablix member designer is resolved through its component's parents, not
				// through a report item.
				return GetDataRegionForTablixMember(memberDesigner.Component);
			}

			ReportItem reportItem = item as ReportItem;
			if (null == reportItem)
			{
				IReportItemChild child = item as IReportItemChild;
				if (null != child)
				{
					reportItem = child.Parent;
				}
				if (null == reportItem)
				{
					return null;
				}
			}

			if (reportItem is DataRegion)
			{
				return reportItem;
			}

			CustomReportItem cri = reportItem as CustomReportItem;
			if(cri != null && cri.IsDataRegion)
			{
				return reportItem;
			}

			return GetParentDataRegion(reportItem);
		}

		private static object GetPrimarySelection(IServiceProvider serviceProvider)
		{
			ISelectionService service = serviceProvider.GetService(typeof(ISelectionService)) as ISelectionService;
			if (service == null)
			{
				Trace.TraceWarning("Unable to get field for selected component. Unable to get a selection service");
				return null;
			}
			return service.PrimarySelection;
		}

		private static IReportComponent GetParentComponent(IReportComponent component)
		{
			IReportComponentContainer parent = component.Parent;
			if (null == parent)
			{
				return null;
			}

			if (parent is DataRegion)
			{
				return parent;
			}

			CustomReportItem item = parent as CustomReportItem;
			if(item != null && item.IsDataRegion)
			{
				return item;
			}

			// Climbs one level at a time. A container that is not an IReportComponent ends the
			// climb with null.
			return GetParentComponent(parent as IReportComponent);
		}

		private static DataRegion GetDataRegionForTablixMember(IReportComponentContainer componentContainer)
		{
			// Walks up the parents until a DataRegion is found. This assumes a tablix member
			// always sits under one.
			return (componentContainer.Parent as DataRegion) ?? GetDataRegionForTablixMember(componentContainer.Parent);
		}

		/// <summary>
		/// Retrieve the Fields off of the selection target.
		/// </summary>
		/// <param name="serviceProvider">The current ServiceProvider.</param>
		/// <returns>List of Fields.</returns>
		public static StringCollection GetFieldsForSectionRootControl(IServiceProvider serviceProvider)
		{
			return GetFieldsForSectionRootControl(serviceProvider, string.Empty);
		}

		/// <summary>
		/// Retrieve the Fields off of the selection target/dataset.
		/// </summary>
		/// <param name="serviceProvider">The current ServiceProvider.</param>
		/// <param name="dataSetName">The dataset name.</param>
		/// <returns>List of Fields.</returns>
		public static StringCollection GetFieldsForSectionRootControl(IServiceProvider serviceProvider, string dataSetName)
		{
			var fieldsCollection = new StringCollection();

			Report report = Utils.GetReportFromServiceProvider(serviceProvider);
			if (null == report)
			{
				Trace.TraceWarning("Unable to get field for selected component. Unable to get a report from the service provider");
				return fieldsCollection;
			}

			var designerHost = serviceProvider.GetService<IDesignerHost>();
			if (null == designerHost)
			{
				Trace.TraceWarning("Unable to get a report. Expected to be able to get a designer host");
				return fieldsCollection;
			}

			var datasourceSchemaService = designerHost.GetService<IDataSourceSchemaCacheService>();
			foreach (DataSet dataSetItem in report.DataSets)
			{
				if (string.IsNullOrEmpty(dataSetName) || string.Compare(dataSetItem.Name, dataSetName, true, CultureInfo.InvariantCulture) == 0)
				{
					// A dataset with neither a shared dataset nor a resolvable data source stops
					// the whole scan. Fields collected from earlier datasets are still returned.
					if (dataSetItem.SharedDataSet == null && Utils.GetDataSource(report, dataSetItem.Query.DataSourceName) == null)
					{
						return fieldsCollection;
					}

					// With an explicit dataset name, plain field expressions without an aggregate
					// are returned for the first matching dataset only.
					if (!string.IsNullOrEmpty(dataSetName))
					{
						foreach (Field field in dataSetItem.Fields)
						{
							// If a dataset name was inputed then the user is likely looking for empty cells as a result of a union
							var fieldExpression = string.Format(CultureInfo.InvariantCulture, "={0}", Utils.GenerateFieldValueExpression(field.Name));
							fieldsCollection.Add(fieldExpression);
						}
						return fieldsCollection;
					}

					// A cached schema is preferred, since it carries field types for choosing Sum
					// or First. Without one, every field gets First.
					var embeddedInformation = datasourceSchemaService?.GetSchema(dataSetItem);
					if (null != embeddedInformation)
					{
						foreach (var field in embeddedInformation.Fields)
						{
							var aggregate = Utils.GetDataSetFieldPrefix(field);
							// For example, an Int32 field Amount in dataset Sales gives
							// "=Sum(Fields!Amount.Value, "Sales")".
							var fieldExpression = string.Format(CultureInfo.InvariantCulture, "={0}({1}, \"{2}\")", aggregate, Utils.GenerateFieldValueExpression(field.Name), dataSetItem.Name);
							fieldsCollection.Add(fieldExpression);
						}
						continue;
					}
					else
					{
						foreach (Field field in dataSetItem.Fields)
						{
							var fieldExpression = string.Format(CultureInfo.InvariantCulture, "=First({0}, \"{1}\")", Utils.GenerateFieldValueExpression(field.Name), dataSetItem.Name);
							fieldsCollection.Add(fieldExpression);
						}
					}
				}
			}

			return fieldsCollection;
		}

		/// <summary>
		/// Generate a string that shows how to use a particular embedded image within the report.
		/// </summary>
		/// <param name="imageName">The name of the image.</param>
		/// <returns>String that represents the expression to use the image within the report.</returns>
		internal static string GenerateThemeImageExpression(string imageName)
		{
			// A valid identifier gives "Theme.Images!Logo". Otherwise the name is quoted, e.g.
			// "Theme.Images("My Logo")". The name is not escaped here, so an embedded quote is
			// copied into the expression as it is.
			return string.Format(IsValidCLRIdentifier(imageName) ? "Theme.Images!{0}" : "Theme.Images(\"{0}\")", imageName);
		}

		private static string GenerateFieldOrParameterValueExpression(string name, ExpressionKind expressionKind)
		{
			name = EscapeFieldOrParameterName(name);
			// The name is quote-escaped first, then checked. A valid identifier gives the bang
			// form, e.g. "Fields!Price.Value". Any other name gives the item form, e.g. name Unit
			// "A" becomes "Fields.Item("Unit ""A""").Value". The first placeholder uses the kind's
			// string form.
			return string.Format(IsValidCLRIdentifier(name) ? "{0}!{1}.Value" : "{0}.Item(\"{1}\").Value", expressionKind, name);
		}

		private static string EscapeShortName(string name)
		{
			var sb = new StringBuilder();
			foreach (var ch in name)
			{
				if (EscapingSymbols.Contains(ch))
				{
					// Each escaping symbol gets one backslash in front of it. This matches what
					// UnescapeShortFieldOrParameterName removes.
					sb.Append('\\');
				}
				sb.Append(ch);
			}
			return sb.ToString();
		}

		private static string UnescapeShortFieldOrParameterName(string name)
		{
			var sb = new StringBuilder();
			for (int i = 0; i < name.Length; i++)
			{
				if (name[i] == '\\')
				{
					// A trailing lone backslash is dropped instead of read past the end. For
					// example, "a\.b" becomes "a.b", and "ab\" becomes "ab".
					if (name.Length <= i + 1)
						break;
					// Skips the backslash, so the next character is appended literally even if it
					// is another backslash.
					i++;
				}
				sb.Append(name[i]);
			}
			return sb.ToString();
		}

		private static string EscapeFieldOrParameterName(string name)
		{
			// Doubles every quote so the name can sit inside a quoted "..." string in an
			// expression. For example, a"b becomes a""b.
			return name.Replace("\"", "\"\"");
		}

		private static string UnescapeFieldOrParameterName(string name)
		{
			return name.Replace("\"\"", "\"");
		}

		/// <summary>
		/// Generate a string that shows how to properly write out a literal expression to use a field within a report.
		/// </summary>
		/// <param name="fieldName">The field name</param>
		/// <returns>String value of the properly formatted literal expression.</returns>
		internal static string GenerateFieldValueExpression(string fieldName)
		{
			return GenerateFieldOrParameterValueExpression(fieldName, ExpressionKind.Fields);
		}

		internal static string GenerateParameterValueExpression(string parameterName)
		{
			return GenerateFieldOrParameterValueExpression(parameterName, ExpressionKind.Parameters);
		}

		internal static string GenerateGlobalValueExpression(string parameterName)
		{
			string collection;

			// Only UserID and Language belong to the user collection. Every other name is treated
			// as a global.
			if (string.Equals(parameterName, "UserID", StringComparison.InvariantCultureIgnoreCase) ||
				string.Equals(parameterName, "Language", StringComparison.InvariantCultureIgnoreCase))
			{
				collection = _userCollectionName;
			}
			else
			{
				collection = _globalsCollectionName;
			}

			// The name is kept exactly as passed, while the collection is picked
			// case-insensitively. For example, "userid" gives "<user collection>!userid".
			return string.Format(IsValidCLRIdentifier(parameterName) ? "{0}!{1}" : "{0}(\"{1}\")", collection, parameterName);
		}

		internal static string GetDataSetFieldPrefix(ISchemaField field)
		{
			// Only these numeric types are summed. Every other type, including Byte and types
			// outside this list, uses First.
			if (field.DataType == typeof(Int16) || field.DataType == typeof(Int32) || field.DataType == typeof(Int64) || field.DataType == typeof(Decimal) || field.DataType == typeof(Double) || field.DataType == typeof(Single) || field.DataType == typeof(UInt16) || field.DataType == typeof(UInt32) || field.DataType == typeof(UInt64))
			{
				return "Sum";
			}

			return "First";
		}

		private static DataSource GetDataSource(Report report, string dataSourceName)
		{
			foreach (DataSource source in report.DataSources)
			{
				if (source.Name == dataSourceName)
				{
					return source;
				}
			}
			return null;
		}

		/// <summary>
		/// Validate the suggested size against any containing item.
		/// </summary>
		/// <param name="designer">The designer to validate against.</param>
		/// <param name="size">The suggested size.</param>
		/// <returns>An adjusted size (if necessary).</returns>
		public static DesignSize ValidateMinBounds(IReportItemContainerDesigner designer, DesignSize size)
		{
			if (null == designer || null == designer.Designers)
				return size;

			DesignPoint location;
			DesignSize cntFreeSize;
			designer.Designers.GetMinimalBounds(out location, out cntFreeSize);
			// The minimum is the child bounds' origin plus their free size. For example, Left 1in
			// plus Width 2in gives a minimum width of 3in. Each dimension is raised independently,
			// so a 2.5in by 5in request becomes 3in by 5in when the minimum height is smaller.
			Length minLeft = location.Left + cntFreeSize.Width;
			Length minTop = location.Top + cntFreeSize.Height;
			if(size.Width < minLeft || size.Height < minTop)
			{
				return new DesignSize((size.Width < minLeft ? minLeft : size.Width), (size.Height < minTop ? minTop : size.Height));
			}

			return size;
		}

		/// <summary>
		/// A test method to validate if this member needs to be in sync with location.
		/// </summary>
		/// <param name="member">Provided by the ISelectionPropertyDescriptor interface to report on a property.</param>
		/// <returns>True if the member's Name is in { "ComponentLocation", "Top", "Left" }.</returns>
		public static bool GetSynchLocation(MemberDescriptor member)
		{
			return member != null && (member.Name == "ComponentLocation" || member.Name == "Top" || member.Name == "Left");
		}

		/// <summary>
		/// A test method to validate if this member needs to be in sync with size.
		/// </summary>
		/// <param name="member">Provided by the ISelectionPropertyDescriptor interface to report on a property.</param>
		/// <returns>True if the member's Name is in { "ComponentSize", "Width", "Height" }.</returns>
		public static bool GetSynchSize(MemberDescriptor member)
		{
			return member != null && (member.Name == "ComponentSize" || member.Name == "Width" || member.Name == "Height");
		}

		#region Theme Methods
		internal static void UpdateThemeSettings(Control control)
		{
			if (DisableThemes)
			{
				// An empty string for the sub-app list makes the window draw without visual
				// styles. Child controls are handled separately because the call affects only the
				// given handle.
				NativeMethods.SetWindowTheme(control.Handle, null, string.Empty);
				UpdateThemeSettingsControls(control.Controls);
			}
		}

		private static void UpdateThemeSettingsControls(ICollection controls)
		{
			foreach (Control con in controls)
			{
				NativeMethods.SetWindowTheme(con.Handle, null, string.Empty);
				if (con.Controls.Count > 0)
				{
					// Recurses into every nested level so that deeply nested controls are unthemed
					// as well.
					UpdateThemeSettingsControls(con.Controls);
				}
			}
		}

		private static bool DisableThemes
		{
			get
			{
				try
				{
					OperatingSystem osv = Environment.OSVersion;
					// This condition only settles whether the DLL version is checked at all.
					// Themes stay on only when DllGetVersion succeeds with major version 6 or
					// higher. Any other result falls through to the final check below.
					if ((osv.Platform == PlatformID.Win32NT) && (osv.Version.Major == 5 && osv.Version.Minor >= 1) || (osv.Version.Major > 5))
					{
						NativeMethods.DLLVERSIONINFO version;
						version = new NativeMethods.DLLVERSIONINFO();
						version.cbSize = Marshal.SizeOf(typeof(NativeMethods.DLLVERSIONINFO));
						// cbSize must be set to the struct's marshalled size before the call, or
						// the native side may reject the structure.
						int errorcode = NativeMethods.DllGetVersion(ref version);
						if ((errorcode == 0) && (version.dwMajorVersion >= 6))
						{
							return false;
						}
					}
				}

				// If anything odd happens getting the version - do not return.
				catch (Exception)
				{
				}

				// Reached when the version is below 6, the call fails or throws, or the OS test is
				// false. Themes are then turned off only if the system reports the Themes feature
				// as present.
				return (OSFeature.Feature.GetVersionPresent(OSFeature.Themes) != null);
			}
		}

		#endregion

		public static bool ItemSupportsComposition(IReportComponent item)
		{
			if (item == null)
				return false;

			// These item kinds cannot host child items. Any other non-null component, including
			// unknown kinds, is treated as composable.
			if (item is TextItem || item is Image || item is Line || item is Chart || item is Subreport)
				return false;

			return true;
		}

		public static bool IsGlyphProtected(IMasterContentService masterContentService, Glyph glyph)
		{
			// The report root is never protected.
			if (null == glyph || null == glyph.Component || glyph.Component is Report)
				return false;

			// There must be single page header/footer in fixed page designer, that's why page header/footer has not to draggable.
			SectionDesigner sectionDesigner = glyph.ComponentDesigner as SectionDesigner;
			// A section's own glyph goes on to the protection check. Other glyphs owned by a
			// section designer are not protected here.
			if (null != sectionDesigner && sectionDesigner.ControlGlyph != glyph)
			{
				return false;
			}

			return IsItemProtected(masterContentService, glyph.Component as IReportComponent);
		}

		public static bool IsItemProtected(ReportComponentDesigner designer)
		{
			if(null == designer)
				return false;
			return IsItemProtected(designer.MasterContentService, designer.Component as IReportComponent);
		}
	}
}
