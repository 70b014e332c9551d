using System.ComponentModel;
using System.Drawing;
using GrapeCity.QuaveRen.Core.Rendering.Interactivity;
using GrapeCity.QuaveRen.PageReportModel.DV;

namespace GrapeCity.QuaveRen.Rendering.Components.DV
{
	/// <summary>
	/// Model for legend
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public struct LegendModel
	{
		/// <summary>
		/// Fields are readonly, so a legend is fixed once built and copies of the struct never
		/// diverge.
		/// </summary>
		private readonly string _title;
		private readonly RectangleF _bounds;
		private readonly LegendType _type;

		/// <summary>
		/// The legend type arrives as an integer from the chart view and is cast without range
		/// checks, so unknown values pass through unchanged.
		/// </summary>
		internal LegendModel(string title, RectangleF bounds, int type)
		{
			_title = title;
			_bounds = bounds;
			_type = (LegendType)type;
		}

		/// <summary>
		/// Gets title of the legend
		/// </summary>
		/// <value>Legend title</value>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public string Title
		{
			[GetterMarker]
			get
			{
				return _title;
			}
		}

		/// <summary>
		/// Gets the bounds of the legend
		/// </summary>
		/// <value>Legend bounds</value>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public RectangleF Bounds
		{
			[GetterMarker]
			get
			{
				return _bounds;
			}
		}

		/// <summary>
		/// Gets the type of the legend
		/// </summary>
		/// <value>The legend type can be Vertical or Horizontal</value>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public LegendType Type
		{
			[GetterMarker]
			get
			{
				return _type;
			}
		}
	}
}
