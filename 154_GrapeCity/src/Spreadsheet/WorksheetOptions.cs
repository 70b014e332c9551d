using GrapeCity.Spreadsheet.IO.OpenXml;

namespace GrapeCity.Spreadsheet
{
    public sealed class WorksheetOptions
    {
        private Worksheet _worksheet;
        internal Color _frozenLineColor;
        internal int _frozenLineThickness;

        /// <summary>
        /// Thickness starts at 1, the value Export leaves out of the file.
        /// </summary>
        internal WorksheetOptions(Worksheet worksheet)
        {
            _worksheet = worksheet;
            _frozenLineThickness = 1;
        }

        /// <summary>
        /// Detaches these options from the sheet; after this, setting FrozenLineThickness or
        /// FrozenLineColor will hit a null worksheet.
        /// </summary>
        public void Delete()
        {
            var ws = _worksheet;
            ws._options = null;
            _worksheet = null;
            ws.NotifyUIManager(UI.ActionCategory.View);
        }

        internal void CopyTo(WorksheetOptions option)
        {
            option.FrozenLineColor = FrozenLineColor;
            option.FrozenLineThickness = FrozenLineThickness;
        }

        public int FrozenLineThickness
        {
            get
            {
                return _frozenLineThickness;
            }
            set
            {
                // Zero and negative values are ignored silently and the old thickness is kept,
                // with no notification.
                if (value > 0)
                {
                    _frozenLineThickness = value;
                    _worksheet.NotifyUIManager(UI.ActionCategory.Layout);
                }
            }
        }

        public Color FrozenLineColor
        {
            get
            {
                return _frozenLineColor;
            }
            set
            {
                _frozenLineColor = value;
                _worksheet.NotifyUIManager(UI.ActionCategory.View);
            }
        }

        internal void Import(System.Xml.XmlReader reader, Spreadsheet.IO.OpenXml.ImportContext context)
        {
            // The thickness is read from empty and non-empty elements alike; without it the default of 1 stays.
            if (reader.MoveToAttribute("frzLinethickness"))
            {
                // Written straight into the field, so file values skip the positive check and
                // the layout notification of the property setter.
                _frozenLineThickness = System.Xml.XmlConvert.ToInt32(reader.Value);
                reader.MoveToElement();
            }
            if (!reader.IsEmptyElement)
            {
                while (reader.Read())
                {
                    switch (reader.NodeType)
                    {
                        case System.Xml.XmlNodeType.Element:
                            switch (reader.LocalName)
                            {
                                case "frzLnClr":
                                    OpenXmlHelper.ReadCT_Color(reader, ref _frozenLineColor);
                                    break;
                            }
                            break;
                        case System.Xml.XmlNodeType.EndElement:
                            // The first end element is the close of this options element, because
                            // children other than frzLnClr are skipped by the read loop without
                            // being entered.
                            return;
                    }
                }
            }
        }

        internal void Export(System.Xml.XmlWriter writer, ExportContext context)
        {
            writer.WriteStartElement("options");

            // Thickness 1 is the default, so it is omitted; Import leaves the field at 1 when the
            // attribute is absent.
            if (_frozenLineThickness != 1)
                writer.WriteAttributeString("frzLinethickness", _frozenLineThickness.ToString(System.Globalization.CultureInfo.InvariantCulture));

            if (!_frozenLineColor.IsEmpty())
            {
                OpenXmlHelper.WriteCT_Color(writer, context, "frzLnClr", _frozenLineColor);
            }
            writer.WriteEndElement();
        }

    }
}
