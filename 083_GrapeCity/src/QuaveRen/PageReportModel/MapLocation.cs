/*
 * Describes a position on a map as three expressions: left, top and the unit they are measured in.
 * The constructor fills each one from the nested Defaults constants, parsing Left and Top with a
 * float result type. GetExpressions hands them out in the fixed order Left, Top, Unit, so a caller
 * can walk every expression of the location.
 */
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using System;
using System.Collections.Generic;
using System.ComponentModel;


namespace GrapeCity.QuaveRen.PageReportModel
{
  [Serializable]
  public sealed class MapLocation
  {
    public MapLocation ()
    {
      Left = ExpressionInfo.Parse (Defaults.Left, ExpressionResultType.Float);
      Top = ExpressionInfo.Parse (Defaults.Top, ExpressionResultType.Float);
      Unit = ExpressionInfo.FromString (Defaults.Unit.ToString ());
    }

    [ExpressionBaseType (typeof (double))]
    [DefaultValue (Defaults.Left)]
    public ExpressionInfo Left { get; set; }

    [ExpressionBaseType (typeof (double))]
    [DefaultValue (Defaults.Top)]
    public ExpressionInfo Top { get; set; }

    [ExpressionBaseType (typeof (MapUnit))]
    [DefaultValue (Defaults.Unit)]
    public ExpressionInfo Unit { get; set; }

    internal IEnumerable<ExpressionInfo> GetExpressions ()
    {
      yield return this.Left;
      yield return this.Top;
      yield return this.Unit;
    }

    public static class Defaults
    {
      public const string Left = "0";
      public const string Top = "0";
      public const MapUnit Unit = MapUnit.Percentage;
    }
  }
}
