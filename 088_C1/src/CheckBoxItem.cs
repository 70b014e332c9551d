using System;
using System.ComponentModel;
using System.Drawing;
using System.Xml;
using System.Windows.Forms;
using System.Windows.Automation.Provider;
using System.Windows.Automation;
using C1.Win.Ribbon;
using C1.Win.Ribbon.Localization;
using C1.Framework;
using TextImageRelation = C1.Win.Ribbon.TextImageRelation;

/// <summary>
/// Represents a check box within RibbonGroup popup.
/// </summary>
[DefaultEvent("CheckedChanged")]
internal class CheckBoxItem : ButtonControl, IToggleProvider
{
	/// <summary>
	/// Creates a new instance of CheckBoxItem class.
	/// </summary>
	public CheckBoxItem()
	{
	}

	internal override void InitializeItem()
	{
		// InitializeEvents passes XCheckBox, which casts this element, so the element must be
		// created before the shared item.
		XRibbonElement = new XRibbonCheckBox(this);
	}

	internal override void InitializeEvents()
	{
		// Checked and CheckedChanged depend on this SharedCheckBox; XCheck returns it by a cast.
		SharedItem = new SharedCheckBox(XCheckBox);
	}

	/// <summary>
	/// Initializes new CheckBoxItem fields by the values from parent collection.
	/// Called when new item is added to collection. This method might be called many times.
	/// </summary>
	/// <param name="collection">Parent collection where this item is added.</param>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public override void InitializeNew(RibbonItemCollection2 collection)
	{
		// Each time the item is added to a collection, its text is reset to the localized default;
		// this can run many times.
		Text = Strings.MiscStrings.CheckBox;
	}

	internal override RibbonItemTypeCode GetTypeCode()
	{
		return RibbonItemTypeCode.CheckBox;
	}

	/// <summary>
	/// Loads items geometry from xml Node.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public override void Load(XmlNode node, ISupportDeserialization rc)
	{
		((RibbonItem2)this).ReadXmlAttributes(node);
		((ButtonControl)this).ReadXmlAttributes(node);

		// A missing "checked" attribute loads as false, matching the DefaultValue and the Save
		// default.
		Checked = XmlUtil.Read(node, "checked", false);

		((ImageRibbonItem)this).ReadXmlAttributes(node);
	}

	/// <summary>
	/// Saves item as xml to specified XmlWriter
	/// </summary>
	/// <param name="writer">XmlWriter to save to.</param>
	public override void Save(XmlWriter writer)
	{
		writer.WriteStartElement("checkBox");

		((RibbonItem2)this).WriteXmlAttributes(writer);
		((ButtonControl)this).WriteXmlAttributes(writer);

		// The default false is passed so the writer can tell the default value from a set one;
		// Load reads it back with the same default.
		XmlUtil.Write(writer, "checked", Checked, false);

		((ImageRibbonItem)this).WriteXmlAttributes(writer);

		writer.WriteEndElement();
	}

	#region Public

	/// <summary>
	/// Gets or sets the image that is displayed on a CheckBoxItem.
	/// </summary>
	[Browsable(false)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public override Image LargeImage
	{
		get
		{
			// Images are always reported as absent, and values set here are dropped.
			return null;
		}
		set
		{
			// Buttons/Checkboxes don't support image
		}
	}

	/// <summary>
	/// Gets or sets text and image relation for LargeImage on CheckBoxItem
	/// </summary>
	[Browsable(false)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public override TextImageRelation TextImageRelation
	{
		get
		{
			return TextImageRelation.Automatic;
		}
		set
		{
			// Buttons/Checkboxes don't support image
		}
	}

	/// <summary>
	/// Gets or sets delay before the first repeat pressing
	/// </summary>
	[Browsable(false)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public override int RepeatPressDelay
	{
		get
		{
			return 0;
		}
		set
		{
			// RepeatPress is not supported by CheckBoxItem
		}
	}

	/// <summary>
	/// Gets or sets interval between raising Clicked event on CheckBoxItem
	/// </summary>
	[Browsable(false)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public override int RepeatPressInterval
	{
		get
		{
			// Repeat press is unsupported, so this fixed value is returned and any value set is
			// ignored.
			return 150;
		}
		set
		{
			// RepeatPress is not supported by CheckBoxItem
		}
	}

	/// <summary>
	/// Gets or sets string which represents shortcut key displayed for this item in a Screen Tips
	/// </summary>
	[Browsable(false)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	[Localizable(false)]
	public override string ShortcutKeyDisplayString
	{
		get
		{
			return string.Empty;
		}
		set
		{
			// not supported
		}
	}

	/// <summary>
	/// Gets or sets a value determining whether the user should draw the owned item(entity)
	/// manually.
	/// </summary>
	[Browsable(false)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public override bool OwnerDraw
	{
		get
		{
			return false;
		}
		set
		{
			// not supported
		}
	}

	/// <summary>
	/// Gets or sets a value indicating whether the button is checked.
	/// </summary>
	[C1Category("Appearance")]
	[C1Description("RibbonCheckBox.Checked", "Gets or sets this check button's checked state.")]
	[DefaultValue(false)]
	public bool Checked
	{
		// The checked state lives in the shared item's MouseLeft member; the name is reused, so
		// read it as the checked flag, not as mouse state.
		get { return XCheck.MouseLeft; }
		set
		{
			// The event is raised only on a real change, so setting the same value twice, or
			// loading the default false, raises nothing.
			if (XCheck.MouseLeft != value)
			{
				XCheck.MouseLeft = value;
				NotifyCheckedChanged();
			}
		}
	}

	/// <summary>
	/// Occurs whenever the Checked property is changed.
	/// </summary>
	[C1Category("Behavior")]
	[C1Description("RibbonCheckBox.CheckedChanged", "Occurs whenever the Checked property is changed.")]
	public event EventHandler CheckedChanged
	{
		// CheckedChanged handlers are stored on the shared item's MouseEntered event, and
		// OnCheckedChanged reads them back through GetMouseEnterHandler; both must keep using the
		// same member.
		add { XCheck.MouseEntered += value; }
		// The shared item may already be gone when handlers are removed late, so removal is
		// skipped rather than failing.
		remove { if (XCheck != null) XCheck.MouseEntered -= value; }
	}

	/// <summary>
	/// Raises the CheckedChanged event.
	/// </summary>
	/// <param name="e">Event data.</param>
	protected virtual void OnCheckedChanged(EventArgs e)
	{
		EventHandler handler = XCheck.GetMouseEnterHandler();
		if (handler != null)
			handler(this, e);
	}

	internal void NotifyCheckedChanged()
	{
		// After disposal no handler or ribbon notification runs, even if the state is changed.
		if (!IsDisposed)
		{
			OnCheckedChanged(EventArgs.Empty);
			// Local handlers run first, then the ribbon-wide CheckedChanged notification.
			NotifyRibbonEvent(RibbonEventType.CheckedChanged);
		}
	}

	#endregion

	#region Hidden, border events

	/// <summary>
	/// Border event, not supported by CheckBoxItem.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	[Browsable(false)]
	public new event EventHandler DoubleClick
	{
		// Handlers added here are dropped and never called.
		add{}
		remove{}
	}

	/// <summary>
	/// Border event, not supported by CheckBoxItem.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	[Browsable(false)]
	public new event MeasureItemEventHandler MeasureItem
	{
		add{}
		remove{}
	}

	/// <summary>
	/// Border event, not supported by CheckBoxItem.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	[Browsable(false)]
	public new event DrawItemEventHandler DrawItem
	{
		add{}
		remove{}
	}

	#endregion

	#region Private Fields

	private XRibbonCheckBox XCheckBox
	{
		get { return (XRibbonCheckBox)XRibbonElement; }
	}

	private SharedCheckBox XCheck
	{
		get { return (SharedCheckBox)SharedItem; }
	}

	#endregion

	#region IToggleProvider

	System.Windows.Automation.ToggleState IToggleProvider.ToggleState
	{
		get
		{
			// Only On and Off are reported; the indeterminate state is never used.
			return Checked ? System.Windows.Automation.ToggleState.On : System.Windows.Automation.ToggleState.Off;
		}
	}

	void IToggleProvider.Toggle()
	{
		// Toggling goes through the Checked setter, so accessibility tools raise the same events
		// as a user click.
		Checked = !Checked;
	}

	#endregion
}
