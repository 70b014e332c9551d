using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net.Mime;
using System.Xml.Linq;
using Valtatia.EmailTemplate;
using Xunit;

namespace Valtatia.Tests
{
    public class EmailTemplateTests
    {
        private const string Template = @"<xsl:stylesheet version='1.0' xmlns:xsl='http://www.w3.org/1999/XSL/Transform' xmlns:ext='urn:XsltExtensions' exclude-result-prefixes='ext'>
  <xsl:output method='html' />
  <xsl:template match='/report'>
    <xsl:message>Report for <xsl:value-of select='@name' /></xsl:message>
    <html><body><p><xsl:value-of select='@name' /></p>
      <xsl:value-of select=""ext:InlineImage('logo.png', 'Logo')"" disable-output-escaping='yes' />
      <xsl:value-of select=""ext:InlineImage('missing.png')"" disable-output-escaping='yes' />
    </body></html>
  </xsl:template>
</xsl:stylesheet>";

        private static byte[] Png(int width, int height)
        {
            using (var bitmap = new Bitmap(width, height))
            using (var stream = new MemoryStream())
            {
                bitmap.Save(stream, ImageFormat.Png);
                return stream.ToArray();
            }
        }

        [Fact]
        public void RendersHtmlAndBuildsMailWithInlineImage()
        {
            var processor = TemplateProcessor.FromString(Template);
            processor.RequestingInlineImage += (sender, e) => { if (e.FileName == "logo.png") e.Bytes = Png(3, 2); };
            processor.Process(new XDocument(new XElement("report", new XAttribute("name", "Sales"))));

            Assert.Equal("Report for Sales", processor.Subject);
            var image = Assert.Single(processor.Images);
            Assert.Contains("<p>Sales</p>", processor.BodyHtml);
            Assert.Contains("src=\"cid:" + image.ContentID + "\" style=\"width: 3px; height: 2px;\" alt=\"Logo\"", processor.BodyHtml);

            using (var mail = processor.AsMailMessage("from@example.com", "a@example.com;;b@example.com", "c@example.com", null))
            {
                Assert.Equal(2, mail.To.Count);
                Assert.Equal("Report for Sales", mail.Subject);
                Assert.True(mail.IsBodyHtml);
                var attachment = Assert.Single(mail.Attachments);
                Assert.Equal(image.ContentID, attachment.ContentId);
                Assert.Equal("image/png", attachment.ContentType.MediaType);
                Assert.Equal(DispositionTypeNames.Inline, attachment.ContentDisposition.DispositionType);
            }
        }
    }
}
