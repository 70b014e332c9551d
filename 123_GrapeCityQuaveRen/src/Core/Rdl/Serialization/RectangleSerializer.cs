/*
 * Reads and writes Rectangle items of the RDL report format as Container objects of the page
 * report model. On read, ReadItemContent2 first resets the keep-together flags for documents newer
 * than 2005. It then feeds each attribute and child element to ReadRectangleElement, which tries
 * the shared shape handling of ReportItemSerializer2 before the container's own elements, and
 * finally normalizes CanGrow and Overflow for one namespace range. On write, the base
 * WriteItemContent2 emits the shared content and then calls WriteExtraContent, which adds the
 * container elements and mostly skips values equal to their defaults.
 */
using GrapeCity.QuaveRen.PageReportModel;
using System;
using System.Xml;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	/// <summary>
	/// Binds the generic shape serializer to Container and passes "Rectangle" as the element name
	/// used when writing.
	/// </summary>
	internal class RectangleSerializer : GrapeCity.QuaveRen.Core.Rdl.Serialization.ReportItemSerializer2<GrapeCity.QuaveRen.PageReportModel.Container>
	{
		public RectangleSerializer(GrapeCity.QuaveRen.Core.Rdl.Serialization.SerializationContext manager) : base(manager, "Rectangle")
		{
		}

		/// <summary>
		/// The order matters here. The flags must be reset before the children are read, so that an
		/// explicit KeepTogether element can still override them. The Overflow mapping must run
		/// after the read, because it depends on the CanGrow and Overflow values just parsed.
		/// </summary>
		protected override void ReadItemContent2(GrapeCity.QuaveRen.Core.Rdl.Serialization.NamespaceMappingXmlReader a, GrapeCity.QuaveRen.PageReportModel.Container b)
		{
			// For RDL versions above 2005 a rectangle starts with KeepTogether off, while for 2005
			// and older the model's initial values stay. KeepTogetherDefault is reset with it
			// because WriteExtraContent hands KeepTogetherDefault to the predicate for
			// KeepTogether.
			if (GrapeCity.QuaveRen.Core.Rdl.Serialization.ReaderExtensions.RdlVersion(a) > 2005)
			{
				b.KeepTogether = false;

				b.KeepTogetherDefault = false;
			}

			this.ReadAttributesAndChildren<GrapeCity.QuaveRen.PageReportModel.Container>(a, b, ReadRectangleElement, GrapeCity.QuaveRen.Core.Rdl.Serialization.ReportElementSerializer<GrapeCity.QuaveRen.PageReportModel.Container>.ReadNameAttribute);

			// The namespace recorded by the reader's manager decides whether the legacy mapping
			// below applies.
			GrapeCity.QuaveRen.Rdl.NamespaceUriIdentifier namespaceUriIdentifier = a.Manager.NamespaceId;

			// In the Ar2022 to Ar2023_04 namespaces, the legacy CanGrow flag is folded into
			// Overflow=Grow and cleared. Old Visible and Hidden values are then mapped to Auto and
			// Clip. For example, CanGrow=true with Overflow=Hidden becomes Overflow=Grow, since
			// Grow is set first and then passes through the default branch.
			if (namespaceUriIdentifier >= GrapeCity.QuaveRen.Rdl.NamespaceUriIdentifier.Ar2022 && namespaceUriIdentifier <= GrapeCity.QuaveRen.Rdl.NamespaceUriIdentifier.Ar2023_04)
			{
				if (b.CanGrow)
				{
					b.Overflow = GrapeCity.QuaveRen.PageReportModel.Overflow.Grow;

					b.CanGrow = false;
				}

				GrapeCity.QuaveRen.PageReportModel.Container container = b;

				GrapeCity.QuaveRen.PageReportModel.Overflow overflow;
				switch (b.Overflow)
				{
				case GrapeCity.QuaveRen.PageReportModel.Overflow.Visible:
					overflow = GrapeCity.QuaveRen.PageReportModel.Overflow.Auto;
					break;

				case GrapeCity.QuaveRen.PageReportModel.Overflow.Hidden:
					overflow = GrapeCity.QuaveRen.PageReportModel.Overflow.Clip;
					break;

				default:
					overflow = b.Overflow;
					break;
				}

				// Writes the mapped value back. Outside the namespace range, the Overflow value
				// read from the document is left as it was.
				container.Overflow = overflow;
			}
		}

		/// <summary>
		/// Shared shape elements are tried first. CanGrow is accepted only in the Ar2022 to
		/// Ar2023_04 range, and Overflow only in the AR namespace. Otherwise these elements fall
		/// through to false.
		/// </summary>
		private static bool ReadRectangleElement(GrapeCity.QuaveRen.PageReportModel.Container a, GrapeCity.QuaveRen.Core.Rdl.Serialization.NamespaceMappingXmlReader b, GrapeCity.QuaveRen.Core.Rdl.Serialization.ReportElementSerializer<GrapeCity.QuaveRen.PageReportModel.Container> c)
		{
			if (GrapeCity.QuaveRen.Core.Rdl.Serialization.ReportItemSerializer2<GrapeCity.QuaveRen.PageReportModel.Container>.TryReadElement(a, b, c))
			{
				return true;
			}

			GrapeCity.QuaveRen.Core.Rdl.Serialization.RdlSchemaRegistry.GetNamespaceUriIdentifier(b.NamespaceURI);

			switch (b.LocalName)
			{
				case "CanGrow":
					{
						GrapeCity.QuaveRen.Rdl.NamespaceUriIdentifier namespaceUriIdentifier = b.Manager.NamespaceId;

						if (namespaceUriIdentifier >= GrapeCity.QuaveRen.Rdl.NamespaceUriIdentifier.Ar2022 && namespaceUriIdentifier <= GrapeCity.QuaveRen.Rdl.NamespaceUriIdentifier.Ar2023_04)
						{
							// The flag is only stored here. ReadItemContent2 folds it into
							// Overflow after all children have been read.
							a.CanGrow = b.ReadBool();

							return true;
						}

						break;
					}
				case "Overflow":
					{
						if (b.Manager.IsArNamespace)
						{
							// Parses the element text as an Overflow name, with the model's
							// current value passed to ReadEnum alongside it.
							a.Overflow = GrapeCity.QuaveRen.Core.Rdl.Serialization.RdlReaderExtensions.ReadEnum<GrapeCity.QuaveRen.PageReportModel.Overflow>(b, a.Overflow, false);

							return true;
						}

						break;
					}
				case "ConsumeWhiteSpace":
					a.ConsumeWhiteSpace = b.ReadBool();

					return true;
				case "NewPage":
					a.NewPage = GrapeCity.QuaveRen.Core.Rdl.Serialization.RdlReaderExtensions.ReadEnum<GrapeCity.QuaveRen.PageReportModel.StartNewPage>(b, a.NewPage, false);

					return true;
				case "KeepTogether":
					// KeepTogether may already have been set to false by ReadItemContent2, and the
					// value read here replaces it.
					a.KeepTogether = GrapeCity.QuaveRen.Core.Rdl.Serialization.RdlReaderExtensions.Read(b, a.KeepTogether);

					return true;
				case "PageBreakAtEnd":
					a.PageBreakAtEnd = GrapeCity.QuaveRen.Core.Rdl.Serialization.RdlReaderExtensions.Read(b, a.PageBreakAtEnd);

					return true;
				case "PageBreakAtStart":
					a.PageBreakAtStart = GrapeCity.QuaveRen.Core.Rdl.Serialization.RdlReaderExtensions.Read(b, a.PageBreakAtStart);

					return true;
				case "PageName":
					{
						// PageName is parsed as an expression from the element's text.
						a.PageName = GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.Parse(b.ReadString());

						return true;
					}
				case "ReportItems":
					// Nested report items are read through the surrogate registered under the name
					// ReportItems. They are appended to the existing collection rather than
					// replacing it.
					a.ReportItems.AddRange(c.ReadSurrogateNamed<System.Collections.Generic.ICollection<GrapeCity.QuaveRen.PageReportModel.ReportItem>>("ReportItems", b));

					return true;
			}

			return false;
		}

		/// <summary>
		/// Called by ReportItemSerializer2.WriteItemContent2 after ToolTip and before the closing
		/// tag. All of these elements therefore land inside the Rectangle element, in the order
		/// written here.
		/// </summary>
		protected override void WriteExtraContent(System.Xml.XmlWriter a, GrapeCity.QuaveRen.PageReportModel.Container b)
		{
			// KeepTogether is compared against the item's own KeepTogetherDefault. The two
			// page-break flags use the shared defaults of the serialization context instead.
			GrapeCity.QuaveRen.Core.Rdl.Serialization.ReportElementSerializer<GrapeCity.QuaveRen.PageReportModel.Container>.WriteValue<bool>(a, (System.Xml.Linq.XName)"KeepTogether", b.KeepTogether, new System.Predicate<bool>[] { GrapeCity.QuaveRen.Core.Rdl.Serialization.ReportElementSerializer<GrapeCity.QuaveRen.PageReportModel.Container>.NotDefaultPredicate<bool>(b.KeepTogetherDefault) });

			GrapeCity.QuaveRen.Core.Rdl.Serialization.ReportElementSerializer<GrapeCity.QuaveRen.PageReportModel.Container>.WriteValue<bool>(a, (System.Xml.Linq.XName)"PageBreakAtEnd", b.PageBreakAtEnd, new System.Predicate<bool>[] { GrapeCity.QuaveRen.Core.Rdl.Serialization.ReportElementSerializer<GrapeCity.QuaveRen.PageReportModel.Container>.NotDefaultPredicate<bool>(this.Manager2.Defaults.PageBreakAtEndDefault) });

			GrapeCity.QuaveRen.Core.Rdl.Serialization.ReportElementSerializer<GrapeCity.QuaveRen.PageReportModel.Container>.WriteValue<bool>(a, (System.Xml.Linq.XName)"PageBreakAtStart", b.PageBreakAtStart, new System.Predicate<bool>[] { GrapeCity.QuaveRen.Core.Rdl.Serialization.ReportElementSerializer<GrapeCity.QuaveRen.PageReportModel.Container>.NotDefaultPredicate<bool>(this.Manager2.Defaults.PageBreakAtStartDefault) });

			// An empty collection writes no ReportItems element at all.
			if (b.ReportItems.Count > 0)
			{
				this.WriteSurrogateNamed(b.ReportItems, "ReportItems", a);
			}

			// ConsumeWhiteSpace is written only when true, as the literal "True", through the DD
			// element writer that receives the context.
			if (b.ConsumeWhiteSpace)
			{
				GrapeCity.QuaveRen.Core.Rdl.Serialization.RdlWriterExtensions.WriteDDElementString(a, "ConsumeWhiteSpace", "True", this.Manager2);
			}

			// NewPage is omitted when None, and otherwise written as its enum member name.
			if (b.NewPage != GrapeCity.QuaveRen.PageReportModel.StartNewPage.None)
			{
				GrapeCity.QuaveRen.Core.Rdl.Serialization.RdlWriterExtensions.WriteDDElementString(a, "NewPage", b.NewPage.ToString(), this.Manager2);
			}

			// CanGrow and Overflow are written only in the AR namespace. This mirrors
			// ReadRectangleElement, where Overflow is accepted only there.
			if (this.Manager2.IsArNamespace)
			{
				GrapeCity.QuaveRen.Core.Rdl.Serialization.ReportElementSerializer<GrapeCity.QuaveRen.PageReportModel.Container>.WriteValue<bool>(a, (System.Xml.Linq.XName)"CanGrow", b.CanGrow, new System.Predicate<bool>[] { GrapeCity.QuaveRen.Core.Rdl.Serialization.ReportElementSerializer<GrapeCity.QuaveRen.PageReportModel.Container>.NotDefaultPredicate<bool>(true) });

				// Visible is the default handed to the predicate for Overflow, just as true is for
				// CanGrow.
				GrapeCity.QuaveRen.Core.Rdl.Serialization.ReportElementSerializer<GrapeCity.QuaveRen.PageReportModel.Container>.WriteValue<GrapeCity.QuaveRen.PageReportModel.Overflow>(a, (System.Xml.Linq.XName)"Overflow", b.Overflow, new System.Predicate<GrapeCity.QuaveRen.PageReportModel.Overflow>[] { GrapeCity.QuaveRen.Core.Rdl.Serialization.ReportElementSerializer<GrapeCity.QuaveRen.PageReportModel.Container>.NotDefaultPredicate<GrapeCity.QuaveRen.PageReportModel.Overflow>(GrapeCity.QuaveRen.PageReportModel.Overflow.Visible) });
			}

			// PageName is written only when IsNotEmptyExpression accepts it.
			GrapeCity.QuaveRen.Core.Rdl.Serialization.ReportElementSerializer<GrapeCity.QuaveRen.PageReportModel.Container>.WriteValue<GrapeCity.Enterprise.Data.Expressions.ExpressionInfo>(a, (System.Xml.Linq.XName)"PageName", b.PageName, new System.Predicate<GrapeCity.Enterprise.Data.Expressions.ExpressionInfo>[] { GrapeCity.QuaveRen.Core.Rdl.Serialization.ReportElementSerializer<GrapeCity.QuaveRen.PageReportModel.Container>.IsNotEmptyExpression });
		}
	}
}
