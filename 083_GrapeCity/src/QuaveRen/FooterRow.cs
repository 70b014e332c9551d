/*
 * Extends a row with a RepeatOnNewPage flag and carries that flag through every persistence path.
 * The binary Save/Load, QuickSave/QuickLoad and XML paths each write the flag after the base row
 * data. ShallowClone shares the attributes object with the original and marks the copy as
 * internally shallow. Clone copies both the cells and the attributes.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Xml;
using DataDynamics.Utility;

namespace GrapeCity.QuaveRen
{
	internal class FooterRow : Row
	{
		private bool repeatOnNewPage = false;

		public FooterRow()
		{}

		public FooterRow(int type)
			: base(type)
		{ }

		public bool RepeatOnNewPage
		{
			get { return repeatOnNewPage; }
			set
			{
				if (repeatOnNewPage != value)
				{
					repeatOnNewPage = value;
					if (PropertyChanged != null)
						PropertyChanged(this, new PropertyChangedEventArgs("RepeatOnNewPage"));
				}
			}
		}

		internal override void Save(BinaryWriter writer, short fileVersion)
		{
			base.Save(writer, fileVersion);
			// Written after the base data; Load must read it back at the same position, and
			// QuickSave/QuickLoad follow the same rule.
			writer.Write(repeatOnNewPage);
		}

		internal override void Load(BinaryReader reader, short fileVersion)
		{
			base.Load(reader, fileVersion);
			repeatOnNewPage = reader.ReadBoolean();
		}

		protected internal override void QuickSave(BinaryWriter writer)
		{
			base.QuickSave(writer);
			writer.Write(repeatOnNewPage);
		}

		protected internal override void QuickLoad(BinaryReader reader)
		{
			base.QuickLoad(reader);
			repeatOnNewPage = reader.ReadBoolean();
		}

		internal override bool WriteXml(XmlElement rowNode)
		{
			Attributes.WriteXml(rowNode);
			XmlUtility.WriteBoolAttr(rowNode, "RepeatOnNewPage", repeatOnNewPage);
			XmlElement cellsNode = rowNode.OwnerDocument.CreateElement("Cells");
			rowNode.AppendChild(cellsNode);
			Cells.WriteXml(cellsNode);
			return true;
		}

		internal override bool ReadXml(XmlNode rowNode)
		{
			Attributes.ReadXml(rowNode);
			XmlUtility.ReadBool(rowNode, "RepeatOnNewPage", ref repeatOnNewPage);
			// The first child node is taken as the cells node, so WriteXml must not put any other
			// child ahead of "Cells".
			XmlNode cellsNode = rowNode.FirstChild;
			Cells.ReadXml(cellsNode);
			return true;
		}

		#region ICloneable Members

		public override Row ShallowClone()
		{
			FooterRow row = new FooterRow();
			row.cloned = true;
			row.table = this.table;
			row.Cells = this.Cells.ShallowClone();
			row.Attributes = Attributes;
			row.InternalShallowClone = true;
			// Goes through the setter, which raises PropertyChanged only when the value differs
			// from the default false.
			row.RepeatOnNewPage = repeatOnNewPage;
			return row;
		}

		public override Row Clone()
		{
			FooterRow row = new FooterRow();
			row.cloned = true;
			row.table = this.table;
			row.Cells = this.Cells.Clone();
			if (Attributes != null)
				row.Attributes = this.Attributes.Clone();
			// Set on the field directly, so the new row raises no event.
			row.repeatOnNewPage = repeatOnNewPage;
			return row;
		}

		#endregion
	}
}
