/*
 * Serializes the text of an IQuickInfoItem. While unbound, Text lives in a private field that the
 * serializer fills. FixupReferences binds the owner and forwards that text to it, and Load copies
 * the owner's current text back into the field.
 */
using System.Xml.Serialization;
using System.ComponentModel;

using VelneNo.Syntax.CodeCompletion;
using VelneNo.Common;

namespace VelneNo.Syntax.Serialization
{
    internal class XmlQuickInfoItemInfo : ISerializationInfo
    {
        private IQuickInfoItem owner;
        
        public XmlQuickInfoItemInfo()
        {}
        
        public XmlQuickInfoItemInfo(IQuickInfoItem owner)
        {
            this.owner = owner;
        }
        
        #region ISerializationInfo Members

        public virtual void FixupReferences(object owner)
        {
            // Binding comes before the assignment so that the Text setter forwards the stored
            // value to the owner instead of only rewriting the field.
            this.owner = (IQuickInfoItem)owner;
            // Save the values to properties.
            this.Text = this.text;
        }

        public virtual void Load()
        {
            // Check whether the owner has been initialized already.
            if (this.owner == null)
                return;
            // Save the values to fields.
            this.text = this.Text;
        }

        #endregion

        /// <summary>
        /// Starts empty to match DefaultValue(""), so an unbound default instance writes no Text
        /// element.
        /// </summary>
        private string text = string.Empty;

        #region Properties

        [DefaultValue("")]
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
