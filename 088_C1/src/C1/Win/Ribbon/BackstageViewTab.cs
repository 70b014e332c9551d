using System;
using System.ComponentModel;
using System.Xml;
using C1.Framework;
using System.Drawing;
using System.Windows.Forms;
using C1.Win.Ribbon.Localization;

namespace C1.Win.Ribbon
{
    /// <summary>
    /// Its text, selection state, key tip and event handlers are all stored in a shared
    /// GrapeCity.Spreadsheet.WinForms.Ribbon.LicenseDialog3, so every property reads and writes that object.
    /// </summary>
    internal class BackstageViewTab : ImageRibbonItem
	{
		private Control m_control;

		#region Constructor
		/// <summary>
		/// Initializes a new instance of the <see cref="BackstageViewTab"/> class.
		/// </summary>
		public BackstageViewTab() : this(string.Empty, null, null)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="BackstageViewTab"/> class.
		/// </summary>
		/// <param name="text">Tab header text.</param>
		public BackstageViewTab(string text) : this(text, null, null)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="BackstageViewTab"/> class.
		/// </summary>
		/// <param name="text">Tab header text.</param>
		/// <param name="smallImage">Tab header small image.</param>
		public BackstageViewTab(string text, Image smallImage) : this(text, smallImage, null)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="BackstageViewTab"/> class.
		/// </summary>
		/// <param name="smallImage">Tab header small image.</param>
		public BackstageViewTab(Image smallImage) : this(string.Empty, smallImage, null)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="BackstageViewTab"/> class.
		/// </summary>
		/// <param name="text">Tab header text.</param>
		/// <param name="smallImage">Tab header small image.</param>
		/// <param name="largeImage">Tab header large image.</param>
		public BackstageViewTab(string text, Image smallImage, Image largeImage)
		: 
        base(smallImage, largeImage)
		{
			this.Text = text;
		}

		#endregion

		#region Overrides

		/// <summary>
		/// Creates new instance of <see cref="BackstageTabElement"/> associated with this object.
		/// </summary>
		internal override void InitializeItem()
		{
			// The element must exist before InitializeEvents runs, because the shared data is
			// built from it.
			this.XRibbonElement = new BackstageTabElement(this);
		}

		/// <summary>
		/// Creates new instance of <see cref="GrapeCity.Spreadsheet.WinForms.Ribbon.LicenseDialog3"/> that holds the data of this tab.
		/// </summary>
		internal override void InitializeEvents()
		{
			this.SharedItem = new global::GrapeCity.Spreadsheet.WinForms.Ribbon.LicenseDialog3(this.TabElement);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void InitializeNew(RibbonItemCollection2 collection)
		{
			this.AddDefaultIcon(collection);
			this.Text = Strings.MiscStrings.Tab;
		}

		internal override RibbonItemTypeCode GetTypeCode()
		{
			return RibbonItemTypeCode.BackstageViewTab;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
        public override void Load(XmlNode node, ISupportDeserialization rc)
		{
			((RibbonItem2)this).ReadXmlAttributes(node);
			// Three ReadXmlAttributes are called in turn: RibbonItem2's, this class's and the
			// base's. Each reads its own attributes, and Save writes them in the same order.
			this.ReadXmlAttributes(node);
			base.ReadXmlAttributes(node);
		}

		internal void ReadXmlAttributes(XmlNode node)
		{
			// A missing attribute reads as an empty string, which matches the default that Save
			// leaves unwritten.
			this.Text = XmlUtil.Read(node, "text", string.Empty);
			this.KeyTip = XmlUtil.Read(node, "keyTip", string.Empty);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void Save(XmlWriter writer)
		{
			writer.WriteStartElement("backstageViewTab");
			((RibbonItem2)this).WriteXmlAttributes(writer);
			this.WriteXmlAttributes(writer);
			base.WriteXmlAttributes(writer);
			writer.WriteEndElement();
		}

		internal void WriteXmlAttributes(XmlWriter writer)
		{
			// Values equal to the empty default are not written; Load restores them as empty.
			XmlUtil.Write(writer, "text", this.Text, string.Empty);
			XmlUtil.Write(writer, "keyTip", this.KeyTip, string.Empty);
		}
		#endregion

		#region Public Properties

		#region Behavior

		/// <summary>
		/// Gets or sets a <see cref="System.Windows.Forms.Control" /> used to fill the main area of the Backstage View while this tab is selected.
		/// </summary>
		[DefaultValue(null)]
		public Control Control
		{
			get { return this.m_control; }
			set
			{
				this.m_control = value;

				if (this.m_control != null)
				{
					// The control is removed from any parent it had when assigned.
					this.m_control.Parent = null;
				}

				// In design mode the control is stored here only and not passed on to the shared
				// data.
				if (!this.DesignMode)
				{
					this.SharedTabData.ImageRelation = value;
				}
			}
		}

		/// <summary>
		/// Gets a value indicating whether this tab is selected.
		/// </summary>
		[
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public bool Selected
		{
			get { return this.SharedTabData.ShowImage; }
			set
			{
				// Events are raised only when the state actually changes. Setting true raises
				// Select, and setting false raises Deselect.
				if (this.SharedTabData.ShowImage != value)
				{
					this.SharedTabData.ShowImage = value;

					if (value)
					{
						this.RaiseMouseEnter();
						return;
					}

					this.RaiseMouseLeave();
				}
			}
		}

		#endregion Behavior (category)

		#region Appearance

		/// <summary>
		/// Gets or sets the text associated with the <see cref="BackstageViewTab"/>.
		/// </summary>
		[
		C1Category("Appearance"), 
		C1Description("BackstageViewTab.Text", "Gets or sets the text associated with the BackstageViewTab."), 
        DefaultValue(""),
        Localizable(true)
		]
		public string Text
		{
			get { return this.SharedTabData.Text; }
			set { this.SharedTabData.Text = value; }
		}

        #endregion Appearance (category)

        #region Behavior (category)

        /// <summary>
        /// Gets or sets the KeyTip providing keyboard access to the <see cref="BackstageViewTab"/>
        /// </summary>
        [
        C1Category("Behavior"), 
        C1Description("BackstageViewTab.KeyTip", "Gets or sets the KeyTip providing keyboard access to the BackstageViewTab."),
        DefaultValue(""), 
        Localizable(true)
        ]
        public string KeyTip
        {
            get
            {
                return this.SharedTabData.ShowCaption;
            }
            set
            {
                this.SharedTabData.ShowCaption = value;
            }
        }

		#endregion Behavior (category)

		#endregion

		#region Protected Methods

		/// <summary>
		/// Raises the <see cref="Select"/> event.
		/// </summary>
		/// <param name="e">A <see cref="EventArgs"/> that contains the event data.</param>
		protected virtual void OnSelect(EventArgs e)
		{
			EventHandler handler = this.SharedTabData.InitializeComponent();
			if (handler != null)
			{
				handler(this, e);
			}
		}

		/// <summary>
		/// Raises the <see cref="Deselect"/> event.
		/// </summary>
		/// <param name="e">A <see cref="EventArgs"/> that contains the event data.</param>
		protected virtual void OnDeselect(EventArgs e)
		{
			EventHandler handler = this.SharedTabData.GetMouseLeaveHandler();
			if (handler != null)
			{
				handler(this, e);
			}
		}

		#endregion

		#region Events

		#region Behavior

		/// <summary>
		/// Occurs after a <see cref="BackstageViewTab"/> is selected.
		/// </summary>
		[
		C1Category("Behavior"),
		C1Description("BackstageViewTab.Select", "Occurs after a BackstageViewTab is selected."),
		]
		public event EventHandler Select
		{
			add
			{
				this.SharedTabData.MouseEntered += value;
			}
			remove
			{
				// Removal tolerates missing shared data, but adding a handler does not.
				if (this.SharedTabData != null)
				{
					this.SharedTabData.MouseEntered -= value;
				}
			}
		}

		internal void RaiseMouseEnter()
		{
			// Nothing is raised once the tab is disposed, so selection changes during teardown
			// stay silent.
			if (!this.IsDisposed)
			{
                this.OnSelect(EventArgs.Empty);
                this.NotifyRibbonEvent(RibbonEventType.SelectBackstageViewTab);
			}
		}

		/// <summary>
		/// Occurs after a <see cref="BackstageViewTab"/> is deselected.
		/// </summary>
		[
		C1Category("Behavior"),
		C1Description("BackstageViewTab.Deselect", "Occurs after a BackstageViewTab is deselected."),
		]
		public event EventHandler Deselect
		{
			add
			{
				this.SharedTabData.MouseLeft += value;
			}
			remove
			{
				if (this.SharedTabData != null)
				{
					this.SharedTabData.MouseLeft -= value;
				}
			}
		}

		internal void RaiseMouseLeave()
		{
			if (!this.IsDisposed)
			{
                this.OnDeselect(EventArgs.Empty);
                this.NotifyRibbonEvent(RibbonEventType.DeselectBackstageViewTab);
			}
		}

		#endregion Behavior (category)

		#region Property Hider

		/// <summary>
		/// Gets or sets a value that indicates whether the tab should be displayed in simplified ribbon mode.
		/// </summary>
		[
		Browsable(false),
		EditorBrowsable(EditorBrowsableState.Never),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public override bool ShowInSimplified
		{
			// Always false, and assignments are ignored, so a backstage tab never shows in
			// simplified mode.
			get { return false; }
			set { }
		}

		#endregion Property Hider

		#endregion

		#region Helpers

		internal BackstageTabElement TabElement
		{
			get { return (BackstageTabElement)this.XRibbonElement; }
		}

		internal global::GrapeCity.Spreadsheet.WinForms.Ribbon.LicenseDialog3 SharedTabData
		{
			get { return (global::GrapeCity.Spreadsheet.WinForms.Ribbon.LicenseDialog3)this.SharedItem; }
		}

		#endregion
	}
}
