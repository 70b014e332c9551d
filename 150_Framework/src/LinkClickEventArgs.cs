/*
 * Carries a link's data object and the mouse button that clicked it; the one-argument constructor
 * records MouseButtons.None, which keyboard activation uses.
 */
using System;
using System.Windows.Forms;

internal class LinkClickEventArgs : EventArgs {
	
	private readonly System.Windows.Forms.MouseButtons button;
	private readonly object linkData;
	
	public LinkClickEventArgs(object link) : this(link, System.Windows.Forms.MouseButtons.None) {
	}

	public LinkClickEventArgs(object link, MouseButtons button) {
		this.linkData = link;
		this.button = button;
	}

	public MouseButtons Button {
		get {
			return button;
		}
	}

	public object Data {
		get {
			return linkData;
		}
	}
	
}
