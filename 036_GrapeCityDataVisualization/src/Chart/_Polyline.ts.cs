/*
 * Holds a plain polyline as parallel x and y coordinate lists, storing the given lists as they
 * are, without sampling or smoothing.
 */
using System;
using System.Collections.Generic;
using GrapeCity.DataVisualization.TypeScript;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace GrapeCity.DataVisualization.Chart {
    public class _Polyline : Object, IPolyline {
        public _Polyline(List<double> xs, List<double> ys): base() {
            this._xs = xs;
            this._ys = ys;
        }

        public List<double> _xs { get; private set; }

        public List<double> _ys { get; private set; }
    }
}
