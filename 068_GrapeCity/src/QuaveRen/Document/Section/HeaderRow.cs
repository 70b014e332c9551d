using System.ComponentModel;
using System.IO;
using System.Xml;
using GrapeCity.QuaveRen.VisualStudio.Internal;

namespace GrapeCity.QuaveRen.Document.Section
{
	/// <summary>
	/// Specifies a row that will be displayed as the heading row. Header rows are always placed at the top of the table and may be repeated across pages by setting the <see cref="RepeatOnNewPage" /> property.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class HeaderRow : Row
	{
		private bool repeatOnNewPage = false;

		/// <summary>
		/// Initializes a new instance of the <see cref="HeaderRow" /> class.
		/// </summary>
		public HeaderRow() : base()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="HeaderRow" /> class with the specified type.
		/// </summary>
		/// <param name="type">The type of the item (<see cref="RowType" />).</param>
		public HeaderRow(int type) : base(type)
		{
		}

		/// <summary>
		/// This is a legacy property that determines if the row will be repeated on each new page.
		/// </summary>
		public bool RepeatOnNewPage
		{
			get { return repeatOnNewPage;}
			set
			{
				// Equal values return early, so PropertyChanged fires only on a real change and
				// rebinding the same value raises no event.
				if(repeatOnNewPage==value) return;
				repeatOnNewPage=value;
				if(PropertyChanged!=null)
				{
					PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("RepeatOnNewPage"));
				}
			}
		}

        /// <summary>
        /// The base row data is written first and the flag last. Load must read in exactly this
        /// order, or every later field in the stream shifts.
        /// </summary>
        internal override void Save(BinaryWriter writer, short fileVersion)
        {
            base.Save(writer, fileVersion);
            // This is one bool appended after the base row data, so Load reads it back with
            // ReadBoolean at the same position.
            writer.Write(repeatOnNewPage);
        }

        /// <summary>
        /// This mirrors Save: the base data is read first and the flag last. It takes the same
        /// fileVersion as Save, and this class adds no version-dependent fields of its own.
        /// </summary>
        internal override void Load(BinaryReader reader, short fileVersion)
        {
            base.Load(reader, fileVersion);
            // The field is set directly, so reading a file raises no PropertyChanged.
            repeatOnNewPage = reader.ReadBoolean();
        }

        /// <summary>
        /// QuickSave has the same layout rule as Save: base data first, then the one flag.
        /// QuickLoad must match it byte for byte.
        /// </summary>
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

        /// <summary>
        /// Attributes and the flag go onto the row element itself. The cells go into a "Cells"
        /// child that is appended last.
        /// </summary>
        internal override bool WriteXml(XmlElement rowNode)
        {
            Attributes.WriteXml(rowNode);

            faw.WriteBoolAttr(rowNode, "RepeatOnNewPage", repeatOnNewPage);

            XmlElement layoutNode = rowNode.OwnerDocument.CreateElement("Cells");
            rowNode.AppendChild(layoutNode);
            Cells.WriteXml(layoutNode);

            return true;
        }

        /// <summary>
        /// The cells are read from the first child, so the "Cells" element written by WriteXml must
        /// stay the first child of the row node.
        /// </summary>
        internal override bool ReadXml(XmlNode rowNode)
        {
            Attributes.ReadXml(rowNode);

            // If the attribute is absent, the field is passed by ref and the current value may be
            // kept.
            faw.ReadBool(rowNode, "RepeatOnNewPage", ref repeatOnNewPage);

            XmlNode node = rowNode.FirstChild;
            Cells.ReadXml(node);

            return true;
        }

        /// <summary>
		/// Creates a new Row object that is a copy of the current instance.
		/// </summary>
		/// <returns>A new Row object that is a copy of the current instance.</returns>
		public override Row ShallowClone()
        {
            // Attributes is shared with the source rather than copied, so changing one row's
            // attributes affects the clone too. The cells are only shallow-copied.
            HeaderRow row = new HeaderRow
            {
                Cloned = true,
                table = table,
                Cells = Cells.ShallowClone(),
                Attributes = Attributes,
                InternalShallowClone = true,
                RepeatOnNewPage = repeatOnNewPage
            };
            return row;
        }

        /// <summary>
		/// Creates a new Row object that is a copy of the current instance.
		/// </summary>
		/// <returns>A new Row object that is a copy of the current instance.</returns>
		public override Row Clone()
        {
            // Unlike ShallowClone, this copies Cells and a non-null Attributes in depth. Only the
            // table reference is shared.
            HeaderRow row = new HeaderRow {Cloned = true};
            if (table != null)
            {
                row.table = table;
            }
            row.Cells = Cells.Clone();
            if (Attributes != null)
            {
                row.Attributes = Attributes.Clone();
            }
            // The field is assigned directly so the new row raises no change event.
            row.repeatOnNewPage = repeatOnNewPage;
            return row;
        }
    }
}
