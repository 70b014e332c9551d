/*
 * Reads and writes the RDL Subreport element and supplies the shared base for report object
 * serializers. On read, ReadContent hands each child element to ReadSubreportElement, which tries
 * common report item elements first, then the extension namespace, then standard Subreport
 * children, with parameters parsed by ReadParameterElement. On write, elements are emitted in a
 * fixed order, and most are omitted when empty or equal to a default. Position and size are left
 * out when the item's parent is a data region. ReportObjectSerializer wraps every read to restore
 * the manager's context stack and check the reader depth, and resolves nested objects through the
 * manager's surrogate registry by element name.
 */
using System;
using System.Xml;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.QuaveRen.Rdl.Tools;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using Action = GrapeCity.QuaveRen.PageReportModel.Action;

// ReSharper disable once CheckNamespace
namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	internal sealed class SubreportSerializer : ElementSerializer<Subreport>
	{
        public SubreportSerializer(RdlManager manager) : base(manager, "Subreport")
		{
		}

		protected override void ReadContent(ReportXmlReader reader, Subreport subreport)
		{
			// The delegate reads the Name attribute, and ReadSubreportElement handles each child
			// element, returning false for names it does not know.
			ReadElements(reader, subreport, ReadSubreportElement, delegate(Subreport s, ReportXmlReader r) { s.Name = r.GetAttribute("Name"); });
		}

		/// <summary>
		/// Order matters: common report item elements are matched first, then extension-namespace
		/// names; an extension element with an unlisted name falls through to the standard switch
		/// below.
		/// </summary>
		private static bool ReadSubreportElement(Subreport subreport, ReportXmlReader reader, ElementSurrogate<Subreport> surr)
		{
			if (ReadReportItemElement(reader, subreport, surr))
			{
				return true;
			}

			if (surr.Manager.IsDDRdlExtensionNamespace(reader.NamespaceURI))
			{
				switch (reader.LocalName)
				{
					case "SubstituteThemeOnSubreport":
						// The current property value doubles as the fallback, so an unparsable
						// value leaves it unchanged.
						subreport.SubstituteThemeOnSubreport = ReaderExtensions.Read(reader, subreport.SubstituteThemeOnSubreport);
						return true;
					case "InheritStyleSheet":
						subreport.InheritStyleSheet = ReaderExtensions.Read(reader, subreport.InheritStyleSheet);
						return true;
					case "LayerName":
						subreport.LayerName = reader.ReadString();
						return true;
					case "OverflowName":
						subreport.OverflowName = reader.ReadString();
						return true;
				}
			}

			switch (reader.LocalName) 
			{
				case "Action":
					// Resolved through the surrogate registered under the type name, here
					// "Action"; the result is null if none is registered.
					subreport.Action = surr.ReadSurrogateByType<Action>(reader);
					return true;
				case "KeepTogether":
					subreport.KeepTogether = ReaderExtensions.Read(reader, subreport.KeepTogether);
					return true;
				case "LinkToChild":
					subreport.LinkToChild = reader.ReadString();
					return true;
				case "MergeTransactions":
					subreport.MergeTransactions = ReaderExtensions.Read(reader, subreport.MergeTransactions);
					return true;
				case "NoRows":
					subreport.NoRows = ElementSurrogate<Subreport>.ReadExpression(reader);
					return true;
				case "Parameters":
					// Parameters are read into a fresh collection and appended, so existing
					// entries are kept; each Parameter's Name comes from its attribute and its
					// children go to ReadParameterElement.
					subreport.Parameters.AddRange(surr.ReadCollection<Parameter>(reader, new ParameterCollection(), "Parameter", ReadParameterElement, delegate(Parameter p, ReportXmlReader r)
					{
						p.Name = r.GetAttribute("Name");
					}, false));
					return true;
				case "PageName":
					subreport.PageName = reader.ReadString();
					return true;
				case "ReportName":
					subreport.ReportName = reader.ReadString();
					return true;
				default:
					return false;
			}
		}

		/// <summary>
		/// Recognises only Omit and Value; anything else returns false for the caller to handle.
		/// </summary>
		private static bool ReadParameterElement(Parameter parameter, ReportXmlReader reader, ElementSurrogate<Subreport> surr)
		{
			switch (reader.LocalName) 
			{ 
				case "Omit":
					parameter.Omit = ElementSurrogate<Subreport>.ReadBooleanExpression(reader);
					return true;
				case "Value":
					parameter.Value = ElementSurrogate<Subreport>.ReadExpression(reader);
					return true;
				default:
					return false;
			}
		}

		/// <summary>
		/// Child order is fixed; each optional child is skipped when empty or equal to its default,
		/// while the Name attribute and ReportName are always written.
		/// </summary>
		protected override void WriteContent(XmlWriter writer, Subreport subreport)
		{
			writer.WriteStartElement(ElementName);

			writer.WriteAttributeString("Name", subreport.Name);

			WriteSurrogate(subreport.Action, "Action", writer);
			ElementSurrogate<Subreport>.WriteElement<ExpressionInfo>(writer, "Bookmark", subreport.Bookmark, ElementSurrogate<Subreport>.IsEmptyExpression);

			WriteSurrogate(subreport.Custom, "Custom", writer);
			// DataElementName is written only when it is non-empty and differs from Name, e.g.
			// Name "Sub1" with DataElementName "Sub1" writes nothing.
			if (subreport.DataElementName.Length > 0 && subreport.DataElementName != subreport.Name)
			{
				writer.WriteElementString("DataElementName", subreport.DataElementName);
			}
			if (subreport.DataElementOutput != Manager.Defaults.DataElementOutputDefault)
			{
				writer.WriteElementString("DataElementOutput", subreport.DataElementOutput.ToString());
			}
			if (subreport.KeepTogether != Manager.Defaults.KeepTogetherDefault)
			{
				writer.WriteElementString("KeepTogether", XmlConvert.ToString(subreport.KeepTogether));
			}
			// Height, Left, Top and Width are written only when the item's parent is not one of
			// the data region types checked by IsWithinDataRegion.
			if (!IsWithinDataRegion(subreport))
			{
				if (!subreport.Height.IsUndefined && subreport.Height.IsValid)
				{
					writer.WriteElementString("Height", (string)subreport.Height);
				}
			}
			ElementSurrogate<Subreport>.WriteElement<ExpressionInfo>(writer, "Label", subreport.Label, ElementSurrogate<Subreport>.IsEmptyExpression);

			if (!IsWithinDataRegion(subreport))
			{
				// Unlike Height and Width, Left and Top are also omitted when zero.
				if (!subreport.Left.IsUndefined && subreport.Left.IsValid && !subreport.Left.IsZero)
				{
					writer.WriteElementString("Left", (string)subreport.Left);
				}
			}
			ElementSurrogate<Subreport>.WriteElement<string>(writer, "LinkToChild", subreport.LinkToChild, ElementSurrogate<Subreport>.IsEmptyString);

			if (subreport.MergeTransactions)
			{
				writer.WriteElementString("MergeTransactions", XmlConvert.ToString(subreport.MergeTransactions));
			}
			// The two extension flags are written with the dd prefix in the extension namespace,
			// and only when they differ from the omitted value: SubstituteThemeOnSubreport when
			// true, InheritStyleSheet when false.
			if (subreport.SubstituteThemeOnSubreport)
			{
				writer.WriteElementString("dd", "SubstituteThemeOnSubreport", Manager.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension), XmlConvert.ToString(subreport.SubstituteThemeOnSubreport));
			}
			if (!subreport.InheritStyleSheet)
			{
				writer.WriteElementString("dd", "InheritStyleSheet", Manager.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension), XmlConvert.ToString(subreport.InheritStyleSheet));
			}

			ElementSurrogate<Subreport>.WriteElement<ExpressionInfo>(writer, "NoRows", subreport.NoRows, ElementSurrogate<Subreport>.IsEmptyExpression);

			if (subreport.Parameters != null)
			{
				WriteParameters(subreport.Parameters, writer);
			}
			// Written unconditionally, even when the name is empty.
			writer.WriteElementString("ReportName", subreport.ReportName);

            WriteSurrogate(subreport.Style, "Style", writer);
            ElementSurrogate<Subreport>.WriteElement<ExpressionInfo>(writer, "ToolTip", subreport.ToolTip, ElementSurrogate<Subreport>.IsEmptyExpression);

            if (!IsWithinDataRegion(subreport))
			{
				if (!subreport.Top.IsUndefined && subreport.Top.IsValid && !subreport.Top.IsZero)
				{
					writer.WriteElementString("Top", (string)subreport.Top);
				}
			}
			WriteSurrogate(subreport.Visibility, "Visibility", writer);

			if (!IsWithinDataRegion(subreport))
			{
				if (!subreport.Width.IsUndefined && subreport.Width.IsValid)
				{
					writer.WriteElementString("Width", (string)subreport.Width);
				}
			}
			ElementSurrogate<Subreport>.WriteElement<int>(writer, "ZIndex", subreport.ZIndex, ElementSurrogate<Subreport>.EqualsDefault<int>(Manager.Defaults.ZIndexDefault));

			// LayerName is omitted when empty or equal to "default" in any letter case, e.g.
			// "Default".
			if (!string.IsNullOrEmpty(subreport.LayerName) &&
			    !string.Equals(subreport.LayerName, "default", StringComparison.InvariantCultureIgnoreCase))
			{
				writer.WriteElementString("dd", "LayerName", Manager.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension), subreport.LayerName);
			}

			if (!string.IsNullOrEmpty(subreport.OverflowName))
			{
				writer.WriteElementString("dd", "OverflowName", Manager.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension), subreport.OverflowName);
			}

			ElementSurrogate<Subreport>.WriteElement<ExpressionInfo>(writer, "PageName", subreport.PageName, ElementSurrogate<Subreport>.IsEmptyExpression);

			writer.WriteEndElement();
		}

		/// <summary>
		/// Writes nothing when the collection is null or empty, or when its first parameter has an
		/// empty name; otherwise every parameter is written with its Name attribute.
		/// </summary>
		private void WriteParameters(ParameterCollection parameters, XmlWriter writer)
		{
			Manager.RegisterVerbose("Begin WriteParameters");
			if (parameters == null || parameters.Count == 0)
			{
				Manager.RegisterVerbose("Parameters passed in is null");
				return;
			}

			if (parameters[0].Name.Length == 0)
			{
				Manager.RegisterVerbose("Parameter passed in is empty");
				return;
			}

			writer.WriteStartElement("Parameters");
			foreach (var parameter in parameters)
			{
				writer.WriteStartElement("Parameter");
				writer.WriteAttributeString("Name", parameter.Name);

				// Omit is written only when its text is non-empty and its expression is not the
				// literal "false".
				if (((string)parameter.Omit).Length > 0 && parameter.Omit.Expression != "false")
				{
					writer.WriteElementString("Omit", (string)parameter.Omit);
				}

				// Value is always emitted, as an empty element when it equals
				// ExpressionInfo.EmptyString.
				if (parameter.Value != ExpressionInfo.EmptyString)
				{
					writer.WriteElementString("Value", (string)parameter.Value);
				}
				else
				{
					writer.WriteElementString("Value", "");
				}

				writer.WriteEndElement();
			}

			writer.WriteEndElement();
			Manager.RegisterVerbose("End WriteParameters");
		}
	}

	/// <summary>
	/// Base for element serializers: subclasses supply ReadObject, WriteObject, the handled type
	/// and the element name. The public Read and Write validate arguments, and Read keeps reader
	/// and context state consistent.
	/// </summary>
	internal abstract class ReportObjectSerializer
	{
        private RdlManager manager;

        protected abstract object ReadObject(ReportXmlReader reader);
        public abstract Type ObjectType { get; }
        public abstract string ElementName { get; }
        protected abstract void WriteObject(object reportObject, XmlWriter writer);

        protected ReportObjectSerializer(RdlManager manager)
		{
			if (manager == null)
			{
				throw new ArgumentNullException("manager");
			}
			this.manager = manager;
		}

        internal RdlManager Manager => manager;

        /// <summary>
        /// Records the reader depth and the size of the manager's context stack, then runs
        /// ReadObject. Afterwards it pops any context entries left behind, even if ReadObject
        /// threw. A changed reader depth is registered as an error rather than thrown, e.g.
        /// starting at depth 3 and ending at 4 still returns the result.
        /// </summary>
        public object Read(ReportXmlReader reader)
		{
			if (reader == null)
			{
				throw new ArgumentNullException("reader");
			}

			var startDepth = reader.Depth;
			var contextDepth = Manager.Context.Count;

			object result = null;
			try
			{
				result = ReadObject(reader);
			}
			finally
			{
				while (Manager.Context.Count > contextDepth)
				{
					Manager.Context.Pop();
				}
			}

			if (reader.Depth != startDepth)
			{
				Manager.RegisterError("Surrogate reading error '{0}' Start Depth '{1}', End Depth:'{2}' Line:'{3}' Position:'{4}'.", GetType().FullName, startDepth, reader.Depth, reader.LineNumber, reader.LinePosition);
			}

			return result;
		}

		public string NamespaceURI
		{
			get
			{
				return Manager.NamespaceUri;
			}
		}

		public bool IsRdl2008
		{
			get
			{
				return Manager.IsRdl2008;
			}
		}

		public bool IsBaseRdl2008
		{
			get
			{
				return Manager.IsBaseRdl2008;
			}
		}

		public void Write(object reportObject, XmlWriter writer)
		{
			if (reportObject == null)
			{
				throw new ArgumentNullException("reportObject");
			}

			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}

			WriteObject(reportObject, writer);
		}

		/// <summary>
		/// Static, so the setting is shared by every serializer; when true, IsWithinDataRegion
		/// reports false for all items and their positions are written.
		/// </summary>
		private static bool skipCellProcessing;
		public static bool SkipCellProcessing { get => skipCellProcessing; set => skipCellProcessing = value; }

		/// <summary>
		/// True when the item's direct parent is any of the seven types listed; only the direct
		/// parent is checked.
		/// </summary>
		protected static bool IsWithinDataRegion(ReportItem reportItem)
		{
			return SkipCellProcessing
				? false
				: reportItem.Parent is TableCell 
				 || reportItem.Parent is MatrixCell
				 || reportItem.Parent is DynamicColumnsRows
				 || reportItem.Parent is Corner
				 || reportItem.Parent is StaticRowColumn
				 || reportItem.Parent is Subtotal
				 || reportItem.Parent is Tablix;
		}

		/// <summary>
		/// Resets left, width, top and height to Length.Empty.
		/// </summary>
		protected static void ClearPosition(ReportItem reportItem)
		{
			reportItem.Left = Length.Empty;
			reportItem.Width = Length.Empty;
			reportItem.Top = Length.Empty;
			reportItem.Height = Length.Empty;
		}


        /// <summary>
        /// Looks up the surrogate by element name in the manager's current namespace; returns null
        /// when none is registered or its result is not a T0.
        /// </summary>
        internal T0 ReadSurrogate<T0>(string elementName, ReportXmlReader reader) where T0 : class
        {
            var surrogate = Manager.Surrogates.GetSurrogate(elementName, Manager.NamespaceUri);
            return (surrogate == null) ? null : surrogate.Read(reader) as T0;
        }

        internal T0 ReadSurrogateByType<T0>(ReportXmlReader reader) where T0 : class
		{
			return ReadSurrogate<T0>(typeof(T0).Name, reader);
		}

		/// <summary>
		/// def is returned only when no surrogate exists; a surrogate whose result is not a T0
		/// still yields null.
		/// </summary>
		internal T0 ReadSurrogateOrDefault<T0>(ReportXmlReader reader, T0 def) where T0 : class
		{
			string name = typeof(T0).Name;
			var surrogate = Manager.Surrogates.GetSurrogate(name, Manager.NamespaceUri);

			return surrogate == null ? def : surrogate.Read(reader) as T0;
		}

        /// <summary>
        /// Writes nothing when no surrogate is registered for the element name.
        /// </summary>
        internal void WriteSurrogate(object reportObject, string elementName, XmlWriter writer)
        {
            ReportObjectSerializer surrogate = Manager.Surrogates.GetSurrogate(elementName, this.NamespaceURI);
            if (surrogate != null)
            {
                surrogate.Write(reportObject, writer);
            }
        }

		protected bool HasChildElement(ReportXmlReader reader)
		{
			return HasChildElementBefore(reader, ElementName);
		}

		/// <summary>
		/// Advances the reader to the next element in no namespace, an RDL namespace or the
		/// extension namespace, returning true and leaving the reader on it. It returns false at an
		/// end element named endElement. An empty element named endElement returns false without
		/// reading. Elements from other namespaces are passed over, but reading continues into
		/// their content.
		/// </summary>
		protected bool HasChildElementBefore(ReportXmlReader reader, string endElement)
		{
			if (reader.IsEmptyElement && endElement == reader.LocalName)
			{
				return false;
			}
			while (reader.Read())
			{
				switch (reader.NodeType)
				{
					case XmlNodeType.Element:
						if (string.IsNullOrEmpty(reader.NamespaceURI) ||
							Manager.IsRdlNamespace(reader.NamespaceURI) ||
							Manager.IsDDRdlExtensionNamespace(reader.NamespaceURI))
						{
							return true;
						}
						break;
					case XmlNodeType.EndElement:
						if (endElement == reader.LocalName)
						{
							return false;
						}
						break;
				}
			}
			return false;
		}

        /// <summary>
        /// Skips null items and those whose ToString is empty; the surrogate key is the name of the
        /// declared type T0, not the runtime type.
        /// </summary>
        protected void WriteIfNotEmpty<T0>(XmlWriter writer, T0 item) where T0: class
        {
            if (item != null && item.ToString() != string.Empty)
            {
                WriteSurrogate(item, typeof(T0).Name, writer);
            }
        }
	}
}
