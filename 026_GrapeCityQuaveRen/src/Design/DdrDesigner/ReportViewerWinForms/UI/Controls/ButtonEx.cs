using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Viewer.Win.Theming;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls
{
	/// <summary>
	/// A push button of the designer's panels and dialogs: it takes its font from the control
	/// rendering's <see cref="ButtonInfo"/> and, given a theme manager, its colours from the theme.
	/// </summary>
	[ToolboxItem(false)]
	public class ButtonEx : Button, ILayoutControl, ILayoutIndentable, IColorableControl
	{
		private readonly ButtonInfo _controlInfo;

		public ButtonEx(IServiceProvider serviceProvider, IThemeManager themeManager = null)
		{
			UseCompatibleTextRendering = true;
			var controlRendering = new ControlRendering(serviceProvider, themeManager);
			_controlInfo = controlRendering.ControlInfo(typeof(ButtonEx)) as ButtonInfo;
			Font = _controlInfo.Font;

			if (themeManager != null)
			{
				themeManager.AddControl(this);
				Disposed += (sender, args) => themeManager.RemoveControl(this);
			}
		}

		/// <summary>
		/// Gets the control info.
		/// </summary>
		public ButtonInfo ControlInfo => _controlInfo;

		ControlInfo ILayoutControl.ControlInfo => _controlInfo;

		/// <summary>
		/// Gets or sets the number of indentions.
		/// </summary>
		public int Indentions { get; set; }

		#region IColorableControl

		public IEnumerable<ColorableElement> GetElements()
		{
			return new[]
			{
				new ColorableElement
				{
					ControlType = ControlType.Button,
					ElementType = ElementType.Background,
					ApplyColor = color => BackColor = color
				},
				new ColorableElement
				{
					ControlType = ControlType.Button,
					ElementType = ElementType.Text,
					ApplyColor = color => ForeColor = color
				}
			};
		}

		public IEnumerable<IColorableControl> GetChildControls()
		{
			return Enumerable.Empty<IColorableControl>();
		}

		public Action<IColorableControl> ReApplyColors { get; set; }

		#endregion
	}
}
