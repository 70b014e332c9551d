/*
 * Supplies label rendering information; its only addition to the base is a fixed bottom-left text
 * alignment, which LabelEx reads in its constructor to set TextAlign.
 */
using System;
using System.Drawing;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls
{
	/// <summary>
	/// Provides rendering information for labels.
	/// </summary>
	internal sealed class LabelInfo : ControlInfo
	{
		#region constructors and destructors

		public LabelInfo(IServiceProvider serviceProvider, IControlRendering controlRendering) : base(serviceProvider, controlRendering)
		{
		}

		#endregion

		#region Public Properties

		public ContentAlignment TextAlign => ContentAlignment.BottomLeft;

		#endregion
	}
}
