using System;
using System.Windows.Forms;
using C1.Framework;

/// <summary>
/// Control host that lazily creates its own panel and owns it, disposing it with itself.
/// </summary>
internal class HostPanelElement : ControlHostElement, IDisposable
{
	private Control hostPanel;

	public HostPanelElement()
	{
		Style = new Style();
	}

	public void Dispose()
	{
		Dispose(true);
		GC.SuppressFinalize(this);
	}

	protected virtual void Dispose(bool disposing)
	{
		if (disposing && hostPanel != null)
		{
			hostPanel.Dispose();
			hostPanel = null;
		}
	}

	protected override Control HostPanel
	{
		get
		{
			if (hostPanel == null)
			{
				hostPanel = new System.Windows.Forms.Panel { Tag = this, Margin = System.Windows.Forms.Padding.Empty };
			}
			return hostPanel;
		}
	}

	public override void ApplyStyle()
	{
		if (Control != null)
		{
			Control.Enabled = IsEnabled;
			// Colours set on the element's style are applied to the hosted control; unset
			// (transparent) ones leave the control's own colours.
			if (Style.ForeColor.A != 0)
				Control.ForeColor = Style.ForeColor;
			if (Style.BackColor.A != 0)
				Control.BackColor = System.Drawing.Color.FromArgb(255, Style.BackColor);
		}
	}
}
