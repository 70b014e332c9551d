/*
 * Dictionary keyed by ReceivingLinesKey that always uses ReceivingLinesKeyComparer, so keys match
 * by their two strings rather than by reference.
 */
using System.Collections.Generic;
using System.Security.Cryptography;
using Valtatia.PcsServicePlugins.MiteRo;

namespace Valtatia.PcsServicePlugins.MiteRo.BusinessCentral
{
    public class ReceivingLinesDictionary<TValue> : Dictionary<ReceivingLinesKey, TValue>
    {
        public ReceivingLinesDictionary() : base(new ReceivingLinesKeyComparer())
        {
        }
    }
}
