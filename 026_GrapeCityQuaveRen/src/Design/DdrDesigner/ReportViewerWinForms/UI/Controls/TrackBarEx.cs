/*
 * A standard TrackBar that looks up its TrackBarInfo through a ControlRendering built from the
 * service provider. It takes its font from that info and exposes the info and an indent level to
 * the layout code.
 */
#region Using directives

using System;
using System.Windows.Forms;
using System.ComponentModel;

#endregion

namespace GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls
{
	#region TrackBarEx

	/// <summary>
	/// Managed TrackBar control.
	/// </summary>
	[ToolboxItem( false )]
	public sealed class TrackBarEx : TrackBar, ILayoutControl, ILayoutIndentable
	{
		#region Fields (2) 

		private readonly TrackBarInfo _controlInfo;
		private int _indentions;

		#endregion Fields 

		#region Constructors (1) 

		public TrackBarEx(IServiceProvider serviceProvider)
		{
			var controlRendering = new ControlRendering(serviceProvider, null);
			// If the lookup does not return a TrackBarInfo, the cast yields null and the font line
			// throws.
			_controlInfo = controlRendering.ControlInfo(typeof(TrackBarEx)) as TrackBarInfo;
			Font = _controlInfo.Font;
		}

		#endregion Constructors 

		#region Properties (2) 

		public ControlInfo ControlInfo
		{
			get
			{
				return _controlInfo;
			}
		}

		public int Indentions
		{
			get
			{
				return _indentions;
			}
			set
			{
				_indentions = value;
			}
		}

		#endregion Properties 
	}

	#endregion
}
