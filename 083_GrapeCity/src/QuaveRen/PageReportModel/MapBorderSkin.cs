using GrapeCity.QuaveRen.Extensibility.Definition.Components;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// Determines the type of a border skin.
	/// </summary>
	public sealed class MapBorderSkin
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="MapBorderSkin"/> class.
		/// </summary>
		public MapBorderSkin()
		{
		}

		/// <summary>
		/// Gets or sets the border style for the border.
		/// </summary>
		public Style Style { get; set; }

		/// <summary>
		/// Defines the style of the border. Can be one of <see cref="BorderSkinType"/> values.
		/// </summary>
		public ExpressionInfo MapBorderSkinType { get; set; }

		/// <summary>
		/// Defines the possible border styles for <see cref="MapBorderSkin.MapBorderSkinType"/> member values.
		/// </summary>
		public enum BorderSkinType
		{
			/// <summary>
			/// Specifies none borders.
			/// </summary>
			None = 0,

			/// <summary>
			/// Specifies emboss borders.
			/// </summary>
			Emboss = 1,

			/// <summary>
			/// Specifies raised borders.
			/// </summary>
			Raised = 2,

			/// <summary>
			/// Specifies sunken borders.
			/// </summary>
			Sunken = 3,

			/// <summary>
			/// Specifies the thin frame one type of borders.
			/// </summary>
			/// <remarks>
			/// Sample:
			/// ┌─────────┐
			/// | ┌─────┐ |
			/// | └─────┘ |
			/// └─────────┘
			/// </remarks>
			FrameThin1 = 4,

			/// <summary>
			/// Specifies the thin frame two type of borders.
			/// </summary>
			/// <remarks>
			/// Sample:
			/// ╔═════════╗
			/// ║ ╔═════╗ ║
			/// ║ ╚═════╝ ║
			/// ╚═════════╝
			/// </remarks>
			FrameThin2 = 5,

			/// <summary>
			/// Specifies the thin frame three type of borders.
			/// </summary>
			/// <remarks>
			/// 
			/// Sample:
			/// ┌─────────┐
			/// │┌─────┐  │
			/// ││     │  │
			/// ││     │  │
			/// ││     │  │
			/// │└─────┘  │
			/// └─────────┘
			/// </remarks>
			FrameThin3 = 6,

			/// <summary>
			/// Specifies the thin frame four type of borders.
			/// </summary>
			/// <remarks>
			/// Sample:
			/// ╔═════════╗
			/// ║╔═════╗  ║
			/// ║║     ║  ║
			/// ║║     ║  ║
			/// ║║     ║  ║
			/// ║╚═════╝  ║
			/// ╚═════════╝
			///</remarks>
			FrameThin4 = 7,

			/// <summary>
			/// Specifies the thin frame five type of borders.
			/// </summary>
			/// <remarks>
			/// Sample:
			/// ┌┬───────┬┐
			/// ├┼───────┼┤
			/// │└───────┘│
			/// │         │
			/// │         │
			/// └───────┘│
			/// </remarks>
			FrameThin5 = 8,

			/// <summary>
			/// Specifies the thin frame six type of borders.
			/// </summary>
			/// <remarks>
			/// Sample:
			/// ╔╤═══════╤╗
			/// ╟┼───────┼╢
			/// ║└───────┘║
			/// ║         ║
			/// ║         ║
			/// ╚════════╝║
			///</remarks>
			FrameThin6 = 9,

			/// <summary>
			/// Specifies the frame one type of borders.
			/// </summary>
			/// <remarks>
			/// Sample:
			/// ╒═══════════╕
			/// ║ ╔═══════╗ ║
			/// ║ ║       ║ ║
			/// ║ ╚═══════╝ ║
			/// ╘═══════════╛
			/// </remarks>
			FrameTitle1 = 10,

			/// <summary>
			/// Specifies the frame two type of borders.
			/// </summary>
			/// <remarks>
			/// Sample:
			/// ┌───────────┐
			/// │ ┌───────┐ │
			/// │ │       │ │
			/// │ └───────┘ │
			/// └───────────┘
			/// </remarks>
			FrameTitle2 = 11,

			/// <summary>
			/// Specifies the frame three type of borders.
			/// </summary>
			/// <remarks>
			/// Sample:
			/// .──────────.
			/// │ ┌───────┐│
			/// │ │       ││
			/// │ └───────┘│
			/// └──────────┘
			///</remarks>
			FrameTitle3 = 12,

			/// <summary>
			/// Specifies the frame four type of borders.
			/// </summary>
			/// <remarks>
			/// Sample:
			/// ╔═══════════╕
			/// ║ ╔═══════╗ │
			/// ║ ║       ║ │
			/// ║ ╚═══════╝ │
			/// ╚═══════════╛
			/// </remarks>
			FrameTitle4 = 13,

			/// <summary>
			/// Specifies the frame five type of borders.
			/// </summary>
			/// <remarks>
			/// Sample:
			/// ┌───────────┐
			/// │ ┌───────┐ │
			/// │ │       │ │
			/// │ └───────┘ │
			/// └───────────┘
			/// </remarks>
			FrameTitle5 = 14,

			/// <summary>
			/// Specifies the frame six type of borders.
			/// </summary>
			/// <remarks>
			/// Sample:
			/// ╒══════════╙
			/// ┌┬───────┬┐
			/// ├┼───────┼┤
			/// │└───────┘│
			/// │         │
			/// └────────┘│
			/// </remarks>
			FrameTitle6 = 15,

			/// <summary>
			/// Specifies the frame seven type of borders.
			/// </summary>
			/// <remarks>
			/// Sample:
			/// ╔═══════════╕
			/// ║ ┌───────┐ │
			/// ║ │       │ │
			/// ║ └───────┘ │
			/// ╚═══════════╛
			///  </remarks>
			FrameTitle7 = 16,

			/// <summary>
			/// Specifies the frame eight type of borders.
			/// </summary>
			/// <remarks>
			/// Sample:
			/// ┌──────────┐
			/// ╒╤═══════╤╗│
			/// ╟┼───────┼╢│
			/// ║└───────┘║│
			/// ║         ║│
			/// ╚════════╝│╜
			/// </remarks>
			FrameTitle8 = 17,
		}
	}
}
