/*
 * Carries the XML form of a snippet literal: its default text, function, ID, tooltip, editability
 * and type. Every property reads the owner when one is attached and its own field otherwise.
 * Writes always go to the field and, when attached, to the owner as well. FixupReferences attaches
 * the owner and replays the fields into it, and Load copies the owner's values back into the
 * fields.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;
using VelneNo.Common;
using VelneNo.Syntax.CodeCompletion;


namespace VelneNo.Syntax.Serialization
{
	/// <summary>
	/// Represents serialization info for the <see cref="CodeSnippetLiteral"/> class.
	/// </summary>
	internal class XmlCodeSnippetLiteralInfo : VelneNo.Common.ISerializationInfo
	{
		#region Fixup

		/// <summary>
		/// Satisfies owner.
		/// </summary>
		public virtual void FixupReferences(object owner)
		{
			// The cast throws InvalidCastException if the owner is not an ICodeSnippetLiteral. The
			// owner is set before the replay so that the setters can forward to it.
			this.owner = (ICodeSnippetLiteral)owner;
			this.Default = this.defaultValue;
			this.Function = this.function;
			this.ID = this.id;
			this.ToolTip = this.toolTip;
			this.Editable = this.editable;
			this.Type = this.type;
		}

		#endregion

		#region Load

		/// <summary>
		/// Loads all item properties.
		/// </summary>
		public virtual void Load()
		{
			// When unattached, the fields are the only copy and are left as they are.
			if(this.owner == null)return;

			this.defaultValue = this.Default;
			this.function = this.Function;
			this.id = this.ID;
			this.toolTip = this.ToolTip;
			this.editable = this.Editable;
			this.type = this.Type;
		}
		#endregion

		#region Variables
		ICodeSnippetLiteral owner;
		/// <summary>
		/// Empty strings match the [DefaultValue("")] attributes, so XmlSerializer leaves unset
		/// strings out of the XML.
		/// </summary>
		string defaultValue = string.Empty;
		string function = string.Empty;
		string id = string.Empty;
		string toolTip = string.Empty;
		/// <summary>
		/// true matches [DefaultValue(true)], so Editable appears in the XML only when it is false.
		/// </summary>
		bool editable = true;
		string type = string.Empty;
		#endregion

		#region Constructor

		/// <summary>
		/// Costructor.
		/// </summary>
		public XmlCodeSnippetLiteralInfo()
		{
		}

		/// <summary>
		/// Costructor.
		/// </summary>
		public XmlCodeSnippetLiteralInfo(ICodeSnippetLiteral owner)
		{
			this.owner = owner;
		}
		#endregion

		#region Properties

		[DefaultValue("")]
		public string Default
		{
			get { return (this.owner != null)? this.owner.Default : this.defaultValue; }
			set 
			{
				this.defaultValue = value;
				if(this.owner != null)this.owner.Default= value;
			}
		}

		[DefaultValue("")]
		public string Function
		{
			get { return (this.owner != null)? this.owner.Function : this.function; }
			set 
			{
				this.function = value;
				if(this.owner != null)this.owner.Function= value;
			}
		}

		[DefaultValue("")]
		public string ID
		{
			get { return (this.owner != null)? this.owner.ID: this.id; }
			set 
			{
				this.id = value;
				if(this.owner != null)this.owner.ID= value;
			}
		}

		[DefaultValue("")]
		public string ToolTip
		{
			get { return (this.owner != null)? this.owner.ToolTip: this.toolTip; }
			set 
			{
				this.toolTip = value;
				if(this.owner != null)this.owner.ToolTip= value;
			}
		}

		[DefaultValue(true)]
		public bool Editable
		{
			get { return (this.owner != null)? this.owner.Editable: this.editable; }
			set 
			{
				this.editable = value;
				if(this.owner != null)this.owner.Editable = value;
			}
		}

		[DefaultValue("")]
		public string Type
		{
			get { return (this.owner != null)? this.owner.Type: this.type; }
			set 
			{
				this.type = value;
				if(this.owner != null)this.owner.Type = value;
			}
		}

		#endregion
	}
}
