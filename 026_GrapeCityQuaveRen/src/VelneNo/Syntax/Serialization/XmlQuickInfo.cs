/*
 * Wraps an IQuickInfo's text for XML serialization with the same bind-or-store pattern.
 * FixupReferences attaches the owner and pushes the stored text into it, Load copies the owner's
 * text back into the field, and Text reads the owner whenever one is bound.
 */
using System.Xml.Serialization;

using VelneNo.Syntax.CodeCompletion;
using VelneNo.Common;

namespace VelneNo.Syntax.Serialization
{
    /// <summary>
    /// When this is serialized as the root object, the element is named QuickInfoCollection.
    /// </summary>
    [XmlRoot("QuickInfoCollection")]
	internal class XmlQuickInfo : ISerializationInfo
	{
        private IQuickInfo owner;

        public XmlQuickInfo()
		{}
        
        public XmlQuickInfo(IQuickInfo owner)
            : this()
       	{
            this.owner = owner;
       	}

        #region ISerializationInfo Members

        public virtual void FixupReferences(object owner)
        {
            this.owner = (IQuickInfo)owner;
            this.Text = this.text;
        }

        public virtual void Load()
        {
            // Check whether the owner has been initialized already.
            if (this.owner == null)
                return;
            this.text = this.Text;
        }

        #endregion

        /// <summary>
        /// Has no initializer, so an unbound instance reports null Text rather than an empty
        /// string.
        /// </summary>
        private string text;

        #region Properties

        public string Text
        {
            get
            {
                return this.owner != null ? this.owner.Text : this.text;
            }
			set
			{
				this.text = value;
                if (this.owner != null)
                    this.owner.Text = value;
			}
        }
        
        #endregion
    }
}
