/*
 * Identifiers for chart custom properties, each given an explicit value in one unbroken run from
 * 1000 to 1046. A new member needs its own new number rather than a shift of the others.
 */
namespace GrapeCity.QuaveRen.Chart
{
#pragma warning disable 1591
  public enum CustomPropertyType
  {
    Backdrop = 1000,
    Line = 1001,
    Marker = 1002,
    Tooltip = 1003,
    Gap = 1004,
    ExplodeFactor = 1005,
    OutsideLabels = 1006,
    HoleSize = 1007,
    StartAngle = 1008,
    Clockwise = 1009,
    LineBackdrop = 1010,
    BorderLine = 1011,
    Thickness = 1012,
    Width = 1013,
    LineJoin = 1014,
    /// <summary>
    /// BarType, BaseStyle (1034) and FunnelStyle (1036) reuse the names of enums in this namespace.
    /// Here they name the property, not its value.
    /// </summary>
    BarType = 1015,
    BarTopPercent = 1016,
    VertexNumber = 1017,
    RotationAngle = 1018,
    PointBarDepth = 1019,
    BodyDownswingBackdrop = 1020,
    BodyUpswingBackdrop = 1021,
    WickLine = 1022,
    BodyWidth = 1023,
    CloseLine = 1024,
    OpenLine = 1025,
    HiLoLine = 1026,
    TickLen = 1027,
    Shape = 1028,
    MaxSizeFactor = 1029,
    MinValue = 1030,
    MaxValue = 1031,
    PointGapPct = 1032,
    MinPointHeight = 1033,
    BaseStyle = 1034,
    OutsideLabelsPlacement = 1035,
    FunnelStyle = 1036,
    NeckWidth = 1037,
    NeckHeight = 1038,
    CalloutLine = 1039,
    BoxSize = 1040,
    ReversalAmount = 1041,
    NewLineBreak = 1042,
    UpswingLine = 1043,
    DownswingLine = 1044,
    Tension = 1045,
    Radius = 1046
  }
#pragma warning restore 1591
}
