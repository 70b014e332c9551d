/*
 * Supplies the chart designer's smart-tag panel and answers its menu commands.
 * GetSortedActionItems builds the panel from the designer's shadow properties plus inferred
 * command items. The UICommand-attributed methods handle commands identified by a command-set GUID
 * and a numeric ID; most name a QueryOverride method that returns a CommandState for that ID. Add
 * handlers append a new encoding entry to the selected plot. Every delete handler funnels into
 * RemovePlotEncodingsSelectedItem, which picks the removal by the encoding list selected in the
 * data adorner. The chart-type handler maps the executing command ID to a template through
 * TypeCommandMap.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Linq;
using GrapeCity.QuaveRen.Design.DdrDesigner.Actions;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.Extensibility.Rendering;
using GrapeCity.QuaveRen.Design.Extensibility.Resources;
using GrapeCity.QuaveRen.Design.Extensibility.UI;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.PageReportModel.DV;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart
{
    /// <summary>
    /// Provide action for DvChartDesigner.
    /// </summary>
    internal class ChartActionList : DesignerActionList
    {
        /// <summary>
        /// Command-set GUID used by the copy, cut, paste and delete handlers below; the numeric IDs
        /// in their attributes are only meaningful within this set.
        /// </summary>
        private const string VsStd97CmdSet = "5efc7975-14bc-11cf-9b2b-00aa00573819";
        /// <summary>
        /// Command-set GUID shared by the encoding and chart-type commands; the IDs 4177 to 4233
        /// used below belong to this set.
        /// </summary>
        private const string ChartCommandSet = "A71E6FA3-DF9C-42F9-AFC0-2DB30D08CFB4";

        private readonly Chart _chart;
        private readonly DvChartDesigner _designer;

        /// <summary>
        /// The base list is bound to the designer's component. Construction fails with
        /// ArgumentException when the designer has no ReportItem chart, so later members can rely
        /// on one being present.
        /// </summary>
        public ChartActionList(DvChartDesigner designer) : base(designer.Component)
        {
            _designer = designer;
            _chart = designer.ReportItem;
            if (_chart == null)
            {
                throw new ArgumentException(@"designer");
            }
        }

        /// <summary>
        /// The two headers are added before any property so they exist as group captions. Then only
        /// shadow properties that pass IsDesignerProperty for Chart are added. Command entries come
        /// last, via InferCommandItems.
        /// </summary>
        public override DesignerActionItemCollection GetSortedActionItems()
        {
            var items = new DesignerActionItemCollection();
            items.Add(new DesignerActionHeaderItem("Appearance"));
            items.Add(new DesignerActionHeaderItem("Data"));
            foreach (PropertyDescriptor propertyDescriptor in _designer.ShadowProperties.PropertyDescriptors)
            {
                if (ReportComponentDesigner.IsDesignerProperty(propertyDescriptor, typeof(Chart)))
                {
                    // A descriptor whose ComponentType is DvChartDesigner is read and written on
                    // the designer itself; any other descriptor targets the chart report item.
                    items.Add(new DesignerActionPropertyItem(propertyDescriptor, (propertyDescriptor.ComponentType == typeof(DvChartDesigner) ? (IComponent)_designer : _designer.ReportItem)));
                }
            }

            InferCommandItems(this, items);
            return items;
        }
        #region UI commands

        #region Change plot encoding

        /// <summary>
        /// Removes the designer's SelectedItem from whichever encoding list is active in the data
        /// adorner. Details expects a DetailEncodingDesigner, Values a
        /// ValueAggregateEncodingDesigner, and Color, Shape, Size and Category an
        /// ExpressionDesigner. If the selection is of the wrong kind for the active list, nothing
        /// is removed and an execution error naming that list is returned. An encoding type matched
        /// by no case falls through to NoError without removing anything.
        /// </summary>
        private CommandStatus RemovePlotEncodingsSelectedItem()
        {
            switch (_designer.DataAdorner.SelectedEncodingPlotType)
            {
                case PlotEncodingsType.Details:
                    var selectedItemDetail = _designer.SelectedItem as DetailEncodingDesigner;
                    if (selectedItemDetail != null)
                        _designer.RemoveDetailFromPlot(selectedItemDetail);
                    else
                        return CommandStatus.CreateExecutionError("Failed to delete the details");
                    break;
                case PlotEncodingsType.Color:
                    var selectedItemColor = _designer.SelectedItem as ExpressionDesigner;
                    if (selectedItemColor != null)
                        _designer.RemoveColorValueFromPlot(selectedItemColor);
                    else
                        return CommandStatus.CreateExecutionError("Failed to delete the color value");
                    break;
                case PlotEncodingsType.Shape:
                    var selectedItemShape = _designer.SelectedItem as ExpressionDesigner;
                    if (selectedItemShape != null)
                        _designer.RemoveShapeValueFromPlot(selectedItemShape);
                    else
                        return CommandStatus.CreateExecutionError("Failed to delete the shape value");
                    break;
                case PlotEncodingsType.Size:
                    var selectedItemSize = _designer.SelectedItem as ExpressionDesigner;
                    if (selectedItemSize != null)
                        _designer.RemoveSizeValueFromPlot(selectedItemSize);
                    else
                        return CommandStatus.CreateExecutionError("Failed to delete the size value");
                    break;
                case PlotEncodingsType.Values:
                    var selectedItem = _designer.SelectedItem as ValueAggregateEncodingDesigner;
                    if (selectedItem != null)
                        _designer.RemoveValueFromPlot(selectedItem);
                    else
                        return CommandStatus.CreateExecutionError("Failed to delete the value");
                    break;
                case PlotEncodingsType.Category:
                    var selectedItemCategory = _designer.SelectedItem as ExpressionDesigner;
                    if (selectedItemCategory != null)
                        _designer.RemoveCategoryValueFromPlot(selectedItemCategory);
                    else
                        return CommandStatus.CreateExecutionError("Failed to delete the category value");
                    break;
            }

            return CommandStatus.NoError;
        }
        /// <summary>
        /// Adding any encoding entry needs a selected plot, because the add handlers read
        /// SelectedPlot.Encodings to number the new entry.
        /// </summary>
        private bool CanAddPlotEncodingsItem()
        {
            return _designer.SelectedPlot != null;
        }

        /// <summary>
        /// Mirrors the type checks in RemovePlotEncodingsSelectedItem, so a remove command is
        /// enabled exactly when that method would find a removable selection.
        /// </summary>
        private bool CanRemovePlotEncodingsItem()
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
                // Any encoding type not listed above throws rather than reporting a disabled
                // state, so a new PlotEncodingsType value needs a case here.
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        #endregion

        #region VS std Copy and Delete UI commands

        [UICommand(VsStd97CmdSet, 15, QueryOverride = "UpdateCopyCutPasteStatus")]
        private CommandStatus OnCopy(ICollection paramsIn, out ICollection paramsOut)
        {
            paramsOut = null;
            return CommandStatus.NoError;
        }

        [UICommand(VsStd97CmdSet, 16, QueryOverride = "UpdateCopyCutPasteStatus")]
        private CommandStatus OnCut(ICollection paramsIn, out ICollection paramsOut)
        {
            paramsOut = null;
            return CommandStatus.NoError;
        }

        [UICommand(VsStd97CmdSet, 26, QueryOverride = "UpdateCopyCutPasteStatus")]
        private CommandStatus OnPaste(ICollection paramsIn, out ICollection paramsOut)
        {
            paramsOut = null;
            return CommandStatus.NoError;
        }

        /// <summary>
        /// Reports the copy, cut and paste commands as visible but not enabled, whatever is
        /// selected.
        /// </summary>
        private CommandState UpdateCopyCutPasteStatus(int cookie)
        {

            return new CommandState(true, false, false);
        }

        [UICommand(VsStd97CmdSet, 17, QueryOverride = "UpdateDeleteCommandStatus")]
        private CommandStatus OnDelete(ICollection paramsIn, out ICollection paramsOut)
        {
            paramsOut = null;
            return RemovePlotEncodingsSelectedItem();
        }

        /// <summary>
        /// Decides the delete command's state from the selection and the data adorners.
        /// </summary>
        private CommandState UpdateDeleteCommandStatus(int cookie)
        {
            // Enabled for any of the three encoding designer kinds, without checking which
            // encoding list is active. OnDelete can therefore still return an execution error when
            // the selection does not fit the active list, for example an ExpressionDesigner
            // selected while Details is active.
            bool enabled = _designer.SelectedItem is ValueAggregateEncodingDesigner ||
                _designer.SelectedItem is ExpressionDesigner ||
                _designer.SelectedItem is DetailEncodingDesigner;

            // The delete command is shown only while the data adorners are visible.
            return new CommandState(_designer.DataAdornersVisible, enabled, false);
        }

        #endregion

        #region Data commands Encoding.Values

        [UICommand(ChartCommandSet, 4179,
            QueryOverride = "UpdateSelectedItemCommandStatus"
            )]
        private CommandStatus OnAddValue(ICollection paramsIn, out ICollection paramsOut)
        {
            paramsOut = null;

            if (_designer == null)
                return CommandStatus.NoError;

            // A new value starts with an empty expression and no aggregate.
            _designer.AddValueToPlot(ExpressionInfo.EmptyString , AggregateType.None);
            return CommandStatus.NoError;
        }

        [UICommand(ChartCommandSet, 4180,
           QueryOverride = "UpdateSelectedItemCommandStatus"
           )]
        private CommandStatus OnDeleteValue(ICollection paramsIn, out ICollection paramsOut)
        {
            paramsOut = null;
            return RemovePlotEncodingsSelectedItem();
        }

        #endregion

        #region Data commands Encoding.Category

        [UICommand(ChartCommandSet, 4177,
           QueryOverride = "UpdateSelectedItemCommandStatus"
           )]
        private CommandStatus OnAddCategory(ICollection paramsIn, out ICollection paramsOut)
        {
            paramsOut = null;
            // The default name is built from the current count, so a plot with two categories gets
            // "Category2". This handler assumes SelectedPlot is non-null, which its status query
            // checks through CanAddPlotEncodingsItem.
            _designer.AddCategoryValueToPlot(ExpressionInfo.FromString(string.Format("Category{0}", _designer.SelectedPlot.Encodings.Category.Values.Count)));
            return CommandStatus.NoError;
        }

        [UICommand(ChartCommandSet, 4178,
           QueryOverride = "UpdateSelectedItemCommandStatus"
           )]
        private CommandStatus OnDeleteCategory(ICollection paramsIn, out ICollection paramsOut)
        {
            paramsOut = null;
            return RemovePlotEncodingsSelectedItem();
        }

        #endregion

        #region Data commands Encoding.Details

        [UICommand(ChartCommandSet, 4181,
          QueryOverride = "UpdateSelectedItemCommandStatus"
          )]
        private CommandStatus OnAddDetail(ICollection paramsIn, out ICollection paramsOut)
        {
            paramsOut = null;
            // Same numbering as categories, but it counts the Details collection directly rather
            // than a Values list: three existing details produce "Detail3".
            _designer.AddDetailsToPlot(ExpressionInfo.FromString(string.Format("Detail{0}", _designer.SelectedPlot.Encodings.Details.Count)));
            return CommandStatus.NoError;
        }

        [UICommand(ChartCommandSet, 4182,
           QueryOverride = "UpdateSelectedItemCommandStatus"
           )]
        private CommandStatus OnDeleteDetail(ICollection paramsIn, out ICollection paramsOut)
        {
            paramsOut = null;
            return RemovePlotEncodingsSelectedItem();
        }

        #endregion

        #region Data commands Encoding.Color

        [UICommand(ChartCommandSet, 4183,
           QueryOverride = "UpdateSelectedItemCommandStatus"
           )]
        private CommandStatus OnAddColor(ICollection paramsIn, out ICollection paramsOut)
        {
            paramsOut = null;
            // Names the new color entry from the current count of color values, for example
            // "Color0" on an empty list.
            _designer.AddColorValueToPlot(ExpressionInfo.FromString(string.Format("Color{0}", _designer.SelectedPlot.Encodings.Color.Values.Count)));
            return CommandStatus.NoError;
        }

        [UICommand(ChartCommandSet, 4184,
          QueryOverride = "UpdateSelectedItemCommandStatus"
          )]
        private CommandStatus OnDeleteColor(ICollection paramsIn, out ICollection paramsOut)
        {
            paramsOut = null;
            return RemovePlotEncodingsSelectedItem();
        }

        #endregion

        #region Data commands Encoding.Shape

        [UICommand(ChartCommandSet, 4185,
           QueryOverride = "UpdateSelectedItemCommandStatus"
           )]
        private CommandStatus OnAddShape(ICollection paramsIn, out ICollection paramsOut)
        {
            paramsOut = null;
            _designer.AddShapeValueToPlot(ExpressionInfo.FromString(string.Format("Shape{0}", _designer.SelectedPlot.Encodings.Shape.Values.Count)));
            return CommandStatus.NoError;
        }

        [UICommand(ChartCommandSet, 4192,
          QueryOverride = "UpdateSelectedItemCommandStatus"
          )]
        private CommandStatus OnDeleteShape(ICollection paramsIn, out ICollection paramsOut)
        {
            paramsOut = null;
            return RemovePlotEncodingsSelectedItem();
        }

        #endregion

        #region Data commands Encoding.Size

        [UICommand(ChartCommandSet, 4193,
          QueryOverride = "UpdateSelectedItemCommandStatus"
          )]
        private CommandStatus OnAddSize(ICollection paramsIn, out ICollection paramsOut)
        {
            paramsOut = null;
            _designer.AddSizeValueToPlot(ExpressionInfo.FromString(string.Format("Size{0}", _designer.SelectedPlot.Encodings.Size.Values.Count)));
            return CommandStatus.NoError;
        }

        [UICommand(ChartCommandSet, 4194,
         QueryOverride = "UpdateSelectedItemCommandStatus"
         )]
        private CommandStatus OnDeleteSize(ICollection paramsIn, out ICollection paramsOut)
        {
            paramsOut = null;
            return RemovePlotEncodingsSelectedItem();
        }
        #endregion

        /// <summary>
        /// The cookie is the command ID being queried. The six add IDs are enabled only with a
        /// selected plot, and the six remove IDs only when CanRemovePlotEncodingsItem accepts the
        /// selection. For example, 4192 (delete shape) follows the remove rule even though it is
        /// not next to its add ID 4185. Any other ID is reported visible and enabled.
        /// </summary>
        private CommandState UpdateSelectedItemCommandStatus(int cookie)
        {
            bool visible = true, enabled = true;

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

            return new CommandState(visible, enabled, false);
        }

        #region Chart types commands

        /// <summary>
        /// One handler serves all 27 chart-type command IDs. Each ID listed here needs a matching
        /// key in TypeCommandMap, or executing it returns an error.
        /// </summary>
        [UICommand(ChartCommandSet, 4195)]
        [UICommand(ChartCommandSet, 4196)]
        [UICommand(ChartCommandSet, 4197)]
        [UICommand(ChartCommandSet, 4198)]
        [UICommand(ChartCommandSet, 4199)]
        [UICommand(ChartCommandSet, 4200)]
        [UICommand(ChartCommandSet, 4201)]
        [UICommand(ChartCommandSet, 4208)]
        [UICommand(ChartCommandSet, 4209)]
        [UICommand(ChartCommandSet, 4210)]
        [UICommand(ChartCommandSet, 4211)]
        [UICommand(ChartCommandSet, 4212)]
        [UICommand(ChartCommandSet, 4213)]
        [UICommand(ChartCommandSet, 4214)]
        [UICommand(ChartCommandSet, 4215)]
        [UICommand(ChartCommandSet, 4216)]
        [UICommand(ChartCommandSet, 4217)]
        [UICommand(ChartCommandSet, 4224)]
        [UICommand(ChartCommandSet, 4225)]
        [UICommand(ChartCommandSet, 4226)]
        [UICommand(ChartCommandSet, 4227)]
        [UICommand(ChartCommandSet, 4228)]
        [UICommand(ChartCommandSet, 4229)]
        [UICommand(ChartCommandSet, 4230)]
        [UICommand(ChartCommandSet, 4231)]
        [UICommand(ChartCommandSet, 4232)]
        [UICommand(ChartCommandSet, 4233)]
        private CommandStatus OnChartType(ICollection paramsIn, out ICollection paramsOut)
        {
            paramsOut = null;
            // The attribute does not pass the ID in paramsIn, so the executing CommandID is read
            // from the execution context to tell which chart type was chosen.
            var commandId = PeekExecutionContext() as CommandID;
            // A missing context or an ID with no template mapping produces an execution error and
            // leaves the chart unchanged.
            if (commandId == null || !TypeCommandMap.ContainsKey(commandId.ID))
            {
                return CommandStatus.CreateExecutionError("Unknown error");
            }
            _designer.SetTemplate(TypeCommandMap[commandId.ID]);
            return CommandStatus.NoError;
        }

        /// <summary>
        /// Maps each chart-type command ID to the template applied by SetTemplate. The keys are the
        /// same 27 IDs as the attributes on OnChartType.
        /// </summary>
        private static readonly Dictionary<int, DvChartTemplateType> TypeCommandMap = new Dictionary<int, DvChartTemplateType>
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


        #endregion
        #endregion
    }
}
