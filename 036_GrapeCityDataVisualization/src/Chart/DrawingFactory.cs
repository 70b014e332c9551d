/*
 * Static helpers create point, size and rectangle values and return them through their interfaces,
 * so callers never name the concrete _Point, _Size or _Rectangle types.
 */
using System;
using GrapeCity.DataVisualization.TypeScript;
using JsAdapter = System.Text.Json.JsonElement;
using JsAdapterVoid = System.Object;
using JsAdapterFunction = System.Object;


namespace GrapeCity.DataVisualization.Chart
{
    public class DrawingFactory
    {
        public static IPoint buildPoint(double x, double y)
        {
            return new _Point(x, y);
        }

        public static ISize buildSize(double width, double height)
        {
            return new _Size(width, height);
        }

        /// <summary>
        /// Arguments pass straight through in left, top, width, height order, with no validation.
        /// </summary>
        public static IRectangle buildRectangle(double left, double top, double width, double height)
        {
            return new _Rectangle(left, top, width, height);
        }
    }
}
