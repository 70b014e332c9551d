/*
 * Represents a chart coordinate that is either a center marker or an explicit x,y pair of doubles,
 * with NaN standing for an unset coordinate. Builders create it, the equality comparer compares
 * it, and queryInterface lets callers find it under the name "CoordinateValue".
 */
using System;
using GrapeCity.DataVisualization.TypeScript;
namespace GrapeCity.DataVisualization.Chart{
    public class _CoordinateValue : ICoordinateValue, IQueryInterface {
        private readonly bool _isCenter;
        private double _x;
        private double _y;
        /// <summary>
        /// Both coordinates default to NaN, which is how a center value is created with no
        /// position.
        /// </summary>
        public _CoordinateValue(bool __center, double __x=Double.NaN, double __y=Double.NaN){
            this._isCenter=__center;
            this._x =__x;
            this._y =__y;
        }
        
        public double x {
            get
            {return this._x;}

            // Assigning NaN is ignored, so once a coordinate holds a number this setter can't
            // clear it back to NaN.
            set
            {
                if((Functions.isNaN(value)) == (false))
                {
                    this._x=value;
                }
            }
        }
        public double y {
            get
            {return this._y;}

            set
            {
                if((Functions.isNaN(value)) == (false))
                {
                    this._y=value;
                }
            }
        }
        public bool _center(){
            return this._isCenter;
        }
        public string _toString()
        {
            if((this._isCenter) == (true))
            {
                return "{center}";
            }
            // Non-center values are written as x and y joined by a comma, with no braces, unlike
            // the center form.
            return this._x.toString()+","+this._y.toString();
        }
        public ICoordinateValue _clone()
        {
            if((this._isCenter) == (true))
            {
                return new _CoordinateValue(true);
            }
            return new _CoordinateValue(false,this._x,this._y);
        }
        public IQueryInterface queryInterface(string name)
        {
            if((name) == ("CoordinateValue"))
            {
                return this;
            }
            return  null;
        }
    }
}
