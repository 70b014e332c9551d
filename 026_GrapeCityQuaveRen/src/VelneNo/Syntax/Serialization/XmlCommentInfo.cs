/*
 * Holds the text of a comment info and relays it to an ICommentInfo owner. The text stays in a
 * field until FixupReferences attaches the owner; after that, Text reads and writes through to the
 * owner, and Load copies it back.
 */
using System.Xml.Serialization;
using VelneNo.Common;
using VelneNo.Syntax.CodeCompletion;


namespace VelneNo.Syntax.Serialization
{
	[XmlRoot("CommentInfoCollection")]
	internal class XmlCommentInfo: VelneNo.Common.ISerializationInfo
	{
		/// <summary>
		/// Costructor.
		/// </summary>
		public XmlCommentInfo()
		{
		}

		/// <summary>
		/// Costructor.
		/// </summary>
		public XmlCommentInfo(ICommentInfo owner):this()
		{
			this.owner = owner;
		}
		#region Fixup

		/// <summary>
		/// Satisfies owner.
		/// </summary>
		public virtual void FixupReferences(object owner)
		{
			this.owner = (ICommentInfo)owner;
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

		ICommentInfo owner;
		/// <summary>
		/// Starts as null, and Text has no DefaultValue, unlike the empty default in
		/// XmlCommentInfoItemInfo.
		/// </summary>
		string text;

		#endregion
	}
}
