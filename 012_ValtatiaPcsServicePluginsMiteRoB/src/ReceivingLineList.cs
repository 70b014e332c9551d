/*
 * A RetailReceivingLine list that also carries a public MaxLineNumber, starting at 0.
 */
using System.Collections.Generic;
using System.Security.Cryptography;

namespace Valtatia.PcsServicePlugins.MiteRo.BusinessCentral
{
    public class ReceivingLineList : List<RetailReceivingLine>
    {
        public int MaxLineNumber = 0;
    }
}
