/*
 * Places a map element by Left and Top numeric expressions, measured in the unit held by Unit,
 * which starts as Percentage, so a new location sits at 0, 0 percent. GetExpressions yields Left,
 * Top and Unit in that order.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.Rdl;

namespace GrapeCity.QuaveRen.PageReportModel
{
    [Serializable]
    public sealed class MapLocation
    {
        public MapLocation()
        {
            // Left and Top are parsed as Float from the text "0", while Unit is built from the
            // enum name as plain text.
            Left = ExpressionInfo.Parse(Defaults.Left, ExpressionResultType.Float);
            Top = ExpressionInfo.Parse(Defaults.Top, ExpressionResultType.Float);
            Unit = ExpressionInfo.FromString(Defaults.Unit.ToString());
        }

        [ExpressionBaseType(typeof(double))]
        [DefaultValue(Defaults.Left)]
        public ExpressionInfo Left { get; set; }

        [ExpressionBaseType(typeof(double))]
        [DefaultValue(Defaults.Top)]
        public ExpressionInfo Top { get; set; }

        [ExpressionBaseType(typeof(MapUnit))]
        [DefaultValue(Defaults.Unit)]
        public ExpressionInfo Unit { get; set; }

        public static class Defaults
        {
            public const string Left = "0";
            public const string Top = "0";
            /// <summary>
            /// Used both as the DefaultValue attribute argument and, through ToString, for the
            /// constructor's starting expression.
            /// </summary>
            public const MapUnit Unit = MapUnit.Percentage;
        }

        internal IEnumerable<ExpressionInfo> GetExpressions()
        {
            yield return Left;
            yield return Top;
            yield return Unit;
        }
    }
}
