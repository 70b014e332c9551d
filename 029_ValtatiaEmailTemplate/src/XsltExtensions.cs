using System;
using System.Collections.Generic;
using System.Web;
using System.Diagnostics.CodeAnalysis;


namespace Valtatia.EmailTemplate
{
    /// <summary>
    /// Exposed to the stylesheet as "urn:XsltExtensions", so its public methods can be called from
    /// XPath. Images stay cached for the life of the instance, so a reused instance also reports
    /// images from earlier runs.
    /// </summary>
    public class XsltExtensions
    {
        /// <summary>
        /// Keyed by the lower-cased file name, so names that differ only in case share one image
        /// and one content id.
        /// </summary>
        private Dictionary<string, InlineImage> m_dicInlineImages;
        private IAttachmentSource _AttachmentSource;

        public XsltExtensions()
        {
            m_dicInlineImages = new Dictionary<string, InlineImage>();
        }

        /* Formats a date into a user-friendly format. */
        [SuppressMessage("Microsoft.Globalization", "CA1305")]
        public virtual string FormatDateTime(DateTime dInput, string strFormat)
        {
            // Uses the current thread culture. An invalid format string from the template throws
            // into the transform.
            return dInput.ToString(strFormat);
        }

        /* Formats a decimal into a currency format. */
        [SuppressMessage("Microsoft.Globalization", "CA1305")]
        public virtual string FormatCurrency(Decimal decInput)
        {
            // Uses the current culture's currency symbol with two decimals; under en-US, 1234.5
            // gives "$1,234.50".
            return decInput.ToString("C2");
        }

        /* Inlines an image (merely calls the next one). */
        public virtual string InlineImage(string strFileName)
        {
            return InlineImage(strFileName, null, null);
        }

        /* Inlines an image (merely calls the next one). */
        public virtual string InlineImage(string strFileName, string strAltText)
        {
            return InlineImage(strFileName, strAltText, null);
        }

        /* Inlines an image, and sets the specified attributes on the <img/>
         element. */
        public virtual string InlineImage(string strFileName, string strAltText,
                                          string strTitle)
        {
            string strReturn;
            InlineImage iifData = null;

            try
            {
                /* If we've seen this file before, don't put it in the email body
                 again. */
                if (m_dicInlineImages.ContainsKey(strFileName.ToLower()))
                {
                    iifData = (InlineImage)(m_dicInlineImages[strFileName.ToLower()]);
                }
                else
                {
                    /* Use the source to get the file's contents. */
                    byte[] abytAttachment = AttachmentSource?.GetAttachment(strFileName);

                    if (abytAttachment != null)
                    {
                        /* Wrap it up in an InlineImage object. */
                        iifData = new InlineImage(abytAttachment);

                        /* Cache the image. */
                        m_dicInlineImages.Add(strFileName.ToLower(), iifData);
                    }
                }

                /* If we now have an inline image reference, build an <img/> that
                 references the attachment. */
                if (iifData != null)
                {
                    // Alt and title are attribute-encoded, and null becomes an empty attribute.
                    strReturn = string.Format("<img src=\"cid:{0}\" style=\"width: {1}px; height: {2}px;\" alt=\"{3}\" title=\"{4}\" />",
                                                       iifData.ContentID, iifData.Width, iifData.Height, HttpUtility.HtmlAttributeEncode(strAltText ?? string.Empty),
                                                       HttpUtility.HtmlAttributeEncode(strTitle ?? string.Empty));
                }
                else
                {
                    strReturn = string.Empty;
                }
            }
            catch (Exception)
            {
                // Any failure, including undecodable image bytes, yields an empty string so the
                // transform continues without the image.
                strReturn = string.Empty;
            }

            return strReturn;
        }

        /// <summary>
        /// Set by TemplateProcessor.Process only for the duration of a run.
        /// </summary>
        internal IAttachmentSource AttachmentSource
        {
            get { return _AttachmentSource; }
            set { _AttachmentSource = value; }
        }

        /* Return the list of cached images. */
        internal List<InlineImage> GetImages()
        {
	            // Returns a new list of the cached images in dictionary enumeration order.
	            List<InlineImage> lstReturn = new List<InlineImage>();

            foreach (KeyValuePair<string, InlineImage> kvpPair in m_dicInlineImages)
            {
                lstReturn.Add(kvpPair.Value);
            }

            return lstReturn;
        }
    }
}
