/*
 * Supplies the smart-panel items and the command handlers for a chart designer, and keeps all of
 * its working state in the DvChartDesigner it wraps. GetSortedActionItems builds the panel list
 * from headers, the designer's filtered shadow properties, general items and inferred command
 * items. Handlers are bound with UICommand attributes, and most of them name a status method by
 * string. Delete commands funnel into RemovePlotEncodingsSelectedItem, which reads the designer's
 * selected encoding plot type and selected item. Add commands append a default expression named
 * after the current count, and chart-type commands map the executing command id to a template.
 * Edit commands set the designer's panel target page, show the action UI, then set it back to the
 * home page.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using GrapeCity.QuaveRen.Design.DdrDesigner.Actions;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.PageReportModel.DV;
using GrapeCity.Enterprise.Data.Expressions;
using CommandID = System.ComponentModel.Design.CommandID;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart
{
    class ChartActionList : DesignerActionList
    {
        /// <summary>
        /// Report item of the designer, taken once in the constructor and never null after it.
        /// </summary>
        private readonly Chart _chart;
        /// <summary>
        /// Source of every piece of state the handlers read or change: selection, selected plot,
        /// adorner visibility and the panel target page.
        /// </summary>
        private readonly DvChartDesigner _designer;

        public ChartActionList(DvChartDesigner designer) : base(designer.Component)
        {
            _designer = designer;
            // Throws ArgumentException when the designer has no report item, so construction fails
            // before any handler can run against a missing chart. The exception message is the
            // text "designer".
            _chart = designer.ReportItem ?? throw new ArgumentException("designer");
        }

        /// <summary>
        /// Builds a fresh collection on each call in a fixed order: the Appearance and Data
        /// headers, then the property items, then the designer's general items, then the inferred
        /// command items. The properties come after both headers, not between them.
        /// </summary>
        public override DesignerActionItemCollection GetSortedActionItems()
        {
            var items = new DesignerActionItemCollection();

            items.Add(new DesignerActionHeaderItem("Appearance"));

            items.Add(new DesignerActionHeaderItem("Data"));

            foreach (PropertyDescriptor prop in _designer.ShadowProperties.PropertyDescriptors)
            {
                // Only shadow properties that IsDesignerProperty accepts for the Chart type become
                // panel items; the rest stay out of the panel.
                if (ReportComponentDesigner.IsDesignerProperty(prop, typeof(Chart)))
                {
                    // A property declared on DvChartDesigner is edited on the designer itself, and
                    // any other property is edited on the report item. The edit therefore lands on
                    // whichever object declares the property.
                    items.Add(new DesignerActionPropertyItem(prop, prop.ComponentType == typeof(DvChartDesigner) ? _designer : (IComponent)_designer.ReportItem));
                }
            }
            // The general items need this list as their owner, so they are requested here rather
            // than cached.
            foreach (var actionItem in _designer.GetGeneralActionList(this))
                items.Add(actionItem);
            // Runs after all explicit items have been added, with this list and the collection
            // built so far.
            InferCommandItems(this, items);
            return items;
        }

        /// <summary>
        /// Removes the selected item from the plot, using the encoding plot type that the data
        /// adorner has selected. The plot type picks the removal method, and the selected item must
        /// be of the designer type that method takes. On a mismatch the method returns an execution
        /// error with a message and leaves the plot unchanged.
        /// </summary>
        private CommandStatus RemovePlotEncodingsSelectedItem()
        {
            // No default branch: a plot type not listed here skips the switch and reports NoError
            // with nothing removed.
            switch (_designer.DataAdorner.SelectedEncodingPlotType)
            {
                case PlotGlyphType.Details:
                    if (!(_designer.SelectedItem is DetailEncodingDesigner designer))

                        return CommandStatus.CreateExecutionError("Failed to delete the details");
                    _designer.RemoveDetailFromPlot(designer);
                    break;
                case PlotGlyphType.Color:
                    // Color, Shape, Size and Category all take an ExpressionDesigner. For these
                    // four, the plot type alone decides which collection loses the item, not the
                    // item's type.
                    if (!(_designer.SelectedItem is ExpressionDesigner category))

                        return CommandStatus.CreateExecutionError("Failed to delete the color value");
                    _designer.RemoveColorValueFromPlot(category);
                    break;
                case PlotGlyphType.Shape:
                    if (!(_designer.SelectedItem is ExpressionDesigner shape))

                        return CommandStatus.CreateExecutionError("Failed to delete the shape value");
                    _designer.RemoveShapeValueFromPlot(shape);
                    break;
                case PlotGlyphType.Size:
                    if (!(_designer.SelectedItem is ExpressionDesigner size))

                        return CommandStatus.CreateExecutionError("Failed to delete the size value");
                    _designer.RemoveSizeValueFromPlot(size);
                    break;
                case PlotGlyphType.Text:
                    if (!(_designer.SelectedItem is TextAggregateEncodingDesigner text))

                        return CommandStatus.CreateExecutionError("Failed to delete the text value");
                    _designer.RemoveTextValueFromPlot(text);
                    break;
                case PlotGlyphType.Values:
                    if (!(_designer.SelectedItem is ValueAggregateEncodingDesigner value))
                        return CommandStatus.CreateExecutionError("Failed to delete the value");
                    _designer.RemoveValueFromPlot(value);
                    break;
                case PlotGlyphType.Category:
                    if (!(_designer.SelectedItem is ExpressionDesigner designer1))

                        return CommandStatus.CreateExecutionError("Failed to delete the category value");
                    _designer.RemoveCategoryValueFromPlot(designer1);
                    break;
                case PlotGlyphType.Pointer:
                    if (!(_designer.SelectedItem is PointerDesigner designer2))

                        return CommandStatus.CreateExecutionError("Failed to delete the pointer value");
                    _designer.RemovePointerValueFromPlot(designer2);
                    break;
                case PlotGlyphType.CustomLabel:
                    if (!(_designer.SelectedItem is CustomLabelDesigner selectedItem))

                        return CommandStatus.CreateExecutionError("Failed to delete the label value");
                    _designer.RemoveCustomLabelValueFromPlot(selectedItem);
                    break;
            }
            // Reached after a successful removal, and also for any plot type the switch does not
            // list.
            return CommandStatus.NoError;
        }

        /// <summary>
        /// Every add handler reads SelectedPlot without a null check. This condition hides the add
        /// commands while no plot is selected.
        /// </summary>
        private bool CanAddPlotEncodingsItem() => _designer.SelectedPlot != null;

        /// <summary>
        /// Mirrors the type checks in RemovePlotEncodingsSelectedItem, so a delete command is shown
        /// only when removal would pass its type check. Unlike that method, this one throws
        /// ArgumentOutOfRangeException for a plot type it does not list.
        /// </summary>
        private bool CanRemovePlotEncodingsItem()
        {
            switch (_designer.DataAdorner.SelectedEncodingPlotType)
            {
                case PlotGlyphType.Details:
                    return _designer.SelectedItem is DetailEncodingDesigner;
                case PlotGlyphType.Values:
                    return _designer.SelectedItem is ValueAggregateEncodingDesigner;
                case PlotGlyphType.Color:
                case PlotGlyphType.Shape:
                case PlotGlyphType.Size:
                case PlotGlyphType.Category:
                    return _designer.SelectedItem is ExpressionDesigner;
                case PlotGlyphType.Text:
                    return _designer.SelectedItem is TextAggregateEncodingDesigner;
                case PlotGlyphType.Pointer:
                    return _designer.SelectedItem is PointerDesigner;
                case PlotGlyphType.CustomLabel:
                    return _designer.SelectedItem is CustomLabelDesigner;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// The third argument matches the name of UpdateCopyCutPasteStatus below. Because the
        /// method is referred to by a string, renaming it needs the string changed as well.
        /// </summary>
        [UICommand(StandardCommands.CopyCmdId, STEwinCommandID.Copy, "UpdateCopyCutPasteStatus")]
        CommandStatus OnCopy(ICollection paramsIn, out ICollection paramsOut)
        {
            // Copy, cut and paste report success without changing anything in the chart.
            paramsOut = null;
            return CommandStatus.NoError;
        }

        [UICommand(StandardCommands.CutCmdId, STEwinCommandID.Cut, "UpdateCopyCutPasteStatus")]
        CommandStatus OnCut(ICollection paramsIn, out ICollection paramsOut)
        {
            paramsOut = null;
            return CommandStatus.NoError;
        }

        [UICommand(StandardCommands.PasteCmdId, STEwinCommandID.PasteAction, "UpdateCopyCutPasteStatus")]
        CommandStatus OnPaste(ICollection paramsIn, out ICollection paramsOut)
        {
            paramsOut = null;
            return CommandStatus.NoError;
        }

        /// <summary>
        /// The arguments are read as available, visible and a third flag that is false, the same
        /// order UpdateSelectedItemCommandStatus uses. Copy, cut and paste are therefore available
        /// but hidden.
        /// </summary>
        CommandState UpdateCopyCutPasteStatus(int cookie)
        {
            return new CommandState(true, false, false);
        }

        /// <summary>
        /// Delete uses the same removal path as every per-encoding delete command below.
        /// </summary>
        [UICommand(StandardCommands.DeleteCmdId, STEwinCommandID.Delete, "UpdateDeleteCommandStatus")]
        CommandStatus OnDelete(ICollection paramsIn, out ICollection paramsOut)
        {
            paramsOut = null;
            return RemovePlotEncodingsSelectedItem();
        }

        /// <summary>
        /// The command is available while the data adorners are shown and visible when the
        /// selection is any of the six removable designer types. It does not check the selected
        /// plot type, so a visible Delete can still end in the error from
        /// RemovePlotEncodingsSelectedItem.
        /// </summary>
        CommandState UpdateDeleteCommandStatus(int cookie)
        {
            return new CommandState(_designer.DataAdornersVisible,
                _designer.SelectedItem is ValueAggregateEncodingDesigner ||
                _designer.SelectedItem is ExpressionDesigner ||
                _designer.SelectedItem is DetailEncodingDesigner ||
                _designer.SelectedItem is TextAggregateEncodingDesigner ||
                _designer.SelectedItem is CustomLabelDesigner ||
                _designer.SelectedItem is PointerDesigner
                , false);
        }

        /// <summary>
        /// The command cookie passed to UpdateSelectedItemCommandStatus decides whether this add
        /// command is visible.
        /// </summary>
        [UICommand(CommandFamily.ChartCommands, (int)ChartCommands.AddValue, "UpdateSelectedItemCommandStatus")]
        CommandStatus OnAddValue(ICollection paramsIn, out ICollection paramsOut)
        {
            paramsOut = null;
            // Adds a Sum aggregate over an empty expression. Unlike the other add handlers, this
            // one builds no numbered name.
            _designer?.AddValueToPlot(ExpressionInfo.EmptyString, AggregateType.Sum);
            return CommandStatus.NoError;
        }

        [UICommand(CommandFamily.ChartCommands, (int)ChartCommands.DeleteValue, "UpdateSelectedItemCommandStatus")]
        CommandStatus OnDeleteValue(ICollection paramsIn, out ICollection paramsOut)
        {
            paramsOut = null;
            return RemovePlotEncodingsSelectedItem();
        }

        [UICommand(CommandFamily.ChartCommands, (int)ChartCommands.AddCategory, "UpdateSelectedItemCommandStatus")]
        CommandStatus OnAddCategory(ICollection paramsIn, out ICollection paramsOut)
        {
            paramsOut = null;
            // The name suffix is the count before the add: with two category values present, the
            // new one is "Category2". Because the suffix is a count and not a running counter, a
            // name added after a removal can equal one already present.
            _designer.AddCategoryValueToPlot(ExpressionInfo.FromString($"Category{_designer.SelectedPlot.Encodings.Category.Values.Count}"));
            return CommandStatus.NoError;
        }

        [UICommand(CommandFamily.ChartCommands, (int)ChartCommands.DeleteCategory, "UpdateSelectedItemCommandStatus")]
        CommandStatus OnDeleteCategory(ICollection paramsIn, out ICollection paramsOut)
        {
            paramsOut = null;
            return RemovePlotEncodingsSelectedItem();
        }

        [UICommand(CommandFamily.ChartCommands, (int)ChartCommands.AddDetail, "UpdateSelectedItemCommandStatus")]
        CommandStatus OnAddDetail(ICollection paramsIn, out ICollection paramsOut)
        {
            paramsOut = null;
            // Details are counted directly on the encodings, not through a Values collection as
            // category, color, shape and size are.
            _designer.AddDetailsToPlot(ExpressionInfo.FromString($"Detail{_designer.SelectedPlot.Encodings.Details.Count}"));
            return CommandStatus.NoError;
        }

        [UICommand(CommandFamily.ChartCommands, (int)ChartCommands.DeleteDetail, "UpdateSelectedItemCommandStatus")]
        CommandStatus OnDeleteDetail(ICollection paramsIn, out ICollection paramsOut)
        {
            paramsOut = null;
            return RemovePlotEncodingsSelectedItem();
        }

        [UICommand(CommandFamily.ChartCommands, (int)ChartCommands.AddColor, "UpdateSelectedItemCommandStatus")]
        CommandStatus OnAddColor(ICollection paramsIn, out ICollection paramsOut)
        {
            paramsOut = null;
            // With no color values yet, the first one added is named "Color0".
            _designer.AddColorValueToPlot(ExpressionInfo.FromString($"Color{_designer.SelectedPlot.Encodings.Color.Values.Count}"));
            return CommandStatus.NoError;
        }

        [UICommand(CommandFamily.ChartCommands, (int)ChartCommands.DeleteColor, "UpdateSelectedItemCommandStatus")]
        CommandStatus OnDeleteColor(ICollection paramsIn, out ICollection paramsOut)
        {
            paramsOut = null;
            return RemovePlotEncodingsSelectedItem();
        }

        [UICommand(CommandFamily.ChartCommands, (int)ChartCommands.AddShape, "UpdateSelectedItemCommandStatus")]
        CommandStatus OnAddShape(ICollection paramsIn, out ICollection paramsOut)
        {
            paramsOut = null;
            _designer.AddShapeValueToPlot(ExpressionInfo.FromString($"Shape{_designer.SelectedPlot.Encodings.Shape.Values.Count}"));
            return CommandStatus.NoError;
        }

        [UICommand(CommandFamily.ChartCommands, (int)ChartCommands.DeleteShape, "UpdateSelectedItemCommandStatus")]
        CommandStatus OnDeleteShape(ICollection paramsIn, out ICollection paramsOut)
        {
            paramsOut = null;
            return RemovePlotEncodingsSelectedItem();
        }

        [UICommand(CommandFamily.ChartCommands, (int)ChartCommands.AddSize, "UpdateSelectedItemCommandStatus")]
        CommandStatus OnAddSize(ICollection paramsIn, out ICollection paramsOut)
        {
            paramsOut = null;
            _designer.AddSizeValueToPlot(ExpressionInfo.FromString($"Size{_designer.SelectedPlot.Encodings.Size.Values.Count}"));
            return CommandStatus.NoError;
        }

        [UICommand(CommandFamily.ChartCommands, (int)ChartCommands.DeleteSize, "UpdateSelectedItemCommandStatus")]
        CommandStatus OnDeleteSize(ICollection paramsIn, out ICollection paramsOut)
        {
            paramsOut = null;
            return RemovePlotEncodingsSelectedItem();
        }

        [UICommand(CommandFamily.ChartCommands, (int)ChartCommands.AddText, "UpdateSelectedItemCommandStatus")]
        CommandStatus OnAddText(ICollection paramsIn, out ICollection paramsOut)
        {
            paramsOut = null;
            // Texts are counted like details, straight from the encodings collection.
            _designer.AddTextToPlot(ExpressionInfo.FromString($"Text{_designer.SelectedPlot.Encodings.Texts.Count}"));
            return CommandStatus.NoError;
        }

        [UICommand(CommandFamily.ChartCommands, (int)ChartCommands.DeleteText, "UpdateSelectedItemCommandStatus")]
        CommandStatus OnDeleteText(ICollection paramsIn, out ICollection paramsOut)
        {
            paramsOut = null;
            return RemovePlotEncodingsSelectedItem();
        }
        [UICommand(CommandFamily.ChartCommands, (int)ChartCommands.AddPointer, "UpdateSelectedItemCommandStatus")]
        CommandStatus OnAddPointer(ICollection paramsIn, out ICollection paramsOut)
        {
            paramsOut = null;
            // Pointers are counted in the plot's Config rather than its Encodings, so the
            // numbering follows Config.Pointers.
            _designer.AddPointerToPlot(ExpressionInfo.FromString($"Pointer{_designer.SelectedPlot.Config.Pointers.Count}"));
            return CommandStatus.NoError;
        }

        [UICommand(CommandFamily.ChartCommands, (int)ChartCommands.DeletePointer, "UpdateSelectedItemCommandStatus")]
        CommandStatus OnDeletePointer(ICollection paramsIn, out ICollection paramsOut)
        {
            paramsOut = null;
            return RemovePlotEncodingsSelectedItem();
        }
        
        [UICommand(CommandFamily.ChartCommands, (int)ChartCommands.AddCustomLabel, "UpdateSelectedItemCommandStatus")]
        CommandStatus OnAddCustomLabel(ICollection paramsIn, out ICollection paramsOut)
        {
            paramsOut = null;
            // Custom labels are also counted in Config, and their names start with "Label".
            _designer.AddCustomLabelToPlot(ExpressionInfo.FromString($"Label{_designer.SelectedPlot.Config.CustomLabels.Count}"));
            return CommandStatus.NoError;
        }

        [UICommand(CommandFamily.ChartCommands, (int)ChartCommands.DeleteCustomLabel, "UpdateSelectedItemCommandStatus")]
        CommandStatus OnDeleteCustomLabel(ICollection paramsIn, out ICollection paramsOut)
        {
            paramsOut = null;
            return RemovePlotEncodingsSelectedItem();
        }

        /// <summary>
        /// The cookie is the command id, so one method serves every add and delete command and the
        /// property-dialog command. Visibility is decided per command.
        /// </summary>
        CommandState UpdateSelectedItemCommandStatus(int cookie)
        {
            // Every command routed here stays available; only its visibility changes.
            bool available = true;
            bool visible;

            switch (cookie)
            {
                case (int)ChartCommands.AddCustomLabel:
                case (int)ChartCommands.AddDetail:
                case (int)ChartCommands.AddText:
                case (int)ChartCommands.AddValue:
                case (int)ChartCommands.AddColor:
                case (int)ChartCommands.AddShape:
                case (int)ChartCommands.AddSize:
                case (int)ChartCommands.AddPointer:
                case (int)ChartCommands.AddCategory:
                    // Each add command depends only on a plot being selected.
                    visible = CanAddPlotEncodingsItem();
                    break;
                case (int)ChartCommands.DeleteCustomLabel:
                case (int)ChartCommands.DeleteDetail:
                case (int)ChartCommands.DeleteText:
                case (int)ChartCommands.DeleteValue:
                case (int)ChartCommands.DeleteColor:
                case (int)ChartCommands.DeleteShape:
                case (int)ChartCommands.DeleteSize:
                case (int)ChartCommands.DeleteCategory:
                case (int)ChartCommands.DeletePointer:
                    // Each delete command is visible only when the selection suits the adorner's
                    // current plot type, whichever delete button was used.
                    visible = CanRemovePlotEncodingsItem();
                    break;
                // OpenPropertyDialog falls here, so it is always visible.
                default:
                    visible = true;
                    break;
            }
            return new CommandState(available, visible, false);
        }

        /// <summary>
        /// Each chart-type command is bound to this one handler with no status method. The handler
        /// tells them apart by the executing command id.
        /// </summary>
        [UICommand(CommandFamily.ChartCommands, (int)ChartCommands.ColumnChart)]
        [UICommand(CommandFamily.ChartCommands, (int)ChartCommands.StackedColumnChart)]
        [UICommand(CommandFamily.ChartCommands, (int)ChartCommands.StackedPercentageColumnChart)]
        [UICommand(CommandFamily.ChartCommands, (int)ChartCommands.BarChart)]
        [UICommand(CommandFamily.ChartCommands, (int)ChartCommands.StackedBarChart)]
        [UICommand(CommandFamily.ChartCommands, (int)ChartCommands.StackedPercentageBarChart)]
        [UICommand(CommandFamily.ChartCommands, (int)ChartCommands.LineChart)]
        [UICommand(CommandFamily.ChartCommands, (int)ChartCommands.LineSmoothChart)]
        [UICommand(CommandFamily.ChartCommands, (int)ChartCommands.AreaChart)]
        [UICommand(CommandFamily.ChartCommands, (int)ChartCommands.StackedAreaChart)]
        [UICommand(CommandFamily.ChartCommands, (int)ChartCommands.StackedPercentageAreaChart)]
        [UICommand(CommandFamily.ChartCommands, (int)ChartCommands.StackedPieChart)]
        [UICommand(CommandFamily.ChartCommands, (int)ChartCommands.StackedDonutChart)]
        [UICommand(CommandFamily.ChartCommands, (int)ChartCommands.PyramidChart)]
        [UICommand(CommandFamily.ChartCommands, (int)ChartCommands.FunnelChart)]
        [UICommand(CommandFamily.ChartCommands, (int)ChartCommands.BubbleChart)]
        [UICommand(CommandFamily.ChartCommands, (int)ChartCommands.ScatterChart)]
        [UICommand(CommandFamily.ChartCommands, (int)ChartCommands.GanttChart)]
        [UICommand(CommandFamily.ChartCommands, (int)ChartCommands.CandlestickChart)]
        [UICommand(CommandFamily.ChartCommands, (int)ChartCommands.HighLowCloseChart)]
        [UICommand(CommandFamily.ChartCommands, (int)ChartCommands.HighLowOpenCloseChart)]
        [UICommand(CommandFamily.ChartCommands, (int)ChartCommands.SpiralChart)]
        [UICommand(CommandFamily.ChartCommands, (int)ChartCommands.StackedSpiralChart)]
        [UICommand(CommandFamily.ChartCommands, (int)ChartCommands.StackedPercentageSpiralChart)]
        [UICommand(CommandFamily.ChartCommands, (int)ChartCommands.PolarChart)]
        [UICommand(CommandFamily.ChartCommands, (int)ChartCommands.StackedPolarChart)]
        [UICommand(CommandFamily.ChartCommands, (int)ChartCommands.StackedPercentagePolarChart)]
        [UICommand(CommandFamily.ChartCommands, (int)ChartCommands.RadarAreaChart)]
        [UICommand(CommandFamily.ChartCommands, (int)ChartCommands.RadarBubbleChart)]
        [UICommand(CommandFamily.ChartCommands, (int)ChartCommands.RadarScatterChart)]
        [UICommand(CommandFamily.ChartCommands, (int)ChartCommands.RadarLineChart)]
        [UICommand(CommandFamily.ChartCommands, (int)ChartCommands.RangeAreaChart)]
        [UICommand(CommandFamily.ChartCommands, (int)ChartCommands.RangeBarChart)]
        [UICommand(CommandFamily.ChartCommands, (int)ChartCommands.RangeColumnChart)]
        [UICommand(CommandFamily.ChartCommands, (int)ChartCommands.GaugeChart)]
        CommandStatus OnChartType(ICollection paramsIn, out ICollection paramsOut)
        {
            paramsOut = null;
            // The executing command's context comes from the base class. A context that is not a
            // CommandID returns an execution error before the designer is touched.
            var cmdId = (PeekExecutionContext() as CommandID);
            if (cmdId == null)
                return CommandStatus.CreateExecutionError("Unknown error");
            // Every id bound above has an entry in TypeCommandMap. This check fails only for an id
            // with no entry, so a new chart command needs both an attribute and a map entry.
            if (!TypeCommandMap.ContainsKey(cmdId.ID))
                return CommandStatus.CreateExecutionError("Unknown error");

            // Applies the whole template for the chosen type to the designer.
            _designer.SetTemplate(TypeCommandMap[cmdId.ID]);
            return CommandStatus.NoError;
        }

        /// <summary>
        /// Maps each ChartCommands value, as an int, to the template it applies. The map is shared
        /// by all instances and read only after initialization.
        /// </summary>
        static readonly Dictionary<int, DvChartTemplateType> TypeCommandMap =
            new Dictionary<int, DvChartTemplateType>()
            {
                {(int)ChartCommands.ColumnChart, DvChartTemplateType.Column},
                {(int)ChartCommands.StackedColumnChart, DvChartTemplateType.ColumnStacked},
                {(int)ChartCommands.StackedPercentageColumnChart, DvChartTemplateType.ColumnPercent},
                {(int)ChartCommands.BarChart, DvChartTemplateType.Bar},
                {(int)ChartCommands.StackedBarChart, DvChartTemplateType.BarStacked},
                {(int)ChartCommands.StackedPercentageBarChart, DvChartTemplateType.BarPercent},
                {(int)ChartCommands.LineChart, DvChartTemplateType.Line},
                {(int)ChartCommands.LineSmoothChart, DvChartTemplateType.LineSmooth},
                {(int)ChartCommands.AreaChart, DvChartTemplateType.Area},
                {(int)ChartCommands.StackedAreaChart, DvChartTemplateType.AreaStacked},
                {(int)ChartCommands.StackedPercentageAreaChart, DvChartTemplateType.AreaPercent},
                {(int)ChartCommands.StackedPieChart, DvChartTemplateType.PieStacked},
                {(int)ChartCommands.StackedDonutChart, DvChartTemplateType.DoughnutStacked},
                {(int)ChartCommands.PyramidChart, DvChartTemplateType.Pyramid},
                {(int)ChartCommands.FunnelChart, DvChartTemplateType.Funnel},
                {(int)ChartCommands.BubbleChart, DvChartTemplateType.Bubble},
                {(int)ChartCommands.ScatterChart, DvChartTemplateType.Scatter},
                {(int)ChartCommands.GanttChart, DvChartTemplateType.Gantt},
                {(int)ChartCommands.CandlestickChart, DvChartTemplateType.Candlestick},
                {(int)ChartCommands.HighLowCloseChart, DvChartTemplateType.HighLowClose},
                {(int)ChartCommands.HighLowOpenCloseChart, DvChartTemplateType.HighLowOpenClose},
                {(int)ChartCommands.SpiralChart, DvChartTemplateType.Spiral},
                {(int)ChartCommands.StackedSpiralChart, DvChartTemplateType.SpiralStacked},
                {(int)ChartCommands.StackedPercentageSpiralChart, DvChartTemplateType.SpiralPercent},
                {(int)ChartCommands.PolarChart, DvChartTemplateType.Polar},
                {(int)ChartCommands.StackedPolarChart, DvChartTemplateType.PolarStacked},
                {(int)ChartCommands.StackedPercentagePolarChart, DvChartTemplateType.PolarPercent},
                {(int)ChartCommands.RadarAreaChart, DvChartTemplateType.RadarArea},
                {(int)ChartCommands.RadarBubbleChart, DvChartTemplateType.RadarBubble},
                {(int)ChartCommands.RadarScatterChart, DvChartTemplateType.RadarScatter},
                {(int)ChartCommands.RadarLineChart, DvChartTemplateType.RadarLine},
                {(int)ChartCommands.RangeAreaChart, DvChartTemplateType.RangeArea},
                {(int)ChartCommands.RangeBarChart, DvChartTemplateType.RangeBar},
                {(int)ChartCommands.RangeColumnChart, DvChartTemplateType.RangeColumn},
                {(int)ChartCommands.GaugeChart, DvChartTemplateType.Gauge}
            };

        /// <summary>
        /// Bound to EditAction, but it acts only when the executing command is
        /// MenuCommands.ActionList.
        /// </summary>
        [UICommand(CommandFamily.ChartCommands, (int)ChartCommands.EditAction)]
        CommandStatus OnEditAction(ICollection paramsIn, out ICollection paramsOut)
        {
            paramsOut = null;
            // Any CommandID other than ActionList returns NoError without acting. A context that
            // is not a CommandID returns UnsupportedCommand.
            switch (PeekExecutionContext())
            {
                case CommandID cmdId when (cmdId.ID == (int)MenuCommands.ActionList):
                    // paramsIn must be an int array with at least one element. Any other
                    // collection yields null and throws, and an empty array throws on the index.
                    var param = (paramsIn as int[])[0];
                    // A number that is a defined LegendType opens the encoding page for that
                    // legend type, and any other number opens the general action page.
                    if (Enum.IsDefined(typeof(LegendType), param))
                    {
                        _designer.SmartPanelTarget = SmartPanelTargetPage.EncodingActionPage;
                        _designer.EncodingType = (LegendType)Enum.ToObject(typeof(LegendType), param);
                    }
                    else
                    {
                        _designer.SmartPanelTarget = SmartPanelTargetPage.ActionPage;
                    }
                    // The target page is set before ShowUI so the panel opens on it. Without a
                    // component and site, no UI is shown and the target is left set rather than
                    // reset.
                    if (Component != null && Component.Site != null)
                    {
                        if (_designer.Component.Site.GetService(typeof(DesignerActionUIService)) is DesignerActionUIService actionUiService)
                        {
                            actionUiService.ShowUI(Component);
                        }
                        // Setting the target back to HomePage after ShowUI returns means the next
                        // plain opening of the panel starts on the home page.
                        _designer.SmartPanelTarget = SmartPanelTargetPage.HomePage;
                    }
                    break;
                case CommandID _:
                    break;
                default:
                    return CommandStatus.UnsupportedCommand;
            }
            return CommandStatus.NoError;
        }

        /// <summary>
        /// Uses the same set-show-reset sequence as OnEditAction, but always targets the filters
        /// page.
        /// </summary>
        [UICommand(CommandFamily.ChartCommands, (int)ChartCommands.EditFilters)]
        CommandStatus OnEditFiltersAction(ICollection paramsIn, out ICollection paramsOut)
        {
            paramsOut = null;
            switch (PeekExecutionContext())
            {
                // Acts only when the executing command id is EditFilters itself. Any other
                // CommandID returns NoError without acting.
                case CommandID cmdId when cmdId.ID == (int)ChartCommands.EditFilters:
                    _designer.SmartPanelTarget = SmartPanelTargetPage.FiltersPage;
                    if (Component != null && Component.Site != null)
                    {
                        if (_designer.Component.Site.GetService(typeof(DesignerActionUIService)) is DesignerActionUIService actionUiService)
                        {
                            actionUiService.ShowUI(Component);
                        }
                        // Reset to the home page happens only when the UI could be requested, as
                        // in OnEditAction.
                        _designer.SmartPanelTarget = SmartPanelTargetPage.HomePage;
                    }
                    break;
                case CommandID _:
                    break;
                default:
                    return CommandStatus.UnsupportedCommand;
            }
            return CommandStatus.NoError;
        }

        /// <summary>
        /// Shares the status method with the add and delete commands, but its id is not in either
        /// case list there, so the command is always available and visible.
        /// </summary>
        [UICommand(CommandFamily.ChartCommands, (int)ChartCommands.OpenPropertyDialog, "UpdateSelectedItemCommandStatus")]
        CommandStatus onOpenPropertyDialog(ICollection paramsIn, out ICollection paramsOut)
        {
            paramsOut = null;
            // Opens the smart panel for whatever the designer has selected, with no check on the
            // selection in this class.
            _designer.OpenSelectedComponentSmartPanel();
            return CommandStatus.NoError;
        }
    }
}
