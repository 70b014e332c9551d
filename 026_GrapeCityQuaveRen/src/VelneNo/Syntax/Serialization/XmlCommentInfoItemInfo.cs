/*
 * Carries the text of a single comment info item and mirrors it onto an ICommentInfoItem owner
 * once FixupReferences attaches one; Load reads the owner's text back into the field.
 */
using System.ComponentModel;
using System.Xml.Serialization;
using VelneNo.Common;
using VelneNo.Syntax.CodeCompletion;


namespace VelneNo.Syntax.Serialization
{
	internal class XmlCommentInfoItemInfo : VelneNo.Common.ISerializationInfo
	{
		/// <summary>
		/// Costructor.
		/// </summary>
		public XmlCommentInfoItemInfo()
		{
		}

		/// <summary>
		/// Costructor.
		/// </summary>
		public XmlCommentInfoItemInfo(ICommentInfoItem owner)
		{
			this.owner = owner;
		}
		#region Fixup

		/// <summary>
		/// Satisfies owner.
		/// </summary>
		public virtual void FixupReferences(object owner)
		{
			// The cast throws InvalidCastException for any other owner type, and assigning Text
			// afterwards forwards the buffered value.
			this.owner = (ICommentInfoItem)owner;
			this.Text = this.text;
		}

		#endregion

		#region Load

		/// <summary>
		/// Loads all item properties.
		/// </summary>
		public virtual void Load()
		{
			if(this.owner == null)return;
			this.text = this.Text;
		}
		#endregion

		#region Properties
		
		[DefaultValue("")]
		public string Text
		{
			get { return (this.owner != null)? this.owner.Text : this.text; }
			set 
			{
				this.text = value;
				if(this.owner != null)this.owner.Text = value;
			}
		}
		#endregion
		
		#region Variables

		ICommentInfoItem owner;
		/// <summary>
		/// The empty default matches [DefaultValue("")], so empty text is left out of the XML.
		/// </summary>
		string text = string.Empty;

		#endregion
	}
}
