/*
 * Event data for a clicked hyperlink. Handlers may rewrite HyperLink, mark the event Handled or
 * ask for a new tab; both flags start false.
 */
using System;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Viewer.Win
{
	/// <include file='Doc/Examples.xml' path='doc/class[@name="HyperLinkEventArgs"]/*'/>
	public sealed class HyperLinkEventArgs: EventArgs
	{
		public HyperLinkEventArgs(MouseButtons button, string hyperLink)
		{
			CreateNewTab = false;
			Handled = false;

			Button = button;
			// The link stays settable, so a handler can substitute another target before it is
			// used.
			HyperLink = hyperLink;
		}

		/// <include file='Doc/Examples.xml' path='doc/prop[@name="HyperLinkEventArgs.Button"]/*'/>
		public MouseButtons Button { get; private set; }

		/// <include file='Doc/Examples.xml' path='doc/prop[@name="HyperLinkEventArgs.HyperLink"]/*'/>
		public string HyperLink { get; set; }

		/// <include file='Doc/Examples.xml' path='doc/prop[@name="HyperLinkEventArgs.Handled"]/*'/>
		public bool Handled { get; set; }

		/// <include file='Doc/Examples.xml' path='doc/prop[@name="HyperLinkEventArgs.CreateNewTab"]/*'/>
		public bool CreateNewTab { get; set; }
	}
}
