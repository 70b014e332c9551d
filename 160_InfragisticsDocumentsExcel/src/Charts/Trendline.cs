using System;
using Infragistics.Documents.Excel.Charts;

namespace Infragistics.Documents.Excel.Charts
{
	/// <summary>
	/// Encapsulates an <see cref="T:Infragistics.Documents.Excel.Charts.Chart" /> trendline formatting for a <see cref="T:Infragistics.Documents.Excel.Charts.Series" />.
	/// </summary>
	public class Trendline : ChartObject
    {
        #region Constants
        
		private const int
            BackwardID = 0,
            ForwardID = 1,
            InterceptID = 2,
            LabelID = 3,
            LineID = 4,
            NameID = 5,
            OrderID = 6,
            PeriodID = 7,
            TrendlineTypeID = 8,
            NextID = 9;

        internal const int DefaultPeriod = 2;
        internal const double DefaultWidthInPoints = 1.5;
        #endregion Constants
        
		#region Member Variables

        private static readonly ChangeInfo[] _ChangeInfos = CreateChangeInfos();

        private double _backward;
        private double _forward;
        private double? _intercept;
        private TrendlineLabel _label;
        private LegendEntry _legendEntry;
        private TrendlineLine _line;
        private string _name;

        private TrendlinePolynomialOrder _order = TrendlinePolynomialOrder.Second;
        private int _period = DefaultPeriod;
        private TrendlineType _trendlineType = TrendlineType.Linear;

        #endregion Member Variables
        
		#region Constructor

        internal Trendline( TrendlineCollection owner )
            : base( owner )
        {
            var line = new TrendlineLine();

            // black is default to stay consistent with excel (we can't apply black w/ WB theme colors
            line.Fill = new ChartSolidFill( new WorkbookColorInfo( WorkbookThemeColorType.Dark1 ) );
            line.WidthInPoints = DefaultWidthInPoints;
            this._line = line;
        }

		#endregion // Constructor

        #region Base class overrides

        internal override bool IsReferencingAnythingInRegionImpl( Worksheet ws, WorksheetRegionAddress region )
        {
            if ( this._label != null && this._label.IsReferencingAnythingInRegionImpl( ws, region ) )
                return true;
            return false;
        }

        internal override void IterateFormulasImpl( Action<Sheet, Formula> callback )
        {
            if ( this._label != null )
                this._label.IterateFormulasImpl( callback );
        }

        internal override void OnShiftRegionImpl( Action<IChartObject, object> callback, CellShiftOperation shiftOperation, ICellShiftOperationOverride operationOverride )
        {
            if ( this._label != null )
                this._label.OnShiftRegionImpl( callback, shiftOperation, operationOverride );
        }

        internal override void VerifyFormulasImpl( Worksheet removedWorksheet )
        {
            if ( this._label != null )
                this._label.VerifyFormulasImpl( removedWorksheet );
        }

        #endregion // Base class overrides
        
		#region Properties

        #region Public

        #region Backward

        /// <summary>
		/// Gets or sets the amount the trendline should extend backwards in units along the X-axis.
		/// </summary>
		/// <remarks>
		/// <note type="note">Not serialized if its value equals 0.0.</note>
		/// </remarks>
		public double Backward
        {
            get { return this._backward; }
            set
            {
                if (value != this._backward)
                    this.SetProperty( this, BackwardID, ref this._backward, value );
            }
        }

        #endregion Backward

        #region Forward

        /// <summary>
		/// Gets or sets the amount the trendline should extend forward in units along the X-axis.
		/// </summary>
		/// <remarks>
		/// <note type="note">Not serialized if its value equals 0.0.</note>
		/// </remarks>
		public double Forward
        {
            get { return this._forward; }
            set
            {
                if (value != this._forward)
                    this.SetProperty( this, ForwardID, ref this._forward, value );
            }
        }

        #endregion Forward

        #region Intercept

        /// <summary>
		/// Gets or sets the point on the Y-axis where the trendline will intercept.
		/// </summary>
		/// <value>if Null the trendline is not forced to intercept the Y-axis.</value>
		public double? Intercept
        {
            get { return this._intercept; }
            set
            {
                if (value != this._intercept)
                    this.SetProperty(this, InterceptID, ref this._intercept, value);
            }
        }

        #endregion Intercept

        #region Label

        /// <summary>
		/// Gets or sets the formatting info for the label.
		/// </summary>
		/// <value>If null no label is associated with the trendline.</value>
		public TrendlineLabel Label
        {
            get { return this._label; }
            set
            {
                if ( value != this._label )
                {
                    if ( value != null )
                    {
                        VerifyOwner( value.Owner, this.Owner );

                        value.Initialize( this );
                    }

                    // clear the label
                    var origLabel = this._label;
                    if ( origLabel != null )
                        origLabel.Initialize( null );

                    this.SetProperty( this, LabelID, ref this._label, value );
                }
            }
        }

        #endregion Label
#region LegendEntry
        /// <summary>
        /// Gets or sets the trendline legend entry.
        /// </summary>
        public LegendEntry LegendEntry
        {
            get
            {
                if (this._legendEntry == null)
                    this._legendEntry = new LegendEntry(this);
                return this._legendEntry;
            }
            internal set
            {
                if (value != null)
                    value.Initialize(this);

                this._legendEntry = value;
            }
        }
        #endregion // LegendEntry

        #region Line

        /// <summary>
		/// Gets or sets the trendline line formatting..
		/// </summary>
		/// <value>If the value is null the default formatting will be used.</value>
		public TrendlineLine Line
        {
            get { return this._line; }
            set
            {
                if ( value != this._line )
                {
                    if ( value != null )
                    {
                        VerifyOwner( value.Owner, this.Owner );

                        value.Initialize( this );
                    }

                    // clear the line
                    var origLine = this._line;
                    if ( origLine != null )
                        origLine.Initialize( null );

                    this.SetProperty( this, LineID, ref this._line, value );
                }
            }
        }

        #endregion Line

        #region Name

        /// <summary>
        /// Gets or sets the name of the trendline. If the value is null the name will be based on the <see cref="TrendlineType"/>.
        /// </summary>
		public string Name
        {
            get { return this._name; }
            set
            {
                if (value != this._name)
                    this.SetProperty(this, NameID, ref this._name, value);
            }
        }
        #endregion Name

        #region Order

        /// <summary>
        /// Gets or sets the ordered polynomial if the <see cref="TrendlineType"/> is <see cref="T:Infragistics.Documents.Excel.Charts.TrendlineType.Polynomial" />.
        /// </summary>
        /// <remarks>
        /// <note type="note">If the TrendlineType is not <see cref="T:Infragistics.Documents.Excel.Charts.TrendlineType.Polynomial" />, Excel will manage this property. If set here, it will be lost if the TrendlineType is changed in Excel.</note>
        /// </remarks>
		public TrendlinePolynomialOrder Order
        {
            get { return this._order; }
            set
            {
                if (value != this._order)
                    this.SetProperty(this, OrderID, ref this._order, value);
            }
        }

        #endregion Order
        #region Period

        /// <summary>
        /// Gets or sets the period for a <see cref="TrendlineType.MovingAverage"/> trendline.
        /// </summary>
        /// <remarks>
        /// <note type="note">If the TrendlineType is not <see cref="T:Infragistics.Documents.Excel.Charts.TrendlineType.MovingAverage" />, Excel will manage this property. If set here, it will be lost if the TrendlineType is changed in Excel.</note>
        /// </remarks>
		public int Period
        {
            get { return this._period; }
            set
            {
                if (value != this._period)
                    this.SetProperty(this, PeriodID, ref this._period, value);
            }
        }
        #endregion Period
        #region TrendlineType

        /// <summary>
        /// Gets or sets the type of the trendline.
        /// </summary>
		public TrendlineType TrendlineType
        {
            get { return this._trendlineType; }
            set
            {
                if (value != this._trendlineType)
                    this.SetProperty(this, TrendlineTypeID, ref this._trendlineType, value);
            }

        }
        #endregion TrendlineType
        #endregion // Public

        #endregion Properties
        #region Change Infos

        internal override ChangeInfo GetChangeInfo( int index )
        {
            return _ChangeInfos[ index ];
        }

        private static ChangeInfo CreateChangeInfo<TValue>( string name, ExcelChangeAction changeType, Func<Trendline, TValue> getter, Action<Trendline, TValue> setter, Action<Trendline, TValue> setterCore = null, bool isUndoable = true, WorksheetPermissions permissionsRequired = WorksheetPermissions.FormatCells )
        {
            return new ChangeInfo<Trendline, TValue>( name, changeType, getter, setter, setterCore, isUndoable, permissionsRequired );
        }

        private static ChangeInfo[] CreateChangeInfos()
        {
            var changeInfos = new ChangeInfo[ NextID ];

            ChangeInfo.PopulateArray( changeInfos, BackwardID, CreateChangeInfo( "Backward", ExcelChangeAction.PropertyHasNoLimits, d => d.Backward, ( d, v ) => d.Backward = v ) );
            ChangeInfo.PopulateArray( changeInfos, ForwardID, CreateChangeInfo( "Forward", ExcelChangeAction.PropertyHasNoLimits, d => d.Forward, ( d, v ) => d.Forward = v ) );
            ChangeInfo.PopulateArray( changeInfos, InterceptID, CreateChangeInfo( "Intercept", ExcelChangeAction.PropertyHasNoLimits, d => d.Intercept, ( d, v ) => d.Intercept = v ) );
            ChangeInfo.PopulateArray( changeInfos, LabelID, CreateChangeInfo( "Label", ExcelChangeAction.PropertyHasNoLimits, d => d.Label, ( d, v ) => d.Label = v ) );
            ChangeInfo.PopulateArray( changeInfos, LineID, CreateChangeInfo( "Line", ExcelChangeAction.PropertyHasNoLimits, d => d.Line, ( d, v ) => d.Line = v ) );
            ChangeInfo.PopulateArray( changeInfos, NameID, CreateChangeInfo( "Name", ExcelChangeAction.PropertyHasNoLimits, d => d.Name, ( d, v ) => d.Name = v ) );
            ChangeInfo.PopulateArray( changeInfos, OrderID, CreateChangeInfo( "Order", ExcelChangeAction.PropertyHasNoLimits, d => d.Order, ( d, v ) => d.Order = v ) );
            ChangeInfo.PopulateArray( changeInfos, PeriodID, CreateChangeInfo( "Period", ExcelChangeAction.PropertyHasNoLimits, d => d.Period, ( d, v ) => d.Period = v ) );
            ChangeInfo.PopulateArray( changeInfos, TrendlineTypeID, CreateChangeInfo( "TrendlineType", ExcelChangeAction.PropertyHasNoLimits, d => d.TrendlineType, ( d, v ) => d.TrendlineType = v ) );
            
            return changeInfos;
        }

        #endregion // Change Infos      
    }
}
