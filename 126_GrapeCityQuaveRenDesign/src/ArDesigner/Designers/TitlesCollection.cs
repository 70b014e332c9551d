/*
 * Exposes a chart's Titles collection as an IList so the designer can edit it through a collection
 * editor, forwarding every read and write to chart.Titles. Add, Insert, Remove, RemoveAt and Clear
 * wrap their change in an OnComponentChanging/OnComponentChanged pair, using a change service and
 * property descriptor that are looked up the first time they are needed. Clear first stores clones
 * of every series, legend and title. The AddRange overloads and Add(object) later pass those
 * clones to Utils.FixReferences. The snapshots stay null until Clear has run at least once.
 */
using GrapeCity.QuaveRen.Chart;
using GrapeCity.QuaveRen.Chart.InternalC;
using GrapeCity.QuaveRen.SectionReportModel;
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;

namespace GrapeCity.QuaveRen.Design.ArDesigner.Designers
{
    [TypeConverter(typeof(StdCollectionTypeConverter))]
    [Editor(typeof(ComponentlessCollectionEditor), typeof(UITypeEditor))]
    internal class TitlesCollection : IList
    {
        private ChartControl chart;
        private PropertyDescriptor pdTitles;
        private IComponentChangeService componentChangeService;
        private Utils utils;

        /// <summary>
        /// Clones taken by Clear; they are replaced on each Clear and kept afterwards, so every
        /// later add passes the same snapshot to FixReferences.
        /// </summary>
        private object[] seriesObjects;
        private object[] legendObjects;
        private object[] titleObjects;

        internal TitlesCollection(ChartControl chart)
        {
            this.chart = chart;
            this.utils = new Utils(this.chart);
        }

        /// <summary>
        /// Sets pdTitles and the service in the same block, so the mutators read this property
        /// before they use pdTitles; if the chart is not an IComponent the service stays null and
        /// the lookup repeats on every access.
        /// </summary>
        internal IComponentChangeService ComponentChangeService
        {
            get
            {
                if (this.componentChangeService == null)
                {
                    this.pdTitles = TypeDescriptor.GetProperties(this.chart)["Titles"];
                    var chart = this.chart as IComponent;
                    if (chart != null)
                        this.componentChangeService = chart.Site.GetService(typeof(IComponentChangeService)) as IComponentChangeService;
                }
                return this.componentChangeService;
            }
        }

        public Title this[string titleName]
        {
            get { return this.chart.Titles[titleName]; }
        }

        #region IList Members
        /// <summary>
        /// Unlike Add(object), this does not call FixReferences; AddRange relies on it and runs
        /// FixReferences once after its loop.
        /// </summary>
        public int Add(Title value)
        {
            IComponentChangeService changeService = this.ComponentChangeService;
            if (changeService != null)
                changeService.OnComponentChanging(this.chart, this.pdTitles);
            int result = this.chart.Titles.Add(value);
            if (changeService != null)
                changeService.OnComponentChanged(this.chart, this.pdTitles, null, null);
            return result;
        }

        /// <summary>
        /// Each title gets its own changing/changed pair through Add(Title); a null or empty array
        /// returns without calling FixReferences.
        /// </summary>
        public void AddRange(Title[] value)
        {
            if (value != null && value.Length > 0)
            {
                for (int i = 0; i < value.Length; i++)
                {
                    Title title = value[i];
                    Add(title);
                }

                this.utils.FixReferences(this.chart, this.seriesObjects, this.legendObjects, this.titleObjects);
            }
        }

        [Browsable(false)]
        public bool IsSynchronized
        {
            get { return false; }
        }

        [Browsable(false)]
        public int Count
        {
            get { return this.chart.Titles.Count; }
        }

        public void CopyTo(Array array, int index)
        {
            // A Title[] destination is copied into directly; any other array type is filled
            // element by element.
            if (array is Title[])
                this.chart.Titles.CopyTo(array as Title[], index);
            else
            {
                // Fills consecutive slots from index, e.g. index 2 with three titles writes
                // positions 2, 3 and 4.
                for (int i = 0; i < this.chart.Titles.Count; i++)
                    array.SetValue(this.chart.Titles[i], index + i);
            }
        }

        [Browsable(false)]
        public object SyncRoot
        {
            get { return null; }
        }

        public IEnumerator GetEnumerator()
        {
            return this.chart.Titles.GetEnumerator();
        }

        [Browsable(false)]
        public bool IsReadOnly
        {
            get { return false; }
        }

        public object this[int index]
        {
            get { return this.chart.Titles[index]; }
            // The setter raises no change notifications, and because of the as cast a value that
            // is not a Title is stored as null.
            set { this.chart.Titles[index] = value as Title; }
        }

        public void RemoveAt(int index)
        {
            IComponentChangeService changeService = this.ComponentChangeService;
            if (changeService != null)
                changeService.OnComponentChanging(this.chart, this.pdTitles);
            this.chart.Titles.RemoveAt(index);
            if (changeService != null)
                changeService.OnComponentChanged(this.chart, this.pdTitles, null, null);
        }

        public void Insert(int index, object value)
        {
            IComponentChangeService changeService = this.ComponentChangeService;
            if (changeService != null)
                changeService.OnComponentChanging(this.chart, this.pdTitles);
            // The as cast turns a value that is not a Title into null before it reaches
            // Titles.Insert.
            this.chart.Titles.Insert(index, value as Title);
            if (changeService != null)
                changeService.OnComponentChanged(this.chart, this.pdTitles, null, null);
        }

        public void Remove(object value)
        {
            IComponentChangeService changeService = this.ComponentChangeService;
            if (changeService != null)
                changeService.OnComponentChanging(this.chart, this.pdTitles);
            this.chart.Titles.Remove(value as Title);
            if (changeService != null)
                changeService.OnComponentChanged(this.chart, this.pdTitles, null, null);
        }

        public bool Contains(object value)
        {
            return this.chart.Titles.Contains(value as Title);
        }

        /// <summary>
        /// Clones all series, legends and titles before the titles are emptied, so FixReferences
        /// still has their earlier state when titles are added back.
        /// </summary>
        public void Clear()
        {
            this.seriesObjects = new object[this.chart.Series.Count];
            for (int i = 0; i < this.chart.Series.Count; i++)
            {
                this.seriesObjects[i] = this.chart.Series[i].Clone();
            }

            this.legendObjects = new object[this.chart.Legends.Count];
            for (int i = 0; i < this.chart.Legends.Count; i++)
            {
                this.legendObjects[i] = this.chart.Legends[i].Clone();
            }

            this.titleObjects = new object[this.chart.Titles.Count];
            for (int i = 0; i < this.chart.Titles.Count; i++)
            {
                this.titleObjects[i] = this.chart.Titles[i].Clone();
            }

            // The change notification covers only the titles removal; the snapshot above is taken
            // outside it.
            IComponentChangeService changeService = this.ComponentChangeService;
            if (changeService != null)
                changeService.OnComponentChanging(this.chart, this.pdTitles);
            this.chart.Titles.Clear();
            if (changeService != null)
                changeService.OnComponentChanged(this.chart, this.pdTitles, null, null);
        }

        public int IndexOf(object value)
        {
            return this.chart.Titles.IndexOf(value as Title);
        }

        public void AddRange(object[] value)
        {
            if (value != null && value.Length > 0)
            {
                for (int i = 0; i < value.Length; i++)
                {
                    // A direct cast, so an element that is not a Title throws InvalidCastException
                    // here, whereas Add(object) uses as.
                    var item = (Title)value[i];
                    Add(item);
                }

                this.utils.FixReferences(this.chart, this.seriesObjects, this.legendObjects, this.titleObjects);
            }
        }

        public int Add(object value)
        {
            IComponentChangeService changeService = this.ComponentChangeService;
            if (changeService != null)
                changeService.OnComponentChanging(this.chart, this.pdTitles);
            int result = this.chart.Titles.Add(value as Title);

            if (changeService != null)
                changeService.OnComponentChanged(this.chart, this.pdTitles, null, null);
            // Runs on every single add and after OnComponentChanged; before any Clear the three
            // snapshot arrays passed here are null.
            this.utils.FixReferences(this.chart, this.seriesObjects, this.legendObjects, this.titleObjects);
            return result;
        }

        [Browsable(false)]
        public bool IsFixedSize
        {
            get { return false; }
        }
        #endregion

    }
}
