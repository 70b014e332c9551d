/*
 * Adds a SameAsWholeTable flag, true by default, to the padding and raises PropertyChanged only
 * when the flag actually changes. The flag is persisted after the padding edges in both formats:
 * in XML as a bool attribute beside the Padding-prefixed edges, and in binary as one bool written
 * after the four edges.
 */
using System.ComponentModel;
using System.IO;
using System.Xml;

using DataDynamics.Utility;

namespace GrapeCity.QuaveRen
{
	public class CellPadding : Padding
	{
		private bool sameAsWholeTable = true;

		[DefaultValue(true)]
		public bool SameAsWholeTable
		{
			get{return sameAsWholeTable;}
			set
			{
				if(this.sameAsWholeTable != value)
				{
					this.sameAsWholeTable = value;
					if(this.PropertyChanged != null)
						this.PropertyChanged(this, new PropertyChangedEventArgs("SameAsWholeTable"));
				}
			}
		}

		/// <summary>
		/// Hides Padding.WriteXml rather than overriding it. Padding's version writes the
		/// Padding-prefixed edges first, then the flag is added to the same element.
		/// </summary>
		internal bool WriteXml(XmlElement controlNode)
		{
			base.WriteXml(controlNode);
			XmlUtility.WriteBoolAttr(controlNode, "SameAsWholeTable", sameAsWholeTable);
			return true;
		}

		internal bool ReadXml(XmlNode controlNode)
		{
			base.ReadXml(controlNode);
			XmlUtility.ReadBool(controlNode, "SameAsWholeTable", ref sameAsWholeTable);
			return true;
		}

		/// <summary>
		/// The bool follows the four edges in the stream, so Load must read it at exactly this
		/// point, after base.Load.
		/// </summary>
		internal override void Save(BinaryWriter writer, short fileVersion)
		{
			base.Save (writer, fileVersion);
			writer.Write(sameAsWholeTable);
		}

		internal override void Load(BinaryReader reader, short fileVersion)
		{
			base.Load (reader, fileVersion);
			sameAsWholeTable = reader.ReadBoolean();
		}
	}
}
