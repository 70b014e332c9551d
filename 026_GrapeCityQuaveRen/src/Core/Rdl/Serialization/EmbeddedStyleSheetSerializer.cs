/*
 * Maps an EmbeddedStyleSheet model object to and from XML: a Name attribute and a single Data
 * child that holds the sheet text as a string. Reading uses the same ReadElement pattern as the
 * image serializer. Writing goes through the WriteElement helper, whose callback adds the
 * attribute and the child.
 */
namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	using System;
	using System.Xml;
	using GrapeCity.Data;
	using GrapeCity.QuaveRen.Rdl;
	using GrapeCity.QuaveRen.PageReportModel;
	using GrapeCity.QuaveRen.Rdl.Tools;
	using GrapeCity.Enterprise.Data.DataEngine.Expressions;
	
	internal sealed class EmbeddedStyleSheetSerializer : ElementSurrogate<GrapeCity.QuaveRen.PageReportModel.EmbeddedStyleSheet>
	{
		public EmbeddedStyleSheetSerializer(RdlManager manager) : base(manager, "EmbeddedStyleSheet")
		{
		}
		
		protected override void ReadContent(ReportXmlReader reader, GrapeCity.QuaveRen.PageReportModel.EmbeddedStyleSheet element)
		{
			// The child callback claims only the Data child and returns false for any other local
			// name.
			ReadElement<GrapeCity.QuaveRen.PageReportModel.EmbeddedStyleSheet>(reader, element, (GrapeCity.QuaveRen.PageReportModel.EmbeddedStyleSheet s, ReportXmlReader r, ElementSurrogate<GrapeCity.QuaveRen.PageReportModel.EmbeddedStyleSheet> b) => 
			{
				string l = r.LocalName;
				switch (l)
				{
					case "Data":
					{
						s.Data = r.ReadString();
						return true;
					}
				}
				return false;
			}, (GrapeCity.QuaveRen.PageReportModel.EmbeddedStyleSheet s, ReportXmlReader r) => 
			{
				s.Name = r.GetAttribute("Name");
			});
		}
		
		protected override void WriteContent(XmlWriter writer, GrapeCity.QuaveRen.PageReportModel.EmbeddedStyleSheet embeddedStyleSheet)
		{
			WriteElement<GrapeCity.QuaveRen.PageReportModel.EmbeddedStyleSheet>(writer, "EmbeddedStyleSheet", embeddedStyleSheet, (XmlWriter w, GrapeCity.QuaveRen.PageReportModel.EmbeddedStyleSheet sheet, ElementSurrogate<GrapeCity.QuaveRen.PageReportModel.EmbeddedStyleSheet> surr) => 
			{
				// The attribute comes first inside the callback, since XmlWriter accepts
				// attributes only before a child element is started.
				w.WriteAttributeString("Name", sheet.Name);
				WriteValueElement<string>(w, "Data", sheet.Data, new Predicate<string>[] { IsEmptyValue });
			});
		}
	}
}
