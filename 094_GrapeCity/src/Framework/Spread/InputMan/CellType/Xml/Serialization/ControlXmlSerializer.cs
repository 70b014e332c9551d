/*
 * Extends the shared XmlSerializer so that a Windows Forms control's child controls are saved and
 * restored. The Controls member declared on Control is treated as valid, written only when it
 * holds children, always as an element rather than an attribute, and filled with each child
 * serialized in collection order. On reading, each nested element is deserialized and added back
 * to the parent's Controls; all other members follow the base rules.
 */
using System.Xml;
using System.Windows.Forms;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Xml.Serialization
{
	internal class ControlXmlSerializer : Xml.Serialization.XmlSerializer
	{
		protected override bool IsValidMember(MemberAnalysis memberAnalysis)
		{
			if(memberAnalysis.MemberInfo.DeclaringType == typeof(Control) && memberAnalysis.MemberInfo.Name == "Controls")
			{
				return true;
			}

			return base.IsValidMember(memberAnalysis);
		}

		protected override bool ShouldSerialize(object o, MemberAnalysis memberAnalysis, XmlWriterContext context)
		{
			if(memberAnalysis.MemberInfo.DeclaringType == typeof(Control) && memberAnalysis.MemberInfo.Name == "Controls")
			{
				// An empty collection is not written at all, so reading leaves the parent's
				// Controls as they were.
				return (o as Control).Controls.Count != 0;
			}

			return base.ShouldSerialize(o, memberAnalysis, context);
		}

		protected override bool ToSerializeAsXmlAttribute(object o, MemberAnalysis memberAnalysis, object value, XmlWriterContext context)
		{
			if(memberAnalysis.MemberInfo.DeclaringType == typeof(Control) && memberAnalysis.MemberInfo.Name == "Controls")
			{
				return false;
			}

			return base.ToSerializeAsXmlAttribute(o, memberAnalysis, value, context);
		}

		protected override void WriteXmlElement(object o, MemberAnalysis memberAnalysis, object value, System.Xml.XmlWriter writer, XmlWriterContext context)
		{
			if(memberAnalysis.MemberInfo.DeclaringType == typeof(Control) && memberAnalysis.MemberInfo.Name == "Controls")
			{
				// The element name is the plain member name "Controls", without the keyword
				// prefix, which is the name ReadXmlElement waits for.
				writer.WriteStartElement(memberAnalysis.MemberInfo.Name);
				Control.ControlCollection controls = value as Control.ControlCollection;
				for(int i = 0; i < controls.Count; i++)
				{
					Serialize(controls[i], writer, context, null, null);
				}
				writer.WriteEndElement();
				return;
			}

			base.WriteXmlElement(o, memberAnalysis, value, writer, context);
		}

		protected override void ReadXmlElement(object o, MemberAnalysis memberAnalysis, XmlReader reader, XmlReaderContext context)
		{
			// Reading matches any Control by member name alone, not by declaring type.
			if(o is Control && memberAnalysis.MemberInfo.Name == "Controls")
			{
				if(!reader.IsEmptyElement)
				{
					context.Helper.SkipWhitespaceAndRead(reader);
					// Loops until the closing Controls tag, deserializing one child and adding it
					// to the parent on each pass.
					while(reader.NodeType != XmlNodeType.EndElement || reader.Name != "Controls")
					{
						object child = this.Deserialize(reader, context, null);
						(o as Control).Controls.Add(child as Control);
					}
				}
			}
			else
			{
				base.ReadXmlElement(o, memberAnalysis, reader, context);
			}
		}
	}
}
