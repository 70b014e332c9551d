using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing.Design;
using GrapeCity.QuaveRen.PageReportModel;
using DvAxis = GrapeCity.QuaveRen.PageReportModel.DV.Axis;
using DvChartModel = GrapeCity.QuaveRen.PageReportModel.DV.Chart;
using DvPlotArea = GrapeCity.QuaveRen.PageReportModel.DV.PlotArea;
using LegendOption = GrapeCity.QuaveRen.PageReportModel.DV.LegendOption;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart
{
    /// <summary>
    /// Property grid proxy for the chart's plot area: its axes and its legends, each kept as a
    /// designer collection parallel to the model's list.
    /// </summary>
    internal class PlotAreaDesigner : ItemDesignerBase<DvPlotArea>, IReportItemChild
    {
        public PlotAreaDesigner(DvPlotArea component, ReportItem parent) : base(component)
        {
            Parent = parent;
            Axes = new AxisDesignCollection(component.Axes, parent);
            Legends = new LegendDesignCollection(component.Legends, parent);
            this.AddProperty(this, x => x.Axes, new EditorAttribute(typeof(NamedCollectionTypeEditor), typeof(UITypeEditor)));
            this.AddProperty(this, x => x.Legends, new EditorAttribute(typeof(NamedCollectionTypeEditor), typeof(UITypeEditor)));
        }

        public ReportItem Parent { get; }

        public AxisDesignCollection Axes { get; }

        public LegendDesignCollection Legends { get; }

        internal sealed class AxisDesignCollection : DesignCollection<DvAxis, AxisDesigner>
        {
            private readonly ReportItem _parent;

            public AxisDesignCollection(Collection<DvAxis> axes, ReportItem parent) : base("Axis")
            {
                _parent = parent;
                Initialize(axes);
            }

            // Axes are made by the chart so that they share its localization service.
            protected override DvAxis CreateItem(System.Type type) => ((DvChartModel)_parent).CreateAxis().SetDefault();

            public override AxisDesigner CreateDesigner(DvAxis item) => new AxisDesigner(item, _parent);
        }

        internal sealed class LegendDesignCollection : DesignCollection<LegendOption, LegendDesigner>
        {
            private readonly ReportItem _parent;

            public LegendDesignCollection(Collection<LegendOption> legends, ReportItem parent) : base("Legend")
            {
                _parent = parent;
                Initialize(legends);
            }

            protected override LegendOption CreateItem(System.Type type) => ((DvChartModel)_parent).CreateLegend().SetDefault();

            public override LegendDesigner CreateDesigner(LegendOption item) => new LegendDesigner(item);
        }
    }
}
