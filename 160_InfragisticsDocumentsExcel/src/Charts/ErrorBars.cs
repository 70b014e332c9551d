/*
 * Holds the formatting of error bars: direction, end cap, value type, value, line width and fill.
 * It sends every property change through one change-info table. Each setter ignores a write of the
 * current value and otherwise hands the field, its ID and the new value to the base SetProperty or
 * SetEnumProperty. The static table built by CreateChangeInfos maps each ID to a getter and a
 * setter that both go through the public properties, so a change applied from the table takes the
 * same path as a direct assignment. FillResolved supplies a fill for drawing when none was set.
 */
using System;
using Infragistics.Documents.Excel.Serialization;
using Infragistics.Documents.Excel.Serialization.OpenXml;

namespace Infragistics.Documents.Excel.Charts
{
    /// <summary>
    /// Represents the object used to display error bars on a series of data points.
    /// </summary>
    public class ErrorBars : ChartObject
    {
        #region Private members

        /// <summary>
        /// Each ID is an index into _ChangeInfos, and the IDs run consecutively from zero. A new
        /// property needs a new ID placed before NextID and a matching entry in CreateChangeInfos.
        /// </summary>
        private const int DirectionID = 0;
        private const int EndStyleID = DirectionID + 1;
        private const int ErrorValueTypeID = EndStyleID + 1;
        private const int FillID = ErrorValueTypeID + 1;
        private const int ValueID = FillID + 1;
        private const int WidthInPointsID = ValueID + 1;
        /// <summary>
        /// NextID is one past the last ID and sets the table size, six entries here.
        /// </summary>
        private const int NextID = WidthInPointsID + 1;

        /// <summary>
        /// Built once per type. The const IDs it uses are compile-time values, so they are already
        /// set when this initializer runs.
        /// </summary>
        private static readonly ChangeInfo[] _ChangeInfos = CreateChangeInfos();

        /// <summary>
        /// These initial values are what a new ErrorBars reports until changed: the enum default
        /// for Direction, NoCap, StandardError, no fill, a Value of zero and a width of 0.75
        /// points.
        /// </summary>
        private ErrorBarDirection _direction;
        private EndStyleCap _endStyle = EndStyleCap.NoCap;
        private ErrorValueType _errorValueType = ErrorValueType.StandardError;
        private ChartFillBase _fill;
        private double _value;
        private double _widthInPoints = 0.75;

        #endregion //Private members		

        #region Constructors

        /// <summary>
        /// Creates a new instance of the <see cref="ErrorBars"/> class.
        /// </summary>
        public ErrorBars()
            : base(null)
        {
        }

        #endregion //Constructors	
    
        #region Base class overrides

        /// <summary>
        /// Returns the table entry for a property ID. An index outside 0 to NextID-1 throws from
        /// the array access.
        /// </summary>
        internal override ChangeInfo GetChangeInfo( int index )
        {
            return _ChangeInfos[ index ];
        }

        #endregion //Base class overrides

        #region Public Properties

        #region Direction

        /// <summary>
        /// Gets/sets the position of the error bar.
        /// </summary>
        public ErrorBarDirection Direction
        {
            get { return this._direction; }
            set
            {
                // Equal values return early here and in every other setter, so SetEnumProperty and
                // SetProperty only see real changes.
                if (value != this._direction)
                    this.SetEnumProperty<ErrorBars, ErrorBarDirection>(this, DirectionID, ref this._direction, value);
            }
        }
        #endregion //Direction

        #region EndStyle

        /// <summary>
        /// Gets/sets the end style of the error bar.
        /// </summary>
        public EndStyleCap EndStyle
        {
            get { return this._endStyle; }
            set
            {
                if (value != this._endStyle)
                    this.SetEnumProperty<ErrorBars, EndStyleCap>(this, EndStyleID, ref this._endStyle, value);
            }
        }

        #endregion //EndStyle

        #region ErrorValueType

        /// <summary>
        /// Gets/sets the value used to calculate the 
        /// error bar length.
        /// </summary>
        public ErrorValueType ErrorValueType
        {
            get { return this._errorValueType; }
            set
            {
                if (value != this._errorValueType)
                    this.SetEnumProperty<ErrorBars, ErrorValueType>(this, ErrorValueTypeID, ref this._errorValueType, value);
            }
        }
        #endregion //ErrorValueType

        #region Fill

        /// <summary>
        /// Gets/sets the fill properties of the line.
        /// </summary>
        public ChartFillBase Fill
        {
            get { return this._fill; }
            set
            {
                // Assigning the same fill instance again does nothing, so the steps below never
                // detach and reattach one object.
                if ( value != this._fill )
                {
                    if ( null != value )
                    {
                        // The new fill's owner is checked against this object's owner before
                        // either fill is touched. If the check throws, the current fill stays
                        // attached.
                        ChartObject.VerifyOwner( value.Owner, this.Owner );
                        // The new fill is attached to these error bars, and then the old one is
                        // detached with a null owner. Only after that does SetProperty change the
                        // field.
                        value.Initialize( this );
                    }

                    if ( null != this._fill )
                    {
                        this._fill.Initialize( null );
                    }

                    this.SetProperty<ErrorBars, ChartFillBase>( this, FillID, ref this._fill, value, null );
                }
            }
        }

        /// <summary>
        /// Resolution order is the assigned fill, then the chart's shared SolidFill_Dark1, then a
        /// new Dark1 solid fill when the error bars are not on a chart.
        /// </summary>
        internal ChartFillBase FillResolved
        {
            get
            {
                if ( null != this._fill )
                    return this._fill;

                WorksheetChart chart = this.Chart;

                if (chart == null)
                {
                    // Create with no alpha, lumMod or lumOff builds a color with no transform. A
                    // new instance is returned on each call that has no chart.
                    return ChartSolidFill.Create(WorkbookThemeColorType.Dark1);
                }

                return chart.SolidFill_Dark1;
            }
        }
        #endregion //Fill

        #region WidthInPoints

        /// <summary>
        /// Gets/sets the width of the error bar in points.
        /// </summary>
        public double WidthInPoints
        {
            get { return this._widthInPoints; }
            set
            {
                // No checker delegate is passed here, unlike Legend's Height and Width, so this
                // setter does not reject negative widths.
                if (value != this._widthInPoints)
                    this.SetProperty<ErrorBars, double>(this, WidthInPointsID, ref this._widthInPoints, value, null);
            }
        }
        #endregion //WidthInPoints

        #region Value

        /// <summary>
        /// Gets/sets the value of the error bar.
        /// </summary>
        /// <remarks>
        /// Gets or sets the value of the error bar length, which is used by <seealso cref="ErrorValueType"/>
        /// of <see cref="ErrorValueType.FixedValue"/>, <see cref="ErrorValueType.Percent"/>, or <see cref="ErrorValueType.StandardDeviation"/>.
        /// </remarks>
        public double Value
        {
            get { return this._value; }
            set
            {
                if (value != this._value)
                    this.SetProperty<ErrorBars, double>(this, ValueID, ref this._value, value, null);
            }
        }
        #endregion //Value

        #endregion //Public Properties

        #region Utility
        #region ChangeInfo implementation

        /// <summary>
        /// Wraps the ChangeInfo constructor with undoable and FormatCells as defaults. The trailing
        /// false fills the constructor slot that TrendlineCollection's wrapper passes
        /// isTransactional into, so these property changes are not transactional.
        /// </summary>
        private static ChangeInfo CreateChangeInfo<TValue>(string name, ExcelChangeAction changeType, Func<ErrorBars, TValue> getter,
            Action<ErrorBars, TValue> setter, Action<ErrorBars, TValue> setterCore = null, bool isUndoable = true, WorksheetPermissions permissionsRequired = WorksheetPermissions.FormatCells)
        {
            return new ChangeInfo<ErrorBars, TValue>(name, changeType, getter, setter, setterCore, isUndoable,
                permissionsRequired, false);
        }

        private static ChangeInfo[] CreateChangeInfos()
        {
            // Sized by NextID so every ID has a slot, and each PopulateArray call below is given
            // its ID as the slot.
            ChangeInfo[] infos = new ChangeInfo[NextID];

            // Each setter assigns through the public property, so replaying a value repeats the
            // equality check. The setter core is left null for all six entries.
            ChangeInfo.PopulateArray( infos, DirectionID, CreateChangeInfo( "Direction", ExcelChangeAction.ChartModify,
                // Getter
                delegate( ErrorBars d )
                {
                    return d.Direction;
                },
                // Setter
                delegate( ErrorBars d, ErrorBarDirection v )
                {
                    d.Direction = v;
                },
                // Setter core
                null ) );

            ChangeInfo.PopulateArray( infos, EndStyleID, CreateChangeInfo( "EndStyle", ExcelChangeAction.ChartModify,
                // Getter
                delegate( ErrorBars d )
                {
                    return d.EndStyle;
                },
                // Setter
                delegate( ErrorBars d, EndStyleCap v )
                {
                    d.EndStyle = v;
                },
                // Setter core
                null ) );

            ChangeInfo.PopulateArray(infos, ErrorValueTypeID, CreateChangeInfo("ErrorValueType", ExcelChangeAction.ChartModify,
                // Getter
                delegate(ErrorBars d)
                {
                    return d.ErrorValueType;
                },
                // Setter
                delegate(ErrorBars d, ErrorValueType v)
                {
                    d.ErrorValueType = v;
                },
                // Setter core
                null));

            // The Fill entry's setter goes through the Fill property, so applying a stored fill
            // runs VerifyOwner and Initialize again, and detaches whatever fill is current at that
            // moment.
            ChangeInfo.PopulateArray( infos, FillID, CreateChangeInfo( "Fill", ExcelChangeAction.ChartModify,
                // Getter
                delegate( ErrorBars d )
                {
                    return d.Fill;
                },
                // Setter
                delegate( ErrorBars d, ChartFillBase v )
                {
                    d.Fill = v;
                },
                // Setter core
                null ) );

            ChangeInfo.PopulateArray( infos, ValueID, CreateChangeInfo( "Value", ExcelChangeAction.ChartModify,
                // Getter
                delegate( ErrorBars d )
                {
                    return d.Value;
                },
                // Setter
                delegate( ErrorBars d, double v )
                {
                    d.Value = v;
                },
                // Setter core
                null ) );

            ChangeInfo.PopulateArray( infos, WidthInPointsID, CreateChangeInfo( "WidthInPoints", ExcelChangeAction.ChartModify,
                // Getter
                delegate( ErrorBars d )
                {
                    return d.WidthInPoints;
                },
                // Setter
                delegate( ErrorBars d, double v )
                {
                    d.WidthInPoints = v;
                },
                // Setter core
                null ) );

            return infos;
        }

        #endregion // ChangeInfo implementation
        #endregion // Utility
    }
}
