/*
 * Serves as the common base for the chart wizard's field editor panels. It keeps the chart
 * designer and the chart taken from its ReportItem, and offers ApplyProperties as a no-op that
 * subclasses override to push their edits into the chart.
 */
using System;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.PageReportModel.DV;
using GrapeCity.QuaveRen.Rendering.Components.DV;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart.SmartPanel
{
    using Chart = GrapeCity.QuaveRen.PageReportModel.DV.Chart;
    internal class ChartWizardFieldEditorBase : DesignerActionContainer
    {
        /// <summary>
        /// These names are passed to ComponentProperty.Create to bind editors to properties of the
        /// field objects.
        /// </summary>
        protected const string AggregatePropertyName = "Aggregate";
        protected const string ExpressionPropertyName = "Expression";
        protected const string NamePropertyName = "Caption";
        protected const string SortingFieldPropertyName = "SortingField";
        protected const string SortDirectionPropertyName = "Sort";

        private readonly DvChartDesigner _chartDesigner;
        private readonly Chart _chart;

        public ChartWizardFieldEditorBase(IServiceProvider provider, DvChartDesigner chartDesigner)
            : base(provider, false)
        {
            _chartDesigner = chartDesigner;
            // The chart is read once here, so the Chart property keeps returning this instance
            // even if the designer's ReportItem changes later.
            _chart = chartDesigner.ReportItem;
        }

        /// <summary>
        /// The base version does nothing. Subclasses override it to commit their changes, such as
        /// clearing encodings or setting axis titles.
        /// </summary>
        public virtual void ApplyProperties()
        {
        }

        protected Chart Chart
        {
            get { return _chart; }
        }
        protected DvChartDesigner ChartDesigner
        {
            get { return _chartDesigner; }
        }
    }
}
