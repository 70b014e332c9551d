/*
 * Maps an EmbeddedImage model object to and from an EmbeddedImage XML element. The element has a
 * Name attribute and two child elements, ImageData and MIMEType, and each is read as a plain
 * string.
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
	
	internal sealed class EmbeddedImageSerializer : ElementSurrogate<GrapeCity.QuaveRen.PageReportModel.EmbeddedImage>
	{
		public EmbeddedImageSerializer(RdlManager manager) : base(manager, "EmbeddedImage")
		{
		}
		
		protected override void ReadContent(ReportXmlReader reader, GrapeCity.QuaveRen.PageReportModel.EmbeddedImage embeddedImage)
		{
			// The first lambda handles child elements by local name: it returns true when it has
			// consumed one and false for any other name. The second lambda reads the Name
			// attribute.
			ReadElement<GrapeCity.QuaveRen.PageReportModel.EmbeddedImage>(reader, embeddedImage, (GrapeCity.QuaveRen.PageReportModel.EmbeddedImage i, ReportXmlReader r, ElementSurrogate<GrapeCity.QuaveRen.PageReportModel.EmbeddedImage> s) => 
			{
				string l = r.LocalName;
				switch (l)
				{
					case "ImageData":
					{
						i.ImageData = r.ReadString();
						return true;
					}
					case "MIMEType":
					{
						i.MIMEType = r.ReadString();
						return true;
					}
				}
				return false;
			}, (GrapeCity.QuaveRen.PageReportModel.EmbeddedImage i, ReportXmlReader r) => 
			{
				i.Name = r.GetAttribute("Name");
			});
		}
		
		protected override void WriteContent(XmlWriter writer, GrapeCity.QuaveRen.PageReportModel.EmbeddedImage embeddedImage)
		{
			writer.WriteStartElement("EmbeddedImage");
			writer.WriteAttributeString("Name", embeddedImage.Name);
			// Both values go through WriteValueElement with IsEmptyValue as its predicate. The
			// Name attribute is written before them because XmlWriter accepts attributes only
			// before any child content.
			WriteValueElement<string>(writer, "ImageData", embeddedImage.ImageData, new Predicate<string>[] { IsEmptyValue });
			WriteValueElement<string>(writer, "MIMEType", embeddedImage.MIMEType, new Predicate<string>[] { IsEmptyValue });
			writer.WriteEndElement();
		}
	}
}
