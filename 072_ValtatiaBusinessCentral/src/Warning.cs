/*
 * A Success subtype that NotificationService logs and reports as a warning.
 */
using FluentResults;

namespace Valtatia.BusinessCentral
{
    public class Warning : Success
    {
        public Warning(string strReason) : base(strReason) { }
    }
}
