/*
 * Arranges its elements with a FlowLayout. Direction, wrapping, baseline and alignments are panel
 * settings read and written through FlowLayout's static accessors, while a flow break belongs to
 * each child element. Every setter stores the value first and then calls PerformLayout, so the
 * flow is recomputed at once; getters only read.
 */
using System.Windows.Forms;

internal class FlowLayoutPanel : LayoutPanel
{
	/// <summary>
	/// A new FlowLayout is constructed on every read of this property.
	/// </summary>
	protected override ElementLayout LayoutEngine => new FlowLayout();

	public FlowDirection FlowDirection
	{
		get
		{
			return FlowLayout.GetFlowDirection(this);
		}
		set
		{
			FlowLayout.SetFlowDirection(this, value);
			PerformLayout();
		}
	}

	public bool WrapContents
	{
		get
		{
			return FlowLayout.GetWrapContents(this);
		}
		set
		{
			FlowLayout.SetWrapContents(this, value);
			PerformLayout();
		}
	}

	public BaselineAlignment FlowBaseLine
	{
		get
		{
			return FlowLayout.GetFlowBaseLine(this);
		}
		set
		{
			FlowLayout.SetFlowBaseLine(this, value);
			PerformLayout();
		}
	}

	public GrapeCity.Framework.Spread.InputMan.CellType.Drawing.HorizontalAlignment HorizontalAlignment
	{
		get
		{
			return FlowLayout.GetHorizontalAlignment(this);
		}
		set
		{
			FlowLayout.SetHorizontalAlignment(this, value);
			PerformLayout();
		}
	}

	public GrapeCity.Framework.Spread.InputMan.CellType.Drawing.VerticalAlignment VerticalAlignment
	{
		get
		{
			return FlowLayout.GetVerticalAlignment(this);
		}
		set
		{
			FlowLayout.SetVerticalAlignment(this, value);
			PerformLayout();
		}
	}

	public bool GetFlowBreak(GrapeCity.Framework.Views.IElement element)
	{
		return FlowLayout.GetFlowBreak(element);
	}

	/// <summary>
	/// The break is set on the child element, but it is this panel that is laid out again.
	/// </summary>
	public void SetFlowBreak(GrapeCity.Framework.Views.IElement element, bool value)
	{
		FlowLayout.SetFlowBreak(element, value);
		PerformLayout();
	}
}
