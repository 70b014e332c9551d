using System.Reflection.Emit;
using System.Xml.Serialization;

namespace GrapeCity.QuaveRen.Chart.Annotations
{
  /// <summary>
  /// Describes placement anchors.
  /// </summary>
  public enum AnchorPlacementType
  {
    /// <summary>
    /// Top left.
    /// </summary>
    TopLeft = Core.Objects.Annotations.AnchorPlacementType.TopLeft,
    /// <summary>
    /// Top center.
    /// </summary>
    Top = Core.Objects.Annotations.AnchorPlacementType.Top,
		/// <summary>
		/// Top right.
		/// </summary>
    TopRight = Core.Objects.Annotations.AnchorPlacementType.TopRight,
    /// <summary>
    /// Middle left.
    /// </summary>
		Left = Core.Objects.Annotations.AnchorPlacementType.Left,
    /// <summary>
    /// Middle center.
    /// </summary>
	  Center = Core.Objects.Annotations.AnchorPlacementType.Center,
    /// <summary>
    /// Middle right.
    /// </summary>
    Right = Core.Objects.Annotations.AnchorPlacementType.Right,
		/// <summary>
		/// Bottom left.
		/// </summary>
		BottomLeft = Core.Objects.Annotations.AnchorPlacementType.BottomLeft,
    /// <summary>
    /// Bottom center.
    /// </summary>
    Bottom = Core.Objects.Annotations.AnchorPlacementType.Bottom,
		/// <summary>
		/// Bottom right.
		/// </summary>
		BottomRight = Core.Objects.Annotations.AnchorPlacementType.BottomRight
  }

}

namespace GrapeCity.QuaveRen.Chart.Core.Objects.Annotations
{
  /// <summary>
  /// Describes placement anchors.
  /// </summary>
  internal enum AnchorPlacementType
  {
    /// <summary>
    /// Top left.
    /// </summary>
    TopLeft,
    /// <summary>
    /// Top center.
    /// </summary>
    Top,
    /// <summary>
    /// Top right.
    /// </summary>
    TopRight,
    /// <summary>
    /// Middle left.
    /// </summary>
    Left,
    /// <summary>
    /// Middle center.
    /// </summary>
    Center,
    /// <summary>
    /// Middle right.
    /// </summary>
    Right,
    /// <summary>
    /// Bottom left.
    /// </summary>
    BottomLeft,
    /// <summary>
    /// Bottom center.
    /// </summary>
    Bottom,
    /// <summary>
    /// Bottom right.
    /// </summary>
    BottomRight
  }
}
