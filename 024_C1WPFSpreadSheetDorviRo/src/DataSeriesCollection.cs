using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
#if !SILVERLIGHT
using System.Windows.Ink;
#endif
#if !SILVERLIGHT
using System.Windows.Markup;
#endif
using System.Collections.ObjectModel;

namespace C1.WPF.SpreadSheet.DorviRo
{
    /// <summary>
    /// Specifies collection of data series.
    /// </summary>
    public class DataSeriesCollection : ObservableCollection<DataSeries>
    {
        #region Events

        /// <summary>
        /// Occurs when chart expects the data has been changed.
        /// </summary>
        internal event EventHandler Changed;

        #endregion

        #region Fields

        ChartData _data = null;

        #endregion

        #region Ctor

        /// <summary>
        /// Initializes a new instance of the <see cref="DataSeriesCollection"/> class.
        /// </summary>
        public DataSeriesCollection()
            : base()
        {

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DataSeriesCollection"/> class.
        /// </summary>
        internal DataSeriesCollection(ChartData data)
        {
            _data = data;
        }

        #endregion

        #region Object Model

        #endregion

        #region Implementation

        void FireChanged(object sender, EventArgs e)
        {
            if (Changed != null)
                Changed(sender, e);
        }

        #endregion

        #region Overriden Methods

        /// <summary>
        /// Removes all DataSeries objects from the collection.
        /// </summary>
        protected override void ClearItems()
        {
            if (_data != null)
            {
                foreach (var ds in this)
                {
                    _data.RemoveSeries(ds);
                }
            }

            base.ClearItems();

            FireChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Inserts the DataSeries into the collection at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index at which item should be inserted.</param>
        /// <param name="item">The DataSeries object to insert into the collection.</param>
        protected override void InsertItem(int index, DataSeries item)
        {          
            if (_data != null)
                _data.AddSeries(item);

            base.InsertItem(index, item);

            FireChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Removes the element at the specified index.
        /// </summary>
        /// <param name="index">The index of the element to remove.</param>
        protected override void RemoveItem(int index)
        {
            if (_data != null)
                _data.RemoveSeries(this[index]);

            base.RemoveItem(index);

            FireChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Sets the item at the specified index to the specified DataSeries item.
        /// </summary>
        /// <param name="index">The zero-based index of the element to set.</param>
        /// <param name="item">The value to set the element to.</param>
        protected override void SetItem(int index, DataSeries item)
        {
            if (_data != null)
            {
                _data.RemoveSeries(this[index]);
                _data.AddSeries(item);
            }

            base.SetItem(index, item);

            FireChanged(this, EventArgs.Empty);
        }

        #endregion
    }
}
