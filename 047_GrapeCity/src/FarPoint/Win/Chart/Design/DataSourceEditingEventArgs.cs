/*
 * Defines event data classes, delegates and a small pair type for the chart designer.
 * DataSourceEditingEventArgs carries an arbitrary data source object, and
 * ChartModelLoadedEventArgs carries a ChartModel. Both take their payload in the constructor and
 * expose it through a read-only property, so it cannot change after the event is raised.
 * AxisContianer holds an Axis together with its AxisInfo.AxisType. The two delegates have the
 * standard sender-and-args signature for these argument classes.
 */
using System;
using System.ComponentModel.Design;
using System.Drawing.Drawing2D;
using System.Resources;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using FarPoint.Win.Chart;
using FarPoint.Win.Chart.Design.Source;

namespace FarPoint.Win.Chart.Design
{
	#region class::DataSourceEditingEventArgs
	public class DataSourceEditingEventArgs : System.EventArgs
	{
        private Object dataSource;

        public Object DataSource
        {
            get
            {
                return this.dataSource;
            }
        }

        public DataSourceEditingEventArgs(Object dataSource)
        {
            this.dataSource = dataSource;
        }
	}
	#endregion

    #region class::ChartModelLoadedEventArgs
    public class ChartModelLoadedEventArgs : System.EventArgs
    {
        private ChartModel model;

        public ChartModel Model
        {
            get
            {
                return this.model;
            }
        }

        public ChartModelLoadedEventArgs(ChartModel model)
        {
            this.model = model;
        }
    }
    #endregion

    #region class:AxisContianer
    /// <summary>
    /// Pairs an axis with its type so both travel as one object. The constructor does not check
    /// either value, so a null axis is stored as given.
    /// </summary>
    internal class AxisContianer 
    {
        private Axis axis;
        private AxisInfo.AxisType axisType;

        public AxisContianer(Axis axis, AxisInfo.AxisType axisType)
        {
            this.axis = axis;
            this.axisType = axisType;
        }

        public AxisInfo.AxisType AxisType 
        {
            get 
            {
                return this.axisType;
            }
        }

        public Axis Axis
        {
            get
            {
                return this.axis;
            }
        }
    }
    #endregion

    #region Class:ChartLoaded

    /// <summary>
    /// The sender is the raising object and the second argument carries the loaded ChartModel.
    /// </summary>
    public delegate void ChartModelLoadedEventHandler(object sender, ChartModelLoadedEventArgs e);

    public delegate void DataSourceEditingEventHandler(object sender, DataSourceEditingEventArgs e);

	#endregion
}
