using System;
using System.ComponentModel;
using Infragistics.Documents.Excel.Serialization;
using Infragistics.Documents.Excel.Serialization.OpenXml.Binary;

namespace Infragistics.Documents.Excel.ConditionalFormatting
{
    /// <summary>
    /// Defines the formatting for the negative bars of a <see cref="DataBarConditionalFormat"/>.
    /// </summary>
    public class NegativeBarFormat : IChangeInfoContext, IWorkbookProvider, ISheetProvider, INotifyPropertyChanged, IRaisePropChangeEvent
    {
        #region Private Members

        /// <summary>
        /// Indexes into _ChangeInfos. They must match the positions used in CreateChangeInfos.
        /// </summary>
        private const int BarColorID = 0; 
        private const int BarColorTypeID = 1;
        private const int BarBorderColorID = 2;
        private const int BarBorderColorTypeID = 3;
        private const int NextID = 4;

        #endregion // Private Members

        #region Internal Members

        internal const DataBarNegativeBarColorType DefaultBarColorTypeValue = DataBarNegativeBarColorType.Color;
        /// <summary>
        /// The default bar colour type is Color, but the default border colour type is
        /// SameAsPositive. ShouldSerialize compares against these two values, so changing either
        /// changes what counts as non-default.
        /// </summary>
        internal const DataBarNegativeBarColorType DefaultBorderColorTypeValue = DataBarNegativeBarColorType.SameAsPositive;

        internal const string BarColorPropertyName = "BarColor"; 
        internal const string BorderColorPropertyName = "BarBorderColor";
        internal const string BarColorTypePropertyName = "BarColorType";
        internal const string BorderColorTypePropertyName = "BarBorderColorType";

        #endregion // Internal Members

        #region Member Variables

        /// <summary>
        /// Shared by all instances. Each entry pairs a property name with its getter and setter so
        /// that UpdateField can record undo and raise notifications.
        /// </summary>
        private static readonly ChangeInfo[] _ChangeInfos = CreateChangeInfos();

        private DataBarConditionalFormat _owner;
        private Action<string> _propChangeCallback;

        private DataBarNegativeBarColorType _barBorderColorType;
        private DataBarNegativeBarColorType _barColorType;
        private WorkbookColorInfo _barBorderColor;
        private WorkbookColorInfo _barColor;

        #endregion // Member Variables

        #region Constructor

		/// <summary>
		/// The callback lets the owning data bar react to each change before the PropertyChanged
		/// event is raised.
		/// </summary>
		internal NegativeBarFormat( DataBarConditionalFormat dataBar, Action<string> propChangeCallback )
        {
            _owner = dataBar;
            _propChangeCallback = propChangeCallback;

            // Colour fields start null. The resolved properties substitute defaults when the type
            // is Color.
            _barColorType = DefaultBarColorTypeValue;
            _barBorderColorType = DefaultBorderColorTypeValue;
        }

        #endregion // Constructor   
    
        #region Properties

        #region Public Properties

        #region BarBorderColorType
        /// <summary>
        /// Gets or sets a value indicating how the formatting bar border color is determined for negative values.
        /// </summary>
        /// <remarks>
        /// <p class="body">If set to <b>SameAsPositive</b> then the value of <see cref="BarBorderColor"/> is ignored and the value of <see cref="DataBarConditionalFormat.BarBorderColor"/> is used.</p>
        /// <p class="body">If set to <b>Color</b> then the value of <see cref="BarBorderColor"/> is used to formatting the border color of the data bar.</p>
        /// </remarks>
        /// <seealso cref="BarBorderColor"/>
        public DataBarNegativeBarColorType BarBorderColorType
        {
            get { return _barBorderColorType; }
            set 
            {
                // Setting the current value again is ignored, so no undo entry or notification is
                // produced.
                if ( value != _barBorderColorType )
                {
                    _ChangeInfos[ BarBorderColorTypeID ].UpdateField<NegativeBarFormat, DataBarNegativeBarColorType>( this, ref _barBorderColorType, value, false );
                }
            }
        } 
        #endregion // BarBorderColorType

        #region BarColorType
        /// <summary>
        /// Gets or sets a value indicating how the formatting bar color is determined for negative values.
        /// </summary>
        /// <remarks>
        /// <p class="body">If set to <b>SameAsPositive</b> then the value of <see cref="BarColor"/> is ignored and the value of <see cref="DataBarConditionalFormat.BarColor"/> is used.</p>
        /// <p class="body">If set to <b>Color</b> then the value of <see cref="BarColor"/> is used to format the fill color of the data bar for negative values.</p>
        /// </remarks>
        /// <seealso cref="BarColor"/>
        public DataBarNegativeBarColorType BarColorType
        {
            get { return _barColorType; }
            set 
            {
                if ( value != _barColorType )
                {
                    _ChangeInfos[ BarColorTypeID ].UpdateField<NegativeBarFormat, DataBarNegativeBarColorType>( this, ref _barColorType, value, false );
                }
            }
        } 
        #endregion // BarColorType

        #region BarBorderColor
        /// <summary>
        /// Gets or sets the color of the border of the data bar used for negative values.
        /// <see cref="BarBorderColorType"/> must be set to <b>Color</b> for the appearance to be affected.
        /// </summary>
        public WorkbookColorInfo BarBorderColor
        {
            get { return _barBorderColor; }
            set 
            {
                if ( value != _barBorderColor )
                {
                    _ChangeInfos[ BarBorderColorID ].UpdateField<NegativeBarFormat, WorkbookColorInfo>( this, ref _barBorderColor, value, false );
                }
            }
        }

        /// <summary>
        /// With SameAsPositive, the owner's resolved border colour is used. With Color, the stored
        /// colour is used, falling back to the data bar's default border colour when none is set.
        /// Any other enum value yields null.
        /// </summary>
        internal WorkbookColorInfo BarBorderColorResolved
        {
            get
            {
                WorkbookColorInfo barBorderColorResolved = null;

                switch (this.BarBorderColorType)
                {
                    case DataBarNegativeBarColorType.SameAsPositive:
                        barBorderColorResolved = _owner.BarBorderColorResolved;
                        break;
                    case DataBarNegativeBarColorType.Color:
                        barBorderColorResolved = _barBorderColor ?? DataBarConditionalFormat.DefaultBarBorderColor;
                        break;
                }

                return barBorderColorResolved;
            }
        }
		#endregion //BarBorderColor

        #region BarColor
        /// <summary>
        /// Gets or sets the color of the data bar for negative values.
        /// <see cref="BarColorType"/> must be set to <b>Color</b> for the appearance to be affected.
        /// </summary>
		public WorkbookColorInfo BarColor
        {
            get { return _barColor; }
            set 
            {
                if ( value != _barColor )
                {
                    _ChangeInfos[ BarColorID ].UpdateField<NegativeBarFormat, WorkbookColorInfo>( this, ref _barColor, value, false );
                }
            }
        }

        /// <summary>
        /// Same resolution as BarBorderColorResolved. The fallback for Color is this class's own
        /// DefaultBarColor.
        /// </summary>
        internal WorkbookColorInfo BarColorResolved
        {
            get
            {
                WorkbookColorInfo barColorResolved = null;

                switch (this.BarColorType)
                {
                    case DataBarNegativeBarColorType.SameAsPositive:
                        barColorResolved = _owner.BarColorResolved;
                        break;
                    case DataBarNegativeBarColorType.Color:
                        barColorResolved = _barColor ?? DefaultBarColor;
                        break;
                }

                return barColorResolved;
            }
        }

        internal static WorkbookColorInfo DefaultBarColor
        {
            get
            {
                return _defaultBarColor;
            }
        }

        /// <summary>
        /// Opaque colour built from the channel values 255, 0, 0 and shared by every instance.
        /// </summary>
        private static readonly WorkbookColorInfo _defaultBarColor = new WorkbookColorInfo( Utilities.ColorFromArgb( 255, 0, 0 ) );

		#endregion //BarColor

        #endregion // Public Properties

        #endregion // Properties

        #region Methods

        #region Internal Methods

        #region Clone

        /// <summary>
        /// With keepSourceFormatting, colours are converted with ToResolved against the source
        /// workbook, so they no longer depend on the source workbook's theme. Otherwise the colour
        /// objects are assigned to the copy as they are. The copy reports its changes to the target
        /// owner.
        /// </summary>
        internal NegativeBarFormat Clone( DataBarConditionalFormat targetOwner, bool keepSourceFormatting )
        {
            var format = new NegativeBarFormat( targetOwner, targetOwner.OnNegativeBarFormatPropertyChanged );

            // Fields are assigned directly rather than through the properties, so cloning records
            // no undo and raises no notifications.
            format._barBorderColor = keepSourceFormatting && _barBorderColor != null ? _barBorderColor.ToResolved( _owner.Workbook ) : _barBorderColor;
            format._barBorderColorType = _barBorderColorType;
            format._barColor = keepSourceFormatting && _barColor != null ? _barColor.ToResolved(_owner.Workbook) : _barColor;
            format._barColorType = _barColorType;

            return format;
        }

        #endregion // Clone

        #region Private/Internal Methods

        #region CreateChangeInfos

        private static ChangeInfo[] CreateChangeInfos()
        {
            // The array size 4 equals NextID and must grow whenever a property ID is added.
            ChangeInfo[] changeInfos = new ChangeInfo[ 4 ];

            ChangeInfo.PopulateArray( changeInfos, BarColorID, CreateChangeInfo<WorkbookColorInfo>( BarColorPropertyName,
                d => d.BarColor,
                ( d, v ) => { d.BarColor = v; }, null ) );
            ChangeInfo.PopulateArray( changeInfos, BarColorTypeID, CreateChangeInfo<DataBarNegativeBarColorType>( BarColorTypePropertyName,
                d => d.BarColorType,
                ( d, v ) => { d.BarColorType = v; }, null ) );
            ChangeInfo.PopulateArray( changeInfos, BarBorderColorID, CreateChangeInfo<WorkbookColorInfo>( BorderColorPropertyName,
                d => d.BarBorderColor,
                ( d, v ) => { d.BarBorderColor = v; }, null ) );
            ChangeInfo.PopulateArray( changeInfos, BarBorderColorTypeID, CreateChangeInfo<DataBarNegativeBarColorType>( BorderColorTypePropertyName,
                d => d.BarBorderColorType,
                ( d, v ) => { d.BarBorderColorType = v; }, null ) );           

            return changeInfos;
        }

        #endregion // CreateChangeInfos

        #region CreateChangeInfo

        /// <summary>
        /// Every property defaults to undoable, uses the ConditionalFormat change action, and
        /// requires FormatCells permission on the worksheet.
        /// </summary>
        private static ChangeInfo CreateChangeInfo<TValue>( string name,
            Func< NegativeBarFormat, TValue> getter,
            Action< NegativeBarFormat, TValue> setter,
            Action< NegativeBarFormat, TValue> setterCore = null,
            bool isUndoable = true,
            WorksheetPermissions permissionsRequired = WorksheetPermissions.FormatCells)
        {
            return new ChangeInfo<NegativeBarFormat, TValue>( name,
                ExcelChangeAction.ConditionalFormat,
                getter, setter, setterCore, isUndoable, permissionsRequired );
        }

        #endregion // CreateChangeInfo

        #region RaisePropertyChangedNotification

        /// <summary>
        /// The owner callback runs before the public PropertyChanged event, so listeners see the
        /// owner already updated.
        /// </summary>
        private void RaisePropertyChangedNotification( string propName )
        {
            if ( _propChangeCallback != null )
                _propChangeCallback( propName );

            if ( PropertyChanged != null )
                PropertyChanged( this, new PropertyChangedEventArgs( propName ) );
        }

        #endregion // RaisePropertyChangedNotification

        #endregion // Private/Internal Methods

        #region Public Methods

        #region ShouldSerialize

        /// <summary>
        /// Indicates if any values have been set.
        /// </summary>
        /// <returns>true if any member variables are not default; otherwise false.</returns>
        internal bool ShouldSerialize()
        {
            // An explicitly set colour counts as non-default even when the type would ignore it.
            return _barColorType != DefaultBarColorTypeValue ||
                   _barBorderColorType != DefaultBorderColorTypeValue ||
                   _barColor != null ||
                   _barBorderColor != null;
        }

        #endregion // ShouldSerialize

        #endregion // Public Methods

        #endregion // Internal Methods

        #endregion // Methods 

        #region IChangeInfoContext Members

        object IChangeInfoContext.Source
        {
            get { return this; }
        }

        #endregion

        #region IWorkbookProvider Members

        Workbook IWorkbookProvider.Workbook
        {
            get { return _owner.Workbook; }
        }

        #endregion

        #region ISheetProvider Members

        Sheet ISheetProvider.Sheet
        {
            get { return _owner.Worksheet; }
        }

        #endregion

        #region INotifyPropertyChanged Members

        /// <summary>
        /// Property change event fired when a property is changed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region IRaisePropChangeEvent Members

        void IRaisePropChangeEvent.RaisePropertyChanged( string property )
        {
            RaisePropertyChangedNotification( property ); 
        }

        #endregion
    }
}
