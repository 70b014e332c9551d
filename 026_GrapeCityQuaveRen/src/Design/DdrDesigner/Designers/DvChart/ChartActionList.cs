/*
 * Supplies the designer actions and command handlers for a chart report item by working through
 * the DvChartDesigner it is built with. GetSortedActionItems builds the action panel from two
 * headers and the designer's shadow property descriptors. The command handlers add or remove plot
 * encodings on the designer's selected plot, or switch the chart template. Each handler is paired
 * with a status method that the command attribute names. The status methods compute availability
 * from the designer's current plot, the selected encoding type and the selected item, so they
 * depend on state the designer holds.
 */
using GrapeCity.QuaveRen.Design.DdrDesigner.Actions;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.PageReportModel.DV;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;
using DesignerActionItemCollection = GrapeCity.QuaveRen.Design.DdrDesigner.Actions.DesignerActionItemCollection;
using DesignerActionList = GrapeCity.QuaveRen.Design.DdrDesigner.Actions.DesignerActionList;
using DesignerActionHeaderItem = GrapeCity.QuaveRen.Design.DdrDesigner.Actions.DesignerActionHeaderItem;
using DesignerActionPropertyItem = GrapeCity.QuaveRen.Design.DdrDesigner.Actions.DesignerActionPropertyItem;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart
{
	using Chart = GrapeCity.QuaveRen.PageReportModel.DV.Chart;
	/// <summary>
	/// Defines designer actions for the Chart report item.
	/// </summary>
	internal class ChartActionList : DesignerActionList
	{
		private readonly Chart _chart;
		private readonly DvChartDesigner _designer;

		/// <summary>
		/// Takes the chart from designer.ReportItem and rejects designers that have none, so every
		/// other member can use _chart without a null check.
		/// </summary>
		public ChartActionList(DvChartDesigner designer)
			: base(designer.Component)
		{
			_designer = designer;
			_chart = designer.ReportItem;

			if (_chart == null)
			{
				throw new ArgumentException("designer");
			}
		}

		public override DesignerActionItemCollection GetSortedActionItems()
		{
			var items = new DesignerActionItemCollection();
			items.Add(new DesignerActionHeaderItem("Appearance"));
			items.Add(new DesignerActionHeaderItem("Data"));
			// Only descriptors that ReportComponentDesigner.IsDesignerProperty accepts for Chart
			// become property items.
			foreach (PropertyDescriptor property in _designer.ShadowProperties.PropertyDescriptors)
			{
				if (!ReportComponentDesigner.IsDesignerProperty(property, typeof(Chart)))
					continue;
				// Properties declared on DvChartDesigner are bound to the designer and all others
				// to the chart, so each descriptor reads and writes the object that owns it.
				items.Add(new DesignerActionPropertyItem(property, property.ComponentType == typeof(DvChartDesigner) ? (IComponent)_designer : _designer.ReportItem));
			}

			InferCommandItems(this, items);

			return items;
		}

		/// <summary>
		/// Picks the remove call from the selected encoding type. If the selected item is not the
		/// designer type that encoding uses, it returns an execution error naming the encoding. A
		/// type no case lists changes nothing and still returns NoError.
		/// </summary>
		CommandStatus RemovePlotEncodingsSelectedItem()
		{
			switch (_designer.DataAdorner.SelectedEncodingPlotType)
			{
				case PlotEncodingsType.Details:
					if (_designer.SelectedItem is DetailEncodingDesigner designer1)
						_designer.RemoveDetailFromPlot(designer1);
					else
						return CommandStatus.CreateExecutionError("Failed to delete the details");
					break;
				case PlotEncodingsType.Color:
					if (_designer.SelectedItem is ExpressionDesigner designer2)
						_designer.RemoveColorValueFromPlot(designer2);
					else
						return CommandStatus.CreateExecutionError("Failed to delete the color value");
					break;
				case PlotEncodingsType.Shape:
					if (_designer.SelectedItem is ExpressionDesigner designer3)
						_designer.RemoveShapeValueFromPlot(designer3);
					else
						return CommandStatus.CreateExecutionError("Failed to delete the shape value");
					break;
				case PlotEncodingsType.Size:
					if (_designer.SelectedItem is ExpressionDesigner designer4)
						_designer.RemoveSizeValueFromPlot(designer4);
					else
						return CommandStatus.CreateExecutionError("Failed to delete the size value");
					break;
				case PlotEncodingsType.Values:
					if (_designer.SelectedItem is ValueAggregateEncodingDesigner designer5)
						_designer.RemoveValueFromPlot(designer5);
					else
						return CommandStatus.CreateExecutionError("Failed to delete the value");
					break;
				case PlotEncodingsType.Category:
					if (_designer.SelectedItem is ExpressionDesigner designer6)
						_designer.RemoveCategoryValueFromPlot(designer6);
					else
						return CommandStatus.CreateExecutionError("Failed to delete the category value");
					break;
			}

			return CommandStatus.NoError;
		}

		/// <summary>
		/// Add commands need only a selected plot, because each add handler reads counts from
		/// _designer.SelectedPlot.Encodings.
		/// </summary>
		bool CanAddPlotEncodingsItem()
		{
			return _designer.SelectedPlot != null;
		}

		/// <summary>
		/// Details and Values need their own designer types, and the other four encodings accept
		/// any ExpressionDesigner. This mirrors the checks in RemovePlotEncodingsSelectedItem. Any
		/// other encoding type throws here, whereas the removal method ignores it.
		/// </summary>
		bool CanRemovePlotEncodingsItem()
		{
			switch (_designer.DataAdorner.SelectedEncodingPlotType)
			{
				case PlotEncodingsType.Details:
					return _designer.SelectedItem is DetailEncodingDesigner;
				case PlotEncodingsType.Values:
					return _designer.SelectedItem is ValueAggregateEncodingDesigner;
				case PlotEncodingsType.Color:
				case PlotEncodingsType.Shape:
				case PlotEncodingsType.Size:
				case PlotEncodingsType.Category:
					return _designer.SelectedItem is ExpressionDesigner;
				default:
					throw new ArgumentOutOfRangeException();
			}
		}

		[UICommand("5efc7975-14bc-11cf-9b2b-00aa00573819", 15, "UpdateCopyCutPasteStatus")]
		private CommandStatus OnCopy(ICollection paramsIn, out ICollection paramsOut)
		{
			paramsOut = null;
			return CommandStatus.NoError;
		}

		[UICommand("5efc7975-14bc-11cf-9b2b-00aa00573819", 16, "UpdateCopyCutPasteStatus")]
		private CommandStatus OnCut(ICollection paramsIn, out ICollection paramsOut)
		{
			paramsOut = null;
			return CommandStatus.NoError;
		}

		[UICommand("5efc7975-14bc-11cf-9b2b-00aa00573819", 26, "UpdateCopyCutPasteStatus")]
		private CommandStatus OnPaste(ICollection paramsIn, out ICollection paramsOut)
		{
			paramsOut = null;
			return CommandStatus.NoError;
		}

		private CommandState UpdateCopyCutPasteStatus(int cookie)
		{
			return new CommandState(true, false, false);
		}

		[UICommand("5efc7975-14bc-11cf-9b2b-00aa00573819", 17, "UpdateDeleteCommandStatus")]
		private CommandStatus OnDelete(ICollection paramsIn, out ICollection paramsOut)
		{
			paramsOut = null;
			return RemovePlotEncodingsSelectedItem();
		}

		/// <summary>
		/// The first CommandState argument follows data adorner visibility. The second is true only
		/// for the three item types that RemovePlotEncodingsSelectedItem can remove.
		/// </summary>
		private CommandState UpdateDeleteCommandStatus(int cookie)
		{
			var supportedCommandId = _designer.SelectedItem is ValueAggregateEncodingDesigner
									 || _designer.SelectedItem is ExpressionDesigner
									 || _designer.SelectedItem is DetailEncodingDesigner;
			return new CommandState(_designer.DataAdornersVisible, supportedCommandId);
		}

		[UICommand("5A7F6AA2-6474-4897-AB24-DEAA14C3926F", 4179, "UpdateSelectedItemCommandStatus")]
		private CommandStatus OnAddValue(ICollection paramsIn, out ICollection paramsOut)
		{
			paramsOut = null;
			if (_designer == null)
				return CommandStatus.NoError;
			// A new value gets an empty expression and AggregateType.None.
			_designer.AddValueToPlot(ExpressionInfo.EmptyString, AggregateType.None);
			return CommandStatus.NoError;
		}

		[UICommand("5A7F6AA2-6474-4897-AB24-DEAA14C3926F", 4180, "UpdateSelectedItemCommandStatus")]
		private CommandStatus OnDeleteValue(ICollection paramsIn, out ICollection paramsOut)
		{
			paramsOut = null;
			return RemovePlotEncodingsSelectedItem();
		}

		[UICommand("5A7F6AA2-6474-4897-AB24-DEAA14C3926F", 4177, "UpdateSelectedItemCommandStatus")]
		private CommandStatus OnAddCategory(ICollection paramsIn, out ICollection paramsOut)
		{
			paramsOut = null;
			// The default name counts the existing category values, so a plot that already has two
			// gets "Category2". This reads SelectedPlot without a null check and relies on
			// UpdateSelectedItemCommandStatus having disabled the command when no plot is
			// selected.
			_designer.AddCategoryValueToPlot(ExpressionInfo.FromString($"Category{_designer.SelectedPlot.Encodings.Category.Values.Count}"));
			return CommandStatus.NoError;
		}

		[UICommand("5A7F6AA2-6474-4897-AB24-DEAA14C3926F", 4178, "UpdateSelectedItemCommandStatus")]
		private CommandStatus OnDeleteCategory(ICollection paramsIn, out ICollection paramsOut)
		{
			paramsOut = null;
			return RemovePlotEncodingsSelectedItem();
		}

		[UICommand("5A7F6AA2-6474-4897-AB24-DEAA14C3926F", 4181, "UpdateSelectedItemCommandStatus")]
		private CommandStatus OnAddDetail(ICollection paramsIn, out ICollection paramsOut)
		{
			paramsOut = null;
			_designer.AddDetailsToPlot(ExpressionInfo.FromString($"Detail{_designer.SelectedPlot.Encodings.Details.Count}"));
			return CommandStatus.NoError;
		}

		[UICommand("5A7F6AA2-6474-4897-AB24-DEAA14C3926F", 4182, "UpdateSelectedItemCommandStatus")]
		private CommandStatus OnDeleteDetail(ICollection paramsIn, out ICollection paramsOut)
		{
			paramsOut = null;
			return RemovePlotEncodingsSelectedItem();
		}

		[UICommand("5A7F6AA2-6474-4897-AB24-DEAA14C3926F", 4183, "UpdateSelectedItemCommandStatus")]
		private CommandStatus OnAddColor(ICollection paramsIn, out ICollection paramsOut)
		{
			paramsOut = null;
			_designer.AddColorValueToPlot(ExpressionInfo.FromString($"Color{_designer.SelectedPlot.Encodings.Color.Values.Count}"));
			return CommandStatus.NoError;
		}

		[UICommand("5A7F6AA2-6474-4897-AB24-DEAA14C3926F", 4184, "UpdateSelectedItemCommandStatus")]
		private CommandStatus OnDeleteColor(ICollection paramsIn, out ICollection paramsOut)
		{
			paramsOut = null;
			return RemovePlotEncodingsSelectedItem();
		}

		[UICommand("5A7F6AA2-6474-4897-AB24-DEAA14C3926F", 4185, "UpdateSelectedItemCommandStatus")]
		private CommandStatus OnAddShape(ICollection paramsIn, out ICollection paramsOut)
		{
			paramsOut = null;
			_designer.AddShapeValueToPlot(ExpressionInfo.FromString($"Shape{_designer.SelectedPlot.Encodings.Shape.Values.Count}"));
			return CommandStatus.NoError;
		}

		[UICommand("5A7F6AA2-6474-4897-AB24-DEAA14C3926F", 4192, "UpdateSelectedItemCommandStatus")]
		private CommandStatus OnDeleteShape(ICollection paramsIn, out ICollection paramsOut)
		{
			paramsOut = null;
			return RemovePlotEncodingsSelectedItem();
		}

		[UICommand("5A7F6AA2-6474-4897-AB24-DEAA14C3926F", 4193, "UpdateSelectedItemCommandStatus")]
		private CommandStatus OnAddSize(ICollection paramsIn, out ICollection paramsOut)
		{
			paramsOut = null;
			_designer.AddSizeValueToPlot(ExpressionInfo.FromString($"Size{_designer.SelectedPlot.Encodings.Size.Values.Count}"));
			return CommandStatus.NoError;
		}

		[UICommand("5A7F6AA2-6474-4897-AB24-DEAA14C3926F", 4194, "UpdateSelectedItemCommandStatus")]
		private CommandStatus OnDeleteSize(ICollection paramsIn, out ICollection paramsOut)
		{
			paramsOut = null;
			return RemovePlotEncodingsSelectedItem();
		}

		/// <summary>
		/// The cookie is the command ID from the UICommand attribute. The first group of IDs
		/// belongs to the six add handlers and the second to the six delete handlers, so every ID
		/// must be listed in the matching group. Any other cookie keeps both flags true.
		/// </summary>
		private CommandState UpdateSelectedItemCommandStatus(int cookie)
		{
			var supportedCommand = true;
			var enabled = true;

			switch (cookie)
			{
				case 4177:
				case 4179:
				case 4181:
				case 4183:
				case 4185:
				case 4193:
					enabled = CanAddPlotEncodingsItem();
					break;
				case 4178:
				case 4180:
				case 4182:
				case 4184:
				case 4192:
				case 4194:
					enabled = CanRemovePlotEncodingsItem();
					break;
			}

			return new CommandState(supportedCommand, enabled);
		}

		/// <summary>
		/// Every ID listed here must also be a key in TypeCommandMap, otherwise OnChartType reports
		/// an error for that command.
		/// </summary>
		[UICommand("5A7F6AA2-6474-4897-AB24-DEAA14C3926F", 4195)]
		[UICommand("5A7F6AA2-6474-4897-AB24-DEAA14C3926F", 4196)]
		[UICommand("5A7F6AA2-6474-4897-AB24-DEAA14C3926F", 4197)]
		[UICommand("5A7F6AA2-6474-4897-AB24-DEAA14C3926F", 4198)]
		[UICommand("5A7F6AA2-6474-4897-AB24-DEAA14C3926F", 4199)]
		[UICommand("5A7F6AA2-6474-4897-AB24-DEAA14C3926F", 4200)]
		[UICommand("5A7F6AA2-6474-4897-AB24-DEAA14C3926F", 4201)]
		[UICommand("5A7F6AA2-6474-4897-AB24-DEAA14C3926F", 4208)]
		[UICommand("5A7F6AA2-6474-4897-AB24-DEAA14C3926F", 4209)]
		[UICommand("5A7F6AA2-6474-4897-AB24-DEAA14C3926F", 4210)]
		[UICommand("5A7F6AA2-6474-4897-AB24-DEAA14C3926F", 4211)]
		[UICommand("5A7F6AA2-6474-4897-AB24-DEAA14C3926F", 4212)]
		[UICommand("5A7F6AA2-6474-4897-AB24-DEAA14C3926F", 4213)]
		[UICommand("5A7F6AA2-6474-4897-AB24-DEAA14C3926F", 4214)]
		[UICommand("5A7F6AA2-6474-4897-AB24-DEAA14C3926F", 4215)]
		[UICommand("5A7F6AA2-6474-4897-AB24-DEAA14C3926F", 4216)]
		[UICommand("5A7F6AA2-6474-4897-AB24-DEAA14C3926F", 4217)]
		[UICommand("5A7F6AA2-6474-4897-AB24-DEAA14C3926F", 4224)]
		[UICommand("5A7F6AA2-6474-4897-AB24-DEAA14C3926F", 4225)]
		[UICommand("5A7F6AA2-6474-4897-AB24-DEAA14C3926F", 4226)]
		[UICommand("5A7F6AA2-6474-4897-AB24-DEAA14C3926F", 4227)]
		[UICommand("5A7F6AA2-6474-4897-AB24-DEAA14C3926F", 4228)]
		[UICommand("5A7F6AA2-6474-4897-AB24-DEAA14C3926F", 4229)]
		[UICommand("5A7F6AA2-6474-4897-AB24-DEAA14C3926F", 4230)]
		[UICommand("5A7F6AA2-6474-4897-AB24-DEAA14C3926F", 4231)]
		[UICommand("5A7F6AA2-6474-4897-AB24-DEAA14C3926F", 4232)]
		[UICommand("5A7F6AA2-6474-4897-AB24-DEAA14C3926F", 4233)]
		private CommandStatus OnChartType(ICollection paramsIn, out ICollection paramsOut)
		{
			paramsOut = null;

			// One handler serves every chart-type command, so the ID of the command being run is
			// taken from the execution context and looked up in TypeCommandMap. For example, 4201
			// selects DvChartTemplateType.Line.
			var statement = PeekExecutionContext() as CommandID;
			if (statement == null || !TypeCommandMap.ContainsKey(statement.ID))
			{
				return CommandStatus.CreateExecutionError("Unknown error");
			}

			_designer.SetTemplate(TypeCommandMap[statement.ID]);
			return CommandStatus.NoError;
		}

		/// <summary>
		/// Maps each chart-type command ID to the template that SetTemplate applies. It is static
		/// and is shared by all instances.
		/// </summary>
		static readonly Dictionary<int, DvChartTemplateType> TypeCommandMap = new Dictionary<int, DvChartTemplateType>
			{
				{4195, DvChartTemplateType.Column},
				{4196, DvChartTemplateType.ColumnStacked},
				{4197, DvChartTemplateType.ColumnPercent},
				{4198, DvChartTemplateType.Bar},
				{4199, DvChartTemplateType.BarStacked},
				{4200, DvChartTemplateType.BarPercent},
				{4201, DvChartTemplateType.Line},
				{4208, DvChartTemplateType.LineSmooth},
				{4209, DvChartTemplateType.Area},
				{4210, DvChartTemplateType.AreaStacked},
				{4211, DvChartTemplateType.AreaPercent},
				{4212, DvChartTemplateType.Pie},
				{4213, DvChartTemplateType.Doughnut},
				{4214, DvChartTemplateType.Pyramid},
				{4215, DvChartTemplateType.Funnel},
				{4216, DvChartTemplateType.Bubble},
				{4217, DvChartTemplateType.Scatter},
				{4224, DvChartTemplateType.Gantt},
				{4225, DvChartTemplateType.Candlestick},
				{4226, DvChartTemplateType.HighLowClose},
				{4227, DvChartTemplateType.HighLowOpenClose},
				{4228, DvChartTemplateType.Spiral},
				{4229, DvChartTemplateType.SpiralStacked},
				{4230, DvChartTemplateType.SpiralPercent},
				{4231, DvChartTemplateType.Polar},
				{4232, DvChartTemplateType.PolarStacked},
				{4233, DvChartTemplateType.PolarPercent}
			};
	}
}
