using System.Drawing;
using System.ComponentModel;
using C1.Framework;
using System;
using System.Xml;
using System.Globalization;
using System.Collections;
using C1.Win.Ribbon.Localization;

namespace C1.Win.Ribbon
{
	/// <summary>
	/// Represents a contextual tab group, visible at runtime only. Contextual tab groups contain 
	/// normal <see cref="RibbonTab"/>s, which are relevant in the current context, only.
	/// A typical use case in Microsoft Word is, for example, the "Image Tools Format" contextual tab 
	/// group with its tabs: Format, Arrange and Format. It is only visible if an image is selected.
	/// </summary>
	[DesignerAttribute("C1.Win.Ribbon.Design.RibbonTabGroupDesigner"), DesignTimeVisible(false), ToolboxItemAttribute(false)]
	public class ContextualTabGroup : System.ComponentModel.Component, IRibbonItem, ISupportDpi
	{
		#region Fields

		private XRibbonContextualTabGroup m_tabGroup;
		private RibbonTabCollection2 m_tabs;
		private IRibbonControl ribbon;
		private RibbonTabGroupCollection2 m_Owner;
		private object m_Tag;
		private bool m_disposed;
		private bool m_removed;
		private string m_Id = string.Empty;
		#endregion

		#region Constructor

		/// <overload>
		/// Initializes a new instance of the <see cref="RibbonContextualTabGroup"/> class.
		/// </overload>
		public ContextualTabGroup()
			: this(string.Empty)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="RibbonContextualTabGroup"/> class using the specified text.
		/// </summary>
		/// <param name="text">Initial text of the RibbonContextualTabGroup.</param>		
		public ContextualTabGroup(string text)
		{
			m_tabs = new RibbonTabCollection2(this);
			m_tabGroup = new XRibbonContextualTabGroup(this);
			Text = text;
		}
		#endregion

		#region Implementation

		internal void OnRemoved()
		{
			// Guards against a second run, since Dispose calls this and removal may already have
			// called it.
			if ( m_removed )
				return;
			if ( ribbon != null )
			{
				IRibbonClientDesigner clientDesigner = ribbon.ClientDesigner;
				if ( clientDesigner != null )
					clientDesigner.RemoveFloatieOwner(m_tabGroup);
			}
			// Disposes every tab in the group, so the tabs cannot be reused after the group is
			// removed.
			m_tabs.ClearAndDisposeTabs();
			m_removed = true;
		}

		/// <summary>
		/// Releases the unmanaged resources used by the Component and optionally releases 
		/// the managed resources.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Runs before the disposed check, so it also runs on repeat Dispose calls; the
				// removed flag makes that harmless.
				OnRemoved();
			}
			base.Dispose(disposing);
			if (m_disposed)
				return;
			if (disposing)
			{
				if (ribbon is RibbonControl2)
				{
					RibbonTabGroupCollection2 tgs = ((RibbonControl2)ribbon).ContextualTabGroups;
					// Removes the group from its owning ribbon only once; later calls return at
					// the disposed check above.
					if (tgs != null && tgs.Count > 0)
						tgs.Remove(this);
				}
			}
			m_disposed = true;
		}
		#endregion

		#region initialization
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void InitializeNew()
		{
			Text = Strings.MiscStrings.TabGroup;
		}
		#endregion

		#region IRibbonItem Members
		bool IRibbonItem.Initializing
		{
			get
			{
				return m_initializing;
			}
		}

		string IRibbonItem.Name
		{
			get
			{
				return Name;
			}
		}

		IRibbonControl IRibbonItem.RibbonControl
		{
			get
			{
				return ribbon;
			}
			set
			{
				SetRibbonControl(value);
			}
		}

		bool IRibbonItem.ParentVisible
		{
			get
			{
				return Visible;
			}
		}

		void IRibbonItem.OnParentVisibleUpdated()
		{
			UpdateState();
		}

		IRibbonItem IRibbonItem.Owner
		{
			get
			{
				// The cast throws if the ribbon control does not also implement IRibbonItem; a
				// null ribbon yields null.
				return (IRibbonItem)ribbon;
			}
		}

		void IRibbonItem.SetOwner(IRibbonItem owner, System.Collections.CollectionBase coll)
		{
			// The cast throws unless the collection is a RibbonTabGroupCollection; null is
			// accepted.
			m_Owner = (RibbonTabGroupCollection2)coll;
			// A null owner detaches the group: the floatie registration is dropped and the ribbon
			// reference is cleared.
			if ( owner != null )
			{
				SetRibbonControl(owner.RibbonControl);
			}
			else if (ribbon != null)
			{
				IRibbonClientDesigner clientDesigner = ribbon.ClientDesigner;
				if ( clientDesigner != null )
					clientDesigner.RemoveFloatieOwner(m_tabGroup);
				ribbon = null;
			}
			// Visibility is refreshed after every change of owner, so headers follow the new
			// parent.
			UpdateState();
		}

		RibbonItemTypeCode IRibbonItem.TypeCode
		{
			get
			{
				return RibbonItemTypeCode.ContextualTabGroup;
			}
		}

		Element IRibbonItem.ThisElement
		{
			get
			{
				return m_tabGroup;
			}
		}

		string IRibbonItem.TextLabel
		{
			get
			{
				return Text;
			}
		}

		RibbonItemCollectionBase IRibbonItem.GetItems(ItemListType listType)
		{
			return null;
		}

		ElementList IRibbonItem.GetElements(ItemListType listType)
		{
			return null;
		}

		Type[] IRibbonItem.GetEditorNewItemTypes(ItemListType listType)
		{
			return null;
		}

		bool IRibbonItem.IsValidItem(IRibbonItem item, ItemListType listType)
		{
			return false;
		}

		string IRibbonItem.GetEditorCaption(ItemListType listType)
		{
			return null;
		}

		#endregion

		#region Private

		private void SetRibbonControl(IRibbonControl c)
		{
			// A null control is ignored here; detaching goes through SetOwner with a null owner
			// instead.
			if ( c != null )
			{
				if ( ribbon != null )
				{
					// Re-attaching to the same ribbon returns early, so the floatie owner is not
					// registered twice.
					if ( ribbon == c )
						return;
					IRibbonClientDesigner clientDesigner = ribbon.ClientDesigner;
					if ( clientDesigner != null )
						clientDesigner.RemoveFloatieOwner(m_tabGroup);
				}
				ribbon = c;
				IRibbonClientDesigner clientDesigner2 = c.ClientDesigner;
				if ( clientDesigner2 != null )
					clientDesigner2.AddTabGroupFloatieOwner(this);

				// The tabs follow the group to the new ribbon control.
				m_tabs.SetRibbonControl(ribbon);
			}
		}
		#endregion

		#region Scaling
		int ISupportDpi.LogicalToDeviceUnits(int value)
		{
			// The DPI members forward to the ribbon and fail if the group has no ribbon yet.
			return ((ISupportDpi)ribbon).LogicalToDeviceUnits(value);
		}

		Size ISupportDpi.LogicalToDeviceUnits(Size size)
		{
			return ((ISupportDpi)ribbon).LogicalToDeviceUnits(size);
		}

		void ISupportDpi.ScaleBitmapLogicalToDevice(ref Bitmap bmp)
		{
			ribbon.ScaleBitmapLogicalToDevice(ref bmp);
		}

		Thickness ISupportDpi.LogicalToDeviceUnits(int left, int top, int right, int bottom)
		{
			return ((ISupportDpi)ribbon).LogicalToDeviceUnits(left, top, right, bottom);
		}

		Thickness ISupportDpi.LogicalToDeviceThickness(Thickness t)
		{
			return ribbon.LogicalToDeviceThickness(t);
		}
		#endregion

		#region Serialization

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void Load(XmlNode node, IRibbonControl rc)
		{
			Text = C1.Framework.XmlUtil.Read(node, "text", string.Empty);
			string tag = C1.Framework.XmlUtil.Read(node, "tag", string.Empty);
			if ( tag.Length > 0 )
				Tag = tag;
			tag = C1.Framework.XmlUtil.Read(node, "color", string.Empty);
			if (tag.Length > 0)
			{
				// Enum.Parse throws on a name that is not a ContextualTabColor member, and is
				// case-sensitive.
				Color = (ContextualTabColor)(Enum.Parse(typeof(ContextualTabColor), tag));
			}
			else
			{
				// A missing attribute means Orange, matching Save, which omits Orange.
				Color = ContextualTabColor.Orange;
            }

            tag = C1.Framework.XmlUtil.Read(node, "font", string.Empty);
			if (tag.Length == 0)
			{
				Font = null;
			}
			else
			{
				TypeConverter fc = TypeDescriptor.GetConverter(typeof(Font));
				Font = (Font)fc.ConvertFromString(null, CultureInfo.InvariantCulture, tag);
			}
			// "foreColor0x" holds hex ARGB as written by Save; the decimal "foreColor" attribute
			// is read only when it is absent.
			tag = C1.Framework.XmlUtil.Read(node, "foreColor0x", string.Empty);
			if (tag.Length > 0)
			{
				// Hex "FF0000FF" parses as an ARGB int giving opaque blue; eight digits with a
				// high bit set give a negative int.
				ForeColor = RibbonColorPalette.FromArgb(int.Parse(tag, NumberStyles.AllowHexSpecifier));
			}
			else
			{
				tag = C1.Framework.XmlUtil.Read( node, "foreColor", string.Empty);
				if ( tag.Length > 0 )
				{
					ForeColor = RibbonColorPalette.FromArgb( int.Parse( tag ) );
				}
				else
					ResetForeColor();
			}
			Clickable = C1.Framework.XmlUtil.Read(node, "clickable", true);
			Visible = C1.Framework.XmlUtil.Read(node, "visible", true);
			ToolTip = C1.Framework.XmlUtil.Read(node, "toolTip", string.Empty);
			// Existing tabs are disposed before loading, so a load replaces the tabs rather than
			// adding to them.
			m_tabs.ClearAndDisposeTabs();
			XmlNodeList tabNodes = node.SelectNodes("tab");
			foreach ( XmlNode tabNode in tabNodes )
			{
				RibbonTabItem tab = new RibbonTabItem();
				// The tab is named before it is added to the collection and loaded.
				tab.Name = C1.Framework.XmlUtil.Read(tabNode, "id", string.Empty);
				m_tabs.Add(tab);
				tab.Load(tabNode, rc);
			}
			// Raised only after all tabs are loaded, so handlers see the whole group.
			rc.RaiseTabGroupDeserialized(new TabGroupDeserializedEventArgs(this));
		}
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void Save(XmlWriter writer)
		{
			writer.WriteStartElement("tabGroup");
			C1.Framework.XmlUtil.Write(writer, "id", Name, string.Empty);
			C1.Framework.XmlUtil.Write(writer, "text", Text, string.Empty);
			// Only string tags are written; other tag objects are lost on a round trip.
			if (Tag is string)
				C1.Framework.XmlUtil.Write(writer, "tag", (string)Tag, string.Empty);
			// Orange is the default, so it is written only when the colour differs.
			if (Color != ContextualTabColor.Orange)
			{
				writer.WriteAttributeString("color", Color.ToString());
            }
            if (Font != null)
			{
				string v = TypeDescriptor.GetConverter(typeof(Font)).ConvertToString(null, CultureInfo.InvariantCulture, Font);
				writer.WriteAttributeString("font", v);
			}
			if ( ShouldSerializeForeColor() )
				writer.WriteAttributeString("foreColor0x", ForeColor.ToArgb().ToString("X8"));
			// These writes take a default value, as with "id" and "text" above.
			C1.Framework.XmlUtil.Write(writer, "clickable", Clickable, true);
			C1.Framework.XmlUtil.Write(writer, "visible", Visible, true);
			C1.Framework.XmlUtil.Write(writer, "toolTip", ToolTip, string.Empty);
			foreach ( RibbonTabItem tab in m_tabs )
			{
				tab.Save(writer);
			}
			writer.WriteEndElement();
		}
		#endregion

		#region Properties

		#region Design-Time Properties

		/// <summary>
		/// Gets whether this RibbonContextualTabGroup object has been disposed.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden)]
		public bool IsDisposed
		{
			get { return m_disposed; }
		}

		#region Name Property

		/// <summary>
		/// Returns the name of this RibbonContextualTabGroup object.
		/// </summary>
		/// <remarks>
		/// Returns the site name if the RibbonContextualTabGroup is sited; 
		/// otherwise the assigned name.
		/// </remarks>
		[Browsable(false)]
		public string Name
		{
			get
			{
				// Once the group is sited, the site name takes precedence over the assigned id.
				if ( Site == null )
				{
					return m_Id;
				}
				return Site.Name;
			}
			set
			{
				// Null is stored as an empty string, so Name and ID never return null from the
				// stored id.
				m_Id = value != null ? value : string.Empty;
			}
		}

		/// <summary>
		/// Returns whether the Name should be serialized.
		/// </summary>
		/// <returns></returns>
		protected bool ShouldSerializeName()
		{
			// Name and ID are opposites: ID is serialized only when the ribbon uses permanent IDs.
			return ribbon == null || !ribbon.PermanentIDs;
		}
		#endregion

		#region ID Property

		/// <summary>
		/// Gets or sets the Id of this control.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public string ID
		{
			get
			{
				return m_Id;
			}
			set
			{
				Name = value;
			}
		}

		/// <summary>
		/// Returns whether the ID should be serialized.
		/// </summary>
		/// <returns></returns>
		protected bool ShouldSerializeID()
		{
			return ribbon != null && ribbon.PermanentIDs;
		}
		#endregion

		#endregion

		#region Apperance

		/// <summary>
		/// Gets or sets the caption text for the contextual tab group.
		/// </summary>
		[C1Category("Appearance")]
		[C1Description("RibbonContextualTabGroup.Text", "The caption text for the contextual tab group.")]
		[Localizable(true)]
		[DefaultValue("")]
		public String Text
		{
			get
			{
				return m_tabGroup.Text;
			}
			set
			{
				m_tabGroup.Text = (string)value;
			}
		}

		/// <summary>
		/// Gets or sets the color of the contextual tab group.
		/// </summary>
		[C1Category("Appearance")]
		[C1Description("RibbonContextualTabGroup.Color", "The color of the contextual tab group.")]
		[DefaultValue(ContextualTabColor.Orange)]
		public ContextualTabColor Color
		{
			get
			{
				switch (m_tabGroup.TabColor)
				{
					case RibbonTabColor.Blue:
						return ContextualTabColor.Blue;
					case RibbonTabColor.Cyan:
						return ContextualTabColor.Cyan;
					case RibbonTabColor.Green:
						return ContextualTabColor.Green;
					case RibbonTabColor.Orange:
						return ContextualTabColor.Orange;
					case RibbonTabColor.Red:
						return ContextualTabColor.Red;
					case RibbonTabColor.Violet:
						return ContextualTabColor.Violet;
					// Any value not listed, including Yellow, maps to Yellow in both directions.
					default:
						return ContextualTabColor.Yellow;
				}
			}
			set
			{
				RibbonTabColor rtc;
				switch (value)
				{
					case ContextualTabColor.Blue:
						rtc = RibbonTabColor.Blue;
						break;

					case ContextualTabColor.Cyan:
						rtc = RibbonTabColor.Cyan;
						break;

					case ContextualTabColor.Green:
						rtc = RibbonTabColor.Green;
						break;

					case ContextualTabColor.Orange:
						rtc = RibbonTabColor.Orange;
						break;

					case ContextualTabColor.Red:
						rtc = RibbonTabColor.Red;
						break;

					case ContextualTabColor.Violet:
						rtc = RibbonTabColor.Violet;
						break;

					default:
						rtc = RibbonTabColor.Yellow;
						break;
				}
				m_tabGroup.TabColor = rtc;
			}
		}

		/// <summary>
		/// Gets or sets the Font used by the RibbonContextualTabGroup.
		/// </summary>
		[C1Category("Appearance")]
		[C1Description("RibbonContextualTabGroup.Font", "The Font used by the RibbonContextualTabGroup.")]
		[Localizable(true)]
		[DefaultValue((string)null)]
		public Font Font
		{
			get
			{
				return m_tabGroup.TabGroupFont;
			}
			set
			{
				m_tabGroup.TabGroupFont = value;
			}
		}

		/// <summary>
		/// Gets or sets the Color used to display text in the RibbonContextualTabGroup.
		/// </summary>
		[C1Category("Appearance")]
		[C1Description("RibbonContextualTabGroup.ForeColor", "The Color used to display text in the RibbonContextualTabGroup.")]
		public Color ForeColor
		{
			get
			{
				return m_tabGroup.TextColor;
			}
			set
			{
				m_tabGroup.TextColor = value;
			}
		}

		protected bool ShouldSerializeForeColor()
		{
			// Transparent marks the colour as unset, so it is neither saved nor restored.
			return ForeColor != System.Drawing.Color.Transparent;
		}

		protected void ResetForeColor()
		{
			ForeColor = System.Drawing.Color.Transparent;
		}

		#endregion

		/// <summary>
		/// Gets or sets user-defined data associated with the RibbonContextualTabGroup.
		/// </summary>
		[C1Category("Data")]
		[C1Description("RibbonContextualTabGroup.Tag", "User-defined data associated with the RibbonContextualTabGroup.")]
		[TypeConverter(typeof(StringConverter)), DefaultValue((string)null)]
		public object Tag
		{
			get
			{
				return m_Tag;
			}
			set
			{
				m_Tag = value;
			}
		}

		/// <summary>
		/// Gets or sets the ToolTip string.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("RibbonContextualTabGroup.ToolTip", "Gets or sets the ToolTip string.")]
		[DefaultValue(""),Localizable(true)]
		[System.ComponentModel.Editor("C1.Win.Ribbon.Design.ToolTipEditor",
			typeof(System.Drawing.Design.UITypeEditor))]
		public string ToolTip
		{
			get
			{
				return m_tabGroup.ToolTipText;
			}
			set
			{
				m_tabGroup.ToolTipText = value;
			}
		}

		/// <summary>
		/// Specifies whether it is allowed to click the caption of this tab group.
		/// </summary>
		/// <remarks>
		/// If true, the <see cref="Click"/> event is raised.
		/// </remarks>
		[C1Category("Behavior")]
		[C1Description("RibbonContextualTabGroup.Clickable", "Specifies whether it is allowed to click the caption of this tab group.")]
		[DefaultValue(true)]
		public bool Clickable
		{
			get
			{
				return m_tabGroup.Enabled;
			}
			set
			{
				m_tabGroup.Enabled = value;
			}
		}

		/// <summary>
		/// Gets or sets whether the contextual tab group is visible.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("RibbonContextualTabGroup.Visible", "Gets or sets whether the contextual tab group is visible.")]
		[DefaultValue(true)]
		public bool Visible
		{
			get
			{
				return m_tabGroup.ShowWhenContextual;
			}
			set
			{
				// Only a change triggers UpdateState, avoiding relayout and tab reselection on
				// repeat assignments.
				if ( Visible != value )
				{
					m_tabGroup.ShowWhenContextual = value;
					UpdateState();
				}
			}
		}

		private void UpdateState()
		{
			bool newVisible = Visible;
			// Compares with both the element and its header, so a stale header is also fixed.
			if (m_tabGroup.Visible != newVisible || m_tabGroup.TopLine.Visible != newVisible)
			{
				m_tabs.UpdateVisibility();
				m_tabGroup.Visible = newVisible;
				m_tabGroup.TopLine.Visible = newVisible;
				// Without an attached, initialized ribbon only the element state changes; the cast
				// below needs a ribbon.
				if ( this.m_initializing )
					return;
				RibbonControl2 r = (RibbonControl2)ribbon;
				ILicenseStatus rtg = r.RootElement;
				if ( !rtg.IsHidden )
				{
					// On show, a tab is selected only if none is selected yet.
					if ( newVisible )
					{
						// try to set one
						if ( rtg.SelectedTab == null )
							r.SelectFirstVisibleTab(null);
					}
					else
					{
						ElementList contextTabs = m_tabGroup.TopLine.Children;
						int numTabs = contextTabs.Count;
						for (int i = 0; i < numTabs; i++)
						{
							// On hide, another tab is selected only if the checked tab belongs to
							// this group, since a hidden tab cannot stay active.
							if (((XRibbonTab)contextTabs[i]).Checked)
							{
								// the actually active tab is a contextual tab.
								// select the first visible tab
								r.SelectFirstVisibleTab(null);
								break;
							}
						}
					}
				}
				// Both update calls run in this order whether or not the tab selection changed.
				r.UpdateState(false, true);
				r.UpdateState(true, false);
			}
		}

		/// <summary>
		/// Gets the collection of tabs in this RibbonContextualTabGroup.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("RibbonContextualTabGroup.Tabs", "Gets the collection of tabs in this RibbonContextualTabGroup.")]
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Content)]
		public RibbonTabCollection2 Tabs
		{
			get { return m_tabs; }
		}

		/// <summary>
		/// Returns whether the Tabs collection should be serialized.
		/// </summary>
		protected bool ShouldSerializeTabs()
		{
			return m_tabs.Count > 0;
		}

        /// <summary>
        /// Gets the related <see cref="T:C1.Win.Ribbon.C1Ribbon"/> control.
        /// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden)]
		public RibbonControl2 Ribbon
		{
			get { return (RibbonControl2)ribbon; }
		}

		/// <summary>
		/// Gets the collection which owns this RibbonContextualTabGroup.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden)]
		public RibbonTabGroupCollection2 OwnerCollection
		{
			get { return m_Owner; }
		}

		#endregion

		#region Events
		/// <summary>
		/// Occurs when the caption of a <see cref="RibbonContextualTabGroup"/> is clicked.
		/// </summary>
		/// <remarks>
		/// The event will not fire if the <see cref="Clickable"/> property is set to false.
		/// </remarks>
		[C1Category("Behavior")]
		[C1Description("RibbonContextualTabGroup.Click", "Occurs when the caption of a contextual tab group is clicked.")]
		public event System.EventHandler Click;

		/// <summary>
		/// Called when the <see cref="RibbonContextualTabGroup"/> is clicked.
		/// </summary>
		/// <param name="e">A System.EventArgs that contains the event data.</param>
		protected virtual void OnClick( System.EventArgs e )
		{
			if ( Click != null )
				Click(this, e);
		}

		internal void RaiseClick()
		{
			// Clicks on a disposed group are ignored.
			if ( !IsDisposed )
			{
				OnClick(System.EventArgs.Empty);
				FireRibbonEvent(RibbonEventType.Click);
			}
		}
		#endregion

		/// <summary>
		/// Gets the underlying <see cref="Element"/> object which represents the RibbonContextualTabGroup in UI.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), EditorBrowsable(EditorBrowsableState.Never)]
		public XRibbonContextualTabGroup XTabGroup
		{
			get
			{
				return m_tabGroup;
			}
		}

		internal bool m_initializing
		{
			get
			{
				// No ribbon, a ribbon still initializing, or a disposed group all count as
				// initializing, which suppresses ribbon events and updates.
				return ribbon == null || ribbon.Initializing || m_disposed;
			}
		}

		private void FireRibbonEvent(RibbonEventType evt)
		{
			if ( !m_initializing )
				ribbon.RaiseRibbonEvent(this, evt);
		}

		#region Container

		System.ComponentModel.IContainer IRibbonItem.Container
		{
			get
			{
				return base.Container;
			}
		}
		#endregion
	}
}
