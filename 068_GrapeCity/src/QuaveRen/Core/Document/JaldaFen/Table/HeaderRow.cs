using System.ComponentModel;
using System.ComponentModel.Design;
using System.IO;
using System.Xml;

using GrapeCity.QuaveRen.Core.Document.Support;

namespace GrapeCity.QuaveRen.Core.Document.JaldaFen.Table
{
	/// <summary>
	/// A HeaderRow holds information about one header row.
	/// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class HeaderRow : Row
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="HeaderRow"/> class.
		/// </summary>
		public HeaderRow()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="HeaderRow"/> class.
		/// </summary>
		/// <param name="type">The type of line.</param>
		public HeaderRow(int type) :
			base(type)
		{
		}

		/// <summary>
		/// Stays false until set or loaded, so a new header row is not repeated on later pages.
		/// </summary>
		private bool _RepeatOnNewPage = false;

		/// <summary>
		/// Gets or sets whether the header row should be repeated if the
		/// table goes over more than one page.
		/// </summary>
		public bool RepeatOnNewPage
		{
			get { return _RepeatOnNewPage; }
			set
			{
				// Setting the same value again raises no PropertyChanged event.
				if (_RepeatOnNewPage == value)
					return;

				_RepeatOnNewPage = value;

				if (propertyChanged != null)
					propertyChanged(this, new PropertyChangedEventArgs("RepeatOnNewPage"));
			}
		}

		#region Serialization

		/// <summary>
		/// The flag is written after the base row data; ReadBinary must read it back in this same
		/// order.
		/// </summary>
		internal override void WriteBinary(BinaryWriter bw, short version)
		{
			base.WriteBinary(bw, version);

			bw.Write(_RepeatOnNewPage);
		}

		/// <summary>
		/// Reads the base row data first, then the flag, matching the order WriteBinary uses.
		/// </summary>
		internal override void ReadBinary(BinaryReader br, short version,
			IImagePersistenceService persistenceService)
		{
			base.ReadBinary(br, version, persistenceService);

			_RepeatOnNewPage = br.ReadBoolean();
		}

		/// <summary>
		/// Same layout as WriteBinary: base data first, then one boolean for the flag.
		/// </summary>
		protected internal override void QuickSave(BinaryWriter writer)
		{
			base.QuickSave(writer);

			writer.Write(_RepeatOnNewPage);
		}

		/// <summary>
		/// Must stay in step with QuickSave, or every field after the flag is read from the wrong
		/// offset.
		/// </summary>
		protected internal override void QuickLoad(DeviceInfo deviceInfo, BinaryReader reader)
		{
			base.QuickLoad(deviceInfo, reader);

			_RepeatOnNewPage = reader.ReadBoolean();
		}

		#endregion

        #region Object model support

        internal override bool WriteXml(XmlElement element)
        {
            Attributes.WriteXml(element);

            XmlAttributeHelper.SetBoolAttribute(element, "RepeatOnNewPage", _RepeatOnNewPage);

            // The child element holding the cells is named "RepeatOnNewPage", the same as the
            // attribute written above.
            XmlElement cellsElement = element.OwnerDocument.CreateElement("RepeatOnNewPage");
            element.AppendChild(cellsElement);
            Cells.WriteXml(cellsElement);

            return true;
        }

        internal override bool ReadXml(XmlNode node)
        {
            Attributes.ReadXml(node);

            XmlAttributeHelper.TryGetBoolAttribute(node, "RepeatOnNewPage", ref _RepeatOnNewPage);

            // Takes the first child node as the cells, so the cells element must come first under
            // the row element.
            XmlNode cellsNode = node.FirstChild;
            Cells.ReadXml(cellsNode);

            return true;
        }

        #endregion

        #region Object Cloning
        
        /// <summary>
        /// Creates a new <see cref="HeaderRow"/> that is a shallow copy of the current <see cref="HeaderRow"/>.
        /// </summary>
        /// <returns>This method returns a new <see cref="HeaderRow"/> that is a shallow copy of this instance.</returns>
        public override Row ShallowClone()
        {
            HeaderRow clone = new HeaderRow();

            // The clone shares the owning table and the attribute object with this row; only the
            // cell list is copied shallowly.
            clone.Cloned = true;
            clone.owningTable = owningTable;
            clone.Cells = Cells.ShallowCopy();
            clone.Attributes = this.Attributes;
            clone.IsShallowCopy = true;

            // Header
            clone.RepeatOnNewPage = _RepeatOnNewPage;

            return clone;
        }

        /// <summary>
        /// Creates a new <see cref="HeaderRow"/> that is clone of the current <see cref="HeaderRow"/>.
        /// </summary>
        /// <returns>This method returns a new <see cref="HeaderRow"/> that is a clone of this instance.</returns>
        public override Row Clone()
        {
            HeaderRow clone = new HeaderRow();

            clone.Cloned = true;
            clone.owningTable = owningTable;
            // Unlike ShallowClone, this copies the cells and attributes, and a null attribute set
            // stays null on the clone.
            clone.Cells = Cells.Clone();
            if (Attributes != null)
                clone.Attributes = Attributes.Clone();

			// Header
			clone._RepeatOnNewPage = _RepeatOnNewPage;

            return clone;
        }
        
        #endregion
    }
}
