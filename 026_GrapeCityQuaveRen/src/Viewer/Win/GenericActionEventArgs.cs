/*
 * Event data for an interactivity action, pairing it with the mouse button that triggered it.
 * Button and Action are fixed at construction, while Handled starts false and handlers may set it.
 */
using System;
using System.Windows.Forms;
using GrapeCity.Viewer.Common.Model.Interactivity;

namespace GrapeCity.QuaveRen.Viewer.Win
{
	/// <include file='Doc/Examples.xml' path='doc/class[@name="GenericActionEventArgs"]/*'/>
	public sealed class GenericActionEventArgs
	{
		public GenericActionEventArgs(MouseButtons button, IAction action)
		{
			Button = button;
			Action = action;
		}

		/// <include file='Doc/Examples.xml' path='doc/prop[@name="GenericActionEventArgs.Button"]/*'/>
		public MouseButtons Button { get; private set; }

		/// <include file='Doc/Examples.xml' path='doc/prop[@name="GenericActionEventArgs.Action"]/*'/>
		public IAction Action { get; private set; }

		/// <include file='Doc/Examples.xml' path='doc/prop[@name="GenericActionEventArgs.Handled"]/*'/>
		public bool Handled { get; set; }
	}
}
