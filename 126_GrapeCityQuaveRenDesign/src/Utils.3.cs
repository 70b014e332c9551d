/*
 * Static helpers for the report designer. Mouse and key input is replayed through Win32 SendInput,
 * using the INPUT or INPUT64 layout that matches the process bitness. Report items are copied and
 * destroyed through the IDesignerHost reached from their Site. Parent chains of controls and
 * report components are walked to find enclosing data regions. Data objects picked in a
 * DataObjectNavigator become binding expressions, which AdjustDataBinding writes to an item's
 * designer inside a designer transaction.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Data;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure.ReportData;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.Expressions;


namespace GrapeCity.QuaveRen.Design
{
	/// <summary>
	/// This is a library class that contains static utility methods.
	/// </summary>
	internal static partial class Utils
	{
		#region Imports

		/// <summary>
		/// Sends one keyboard event whose virtual key is the key from e.KeyCode, using the 64-bit
		/// INPUT64 layout; type 1 selects the keyboard member of the input union, and a zero
		/// dwFlags sends no flags.
		/// </summary>
		private static void ReSendInput64

    (KeyEventArgs e)
		{
			var input64 = new NativeMethods.INPUT64();
			input64.type = 1;
			input64.ki.wScan = 0;
			input64.ki.time = 0;
			input64.ki.dwFlags = 0;
			input64.ki.dwExtraInfo = 0;
			input64.ki.wVk = (ushort)e.KeyCode;
			// The size argument comes from Marshal.SizeOf of the struct actually passed, so it
			// always matches the 64-bit layout.
			NativeMethods.SendInput(1, ref input64, Marshal.SizeOf(input64));
		}

		/// <summary>
		/// Chooses the input struct layout from the process bitness, because SendInput checks the
		/// struct size it is given and the two layouts differ in size. Only the left and right
		/// buttons produce an event; any other button sends nothing.
		/// </summary>
		public static void ReSendInput(MouseButtons button, Point mouseLoc)
		{
			if (NativeMethods.Is64BitProcess())
				ReSendInput64(button);
			else
				ReSendInput32(button);
		}


		private static void ReSendInput32(MouseButtons button)
			{
			switch (button)
			{
				case MouseButtons.Left:
				case MouseButtons.Right:
					var input = new NativeMethods.INPUT();
					input.type = 0; // INPUT_MOUSE
					input.mi.time = 0;
					// The left and right buttons get different flag values; no coordinates or
					// mouse data are set.
					input.mi.dwFlags = button == MouseButtons.Left ? 0x0002 : 0x0008;
					input.mi.dx = 0;
					input.mi.dy = 0;
					input.mi.dwExtraInfo = new IntPtr(0);
					input.mi.mouseData = 0;
					NativeMethods.SendInput(1, ref input, Marshal.SizeOf(input));
					break;
				default:
					break;
			}
		}

		private static void ReSendInput64(MouseButtons button)
		{
			switch (button)
			{
				case MouseButtons.Left:
				case MouseButtons.Right:
					var input64 = new NativeMethods.INPUT64();
					input64.type = 0; // INPUT_MOUSE
					input64.mi.time = 0;
					input64.mi.dwFlags = button == MouseButtons.Left ? 0x0002 : 0x0008;
					input64.mi.dx = 0;
					input64.mi.dy = 0;
					input64.mi.dwExtraInfo = new IntPtr(0);
					input64.mi.mouseData = 0;
					NativeMethods.SendInput(1, ref input64, Marshal.SizeOf(input64));
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Copies an item by serializing it with SerializedReportItem and deserializing it into the
		/// same designer host, so the copy belongs to the source item's design surface. Returns
		/// null when the item is not sited, no host is found, or deserialization yields nothing.
		/// </summary>
		public static ReportItem CopyItemRecursively(ReportItem sourceItem)
		{
			if (sourceItem == null || sourceItem.Site == null)
				return null;
			var selectedItemDesignerHost = sourceItem.Site.GetService(typeof(IDesignerHost)) as IDesignerHost;
			if (selectedItemDesignerHost == null)
				return null;
			var serializedItem = new SerializedReportItem(sourceItem);
			var deserializedItem = serializedItem.Deserialize(selectedItemDesignerHost);
			if (deserializedItem == null)
				return null;
			return deserializedItem;
		}

		/// <summary>
		/// Destroys child items before their parent. The item's designer is treated as a Control,
		/// and each child control that is a ReportItemDesigner has its ReportItem destroyed first,
		/// depth-first.
		/// </summary>
		public static void DestroyComponentRecursively(ReportItem reportItem)
		{
			if (reportItem == null || reportItem.Site == null)
				return;
			var selectedItemDesignerHost = reportItem.Site.GetService(typeof(IDesignerHost)) as IDesignerHost;
			if (selectedItemDesignerHost == null)
				return;

			var conrtol = selectedItemDesignerHost.GetDesigner(reportItem) as Control;
			if (conrtol != null && conrtol.Controls.Count > 0)
			{
				// The child controls are copied to an array first, because destroying a child
				// changes the Controls collection during the loop.
				foreach (var child in conrtol.Controls.Cast<object>().ToArray())
				{
					var itemDesigner = child as ReportItemDesigner;
					if (itemDesigner != null)
					{
						DestroyComponentRecursively(itemDesigner.ReportItem);
					}
				}
			}
			selectedItemDesignerHost.DestroyComponent(reportItem);
		}

		/// <summary>
		/// A null control or a Transparent back color both fall back to the system Window color, so
		/// callers always get a color they can paint with.
		/// </summary>
		public static Color GetBackgroundColor(Control control)
		{
			var color = control != null ? control.BackColor : Color.Transparent;
			if (color == Color.Transparent)
				color = Color.FromKnownColor(KnownColor.Window);
			return color;
		}

		/// <summary>
		/// Gets a value indicating whether the control is child for specified parent.
		/// </summary>
		/// <param name="parent">The parent control.</param>
		/// <param name="child">The child control.</param>
		/// <returns>True if the control is child for specified parent, otherwise false.</returns>
		public static bool IsParentOf(Control parent, Control child)
		{
			if (parent == null || child == null) return false;
			// Starts at child.Parent, so a control is never its own parent. Any ancestor counts,
			// not only the direct parent.
			for (Control parentControl = child.Parent; parentControl != null; parentControl = parentControl.Parent)
			{
				if (parentControl == parent) return true;
			}
			return false;
		}

		#endregion

		#region Static methods

		/// <summary>
		/// Gets runtime Type by Ddr-Designer toolbox item.
		/// </summary>
		/// <param name="tool">Ddr-Designer toolbox item.</param>
		/// <returns>Runtime Type of the tool or Null if the tool is null.</returns>
		public static Type GetType(ToolboxItem tool)
		{
			// Assembly.Load throws if the assembly cannot be resolved. Assembly.GetType returns
			// null for an unknown type name.
			if (tool == null)
				return null;
			Assembly assembly = Assembly.Load(tool.AssemblyName);
			if (null == assembly)
				return null;
			return assembly.GetType(tool.TypeName);
		}

		/// <summary>
		/// Gets DataRegion which hosts this ReportComponent.
		/// </summary>
		/// <param name="reportComponent">A consumer ReportComponent.</param>
		/// <returns>DataRegion control hosts this ReportComponent. Null if no hosting DataRegion found.</returns>
		public static DataRegion GetParentDataRegion(IReportComponent reportComponent)
		{
			return GetParentDataRegionEx(reportComponent, false) as DataRegion;
		}
		/// <summary>
		/// Resizes the selected rows or columns by taking the size from one neighbour. The
		/// neighbour is the element before the first index when withLast is true, otherwise the one
		/// after the last. Example with limit 5: grow {2,3} by 10 with neighbour 4 of size 12.
		/// Since 12-10=2 is below 5, the change is capped at 12-5=7: the neighbour shrinks by 7 and
		/// each selected element grows by 3.5. An empty index set throws from Min.
		/// </summary>
		public static void ResizeColumnsRowsSet(ICollection indexes, Length lengthIncrease, Length minSize, Length limit, bool withLast, Func<int, GridRowColumn> getRowColumn, Func<GridRowColumn, Length> getRowColumnSize, Action<int, Length, Length> increaseAction)
		{
			var firstIndex = indexes.Cast<int>().Min();
			var lastIndex = indexes.Cast<int>().Max();

			var leadingIndex = withLast ? firstIndex - 1 : lastIndex + 1;
			var leadingElement = getRowColumn(leadingIndex);
			var leadingNewSize = getRowColumnSize(leadingElement) - lengthIncrease;
			var leadingSizeChange = lengthIncrease;
			if (leadingNewSize < limit)
			{
				leadingSizeChange = getRowColumnSize(leadingElement) - limit;
			}
			else
			{
				// Only reached when the neighbour can absorb the whole change; a shrink (negative
				// increase) is then reduced so no selected element drops below limit. Example:
				// increase -4 and a selected size of 6 give 2<5, so the change becomes 5-6=-1.
				foreach (int index in indexes)
				{
					var element = getRowColumn(index);
					if (getRowColumnSize(element) + lengthIncrease < limit)
					{
						if (leadingSizeChange < (limit - getRowColumnSize(element)))
							leadingSizeChange = limit - getRowColumnSize(element);
					}
				}
			}
			// The neighbour gets the opposite of the total change, and the total is then split
			// evenly over the selected elements, so the combined size stays the same.
			increaseAction(leadingIndex, Length.Multiply(leadingSizeChange, -1), minSize);

			foreach (int index in indexes)
				increaseAction(index, Length.Multiply(leadingSizeChange, 1f / indexes.Count), minSize);
		}

		/// <summary>
		/// Returns the component itself if it already qualifies, otherwise the nearest qualifying
		/// ancestor. When includeCri is true, a CustomReportItem whose IsDataRegion is true also
		/// qualifies as a data region.
		/// </summary>
		private static ReportItem GetParentDataRegionEx(IReportComponent reportComponent, bool includeCri)
		{
			if (reportComponent == null)
				return null;
			if (reportComponent is DataRegion || (includeCri && reportComponent is CustomReportItem && ((CustomReportItem)reportComponent).IsDataRegion))
				return reportComponent as ReportItem;
			for (var top = reportComponent.Parent; top != null; top = ((IReportComponent)top).Parent)
				if (top is DataRegion || (includeCri && top is CustomReportItem && ((CustomReportItem)top).IsDataRegion))
					return top as ReportItem;
			return null;
		}

		/// <summary>
		/// The search starts at the parent so the item does not match itself, and custom
		/// data-region items count as parents. An enclosing FixedPage does not make the item
		/// nested.
		/// </summary>
		public static bool IsNestedDataRegion(ReportItem reportItem)
		{
			if (!IsDataRegionEx(reportItem))
				return false;
			var parent = reportItem.Parent;
			if (parent == null)
				return false;
			var parentDataRegion = GetParentDataRegionEx(parent, true);
			return parentDataRegion != null && !(parentDataRegion is FixedPage);
		}


		/// <summary>
		/// A data region starts its search at its parent so it does not find itself. Only the
		/// nearest enclosing DataRegion is tested: a table that sits outside an intervening list
		/// gives false.
		/// </summary>
		public static bool IsHostedInTable(IReportComponent reportComponent)
		{
			DataRegion dr;

			if (reportComponent is DataRegion)
			{
				dr = GetParentDataRegion(((DataRegion)reportComponent).Parent);
			}
			else
			{
				dr = GetParentDataRegion(reportComponent);
			}
			if (dr is Table)
				return true;
			return false;
		}

		/// <summary>
		/// Type.GetTypeCode maps an enum to its underlying type's code, so integer-backed enums
		/// count as numeric. Byte, SByte and nullable types do not. A null type throws.
		/// </summary>
		public static bool IsNumericType(Type type)
		{
			if (type.IsArray)
				return false;
			var typeCode = Type.GetTypeCode(type);
			switch (typeCode)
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
				default:
					return false;
			}
		}

		/// <summary>
		/// Only TypeCode.DateTime matches, so DateTimeOffset and TimeSpan return false.
		/// </summary>
		private static bool IsDateTimeType(Type type)
		{
			if (type.IsArray)
				return false;
			if (Type.GetTypeCode(type) == TypeCode.DateTime)
				return true;
			return false;
		}

		public static bool IsNumericOrDateField(ISchemaField field)
		{
			return IsNumericType(field.DataType) || IsDateTimeType(field.DataType);
		}

		public static string GetAggregate(ISchemaField field)
		{
			return GetAggregate(field, false);
		}

		/// <summary>
		/// Null, untyped (object) or numeric fields get Sum. Other fields get Count when a numeric
		/// result is required, and First otherwise.
		/// </summary>
		private static string GetAggregate(ISchemaField field, bool numericRequired)
		{
			if (field == null || field.DataType == null || field.DataType == typeof(object) || IsNumericType(field.DataType))
				return "Sum";
			if (numericRequired)
				return "Count";
			return "First";
		}

		/// <summary>
		/// Builds a value expression and a display label for the field selected in the navigator.
		/// The data set is the navigator's object and the field is its first node. Invalid input
		/// yields empty expressions. The label inserts a space wherever an uppercase letter follows
		/// any character that is not uppercase, so "unitPriceUSD" becomes "unit Price USD".
		/// </summary>
		public static ExpressionInfo GetFieldValue(ReportItem reportItem, DataObjectNavigator navigator, bool aggregate, bool isNumeral, out ExpressionInfo label, out string dataSetName)
		{
			dataSetName = string.Empty;
			label = ExpressionInfo.FromString(string.Empty);
			if (reportItem == null || navigator == null)
				return ExpressionInfo.FromString(string.Empty);
			var dataSet = navigator.GetObject() as IDataSet;
			if (dataSet == null || navigator.Nodes.Count == 0)
				return ExpressionInfo.FromString(string.Empty);
			var field = navigator.Nodes[0].GetObject() as ISchemaField;
			if (field == null)
				return ExpressionInfo.FromString(string.Empty);
			var qualify = false;
			var dataRegion = reportItem as DataRegion;

			if (dataRegion != null)
			{
				// A data region bound to a different data set (names compared case-insensitively)
				// forces an aggregate that names the field's data set. A matching or empty
				// DataSetName keeps the caller's aggregate flag.
				if (!string.IsNullOrEmpty(dataRegion.DataSetName) && string.Compare(dataRegion.DataSetName, dataSet.Name, true, CultureInfo.CurrentCulture) != 0)
				{
					aggregate = true;
					qualify = true;
				}
			}
			else
			{
				if (reportItem.Site != null)
				{
					var host = reportItem.Site.GetService(typeof(IDesignerHost)) as IDesignerHost;
					if (host != null)
					{
						var baseReport = host.RootComponent as PageReport;
						var report = baseReport;
						// Items outside a data region are always aggregated. The data set name is
						// added when the report has several data sets, or when its single data set
						// is not the field's.
						if (report != null && report.Report != null)
							if (report.Report.DataSets.Count > 1 || string.Compare(report.Report.DataSets[0].Name, dataSet.Name, true, CultureInfo.CurrentCulture) != 0)
								qualify = true;
					}

				}
				aggregate = true;
			}
			dataSetName = dataSet.Name;
			var labelDisplay = Regex.Replace(field.Name, "([^A-Z])([A-Z])", "$1 $2", RegexOptions.Compiled).Trim();
			label = ExpressionInfo.FromString(labelDisplay);

			// For a numeric field in data set Sales with qualification, the result is "=Sum("
			// followed by the field expression and then , "Sales").
			var exprSttr = new StringBuilder("=");
			var aggr = aggregate ? GetAggregate(field, isNumeral) : string.Empty;
			if (aggregate && string.IsNullOrEmpty(aggr))
				aggr = "First";
			if (aggregate)
				exprSttr.Append(aggr).Append("(");

			exprSttr.Append(GenerateFieldValueExpression(field.Name));

			if (aggregate)
			{
				if (qualify)
					exprSttr.Append(", \"").Append(dataSet.Name).Append("\")");
				else
					exprSttr.Append(")");
			}

			return ExpressionInfo.FromString(exprSttr.ToString());
		}

		/// <summary>
		/// Uses the same aggregate choice as GetFieldValue without building an expression. It
		/// returns an empty string when the navigator does not point at a data set with a schema
		/// field as its first node.
		/// </summary>
		public static string GetFieldAggregate(ReportItem reportItem, DataObjectNavigator navigator, bool isNumeral)
		{
			if (reportItem == null || !(navigator?.GetObject() is IDataSet) || navigator.Nodes.Count == 0 || !(navigator.Nodes[0].GetObject() is ISchemaField field))
				return string.Empty;

			string aggr = GetAggregate(field, isNumeral);
			if (string.IsNullOrEmpty(aggr))
				aggr = "First";
			return aggr;
		}

		/// <summary>
		/// Same logic as GetFieldValue, but the enclosing-region test uses a CustomReportItem with
		/// IsDataRegion and its CustomData.DataSetName. A plain DataRegion passed here takes the
		/// always-aggregate branch.
		/// </summary>
		public static ExpressionInfo GetFieldValueForCustomReportItem(ReportItem reportItem, DataObjectNavigator navigator, bool aggregate, bool isNumeral, out ExpressionInfo label, out string dataSetName)
		{
			dataSetName = string.Empty;
			label = ExpressionInfo.FromString(string.Empty);
			if (reportItem == null || navigator == null)
				return ExpressionInfo.FromString(string.Empty);
			var dataSet = navigator.GetObject() as IDataSet;
			if (dataSet == null || navigator.Nodes.Count == 0)
				return ExpressionInfo.FromString(string.Empty);
			var field = navigator.Nodes[0].GetObject() as ISchemaField;
			if (field == null)
				return ExpressionInfo.FromString(string.Empty);
			bool qualify = false;
			if (reportItem is CustomReportItem dataCri && dataCri.IsDataRegion)
			{
				if (!string.IsNullOrEmpty(dataCri.CustomData.DataSetName) && string.Compare(dataCri.CustomData.DataSetName, dataSet.Name, true, CultureInfo.CurrentCulture) != 0)
				{
					aggregate = true;
					qualify = true;
				}
			}
			else
			{
				if (reportItem.Site != null)
				{
					var selectedItemDesignerHost = reportItem.Site.GetService(typeof(IDesignerHost)) as IDesignerHost;
					if (selectedItemDesignerHost != null)
					{
						var baseReport = selectedItemDesignerHost.RootComponent as PageReport;
						var report = baseReport;
						if (report != null && report.Report != null)
							if (report.Report.DataSets.Count > 1 || string.Compare(report.Report.DataSets[0].Name, dataSet.Name, true, CultureInfo.CurrentCulture) != 0)
								qualify = true;
					}

				}
				aggregate = true;
			}


			dataSetName = dataSet.Name;
			var labelDisplay = Regex.Replace(field.Name, "([^A-Z])([A-Z])", "$1 $2", RegexOptions.Compiled).Trim();
			label = ExpressionInfo.FromString(labelDisplay);

			var exprSttr = new StringBuilder("=");
			var aggr = aggregate ? GetAggregate(field, isNumeral) : string.Empty;
			if (aggregate && string.IsNullOrEmpty(aggr))
				aggr = "First";
			if (aggregate)
				exprSttr.Append(aggr).Append("(");

			exprSttr.Append(GenerateFieldValueExpression(field.Name));

			if (aggregate)
			{
				if (qualify)
					exprSttr.Append(", \"").Append(dataSet.Name).Append("\")");
				else
					exprSttr.Append(")");
			}

			return ExpressionInfo.FromString(exprSttr.ToString());
		}

		/// <summary>
		/// Validates the specified non-null report item and assign the specified data object to it.
		/// </summary>
		/// <param name="designer">The report item designer (null not allowed and it must be valid).</param>
		/// <param name="navigator">Selected data object navigator (can be null).</param>
		/// <returns>True if the report item has been updated entirely, false indicates failure.</returns>
		public static bool AdjustDataBinding(ReportItemDesigner designer, DataObjectNavigator navigator)
		{
			if (designer == null || designer.ReportItem == null || designer.ReportItem.Parent == null || navigator == null)
				return false;
			// Only designers that implement IFieldSelectorDesigner accept a binding.
			if (!(designer is IFieldSelectorDesigner))
				return false;

			var dataRegion = GetParentDataRegion(designer.ReportItem);
			var dataSetName = string.Empty;
			var navObject = navigator.GetObject();
			ExpressionInfo value, label = null;
			var source = ImageSource.Database;
			// A parameter selection binds to "=" plus the parameter expression, and a Report
			// selection uses the ExpressionInfo node as is. In both cases label and dataSetName
			// stay unset, so neither DataElementName nor the region's DataSetName is changed
			// below.
			if (navObject is ReportParameterCollection)
			{
				var parameter = navigator.Nodes[0].GetObject() as ReportParameter;
				if (parameter == null)
					return false;
				value = ExpressionInfo.FromString(string.Format(CultureInfo.InvariantCulture, "={0}", GenerateParameterValueExpression(parameter.Name)));
			}
			else if (navObject is Report)
			{
				ExpressionInfo idata = navigator.Nodes[0].GetObject() as ExpressionInfo;
				if (idata == null)
					return false;
				value = idata;
			}
			else
			{
				ExpressionInfo rdlImage, rdlImageBind;
				// Embedded and theme images set Source, MIMEType, Value and Sizing in their own
				// transaction and return early. A theme image is referenced through its ImageData
				// member with Source set to Database.
				if (navObject is EmbeddedImageCollection)
				{
					var item = navigator.Nodes[0].GetObject();
					if (item == null)
						return false;
					if (item is EmbeddedImage)
					{
						source = ImageSource.Embedded;
						rdlImage = ExpressionInfo.FromString((item as EmbeddedImage).MIMEType);
						rdlImageBind = ExpressionInfo.FromString((item as EmbeddedImage).Name);
					}
					else if (item is GrapeCity.QuaveRen.Rdl.Themes.Image themeImage)
					{
						source = ImageSource.Database;
						rdlImage = ExpressionInfo.FromString(themeImage.MIMEType);
						rdlImageBind = ExpressionInfo.FromString(string.Format("={0}.ImageData", GenerateThemeImageExpression(themeImage.Name)));
					}
					else
						return false;
					designer.StartTransaction();
					try
					{
						designer.SetShadowProperty("Source", source);
						designer.SetShadowProperty("MIMEType", rdlImage);
						designer.SetShadowProperty("Value", rdlImageBind);
						designer.SetShadowProperty("Sizing", ImageSizing.AutoSize);
					}
					finally
					{
						designer.EndTransaction();
					}
					return true;
				}
				// The enclosing data region, when one exists, is used for the expression so its
				// data set decides whether the expression is aggregated and qualified. Aggregate
				// is passed as false, so a field inside a region bound to the same data set binds
				// without an aggregate.
				value = GetFieldValue(dataRegion ?? designer.ReportItem, navigator, false, false, out label, out dataSetName);
				var field = navigator.Nodes[0].GetObject() as ISchemaField;
				// A missing field or an array-typed field gives Database; any other field gives
				// Embedded.
				source = field == null || field.DataType.IsArray ? ImageSource.Database : ImageSource.Embedded;
			}
			// All property changes are grouped in one designer transaction, and the finally block
			// closes it even when a setter throws.
			designer.StartTransaction();
			try
			{
				// A parent region with no data set adopts the field's data set through its own
				// designer, so later bindings in it match without qualification.
				if (dataRegion != null && string.IsNullOrEmpty(dataRegion.DataSetName) && !string.IsNullOrEmpty(dataSetName))
				{
					var host = dataRegion.Site.GetService(typeof(IDesignerHost)) as IDesignerHost;
					if (host != null)
					{
						var designer2 = host.GetDesigner(dataRegion) as ReportItemDesigner;
						if (designer2 != null)
						{
							designer2.SetShadowProperty("DataSetName", dataSetName);
						}
					}
				}
				// Image items get a fixed "image/bmp" MIME type and AutoSize sizing along with the
				// source and value. Other items get Value, and DataElementName when a label was
				// produced.
				if (designer.ReportItem is GrapeCity.QuaveRen.PageReportModel.Image) // Assign the value for Value property and the MIMEType property.
				{
					designer.SetShadowProperty("Source", source);
					designer.SetShadowProperty("MIMEType", ExpressionInfo.FromString("image/bmp"));
					designer.SetShadowProperty("Value", value);
					designer.SetShadowProperty("Sizing", ImageSizing.AutoSize);
				}
				else
				{
					designer.SetShadowProperty("Value", value);
					if (!string.IsNullOrEmpty(label?.Expression))
						designer.SetShadowProperty("DataElementName", label.Expression);
				}
			}
			finally
			{
				designer.EndTransaction();
			}
			return true;
		}

		/// <summary>
		/// Use this method to check which is the case during assignment: embedded image or database image.
		/// </summary>
		/// <param name="navigator">The data object selected by a user.</param>
		/// <returns>True if the data object contains a RawImageData.</returns>
		public static bool IsDataSuitableForImage(DataObjectNavigator navigator)
		{
			// Only report-data selections qualify. A single embedded-image node is accepted
			// directly; otherwise the first node must be a schema field of a data set with type
			// byte[].
			if (navigator == null)
				return false;
			if (navigator.ObjectCategory != DataObjectNavigator.Category.ReportData)
				return false;
			if (navigator.Nodes.Count == 1 && navigator.Nodes[0].ObjectType == typeof(EmbeddedImage))
				return true;
			ISchemaField field;
			if (!(navigator.GetObject() is IDataSet) || navigator.Nodes.Count == 0 || !((field = navigator.Nodes[0].GetObject() as ISchemaField) != null))
				return false;
			return field.DataType == typeof(byte[]);
		}

		#endregion
	}
}
