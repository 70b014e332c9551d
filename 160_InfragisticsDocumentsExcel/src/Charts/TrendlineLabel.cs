/*
 * Adds two on/off display options, the trendline equation and the R-squared value, on top of the
 * chart label base class. Each setter passes a real change to SetProperty with a numeric ID.
 * GetChangeInfo maps that ID to a change record: IDs below 17 go to the base class, and 17 and up
 * index a two-slot static table. CreateChangeInfos builds that table once, and each record pairs a
 * property name with getter and setter lambdas that call back into the public properties.
 */
using System;
using Infragistics.Documents.Excel.Charts;

namespace Infragistics.Documents.Excel.Charts
{
	/// <summary>
	/// Encapsulates the label for a trendline on an <see cref="T:Infragistics.Documents.Excel.Charts.Chart" />.
	/// </summary>
	public class TrendlineLabel : ChartLabelBase
    {
        #region Constants

        /// <summary>
        /// IDs start at 17 so they sit after every ID the base class answers for; GetChangeInfo
        /// depends on that split.
        /// </summary>
        private const int
        DisplayEquationID = 17,
        DisplayRSquaredID = DisplayEquationID + 1;

        /// <summary>
        /// One past the last ID here, so 19; CreateChangeInfos also uses it to size the local
        /// table.
        /// </summary>
        internal const int NextTrendlineLabelID = DisplayRSquaredID + 1;

        #endregion Constants
        
		#region Member Variables

        /// <summary>
        /// Filled once per type by a static initializer; CreateChangeInfos reads only constants, so
        /// it does not depend on the order of field initialization.
        /// </summary>
        private static readonly ChangeInfo[] _ChangeInfos = CreateChangeInfos();

        private bool _displayEquation;
        private bool _displayRSquared;

        #endregion Member Variables
        
		#region Constructor

        /// <summary>
        /// Initializes a new instance of <see cref="TrendlineLabel"/>.
        /// </summary>
        public TrendlineLabel()
            : base( null )
        {
        }  

		#endregion // Constructor

        #region Properties

        #region Public

        #region DisplayEquation

        /// <summary>
		/// Gets or sets whether to display the equation for the trendline.
		/// </summary>
		/// <value>When true the equation is displayed for the trendline.</value>
		public bool DisplayEquation
        {
            get { return this._displayEquation; }
            set
            {
                // An equal value returns early, so SetProperty is reached only when the value
                // really changes.
                if (value != this._displayEquation)
                    this.SetProperty(this, DisplayEquationID, ref this._displayEquation, value);
            }
        }

        #endregion DisplayEquation

        #region DisplayRSquared

        /// <summary>
		/// Gets or sets whether to display the R-Squared for the trendline.
		/// </summary>
		/// <value>When true the R-Squared is displayed for the trendline.</value>
		public bool DisplayRSquared
        {
            get { return this._displayRSquared; }
            set
            {
                // Same guard as DisplayEquation, keyed to ID 18.
                if (value != this._displayRSquared)
                    this.SetProperty(this, DisplayRSquaredID, ref this._displayRSquared, value);
            }
        }

        #endregion DisplayRSquared
        #endregion Public

        #endregion Properties
        #region Change Infos

        internal override ChangeInfo GetChangeInfo( int index )
        {
            if ( index < DisplayEquationID )
                return base.GetChangeInfo( index );
            // Shifts the ID into the local table, so DisplayRSquaredID 18 minus 17 gives slot 1.
            return _ChangeInfos[ index - DisplayEquationID ];
        }

        private static ChangeInfo CreateChangeInfo<TValue>( string name, ExcelChangeAction changeType, Func<TrendlineLabel, TValue> getter, Action<TrendlineLabel, TValue> setter, Action<TrendlineLabel, TValue> setterCore = null, bool isUndoable = true, WorksheetPermissions permissionsRequired = WorksheetPermissions.FormatCells )
        {
            return new ChangeInfo<TrendlineLabel, TValue>( name, changeType, getter, setter, setterCore, isUndoable, permissionsRequired );
        }

        private static ChangeInfo[] CreateChangeInfos()
        {
            const int Start = DisplayEquationID;
            // The size is 19 minus 17, two slots, one for each property declared here.
            var changeInfos = new ChangeInfo[ NextTrendlineLabelID - Start ];

            ChangeInfo.PopulateArray( changeInfos, DisplayEquationID - Start, CreateChangeInfo( "DisplayEquation", ExcelChangeAction.PropertyHasNoLimits, d => d.DisplayEquation, ( d, v ) => d.DisplayEquation = v ) );
            ChangeInfo.PopulateArray( changeInfos, DisplayRSquaredID - Start, CreateChangeInfo( "DisplayRSquared", ExcelChangeAction.PropertyHasNoLimits, d => d.DisplayRSquared, ( d, v ) => d.DisplayRSquared = v ) );
            
            return changeInfos;
        }

        #endregion // Change Infos
    }
}
