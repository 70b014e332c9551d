using System;
using System.Xml;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.BandedList
{
	/// <summary>
	/// Represents a header or footer tag.
	/// </summary>
	internal sealed class HeaderFooterBand : Band
	{
		/// <summary>
		/// Both flags are written to XML only when true.
		/// </summary>
		bool _repeatOnNewPage;
		bool _printAtBottom;

		/// <summary>
		/// Initializes a new instance of <see cref="HeaderFooterBand"/> class.
		/// </summary>
		/// <param name="type">The <see cref="BandType"/> value of tag, header or footer.</param>
		/// <param name="bandedList">The parent level <see cref="BandedListComponent"/> object.</param>
		internal HeaderFooterBand(BandType type, BandedListComponent bandedList)
			: base(bandedList, type == BandType.HeaderBand ? "HeaderBand" : "FooterBand")
		{
			BandType = type;
		}

		/// <summary>
		/// Gets the type of the band, header or footer.
		/// </summary>
		internal BandType BandType { get; private set; }

		/// <summary>
		/// Gets or sets whether to display on a new page the header or footer.
		/// </summary>
		public bool RepeatOnNewPage
		{
			get
			{
				return _repeatOnNewPage;
			}
			set
			{
				_repeatOnNewPage = value;
				// Repeating on a new page and breaking the page at the end of the band are kept
				// exclusive, so turning repeat on clears PageBreakAtEnd.
				if (value && PageBreakAtEnd)
					PageBreakAtEnd = false;
				BandedListComponent.UpdateCustomReportItemAndNotify();
			}
		}

		/// <summary>
		/// Gets or sets to display header or a footer at the bottom of the page.
		/// </summary>
		public bool PrintAtBottom
		{
			get
			{
				return _printAtBottom;
			}
			set
			{
				_printAtBottom = value;
				BandedListComponent.UpdateCustomReportItemAndNotify();
			}
		}

		/// <summary>
		/// Writes the properties of the band into an XmlWriter.
		/// </summary>
		/// <param name="writer">The XmlWriter to write to.</param>
		protected override void WriteXmlProperties(XmlWriter writer)
		{
			// Base properties are written first; ReadXmlProperty falls back to the base for any
			// name it does not handle, so element order does not matter on read.
			base.WriteXmlProperties(writer);
			if (_repeatOnNewPage)
			{
				writer.WriteStartElement("RepeatOnNewPage");
				writer.WriteString(XmlConvert.ToString(_repeatOnNewPage));
				writer.WriteEndElement();
			}
			if (_printAtBottom)
			{
				writer.WriteStartElement("PrintAtBottom");
				writer.WriteString(XmlConvert.ToString(_printAtBottom));
				writer.WriteEndElement();
			}
		}

		/// <summary>
		/// Reads a property of the band from the current element of the XmlTextReader.
		/// </summary>
		/// <param name="reader">The XmlTextReader object that reads the properties from the stream.</param>
		protected override void ReadXmlProperty(XmlTextReader reader)
		{
			switch (reader.LocalName)
			{
				case "RepeatOnNewPage":
					_repeatOnNewPage = Convert.ToBoolean(reader.ReadString());
					break;
				case "PrintAtBottom":
					_printAtBottom = Convert.ToBoolean(reader.ReadString());
					break;
				default:
					base.ReadXmlProperty(reader);
					break;
			}
		}
	}
}
