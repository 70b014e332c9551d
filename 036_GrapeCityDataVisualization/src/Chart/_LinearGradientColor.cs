/*
 * Defines immutable linear and radial gradient colors for the chart. Each constructor rejects an
 * empty or out-of-order list of color stops by throwing a RuntimeError. The radial constructor can
 * also append a transparent stop. Each equalsWith compares the gradient geometry and then
 * delegates the stop lists to the shared color-stop array comparer. Linear gradients can be built
 * from explicit coordinates, from an angle via _GradientColorUtility, or by cloning an existing
 * one with new stops.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.TypeScript;
using GrapeCity.DataVisualization.Options;
namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// All properties have private setters and are assigned only in the constructor, so an instance
    /// never changes after construction.
    /// </summary>
    public class _LinearGradientColor : ILinearGradientColor
    {
        private ColorType _Type;

        /// <summary>
        /// Converts an angle into gradient endpoints using entries 0, 1, 3 and 4 of the array
        /// returned by _degree2position, always in ObjectBoundingBox units, and keeps the angle on
        /// the result.
        /// </summary>
        public static ILinearGradientColor _fromDegree(double degree, List<IColorStop> colorStops)
        {
            var di = _GradientColorUtility._degree2position(degree);
            return new _LinearGradientColor(GradientUnits.ObjectBoundingBox, di.get(0), di.get(1), di.get(3), di.get(4), colorStops, degree);
        }
        /// <summary>
        /// Copies units, both endpoints and the degree from the given color and swaps in new stops;
        /// the new stops pass through the same ordering and non-empty checks as any other
        /// construction.
        /// </summary>
        public static _LinearGradientColor _cloneWithColorStops(_LinearGradientColor color, List<IColorStop> colorStops)
        {
            return new _LinearGradientColor(color.gradientUnits, color.x1, color.y1, color.x2, color.y2, colorStops, color.degree);
        }

        public ColorType type
        {
            get
            {
                return this._Type;
            }
        }

        /// <summary>
        /// Holds NaN unless a degree was passed in, as _fromDegree and _cloneWithColorStops do.
        /// </summary>
        private double _Degree;
        public double degree
        {
            get
            {
                return this._Degree;
            }
            private set
            {
                this._Degree = value;
            }
        }

        /// <summary>
        /// Passed through unchanged from the caller or fixed to ObjectBoundingBox by _fromDegree;
        /// equalsWith requires it to match.
        /// </summary>
        private GradientUnits _GradientUnits;
        public GradientUnits gradientUnits
        {
            get
            {
                return this._GradientUnits;
            }
            private set
            {
                this._GradientUnits = value;
            }
        }

        /// <summary>
        /// The four endpoint coordinates are stored exactly as given; how they are read depends on
        /// gradientUnits.
        /// </summary>
        private double _X1;
        public double x1
        {
            get
            {
                return this._X1;
            }
            private set
            {
                this._X1 = value;
            }
        }

        private double _Y1;
        public double y1
        {
            get
            {
                return this._Y1;
            }
            private set
            {
                this._Y1 = value;
            }
        }

        private double _X2;
        public double x2
        {
            get
            {
                return this._X2;
            }
            private set
            {
                this._X2 = value;
            }
        }

        private double _Y2;
        public double y2
        {
            get
            {
                return this._Y2;
            }
            private set
            {
                this._Y2 = value;
            }
        }

        private List<IColorStop> _ColorStops;
        public List<IColorStop> colorStops
        {
            get
            {
                return this._ColorStops;
            }
            private set
            {
                this._ColorStops = value;
            }
        }

        /// <summary>
        /// The degree defaults to NaN when the gradient is given by coordinates alone.
        /// </summary>
        public _LinearGradientColor(GradientUnits gradientUnits, double x1, double y1, double x2, double y2, List<IColorStop> colorStops, double degree = double.NaN)
        {
            this.gradientUnits = gradientUnits;
            this.x1 = x1;
            this.y1 = y1;
            this.x2 = x2;
            this.y2 = y2;
            this.degree = degree;
            // Stops must be non-decreasing by offset: 0, 0.5, 0.5, 1 passes, while 0, 0.6, 0.4
            // throws when i reaches 2. An empty list throws a different error code.
            if (colorStops.Count > 0)
            {
                var pos = colorStops.get(0).stop;
                // The loop starts at index 0, so the first pass compares the first stop with
                // itself and always passes.
                for (int i = 0; i < colorStops.Count; i++)
                {
                    var cur = colorStops.get(i).stop;
                    if (pos > cur)
                    {
                        throw new RuntimeError(ErrorCode._Chart_GradientColorInfoColorStopOffsetOrderError, colorStops);
                    }
                    pos = cur;
                }
            }
            else
            {
                throw new RuntimeError(ErrorCode._Chart_GradientColorInfoColorStopInvalid, colorStops);
            }
            // Stored only after validation, so an instance never holds an invalid list.
            this.colorStops = colorStops;   
        }
        
        /// <summary>
        /// Equal when it is the same reference, or when it is another linear gradient with the same
        /// units, endpoints that match under the shared number comparer, and matching stop lists.
        /// </summary>
        public bool equalsWith(IColor other)
        {
            if(other == null)
            {
                return false;
            }
            if(this == other)
            {
                return true;
            }
            // The degree takes no part in the comparison, so two gradients with the same endpoints
            // are equal even if only one was built from an angle.
            if(other is _LinearGradientColor)
            {
                if(this.gradientUnits == (other as _LinearGradientColor).gradientUnits)
                {
                    if(_NumberEqualityComparer._numberEqualityComparer._equalsWith(this.x1, (other as _LinearGradientColor).x1))
                    {
                        if(_NumberEqualityComparer._numberEqualityComparer._equalsWith(this.y1, (other as _LinearGradientColor).y1))
                        {
                            if(_NumberEqualityComparer._numberEqualityComparer._equalsWith(this.x2, (other as _LinearGradientColor).x2))
                            {
                                if(_NumberEqualityComparer._numberEqualityComparer._equalsWith(this.y2, (other as _LinearGradientColor).y2))
                                {
                                    return _ColorStopEqualityComparer._colorStopArrayEqualityComparer._equalsWith(this.colorStops, (other as _LinearGradientColor).colorStops);
                                }
                            }
                        }
                    }
                }
                return false;
            }
            return false;
        }
    }
    /// <summary>
    /// Immutable radial gradient made of a center with a radius and a focal point with its own
    /// radius; unlike the linear class, it assigns its type in the constructor.
    /// </summary>
    public class _RadialGradientColor : IRadialGradientColor
    {
        private ColorType _Type;

        /// <summary>
        /// Validates the stops with the same ordering and non-empty rules as the linear
        /// constructor, then stores the geometry unchanged.
        /// </summary>
        public _RadialGradientColor(IPoint centerPoint, double radius, IPoint focalPoint, double focalPointRadius, List<IColorStop> colorStops)
        {
            this.type = ColorType.RadialGradient;
            // Assigned before validation. The field holds the same list reference that was passed
            // in, so the push below adds the stop to the caller's list as well.
            this.colorStops = colorStops;
            if (colorStops.Count > 0)
            {
                var pos = colorStops.get(0).stop;
                for (int i = 0; i < colorStops.Count; i++)
                {
                    var cur = colorStops.get(i).stop;
                    if (pos > cur)
                    {
                        throw new RuntimeError(ErrorCode._Chart_GradientColorInfoColorStopOffsetOrderError, colorStops);
                    }
                    pos = cur;
                }
            }
            else
            {
                throw new RuntimeError(ErrorCode._Chart_GradientColorInfoColorStopInvalid, colorStops);
            }
            // Only when both radii are exactly zero is a closing stop considered, and only if the
            // last stop's color is not already transparent.
            if(radius == 0 && focalPointRadius == 0)
            {
                if(!_NativeColorUtility._isStringColorTransparent(colorStops.get(colorStops.Count - 1).color))
                {
                    // Adds transparent white at offset 1 after the existing stops.
                    var item = new _ColorStop("rgba(255,255,255,0)", 1);
                    this.colorStops.push(item);
                }
            }
            //center
            this.center = centerPoint;
            //radius
            this.radius = radius;
            //focus
            this.focus = focalPoint;
            //focusRadius
            this.focusRadius = focalPointRadius;
        }
        public ColorType type
        {
            get
            {
                return this._Type;
            }
            private set
            {
                this._Type = value;
            }
        }

        private IPoint _Center;
        public IPoint center
        {
            get
            {
                return this._Center;
            }
            private set
            {
                this._Center = value;
            }
        }

        private double _Radius;
        public double radius
        {
            get
            {
                return this._Radius;
            }
            private set
            {
                this._Radius = value;
            }
        }

        private IPoint _Focus;
        public IPoint focus
        {
            get
            {
                return this._Focus;
            }
            private set
            {
                this._Focus = value;
            }
        }

        private double _FocusRadius;
        public double focusRadius
        {
            get
            {
                return this._FocusRadius;
            }
            private set
            {
                this._FocusRadius = value;
            }
        }

        private List<IColorStop> _ColorStops;
        public List<IColorStop> colorStops
        {
            get
            {
                return this._ColorStops;
            }
            private set
            {
                this._ColorStops = value;
            }
        }

        /// <summary>
        /// Equal when it is the same reference, or another radial gradient whose center and focus
        /// match through their own equalsWith, whose radii are identical, and whose stop lists
        /// match.
        /// </summary>
        public bool equalsWith(IColor other)
        {
            if(other == null)
            {
                return false;
            }
            if(this == other)
            {
                return true;
            }
            if(other is _RadialGradientColor)
            {
                if(this.center.equalsWith((other as _RadialGradientColor).center))
                {
                    if(this.focus.equalsWith((other as _RadialGradientColor).focus))
                    {
                        // Radii are compared with plain != rather than the number comparer used by
                        // the linear gradient, so a NaN radius makes two gradients unequal even
                        // against themselves.
                        if(this.radius != (other as _RadialGradientColor).radius)
                        {
                            return false;
                        }
                        if(this.focusRadius != (other as _RadialGradientColor).focusRadius)
                        {
                            return false;
                        }
                        return _ColorStopEqualityComparer._colorStopArrayEqualityComparer._equalsWith(this.colorStops, (other as _RadialGradientColor).colorStops);
                    }
                }
                return false;
            }
            return false;
        }
        
    }
}
