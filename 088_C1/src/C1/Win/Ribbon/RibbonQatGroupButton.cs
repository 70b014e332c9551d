using System.ComponentModel;
using C1.Win.Ribbon.Localization;

namespace C1.Win.Ribbon
{
	/// <summary>
	/// Represents a RibbonQatGroupButton for the quick access toolbar (QAT).
	/// </summary>
	public class RibbonQatGroupButton : RibbonItem
	{
		#region Private vars:

		RibbonGroup _group;
		/// <summary>
		/// This copy of the group is owned by the button and used for display. The original group
		/// is only referenced.
		/// </summary>
		RibbonGroup _groupImage;	// For showing image only;
		#endregion

		#region internal .ctors

		internal RibbonQatGroupButton(RibbonGroup group)
		{
			this._group = group;

			// The display copy must exist before the inner element is initialized from it. The
			// constructor relies on XRibbonElement already being created.
			this._groupImage = group.CreateForQatDlg();

			this.XRibbonQatGroupButton.InitializeByInnerGroup(this._groupImage.XRibbonGroup);
		}

		#endregion

		#region RibbonItem overrides
		/// <summary>
		/// Release resources of RibbonQatGroupButton.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Only the display copy is disposed. The original group belongs to the ribbon.
			if (!this.IsDisposed)
			{
				this._groupImage.Dispose();
				this._group = null;
			}
			base.Dispose(disposing);
		}

		#region CreateXRibbonItem
		/// <summary>
		/// Creates a specialized Ribbon element for this object.
		/// </summary>
		internal override void CreateXRibbonItem()
		{
			this.XRibbonElement = new XRibbonQatGroupButton(this);
		}
		#endregion CreateXRibbonItem

		#region CreateSharedItem
		internal override void CreateSharedItem()
		{
			this.SharedItem = new SharedItem(this.XRibbonElement);
		}
		#endregion CreateSharedItem

		internal override RibbonItemTypeCode GetItemTypeCode()
		{
			return RibbonItemTypeCode.QatGroupButton;
		}

		/// <summary>
		/// Processes RibbonItem specific work when the parent changes.
		/// </summary>
		/// <param name="parent">The parent control.</param>
		/// <returns>True if the base processing succeeded; otherwise, false.</returns>
		internal override bool OnParentChanging(IRibbonControl parent)
		{
			// When the parent changes, the display copy is re-owned by this button so that it
			// follows it.
			if (base.OnParentChanging(parent))
			{
				((IRibbonItem)this._groupImage).SetOwner(this, null);
				return true;
			}
			else
				return false;
		}
		#endregion

		/// <summary>
		/// Gets the TextLabel of _groupImage.
		/// </summary>
		internal override string GetTextLabel()
		{
			// The label comes from the display copy, not from this item.
			return ((IRibbonItem)this._groupImage).TextLabel;
		}
		#region Overriden Object Methods
		/// <summary>
		/// Determines whether the specified System.Object is equal to the current RibbonQatGroupButton.
		/// </summary>
		/// <param name="obj">The System.Object to compare with the current RibbonQatGroupButton.</param>
		/// <returns>True if the specified System.Object is equal to the current RibbonQatGroupButton; otherwise, false.</returns>
		public override bool Equals(object obj)
		{
			// Equality and the hash code both come from the display copy, so the two stay
			// consistent.
			RibbonQatGroupButton tempButton = obj as RibbonQatGroupButton;
			return tempButton != null && this._groupImage.Equals(tempButton._groupImage);
		}
		/// <summary>
		/// Serves as a hash function for a particular type.
		/// </summary>
		/// <returns>A hash code for the current RibbonQatGroupButton.</returns>
		public override int GetHashCode()
		{
			return this._groupImage.GetHashCode();
		}
		#endregion

		#region public properties

		#region public InnerGroup
		/// <summary>
		/// Returns the original Ribbon group.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("RibbonQatGroupButton.InnerGroup", "Returns a referenced Ribbon group.")]
		public RibbonGroup InnerGroup
		{
			get { return this._group; }
		}
		#endregion

		#region SupportedGroupSizing
		/// <summary>
		/// Sizes that this RibbonQatGroupButton supports.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override SupportedGroupSizing SupportedGroupSizing
		{
			get { return SupportedGroupSizing.Any; }
			set { }
		}
		#endregion SupportedGroupSizing

		#region Enabled
		/// <summary>
		/// Gets or sets a value indicating whether the item is enabled.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override bool Enabled
		{
			// The button is always enabled, and assignments are ignored.
			get { return true; }
			set { }
		}
		#endregion Enabled

		#region Visible
		/// <summary>
		/// Gets or sets a value indicating whether the RibbonQatGroupButton is visible.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override bool Visible
		{
			// Visibility follows the original group, and assignments are ignored. This needs
			// _group, which is null after Dispose.
			get { return this._group.Visible; }
			set { }
		}
		#endregion Visible

		#region Tag
		/// <summary>
		/// Reset to return null, with no serialized value in designer code. Should be defined as public internally.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public object Tag
		{
			get { return null; }
			set { }
		}
		#endregion Tag

		#region ToolTip
		/// <summary>
		/// Returns the tooltip of the button, with no serialized value in designer code.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Localizable(false)]
		public override string ToolTip 
		{
			get { return this.XRibbonElement.ToolTip; }
			set { }
		}
		#endregion ToolTip

		#region Description
		/// <summary>
		/// Reset to return an empty string, with no serialized value in designer code.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Localizable(false)]
		public override string Description
		{
			get { return string.Empty; }
			set { }
		}
		#endregion Description

		#region ShowInSimplified
		/// <summary>
		/// Reset to return false, with no serialized value in designer code.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override bool ShowInSimplified
		{
			get { return false; }
			set { }
		}
		#endregion

		#region Security
		/// <summary>
		/// Provides access to XRibbonQatGroupButton or null.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public XRibbonQatGroupButton XRibbonQatGroupButton
		{
			get { return (XRibbonQatGroupButton)this.XRibbonElement; }
		}
		#endregion

		#endregion
	}
}
