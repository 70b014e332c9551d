/*
 * Builds the property-grid view of a chart axis: the designer wraps one Axis model object, and
 * Initialize publishes its settings in categories such as Common, Title, Layout, Labels, Scale,
 * Major, Minor and Appearance. Most entries pass straight through to the axis. Style entries go
 * through wrapper designers built over the axis's own style objects. Two settings are kept in
 * step: changing Type adds or removes the LabelField entry, and changing Scale rewrites the label
 * Format through the descriptor captured in Initialize. The Min and Max converters reach this same
 * designer instance through their context.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Linq;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart.Designers.Converters;
using GrapeCity.QuaveRen.PageReportModel.DV;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using System.Linq.Expressions;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart.Designers;
using GrapeCity.QuaveRen.Design.Windows;
using GrapeCity.QuaveRen.Design.Win.Internal;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Core.Rendering;
using GrapeCity.Enterprise.Data.Expressions;
using Axis = GrapeCity.QuaveRen.PageReportModel.DV.Axis;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart
{
    [TypeConverter(typeof(AxisVisibilityConverter))]
    [Designer(typeof(DvChartPartDesigner), typeof(IDesigner))]
    internal class AxisDesigner : ItemDesignerBase<Axis>, IReportItemChild, IDesignerVerbs
    {
        /// <summary>
        /// Initialize supplies the axis, parent and verbs later. The designer's own properties read
        /// Component, so they depend on Initialize having run first.
        /// </summary>
        public AxisDesigner() : base(null) { }

        public DesignerVerbCollection Verbs { get; private set; }

        /// <summary>
        /// Stores the axis, parent and verbs, then declares the grid entries in order. The order
        /// matters: Format is captured before the Scale change handler is hooked up.
        /// </summary>
        public void Initialize(Axis component, ReportItem parent, DesignerVerbCollection verbs)
        {
            Verbs = verbs;
            Component = component;
            Parent = parent;
           
            ComponentProperty(x => x.Type,
                            Categories.Common,
                            new DescriptionAttribute(Ddr.Resources.PropertyDvChartAxisTypeDescription),
                            new DisplayNameAttribute(Ddr.Resources.PropertyDvChartAxisType));
            // The designer's own Type property is added as well. Edits made through it run the
            // setter below, which rebuilds the LabelField entry and raises TypeChanged.
            AddProperty(this, x => Type, 
                           Categories.Common,
                           new DescriptionAttribute(Ddr.Resources.PropertyDvChartAxisTypeDescription),
                           new DisplayNameAttribute(Ddr.Resources.PropertyDvChartAxisType));          
            AddProperty(this, x => DateMode,
                            Categories.Common,
                            new DescriptionAttribute(Ddr.Resources.PropertyDvChartDateModeDescription),
                            new DisplayNameAttribute(Ddr.Resources.PropertyDvChartDateMode));
            ComponentProperty(x => x.Plots, 
                                Categories.Common,
                                new EditorAttribute(typeof(DvChartAxisPropertyEditor), typeof(System.Drawing.Design.UITypeEditor)),
                                new TypeConverterAttribute(typeof(PlotListConverter)));
            // Title
            Title = ComponentProperty(x => x.Title, Categories.Title);
            // The title style is wrapped in a StyleDesignerEx built over the axis's TitleStyle,
            // and only the color, font, padding and text-decoration groups are passed in. The
            // wrapper is then shown through the designer's TitleStyle property.
            TitleStyle = new StyleDesignerEx(component.TitleStyle, Styles.Color, Styles.Font, Styles.Padding, Styles.TextDecoration);
            AddProperty(this, x => x.TitleStyle, Categories.Title);

            ComponentProperty(x => x.OverlappingLabels, Categories.Layout);
            ComponentProperty(x => x.Origin, Categories.Layout);
            ComponentProperty(x => x.Position, 
                                Categories.Layout,
                                new DescriptionAttribute(Ddr.Resources.PropertyDvChartAxisPositionDescription),
                                new DisplayNameAttribute(Ddr.Resources.PropertyDvChartAxisPosition));
            ComponentProperty(x => x.Reversed, Categories.Layout);
            // Axis Line
            ComponentProperty(x => x.AxisLine, Categories.Line);
            LineStyle = new LineStyleDesigner(component.LineStyle);
            AddProperty(this, x => x.LineStyle, Categories.Line);

            // Labels

            ComponentProperty(x => x.Labels,
                                Categories.Labels,
                                new DescriptionAttribute(Ddr.Resources.PropertyDvChartAxisShowLabelsDescription),
                                new DisplayNameAttribute(Ddr.Resources.PropertyDvChartAxisShowLabels));

            // Same kind of wrapper as TitleStyle, but the label style also passes WritingMode.
            LabelStyle = new StyleDesignerEx(component.LabelStyle, Styles.Color, Styles.Font, Styles.Padding, Styles.TextDecoration, Styles.WritingMode);
            AddProperty(this, x => x.LabelStyle, Categories.Labels);

            // Row count text is checked by LabelRowCountConverter, which accepts whole numbers
            // from 1 through 10 inclusive.
            ComponentProperty(x => x.LabelRowCount, Categories.Labels, new TypeConverterAttribute(typeof(LabelRowCountConverter)));

            // The returned descriptor is kept so that ScalePropertyChanged can later write a
            // format through it.
            Format = ComponentProperty(x => x.Format, Categories.Labels, 
                Attributes.Get<TypeConverterAttribute>(typeof(TypeConverterHolder<FormatExpressionInfoConverter>)),
                Attributes.Get<EditorAttribute>(typeof(FormatUITypeEditor)));
            ComponentProperty(x => x.LabelAngle, Categories.Labels);

            //Scale           
            ComponentProperty(x => x.LogBase, Categories.Scale);
            // Max and Min each check a typed constant against the current opposite bound. A
            // constant maximum below the minimum is rejected, and so is the reverse.
            ComponentProperty(x => x.Max, Categories.Scale,new TypeConverterAttribute(typeof(DvChart.MaxConverter)));
            ComponentProperty(x => x.Min, Categories.Scale,new TypeConverterAttribute(typeof(DvChart.MinConverter)));
            // Unlike most entries, Scale is added against the component itself, so the returned
            // descriptor can be watched for value changes.
            Scale = AddProperty(component, x => x.Scale, Categories.Scale);
            // AddValueChanged calls ScalePropertyChanged when the value changes through this
            // descriptor. It is hooked after Format is assigned, so the handler never sees a null
            // Format.
            Scale.AddValueChanged(component,ScalePropertyChanged);

            //Major
            MajorGridStyle = new LineStyleDesigner(component.MajorGridStyle);
            AddProperty(this, x => x.MajorGridStyle, Categories.Major);
            ComponentProperty(x => x.MajorGrid, Categories.Major);
            MajorTickStyle = new LineStyleDesigner(component.MajorTickStyle);
            AddProperty(this, x => x.MajorTickStyle, Categories.Major);
            ComponentProperty(x => x.MajorTicks, Categories.Major);
            ComponentProperty(x => x.MajorUnit, Categories.Major);
            ComponentProperty(x => x.MajorTickSize, Categories.Major);
            //Minor
            MinorGridStyle = new LineStyleDesigner(component.MinorGridStyle);
            AddProperty(this, x => x.MinorGridStyle, Categories.Minor);
            ComponentProperty(x => x.MinorGrid, Categories.Minor);
            MinorTickStyle = new LineStyleDesigner(component.MinorTickStyle);
            AddProperty(this, x => x.MinorTickStyle, Categories.Minor);
            ComponentProperty(x => x.MinorTicks, Categories.Minor);
            ComponentProperty(x => x.MinorUnit, Categories.Minor);
            ComponentProperty(x => x.MinorTickSize, Categories.Minor);

            // Size limits and sizes use PercentageConverter to display and parse their values.
            ComponentProperty(m => m.MaxHeight, 
                            Categories.Appearance, 
                            new DescriptionAttribute(Ddr.Resources.PropertyDvChartAxisMaxHeightDescription),
                            new TypeConverterAttribute(typeof(PercentageConverter)));
            ComponentProperty(m => m.MaxWidth, 
                            Categories.Appearance,
                            new DescriptionAttribute(Ddr.Resources.PropertyDvChartAxisMaxWidthDescription),
                            new TypeConverterAttribute(typeof(PercentageConverter)));
            ComponentProperty(m => m.Height, 
                            Categories.Appearance, 
                            new DescriptionAttribute(Ddr.Resources.PropertyDvChartAxisHeightDescription),
                            new TypeConverterAttribute(typeof(PercentageConverter)));
            ComponentProperty(m => m.Width, 
                            Categories.Appearance, 
                            new DescriptionAttribute(Ddr.Resources.PropertyDvChartAxisWidthDescription),
                            new TypeConverterAttribute(typeof(PercentageConverter)));

            // LabelField only applies to category axes, so it is added only when the axis starts
            // as Category. The Type setter keeps this in step afterwards.
            if (component.Type == AxisType.Category)
            {
                ComponentProperty(m => m.LabelField,
                                Categories.Labels,
                                new DescriptionAttribute(Ddr.Resources.PropertyDvChartAxisLabelFieldDescription));
                
            }
        }       

        public StyleDesignerEx LabelStyle { get; private set; }

        public StyleDesignerEx TitleStyle { get; private set; }

        public LineStyleDesigner LineStyle { get; private set; }

        public LineStyleDesigner MajorGridStyle { get; private set; }

        public LineStyleDesigner MinorGridStyle { get; private set; }

        public LineStyleDesigner MajorTickStyle { get; private set; }

        public LineStyleDesigner MinorTickStyle { get; private set; }

        public AxisDateMode DateMode
        {
            get { return Component.DateMode; }
            set { Component.DateMode = value; }
        }

        /// <summary>
        /// RefreshProperties.All makes the grid re-read the whole property list after a change, so
        /// an added or removed LabelField entry shows at once.
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        public AxisType Type
        {
            get { return Component.Type; }
            set
            {
                Component.Type = value;
                // LabelField is removed on every change first. That way, setting Category again
                // does not add the entry twice, and switching to another type drops it.
                RemoveProperty(nameof(Axis.LabelField));
                if (Component.Type == AxisType.Category)
                {
                    ComponentProperty(m => m.LabelField,
                                Categories.Labels,
                                new DescriptionAttribute(Ddr.Resources.PropertyDvChartAxisLabelFieldDescription));
                }
                // Raised after both the model and the property list are updated, so handlers see
                // the new type and its entries.
                TypeChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public event EventHandler<EventArgs> TypeChanged;
        
        /// <summary>
        /// Descriptor for the axis's Scale, kept so that its change notification stays wired to
        /// ScalePropertyChanged.
        /// </summary>
        public PropertyDescriptor Scale { get; private set; }
        public PropertyDescriptor Format { get; private set; }

        public PropertyDescriptor Title { get; private set; }

        /// <summary>
        /// The report item passed to Initialize; it is required by IReportItemChild.
        /// </summary>
        public ReportItem Parent { get; private set; }

        private void ScalePropertyChanged(object sender, EventArgs e)
        {
            // A percent scale gets a percentage format; any other scale drops a percentage format.
            if (Component.Scale == ValueScaleType.Percent)
            {
                Format.SetValue(Component, ExpressionInfo.Parse("p0"));
            }
            else if (System.Text.RegularExpressions.Regex.IsMatch(Component.Format, "^p\\d*$"))
            {
                // Example: Format "p2" or "p" is cleared when Scale leaves Percent. "n2" and "P0"
                // stay, because the pattern only matches a lowercase p followed by digits alone.
                Format.SetValue(Component, ExpressionInfo.EmptyString);
            }
        }

        /// <summary>
        /// Builds the label from the axis type, the chart-axis resource text and the plot list. For
        /// example, a Category axis with plots P1 and P2 gives "Category", the axis text, then " -
        /// [P1, P2]". With no plots or a null list, the suffix is left off.
        /// </summary>
        internal override string GetDisplayName()
        {
            var display = $"{Component.Type} {CommonResources.DvChartAxis}";
            if (Component.Plots?.Any() == true)
            {
                display += " - [" + string.Join(", ", Component.Plots) + "]";
            }

            return display;
        }
    }
}
