/*
 * Supplies track bar layout data: a spacing object created once in the constructor, and a height
 * measured from a real TrackBarEx on first read and then cached.
 */
#region Using directives

using System;

#endregion

namespace GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls
{
	/// <summary>
	/// Information about the TrackBar.
	/// </summary>
	internal sealed class TrackBarInfo : ServicedControlInfo
	{
		#region Fields (2) 

		private readonly TrackBarControlSpacingInfo _controlSpacingInfo;
		/// <summary>
		/// -1 marks the height as not yet measured; the first Height read builds a TrackBarEx and
		/// stores its default Height.
		/// </summary>
		private int _trackBarHeight = -1;

		#endregion Fields 

		#region Constructors (1) 

		public TrackBarInfo(IServiceProvider serviceProvider, IControlRendering controlRendering)
			: base(serviceProvider, controlRendering)
		{
			_controlSpacingInfo = new TrackBarControlSpacingInfo(serviceProvider, controlRendering);
		}

		#endregion Constructors 

		#region Properties (2) 

		public override ControlSpacingInfo ControlSpacingInfo
		{
			get
			{
				return _controlSpacingInfo;
			}
		}

		public override int Height
		{
			get
			{
				if (_trackBarHeight == -1)
				{
					var trackBarEx = new TrackBarEx(ServiceProvider);
					_trackBarHeight = trackBarEx.Height;
				}

				return _trackBarHeight;
			}
		}

		#endregion Properties 
	}
}
