// Stand-in for the mailer COM object (GarraVioMailer.GarraVioMailerComObject, CLSID 6314D68C-...)
// that gives EldeRaProcessor its document library key. It gives no key, so the library runs
// unlicensed, as the code says it runs without one.
using System;
using System.Runtime.InteropServices;

namespace GarraVioMailer
{
    [ComVisible(true)]
    [Guid("6314D68C-ECA9-4CFC-A8A2-65E0C851A2A8")]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    public class GarraVioMailerComObject
    {
        /// <summary>The document library key: none.</summary>
        public string GCKey => null;
    }
}
