/*
 * Holds the layout, text and fill settings of a chart legend and decides which entries it shows.
 * Each setter skips unchanged values and passes the field and its ID to SetProperty or
 * SetEnumProperty. The IDs index a static table of getters and setters built by CreateChangeInfos.
 * Fills and the border are attached to the legend when assigned and detached when replaced. The
 * default font and the legend entry collection are created on first read, and the Resolved members
 * and GetResolvedLegendEntries supply fallbacks for drawing and for deciding what to write.
 */
using System;
using Infragistics.Documents.Excel.Serialization;
using Infragistics.Documents.Excel.Serialization.OpenXml.Charts;
using Infragistics.Documents.Excel.Charts;
using System.Collections.Generic;
using Infragistics.Documents.Excel.Serialization.OpenXml;

namespace Infragistics.Documents.Excel.Charts
{
    #region Legend

    /// <summary>
    /// Represents the legend that is displayed near the chart.
    /// </summary>
    public class Legend : ChartObject
    {
        #region Member Variables

        /// <summary>
        /// The IDs are consecutive indexes into _ChangeInfos, one per property. NextID, 11 here,
        /// sets the table size, so a new property needs an ID before NextID and a table entry.
        /// </summary>
        private const int BorderID = 0;
        private const int DefaultFontFillID = BorderID + 1;
        private const int FillID = DefaultFontFillID + 1;
        private const int HeightID = FillID + 1;
        private const int LeftID = HeightID + 1;
        private const int OverlayID = LeftID + 1;
        private const int PositionID = OverlayID + 1;
        private const int RotationID = PositionID + 1;
        private const int TextDirectionID = RotationID + 1;
        private const int TopID = TextDirectionID + 1;
        private const int WidthID = TopID + 1;
        private const int NextID = WidthID + 1;

        private static readonly ChangeInfo[] _ChangeInfos = CreateChangeInfos();

        private ChartBorder _border;
        /// <summary>
        /// Stays null until DefaultFont or CreateFont runs with a workbook available. After that it
        /// is reused for the life of the legend.
        /// </summary>
        private WorkbookFontProxy _defaultFont;
        private ChartFillBase _defaultFontFill;
        /// <summary>
        /// Fallback font merged under _defaultFont in DefaultFontResolved, created once a workbook
        /// is present.
        /// </summary>
        private WorkbookFontProxy _defaultFontUltimateDefaults;
        private ChartFillBase _fill;
        private double _height;
        private double _left;
        /// <summary>
        /// Created on first read of LegendEntries, not in the constructor.
        /// </summary>
        private LegendEntries _legendEntries;
        private bool _overlay;
        /// <summary>
        /// Position starts at LegendPosition.Default. The other value fields start at their type
        /// defaults, so Height, Width, Left, Top and Rotation begin at zero and Overlay at false.
        /// </summary>
        private LegendPosition _position = LegendPosition.Default;
        private double _rotation;
        private TextDirection _textDirection;
        private double _top;
        private double _width;


        #endregion // Member Variables

        #region Constructor
        /// <summary>
        /// Creates a new instance of the <see cref="Legend"/> class.
        /// </summary>
        public Legend()
            : base( null )
        {
        }
        #endregion // Constructor

        #region Base class overrides

        /// <summary>
        /// Returns the table entry for a property ID. Indexes outside 0 to NextID-1 throw from the
        /// array access.
        /// </summary>
        internal override ChangeInfo GetChangeInfo( int index )
        {
            return _ChangeInfos[ index ];
        }
        

        #endregion // Base class overrides

        #region Public Properties

        #region Border
        /// <summary>
        /// Gets/sets a value indicating the border for the legend.
        /// </summary>
        public ChartBorder Border
        {
            get { return this._border; }
            set
            {
                // An equal instance is ignored. Otherwise the new border's owner is checked and
                // the border is attached to this legend, the old border is detached with a null
                // owner, and only then does SetProperty change the field.
                if ( value != this._border )
                {
                    if ( null != value )
                    {
                        // If VerifyOwner throws, neither border has been attached or detached yet.
                        ChartObject.VerifyOwner( value.Owner, this.Owner );
                        value.Initialize( this );
                    }

                    if ( null != this._border )
                    {
                        this._border.Initialize( null );
                    }

                    this.SetProperty<Legend, ChartBorder>( this, BorderID, ref this._border, value, null );
                }
            }
        }
        #endregion //Border

        #region DefaultFont

        /// <summary>
        /// Retrieves the font used by default for the element.
        /// </summary>
        /// <remarks>
        /// <p class="note"><b>Note:</b> Do not change the values on the <see cref="IWorkbookFont"/> returned
        /// from this property as this information is read only. If you need the resolved
        /// values, use <see cref="Utilities.GetMergedWorkbookFont(ChartObject)"/>.</p>
        /// </remarks>
        public IWorkbookFont DefaultFont
        {
            get
            {
                // CreateFont is given this legend's own workbook, so a legend not yet in a
                // workbook returns null here. Once the font is created, the same object is
                // returned on every read.
                this.CreateFont(this.Workbook);

                return this._defaultFont;
            }
        }

        internal override WorkbookFontProxy CreateFont(Workbook wb)
        {
            // A created font is cached and returned even if a different workbook is passed later.
            if (this._defaultFont != null)
                return this._defaultFont;

            // The legend's own workbook wins over the argument. The argument only matters for a
            // legend that has no workbook of its own.
            Workbook the_wb = this.Workbook != null ? this.Workbook : wb;

            if (the_wb == null)
                return null;

            // Built with true as the second GetWorkbookFont argument, while DefaultFontResolved
            // builds its fallback with false.
            this._defaultFont = this.GetWorkbookFont(the_wb, true);
            return this._defaultFont;
        }

        internal IWorkbookFont DefaultFontResolved
        {
            get
            {
                Workbook wb = this.Workbook;

                // The fallback font is made once, only when a workbook exists, and its Height is
                // set to 180 right after creation.
                if (wb != null && this._defaultFontUltimateDefaults == null)
                {
                    this._defaultFontUltimateDefaults = this.GetWorkbookFont(wb, false);
                    this._defaultFontUltimateDefaults.Height = 180;
                }

                // The legend's own font comes first and the fallback second. Either can be null:
                // the first when no font was created, the second when there is no workbook.
                IWorkbookFont[] fonts = new IWorkbookFont[] { this._defaultFont, this._defaultFontUltimateDefaults };

                return Utilities.MergeWorkbookFont(fonts, wb);
            }
        }
        #endregion // DefaultFont

        #region DefaultFontFill

        /// <summary>
        /// Gets/sets the fill properties of the default font.
        /// </summary>
        public ChartFillBase DefaultFontFill
        {
            get { return this._defaultFontFill; }
            set
            {
                // Follows the same attach-and-detach order as Border. A non-null value here makes
                // ShouldSerializeFont return true even if the font itself was never created.
                if ( value != this._defaultFontFill )
                {
                    if ( null != value )
                    {
                        ChartObject.VerifyOwner( value.Owner, this.Owner );
                        value.Initialize( this );
                    }

                    if ( null != this._defaultFontFill )
                    {
                        this._defaultFontFill.Initialize( null );
                    }

                    this.SetProperty<Legend, ChartFillBase>( this, DefaultFontFillID, ref this._defaultFontFill, value, null );
                }
            }
        }
        #endregion //DefaultFontFill
        #region Fill

        /// <summary>
        /// Gets/sets the fill properties of the background.
        /// </summary>
        public ChartFillBase Fill
        {
            get { return this._fill; }
            set
            {
                if (value != this._fill)
                {
                    if (null != value)
                    {
                        ChartObject.VerifyOwner(value.Owner, this.Owner);
                        value.Initialize(this);
                    }

                    if (null != this._fill)
                    {
                        this._fill.Initialize(null);
                    }

                    this.SetProperty<Legend, ChartFillBase>(this, FillID, ref this._fill, value, null);
                }
            }
        }

        /// <summary>
        /// When no background fill was set, this returns the chart's shared EmptyFill, or a new
        /// ChartEmptyFill when the legend has no chart. So an unset legend background resolves to
        /// no fill, while error bars resolve to a dark solid fill.
        /// </summary>
        internal ChartFillBase FillResolved
        {
            get
            {
                if (null != this._fill)
                    return this._fill;

                WorksheetChart chart = this.Chart;

                if (chart == null)
                    return new ChartEmptyFill();

                return chart.EmptyFill;
            }
        }
        #endregion //Fill

        #region Height
        /// <summary>
        /// Gets/sets the height of the legend.
        /// </summary>
        public double Height
        {
            get { return this._height; }
            set
            {
                if ( value != this._height )
                {
                    // The checker delegate passed to SetProperty rejects negative heights with
                    // ArgumentOutOfRangeException. Zero is allowed.
                    this.SetProperty<Legend, double>( this, HeightID, ref this._height, value,
                        // Checker Method
                        delegate( double v )
                        {
                            if ( v < 0 )
                            {
                                throw new ArgumentOutOfRangeException(  );
                            }
                        } );
                }
            }
        }
        #endregion //Height

        #region Left
        /// <summary>
        /// Gets/sets the left margin of the legend.
        /// </summary>
        public double Left
        {
            get { return this._left; }
            set
            {
                if ( value != this._left )
                {
                    // Left, Top and Rotation pass no checker, so any double, negatives included,
                    // is accepted by these setters.
                    this.SetProperty<Legend, double>( this, LeftID, ref this._left, value, null );
                }
            }
        }
        #endregion //Left

        #region LegendEntries
        /// <summary>
        /// Gets the collection of  <see cref="LegendEntry"/> in this object.
        /// </summary>
        public LegendEntries LegendEntries
        {
            get
            {
                // Created on first access with this legend as owner. Later reads return the same
                // instance.
                if ( null == this._legendEntries )
                    this._legendEntries = new LegendEntries( this );

                return this._legendEntries;
            }
        }
        #endregion //LegendEntries

        #region Overlay

        /// <summary>
        /// Gets/sets a value indicating whether the legend overlaps the chart or not.
        /// </summary>
        public bool Overlay
        {
            get { return this._overlay; }
            set
            {
                if ( value != this._overlay )
                {
                    this.SetProperty<Legend, bool>( this, OverlayID, ref this._overlay, value, null );
                }
            }
        }
        #endregion //Overlay

        #region Position
        /// <summary>
        /// Gets/sets a value indicating the position of the legend.
        /// </summary>
        public LegendPosition Position
        {
            get { return this._position; }
            set
            {
                if ( value != this._position )
                {
                    this.SetEnumProperty( this, PositionID, ref this._position, value );
                }
            }
        }
        #endregion //Position

        #region Rotation
        /// <summary>
        /// Gets/sets the rotation angle of the legend.
        /// </summary>
        public double Rotation
        {
            get { return this._rotation; }
            set
            {
                if ( value != this._rotation )
                {
                    this.SetProperty<Legend, double>( this, RotationID, ref this._rotation, value, null );
                }
            }
        }
        #endregion //Rotation

        #region TextDirection
        /// <summary>
        /// Gets/sets the default direction of text present in the legend.
        /// </summary>
        public TextDirection TextDirection
        {
            get { return this._textDirection; }
            set
            {
                if ( value != this._textDirection )
                {
                    this.SetEnumProperty( this, TextDirectionID, ref this._textDirection, value );
                }
            }
        }
        #endregion //TextDirection

        #region Top

        /// <summary>
        /// Gets/sets the top margin of the legend.
        /// </summary>
        public double Top
        {
            get { return this._top; }
            set
            {
                if (value != this._top)
                {
                    this.SetProperty<Legend, double>(this, TopID, ref this._top, value, null);
                }
            }
        } 
        #endregion //Top
        #region Width
        /// <summary>
        /// Gets/sets the width of the legend.
        /// </summary>
        public double Width
        {
            get { return this._width; }
            set
            {
                if ( value != this._width )
                {
                    // Same rule as Height: negative widths throw from the checker, and zero is
                    // allowed.
                    this.SetProperty<Legend, double>( this, WidthID, ref this._width, value,
                        // Checker Method
                        delegate( double v )
                        {
                            if ( v < 0 )
                            {
                                throw new ArgumentOutOfRangeException(  );
                            }
                        } );
                }
            }
        }
        #endregion //Width

        #endregion // Public Properties

        #region Internal Methods

        #region GetResolvedLegendEntries

        /// <summary>
        /// Returns an ordered list of all the legend entries in this legend that should be visible 
        /// at the point in time that this method is called. Simple Charts that contain one 
        /// <see cref="Series"/> and hide all points such that in essence there are no actual Series will still 
        /// produce one <see cref="ILegendEntry"/> that represents that Series.
        /// </summary>
        /// <returns>An ordered list of legend entries in this collection that are effectively visible</returns>
        internal System.Collections.Generic.IList<ILegendEntry> GetResolvedLegendEntries()
        {
            // Works in two modes: the legend's own entries, or one entry per data point of the
            // only series. Point mode is chosen only when the chart has exactly one series and at
            // least one of its points has a Fill or Border set. For example, one series of four
            // points where point 2 has a Fill gives four point entries with indexes 0 to 3. The
            // same chart with a second series uses the legend entries instead.
            WorksheetChart chart = this.Chart;
            Series onlySeries = null;
            bool useLegendEntries = true;
            if (chart != null && chart.SeriesCollection.Count == 1)
            {
                bool foundMatch = false;
                onlySeries = chart.SeriesCollection[0];
                // The scan stops at the first point with a Fill or Border. A legend with no chart,
                // or a chart with zero or several series, skips the scan and keeps
                // useLegendEntries true.
                foreach (DataPoint point in onlySeries.DataPointCollection)
                {
                    if (point.Fill != null || point.Border != null)
                    {
                        foundMatch = true;
                        break;
                    }
                }

                if (foundMatch)
                {
                    // A single series chart with overridden legend points isn't compatable with a real legend, whereas
                    // multiple series charts are.
                    useLegendEntries = false;
                }
            }

            // A new list is built on every call, so the result reflects the state at the time of
            // the call.
            List<ILegendEntry> entries = new List<ILegendEntry>();
            if (useLegendEntries)
            {
                LegendEntries legendEntriesAll = this.LegendEntries;
                for (int i = 0; i < legendEntriesAll.Count; i++)
                {
                    LegendEntry legendEntry = legendEntriesAll[i];

                    // Deleted entries are skipped. The result can be shorter than
                    // LegendEntries.Count but keeps collection order.
                    if (legendEntry.IsDeleted)
                        continue;

                    ILegendEntry entry = LegendEntryProxy.Create(legendEntry);
                    entries.Add(entry);
                }
            }
            else
            {
                // onlySeries is set whenever this branch runs, because useLegendEntries only
                // becomes false inside the single-series block. Every point is included with no
                // deleted check, and its position i is passed to the proxy.
                for (int i = 0; i < onlySeries.DataPointCollection.Count; i++)
                {
                    DataPoint point = onlySeries.DataPointCollection[i];
                    ILegendEntry entry = LegendEntryProxy.Create(point, i);
                    entries.Add(entry);
                }
            }

            return entries;
        }
        #endregion //GetResolvedLegendEntries

        /// <summary>
        /// Reports whether the legend's font has anything to write. That is true when a font fill
        /// is set, or when the font has been created and its own ShouldSerialize says so.
        /// </summary>
        internal bool ShouldSerializeFont()
        {
            if (this._defaultFontFill != null)
                return true;

            // The field is read directly rather than through DefaultFont, so this check never
            // creates the font. A font that was never created counts as nothing to write.
            if (this._defaultFont != null && this._defaultFont.ShouldSerialize())
                return true;

            return false;
        }       
        #endregion //Internal Methods

        #region Utility
        #region ChangeInfo implementation

        private static ChangeInfo CreateChangeInfo<TValue>( string name, ExcelChangeAction changeType, Func<Legend, TValue> getter,
            Action<Legend, TValue> setter, Action<Legend, TValue> setterCore = null, bool isUndoable = true,
            WorksheetPermissions permissionsRequired = WorksheetPermissions.FormatCells )
        {
            // The trailing false sits in the isTransactional slot of the ChangeInfo constructor,
            // as TrendlineCollection's wrapper shows, so these changes are non-transactional.
            // Permissions default to FormatCells and undoable to true.
            return new ChangeInfo<Legend, TValue>( name, changeType, getter, setter, setterCore, isUndoable,
                permissionsRequired, false );
        }

        private static ChangeInfo[] CreateChangeInfos()
        {
            // Each PopulateArray call takes an ID as the slot, so the table is complete only if
            // every ID from zero to WidthID gets an entry below.
            ChangeInfo[] infos = new ChangeInfo[NextID];

            // The setters assign through the public properties. Replaying a Border or fill value
            // reruns the owner check and the attach-and-detach steps, and replayed Height and
            // Width values are checked for negatives again.
            ChangeInfo.PopulateArray( infos, BorderID, CreateChangeInfo( "Border", ExcelChangeAction.ChartModify,
                // Getter
                delegate( Legend d )
                {
                    return d.Border;
                },
                // Setter
                delegate( Legend d, ChartBorder v )
                {
                    d.Border = v;
                },
                // Setter core
                null ) );

            ChangeInfo.PopulateArray( infos, DefaultFontFillID, CreateChangeInfo( "DefaultFontFill", ExcelChangeAction.ChartModify,
                // Getter
                delegate( Legend d )
                {
                    return d.DefaultFontFill;
                },
                // Setter
                delegate( Legend d, ChartFillBase v )
                {
                    d.DefaultFontFill = v;
                },
                // Setter core
                null ) );

            ChangeInfo.PopulateArray( infos, FillID, CreateChangeInfo( "Fill", ExcelChangeAction.ChartModify,
                // Getter
                delegate( Legend d )
                {
                    return d.Fill;
                },
                // Setter
                delegate( Legend d, ChartFillBase v )
                {
                    d.Fill = v;
                },
                // Setter core
                null ) );

            ChangeInfo.PopulateArray( infos, HeightID, CreateChangeInfo( "Height", ExcelChangeAction.ChartModify,
                // Getter
                delegate( Legend d )
                {
                    return d.Height;
                },
                // Setter
                delegate( Legend d, double v )
                {
                    d.Height = v;
                },
                // Setter core
                null ) );

            ChangeInfo.PopulateArray( infos, LeftID, CreateChangeInfo( "Left", ExcelChangeAction.ChartModify,
                // Getter
                delegate( Legend d )
                {
                    return d.Left;
                },
                // Setter
                delegate( Legend d, double v )
                {
                    d.Left = v;
                },
                // Setter core
                null ) );

            ChangeInfo.PopulateArray( infos, OverlayID, CreateChangeInfo( "Overlay", ExcelChangeAction.ChartModify,
                // Getter
                delegate( Legend d )
                {
                    return d.Overlay;
                },
                // Setter
                delegate( Legend d, bool v )
                {
                    d.Overlay = v;
                },
                // Setter core
                null ) );

            // The Position and TextDirection entries go through properties that call
            // SetEnumProperty rather than SetProperty.
            ChangeInfo.PopulateArray( infos, PositionID, CreateChangeInfo( "Position", ExcelChangeAction.ChartModify,
                // Getter
                delegate( Legend d )
                {
                    return d.Position;
                },
                // Setter
                delegate( Legend d, LegendPosition v )
                {
                    d.Position = v;
                },
                // Setter core
                null ) );

            ChangeInfo.PopulateArray( infos, RotationID, CreateChangeInfo( "Rotation", ExcelChangeAction.ChartModify,
                // Getter
                delegate( Legend d )
                {
                    return d.Rotation;
                },
                // Setter
                delegate( Legend d, double v )
                {
                    d.Rotation = v;
                },
                // Setter core
                null ) );

            ChangeInfo.PopulateArray( infos, TextDirectionID, CreateChangeInfo( "TextDirection", ExcelChangeAction.ChartModify,
                // Getter
                delegate( Legend d )
                {
                    return d.TextDirection;
                },
                // Setter
                delegate( Legend d, TextDirection v )
                {
                    d.TextDirection = v;
                },
                // Setter core
                null ) );
            ChangeInfo.PopulateArray(infos, TopID, CreateChangeInfo("Top", ExcelChangeAction.ChartModify,
                // Getter
                delegate(Legend d)
                {
                    return d.Top;
                },
                // Setter
                delegate(Legend d, double v)
                {
                    d.Top = v;
                },
                // Setter core
                null));

            ChangeInfo.PopulateArray( infos, WidthID, CreateChangeInfo( "Width", ExcelChangeAction.ChartModify,
                // Getter
                delegate( Legend d )
                {
                    return d.Width;
                },
                // Setter
                delegate( Legend d, double v )
                {
                    d.Width = v;
                },
                // Setter core
                null ) );            

            return infos;
        }

        #endregion // ChangeInfo implementation
        #endregion // Utility
    }
    #endregion // Legend
}
