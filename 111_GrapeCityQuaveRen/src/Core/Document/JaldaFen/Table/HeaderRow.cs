using System.ComponentModel;
using System.IO;
using GrapeCity.QuaveRen.Core.Document.CanvasSerialization;

namespace GrapeCity.QuaveRen.Core.Document.JaldaFen.Table
{
	/// <summary>
	/// A Row object which represents a header row.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class HeaderRow : Row
	{
		private bool repeatOnNewPage;

		/// <summary>
		/// Initializes a new instance of the HeaderRow class.
		/// </summary>
		public HeaderRow()
		{
		}

		public HeaderRow(int type) : base(type)
		{
		}


		/// <summary>
		/// Gets or sets whether to repeat this header row on every new page.
		/// </summary>
		/// <value>A bool value.</value>
		public bool RepeatOnNewPage
		{
			get
			{
				return repeatOnNewPage;
			}

			set
			{
				if (repeatOnNewPage != value)
				{
					repeatOnNewPage = value;

					if (PropertyChanged != null)
					{
						PropertyChanged(this, new PropertyChangedEventArgs("RepeatOnNewPage"));
					}
				}
			}
		}

		/// <summary>
		/// The RepeatOnNewPage flag comes after the base row data, both in binary and in quick
		/// save. Load must read it in that same position.
		/// </summary>
		internal override void Save(BinaryWriter writer, short fileVersion)
		{
			base.Save(writer, fileVersion);
			writer.Write(repeatOnNewPage);
		}

		internal override void Load(BinaryReader reader, short fileVersion, IImageConverterService imageConverterService)
		{
			base.Load(reader, fileVersion, imageConverterService);
			repeatOnNewPage = reader.ReadBoolean();
		}

		/// <summary>
		/// Writes the table header row information to the given BinaryWriter.
		/// </summary>
		protected internal override void QuickSave(BinaryWriter writer)
		{
			base.QuickSave(writer);
			writer.Write(repeatOnNewPage);
		}

		/// <summary>
		/// Reads the table header row information from the given BinaryReader.
		/// </summary>
		protected internal override void QuickLoad(DeviceInfo deviceInfo, BinaryReader reader)
		{
			base.QuickLoad(deviceInfo, reader);
			repeatOnNewPage = reader.ReadBoolean();
		}

		#region Xml Read Write

		internal override bool WriteXml(System.Xml.XmlElement rowNode)
		{
			Attributes.WriteXml(rowNode);
			XmlAttributeHelper.WriteBoolAttr(rowNode, "RepeatOnNewPage", repeatOnNewPage);

			System.Xml.XmlElement cellsNode = rowNode.OwnerDocument.CreateElement("Cells");
			rowNode.AppendChild(cellsNode);
			Cells.WriteXml(cellsNode);

			return true;
		}

		internal override bool ReadXml(System.Xml.XmlNode rowNode)
		{
			Attributes.ReadXml(rowNode);
			XmlAttributeHelper.ReadBool(rowNode, "RepeatOnNewPage", ref repeatOnNewPage);

			// The first child must be the Cells element written by WriteXml; any other child
			// placed ahead of it would be read as the cells.
			System.Xml.XmlNode cellsNode = rowNode.FirstChild;
			Cells.ReadXml(cellsNode);

			return true;
		}

		#endregion

		/// <summary>
		/// The shallow clone shares the Attributes instance with the original row and takes a
		/// shallow copy of the cells.
		/// </summary>
		public override Row ShallowClone()
		{
			HeaderRow row = new HeaderRow();
			row.Cloned = true;
			row.table = table;
			row.Cells = Cells.ShallowClone();
			row.Attributes = Attributes;
			row.InternalShallowClone = true;
			// The setter may raise RepeatOnNewPage on the new row; Clone sets the field directly
			// and raises nothing.
			row.RepeatOnNewPage = repeatOnNewPage;

			return row;
		}


		public override Row Clone()
		{
			HeaderRow row = new HeaderRow();
			row.Cloned = true;
			row.table = table;
			row.Cells = Cells.Clone();
			if (Attributes != null)
			{
				row.Attributes = Attributes.Clone();
			}
			row.repeatOnNewPage = repeatOnNewPage;

			return row;
		}
	}
}
