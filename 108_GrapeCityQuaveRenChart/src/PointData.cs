/*
 * Holds one chart point: an X value, an array of Y values and an empty flag.
 */
namespace GrapeCity.QuaveRen.Chart
{
    using System;

    [Serializable]
    internal sealed class PointData
    {
        // Fields
        private object _xValue;
        /// <summary>
        /// The array passed in is stored as is, so later writes into the caller's array, as
        /// BuildPointData makes for point-value providers, change YValues.
        /// </summary>
        private readonly object[] _yValues;
        private bool _isEmpty;


        public PointData(object xValue, object[] yValues)
        {
            _xValue = xValue;
            _yValues = yValues;
        }

        // Properties
        public object XValue
        {
            get
            {
                return _xValue;
            }
            set
            {
                _xValue = value;
            }
        }

        public object[] YValues
        {
            get
            {
                return _yValues;
            }
        }

        public bool IsEmpty
        {
            get
            {
                return _isEmpty;
            }
            set
            {
                _isEmpty = value;
            }
        }
    }
}
