/*
 * Wraps a color selection dialog behind a property. Reading Color shows the dialog, seeded with
 * the last color, through the host's IUIService, and IsValid reports whether that read ended with
 * OK. Setting Color only changes the starting color.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Windows.Forms.Design;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI
{
	internal sealed class ColorChooser
	{
		private readonly IServiceProvider serviceProvider;
		private Color currentColor;
		private bool isValid;
		public ColorChooser(IServiceProvider serviceProvider)
		{
			this.serviceProvider = serviceProvider;
		}
		public Color Color
		{
			get
			{
				// Reset before showing, so a canceled dialog leaves IsValid false, returns
				// Color.Empty and keeps currentColor.
				isValid = false;
				ColorSelectionDialog colorSelectionDialog = new ColorSelectionDialog(currentColor, serviceProvider);
				IUIService uiService = (IUIService)serviceProvider.GetService(typeof(IUIService));
				if (uiService.ShowDialog(colorSelectionDialog) != DialogResult.OK)
				{
					return Color.Empty;
				}
				isValid = true;
				currentColor = colorSelectionDialog.Color;
				return currentColor;
			}

			set { currentColor = value; }
		}

		public bool IsValid
		{
			get
			{
				return isValid;
			}
		}
	}
}
