/*
 * Generic base for serializing shape report items, holding the read and write steps every shape
 * type shares. Subclasses call TryReadElement from their own element readers, so common
 * attributes, RoundingRadius, LayerName, Action and LinkToChild are handled before their own
 * elements. WriteItemContent2 writes the element and its Name attribute, then the shared
 * attributes and elements. It calls the WriteExtraContent hook before closing the element.
 * RoundingRadius is read through a small context object that holds the reader and the target
 * corners.
 */
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl;
using System;
using System.Xml;
using System.Xml.Linq;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	internal abstract class ReportItemSerializer2<T0> : GrapeCity.QuaveRen.Core.Rdl.Serialization.ReportItemSerializer<T0> where T0 : GrapeCity.QuaveRen.PageReportModel.ShapeBase, new()
	{
		protected ReportItemSerializer2(GrapeCity.QuaveRen.Core.Rdl.Serialization.SerializationContext a, string b) : base(a, b)
		{
		}

		/// <summary>
		/// Returns true when the element was consumed. ReadItemAttribute is tried first, then
		/// RoundingRadius, then the remaining shared elements, and false leaves the element to the
		/// subclass.
		/// </summary>
		protected static bool TryReadElement(T0 a, GrapeCity.QuaveRen.Core.Rdl.Serialization.NamespaceMappingXmlReader b, GrapeCity.QuaveRen.Core.Rdl.Serialization.ReportElementSerializer<T0> c)
		{
			if (GrapeCity.QuaveRen.Core.Rdl.Serialization.ReportItemSerializer<T0>.ReadItemAttribute(b, a, c))
			{
				return true;
			}

			switch (b.LocalName)
			{
				case "RoundingRadius":
					// Fills the item's existing RoundingRadius object in place instead of
					// assigning a new one.
					ReadRoundingRadius(b, a.RoundingRadius, c);
					return true;
			}

			switch (b.LocalName)
			{
				case "LayerName":
					a.LayerName = b.ReadString();
					return true;
				case "Action":
					a.Action = c.ReadSurrogate<GrapeCity.QuaveRen.PageReportModel.Action>(b);
					return true;
				case "LinkToChild":
					a.LinkToChild = b.ReadString();
					return true;
			}

			return false;
		}

		private static void ReadRoundingRadius(GrapeCity.QuaveRen.Core.Rdl.Serialization.NamespaceMappingXmlReader a, GrapeCity.QuaveRen.PageReportModel.RoundingRadius b, GrapeCity.QuaveRen.Core.Rdl.Serialization.ReportElementSerializer<T0> c)
		{
			// The context captures the reader and the target so that ReadRoundingRadiusProperty
			// can use them as fields. Null is passed for the attribute handler.
			var d = new ReportItemSerializer2<T0>.RoundingRadiusReadContext();

			d.reader = a;
			d.parent = b;

			c.ReadAttributesAndChildren<GrapeCity.QuaveRen.PageReportModel.RoundingRadius>(d.reader, d.parent, d.ReadRoundingRadiusProperty, null);
		}

		protected override void WriteItemContent2(System.Xml.XmlWriter a, T0 b)
		{
			a.WriteStartElement(this.ElementName);

			a.WriteAttributeString("Name", b.Name);

			this.WriteItemAttributes(a, b);

			// Action is passed to its surrogate on every write, with no check for emptiness.
			this.WriteSurrogateNamed(b.Action, "Action", a);

			// Custom content is written only when its inner XML is non-empty.
			if (b.Custom.InnerXML.Length > 0)
			{
				this.WriteSurrogateNamed(b.Custom, "Custom", a);
			}

			// DataElementName is omitted when empty or equal to Name. For example, an item named
			// Rect1 with DataElementName Rect1 writes nothing here.
			if (b.DataElementName.Length > 0 && b.DataElementName != b.Name)
			{
				a.WriteElementString("DataElementName", b.DataElementName);
			}

			if (b.DataElementOutput != this.Manager2.Defaults.DataElementOutputDefault)
			{
				a.WriteElementString("DataElementOutput", b.DataElementOutput.ToString());
			}

			// Label is skipped when null or equal to EmptyString.
			if (b.Label != ((GrapeCity.Enterprise.Data.Expressions.ExpressionInfo)null) && b.Label != GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.EmptyString)
			{
				a.WriteElementString("Label", (string)b.Label);
			}

			if (b.LinkToChild.Length > 0)
			{
				a.WriteElementString("LinkToChild", b.LinkToChild);
			}

			// RoundingRadius is written if at least one of the five values differs from
			// EmptyString. WriteRoundingRadius then emits only the values that differ.
			if (b.RoundingRadius.Default != GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.EmptyString || b.RoundingRadius.TopLeft != GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.EmptyString || b.RoundingRadius.TopRight != GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.EmptyString || b.RoundingRadius.BottomLeft != GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.EmptyString || b.RoundingRadius.BottomRight != GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.EmptyString)
			{
				this.WriteRoundingRadius(b.RoundingRadius, a);
			}

			GrapeCity.QuaveRen.Core.Rdl.Serialization.ReportElementSerializer<T0>.WriteValue<GrapeCity.Enterprise.Data.Expressions.ExpressionInfo>(a, (System.Xml.Linq.XName)"ToolTip", b.ToolTip, new System.Predicate<GrapeCity.Enterprise.Data.Expressions.ExpressionInfo>[] { GrapeCity.QuaveRen.Core.Rdl.Serialization.ReportElementSerializer<T0>.IsNotEmptyExpression });

			// The subclass hook runs before WriteEndElement, so its elements nest inside this
			// item's element.
			this.WriteExtraContent(a, b);

			a.WriteEndElement();
		}

		/// <summary>
		/// The default does nothing, so a subclass without extra content writes only the shared
		/// part.
		/// </summary>
		protected virtual void WriteExtraContent(System.Xml.XmlWriter a, T0 b)
		{
		}

		/// <summary>
		/// Writes the values in the fixed order Default, TopLeft, TopRight, BottomLeft,
		/// BottomRight, whereas reading accepts them in any order.
		/// </summary>
		private void WriteRoundingRadius(GrapeCity.QuaveRen.PageReportModel.RoundingRadius a, System.Xml.XmlWriter b)
		{
			GrapeCity.QuaveRen.Core.Rdl.Serialization.RdlWriterExtensions.WriteDDStartElement(b, "RoundingRadius", this.Manager2);

			if (a.Default != GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.EmptyString)
			{
				b.WriteElementString("Default", (string)a.Default);
			}

			if (a.TopLeft != GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.EmptyString)
			{
				b.WriteElementString("TopLeft", (string)a.TopLeft);
			}

			if (a.TopRight != GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.EmptyString)
			{
				b.WriteElementString("TopRight", (string)a.TopRight);
			}

			if (a.BottomLeft != GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.EmptyString)
			{
				b.WriteElementString("BottomLeft", (string)a.BottomLeft);
			}

			if (a.BottomRight != GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.EmptyString)
			{
				b.WriteElementString("BottomRight", (string)a.BottomRight);
			}

			b.WriteEndElement();
		}

		private sealed class RoundingRadiusReadContext
		{
			public GrapeCity.QuaveRen.Core.Rdl.Serialization.NamespaceMappingXmlReader reader;
			public GrapeCity.QuaveRen.PageReportModel.RoundingRadius parent;

			public RoundingRadiusReadContext()
			{
			}

			/// <summary>
			/// Dispatches on the captured reader's LocalName and writes into the captured parent,
			/// not the a argument. Unknown names return false.
			/// </summary>
			internal bool ReadRoundingRadiusProperty(GrapeCity.QuaveRen.PageReportModel.RoundingRadius a, GrapeCity.QuaveRen.Core.Rdl.Serialization.NamespaceMappingXmlReader b, GrapeCity.QuaveRen.Core.Rdl.Serialization.ReportElementSerializer<T0> c)
			{
				switch (this.reader.LocalName)
				{
					case "TopLeft":
						this.parent.TopLeft = GrapeCity.QuaveRen.Core.Rdl.Serialization.ReportElementSerializer<T0>.ReadExpression(b);
						return true;
					default:
						break;
				}

				switch (this.reader.LocalName)
				{
					case "TopRight":
						this.parent.TopRight = GrapeCity.QuaveRen.Core.Rdl.Serialization.ReportElementSerializer<T0>.ReadExpression(b);
						return true;
					default:
						break;
				}

				switch (this.reader.LocalName)
				{
					case "Default":
						this.parent.Default = GrapeCity.QuaveRen.Core.Rdl.Serialization.ReportElementSerializer<T0>.ReadExpression(b);
						return true;
					default:
						break;
				}

				switch (this.reader.LocalName)
				{
					case "BottomLeft":
						this.parent.BottomLeft = GrapeCity.QuaveRen.Core.Rdl.Serialization.ReportElementSerializer<T0>.ReadExpression(b);
						return true;
					default:
						break;
				}

				switch (this.reader.LocalName)
				{
					case "BottomRight":
						this.parent.BottomRight = GrapeCity.QuaveRen.Core.Rdl.Serialization.ReportElementSerializer<T0>.ReadExpression(b);
						return true;
					default:
						break;
				}

				return false;
			}
		}
	}
}
