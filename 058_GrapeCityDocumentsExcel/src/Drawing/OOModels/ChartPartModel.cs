/*
 * Builds an in-memory tree of chart data: a chart part with its child models, plot areas with
 * groups and series, series that point at worksheet references, and cached category and numeric
 * values. Nearly every class is a plain bag of fields behind get/set properties with no
 * validation, so any member may be null unless a constructor fills it, and even then a setter can
 * put null back. Copying runs top-down: each DeepCopy or Clone starts from MemberwiseClone, which
 * copies value fields and strings and shares every reference, then swaps chosen references for
 * their own copies. Lists are rebuilt element by element through the children's copy methods.
 * References a copy method does not swap stay shared, so an edit through one tree shows in the
 * other, and several subclasses hide base members with new, so the member reached depends on the
 * reference's static type.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
    /// <summary>
    /// Groups the child models of one chart under typed properties; apart from storage, its only
    /// behaviour is DeepCopy and the Label setter raising IsLabelSet.
    /// </summary>
    internal class ChartPartModel
    {
        private BoolFlag titleModel;
        private TextValue legend;
        private BoolFlag caption;
        private ChartOptions chartArea;
        private AxisSet axisSet;
        private TextModel dataTable;
        private ColorSet gridlineSet;
        private DrawingModel background;
        private ChartOptions3 fill;
        private ShapeContainer effects;
        private DataLabel layout;
        private ExportOptions theme;
        private RichText text;
        private ExtensionList transform;
        /// <summary>
        /// Kept apart from isLabelSet so a label can be read back even after IsLabelSet has been
        /// cleared.
        /// </summary>
        private string label;

        /// <summary>
        /// Fixed markup-compatibility fragment: a Choice that requires the c14 namespace and
        /// carries a c14:style element, and a Fallback with a plain c:style element for readers
        /// that don't support c14. The fragment declares the mc and c14 prefixes itself but not c,
        /// so it has to be written inside an element where c is already declared, or the resulting
        /// XML won't be namespace-valid.
        /// </summary>
        internal const string AlternateContentXml = "<mc:AlternateContent xmlns:mc=\"http://schemas.openxmlformats.org/markup-compatibility/2006\"><mc:Choice Requires=\"c14\" xmlns:c14=\"http://schemas.microsoft.com/office/drawing/2007/8/2/chart\"><c14:style val=\"102\"/></mc:Choice><mc:Fallback><c:style val=\"2\"/></mc:Fallback></mc:AlternateContent>";
        /// <summary>
        /// Plain flag with no logic attached in this class; DeepCopy copies it by value.
        /// </summary>
        private bool hasStyle;
        /// <summary>
        /// Lets a label that was set on purpose to null or empty be told apart from one never
        /// assigned. The Label setter turns it on, and only a direct write to IsLabelSet turns it
        /// off.
        /// </summary>
        private bool isLabelSet;
        /// <summary>
        /// This field and the two below it are not swapped in DeepCopy, so a copy keeps the same
        /// ChartDataModel, StyleReferenceList and RichText2 instances as its source.
        /// </summary>
        private ChartDataModel dataLabels;
        private StyleReferenceList stylesheet;
        private RichText2 colorScheme;

        /// <summary>
        /// Returns a copy that owns new instances of fourteen child models: for each non-null child
        /// it stores that child's Clone or DeepCopy result, and a null child stays null. Flags and
        /// the label string come over unchanged.
        /// </summary>
        public ChartPartModel DeepCopy()
        {
            // MemberwiseClone copies every field first, including hasStyle, isLabelSet and label.
            // That way the steps below only swap the references that must not be shared.
            ChartPartModel copy = (ChartPartModel)MemberwiseClone();
            if (titleModel != null)
            {
                copy.titleModel = titleModel.Clone();
            }
            if (this.legend != null)
            {
                copy.legend = this.legend.Clone();
            }
            if (this.caption != null)
            {
                copy.caption = this.caption.Clone();
            }
            if (this.chartArea != null)
            {
                copy.chartArea = this.chartArea.Clone();
            }
            // AxisSet and RichText are copied with DeepCopy, not Clone. AxisSet's DeepCopy still
            // shares its axis members, so those objects are common to both charts.
            if (axisSet != null)
            {
                copy.axisSet = axisSet.DeepCopy();
            }
            if (dataTable != null)
            {
                copy.dataTable = dataTable.Clone();
            }
            if (gridlineSet != null)
            {
                copy.gridlineSet = gridlineSet.Clone();
            }
            if (background != null)
            {
                copy.background = background.Clone();
            }
            if (fill != null)
            {
                copy.fill = fill.Clone();
            }
            if (effects != null)
            {
                copy.effects = effects.Clone();
            }
            if (layout != null)
            {
                copy.layout = layout.Clone();
            }
            if (theme != null)
            {
                copy.theme = theme.Clone();
            }
            // RichText.DeepCopy goes on into its SegmentCollection, so text runs and their
            // Dimensions are duplicated as well.
            if (text != null)
            {
                copy.text = text.DeepCopy();
            }
            if (transform != null)
            {
                copy.transform = transform.Clone();
            }
            // dataLabels, stylesheet and colorScheme still point at the source's objects here, so
            // edits to them through either chart affect both.
            return copy;
        }

        public BoolFlag TitleModel
        {
            get
            {
                return titleModel;
            }
            set
            {
                titleModel = value;
            }
        }

        public TextValue Legend
        {
            get
            {
                return this.legend;
            }
            set
            {
                this.legend = value;
            }
        }

        public BoolFlag Caption
        {
            get
            {
                return this.caption;
            }
            set
            {
                this.caption = value;
            }
        }

        public ChartOptions ChartArea
        {
            get
            {
                return this.chartArea;
            }
            set
            {
                this.chartArea = value;
            }
        }

        public bool HasStyle
        {
            get
            {
                return hasStyle;
            }
            set
            {
                hasStyle = value;
            }
        }

        /// <summary>
        /// Any assignment, even Label = null, also sets IsLabelSet. After Label = null, label is
        /// null but IsLabelSet reads true.
        /// </summary>
        public string Label
        {
            get
            {
                return label;
            }
            set
            {
                label = value;
                IsLabelSet = true;
            }
        }

        /// <summary>
        /// Writable on its own: setting it to false after assigning Label marks the label as unset
        /// while the text stays in label.
        /// </summary>
        public bool IsLabelSet
        {
            get
            {
                return isLabelSet;
            }
            set
            {
                isLabelSet = value;
            }
        }

        public AxisSet AxisSet
        {
            get
            {
                return axisSet;
            }
            set
            {
                axisSet = value;
            }
        }

        public TextModel DataTable
        {
            get
            {
                return dataTable;
            }
            set
            {
                dataTable = value;
            }
        }

        public ColorSet GridlineSet
        {
            get
            {
                return gridlineSet;
            }
            set
            {
                gridlineSet = value;
            }
        }

        public DrawingModel Background
        {
            get
            {
                return background;
            }
            set
            {
                background = value;
            }
        }

        public ChartOptions3 Fill
        {
            get
            {
                return fill;
            }
            set
            {
                fill = value;
            }
        }

        public ShapeContainer Effects
        {
            get
            {
                return effects;
            }
            set
            {
                effects = value;
            }
        }

        public DataLabel Layout
        {
            get
            {
                return layout;
            }
            set
            {
                layout = value;
            }
        }

        public ExportOptions Theme
        {
            get
            {
                return theme;
            }
            set
            {
                theme = value;
            }
        }

        public RichText Text
        {
            get
            {
                return text;
            }
            set
            {
                text = value;
            }
        }

        public ExtensionList Transform
        {
            get
            {
                return transform;
            }
            set
            {
                transform = value;
            }
        }

        public ChartDataModel DataLabels
        {
            get
            {
                return dataLabels;
            }
            set
            {
                dataLabels = value;
            }
        }

        public StyleReferenceList Stylesheet
        {
            get
            {
                return stylesheet;
            }
            set
            {
                stylesheet = value;
            }
        }

        public RichText2 ColorScheme
        {
            get
            {
                return colorScheme;
            }
            set
            {
                colorScheme = value;
            }
        }

        /// <summary>
        /// Leaves every reference null and both flags false; callers attach children through the
        /// properties.
        /// </summary>
        public ChartPartModel()
        {

        }
    }

    /// <summary>
    /// Owns a list of Series plus a stacking flag. The constructor guarantees an empty list, but
    /// the Series setter can replace it with any list or with null.
    /// </summary>
    internal class SeriesCollection
    {
        private List<Series> series;
        private bool isStacked;
        public SeriesCollection()
        {
            series = new List<Series>();
        }

        /// <summary>
        /// Builds a fresh list and fills it with each element's DeepCopy in source order. A source
        /// holding two series yields a new list of two new Series objects, so adding to or removing
        /// from the copy's list leaves the source untouched. A null element throws
        /// NullReferenceException at item.DeepCopy(). isStacked comes over through MemberwiseClone.
        /// </summary>
        public SeriesCollection DeepCopy()
        {
            SeriesCollection copy = (SeriesCollection)MemberwiseClone();
            // Needed because the Series setter accepts null; in that case the copy keeps the null
            // reference from MemberwiseClone.
            if (series != null)
            {
                copy.series = new List<Series>();
                foreach (Series item in series)
                {
                    copy.series.Add(item.DeepCopy());
                }
            }
            return copy;
        }

        /// <summary>
        /// Returns the live list, not a snapshot, so callers that add to it change this collection
        /// directly.
        /// </summary>
        public List<Series> Series
        {
            get
            {
                return series;
            }
            set
            {
                series = value;
            }
        }

        public bool IsStacked
        {
            get
            {
                return this.isStacked;
            }
            set
            {
                this.isStacked = value;
            }
        }
    }

    /// <summary>
    /// One series entry: a name string plus three child models. DeepCopy swaps all three when they
    /// are non-null and keeps the name as is, since strings are immutable.
    /// </summary>
    internal class Series
    {
        private LegendOptions identity;
        private ReferenceList points;
        private BoolFlag format;
        private string name;

        /// <summary>
        /// The result shares nothing mutable with the source. identity and format are cloned, and
        /// points is deep-copied down to each reference's cache.
        /// </summary>
        public Series DeepCopy()
        {
            Series copy = (Series)MemberwiseClone();
            if (identity != null)
            {
                copy.identity = identity.Clone();
            }
            if (this.points != null)
            {
                // ReferenceList.DeepCopy walks every DataPointReference and clones its cache, so
                // point references can be edited on the copy alone.
                copy.points = this.points.DeepCopy();
            }
            if (this.format != null)
            {
                copy.format = this.format.Clone();
            }
            return copy;
        }

        public LegendOptions Identity
        {
            get
            {
                return identity;
            }
            set
            {
                identity = value;
            }
        }

        public ReferenceList Points
        {
            get
            {
                return this.points;
            }
            set
            {
                this.points = value;
            }
        }

        public BoolFlag Format
        {
            get
            {
                return this.format;
            }
            set
            {
                this.format = value;
            }
        }

        public string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                this.name = value;
            }
        }

        /// <summary>
        /// All four members start null; a series built here has no name until Name is set.
        /// </summary>
        public Series()
        {
        }
    }

    /// <summary>
    /// Holds a list of ExtensionItem objects and an isLoaded flag. The constructor starts with an
    /// empty list, and the flag is copied by value.
    /// </summary>
    internal class ExtensionList2
    {
        private List<ExtensionItem> extensions;
        private bool isLoaded;
        public ExtensionList2()
        {
            extensions = new List<ExtensionItem>();
        }

        /// <summary>
        /// Rebuilds the list with each item's DeepCopy, so every ExtensionItem in the copy,
        /// including its five child models, is a separate instance. A null element throws
        /// NullReferenceException.
        /// </summary>
        public ExtensionList2 DeepCopy()
        {
            ExtensionList2 copy = (ExtensionList2)MemberwiseClone();
            if (extensions != null)
            {
                copy.extensions = new List<ExtensionItem>();
                foreach (ExtensionItem item in extensions)
                {
                    copy.extensions.Add(item.DeepCopy());
                }
            }
            return copy;
        }

        public List<ExtensionItem> Extensions
        {
            get
            {
                return extensions;
            }
            set
            {
                extensions = value;
            }
        }

        /// <summary>
        /// Plain flag; nothing in this class sets it, so it stays false until a caller writes it.
        /// </summary>
        public bool IsLoaded
        {
            get
            {
                return this.isLoaded;
            }
            set
            {
                this.isLoaded = value;
            }
        }
    }

    /// <summary>
    /// One extension entry: five child models plus a uri string that starts with a fixed value.
    /// </summary>
    internal class ExtensionItem
    {
        private LegendOptions reference;
        private BoolFlag body;
        private BoolFlag content;
        private EntryList options;
        private ChartOptions3 itemFill;
        private string uri;

        /// <summary>
        /// Every new instance starts with this fixed brace-wrapped identifier in uri. The Uri
        /// setter may overwrite it, and DeepCopy carries over whatever value is current.
        /// </summary>
        public ExtensionItem()
        {
            uri = "{CE6537A1-D6FC-4f65-9D91-7224C49458BB}";
        }

        /// <summary>
        /// Swaps each of the five reference children for its Clone when it is non-null; uri comes
        /// across through MemberwiseClone.
        /// </summary>
        public ExtensionItem DeepCopy()
        {
            ExtensionItem copy = (ExtensionItem)MemberwiseClone();
            if (reference != null)
            {
                copy.reference = reference.Clone();
            }
            if (this.body != null)
            {
                copy.body = this.body.Clone();
            }
            if (this.content != null)
            {
                copy.content = this.content.Clone();
            }
            if (this.options != null)
            {
                copy.options = this.options.Clone();
            }
            if (itemFill != null)
            {
                copy.itemFill = itemFill.Clone();
            }
            return copy;
        }

        public LegendOptions Reference
        {
            get
            {
                return reference;
            }
            set
            {
                reference = value;
            }
        }

        public BoolFlag Body
        {
            get
            {
                return this.body;
            }
            set
            {
                this.body = value;
            }
        }

        public BoolFlag Content
        {
            get
            {
                return this.content;
            }
            set
            {
                this.content = value;
            }
        }

        public EntryList Options
        {
            get
            {
                return this.options;
            }
            set
            {
                this.options = value;
            }
        }

        public ChartOptions3 ItemFill
        {
            get
            {
                return itemFill;
            }
            set
            {
                itemFill = value;
            }
        }

        public string Uri
        {
            get
            {
                return uri;
            }
            set
            {
                uri = value;
            }
        }
    }

    /// <summary>
    /// Stores a plain text string next to a SegmentCollection of runs. The two are set
    /// independently, so code that changes one has to update the other itself.
    /// </summary>
    internal class RichText
    {
        private SegmentCollection runs;
        private string text;

        /// <summary>
        /// Only runs needs a new instance, because text is an immutable string.
        /// SegmentCollection.DeepCopy rebuilds both of its segment lists and their Dimensions.
        /// </summary>
        public RichText DeepCopy()
        {
            RichText copy = (RichText)MemberwiseClone();
            if (runs != null)
            {
                copy.runs = runs.DeepCopy();
            }
            return copy;
        }

        public SegmentCollection Runs
        {
            get
            {
                return runs;
            }
            set
            {
                runs = value;
            }
        }

        public string Text
        {
            get
            {
                return this.text;
            }
            set
            {
                this.text = value;
            }
        }

        public RichText()
        {
        }
    }

    /// <summary>
    /// Base model for a plot area: six single children plus three lists and an extension list. Two
    /// subclasses extend it with fields of their own.
    /// </summary>
    internal class PlotAreaModel
    {
        private UIntValue primaryAxis;
        private UIntValue secondaryAxis;
        private AxisTitle plotFormat;
        private ChartOptions3 fill;
        private LineOptions layout;
        private List<ComplexShape> chartGroups;
        private ChartGroup frame;
        private List<SeriesFrame> drawings;
        private List<SeriesRoot> labels;
        private ExtensionList transform;

        /// <summary>
        /// Creates three empty lists and an empty ExtensionList so a fresh model can be filled
        /// without null checks. The six single children (primaryAxis through layout, and frame)
        /// stay null.
        /// </summary>
        public PlotAreaModel()
        {
            labels = new List<SeriesRoot>();
            drawings = new List<SeriesFrame>();
            chartGroups = new List<ComplexShape>();
            transform = new ExtensionList();
        }

        /// <summary>
        /// Clones each non-null single child and rebuilds each list through the elements' Clone, so
        /// the copy holds its own instances of everything this class references. A list that a
        /// setter replaced with null stays null in the copy. Subclasses call this and then copy
        /// their own fields.
        /// </summary>
        public PlotAreaModel DeepCopy()
        {
            // MemberwiseClone keeps the runtime type. When a subclass calls base.DeepCopy, the
            // object returned is already that subclass and can be cast back.
            PlotAreaModel copy = (PlotAreaModel)MemberwiseClone();
            if (primaryAxis != null)
            {
                copy.primaryAxis = primaryAxis.Clone();
            }
            if (secondaryAxis != null)
            {
                copy.secondaryAxis = secondaryAxis.Clone();
            }
            if (plotFormat != null)
            {
                copy.plotFormat = plotFormat.Clone();
            }
            if (fill != null)
            {
                copy.fill = fill.Clone();
            }
            if (layout != null)
            {
                copy.layout = layout.Clone();
            }
            // Each list gets a new instance even when empty; a null element inside would throw
            // NullReferenceException at item.Clone().
            if (chartGroups != null)
            {
                copy.chartGroups = new List<ComplexShape>();
                foreach (ComplexShape item in chartGroups)
                {
                    copy.chartGroups.Add(item.Clone());
                }
            }
            if (frame != null)
            {
                copy.frame = frame.Clone();
            }
            if (drawings != null)
            {
                copy.drawings = new List<SeriesFrame>();
                foreach (SeriesFrame item in drawings)
                {
                    copy.drawings.Add(item.Clone());
                }
            }
            if (labels != null)
            {
                copy.labels = new List<SeriesRoot>();
                foreach (SeriesRoot item in labels)
                {
                    copy.labels.Add(item.Clone());
                }
            }
            // transform is created by the constructor, but this check still matters because the
            // Transform setter accepts null.
            if (transform != null)
            {
                copy.transform = transform.Clone();
            }
            return copy;
        }

        public UIntValue PrimaryAxis
        {
            get
            {
                return primaryAxis;
            }
            set
            {
                primaryAxis = value;
            }
        }

        public UIntValue SecondaryAxis
        {
            get
            {
                return secondaryAxis;
            }
            set
            {
                secondaryAxis = value;
            }
        }

        public AxisTitle PlotFormat
        {
            get
            {
                return plotFormat;
            }
            set
            {
                plotFormat = value;
            }
        }

        public ChartOptions3 Fill
        {
            get
            {
                return fill;
            }
            set
            {
                fill = value;
            }
        }

        public LineOptions Layout
        {
            get
            {
                return layout;
            }
            set
            {
                layout = value;
            }
        }

        /// <summary>
        /// Returns the live list; adding a group through it changes this model and not any copy
        /// made earlier.
        /// </summary>
        public List<ComplexShape> ChartGroups
        {
            get
            {
                return chartGroups;
            }
            set
            {
                chartGroups = value;
            }
        }

        public ChartGroup Frame
        {
            get
            {
                return frame;
            }
            set
            {
                frame = value;
            }
        }

        public List<SeriesFrame> Drawings
        {
            get
            {
                return drawings;
            }
            set
            {
                drawings = value;
            }
        }

        public List<SeriesRoot> Labels
        {
            get
            {
                return labels;
            }
            set
            {
                labels = value;
            }
        }

        public ExtensionList Transform
        {
            get
            {
                return transform;
            }
            set
            {
                transform = value;
            }
        }
    }

    /// <summary>
    /// Adds two fields and exposes them under the base names PrimaryAxis and SecondaryAxis with
    /// new, which hides rather than overrides. Code holding a PlotAreaModel reference still reaches
    /// the base UIntValue fields, while a BarPlotAreaModel reference reaches series and extension.
    /// Both pairs exist side by side in every instance.
    /// </summary>
    internal class BarPlotAreaModel : PlotAreaModel
    {
        private ChartSeries series;
        private ExtensionContainer extension;

        /// <summary>
        /// Hides the base DeepCopy, so only calls through a BarPlotAreaModel-typed reference reach
        /// it. A call through a PlotAreaModel reference runs the base version alone and leaves
        /// series and extension shared with the source.
        /// </summary>
        public new BarPlotAreaModel DeepCopy()
        {
            // The cast succeeds because base.DeepCopy begins with MemberwiseClone on this object,
            // whose runtime type is BarPlotAreaModel. Every base field is already copied when the
            // two extra fields are swapped below.
            BarPlotAreaModel copy = (BarPlotAreaModel)base.DeepCopy();
            if (series != null)
            {
                copy.series = series.Clone();
            }
            if (extension != null)
            {
                copy.extension = extension.Clone();
            }
            return copy;
        }

        /// <summary>
        /// Reads and writes the series field, not the base primaryAxis, despite the inherited name.
        /// Setting it leaves the base UIntValue unchanged.
        /// </summary>
        public new ChartSeries PrimaryAxis
        {
            get
            {
                return series;
            }
            set
            {
                series = value;
            }
        }

        /// <summary>
        /// Maps to the extension field; the base secondaryAxis is only reachable through a
        /// PlotAreaModel-typed reference.
        /// </summary>
        public new ExtensionContainer SecondaryAxis
        {
            get
            {
                return extension;
            }
            set
            {
                extension = value;
            }
        }

        public BarPlotAreaModel()
        {
        }
    }

    /// <summary>
    /// Same layout as the bar variant: a ChartSeries and an ExtensionContainer exposed under hidden
    /// base property names, with a DeepCopy that copies base fields first.
    /// </summary>
    internal class LinePlotAreaModel : PlotAreaModel
    {
        private ChartSeries series;
        private ExtensionContainer extension;

        /// <summary>
        /// Reached only through a LinePlotAreaModel-typed reference. Through the base type, series
        /// and extension end up shared between source and copy.
        /// </summary>
        public new LinePlotAreaModel DeepCopy()
        {
            LinePlotAreaModel copy = (LinePlotAreaModel)base.DeepCopy();
            if (series != null)
            {
                copy.series = series.Clone();
            }
            if (extension != null)
            {
                copy.extension = extension.Clone();
            }
            return copy;
        }

        /// <summary>
        /// Returns the subclass series field; the base PrimaryAxis of type UIntValue keeps its own
        /// value independently.
        /// </summary>
        public new ChartSeries PrimaryAxis
        {
            get
            {
                return series;
            }
            set
            {
                series = value;
            }
        }

        public new ExtensionContainer SecondaryAxis
        {
            get
            {
                return extension;
            }
            set
            {
                extension = value;
            }
        }

        public LinePlotAreaModel()
        {
        }
    }

    /// <summary>
    /// Holds a scaling list and twelve EmptyStyleSetModel members, one per property below.
    /// </summary>
    internal class AxisSet
    {
        private ShapeItemList scaling;
        private EmptyStyleSetModel xAxis;
        private EmptyStyleSetModel yAxis;
        private EmptyStyleSetModel zAxis;
        private EmptyStyleSetModel secondaryXAxis;
        private EmptyStyleSetModel secondaryYAxis;
        private EmptyStyleSetModel categoryAxis;
        private EmptyStyleSetModel valueAxis;
        private EmptyStyleSetModel seriesAxis;
        private EmptyStyleSetModel majorGridlines;
        private EmptyStyleSetModel minorGridlines;
        private EmptyStyleSetModel titleAxis;
        private EmptyStyleSetModel displayUnits;

        /// <summary>
        /// Only scaling is cloned. All twelve EmptyStyleSetModel references are copied by
        /// MemberwiseClone, so source and copy point to the same objects, and a change made through
        /// one AxisSet's XAxis is seen through the other.
        /// </summary>
        public AxisSet DeepCopy()
        {
            AxisSet copy = (AxisSet)MemberwiseClone();
            if (scaling != null)
            {
                copy.scaling = scaling.Clone();
            }
            return copy;
        }

        public ShapeItemList Scaling
        {
            get
            {
                return scaling;
            }
            set
            {
                scaling = value;
            }
        }

        public EmptyStyleSetModel XAxis
        {
            get
            {
                return this.xAxis;
            }
            set
            {
                this.xAxis = value;
            }
        }

        public EmptyStyleSetModel YAxis
        {
            get
            {
                return this.yAxis;
            }
            set
            {
                this.yAxis = value;
            }
        }

        public EmptyStyleSetModel ZAxis
        {
            get
            {
                return this.zAxis;
            }
            set
            {
                this.zAxis = value;
            }
        }

        public EmptyStyleSetModel SecondaryXAxis
        {
            get
            {
                return secondaryXAxis;
            }
            set
            {
                secondaryXAxis = value;
            }
        }

        public EmptyStyleSetModel SecondaryYAxis
        {
            get
            {
                return secondaryYAxis;
            }
            set
            {
                secondaryYAxis = value;
            }
        }

        public EmptyStyleSetModel CategoryAxis
        {
            get
            {
                return categoryAxis;
            }
            set
            {
                categoryAxis = value;
            }
        }

        public EmptyStyleSetModel ValueAxis
        {
            get
            {
                return valueAxis;
            }
            set
            {
                valueAxis = value;
            }
        }

        public EmptyStyleSetModel SeriesAxis
        {
            get
            {
                return seriesAxis;
            }
            set
            {
                seriesAxis = value;
            }
        }

        public EmptyStyleSetModel MajorGridlines
        {
            get
            {
                return majorGridlines;
            }
            set
            {
                majorGridlines = value;
            }
        }

        public EmptyStyleSetModel MinorGridlines
        {
            get
            {
                return minorGridlines;
            }
            set
            {
                minorGridlines = value;
            }
        }

        public EmptyStyleSetModel TitleAxis
        {
            get
            {
                return titleAxis;
            }
            set
            {
                titleAxis = value;
            }
        }

        public EmptyStyleSetModel DisplayUnits
        {
            get
            {
                return displayUnits;
            }
            set
            {
                displayUnits = value;
            }
        }

        public AxisSet()
        {
        }
    }

    /// <summary>
    /// Single-string holder with no copy method; two owners sharing one instance share its text.
    /// </summary>
    internal class AxisTitleText
    {
        private string text;

        public string Text
        {
            get
            {
                return this.text;
            }
            set
            {
                this.text = value;
            }
        }

        public AxisTitleText()
        {
        }
    }

    /// <summary>
    /// Holds one string and has no copy method, so an owner copied with MemberwiseClone shares this
    /// object.
    /// </summary>
    internal class LegendEntryText
    {
        private string text;

        public string Text
        {
            get
            {
                return this.text;
            }
            set
            {
                this.text = value;
            }
        }

        public LegendEntryText()
        {
        }
    }

    /// <summary>
    /// Same single-string shape as the two classes above; the text is stored as given, with no
    /// trimming or checks.
    /// </summary>
    internal class DataLabelText
    {
        private string text;

        public string Text
        {
            get
            {
                return this.text;
            }
            set
            {
                this.text = value;
            }
        }

        public DataLabelText()
        {
        }
    }

    /// <summary>
    /// Wraps one GroupedExtension reference; like the other one-field wrappers that follow, it
    /// defines no copy method.
    /// </summary>
    internal class ShapeReference
    {
        private GroupedExtension target;

        public GroupedExtension Target
        {
            get
            {
                return this.target;
            }
            set
            {
                this.target = value;
            }
        }

        public ShapeReference()
        {
        }
    }

    /// <summary>
    /// Holds a single ChartSeries reference that starts null.
    /// </summary>
    internal class OptionsWrapper
    {
        private ChartSeries options;

        public ChartSeries Options
        {
            get
            {
                return this.options;
            }
            set
            {
                this.options = value;
            }
        }

        public OptionsWrapper()
        {
        }
    }

    /// <summary>
    /// One-field holder for a ShapeBody; the constructor leaves it null.
    /// </summary>
    internal class AxisBinding
    {
        private ShapeBody binding;

        public ShapeBody Binding
        {
            get
            {
                return this.binding;
            }
            set
            {
                this.binding = value;
            }
        }

        public AxisBinding()
        {
        }
    }

    /// <summary>
    /// Wraps a ShapeText reference with no logic of its own.
    /// </summary>
    internal class MarkerOptions
    {
        private ShapeText marker;

        public ShapeText Marker
        {
            get
            {
                return this.marker;
            }
            set
            {
                this.marker = value;
            }
        }

        public MarkerOptions()
        {
        }
    }

    /// <summary>
    /// Holds one SeriesText reference, null until assigned.
    /// </summary>
    internal class DataPointOptions
    {
        private SeriesText point;

        public SeriesText Point
        {
            get
            {
                return this.point;
            }
            set
            {
                this.point = value;
            }
        }

        public DataPointOptions()
        {
        }
    }

    /// <summary>
    /// Wraps a LineNode reference; assigning replaces it, and nothing copies the node.
    /// </summary>
    internal class LabelOptions
    {
        private LineNode label;

        public LineNode Label
        {
            get
            {
                return this.label;
            }
            set
            {
                this.label = value;
            }
        }

        public LabelOptions()
        {
        }
    }

    /// <summary>
    /// One-field holder for an EffectNode reference.
    /// </summary>
    internal class TrendlineOptions
    {
        private EffectNode trendline;

        public EffectNode Trendline
        {
            get
            {
                return this.trendline;
            }
            set
            {
                this.trendline = value;
            }
        }

        public TrendlineOptions()
        {
        }
    }

    /// <summary>
    /// Wraps a GroupNode reference, null until set.
    /// </summary>
    internal class ErrorBarOptions
    {
        private GroupNode errorBar;

        public GroupNode ErrorBar
        {
            get
            {
                return this.errorBar;
            }
            set
            {
                this.errorBar = value;
            }
        }

        public ErrorBarOptions()
        {
        }
    }

    /// <summary>
    /// Holds a PlaceholderNode reference and nothing else.
    /// </summary>
    internal class DropLineOptions
    {
        private PlaceholderNode dropLine;

        public PlaceholderNode DropLine
        {
            get
            {
                return this.dropLine;
            }
            set
            {
                this.dropLine = value;
            }
        }

        public DropLineOptions()
        {
        }
    }

    /// <summary>
    /// One-field holder for a MarkerNode, with no copy method.
    /// </summary>
    internal class SeriesLinesOptions
    {
        private MarkerNode seriesLines;

        public MarkerNode SeriesLines
        {
            get
            {
                return this.seriesLines;
            }
            set
            {
                this.seriesLines = value;
            }
        }

        public SeriesLinesOptions()
        {
        }
    }

    /// <summary>
    /// Keeps a formula string and a NamedValueSet of settings as unrelated fields. Nothing here
    /// parses or checks the formula, so an empty or malformed string is stored as given.
    /// </summary>
    internal class FormulaHolder
    {
        private string formula;
        private NamedValueSet formulaSettings;

        public string Formula
        {
            get
            {
                return this.formula;
            }
            set
            {
                this.formula = value;
            }
        }

        public NamedValueSet FormulaSettings
        {
            get
            {
                return this.formulaSettings;
            }
            set
            {
                this.formulaSettings = value;
            }
        }

        public FormulaHolder()
        {
        }
    }

    /// <summary>
    /// Bundles a name with six style children. There is no copy method, so an owner that copies by
    /// MemberwiseClone shares the whole style.
    /// </summary>
    internal class SeriesStyle
    {
        private string name;
        private ChartOptions3 fill;
        private UIntValue axis;
        private BoolFlag format;
        private BoolFlag outline;
        private LineOptions styleLayout;
        private GroupShape styleEffects;

        public string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                this.name = value;
            }
        }

        public ChartOptions3 Fill
        {
            get
            {
                return this.fill;
            }
            set
            {
                this.fill = value;
            }
        }

        public UIntValue Axis
        {
            get
            {
                return this.axis;
            }
            set
            {
                this.axis = value;
            }
        }

        public BoolFlag Format
        {
            get
            {
                return this.format;
            }
            set
            {
                this.format = value;
            }
        }

        public BoolFlag Outline
        {
            get
            {
                return outline;
            }
            set
            {
                outline = value;
            }
        }

        public LineOptions StyleLayout
        {
            get
            {
                return styleLayout;
            }
            set
            {
                styleLayout = value;
            }
        }

        public GroupShape StyleEffects
        {
            get
            {
                return styleEffects;
            }
            set
            {
                styleEffects = value;
            }
        }

        public SeriesStyle()
        {
        }
    }

    /// <summary>
    /// Owns a list of SeriesStyle objects, empty after construction. The property returns the live
    /// list, and the setter can swap in another list or null.
    /// </summary>
    internal class SeriesStyleList
    {
        private List<SeriesStyle> seriesStyles;

        public SeriesStyleList()
        {
            this.seriesStyles = new List<SeriesStyle>();
        }

        public List<SeriesStyle> SeriesStyles
        {
            get
            {
                return this.seriesStyles;
            }
            set
            {
                this.seriesStyles = value;
            }
        }
    }

    /// <summary>
    /// Stores a sheet name and address as raw strings, with no parsing or validation, plus an
    /// optional cache.
    /// </summary>
    internal class DataPointReference
    {
        private string sheetName;
        private string address;
        private NamedValueSet cache;

        /// <summary>
        /// Only the cache needs cloning; sheetName and address are immutable strings. Reassigning
        /// Address on the copy later leaves the source's Address unchanged.
        /// </summary>
        public DataPointReference DeepCopy()
        {
            DataPointReference copy = (DataPointReference)MemberwiseClone();
            if (this.cache != null)
            {
                copy.cache = this.cache.Clone();
            }
            return copy;
        }

        public string SheetName
        {
            get
            {
                return sheetName;
            }
            set
            {
                sheetName = value;
            }
        }

        public string Address
        {
            get
            {
                return this.address;
            }
            set
            {
                this.address = value;
            }
        }

        public NamedValueSet Cache
        {
            get
            {
                return this.cache;
            }
            set
            {
                this.cache = value;
            }
        }

        public DataPointReference()
        {
        }
    }

    /// <summary>
    /// Owns an ordered list of data point references and an isCached flag.
    /// </summary>
    internal class ReferenceList
    {
        private List<DataPointReference> references;
        private bool isCached;

        public ReferenceList()
        {
            references = new List<DataPointReference>();
        }

        /// <summary>
        /// Rebuilds the list with each reference's DeepCopy, so a copy with three references holds
        /// three new objects with their own caches. A null entry throws NullReferenceException.
        /// </summary>
        public ReferenceList DeepCopy()
        {
            ReferenceList copy = (ReferenceList)MemberwiseClone();
            if (references != null)
            {
                copy.references = new List<DataPointReference>();
                foreach (DataPointReference item in references)
                {
                    copy.references.Add(item.DeepCopy());
                }
            }
            return copy;
        }

        public List<DataPointReference> References
        {
            get
            {
                return references;
            }
            set
            {
                references = value;
            }
        }

        /// <summary>
        /// Plain flag copied by value; nothing here keeps it in step with whether the references
        /// actually have caches.
        /// </summary>
        public bool IsCached
        {
            get
            {
                return this.isCached;
            }
            set
            {
                this.isCached = value;
            }
        }
    }

    /// <summary>
    /// Three child models, a name and a hidden flag; there is no copy method.
    /// </summary>
    internal class ChartSeriesOptions
    {
        private StrokeFormat title;
        private LineEndSettings fill;
        private ChartSeriesSet marker;
        private string name;
        private bool isHidden;

        /// <summary>
        /// Assigning false matches the field's default, so hidden starts off either way.
        /// </summary>
        public ChartSeriesOptions()
        {
            isHidden = false;
        }

        public StrokeFormat Title
        {
            get
            {
                return this.title;
            }
            set
            {
                this.title = value;
            }
        }

        public LineEndSettings Fill
        {
            get
            {
                return this.fill;
            }
            set
            {
                this.fill = value;
            }
        }

        public ChartSeriesSet Marker
        {
            get
            {
                return this.marker;
            }
            set
            {
                this.marker = value;
            }
        }

        public string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                this.name = value;
            }
        }

        /// <summary>
        /// DefaultValue is System.ComponentModel metadata and does not set the field; the starting
        /// value comes from the constructor. Tools that honour the attribute can treat false as the
        /// value not worth writing out.
        /// </summary>
        [DefaultValue(false)]
        public bool IsHidden
        {
            get
            {
                return isHidden;
            }
            set
            {
                isHidden = value;
            }
        }
    }

    /// <summary>
    /// Pairs two option objects that start null and are never copied here.
    /// </summary>
    internal class StrokeFormat
    {
        private ImageOptions stroke;
        private ChartTitleOptions shadow;

        public ImageOptions Stroke
        {
            get
            {
                return this.stroke;
            }
            set
            {
                this.stroke = value;
            }
        }

        public ChartTitleOptions Shadow
        {
            get
            {
                return this.shadow;
            }
            set
            {
                this.shadow = value;
            }
        }

        public StrokeFormat()
        {
        }
    }

    /// <summary>
    /// Two doubles with no range checks, so negative, zero or NaN sizes are stored as given.
    /// </summary>
    internal class Dimensions
    {
        private double width;
        private double height;

        /// <summary>
        /// MemberwiseClone is a complete copy here because both fields are doubles; no reference is
        /// left shared.
        /// </summary>
        public Dimensions DeepCopy()
        {
            return (Dimensions)MemberwiseClone();
        }

        public double Width
        {
            get
            {
                return width;
            }
            set
            {
                width = value;
            }
        }

        public double Height
        {
            get
            {
                return this.height;
            }
            set
            {
                this.height = value;
            }
        }

        public Dimensions()
        {
        }
    }

    /// <summary>
    /// Extends AnchoredShape with two Dimensions fields, exposed through properties marked new.
    /// </summary>
    internal class RangeSegment : AnchoredShape
    {
        private Dimensions geometry;
        private Dimensions connector;

        /// <summary>
        /// Calls the base Clone, casts the result back, then gives the copy its own Dimensions
        /// objects. The cast throws InvalidCastException if the base Clone returns something that
        /// isn't a RangeSegment. SegmentCollection relies on this method, not Clone, to copy range
        /// segments.
        /// </summary>
        public RangeSegment DeepCopyRange()
        {
            RangeSegment copy = (RangeSegment)base.Clone();
            if (geometry != null)
            {
                copy.geometry = geometry.DeepCopy();
            }
            if (this.connector != null)
            {
                copy.connector = this.connector.DeepCopy();
            }
            return copy;
        }

        /// <summary>
        /// Marked new, so a reference typed as AnchoredShape reaches any base member of this name
        /// instead of this field.
        /// </summary>
        public new Dimensions Geometry
        {
            get
            {
                return geometry;
            }
            set
            {
                geometry = value;
            }
        }

        public new Dimensions Connector
        {
            get
            {
                return this.connector;
            }
            set
            {
                this.connector = value;
            }
        }

        public RangeSegment()
        {
        }
    }

    /// <summary>
    /// Extends AnchoredShape with a Dimensions field and an OoLongRangeC field, both exposed
    /// through properties marked new.
    /// </summary>
    internal class SizedSegment : AnchoredShape
    {
        private Dimensions group;
        private OoLongRangeC connector;

        /// <summary>
        /// Same pattern as DeepCopyRange: the base Clone, a cast back to SizedSegment, then
        /// separate copies of group (via DeepCopy) and connector (via Clone). A base Clone that
        /// returns another type makes the cast throw.
        /// </summary>
        public SizedSegment DeepCopyAnchored()
        {
            SizedSegment copy = (SizedSegment)base.Clone();
            if (group != null)
            {
                copy.group = group.DeepCopy();
            }
            if (this.connector != null)
            {
                copy.connector = this.connector.Clone();
            }
            return copy;
        }

        public new Dimensions Group
        {
            get
            {
                return group;
            }
            set
            {
                group = value;
            }
        }

        /// <summary>
        /// Hides by name through new; the type seen depends on the static type of the reference
        /// used.
        /// </summary>
        public new OoLongRangeC Connector
        {
            get
            {
                return this.connector;
            }
            set
            {
                this.connector = value;
            }
        }

        public SizedSegment()
        {
        }
    }

    /// <summary>
    /// Keeps range segments and sized segments in two separate lists, both empty after
    /// construction. Their relative order is not recorded.
    /// </summary>
    internal class SegmentCollection
    {
        private List<RangeSegment> rangeSegments;
        private List<SizedSegment> sizedSegments;

        public SegmentCollection()
        {
            this.sizedSegments = new List<SizedSegment>();
            rangeSegments = new List<RangeSegment>();
        }

        /// <summary>
        /// Copies each list through the subclass copy methods DeepCopyRange and DeepCopyAnchored,
        /// so each segment's Dimensions are duplicated as well. A source with two range segments
        /// and one sized segment gives a copy with three new segment objects.
        /// </summary>
        public SegmentCollection DeepCopy()
        {
            SegmentCollection copy = (SegmentCollection)MemberwiseClone();
            if (rangeSegments != null)
            {
                copy.rangeSegments = new List<RangeSegment>();
                foreach (RangeSegment item in rangeSegments)
                {
                    copy.rangeSegments.Add(item.DeepCopyRange());
                }
            }
            if (this.sizedSegments != null)
            {
                copy.sizedSegments = new List<SizedSegment>();
                foreach (SizedSegment item in this.sizedSegments)
                {
                    copy.sizedSegments.Add(item.DeepCopyAnchored());
                }
            }
            return copy;
        }

        public List<RangeSegment> RangeSegments
        {
            get
            {
                return rangeSegments;
            }
            set
            {
                rangeSegments = value;
            }
        }

        public List<SizedSegment> SizedSegments
        {
            get
            {
                return this.sizedSegments;
            }
            set
            {
                this.sizedSegments = value;
            }
        }
    }

    /// <summary>
    /// Three ChartFloor references for left, right and bottom; any of them may be null.
    /// </summary>
    internal class EdgeBorders
    {
        private ChartFloor left;
        private ChartFloor right;
        private ChartFloor bottom;

        /// <summary>
        /// Clones each non-null side on its own, so a copy missing a side keeps that side null
        /// while the others are duplicated.
        /// </summary>
        public EdgeBorders DeepCopy()
        {
            EdgeBorders copy = (EdgeBorders)MemberwiseClone();
            if (left != null)
            {
                copy.left = left.Clone();
            }
            if (this.right != null)
            {
                copy.right = this.right.Clone();
            }
            if (this.bottom != null)
            {
                copy.bottom = this.bottom.Clone();
            }
            return copy;
        }

        public ChartFloor Left
        {
            get
            {
                return left;
            }
            set
            {
                left = value;
            }
        }

        public ChartFloor Right
        {
            get
            {
                return this.right;
            }
            set
            {
                this.right = value;
            }
        }

        public ChartFloor Bottom
        {
            get
            {
                return this.bottom;
            }
            set
            {
                this.bottom = value;
            }
        }

        public EdgeBorders()
        {
        }
    }

    /// <summary>
    /// Pairs an optional PlotDirection id with a string value. A null id (HasValue false) is
    /// distinct from every PlotDirection value.
    /// </summary>
    internal class IdValuePair
    {
        private PlotDirection? id;
        private string value;

        /// <summary>
        /// A full copy, since a nullable value type and a string leave nothing mutable shared.
        /// </summary>
        public IdValuePair DeepCopy()
        {
            return (IdValuePair)MemberwiseClone();
        }

        public PlotDirection? Id
        {
            get
            {
                return id;
            }
            set
            {
                id = value;
            }
        }

        public string Value
        {
            get
            {
                return this.value;
            }
            set
            {
                this.value = value;
            }
        }

        public IdValuePair()
        {
        }
    }

    /// <summary>
    /// Wraps one uint, so the count ranges from 0 to 4294967295 and can never be negative.
    /// </summary>
    internal class Counter
    {
        private uint count;

        public uint Count
        {
            get
            {
                return count;
            }
            set
            {
                count = value;
            }
        }

        /// <summary>
        /// A uint field has nothing to share, so MemberwiseClone yields a fully independent copy.
        /// </summary>
        public Counter DeepCopy()
        {
            return (Counter)MemberwiseClone();
        }

        public Counter()
        {
        }
    }

    /// <summary>
    /// Holds one uint index; nothing here checks it against any list length.
    /// </summary>
    internal class IndexHolder
    {
        private uint index;

        public uint Index
        {
            get
            {
                return index;
            }
            set
            {
                index = value;
            }
        }

        public IndexHolder DeepCopy()
        {
            return (IndexHolder)MemberwiseClone();
        }

        public IndexHolder()
        {
        }
    }

    /// <summary>
    /// Pairs a uint id with text. Ids are not checked for uniqueness, so duplicates within a level
    /// are kept.
    /// </summary>
    internal class CategoryItem
    {
        private uint id;
        private string text;

        /// <summary>
        /// Both fields are immutable, so MemberwiseClone gives an independent copy.
        /// </summary>
        public CategoryItem DeepCopy()
        {
            return (CategoryItem)MemberwiseClone();
        }

        public uint Id
        {
            get
            {
                return id;
            }
            set
            {
                id = value;
            }
        }

        public string Text
        {
            get
            {
                return this.text;
            }
            set
            {
                this.text = value;
            }
        }

        public CategoryItem()
        {
        }
    }

    /// <summary>
    /// One level of category labels: its items, a uint level number and a format code string.
    /// </summary>
    internal class CategoryLevel
    {
        private List<CategoryItem> items;
        private uint level;
        private string formatCode;

        public CategoryLevel()
        {
            items = new List<CategoryItem>();
        }

        /// <summary>
        /// Copies items one by one through CategoryItem.DeepCopy, keeping their order. level and
        /// formatCode come over by value.
        /// </summary>
        public CategoryLevel DeepCopy()
        {
            CategoryLevel copy = (CategoryLevel)MemberwiseClone();
            if (items != null)
            {
                copy.items = new List<CategoryItem>();
                foreach (CategoryItem item in items)
                {
                    copy.items.Add(item.DeepCopy());
                }
            }
            return copy;
        }

        public List<CategoryItem> Items
        {
            get
            {
                return items;
            }
            set
            {
                items = value;
            }
        }

        public uint Level
        {
            get
            {
                return this.level;
            }
            set
            {
                this.level = value;
            }
        }

        public string FormatCode
        {
            get
            {
                return this.formatCode;
            }
            set
            {
                this.formatCode = value;
            }
        }
    }

    /// <summary>
    /// Describes a category range with optional start and end pairs, a list of levels and a
    /// settings object.
    /// </summary>
    internal class CategoryAxisRange
    {
        private IdValuePair start;
        private IdValuePair end;
        private List<CategoryLevel> levels;
        private MapDataColumn settings;

        public CategoryAxisRange()
        {
            this.levels = new List<CategoryLevel>();
        }

        /// <summary>
        /// Deep-copies start, end and every level, but settings is never swapped, so the copy
        /// shares the source's MapDataColumn.
        /// </summary>
        public CategoryAxisRange DeepCopy()
        {
            CategoryAxisRange copy = (CategoryAxisRange)MemberwiseClone();
            if (start != null)
            {
                copy.start = start.DeepCopy();
            }
            if (this.end != null)
            {
                copy.end = this.end.DeepCopy();
            }
            if (this.levels != null)
            {
                copy.levels = new List<CategoryLevel>();
                foreach (CategoryLevel item in this.levels)
                {
                    copy.levels.Add(item.DeepCopy());
                }
            }
            return copy;
        }

        public IdValuePair Start
        {
            get
            {
                return start;
            }
            set
            {
                start = value;
            }
        }

        public IdValuePair End
        {
            get
            {
                return this.end;
            }
            set
            {
                this.end = value;
            }
        }

        public List<CategoryLevel> Levels
        {
            get
            {
                return this.levels;
            }
            set
            {
                this.levels = value;
            }
        }

        public MapDataColumn Settings
        {
            get
            {
                return this.settings;
            }
            set
            {
                this.settings = value;
            }
        }
    }

    /// <summary>
    /// One numeric point: a uint index and a double value. Nothing ties the index to the point's
    /// position in a list, and duplicates are not rejected.
    /// </summary>
    internal class NumericPoint
    {
        private uint index;
        private double value;

        public NumericPoint DeepCopy()
        {
            return (NumericPoint)MemberwiseClone();
        }

        public uint Index
        {
            get
            {
                return index;
            }
            set
            {
                index = value;
            }
        }

        public double Value
        {
            get
            {
                return this.value;
            }
            set
            {
                this.value = value;
            }
        }

        public NumericPoint()
        {
        }
    }

    /// <summary>
    /// Cached numeric values with a count, formula and label. Count is a separate field, not
    /// derived from Points: a list of three points with Count set to 5 stays that way until a
    /// caller changes one.
    /// </summary>
    internal class NumericSeriesData
    {
        private List<NumericPoint> points;
        private uint count;
        private string formula;
        private string label;

        public NumericSeriesData()
        {
            points = new List<NumericPoint>();
        }

        /// <summary>
        /// Rebuilds points through each NumericPoint's DeepCopy; count, formula and label are
        /// copied by value.
        /// </summary>
        public NumericSeriesData DeepCopy()
        {
            NumericSeriesData copy = (NumericSeriesData)MemberwiseClone();
            if (points != null)
            {
                copy.points = new List<NumericPoint>();
                foreach (NumericPoint item in points)
                {
                    copy.points.Add(item.DeepCopy());
                }
            }
            return copy;
        }

        public List<NumericPoint> Points
        {
            get
            {
                return points;
            }
            set
            {
                points = value;
            }
        }

        public uint Count
        {
            get
            {
                return this.count;
            }
            set
            {
                this.count = value;
            }
        }

        public string Formula
        {
            get
            {
                return this.formula;
            }
            set
            {
                this.formula = value;
            }
        }

        public string Label
        {
            get
            {
                return this.label;
            }
            set
            {
                this.label = value;
            }
        }
    }

    /// <summary>
    /// Numeric counterpart of CategoryAxisRange: start and end pairs, a list of numeric series and
    /// an options object.
    /// </summary>
    internal class DataSourceRange
    {
        private IdValuePair start;
        private IdValuePair end;
        private List<NumericSeriesData> series;
        private BubbleDataField options;

        public DataSourceRange()
        {
            this.series = new List<NumericSeriesData>();
        }

        /// <summary>
        /// Copies start, end and each numeric series in full, but options is not swapped, so the
        /// copy shares the source's BubbleDataField.
        /// </summary>
        public DataSourceRange DeepCopy()
        {
            DataSourceRange copy = (DataSourceRange)MemberwiseClone();
            if (start != null)
            {
                copy.start = start.DeepCopy();
            }
            if (this.end != null)
            {
                copy.end = this.end.DeepCopy();
            }
            if (this.series != null)
            {
                copy.series = new List<NumericSeriesData>();
                foreach (NumericSeriesData item in this.series)
                {
                    copy.series.Add(item.DeepCopy());
                }
            }
            return copy;
        }

        public IdValuePair Start
        {
            get
            {
                return start;
            }
            set
            {
                start = value;
            }
        }

        public IdValuePair End
        {
            get
            {
                return this.end;
            }
            set
            {
                this.end = value;
            }
        }

        public List<NumericSeriesData> Series
        {
            get
            {
                return this.series;
            }
            set
            {
                this.series = value;
            }
        }

        public BubbleDataField Options
        {
            get
            {
                return this.options;
            }
            set
            {
                this.options = value;
            }
        }
    }

    /// <summary>
    /// Both lists are created by field initializers instead of the empty constructor, so every
    /// instance starts with two empty lists.
    /// </summary>
    internal class CategoryDataSet
    {
        private List<DataSourceRange> ranges = new List<DataSourceRange>();
        private List<CategoryAxisRange> axes = new List<CategoryAxisRange>();
        private ExtensionList transform;
        private uint order;

        /// <summary>
        /// Rebuilds ranges and axes through their DeepCopy, clones transform when present, and
        /// keeps order as a plain uint.
        /// </summary>
        public CategoryDataSet DeepCopy()
        {
            CategoryDataSet copy = (CategoryDataSet)MemberwiseClone();
            if (ranges != null)
            {
                copy.ranges = new List<DataSourceRange>();
                foreach (DataSourceRange item in ranges)
                {
                    copy.ranges.Add(item.DeepCopy());
                }
            }
            if (this.axes != null)
            {
                copy.axes = new List<CategoryAxisRange>();
                foreach (CategoryAxisRange item in this.axes)
                {
                    copy.axes.Add(item.DeepCopy());
                }
            }
            if (this.transform != null)
            {
                copy.transform = this.transform.Clone();
            }
            return copy;
        }

        public List<DataSourceRange> Ranges
        {
            get
            {
                return ranges;
            }
            set
            {
                ranges = value;
            }
        }

        public List<CategoryAxisRange> Axes
        {
            get
            {
                return this.axes;
            }
            set
            {
                this.axes = value;
            }
        }

        public ExtensionList Transform
        {
            get
            {
                return this.transform;
            }
            set
            {
                this.transform = value;
            }
        }

        public uint Order
        {
            get
            {
                return this.order;
            }
            set
            {
                this.order = value;
            }
        }

        public CategoryDataSet()
        {
        }
    }

    /// <summary>
    /// Top of the cached data: an optional layout, a list of data sets and an optional transform.
    /// The constructor creates only the list.
    /// </summary>
    internal class ChartDataModel
    {
        private DataLabel layout;
        private List<CategoryDataSet> dataSets;
        private ExtensionList transform;

        public ChartDataModel()
        {
            this.dataSets = new List<CategoryDataSet>();
        }

        /// <summary>
        /// Deep-copies layout, each data set and transform. Through CategoryDataSet and its
        /// children, the copy owns every range, level, series and point, apart from the settings
        /// and options objects those classes leave shared.
        /// </summary>
        public ChartDataModel DeepCopy()
        {
            ChartDataModel copy = (ChartDataModel)MemberwiseClone();
            if (layout != null)
            {
                copy.layout = layout.Clone();
            }
            if (this.dataSets != null)
            {
                copy.dataSets = new List<CategoryDataSet>();
                foreach (CategoryDataSet item in this.dataSets)
                {
                    copy.dataSets.Add(item.DeepCopy());
                }
            }
            if (this.transform != null)
            {
                copy.transform = this.transform.Clone();
            }
            return copy;
        }

        public DataLabel Layout
        {
            get
            {
                return layout;
            }
            set
            {
                layout = value;
            }
        }

        public List<CategoryDataSet> DataSets
        {
            get
            {
                return this.dataSets;
            }
            set
            {
                this.dataSets = value;
            }
        }

        public ExtensionList Transform
        {
            get
            {
                return this.transform;
            }
            set
            {
                this.transform = value;
            }
        }
    }

    /// <summary>
    /// Pairs an IdValuePair with a name string; without a copy method, two owners sharing an
    /// instance share the pair.
    /// </summary>
    internal class ExternalReference
    {
        private IdValuePair id;
        private string name;

        public IdValuePair Id
        {
            get
            {
                return this.id;
            }
            set
            {
                this.id = value;
            }
        }

        public string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                this.name = value;
            }
        }

        public ExternalReference()
        {
        }
    }

    /// <summary>
    /// Wraps one int with no range limits; negative values are stored as given.
    /// </summary>
    internal class IntegerValue
    {
        private int value;

        public int Value
        {
            get
            {
                return this.value;
            }
            set
            {
                this.value = value;
            }
        }

        public IntegerValue()
        {
        }
    }

    /// <summary>
    /// Four independent strings describing a namespace declaration; nothing checks that prefix and
    /// namespace belong together.
    /// </summary>
    internal class NamespaceDeclaration
    {
        private string prefix;
        private string namespaceName;
        private string schemaUri;
        private string alias;

        public string Prefix
        {
            get
            {
                return this.prefix;
            }
            set
            {
                this.prefix = value;
            }
        }

        public string Namespace
        {
            get
            {
                return this.namespaceName;
            }
            set
            {
                this.namespaceName = value;
            }
        }

        public string SchemaUri
        {
            get
            {
                return this.schemaUri;
            }
            set
            {
                this.schemaUri = value;
            }
        }

        public string Alias
        {
            get
            {
                return this.alias;
            }
            set
            {
                this.alias = value;
            }
        }

        public NamespaceDeclaration()
        {
        }
    }

    /// <summary>
    /// Extends MarkerFormat with a list of ExtensionEntry objects, empty after construction. It
    /// defines no copy method of its own.
    /// </summary>
    internal class ChartEntryList : MarkerFormat
    {
        private List<ExtensionEntry> entries;

        public ChartEntryList()
        {
            entries = new List<ExtensionEntry>();
        }

        public List<ExtensionEntry> Entries
        {
            get
            {
                return entries;
            }
            set
            {
                entries = value;
            }
        }
    }

    /// <summary>
    /// Extends FormatSet with a container, a list of entries, an options value and a hidden Effects
    /// flag.
    /// </summary>
    internal class ChartExtensionModel : FormatSet
    {
        private MarkerFormat container;
        private List<ExtensionEntry> entries;
        private DisplayUnitType options;
        private bool effects;

        public ChartExtensionModel()
        {
            this.entries = new List<ExtensionEntry>();
        }

        /// <summary>
        /// Hides the base Clone, so only calls through a ChartExtensionModel-typed reference run
        /// it. The cast needs the base Clone to return an object of this runtime type, or it throws
        /// InvalidCastException. The container is cloned and the entries list rebuilt through each
        /// entry's Clone, so a null entry throws NullReferenceException.
        /// </summary>
        public new ChartExtensionModel Clone()
        {
            ChartExtensionModel copy = (ChartExtensionModel)base.Clone();
            if (container != null)
            {
                copy.container = container.Clone();
            }
            if (this.entries != null)
            {
                copy.entries = new List<ExtensionEntry>();
                foreach (ExtensionEntry item in this.entries)
                {
                    copy.entries.Add(item.Clone());
                }
            }
            return copy;
        }

        public MarkerFormat Container
        {
            get
            {
                return container;
            }
            set
            {
                container = value;
            }
        }

        public List<ExtensionEntry> Entries
        {
            get
            {
                return this.entries;
            }
            set
            {
                this.entries = value;
            }
        }

        public DisplayUnitType Options
        {
            get
            {
                return options;
            }
            set
            {
                options = value;
            }
        }

        /// <summary>
        /// new hides the base Effects. Code holding a FormatSet reference reads the base member,
        /// not this bool, so the two can hold different values.
        /// </summary>
        public new bool Effects
        {
            get
            {
                return effects;
            }
            set
            {
                effects = value;
            }
        }
    }

    /// <summary>
    /// Holds a list of entries, a TickMark value and a primary flag; the list starts empty and has
    /// no copy method.
    /// </summary>
    internal class AxisTickSettings
    {
        private List<ExtensionEntry> items;
        private TickMark mark;
        private bool isPrimary;

        public AxisTickSettings()
        {
            this.items = new List<ExtensionEntry>();
        }

        public List<ExtensionEntry> Items
        {
            get
            {
                return this.items;
            }
            set
            {
                this.items = value;
            }
        }

        public TickMark Mark
        {
            get
            {
                return this.mark;
            }
            set
            {
                this.mark = value;
            }
        }

        public bool IsPrimary
        {
            get
            {
                return this.isPrimary;
            }
            set
            {
                this.isPrimary = value;
            }
        }
    }

    /// <summary>
    /// Owns one list of ExtensionEntry objects, empty after construction. The property returns the
    /// live list, so additions change this object directly.
    /// </summary>
    internal class LegendEntryList
    {
        private List<ExtensionEntry> legendEntries;

        public LegendEntryList()
        {
            this.legendEntries = new List<ExtensionEntry>();
        }

        public List<ExtensionEntry> LegendEntries
        {
            get
            {
                return this.legendEntries;
            }
            set
            {
                this.legendEntries = value;
            }
        }
    }
}
