/*
 * Maps a Container to the RDL Rectangle element by adding container-only children to the shared
 * rectangle read and write logic. On read, the base loop passes every child element to
 * OnReadElement before its own switch, and this class picks up KeepTogether, PageBreakAtEnd,
 * PageBreakAtStart and the nested ReportItems collection there. On write, the base emits the
 * common elements through ZIndex and then calls OnWriteInternal, so these children come after
 * ZIndex and before the dd extension elements.
 */
using System;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.ReportObjectModel.Rdl.Persistence;

namespace GrapeCity.QuaveRen.ReportObjectModel.Rdl.Surrogates
{
	internal class RectangleSurrogate : RectangleSurrogateBase
	{
		public RectangleSurrogate(Manager manager) : base(manager) { }

		public override string ElementName
		{
			get
			{
				return "Rectangle";
			}
		}

		public override Type ObjectType
		{
			get
			{
				return typeof(Container);
			}
		}

		protected override void OnReadElement(string localName, ManagedXmlReader reader, ShapeBase rectangleBase)
		{
			var container = (Container)rectangleBase;

			// Reports newer than the 2005 format start with KeepTogether off; this reset runs only
			// while the default is still on, so a value read from an earlier child element is kept.
			if (reader.RdlVersion() > 2005 && container.KeepTogetherDefault)
			{
				container.KeepTogether = false;
				container.KeepTogetherDefault = false;
			}

			switch (localName)
			{
				case "KeepTogether":
					try
					{
						// A value that is not a valid boolean is reported as a data type error at
						// the position the base class last recorded, and the current value is left
						// unchanged.
						container.KeepTogether = reader.ReadBool();
					}
					catch (FormatException)
					{
						SurrogateCommon.ProcessInvalidDataTypeError("KeepTogether", LineNumber, LinePosition);
					}
					break;
				case "PageBreakAtEnd":
					try
					{
						container.PageBreakAtEnd = reader.ReadBool();
					}
					catch (FormatException)
					{
						SurrogateCommon.ProcessInvalidDataTypeError("PageBreakAtEnd", LineNumber, LinePosition);
					}
					break;
				case "PageBreakAtStart":
					try
					{
						container.PageBreakAtStart = reader.ReadBool();
					}
					catch (FormatException)
					{
						SurrogateCommon.ProcessInvalidDataTypeError("PageBreakAtStart", LineNumber, LinePosition);
					}
					break;
				case "ReportItems":
					Manager.RegisterVerbose("Finding ReportItems Surrogate");
					// The rectangle's own item collection is pushed onto Manager.Context before
					// the nested read, so the ReportItems surrogate reads into this container's
					// collection.
					var reportItemsSurrogate = Manager.Surrogates.GetSurrogate("ReportItems", Manager.NamespaceUri);

					Manager.Context.Push(container.ReportItems);
					reportItemsSurrogate.Read(reader);

					break;
			}
		}

		protected override void OnWriteInternal(System.Xml.XmlWriter writer, ShapeBase rectangleBase, SurrogateBase surrogate)
		{
			var container = (Container)rectangleBase;

			// This compares against the container's own default flag rather than a manager-wide
			// default. For example, after a post-2005 read both values are false, so setting
			// KeepTogether to true writes "true" and leaving it false writes nothing.
			if (container.KeepTogether != container.KeepTogetherDefault)
				writer.WriteElementString("KeepTogether", System.Xml.XmlConvert.ToString(container.KeepTogether));
			if (container.PageBreakAtEnd != Manager.Defaults.PageBreakAtEndDefault)
				writer.WriteElementString("PageBreakAtEnd", System.Xml.XmlConvert.ToString(container.PageBreakAtEnd));
			if (container.PageBreakAtStart != Manager.Defaults.PageBreakAtStartDefault)
				writer.WriteElementString("PageBreakAtStart", System.Xml.XmlConvert.ToString(container.PageBreakAtStart));

			// An empty collection writes no ReportItems element at all.
			if (container.ReportItems.Count > 0)
			{
				Manager.RegisterVerbose("Finding ReportItems Surrogate");
				surrogate = Manager.Surrogates.GetSurrogate("ReportItems", NamespaceURI);

				if (surrogate != null)
				{
					Manager.RegisterVerbose("Returned ReportItems Surrogate");
					surrogate.Write(container.ReportItems, writer);
				}
			}
		}
	}
}
