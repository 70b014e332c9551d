/*
 * Gives the pixel height of a text box by measuring a real TextBoxEx once and caching the result.
 */
#region Using directives

using System;

#endregion

namespace GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls
{
	/// <summary>
	/// Information about the TextBox.
	/// </summary>
	internal sealed class TextBoxInfo : ServicedControlInfo
	{
		#region Fields (1) 

		/// <summary>
		/// -1 means not measured yet; the first Height read replaces it.
		/// </summary>
		private int _textBoxHeight = -1;

		#endregion Fields 

		#region Constructors (1) 

		public TextBoxInfo(IServiceProvider serviceProvider, IControlRendering controlRendering)
			: base(serviceProvider, controlRendering)
		{
		}

		#endregion Constructors 

		#region Properties (1) 
		public override int Height
		{
			get
			{
				// Later reads reuse the cached value, so nothing changed after the first read is
				// reflected.
				if (_textBoxHeight == -1)
				{
					var textBoxEx = new TextBoxEx(ServiceProvider, null);
					_textBoxHeight = textBoxEx.Height;
				}

				return _textBoxHeight;
			}
		}

		#endregion Properties 
	}
}
