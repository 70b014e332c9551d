using System;
using System.Collections.Generic;

using Infragistics.Documents.Excel.Serialization;
using Infragistics.Documents.Excel.Serialization.OpenXml.Charts;
using Infragistics.Documents.Excel.Serialization.OpenXml;


namespace Infragistics.Documents.Excel.Charts
{

    #region ChartFillBase Class

    /// <summary>
    /// Represents fill properties, such as fill color, gradient and transparency.
    /// </summary>
    public abstract class ChartFillBase : ChartObject
    {
        #region Constructor
        internal ChartFillBase(IChartObject owner)
            : base(owner)
        {

        }    
        #endregion
    }

    #endregion //ChartFillBase Class

    #region ChartSolidFill

    /// <summary>
    /// Represents the color used to fill an object.
    /// </summary>
    public class ChartSolidFill : ChartFillBase
    {
        private WorkbookColorInfo _color;

        /// <summary>
        /// Initializes a new instance of the <see cref="ChartSolidFill"/> class.
        /// </summary>
        /// <param name="color">Color to be used to fill the object.</param>
        public ChartSolidFill(WorkbookColorInfo color):base(null)
        {
            this._color = color;
        }


        /// <summary>
        /// Creates a new <see cref="ChartSolidFill"/> instance.
        /// </summary>
        /// <param name="themeColorType">Theme color from which the new object should be based.</param>
        /// <param name="alpha">Gets or sets the alpha value to be applied to the theme color.</param>
        /// <param name="lumMod">Gets or sets the lumMod value to be applied to the theme color.</param>
        /// <param name="lumOff">Gets or sets the lumOff value to be applied to the color.</param>
        /// <returns>A new <see cref="ChartSolidFill"/> instance based on the specified theme color.</returns>
        internal static ChartSolidFill Create(WorkbookThemeColorType themeColorType, double? alpha = null, double? lumMod = null, double? lumOff = null)
        {
            WorkbookColorTransform transform = null;

            // A transform is created only when alpha, lumMod or lumOff is given.
            if (alpha.HasValue || lumMod.HasValue || lumOff.HasValue)
            {
                transform = new WorkbookColorTransform(alpha, lumMod, lumOff);
            }

            WorkbookColorInfo info = new WorkbookColorInfo(themeColorType, transform);

            return new ChartSolidFill(info);
        }

        #region Public Properties

        #region Color

        /// <summary>
        /// Gets the the <see cref="WorkbookColorInfo"/> used to fill the object.
        /// </summary>
        public WorkbookColorInfo Color
        {
            get { return this._color; }
        }

        #endregion // Color
        #endregion //Public Properties
    }
    #endregion // ChartSolidFill

    #region ChartGradientFill

    /// <summary>
    /// Represents a gradient fill.
    /// </summary>
    public class ChartGradientFill : ChartFillBase
    {
        private List<GradientStop> _stops;
        private GradientType _gradientType;
        private double _angle;

        /// <summary>
        /// Initializes a new instance of the <see cref="ChartGradientFill"/> class with the specified
        /// gradient type, stops, and angle.
        /// </summary>
        /// <param name="gradientType">The type of gradient.</param>
        /// <param name="stops">The gradient stops. The collection cannot be empty.</param>
        /// <param name="angle">The angle for linear gradients. Does not currently apply to other types of gradients.</param>
        /// <exception cref="System.ArgumentNullException">The value of <paramref name="stops"/> is <i>null</i>.</exception>
        /// <exception cref="System.Exception">
        /// The value of <paramref name="stops"/> resulted in an empty collection.
        /// </exception>
        public ChartGradientFill(GradientType gradientType, System.Collections.Generic.IEnumerable<GradientStop> stops, double angle=0):base(null)
        {
            // A null stops argument raises ArgumentNullException here. InitializeStops separately
            // rejects an empty sequence with its own exception.
            if(stops == null)
                throw new ArgumentNullException("stops");

            this._gradientType = gradientType;
            this._angle = angle;
            this.InitializeStops(stops);
        }

        /// <summary>
        /// The angle for linear gradients.
        /// </summary>
        /// <remarks>
        /// <para class="note">Note: The angle applies to linear gradients and does not currently apply to other types of gradients.</para>
        /// </remarks>
        public double Angle
        {
            get { return this._angle; }
        }

        /// <summary>
        /// The gradient type.
        /// </summary>
        public GradientType GradientType
        {
            get { return this._gradientType; }
        }

        /// <summary>
        /// Gets the stops used by the gradient.
        /// </summary>
        public System.Collections.Generic.IEnumerable<GradientStop> GetStops()
        {
            // Returns a copy, so callers cannot reorder or change the stops held by this fill.
            return this._stops.ToArray();
        }

        private void InitializeStops(System.Collections.Generic.IEnumerable<GradientStop> stops)
        {
            // The stops are copied into a private list, so later changes to the caller's sequence
            // have no effect on this fill.
            this._stops = stops == null ? null : new System.Collections.Generic.List<GradientStop>(stops);

            if (this._stops == null || this._stops.Count < 1)
            {
                throw new Exception(Infragistics.Documents.Core.Utilities.GetString("LE_ChartGradientFill_EmptyStops"));
            }

            // Stops are kept in ascending Position order. For example, stops given at 0.8, 0.2 and
            // 0.5 are stored as 0.2, 0.5 and 0.8. A merge sort is used, so stops at equal
            // positions keep their input order.
            Infragistics.Documents.Core.Utilities.SortMergeGeneric(this._stops, new GradientStop.SortComparer());
        }
    }
    #endregion // ChartGradientFillAppearance

    #region GradientStop Class
    /// <summary>
    /// Represents a color used on a position within a gradient.
    /// </summary>
    public class GradientStop
    {
        #region Memebers

        private WorkbookColorInfo _color;
        private float _position;

        #endregion //Memebers

        #region Constructor

        /// <summary>
        /// Creates and initializes a new instance of GradientStop.
        /// </summary>
        /// <param name="color">Color of the stop.</param>
        /// <param name="position">Position of the gradient where the color should be.</param>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="position"/> is not between 0 and 1, inclusive.</exception> 		
        public GradientStop(WorkbookColorInfo color, float position)
        {
            GradientStop.ValidatePosition(position);

            this._color = color;
            this._position = position;
        }
        #endregion //Constructor

        #region Public Methods

        #region Color

        ///<summary>
        /// The <see cref="WorkbookColorInfo"/> of this stop.
        ///</summary>
        public WorkbookColorInfo Color
        {
            get { return this._color; }
        }
        #endregion //Color

        #region Position
        ///<summary>
        /// Position of the stop in the gradient.
        ///</summary>
        public float Position
        {
            get { return this._position; }
        }	
        #endregion //Position
        #endregion //Public Methods

        #region Utility

        internal static void ValidatePosition(float value, string paramName=null)
        {
            // Accepts the range 0 to 1, inclusive at both ends. A NaN value passes this check,
            // because every comparison with NaN is false.
            if (value < 0 || value > 1)
            {
                string message = Utilities.GetString("LE_GradientStop_InvalidPosition");
                throw new ArgumentOutOfRangeException(paramName, message);
            }
        }

        internal class SortComparer : System.Collections.Generic.IComparer<GradientStop>
        {
            #region IComparer<GradientStop> Members

            int System.Collections.Generic.IComparer<GradientStop>.Compare(GradientStop x, GradientStop y)
            {
                // A null on either side compares as equal rather than throwing.
                if (x == null || y == null)
                    return 0;

                return x.Position.CompareTo(y.Position);
            }

            #endregion //IComparer<GradientStop> Members
        }
        #endregion //Utility
    }
    #endregion //GradientStop Class

    #region ChartEmptyFill
    /// <summary>
    /// Represents an empty fill.
    /// </summary>
    public class ChartEmptyFill : ChartFillBase
    {
        /// <summary>
        /// Creates an empty fill.
        /// </summary>
        public ChartEmptyFill()
            : base(null)
        {
        }

    }
    #endregion //ChartEmptyFill
}
