/*
 * Reads and writes the RDL Rectangle element for a Container. Reading sets version-dependent
 * KeepTogether defaults first. It then passes each child element to ReadContainerElement, which
 * tries the shared shape properties before the container-specific ones. Writing uses the base
 * element layout and adds the container properties through the WriteExtendedAttributes hook.
 */
using System.Collections.Generic;
using System.Xml;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	internal class RectangleSurrogate : ShapeSurrogateBase<Container>
	{
		public RectangleSurrogate(RdlManager manager) : base(manager, "Rectangle")
		{
		}

		protected override void ReadContent(ReportXmlReader reader, Container rectangle)
		{
			// For documents newer than 2005, a missing KeepTogether element means false. Setting
			// KeepTogetherDefault as well lets the writer, which compares against it, leave the
			// element out again on save.
			if (RdlVersionExtensions.RdlVersion(reader) > 2005)
			{
				rectangle.KeepTogether = false;
				rectangle.KeepTogetherDefault = false;
			}

			ReadPropertyElement(reader, rectangle, ReadContainerElement, SkipUnknownElement);
		}

		private static bool ReadContainerElement(Container rectangle, ReportXmlReader reader, ElementSurrogate<Container> surrogate)
		{
			if (TryReadRectangleElement(rectangle, reader, surrogate))
				return true;

			// Inside the extension namespace only ConsumeWhiteSpace is recognised, and any other
			// name returns false to the caller.
			if (surrogate.Manager.IsDDRdlExtensionNamespace(reader.NamespaceURI))
			{
				if (reader.LocalName == nameof(Container.ConsumeWhiteSpace))
				{
					rectangle.ConsumeWhiteSpace = reader.ReadBool();
					return true;
				}
				return false;
			}

			switch (reader.LocalName)
			{
				case nameof(Container.KeepTogether):
					rectangle.KeepTogether = ReaderExtensions.Read(reader, rectangle.KeepTogether);
					return true;
				case nameof(Container.PageBreakAtEnd):
					rectangle.PageBreakAtEnd = ReaderExtensions.Read(reader, rectangle.PageBreakAtEnd);
					return true;
				case nameof(Container.PageBreakAtStart):
					rectangle.PageBreakAtStart = ReaderExtensions.Read(reader, rectangle.PageBreakAtStart);
					return true;
				case nameof(Container.PageName):
					rectangle.PageName = ExpressionInfo.Parse(reader.ReadString());
					return true;
				case nameof(Container.ReportItems):
					// Nested items are read through the registered surrogate and appended to the
					// existing ReportItems list rather than replacing it.
					rectangle.ReportItems.AddRange(surrogate.ReadSurrogate<ICollection<ReportItem>>(nameof(Container.ReportItems), reader));
					return true;
			}
			return false;
		}

		protected override void WriteExtendedAttributes(XmlWriter writer, Container rectangle)
		{
			// Each flag is written only when it differs from its default. KeepTogether's default
			// is stored per object, while the page-break defaults come from the manager.
			WriteElementString(writer, nameof(Container.KeepTogether), rectangle.KeepTogether, EqualsValue(rectangle.KeepTogetherDefault));
			WriteElementString(writer, nameof(Container.PageBreakAtEnd), rectangle.PageBreakAtEnd, EqualsValue(Manager.Defaults.PageBreakAtEndDefault));
			WriteElementString(writer, nameof(Container.PageBreakAtStart), rectangle.PageBreakAtStart, EqualsValue(Manager.Defaults.PageBreakAtStartDefault));
			// Nested items are written only when there is at least one, and each goes through the
			// collection surrogate.
			if (rectangle.ReportItems.Count > 0)
				WriteSurrogate(rectangle.ReportItems, "ReportItems", writer);
			// ConsumeWhiteSpace is emitted only when true, as the literal True in the dd-prefixed
			// extension namespace.
			if(rectangle.ConsumeWhiteSpace)
				writer.WriteElementString("dd", nameof(Container.ConsumeWhiteSpace), Manager.GetNamespaceUri(GrapeCity.QuaveRen.Rdl.NamespaceUriIdentifier.RdlExtension), "True");
			// PageName is left out when its expression is empty.
			WriteElementString(writer, nameof(Container.PageName), rectangle.PageName, IsEmptyExpression);
		}
	}
}
