using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml.Serialization;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// Defines the base class for dockable subitems of a map.
	/// </summary>
	/// <remarks>
	/// The <see cref="MapDockableSubItem"/> class is a base class for <see cref="MapColorScale"/>.
	/// </remarks>
	public abstract class MapDockableSubItem : MapSubItem
	{
		/// <summary>
		/// Specifies the default values of the <see cref="MapDockableSubItem"/> properties.
		/// </summary>
		public static class Defaults
		{
			/// <summary>
			/// Default value of the <see cref="Position"/> member - <see cref="MapPosition.TopCenter"/>.
			/// </summary>
			public const MapPosition Position = MapPosition.TopCenter;

			/// <summary>
			/// Default value of the <see cref="DockOutsideViewport"/> member - "False".
			/// </summary>
			public const bool DockOutsideViewport = false;

			/// <summary>
			/// Default value of the <see cref="Hidden"/> member - "False".
			/// </summary>
			public const bool Hidden = false;

			/// <summary>
			/// Default value of the <see cref="Tooltip"/> member - "".
			/// </summary>
			public const string Tooltip = "";
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="MapDockableSubItem"/> class.
		/// </summary>
		protected MapDockableSubItem()
		{
			// FromString builds these defaults, while ZIndex uses Parse with a result type. The
			// values match the Defaults constants and DefaultValue attributes, which must stay in
			// step.
			Position = ExpressionInfo.FromString(MapPosition.TopCenter.ToString());
			Hidden = ExpressionInfo.FromString(false.ToString());
			DockOutsideViewport = ExpressionInfo.FromString(false.ToString());
			ToolTip = ExpressionInfo.FromString("");
		}

		/// <summary>
		/// Gets or sets the <see cref="ActionInfo"/> of the <see cref="MapDockableSubItem"/>.
		/// </summary>
		public ActionInfo ActionInfo { get; set; }

		/// <summary>
		/// Defines the position of the color scale in a map. Possible values are a <see 
		/// cref="MapDockableSubItem.MapPosition"/> values.
		/// </summary>
		[DefaultValue(MapPosition.TopCenter)]
		[ExpressionBaseType(typeof(MapPosition))]
		public ExpressionInfo Position { get; set; }

		/// <summary>
		/// Gets or sets whether to allow the <see cref="MapDockableSubItem"/> to render outside the <see cref="MapViewport"/>.
		/// </summary>
		[DefaultValue(false)]
		[ExpressionBaseType(typeof(bool))]
		public ExpressionInfo DockOutsideViewport { get; set; }

		/// <summary>
		/// Gets or sets whether to hide the <see cref="MapDockableSubItem"/>.
		/// </summary>
		[DefaultValue(false)]
		[ExpressionBaseType(typeof(bool))]
		public ExpressionInfo Hidden { get; set; }

		/// <summary>
		/// Gets or sets a value indicating the text to be displayed in the tooltip.
		/// </summary>
		[DefaultValue(typeof(ExpressionInfo), "")]
		[ExpressionBaseType(typeof(string))]
		public ExpressionInfo ToolTip { get; set; }

		/// <summary>
		/// Appends action expressions only when ActionInfo is set. Tooltip, Hidden,
		/// DockOutsideViewport and Position always follow, in that order, after all base
		/// expressions. The sequence is lazy, so property changes made before enumeration are seen.
		/// </summary>
		internal override IEnumerable<ExpressionInfo> GetExpressions()
		{
			var ret = base.GetExpressions();
			if (ActionInfo != null) ret = ret.Concat(ActionInfo.GetExpressions());
			return ret.Concat(new[] {ToolTip, Hidden, DockOutsideViewport, Position});
		}

		/// <summary>
		/// Defines the possible positions for <see cref="MapDockableSubItem"/> objects relative to map 
		/// viewport where possible values are the following:
		/// </summary>
		public enum MapPosition
		{
			/// <summary>
			/// Dock outside the top viewport on the center.
			/// </summary>
			TopCenter = 0,

			/// <summary>
			/// Dock outside the top viewport on the left.
			/// </summary>
			TopLeft = 1,

			/// <summary>
			/// Dock outside the top viewport on the right.
			/// </summary>
			TopRight = 2,

			/// <summary>
			/// Dock outside the left viewport at the top.
			/// </summary>
			LeftTop = 3,

			/// <summary>
			/// Dock outside the left viewport in the center.
			/// </summary>
			LeftCenter = 4,

			/// <summary>
			/// Dock outside the left viewport on the bottom.
			/// </summary>
			LeftBottom = 5,

			/// <summary>
			/// Dock outside the right viewport at the top.
			/// </summary>
			RightTop = 6,

			/// <summary>
			/// Dock outside the right viewport in the center.
			/// </summary>
			RightCenter = 7,

			/// <summary>
			/// Dock outside the right viewport at the bottom.
			/// </summary>
			RightBottom = 8,

			/// <summary>
			/// Dock outside the bottom viewport on the right.
			/// </summary>
			BottomRight = 9,

			/// <summary>
			/// Dock outside the bottom viewport on the center.
			/// </summary>
			BottomCenter = 10,

			/// <summary>
			/// Dock outside the bottom viewport on the left.
			/// </summary>
			BottomLeft = 11,
		}
	}
}
