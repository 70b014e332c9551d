using System;
using System.Globalization;
using System.Xml;
using GrapeCity.QuaveRen;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	/// <summary>
	/// Holds methods and properties to support serializing and deserializing objects of
	/// type <see cref="PageBreak"/>.
	/// </summary>
	internal sealed class PageBreakSerializer : ReportElementSerializer<PageBreak>
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="PageBreakSerializer"/> class.
		/// </summary>
		public PageBreakSerializer(SerializationContext manager)
			: base(manager, "PageBreak")
		{
		}

		/// <summary>
		/// Reads and deserializes an object of type <see cref="PageBreak"/>.
		/// </summary>
		/// <param name="reader">
		/// The <see cref="NamespaceMappingXmlReader"/> object that contains the RDL definition.
		/// </param>
		/// <param name="pageBreak">
		/// An instance of <see cref="PageBreak"/> to hold the deserialized state.
		/// </param>
		protected override void ReadItemContent2(NamespaceMappingXmlReader reader, PageBreak pageBreak)
		{
			ReadAttributesAndChildren(reader, pageBreak, (p, r, s) =>
			{
				// This reads from the outer reader rather than r, and it assigns to pageBreak
				// rather than p. Both names refer to the same objects as the callback parameters.
				var localName = reader.LocalName;
				switch (localName)
				{
					case "BreakLocation":
						pageBreak.BreakLocation = RdlReaderExtensions.ReadEnum(reader, pageBreak.BreakLocation, false);
						break;

					case "Disabled":
						pageBreak.Disabled = ReadBooleanExpression(reader);
						break;

					case "ResetPageNumber":
						pageBreak.ResetPageNumber = ReadBooleanExpression(reader);
						break;
					default:
						return false;
				}

				return true;
			});
		}

		/// <summary>
		/// Serializes an instance of <see cref="PageBreak"/>.
		/// </summary>
		/// <param name="writer">
		/// The <see cref="XmlWriter"/> used to write the RDL file.
		/// </param>
		/// <param name="pageBreak">
		/// The <see cref="PageBreak"/> object to be serialized.
		/// </param>
		protected override void WriteItemContent2(XmlWriter writer, PageBreak pageBreak)
		{
			// A break whose location is None writes no element at all, even if Disabled or
			// ResetPageNumber is set. Those settings are dropped on save.
			if (pageBreak.BreakLocation == BreakLocation.None)
			{
				Manager2.RegisterVerbose("PageBreak object passing in is empty.", Array.Empty<object>());
				return;
			}

			writer.WriteStartElement("PageBreak");
			writer.WriteElementString("BreakLocation", pageBreak.BreakLocation.ToString());

			string disabled = pageBreak.Disabled.ToString();
			// The value is compared to "False" as text and without regard to case, so a literal
			// false is left out. A literal true is normalised to lowercase "true". Any other
			// value, such as an expression, is written as it stands.
			if (string.Compare(disabled, bool.FalseString, true, CultureInfo.InvariantCulture) != 0)
			{
				if (string.Compare(disabled, bool.TrueString, true, CultureInfo.InvariantCulture) == 0)
				{
					writer.WriteElementString("Disabled", "true");
				}
				else
				{
					writer.WriteElementString("Disabled", pageBreak.Disabled);
				}
			}

			string resetPageNumber = pageBreak.ResetPageNumber.ToString();
			// ResetPageNumber follows the same rules as Disabled. False is omitted, true becomes
			// "true", and anything else is written verbatim.
			if (string.Compare(resetPageNumber, bool.FalseString, true, CultureInfo.InvariantCulture) != 0)
			{
				if (string.Compare(resetPageNumber, bool.TrueString, true, CultureInfo.InvariantCulture) == 0)
				{
					writer.WriteElementString("ResetPageNumber", "true");
				}
				else
				{
					writer.WriteElementString("ResetPageNumber", pageBreak.ResetPageNumber);
				}
			}

			writer.WriteEndElement();
		}
	}
}
