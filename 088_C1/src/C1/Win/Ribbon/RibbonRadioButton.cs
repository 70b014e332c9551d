using System.ComponentModel;
using C1.Win.Ribbon.Localization;

namespace C1.Win.Ribbon
{
    /// <summary>
    /// The RibbonRadioButton class represents a RadioButton component of the Ribbon control.
    /// </summary>
    internal class RibbonRadioButton : RibbonToggleButton
    {
        #region Initialization
        /// <summary>
        /// Initializes a new instance of the RibbonRadioButton class.
        /// </summary>
        public RibbonRadioButton() : this(null)
        {
        }
        /// <summary>
        /// Initializes a new instance of the RibbonRadioButton class defined by the Image to display.
        /// </summary>
        /// <param name="smallImage">The image to display on the radio button.</param>
        public RibbonRadioButton(System.Drawing.Image smallImage) :
            base(smallImage)
        {
            // The override below ignores assignments and always returns false, so this call has no
            // lasting effect on the property.
            CanDepress = false; // not used in RadioButtons
        }
        // Creates a XRibbonRadioButton instance.
        internal override void ah()
        {
            // The element receives this item, so it can reach back to the public wrapper.
            XRibbonElement = new ar4(this);
        }
        // Creates a shared RibbonRadioButton instance.
        internal override void ak()
        {
            // The shared item wraps the element created in ah, so ah must run first or the cast in
            // XRadioButton sees no element.
            SharedItem = new em(XRadioButton);
        }
        #endregion

        #region Overrides
        /// <summary>
        /// Sets default Text for the new instance when it is added to the collection. 
        /// This method is not intended to be used directly from your code.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void InitializeNew(RibbonItemCollection collection)
        {
            this.Text = Strings.MiscStrings.RadioButton;
        }
        internal override RibbonItemTypeCode ai()
        {
            return RibbonItemTypeCode.RadioButton;
        }
        /// <summary>
        /// Serializes the RibbonRadioButton to the specified Writer.
        /// This method is not intended to be used directly from your code.
        /// </summary>
        /// <param name="writer">The XmlWriter where RibbonRadioButton is serialized</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void Save(System.Xml.XmlWriter writer)
        {
            // The element name "radioButton" is what the loader matches to pick this type, so
            // renaming it breaks reading saved layouts.
            writer.WriteStartElement("radioButton");
            ((RibbonItem)this).b(writer);
            // The pressed attribute is written only when it differs from false, so the reader must
            // treat a missing attribute as not pressed.
            C1.Framework.XmlUtil.Write(writer, "pressed", this.Pressed, false);
            // The group name is written only when it holds a non-default value, which keeps saved
            // XML small.
            if (this.ShouldSerializeToggleGroupName())
                writer.WriteAttributeString("toggleGroupName", this.ToggleGroupName);
            this.b(writer);
            ((RibbonIconItem)this).b(writer);
            // The pressed icons are written as a child element after all attributes, because
            // XmlWriter rejects attributes once child content has started.
            this.PressedIconSet.WriteXml(writer, "Pressed");
            writer.WriteEndElement();
        }
        #endregion

        // Currently CanDepress has no meaning for a RibbonRadioButton,
        // it is always false.
        /// <summary>
        /// Gets or sets a value indicating whether the Radio button can be depressed (pressed) 
        /// by a user directly (that is, not through programming).
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override bool CanDepress
        {
            // The value is fixed at false and the setter discards input, so designer or XML values
            // never switch depress behaviour on.
            get { return false; }
            set {}
        }
        #region Internal Helpers
        private ar4 XRadioButton
        {
            get { return (ar4)base.XRibbonElement; }
        }
        #endregion

    }
}
