/*
 * Exposes a chart axis model to the property grid. The designer registers the axis settings by
 * category, wraps its style objects in nested style designers, and listens for scale changes. Two
 * converters check a newly typed constant Max or Min against the other bound and refuse it when
 * the range would be inverted. Plot membership appears as a single list-separated string. It is
 * edited in a drop-down checklist that offers only plots no other axis of the same type already
 * holds, and it reaches the axis and its parent chart through the AxisDesigner held in the grid
 * context.
 */
using System;
using System.Data;
using System.Drawing.Design;
using System.Linq.Expressions;
using System.Text.RegularExpressions;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart.Designers;
using GrapeCity.QuaveRen.Design.DdrDesigner.TypeConverters;
using GrapeCity.QuaveRen.Design.Resources.Ddr;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.PageReportModel.DV;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;
using System.ComponentModel;
using ExpressionInfo = GrapeCity.Enterprise.Data.Expressions.ExpressionInfo;
using ResourceKey = GrapeCity.QuaveRen.Design.Resources.Ddr.Resources.ResourceKey;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using System.Collections.Generic;
using System.Globalization;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Forms;
using Axis = GrapeCity.QuaveRen.PageReportModel.DV.Axis;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart
{
    using Chart = GrapeCity.QuaveRen.PageReportModel.DV.Chart;
    /// <summary>
    /// Property-grid designer for one axis. Parent holds the report item that owns the axis, so the
    /// plot editor can reach the chart's plot list and its other axes.
    /// </summary>
    internal class AxisDesigner : ItemDesignerBase<Axis>, IReportItemChild
    {
        public PropertyDescriptor Scale { get; }
        public PropertyDescriptor Format { get; }
        public PropertyDescriptor Title { get; }
        public StyleDesignerEx LabelStyle { get; }
        public StyleDesignerEx TitleStyle { get; }
        public LineStyleDesigner LineStyle { get; }
        public LineStyleDesigner MajorGridStyle { get; }
        public LineStyleDesigner MinorGridStyle { get; }
        public LineStyleDesigner MajorTickStyle { get; }
        public LineStyleDesigner MinorTickStyle { get; }
        public ReportItem Parent { get; }

        /// <summary>
        /// Style objects are registered on this designer rather than on the component, so the grid
        /// shows the StyleDesignerEx or LineStyleDesigner wrappers built here instead of the raw
        /// model objects.
        /// </summary>
        public AxisDesigner(Axis component, ReportItem parent)
            : base(component)
        {
            Parent = parent;

            ComponentProperty(x => x.Type, Categories.Common,
                new DescriptionAttribute(Resources.Ddr.Resources.GetString(ResourceKey.PropertyDvChartAxisTypeDescription)),
                new DisplayNameAttribute(Resources.Ddr.Resources.GetString(ResourceKey.PropertyDvChartAxisType)));
            ComponentProperty(x => x.Plots, Categories.Common, new EditorAttribute(typeof(DvChartAxisPropertyEditor), typeof(UITypeEditor)),
                new TypeConverterAttribute(typeof(PlotListConverter)));
            Title = ComponentProperty(x => x.Title, Categories.Title);
            TitleStyle = new StyleDesignerEx(component.TitleStyle, Styles.Color, Styles.Font, Styles.Padding, Styles.TextDecoration);
            this.AddProperty(this, x => x.TitleStyle, Categories.Title);
            ComponentProperty(x => x.OverlappingLabels, Categories.Layout);
            ComponentProperty(x => x.Origin, Categories.Layout);
            ComponentProperty(x => x.Position, Categories.Layout,
                new DescriptionAttribute(Resources.Ddr.Resources.GetString(ResourceKey.PropertyDvChartAxisPositionDescription)),
                new DisplayNameAttribute(Resources.Ddr.Resources.GetString(ResourceKey.PropertyDvChartAxisPosition)));
            ComponentProperty(x => x.Reversed, Categories.Layout);

            ComponentProperty(x => x.AxisLine, Categories.Line);
            LineStyle = new LineStyleDesigner(component.LineStyle, false);
            this.AddProperty(this, x => x.LineStyle, Categories.Line);

            ComponentProperty(x => x.Labels, Categories.Labels,
                new DescriptionAttribute(Resources.Ddr.Resources.GetString(ResourceKey.PropertyDvChartAxisShowLabelsDescription)),
                new DisplayNameAttribute(Resources.Ddr.Resources.GetString(ResourceKey.PropertyDvChartAxisShowLabels)));
            LabelStyle = new StyleDesignerEx(component.LabelStyle, Styles.Color, Styles.Font, Styles.Padding, Styles.TextDecoration);
            this.AddProperty(this, x => x.LabelStyle, Categories.Labels);
            // Format is kept as a descriptor because ScalePropertyChanged writes the new format
            // through its SetValue instead of assigning the model property directly.
            Format = ComponentProperty(x => x.Format, Categories.Labels,
                ItemDesignerBase.Attributes.Get<TypeConverterAttribute>(typeof(StyleExpressionInfoConverterBase<FormatExpressionInfoConverter>)),
                ItemDesignerBase.Attributes.Get<EditorAttribute>(typeof(FormatUITypeEditor)));
            ComponentProperty(x => x.LabelAngle, Categories.Labels);

            ComponentProperty(x => x.LogBase, Categories.Scale);
            ComponentProperty(x => x.Max, Categories.Scale, new TypeConverterAttribute(typeof(MaxConverter)));
            ComponentProperty(x => x.Min, Categories.Scale, new TypeConverterAttribute(typeof(MinConverter)));
            // Scale is the one property added against the component and given a value-changed
            // handler, so that choosing Percentage can adjust Format.
            Scale = this.AddProperty(component, x => x.Scale, Categories.Scale);
            Scale.AddValueChanged(component, ScalePropertyChanged);

            MajorGridStyle = new LineStyleDesigner(component.MajorGridStyle, false);
            this.AddProperty(this, x => x.MajorGridStyle, Categories.Major);
            ComponentProperty(x => x.MajorGrid, Categories.Major);
            MajorTickStyle = new LineStyleDesigner(component.MajorTickStyle, false);
            this.AddProperty(this, x => x.MajorTickStyle, Categories.Major);
            ComponentProperty(x => x.MajorTicks, Categories.Major);
            ComponentProperty(x => x.MajorUnit, Categories.Major);
            ComponentProperty(x => x.MajorTickSize, Categories.Major);

            MinorGridStyle = new LineStyleDesigner(component.MinorGridStyle, false);
            this.AddProperty(this, x => x.MinorGridStyle, Categories.Minor);
            ComponentProperty(x => x.MinorGrid, Categories.Minor);
            MinorTickStyle = new LineStyleDesigner(component.MinorTickStyle, false);
            this.AddProperty(this, x => x.MinorTickStyle, Categories.Minor);
            ComponentProperty(x => x.MinorTicks, Categories.Minor);
            ComponentProperty(x => x.MinorUnit, Categories.Minor);
            ComponentProperty(x => x.MinorTickSize, Categories.Minor);
        }

        /// <summary>
        /// When the scale becomes Percentage, Format is replaced with the percent code p unless it
        /// already reads p followed only by digits. For example, p2 is kept while N0 becomes p.
        /// Other scale values leave Format untouched.
        /// </summary>
        private void ScalePropertyChanged(object sender, EventArgs e)
        {
            if (Component.Scale == ValueScaleType.Percentage && !Regex.IsMatch((string)Component.Format, @"^p\d*$"))
            {
                Format.SetValue(Component, ExpressionInfo.Parse("p"));
            }
        }
    }

    /// <summary>
    /// Converts typed text to a Max expression and refuses it when it is a constant below the
    /// axis's current Min. Empty input is returned before any check.
    /// </summary>
    internal class MaxConverter : DoubleExpressionInfoConverter
    {
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            var result = base.ConvertFrom(context, culture, value) as ExpressionInfo;
            if (result.IsEmptyString)
                return result;

            // The grid context instance is expected to be the AxisDesigner, from whose component
            // the current Min is read.
            var axis = (context.Instance as AxisDesigner).Component;
            var min = axis.Min;
            var isMinSet = (min != null) && !min.IsEmptyString;
            var provider = Utils.GetServiceFromTypeDescriptorContext(typeof(IExpressionEvaluatorService), context)
                as IExpressionEvaluatorService;
            // Only a constant new value against a set Min can be compared at design time, so
            // expressions, or a missing evaluator service, skip the check. Example: with Min 10,
            // typing 5 gives 5 < 10 and throws, while typing 10 is accepted because equal bounds
            // pass.
            if (isMinSet && provider != null && result != null && result.IsConstant)
            {
                var max = Utils.Evaluate<double>(provider, result);
                var newMin = Utils.Evaluate<double>(provider, min);
                if (max < newMin)
                {
                    // The exception ends the conversion, so no value is returned to be stored as
                    // Max.
                    throw new ArgumentOutOfRangeException();
                }
            }
            return result;
        }
    }

    /// <summary>
    /// Mirrors MaxConverter for the lower bound. For example, with Max 100, typing Min 150 throws
    /// because 100 &lt; 150, while Min 100 is accepted.
    /// </summary>
    internal class MinConverter : DoubleExpressionInfoConverter
    {
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            var result = base.ConvertFrom(context, culture, value) as ExpressionInfo;
            if (result.IsEmptyString)
                return result;

            var axis = (context.Instance as AxisDesigner).Component;
            var max = axis.Max;
            var isMaxSet = (max != null) && !max.IsEmptyString;
            var provider = Utils.GetServiceFromTypeDescriptorContext(typeof(IExpressionEvaluatorService), context)
                as IExpressionEvaluatorService;
            if (isMaxSet && provider != null && result != null && result.IsConstant)
            {
                var min = Utils.Evaluate<double>(provider, result);
                var newMax = Utils.Evaluate<double>(provider, max);
                if (newMax < min)
                {
                    throw new ArgumentOutOfRangeException();
                }
            }
            return result;
        }
    }

    /// <summary>
    /// Shows the axis's plot names as one string joined with the culture's list separator. For
    /// example, plots A and B become "A,B" under a comma-separated culture. Any other value or
    /// target type goes to the base TypeConverter.
    /// </summary>
    internal class PlotListConverter : TypeConverter
    {
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                var strings = value as ICollection<string>;
                if (strings != null)
                {
                    return string.Join(culture.TextInfo.ListSeparator, strings);
                }
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

        /// <summary>
        /// Reports every destination type as supported. Only a string collection converted to
        /// string is handled above.
        /// </summary>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return true;
        }
    }

    /// <summary>
    /// Drop-down editor for the axis Plots list. A single CheckedListBox belongs to each editor
    /// instance and is refilled on every edit.
    /// </summary>
    public class DvChartAxisPropertyEditor : UITypeEditor
    {
        private readonly CheckedListBox _checkedListBox = new CheckedListBox
        {
            CheckOnClick = true,
            BorderStyle = System.Windows.Forms.BorderStyle.None
        };

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.DropDown;
        }

        /// <summary>
        /// Returns null without showing anything when the context instance isn't an AxisDesigner or
        /// no editor service is available. Otherwise it shows the checklist and returns a new
        /// collection of the names left checked.
        /// </summary>
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            if (!(context?.Instance is AxisDesigner axisDesigner))
                return null;

            var service = provider?.GetService(typeof(System.Windows.Forms.Design.IWindowsFormsEditorService)) as System.Windows.Forms.Design.IWindowsFormsEditorService;
            if (service == null)
                return null;

            // Candidates are the chart's plot names minus those listed on any other axis of the
            // same Type, so a plot is offered to only one axis of each type. Example: with plots
            // A, B and C, and B held by another same-type axis, the list offers A and C. If Parent
            // isn't a Chart or it has no plots, the list is empty.
            var plotListProvider = axisDesigner?.Parent as Chart;
            var allPlots = plotListProvider?.Plots?.Select(p => p.Name)
                .Except(plotListProvider.PlotArea.Axes.Where(a => a != axisDesigner.Component && a.Type == axisDesigner.Component.Type).SelectMany(a => a.Plots))
                   ?? Enumerable.Empty<string>();

            var selectedPlots = value as IEnumerable<string>;
            Init(allPlots, selectedPlots);
            // DropDownControl blocks until the drop-down closes, so the checked items read next
            // are the final choice.
            service.DropDownControl(_checkedListBox);
            return new Collection<string>(_checkedListBox.CheckedItems.Cast<string>().ToList());
        }

        /// <summary>
        /// Clears the previous entries and adds each candidate, checked when it appears in the
        /// current value. A selected name that is no longer a candidate gets no entry, so it drops
        /// out of the returned collection.
        /// </summary>
        private void Init(IEnumerable<string> allPlots, IEnumerable<string> selectedPlots)
        {
            _checkedListBox.Items.Clear();
            foreach (var item in allPlots)
            {
                _checkedListBox.Items.Add(item, selectedPlots.Contains(item));
            }
        }
    }
}
