/*
 * Holds the trendlines of one chart series and converts each one to and from a SeriesFrame model.
 * TrendlineCollection.LoadModels rebuilds the list from SeriesFrame entries and calls
 * Trendline.Apply on each new item; Trendline.Create later writes a SeriesFrame back, reusing the
 * loaded model when there is one. Each setter stores its value and records the property key
 * through Insert, and Create asks TryAdd about the same keys to decide which optional values to
 * write. A Trendline relies on its owning series for its generated name, its accent colour, its
 * Index and its deletion.
 */
using GrapeCity.Documents.Excel.Drawing.OOModels;
using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.Drawing
{
    #region TrendlineCollection
    /// <summary>
    /// Ordered list of one series' trendlines; this order is the one Trendline.Index reports.
    /// </summary>
    internal class TrendlineCollection : ChartObjectHolder
    {
        private readonly ChartSeries owner;
        private readonly List<Trendline> items = new List<Trendline>();

        public TrendlineCollection(ChartSeries parent)
        {
            owner = parent;
        }

        /// <summary>
        /// Hands out the live list itself, so edits made through it skip Add and change Count and
        /// every index directly.
        /// </summary>
        public List<Trendline> Extension => items;

        public int Count => items.Count;

        public ChartSeries Owner => owner;

        public Trendline Add()
        {

            // Each new trendline is tied to the collection's series, which supplies its name text,
            // colour and Index.
            var trendline = new Trendline(owner);
            items.Add(trendline);
            return trendline;
        }

        public IEnumerator<Trendline> GetEnumerator()
        {
            return items.GetEnumerator();
        }


        [System.Runtime.CompilerServices.IndexerName("TrendlineItem")]
        public Trendline this[int index] => items[index];

        internal void Remove(Trendline trendline)
        {
            items.Remove(trendline);
        }

        internal int IndexOf(Trendline trendline)
        {
            return items.IndexOf(trendline);
        }

        internal void LoadModels(List<SeriesFrame> trendlines, WorkbookContext3 chartSize)
        {
            // Existing trendlines are discarded first, so loading twice does not duplicate
            // entries; an empty model list leaves the collection empty.
            items.Clear();
            foreach (var trendline in trendlines)
            {
                // Models are applied in list order, so a trendline's index matches its position
                // among the loaded entries.
                this.Add().Apply(trendline, chartSize);
            }
        }
    }
    #endregion

    #region Trendline
    /// <summary>
    /// Settings of a single trendline. The constructor's Linear type, period 2 and order 2 hold
    /// until Apply or a setter replaces them.
    /// </summary>
    internal class Trendline : ChartFormatHolder<TrendlineProperty>, IConverter<SeriesFrame>
    {
        private readonly ChartSeries owner;

        private double backward;

        private bool displayEquation = false;

        private bool displayRSquared = false;

        private bool nameIsAuto = true;

        private bool interceptIsAuto = true;

        private double forward = 0;

        private double intercept = 0;

        private int order = 2;

        private int period = 2;

        private TrendlineType type;

        private string? name;

        private TrendlineLabel? label;

        /// <summary>
        /// The SeriesFrame last given to Apply; Create starts from it so that values this class
        /// does not model are carried through.
        /// </summary>
        private SeriesFrame? model;

        public Trendline(ChartSeries series): base(null)
        {
            owner = series;
            type = TrendlineType.Linear;
            period = 2;
            order = 2;
        }

        /// <summary>
        /// Found by searching the series' Trendlines list on every read, so it shifts when earlier
        /// trendlines are removed.
        /// </summary>
        public int Index => owner.Trendlines.IndexOf(this);

        public double Backward
        {
            get => backward;
            set
            {
                backward = value;
                this.Insert(TrendlineProperty.Backward, true);
            }
        }

        public bool DisplayEquation 
        {
            get => displayEquation;
            set
            {
                displayEquation = value;
                this.Insert(TrendlineProperty.DisplayEquation, true);
            }
        }

        public bool DisplayRSquared
        {
            get => displayRSquared;
            set
            {
                displayRSquared = value;
                this.Insert(TrendlineProperty.DisplayRSquared, true);
            }
        }

        public TrendlineLabel? Label
        {
            get
            { 
                // Returns null while neither the equation nor R² is shown. Otherwise the label is
                // created once and the same instance is returned later, so its formatting is kept.
                if (!DisplayRSquared && !DisplayEquation)
                {
                    return null as TrendlineLabel;
                }
                if (label == null)
                {
                    label = new TrendlineLabel(this);
                }
                return label;
            }
        }

        public IChartFormat Format4 => base.Format;

        public double Forward
        {
            get => forward;
            set
            {
                forward = value;
                this.Insert(TrendlineProperty.Forward, true);
            }
        }

        public double Intercept
        {
            get => intercept;
            set
            {
                intercept = value;
                // Setting an explicit intercept also turns InterceptIsAuto off; the label's linear
                // fit then forces the line through this value.
                InterceptIsAuto = false;
                this.Insert(TrendlineProperty.Intercept, true);
            }
        }

        public bool InterceptIsAuto
        {
            get => interceptIsAuto;
            set
            {
                interceptIsAuto = value;
                this.Insert(TrendlineProperty.InterceptIsAuto, true);
            }
        }

        public string? Name
        {
            get
            {
                // An explicit, non-empty name wins. Otherwise the name is rebuilt on every read,
                // so it follows later changes to Type, Period or the series name.
                if (!string.IsNullOrEmpty(name) && !nameIsAuto)
                {
                    return name;
                }
                // When the name is marked non-automatic but is empty, a name from the loaded model
                // is used before falling back to generated text.
                if (model != null && !string.IsNullOrEmpty(model.Name) && !nameIsAuto)
                {
                    name= model.Name;
                }
                else if (type == TrendlineType.MovingAvg)
                {
                    // Example: period 3 on a series named Sales gives "3 per. Mov. Avg. (Sales)".
                    name= period + " per. Mov. Avg. (" + owner.SeriesName + ")";
                }
                else if (type == TrendlineType.Logarithmic)
                {
                    name= "Log. (" + owner.SeriesName + ")";
                }
                else if (type == TrendlineType.Polynomial)
                {
                    name= "Poly. (" + owner.SeriesName + ")";
                }
                else
                {
                    // Other types use the enum member name, so a Linear trendline on Sales reads
                    // "Linear (Sales)".
                    name= Type + " (" + owner.SeriesName + ")";
                }
                return name;
            }
            set
            {
                name = value;
                // Marking the name as non-automatic stops the getter from regenerating it and lets
                // Create write it out.
                NameIsAuto = false;
                this.Insert(TrendlineProperty.Name, true);
            }
        }

        public bool NameIsAuto
        {
            get => nameIsAuto;
            set
            {
                nameIsAuto = value;
                this.Insert(TrendlineProperty.NameIsAuto, true);
            }
        }

        public int Order
        {
            get => order;
            set
            {
                order = value;
                this.Insert(TrendlineProperty.Order, true);
            }
        }

        public ChartSeries Owner => owner;

        public int Period
        {
            get => period;
            set
            {
                period = value;
                this.Insert(TrendlineProperty.Period, true);
            }
        }

        public TrendlineType Type
        {
            get => type;
            set
            {
                type = value;
                this.Insert(TrendlineProperty.Type, true);
            }
        }

        public void RefreshFormat()
        {
            // Replaces the current format with the default dotted line and drops any line settings
            // that were applied from a model.
            base.Format = CreateDefaultFormat();
        }

        public override void Delete()
        {
            // Only takes this trendline out of the series list; its own fields are left as they
            // are.
            owner.Trendlines.Remove(this);
        }

        protected override ShapeFormat CreateFormat()
        {
            return new ShapeFormat(owner.Chart, null, CreateAccentColor, null, null);
        }

        protected override ShapeFormat CreateDefaultFormat()
        {
            ShapeFormat shapeElement = base.CreateDefaultFormat();
            // The default look is a system-dot line whose width is 19050 EMU converted to points.
            shapeElement.Line.Weight = FormulaUtil.EmuToPoints(19050L);
            shapeElement.Line.DashStyle = LineDashStyle.SysDot;
            return shapeElement;
        }

        internal SolidColorFormat CreateAccentColor()
        {
            // The accent colour cycles with the series' ExplicitIndex: index 0 gives Accent1,
            // index 5 gives Accent6, and index 7 wraps to Accent2.
            return new SolidColorFormat(owner.SplitSettings.ParentChart, null)
            {
                ObjectThemeColor = (ThemeColor)Enum.Parse(typeof(ThemeColor), "Accent" + ((owner.ExplicitIndex % 6) + 1))
            };
        }

        public void Apply(SeriesFrame trendline, WorkbookContext3 chartSize)
        {
            // Values are assigned through the public setters, so each field present in the model
            // is also recorded through Insert. A given intercept or name switches its auto flag
            // off.
            model = trendline;
            if (trendline.Brush2 != null)
            {
                Backward = trendline.Brush2.Number;
            }
            if (trendline.Brush != null)
            {
                Forward = trendline.Brush.Number;
            }
            if (trendline.Brush3 != null)
            {
                Intercept = trendline.Brush3.Number;
            }
            if (trendline.ByteTwo != null)
            {
                Order = trendline.ByteTwo.Value;
            }
            if (trendline.Optional != null)
            {
                Type = ChartTypeHelper.FromModelTrendlineType(trendline.Optional.Value);
            }
            // Type is applied just above, so a moving-average type read from the same model lets
            // its period be taken. For any other type, a period in the model is ignored.
            if (Type == TrendlineType.MovingAvg && trendline.OptionalByte != null)
            {
                Period = trendline.OptionalByte.Value;
            }
            if (trendline.Geometry2 != null)
            {
                DisplayEquation = trendline.Geometry2.Value;
            }
            if (trendline.Geometry != null)
            {
                DisplayRSquared = trendline.Geometry.Value;
            }
            if (trendline.Name != null)
            {
                Name = trendline.Name;
            }
            if (trendline.Transform != null)
            {
                // When the model carries shape properties, they are applied onto the existing
                // format, which is created plain if it is missing.
                if (format == null)
                {
                    format = new ShapeFormat(owner.Chart, null, null, null, null);
                }
                format.Apply(trendline.Transform, chartSize);
            }
            else
            {
                // Without shape properties, a loaded trendline gets a solid line of 6350 EMU
                // converted to points instead of the dotted default.
                format = new ShapeFormat(owner.Chart, null, null, null, null);
                format.Line.Weight = FormulaUtil.EmuToPoints(6350L);
                format.Line.DashStyle = LineDashStyle.Solid;
            }
            if (trendline.LabelBox != null)
            {
                // A label box in the model creates the label even when neither display flag is on.
                // Create checks this field rather than Label, so the label box is written back.
                if (label == null)
                {
                    label = new TrendlineLabel(this);
                }
                label.Apply(trendline.LabelBox, chartSize);
            }
        }

        public SeriesFrame? Create(WorkbookContext3 chartSize, bool intact = true)
        {
            SeriesFrame? trendline = null;
            if (model != null)
            {
                // With intact true, the loaded model object itself is updated and returned; false
                // clones it so the stored model stays unchanged.
                trendline = intact ? model : model.Clone();
            }
            else
            {
                trendline = new SeriesFrame();
            }
            // Backward, Forward and Intercept are written only when TryAdd reports their property
            // key.
            if (this.TryAdd(TrendlineProperty.Backward, false))
            {
                trendline.Brush2 = (DoubleValue)Backward;
            }
            if (this.TryAdd(TrendlineProperty.Forward, false))
            {
                trendline.Brush = (DoubleValue)Forward;
            }
            if (this.TryAdd(TrendlineProperty.Intercept, false))
            {
                trendline.Brush3 = (DoubleValue)Intercept;
            }
            // Order and Period are written only for the types that use them, while the type and
            // both display flags are written every time.
            if (Type == TrendlineType.Polynomial)
            {
                trendline.ByteTwo = (ByteTwoValue)Order;
            }
            if (Type == TrendlineType.MovingAvg)
            {
                trendline.OptionalByte = (OptionalByte)Period;
            }
            trendline.Optional = (OptionalValue)ChartTypeHelper.ToModelTrendlineType(Type);
            trendline.Geometry2 = (BoolFlag)DisplayEquation;
            trendline.Geometry = (BoolFlag)DisplayRSquared;
            // The name is written only when it is non-automatic, both the Name and NameIsAuto keys
            // pass TryAdd, and the name read back is non-empty.
            if (!NameIsAuto && (this.TryAdd(TrendlineProperty.Name, false) && !string.IsNullOrEmpty(Name)) && this.TryAdd(TrendlineProperty.NameIsAuto, false))
            {
                trendline.Name = Name;
            }
            if (format != null)
            {
                trendline.Transform = format.Create(chartSize, intact);
            }
            else
            {
                // With no format set, the default dotted line is written.
                trendline.Transform = CreateDefaultFormat().Create(chartSize, intact);
            }
            if (label != null)
            {
                trendline.LabelBox = label.Create(chartSize, intact);
            }
            return trendline;
        }
    }

    #endregion
}
