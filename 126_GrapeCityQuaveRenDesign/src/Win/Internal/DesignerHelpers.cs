/*
 * Static helpers for the report designer. They tear down report items together with their nested
 * designers, walk a component's parent chain to find the enclosing data region, and classify field
 * types. They also build value expressions from whatever is selected in a data object navigator.
 * AdjustDataBinding ties these together: it picks an expression from the navigator's selection (a
 * parameter, a report expression, an image or a dataset field through GetFieldValue) and writes it
 * onto the designer's shadow properties inside a transaction. Before that it binds an unbound
 * enclosing data region to the field's dataset. Most methods here answer null, false or empty
 * values instead of throwing when an input is missing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using GrapeCity.Enterprise.Data.Expressions;
using DataFieldInfo = GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure.ReportData.ISchemaField;

namespace GrapeCity.QuaveRen.Design.Win.Internal
{
	internal static partial class DesignerHelpers
	{
		/// <summary>
		/// Destroys depth first. The item's designer is treated as a Control, and each child
		/// control that is a ReportItemDesigner has its own report item destroyed first. Nothing
		/// happens without a site or a designer host.
		/// </summary>
		public static void DestroyComponentRecursively(PageReportModel.ReportItem reportItem)
		{
			if (reportItem == null || reportItem.Site == null)
			{
				return;
			}
			IDesignerHost designerHost = reportItem.Site.GetService(typeof(IDesignerHost)) as IDesignerHost;
			if (designerHost == null)
			{
				return;
			}
			if (designerHost.GetDesigner(reportItem) is Control { Controls: var controls } && controls.Count > 0)
			{
				// The child controls are copied to an array first, so the loop is not walking the
				// live collection while components are being destroyed.
				foreach (Control item in controls.Cast<Control>().ToArray())
				{
					if (item is DdrDesigner.Designers.ReportItemDesigner reportItemDesigner)
					{
						DestroyComponentRecursively(reportItemDesigner.ReportItem);
					}
				}
			}
			// The item itself goes only after all of its descendants have been handled.
			designerHost.DestroyComponent(reportItem);
		}

		/// <summary>
		/// A null control, or a BackColor equal to Color.Transparent, falls back to the system
		/// Window colour.
		/// </summary>
		public static Color GetBackgroundColor(Control control)
		{
			var res = Color.Transparent;
			if (control != null)
				res = control.BackColor;
			if (res == Color.Transparent)
				res = Color.FromKnownColor(KnownColor.Window);
			return res;
		}

		public static bool IsParentOf(Control parent, Control child)
		{
			if (parent == null || child == null)
				return false;
			// The walk starts at child.Parent, so a control is never reported as its own parent;
			// only strict ancestors match.
			for (var ctl = child.Parent; ctl != null; ctl = ctl.Parent)
				if (ctl == parent)
					return true;
			return false;
		}

		/// <summary>
		/// A null tool gives null. Assembly.Load throws rather than returning null when the
		/// assembly cannot be loaded, and Assembly.GetType returns null for an unknown type name.
		/// </summary>
		public static Type GetType(ToolboxItem tool)
		{
			Assembly assembly = tool == null ? null : Assembly.Load(tool.AssemblyName);

			if (null == assembly)
				return null;

			return assembly.GetType(tool.TypeName);
		}

		public static PageReportModel.DataRegion GetParentDataRegion(PageReportModel.IReportComponent reportComponent)
		{
			// Custom report items are not accepted as regions here, and the result is cast to
			// DataRegion.
			return GetParentDataRegionEx(reportComponent, includeCri: false) as PageReportModel.DataRegion;
		}

		/// <summary>
		/// Shifts size between a set of rows or columns and the single neighbour just before the
		/// lowest index (withLast) or just after the highest. The neighbour loses len and each
		/// selected index gains len divided by the count, so the total size is kept. Example:
		/// neighbour 2in, limit 0.5in, increase 1.8in; 2 - 1.8 &lt; 0.5, so len becomes 1.5in,
		/// leaving the neighbour at exactly 0.5in and giving each of two selected columns 0.75in.
		/// </summary>
		public static void ResizeColumnsRowsSet(ICollection indexes, PageReportModel.Length lengthIncrease, PageReportModel.Length minSize, PageReportModel.Length limit, bool withLast, Func<int, DdrDesigner.Tools.GridRowColumn> getRowColumn, Func<DdrDesigner.Tools.GridRowColumn, PageReportModel.Length> getRowColumnSize, Action<int, PageReportModel.Length, PageReportModel.Length> increaseAction)
		{
			// The indexes must be ints. Min and Max throw on an empty collection.
			var min = indexes.Cast<int>().Min();
			var max = indexes.Cast<int>().Max();
			var adjacentIndex = withLast ? min - 1 : max + 1;
			var rc = getRowColumn(adjacentIndex);
			PageReportModel.Length len = lengthIncrease;
			if (getRowColumnSize(rc) - lengthIncrease < limit)
			{
				// prevent going less than limits
				len = getRowColumnSize(rc) - limit;
			}
			else
			{
				// try to redistribute length without violating limit
				foreach (int index in indexes)
				{
					var c = getRowColumn(index);
					// When shrinking (a negative increase), len is raised so that a selected item
					// is not pushed below the limit. Example: size 1.2in, increase -1in, limit
					// 0.5in gives len = -0.7in, so a single selected item ends at 0.5in.
					if (getRowColumnSize(c) + lengthIncrease < limit && len < (limit - getRowColumnSize(c)))
					{
						len = limit - getRowColumnSize(c);
					}
				}
			}
			// adjust given columns
			// len is either input increase of less
			increaseAction(adjacentIndex, PageReportModel.Length.Multiply(len, -1f), minSize);
			foreach (int index in indexes)
			{
				increaseAction(index, PageReportModel.Length.Multiply(len, 1f / indexes.Count), minSize);
			}
		}

		/// <summary>
		/// Returns the component itself if it is a region, otherwise the nearest region up the
		/// Parent chain. With includeCri, a CustomReportItem whose IsDataRegion is true also
		/// counts. The return type is ReportItem so that both kinds fit.
		/// </summary>
		private static PageReportModel.ReportItem GetParentDataRegionEx(PageReportModel.IReportComponent reportComponent, bool includeCri)
		{
			PageReportModel.IReportComponent r = reportComponent;
			if (r == null)
			{
				return null;
			}

			if (reportComponent is PageReportModel.DataRegion)
			{
				return reportComponent as PageReportModel.ReportItem;
			}
			if (includeCri && reportComponent is PageReportModel.CustomReportItem && (reportComponent as PageReportModel.CustomReportItem).IsDataRegion)
			{
				return reportComponent as PageReportModel.ReportItem;
			}
			PageReportModel.IReportComponentContainer rcc = reportComponent.Parent;
			while (rcc != null)
			{
				if (rcc is PageReportModel.DataRegion)
				{
					return rcc as PageReportModel.ReportItem;
				}
				if (includeCri && rcc is PageReportModel.CustomReportItem &&
					(rcc as PageReportModel.CustomReportItem).IsDataRegion)
				{
					return rcc as PageReportModel.ReportItem;
				}
				rcc = rcc.Parent;
			}
			return null;
		}

		/// <summary>
		/// An item counts as nested only if it passes IsDataRegionEx and some ancestor container is
		/// a region (custom data regions included), and that ancestor is not a FixedPage.
		/// </summary>
		public static bool IsNestedDataRegion(PageReportModel.ReportItem reportItem)
		{
			if (!IsDataRegionEx(reportItem))
			{
				return false;
			}
			PageReportModel.IReportComponentContainer rcc = reportItem.Parent;
			if (rcc == null)
			{
				return false;
			}
			// The search starts at the parent container so the item does not find itself.
			PageReportModel.ReportItem ri = GetParentDataRegionEx(rcc, includeCri: true);
			if (ri != null)
			{
				return !(ri is PageReportModel.FixedPage);
			}
			return false;
		}

		public static bool IsHostedInTable(PageReportModel.IReportComponent reportComponent)
		{
			// A data region starts from its parent so it does not match itself. Only the nearest
			// enclosing region is checked, so a region inside a list inside a table yields false.
			PageReportModel.DataRegion dataRegion = reportComponent is PageReportModel.DataRegion ?
				GetParentDataRegion(reportComponent.Parent) : GetParentDataRegion(reportComponent);
			return dataRegion is PageReportModel.Table ? true : false;
		}

		/// <summary>
		/// Byte and SByte are not listed, so byte fields are not numeric. Nullable types report
		/// TypeCode.Object and give false, while enums report their underlying code and can give
		/// true.
		/// </summary>
		public static bool IsNumericType(Type type)
		{
			if (type.IsArray)
				return false;
			switch (Type.GetTypeCode(type))
			{
				case TypeCode.Int16:
				case TypeCode.UInt16:
				case TypeCode.Int32:
				case TypeCode.UInt32:
				case TypeCode.Int64:
				case TypeCode.UInt64:
				case TypeCode.Single:
				case TypeCode.Double:
				case TypeCode.Decimal:
					return true;
			}
			return false;
		}

		private static bool IsDateTimeType(Type type)
		{
			if (type.IsArray)
				return false;
			if (Type.GetTypeCode(type) == TypeCode.DateTime)
				return true;
			return false;
		}

		public static bool IsNumericOrDateField(DataFieldInfo field)
		{
			return IsNumericType(field.DataType) || IsDateTimeType(field.DataType);
		}

		public static string GetAggregate(DataFieldInfo field)
		{
			return GetAggregate(field, numericRequired: false);
		}

		/// <summary>
		/// Returns Sum for a null field, a field with no type or with type object, and numeric
		/// fields. Other fields get Count when numericRequired is set and First otherwise; a string
		/// field with numericRequired, for example, gets Count.
		/// </summary>
		private static string GetAggregate(DataFieldInfo field, bool numericRequired)
		{
			if (field == null || field.DataType == null || field.DataType == typeof(Object) || IsNumericType(field.DataType))
				return "Sum";
			else if (numericRequired)
				return "Count";
			else
				return "First";
		}

		/// <summary>
		/// Builds "=" + optional aggregate + field expression + optional dataset scope. Example:
		/// for a text box, a field named UnitPrice and a report with two datasets, the result is
		/// =Sum(&lt;field expression&gt;, "Sales"), where Sales is the dataset name.
		/// </summary>
		public static ExpressionInfo GetFieldValue(PageReportModel.ReportItem reportItem,
			DdrDesigner.Services.Data.DataObjectNavigator navigator, bool aggregate, bool isNumeral, out ExpressionInfo label, out string dataSetName, out string dataElementName)
		{
			label = ExpressionInfo.FromString(string.Empty);
			// On any missing piece, both names and the returned expression are empty, and the
			// label is left empty.
			if (reportItem == null
				|| navigator == null
				|| !(navigator.GetObject() is PageReportModel.IDataSet dataSet)
				|| navigator.Nodes.Count == 0
				|| !(navigator.Nodes[0].GetObject() is DataFieldInfo field))
			{
				dataSetName = string.Empty;
				dataElementName = string.Empty;
				return ExpressionInfo.FromString(string.Empty);
			}
			bool includeDataSetName = false;
			if (reportItem is PageReportModel.DataRegion dataRegion)
			{
				// A region bound to a different dataset (compared case-insensitively) forces an
				// aggregate scoped to the field's dataset. A region that is unbound or bound to
				// the same dataset keeps the caller's aggregate flag.
				if (!string.IsNullOrEmpty(dataRegion.DataSetName) && string.Compare(dataRegion.DataSetName, dataSet.Name, true, CultureInfo.CurrentCulture) != 0)
				{
					aggregate = true;
					includeDataSetName = true;
				}
			}
			else
			{
				if (reportItem.Site != null)
				{
					if (reportItem.Site.GetService(typeof(IDesignerHost)) is IDesignerHost host)
					{
						// We should include the dataset name only if the report contains more than one datasets,
						// or if the the report only contains one dataset but its a different one.
						if (host.RootComponent is PageReport pageReport)
						{
							if (pageReport.Report != null)
							{
								// The scope is added when the report has several datasets, or when
								// its first dataset differs from the field's.
								if (pageReport.Report.DataSets.Count > 1 || string.Compare(pageReport.Report.DataSets[0].Name, dataSet.Name, true, CultureInfo.CurrentCulture) != 0)
								{
									includeDataSetName = true;
								}
							}
						}
					}
				}
				// Items that are not data regions always aggregate, whether or not the dataset
				// name was added.
				aggregate = true;
			}
			dataSetName = dataSet.Name;
			dataElementName = field.Name;
			// The label splits the field name before each capital that follows a non-capital, so
			// OrderID becomes "Order ID" and ID stays "ID".
			string labelStr = Regex.Replace(dataElementName, "([^A-Z])([A-Z])", "$1 $2", RegexOptions.Compiled).Trim();
			label = ExpressionInfo.FromString(labelStr);
			StringBuilder fieldValueExpr = new StringBuilder("=");
			// isNumeral is passed as numericRequired, so non-numeric fields then get Count instead
			// of First.
			string funcName = aggregate ? GetAggregate(field, isNumeral) : string.Empty;
			if (aggregate && string.IsNullOrEmpty(funcName))
				funcName = "First";
			if (aggregate)
				fieldValueExpr.Append(funcName).Append("(");
			fieldValueExpr.Append(GenerateFieldValueExpression(field.Name));
			if (aggregate)
			{
				if (includeDataSetName)
					fieldValueExpr.Append(", \"").Append(dataSet.Name).Append("\")");
				else
					fieldValueExpr.Append(")");
			}

			return ExpressionInfo.FromString(fieldValueExpr.ToString());
		}

		/// <summary>
		/// Reports only the aggregate function name GetAggregate would choose for the navigator's
		/// field, or an empty string when any input is missing.
		/// </summary>
		public static string GetFieldAggregate(PageReportModel.ReportItem reportItem, DdrDesigner.Services.Data.DataObjectNavigator navigator, bool isNumeral)
		{
			if (reportItem == null)
			{
				return string.Empty;
			}
			if (navigator == null)
			{
				return string.Empty;
			}
			if (!(navigator.GetObject() is PageReportModel.IDataSet))
			{
				return string.Empty;
			}
			if (navigator.Nodes.Count == 0 || !(navigator.Nodes[0].GetObject() is DataFieldInfo field))
			{
				return string.Empty;
			}
			string npFuncName = GetAggregate(field, isNumeral);
			if (string.IsNullOrEmpty(npFuncName))
				npFuncName = "First";
			return npFuncName;
		}

		/// <summary>
		/// Works the same way as GetFieldValue, but scoping is decided by a custom report item
		/// acting as a data region, through its CustomData.DataSetName, and no label is produced.
		/// </summary>
		public static ExpressionInfo GetFieldValueForCustomReportItem(PageReportModel.ReportItem reportItem,
			DdrDesigner.Services.Data.DataObjectNavigator navigator, bool aggregate, bool isNumeral, out string dataSetName, out string dataElementName)
		{
			dataSetName = string.Empty;
			dataElementName = string.Empty;
			if (reportItem == null
				|| navigator == null
				|| !(navigator.GetObject() is PageReportModel.IDataSet dataSet)
				|| navigator.Nodes.Count == 0
				|| !(navigator.Nodes[0].GetObject() is DataFieldInfo field))
			{
				return ExpressionInfo.FromString(string.Empty);
			}
			bool includeDataSetName = false;
			if (reportItem is PageReportModel.CustomReportItem cri && cri.IsDataRegion)
			{
				if (!string.IsNullOrEmpty(cri.CustomData.DataSetName) && string.Compare(cri.CustomData.DataSetName, dataSet.Name, true, CultureInfo.CurrentCulture) != 0)
				{
					aggregate = true;
					includeDataSetName = true;
				}
			}
			else
			{
				if (reportItem.Site != null)
				{
					if (reportItem.Site.GetService(typeof(IDesignerHost)) is IDesignerHost host)
					{
						// We should include the dataset name only if the report contains more than one datasets,
						// or if the the report only contains one dataset but its a different one.
						if (host.RootComponent is PageReport pageReport)
						{
							if (pageReport.Report != null)
							{
								if (pageReport.Report.DataSets.Count > 1 || string.Compare(pageReport.Report.DataSets[0].Name, dataSet.Name, true, CultureInfo.CurrentCulture) != 0)
								{
									includeDataSetName = true;
								}
							}
						}
					}
				}
				aggregate = true;
			}
			dataSetName = dataSet.Name;
			dataElementName = field.Name;
			StringBuilder fieldValueExpr = new StringBuilder("=");
			string funcName = aggregate ? GetAggregate(field, isNumeral) : string.Empty;
			if (aggregate && string.IsNullOrEmpty(funcName))
				funcName = "First";
			if (aggregate)
				fieldValueExpr.Append(funcName).Append("(");
			fieldValueExpr.Append(GenerateFieldValueExpression(field.Name));
			if (aggregate)
			{
				if (includeDataSetName)
					fieldValueExpr.Append(", \"").Append(dataSet.Name).Append("\")");
				else
					fieldValueExpr.Append(")");
			}

			return ExpressionInfo.FromString(fieldValueExpr.ToString());
		}

		/// <summary>
		/// Returns false without changing anything unless the designer has a report item with a
		/// parent and implements IFieldSelectorDesigner.
		/// </summary>
		public static bool AdjustDataBinding(DdrDesigner.Designers.ReportItemDesigner designer,
			DdrDesigner.Services.Data.DataObjectNavigator navigator)
		{
			if (designer == null)
			{
				return false;
			}
			if (designer.ReportItem == null)
			{
				return false;
			}
			if (((PageReportModel.ReportComponent)designer.ReportItem).Parent == null)
			{
				return false;
			}
			if (navigator == null)
			{
				return false;
			}
			if (!(designer is DdrDesigner.Designers.IFieldSelectorDesigner fieldSelectorDesigner))
			{
				return false;
			}
			// The enclosing region decides how the field expression is scoped and may be bound to
			// the field's dataset below.
			PageReportModel.DataRegion dataRegion = DesignerHelpers.GetParentDataRegion(designer.ReportItem);

			string dataSetName = string.Empty;
			string dataElementName = string.Empty;
			var nodeObject = navigator.GetObject();
			ExpressionInfo valueExpression;
			PageReportModel.ImageSource imageSource = PageReportModel.ImageSource.Database;
			if (nodeObject is PageReportModel.ReportParameterCollection)
			{

				PageReportModel.ReportParameter p = navigator.Nodes[0].GetObject() as PageReportModel.ReportParameter;
				if (p == null)
				{
					return false;
				}
				// Parameter nodes become "=" followed by the parameter expression.
				valueExpression = ExpressionInfo.FromString(string.Format(CultureInfo.InvariantCulture, "={0}", DesignerHelpers.GenerateParameterValueExpression(p.Name)));
			}
			else if (nodeObject is PageReportModel.Report)
			{
				// Report nodes must carry a ready-made ExpressionInfo, which is used as is.
				ExpressionInfo exExpression = navigator.Nodes[0].GetObject() as ExpressionInfo;
				if (exExpression == null)
				{
					return false;
				}
				valueExpression = exExpression;
			}
			else if (nodeObject is PageReportModel.EmbeddedImageCollection)
			{
				object pItem = navigator.Nodes[0].GetObject();
				if (pItem == null)
				{
					return false;
				}

				ExpressionInfo mimeTypeExpression;
				ExpressionInfo valueExpr;
				// An embedded image is referenced by name with Embedded source. A theme image uses
				// Database source with an expression that reads its ImageData.
				if (pItem is PageReportModel.EmbeddedImage embImage)
				{
					imageSource = PageReportModel.ImageSource.Embedded;
					mimeTypeExpression = ExpressionInfo.FromString(embImage.MIMEType);
					valueExpr = ExpressionInfo.FromString(embImage.Name);
				}
				else if (pItem is Rdl.Themes.Image image)
				{
					imageSource = PageReportModel.ImageSource.Database;
					mimeTypeExpression = ExpressionInfo.FromString(image.MIMEType);
					valueExpr = ExpressionInfo.FromString(string.Format("={0}.ImageData", DesignerHelpers.GenerateThemeImageExpression(image.Name)));
				}
				else
				{
					return false;
				}
				// Image nodes commit in their own transaction and return early, so the region
				// dataset binding below is skipped for them.
				designer.StartTransaction();
				try
				{
					designer.SetShadowProperty("Source", imageSource);
					designer.SetShadowProperty("MIMEType", mimeTypeExpression);
					designer.SetShadowProperty("Value", valueExpr);
					designer.SetShadowProperty("Sizing", PageReportModel.ImageSizing.AutoSize);
				}
				finally
				{
					designer.EndTransaction();
				}
				return true;
			}
			else
			{
				// The region is passed when there is one, so scoping compares against the region's
				// dataset; aggregation is not requested up front.
				ExpressionInfo fieldValueExpression = DesignerHelpers.GetFieldValue(dataRegion ?? designer.ReportItem, navigator, false, false,
					out ExpressionInfo fieldLabelExpression, out dataSetName, out dataElementName);
				DataFieldInfo field = navigator.Nodes[0].GetObject() as DataFieldInfo;
				// A missing field or an array-typed field (such as byte[]) means Database source;
				// any other field type means Embedded.
				imageSource = (field == null || field.DataType.IsArray) ? PageReportModel.ImageSource.Database :
					PageReportModel.ImageSource.Embedded;
				valueExpression = fieldValueExpression;
			}
			// EndTransaction sits in finally, so it runs even when a property setter throws.
			designer.StartTransaction();
			try
			{
				// Only an unbound region is given the field's dataset; a region already bound is
				// left alone.
				if (dataRegion != null && string.IsNullOrEmpty(dataRegion.DataSetName))
				{
					// Update dataset binding so the value expression can be evaluated.
					if (dataRegion.Site.GetService(typeof(IDesignerHost)) is IDesignerHost host)
					{
						if (host.GetDesigner(dataRegion) is DdrDesigner.Designers.ReportItemDesigner regionDesigner)
						{
							if (!string.IsNullOrEmpty(dataSetName))
								regionDesigner.SetShadowProperty("DataSetName", dataSetName);
						}
					}
				}

				if (designer.ReportItem is PageReportModel.Image)
				{
					designer.SetShadowProperty("Source", imageSource);
					// Image items always get the MIME type image/bmp on this path.
					designer.SetShadowProperty("MIMEType", ExpressionInfo.FromString("image/bmp"));
					designer.SetShadowProperty("Value", valueExpression);
					designer.SetShadowProperty("Sizing", PageReportModel.ImageSizing.AutoSize);
				}
				else
				{
					designer.SetShadowProperty("Value", valueExpression);
					if (!string.IsNullOrEmpty(dataElementName))
						designer.SetShadowProperty("DataElementName", dataElementName);
				}
			}
			finally
			{
				designer.EndTransaction();
			}
			return true;
		}

		/// <summary>
		/// Only the Variable category qualifies. It is true for a single EmbeddedImage node, or for
		/// a dataset field whose type is exactly byte[].
		/// </summary>
		public static bool IsDataSuitableForImage(DdrDesigner.Services.Data.DataObjectNavigator navigator)
		{
			if (navigator == null)
				return false;

			switch (navigator.ObjectCategory)
			{
				case DdrDesigner.Services.Data.DataObjectNavigator.Category.Variable:
					if (navigator.Nodes.Count == 1 &&
						navigator.Nodes[0].ObjectType == typeof(PageReportModel.EmbeddedImage))
					{
						return true;
					}

					if (!(navigator.GetObject() is PageReportModel.IDataSet) || navigator.Nodes.Count == 0 || !(navigator.Nodes[0].GetObject() is DataFieldInfo field))
					{
						return false;
					}
					return field.DataType == typeof(Byte[]);

				default:
					return false;
			}
		}
	}
}
