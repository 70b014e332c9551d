/*
 * Helpers for a report designer. They test font weights, replay keyboard and mouse input through
 * SendInput with the struct layout that matches the process bitness, and copy or destroy report
 * items through the designer host. They also walk parent chains to find enclosing data regions and
 * turn a data-navigator selection into binding expressions. For data binding, AdjustDataBinding
 * dispatches on the navigator's root object; field selections go through GetFieldValue and
 * GetAggregate, and the results are written as shadow properties inside a designer transaction.
 * Defining TRACE keeps the Trace warning and error calls compiled in.
 */
#define TRACE
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Data;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure.ReportData;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;
using System;
using System.Collections;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Design;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Image = GrapeCity.QuaveRen.PageReportModel.Image;
using Themes = GrapeCity.QuaveRen.Expressions.Remote.GlobalDataTypes;
namespace GrapeCity.QuaveRen.Design
{
	internal static partial class Utils
	{
		/// <summary>
		/// True for named heavy weights and for the numeric weights 600 to 900, compared without
		/// regard to case. "Normal", "500" or any unknown text give false, and null or empty input
		/// also gives false.
		/// </summary>
		public static bool IsBold(string weight)
		{
			if (string.IsNullOrEmpty(weight))
			{
				return false;
			}
			// Invariant lowercasing keeps the comparison independent of the current culture's
			// casing rules.
			string lowered = weight.ToLower(CultureInfo.InvariantCulture);
			switch (lowered)
			{
				case "bold":
				case "bolder":
				case "semibold":
				case "extrabold":
				case "heavy":
				case "600":
				case "700":
				case "800":
				case "900":
					return true;
				default:
					return false;
			}
		}

		/// <summary>
		/// The INPUT struct differs in size between 32-bit and 64-bit processes, so the struct
		/// whose size SendInput receives must match the running process.
		/// </summary>
		public static void ReSendInput(KeyEventArgs e)
		{
			if (NativeMethods.Is64BitProcess())
			{
				Utils.ReSendInput64(e);
				return;
			}
			Utils.ReSendInput32(e);
		}

		private static void ReSendInput32(KeyEventArgs e)
		{
			NativeMethods.INPUT input = default(NativeMethods.INPUT);
			// Type 1 is a keyboard event. With dwFlags 0 and wScan 0 this sends a single key-down
			// for the virtual key only.
			input.type = 1U;
			input.ki.wScan = 0;
			input.ki.time = 0L;
			input.ki.dwFlags = 0U;
			input.ki.dwExtraInfo = 0U;
			// KeyCode drops the modifier bits carried in KeyData, so only the bare key is
			// replayed.
			input.ki.wVk = (ushort)e.KeyCode;
			NativeMethods.SendInput(1U, ref input, Marshal.SizeOf<NativeMethods.INPUT>(input));
		}

		private static void ReSendInput64(KeyEventArgs e)
		{
			NativeMethods.INPUT64 input = default(NativeMethods.INPUT64);
			input.type = 1U;
			input.ki.wScan = 0;
			input.ki.time = 0L;
			input.ki.dwFlags = 0U;
			input.ki.dwExtraInfo = 0U;
			input.ki.wVk = (ushort)e.KeyCode;
			NativeMethods.SendInput(1U, ref input, Marshal.SizeOf<NativeMethods.INPUT64>(input));
		}

		/// <summary>
		/// Chooses the 32-bit or 64-bit mouse path by process bitness, the same way the keyboard
		/// overload does.
		/// </summary>
		public static void ReSendInput(MouseButtons button, Point mouseLoc)
		{
			if (NativeMethods.Is64BitProcess())
			{
				Utils.ReSendInput64(button);
				return;
			}
			Utils.ReSendInput32(button);
		}

		private static void ReSendInput32(MouseButtons button)
		{
			// Only the left and right buttons are replayed; any other button returns without
			// sending anything.
			if (button != MouseButtons.Left && button != MouseButtons.Right)
			{
				return;
			}
			NativeMethods.INPUT input = default(NativeMethods.INPUT);
			// Type 0 is a mouse event. Flag 2 is a left-button-down and flag 8 is a
			// right-button-down, and no move flag is set, so the zero dx/dy leave the cursor where
			// it is.
			input.type = 0U;
			input.mi.time = 0;
			input.mi.dwFlags = ((button == MouseButtons.Left) ? 2 : 8);
			input.mi.dx = 0;
			input.mi.dy = 0;
			input.mi.dwExtraInfo = IntPtr.Zero;
			input.mi.mouseData = 0;
			NativeMethods.SendInput(1U, ref input, Marshal.SizeOf<NativeMethods.INPUT>(input));
		}

		private static void ReSendInput64(MouseButtons button)
		{
			if (button != MouseButtons.Left && button != MouseButtons.Right)
			{
				return;
			}
			NativeMethods.INPUT64 input = default(NativeMethods.INPUT64);
			input.type = 0U;
			input.mi.time = 0;
			input.mi.dwFlags = ((button == MouseButtons.Left) ? 2 : 8);
			input.mi.dx = 0;
			input.mi.dy = 0;
			input.mi.dwExtraInfo = IntPtr.Zero;
			input.mi.mouseData = 0;
			NativeMethods.SendInput(1U, ref input, Marshal.SizeOf<NativeMethods.INPUT64>(input));
		}

		/// <summary>
		/// Duplicates an item with all its contents by serializing it and deserializing the copy
		/// into the same designer host. Returns null when the item is unsited, the site offers no
		/// IDesignerHost, or the result is not a ReportItem.
		/// </summary>
		public static ReportItem CopyItemRecursively(ReportItem sourceItem)
		{
			if (sourceItem == null || sourceItem.Site == null)
			{
				return null;
			}
			IDesignerHost designerHost = sourceItem.Site.GetService(typeof(IDesignerHost)) as IDesignerHost;
			if (designerHost == null)
			{
				return null;
			}
			SerializedReportItem serializedReportItem = new SerializedReportItem(sourceItem, null);
			ReportItem reportItem = serializedReportItem.Deserialize(designerHost, null) as ReportItem;
			if (reportItem == null)
			{
				return null;
			}
			return reportItem;
		}

		/// <summary>
		/// Destroys depth-first: nested report items found through the item's designer control are
		/// destroyed before the item itself. Child controls that are not ReportItemDesigner are
		/// skipped.
		/// </summary>
		public static void DestroyComponentRecursively(ReportItem reportItem)
		{
			if (reportItem == null || reportItem.Site == null)
			{
				Trace.TraceWarning("Invalid item to destroy");
				return;
			}
			IDesignerHost designerHost = reportItem.Site.GetService(typeof(IDesignerHost)) as IDesignerHost;
			if (designerHost == null)
			{
				return;
			}
			Control control = designerHost.GetDesigner(reportItem) as Control;
			if (control != null && control.Controls.Count > 0)
			{
				// The child list is copied first, so the loop does not enumerate the live
				// collection while components are destroyed.
				foreach (object child in control.Controls.Cast<object>().ToArray())
				{
					Control childControl = (Control)child;
					ReportItemDesigner reportItemDesigner = childControl as ReportItemDesigner;
					if (reportItemDesigner != null)
					{
						Utils.DestroyComponentRecursively(reportItemDesigner.ReportItem);
					}
				}
			}
			designerHost.DestroyComponent(reportItem);
		}

		/// <summary>
		/// A null control or a transparent back color falls back to the system Window color, so
		/// callers always get a color they can paint with.
		/// </summary>
		public static Color GetBackgroundColor(Control control)
		{
			Color color = (control != null) ? control.BackColor : Color.Transparent;
			if (color == Color.Transparent)
			{
				color = Color.FromKnownColor(KnownColor.Window);
			}
			return color;
		}

		/// <summary>
		/// Checks strict ancestry: the walk starts at child.Parent, so IsParentOf(x, x) is false,
		/// as is any call with a null argument.
		/// </summary>
		public static bool IsParentOf(Control parent, Control child)
		{
			if (parent == null || child == null)
			{
				return false;
			}
			for (Control ancestor = child.Parent; ancestor != null; ancestor = ancestor.Parent)
			{
				if (ancestor == parent)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Resolves a toolbox item to its Type by loading the named assembly. Assembly.GetType
		/// returns null when the type name is not in that assembly.
		/// </summary>
		public static Type GetType(ToolboxItem tool)
		{
			if (tool == null)
			{
				return null;
			}
			Assembly assembly = Assembly.Load(tool.AssemblyName);
			if (assembly == null)
			{
				Trace.TraceError("Failed to load assembly '{0}'", new object[]
				{
					tool.AssemblyName
				});
				return null;
			}
			return assembly.GetType(tool.TypeName);
		}

		/// <summary>
		/// Custom report items that act as data regions are not counted here; only DataRegion
		/// instances are found.
		/// </summary>
		public static DataRegion GetParentDataRegion(IReportComponent reportComponent)
		{
			return Utils.GetParentDataRegionEx(reportComponent, false) as DataRegion;
		}

		/// <summary>
		/// Moves size between a run of selected rows or columns and the neighbour just outside the
		/// run, keeping the total unchanged. indexes must be non-empty, because Min and Max throw
		/// on an empty sequence.
		/// </summary>
		public static void ResizeColumnsRowsSet(ICollection indexes, Length lengthIncrease, Length minSize, Length limit, bool withLast, Func<int, GridRowColumn> getRowColumn, Func<GridRowColumn, Length> getRowColumnSize, Action<int, Length, Length> increaseAction)
		{
			int firstIndex = indexes.Cast<int>().Min();
			int lastIndex = indexes.Cast<int>().Max();
			// With withLast set the neighbour is the one before the first selected index;
			// otherwise it is the one after the last.
			int index = withLast ? (firstIndex - 1) : (lastIndex + 1);
			GridRowColumn gridRowColumn = getRowColumn(index);
			Length remainingSize = getRowColumnSize(gridRowColumn) - lengthIncrease;
			Length increase = lengthIncrease;
			// If the neighbour would end below limit, the transfer is clamped to what it can
			// spare. Example: neighbour 2in, request 0.5in, limit 1.8in gives 1.5 < 1.8, so the
			// increase becomes 0.2in.
			if (remainingSize < limit)
			{
				increase = getRowColumnSize(gridRowColumn) - limit;
			}
			else
			{
				// Otherwise the increase may grow to limit minus the size of any selected item
				// that would still stay under limit after the requested change.
				foreach (int currentIndex in indexes)
				{
					GridRowColumn currentRowColumn = getRowColumn(currentIndex);
					if (getRowColumnSize(currentRowColumn) + lengthIncrease < limit && increase < limit - getRowColumnSize(currentRowColumn))
					{
						increase = limit - getRowColumnSize(currentRowColumn);
					}
				}
			}
			// The neighbour loses the whole increase and each selected item gains an equal share.
			// In the example above, two selected items gain 0.1in each; minSize is passed through
			// to increaseAction.
			increaseAction(index, Length.Multiply(increase, -1f), minSize);
			foreach (int resizedIndex in indexes)
			{
				increaseAction(resizedIndex, Length.Multiply(increase, 1f / (float)indexes.Count), minSize);
			}
		}

		/// <summary>
		/// Returns the component itself when it qualifies, otherwise the nearest qualifying
		/// ancestor. With includeCri, a CustomReportItem whose IsDataRegion is true also qualifies.
		/// Logs a warning and returns null when no ancestor qualifies.
		/// </summary>
		private static ReportItem GetParentDataRegionEx(IReportComponent reportComponent, bool includeCri)
		{
			if (reportComponent == null)
			{
				return null;
			}
			if (reportComponent is DataRegion || (includeCri && reportComponent is CustomReportItem && ((CustomReportItem)reportComponent).IsDataRegion))
			{
				return reportComponent as ReportItem;
			}
			for (IReportComponentContainer reportComponentContainer = reportComponent.Parent; reportComponentContainer != null; reportComponentContainer = reportComponentContainer.Parent)
			{
				if (reportComponentContainer is DataRegion || (includeCri && reportComponentContainer is CustomReportItem && ((CustomReportItem)reportComponentContainer).IsDataRegion))
				{
					return reportComponentContainer as ReportItem;
				}
			}
			Trace.TraceWarning("Failed to find a data region containing item");
			return null;
		}

		/// <summary>
		/// The search starts at the parent so the item does not find itself, and it counts custom
		/// data regions too.
		/// </summary>
		public static bool IsNestedDataRegion(ReportItem reportItem)
		{
			if (!Utils.IsDataRegionEx(reportItem))
			{
				return false;
			}
			IReportComponentContainer parent = reportItem.Parent;
			if (parent == null)
			{
				return false;
			}
			ReportItem parentDataRegionEx = Utils.GetParentDataRegionEx(parent, true);
			// Only the nearest enclosing region is checked, so a FixedPage found there yields
			// false even if regions lie further out.
			return parentDataRegionEx != null && !(parentDataRegionEx is FixedPage);
		}

		/// <summary>
		/// A data region starts the search at its own parent so it is not reported as hosting
		/// itself. The result is true only when the nearest enclosing DataRegion is a Table; a null
		/// component gives false.
		/// </summary>
		public static bool IsHostedInTable(IReportComponent reportComponent)
		{
			DataRegion parentDataRegion;
			if (reportComponent is DataRegion)
			{
				parentDataRegion = Utils.GetParentDataRegion(reportComponent.Parent);
			}
			else
			{
				parentDataRegion = Utils.GetParentDataRegion(reportComponent);
			}
			return parentDataRegion is Table;
		}

		public static bool IsNumericType(Type type)
		{
			if (type.IsArray)
			{
				return false;
			}
			TypeCode typeCode = Type.GetTypeCode(type);
			// The range covers Int16, UInt16, Int32, UInt32, Int64, UInt64, Single, Double and
			// Decimal; Byte, SByte, Char and Boolean fall outside. Nullable types report
			// TypeCode.Object and are not numeric, while an enum reports its underlying type's
			// code.
			return typeCode >= TypeCode.Int16 && typeCode <= TypeCode.Decimal;
		}

		private static bool IsDateTimeType(Type type)
		{
			return !type.IsArray && Type.GetTypeCode(type) == TypeCode.DateTime;
		}

		public static bool IsNumericOrDateField(ISchemaField field)
		{
			return Utils.IsNumericType(field.DataType) || Utils.IsDateTimeType(field.DataType);
		}

		public static string GetAggregate(ISchemaField field)
		{
			return Utils.GetAggregate(field, false);
		}

		/// <summary>
		/// Numeric, object-typed, untyped or null fields get "Sum". Any other field gets "First",
		/// or "Count" when numericRequired is set; for example, a string field gives "First", or
		/// "Count" when numericRequired is set.
		/// </summary>
		private static string GetAggregate(ISchemaField field, bool numericRequired)
		{
			if (field == null || field.DataType == null || field.DataType == typeof(object) || Utils.IsNumericType(field.DataType))
			{
				return "Sum";
			}
			if (!numericRequired)
			{
				return "First";
			}
			return "Count";
		}

		/// <summary>
		/// Builds the value expression and a display label for the field selected in the navigator.
		/// The root object must be an IDataSet and the first node an ISchemaField; otherwise all
		/// outputs are empty.
		/// </summary>
		public static ExpressionInfo GetFieldValue(ReportItem reportItem, DataObjectNavigator navigator, bool aggregate, bool isNumeral, out ExpressionInfo label, out string dataSetName)
		{
			dataSetName = string.Empty;
			label = ExpressionInfo.FromString(string.Empty);
			IDataSet dataSet;
			ISchemaField schemaField;
			if (reportItem == null || navigator == null || (dataSet = (navigator.GetObject() as IDataSet)) == null || navigator.Nodes.Count == 0 || (schemaField = (navigator.Nodes[0].GetObject() as ISchemaField)) == null)
			{
				return ExpressionInfo.FromString(string.Empty);
			}
			// Outside a data region the field is always aggregated, and it is qualified with its
			// data set name when the report has more than one data set or its first data set has a
			// different name.
			bool qualifyDataSet = false;
			DataRegion dataRegion = reportItem as DataRegion;
			if (dataRegion == null)
			{
				if (reportItem.Site != null)
				{
					IDesignerHost designerHost = reportItem.Site.GetService(typeof(IDesignerHost)) as IDesignerHost;
					if (designerHost != null)
					{
						PageReport pageReport = designerHost.RootComponent as PageReport;
						if (pageReport != null && pageReport.Report != null && (pageReport.Report.DataSets.Count > 1 || string.Compare(pageReport.Report.DataSets[0].Name, dataSet.Name, true, CultureInfo.CurrentCulture) != 0))
						{
							qualifyDataSet = true;
						}
					}
				}
				aggregate = true;
			}
			else if (!string.IsNullOrEmpty(dataRegion.DataSetName) && string.Compare(dataRegion.DataSetName, dataSet.Name, true, CultureInfo.CurrentCulture) != 0)
			{
				aggregate = true;
				qualifyDataSet = true;
			}
			dataSetName = dataSet.Name;
			// Inserts a space before each uppercase letter that follows a non-uppercase character,
			// so "OrderDate" becomes "Order Date" and "ProductID" becomes "Product ID".
			string expression = Regex.Replace(schemaField.Name, "([^A-Z])([A-Z])", "$1 $2", RegexOptions.Compiled).Trim();
			label = ExpressionInfo.FromString(expression);
			StringBuilder stringBuilder = new StringBuilder("=");
			string aggregateName = aggregate ? Utils.GetAggregate(schemaField, isNumeral) : string.Empty;
			if (aggregate && string.IsNullOrEmpty(aggregateName))
			{
				aggregateName = "First";
			}
			if (aggregate)
			{
				stringBuilder.Append(aggregateName).Append("(");
			}
			// The result has the shape =Sum(fieldExpr, "Orders"), =Sum(fieldExpr), or =fieldExpr
			// when no aggregate is used.
			stringBuilder.Append(Utils.GenerateFieldValueExpression(schemaField.Name));
			if (aggregate)
			{
				if (qualifyDataSet)
				{
					stringBuilder.Append(", \"").Append(dataSet.Name).Append("\")");
				}
				else
				{
					stringBuilder.Append(")");
				}
			}
			return ExpressionInfo.FromString(stringBuilder.ToString());
		}

		/// <summary>
		/// Applies the same selection checks as GetFieldValue but returns only the aggregate name,
		/// with isNumeral passed as numericRequired.
		/// </summary>
		public static string GetFieldAggregate(ReportItem reportItem, DataObjectNavigator navigator, bool isNumeral)
		{
			ISchemaField schemaField;
			if (reportItem == null || (!(navigator?.GetObject() is IDataSet) || navigator.Nodes.Count == 0 || (schemaField = (navigator.Nodes[0].GetObject() as ISchemaField)) == null))
			{
				return string.Empty;
			}
			string aggregateName = Utils.GetAggregate(schemaField, isNumeral);
			if (string.IsNullOrEmpty(aggregateName))
			{
				aggregateName = "First";
			}
			return aggregateName;
		}

		/// <summary>
		/// Mirrors GetFieldValue, but the scope is a custom report item acting as a data region and
		/// its CustomData.DataSetName. Any other item, including an ordinary DataRegion, takes the
		/// outside-a-region path and is always aggregated.
		/// </summary>
		public static ExpressionInfo GetFieldValueForCustomReportItem(ReportItem reportItem, DataObjectNavigator navigator, bool aggregate, bool isNumeral, out ExpressionInfo label, out string dataSetName)
		{
			dataSetName = string.Empty;
			label = ExpressionInfo.FromString(string.Empty);
			IDataSet dataSet;
			ISchemaField schemaField;
			if (reportItem == null || navigator == null || (dataSet = (navigator.GetObject() as IDataSet)) == null || navigator.Nodes.Count == 0 || (schemaField = (navigator.Nodes[0].GetObject() as ISchemaField)) == null)
			{
				return ExpressionInfo.FromString(string.Empty);
			}
			bool qualifyDataSet = false;
			CustomReportItem customReportItem = reportItem as CustomReportItem;
			if (customReportItem != null && customReportItem.IsDataRegion)
			{
				if (!string.IsNullOrEmpty(customReportItem.CustomData.DataSetName) && string.Compare(customReportItem.CustomData.DataSetName, dataSet.Name, true, CultureInfo.CurrentCulture) != 0)
				{
					aggregate = true;
					qualifyDataSet = true;
				}
			}
			else
			{
				if (reportItem.Site != null)
				{
					IDesignerHost designerHost = reportItem.Site.GetService(typeof(IDesignerHost)) as IDesignerHost;
					if (designerHost != null)
					{
						PageReport pageReport = designerHost.RootComponent as PageReport;
						if (pageReport != null && pageReport.Report != null && (pageReport.Report.DataSets.Count > 1 || string.Compare(pageReport.Report.DataSets[0].Name, dataSet.Name, true, CultureInfo.CurrentCulture) != 0))
						{
							qualifyDataSet = true;
						}
					}
				}
				aggregate = true;
			}
			dataSetName = dataSet.Name;
			string expression = Regex.Replace(schemaField.Name, "([^A-Z])([A-Z])", "$1 $2", RegexOptions.Compiled).Trim();
			label = ExpressionInfo.FromString(expression);
			StringBuilder stringBuilder = new StringBuilder("=");
			string aggregateName = aggregate ? Utils.GetAggregate(schemaField, isNumeral) : string.Empty;
			if (aggregate && string.IsNullOrEmpty(aggregateName))
			{
				aggregateName = "First";
			}
			if (aggregate)
			{
				stringBuilder.Append(aggregateName).Append("(");
			}
			stringBuilder.Append(Utils.GenerateFieldValueExpression(schemaField.Name));
			if (aggregate)
			{
				if (qualifyDataSet)
				{
					stringBuilder.Append(", \"").Append(dataSet.Name).Append("\")");
				}
				else
				{
					stringBuilder.Append(")");
				}
			}
			return ExpressionInfo.FromString(stringBuilder.ToString());
		}

		/// <summary>
		/// Binds the designer's item to the navigator's selection. A report parameter becomes "="
		/// plus its parameter expression, and a Report node's ExpressionInfo is used as is. Images
		/// set their own properties and return early; data set fields go through GetFieldValue.
		/// Returns false when the input is null, the designer is not a field selector, or the
		/// selected node has the wrong type.
		/// </summary>
		public static bool AdjustDataBinding(ReportItemDesigner designer, DataObjectNavigator navigator)
		{
			if (designer == null || designer.ReportItem == null || designer.ReportItem.Parent == null || navigator == null)
			{
				return false;
			}
			if (!(designer is IFieldSelectorDesigner))
			{
				Trace.TraceError("Invalid item to set value");
				return false;
			}
			DataRegion parentDataRegion = Utils.GetParentDataRegion(designer.ReportItem);
			string objectName = string.Empty;
			object dataObject = navigator.GetObject();
			ImageSource imageSource = ImageSource.Database;
			ExpressionInfo item;
			ExpressionInfo dataElement = null;
			if (dataObject is ReportParameterCollection)
			{
				ReportParameter reportParameter = navigator.Nodes[0].GetObject() as ReportParameter;
				if (reportParameter == null)
				{
					return false;
				}
				item = ExpressionInfo.FromString(string.Format(CultureInfo.InvariantCulture, "={0}", new object[]
				{
					Utils.GenerateParameterValueExpression(reportParameter.Name)
				}));
			}
			else if (dataObject is Report)
			{
				ExpressionInfo expressionInfo = navigator.Nodes[0].GetObject() as ExpressionInfo;
				if (expressionInfo == null)
				{
					return false;
				}
				item = expressionInfo;
			}
			else if (dataObject is EmbeddedImageCollection)
			{
				object imageObject = navigator.Nodes[0].GetObject();
				if (imageObject == null)
				{
					return false;
				}
				ExpressionInfo mimeType;
				ExpressionInfo imageValue;
				// An embedded image is referenced by name, while a theme image becomes an
				// expression reading its ImageData.
				if (imageObject is EmbeddedImage)
				{
					imageSource = ImageSource.Embedded;
					mimeType = ExpressionInfo.FromString((imageObject as EmbeddedImage).MIMEType);
					imageValue = ExpressionInfo.FromString((imageObject as EmbeddedImage).Name);
				}
				else
				{
					Themes.Image image = imageObject as Themes.Image;
					if (!(image != null))
					{
						return false;
					}
					imageSource = ImageSource.Database;
					mimeType = ExpressionInfo.FromString(image.MIMEType);
					imageValue = ExpressionInfo.FromString(string.Format("={0}.ImageData", Utils.GenerateThemeImageExpression(image.Name)));
				}
				// The four writes are grouped in one designer transaction, and EndTransaction runs
				// in finally even if a write throws.
				designer.StartTransaction();
				try
				{
					designer.SetShadowProperty("Source", imageSource);
					designer.SetShadowProperty("MIMEType", mimeType);
					designer.SetShadowProperty("Value", imageValue);
					designer.SetShadowProperty("Sizing", ImageSizing.AutoSize);
				}
				finally
				{
					designer.EndTransaction();
				}
				return true;
			}
			else
			{
				// The field is scoped to the enclosing data region when there is one, and without
				// forced aggregation. dataElement receives the split label and objectName the data
				// set name.
				item = Utils.GetFieldValue(parentDataRegion ?? designer.ReportItem, navigator, false, false, out dataElement, out objectName);
				ISchemaField schemaField = navigator.Nodes[0].GetObject() as ISchemaField;
				// Non-array field types are treated as embedded sources; array types such as
				// byte[] and fields that could not be resolved use Database.
				imageSource = ((schemaField == null || schemaField.DataType.IsArray) ? ImageSource.Database : ImageSource.Embedded);
			}
			designer.StartTransaction();
			try
			{
				// objectName is set only by the field branch, so this binds an enclosing region
				// that has no data set yet to the field's data set.
				if (parentDataRegion != null && string.IsNullOrEmpty(parentDataRegion.DataSetName) && !string.IsNullOrEmpty(objectName))
				{
					IDesignerHost designerHost = parentDataRegion.Site.GetService(typeof(IDesignerHost)) as IDesignerHost;
					if (designerHost != null)
					{
						ReportItemDesigner reportItemDesigner = designerHost.GetDesigner(parentDataRegion) as ReportItemDesigner;
						if (reportItemDesigner != null)
						{
							reportItemDesigner.SetShadowProperty("DataSetName", objectName);
						}
					}
				}
				if (designer.ReportItem is Image)
				{
					designer.SetShadowProperty("Source", imageSource);
					// Field-bound images always get an image/bmp MIME type, whatever the field
					// holds.
					designer.SetShadowProperty("MIMEType", ExpressionInfo.FromString("image/bmp"));
					designer.SetShadowProperty("Value", item);
					designer.SetShadowProperty("Sizing", ImageSizing.AutoSize);
				}
				else
				{
					designer.SetShadowProperty("Value", item);
					// The split label becomes the DataElementName only when it is non-empty.
					if (!string.IsNullOrEmpty(dataElement?.Expression))
					{
						designer.SetShadowProperty("DataElementName", dataElement.Expression);
					}
				}
			}
			finally
			{
				designer.EndTransaction();
			}
			return true;
		}

		/// <summary>
		/// True only for report-data selections whose first node is a data set field typed exactly
		/// as byte[].
		/// </summary>
		public static bool IsDataSuitableForImage(DataObjectNavigator navigator)
		{
			if (navigator == null)
			{
				return false;
			}
			if (navigator.ObjectCategory != DataObjectNavigator.Category.ReportData)
			{
				return false;
			}
			ISchemaField schemaField;
			if (!(navigator.GetObject() is IDataSet) || navigator.Nodes.Count == 0 || (schemaField = (navigator.Nodes[0].GetObject() as ISchemaField)) == null)
			{
				return false;
			}
			return schemaField.DataType == typeof(byte[]);
		}
	}
}
