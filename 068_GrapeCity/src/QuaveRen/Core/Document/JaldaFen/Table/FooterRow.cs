using System;
using System.ComponentModel;
using GrapeCity.QuaveRen.Core.Document.Support;
using System.IO;
using System.Xml;

namespace GrapeCity.QuaveRen.Core.Document.JaldaFen.Table
{
    /// <summary>
    /// Represents the FooterRow class that identifies footer rows inside a table.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class FooterRow : Row
    {
        /// <summary>
        /// Determines whether the specified row should be repeated on each page.
        /// </summary>
        private bool repeatOnNewPage;

        /// <summary>
        /// Initializes a new instance of the FooterRow class.
        /// </summary>
        public FooterRow()
        {
        }

        /// <summary>
        /// Initializes a new instance of the FooterRow class.
        /// </summary>
        /// <param name="type">Type of footer row to initialize.</param>
        public FooterRow(int type) : base(type) {}

        /// <summary>
        /// Gets or sets the Boolean value that indicates whether footer rows are repeated on each page.
        /// </summary>
        public bool RepeatOnNewPage
        {
            get { return repeatOnNewPage; }
            set
            {
				if(repeatOnNewPage != value)
				{
					repeatOnNewPage = value;
					if(propertyChanged != null)
						propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(ResourceStrings.GetString(33953)));
				}
			}
		}

        /// <summary>
        /// Saves the properties of the FooterRow to the specified writer.
        /// </summary>
        /// <param name="writer">The binary writer to which the content will be written</param>
        /// <param name="fileVersion">The version of the FooterRow class that is being saved.</param>
        internal override void WriteBinary(BinaryWriter writer, short fileVersion)
        {
            base.WriteBinary(writer, fileVersion);
            // The repeat flag is written after the base row data; ReadBinary reads it in that same
            // place.
            writer.Write(repeatOnNewPage);
        }

        /// <summary>
        /// Loads the properties of the saved FooterRow.
        /// </summary>
        /// <param name="reader">The binary reader from which the content will be read.</param>
        /// <param name="fileVersion">The version of the saved FooterRow class.</param>
        internal override void ReadBinary(BinaryReader reader, short fileVersion, IImagePersistenceService service)
        {
            base.ReadBinary(reader, fileVersion, service);
            repeatOnNewPage = reader.ReadBoolean();
        }

        protected internal override void QuickSave(BinaryWriter writer)
        {
            base.QuickSave(writer);
            // The quick-save format appends the same flag after the base data, in step with
            // QuickLoad.
            writer.Write(repeatOnNewPage);
        }

        protected internal override void QuickLoad(DeviceInfo deviceInfo, BinaryReader reader)
        {
            base.QuickLoad(deviceInfo, reader);
            repeatOnNewPage = reader.ReadBoolean();
        }

        internal override bool WriteXml(XmlElement thTag)
        {
            this.Attributes.WriteXml(thTag);
            // The attribute key written here differs from the key ReadXml looks up; both must name
            // the same attribute for the flag to load.
            XmlAttributeHelper.SetBoolAttribute(thTag, ResourceStrings.GetString(33937), repeatOnNewPage);
            System.Xml.XmlElement ex = thTag.OwnerDocument.CreateElement(ResourceStrings.GetString(33921));
            thTag.AppendChild(ex);
            this.Cells.WriteXml(ex);
            return true;
        }

        internal override bool ReadXml(XmlNode ndProject)
        {
            this.Attributes.ReadXml(ndProject);
            // When the attribute is missing, the current value is kept.
            XmlAttributeHelper.TryGetBoolAttribute(ndProject, ResourceStrings.GetString(33927), ref repeatOnNewPage);
            // Cells are read from the first child only, matching the single cell element WriteXml
            // appends.
            System.Xml.XmlNode ndTemp = ndProject.FirstChild;
            this.Cells.ReadXml(ndTemp);
            return true;
        }

        #region ICloneable Members

        /// <summary>
        /// Creates another instance of the FooterRow that shares the attributes of the current row and holds a shallow copy of its cells.
        /// </summary>
        public override Row ShallowClone()
        {
            FooterRow result = new FooterRow();
            result.Cloned = true;
            result.owningTable = this.owningTable;
            result.Cells = this.Cells.ShallowCopy();
            // A shallow clone shares the same Attributes object, so editing it changes the source
            // row too.
            result.Attributes = Attributes;
            result.IsShallowCopy = true;
            result.RepeatOnNewPage = repeatOnNewPage;

            return result;
        }

        /// <summary>
        /// Creates another instance of the FooterRow, with cloned cells and attributes.
        /// </summary>
        public override Row Clone()
        {
            FooterRow result = new FooterRow();
            result.Cloned = true;
            result.owningTable = this.owningTable;

            result.Cells = this.Cells.Clone();
            if (Attributes != null)
                result.Attributes = Attributes.Clone();
            // Setting the field directly avoids raising a change event on the new row.
            result.repeatOnNewPage = this.repeatOnNewPage;

            return result;
        }

        #endregion
    }
}
