/*
 * Renders an HTML email from an XSLT stylesheet and an XML data document, then packages the result
 * as a MailMessage. A processor wraps a compiled stylesheet loaded from a file, stream or string.
 * Process runs the transform, takes the subject from any xsl:message output, and collects inline
 * images through XsltExtensions, which calls back into GetAttachment and so raises
 * RequestingInlineImage. AsMailMessage belongs after Process, since it reads the body, subject and
 * image list that Process stores.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using System.IO;
using System.Xml.XPath;
using System.Xml.Xsl;
using Microsoft.VisualBasic.CompilerServices;
using System.Net.Mail;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Net.Mime;


namespace Valtatia.EmailTemplate
{
    [DefaultEvent("RequestingInlineImage")]
    public class TemplateProcessor : IAttachmentSource
    {
        public delegate void RequestingInlineImageEventHandler(object sender,
			                      RequestingInlineImageEventArgs e);
        private XslCompiledTransform m_xctTranslator;
        private string m_strBodyHtml;
        /// <summary>
        /// Filled by Process; it is null when the transform ran without extensions, and
        /// AsMailMessage then attaches nothing.
        /// </summary>
        private List<InlineImage> m_lstInlineImages;
        /// <summary>
        /// Backing delegate for the public event; GetAttachment raises it directly.
        /// </summary>
        private event RequestingInlineImageEventHandler RequestingInlineImageEvent;

        /* Allows the consuming library or application to attach during the
         processing step.  This is used for inline images.  It's hooked and
         unhooked for you. */
        public event RequestingInlineImageEventHandler RequestingInlineImage
        {
            add { this.RequestingInlineImageEvent += value; }
            remove { this.RequestingInlineImageEvent -= value; }
        }

        private string _Subject;
        /// <summary>
        /// Starts empty and is overwritten by Process only when the stylesheet emits at least one
        /// xsl:message, so a subject set beforehand survives a template that emits no messages.
        /// </summary>
        public string Subject
        {
            get { return _Subject; }
            set { _Subject = value; }
        }

        /* Gets the rendered body as an HTML message. */
        public string BodyHtml
        {
            get { return m_strBodyHtml; }
        }

        /* Get the list of inline images that were used. */
        public List<InlineImage> Images
        {
            get { return m_lstInlineImages; }
        }

        /* Load a template from a file. */
        [SuppressMessage("Microsoft.VisualBasic.Performance", "CA1822")]
        public static TemplateProcessor FromFile(string strFileName)
        {
            TemplateProcessor tmReturn;

            // FileShare.Read lets other readers open the template file while it is being loaded.
            using (FileStream fsFile = new FileStream(strFileName,
                                                                                         System.IO.FileMode.Open,
                                                                                         System.IO.FileAccess.Read,
                                                                                         System.IO.FileShare.Read))
            {
                tmReturn = TemplateProcessor.FromStream(fsFile);
            }

            return tmReturn;
        }

        /* Load a template from a byte stream. */
        [SuppressMessage("Microsoft.VisualBasic.Performance", "CA1822")]
        public static TemplateProcessor FromStream(Stream sStream)
        {
            XslCompiledTransform xctTranslator = new XslCompiledTransform();

            using (XmlTextReader xtrStreamReader = new XmlTextReader(sStream))
            {
                // Clearing the reader's resolver and passing no resolver to Load keeps loading
                // from fetching external entities, imports or includes.
                xtrStreamReader.XmlResolver = null;
                xctTranslator.Load(xtrStreamReader,
                                                   XsltSettings.TrustedXslt,
                                                   null /* XmlResolver */);
            }

            return new TemplateProcessor(xctTranslator);
        }

        /* Load a template from a string. */
        [SuppressMessage("Microsoft.VisualBasic.Performance", "CA1822")]
        public static TemplateProcessor FromString(string strTemplate)
        {
            XslCompiledTransform xctTranslator = new XslCompiledTransform();

            using (StringReader srReader = new StringReader(strTemplate))
            {
                using (XmlTextReader xtrStreamReader = new XmlTextReader(srReader))
                {
                    xtrStreamReader.XmlResolver = null;
                    xctTranslator.Load(xtrStreamReader,
                                                       XsltSettings.TrustedXslt,
                                                       null);
                }
            }

	            return new TemplateProcessor(xctTranslator);
        }

        /* Initialize the processor. */
        public TemplateProcessor(XslCompiledTransform xctTranslator)
        {
            Subject = string.Empty;
            m_xctTranslator = xctTranslator;
        }

        /* Run the template over a given data source. */
        [SuppressMessage("Microsoft.VisualBasic.Performance", "CA1822")]
        public void Process(XDocument xdDataSource)
        {
            // Passing fresh extensions means each run starts with an empty image cache.
            Process(xdDataSource, new XsltExtensions());
        }

        /* Run the template over a given data source. */
        [SuppressMessage("Microsoft.VisualBasic.Performance", "CA1822")]
        public void Process(XDocument xdDataSource, XsltExtensions xeExtensions)
        {
            StringBuilder sbResultText = new StringBuilder();
            XsltArgumentList xalArgs = new XsltArgumentList();
            // Subscribes to the argument list's message event before the transform runs, so every
            // xsl:message emitted during Transform is captured.
            XsltMessageListener xmlListener = new XsltMessageListener(xalArgs);

            if (xeExtensions != null)
            {
                // Pointing the extensions back at this processor routes the stylesheet's
                // InlineImage calls to GetAttachment and the RequestingInlineImage event for the
                // length of this run.
                xeExtensions.AttachmentSource = this;
                // The stylesheet must bind a prefix to urn:XsltExtensions to call these methods.
                xalArgs.AddExtensionObject("urn:XsltExtensions", xeExtensions);
            }

            /* Process the transformation. */
            sbResultText.Clear();

            using (MemoryStream msInput = new MemoryStream())
            {
                // The data document is serialized to memory and reread through an XmlTextReader
                // with no resolver; rewinding is required, because otherwise the reader starts at
                // the end of the stream and sees no content.
                xdDataSource.Save(msInput);
                msInput.Seek(0, System.IO.SeekOrigin.Begin);

                using (XmlTextReader xtrReader = new XmlTextReader(msInput))
                {
                    xtrReader.XmlResolver = null;
                    // Using the stylesheet's OutputSettings keeps its xsl:output choices, such as
                    // method and indentation, for the rendered text.
                    using (XmlWriter xmlWriter = XmlWriter.Create(sbResultText,
                                                                                                  m_xctTranslator.OutputSettings))
                    {
                        m_xctTranslator.Transform(xtrReader,
                                                                     xalArgs,
                                                                     xmlWriter);
                        xmlWriter.Flush();
                    }
                }
            }

            /* When I see messages, I populate the Subject. */
            if (xmlListener.MessageList.Count > 0)
            {
                // Messages are joined with no separator, so the messages Hello and World give the
                // subject HelloWorld.
                Subject = xmlListener.Message;
            }

	            /* Process what we got. */
            m_strBodyHtml = sbResultText.ToString();
            // Null when no extensions were supplied; otherwise the list holds one entry per
            // distinct lower-cased file name that the stylesheet successfully inlined.
            m_lstInlineImages = xeExtensions?.GetImages();

            if (xeExtensions != null)
            {
                // Detaching here stops a reused XsltExtensions instance from calling back into
                // this processor after the run.
                xeExtensions.AttachmentSource = null;
            }
        }

        /* This builds a MailMessage with the given parameters and the
         processed data. */
        [SuppressMessage("Microsoft.VisualBasic.Performance", "CA1822")]
        public MailMessage AsMailMessage(string strFrom,
                                                                        string strTo,
                                                                        string strCC = null,
                                                                        string strBCC = null)
        {
            // A null or empty address argument leaves that part of the message unset; the subject
            // and body come from the last Process call.
            MailMessage mmNewMessage = new MailMessage();
            MemoryStream msInlineStream;
            Attachment attAttachment;

            /* Build the basic message. */
            if (!string.IsNullOrEmpty(strFrom))
            {
                mmNewMessage.From = new MailAddress(strFrom);
            }

            if (!string.IsNullOrEmpty(strTo))
            {
                string[] astrAddresses = strTo.Split(new char[] { ';' },
                                                                       StringSplitOptions.RemoveEmptyEntries);

                for (int i = 0; i <= astrAddresses.Length - 1; i++)
                {
                    string strEmail = astrAddresses[i];
                    mmNewMessage.To.Add(new MailAddress(strEmail));
                }
            }

            if (!string.IsNullOrEmpty(strCC))
            {
                string[] astrAddresses = strCC.Split(new string[] { ";" },
                                                                       StringSplitOptions.RemoveEmptyEntries);

                for (int i = 0; i <= astrAddresses.Length - 1; i++)
                {
                    string strEmail = astrAddresses[i];
                    mmNewMessage.CC.Add(strEmail);
                }
            }

            if (!string.IsNullOrEmpty(strBCC))
            {
                string[] astrAddresses = strBCC.Split(new string[] { ";" },
                                                                       StringSplitOptions.RemoveEmptyEntries);

                for (int i = 0; i <= astrAddresses.Length - 1; i++)
                {
                    string strEmail = astrAddresses[i];
                    mmNewMessage.Bcc.Add(strEmail);
                }
            }

            mmNewMessage.Subject = Subject;
            mmNewMessage.Body = m_strBodyHtml;
            mmNewMessage.IsBodyHtml = true;

            if (m_lstInlineImages != null)
            {
                foreach (InlineImage iifData in m_lstInlineImages)
                {
                    // Each image gets its own stream, which is not disposed here because the
                    // attachment reads from it when the message is sent.
                    msInlineStream = new MemoryStream(iifData.Contents);
                    attAttachment = new Attachment(msInlineStream,
                                                                   new System.Net.Mime.ContentType(iifData.MimeType));
                    // The content ID matches the cid: reference in the img tag that XsltExtensions
                    // wrote, which is how mail clients find the image.
                    attAttachment.ContentId = iifData.ContentID;

                    // Marking the disposition inline asks clients to show the image in the body
                    // rather than as a separate download.
                    attAttachment.ContentDisposition.Inline = true;
                    attAttachment.ContentDisposition.DispositionType =
	                    DispositionTypeNames.Inline;
                    mmNewMessage.Attachments.Add(attAttachment);
                }
            }

            return mmNewMessage;
        }

        /// <summary>
        /// The explicit implementation keeps this method off the public surface. Handlers run in
        /// subscription order and the Bytes left by the last one is returned, or null when nothing
        /// subscribed or no handler set it.
        /// </summary>
        byte[] IAttachmentSource.GetAttachment(string strFileName)
        {
            RequestingInlineImageEventArgs eArgs =
                     new RequestingInlineImageEventArgs(strFileName);

            if (RequestingInlineImageEvent != null)
                RequestingInlineImageEvent(this, eArgs);
            return eArgs.Bytes;
        }
    }
}
