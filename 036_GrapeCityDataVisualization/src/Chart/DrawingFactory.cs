using System;
using GrapeCity.DataVisualization.TypeScript;
using JsAdapter = System.Text.Json.JsonElement;
using JsAdapterVoid = System.Object;
using JsAdapterFunction = System.Object;
using ErrorCode = GrapeCity.DataVisualization.TypeScript.Int32;
using ErrorType = GrapeCity.DataVisualization.TypeScript.Int32;
using FontType = System.Nullable<GrapeCity.DataVisualization.TypeScript.Int32>;
using JsLikeITranslated = GrapeCity.DataVisualization.TypeScript.Object;
using JsLikeIIndexable = GrapeCity.DataVisualization.TypeScript.IIndexable;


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

        public static IRectangle buildRectangle(double left, double top, double width, double height)
        {
            return new _Rectangle(left, top, width, height);
        }
    }
}
