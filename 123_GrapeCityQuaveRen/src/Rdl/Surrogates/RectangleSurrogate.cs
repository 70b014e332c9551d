/*
 * Reads and writes rectangle-style report items as XML elements. Reading goes through ReadNode,
 * which hands each child element to a property reader; a reader returns true when it consumes the
 * element and false to pass it on. The base class reads and writes the properties every shape
 * shares, then calls OnWriteInternal so a subclass can add its own elements before the closing
 * tag. RectangleSurrogate adds the container properties for Container, and after reading it maps
 * legacy growth and overflow settings for two namespaces. ReportItemsSurrogate names the
 * collection element that holds the child items.
 */
using System.Collections.Generic;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Persistence;

namespace GrapeCity.QuaveRen.Rdl.Surrogates
{
	#region RectangleSurrogateBase
	internal abstract class RectangleSurrogateBase<T> : ReportItemSurrogate<T>
		where T : ShapeBase, new()
	{
		protected RectangleSurrogateBase(Manager manager, string elementName)
			: base(manager, elementName)
		{
		}

		protected static bool ReadRectangleProp(T rectangle, ManagedXmlReader reader, SurrogateBase<T> surr)
		{
			// The shared report item properties are tried first, so the names below are checked
			// only for elements they don't claim.
			if (ReadReportItemProp(reader, rectangle, surr))
				return true;
			switch (reader.LocalName)
			{
				case "RoundingRadius":
					ReadRoundingRadius(reader, rectangle.RoundingRadius, surr);
					return true;
				case "LayerName":
					rectangle.LayerName = reader.ReadString();
					return true;
				case "Action":
					rectangle.Action = surr.ReadUsingSurrogate<Action>(reader);
					return true;
				case "LinkToChild":
					rectangle.LinkToChild = reader.ReadString();
					return true;
			}
			return false;
		}

		static void ReadRoundingRadius(ManagedXmlReader reader, RoundingRadius parent, SurrogateBase<T> surr)
		{
			// Each RoundingRadius child is matched by name, and its expression is stored on the
			// parent passed in; any other name returns false and is not consumed here.
			surr.ReadNode(reader, parent, delegate(RoundingRadius radius, ManagedXmlReader r, SurrogateBase<T> s)
			{
				switch (reader.LocalName)
				{
					case "TopLeft":
						parent.TopLeft = ReadStringExpr(r);
						break;
					case "TopRight":
						parent.TopRight = ReadStringExpr(r);
						break;
					case "BottomLeft":
						parent.BottomLeft = ReadStringExpr(r);
						break;
					case "BottomRight":
						parent.BottomRight = ReadStringExpr(r);
						break;
					case "Default":
						parent.Default = ReadStringExpr(r);
						break;
					default:
						return false;
				}
				return true;
			});
		}

		protected override void WriteElement(System.Xml.XmlWriter writer, T rectangle)
		{
			// Shared properties are written first and OnWriteInternal last, so subclass elements
			// always follow them inside the same element.
			writer.WriteStartElement(ElementName);
			writer.WriteAttributeString("Name", rectangle.Name);
			WriteReportItemProperties(writer, rectangle);

			WriteUsingSurrogate(rectangle.Action, "Action", writer);

			if (rectangle.Custom.InnerXML.Length > 0) WriteUsingSurrogate(rectangle.Custom, "Custom", writer);
			// DataElementName is left out when it is empty or equal to Name, so a Name of "Rect1"
			// with DataElementName "Rect1" writes nothing.
			if (rectangle.DataElementName.Length > 0 && rectangle.DataElementName != rectangle.Name)
				writer.WriteElementString("DataElementName", rectangle.DataElementName);
			if (rectangle.DataElementOutput != Manager.Defaults.DataElementOutputDefault)
				writer.WriteElementString("DataElementOutput", rectangle.DataElementOutput.ToString());

			if (rectangle.Label != null && rectangle.Label != ExpressionInfo.EmptyString)
				writer.WriteElementString("Label", rectangle.Label);

			if (rectangle.LinkToChild.Length > 0) writer.WriteElementString("LinkToChild", rectangle.LinkToChild);
			// The RoundingRadius element is written only if at least one of its five values is
			// non-empty; WriteRoundingRadius then writes just the non-empty ones.
			if (rectangle.RoundingRadius.Default != ExpressionInfo.EmptyString
				|| rectangle.RoundingRadius.TopLeft != ExpressionInfo.EmptyString
				|| rectangle.RoundingRadius.TopRight != ExpressionInfo.EmptyString
				|| rectangle.RoundingRadius.BottomLeft != ExpressionInfo.EmptyString
				|| rectangle.RoundingRadius.BottomRight != ExpressionInfo.EmptyString
			) WriteRoundingRadius(rectangle.RoundingRadius, writer);

			WriteIf(writer, "ToolTip", rectangle.ToolTip, IsNotEmpty);

			// Hook for subclasses, called while the element is still open.
			OnWriteInternal(writer, rectangle);

			writer.WriteEndElement();
		}

		protected virtual void OnWriteInternal(System.Xml.XmlWriter writer, T shape)
		{
		}

		private void WriteRoundingRadius(RoundingRadius roundingRadius, System.Xml.XmlWriter writer)
		{
			writer.WriteDDStartElement("RoundingRadius", this.Manager);
			if (roundingRadius.Default != ExpressionInfo.EmptyString)
				writer.WriteElementString("Default", roundingRadius.Default);
			if (roundingRadius.TopLeft != ExpressionInfo.EmptyString)
				writer.WriteElementString("TopLeft", roundingRadius.TopLeft);
			if (roundingRadius.TopRight != ExpressionInfo.EmptyString)
				writer.WriteElementString("TopRight", roundingRadius.TopRight);
			if (roundingRadius.BottomLeft != ExpressionInfo.EmptyString)
				writer.WriteElementString("BottomLeft", roundingRadius.BottomLeft);
			if (roundingRadius.BottomRight != ExpressionInfo.EmptyString)
				writer.WriteElementString("BottomRight", roundingRadius.BottomRight);
			writer.WriteEndElement();
		}
	}
	#endregion RectangleSurrogateBase

	#region Rectangle
	/// <summary>
	/// DDL Surrogate for Rectangle.
	/// </summary>
	internal class RectangleSurrogate : RectangleSurrogateBase<Container>
	{
		public RectangleSurrogate(Persistence.Manager manager) : base(manager, "Rectangle")
		{ }

		protected override void ReadElement(ManagedXmlReader reader, Container rectangle)
		{
			// For documents newer than RDL 2005, KeepTogether and its default both start false, so
			// a missing KeepTogether element reads as false and the write side, which compares
			// with KeepTogetherDefault, leaves it out again.
			if (reader.RdlVersion() > 2005)
			{
				rectangle.KeepTogether = false;
				rectangle.KeepTogetherDefault = false;
			}

			ReadNode(reader, rectangle, ReadContainerProp, ReadNameFromAttr);

			// In the Ar2022 and Ar2023_04 namespaces, CanGrow true is turned into Overflow.Grow
			// and cleared, then Visible becomes Auto and Hidden becomes Clip. For example, CanGrow
			// true with Overflow Hidden ends as Grow, because the mapping leaves Grow unchanged.
			NamespaceUriIdentifier ns = reader.Manager.NamespaceId;
			if (ns == NamespaceUriIdentifier.Ar2022 || ns == NamespaceUriIdentifier.Ar2023_04)
			{
				if (rectangle.CanGrow)
				{
					rectangle.Overflow = Overflow.Grow;
					rectangle.CanGrow = false;
				}

				rectangle.Overflow = rectangle.Overflow == Overflow.Visible ? Overflow.Auto :
					rectangle.Overflow == Overflow.Hidden ? Overflow.Clip :
					rectangle.Overflow;
			}
		}
		
		private static bool ReadContainerProp(Container rectangle, ManagedXmlReader reader, SurrogateBase<Container> surrogate)
		{
			if (ReadRectangleProp(rectangle, reader, surrogate))
                return true;

			RdlTools.GetNamespaceUriIdentifier(reader.NamespaceURI);
			switch (reader.LocalName)
			{
				// CanGrow is consumed only in those two namespaces, and Overflow only in an AR
				// namespace; otherwise the break reaches return false and the element is not
				// handled.
				case "CanGrow":
					NamespaceUriIdentifier ns = reader.Manager.NamespaceId;
					if (ns == NamespaceUriIdentifier.Ar2022 || ns == NamespaceUriIdentifier.Ar2023_04)
					{
						rectangle.CanGrow = reader.ReadBool();
						return true;
					}
					break;
				case "Overflow":
					if (reader.Manager.IsArNamespace)
					{
						rectangle.Overflow = reader.ReadEnum<Overflow>(rectangle.Overflow);
						return true;
					}
					break;
				case "ConsumeWhiteSpace":
					rectangle.ConsumeWhiteSpace = reader.ReadBool();
					return true;
				case "NewPage":
					rectangle.NewPage = reader.ReadEnum(rectangle.NewPage);
					return true;
				case "KeepTogether":
					rectangle.KeepTogether = reader.Read(rectangle.KeepTogether);
					return true;
				case "PageBreakAtEnd":
					rectangle.PageBreakAtEnd = reader.Read(rectangle.PageBreakAtEnd);
					return true;
				case "PageBreakAtStart":
					rectangle.PageBreakAtStart = reader.Read(rectangle.PageBreakAtStart);
					return true;
				case "PageName":
					rectangle.PageName = ExpressionInfo.Parse(reader.ReadString());
					return true;
				case "ReportItems":
					// Child items are read through the collection surrogate and appended to any
					// items the container already holds.
					rectangle.ReportItems.AddRange(surrogate.ReadUsingSurrogate<ICollection<ReportItem>>("ReportItems", reader));
					return true;
			}
			return false;
		}

		protected override void OnWriteInternal(System.Xml.XmlWriter writer, Container rectangle)
		{
			// KeepTogether is written only when it differs from this container's own default, and
			// the page-break flags only when they differ from the manager's defaults.
			WriteIf(writer, nameof(rectangle.KeepTogether), rectangle.KeepTogether, IsNotDefault(rectangle.KeepTogetherDefault));
			WriteIf(writer, nameof(rectangle.PageBreakAtEnd), rectangle.PageBreakAtEnd, IsNotDefault(Manager.Defaults.PageBreakAtEndDefault));
			WriteIf(writer, nameof(rectangle.PageBreakAtStart), rectangle.PageBreakAtStart, IsNotDefault(Manager.Defaults.PageBreakAtStartDefault));

			if (rectangle.ReportItems.Count > 0) WriteUsingSurrogate(rectangle.ReportItems, "ReportItems", writer);

			// ConsumeWhiteSpace is written only when true and NewPage only when not Off, so their
			// default values produce no element.
			if (rectangle.ConsumeWhiteSpace) writer.WriteDDElementString("ConsumeWhiteSpace", "True", this.Manager);
			if (rectangle.NewPage != StartNewPage.Off) writer.WriteDDElementString("NewPage", rectangle.NewPage.ToString(), this.Manager);

			// CanGrow and Overflow are written only in an AR namespace and only when they differ
			// from true and Visible.
			if (Manager.IsArNamespace)
			{
				WriteIf(writer, nameof(rectangle.CanGrow), rectangle.CanGrow, IsNotDefault(true));
				WriteIf(writer, nameof(rectangle.Overflow), rectangle.Overflow, IsNotDefault(Overflow.Visible));
			}
			WriteIf(writer, nameof(rectangle.PageName), rectangle.PageName, IsNotEmpty);
		}
	}
	#endregion Rectangle
	#region ReportItems
	/// <summary>
	/// Collection surrogate whose only addition is the element name; item reading and writing come
	/// from CollectionSurrogateBase.
	/// </summary>
	internal sealed class ReportItemsSurrogate : CollectionSurrogateBase<ReportItemCollection, ReportItem>
	{
		public ReportItemsSurrogate(Manager manager) : base(manager) { }

		public override string ElementName
		{
			get { return "ReportItems"; }
		}
	}
	#endregion ReportItems
}
