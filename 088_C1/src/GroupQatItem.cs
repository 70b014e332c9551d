using System.ComponentModel;
using C1.Win.Ribbon;

/// <summary>
/// The quick access toolbar's entry for a ribbon group: a button that opens a copy of the group. The original group stays
/// in its tab; the copy (made with RibbonGroup2.CloneMe) stands in the button's drop-down. The other version of this class
/// is C1/Win/Ribbon/RibbonQatGroupButton.cs (left out with the first item model).
/// </summary>
public class GroupQatItem : RibbonItem2
{
	private RibbonGroup2 _group;
	private readonly RibbonGroup2 _groupImage;

	internal GroupQatItem(RibbonGroup2 group)
	{
		_group = group;
		_groupImage = group.CloneMe();
		XRibbonQatGroupButton.SetGroup(_groupImage.XRibbonGroup);
	}

	internal override void InitializeItem()
	{
		XRibbonElement = new XRibbonQatGroupButton(this);
	}

	internal override void InitializeEvents()
	{
		SharedItem = new SharedItem(XRibbonElement);
	}

	internal override RibbonItemTypeCode GetTypeCode()
	{
		return RibbonItemTypeCode.QatGroupButton;
	}

	internal override bool SetRibbonControl(IRibbonControl rc)
	{
		// The display copy follows this button to its ribbon.
		if (base.SetRibbonControl(rc))
		{
			((IRibbonItem)_groupImage).SetOwner(this, null);
			return true;
		}
		return false;
	}

	internal override string GetTextLabel()
	{
		// The label comes from the display copy.
		return ((IRibbonItem)_groupImage).TextLabel;
	}

	protected override void Dispose(bool disposing)
	{
		// Only the display copy is disposed; the original group belongs to its tab.
		if (!IsDisposed)
		{
			_groupImage.Dispose();
			_group = null;
		}
		base.Dispose(disposing);
	}

	public override bool Equals(object obj)
	{
		// Equality and the hash code both come from the display copy.
		return obj is GroupQatItem other && _groupImage.Equals(other._groupImage);
	}

	public override int GetHashCode()
	{
		return _groupImage.GetHashCode();
	}

	/// <summary>
	/// Returns the referenced ribbon group.
	/// </summary>
	public RibbonGroup2 InnerGroup
	{
		get { return _group; }
	}

	internal XRibbonQatGroupButton XRibbonQatGroupButton
	{
		get { return (XRibbonQatGroupButton)XRibbonElement; }
	}

	/// <summary>
	/// The item (the QAT) that holds this entry.
	/// </summary>
	internal IRibbonItem Parent
	{
		get { return ((IRibbonItem)this).Owner; }
	}

	[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public override SupportedGroupSizing SupportedGroupSizing
	{
		get { return SupportedGroupSizing.Any; }
		set { }
	}

	/// <summary>
	/// The entry is always enabled; assignments are ignored.
	/// </summary>
	[Browsable(false)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public override bool Enabled
	{
		get { return true; }
		set { }
	}

	/// <summary>
	/// The entry is visible while its group is; assignments are ignored.
	/// </summary>
	[Browsable(false)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public override bool Visible
	{
		get { return _group.Visible; }
		set { }
	}
}
