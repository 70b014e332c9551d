/*
 * Reads and writes the Visibility report element. Reading validates Hidden as a boolean expression
 * and copies ToggleItem as text from child elements. Writing leaves the element out whenever it
 * would carry nothing beyond the defaults.
 */
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	using System.Globalization;
	using System.Xml;

	sealed class VisibilityReader : ReportElementSerializer<Visibility>
	{
		public VisibilityReader(SerializationContext manager) : base(manager, "Visibility") { }

		protected override void ReadItemContent2(NamespaceMappingXmlReader reader, Visibility element) => 
			ReadAttributesAndChildren(reader, element, (visibility, itemReader, serializer) =>
			{
				switch(itemReader.LocalName)
				{
					// The reader's line number and position go to the validator along with the
					// text, together with the property name.
					case "Hidden": visibility.Hidden = ValueValidator.ValidateBooleanExpression(itemReader.ReadString(), nameof(Visibility.Hidden), itemReader.LineNumber, itemReader.LinePosition); break;
					case "ToggleItem": visibility.ToggleItem = itemReader.ReadString(); break;
					// Any other child name yields false; true is returned after Hidden or
					// ToggleItem is consumed.
					default: return false;
				}

				return true;
			}, null);

		protected override void WriteItemContent2(XmlWriter writer, Visibility element)
		{
			var s = element.Hidden.ToString();
			// Nothing is written when Hidden is false in any casing or empty and ToggleItem is
			// empty. For example, Hidden "FALSE" with no ToggleItem produces no Visibility
			// element.
			if ((string.Compare(s, bool.FalseString, true, CultureInfo.InvariantCulture) == 0
				|| element.Hidden == ExpressionInfo.EmptyString) && element.ToggleItem.Length == 0)
			{
				return;
			}

			writer.WriteStartElement("Visibility");

			if (string.Compare(s, bool.FalseString, true, CultureInfo.InvariantCulture) != 0
				&& element.Hidden != ExpressionInfo.EmptyString)
			{
				// A literal true in any casing is written as lowercase "true"; any other
				// expression is written as its string.
				if (string.Compare(s, bool.TrueString, true, CultureInfo.InvariantCulture) == 0)
				{
					writer.WriteElementString("Hidden", "true");
				}
				else
				{
					writer.WriteElementString("Hidden", (string)element.Hidden);
				}
			}

			if (element.ToggleItem.Length > 0)
			{
				writer.WriteElementString("ToggleItem", element.ToggleItem);
			}

			writer.WriteEndElement();
		}
	}
}
