using System;
using System.ComponentModel;
using C1.Win.Ribbon.Localization;

namespace C1.Win.Ribbon
{
    /// <summary>
    /// Represents a separator component of the Ribbon control.
    /// </summary>
    internal class RibbonSeparator : RibbonItem
	{
		#region Initialization
		/// <summary>
		/// Initializes a new instance of the <see cref="RibbonSeparator"/> class.
		/// </summary>
		public RibbonSeparator()
		{
		}
		// Creates a XRibbonSeparator instance.
		internal override void ah()
		{
			// The separator element gets a back reference to this item, and ak wraps it, so this
			// must run before ak.
			this.XRibbonElement = new as4(this);
		}
		// Creates a shared RibbonSeparator instance.
		internal override void ak()
		{
			// The shared separator holds the HiddenMode state, so HiddenMode may only be used
			// after this has run.
			this.SharedItem = new ei(
				this.XSeparator);
		}
		#endregion

		#region Overrides
        /// <summary>
        /// Returns the caption to use when this item is displayed in the editor for a ApplicationMenuItemCollection <see cref="RibbonApplicationMenu.Items"/> which supports specified type.
        /// This method is not intended to be used directly from your code.
        /// </summary>
        /// <returns>A <see cref="String"/> that represents the RibbonSeparator caption in the ApplicationMenuItemCollection editor.</returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override string GetCollectionEditorDisplayText()
        {
            // The localized caption is returned because a separator has no Text of its own to show
            // in the collection editor.
            return Strings.MiscStrings.Separator;
        }
        internal override RibbonItemTypeCode ai()
		{
			return RibbonItemTypeCode.Separator;
		}
		/// <summary>
		/// Loads the RibbonSeparator from the deserialized node.
		/// This method is not intended to be used directly from your code.
		/// </summary>
		/// <param name="node">The node of the serialized data.</param>
		/// <param name="rc">RibbonConfigurator object.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
        public override void Load(System.Xml.XmlNode node, ISupportDeserialization rc)
		{
            // Common item attributes are read first, then hiddenMode, which becomes false when the
            // attribute is absent.
            this.a(node);
            this.HiddenMode = C1.Framework.XmlUtil.Read(node, "hiddenMode", false);
        }
        /// <summary>
        /// Serializes the RibbonSeparator to the specified Writer.
        /// This method is not intended to be used directly from your code.
        /// </summary>
        /// <param name="writer">The XmlWriter where RibbonSeparator is serialized</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void Save(System.Xml.XmlWriter writer)
		{
			writer.WriteStartElement("separator");
            // Base attributes must be written before the end element; the order matches Load,
            // which reads common data first.
            base.b(writer);
			// The attribute is omitted when false, so Load's default of false restores the same
			// state.
			C1.Framework.XmlUtil.Write(writer, "hiddenMode", this.HiddenMode, false);
			writer.WriteEndElement();
		}
		#endregion

		#region Public Properties
        /// <summary>
        /// Gets or sets a value indicating if the item can be added to QAT by user regardless of the <see cref="RibbonQat.UserItemInterface"/> value.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public override bool CanBeAddedToQat
        {
            get { return base.CanBeAddedToQat; }
            set { base.CanBeAddedToQat = value; }
        }
        /// <summary>
        /// Gets or sets a value indicating whether the RibbonSeparator works but doesn't appear in a <see cref="RibbonGroup"/> (default value is false).
        /// </summary>
        [C1Category("Appearance")]
        [C1Description("RibbonSeparator.HiddenMode", "Gets or sets whether the RibbonSeparator works but doesn't appear in a RibbonGroup.")]
        [DefaultValue(false)]
        public bool HiddenMode
        {
            // The value is stored on the shared item, so every synchronized copy of the separator
            // reports the same HiddenMode.
            get { return this.SharedSeparator.a; }
            set { this.SharedSeparator.a = value; }
        }
		#region Unsupported Public Properties
		/// <summary>
		/// Gets or sets a value indicating whether to show the RibbonSeparator in simplified mode.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override bool ShowInSimplified
		{
			// The value is always false and writes are ignored, so separators never appear in
			// simplified mode.
			get { return false; }
			set { }
		}
		/// <summary>
		/// Gets or sets the RibbonSeparator size in its parent RibbonGroup.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override SupportedGroupSizing SupportedGroupSizing
		{
            // The value is always Any, and assignments are dropped, so layouts cannot restrict the
            // separator's sizes.
            get { return SupportedGroupSizing.Any; }
			set {}
		}
		#endregion 
		#endregion

		#region Internal Helpers
		private as4 XSeparator
		{
			get { return (as4) this.XRibbonElement; }
		}
		private ei SharedSeparator
		{
			get { return (ei)this.SharedItem; }
		}
		#endregion
	}
}
