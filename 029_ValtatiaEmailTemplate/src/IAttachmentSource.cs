/*
 * Supplies the raw bytes of a named file to XSLT extension code.
 */
namespace Valtatia.EmailTemplate
{
    internal interface IAttachmentSource
    {
        byte[] GetAttachment(string strFileName);
    }
}
