using System;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI
{
	/// <summary>
	/// UIInfoBase class.
	/// </summary>
	public abstract class UIInfoBase
	{
		/// <summary>
		/// Set once in the constructor and never null afterwards, so derived classes can use
		/// ControlRendering without checking for null.
		/// </summary>
		private readonly IControlRendering _controlRendering;

		/// <summary>
		/// Initializes a new instance of the <see cref="UIInfoBase" /> class.
		/// </summary>
		/// <param name="controlRendering">The control rendering information.</param>
		protected UIInfoBase(IControlRendering controlRendering)
		{
			// Rejects null here, at construction, rather than on the first spacing read.
			if (controlRendering == null)
			{
				throw new ArgumentNullException(nameof(controlRendering));
			}

			this._controlRendering = controlRendering;
		}

		/// <summary>
		/// Gets the control rendering information.
		/// </summary>
		/// <value>
		/// The control rendering information.
		/// </value>
		protected IControlRendering ControlRendering => this._controlRendering;
	}
}
